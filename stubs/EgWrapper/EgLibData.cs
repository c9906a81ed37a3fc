// Stand-in for the data members of EgWrapper.EgLib, the engine library that reads the map data from
// the company database (Oracle), which can't be had here. They work over the local data store of
// EgStore.cs: an extraction selects the features of the layers that are on within the picked blocks
// (or counties) or window, clipped to them, and writes what CybeVex.EgMxdConverter builds a map from:
// WORK\MXD Files\map_param.txt (line 1: the map name), the folder WORK\MXD Files\Shapefiles_<map>
// (the shapefiles, layerSettings.txt, color.txt, the tick marks, the final border files,
// FileFbdrBounds.txt and MapBound.shp) and WORK\savefiles\<map>.mpi. All coordinates are NAD 1927
// geographic (no reprojection).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.Display;
using EgSettings;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using SysaRix;
using E_EG_LAYER = SysaRix.CommonTypes.E_EG_LAYER;
using E_SHP_FILE_Layer = SysaRix.CommonTypes.E_SHP_FILE_Layer;
using E_TEMPLATE_LEVEL = EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL;

namespace EgWrapper
{
    public partial class EgLib
    {
        // How a map was picked (the PICK_ONE, PICK_MULT, PICK_WIN and CUSTOM_MAP flags of its bounds).
        private const int C_PICK_ONE = 1;
        private const int C_PICK_MULT = 2;
        private const int C_PICK_WIN = 3;
        private const int C_PICK_CUSTOM = 4;
        // The layer kinds the final border's legend has an entry for, with the LegendType that
        // EgMxdConverter groups the entry by.
        private static readonly Dictionary<E_EG_LAYER, string> C_LEGENDS = new Dictionary<E_EG_LAYER, string> {
            { E_EG_LAYER.eLEASES, "LEASE" }, { E_EG_LAYER.eWELLS, "WELL" }, { E_EG_LAYER.ePLATFORMS, "PLATFORM" },
            { E_EG_LAYER.ePIPELINES, "PIPE" }, { E_EG_LAYER.ePROSPECT, "PROSPECT" }, { E_EG_LAYER.eFIELD, "FIELD" },
            { E_EG_LAYER.eFIELDBLK, "FIELDBLOCK" }, { E_EG_LAYER.eSAND, "SAND" }, { E_EG_LAYER.eRESERVOIR, "RESERVOIR" } };

        // The connected data store: the sample store built beside this assembly, until ConnectDB
        // connects another.
        private static string m_strStoreFolder = Path.Combine(Path.GetDirectoryName(typeof(EgLib).Assembly.Location), "EgWrapperData");
        private static string m_strCurrMapPath = "";

        #region Extraction

        /// <summary>
        /// A map of one picked block ("EW#910") or county ("42001#42001").
        /// </summary>
        public bool Inspect(char[] key, bool bPublish)
        {
            List<string> listKeys = new List<string>();
            listKeys.Add(new string(key).Trim());
            return InspectKeys(listKeys, C_PICK_ONE, bPublish);
        }

        public bool Inspect_Multiple(char[] keys, char delimiter, bool bPublish)
        {
            List<string> listKeys = new List<string>();
            foreach (string strKey in new string(keys).Split(delimiter))
            {
                if (strKey.Trim() != "")
                {
                    listKeys.Add(strKey.Trim());
                }
            }
            return InspectKeys(listKeys, C_PICK_MULT, bPublish);
        }

        /// <summary>
        /// A map of a window (lon/lat). On the USA template (bUSA) the window takes the land of the
        /// states only.
        /// </summary>
        public bool Inspect_ByWindow(double llx, double lly, double urx, double ury, int nProjection, bool bUSA, bool bPublish)
        {
            Geometry region = Rectangle(llx, lly, urx, ury);
            if (bUSA)
            {
                Geometry land = Store().Exists ? Store().CountyArea() : null;
                region = land == null ? null : region.Intersection(land);
            }
            if (!IsArea(region))
            {
                return false;
            }
            CurrentSettings().MapBounds.PrimeProj = nProjection;
            return ExtractMap(WindowMapName("Window", llx, lly), region, C_PICK_WIN, null, bPublish);
        }

        /// <summary>
        /// A map of bounds the user gives.
        /// </summary>
        public bool Inspect_Custom(bool bPublish)
        {
            CEgMapBounds bounds = CurrentSettings().MapBounds;
            string[] labels = { "Lower left latitude", "Lower left longitude", "Upper right latitude", "Upper right longitude" };
            string[] values = { Number(bounds.LatMin), Number(bounds.LonMin), Number(bounds.LatMax), Number(bounds.LonMax) };
            EgLibDialog dialog = new EgLibDialog("Custom Map", labels, values);
            double[] numbers;
            if (dialog.ShowDialog() != DialogResult.OK || !ParseNumbers(dialog.Values, 4, out numbers))
            {
                return false;
            }
            Geometry region = Rectangle(numbers[1], numbers[0], numbers[3], numbers[2]);
            CurrentSettings().MapBounds.PrimeProj = Projection(region);
            return ExtractMap(WindowMapName("Custom", numbers[1], numbers[0]), region, C_PICK_CUSTOM, null, bPublish);
        }

        /// <summary>
        /// The data for an external map (one this program didn't make), within the bounds: the map
        /// "External_&lt;n&gt;", a new one each time so that the layers built from one keep their
        /// data, whose layers are then built one at a time.
        /// </summary>
        public bool Inspect_ExternalMXD(double llLat, double llLon, double urLat, double urLon, int nProjection)
        {
            Geometry region = Rectangle(llLon, llLat, urLon, urLat);
            if (!IsArea(region))
            {
                return false;
            }
            CurrentSettings().MapBounds.PrimeProj = nProjection;
            int nMap = 1;
            while (Directory.Exists(ShapefileFolder("External_" + nMap)))
            {
                nMap++;
            }
            return ExtractMap("External_" + nMap, region, C_PICK_WIN, null, false);
        }

