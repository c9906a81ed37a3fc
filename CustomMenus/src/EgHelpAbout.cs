/*
 * Adds an About command to ArcMap. It registers itself in the ArcMap command category and enables
 * itself only when hosted by ArcMap. On each click it opens a new EgAboutBox dialog. The host
 * calls OnCreate with its hook before the command is used.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;

namespace CustomMenus
{
    /// <summary>
    /// Summary description for EgHelpAbout.
    /// </summary>
    [Guid("49bfafd9-08e1-4ca5-b0f1-304e1f793d60")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CustomMenus.EgHelpAbout")]
    public sealed class EgHelpAbout : BaseCommand
    {
        #region COM Registration Function(s)
        /// <summary>
        /// Runs when the assembly is registered for COM, and ComVisible(false) keeps this helper
        /// off the COM surface. The escaped braces wrap the GUID, so the key becomes
        /// HKEY_CLASSES_ROOT\CLSID\{49bfafd9-08e1-4ca5-b0f1-304e1f793d60}.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        [System.Runtime.InteropServices.ComRegisterFunction]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            string regKeyATCmds = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Register(regKeyATCmds);
        }
        /// <summary>
        /// Removes the same key from the ArcMap command category on unregistration, building it the
        /// same way as RegisterFunction.
        /// </summary>
        [ComVisible(false)]
        [System.Runtime.InteropServices.ComUnregisterFunction]
        static void UnregisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            string regKeyATCmds = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Unregister(regKeyATCmds);
        }
        #endregion

        private IApplication m_application;
        public EgHelpAbout()
        {
            base.m_category = ""; //localizable text
            base.m_caption = "About";  //localizable text 
            base.m_message = "About";  //localizable text
            base.m_toolTip = "About";  //localizable text
            base.m_name = "CustomMenus_EgHelpAbout";   //unique id, non-localizable (e.g. "MyCategory_ArcMapCommand")
        }

        public override void OnCreate(object hook)
        {
            // With no hook, m_application stays null and the enabled state is left as the base
            // class set it.
            if (hook == null)
                return;

            m_application = hook as IApplication;

            //Disable if it is not ArcMap
            if (hook is IMxApplication)
                base.m_enabled = true;
            else
                base.m_enabled = false;            
        }

        public override void OnClick()
        {
            // A new box is created on every click, so nothing from an earlier showing is kept.
            EgAboutBox aboutBox = new EgAboutBox();
            aboutBox.ShowDialog();
        }
    }
}
