/*
 * Defines the Tools menu for ArcMap, registered in the command bars category under its CLSID key.
 * Its only item is the EgToolClip command with subtype 1, so the menu shows just Clip Selected
 * Layer, usable only when that command's Enabled allows. Caption gives the text Tools, and Name
 * uses the class name as the id.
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
    /// Summary description for EgToolMenu.
    /// </summary>
    [Guid("72658ac9-a053-4300-af25-648b972120d5")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CustomMenus.EgToolMenu")]
	public sealed class EgToolMenu : BaseMenu
    {
        #region COM Registration Function(s)
        /// <summary>
        /// Runs at COM registration and files the menu under MxCommandBars.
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
        /// The key becomes HKEY_CLASSES_ROOT\CLSID\{72658ac9-a053-4300-af25-648b972120d5}.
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
        /// One item and no BeginGroup, so the menu has no separator.
        /// </summary>
        public EgToolMenu()
        {
     
            AddItem("{bdeca29c-6654-4647-99d5-6db72b7b1df6}",1); // Guid of EgToolClip
           
        }

        #region Overridden Class Methods

        // Sets the localizable text for this menu.
        // This is what users see in your user interface implementation.
        public override string Caption
        {
            get { return "Tools"; }
        }

        // Set the unique identifier for this menu.
        public override string Name
        {
            // Returns "EgToolMenu" as the unique id.
            get { return (this.GetType().Name); }
        }


        #endregion
    }
}