        /// <summary>
        /// Extracts the current map anew (eALL_LAYERS) or one layer of it, from the current settings:
        /// queried from the store anew with bQuery, else only when it isn't there yet.
        /// </summary>
        public bool Rebuild(E_EG_LAYER eLayer, bool bQuery)
        {
            if (eLayer != E_EG_LAYER.eALL_LAYERS)
            {
                return BuildLayer(eLayer, bQuery);
            }
            string strMap = CurrentMapName();
            if (strMap == "")
            {
                return false;
            }
            if (!bQuery && Directory.Exists(ShapefileFolder(strMap)))
            {
                SaveMPI();
                return true;
            }
            return ExtractCurrentMap(strMap);
        }

        /// <summary>
        /// Shows the current map's bounds and scale for editing, then extracts the map anew: over the
        /// same picks, or over the new bounds when they were changed.
        /// </summary>
        public bool MapProperties()
        {
            string strMap = CurrentMapName();
            if (strMap == "")
            {
                MessageBox.Show("There is no map to show the properties of.", "Map Properties");
                return false;
            }
            CEgMapBounds bounds = CurrentSettings().MapBounds;
            string[] labels = { "Lower left latitude", "Lower left longitude", "Upper right latitude", "Upper right longitude", "Scale (feet an inch)", "Feet map (1 or 0)" };
            string[] values = { Number(bounds.LatMin), Number(bounds.LonMin), Number(bounds.LatMax), Number(bounds.LonMax), Number(bounds.Scale), Flag(bounds.FeetMap) };
            EgLibDialog dialog = new EgLibDialog("Map Properties - " + strMap, labels, values);
            double[] numbers;
            if (dialog.ShowDialog() != DialogResult.OK || !ParseNumbers(dialog.Values, 5, out numbers) || numbers[4] <= 0)
            {
                return false;
            }
            bounds.Scale = numbers[4];
            bounds.FeetMap = IsTrue(dialog.Values[5]);
            if (numbers[0] == bounds.LatMin && numbers[1] == bounds.LonMin && numbers[2] == bounds.LatMax && numbers[3] == bounds.LonMax)
            {
                return ExtractCurrentMap(strMap);
            }
            return ExtractMap(strMap, Rectangle(numbers[1], numbers[0], numbers[3], numbers[2]), C_PICK_WIN, null, IsPublished());
        }

        /// <summary>
        /// Lets the user choose a saved map (its document, with its .mpi beside it) and extracts it
        /// as the current map.
        /// </summary>
        public void LoadMap()
        {
            m_strCurrMapPath = "";
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = "Load Map";
            dialog.Filter = "Maps (*.mxd)|*.mxd";
            dialog.InitialDirectory = MxdFolder().Replace('\\', Path.DirectorySeparatorChar);
            if (dialog.ShowDialog() == DialogResult.OK && ReadSettingsFile(CurrentSettings(), Path.ChangeExtension(dialog.FileName, ".mpi"))
                && ExtractCurrentMap(MapName(Path.GetFileNameWithoutExtension(dialog.FileName))))
            {
                m_strCurrMapPath = dialog.FileName;
            }
        }

        /// <summary>
        /// The path of the map LoadMap loaded, "" when it loaded none.
        /// </summary>
        public string GetCurrMapPath()
        {
            return m_strCurrMapPath;
        }

        private static bool InspectKeys(List<string> listKeys, int nKind, bool bPublish)
        {
            List<string>[] picks;
            Geometry region = FindPicks(listKeys, out picks);
            if (region == null)
            {
                return false;
            }
            List<string> listNames = listKeys.ConvertAll(strKey => MapName(strKey));
            CurrentSettings().MapBounds.PrimeProj = Projection(region);
            return ExtractMap(string.Join("_", listNames.ToArray()), region, nKind, picks, bPublish);
        }

        /// <summary>
        /// The projection of a map of the region: the projdef that HOME\Template\USAonShore\template.txt
        /// gives the state whose lines hold the region (as PickOneButton reads it for a county),
        /// else the Gulf's 115 (as PickByWindowButton gives it).
        /// </summary>
        private static int Projection(Geometry region)
        {
            List<string> listLines = ReadLines(HomeFolder() + "\\Template\\USAonShore\\template.txt");
            int nIndex = Store().Exists ? listLines.IndexOf("name: " + Store().StateAt(region.InteriorPoint)) : -1;
            // The state's name line is followed by its "projdef: <number>" line.
            return nIndex < 0 ? 115 : Convert.ToInt32(listLines[nIndex + 1].Substring("projdef: ".Length));
        }

        /// <summary>
        /// The union of the picked blocks or counties, with the pick lists (areas, blocks,
        /// extensions); null when the store doesn't hold one of them.
        /// </summary>
        private static Geometry FindPicks(List<string> listKeys, out List<string>[] picks)
        {
            picks = new List<string>[] { new List<string>(), new List<string>(), new List<string>() };
            EgStore store = Store();
            if (listKeys.Count == 0 || !store.Exists)
            {
                return null;
            }
            Geometry region = null;
            foreach (string strKey in listKeys)
            {
                string strArea, strBlock, strExt;
                Geometry pick = store.FindPick(strKey, out strArea, out strBlock, out strExt);
                if (pick == null)
                {
                    return null;
                }
                picks[0].Add(strArea);
                picks[1].Add(strBlock);
                picks[2].Add(strExt);
                region = region == null ? pick : region.Union(pick);
            }
            return region;
        }

