/*
 * Provides a command that clips the feature layer selected in the ArcMap table of contents against
 * a MapBound shapefile kept in a per-project folder. OnClick builds that folder from the registry
 * work path and the document title, and checks that MapBound.prj exists. It then picks an unused
 * output name with CreateClippingFileName and runs the geoprocessing Clip tool behind a progress
 * dialog. Finally it adds the result as a new layer, hides the source layer and refreshes the
 * view. OnClick_10_0 repeats the flow without adding the result, and Enabled allows use only at
 * the eInspect template level of EgAppExt.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms; 

using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.AnalysisTools;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.GeoDatabaseDistributed;
using SysaRix;
using EgExtensionCommon;
using System.IO;

namespace CustomMenus
{
    /// <summary>
    /// Summary description for EgToolClip.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CustomMenus.EgToolClip")]
    [Guid("bdeca29c-6654-4647-99d5-6db72b7b1df6")]
    public sealed class EgToolClip : BaseCommand
    {
        #region COM Registration Function(s)
        /// <summary>
        /// Registers in both the ArcMap commands and the ArcGIS Controls commands categories, so
        /// both hosts can find the command.
        /// </summary>
        [ComRegisterFunction()]
        [ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            ArcGISCategoryRegistration(registerType);
        }

        [ComUnregisterFunction()]
        [ComVisible(false)]
        static void UnregisterFunction(Type registerType)
        {
            ArcGISCategoryUnregistration(registerType);
        }

        static void ArcGISCategoryRegistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Register(regKey);
            ControlsCommands.Register(regKey);
        }

        /// <summary>
        /// Removes both category entries added at registration.
        /// </summary>
        static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Unregister(regKey);
            ControlsCommands.Unregister(regKey);
        }
        #endregion

        /// <summary>
        /// Keeps the hook only if it exposes an active view; otherwise null.
        /// </summary>
        private IHookHelper m_hookHelper;
        /// <summary>
        /// Null when the hook is not an IApplication; Enabled then returns false.
        /// </summary>
        private IApplication m_app;

        public EgToolClip()
        {
            base.m_category = "Intellex GIS"; //localizable text 
            base.m_caption = "Clip Selected Layer";  //localizable text 
            base.m_message = "Clipping Selected Layer";  //localizable text 
            base.m_toolTip = "Clip Selected Layer";  //localizable text 
            base.m_name = "CustomMenus_EgToolClip";   //unique id, non-localizable (e.g. "MyCategory_MyCommand")
        }

        /// <summary>
        /// A hook without an active view, or one that throws when assigned to the helper, leaves
        /// m_hookHelper null and m_enabled false. The Enabled override below decides from the
        /// extension, not from m_enabled.
        /// </summary>
        public override void OnCreate(object hook)
        {
            if (hook == null)
                return;

            try
            {
                m_hookHelper = new HookHelperClass();
                m_hookHelper.Hook = hook;
                m_app = hook as IApplication;
                if (m_hookHelper.ActiveView == null)
                {
                    m_hookHelper = null;
                }
            }
            catch
            {
                m_hookHelper = null;
            }

            if (m_hookHelper == null)
                base.m_enabled = false;
            else
                base.m_enabled = true;
        }

        /// <summary>
        /// Enabled only at the eInspect template level, the opposite of the reset and connection
        /// commands.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                EgAppExt extApp = new EgAppExt();
                // m_app is null for a non-IApplication hook and the cast is null without the
                // extension; either case leaves the command off.
                if (m_app == null)
                    return false;
                extApp = m_app.FindExtensionByCLSID(extApp.ID) as EgAppExt;
                if (extApp == null)
                    return false;
                if (extApp.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect )
                {
                    return true;
                }            

                return false;
            }
        }

        /// <summary>
        /// Finds a free output name by recursion. nCounter is passed by value and rises by one per
        /// clash. For a shapefile folder the method appends .shp and checks for the file; for other
        /// workspaces it asks IWorkspace2 whether a feature class named sOutClassName exists. A
        /// null inData throws on the first line.
        /// </summary>
        private void CreateClippingFileName(string sOriginalPathName, string sOriginalClassName, ref string sOutClassPathName, ref string sOutClassName, int nCounter, IDataset inData)
        {
            if (inData.Workspace.Type == esriWorkspaceType.esriFileSystemWorkspace)
            {
                // Example: Roads_egClip becomes Roads_egClip.shp. If that exists, the next try is
                // Roads_egClip1, checked as Roads_egClip1.shp, then Roads_egClip2.shp. This branch
                // leaves sOutClassName unchanged.
                sOutClassPathName = sOutClassPathName + ".shp";
                if (File.Exists(sOutClassPathName))
                {
                    nCounter++;
                    sOutClassPathName = sOriginalPathName + nCounter;
                    CreateClippingFileName(sOriginalPathName, sOriginalClassName, ref sOutClassPathName, ref sOutClassName, nCounter, inData);
                }
            }
            else
            {
                IWorkspace2 wks = inData.Workspace as IWorkspace2;
                // No extension is added here. A clash renames both values, e.g. Roads_egClip
                // becomes Roads_egClip1 and the path likewise.
                if (wks.get_NameExists(esriDatasetType.esriDTFeatureClass, sOutClassName))
                {
                    nCounter++;
                    sOutClassName = sOriginalClassName + nCounter;
                    sOutClassPathName = sOriginalPathName + nCounter;
                    CreateClippingFileName(sOriginalPathName, sOriginalClassName, ref sOutClassPathName, ref sOutClassName, nCounter, inData);
                }
            }
        }

        /// <summary>
        /// Same flow as OnClick, except that the boundary is passed as a path string and the clip
        /// result is not added to the map; only the source layer is hidden.
        /// </summary>
        public void OnClick_10_0()
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
     
            string OriProjectName = m_app.Document.Title;
            // The name ends before ".mxd" in any case, or is the whole title without it.
            int iMxd = OriProjectName.IndexOf(".mxd", StringComparison.OrdinalIgnoreCase);
            string sProjectName = iMxd < 0 ? OriProjectName : OriProjectName.Substring(0, iMxd);

            string RootPath = EgUtRegistry.S_GetRegistry(EgUtRegistry.WorkPath, EgUtRegistry.WorkKey, true);
            // Example: a work path R and a title City.mxd give R\MXD Files\\Shapefiles_City, since
            // the verbatim literal keeps the doubled backslash.
            string GisMapDir = RootPath + @"\MXD Files\\Shapefiles_"+sProjectName;
            string MapBound = GisMapDir + "\\" + "MapBound.shp";
            string MapPrj = GisMapDir + "\\" + "MapBound.prj";

            // Only the .prj file is tested. A missing one stops the command before anything
            // changes, and the cursor is reset.
            if (!File.Exists(MapPrj))
            {
                System.Windows.Forms.MessageBox.Show("Please rebuid map before clip!");
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                return;
            }

            IMxDocument doc = m_app.Document as IMxDocument;
            
            IContentsView contView = doc.CurrentContentsView;

            // Get the description of the selected item
            if (contView != null)
            {
    
                // Anything other than a feature layer, including no selection, falls through to
                // the message asking for a valid layer.
                if (contView.SelectedItem is IFeatureLayer)
                {
                    IFeatureLayer pSelectedLayer = (IFeatureLayer)contView.SelectedItem;

                    Clip pOper = new Clip();
                    pOper.in_features = pSelectedLayer;
                    pOper.clip_features = MapBound;

                    IFeatureLayer inTable = new FeatureLayerClass();
                         
                    //separate clip feature layers and original layers
                    ESRI.ArcGIS.Geodatabase.IDataset pSelectedDataSet = pSelectedLayer as ESRI.ArcGIS.Geodatabase.IDataset;
                    string pOutPutFile = pSelectedLayer.Name + "_egClip";
                    string pOutPutPath =  pSelectedDataSet.Workspace.PathName + "\\" + pOutPutFile;
                    // Only this second assignment is used. The line above still reads the layer's
                    // workspace, though, so a layer that is not an IDataset throws there.
                    pOutPutPath = GisMapDir + "\\" + pOutPutFile;

                    string pOutputSingleName = pOutPutFile;
                    string pOutputFullName = pOutPutPath;
                    // Name collisions are resolved in GisMapDir, where the file is written.
                    CreateClippingFileName(pOutPutPath, pOutPutFile, ref pOutputFullName, ref pOutputSingleName, 0, GetFeatureClassFromShapefileOnDisk(GisMapDir, "MapBound") as IDataset);
                                                       
                    // The full path, with .shp added by CreateClippingFileName, tells Clip where
                    // to write the shapefile.
                    pOper.out_feature_class = pOutputFullName;

                    ESRI.ArcGIS.esriSystem.ITrackCancel pTrackCancel = new CancelTrackerClass();
                    IProgressDialogFactory pPDiagFact = new ProgressDialogFactoryClass();
                    //Create the ProgressDialog. This automatically displays the dialog
                    IStepProgressor pstepp = pPDiagFact.Create(pTrackCancel, m_app.hWnd) as IStepProgressor;
                    //Set the properties of the Step Progressor
                    pstepp.MinRange = 0;
                    pstepp.MaxRange = 100;
                    pstepp.StepValue = 1;
                    pstepp.Message = "Clipping...";
                    // Hiding the step progressor leaves only the spiral animation, and with
                    // CancelEnabled false the user cannot stop the clip.
                    pstepp.Hide();
                    IProgressDialog2 pDlg = pstepp as IProgressDialog2;
                    pDlg.CancelEnabled = false ;
                    pDlg.Title = "Clipping Selected Layer";
                    pDlg.Animation = ESRI.ArcGIS.Framework.esriProgressAnimationTypes.esriProgressSpiral;
                    pDlg.ShowDialog();
                    Geoprocessor geoprocessor = new Geoprocessor();

                    // Execute runs synchronously, so the dialog stays up until the tool returns.
                    geoprocessor.Execute(pOper, pTrackCancel);

                    pTrackCancel = null;
                    pstepp = null;

                    pDlg.HideDialog();
                    pDlg = null; 

                    // Hiding the source layer keeps it in the map but stops it from drawing.
                    pSelectedLayer.Visible = false;

                    // These three calls redraw the map and the table of contents so that the
                    // visibility change shows.
                    doc.ActiveView.ContentsChanged();
                    doc.ActiveView.Refresh();
                    doc.UpdateContents();

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    return;
                }
            }
            System.Windows.Forms.MessageBox.Show("Please select a valid layer!");
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            return;
        }

        //used to read shapefile from disk
        public IFeatureClass GetFeatureClassFromShapefileOnDisk(string string_ShapefileDirectory, string string_ShapefileName)
        {
            // Returns null when the folder or the .shp file is missing. Otherwise it opens the
            // folder as a shapefile workspace and the class by its name without extension; e.g.
            // (D:\Maps, MapBound) checks D:\Maps\MapBound.shp.
            DirectoryInfo TempDirectory = new DirectoryInfo(string_ShapefileDirectory);
            if (TempDirectory.Exists)
            {
                FileInfo TempFile = new FileInfo(string_ShapefileDirectory + "\\" + string_ShapefileName + ".shp");
                if (TempFile.Exists)
                {
                    IWorkspaceFactory pWspaceFac = new ShapefileWorkspaceFactoryClass();
                    IWorkspace pWorkspace = pWspaceFac.OpenFromFile(string_ShapefileDirectory, 0);
                    IFeatureWorkspace pFeatureWs = (IFeatureWorkspace)pWorkspace;
                    IFeatureClass pFeatureCls = pFeatureWs.OpenFeatureClass(string_ShapefileName);
                    return pFeatureCls;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Reads m_app without a null check; Enabled returns false when it is null.
        /// </summary>
        public override void OnClick()
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            string OriProjectName = m_app.Document.Title;
            string sProjectName = OriProjectName;

            // Both the test and IndexOf ignore case, so a title ending ".MXD" gives its name too.
            if (OriProjectName.ToUpper().Contains(".mxd".ToUpper()))
            {
                // Example: Survey.MXD gives Survey, and a title without .mxd is used whole.
                sProjectName = OriProjectName.Substring(0, OriProjectName.IndexOf(".mxd", StringComparison.OrdinalIgnoreCase));
            }

            string RootPath = EgUtRegistry.S_GetRegistry(EgUtRegistry.WorkPath, EgUtRegistry.WorkKey, true);
            string GisMapDir = RootPath + @"\MXD Files\\Shapefiles_" + sProjectName;
            string MapBound = GisMapDir + "\\" + "MapBound.shp";
            string MapPrj = GisMapDir + "\\" + "MapBound.prj";

            // A missing .prj ends the command with a message before any layer is touched.
            if (!File.Exists(MapPrj))
            {
                System.Windows.Forms.MessageBox.Show("Please rebuid map before clip!");
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                return;
            }

            IMxDocument doc = m_app.Document as IMxDocument;

            IContentsView contView = doc.CurrentContentsView;

            // Get the description of the selected item
            if (contView != null)
            {

                if (contView.SelectedItem is IFeatureLayer)
                {
                    IFeatureLayer pSelectedLayer = (IFeatureLayer)contView.SelectedItem;

                    Clip pOper = new Clip();
                    pOper.in_features = pSelectedLayer;

                    // Null if MapBound.shp itself is missing even though the .prj exists;
                    // CreateClippingFileName then throws on the null dataset.
                    IFeatureClass MapBoundFtCls = GetFeatureClassFromShapefileOnDisk(GisMapDir, "MapBound");
                    // Here the boundary is passed as the opened feature class rather than as a
                    // path.
                    pOper.clip_features = MapBoundFtCls;

                    //separate clip feature layers and original layers
                    ESRI.ArcGIS.Geodatabase.IDataset pSelectedDataSet = pSelectedLayer as ESRI.ArcGIS.Geodatabase.IDataset;
                    string pOutPutFile = pSelectedLayer.Name + "_egClip";
                    string pOutPutPath = pSelectedDataSet.Workspace.PathName + "\\" + pOutPutFile;
                    pOutPutPath = GisMapDir + "\\" + pOutPutFile;

                    string pOutputSingleName = pOutPutFile;
                    string pOutputFullName = pOutPutPath;
                    // Name collisions are resolved in GisMapDir, the shapefile folder of MapBound,
                    // where the file itself is written, whatever store the selected layer is in.
                    CreateClippingFileName(pOutPutPath, pOutPutFile, ref pOutputFullName, ref pOutputSingleName, 0, MapBoundFtCls as IDataset);

                    pOper.out_feature_class = pOutputFullName;

                    ESRI.ArcGIS.esriSystem.ITrackCancel pTrackCancel = new CancelTrackerClass();
                    IProgressDialogFactory pPDiagFact = new ProgressDialogFactoryClass();
                    //Create the ProgressDialog. This automatically displays the dialog
                    IStepProgressor pstepp = pPDiagFact.Create(pTrackCancel, m_app.hWnd) as IStepProgressor;
                    //Set the properties of the Step Progressor
                    pstepp.MinRange = 0;
                    pstepp.MaxRange = 100;
                    pstepp.StepValue = 1;
                    pstepp.Message = "Clipping...";
                    // Only the spiral animation shows, because the step bar is hidden and cancel
                    // is off.
                    pstepp.Hide();
                    IProgressDialog2 pDlg = pstepp as IProgressDialog2;
                    pDlg.CancelEnabled = false;
                    pDlg.Title = "Clipping Selected Layer";
                    pDlg.Animation = ESRI.ArcGIS.Framework.esriProgressAnimationTypes.esriProgressSpiral;
                    pDlg.ShowDialog();
                    Geoprocessor geoprocessor = new Geoprocessor();

                    // Blocks until Clip returns, and the dialog is hidden afterwards.
                    geoprocessor.Execute(pOper, pTrackCancel);

                    pTrackCancel = null;
                    pstepp = null;

                    pDlg.HideDialog();
                    pDlg = null;

                    // Recovers the class name from the chosen path so the new file can be
                    // reopened; e.g. ...\Roads_egClip1.shp gives Roads_egClip1.
                    string pClippedName = Path.GetFileName(pOutputFullName);
                    if (pClippedName.EndsWith(".shp"))
                        pClippedName = pClippedName.Substring(0, pClippedName.Length - 4);

                    IFeatureLayer pNewShapefile = new FeatureLayerClass();
                    // Reopened from GisMapDir. This is null if Clip wrote nothing, and reading
                    // AliasName below then throws.
                    IFeatureClass NewShapefileFtCls = GetFeatureClassFromShapefileOnDisk(GisMapDir, pClippedName);
                    IMap pFocusMap = doc.FocusMap;
                    pNewShapefile.FeatureClass = NewShapefileFtCls;
                    // The new layer takes the class alias as its display name.
                    pNewShapefile.Name = NewShapefileFtCls.AliasName;
                    pFocusMap.AddLayer(pNewShapefile);
                    // The clipped layer is added and the source is hidden, so only the clipped
                    // copy draws.
                    pSelectedLayer.Visible = false;

                    doc.ActiveView.ContentsChanged();
                    doc.ActiveView.Refresh();
                    doc.UpdateContents();

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    return;
                }
            }
            System.Windows.Forms.MessageBox.Show("Please select a valid layer!");
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            return;
        }
    }
}
