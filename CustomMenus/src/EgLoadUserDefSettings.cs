using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using EgWrapper;
using EgDockTreeView;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;

namespace CustomMenus
{
    /// <summary>
    /// Loads the defaults that Save Settings as Default wrote (WORK\Settings\Default.mpi) and shows
    /// them in the layer tree.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CustomMenus.EgLoadUserDefSettings")]
    [Guid("8e4a2c6f-1d3b-4a7e-b5c9-0f6e2d4a8b17")]
    public sealed class EgLoadUserDefSettings : BaseCommand
    {
        #region COM Registration Function(s)
        [ComRegisterFunction()]
        [ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Register(regKey);
        }

        [ComUnregisterFunction()]
        [ComVisible(false)]
        static void UnregisterFunction(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Unregister(regKey);
        }
        #endregion

        public EgLoadUserDefSettings()
        {
            base.m_category = ""; //localizable text 
            base.m_caption = "Load User Default Settings";  //localizable text 
            base.m_message = "";  //localizable text
            base.m_toolTip = "";  //localizable text
            base.m_name = "CustomMenus_EgLoadUserDefSettings";   //unique id, non-localizable (e.g. "MyCategory_MyCommand")
        }

        public override void OnCreate(object hook)
        {
            if (hook == null)
                return;

            //Disable if it is not ArcMap
            if (hook is IMxApplication)
                m_enabled = true;
            else
                m_enabled = false;
        }

        /// <summary>
        /// The library's reset restores the user's defaults; without saved ones there is nothing to
        /// load.
        /// </summary>
        public override void OnClick()
        {
            string strDefaults = SysaRix.EgUtRegistry.S_GetRegistry(SysaRix.EgUtRegistry.WorkPath, SysaRix.EgUtRegistry.WorkKey, true) + "\\Settings\\Default.mpi";
            if (!System.IO.File.Exists(strDefaults))
            {
                MessageBox.Show("No settings have been saved as default.", "Load User Default Settings");
                return;
            }
            EgLib lib = new EgLib();
            lib.Reset_Settings();
            DockWin.m_dockTreeview.UpdateTree();
        }
    }
}