        /// <summary>
        /// The region of the current map: its picked blocks or counties, else the window of its
        /// bounds.
        /// </summary>
        private static Geometry CurrentRegion(CEgMapBounds bounds, out List<string>[] picks)
        {
            picks = null;
            if ((bounds.PickOne || bounds.PickMult) && bounds.listArea != null && bounds.listArea.Count > 0)
            {
                List<string> listKeys = new List<string>();
                for (int i = 0; i < bounds.listArea.Count; i++)
                {
                    listKeys.Add(bounds.listArea[i] + "#" + bounds.listBlock[i] + bounds.listExt[i]);
                }
                return FindPicks(listKeys, out picks);
            }
            return Rectangle(bounds.LonMin, bounds.LatMin, bounds.LonMax, bounds.LatMax);
        }

        /// <summary>
        /// Extracts the current map anew over the picks or window of the current settings.
        /// </summary>
        private static bool ExtractCurrentMap(string strMap)
        {
            CEgMapBounds bounds = CurrentSettings().MapBounds;
            List<string>[] picks;
            Geometry region = CurrentRegion(bounds, out picks);
            int nKind = bounds.PickOne ? C_PICK_ONE : (bounds.PickMult ? C_PICK_MULT : (bounds.CustomMap ? C_PICK_CUSTOM : C_PICK_WIN));
            return ExtractMap(strMap, region, nKind, picks, IsPublished());
        }

        /// <summary>
        /// Writes the map: the export folder of the layers that are on (made anew), map_param.txt
        /// and the map's .mpi, whose bounds become the region's. False, with nothing written, when
        /// the region has no area or there is no data store.
        /// </summary>
        private static bool ExtractMap(string strMap, Geometry region, int nKind, List<string>[] picks, bool bPublish)
        {
            EgStore store = Store();
            if (!IsArea(region) || !store.Exists)
            {
                return false;
            }
            CEgSettingsManager manager = CurrentSettings();
            CEgMapBounds bounds = manager.MapBounds;
            Envelope env = region.EnvelopeInternal;
            bounds.LonMin = env.MinX;
            bounds.LonMax = env.MaxX;
            bounds.LatMin = env.MinY;
            bounds.LatMax = env.MaxY;
            bounds.PickOne = nKind == C_PICK_ONE;
            bounds.PickMult = nKind == C_PICK_MULT;
            bounds.PickWin = nKind == C_PICK_WIN;
            bounds.CustomMap = nKind == C_PICK_CUSTOM;
            bounds.listArea = picks == null ? new List<string>() : picks[0];
            bounds.listBlock = picks == null ? new List<string>() : picks[1];
            bounds.listExt = picks == null ? new List<string>() : picks[2];
            // The map keeps whether it was made for publishing.
            manager.GetLayerSettings(E_EG_LAYER.eTEMPLATE).SetBoolean("PUBLISHMAP", bPublish);
            AddKey(E_EG_LAYER.eTEMPLATE, "PUBLISHMAP", CEgSetItem.C_SET_BOOL);

            string strFolder = ShapefileFolder(strMap);
            if (Directory.Exists(strFolder))
            {
                Directory.Delete(strFolder, true);
            }
            Directory.CreateDirectory(strFolder);
            EgColor.LoadFile("");
            List<string> listLines = new List<string>();
            List<string> listColors = new List<string>();
            List<E_EG_LAYER> listLayers = store.Layers();
            listLayers.Add(E_EG_LAYER.eTICKMARKS);
            listLayers.Add(E_EG_LAYER.eFINALBORDER);
            foreach (E_EG_LAYER eLayer in listLayers)
            {
                if (IsLayerOn(manager, eLayer))
                {
                    ExportLayer(store, manager, eLayer, region, strMap, listLines, listColors);
                }
            }
            // The map's bounds (EgToolClip clips by them) and the bounds of its final border.
            WriteFrameFile(strFolder, "MapBound", 0, new List<Geometry> { region.Factory.ToGeometry(env) }, new string[] { "Id" }, new List<object[]> { new object[] { 1 } }, new List<EgStore.Entry>());
            listColors.Add("MapBound.shp_LineColor 0 0 0");
            Envelope frame = FrameOf(env);
            File.WriteAllLines(strFolder + "\\FileFbdrBounds.txt", new string[] {
                "FINALBORDER_BOUNDS_MINX " + Number(frame.MinX),
                "FINALBORDER_BOUNDS_MINY " + Number(frame.MinY),
                "FINALBORDER_BOUNDS_MAXX " + Number(frame.MaxX),
                "FINALBORDER_BOUNDS_MAXY " + Number(frame.MaxY) });
            File.WriteAllLines(strFolder + "\\layerSettings.txt", listLines.ToArray());
            File.WriteAllLines(strFolder + "\\color.txt", listColors.ToArray());

            File.WriteAllText(MxdFolder() + "\\map_param.txt", strMap + "\n");
            WriteMapSettings(manager, strMap);
            if (m_nTemplateLevel != (int)E_TEMPLATE_LEVEL.eExternal)
            {
                m_nTemplateLevel = (int)E_TEMPLATE_LEVEL.eInspect;
            }
            return true;
        }

