/*
 * Adds a Send Feedback command to ArcMap that forwards each click to an EgLib instance held for
 * the life of the command. Registration places it in the ArcMap command category, and OnCreate
 * enables it only when the hook is an ArcMap application.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;

namespace CustomMenus
{
    /// <summary>
    /// Summary description for EgHelpSendFeedback.
    /// </summary>
    [Guid("ddfe1e45-d637-4c2e-931c-7aa239987ee6")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CustomMenus.EgHelpSendFeedback")]
    public sealed class EgHelpSendFeedback : BaseCommand
    {
        #region COM Registration Function(s)
        /// <summary>
        /// Called at COM registration, where the class GUID in braces gives the key, for example
        /// HKEY_CLASSES_ROOT\CLSID\{ddfe1e45-d637-4c2e-931c-7aa239987ee6}.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        [System.Runtime.InteropServices.ComRegisterFunction]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            string regKeyATCmds = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Register(regKeyATCmds);
        }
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
        /// <summary>
        /// Created once with the command object, so every click reuses the same EgLib instance.
        /// </summary>
        EgWrapper.EgLib cEgLib = new EgWrapper.EgLib();
        public EgHelpSendFeedback()
        {
            base.m_category = ""; //localizable text
            base.m_caption = "Send Feedback";  //localizable text 
            base.m_message = "Send Feedback";  //localizable text
            base.m_toolTip = "Send Feedback";  //localizable text
            base.m_name = "CustomMenus_EgHelpSendFeedback";   //unique id, non-localizable (e.g. "MyCategory_ArcMapCommand")
        }


        public override void OnCreate(object hook)
        {
            // With no hook, the command keeps whatever enabled state the base class gave it, and
            // m_application stays null.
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
            // All feedback handling is done by EgLib, and this command adds nothing around the
            // call.
            cEgLib.OnHelpSendFeedback();
        }
    }
}
