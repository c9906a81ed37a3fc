using System;
using System.Drawing;
using System.ComponentModel; // added for installer attribute
using System.Configuration.Install; // added for installer attribute
using System.Windows.Forms; // added for installer attribute
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using System.Threading;

using ESRI.ArcGIS;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase ;
using ESRI.ArcGIS.SystemUI; 
using EgExtensionCommon;
using EgSettings;
using SysaRix;
using CybeVex;
using ESRI.ArcGIS.esriSystem;

namespace EgMapTemplate
{
    /// <summary>
    /// Summary description for PickCustom.
    /// </summary>
    [Guid("c209e126-4e37-4f63-af8a-adeed001ee08")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("EgMapTemplate.PickCustom")]
    public sealed class PickCustom : BaseCommand
    {
        #region class private members
        /// <summary>
        /// This is set to null when the hook has no active view or setup throws. In that case the
        /// command stays disabled and OnClick cannot be reached.
        /// </summary>
        private IHookHelper m_hookHelper = null;
        private IApplication m_app = null;
        private EgApplicationExtension m_AppExt = null;
        private EgWrapper.EgLib cEgLib = new EgWrapper.EgLib();
        /// <summary>
        /// This instance is used only to read the extension ID for the lookup in OnCreate.
        /// </summary>
        private EgExtensionCommon.EgAppExt Ext = new EgExtensionCommon.EgAppExt();
        private EgExtensionCommon.EgAppExt AppExt = null;
        #endregion

        #region COM Registration Function(s)
        [ComRegisterFunction()]
        [ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryRegistration(registerType);
        }

        [ComUnregisterFunction()]
        [ComVisible(false)]
        static void UnregisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryUnregistration(registerType);
        }