        /// <summary>
        /// Builds one layer into the current map's export folder (its files and lines replaced), when
        /// asked to query anew or when the folder has none of it, and saves the map's .mpi. False
        /// when there is no current map or the layer is none the store holds or the engine draws.
        /// </summary>
        private static bool BuildLayer(E_EG_LAYER eLayer, bool bQuery)
        {
            string strMap = CurrentMapName();
            string strFolder = ShapefileFolder(strMap);
            EgStore store = Store();
            if (strMap == "" || !store.Exists)
            {
                return false;
            }
            if (!store.Layers().Contains(eLayer) && eLayer != E_EG_LAYER.eTICKMARKS && eLayer != E_EG_LAYER.eFINALBORDER)
            {
                return false;
            }
            CEgSettingsManager manager = CurrentSettings();
            List<string> listLines = ReadLines(strFolder + "\\layerSettings.txt");
            List<string> listColors = ReadLines(strFolder + "\\color.txt");
            List<string> listFiles = new List<string>();
            foreach (string strLine in listLines)
            {
                string[] split = strLine.Split(' ');
                if (split.Length > 3 && split[3] == ((int)eLayer).ToString())
                {
                    listFiles.Add(split[0]);
                }
            }
            if (bQuery || listFiles.Count == 0)
            {
                List<string>[] picks;
                Geometry region = CurrentRegion(manager.MapBounds, out picks);
                if (!IsArea(region))
                {
                    return false;
                }
                foreach (string strFile in listFiles)
                {
                    listLines.RemoveAll(strLine => strLine.StartsWith(strFile + " "));
                    listColors.RemoveAll(strLine => strLine.StartsWith(strFile + "_"));
                    foreach (string strPath in Directory.GetFiles(strFolder, Path.GetFileNameWithoutExtension(strFile) + ".*"))
                    {
                        File.Delete(strPath);
                    }
                }
                EgColor.LoadFile("");
                // A map saved under a new name has no export folder yet.
                Directory.CreateDirectory(strFolder);
                ExportLayer(store, manager, eLayer, region, strMap, listLines, listColors);
                File.WriteAllLines(strFolder + "\\layerSettings.txt", listLines.ToArray());
                File.WriteAllLines(strFolder + "\\color.txt", listColors.ToArray());
            }
            WriteMapSettings(manager, strMap);
            return true;
        }

        /// <summary>
        /// Writes the files of one layer kind (from the store, or the tick marks and final border the
        /// engine draws) and adds their layerSettings.txt lines (file shpLayer shapeType egLayer
        /// post uset) and color.txt lines, in the colours of the layer's settings.
        /// </summary>
        private static void ExportLayer(EgStore store, CEgSettingsManager manager, E_EG_LAYER eLayer, Geometry region, string strMap, List<string> listLines, List<string> listColors)
        {
            CEgSettings settings = manager.GetLayerSettings(eLayer);
            string strPost = GetPosts(settings)[0];
            string strUset = GetUset(settings, strPost);
            string strFolder = ShapefileFolder(strMap);
            List<EgStore.Entry> listWritten = new List<EgStore.Entry>();
            if (eLayer == E_EG_LAYER.eTICKMARKS)
            {
                WriteTickMarks(strFolder, region.EnvelopeInternal, listWritten);
            }
            else if (eLayer == E_EG_LAYER.eFINALBORDER)
            {
                WriteFinalBorder(strFolder, strMap, region.EnvelopeInternal, manager.MapBounds, listLines, listWritten);
            }
            else
            {
                foreach (EgStore.Entry entry in store.Entries(eLayer))
                {
                    // A well pick names its well and its post and user set ('@' for '#').
                    string strPostUset = eLayer == E_EG_LAYER.eWELLS ? strPost + "@" + strUset : null;
                    if (store.Export(entry, region, strFolder + "\\" + entry.File, strPostUset) > 0)
                    {
                        listWritten.Add(entry);
                    }
                }
            }
            string strRoot = strPost + "\\" + strUset + "\\";
            int nLineColor = 0;
            int nFillColor = 14;
            settings.GetInteger(strRoot + "COLOR", ref nLineColor);
            settings.GetInteger(strRoot + "FILL_COLOR", ref nFillColor);
            foreach (EgStore.Entry entry in listWritten)
            {
                listLines.Add(entry.File + " " + entry.ShpLayer + " " + entry.ShapeType + " " + (int)eLayer + " " + strPost + " " + strUset);
                if (entry.File.StartsWith("fbdr_") && entry.File.Contains("_text"))
                {
                    // The final border reads a text's size (points), alignment and position
                    // (character codes: 'c' centre, 'a' above) from columns 8 to 10 of its line.
                    listColors.Add(entry.File + "_SymbolColor " + Rgb(nLineColor) + " 0 0 0 0 " + (entry.File.Contains("titleblock") ? 12 : 8) + " 99 97");
                    continue;
                }
                listColors.Add(entry.File + "_LineColor " + Rgb(nLineColor));
                if (entry.ShapeType != (int)ShapeType.PolyLine)
                {
                    listColors.Add(entry.File + "_FillColor " + Rgb(nFillColor));
                }
                if (entry.ShapeType == (int)ShapeType.Point)
                {
                    listColors.Add(entry.File + "_SymbolColor " + Rgb(nLineColor));
                }
            }
        }

