using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;


using EgExtensionCommon;
using EgWrapper;
using CybeVex;
using ESRI.ArcGIS.esriSystem;
using SysaRix;

namespace CustomMenus
{
    /// <summary>
    /// Menu command that loads display settings, refreshes the tree and, in inspect mode, rebuilds
    /// and reopens the map document.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("be1c30fc-5318-4aaf-83c2-ed7f49b60512")]
    [ProgId("CustomMenus.EgLoadSettings")]
    public sealed class EgLoadSettings : BaseCommand
    {
        private IApplication m_application;
        /// <summary>
        /// Static, shared by all instances, and re-read from DockWin on every click.
        /// </summary>
        private static EgDockTreeView.EgTreeView treeview;

        public EgLoadSettings()
        {
            m_category = ""; 
            m_caption = "Load Settings...";   
            m_message = "";    
            m_toolTip = "";  
            m_name = "CustomMenus_EgLoadSettings"; 
        }
        /// <summary>
        /// Disabled only in external mode. Blank, template and inspect modes all allow loading.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Off without the application (another host, or no hook) or without its extension.
                if (m_application == null) return false;
               EgAppExt egAppExt = new EgAppExt();
                EgAppExt egappExt = m_application.FindExtensionByCLSID(egAppExt.ID) as EgAppExt;
                if (egappExt == null) return false;
                if (egappExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eExternal)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        #region Overridden Class Methods

        /// <summary>
        /// Occurs when this command is created
        /// </summary>
        /// <param name="hook">Instance of the application</param>
        public override void OnCreate(object hook)
        {
            if (hook == null) return;

            m_application = hook as IApplication;

            // ArcMap Behaviour
            //
            if (hook is IMxApplication)
            {
                m_enabled = true;
            }
            else
            {
                m_enabled = false;
            }
        }
        /// <summary>
        /// Occurs when this command is clicked
        /// </summary>
        public override void OnClick()
        {
          
            // Settings are loaded and the tree refreshed before the mode is checked, so the tree
            // updates in every mode even when the load returns false.
            EgLib egLib = new EgLib();
            bool b = egLib.LoadSettings();

            treeview = EgDockTreeView.DockWin.m_dockTreeview;
            treeview.UpdateTree();


            EgAppExt egAppExt = new EgAppExt();
            EgAppExt egappExt = m_application.FindExtensionByCLSID(egAppExt.ID) as EgAppExt;

            // A new document is built only in inspect mode and only after a successful load.
            if (egappExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect)
            {

                if (b)
                {
                    IApplication application = m_application;
                    EgMxdConverter newmxdConverter = new EgMxdConverter();
                    newmxdConverter.APP = application;

                    string mxdPath = string.Empty;
                    // CreateMXDFile fills mxdPath with the path that is then opened as the document.
                    bool bl = newmxdConverter.CreateMXDFile(ref mxdPath);
                    if (bl)
                    {
                        // The converter is handed to the builder extension after opening, so it
                        // keeps the converter that produced this document.
                        application.OpenDocument(mxdPath);

                        UID argUID = new UIDClass();
                        // Same CLSID used elsewhere to find the CybeVexAppExt extension.
                        argUID.Value = "{bdd92572-5641-470a-b7ce-89e9843642c2}";

                        CybeVexAppExt mxdbuilderAppExt = m_application.FindExtensionByCLSID(argUID) as CybeVexAppExt;
                        mxdbuilderAppExt.MxdConverter = newmxdConverter;
                    }
                }

            }

        }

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
    }
}
