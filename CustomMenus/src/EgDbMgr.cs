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
    /// Menu command that opens the database loader. Unlike the map commands, it is not tied to the
    /// template level.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("77160fb6-06c1-49f7-a1ad-0385bfc453b5")]
    [ProgId("CustomMenus.EgDbMgr")]
    public sealed class EgDbMgr : BaseCommand
    {
        private IApplication m_application;
        public EgDbMgr()
        {
            m_category = ""; 
            m_caption = "Db Loader";   
            m_message = "";    
            m_toolTip = "";  
            m_name = "CustomMenus_DbLoader"; 
        }

        #region Overridden Class Methods

        /// <summary>
        /// Occurs when this command is created
        /// </summary>
        /// <param name="hook">Instance of the application</param>
        public override void OnCreate(object hook)
        {
            // A null hook leaves the command with its default enabled state and no application
            // reference.
            if (hook == null) return;

            m_application = hook as IApplication;

            // ArcMap Behaviour
            //
            if (hook is IMxApplication)
            {
                // The only enable rule is being hosted in ArcMap; m_enabled is never changed after
                // creation.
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
            // Each click uses a new library object and passes it no application pointer.
            EgLib egLib = new EgLib();
            egLib.OnDbLoader();
        }

        #endregion


        #region COM Registration Function(s)
        /// <summary>
        /// Registering under MxCommands lets ArcMap offer this command in menus and toolbars.
        /// </summary>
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
