using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;


using EgExtensionCommon;
using EgWrapper;
using SysaRix;
using ESRI.ArcGIS.esriSystem;
using CybeVex;



namespace CustomMenus
{
    /// <summary>
    /// Menu command that rebuilds all layers and opens the resulting document. It is available
    /// only in inspect mode.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("ee968bab-95a2-48d0-bf1f-8b244d62ff48")]
    [ProgId("CustomMenus.EgRebuildMap")]
    public sealed class EgRebuildMap : BaseCommand
    {
        private IApplication m_application;
        public EgRebuildMap()
        {
            m_category = ""; 
            m_caption = "Rebuild Map";   
            m_message = "Rebuild Map";    
            m_toolTip = "Rebuild Map";  
            m_name = "CustomMenus_EgRebuildMap"; 
        }

        #region Overridden Class Methods

        /// <summary>
        /// Occurs when this command is created
        /// </summary>
        /// <param name="hook">Instance of the application</param>
        public override void OnCreate(object hook)
        {
            if (hook == null) return;

            m_application = hook as IApplication;

            // ArcMap Behaviour
            //
            if (hook is IMxApplication)
            {
                m_enabled = true;
            }
            else
            {
                m_enabled = false;
            }
        }
        /// <summary>
        /// Only inspect mode enables rebuilding; blank, template and external modes disable it.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Off without the application (another host, or no hook) or without its extension.
                if (m_application == null) return false;
                EgAppExt egAppExt = new EgAppExt();
                EgAppExt egappExt = m_application.FindExtensionByCLSID(egAppExt.ID) as EgAppExt;
                if (egappExt == null) return false;
                if (egappExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect)
                {
                   return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Occurs when this command is clicked
        /// </summary>
        public override void OnClick()
        {
           
            EgLib egLib = new EgLib();
            // The application pointer must be set before Rebuild runs.
            egLib.SetAppPointer(m_application);
            bool b = egLib.Rebuild(CommonTypes.E_EG_LAYER.eALL_LAYERS, true);
            // A failed rebuild leaves the current document and mode unchanged.
            if (b)
            {
                IApplication application = m_application;
                EgMxdConverter newmxdConverter = new EgMxdConverter();
                newmxdConverter.APP = application;

                string mxdPath = string.Empty;
                // CreateMXDFile fills mxdPath with the path of the document to open.
                bool bl = newmxdConverter.CreateMXDFile(ref mxdPath);
                if (bl)
                {
                        application.OpenDocument(mxdPath);

                        UID argUID = new UIDClass();
                        argUID.Value = "{bdd92572-5641-470a-b7ce-89e9843642c2}";

                        // The converter is handed over after the open, so the builder keeps the
                        // one that produced this document.
                        CybeVexAppExt mxdbuilderAppExt = application.FindExtensionByCLSID(argUID) as CybeVexAppExt;
                        mxdbuilderAppExt.MxdConverter = newmxdConverter;

                        EgAppExt egAppExt = new EgAppExt();
                        EgAppExt egappExt = application.FindExtensionByCLSID(egAppExt.ID) as EgAppExt;
                        // Written after OpenDocument, so it is the last level set in this click.
                        // Moving it before the open could let the open handlers overwrite it.
                        egappExt.TempLevel = EgAppExt.E_TEMPLATE_LEVEL.eInspect;
                       
                   

                }
            }
        }

        #endregion

        #region COM Registration Function(s)
        [ComRegisterFunction()]
        [ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryRegistration(registerType);
        }

        [ComVisible(false)]
        [ComUnregisterFunction()]
        static void UnregisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryUnregistration(registerType);
        }

        #region ArcGIS Component Category Registrar generated code
        /// <summary>
        /// Required method for ArcGIS Component Category registration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryRegistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Register(regKey);

        }
        /// <summary>
        /// Required method for ArcGIS Component Category unregistration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Unregister(regKey);
        }

        #endregion
        #endregion
    }
}
