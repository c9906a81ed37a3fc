/*
 * Loads per-shapefile display settings from two space-separated text files in a shapefile folder
 * and applies the stored colors and widths to ArcGIS feature layers. LoadLayerBaseSettings fills a
 * map from file name to settings and also groups file names by layer kind. LoadLayerColor fills a
 * color map whose keys are a file name plus a suffix such as "_FillColor", "_LineColor" or
 * "_SymbolColor". The Assign methods look colors up through GetLayerColor, which falls back to a
 * default color when a key is absent, and write them into the symbol held by the layer's simple
 * renderer. Both loaders clear their maps first, and until LoadLayerColor has run every color
 * lookup falls back to the default.
 */
using System;
using System.Collections.Generic;

using EGC = SysaRix.CommonTypes;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using System.Windows.Forms;
using System.IO;

namespace EgSettings
{
    public class EgDispSettings
    {
        /// <summary>
        /// Fallback color for GetLayerColor on a missing key; nothing here assigns it, so it keeps
        /// whatever values a new EGC.RGB starts with.
        /// </summary>
        private EGC.RGB m_RGB = new EGC.RGB();
        /// <summary>
        /// Keys carry the suffix that the Assign methods append, e.g. "roads_LineColor"; only
        /// LoadLayerColor fills this map.
        /// </summary>
        private Dictionary<string, EGC.RGB> m_dicLayerColor = new Dictionary<string, EGC.RGB>();
        /// <summary>
        /// One entry per file name from layerSettings.txt; a repeated name keeps the values from
        /// its last line.
        /// </summary>
        private Dictionary<string, LayerBaseSetting> m_dicLayerBaseSettings = new Dictionary<string, LayerBaseSetting>();
        /// <summary>
        /// File names grouped by layer kind in file order; GetSubLayerNames hands these lists out
        /// by reference, so changing a returned list changes the stored group.
        /// </summary>
        private Dictionary<EGC.E_EG_LAYER, List<string>> m_dicSubLayerFiles = new Dictionary<EGC.E_EG_LAYER, List<string>>();

        #region Base Setting
       
        /// <summary>
        /// Holds the values parsed from one layerSettings.txt line; the loader never fills rgb, so
        /// it keeps its initial value.
        /// </summary>
        public class LayerBaseSetting
        {
            public int nShapeType;
            public EGC.E_SHP_FILE_Layer  eShpFileLayer;
            public EGC.E_EG_LAYER eLayer;
            public string sPost = "";
            public string sUSet = "";

            public EGC.RGB rgb = new EGC.RGB();
        }
        /// <summary>
        /// On a hit the ref argument receives the stored instance itself, not a copy, so editing
        /// its fields edits the map's entry; on a miss it is set to null.
        /// </summary>
        public bool GetLayerBaseSettings(string strFileName, ref LayerBaseSetting layerbaseSettings)
        {
            bool bFound = false;
            if(m_dicLayerBaseSettings.ContainsKey(strFileName) == true)
            {
                layerbaseSettings = m_dicLayerBaseSettings[strFileName];
                bFound = true;
            }
            else
            {
                layerbaseSettings = null;
                bFound = false;
            }
            return bFound;
        }

        /// <summary>
        /// Always writes a color into rgbColor: the stored one on a hit, the m_RGB fallback on a
        /// miss. Callers that ignore the result therefore still get a color, and the return value
        /// only tells which case happened.
        /// </summary>
        public bool GetLayerColor(string strFileName, IRgbColor rgbColor)
        {
            EGC.RGB getColor;
            bool bFound = false;
            if (m_dicLayerColor.ContainsKey(strFileName) == true)
            {
                getColor = m_dicLayerColor[strFileName];
                EgDispSettings.SetRGBColor(getColor.nR, getColor.nG, getColor.nB, rgbColor);
                bFound = true;
            }
            else
            {
                EgDispSettings.SetRGBColor(m_RGB.nR, m_RGB.nG, m_RGB.nB, rgbColor);
                bFound = false;
            }

            return bFound;
        }

        public bool GetSubLayerNames(EGC.E_EG_LAYER eLayer, out List<string> listSubLayers)
        {
            if(m_dicSubLayerFiles.ContainsKey(eLayer))
            {
                listSubLayers = m_dicSubLayerFiles[eLayer];
            }

            // TryGetValue alone decides the output: the live list stored in the map, or null with
            // false when the layer kind has no group.
            return m_dicSubLayerFiles.TryGetValue(eLayer, out listSubLayers);
            
        }

