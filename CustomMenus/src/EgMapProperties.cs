/*
 * Adds a Map Properties command to ArcMap that is usable only while the EgAppExt extension reports
 * the eInspect template level. A click asks EgLib for map properties. If that returns true, an
 * EgMxdConverter writes an MXD whose path comes back by reference, and the application opens it.
 * The converter is then handed to the CybeVex extension, and the template level is set to
 * eInspect. OnCreate must run first, since Enabled and OnClick both use the application it stores.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using CybeVex;
using EgExtensionCommon;
using EgWrapper;

namespace CustomMenus
{
    [Guid("634c22c3-795c-423d-b788-6e602e81b400")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CustomMenus.EgMapProperties")]
    public sealed class EgMapProperties : BaseCommand
    {
        #region COM Registration Function(s)
        [System.Runtime.InteropServices.ComVisible(false)]
        [System.Runtime.InteropServices.ComRegisterFunction]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            string regKeyATCmds = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Register(regKeyATCmds);
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [System.Runtime.InteropServices.ComUnregisterFunction]
        static void UnregisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            string regKeyATCmds = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Unregister(regKeyATCmds);
        }
        #endregion

        private IApplication m_application;
        public EgMapProperties()
        {
            base.m_category = "Intellex GIS"; //localizable text
            base.m_caption = "Map Properties";  //localizable text 
            base.m_message = "Map Properties";  //localizable text
            base.m_toolTip = "Map Properties";  //localizable text
            // Built from the fields just set, giving "Intellex GIS_Map Properties".
            base.m_name = this.m_category + "_" + this.m_caption;   //unique id, non-localizable (e.g. "MyCategory_ArcMapCommand")
        }

        public override void OnCreate(object hook)
        {
            if (hook == null)
                return;

            m_application = hook as IApplication;

            // In ArcMap, the initial state follows the extension: it is enabled only if EgAppExt
            // is loaded and at eInspect. Any other host leaves it off.
            if (hook is IMxApplication)
            {
                base.m_enabled = true;
                // This instance only supplies the extension's ID, which serves as the CLSID to
                // find the copy the application has loaded.
                EgAppExt pExtSrc = new EgAppExt();
                EgAppExt pEgAppExt = m_application.FindExtensionByCLSID(pExtSrc.ID) as EgAppExt;
                if (pEgAppExt != null && pEgAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect)
                    this.m_enabled = true;
                else
                    this.m_enabled = false;
            }
            else
                base.m_enabled = false;
        }

        /// <summary>
        /// Overrides the base getter, so the framework asks this on each query instead of reading
        /// m_enabled from OnCreate. Because the level is checked again every time, the command
        /// follows later changes to TempLevel.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Off without the application (another host, or no hook) or without its extension.
                if (m_application == null)
                    return false;
                EgAppExt pExtSrc = new EgAppExt();
                EgAppExt pEgAppExt = m_application.FindExtensionByCLSID(pExtSrc.ID) as EgAppExt;
                if (pEgAppExt == null)
                    return false;
                if (pEgAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect)
                    return true;
                return false;
            }
        }

        public override void OnClick()
        {
            EgLib cEgLib = new EgLib();
            if (cEgLib.MapProperties())
            {
                IApplication pApplication = m_application;
                EgMxdConverter pMxdConverter = new EgMxdConverter();
                pMxdConverter.APP = pApplication;
                string szMxdPath = "";
                // CreateMXDFile fills szMxdPath through ref, and the document is opened only when
                // it returns true.
                if (pMxdConverter.CreateMXDFile(ref szMxdPath))
                {
                    pApplication.OpenDocument(szMxdPath);

                    ESRI.ArcGIS.esriSystem.UID pUID = new ESRI.ArcGIS.esriSystem.UIDClass();
                    // The CybeVex extension is looked up by this fixed CLSID and given the
                    // converter that produced the opened document.
                    pUID.Value = "{bdd92572-5641-470a-b7ce-89e9843642c2}";
                    CybeVexAppExt pExt = pApplication.FindExtensionByCLSID(pUID) as CybeVexAppExt;
                    pExt.MxdConverter = pMxdConverter;

                    EgAppExt pExtSrc = new EgAppExt();
                    EgAppExt pEgAppExt = pApplication.FindExtensionByCLSID(pExtSrc.ID) as EgAppExt;
                    // Raising the level enables the commands whose Enabled getters check eInspect,
                    // such as SaveMapAs and EgReferenceScaleClear.
                    pEgAppExt.TempLevel = EgAppExt.E_TEMPLATE_LEVEL.eInspect;
                }
            }
        }
    }
}
