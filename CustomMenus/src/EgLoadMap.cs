/*
 * Adds an ArcMap menu command that loads a map through EgLib and copies the map's .mpi file into
 * the Savefiles folder of the work directory under a name with '#', ' ' and '-' turned into '_'.
 * It then builds and opens an MXD document, gives its converter to the CybeVexAppExt extension and
 * sets the EgAppExt template level to inspect. OnCreate sets m_enabled once. The Enabled override
 * checks again on each query and turns the command off when there is no application, no EgAppExt,
 * or the level is external.
 */
using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;


using EgExtensionCommon;
using EgWrapper;
using SysaRix;
using EgSettings;
using ESRI.ArcGIS.esriSystem;
using CybeVex;



namespace CustomMenus
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("70c57542-566e-4a87-91eb-386dfd24a540")]
    [ProgId("CustomMenus.EgLoadMap")]
    public sealed class EgLoadMap : BaseCommand
    {
        /// <summary>
        /// Set by OnCreate. It stays null when the hook is null or is not an IApplication, and
        /// Enabled then returns false.
        /// </summary>
        private IApplication m_application;
        public EgLoadMap()
        {
            m_category = ""; 
            m_caption = "Load Intellex Map";   
            m_message = "Load Intellex Map";    
            m_toolTip = "Load Intellex Map";  
            m_name = "CustomMenus_EgLoadMap"; 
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
                EgAppExt egAppExt = new EgAppExt();
                EgAppExt egappExt = m_application.FindExtensionByCLSID(egAppExt.ID) as EgAppExt;
                // At creation the command is on only for an ArcMap hook whose EgAppExt exists and
                // is not in external mode.
                if (egappExt == null || egappExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eExternal)
                {
                    m_enabled = false;
                }
                else
                {
                    m_enabled = true;
                }
            }
            else
            {
                m_enabled = false;
            }
        }
        /// <summary>
        /// Unlike m_enabled from OnCreate, this reads the extension's TempLevel on every query, so
        /// a later switch to or from external mode takes effect without recreating the command.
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
                if (egappExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eExternal)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// Occurs when this command is clicked
        /// </summary>
        public override void OnClick()
        {
            EgLib egLib = new EgLib();
            // EgLib gets the application before LoadMap and GetCurrMapPath run.
            egLib.SetAppPointer(m_application);
            egLib.LoadMap();

            string currmap = egLib.GetCurrMapPath();
            // An empty or null map path ends the click here, so nothing is copied, built or
            // opened.
            if(!string.IsNullOrEmpty(currmap))
            {
                string directory = System.IO.Path.GetDirectoryName(currmap);
                string mpiFile = System.IO.Path.GetFileNameWithoutExtension(currmap) + ".mpi";
                // The source path keeps the original file name, because it is built before the
                // replacements. For example, "C:\maps\my map-1#a.mxd" gives a source of
                // "C:\maps\my map-1#a.mpi" and a file name of "my_map_1_a.mpi".
                string sourceMpiPath = directory + "\\" + mpiFile;
                mpiFile = mpiFile.Replace('#', '_');
                    mpiFile = mpiFile.Replace(' ', '_');
                   mpiFile = mpiFile.Replace('-', '_'); 

                // The target is the work directory from the registry plus "\Savefiles\" plus the
                // changed name.
                string workDir = EgUtRegistry.S_GetRegistry(EgUtRegistry.WorkPath, EgUtRegistry.WorkKey, true);
                string targetMpiPath = workDir + "\\Savefiles\\" + mpiFile;

                // The comparison is ordinal and case-sensitive, so paths that differ only in case
                // still copy. File.Copy overwrites an existing target and throws if the source
                // .mpi does not exist.
                if (!sourceMpiPath.Equals(targetMpiPath))
                    System.IO.File.Copy(sourceMpiPath, targetMpiPath, true);
                

                IApplication application = m_application;
                EgMxdConverter newmxdConverter = new EgMxdConverter();
                newmxdConverter.APP = application;

                string mxdPath = string.Empty;
                // CreateMXDFile fills mxdPath with the path of the document to open.
                bool bl = newmxdConverter.CreateMXDFile(ref mxdPath);
                // Only a successful CreateMXDFile opens the document, attaches the converter and
                // changes the template level.
                if (bl)
                {
                    application.OpenDocument(mxdPath);

                    UID argUID = new UIDClass();
                    argUID.Value = "{bdd92572-5641-470a-b7ce-89e9843642c2}";

                    CybeVexAppExt mxdbuilderAppExt = application.FindExtensionByCLSID(argUID) as CybeVexAppExt;
                    // The builder extension keeps the converter that produced the document now
                    // open.
                    mxdbuilderAppExt.MxdConverter = newmxdConverter;
                    EgAppExt egAppExt = new EgAppExt();
                    EgAppExt egappExt = application.FindExtensionByCLSID(egAppExt.ID) as EgAppExt;
                    // Inspect is the level at which the Export and Rebuild Map commands turn on.
                    egappExt.TempLevel = EgAppExt.E_TEMPLATE_LEVEL.eInspect;
                }

            }
        }

        #endregion

        #region COM Registration Function(s)
        /// <summary>
        /// Called during COM registration to list the class's CLSID as an ArcMap command.
        /// </summary>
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
            // The doubled braces give literal braces, for example
            // "HKEY_CLASSES_ROOT\CLSID\{70c57542-566e-4a87-91eb-386dfd24a540}".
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
