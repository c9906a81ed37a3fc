using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;
using EgExtensionCommon;

namespace CustomMenus
{
    /// <summary>
    /// Clears the focus map's reference scale so that symbols stop scaling with the map.
    /// </summary>
    [Guid("1b6cd5e7-b564-46aa-9bc2-08c85dd0a7c0")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CustomMenus.EgReferenceScaleClear")]
    public sealed class EgReferenceScaleClear : BaseCommand
    {
        #region COM Registration Function(s)
        [System.Runtime.InteropServices.ComVisible(false)]
        [System.Runtime.InteropServices.ComRegisterFunction]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            string regKeyATCmds = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Register(regKeyATCmds);
            ControlsCommands.Register(regKeyATCmds);
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [System.Runtime.InteropServices.ComUnregisterFunction]
        static void UnregisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            string regKeyATCmds = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Unregister(regKeyATCmds);
            ControlsCommands.Unregister(regKeyATCmds);
        }
        #endregion

        private IApplication m_application;
        private IHookHelper m_hookHelper = null;
        public EgReferenceScaleClear()
        {
            base.m_category = "Intellex GIS"; //localizable text
            base.m_caption = "Cl&ear Reference Scale";  //localizable text 
            base.m_message = "Clear Reference Scale";  //localizable text
            base.m_toolTip = "Clear Reference Scale";  //localizable text
            base.m_name = "CustomMenus_EgReferenceScaleClear";   //unique id, non-localizable (e.g. "MyCategory_ArcMapCommand")
        }

        public override void OnCreate(object hook)
        {
            if (hook == null)
                return;

            m_application = hook as IApplication;

            // Create the hook helper.
            try
            {
                m_hookHelper = new HookHelperClass();
                m_hookHelper.Hook = hook;
                // Without an active view there is no focus map for OnClick to change.
                if (m_hookHelper.ActiveView == null)
                    m_hookHelper = null;
            }
            catch
            {
                m_hookHelper = null;
            }
            if (m_hookHelper == null)
            {
                base.m_enabled = false;
            }
            else
            {
                base.m_enabled = true;
            }
        }

        public override void OnClick()
        {
            // A reference scale of 0 turns the reference scale off, so symbols draw at their set
            // size at every map scale.
            m_hookHelper.FocusMap.ReferenceScale = 0;
            
            IActiveView pView = m_hookHelper.FocusMap as IActiveView;
            // Redraw so that the symbol sizes change immediately rather than at the next refresh.
            pView.Refresh();
        }

        /// <summary>
        /// This getter replaces the base one, so the m_enabled value set in OnCreate is not what
        /// the framework sees. The command is enabled only when TempLevel is eInspect, and never
        /// without the hook helper that OnClick uses, m_application or the EgAppExt extension.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                if (m_hookHelper == null || m_application == null)
                    return false;
                // This instance is created only to read its ID for the extension lookup.
                EgAppExt pExtSrc = new EgAppExt();
                EgAppExt pEgAppExt = m_application.FindExtensionByCLSID(pExtSrc.ID) as EgAppExt;
                if (pEgAppExt == null)
                    return false;
                if (pEgAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect)
                    return true;
                return false;
            }
        }
    }
}