        /// <summary>
        /// Tick marks along the map bounds, every 0.1, 0.5 or 1 degree by the map's size: the
        /// boundary, x and y ticks on the top and left, latitude and longitude ticks on the right
        /// and bottom, and the corners.
        /// </summary>
        private static void WriteTickMarks(string strFolder, Envelope env, List<EgStore.Entry> listWritten)
        {
            double dSize = Math.Max(env.Width, env.Height);
            double dStep = dSize <= 1 ? 0.1 : (dSize <= 5 ? 0.5 : 1.0);
            List<double> listX = Ticks(env.MinX, env.MaxX, dStep);
            List<double> listY = Ticks(env.MinY, env.MaxY, dStep);
            GeometryFactory factory = new GeometryFactory();
            List<Geometry> top = new List<Geometry>(), bottom = new List<Geometry>(), left = new List<Geometry>(), right = new List<Geometry>(), corners = new List<Geometry>();
            List<object[]> topText = new List<object[]>(), bottomText = new List<object[]>(), leftText = new List<object[]>(), rightText = new List<object[]>();
            List<object[]> cornerLat = new List<object[]>(), cornerLon = new List<object[]>();
            foreach (double x in listX)
            {
                top.Add(factory.CreatePoint(new Coordinate(x, env.MaxY)));
                topText.Add(new object[] { x.ToString("0.00", CultureInfo.InvariantCulture) });
                bottom.Add(factory.CreatePoint(new Coordinate(x, env.MinY)));
                bottomText.Add(new object[] { DegreeText(x, 'E', 'W') });
            }
            foreach (double y in listY)
            {
                left.Add(factory.CreatePoint(new Coordinate(env.MinX, y)));
                leftText.Add(new object[] { y.ToString("0.00", CultureInfo.InvariantCulture) });
                right.Add(factory.CreatePoint(new Coordinate(env.MaxX, y)));
                rightText.Add(new object[] { DegreeText(y, 'N', 'S') });
            }
            foreach (Coordinate corner in new Coordinate[] { new Coordinate(env.MinX, env.MinY), new Coordinate(env.MinX, env.MaxY), new Coordinate(env.MaxX, env.MaxY), new Coordinate(env.MaxX, env.MinY) })
            {
                corners.Add(factory.CreatePoint(corner));
                cornerLat.Add(new object[] { DegreeText(corner.Y, 'N', 'S'), 0.0 });
                cornerLon.Add(new object[] { DegreeText(corner.X, 'E', 'W'), 0.0 });
            }
            WriteFrameFile(strFolder, "tick_boundary", E_SHP_FILE_Layer.eShpTickmarkBoundary, new List<Geometry> { Outline(env) }, new string[] { "Id" }, new List<object[]> { new object[] { 1 } }, listWritten);
            WriteFrameFile(strFolder, "tick_top_xy", E_SHP_FILE_Layer.eShpTopTickXY, top, new string[] { "TickX" }, topText, listWritten);
            WriteFrameFile(strFolder, "tick_left_xy", E_SHP_FILE_Layer.eShpLeftTickXY, left, new string[] { "TickY" }, leftText, listWritten);
            WriteFrameFile(strFolder, "tick_right_ll", E_SHP_FILE_Layer.eShpRightTickLL, right, new string[] { "TickLat" }, rightText, listWritten);
            WriteFrameFile(strFolder, "tick_bottom_ll", E_SHP_FILE_Layer.eShpBottomTickLL, bottom, new string[] { "TickLon" }, bottomText, listWritten);
            WriteFrameFile(strFolder, "tick_corner_lat", E_SHP_FILE_Layer.eShpCornerTickLat, corners, new string[] { "TickLat", "Angle" }, cornerLat, listWritten);
            WriteFrameFile(strFolder, "tick_corner_lon", E_SHP_FILE_Layer.eShpCornerTickLon, corners, new string[] { "TickLon", "Angle" }, cornerLon, listWritten);
        }

        /// <summary>
        /// The final border: the border of the map bounds and the trim line of its frame, and in the
        /// frame's margin the projection and scale text, the title block, the north arrow and the
        /// legend: an entry, one below the other, for each layer kind of the map (its lines in
        /// listLines) that the final border converter has a legend for.
        /// </summary>
        private static void WriteFinalBorder(string strFolder, string strMap, Envelope env, CEgMapBounds bounds, List<string> listLines, List<EgStore.Entry> listWritten)
        {
            GeometryFactory factory = new GeometryFactory();
            double dMargin = Margin(env);
            Envelope title = new Envelope(env.MaxX - env.Width / 3, env.MaxX, env.MinY - 0.9 * dMargin, env.MinY - 0.1 * dMargin);
            Envelope legend = new Envelope(env.MinX - 0.8 * dMargin, env.MinX - 0.5 * dMargin, env.MaxY - 0.3 * dMargin, env.MaxY - 0.1 * dMargin);
            Polygon arrow = factory.CreatePolygon(new Coordinate[] {
                new Coordinate(env.MaxX + 0.3 * dMargin, env.MaxY - 0.6 * dMargin), new Coordinate(env.MaxX + 0.5 * dMargin, env.MaxY - 0.1 * dMargin),
                new Coordinate(env.MaxX + 0.7 * dMargin, env.MaxY - 0.6 * dMargin), new Coordinate(env.MaxX + 0.3 * dMargin, env.MaxY - 0.6 * dMargin) });
            // Scale is feet an inch; a meter map says it in meters.
            string strScale = "1 inch = " + Number(bounds.FeetMap ? bounds.Scale : bounds.Scale * 0.3048) + (bounds.FeetMap ? " feet" : " meters");
            string[] id = { "Id" };
            List<object[]> one = new List<object[]> { new object[] { 1 } };
            WriteFrameFile(strFolder, "fbdr_border_polyline", E_SHP_FILE_Layer.eShpFbdrBorderline, new List<Geometry> { Outline(env) }, id, one, listWritten);
            WriteFrameFile(strFolder, "fbdr_trim_polyline", E_SHP_FILE_Layer.eShpFbdrTrimline, new List<Geometry> { Outline(FrameOf(env)) }, id, one, listWritten);
            WriteFrameFile(strFolder, "fbdr_projtext_text", E_SHP_FILE_Layer.eShpFbdrProjText, new List<Geometry> { factory.CreatePoint(new Coordinate(env.MinX, env.MinY - dMargin / 2)) },
                new string[] { "ProjText" }, new List<object[]> { new object[] { "NAD 1927, projection " + bounds.PrimeProj } }, listWritten);
            WriteFrameFile(strFolder, "fbdr_scaletext_text", E_SHP_FILE_Layer.eShpFbdrScaletext, new List<Geometry> { factory.CreatePoint(new Coordinate(env.Centre.X, env.MinY - dMargin / 2)) },
                new string[] { "ScaleText" }, new List<object[]> { new object[] { strScale } }, listWritten);
            WriteFrameFile(strFolder, "fbdr_titleblock_polyline", E_SHP_FILE_Layer.eShpFbdrTitleblockline, new List<Geometry> { Outline(title) }, id, one, listWritten);
            WriteFrameFile(strFolder, "fbdr_titleblock_text", E_SHP_FILE_Layer.eShpFbdrTitleblocktext, new List<Geometry> { factory.CreatePoint(title.Centre) },
                new string[] { "TitleBlock" }, new List<object[]> { new object[] { strMap.Replace('_', ' ') } }, listWritten);
            WriteFrameFile(strFolder, "fbdr_northarrow_polygon", E_SHP_FILE_Layer.eShpFbdrNortharrow, new List<Geometry> { arrow }, id, one, listWritten);
            List<Geometry> listBoxes = new List<Geometry>(), listPoints = new List<Geometry>();
            List<object[]> listTypes = new List<object[]>(), listTexts = new List<object[]>();
            foreach (KeyValuePair<E_EG_LAYER, string> kind in C_LEGENDS)
            {
                if (listLines.Exists(strLine => strLine.Split(' ')[3] == ((int)kind.Key).ToString()))
                {
                    Envelope box = new Envelope(legend);
                    box.Translate(0, -0.3 * dMargin * listBoxes.Count);
                    listBoxes.Add(factory.ToGeometry(box));
                    listPoints.Add(factory.CreatePoint(new Coordinate(box.MaxX, box.Centre.Y)));
                    listTypes.Add(new object[] { kind.Value });
                    listTexts.Add(new object[] { CEgSettings.GetLayerStringFromID(kind.Key), kind.Value });
                }
            }
            WriteFrameFile(strFolder, "fbdr_legend_polygon", E_SHP_FILE_Layer.eShpFbdrLegendpolygon, listBoxes, new string[] { "LegendType" }, listTypes, listWritten);
            WriteFrameFile(strFolder, "fbdr_legend_text", E_SHP_FILE_Layer.eShpFbdrLegendtext, listPoints, new string[] { "LegendSym", "LegendType" }, listTexts, listWritten);
        }

