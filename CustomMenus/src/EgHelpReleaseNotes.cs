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
    /// Help menu command that shows the release notes through the library. It is enabled whenever
    /// it is hosted in ArcMap.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("654e1cc0-7801-44db-a1a0-3fc4668e5ca6")]
    [ProgId("CustomMenus.EgHelpReleaseNotes")]
    public sealed class EgHelpReleaseNotes : BaseCommand
    {
        private IApplication m_application;
        public EgHelpReleaseNotes()
        {
            m_category = ""; 
            m_caption = "Release Notes";   
            // Unlike the other commands, this one sets a status bar message and a tooltip.
            m_message = "Release Notes";    
            m_toolTip = "Release Notes";  
            m_name = "CustomMenus_EgHelpReleaseNotes"; 
        }

        #region Overridden Class Methods

        /// <summary>
        /// Occurs when this command is created
        /// </summary>
        /// <param name="hook">Instance of the application</param>
        public override void OnCreate(object hook)
        {
            // A null hook leaves the default enabled state and no application reference.
            if (hook == null) return;

            m_application = hook as IApplication;

            // ArcMap Behaviour
            //
            if (hook is IMxApplication)
            {
                // This does not depend on the template level; m_enabled is never changed
                // afterwards.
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
            // A new library object handles each click.
            EgLib egLib = new EgLib();
            egLib.OnHelpReleaseNotes();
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
            // Registering under MxCommands makes ArcMap offer this command.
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
