/*
 * Adds an ArcMap extension that keeps the EgAppExt template level, the docked tree view and EgLib
 * in step with the open document. Startup stores the application and passes its document to
 * SetUpDocumentEvent, and the handlers below then use m_application and the single cEgLib. When a
 * document opens and a matching .mpi exists in the Savefiles folder, its settings go into the tree
 * and the mode becomes inspect. Known template maps without one keep their level, and any other
 * map switches to external mode. A new document resets to blank, and closing certain maps marks
 * them clean.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using SysaRix;
using EgWrapper;
using CybeVex;
using EgSettings;
using EgExtensionCommon;
using System.Windows.Forms;
using EgDockTreeView;
using System.IO;
using ESRI.ArcGIS.Geometry;

namespace CustomMenus
{   
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("d221c127-ef80-4797-b7ac-739e136ea3a7")]
    [ProgId("CustomMenus.LoadMapSettings")]
    public partial class LoadMapSettings : IExtension
    {

        /// <summary>
        /// One instance serves the whole extension, so every SetAppPointer, SetTemplateLevel,
        /// LoadMapSettings and SetExternalMode call from the handlers goes to the same object.
        /// </summary>
        private EgLib cEgLib = new EgLib();
        
        private IApplication m_application;
        /// <summary>
        /// Cleared together with m_application in Shutdown.
        /// </summary>
        private IDocumentEvents_Event m_docEvents;
   
        /// <summary>
        /// Holds the .mpi path loaded for the open document, or "" when the last opened document
        /// had none.
        /// </summary>
        private string strCurrMpi = "";
       
        /// <summary>
        /// Static, and taken again from DockWin.m_dockTreeview in OnNewDocument and OnOpenDocument
        /// before it is used.
        /// </summary>
        private static EgDockTreeView.EgTreeView treeview;

        #region COM Registration Function(s)
        /// <summary>
        /// Registers the class in the ArcMap extension category, not the command category used by
        /// the menu commands.
        /// </summary>
        [ComRegisterFunction()]
        [ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryRegistration(registerType);
        }

        [ComUnregisterFunction()]
        [ComVisible(false)]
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
            // For example "HKEY_CLASSES_ROOT\CLSID\{d221c127-ef80-4797-b7ac-739e136ea3a7}".
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxExtension.Register(regKey);
        }
        /// <summary>
        /// Required method for ArcGIS Component Category unregistration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxExtension.Unregister(regKey);
        }

        #endregion
        #endregion

        #region Document Event Handlers

        /// <summary>
        /// Sets blank mode in three places that must agree: the extension's TempLevel, cEgLib, and
        /// the static m_strTemplateLevel string.
        /// </summary>
        private void OnNewDocument()
        {

            EgAppExt egAppExt = new EgAppExt();
            EgAppExt egappExt = m_application.FindExtensionByCLSID(egAppExt.ID) as EgAppExt;

            cEgLib.SetAppPointer(m_application);

            egappExt.TempLevel = EgAppExt.E_TEMPLATE_LEVEL.eBlank;
            cEgLib.SetTemplateLevel((int)EgAppExt.E_TEMPLATE_LEVEL.eBlank);
             
            m_strTemplateLevel = "eBlank";

            treeview = DockWin.m_dockTreeview;
        }

        /// <summary>
        /// Marks matching documents as not dirty, so closing them does not treat them as having
        /// unsaved changes. It returns false in every case.
        /// </summary>
        private bool OnBeforeCloseDocument()
        {
            EgAppExt egAppExt = new EgAppExt();
            EgAppExt egappExt = m_application.FindExtensionByCLSID(egAppExt.ID) as EgAppExt;
            string prevMapName = egappExt.PreviousMapName;
            string documentName = m_application.Document.Title.ToString();
            // Plain substring tests on the title. "westcentgom_" also matches every
            // "westcentgom_2" title, and "Untitle" matches any title containing that text.
            if ((documentName.Contains("westcentgom_2") || documentName.Contains("eastgom") || documentName.Contains("index_gom") || documentName.Contains("EG_USA") || documentName.Contains("westcentgom_")) || documentName.Contains("Untitle"))
            {

                IDocumentDirty2 documentDirty = m_application.Document as IDocumentDirty2;
                
                documentDirty.SetClean();
            }
            return false;
        }
        /// <summary>
        /// True when the title contains one of four template file names including ".mxd".
        /// OnOpenDocument repeats the same test inline.
        /// </summary>
        private bool isLoadEGTemplate(string documentName)
        {
            if (documentName.Contains("westcentgom_2.mxd") || documentName.Contains("eastgom.mxd") || documentName.Contains("index_gom.mxd") || documentName.Contains("EG_USA.mxd"))
                return true;
            return false;
        }

        private void OnOpenDocument()
        {
            EgAppExt egAppExt = new EgAppExt();
            EgAppExt egappExt = m_application.FindExtensionByCLSID(egAppExt.ID) as EgAppExt;

            treeview = DockWin.m_dockTreeview;
            string documentName = m_application.Document.Title.ToString();
            string displayName = documentName; 
            // The name ends before ".mxd" in any case, or is the whole title without it. For
            // example, "eastgom.mxd" and "eastgom.MXD" become "eastgom".
            int iMxd = documentName.IndexOf(".mxd", StringComparison.OrdinalIgnoreCase);
            displayName = iMxd < 0 ? documentName : documentName.Substring(0, iMxd);
            // Both names get the title without its extension.
            egappExt.PreviousMapName = displayName;

            // The opened map becomes the current one.
            egappExt.MapName = displayName;
            
            IApplication application = m_application;
            EgMxdConverter newmxdConverter = new EgMxdConverter();
            newmxdConverter.APP = application;

            // Every opened document gives the builder extension a fresh converter, so the layers
            // the tree adds go into groups of this document, not of the one opened before.
            UID argUID = new UIDClass();
            // CLSID used to find the CybeVexAppExt extension, the same value the map
            // commands use.
            argUID.Value = "{bdd92572-5641-470a-b7ce-89e9843642c2}";
           
            CybeVexAppExt mxdbuilderAppExt = m_application.FindExtensionByCLSID(argUID) as CybeVexAppExt;
            // This needs Startup to have set m_application and the builder extension to be loaded.
            mxdbuilderAppExt.MxdConverter = newmxdConverter;

            string mxdPath = string.Empty;

            string workDir = EgUtRegistry.S_GetRegistry(EgUtRegistry.WorkPath, EgUtRegistry.WorkKey, true);
            string saveFilesDir = workDir + "\\Savefiles\\";
 
            string openMpiName = "";
            // mxdPath is empty at this point, so the .mpi is looked for in Savefiles. For example,
            // displayName "eastgom" gives workDir + "\Savefiles\eastgom.mpi".
            if (string.IsNullOrEmpty(mxdPath))
            {
                openMpiName = saveFilesDir + displayName + ".mpi";
            }
            else
            {
                openMpiName = "\\" + displayName + ".mpi";
            }
            if (File.Exists(openMpiName))
            {
                strCurrMpi = openMpiName;
                char[] charMpiPath = openMpiName.ToCharArray();
                cEgLib.SetAppPointer(m_application);
                // The tree is cleared before loading and redrawn afterwards, whether or not the
                // load succeeded.
                treeview.ClearTreeSettings();
                           
                bool bLoadSettings = cEgLib.LoadMapSettings(charMpiPath);
                
                treeview.UpdateTree();
                // Only a successful load makes the settings manager read the file and tells cEgLib
                // about inspect mode.
                if (bLoadSettings)
                {
                    CEgSettingsManager settingsManager = egappExt.SettingsManager;
                    settingsManager.ReadNewSettings(openMpiName);
                    egappExt.TempLevel = EgAppExt.E_TEMPLATE_LEVEL.eInspect;
                    cEgLib.SetTemplateLevel((int)EgAppExt.E_TEMPLATE_LEVEL.eInspect);
                    
                }

                // The extension is put in inspect mode whenever the .mpi exists, even if the load
                // failed.
                egappExt.TempLevel = EgAppExt.E_TEMPLATE_LEVEL.eInspect;
             
                m_strTemplateLevel = "eInspect";

                // The opened map's name is written to map_param.txt, replacing what was there.
                // Write errors are only logged to the console.
                {
                    string dir = EgUtRegistry.S_GetRegistry(EgUtRegistry.WorkPath, EgUtRegistry.WorkKey, true);
                    string paramFile = dir + "\\MXD Files\\";
                    paramFile += "\\map_param.txt";
                    try
                    {
                        StreamWriter sw = new StreamWriter(paramFile);
                        sw.WriteLine(displayName);
                        sw.Close();

                    }
                    catch (Exception ep)
                    {
                        Console.WriteLine("Exception: " + ep.Message);
                    }
                    finally
                    {
                        Console.WriteLine("Executing finally block.");
                    }

                }

            }
            else
            {
                // No .mpi exists for this document.
                strCurrMpi = "";

                if (documentName.Contains("westcentgom_2.mxd") || documentName.Contains("eastgom.mxd") || documentName.Contains("index_gom.mxd") || documentName.Contains("EG_USA.mxd"))
                {
                    // Switches to template level only when the previous mode was external.
                    // Otherwise the mode and tree stay as they were.
                    if (m_strTemplateLevel.Contains("eExternal"))
                    {
                        treeview.UpdateTemplateTree();
                        m_strTemplateLevel = "eTemplate";
                        
                    }
                  
                }

                else
                {
                    // Any other document without an .mpi is treated as external: the tree is
                    // cleared.
                    treeview.ClearTreeSettings();

                    egappExt.TempLevel = EgAppExt.E_TEMPLATE_LEVEL.eExternal;
                    m_strTemplateLevel = "eExternal";

                    // External mode is now set on the extension, the static string and cEgLib.
                    cEgLib.SetExternalMode();

                   
                }
            }

        }



        #endregion
        /// <summary>
        /// Does nothing. All setup happens in Startup.
        /// </summary>
        public LoadMapSettings()
        {
        }
        #region IExtension Members

        public string Name
        {
            get
            {
                return "LoadMapSettings";
            }
        }

        /// <summary>
        /// Drops both references. Later document events would fail on the null m_application.
        /// </summary>
        public void Shutdown()
        {
            m_docEvents = null;
            m_application = null;
        }

        /// <summary>
        /// Returns without hooking document events when the initialization data is not an
        /// IApplication.
        /// </summary>
        public void Startup(ref object initializationData)
        {
            m_application = initializationData as IApplication;
            if (m_application == null) return;

            SetUpDocumentEvent(m_application.Document);
        }

        #endregion
        /// <summary>
        /// Static, so every instance shares it. It starts as "eBlank", is set by each handler, and
        /// in OnOpenDocument it decides whether a template map reloads the template tree.
        /// </summary>
        private static string m_strTemplateLevel = "eBlank";

    }

   
}
