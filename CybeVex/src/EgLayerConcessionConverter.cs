/*
 * Styles the concession layers in one of two ways. The eShpConcession layer gets its line width
 * from WIDTH under sPost\sUSet\, passed with the feature class name to
 * AssignLayerColorAndWidthForPolyline. The eShpConcessionText point layer gets a tiny marker
 * symbol and, when PLOT_TEXT allows, AreaName labels whose colour and height come from TEXT_COLOR
 * and TEXT_HEIGHT via GetTextColorHeight. Other layer kinds are left untouched.
 */
using System;
using SysaRix;
using EgSettings;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using EgExtensionCommon;

namespace CybeVex
{
    class EgLayerConcessionConverter : EgLayerConverter
    {
        public override void Convert()
        {
            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpConcession) // 면 오픈면허구역
            {
                EgSettings.CEgSettings settings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
                //++++++++++++++++++ 화면 공개 설정 ++++++++++++++++++
                int nWidth = 0;
                // The width key is read under sPost\sUSet\, one level deeper than the label keys,
                // and its bool result is ignored.
                string sPath = (m_baseSetting.sPost + @"\" + m_baseSetting.sUSet + @"\");
                bool bLineStyle = settings.GetInteger(sPath + "WIDTH", ref nWidth);
                // polyline의 width 설정
                m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer,
                                                                m_fInfo.Name,
                                                                nWidth);
            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpConcessionText) // 점 오픈면허번호
            {

                ESRI.ArcGIS.Display.ISimpleMarkerSymbol clsMarkerSymbol = new ESRI.ArcGIS.Display.SimpleMarkerSymbolClass();

                // At 0.1 points the marker is practically invisible, so only the label text shows.
                clsMarkerSymbol.Size = 0.1;

                // The cast requires the layer's renderer to be a simple renderer; otherwise it
                // throws.
                ESRI.ArcGIS.Carto.ISimpleRenderer clsSimRenderer = (ESRI.ArcGIS.Carto.ISimpleRenderer)m_geoFeatureLayer.Renderer;
                   
                clsSimRenderer.Symbol = (ESRI.ArcGIS.Display.ISymbol)clsMarkerSymbol;


                EgSettings.CEgSettings  settings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

                //++++++++++++++++++ 화면 공개 설정 ++++++++++++++++++
                // label을 붙일것인가?
                string sPath = (m_baseSetting.sPost + @"\");
               
                bool bPlotText = true;
                // If PLOT_TEXT is absent, bPlotText keeps its default of true, so labels are
                // drawn unless the setting turns them off.
                bool bLabelStyle = settings.GetBoolean(sPath + "PLOT_TEXT", ref bPlotText);
                
                if (bPlotText == true)
                {
                    // The label expression names the AreaName field in square brackets, the form
                    // ArcGIS label expressions use.
                    string LabelExpression = "[AreaName]";
                    string strTextStyle = "ConcessionName";

                    EgDispLabel clsEgDispLabel = new EgDispLabel();
                    ESRI.ArcGIS.Display.IRgbColor labelRgb = new ESRI.ArcGIS.Display.RgbColorClass();
                    Double dblHeight = 0.1;
                    // On a failed TEXT_HEIGHT read, GetTextColorHeight sets 0.2, so the 0.1 given
                    // here does not act as the fallback.
                    GetTextColorHeight(ref labelRgb, ref dblHeight);
                    clsEgDispLabel.TextColor = labelRgb;
                    // Rounds inches times points per inch to the nearest whole point: a product of
                    // 14.4 becomes 14, and 14.5 becomes 15.
                    clsEgDispLabel.TextSize = (int)(dblHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                    clsEgDispLabel.PointPlacementMethod = ESRI.ArcGIS.Carto.esriOverposterPointPlacementMethod.esriAroundPoint;
                    clsEgDispLabel.PointPlacement = EgDispLabel.E_POINT_PLACE.eAboveCenter;

                    int nMinZoom = 0;
                    // Only the eTemplate level gets a nonzero scale limit of 10000000 for these
                    // labels; every other template passes 0.
                    if (m_eTempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
                        nMinZoom = 10000000;

                    clsEgDispLabel.AddLabelToLayer(m_geoFeatureLayer,
                                                   EgDispLabel.E_EG_SHAPE_TYPE.ePoint,
                                                   LabelExpression,
                                                   strTextStyle,
                                                   nMinZoom,
                                                   true);
                }
            }
        }


        /// <summary>
        /// Reads TEXT_COLOR and TEXT_HEIGHT directly under sPost\. A failed colour read passes 0 to
        /// GetRGBColor, and a failed height read yields 0.2 inches.
        /// </summary>
        private void GetTextColorHeight(ref ESRI.ArcGIS.Display.IRgbColor rgbColor,
                                        ref double textHeight)
        {
            EgSettings.CEgSettings settings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);


            int nValue = 0;
            string enumstr = "TEXT_COLOR";
            if (settings.GetInteger(m_baseSetting.sPost + @"\" + enumstr, ref nValue) == false)
                nValue = 0;
            rgbColor = SysaRix.EgColor.GetRGBColor(nValue);

            enumstr = "TEXT_HEIGHT";
            if (settings.GetDouble(m_baseSetting.sPost + @"\" + enumstr, ref textHeight) == false)
                textHeight = 0.2;
        }

    }
}
