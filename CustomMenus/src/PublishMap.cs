using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Framework;
namespace CustomMenus
{
    /// <summary>
    /// Summary description for PublishMap.
    /// </summary>
    [Guid("967b6ce7-9b4b-47c7-8234-e988079ac995")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CustomMenus.PublishMap")]
    public sealed class PublishMap : BaseCommand
    {
        /// <summary>
        /// Registers the command under both the ArcMap and the controls command categories, so it
        /// can be offered in ArcMap as well as in MapControl and PageLayoutControl hosts.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        [System.Runtime.InteropServices.ComRegisterFunction]
        static void RegisterFunction(Type registerType)
        {
            // The doubled braces are format escapes. The key comes out as
            // HKEY_CLASSES_ROOT\CLSID\{967b6ce7-9b4b-47c7-8234-e988079ac995}.
            string regKeyATCmds = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Register(regKeyATCmds);
            ControlsCommands.Register(regKeyATCmds);
        }
        [ComVisible(false)]
        [System.Runtime.InteropServices.ComUnregisterFunction]
        static void UnregisterFunction(Type registerType)
        {
            string regKeyATCmds = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Unregister(regKeyATCmds);
            ControlsCommands.Unregister(regKeyATCmds);
        }
        #region Base Class Commands Accessors
        #region Properties
        /// <summary>
        /// Exposes the check state that the framework reads to draw the command as checked.
        /// </summary>
        public bool bIsPubMap { get { return m_checked; } set { m_checked = value; } }
        #endregion
        #endregion

        #region Overridden Class Methods
        IHookHelper m_hookHelper = null;
        bool m_Selected;

        public PublishMap()
        {
            base.m_category = "Intellex GIS"; //localizable text
            base.m_caption = "Publish Map";
            base.m_message = "This should work in ArcMap/MapControl/PageLayoutControl";
            base.m_toolTip = "Publish Map";
            base.m_name = "CustomMenus_PUblishMap";
        }
        public override void OnCreate(object hook)
        {
            if (hook == null)
                return;

            try
            {
                // Create a new instance of the HookHelper
                m_hookHelper = new HookHelperClass();
                m_hookHelper.Hook = hook;

                // With no active view the command has nothing to act on, so it is treated the same
                // as a failed hook.
                if (m_hookHelper.ActiveView == null)
                    m_hookHelper = null;
            }
            catch
            {
                m_hookHelper = null;
            }

            // The flag is kept by the application's extension, so a MapControl or PageLayoutControl
            // hook, which is no application, or a missing extension leaves the command off as well.
            if (m_hookHelper == null)
                m_enabled = false;
            else
                m_enabled = true;
            IApplication pHookApp = hook as IApplication;
            if (pHookApp == null || pHookApp.FindExtensionByCLSID(new EgExtensionCommon.EgAppExt().ID) == null)
                m_enabled = false;
            // Keeps the check mark in step with the toggle state when the command is created.
            m_checked = m_Selected;
        }

        public override void OnClick()
        {
            // Each click flips the flag, so two clicks return it to its starting value.
            m_Selected = m_Selected ? false : true;
            m_checked = m_Selected;

            // Requires an IApplication hook and a loaded EgAppExt, without which OnCreate left the
            // command off.
            IApplication pApp = m_hookHelper.Hook as IApplication;
            EgExtensionCommon.EgAppExt pExtSrc = new EgExtensionCommon.EgAppExt();
            EgExtensionCommon.EgAppExt pEgAppExt = pApp.FindExtensionByCLSID(pExtSrc.ID) as EgExtensionCommon.EgAppExt;
            // Saves the new state as the PUBLISHMAP boolean in the template layer's settings.
            pEgAppExt.SettingsManager.GetLayerSettings(SysaRix.CommonTypes.E_EG_LAYER.eTEMPLATE).SetBoolean("PUBLISHMAP", m_checked);
        }

        #endregion
    }
}