        /// <summary>
        /// Writes one shapefile the engine draws (NAD27 .prj); string values become 60-character
        /// fields, doubles and ints numeric fields. None is written without features, as for a
        /// side that no tick falls on.
        /// </summary>
        private static void WriteFrameFile(string strFolder, string strName, E_SHP_FILE_Layer eShpLayer, List<Geometry> listGeometries, string[] fields, List<object[]> listValues, List<EgStore.Entry> listWritten)
        {
            if (listGeometries.Count == 0)
            {
                return;
            }
            DbfField[] dbfFields = new DbfField[fields.Length];
            for (int i = 0; i < fields.Length; i++)
            {
                object value = listValues[0][i];
                dbfFields[i] = value is double ? new DbfNumericDoubleField(fields[i]) : value is int ? (DbfField)new DbfNumericInt32Field(fields[i]) : new DbfCharacterField(fields[i], 60);
            }
            Dimension dimension = listGeometries[0].Dimension;
            ShapeType type = dimension == Dimension.Point ? ShapeType.Point : (dimension == Dimension.Curve ? ShapeType.PolyLine : ShapeType.Polygon);
            ShapefileWriterOptions options = new ShapefileWriterOptions(type, dbfFields);
            options.Projection = EgStore.C_NAD27;
            List<IFeature> listFeatures = new List<IFeature>();
            for (int i = 0; i < listGeometries.Count; i++)
            {
                AttributesTable attributes = new AttributesTable();
                for (int j = 0; j < fields.Length; j++)
                {
                    attributes.Add(fields[j], listValues[i][j]);
                }
                listFeatures.Add(new Feature(listGeometries[i], attributes));
            }
            EgStore.Write(strFolder + "\\" + strName + ".shp", options, listFeatures);
            EgStore.Entry entry = new EgStore.Entry();
            entry.File = strName + ".shp";
            entry.ShpLayer = (int)eShpLayer;
            entry.ShapeType = (int)type;
            listWritten.Add(entry);
        }

        private static List<double> Ticks(double dMin, double dMax, double dStep)
        {
            List<double> listTicks = new List<double>();
            for (double d = Math.Ceiling(dMin / dStep - 1e-9) * dStep; d <= dMax + 1e-9; d += dStep)
            {
                listTicks.Add(Math.Round(d, 6));
            }
            return listTicks;
        }

        private static string DegreeText(double dValue, char cPositive, char cNegative)
        {
            return Math.Abs(dValue).ToString("0.00", CultureInfo.InvariantCulture) + (dValue < 0 ? cNegative : cPositive);
        }

        /// <summary>
        /// The frame of a map: its bounds with a margin for the text, title block and north arrow.
        /// </summary>
        private static Envelope FrameOf(Envelope env)
        {
            Envelope frame = new Envelope(env);
            frame.ExpandBy(Margin(env));
            return frame;
        }

        private static double Margin(Envelope env)
        {
            return 0.1 * Math.Max(env.Width, env.Height);
        }

        private static LineString Outline(Envelope env)
        {
            GeometryFactory factory = new GeometryFactory();
            return factory.CreateLineString(factory.ToGeometry(env).Coordinates);
        }

        private static Geometry Rectangle(double x1, double y1, double x2, double y2)
        {
            return new GeometryFactory().ToGeometry(new Envelope(x1, x2, y1, y2));
        }

        private static bool IsArea(Geometry region)
        {
            return region != null && !region.IsEmpty && region.Area > 0;
        }

        private static bool IsPublished()
        {
            bool bPublish = false;
            CurrentSettings().GetLayerSettings(E_EG_LAYER.eTEMPLATE).GetBoolean("PUBLISHMAP", ref bPublish);
            return bPublish;
        }

        /// <summary>
        /// The first nCount values as numbers; says which one isn't.
        /// </summary>
        private static bool ParseNumbers(string[] values, int nCount, out double[] numbers)
        {
            numbers = new double[nCount];
            for (int i = 0; i < nCount; i++)
            {
                if (!double.TryParse(values[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]))
                {
                    MessageBox.Show("'" + values[i] + "' is not a number.", "EgLib");
                    return false;
                }
            }
            return true;
        }

