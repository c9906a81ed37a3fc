using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;


using EgExtensionCommon;
using EgWrapper;



namespace CustomMenus
{
    /// <summary>
    /// Menu command that runs the library's file export. It is enabled only while the extension is
    /// in inspect mode.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("b20f224a-51cb-4280-8c36-bf7c38b4df62")]
    [ProgId("CustomMenus.EgExport")]
    public sealed class EgExport : BaseCommand
    {
        private IApplication m_application;
        public EgExport()
        {
            m_category = ""; 
            m_caption = "Export";   
            m_message = "";    
            m_toolTip = "";  
            m_name = "CustomMenus_Export"; 
        }

        #region Overridden Class Methods

        /// <summary>
        /// Occurs when this command is created
        /// </summary>
        /// <param name="hook">Instance of the application</param>
        public override void OnCreate(object hook)
        {
            // With a null hook, m_application stays null, and the Enabled getter then cannot look
            // up the extension.
            if (hook == null) return;

            m_application = hook as IApplication;

            // This sets only the initial state. The Enabled getter overrides it and is
            // re-evaluated each time the framework asks.
            if (hook is IMxApplication)
            {
                m_enabled = true;
                EgAppExt egAppExt = new EgAppExt();
                EgAppExt egappExt = m_application.FindExtensionByCLSID(egAppExt.ID) as EgAppExt;
                if (egappExt == null || egappExt.TempLevel != EgAppExt.E_TEMPLATE_LEVEL.eInspect)
                {
                    m_enabled = false;
                }
                else
                {
                    m_enabled = true;
                }
            }
            else
            {
                m_enabled = false;
            }
        }
        /// <summary>
        /// Recomputed on every query so the button follows mode changes made when documents open or
        /// maps are rebuilt.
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
                if (egappExt.TempLevel != EgAppExt.E_TEMPLATE_LEVEL.eInspect)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// Occurs when this command is clicked
        /// </summary>
        public override void OnClick()
        {
            // A new library object is created per click, and the export runs through it.
            EgLib egLib = new EgLib();

            egLib.OnFileExport();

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
            // Registration under the MxCommands category makes ArcMap list this as a command.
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
