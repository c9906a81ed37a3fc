/*
 * Sets how one shapefile layer of a map border draws: line and polygon layers get width, outline
 * and fill from the layer settings, and point layers get text labels. Convert picks one branch
 * from m_baseSetting.eShpFileLayer. In the text branches, GetTextPositionColorHeight reads label
 * color, height and position from settings keys under sPost. For legend text it also reads the
 * LegendType values of the FeatureClass property through GetLegendType. For title-block and
 * graphic-file text, GetAttributeFromConfigFile then applies matching lines of color.txt on top.
 * All other inputs come from the m_ fields inherited from EgLayerConverter, and FeatureClass must
 * be assigned before Convert runs for legend text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using SysaRix;
using EgExtensionCommon;

namespace CybeVex
{
    /// <summary>
    /// One instance handles one layer. If eShpFileLayer matches none of the branches in Convert,
    /// the layer is left as it is, apart from the shapefile check at the start.
    /// </summary>
    class EgLayerFinalBorderConverter : EgLayerConverter
    {
        /// <summary>
        /// Backing field for FeatureClass; it stays null until the setter is called.
        /// </summary>
        IFeatureClass m_pFC;
        /// <summary>
        /// Only the legend branch reads this, through GetLegendType. It must be set before Convert
        /// runs for an eShpFbdrLegendtext layer.
        /// </summary>
        public IFeatureClass FeatureClass
        {
            get { return m_pFC; }
            set { m_pFC = value; }
        }

        public override void Convert()
        {
            string strLayerName = m_geoFeatureLayer.Name;
            // A missing shapefile hides the layer and returns at once, so no settings are read and
            // no renderer or label is touched.
            if (IsShapeFileExisted(strLayerName) == false)
            {
                m_geoFeatureLayer.Visible = false;
                return;
            }

            // These are the settings for the whole layer group. Branches build keys under it as
            // sPost\sUSet\NAME, so sPost "P" and sUSet "U" give "P\U\WIDTH".
            EgSettings.CEgSettings settings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
            #region BOAD_LINE
            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpFbdrBorderline)
            {
                int nLineWidth = 0;
                string strTDName = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                // Every polyline branch below repeats this read-then-assign pattern with the same
                // WIDTH key under its own sPost and sUSet.
                settings.GetInteger(strTDName + "WIDTH", ref nLineWidth);
                // Color comes from the display settings keyed by the shapefile name in
                // m_fInfo.Name; only the width comes from this layer's settings.
                m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer, m_fInfo.Name, nLineWidth);
            }
            #endregion

            #region MS_LINE
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpFbdrTrimline)
            {
                int nLineWidth = 0;
                string strTDName = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                settings.GetInteger(strTDName + "WIDTH", ref nLineWidth);
                m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer, m_fInfo.Name, nLineWidth);
            }
            #endregion

            #region PROJ_TEXT
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpFbdrProjText)
            {
                //Write label:
                ISimpleMarkerSymbol pMarkerSymbol = new SimpleMarkerSymbol();
                // A near-zero marker keeps the point symbols from showing, so only the label text
                // marks each point.
                pMarkerSymbol.Size = 0.001;
                // The layer's renderer must already be a simple renderer, because the as cast
                // gives null otherwise and the Symbol assignment below would throw.
                ISimpleRenderer pSimpleRenderer
                    = m_geoFeatureLayer.Renderer as ISimpleRenderer;
                pSimpleRenderer.Symbol = (ISymbol)pMarkerSymbol;

                // The bracketed name is the attribute field whose value becomes the label text, so
                // it must exist in this shapefile.
                string strLabelExpression = "[ProjText]";
                string strLabelName = "projection_text";
                EgDispLabel pDispLabel = new EgDispLabel();

                IRgbColor rgbColor = new RgbColor();    string strTextPos = "";
                double dLabelSize = 0.1;
                // Fills position, color and height from the PROJ_TEXT_DETAIL keys. The 0.1 start
                // value is replaced there, falling back to 0.2 inches when TEXT_HEIGHT is missing.
                GetTextPositionColorHeight(m_baseSetting.eShpFileLayer,
                    ref strTextPos, ref rgbColor, ref dLabelSize);

                pDispLabel.TextColor = rgbColor;
                // Height in inches becomes whole points, rounded by adding 0.5 before truncation:
                // 7.6 points gives 8 and 7.4 gives 7.
                pDispLabel.TextSize = (int)(dLabelSize * CEgConstant.C_POINTS_PER_INCH + 0.5);
                // Turns the position name, such as TOP_CENTER, into the label's point placement.
                pDispLabel.PointPlacement = GetPointPlace(strTextPos);

                // 0 is passed for every template level except eTemplate, which gets 500000.
                int nScaleDenominator = 0;
                if (m_eTempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
                {
                    nScaleDenominator = 500000;
                }
                // Attaches the configured label to the layer as a point label; the scale
                // denominator and the final true are passed through to EgDispLabel unchanged.
                pDispLabel.AddLabelToLayer(m_geoFeatureLayer,
                    EgDispLabel.E_EG_SHAPE_TYPE.ePoint,
                    strLabelExpression, strLabelName, nScaleDenominator, true);
            }
            #endregion

            #region SCALE_TEXT
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpFbdrScaletext)
            {
                //Write label:
                ISimpleMarkerSymbol pMarkerSymbol = new SimpleMarkerSymbol();
                pMarkerSymbol.Size = 0.001;
                ISimpleRenderer pSimpleRenderer
                    = m_geoFeatureLayer.Renderer as ISimpleRenderer;
                pSimpleRenderer.Symbol = (ISymbol)pMarkerSymbol;

                // Scale text follows the same steps as projection text, but reads the
                // SCALE_TEXT_DETAIL keys and labels with the ScaleText field.
                string strLabelExpression = "[ScaleText]";
                string strLabelName = "scale_text";
                EgDispLabel pDispLabel = new EgDispLabel();

                IRgbColor rgbColor = new RgbColor(); string strTextPos = "";
                double dLabelSize = 0.1;
                GetTextPositionColorHeight(m_baseSetting.eShpFileLayer,
                    ref strTextPos, ref rgbColor, ref dLabelSize);

                pDispLabel.TextColor = rgbColor;
                pDispLabel.TextSize = (int)(dLabelSize * CEgConstant.C_POINTS_PER_INCH + 0.5);
                pDispLabel.PointPlacement = GetPointPlace(strTextPos);

                int nScaleDenominator = 0;
                // Uses the same template-level rule as projection text: 500000 only for eTemplate,
                // otherwise 0.
                if (m_eTempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
                {
                    nScaleDenominator = 500000;
                }
                pDispLabel.AddLabelToLayer(m_geoFeatureLayer,
                    EgDispLabel.E_EG_SHAPE_TYPE.ePoint,
                    strLabelExpression, strLabelName, nScaleDenominator, true);
            }
            #endregion

            #region ADJ_POST
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpFbdrScalesympolygon)
            {
                int nLineWidth = 0;
                string strTDName = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                settings.GetInteger(strTDName + "WIDTH", ref nLineWidth);

                bool bLineBorder = false;
                // PLOT_BOUNDARY decides whether the polygon gets an outline; bLineBorder starts
                // false.
                settings.GetBoolean(strTDName + "PLOT_BOUNDARY", ref bLineBorder);

                bool bFillColor = true;//Polygon fill color.
                // Fill is fixed on for this polygon layer, so only the outline flag and the width
                // come from settings.
                m_dispSettings.AssignLayerColorAndWidthForPolygon(m_geoFeatureLayer, m_fInfo.Name, nLineWidth, bFillColor, bLineBorder);
            }
            #endregion

            #region MS_POST
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpFbdrTitleblockline)
            {
                int nLineWidth = 0;
                string strTDName = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                settings.GetInteger(strTDName + "WIDTH", ref nLineWidth);
                // The title-block lines are styled exactly like the border line layer, only with
                // their own sPost and sUSet.
                m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer, m_fInfo.Name, nLineWidth);
            }
            #endregion

            #region TB_TXT_POINT
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpFbdrTitleblocktext)
            {
                //Write label:
                ISimpleMarkerSymbol pMarkerSymbol = new SimpleMarkerSymbol();
                pMarkerSymbol.Size = 0.001;
                ISimpleRenderer pSimpleRenderer
                    = m_geoFeatureLayer.Renderer as ISimpleRenderer;
                pSimpleRenderer.Symbol = (ISymbol)pMarkerSymbol;

                // Title-block text is configured twice. First it takes the TITLE_BLOCK_DETAIL
                // settings, then any matching lines of color.txt replace the color, position and
                // size.
                string strLabelExpression = "[TitleBlock]";
                string strLabelName = "titleblock_text";
                EgDispLabel pDispLabel = new EgDispLabel();

                IRgbColor rgbColor = new RgbColor();
                string strTextPos = "";
                double dLabelSize = 0.1;
                GetTextPositionColorHeight(m_baseSetting.eShpFileLayer,
                    ref strTextPos, ref rgbColor, ref dLabelSize);

                pDispLabel.TextColor = rgbColor;
                pDispLabel.TextSize = (int)(dLabelSize * CEgConstant.C_POINTS_PER_INCH + 0.5);
                pDispLabel.PointPlacement = GetPointPlace(strTextPos);
                dLabelSize = dLabelSize * CEgConstant.C_POINTS_PER_INCH + 0.5; // inches to points, as color.txt sizes are points

                #region  //Do not delete this section.
                int nFontType = 0; int nTextStyle = 0;
                // GetAttributeFromConfigFile matches this layer name against the start of the
                // first token of each color.txt line.
                string strFeature = m_geoFeatureLayer.Name;
                GetAttributeFromConfigFile(strFeature, ref strTextPos, ref rgbColor,
                   ref dLabelSize, ref nFontType, ref nTextStyle);
                #endregion

                pDispLabel.TextColor = rgbColor;
                // dLabelSize is in points here: from color.txt (8 gives 8 pt) or converted from the
                // settings height above.
                pDispLabel.TextSize = (int)dLabelSize;
                // Placement is mapped again because a color.txt match may have changed strTextPos.
                pDispLabel.PointPlacement = GetPointPlace(strTextPos);

                int nScaleDenominator = 0;
                // Uses the same template-level scale rule as the other label branches.
                if (m_eTempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
                {
                    nScaleDenominator = 500000;
                }
                pDispLabel.AddLabelToLayer(m_geoFeatureLayer,
                    EgDispLabel.E_EG_SHAPE_TYPE.ePoint,
                    strLabelExpression, strLabelName, nScaleDenominator, true);
            }
            #endregion

            #region RDL_LINE
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpFbdrLegendline)
            {
                int nLineWidth = 0;
                string strTDName = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                settings.GetInteger(strTDName + "WIDTH", ref nLineWidth);
                // The legend lines use the common polyline styling: color by shapefile name, width
                // from WIDTH.
                m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer, m_fInfo.Name, nLineWidth);
            }
            #endregion
            #region PROV_RDL_POST
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpFbdrLegendpolygon)
            {
                int nLineWidth = 0;
                string strTDName = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                settings.GetInteger(strTDName + "WIDTH", ref nLineWidth);

                bool bLineBorder = false;
                settings.GetBoolean(strTDName + "PLOT_BOUNDARY", ref bLineBorder);

                bool bLeaseColorFill = false;
                // Unlike the other polygon layers, fill here is off unless LEASE_COLOR_FILL is set
                // true.
                settings.GetBoolean(strTDName + "LEASE_COLOR_FILL", ref bLeaseColorFill);

                m_dispSettings.AssignLayerColorAndWidthForPolygon(m_geoFeatureLayer, m_fInfo.Name,
                    nLineWidth, bLeaseColorFill, bLineBorder);
            }
            #endregion
            #region RDL_LINE
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpFbdrNortharrowline)
            {
                int nLineWidth = 0;
                string strTDName = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                settings.GetInteger(strTDName + "WIDTH", ref nLineWidth);
                // The north arrow outline is styled like the other polyline layers.
                m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer, m_fInfo.Name, nLineWidth);
            }
            #endregion

            #region RDL_POST
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpFbdrNortharrow)
            {
                int nLineWidth = 0;
                string strTDName = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                settings.GetInteger(strTDName + "WIDTH", ref nLineWidth);

                bool bLineBorder = false;
                settings.GetBoolean(strTDName + "PLOT_BOUNDARY", ref bLineBorder);

                // As with the other symbol polygons, fill is forced on; the outline still follows
                // PLOT_BOUNDARY.
                bool bFillColor = true;
                m_dispSettings.AssignLayerColorAndWidthForPolygon(m_geoFeatureLayer, m_fInfo.Name,
                    nLineWidth, bFillColor, bLineBorder);
            }
            #endregion
            #region LEGEND_SYM

            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpFbdrLegendtext)
            {
                //Write label:
                ISimpleMarkerSymbol pMarkerSymbol = new SimpleMarkerSymbol();
                pMarkerSymbol.Size = 0.001;
                ISimpleRenderer pSimpleRenderer
                    = m_geoFeatureLayer.Renderer as ISimpleRenderer;
                pSimpleRenderer.Symbol = (ISymbol)pMarkerSymbol;

                string strLabelExpression = "[LegendSym]";
                string strLabelName = "legend_text";
                EgDispLabel pDispLabel = new EgDispLabel();

                IRgbColor rgbColor = new RgbColor();
                string strTextPos = "";
                double dLabelSize = 0.1;
                // For legend text, this call replaces color and position with values for the first
                // usable LegendType tag found in FeatureClass, so that property must be set first.
                // The final position is always ON_LEFT or ON_RIGHT.
                GetTextPositionColorHeight(m_baseSetting.eShpFileLayer,
                    ref strTextPos, ref rgbColor, ref dLabelSize);

                pDispLabel.TextColor = rgbColor;
                pDispLabel.TextSize = (int)(dLabelSize * CEgConstant.C_POINTS_PER_INCH + 0.5);
                pDispLabel.PointPlacement = GetPointPlace(strTextPos);

                int nScaleDenominator = 0;
                if (m_eTempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
                {
                    nScaleDenominator = 500000;
                }
                // The legend label attaches with the same point-label call as the other text
                // layers.
                pDispLabel.AddLabelToLayer(m_geoFeatureLayer,
                    EgDispLabel.E_EG_SHAPE_TYPE.ePoint,
                    strLabelExpression, strLabelName, nScaleDenominator, true);
            }
            #endregion
            #region ROA_POST
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpFbdrTitleblocksympolygon)
            {
                int nLineWidth = 0;
                string strTDName = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                settings.GetInteger(strTDName + "WIDTH", ref nLineWidth);

                bool bLineBorder = false;
                settings.GetBoolean(strTDName + "PLOT_BOUNDARY", ref bLineBorder);

                bool bFillColor = true;
                // The title-block symbol polygons take the same fill-on, outline-from-settings
                // styling as the other symbol polygons.
                m_dispSettings.AssignLayerColorAndWidthForPolygon(m_geoFeatureLayer, m_fInfo.Name,
                    nLineWidth, bFillColor, bLineBorder);
            }
            #endregion
            #region ROA_LINE
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpFbdrTitleblocksympolyline)
            {
                int nLineWidth = 0;
                string strTDName = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                settings.GetInteger(strTDName + "WIDTH", ref nLineWidth);
                // Title-block symbol lines get the common polyline styling.
                m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer, m_fInfo.Name, nLineWidth);
            }
            #endregion
            #region GRAPH_FILE
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpFbdrGraphicfiletext)
            {
                //Write label:
                ISimpleMarkerSymbol pMarkerSymbol = new SimpleMarkerSymbol();
                pMarkerSymbol.Size = 0.001;
                ISimpleRenderer pSimpleRenderer
                    = m_geoFeatureLayer.Renderer as ISimpleRenderer;
                pSimpleRenderer.Symbol = (ISymbol)pMarkerSymbol;

                string strLabelExpression = "[GfText]";
                string strLabelName = "graphic_text";
                EgDispLabel pDispLabel = new EgDispLabel();

                IRgbColor rgbColor = new RgbColor();
                string strTextPos = "";
                // This 0.1 in fallback, used when color.txt has no match, is turned into points
                // like the color.txt sizes.
                double dLabelSize = 0.1;
                // The fallback is converted before the color.txt read because matching lines set
                // the size directly in points, so a font token of 10 gives 10 pt.
                dLabelSize = dLabelSize * CEgConstant.C_POINTS_PER_INCH + 0.5;
                int nFontType = 0,
                    nTextStyle = 0;
                string strFeature = m_geoFeatureLayer.Name;
                // No settings lookup comes before this, so when color.txt has no match, the color
                // and position stay as these locals start.
                GetAttributeFromConfigFile(strFeature, ref strTextPos, ref rgbColor,
                    ref dLabelSize, ref nFontType, ref nTextStyle);

                pDispLabel.TextColor = rgbColor;
                // The size is truncated, not rounded, because the value is already in points.
                pDispLabel.TextSize = (int)(dLabelSize);
                pDispLabel.PointPlacement = GetPointPlace(strTextPos);

                int nScaleDenominator = 0;
                if (m_eTempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
                {
                    nScaleDenominator = 500000;
                }
                // The graphic file label goes on with the same template-level scale rule as the
                // other text layers.
                pDispLabel.AddLabelToLayer(m_geoFeatureLayer,
                    EgDispLabel.E_EG_SHAPE_TYPE.ePoint,
                    strLabelExpression, strLabelName, nScaleDenominator, true);
            }
            #endregion
            #region SUB_POST
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpFbdrGraphicfilepolygon)
            {
                int nLineWidth = 0;
                string strTDName = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                settings.GetInteger(strTDName + "WIDTH", ref nLineWidth);

                bool bLineBorder = false;
                settings.GetBoolean(strTDName + "PLOT_BOUNDARY", ref bLineBorder);

                bool bFillColor = true;
                // The graphic file polygons use fill on, with the outline from PLOT_BOUNDARY.
                m_dispSettings.AssignLayerColorAndWidthForPolygon(m_geoFeatureLayer, m_fInfo.Name,
                    nLineWidth, bFillColor, bLineBorder);
            }
            #endregion
            #region SUB_LINE
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpFbdrGraphicfilepolyline)
            {
                int nLineWidth = 0;
                string strTDName = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                settings.GetInteger(strTDName + "WIDTH", ref nLineWidth);
                // Graphic file lines get the common polyline styling.
                m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer, m_fInfo.Name, nLineWidth);
            }
            #endregion
        }

        /// <summary>
        /// Collects the distinct LegendType values in the order they are first seen. A feature
        /// class without that field gives an empty list.
        /// </summary>
        private List<string> GetLegendType(IFeatureClass featureClass)
        {
            List<string> tags = new List<string>();
            int fieldIndex = featureClass.FindField("LegendType");
            if (fieldIndex > -1)
            {
                string oidFieldName = featureClass.OIDFieldName;
                // Fetches features by ID from 0 up to one less than the feature count, recounting
                // on every pass.
                for (int i = 0; i < featureClass.FeatureCount(null); i++)
                {
                    IFeature feature = featureClass.GetFeature(i);
                    // Values are compared in their string form, so two features whose values print
                    // the same count as one tag.
                    string tag = feature.get_Value(fieldIndex).ToString();
                    if (!tags.Contains(tag))
                    {
                        tags.Add(tag);
                    }
                    // Each feature's COM reference is released before the next fetch, so
                    // references do not build up over a large class.
                    Marshal.ReleaseComObject(feature);
                }
            }
            return tags;
        }

        /// <summary>
        /// Reads a text layer's label color, height in inches and position name from the layer
        /// settings under sPost\&lt;DETAIL&gt;\. Missing values fall back to black, 0.2 and
        /// TOP_CENTER. Legend text then replaces the color and position with values from its tag.
        /// </summary>
        void GetTextPositionColorHeight(CommonTypes.E_SHP_FILE_Layer eShpFile,
            ref string strTextPlace, ref IRgbColor rgbColor, ref double textHeight)
        {
            string strxmltagColor = "";
            string strxmltagTextHeight = "";
            string strxmltagTextPlace = "";
            string strxmltagTextHAlign = "";
            EgSettings.CEgSettings settings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
            // Each text layer picks its own DETAIL section; the key names inside it are the same.
            if (eShpFile == CommonTypes.E_SHP_FILE_Layer.eShpFbdrScaletext)
            {
                strxmltagColor = m_baseSetting.sPost + "\\SCALE_TEXT_DETAIL\\TD_TEXT_COLOR";
                strxmltagTextHeight = m_baseSetting.sPost + "\\SCALE_TEXT_DETAIL\\TEXT_HEIGHT";
                strxmltagTextPlace = m_baseSetting.sPost + "\\SCALE_TEXT_DETAIL\\VERTICAL_JUST";
                strxmltagTextHAlign = m_baseSetting.sPost + "\\SCALE_TEXT_DETAIL\\HORIZONTAL_JUST";
            }
            if (eShpFile == CommonTypes.E_SHP_FILE_Layer.eShpFbdrTitleblocktext)
            {
                strxmltagColor = m_baseSetting.sPost + "\\TITLE_BLOCK_DETAIL\\TD_TEXT_COLOR";
                strxmltagTextHeight = m_baseSetting.sPost + "\\TITLE_BLOCK_DETAIL\\TEXT_HEIGHT";
                strxmltagTextPlace = m_baseSetting.sPost + "\\TITLE_BLOCK_DETAIL\\VERTICAL_JUST";
                strxmltagTextHAlign = m_baseSetting.sPost + "\\TITLE_BLOCK_DETAIL\\HORIZONTAL_JUST";
            }
            if (eShpFile == CommonTypes.E_SHP_FILE_Layer.eShpFbdrProjText)
            {
                strxmltagColor = m_baseSetting.sPost + "\\PROJ_TEXT_DETAIL\\TD_TEXT_COLOR";
                strxmltagTextHeight = m_baseSetting.sPost + "\\PROJ_TEXT_DETAIL\\TEXT_HEIGHT";
                strxmltagTextPlace = m_baseSetting.sPost + "\\PROJ_TEXT_DETAIL\\VERTICAL_JUST";
                strxmltagTextHAlign = m_baseSetting.sPost + "\\PROJ_TEXT_DETAIL\\HORIZONTAL_JUST";
            }
            if (eShpFile == CommonTypes.E_SHP_FILE_Layer.eShpFbdrGraphicfiletext)
            {
                strxmltagColor = m_baseSetting.sPost + "\\GRAPH_FILE_DETAIL\\TD_TEXT_COLOR";
                strxmltagTextHeight = m_baseSetting.sPost + "\\GRAPH_FILE_DETAIL\\TEXT_HEIGHT";
                strxmltagTextPlace = m_baseSetting.sPost + "\\GRAPH_FILE_DETAIL\\VERTICAL_JUST";
                strxmltagTextHAlign = m_baseSetting.sPost + "\\GRAPH_FILE_DETAIL\\HORIZONTAL_JUST";
            }

            int nColorBGR = 0;
            if (settings.GetInteger(strxmltagColor, ref nColorBGR) == false)
            {
                nColorBGR = 0;//Set the label color to black.
            }
            rgbColor = EgColor.GetRGBColor(nColorBGR);
            // The height is left in inches; the callers convert it to points.
            if (settings.GetDouble(strxmltagTextHeight, ref textHeight) == false)
            {
                textHeight = 0.2;
            }

            string strPlacement = "";
            if (settings.GetString(strxmltagTextPlace, ref strPlacement) == false)
            {
                strPlacement = "TOP";//Out side middle top.
            }
            string strHAlign = "";
            if (settings.GetString(strxmltagTextHAlign, ref strHAlign) == false)
            {
                strHAlign = "CENTER";
            }
            // Vertical and horizontal justification combine into one name. The checks are exact
            // and case-sensitive, so BOTTOM with RIGHT gives BOTTOM_RIGHT, while TOP with "left"
            // falls through to TOP_CENTER.
            if ((strPlacement == "TOP") && (strHAlign == "LEFT"))
            {
                strTextPlace = "TOP_LEFT";
            }
            else if ((strPlacement == "TOP") && (strHAlign == "CENTER"))
            {
                strTextPlace = "TOP_CENTER";
            }
            else if ((strPlacement == "TOP") && (strHAlign == "RIGHT"))
            {
                strTextPlace = "TOP_RIGHT";
            }
            else if ((strPlacement == "BOTTOM") && (strHAlign == "LEFT"))
            {
                strTextPlace = "BOTTOM_LEFT";
            }
            else if ((strPlacement == "BOTTOM") && (strHAlign == "CENTER"))
            {
                strTextPlace = "BOTTOM_CENTER";
            }
            else if ((strPlacement == "BOTTOM") && (strHAlign == "RIGHT"))
            {
                strTextPlace = "BOTTOM_RIGHT";
            }
            else if ((strPlacement == "ON") && (strHAlign == "CENTER"))
            {
                strTextPlace = "ON_CENTER";
            }
            else if ((strPlacement == "ON") && (strHAlign == "LEFT"))
            {
                strTextPlace = "ON_LEFT";
            }
            else if ((strPlacement == "ON") && (strHAlign == "RIGHT"))
            {
                strTextPlace = "ON_RIGHT";
            }
            else //Default position.
            {
                strTextPlace = "TOP_CENTER";
            }
            // Legend keys depend on the LegendType values found in FeatureClass, not on a fixed
            // DETAIL section.
            if (eShpFile == CommonTypes.E_SHP_FILE_Layer.eShpFbdrLegendtext)//Legend.
            {
                //Get configuration by legend type.
                List<string> lstTag = GetLegendType(m_pFC);
                string strTag = "";
                int i;
                // Picks the first tag that is not empty, a single space or UNDEFINED, so tags "",
                // "A", "B" give "A". If none qualifies, the loop ends with strTag holding the last
                // tag.
                for (i = 0; i < lstTag.Count; i++)
                {
                    strTag = lstTag[i];
                    if (strTag != "" && strTag != " " && strTag != "UNDEFINED")
                    {
                        break;
                    }
                }

                // The key becomes sPost\LEGEND_DETAIL\<tag>\TD_TEXT_COLOR, and its color replaces
                // the one read above.
                strxmltagColor = m_baseSetting.sPost + "\\LEGEND_DETAIL\\" + strTag + "\\TD_TEXT_COLOR";

                nColorBGR = 0;
                if (settings.GetInteger(strxmltagColor, ref nColorBGR) == false)
                {
                    nColorBGR = 0;//Set the label color to black.
                }
                rgbColor = EgColor.GetRGBColor(nColorBGR);

                strxmltagTextHAlign = m_baseSetting.sPost + "\\LEGEND_DETAIL\\" + strTag + "\\ALIGN_LEFT ";

                bool bLeft = false;
                settings.GetBoolean(strxmltagTextHAlign, ref bLeft);
                // The tag's alignment flag overrides the position worked out above: true gives
                // ON_LEFT, otherwise ON_RIGHT.
                if (bLeft == true)
                {
                    strTextPlace = "ON_LEFT";
                }
                else
                {
                    strTextPlace = "ON_RIGHT";
                }
            }
        }

        /// <summary>
        /// Scans color.txt for the lines of strFeatureFile's own file. Each matching
        /// CUSTOM or FBDR "_TEXT" line overwrites the outputs, so the last match wins. The last two
        /// parameters are never written.
        /// </summary>
        bool GetAttributeFromConfigFile(string strFeatureFile, ref string strTextPlace,
            ref IRgbColor rgbColor, ref double textHeight, ref int lineType, ref int lineWidth)
        {
            // The method always returns true; read and parse failures are only written to the
            // console.
            bool bRst = true;
            string strPath = EgUtRegistry.S_GetRegistry(EgUtRegistry.WorkPath, EgUtRegistry.WorkKey, true);
            string strAttrFileName = strPath.ToUpper();

            // The folder holding color.txt comes from EgColor.GetShpAttributeFileName.
            strAttrFileName = EgColor.GetShpAttributeFileName();
            string strPathLeftColor = strAttrFileName + @"\color.txt";

            try
            {
                // A missing or unreadable file goes to the catch below and leaves every output as
                // the caller passed it.
                using (StreamReader sr = new StreamReader(strPathLeftColor))
                {
                    string strLine;

                    // Read lines from the file until the end of the file is reached.
                    while ((strLine = sr.ReadLine()) != null)
                    {
                        // Tokens are split on single spaces, so two spaces in a row give an empty
                        // token and shift every later position.
                        string[] strTmp = strLine.Split(' ');
                        string strFile1 = strTmp[0];
                        #region
                        // The first token is the file name with its extension and a suffix, so
                        // only the lines of strFeatureFile's own file match.
                        if (strFile1.StartsWith(strFeatureFile + "."))
                        {
                            // These are the per-line defaults: 8 pt, center alignment and on-point
                            // position.
                            int nFont = 8;
                            int nAlign = 0x63;//'c'
                            int nPos = 0X6F;//'o'
                            // Upper-casing makes the CUSTOM, FBDR and _TEXT checks
                            // case-insensitive, unlike the StartsWith match above.
                            string str = strFile1.ToUpper();
                            bool bvalid = true;
                            CommonTypes.RGB rgbCur = new CommonTypes.RGB();

                            string strTextPos = "";
                            double dTextSize = 8;

                            // Tokens 1 to 3 are decimal red, green and blue. A non-numeric token
                            // throws, and the catch ends the whole scan, keeping whatever earlier
                            // matches already wrote.
                            rgbCur.nR = System.Convert.ToInt32(strTmp[1], 10);
                            rgbCur.nG = System.Convert.ToInt32(strTmp[2], 10);
                            rgbCur.nB = System.Convert.ToInt32(strTmp[3], 10);

                            if ((str.Contains("CUSTOM")) ||
                                (str.Contains("FBDR")))
                            {
                                if (str.Contains(@"_TEXT"))
                                {
                                    // Pure white text is turned into black.
                                    if ((rgbCur.nR == 255) &&
                                        (rgbCur.nG == 255) &&
                                        (rgbCur.nB == 255))
                                    {
                                        rgbCur.nR = 0;
                                        rgbCur.nG = 0;
                                        rgbCur.nB = 0;
                                    }
                                    // Token 8 is the size in points, token 9 the alignment
                                    // character code and token 10 the position code. Unparsable
                                    // values fall back to 8, 'c' and 'o'; a line with fewer tokens
                                    // throws and ends the scan like a bad color.
                                    bvalid = Int32.TryParse(strTmp[8], out nFont);
                                    if (bvalid == false)
                                    {
                                        nFont = 8;
                                    }
                                    dTextSize = nFont;

                                    bvalid = Int32.TryParse(strTmp[9], out nAlign);
                                    if (bvalid == false)
                                    {
                                        nAlign = 99; //'c'
                                    }
                                    bvalid = Int32.TryParse(strTmp[10], out nPos);
                                    if (bvalid == false)
                                    {
                                        nPos = 111;//'o';
                                    }
                                    char cAlign = (char)nAlign;
                                    char cPos = (char)nPos;
                                    // Position 'o' puts text on the point, 'a' above it and any
                                    // other code below it. Within each, 'c' centers, 'l'
                                    // left-aligns and any other code right-aligns, so 108 ('l')
                                    // with 97 ('a') gives TOP_LEFT.
                                    if (cPos == 'o')
                                    {
                                        if (cAlign == 'c')
                                        {
                                            strTextPos = "ON_CENTER";
                                        }
                                        else if (cAlign == 'l')
                                        {
                                            strTextPos = "ON_LEFT";
                                        }
                                        else
                                        {
                                            strTextPos = "ON_RIGHT";
                                        }
                                    }
                                    else if (cPos == 'a')
                                    {
                                        if (cAlign == 'c')
                                        {
                                            strTextPos = "TOP_CENTER";
                                        }
                                        else if (cAlign == 'l')
                                        {
                                            strTextPos = "TOP_LEFT";
                                        }
                                        else
                                        {
                                            strTextPos = "TOP_RIGHT";
                                        }
                                    }
                                    else
                                    {
                                        if (cAlign == 'c')
                                        {
                                            strTextPos = "BOTTOM_CENTER";
                                        }
                                        else if (cAlign == 'l')
                                        {
                                            strTextPos = "BOTTOM_LEFT";
                                        }
                                        else
                                        {
                                            strTextPos = "BOTTOM_RIGHT";
                                        }
                                    }
                                    strTextPlace = strTextPos;
                                    // These lines write into the color object the caller passed
                                    // rather than assigning a new one.
                                    rgbColor.Red = rgbCur.nR;
                                    rgbColor.Green = rgbCur.nG;
                                    rgbColor.Blue = rgbCur.nB;
                                    textHeight = dTextSize;
                                }
                            }
                        }
                        #endregion
                        strLine = "done";
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("The file could not be read:");
                Console.WriteLine(e.Message);
            }
            return bRst;
        }
    }
}
