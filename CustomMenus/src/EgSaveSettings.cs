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
    /// Menu command that saves the current display settings through the library.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("a3fb6572-2fce-41d5-8b18-5de58237c410")]
    [ProgId("CustomMenus.EgSaveSettings")]
    public sealed class EgSaveSettings : BaseCommand
    {
        private IApplication m_application;
        public EgSaveSettings()
        {
            m_category = ""; 
            m_caption = "Save Settings...";   
            m_message = "";    
            m_toolTip = "";  
            m_name = "ustomMenus_EgSaveSettings"; 
        }

        #region Overridden Class Methods
        /// <summary>
        /// Disabled only in external mode, matching Load Settings.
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
        /// <summary>
        /// Occurs when this command is created
        /// </summary>
        /// <param name="hook">Instance of the application</param>
        public override void OnCreate(object hook)
        {
            // A null hook leaves m_application null, and the Enabled getter then cannot look up
            // the extension.
            if (hook == null) return;

            m_application = hook as IApplication;

            // ArcMap Behaviour
            //
            if (hook is IMxApplication)
            {
                // This sets only the initial state; the Enabled getter decides afterwards.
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
            
            // Saving changes neither the template level nor the tree.
            EgLib egLib = new EgLib();
            egLib.SaveSettings();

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
            // Registration under MxCommands lets ArcMap list this command.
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
