using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.SystemUI;
using EgWrapper;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using EgDockTreeView;
using EgExtensionCommon;

namespace CustomMenus
{
    /// <summary>
    /// Summary description for EgResetSettings.
    /// </summary>
    [Guid("eb0e8bda-6d5f-4311-9797-72575837d2fc")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CustomMenus.EgResetSettings")]
    public sealed class EgResetSettings : BaseCommand
    {
        #region COM Registration Function(s)
        /// <summary>
        /// Runs at registration so ArcMap lists this command in its Commands category.
        /// </summary>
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

        static void ArcGISCategoryRegistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Register(regKey);

        }

        static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Unregister(regKey);
        }
        #endregion

        private IApplication m_application;
        /// <summary>
        /// Static, so every instance shares the tree view reference fetched on the last click.
        /// </summary>
        private static EgTreeView treeview;
        public EgResetSettings()
        {
            // An empty category leaves the command out of any named group in the Customize dialog.
            base.m_category = ""; //localizable text 
            base.m_caption = "Reset Settings";  //localizable text 
            base.m_message = "";  //localizable text
            base.m_toolTip = "";  //localizable text
            base.m_name = "CustomMenus_ResetSettings";   //unique id, non-localizable (e.g. "MyCategory_MyCommand")
        }
        public override void OnCreate(object hook)
        {
            if (hook == null)
                return;

            // Stays null for a non-IApplication hook; Enabled then keeps the command off, so this
            // command is only usable under ArcMap.
            m_application = hook as IApplication;
   
            //Disable if it is not ArcMap
            if (hook is IMxApplication)
            {
                m_enabled = true;
                
                EgAppExt extApp = new EgAppExt();
                // The cast yields null when the extension is not loaded, and the command is then
                // off.
                extApp = m_application.FindExtensionByCLSID(extApp.ID) as EgAppExt;
                if (extApp == null || extApp.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect ||
                    extApp.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eParent)
                {
                    m_enabled = false;
                }
                else
                    m_enabled = true;   
            }
            else
                m_enabled = false;
        }

        /// <summary>
        /// Re-evaluated each time ArcMap polls command state, so it overrides the m_enabled value
        /// set in OnCreate.
        /// </summary>
        public override bool Enabled
        {
            get 
            {
                if (m_application == null)
                    return false;
                EgAppExt extApp = new EgAppExt();
                extApp = m_application.FindExtensionByCLSID(extApp.ID) as EgAppExt;
                if (extApp == null)
                    return false;
                // Disabled for the eInspect and eParent template levels; every other level
                // enables the command.
                if (extApp.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect ||
                    extApp.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eParent)
                {
                    return false;
                }
                return true; 
            }
        }

        public override void OnClick()
        {
            EgLib lib = new EgLib();
            lib.Reset_Settings();

            // The tree must be refreshed after the reset so the docked view shows the restored
            // settings; DockWin.m_dockTreeview must already exist.
            treeview = DockWin.m_dockTreeview;
            treeview.UpdateTree();
        }
    }
}
