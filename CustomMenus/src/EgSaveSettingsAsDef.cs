/*
 * Adds a Save Settings As Default command to ArcMap whose click hands the work to a fresh EgLib
 * instance. It registers in the ArcMap command category and has an empty message and tooltip.
 * OnCreate turns it on only for an ArcMap hook.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using EgExtensionCommon;
using EgWrapper;

namespace CustomMenus
{
    /// <summary>
    /// Summary description for EgSaveSettingsAsDef.
    /// </summary>
    [Guid("c9634046-8d19-431c-8ca4-82a4cf2ee821")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CustomMenus.EgSaveSettingsAsDef")]
    public sealed class EgSaveSettingsAsDef : BaseCommand
    {
        #region COM Registration Function(s)
        /// <summary>
        /// Run at COM registration, where the GUID in braces forms
        /// HKEY_CLASSES_ROOT\CLSID\{c9634046-8d19-431c-8ca4-82a4cf2ee821}, which is added to the
        /// ArcMap command category.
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
        /// Undoes RegisterFunction with a key built the same way.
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
        public EgSaveSettingsAsDef()
        {
            base.m_category = ""; //localizable text
            base.m_caption = "Save Settings As Default";  //localizable text 
            base.m_message = "";  //localizable text
            base.m_toolTip = "";  //localizable text
            base.m_name = "CustomMenus_EgSaveSettingsAsDef";   //unique id, non-localizable (e.g. "MyCategory_ArcMapCommand")
        }

        public override void OnCreate(object hook)
        {
            // Without a hook, m_application stays null and the enabled state is left as the base
            // class set it.
            if (hook == null)
                return;

            m_application = hook as IApplication;

            // Unlike EgMapProperties, this class has no Enabled override, so this value alone
            // decides whether the command can be clicked. The extension lookup below does not
            // change it.
            if (hook is IMxApplication)
            {
                base.m_enabled = true;
                EgAppExt pExtSrc = new EgAppExt();
                EgAppExt pEgAppExt = m_application.FindExtensionByCLSID(pExtSrc.ID) as EgAppExt;

            }
            else
                base.m_enabled = false;
        }

        public override void OnClick()
        {
            // A new EgLib is made for each click rather than kept in a field as in
            // EgHelpSendFeedback.
            EgLib cEgLib = new EgLib();
            cEgLib.SaveSettingsAsDefault();
        }
    }
}