        #region ArcGIS Component Category Registrar generated code
        /// <summary>
        /// Required method for ArcGIS Component Category registration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryRegistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Register(regKey);

        }
        /// <summary>
        /// Required method for ArcGIS Component Category unregistration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Unregister(regKey);

        }

        #endregion
        #endregion

        public PickCustom()
        {
            this.m_category = "Intellex GIS"; //localizable text
            this.m_caption = "PICK_CUSTOM";  //localizable text
            this.m_message = "Pick Custom Map";  //localizable text 
            this.m_toolTip = "Pick Custom";  //localizable text 
            this.m_name = "PICKMODE_PICK_CUSTOM";   //unique id, non-localizable (e.g. "MyCategory_ArcMapCommand")

            try
            {
                string bitmapResourceName = GetType().Name + ".bmp";
                this.m_bitmap = new Bitmap(GetType(), bitmapResourceName);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message, "Invalid Bitmap");
            }
        }

        #region Overriden Class Methods

        /// <summary>
        /// Occurs when this command is created
        /// </summary>
        /// <param name="hook">Instance of the application</param>
        public override void OnCreate(object hook)
        {

            try
            {
                m_hookHelper = new HookHelperClass();
                m_hookHelper.Hook = hook;
                m_app = hook as IApplication;

                if (m_hookHelper.ActiveView == null)
                {
                    m_hookHelper = null;
                }

                // Colors are loaded before anything else. The empty argument is passed as it
                // stands.
                EgColor.LoadFile("");
                // Any failure here, including a null m_app when the hook is not an application, is
                // caught below and disables the command.
                AppExt = m_app.FindExtensionByCLSID(Ext.ID) as EgExtensionCommon.EgAppExt;


            }
            catch
            {
                m_hookHelper = null;
            }

            if (m_hookHelper == null)
                base.m_enabled = false;
            else
                base.m_enabled = true;
        }

        /// <summary>
        /// Occurs when this command is clicked
        /// </summary>
        public override void OnClick()
        {
            UID id = new UIDClass();
            // This CLSID must match the Guid attribute on EgApplicationExtension, or the lookup
            // returns null and the next line throws.
            id.Value = "{bbb695b5-3393-472d-bc5d-7cfa78da695e}";

            m_AppExt = m_app.FindExtensionByCLSID(id) as EgApplicationExtension;

            // The mode is set to custom first. Every failure path below puts it back to ePickOne,
            // so a failed inspection or build never leaves custom mode active.
            m_AppExt.PickMode = EgApplicationExtension.E_PICK_MODE.ePickCustom;

            m_checked = false;
            bool bPublishMap = false;
            EgSettings.CEgSettings egSettings = null;

            egSettings = AppExt.SettingsManager.GetLayerSettings (CommonTypes.E_EG_LAYER.eTEMPLATE);
            if( egSettings != null)
            {
                // The PUBLISHMAP setting decides which data the custom inspection uses. It stays
                // false when the template layer has no settings.
                egSettings.GetBoolean("PUBLISHMAP", ref bPublishMap);
            }

            // The library needs the application pointer before Inspect_Custom runs.
            cEgLib.SetAppPointer(m_app);
            if (cEgLib.Inspect_Custom(bPublishMap))
            {
                // Get the hook object from the hookHelper
                IApplication pApp = m_hookHelper.Hook as IApplication;

                EgMxdConverter cMxdConverter = new EgMxdConverter();
                cMxdConverter.APP = pApp;

                // Create the MD File
                String sMxdFileName = "";
                // On success the path of the created document is returned through sMxdFileName.
                if(cMxdConverter.CreateMXDFile(ref sMxdFileName))
                {
                    // Opening the document replaces the focus map, so the units and scale below
                    // are applied to the new map and not the old one.
                    pApp.OpenDocument(sMxdFileName);         
                    // The reference scale is set on this thread, which owns the map just opened.
                    SetReferenceScale();
                    UID id1 = new UIDClass();
                    id1.Value = "{bdd92572-5641-470a-b7ce-89e9843642c2}";
                    CybeVexAppExt pCybeVexAppExt = m_app.FindExtensionByCLSID(id1) as CybeVexAppExt;
                    // The converter is passed to the builder extension so it stays available after
                    // this click handler returns.
                    pCybeVexAppExt.MxdConverter = cMxdConverter;

                    EgExtensionCommon.EgAppExt cEg = new EgExtensionCommon.EgAppExt();
                    EgExtensionCommon.EgAppExt pEgAppExt = m_app.FindExtensionByCLSID(cEg.ID) as EgExtensionCommon.EgAppExt;
                    pEgAppExt.TempLevel = EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eInspect;

                    ///// set units ////
                    SysaRix.CEgMapBounds egMapBoundaries = pEgAppExt.SettingsManager.MapBounds;

                    // Map units follow the boundaries settings: feet when FeetMap is set, meters
                    // otherwise.
                    if (egMapBoundaries.FeetMap == true)
                    {
                        m_hookHelper.FocusMap.MapUnits = esriUnits.esriFeet;
                    }
                    else
                    {
                        m_hookHelper.FocusMap.MapUnits = esriUnits.esriMeters;
                    }
                }
                else
                {
                    m_AppExt.PickMode = EgApplicationExtension.E_PICK_MODE.ePickOne;
                }
            }
            else
            {
                m_AppExt.PickMode = EgApplicationExtension.E_PICK_MODE.ePickOne;
            }
        }
        #endregion

        /// <summary>
        /// Runs from OnClick. It reads the same map that OnClick has just opened.
        /// </summary>
        private void SetReferenceScale()
        {
            UID idMapTemplate = new UIDClass();
            // This CLSID identifies the extension whose map bounds give the scale.
            idMapTemplate.Value = "{9858f26b-d299-4035-a3bf-6ffdcfbb8998}";
            EgExtensionCommon.EgAppExt pEgAppExt = m_app.FindExtensionByCLSID(idMapTemplate) as EgExtensionCommon.EgAppExt;

            // The reference scale is the stored scale multiplied by 12. For example, a stored 2000
            // gives a reference scale of 24000.
            m_hookHelper.FocusMap.ReferenceScale = (pEgAppExt.SettingsManager.MapBounds.Scale * 12);

            IActiveView pActiveView = m_hookHelper.FocusMap as IActiveView;
            pActiveView.Refresh();
        }
    }
}
