/*
 * Styles township and section layers. Boundary lines take a width from the layer settings and are
 * styled only when their post-line flag is on, and the name layers get point labels fixed above
 * center. GetTextColorHeight supplies label color and height from the first entry of the
 * CHOSEN_LIST_ITEMS list. The scale denominator is set once at the start and used by both label
 * branches.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.Windows.Forms;

using SysaRix;
using EgExtensionCommon;

namespace CybeVex
{
    /// <summary>
    /// The township and section branches are two separate if chains, each choosing between its line
    /// and text layer.
    /// </summary>
    class EgLayerTwnSecConverter : EgLayerConverter
    {
        public override void Convert()
        {
            // 0 is passed for every template level except eTemplate, which gets 500000.
            int nScaleDenominator = 0;
            if (m_eTempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
            {
                nScaleDenominator = 500000;
            }
            #region TOWNLSHIP_LINE
            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpTownship)
            {
                //Get configuration:
                EgSettings.CEgSettings settings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
                int nLineWidth = 0;
                string strTDName = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                // The township width key is TWN_LINE_WIDTH under sPost\sUSet\.
                settings.GetInteger(strTDName + "TWN_LINE_WIDTH", ref nLineWidth);

                bool bTwnPost = false;
                settings.GetBoolean(strTDName + "TWN_POST_LINE", ref bTwnPost);

                // When TWN_POST_LINE is false, nothing is assigned and the layer keeps its
                // existing renderer.
                if (bTwnPost == true)
                {
                    m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer,
                        m_fInfo.Name, nLineWidth);
                }
            }
            #endregion
            #region TOWNSHIP_POST
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpTownshipText)
            {
                //Write label:
                ISimpleMarkerSymbol pMarkerSymbol = new SimpleMarkerSymbol();
                // The marker is shrunk so only the label marks each township point; the renderer
                // must be a simple renderer or the cast gives null.
                pMarkerSymbol.Size = 0.01;
                ISimpleRenderer pSimpleRenderer
                    = m_geoFeatureLayer.Renderer as ISimpleRenderer;
                pSimpleRenderer.Symbol = (ISymbol)pMarkerSymbol;

                EgSettings.CEgSettings settings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
                string strLabelExpression = "";
                string strLabelName = "";

                strLabelExpression = "[TwnName]";
                strLabelName = "township_label";

                EgDispLabel pDispLabel = new EgDispLabel();

                // 0.025 inches is kept when the chosen list is empty.
                double dLabelSize = 0.025;//General label size.
                IRgbColor rgbColor = new RgbColor();
                GetTextColorHeight(ref rgbColor, ref dLabelSize);
                pDispLabel.TextColor = rgbColor;
                // The height in inches is rounded to whole points, so 1.6 pt gives 2.
                pDispLabel.TextSize = (int)(dLabelSize * CEgConstant.C_POINTS_PER_INCH + 0.5);

                //Translate the placement to match the esri configuration.
                pDispLabel.PointPlacementMethod = esriOverposterPointPlacementMethod.esriAroundPoint;
                // Placement is fixed above center and is not read from settings.
                pDispLabel.PointPlacement = EgDispLabel.E_POINT_PLACE.eAboveCenter;

                pDispLabel.AddLabelToLayer(m_geoFeatureLayer,
                    EgDispLabel.E_EG_SHAPE_TYPE.ePoint,
                    strLabelExpression, strLabelName, nScaleDenominator, true);
            }
            #endregion
            #region SECTION_LINE
            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpSection)
            {
                //Get configuration:
                EgSettings.CEgSettings settings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
                int nLineWidth = 0;
                string strTDName = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                // Section lines read their width from SEC_LINE_WIDTH.
                settings.GetInteger(strTDName + "SEC_LINE_WIDTH", ref nLineWidth);

                bool bSecPost = false;
                settings.GetBoolean(strTDName + "SEC_POST_LINE", ref bSecPost);

                // As with townships, the line is styled only when SEC_POST_LINE is true.
                if (bSecPost == true)
                {
                    m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer,
                        m_fInfo.Name, nLineWidth);
                }
            }
            #endregion
            #region SECTION_POST
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpSectionText)
            {
                //Write label:
                ISimpleMarkerSymbol pMarkerSymbol = new SimpleMarkerSymbol();
                pMarkerSymbol.Size = 0.010;
                ISimpleRenderer pSimpleRenderer
                    = m_geoFeatureLayer.Renderer as ISimpleRenderer;
                pSimpleRenderer.Symbol = (ISymbol)pMarkerSymbol;

                EgSettings.CEgSettings settings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
                string strLabelExpression = "";
                string strLabelName = "";

                strLabelExpression = "[Secname]";
                strLabelName = "section_label";

                EgDispLabel pDispLabel = new EgDispLabel();

                // If the chosen list is empty, GetTextColorHeight changes nothing, and the label
                // keeps this 0.025 and the new RgbColor.
                double dLabelSize = 0.025;//General label size.
                IRgbColor rgbColor = new RgbColor();
                GetTextColorHeight(ref rgbColor, ref dLabelSize);
                pDispLabel.TextColor = rgbColor;
                pDispLabel.TextSize = (int)(dLabelSize * CEgConstant.C_POINTS_PER_INCH + 0.5);

                //Translate the placement to match the esri configuration.
                pDispLabel.PointPlacementMethod = esriOverposterPointPlacementMethod.esriAroundPoint;
                // Section labels use the same fixed above-center placement as township labels.
                pDispLabel.PointPlacement = EgDispLabel.E_POINT_PLACE.eAboveCenter;

                pDispLabel.AddLabelToLayer(m_geoFeatureLayer,
                    EgDispLabel.E_EG_SHAPE_TYPE.ePoint,
                    strLabelExpression, strLabelName, nScaleDenominator, true);
            }
            #endregion

        }
        /// <summary>
        /// Uses only the first chosen list item. An empty list leaves both outputs as the caller
        /// set them.
        /// </summary>
        void GetTextColorHeight(ref IRgbColor rgbColor, ref double textHeight)
        {
            EgSettings.CEgSettings settings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

            List<string> lst = new List<string>();
            settings.GetListString(m_baseSetting.sPost + "\\CHOSEN_LIST_ITEMS", lst);

            if (lst.Count > 0)
            {
                string strTag = lst[0];
                int nColorBGR = 0;
                // This key is sPost\<tag>\TEXT_COLOR, with no sUSet level, unlike the width keys
                // in Convert.
                if (settings.GetInteger(m_baseSetting.sPost + "\\" + strTag + "\\TEXT_COLOR", ref nColorBGR) == false)
                {
                    nColorBGR = 0;//Set the label color to black.
                }
                rgbColor = EgColor.GetRGBColor(nColorBGR);

                // A missing TEXT_HEIGHT under the tag resets the height to 0.025 inches.
                if (settings.GetDouble(m_baseSetting.sPost + "\\" + strTag + "\\TEXT_HEIGHT", ref textHeight) == false)
                {
                    textHeight = 0.025;
                }
            }
        }
    }
}
