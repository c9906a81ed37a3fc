/*
 * Styles the county line layers. The eShpCountyLine layer gets a width from WIDTH under
 * sPost\sUSet\, applied with the feature class name by AssignLayerColorAndWidthForPolyline. The
 * eShpCountyLineText point layer gets a near-invisible marker and, when CL_POST_NAME allows,
 * CountyName labels coloured and sized from CL_TEXT_COLOR and CL_TEXT_HEIGHT. Any other layer kind
 * is left as it is.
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
    class EgLayerCountylineConverter : EgLayerConverter
    {
        public override void Convert()
        {
            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpCountyLine) // 선 Countyline
            {
                EgSettings.CEgSettings settings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
                int nWidth = 0;
                string sPath = (m_baseSetting.sPost + @"\" + m_baseSetting.sUSet + @"\");
                // The bool result is ignored, so nWidth is passed on as the read left it, or 0 if
                // the read did not set it.
                bool bLineStyle = settings.GetInteger(sPath + "WIDTH", ref nWidth);
                //// polyline의 width 설정
                m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer,
                                                                m_fInfo.Name,
                                                                nWidth);
            }
            else if(m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpCountyLineText) // 점 countyname
            {
                ESRI.ArcGIS.Display.ISimpleMarkerSymbol clsMarkerSymbol = new ESRI.ArcGIS.Display.SimpleMarkerSymbolClass();
                // At 0.001 points this marker is a hundredth of the size used for the other text
                // layers' markers, which keeps the point symbol effectively invisible under the
                // label.
                clsMarkerSymbol.Size = 0.001;

                // Requires the layer's renderer to be a simple renderer; any other renderer type
                // makes this cast throw.
                ESRI.ArcGIS.Carto.ISimpleRenderer clsSimRenderer = (ESRI.ArcGIS.Carto.ISimpleRenderer)m_geoFeatureLayer.Renderer;

                clsSimRenderer.Symbol = (ESRI.ArcGIS.Display.ISymbol)clsMarkerSymbol;


                EgSettings.CEgSettings  settings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

                //++++++++++++++++++ 화면 공개 설정 ++++++++++++++++++
                // label을 붙일것인가?
                string sPath =  (m_baseSetting.sPost + @"\");
               
                bool bPostName = true;
                // When CL_POST_NAME is missing, labels stay on, because bPostName starts as true.
                bool bLabelStyle = settings.GetBoolean(sPath + "CL_POST_NAME", ref bPostName);
                
                if (bPostName == true)
                {
                    string LabelExpression = "[CountyName]";
                    string strTextStyle = "county_text";

                    EgDispLabel clsEgDispLabel = new EgDispLabel();
                    ESRI.ArcGIS.Display.IRgbColor labelRgb = new ESRI.ArcGIS.Display.RgbColorClass();
                    Double dblHeight = 0.1;
                    // Here the caller's 0.1 matches the fallback in GetTextColorHeight, so a
                    // missing CL_TEXT_HEIGHT still gives 0.1 inches.
                    GetTextColorHeight(ref labelRgb, ref dblHeight);
                    clsEgDispLabel.TextColor = labelRgb;
                    // Adding 0.5 before the int cast rounds the positive product to the nearest
                    // point: 7.2 becomes 7, and 7.6 becomes 8.
                    clsEgDispLabel.TextSize = (int)(dblHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                    clsEgDispLabel.PointPlacementMethod = ESRI.ArcGIS.Carto.esriOverposterPointPlacementMethod.esriAroundPoint;
                    clsEgDispLabel.PointPlacement = EgDispLabel.E_POINT_PLACE.eAboveCenter;


                    int nMinZoom = 0;
                    // County names under eTemplate use a scale limit of 500000, far lower than the
                    // 10000000 used for concession names.
                    if (m_eTempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
                        nMinZoom = 500000;


                    // Attaches the county names as point labels, using the county_text style name
                    // and the scale value chosen above.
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
        /// Follows the same pattern as the other converters but with CL_-prefixed keys: the colour
        /// falls back to 0 before GetRGBColor, and the height falls back to 0.1.
        /// </summary>
        private void GetTextColorHeight(ref ESRI.ArcGIS.Display.IRgbColor rgbColor,
                                        ref double textHeight)
        {
            EgSettings.CEgSettings settings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);


            int nValue = 0;
            string enumstr = "CL_TEXT_COLOR";
            if (settings.GetInteger(m_baseSetting.sPost + @"\" + enumstr, ref nValue) == false)
                nValue = 0;
            rgbColor = SysaRix.EgColor.GetRGBColor(nValue);

            enumstr = "CL_TEXT_HEIGHT";
            if (settings.GetDouble(m_baseSetting.sPost + @"\" + enumstr, ref textHeight) == false)
                textHeight = 0.1;
        }

    }
}
