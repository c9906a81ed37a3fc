using System;
using System.Runtime.InteropServices;

using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;

using ESRI.ArcGIS;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using EgExtensionCommon;
using EgWrapper;
using EgSettings;
using SysaRix;

namespace EgMapTemplate
{
    /// <summary>
    /// Summary description for WestCentralTemplate.
    /// </summary>
    [Guid("d2b8d4f5-efff-476e-9568-fd5121628a4c")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("EgMapTemplate.WestCentralTemplate")]
    public sealed class WestCentralTemplate : BaseCommand
    {
        #region class private members
        private IHookHelper m_hookHelper = null;
        private IApplication m_app = null;
        /// <summary>
        /// This Windows Forms timer runs its tick on the UI thread. That is needed because the tick
        /// changes the current tool.
        /// </summary>
        System.Windows.Forms.Timer m_Clock = new System.Windows.Forms.Timer();
        #endregion

        #region COM Registration Function(s)
        [ComRegisterFunction()]
        [ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryRegistration(registerType);
        }

        [ComVisible(false)]
        [ComUnregisterFunction()]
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
            ControlsCommands.Register(regKey);

        }
        /// <summary>
        /// Required method for ArcGIS Component Category unregistration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Unregister(regKey);
            ControlsCommands.Unregister(regKey);
        }

        #endregion
        #endregion

        public WestCentralTemplate()
        {
            this.m_category = "Intellex GIS"; //localizable text
            this.m_caption = "W_C_GULF";  //localizable text
            this.m_message = "West and Central Gulf of Mexico Template";  //localizable text 
            this.m_toolTip = "West and Central Gulf of Mexico";  //localizable text 
            this.m_name = "W_C_GULF_TEMPLATE";   //unique id, non-localizable (e.g. "MyCategory_ArcMapCommand")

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
            // With no hook the command is never enabled. It keeps the default state that
            // BaseCommand gives it.
            if (hook == null)
                return;

            try
            {
                m_hookHelper = new HookHelperClass();
                m_hookHelper.Hook = hook;
                m_app = hook as IApplication;

                if (m_hookHelper.ActiveView == null || m_app == null)
                {
                    m_hookHelper = null;
                }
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
        #endregion 

        // This function is to load the eg template presentation.
        private void LoadTemplate()
        {
            string sHome = EgUtRegistry.S_GetRegistry(EgUtRegistry.HomePath, EgUtRegistry.HomeKey, false);

            // The template path is built under the home folder read from the registry. If that
            // value is empty, the path becomes relative.
            string sMxdfile = sHome + "\\Template\\GulfMexico\\westcentgom_2.mxd";
            IApplication pApp = m_hookHelper.Hook as IApplication;
            pApp.OpenDocument(sMxdfile);

            // The layers are swapped only if the document that opened really is this template. If
            // OpenDocument fails or is cancelled, the map that was already open is left untouched.
            if (m_hookHelper.FocusMap.Name == "westcentgom_2")
            {
                m_hookHelper.FocusMap.ClearLayers();
                ESRI.ArcGIS.Carto.ILayerFile pLayerFile = new LayerFileClass();
                pLayerFile.Open(sHome + "\\Template\\GulfMexico\\W_C_TEMPLATE.lyr");
                m_hookHelper.FocusMap.AddLayer(pLayerFile.Layer);
                pLayerFile.Close();
            }

            EgExtensionCommon.EgAppExt cEg = new EgExtensionCommon.EgAppExt();
            EgExtensionCommon.EgAppExt pAppExt = m_app.FindExtensionByCLSID(cEg.ID) as EgExtensionCommon.EgAppExt;
            EgWrapper.EgLib pEgLib = new EgWrapper.EgLib();
            // Template settings are reloaded only when switching down from the external level.
            if (pAppExt.TempLevel == EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eExternal)
            {
                pEgLib.LoadTemplateSettings();
            }
            // The level and type are set both in the shared extension and in the library.
            pAppExt.TempLevel = EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eTemplate;
            pEgLib.SetTemplateLevel((int)EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eTemplate);

            pAppExt.TempType = EgExtensionCommon.EgAppExt.E_Template_Type.eGULFMEXICO;
            pEgLib.SetTemplateType((int)EgExtensionCommon.EgAppExt.E_Template_Type.eGULFMEXICO);

            EgWrapper.EgLib cEgLib = new EgWrapper.EgLib();
            cEgLib.SetAppPointer(pApp);
        }

        #region Overriden Class Methods

        /// <summary>
        /// Occurs when this command is clicked
        /// </summary>
        public override void OnClick()
        {
            LoadTemplate();
            // The handler of an earlier click is taken off first, so a single tick runs
            // SetCurrentTool once.
            m_Clock.Tick -= new EventHandler(SetCurrentTool);
            m_Clock.Tick += new EventHandler(SetCurrentTool);
            // The tool is set 2000 ms after the template loads. Opening a document can reset the
            // current tool, so it is set again once loading has settled.
            m_Clock.Interval = 2000;
            m_Clock.Start(); 
        }

        private void SetCurrentTool(object source, EventArgs myEventArgs)
        {
            // The timer is stopped first so the tool is switched only once for each start.
            m_Clock.Stop();
            ESRI.ArcGIS.Framework.IApplication pApp = m_hookHelper.Hook as IApplication;
            // The current tool is cleared before PickOneButton is made active.
            pApp.CurrentTool = null;

            UID id = new UIDClass();
            id.Value = PickOneButton.GetUID();
            ESRI.ArcGIS.Framework.ICommandItem cmd = pApp.Document.CommandBars.Find(id, false, false);

            pApp.CurrentTool = cmd;
        }
        #endregion
    }
}
