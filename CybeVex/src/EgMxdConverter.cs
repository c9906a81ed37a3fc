/*
 * Builds an ArcMap map document from a folder of exported shapefiles. CreateMXDFile reads the map
 * name and work folder, opens or creates the .mxd, loads settings through PopulateSettings, and
 * has AddShapeFileToMap convert every shapefile with ConvertLayers before AddLayersInOrder puts
 * the resulting groups into the map. ConvertSingleLayer instead rebuilds one layer id inside the
 * open focus map. Each shapefile becomes a feature layer symbolised by a per-layer converter and
 * collected into a group per layer id in m_dicGroupLayers, with final-border files nested into
 * cached sub-groups. A cancellable progress dialog runs through the conversion, and a cancel makes
 * the builders return false.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
//ArcGIS COM DLLs
using ESRI.ArcGIS;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Display;

//Eg Extension DLLs
using SysaRix;
using EgExtensionCommon;
using EgSettings;
using E_EG_LAYER = SysaRix.CommonTypes.E_EG_LAYER;

namespace CybeVex
{
    /// <summary>
    /// ClassInterfaceType.None means COM gets no automatically generated class interface for this
    /// class; COM identifies it by the Guid and ProgId shown.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("6ee6adfd-0292-4146-a20a-55a705e88004")]
    [ProgId("CybeVex.EgMxdConverter")]
    public class EgMxdConverter 
    {
        #region private Variables
        // for store progress bar details
        private ITrackCancel trackCancel;
        /// <summary>
        /// The factory, step progressor and dialog are all made by ShowProgressDialog, and
        /// stepProgressor and progressDialog2 are one COM object seen through two interfaces.
        /// ConvertLayers and CheckProgressCancel set them back to null once the dialog is hidden at
        /// 100% or on cancel, and some of their checks then test for null.
        /// </summary>
        private IProgressDialogFactory progressDialogFactory;
        private IStepProgressor stepProgressor;
        private IProgressDialog2 progressDialog2;

        public EgMxdConverter()
        {
        }
        /// <summary>
        /// Holds one group layer per layer id. CreateGroupLayer fills it during conversion,
        /// AddLayersInOrder reads it to build the map, and AddShapeFileToMap clears it before each
        /// full build; a single-layer build only replaces the entry of its own id.
        /// </summary>
        private Dictionary<E_EG_LAYER, IGroupLayer> m_dicGroupLayers = new Dictionary<E_EG_LAYER, IGroupLayer>();
        /// <summary>
        /// Taken from the first line of map_param.txt with '#', space and '-' each turned into '_':
        /// for instance "Gulf #3-A" becomes "Gulf__3_A". It names the .mxd, the .mpi settings file
        /// and the Shapefiles_ folder, so it must be set before ConvertLayers runs.
        /// </summary>
        private string m_strMapName;
        /// <summary>
        /// Read from the registry by PopulateSettings and CreateMXDFile; every path under MXD Files
        /// and savefiles is built from this value.
        /// </summary>
        private string m_strWorkDir;
        private string m_strMXD;
        /// <summary>
        /// The geographic reference from the map's projection. CreateFeatureClassFromShapeFile
        /// writes it into each shapefile's .prj before opening, and creates a default one when it
        /// is still null.
        /// </summary>
        private ISpatialReference m_spatialReference;
        private EgSettings.EgDispSettings m_dispSettings = new EgSettings.EgDispSettings();		// object for handling the Symbols
        /// <summary>
        /// Loaded once, on the first platform, APD or plan layer, and then handed to every
        /// converter of those three kinds.
        /// </summary>
        private EgDispWellSymbol m_pPetroSym = new EgDispWellSymbol();
        private IFeatureLayer m_pMapBound;
        private IApplication m_app;
        /// <summary>
        /// Fetched from the application extension in PopulateSettings after it reads the map's .mpi
        /// file; passed to each layer converter and read for map bounds, scale and per-layer on/off
        /// flags.
        /// </summary>
        private CEgSettingsManager m_settingManager;
        private IUniqueValueRenderer m_uniqueRenderer = new UniqueValueRendererClass();
        private IUniqueValueRenderer m_WellSurfRenderer = new UniqueValueRendererClass();
        private bool m_bWellSymbolPopulated = false;
        /// <summary>
        /// Guards the one-time LoadESRISymbol call on m_pPetroSym.
        /// </summary>
        private bool m_bESRISymbolPopulated = false;
        // True while ConvertLayers builds all layers of a map, false while it builds one layer.
        private bool m_bAllLayers = false;

        /// <summary>
        /// Sub-groups inside the final-border group, made the first time a matching file is met and
        /// kept for the life of this object, so a later build reuses the same group objects and
        /// re-adds them to its new final-border group.
        /// </summary>
        private IGroupLayer pFbLeaseLegend;
        private IGroupLayer pFbWellLegend;
        private IGroupLayer pFbPlatformLegend;
        private IGroupLayer pFbPipeLegend;
        private IGroupLayer pFbProspectLegend;
        private IGroupLayer pFbFieldLegend;
        private IGroupLayer pFbFieldBlockLegend;
        private IGroupLayer pFbSandLegend;
        private IGroupLayer pFbReservoirLegend;
        private IGroupLayer pFbScaleText;
        private IGroupLayer pFbNortharrow;
        private IGroupLayer pFbTitleblock;
        private IGroupLayer pFbGraphicfile;
        private IGroupLayer pFbProjtext;

        #endregion

        #region public Variables
        /// <summary>
        /// Must be set before any other call: the document, the window handle for the progress
        /// dialog and the extension holding the settings are all reached through it.
        /// </summary>
        public IApplication APP
        {
            set { m_app = value; }
            get { return m_app; }
        }
        #endregion 

        #region private functions
        /// <summary>
        /// Reads the map name the same way CreateMXDFile does, then gets the settings manager from
        /// the extension found by CLSID and loads &lt;work&gt;\savefiles\&lt;map&gt;.mpi into it. A
        /// missing or unreadable map_param.txt shows a message, but the method still goes on to
        /// read the .mpi under whatever m_strMapName already holds.
        /// </summary>
        private void PopulateSettings() //Function populates settings to be used for conversion
        {
            try
            {
                ///Read current directory from Registry
                m_strWorkDir = SysaRix.EgUtRegistry.S_GetRegistry(EgUtRegistry.WorkPath, EgUtRegistry.WorkKey, true);
                // mapDir ends in a backslash and the file name is appended with another, giving a
                // path such as ...\MXD Files\\map_param.txt; Windows treats the doubled separator
                // as one.
                string mapDir = m_strWorkDir + @"\MXD Files" + @"\";

                ///Reading Map Name from map_param
                string sPrjtxt_CurPath = mapDir;
                sPrjtxt_CurPath +=  @"\map_param.txt";
                if (File.Exists(sPrjtxt_CurPath) == false)
                {
                    MessageBox.Show("map_param does not exist.");
                }
                using (StreamReader objPrjTxt = File.OpenText(sPrjtxt_CurPath))
                {
                    // ReadLine gives null on an empty file, and the Replace calls then throw,
                    // which lands in the catch below with the same message as an unreadable file.
                    m_strMapName = objPrjTxt.ReadLine();
                    objPrjTxt.Close();
                    m_strMapName = m_strMapName.Replace('#', '_');
                    m_strMapName = m_strMapName.Replace(' ', '_');
                    m_strMapName = m_strMapName.Replace('-', '_');
                }
            }
            catch (System.Exception)
            {
                MessageBox.Show("The file could not be read:");
            }

            ///Get setting manager
            UID uidEgExtInst = new UIDClass();
            // The extension is looked up by this CLSID here and in CreateMXDFile, while the other
            // methods use EgAppExt.ID for the same lookup.
            uidEgExtInst.Value = "{9858f26b-d299-4035-a3bf-6ffdcfbb8998}";

            EgAppExt pEgAppExt = this.m_app.FindExtensionByCLSID(uidEgExtInst) as EgAppExt;
            this.m_settingManager = pEgAppExt.SettingsManager;
            // The settings file is named after the map inside savefiles: map Gulf__3_A gives
            // <work>\savefiles\Gulf__3_A.mpi.
            string strSettingFile = m_strWorkDir + @"\savefiles\" + m_strMapName+".mpi";
            m_settingManager.ReadNewSettings(strSettingFile);

        }
        #endregion

        //Creates a map export document including layers and coordinate system
        public bool CreateMXDFile(ref string strFileName)
        {     
            #region Initialize
            // Without a map name nothing can be built, so a missing or unreadable map_param.txt
            // shows a message and returns false before strFileName is touched.
            try
            {//Read current directory from Registry
                m_strWorkDir = SysaRix.EgUtRegistry.S_GetRegistry(EgUtRegistry.WorkPath, EgUtRegistry.WorkKey, true);
                string mapDir = m_strWorkDir + @"\MXD Files" + @"\";
            
                    //"Reading Map Name From map_param.....
                string sPrjtxt_CurPath = mapDir;
                sPrjtxt_CurPath += @"\map_param.txt";
                if (File.Exists(sPrjtxt_CurPath) == false)
                {
                    MessageBox.Show("map_param does not exist.");
                    return false;
                }
                using (StreamReader objPrjTxt = File.OpenText(sPrjtxt_CurPath))
                {
                    m_strMapName = objPrjTxt.ReadLine();
                    objPrjTxt.Close();
                    m_strMapName = m_strMapName.Replace('#', '_');
                    m_strMapName = m_strMapName.Replace(' ', '_');
                    m_strMapName = m_strMapName.Replace('-', '_');
                }
            }
            catch (Exception)
            {
                MessageBox.Show("The file could not be read:");
                return false; 
            }
            #endregion

            try
            {
            ///Get setting manager
            UID uidEgExtInst = new UIDClass();
            uidEgExtInst.Value = "{9858f26b-d299-4035-a3bf-6ffdcfbb8998}";            

            EgAppExt pEgAppExt = this.m_app.FindExtensionByCLSID(uidEgExtInst) as EgAppExt;
                        // The extension's MapName is set to the cleaned map name before the build
                        // starts.
                        pEgAppExt.MapName = m_strMapName;

            // The output path, also returned to the caller through strFileName: work folder C:\W
            // and map Gulf__3_A give C:\W\MXD Files\Gulf__3_A.mxd.
            m_strMXD = m_strWorkDir + @"\MXD Files\" + m_strMapName + ".mxd";
            string mxdName = m_strMapName + ".mxd";
            strFileName = m_strMXD;

            IMxDocument pMxd = this.m_app.Document as IMxDocument;
            IMapDocument mapDoc = null;
            IMap existMap = null;
            // When the open document already carries this map's .mxd name, its focus map is
            // rebuilt in place and saved at the end. Otherwise a new map document is created at
            // m_strMXD, which is saved and closed at the end.
            if (this.m_app.Document.Title == mxdName)
            {
                // The open document's focus map is rebuilt; pMxd already refers to this document.
                existMap = pMxd.FocusMap;
                pMxd = this.m_app.Document as IMxDocument;
            }
            else
            {
                // MapDocumentClass.New creates the document at m_strMXD, and its first map is the
                // one rebuilt.
                mapDoc = new MapDocumentClass();
                mapDoc.New(m_strMXD);
                existMap = mapDoc.get_Map(0);
            }
            
            // All existing layers go first, so a rebuild of an open document starts from an empty
            // map rather than adding beside the old groups.
            existMap.ClearLayers();
            existMap.Name = m_strMapName;
            string newShapeFileDir = m_strWorkDir + "\\MXD Files\\"+"\\Shapefiles_" + m_strMapName;
            // PopulateSettings re-reads the map name and loads the .mpi; it has to run here,
            // before the projection, because the projection reads its values from
            // m_settingManager.MapBounds.
            PopulateSettings();

            EgDispProjection projection = new EgDispProjection();
            projection.FileFolder = newShapeFileDir;
            projection.Proj = m_settingManager.MapBounds.PrimeProj;
            projection.RectLat = m_settingManager.MapBounds.RectLat;
            projection.RectLon = m_settingManager.MapBounds.RectLon;
            // Both references come from the same projection settings; the geographic one is kept
            // in the field for the shapefile .prj files, while the projected one, when not null,
            // becomes the map's reference below.
            m_spatialReference = projection.CreateGeoSpatialReference();
            ISpatialReference iSptRef = projection.CreatePrjSpatialReference();

            // AddShapeFileToMap returns false only when the user cancels the progress dialog; a
            // missing or empty shapefile folder still counts as success and leaves an empty map.
            if (AddShapeFileToMap(existMap))
            {
                //set spatial reference for the new mxd 
                if (iSptRef == null)
                {
                    existMap.SpatialReference = m_spatialReference;
                }
                else
                {
                    existMap.SpatialReference = iSptRef;
                }

                //Find final border bound and set view extent
                double minX = 0;
                double minY = 0;
                double maxX = 0;
                double maxY = 0;
                #region Find boundary and set to view
                // FileFbdrBounds.txt holds lines of the form NAME VALUE split on single spaces,
                // and each key is found with Contains. A line "FINALBORDER_BOUNDS_MINX 1250.5"
                // sets minX to 1250.5, a later line with the same key overrides it, and a value
                // TryParse cannot read sets that bound to 0.
                string currentFilefolder = m_strWorkDir + "\\MXD Files"+ "\\Shapefiles_" + m_strMapName ;
                   string fbdrFileName = currentFilefolder + "\\" + "FileFbdrBounds.txt";
                if (File.Exists(fbdrFileName))
                {
                    using (StreamReader objFileBdrTxt = File.OpenText(fbdrFileName))
                    {
                        string line = null;
                        while ((line = objFileBdrTxt.ReadLine()) != null)
                        {
                            char[] delimiterChars = { ' ' };
                            string[] words = line.Split(delimiterChars);
                            // Lines with fewer than two words are skipped; two spaces in a row
                            // give an empty second word, which TryParse turns into 0.
                            if (words.Length >= 2)
                            {
                                string name = words[0];
                                string value = words[1];
                                if (name.Contains("FINALBORDER_BOUNDS_MINX"))
                                {
                                    double.TryParse(value, out minX);
                                }
                                if (name.Contains("FINALBORDER_BOUNDS_MINY"))
                                {
                                    double.TryParse(value, out minY);
                                }
                                if (name.Contains("FINALBORDER_BOUNDS_MAXX"))
                                {
                                    double.TryParse(value, out maxX);
                                }
                                if (name.Contains("FINALBORDER_BOUNDS_MAXY"))
                                {
                                    double.TryParse(value, out maxY);
                                }
                            }
                        }
                    }
                }
                #endregion
                    #region Zoom To Boundary extents
                if (this.m_pMapBound != null)
                {
                    IFeatureLayer fLayer = this.m_pMapBound;
                    IGeoDataset geodataset = fLayer.FeatureClass as IGeoDataset;
                    IEnvelope env = geodataset.Extent;
                }

                // A minX of 0 is read as no bounds found, so the zoom is skipped when the file is
                // missing, lacks the MINX key or holds exactly 0 for it.
                if (minX != 0 && pMxd != null)
                {
                    IEnvelope envelope = pMxd.ActiveView.FullExtent;
                    envelope.XMin = minX;
                    envelope.YMin = minY;
                    envelope.XMax = maxX;
                    envelope.YMax = maxY;
                    // Expand with asRatio true grows the box about its centre: X from 100 to 1100
                    // (width 1000) becomes 0 to 1200, and Y likewise, adding a margin of 10% of
                    // the width on each side.
                    envelope.Expand(1.2, 1.2, true);
                    // The extent is set to the border box, then to the current full extent, and
                    // only then is the full extent replaced by the border box, so the view's full
                    // extent ends as the expanded border.
                    pMxd.ActiveView.Extent = envelope;
                    pMxd.ActiveView.Extent = pMxd.ActiveView.FullExtent;
                    pMxd.ActiveView.FullExtent = envelope;
                    if (mapDoc != null)
                    {
                        mapDoc.ActiveView.FullExtent = envelope;
                    }
                }
                #endregion

                #region reset unit according to map bounds setting
                // Feet maps switch both distance and map units to feet; the reference scale is the
                // settings scale times 12 in either branch.
                if (pEgAppExt.SettingsManager.MapBounds.FeetMap == true)
                {
                    existMap.ReferenceScale = pEgAppExt.SettingsManager.MapBounds.Scale * 12;
                    existMap.DistanceUnits = esriUnits.esriFeet;
                    existMap.MapUnits = esriUnits.esriFeet;
                }
                else
                {
                    // The reference scale is a ratio, the same in meter maps: Scale 2000 gives
                    // 24000 here too. Both distance and map units switch to meters together, so
                    // the two never disagree.
                    existMap.ReferenceScale = pEgAppExt.SettingsManager.MapBounds.Scale * 12;
                    existMap.DistanceUnits = esriUnits.esriMeters;
                    existMap.MapUnits = esriUnits.esriMeters;
                }
                #endregion

                // A newly created document is saved in place and closed, since it was never the
                // open document; the rebuilt open document takes the other branch.
                if (mapDoc != null)
                {
                    mapDoc.Save(false, false);
                    mapDoc.Close();
                }
                else
                {
                    // The callers open m_strMXD again, so the map rebuilt in place is saved there.
                    this.m_app.SaveAsDocument(m_strMXD, false);
                }
                }
                else
                {
                    // A cancelled build closes the new document, unsaved.
                    if (mapDoc != null)
                        mapDoc.Close();
                    return false;
                }
            }
            catch (IOException ex) //Unable to read files
            {
                // Only IOException and COMException are turned into a message and false; any other
                // exception type leaves this method.
                MessageBox.Show(ex.Message.ToString());
                return false; 
            }
            catch (System.Runtime.InteropServices.COMException ex) //Unable to add layers
            {
                MessageBox.Show(ex.Message.ToString());
                return false;
            }

            // Reached only on success, so the cursor is reset here and not on the false returns.
            System.Windows.Forms.Cursor.Current = Cursors.Default;

            return true;
        }
        //Converts layers in shapefile format to feature classes then adds them to a folder object 
        #region Map Generation Functions
        private bool AddShapeFileToMap(IMap pMap)
        {
            // Emptying the cache first keeps groups left by an earlier build out of this map;
            // ConvertLayers then refills it with one group per layer id found.
            this.m_dicGroupLayers.Clear();
            //Add all 
            if (ConvertLayers(E_EG_LAYER.eALL_LAYERS) == true)
            {
                AddLayersInOrder(pMap);
                return true;
            }
            else
            {
                return false;
            }
        }

        //Add layers according to map layer order defined in EgDispOrder
        private void AddLayersInOrder(IMap pMap)
        {
            // Walks EgDispOrder.m_dicLayerOrder in its enumeration order and, for each layer id
            // that has a cached group, builds a fresh group with the same name, fills it and adds
            // it to the map, so the map's group order follows the display order. Ids with no
            // cached group add nothing.
            EgDispOrder dispOrders = new EgDispOrder();
            foreach (int key in dispOrders.m_dicLayerOrder.Keys)
            {
                E_EG_LAYER eLayer = dispOrders.m_dicLayerOrder[key];
                IGroupLayer pNewGroupLayer = new GroupLayerClass();
                IGroupLayer pCurrentGroupLayer = null;
                if (m_dicGroupLayers.TryGetValue(eLayer, out pCurrentGroupLayer) == true)
                {
                    List<string> subLayerNames = new List<string>();
                    this.m_dispSettings.GetSubLayerNames(eLayer, out subLayerNames);
                    pNewGroupLayer.Name = pCurrentGroupLayer.Name;

                    // Final-border groups keep their children in the order they were added,
                    // dropping any child whose name already appears in the new group; the new
                    // group starts empty, so only repeats within the old group are removed.
                    if (eLayer == E_EG_LAYER.eFINALBORDER)
                    {
                        ICompositeLayer existComposite = pNewGroupLayer as ICompositeLayer;
                        ICompositeLayer comLayer = pCurrentGroupLayer as ICompositeLayer;
                        for (int m = 0; m < comLayer.Count; m++)
                        {
                            ILayer curLayer = comLayer.get_Layer(m);
                            bool bFound = false;
                            if (existComposite != null)
                            {
                                for (int n = 0; n < existComposite.Count; n++)
                                {
                                    if (existComposite.get_Layer(n).Name == curLayer.Name)
                                    {
                                        bFound = true;
                                        break;
                                    }
                                }
                            }
                            if (bFound == false)
                            {
                                pNewGroupLayer.Add(curLayer);
                            }
                            pNewGroupLayer.Expanded = false;
                        }
                    }
                    else if (subLayerNames != null)
                    {
                        // Other layers are rebuilt from the sub-layer list, walked from last to
                        // first, taking the first child whose name plus .shp equals the entry.
                        // With list [a.shp, b.shp] and children b, a, c, the calls add b then a,
                        // and c, absent from the list, is left out.
                        for (int m = subLayerNames.Count - 1; m >= 0; m--)
                        {
                            ICompositeLayer subLayers = pCurrentGroupLayer as ICompositeLayer;
                            for (int n = 0; n < subLayers.Count; n++)
                            {
                                ILayer curLayer = subLayers.get_Layer(n);
                                // Layer names came from the feature class alias, so adding .shp is
                                // how a child is matched to the file names in the settings list.
                                if (curLayer.Name + ".shp" == subLayerNames[m])
                                {
                                    pNewGroupLayer.Add(curLayer);
                                    break;
                                }
                            }
                            pNewGroupLayer.Expanded = false;
                        }
                    }
                    if (pNewGroupLayer != null)
                    {
                        pMap.AddLayer(pNewGroupLayer);
                    }
                    pNewGroupLayer.Expanded = false;
                }
            }
        }
        #endregion

        #region Map Re-Generation Functions
        #region ReOrder Layers X
        //reorder single layer in the group layer according to map layer order defined in EgDispOrder
        private bool ReOrderSingleLayer(IMap pMap, E_EG_LAYER eLayer, IGroupLayer pCurrentGroupLayer)
        {
            // Reorders one group inside the map with the same rules as AddLayersInOrder, but
            // writes the result back into pCurrentGroupLayer rather than adding a new group, so
            // the group keeps its position in the map. Always returns true.
            IGroupLayer pNewGroupLayer = new GroupLayerClass();

            List<string> subLayerNames = new List<string>();
            this.m_dispSettings.GetSubLayerNames(eLayer, out subLayerNames);
            pNewGroupLayer.Name = pCurrentGroupLayer.Name;

            if (eLayer == E_EG_LAYER.eFINALBORDER)
            {
                ICompositeLayer existComposite = pNewGroupLayer as ICompositeLayer;
                ICompositeLayer comLayer = pCurrentGroupLayer as ICompositeLayer;
                for (int m = 0; m < comLayer.Count; m++)
                {
                    ILayer curLayer = comLayer.get_Layer(m);
                    bool bFound = false;
                    if (existComposite != null)
                    {
                        for (int n = 0; n < existComposite.Count; n++)
                        {
                            if (existComposite.get_Layer(n).Name == curLayer.Name)
                            {
                                bFound = true;
                                break;
                            }
                        }
                    }
                    if (bFound == false)
                    {
                        pNewGroupLayer.Add(curLayer);
                    }
                }
            }
            else if (subLayerNames != null)
            {
                for (int m = subLayerNames.Count - 1; m >= 0; m--)
                {
                    ICompositeLayer subLayers = pCurrentGroupLayer as ICompositeLayer;
                    for (int n = 0; n < subLayers.Count; n++)
                    {
                        ILayer curLayer = subLayers.get_Layer(n);
                        if (curLayer.Name + ".shp" == subLayerNames[m])
                        {
                            pNewGroupLayer.Add(curLayer);
                            break;
                        }
                    }
                }
            }
            // After this the cache entry for the id points at the working group, while the map
            // keeps pCurrentGroupLayer; both then hold the same child layers.
            m_dicGroupLayers.Remove(eLayer);
            m_dicGroupLayers.Add(eLayer, pNewGroupLayer);


            ICompositeLayer newComLayer = pNewGroupLayer as ICompositeLayer;
            // Clearing the current group and re-adding the children in the new order is what
            // changes the order inside the map.
            pCurrentGroupLayer.Clear();

            for (int m = 0; m < newComLayer.Count; m++)
            {
                pCurrentGroupLayer.Add(newComLayer.get_Layer(m));
            }
            pCurrentGroupLayer.Expanded = false;
            return true;
        }
        #endregion
        #endregion

        #region returns a group layer and adds it to the Dictionary if it doesn't exist
        /// <summary>
        /// Returns the group for this layer id, creating and caching it when none exists. A layer
        /// built alone into an external map gets a new group every time.
        /// </summary>
        private IGroupLayer CreateGroupLayer(E_EG_LAYER eLayer)
        {
        	IGroupLayer pNewGroupLayer = null; //the new group layer

            EgAppExt egApp = new EgAppExt();
            EgAppExt pEgAppExt = this.m_app.FindExtensionByCLSID(egApp.ID) as EgAppExt;
            // At the external level a layer built alone gets a new, uniquely named group even if one
            // is cached, and the cached entry for this layer id is then replaced. A whole map's
            // build keeps one group per layer id at every level.
            bool bExternal = pEgAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eExternal && !m_bAllLayers;
            if (!m_dicGroupLayers.ContainsKey(eLayer) || bExternal)
            {
        		pNewGroupLayer = new GroupLayerClass();
        		// Lease and well groups keep the default Expanded state; every other group starts
        		// collapsed.
        		switch(eLayer)
        		{
        			case E_EG_LAYER.eLEASES:
        			case E_EG_LAYER.eWELLS:
        				break;
        			default:
        				pNewGroupLayer.Expanded = false;
        				break;
        		}
        		string strLayerName = CEgSettings.GetLayerStringFromID(eLayer);
                if (bExternal)
                {
                    // With layer string X the first try is "Eg X1"; CreateLayerNameForExternalMap
                    // moves on to "Eg X2", "Eg X3" and so on while a top-level layer of the focus
                    // map already carries the name.
                    strLayerName = "Eg " + strLayerName + 1;
                    CreateLayerNameForExternalMap(ref strLayerName, 1, eLayer);
                }
        		pNewGroupLayer.Name = strLayerName;
        		// Remove then Add replaces any cached group for this id, and Remove on a missing
        		// key does nothing.
        		m_dicGroupLayers.Remove(eLayer);
				m_dicGroupLayers.Add(eLayer, pNewGroupLayer);
        	}
        	else
        	{
				// On a cache hit the same group object is returned, so every file of one layer id
				// lands in one group during a full build.
				m_dicGroupLayers.TryGetValue(eLayer, out pNewGroupLayer);
        	}
            return pNewGroupLayer;
        }
        #endregion
        #region to create new layer name for external data
        private void CreateLayerNameForExternalMap(ref string sLayer, int nCounter, E_EG_LAYER eLayer)
        {
            // Recurses with the counter one higher until the name matches no top-level layer of
            // the focus map; layers nested inside groups are not compared. The counter continues
            // from whatever the caller passes, so the caller's first name must use that same
            // number.
            IMxDocument pMxd = this.m_app.Document as IMxDocument;
            ILayer existLayer = null;
            bool bsame = false;
            for (int i = 0; i < pMxd.FocusMap.LayerCount; i++)
			{
			    existLayer = pMxd.FocusMap.get_Layer(i);
			    if (existLayer.Name == sLayer && existLayer != null)
			    {
			        bsame = true;
			        break;
			    }
			}
            if (bsame == true)
            {
                nCounter += 1;
                string strLayerName = CEgSettings.GetLayerStringFromID(eLayer);
                sLayer = "Eg " + strLayerName + nCounter;
                CreateLayerNameForExternalMap(ref sLayer, nCounter, eLayer);
            }
        }
        private IFeatureClass CreateFeatureClassFromShapeFile(string FileDir, string FileName)
        {
            // Returns null when the folder or FileName.shp is missing. Otherwise it overwrites
            // FileName.prj with m_spatialReference before opening, so the feature class is read in
            // that reference, then opens the folder as a shapefile workspace and the class by its
            // name without extension.
            DirectoryInfo folder = new DirectoryInfo(FileDir);
            if (folder.Exists == true)
            {
                FileInfo shapeFile = new FileInfo(FileDir + "\\" + FileName + ".shp");
                if (shapeFile.Exists == true)
                {
                    string pPrjFile = FileDir + "\\" + FileName + ".prj";

                    ISpatialReferenceFactory pSpaRefFctry_prj = new SpatialReferenceEnvironmentClass();
                    // A single-layer build need not pass through CreateMXDFile, so the field can
                    // still be null; a default projection's geographic reference is created then
                    // and kept for later files.
                    if (this.m_spatialReference == null)
                    {
                        EgDispProjection projection = new EgDispProjection();
                        this.m_spatialReference = projection.CreateGeoSpatialReference();
                    }
                    pSpaRefFctry_prj.ExportESRISpatialReferenceToPRJFile(pPrjFile, this.m_spatialReference);


                    IWorkspaceFactory2 wsFactory = new ShapefileWorkspaceFactoryClass();
                    IWorkspace shpWorkSpace = wsFactory.OpenFromFile(FileDir, 0);
                    IFeatureWorkspace pFeaWorkSpace = shpWorkSpace as IFeatureWorkspace;
                    IFeatureClass pFeatureClass = pFeaWorkSpace.OpenFeatureClass(FileName);
                    return pFeatureClass;
                    }
                return null;
            }
            return null;
        }
        #endregion

        #region Create Converter
        /// <summary>
        /// Create a converter according to given layer ID
        /// </summary>
        /// <param name="eLayer">Layer ID</param>
        /// <returns>A layer Converter</returns>
        private EgLayerConverter CreateLayerConverter(E_EG_LAYER eLayer)
        {
            // Picks the converter class for a layer id. Field, field-block, reservoir and sand all
            // share EgLayerFieldBaseConverter and are told apart only by the BaseSetting set
            // afterwards; ids with no case get the base EgLayerConverter.
            EgLayerConverter pLayerConverter = null;
            switch (eLayer)
            {
                case E_EG_LAYER.eLEASES:
                    pLayerConverter = new EgLayerLeaseConverter();
                    break;
                case E_EG_LAYER.eWELLS:// well
                    pLayerConverter = new EgLayerWellConverter();
                    break;
                case E_EG_LAYER.eLEASEBLOCKS:
                    pLayerConverter = new EgLayerLeaseBlockConverter();
                    break;
                case E_EG_LAYER.ePLATFORMS:
                    pLayerConverter = new EgLayerPlatformConverter();
                    break;
                case E_EG_LAYER.ePIPELINES:
                    pLayerConverter = new EgLayerPipelineConverter();
                    break;
                case E_EG_LAYER.ePROSPECT:
                    pLayerConverter = new EgLayerProspectConverter();
                    break;
                case E_EG_LAYER.eFIELD:
                    pLayerConverter = new EgLayerFieldBaseConverter();
                    break;

                case E_EG_LAYER.eFIELDBLK:
                    pLayerConverter = new EgLayerFieldBaseConverter();
                    break;
                case E_EG_LAYER.eRESERVOIR:
                    pLayerConverter = new EgLayerFieldBaseConverter();
                    break;
                case E_EG_LAYER.eSAND:
                    pLayerConverter = new EgLayerFieldBaseConverter();
                    break;
                case E_EG_LAYER.eSHOTPOINTS2D:
                    pLayerConverter = new EgLayer2DshotpointConverter();
                    break;
                case E_EG_LAYER.eSHOTPOINTS3D:
                    pLayerConverter = new EgLayer3DshotpointConverter();
                    break;
                case E_EG_LAYER.eTHREEMILES:
                    pLayerConverter = new EgLayer3MileConverter();
                    break;
                case E_EG_LAYER.e8GLINES:
                    pLayerConverter = new EgLayer8gConverter();
                    break;
                case E_EG_LAYER.eFAIRWAYS:
                    pLayerConverter = new EgLayerFairwayConverter();
                    break;
                case E_EG_LAYER.eLTI:
                    pLayerConverter = new EgLayerLeasetermConverter();
                    break;
                case E_EG_LAYER.ePLANAREA:
                    pLayerConverter = new EgLayerPlanningAreaConverter();
                    break;
                case E_EG_LAYER.eSHORELINES:
                    pLayerConverter = new EgLayerShorelineConverter();
                    break;
                case E_EG_LAYER.eWATERDEPTHS:
                    pLayerConverter = new EgLayerWaterdepthConverter();
                    break;
                case E_EG_LAYER.eUNIT:
                    pLayerConverter = new EgLayerUnitConverter();
                    break;
                case E_EG_LAYER.eCONCESSIONS:
                    pLayerConverter = new EgLayerConcessionConverter();
                    break;
                case E_EG_LAYER.eSTATELINE:
                    pLayerConverter = new EgLayerStatelineConverter();
                    break;
                case E_EG_LAYER.eCOUNTYLINE:
                    pLayerConverter = new EgLayerCountylineConverter();
                    break;
                case E_EG_LAYER.eTWNSEC:
                    pLayerConverter = new EgLayerTwnSecConverter();
                    break;
                case E_EG_LAYER.eSRVABS:
                    pLayerConverter = new EgLayerSrvAbsConverter();
                    break;
                case E_EG_LAYER.eCULTURE:
                    pLayerConverter = new EgLayerLandCultureConverter();
                    break;
                case E_EG_LAYER.ePLANS:
                    pLayerConverter = new EgLayerPlanConverter();
                    break;
                case E_EG_LAYER.eAPD:
                    pLayerConverter = new EgLayerAPDConverter();
                    break;
                case E_EG_LAYER.eTICKMARKS:
                    pLayerConverter = new EgLayerTickMarkConverter();
                    break;
                case E_EG_LAYER.eFINALBORDER:
                    pLayerConverter = new EgLayerFinalBorderConverter();
                    break;
                default: pLayerConverter = new EgLayerConverter();
                    break;
            }
            return pLayerConverter;
        }
        #endregion
       
        #region Converts Layers
        public void ConvertSingleLayer(E_EG_LAYER eLayer)
        {
            // PopulateSettings has to come first because ConvertLayers needs the work folder, map
            // name and settings manager it sets. The view and table of contents are refreshed
            // afterwards whether or not the conversion was cancelled.
            PopulateSettings();
            this.ConvertLayers(eLayer);
            IMxDocument pMxd = this.m_app.Document as IMxDocument;
            pMxd.ActiveView.ContentsChanged();
            pMxd.ActiveView.Refresh();
            pMxd.UpdateContents();
        }
        public void ShowProgressDialog()
        {
            // Each call builds a new cancel tracker and dialog owned by the application window and
            // shows it at once; ConvertLayers calls it at the start of every conversion.
            this.trackCancel = new CancelTrackerClass();
            this.progressDialogFactory = new ESRI.ArcGIS.Framework.ProgressDialogFactoryClass();
            this.stepProgressor = this.progressDialogFactory.Create(this.trackCancel, this.m_app.hWnd);
            this.progressDialog2 = (ESRI.ArcGIS.Framework.IProgressDialog2)this.stepProgressor;
            this.progressDialog2.CancelEnabled = true;
            this.progressDialog2.Description = "Converting to MXD.";
            this.progressDialog2.Title = "Convert To MXD Progress";
            this.progressDialog2.Animation = ESRI.ArcGIS.Framework.esriProgressAnimationTypes.esriProgressGlobe;
            this.progressDialog2.ShowDialog();
        }
        private bool ConvertLayers(E_EG_LAYER eLayer)
        {
            // Converts every shapefile in <work>\MXD Files\Shapefiles_<map> for eALL_LAYERS, or
            // only those whose base setting names eLayer. Returns false only when the user
            // cancels; otherwise true, including when the folder is missing or empty.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Arrow;
            m_bAllLayers = eLayer == E_EG_LAYER.eALL_LAYERS;
            //Show Progress
            ShowProgressDialog();

            //Read Shape Files from Export folder
            string currentPath = Directory.GetCurrentDirectory();
            // The process current directory is switched to the MXD Files folder so the relative
            // .\Shapefiles_<map> path below resolves, and it is set back to currentPath before the
            // normal return.
            Environment.CurrentDirectory = m_strWorkDir + "\\MXD Files" + @"\";
            string currentFilefolder = ".\\Shapefiles_" + m_strMapName;
            DirectoryInfo folder = new DirectoryInfo(currentFilefolder);
            string dispsettingsfolder = m_strWorkDir + "\\MXD Files\\"+"\\Shapefiles_" + m_strMapName;
            // Base settings and colours are loaded from the same shapefile folder;
            // GetLayerBaseSettings below depends on them to tie each file name to a layer id.
            this.m_dispSettings.LoadLayerBaseSettings(dispsettingsfolder);
            this.m_dispSettings.LoadLayerColor(dispsettingsfolder);

            IGroupLayer pNewGroupLayer = null;
            IMxDocument pMxd = this.m_app.Document as IMxDocument;
            // The open document's focus map is where a single-layer build places or reuses its
            // group; a full build only fills m_dicGroupLayers here.
            IMap existMap = pMxd.FocusMap;
            if (folder.Exists && folder.GetFiles().Length > 0)
            {
                FileInfo[] fileInfos = folder.GetFiles();
                // In name order, as Windows lists a folder.
                Array.Sort(fileInfos, delegate(FileInfo a, FileInfo b) { return StringComparer.OrdinalIgnoreCase.Compare(a.Name, b.Name); });
                bool bFirst = true;
                //filter file info to get relevant count of shp 
                int numShps = 0;
                int counter = 0;
                int nCount = 0;
                foreach (FileInfo fInfo in fileInfos)
                {
                    string filExt = fInfo.Extension;
                    // Only .shp files are converted; the other files of a shapefile set only move
                    // nCount and the last-file check.
                    if (filExt == ".shp")
                    {
                        numShps = numShps + 1;
                    }
                }

                // The bar runs 1 to 100. A full build moves by 100 / numShps per converted file in
                // integer division: 4 shapefiles give 25 each and reach 100 on the fourth, while 7
                // give 14 each and stop at 98. A single-layer build moves by 50, so its second
                // matching file reaches 100.
                int stepAmount = 1;
                stepProgressor.MinRange = 1;
                stepProgressor.MaxRange = 100;
                stepProgressor.StepValue = 1;
                if (eLayer == E_EG_LAYER.eALL_LAYERS)
                {
                    if (numShps > 0)
                    {
                        stepAmount = 100 / numShps;
                    }
                }
                else
                {
                    stepAmount = 50;
                }
                foreach (FileInfo fInfo in fileInfos)
                {
                    // nCount counts every file, not only shapefiles, so it can tell when the last
                    // file of the sorted listing is reached.
                    nCount += 1;
                    string filExt = fInfo.Extension;
                    if (filExt == ".shp")
                    {
                        EgDispSettings.LayerBaseSetting pLayerBS = null;
                        // The base setting is looked up by file name; null means the settings do
                        // not describe this file.
                        this.m_dispSettings.GetLayerBaseSettings(fInfo.Name, ref pLayerBS);
                        if (pLayerBS != null && (eLayer == E_EG_LAYER.eALL_LAYERS || pLayerBS.eLayer == eLayer))
                        {
                                    //Convert Shape File to Feature Layer
                                    IFeatureLayer pFeatureLayer = new FeatureLayerClass();

                                    // While below 100 the bar advances and names the layer being
                                    // converted. At exactly 100 the dialog is hidden and the
                                    // progress fields are set to null, after which counter stays
                                    // at 100 and this block is skipped for later files.
                                    if (counter < 100)
                                    {
                                        counter = counter + stepAmount;
                                        stepProgressor.Step();
                                        stepProgressor.Message = counter.ToString() + "%";
                                        stepProgressor.Position = counter;
                                        progressDialog2.Description = "Converting " + CEgSettings.GetLayerStringFromID(pLayerBS.eLayer).ToString();
                                        if (counter == 100)
                                        {
                                            progressDialog2.HideDialog();
                                            if (stepProgressor != null)
                                            {
                                                this.trackCancel = null;
                                                this.stepProgressor = null;
                                                this.progressDialog2 = null;
                                            }
                                        }
                                        if (this.CheckProgressCancel() == false)
                                        {
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        if (counter < 100) // for the last step
                                        {
                                            stepProgressor.Step();
                                            stepProgressor.Message = "100%";
                                            stepProgressor.Position = 100;

                                            if (this.CheckProgressCancel() == false)
                                            {
                                                return false;
                                            }
                                            progressDialog2.HideDialog();
                                            if (stepProgressor != null)
                                            {
                                                this.trackCancel = null;
                                                this.stepProgressor = null;
                                                this.progressDialog2 = null;
                                            }
                                        }

                                    }
                                    this.ApplySettingsToLayers(currentFilefolder, fInfo, this.m_dispSettings, pLayerBS, ref pFeatureLayer);

                                    // A single-layer build settles its group on the first matching
                                    // file only; later files reuse pNewGroupLayer. Below the
                                    // external level it looks for a top-level layer named after
                                    // the layer id: if that is a group it is emptied, cached and
                                    // refilled in place, otherwise a group comes from
                                    // CreateGroupLayer. At the external level the search is
                                    // skipped, so a new group is always created and added to the
                                    // map.
                                    if (eLayer != E_EG_LAYER.eALL_LAYERS)//create a group layer for these conversion
                                    {
                                        EgAppExt egApp = new EgAppExt();
                                        EgAppExt pEgAppExt = this.m_app.FindExtensionByCLSID(egApp.ID) as EgAppExt;
                                        if (bFirst)
                                        {
                                            bFirst = false;
                                            #region for creating new group layer
                                            bool bExist = false;
                                            ILayer existLayer = null;
                                            if (pEgAppExt.TempLevel != EgAppExt.E_TEMPLATE_LEVEL.eExternal)
                                            {
                                                string newLayerName = CEgSettings.GetLayerStringFromID(eLayer);
                                                for (int i = 0; i < existMap.LayerCount; i++)
                                                {
                                                    existLayer = existMap.get_Layer(i);
                                                    string existName = existLayer.Name;
                                                    if (newLayerName == existName)
                                                    {
                                                        bExist = true;
                                                        break;
                                                    }
                                                }
                                            }
                                            if (bExist)
                                            {
                                                pNewGroupLayer = existLayer as IGroupLayer;
                                                if (pNewGroupLayer != null)
                                                {
                                                    pNewGroupLayer.Clear();
                                                    m_dicGroupLayers.Remove(pLayerBS.eLayer);
                                                    m_dicGroupLayers.Add(pLayerBS.eLayer, pNewGroupLayer);
                                                }
                                                else
                                                {
                                                    pNewGroupLayer = CreateGroupLayer(pLayerBS.eLayer);
                                                }
                                            }
                                            else
                                            {
                                                pNewGroupLayer = CreateGroupLayer(pLayerBS.eLayer);
                                                if (pNewGroupLayer != null)
                                                {
                                                    existMap.AddLayer(pNewGroupLayer);
                                                }
                                            }
                                            #endregion
                                        }
                                    } 
                                    else
                                    {
                                        // In a full build CreateGroupLayer returns the cached
                                        // group for the id, so all files of one layer id share a
                                        // group.
                                        pNewGroupLayer = CreateGroupLayer(pLayerBS.eLayer);
                                    }
                                    #region for creating feature layer

                                    if (pNewGroupLayer != null)
                                    {
                                        // Final-border files go through AddFinalborderSublayer,
                                        // which sorts them into sub-groups and needs a feature
                                        // class opened from the same file to read its LegendType
                                        // values; every other file is appended to the group as it
                                        // is.
                                        if (pLayerBS.eLayer == E_EG_LAYER.eFINALBORDER)
                                        {
                                            string filename = Path.GetFileNameWithoutExtension(fInfo.FullName);

                                            IFeatureClass pFeatureClass = CreateFeatureClassFromShapeFile(currentFilefolder, filename);

                                            AddFinalborderSublayer(fInfo.Name, ref pNewGroupLayer, pFeatureClass, pFeatureLayer);
                                        }
                                        else
                                        {
                                            pNewGroupLayer.Add(pFeatureLayer);
                                        }
                                    }
                                    #endregion
                        }
                        else
                        {
                            // A file the settings do not describe is skipped unless its name
                            // contains MapBound.shp, which is opened and symbolised through
                            // ApplySettingsToMapBound. The continue also skips the cancel check at
                            // the bottom of the loop.
                            if (fInfo.Name.Contains("MapBound.shp") == false)
                            {
                                continue;
                            }
                            #region to handle map bound layer
                            IFeatureLayer pFeatureLayer = new FeatureLayerClass();
                            ApplySettingsToMapBound(currentFilefolder, fInfo, this.m_dispSettings, ref pFeatureLayer); //Assigns settings from .MPI
                            #endregion
                        }
                    } 
                    else if (nCount == fileInfos.Length) //last step 100%
                    {
                        // If the dialog is still shown when the last file of the listing turns out
                        // not to be a shapefile, the bar is forced to 100% and the dialog is
                        // hidden.
                        if (stepProgressor != null)
                        {
                            stepProgressor.Step();
                            stepProgressor.Message = "100%";
                            stepProgressor.Position = 100;
                            progressDialog2.HideDialog();
                            if (stepProgressor != null)
                            {
                                this.trackCancel = null;
                                this.stepProgressor = null;
                                this.progressDialog2 = null;
                            }
                        }
                    }

                    // Cancel is checked after each processed file and ends the conversion with
                    // false.
                    if (this.CheckProgressCancel() == false)
                    {
                        return false;
                    }
                }

                // After all files, a single-layer build reorders its group's children into the
                // settings order with ReOrderSingleLayer.
                if (eLayer != E_EG_LAYER.eALL_LAYERS)
                {
                    if (pNewGroupLayer != null)
                    {
                        ReOrderSingleLayer(existMap, eLayer, pNewGroupLayer);
                    }
                }
            }
            // A counter that stopped short of 100 with a shapefile last, or an empty folder, left
            // the dialog shown.
            if (progressDialog2 != null)
                progressDialog2.HideDialog();
            Environment.CurrentDirectory = currentPath;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.No;
            return true;
        }
        private bool CheckProgressCancel()
        {
            // Returns true when no tracker exists, which is the case once the dialog finished at
            // 100% or was already cancelled. When the user has pressed cancel, it hides the
            // dialog, drops the progress objects and returns false.
            bool bContinue = true;
            if (trackCancel != null)
            {
                bContinue = this.trackCancel.Continue();
                if (bContinue == false)
                {
                    progressDialog2.HideDialog();
                    this.trackCancel = null;
                    this.stepProgressor = null;
                    this.progressDialog2 = null;
                    return false;
                }
            }
            return bContinue;
        }
        private void ApplySettingsToMapBound(string strShapeFileFolder, FileInfo fInfo, EgDispSettings dispSettings, ref IFeatureLayer pLayer)
        {
            // Here the layer id which is MAPBOUND layer will not be there in layer list of dispSettings
            //thats why we go from Boundingbox to MapBound

            //Create Feature Class from Shape File
            string filename = Path.GetFileNameWithoutExtension(fInfo.FullName);

            // Opens the bound shapefile in the same way as the other layers and colours it as a
            // polygon from the display settings keyed by file name, without a layer converter.
            IFeatureClass pFeatureClass = CreateFeatureClassFromShapeFile(strShapeFileFolder, filename);
            pLayer.FeatureClass = pFeatureClass;
            pLayer.Name = pFeatureClass.AliasName;

            //Apply symbol
            pLayer.ScaleSymbols = true;
            IGeoFeatureLayer pGeoFeaLayer = pLayer as IGeoFeatureLayer;
            this.m_dispSettings.AssignLayerColorAndWidthForPolygon(pGeoFeaLayer,fInfo.Name,1,false,true);
            
        }
        private void ApplySettingsToLayers(string strShapeFileFolder, FileInfo fInfo, EgDispSettings dispSettings, EgDispSettings.LayerBaseSetting baseSetting, ref IFeatureLayer pLayer)
        {
            //Create Feature Class from Shape File
            string filename = Path.GetFileNameWithoutExtension(fInfo.FullName);
            // The layer takes the feature class's alias as its name, which AddLayersInOrder and
            // ReOrderSingleLayer later match against the settings' .shp names. ScaleSymbols makes
            // the symbols scale with the map's reference scale set in CreateMXDFile.
            IFeatureClass pFeatureClass = CreateFeatureClassFromShapeFile(strShapeFileFolder, filename);
            pLayer.FeatureClass = pFeatureClass;
            pLayer.Name = pFeatureClass.AliasName;

            //Apply symbol
            pLayer.ScaleSymbols = true;
            IGeoFeatureLayer pGeoFeaLayer = pLayer as IGeoFeatureLayer;
            EgDispColor dispColor = new EgDispColor();
            //Create Converter
            EgLayerConverter pLayerConverter = CreateLayerConverter(baseSetting.eLayer);
            //Set Settings
            pLayerConverter.SettingsManager = this.m_settingManager;
            // Every converter gets the settings manager, display settings, base setting, layer,
            // file info and template level before any Convert call.
            pLayerConverter.DispSettings = dispSettings;
            pLayerConverter.BaseSetting = baseSetting;
            pLayerConverter.FeatureLayer = pGeoFeaLayer;
            pLayerConverter.FileInfoProperty = fInfo;

            EgAppExt egApp = new EgAppExt();
            EgAppExt pEgAppExt = this.m_app.FindExtensionByCLSID(egApp.ID) as EgAppExt;
            pLayerConverter.TempLevel = pEgAppExt.TempLevel;
            ///Get related settings
            bool bOn = false;
            // The on/off flag lives under key <sPost>\ON_OFF in this layer's settings: with sPost
            // P the key is P\ON_OFF. A missing key counts as on. A layer switched off skips
            // Convert but is still added to its group by ConvertLayers.
            CEgSettings pEgSettings = m_settingManager.GetLayerSettings(baseSetting.eLayer);
            string strKey = baseSetting.sPost + "\\ON_OFF";
            if (pEgSettings.GetBoolean(strKey, ref bOn) == false)
            {
                bOn = true;
            }
            // Every layer id handled here calls Convert; wells, final border and platforms also
            // receive the feature class, and platforms, APD and plans receive the shared symbol
            // object. An id outside this chain gets a converter but no Convert call.
            if (bOn == true)
            {
                if (baseSetting.eLayer == E_EG_LAYER.eLEASEBLOCKS)
                {
                    pLayerConverter.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.eTHREEMILES)
                {
                    pLayerConverter.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.e8GLINES)
                {
                    pLayerConverter.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.eSHORELINES)
                {
                    pLayerConverter.Convert();
                }
                else if(baseSetting.eLayer == E_EG_LAYER.eFAIRWAYS)
                {
                    pLayerConverter.Convert();
                }

                else if (baseSetting.eLayer == E_EG_LAYER.eCONCESSIONS)
                {
                    pLayerConverter.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.eWATERDEPTHS)
                {
                    pLayerConverter.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.eLEASES)
                {
                    pLayerConverter.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.ePIPELINES)
                {
                    pLayerConverter.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.eSHOTPOINTS2D)
                {
                    pLayerConverter.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.eCOUNTYLINE)
                {
                    pLayerConverter.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.eSTATELINE)
                {
                    pLayerConverter.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.eTWNSEC)
                {
                    pLayerConverter.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.eSRVABS)
                {
                    pLayerConverter.Convert();
                }	
                else if (baseSetting.eLayer == E_EG_LAYER.eCULTURE)
                {
                    pLayerConverter.Convert();
                }	
                else if (baseSetting.eLayer == E_EG_LAYER.eWELLS)
                {
                    // Well layers also get the feature class itself, set through the well
                    // converter type.
                    EgLayerWellConverter pLayerWellConve = pLayerConverter as EgLayerWellConverter;
                    pLayerWellConve.FeatureClass = pFeatureClass;
                    pLayerWellConve.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.eSHOTPOINTS3D)
                {
                    pLayerConverter.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.eTICKMARKS)
                {
                    pLayerConverter.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.eFINALBORDER)
                {
                    EgLayerFinalBorderConverter pLayerFBConverter = pLayerConverter as EgLayerFinalBorderConverter;
                    pLayerFBConverter.FeatureClass = pFeatureClass;
                    pLayerFBConverter.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.ePROSPECT)
                {
                    pLayerConverter.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.eUNIT)
                {
                    pLayerConverter.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.eLTI)
                {
                    pLayerConverter.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.ePLANAREA)
                {
                    pLayerConverter.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.ePLATFORMS)
                {
                    // The first platform, APD or plan layer loads the symbol set and sets the
                    // flag, so later layers of these kinds skip the load.
                    if(m_bESRISymbolPopulated == false)
                    {
                        m_bESRISymbolPopulated = true;
                        this.m_pPetroSym.LoadESRISymbol();
                    }
                    EgLayerPlatformConverter pLayerPtConve = pLayerConverter as EgLayerPlatformConverter;
                    pLayerPtConve.FeatureClass = pFeatureClass;
                    pLayerPtConve.PetroSym = m_pPetroSym;
                    pLayerPtConve.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.eAPD)
                {
                    if (m_bESRISymbolPopulated == false)
                    {
                        m_bESRISymbolPopulated = true;
                        this.m_pPetroSym.LoadESRISymbol();
                    }
                    EgLayerAPDConverter pLayerPtConve = pLayerConverter as EgLayerAPDConverter;
                    pLayerPtConve.PetroSym = m_pPetroSym;
                    pLayerPtConve.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.ePLANS)
                {
                    EgLayerPlanConverter pLayerPtConve = pLayerConverter as EgLayerPlanConverter;
                    pLayerPtConve.PetroSym = m_pPetroSym;
                    if (m_bESRISymbolPopulated == false)
                    {
                        m_bESRISymbolPopulated = true;
                        this.m_pPetroSym.LoadESRISymbol();
                    }
                    pLayerPtConve.Convert();
                }
                else if (baseSetting.eLayer == E_EG_LAYER.eFIELD)
                {
                    #region Fields
                    pLayerConverter.Convert();
                    #endregion
                }
                else if (baseSetting.eLayer == E_EG_LAYER.eFIELDBLK)
                {
                    #region FieldBlocks
                    pLayerConverter.Convert();
                    #endregion
                }
                else if (baseSetting.eLayer == E_EG_LAYER.eRESERVOIR)
                {
                    #region Reservoirs
                    pLayerConverter.Convert();
                    #endregion
                }
                else if (baseSetting.eLayer == E_EG_LAYER.eSAND)
                {
                    #region Sands
                    pLayerConverter.Convert();
                    #endregion
                }
            }
        }

        private void AddSublayerToFinalBorderNode(ref IGroupLayer pCurrentNode, IFeatureLayer pLayer)
        {
            // Drops the first child with the same name as pLayer, then appends pLayer, so a
            // rebuilt border layer replaces its earlier copy instead of appearing twice.
            ICompositeLayer comLayer = pCurrentNode as ICompositeLayer;
            List<string> lstLayerName = new List<string>();
            for (int m = 0; m < comLayer.Count; m++)
            {
                ILayer curLayer = comLayer.get_Layer(m);
                if (curLayer.Name == pLayer.Name)
                {
                    pCurrentNode.Delete(curLayer);
                    break;
                }
            }
            pCurrentNode.Add(pLayer);
        }

        private void AddFinalborderSublayer(string strFilename, ref IGroupLayer pCurrentGroupLayer, IFeatureClass pFC, IFeatureLayer pLayer)
        {
            #region To handle single node in final border
            // Sorts a final-border layer into a sub-group by file-name substrings tested in this
            // order. Both title-block branches share pFbTitleblock, so whichever creates it first
            // fixes its name: Fb_Tibleblocktext if a fbdr_titleblock_text file comes first,
            // Fb_Titleblock otherwise. Legend files go to AddBorderLegendGroup.
            ICompositeLayer pCompositeLayer = pCurrentGroupLayer as ICompositeLayer;
            List<string> sublayers = new List<string>();
            // Names of the group's children, read before any sub-group is added here; a cached
            // sub-group whose name is missing from this list is added to the current group.
            for (int m = 0; m < pCompositeLayer.Count; m++)
            {
                ILayer curLayer = pCompositeLayer.get_Layer(m);
                sublayers.Add(curLayer.Name);
            }

            if (strFilename.Contains("fbdr_projtext_text"))
            {
                if (this.pFbProjtext == null)
                {
                    this.pFbProjtext = new GroupLayerClass();
                    pFbProjtext.Name = "Fb_Projtext";
                    pCurrentGroupLayer.Add(pFbProjtext);
                }
                if (pFbProjtext != null)
                {
                    if (sublayers.IndexOf(pFbProjtext.Name) < 0)
                    {
                        pCurrentGroupLayer.Add(pFbProjtext);
                    }
                    AddSublayerToFinalBorderNode(ref pFbProjtext, pLayer);
                }
            }
            else if (strFilename.Contains("fbdr_scaletext_text"))
            {
                if (this.pFbScaleText == null)
                {
                    this.pFbScaleText = new GroupLayerClass();
                    pFbScaleText.Name = "Fb_Scaletext";
                    pCurrentGroupLayer.Add(pFbScaleText);
                }
                if (pFbScaleText != null)
                {
                    if (sublayers.IndexOf(pFbScaleText.Name) < 0)
                    {
                        pCurrentGroupLayer.Add(pFbScaleText);
                    }
                    AddSublayerToFinalBorderNode(ref pFbScaleText, pLayer);
                }
            }
            else if (strFilename.Contains("fbdr_titleblock_text"))
            {
                if (this.pFbTitleblock == null)
                {
                    this.pFbTitleblock = new GroupLayerClass();
                    pFbTitleblock.Name = "Fb_Tibleblocktext";
                    pCurrentGroupLayer.Add(pFbTitleblock);
                }
                if (pFbTitleblock != null)
                {
                    if (sublayers.IndexOf(pFbTitleblock.Name) < 0)
                    {
                        pCurrentGroupLayer.Add(pFbTitleblock);
                    }
                    AddSublayerToFinalBorderNode(ref pFbTitleblock, pLayer);
                }
            }
            else if (strFilename.Contains("fbdr_legend_text"))
            {
                // Legend text files are grouped by their legend type, not by a fixed sub-group.
                AddBorderLegendGroup(pCurrentGroupLayer,pFC,pLayer);
            }
            else if (strFilename.Contains("fbdr_graphicfile_text"))
            {
                if (this.pFbGraphicfile == null)
                {
                    this.pFbGraphicfile = new GroupLayerClass();
                    pFbGraphicfile.Name = "Fb_graphicfile";
                    pCurrentGroupLayer.Add(pFbGraphicfile);
                }
                if (pFbGraphicfile != null)
                {
                    if (sublayers.IndexOf(pFbGraphicfile.Name) < 0)
                    {
                        pCurrentGroupLayer.Add(pFbGraphicfile);
                    }
                    AddSublayerToFinalBorderNode(ref pFbGraphicfile, pLayer);
                }
            }
            else if (strFilename.Contains("legend_polygon"))
            {
                AddBorderLegendGroup(pCurrentGroupLayer, pFC, pLayer);
            }
            else if (strFilename.Contains("scaletext"))
            {
                if (this.pFbScaleText == null)
                {
                    this.pFbScaleText = new GroupLayerClass();
                    pFbScaleText.Name = "Fb_Scaletext";
                    pCurrentGroupLayer.Add(pFbScaleText);
                }
                if (pFbScaleText != null)
                {
                    if (sublayers.IndexOf(pFbScaleText.Name) < 0)
                    {
                        pCurrentGroupLayer.Add(pFbScaleText);
                    }
                    AddSublayerToFinalBorderNode(ref pFbScaleText, pLayer);
                }
            }
            else if (strFilename.Contains("northarrow"))
            {
                if (this.pFbNortharrow == null)
                {
                    this.pFbNortharrow = new GroupLayerClass();
                    pFbNortharrow.Name = "Fb_Northarrow";
                    pCurrentGroupLayer.Add(pFbNortharrow);
                }
                if (pFbNortharrow != null)
                {
                    if (sublayers.IndexOf(pFbNortharrow.Name) < 0)
                    {
                        pCurrentGroupLayer.Add(pFbNortharrow);
                    }
                    AddSublayerToFinalBorderNode(ref pFbNortharrow, pLayer);
                }
            }
            else if (strFilename.Contains("titleblock"))
            {
                if (this.pFbTitleblock == null)
                {
                    this.pFbTitleblock = new GroupLayerClass();
                    pFbTitleblock.Name = "Fb_Titleblock";
                    pCurrentGroupLayer.Add(pFbTitleblock);
                }
                if (pFbTitleblock != null)
                {
                    if (sublayers.IndexOf(pFbTitleblock.Name) < 0)
                    {
                        pCurrentGroupLayer.Add(pFbTitleblock);
                    }
                    AddSublayerToFinalBorderNode(ref pFbTitleblock, pLayer);
                }
            }
            else if (strFilename.Contains("graphicfile"))
            {
                if (this.pFbGraphicfile == null)
                {
                    this.pFbGraphicfile = new GroupLayerClass();
                    pFbGraphicfile.Name = "Fb_graphicfile";
                    pCurrentGroupLayer.Add(pFbGraphicfile);
                }
                if (pFbGraphicfile != null)
                {
                    if (sublayers.IndexOf(pFbGraphicfile.Name) < 0)
                    {
                        pCurrentGroupLayer.Add(pFbGraphicfile);
                    }
                    AddSublayerToFinalBorderNode(ref pFbGraphicfile, pLayer);
                }
            }
            else if (strFilename.Contains("legend_polyline"))
            {
                AddBorderLegendGroup(pCurrentGroupLayer, pFC, pLayer);
            }
            else
            {
                // A final-border file matching no key becomes a direct child of the final-border
                // group.
                pCurrentGroupLayer.Add(pLayer);
            }
            #endregion

        }

        private void AddBorderLegendGroup(IGroupLayer pCurrentGroupLayer, IFeatureClass pFC, ILayer pLayer)
        {
            #region to handle grouped legends
            // Puts a legend layer into a sub-group picked from its LegendType values. The first
            // value that is not empty, a single space or UNDEFINED decides; if every value is one
            // of those, the last value is kept, and an empty list leaves the empty string, which
            // adds the layer nowhere.
            ICompositeLayer pCompositeLayer = pCurrentGroupLayer as ICompositeLayer;
            List<string> sublayers = new List<string>();
            for (int m = 0; m < pCompositeLayer.Count; m++)
            {
                ILayer curLayer = pCompositeLayer.get_Layer(m);
                sublayers.Add(curLayer.Name);
            }

            List<string> sType = GetLegendType(pFC);
            string strFirst = "";
            for (int i = 0; i < sType.Count; i++) //for loop to get first valid string for group node
            {
                strFirst = sType[i];
                if (strFirst != "" && strFirst != " " && strFirst != "UNDEFINED")
                {
                    break;
                }
            }
            if (strFirst != "")
            {
                // Keywords are tested with Contains in this order, so a value holding both LEASE
                // and WELL goes to the lease group. A value with none of the keywords, such as
                // UNDEFINED, adds the layer to no group.
                if (strFirst.Contains("LEASE"))
                {
                    if (this.pFbLeaseLegend == null)
                    {
                        this.pFbLeaseLegend = new GroupLayerClass();
                        pFbLeaseLegend.Name = "Fb_Lease_Legend";
                        pCurrentGroupLayer.Add(pFbLeaseLegend);
                    }
                    if (pFbLeaseLegend != null)
                    {
                        if (sublayers.IndexOf(pFbLeaseLegend.Name) < 0)
                        {
                            pCurrentGroupLayer.Add(pFbLeaseLegend);
                        }
                        pFbLeaseLegend.Add(pLayer);
                    }
                }
                else if (strFirst.Contains("WELL"))
                {
                    if (this.pFbWellLegend == null)
                    {
                        this.pFbWellLegend = new GroupLayerClass();
                        pFbWellLegend.Name = "Fb_Well_Legend";
                        pCurrentGroupLayer.Add(pFbWellLegend);
                    }
                    if (pFbWellLegend != null)
                    {
                        if (sublayers.IndexOf(pFbWellLegend.Name) < 0)
                        {
                            pCurrentGroupLayer.Add(pFbWellLegend);
                        }
                        pFbWellLegend.Add(pLayer);
                    }
                }
                else if (strFirst.Contains("PLATFORM"))
                {
                    if (this.pFbPlatformLegend == null)
                    {
                        this.pFbPlatformLegend = new GroupLayerClass();
                        pFbPlatformLegend.Name = "Fb_Platform_Legend";
                        pCurrentGroupLayer.Add(pFbPlatformLegend);
                    }
                    if (pFbPlatformLegend != null)
                    {
                        if (sublayers.IndexOf(pFbPlatformLegend.Name) < 0)
                        {
                            pCurrentGroupLayer.Add(pFbPlatformLegend);
                        }
                        pFbPlatformLegend.Add(pLayer);
                    }
                }
                else if (strFirst.Contains("PIPE"))
                {
                    if (this.pFbPipeLegend == null)
                    {
                        this.pFbPipeLegend = new GroupLayerClass();
                        pFbPipeLegend.Name = "Fb_Pipeline_Legend";
                        pCurrentGroupLayer.Add(pFbPipeLegend);
                    }
                    if (pFbPipeLegend != null)
                    {
                        if (sublayers.IndexOf(pFbPipeLegend.Name) < 0)
                        {
                            pCurrentGroupLayer.Add(pFbPipeLegend);
                        }
                        pFbPipeLegend.Add(pLayer);
                    }
                }
                else if (strFirst.Contains("FIELD") && !strFirst.Contains("FIELDBLOCK"))
                {
                    if (this.pFbFieldLegend == null)
                    {
                        this.pFbFieldLegend = new GroupLayerClass();
                        pFbFieldLegend.Name = "Fb_Field_Legend";
                        pCurrentGroupLayer.Add(pFbFieldLegend);
                    }
                    if (pFbFieldLegend != null)
                    {
                        if (sublayers.IndexOf(pFbFieldLegend.Name) < 0)
                        {
                            pCurrentGroupLayer.Add(pFbFieldLegend);
                        }
                        pFbFieldLegend.Add(pLayer);
                    }
                }
                else if (strFirst.Contains("FIELDBLOCK"))
                {
                    if (this.pFbFieldBlockLegend == null)
                    {
                        this.pFbFieldBlockLegend = new GroupLayerClass();
                        pFbFieldBlockLegend.Name = "Fb_FieldBlock_Legend";
                        pCurrentGroupLayer.Add(pFbFieldBlockLegend);
                    }
                    if (pFbFieldBlockLegend != null)
                    {
                        if (sublayers.IndexOf(pFbFieldBlockLegend.Name) < 0)
                        {
                            pCurrentGroupLayer.Add(pFbFieldBlockLegend);
                        }
                        pFbFieldBlockLegend.Add(pLayer);
                    }
                }
                else if (strFirst.Contains("SAND"))
                {
                    if (this.pFbSandLegend == null)
                    {
                        this.pFbSandLegend = new GroupLayerClass();
                        pFbSandLegend.Name = "Fb_Sand_Legend";
                        pCurrentGroupLayer.Add(pFbSandLegend);
                    }
                    if (pFbSandLegend != null)
                    {
                        if (sublayers.IndexOf(pFbSandLegend.Name) < 0)
                        {
                            pCurrentGroupLayer.Add(pFbSandLegend);
                        }
                        pFbSandLegend.Add(pLayer);
                    }
                }
                else if (strFirst.Contains("RESERVOIR"))
                {
                    if (this.pFbReservoirLegend == null)
                    {
                        this.pFbReservoirLegend = new GroupLayerClass();
                        pFbReservoirLegend.Name = "Fb_Reservoir_Legend";
                        pCurrentGroupLayer.Add(pFbReservoirLegend);
                    }
                    if (pFbReservoirLegend != null)
                    {
                        if (sublayers.IndexOf(pFbReservoirLegend.Name) < 0)
                        {
                            pCurrentGroupLayer.Add(pFbReservoirLegend);
                        }
                        pFbReservoirLegend.Add(pLayer);
                    }
                }
                else if (strFirst.Contains("PROSPECT"))
                {
                    if (this.pFbProspectLegend == null)
                    {
                        this.pFbProspectLegend = new GroupLayerClass();
                        pFbProspectLegend.Name = "Fb_Prospect_Legend";
                        pCurrentGroupLayer.Add(pFbProspectLegend);
                    }
                    if (pFbProspectLegend != null)
                    {
                        if (sublayers.IndexOf(pFbProspectLegend.Name) < 0)
                        {
                            pCurrentGroupLayer.Add(pFbProspectLegend);
                        }
                        pFbProspectLegend.Add(pLayer);
                    }
                }
            }
            #endregion
        }

        private List<string> GetLegendType(IFeatureClass featureClass)
        {
            List<string> lstLegend = new List<string>();
            // Returns the distinct LegendType values in first-seen order, or an empty list when
            // the class has no such field.
            int field = featureClass.FindField("LegendType");
            if(field > -1)
            {
                string oidField = featureClass.OIDFieldName;
                // Rows are fetched by object id 0 to count minus 1, matching shapefile FIDs, which
                // start at 0.
                for (int i = 0; i < featureClass.FeatureCount(null); i++)
                {
                    IFeature feature = featureClass.GetFeature(i);
                    // A null field value comes back as DBNull, whose ToString is the empty string
                    // that AddBorderLegendGroup passes over.
                    string strLegendType = feature.get_Value(field).ToString();
                    if (!lstLegend.Contains(strLegendType))
                    {
                        lstLegend.Add(strLegendType);
                    }
                    // Each row's COM reference is released as soon as its value is read, rather
                    // than waiting for garbage collection.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(feature);
                }
            }
            return lstLegend;
        }
        #endregion

    }
}