        /// <summary>
        /// Merges a finished group into the map. If the kind already has a list, the new names are
        /// appended, so separate runs of one kind end up in a single list; e.g. kinds 2,3,2 leave
        /// both runs of kind 2 in one list, in file order.
        /// </summary>
        private void AddItemsToSubLayer(EGC.E_EG_LAYER eLayer, List<string> listSubLayers)
        {
            List<string> listGetSubLayers = new List<string>();
            bool bGetValue = m_dicSubLayerFiles.TryGetValue(eLayer, out listGetSubLayers);
            if (bGetValue == true)
            {
                for(int k = 0, nSize = listSubLayers.Count; k < nSize; k++)
                {
                    listGetSubLayers.Add(listSubLayers[k]);
                }
                // Remove and Add put back the same list object, so the only visible change is the
                // appended names.
                m_dicSubLayerFiles.Remove(eLayer);
                m_dicSubLayerFiles.Add(eLayer, listGetSubLayers);

            }
            else
            {
                // The caller's list becomes the stored value itself, without copying.
                m_dicSubLayerFiles.Add(eLayer, listSubLayers);
            }
        }
        /// <summary>
        /// Each line is "name shpFileLayer shapeType layer post uset" with single-space separators;
        /// extra fields are ignored and a double space creates an empty field that shifts the later
        /// ones. Any failure, such as a missing file or a short line, ends loading at that line:
        /// entries already added stay, and the run in progress is not stored.
        /// </summary>
        public void LoadLayerBaseSettings(string strShapeFileFolder)
        {
            m_dicLayerBaseSettings.Clear();
            m_dicSubLayerFiles.Clear();
            // Layer kind of the current run; the enum's default value doubles as "no run open".
            EGC.E_EG_LAYER ePreLayer = default(EGC.E_EG_LAYER);
            List<string> listSubLayers = null;

            string strSetFileName = strShapeFileFolder + @"\layerSettings.txt";
            try
            {
                using (StreamReader sr = new StreamReader(strSetFileName))
                {
                    String line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        LayerBaseSetting layerbaseSettings = new LayerBaseSetting();
                        char[] delimiterChars = { ' ' };
                        string[] textSplits = line.Split(delimiterChars);
                        string strFileName = textSplits[0];
                        layerbaseSettings.eShpFileLayer = (EGC.E_SHP_FILE_Layer)System.Convert.ToInt32(textSplits[1], 10);
                        layerbaseSettings.nShapeType = System.Convert.ToInt32(textSplits[2], 10);
                        layerbaseSettings.eLayer = (EGC.E_EG_LAYER)System.Convert.ToInt32(textSplits[3], 10);
                        layerbaseSettings.sPost = textSplits[4];
                        layerbaseSettings.sUSet = textSplits[5];

                        // A later line for the same name replaces the earlier one.
                        if(m_dicLayerBaseSettings.ContainsKey(strFileName))
                        {
                            m_dicLayerBaseSettings.Remove(strFileName);
                        }
                        m_dicLayerBaseSettings.Add(strFileName, layerbaseSettings);

                        // A new run starts whenever the layer kind differs from the previous
                        // line's, and the previous run is stored only if its kind was not the
                        // default. E.g. kinds 2,2,0,3 store the first two names under 2, drop the
                        // 0 line's run when 3 arrives, and store 3's run in the final flush; kinds
                        // 2,0 do store the 0 run, in that final flush.
                        if(ePreLayer != layerbaseSettings.eLayer)
                        {
                            if (ePreLayer != default(EGC.E_EG_LAYER))
                            {
                                AddItemsToSubLayer(ePreLayer, listSubLayers);
                            }
                            ePreLayer = layerbaseSettings.eLayer;
                            listSubLayers = new List<string>();

                        }

                        // Stays null until the first non-default kind is met, so leading
                        // default-kind lines enter the settings map but join no group.
                        if(listSubLayers != null)
                        {
                           listSubLayers.Add(strFileName);
                        }
                    }
                    // Flushes the last group after the final line. If the file is empty, or all its
                    // lines are of the default layer kind, no group was opened and none is stored.
                    if (listSubLayers != null)
                    {
                        AddItemsToSubLayer(ePreLayer, listSubLayers);
                    }
                }

            }
            catch (Exception e)
            {
                Console.WriteLine("The file could not be read:");
                Console.WriteLine(e.Message);
            }

        }
        #endregion

