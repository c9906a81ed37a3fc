using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Framework;
namespace CustomMenus
{
    /// <summary>
    /// IRootLevelMenu makes this menu available as a top-level menu rather than only as a submenu.
    /// </summary>
    [Guid("adb44f5a-b2e4-4c72-a2d4-b46a2c190f6e")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CustomMenus.MyBaseMenu")]
    public sealed class MyBaseMenu : BaseMenu, IRootLevelMenu
    {
        #region COM Registration Function(s)
        [System.Runtime.InteropServices.ComVisible(false)]
        [System.Runtime.InteropServices.ComRegisterFunction]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryRegistration(registerType);
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [System.Runtime.InteropServices.ComUnregisterFunction]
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
            // Registering under the command bar category is what lets ArcMap list the menu.
            MxCommandBars.Register(regKey);
        }
        /// <summary>
        /// Required method for ArcGIS Component Category unregistration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommandBars.Unregister(regKey);
        }
        #endregion
        #endregion

        /// <summary>
        /// Each string is a ProgID, and it must match the ProgId attribute of a registered command
        /// or menu. BeginGroup puts a separator before the next item added, so the order of calls
        /// sets the grouping.
        /// </summary>
        public MyBaseMenu()
        {
            // Add any tool bars and commands here.
            // Loaded settings
            AddItem("CustomMenus.EgSettingsDefSubMenu");
            BeginGroup();
            AddItem("CustomMenus.EgLoadSettings");
            AddItem("CustomMenus.EgSaveSettings");
            BeginGroup();
            AddItem("CustomMenus.SaveMapAs");
            AddItem("CustomMenus.EgLoadMap");
            AddItem("CustomMenus.EgMapProperties");
            AddItem("CustomMenus.EgRebuildMap");
            BeginGroup();
            AddItem("CustomMenus.EgReferenceScaleClear");
            BeginGroup();
            AddItem("CustomMenus.EgConnection");
            BeginGroup();
            AddItem("CustomMenus.EgSetServer");
            BeginGroup();
            AddItem("CustomMenus.EgExport");
            BeginGroup();
            AddItem("CustomMenus.EgDbMgr");
            BeginGroup();
            AddItem("CustomMenus.EgHelpMenu");
            BeginGroup();
            AddItem("CustomMenus.EgToolMenu");
        }

#region BaseMenu Retrieved Methods
        public override string Caption
        {
            // The ampersand marks x as the keyboard mnemonic shown in the caption.
            get { return "Intelle&x"; }
        }
        public override string Name
        {
            // Name identifies the menu to the framework, separately from the caption shown to
            // users.
            get { return "MyBaseMenu"; }
        }
#endregion
    }
}
