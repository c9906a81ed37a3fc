/*
 * Defines a Settings Defaults submenu for ArcMap that lists three commands by ProgID, starting
 * with EgResetSettings, with no separators between them. It registers in the command bars category
 * under its CLSID key. It exposes a fixed caption and a Name taken from the class name.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;

namespace CustomMenus
{
    /// <summary>
    /// Summary description for EgSettingsDefSubMenu.
    /// </summary>
    [Guid("212f136b-1465-42cb-b5c8-e0d80eeebae3")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CustomMenus.EgSettingsDefSubMenu")]
    public sealed class EgSettingsDefSubMenu : BaseMenu
    {
        #region COM Registration Function(s)
        /// <summary>
        /// Runs at COM registration and hands the type to the command bars helper below.
        /// </summary>
        [ComRegisterFunction()]
        [ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            ArcGISCategoryRegistration(registerType);
        }

        [ComUnregisterFunction()]
        [ComVisible(false)]
        static void UnregisterFunction(Type registerType)
        {
            ArcGISCategoryUnregistration(registerType);
        }

        /// <summary>
        /// The key becomes HKEY_CLASSES_ROOT\CLSID\{212f136b-1465-42cb-b5c8-e0d80eeebae3} and is
        /// filed among the ArcMap command bars.
        /// </summary>
        static void ArcGISCategoryRegistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommandBars.Register(regKey);
        }

        static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommandBars.Unregister(regKey);
           
        }
        #endregion

        /// <summary>
        /// Items are added by ProgID rather than by CLSID, with no subtype and no BeginGroup, so
        /// they appear in this order as one group.
        /// </summary>
        public EgSettingsDefSubMenu()
        {
            // Matches the ProgId on EgResetSettings, which resets settings through EgLib and then
            // refreshes the docked tree.
            AddItem("CustomMenus.EgResetSettings");
            AddItem("CustomMenus.EgSaveSettingsAsDef");
            AddItem("CustomMenus.EgLoadUserDefSettings");
        }

        #region Overridden Class Methods

        // Sets the localizable text for this menu.
        // This is what users see in your user interface implementation.
        public override string Caption
        {
            get { return "Settings Defaults"; }
        }

        // Set the unique identifier for this menu.
        public override string Name
        {
            // Returns "EgSettingsDefSubMenu" as the menu id.
            get { return (this.GetType().Name); }
        }


        #endregion
    }
}