        #region Symbol
        /// <summary>
        /// Each line is "key R G B" in decimal, where the key already includes the suffix that
        /// lookups append, e.g. "name_FillColor". Components are not range-checked, and a failing
        /// line ends loading but keeps the entries read before it.
        /// </summary>
        public void LoadLayerColor(string strShapeFileFolder)
        {
            m_dicLayerColor.Clear();
            string strSetFileName = strShapeFileFolder + @"\color.txt";
            try
            {
                using (StreamReader sr = new StreamReader(strSetFileName))
                {
                    String line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        EGC.RGB rgbSettings = new EGC.RGB();
                        char[] delimiterChars = { ' ' };
                        string[] textSplits = line.Split(delimiterChars);
                        string strFileName = textSplits[0];

                        rgbSettings.nR = System.Convert.ToInt32(textSplits[1], 10);
                        rgbSettings.nG = System.Convert.ToInt32(textSplits[2], 10);
                        rgbSettings.nB = System.Convert.ToInt32(textSplits[3], 10);
                        // Pure white is stored as black, so a white entry shows as black; any
                        // other value, even 255 255 254, is kept as read.
                        if(rgbSettings.nR == 255 && rgbSettings.nG == 255 && rgbSettings.nB == 255)
                        {//0,0,0
                            rgbSettings.nR = 0;
                            rgbSettings.nG = 0;
                            rgbSettings.nB = 0;
                        }
                        // A repeated key keeps the color from its last line.
                        if(m_dicLayerColor.ContainsKey(strFileName))
                        {
                            m_dicLayerColor.Remove(strFileName);
                        }
                        m_dicLayerColor.Add(strFileName, rgbSettings);
                        
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("The file could not be read:");
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Uses the stored "_FillColor" for the fill if there is one, otherwise a null color that
        /// leaves the polygon hollow. The outline is always replaced with a new line of width 1,
        /// colored from "_LineColor" or the fallback.
        /// </summary>
        public void AssignLayerColorForPolygon(IGeoFeatureLayer geoFeatureLayer, string strFileName)
        {
            ISimpleRenderer simpleRenderer = geoFeatureLayer.Renderer as ISimpleRenderer;
            ISimpleFillSymbol polygonFillSymbol = simpleRenderer.Symbol as ISimpleFillSymbol;
           
            IRgbColor rgbColor = new RgbColor();
            bool bFillColor = GetLayerColor(strFileName + "_FillColor", rgbColor);
            if (bFillColor == true)
            {
                polygonFillSymbol.Color = rgbColor;
            }
            else
            {
                // A null color draws no fill while the outline set below is still drawn.
                rgbColor.NullColor = true;
                rgbColor.Transparency = 0;
                polygonFillSymbol.Color = rgbColor;
            }
            ILineSymbol lineSymbol = new SimpleLineSymbol();
            IRgbColor lineRgbColor = new RgbColor();
            GetLayerColor(strFileName + "_LineColor", lineRgbColor);
                lineSymbol.Color = lineRgbColor;
                lineSymbol.Width = 1;
            polygonFillSymbol.Outline = lineSymbol;
        }
        /// <summary>
        /// Unlike AssignLayerColorForPolygon, bFill decides the fill, not whether the key exists:
        /// with bFill true and no "_FillColor" entry the fill takes the fallback color. Nothing
        /// changes when the renderer's symbol is not a simple fill symbol.
        /// </summary>
        public void AssignLayerColorAndWidthForPolygon(IGeoFeatureLayer geoFeatureLayer, string strFileName, int nLineWidth, bool bFill, bool bBoundaryOn)
        {
            ISimpleRenderer simpleRenderer = geoFeatureLayer.Renderer as ISimpleRenderer;
            ISimpleFillSymbol polygonFillSymbol = simpleRenderer.Symbol as ISimpleFillSymbol;
            if(polygonFillSymbol == null)
            {
                return;
            }

            IRgbColor rgbColor = new RgbColor();
            bool bFillColor =  GetLayerColor(strFileName + "_FillColor", rgbColor);
            if (bFill == true)
            {
                polygonFillSymbol.Color = rgbColor;
            }
            else
            {
                rgbColor.NullColor = true;
                rgbColor.Transparency = 0;
                polygonFillSymbol.Color = rgbColor;
            }
            ILineSymbol lineSymbol = new SimpleLineSymbol();
            IRgbColor lineRgbColor = new RgbColor();
            // With bBoundaryOn false the existing outline is kept as it is, not removed.
            if(bBoundaryOn)
            {
                GetLayerColor(strFileName + "_LineColor", lineRgbColor);
                lineSymbol.Color = lineRgbColor;
                // Width is one more than the argument, e.g. 0 gives 1 and 2 gives 3; the polyline
                // methods use the same +1.
                lineSymbol.Width = nLineWidth + 1;
                polygonFillSymbol.Outline = lineSymbol;
            }
        }

        /// <summary>
        /// Changes only the color from "_LineColor" or the fallback; width and style stay. A symbol
        /// that is not a simple line symbol is left alone with no error.
        /// </summary>
        public void AssignLayerColorForPolyline(IGeoFeatureLayer geoFeatureLayer, string strFileName)
        {
            ISimpleRenderer simpleRenderer = geoFeatureLayer.Renderer as ISimpleRenderer;
            ISimpleLineSymbol lineSymbol = simpleRenderer.Symbol as ISimpleLineSymbol;
            IRgbColor rgbColor = new RgbColor();
            GetLayerColor(strFileName + "_LineColor", rgbColor);
            if (lineSymbol != null)
            {
                lineSymbol.Color = rgbColor;
            }
        }
        public void AssignLayerColorAndWidthForPolyline(IGeoFeatureLayer geoFeatureLayer, string strFileName, int nLineWidth)
        {
            ISimpleRenderer simpleRenderer = geoFeatureLayer.Renderer as ISimpleRenderer;
            ISimpleLineSymbol lineSymbol = simpleRenderer.Symbol as ISimpleLineSymbol;
            IRgbColor rgbColor = new RgbColor();
            GetLayerColor(strFileName + "_LineColor", rgbColor);
            if (lineSymbol != null)
            {
                lineSymbol.Color = rgbColor;
                lineSymbol.Width = nLineWidth + 1;
            }
        }

        /// <summary>
        /// Sets the marker's color from "_SymbolColor", or the fallback when absent; size and style
        /// stay.
        /// </summary>
        public void AssignLayerColorForSymbol(IGeoFeatureLayer geoFeatureLayer, string strFileName)
        {
            ISimpleRenderer simpleRenderer = geoFeatureLayer.Renderer as ISimpleRenderer;
            IMarkerSymbol  symbol= simpleRenderer.Symbol as IMarkerSymbol;
            IRgbColor rgbColor = new RgbColor();
            GetLayerColor(strFileName + "_SymbolColor", rgbColor);
            symbol.Color = rgbColor;

        }
        /// <summary>
        /// Colors at most the first two marker layers: layer 0 from "_LineColor", layer 1 from
        /// "_FillColor", and any further layers keep their colors. With LayerCount 1 only layer 0
        /// changes; with 0 nothing does.
        /// </summary>
        public void AssignLayerColorForMultiLayerSymbol(IGeoFeatureLayer geoFeatureLayer, string strFileName)
        {
           
            ISimpleRenderer simpleRenderer = geoFeatureLayer.Renderer as ISimpleRenderer;
            IMultiLayerMarkerSymbol multiLayerMarkerSymbol = simpleRenderer.Symbol as IMultiLayerMarkerSymbol;
            if(multiLayerMarkerSymbol != null)
            {
                int nLayer = multiLayerMarkerSymbol.LayerCount;
                int k = 0;
                if (nLayer >= (k + 1))
                {
                    
                    // The post-increment reads layer 0 and leaves k at 1, so the next test needs
                    // LayerCount of at least 2.
                    IMarkerSymbol symbol0 = multiLayerMarkerSymbol.get_Layer(k++);
                    IRgbColor rgbColor = new RgbColor();
                    GetLayerColor(strFileName + "_LineColor", rgbColor);
                    symbol0.Color = rgbColor;
                }
                
                if (nLayer >= (k + 1))
                {
                   
                    IMarkerSymbol symbol1 = multiLayerMarkerSymbol.get_Layer(k);
                    IRgbColor rgbColor1 = new RgbColor();
                    GetLayerColor(strFileName + "_FillColor", rgbColor1);
                    symbol1.Color = rgbColor1;
                }
            }
        }

        #region Color
        /// <summary>
        /// Writes the components straight into the caller's object without clamping them to 0–255.
        /// </summary>
        public static void SetRGBColor(int red, int green, int blue, IRgbColor rgbColor)
        {
            rgbColor.Red = red;
            rgbColor.Green = green;
            rgbColor.Blue = blue;
            rgbColor.UseWindowsDithering = true;
        }
        #endregion

        /// <summary>
        /// The width is raised by one, e.g. lineWidth 1 gives 2. A lineType above 0 replaces the
        /// renderer's symbol with a new cartographic symbol; 0 or below edits the existing simple
        /// line symbol in place. On failure a message box names the file, the symbol stays
        /// unchanged, and false is returned.
        /// </summary>
        public bool AssignLayerPropertyForPolyline(IGeoFeatureLayer geoFeatureLayer, string strFileName, IRgbColor rgbColor, int lineType, int lineWidth)
        {
            int nLineType = lineType;
            int nLineWidth = lineWidth;
            bool bSuccess = true;

            ISimpleRenderer simpleRenderer = geoFeatureLayer.Renderer as ISimpleRenderer;
            nLineWidth++;
            if (nLineType > 0)
            {
                ICartographicLineSymbol cartographicLineSymbol = CreateCartographicLineSymbol(rgbColor, nLineType, nLineWidth);
                // CreateCartographicLineSymbol returns null only for a null rgbColor.
                if (cartographicLineSymbol != null)
                {
                    simpleRenderer.Symbol = (ISymbol)cartographicLineSymbol;
                }
                else
                {
                    bSuccess = false;
                    MessageBox.Show(strFileName + "- null Symbol");
                }
            }
            else
            {

                ISimpleLineSymbol lineSymbol = simpleRenderer.Symbol as ISimpleLineSymbol;
                if (lineSymbol != null)
                {
                    lineSymbol.Color = rgbColor;
                    lineSymbol.Width = nLineWidth;
                }
                else
                {
                    bSuccess = false;
                    MessageBox.Show(strFileName + "- null Symbol");
                }
            }
            return bSuccess;
        }



        /// <summary>
        /// Builds a new line with butt caps, bevel joins and zero offset, with the given width and
        /// color. A null color returns null before anything is built.
        /// </summary>
        public ICartographicLineSymbol CreateCartographicLineSymbol(IRgbColor rgbColor, int lineType, int lineWidth)
        {
            if (rgbColor == null)
            {
                return null;
            }
            ICartographicLineSymbol cartographicLineSymbol = new CartographicLineSymbol();

            ILineProperties lineProperties = cartographicLineSymbol as ILineProperties;
            lineProperties.Offset = 0;

            //선 유형
            ITemplate template = new Template();
            // Each pair is a mark length then a gap length, passed to AddPatternElement(mark, gap)
            // and scaled by Interval 1. Type 1 alternates 4 on and 4 off, type 2 alternates 2 on
            // and 2 off, type 3 repeats one long and one short mark, and type 4 repeats one long
            // and two short marks. Any other lineType adds no elements, leaving the template
            // empty.
            double[] dPattern1 = { 4, 4 };
            double[] dPattern2 = { 2, 2 };
            double[] dPattern3 = { 4, 2, 2, 2 };
            double[] dPattern4 = { 4, 2, 2, 2, 2, 2 };
            template.Interval = 1;
            if (lineType == 1)
            {
                template.AddPatternElement(dPattern1[0], dPattern1[1]);
            }
            if (lineType == 2)
            {
                template.AddPatternElement(dPattern2[0], dPattern2[1]);
            }
            if (lineType == 3)
            {
                // Steps two at a time over mark/gap pairs, so each pattern array needs an even
                // length.
                for (int i = 0; i < dPattern3.Length; i += 2)
                {
                    template.AddPatternElement(dPattern3[i], dPattern3[i + 1]);
                }
            }
            if (lineType == 4)
            {
                for (int i = 0; i < dPattern4.Length; i += 2)
                {
                    template.AddPatternElement(dPattern4[i], dPattern4[i + 1]);
                }
            }
            lineProperties.Template = template;

            cartographicLineSymbol.Width = lineWidth;
            cartographicLineSymbol.Cap = esriLineCapStyle.esriLCSButt;
            cartographicLineSymbol.Join = esriLineJoinStyle.esriLJSBevel;


            cartographicLineSymbol.Color = rgbColor;
            return cartographicLineSymbol;
        }
        #endregion
    }
}