        private static string Rgb(int nIndex)
        {
            try
            {
                IRgbColor color = EgColor.GetRGBColor(nIndex);
                return color.Red + " " + color.Green + " " + color.Blue;
            }
            catch (ArgumentOutOfRangeException)
            {
                return "0 0 0";
            }
        }

        #endregion

        #region Reports

        /// <summary>
        /// Shows the store's rows of a block (area, block number with extension) in a report window.
        /// </summary>
        public void Run_ListReport_ByAreaBlk(E_EG_LAYER eLayer, char[] area, char[] block)
        {
            string strArea = new string(area);
            string strBlock = new string(block);
            ShowReport(eLayer, strArea + " " + strBlock, new string[] { "AreaCode", "BlockNum" },
                feature => EgStore.Text(feature, "AreaCode") == strArea && EgStore.Text(feature, "BlockNum") + EgStore.Text(feature, "Extension") == strBlock);
        }

        /// <summary>
        /// Shows the store's rows of the items (ids as the list report builds them) in a report
        /// window.
        /// </summary>
        public void Run_ListReport_ByIDs(E_EG_LAYER eLayer, char[] ids, char delimiter)
        {
            List<string> listIDs = new List<string>();
            foreach (string strID in new string(ids).Split(delimiter))
            {
                listIDs.Add(strID.Trim());
            }
            string strJoin;
            string[] fields = IdFields(eLayer, out strJoin);
            ShowReport(eLayer, string.Join(", ", listIDs.ToArray()), fields, feature =>
            {
                List<string> listParts = new List<string>();
                foreach (string strField in fields)
                {
                    listParts.Add(EgStore.Text(feature, strField));
                }
                return listIDs.Contains(string.Join(strJoin, listParts.ToArray()));
            });
        }

        /// <summary>
        /// The text that names a well in the pick menu: its name and number, with its id.
        /// </summary>
        public string GetWellRptString(char[] wellID, char[] postUset)
        {
            string strID = new string(wellID);
            EgStore store = Store();
            if (store.Exists)
            {
                foreach (EgStore.Entry entry in store.Entries(E_EG_LAYER.eWELLS))
                {
                    foreach (Feature feature in store.Read(entry))
                    {
                        if (EgStore.Text(feature, "WellID") == strID && EgStore.Text(feature, "WellName") != "")
                        {
                            return EgStore.Text(feature, "WellName") + " " + EgStore.Text(feature, "WellNum") + " (" + strID + ")";
                        }
                    }
                }
            }
            return strID;
        }

        /// <summary>
        /// The fields whose values, joined with strJoin, make an item's id in the list report (as
        /// EgListReport joins the identify fields).
        /// </summary>
        private static string[] IdFields(E_EG_LAYER eLayer, out string strJoin)
        {
            strJoin = "";
            switch (eLayer)
            {
                case E_EG_LAYER.eLEASES:
                    return new string[] { "LeaseNum" };
                case E_EG_LAYER.eWELLS:
                case E_EG_LAYER.eWELLDIRECT:
                    return new string[] { "WellID" };
                case E_EG_LAYER.ePIPELINES:
                    return new string[] { "SegNum" };
                case E_EG_LAYER.ePLATFORMS:
                    strJoin = "-";
                    return new string[] { "ComplexNum", "StrucNum" };
                case E_EG_LAYER.ePLANS:
                    return new string[] { "PlanCode", "CtrlNum" };
                case E_EG_LAYER.ePROSPECT:
                    strJoin = "-";
                    return new string[] { "ProsName", "RefNum" };
                case E_EG_LAYER.eFIELD:
                    return new string[] { "FieldName" };
                case E_EG_LAYER.eSHOTPOINTS2D:
                    return new string[] { "LineNum", "Version" };
                case E_EG_LAYER.eSHOTPOINTS3D:
                    return new string[] { "Survey" };
                case E_EG_LAYER.eUNIT:
                    return new string[] { "UnitName" };
                case E_EG_LAYER.eSAND:
                    return new string[] { "SandName" };
                case E_EG_LAYER.eRESERVOIR:
                    return new string[] { "ResName" };
                default:
                    strJoin = "#";
                    return new string[] { "AreaCode", "BlockNum", "Extension" };
            }
        }

        /// <summary>
        /// Shows the matching rows of the first store shapefile of the layer kind that has the
        /// fields, in a report window of its own (not modal).
        /// </summary>
        private static void ShowReport(E_EG_LAYER eLayer, string strItems, string[] fields, Predicate<IFeature> match)
        {
            CEgSettings settings = CurrentSettings().GetLayerSettings(eLayer);
            E_EG_LAYER eKind = settings == null ? eLayer : settings.LayerID;
            EgStore store = Store();
            if (!store.Exists)
            {
                return;
            }
            foreach (EgStore.Entry entry in store.Entries(eKind))
            {
                List<string> listColumns = store.FieldNames(entry);
                if (!Array.TrueForAll(fields, strField => listColumns.Contains(strField)))
                {
                    continue;
                }
                List<string[]> listRows = new List<string[]>();
                foreach (Feature feature in store.Read(entry))
                {
                    if (match(feature))
                    {
                        listRows.Add(listColumns.ConvertAll(strColumn => EgStore.Text(feature, strColumn)).ToArray());
                    }
                }
                string strTitle = "List Report - " + CEgSettings.GetLayerStringFromID(eKind) + ": " + strItems;
                if (eKind == E_EG_LAYER.eWELLS && m_strWellPostUset != "")
                {
                    strTitle += " (" + m_strWellPostUset + ")";
                }
                new EgLibReport(strTitle, listColumns, listRows).Show();
                return;
            }
        }

        #endregion

        #region Connection, loader, export and help

