/*
 * Defines the Help menu for ArcMap, registered in the command bars category so it can be placed on
 * a menu bar. The constructor fills it with five commands by CLSID, in order, split into four
 * groups by separators. The first entry is the EgHelpContents command. Caption supplies the
 * visible text, and Name supplies the unique id taken from the class name.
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
    /// Summary description for EgHelpMenu.
    /// </summary>
    [Guid("d385b96d-bfa9-4801-8fa6-fe29b1f00266")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CustomMenus.EgHelpMenu")]
    public sealed class EgHelpMenu : BaseMenu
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
        /// Menus go into MxCommandBars, not MxCommands as the commands do. Here the key is
        /// HKEY_CLASSES_ROOT\CLSID\{d385b96d-bfa9-4801-8fa6-fe29b1f00266}.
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
        /// The order of calls sets the layout. Each BeginGroup puts a separator before the next
        /// AddItem, giving the groups item 1, items 2 and 3, item 4, and item 5. The second
        /// argument is the subtype sent with each item.
        /// </summary>
        public EgHelpMenu()
        {
            // This CLSID is EgHelpContents, so Contents is the top entry.
            AddItem("{d6070b22-3327-49c3-87c0-a7a9bd92341c}",1);
            BeginGroup();
            AddItem("{49bfafd9-08e1-4ca5-b0f1-304e1f793d60}",2);
            AddItem("{654e1cc0-7801-44db-a1a0-3fc4668e5ca6}",3);
           
            BeginGroup();
            AddItem("{ddfe1e45-d637-4c2e-931c-7aa239987ee6}",4);
            
            BeginGroup();
            AddItem("{2dcf2d07-a937-4c7d-a188-0756ee552a67}",5);
           
        }

        #region Overridden Class Methods

        // Sets the localizable text for this menu.
        // This is what users see in your user interface implementation.
        public override string Caption
        {
            get { return "Help"; }
        }

        // Set the unique identifier for this menu.
        public override string Name
        {
            // Returns "EgHelpMenu", so renaming the class changes the id.
            get { return (this.GetType().Name); }
        }


        #endregion
    }
}
