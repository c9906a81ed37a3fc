/*
 * Provides an ArcMap command captioned Contents that opens the compiled help file. OnClick reads
 * the HOME_DIR value under the HKEY_LOCAL_MACHINE subkey named by EgUtRegistry.HomePath, appends
 * \Help\IntGIS.chm and asks Windows Forms Help to show the hlp18pc.htm topic. The command
 * registers in the ArcMap commands category. With no Enabled override, it is enabled by whatever
 * OnCreate sets in m_enabled.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using Microsoft.Win32;

namespace CustomMenus
{
    /// <summary>
    /// Summary description for EgHelpContents.
    /// </summary>
    [Guid("d6070b22-3327-49c3-87c0-a7a9bd92341c")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CustomMenus.EgHelpContents")]
    public sealed class EgHelpContents : BaseCommand
    {
        #region COM Registration Function(s)
        /// <summary>
        /// Runs at COM registration and hands the type to the category helper so ArcMap can list
        /// the command.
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
        /// The format yields HKEY_CLASSES_ROOT\CLSID\{d6070b22-3327-49c3-87c0-a7a9bd92341c}, the
        /// same GUID that EgHelpMenu adds as its first item.
        /// </summary>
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
        public EgHelpContents()
        {
            base.m_category = ""; //localizable text 
            base.m_caption = "Contents";  //localizable text 
            base.m_message = "Contents";  //localizable text
            base.m_toolTip = "Contents";  //localizable text
            base.m_name = "CustomMenus_EgHelpContents";   //unique id, non-localizable (e.g. "MyCategory_MyCommand")
        }

        /// <summary>
        /// With no Enabled override, the base command reports m_enabled, so this is the only place
        /// that decides whether the item can be clicked. A null hook leaves it at the base default.
        /// </summary>
        public override void OnCreate(object hook)
        {
            if (hook == null)
                return;

            m_application = hook as IApplication;

            //Disable if it is not ArcMap
            if (hook is IMxApplication)
            {
                m_enabled = true;
            }
            else
                m_enabled = false;
        }

        public override void OnClick()
        {
            // Stays empty when the key or the HOME_DIR value is absent, which makes the help path
            // \Help\IntGIS.chm on the current drive.
            string homePath = "";

            RegistryKey key = Registry.LocalMachine;
            // Opened read-only, which needs no rights to write under HKLM; null when absent.
            key = key.OpenSubKey(SysaRix.EgUtRegistry.HomePath);
            // Both checks are needed: OpenSubKey returns null for a missing key, and GetValue
            // returns null for a missing value.
            if (key != null && key.GetValue("HOME_DIR") != null)
            {
                homePath = key.GetValue("HOME_DIR").ToString();
                // ToString never returns null here; the key is closed below.
                if (homePath == null)
                {
                    key.Close();
                }
            }
            // Closes the key on every path where it was opened.
            if (key != null)
                key.Close();
            // Example: a HOME_DIR of D:\Home gives D:\Home\Help\IntGIS.chm; a value ending in a
            // backslash gives a doubled one.
            string helpFile = homePath + @"\Help\IntGIS.chm";

            // No parent control is passed, and hlp18pc.htm is the topic opened inside the .chm
            // file.
            Help.ShowHelp(null, helpFile, @"hlp18pc.htm");
        }
    }
}