        /// <summary>
        /// Asks for the data store (its folder) and connects to it, saying whether it did; bSilent
        /// connects again to the current store without asking.
        /// </summary>
        public bool ConnectDB(bool bSilent)
        {
            string strFolder = m_strStoreFolder;
            if (!bSilent)
            {
                EgLibDialog dialog = new EgLibDialog("Connection", new string[] { "Data store folder" }, new string[] { strFolder });
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                strFolder = dialog.Values[0].Trim();
            }
            bool bConnected = new EgStore(strFolder).Exists;
            if (bConnected)
            {
                m_strStoreFolder = strFolder;
            }
            if (!bSilent)
            {
                MessageBox.Show(bConnected ? "Connected to the data store " + strFolder : "There is no data store in " + strFolder, "Connection");
            }
            return bConnected;
        }

        /// <summary>
        /// Loads a shapefile the user chooses into the data store, as the layer kind the user chooses.
        /// </summary>
        public void OnDbLoader()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = "DB Loader";
            dialog.Filter = "Shapefiles (*.shp)|*.shp";
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            List<E_EG_LAYER> listLayers = CurrentSettings().GetLayerIDs();
            listLayers.Remove(E_EG_LAYER.eTEMPLATE);
            List<string> listNames = listLayers.ConvertAll(eLayer => CEgSettings.GetLayerStringFromID(eLayer));
            EgLibDialog kind = new EgLibDialog("DB Loader", new string[] { "Load as layer" }, new string[] { listNames[0] }, new string[][] { listNames.ToArray() }, false);
            if (kind.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            E_EG_LAYER eKind = listLayers[listNames.IndexOf(kind.Values[0])];
            string strName = Store().Add(dialog.FileName, eKind);
            MessageBox.Show(dialog.FileName + " is in the data store as " + strName + " (" + kind.Values[0] + ").", "DB Loader");
        }

        /// <summary>
        /// Copies the current map's export folder and .mpi to a folder the user chooses.
        /// </summary>
        public void OnFileExport()
        {
            string strMap = CurrentMapName();
            if (strMap == "" || !Directory.Exists(ShapefileFolder(strMap)))
            {
                MessageBox.Show("There is no map to export.", "File Export");
                return;
            }
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "Export " + strMap + " to";
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            string strTarget = ExportMapFolder(strMap, dialog.SelectedPath);
            MessageBox.Show(strMap + " is exported to " + strTarget + ".", "File Export");
        }

        /// <summary>
        /// Copies the map's export folder into strTarget (as Shapefiles_&lt;map&gt;), with its .mpi
        /// beside it; returns the folder.
        /// </summary>
        private static string ExportMapFolder(string strMap, string strTarget)
        {
            string strFolder = Path.Combine(strTarget, "Shapefiles_" + strMap);
            Directory.CreateDirectory(strFolder);
            foreach (string strFile in Directory.GetFiles(ShapefileFolder(strMap)))
            {
                File.Copy(strFile, Path.Combine(strFolder, Path.GetFileName(strFile)), true);
            }
            string strMpi = SaveFilesFolder() + "\\" + strMap + ".mpi";
            if (File.Exists(strMpi))
            {
                File.Copy(strMpi, Path.Combine(strTarget, strMap + ".mpi"), true);
            }
            return strFolder;
        }

        public void OnHelpReleaseNotes()
        {
            string strFile = HomeFolder() + "\\ReleaseNotes.txt";
            MessageBox.Show(File.Exists(strFile) ? File.ReadAllText(strFile) : "No release notes are installed.", "Release Notes");
        }

        /// <summary>
        /// Takes the user's feedback and keeps it in WORK\Feedback.txt.
        /// </summary>
        public void OnHelpSendFeedback()
        {
            EgLibDialog dialog = new EgLibDialog("Send Feedback", new string[] { "Your feedback" }, new string[] { "" }, null, true);
            if (dialog.ShowDialog() != DialogResult.OK || dialog.Values[0].Trim() == "")
            {
                return;
            }
            string strFile = KeepFeedback(dialog.Values[0]);
            MessageBox.Show("Thank you. Your feedback is kept in " + strFile + ".", "Send Feedback");
        }

        private static string KeepFeedback(string strText)
        {
            string strFile = WorkFolder() + "\\Feedback.txt";
            File.AppendAllText(strFile, "--- " + DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + "\n" + strText.Trim() + "\n");
            return strFile;
        }

        #endregion

        #region Map folders

        private static EgStore Store()
        {
            return new EgStore(m_strStoreFolder);
        }

        /// <summary>
        /// The name of the current map (line 1 of map_param.txt, as EgMxdConverter reads it), "" when
        /// there is none.
        /// </summary>
        private static string CurrentMapName()
        {
            string strFile = MxdFolder() + "\\map_param.txt";
            if (!File.Exists(strFile))
            {
                return "";
            }
            string[] lines = File.ReadAllLines(strFile);
            return lines.Length == 0 ? "" : MapName(lines[0]);
        }

        /// <summary>
        /// A map name as EgMxdConverter makes it of map_param.txt ('#', ' ' and '-' to '_').
        /// </summary>
        private static string MapName(string strName)
        {
            return strName.Trim().Replace('#', '_').Replace(' ', '_').Replace('-', '_');
        }

        private static string WindowMapName(string strKind, double x, double y)
        {
            return strKind + "_" + Math.Round(Math.Abs(x) * 100) + "_" + Math.Round(Math.Abs(y) * 100);
        }

        private static string MxdFolder()
        {
            string strFolder = WorkFolder() + "\\MXD Files";
            Directory.CreateDirectory(strFolder);
            return strFolder;
        }

        private static string ShapefileFolder(string strMap)
        {
            return MxdFolder() + "\\Shapefiles_" + strMap;
        }

        private static List<string> ReadLines(string strFile)
        {
            return File.Exists(strFile) ? new List<string>(File.ReadAllLines(strFile)) : new List<string>();
        }

        #endregion
    }
}
