/*
 * Styles the features of one 3D survey layer according to which shapefile layer it is. For the
 * shotpoint outline layer, Convert reads width and display flags under sPost\sUSet\, makes the
 * layer half transparent and hands the values to AssignLayerColorAndWidthForPolygon. For the text
 * layer, it shrinks the point symbol and, unless POST_3D_SURVEYNAME turns it off, labels points
 * with the Survey field in a colour and size from GetTextColorHeight. Any other layer kind is left
 * as it is.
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
    class EgLayer3DshotpointConverter : EgLayerConverter
    {
        public override void Convert()
        {
            EgSettings.CEgSettings settings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
            string sPath = (m_baseSetting.sPost + @"\" + m_baseSetting.sUSet + @"\");

            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShp3DShotpoint) // 면 Survey보 Boudary
            {                
                //++++++++++++++++++ 화면 공개 설정 ++++++++++++++++++
                // line 설정
                int nWidth = 0;
                // The bool results of these reads are not checked. Each ref value starts at its
                // default (0 or false), and whatever the read leaves in it is used below.
                bool bLine_Style = settings.GetInteger(sPath + "WIDTH", ref nWidth);
                // 위치표시 설정
                bool bChkMarker = false;
                bool bMarker_Style = settings.GetBoolean(sPath + "PLOT_BOUNDARY", ref bChkMarker);
                // 광구 영역표시 설정
                bool bChkArea = false;
                bool bArea_Style = settings.GetBoolean(sPath + "LEASE_COLOR_FILL", ref bChkArea);


                // Transparency 설정
                ESRI.ArcGIS.Carto.ILayerEffects clsLayerEffects = (ESRI.ArcGIS.Carto.ILayerEffects)m_geoFeatureLayer;

                // Transparency is a percentage, so 50 draws the polygons half see-through.
                clsLayerEffects.Transparency = 50;

                // polylgon의 width 설정
                m_dispSettings.AssignLayerColorAndWidthForPolygon(m_geoFeatureLayer,
                                                                m_fInfo.Name,
                                                                nWidth,
                                                                bChkArea,
                                                                bChkMarker);

            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShp3DText) // Survey Label
            {

                ESRI.ArcGIS.Display.ISimpleMarkerSymbol clsMarkerSymbol = new ESRI.ArcGIS.Display.SimpleMarkerSymbolClass();

                // A 0.1-point marker makes the point symbol practically invisible, leaving the
                // label as what shows on the map.
                clsMarkerSymbol.Size = 0.1;

                // Casting the renderer assumes the layer already uses a simple renderer; any other
                // renderer type makes this cast throw.
                ESRI.ArcGIS.Carto.ISimpleRenderer clsSimRenderer = (ESRI.ArcGIS.Carto.ISimpleRenderer)m_geoFeatureLayer.Renderer;
                   
                clsSimRenderer.Symbol = (ESRI.ArcGIS.Display.ISymbol)clsMarkerSymbol;



                //++++++++++++++++++ 화면 공개 설정 ++++++++++++++++++
                // label을 붙일것인가?
                sPath = (m_baseSetting.sPost + @"\");
               
                bool bChkMarker = true;
                bool bLabelStyle = settings.GetBoolean(sPath + "POST_3D_SURVEYNAME", ref bChkMarker);
                
                if (bChkMarker == true)
                {
                    string LabelExpression = "[Survey]";
                    string strTextStyle = "3dShotpoint_label";


                    EgDispLabel clsEgDispLabel = new EgDispLabel();
                    ESRI.ArcGIS.Display.IRgbColor labelRgb = new ESRI.ArcGIS.Display.RgbColorClass();
                    Double dblHeight = 0.25;
                    GetTextColorHeight(ref labelRgb, ref dblHeight);
                    clsEgDispLabel.TextColor = labelRgb;
                    // The height in inches is multiplied by points per inch, and adding 0.5 before
                    // the int cast rounds to the nearest whole point: a product of 17.6 becomes
                    // 18, and 17.4 becomes 17.
                    clsEgDispLabel.TextSize = (int)(dblHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                    clsEgDispLabel.PointPlacementMethod = ESRI.ArcGIS.Carto.esriOverposterPointPlacementMethod.esriAroundPoint;
                    clsEgDispLabel.PointPlacement = EgDispLabel.E_POINT_PLACE.eAboveCenter;
                    int nMinZoom = 0;
                    // Only the eTemplate level passes 500000 to AddLabelToLayer; every other level
                    // passes 0.
                    if (m_eTempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
                        nMinZoom = 500000;
                    clsEgDispLabel.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePoint, LabelExpression,
                                                   strTextStyle,
                                                   nMinZoom,
                                                   true);
                }
            }
        }


        /// <summary>
        /// Fills both ref values from settings under sPost\. The colour integer falls back to 0
        /// before GetRGBColor converts it, which replaces the caller's RgbColorClass object, and
        /// the height falls back to 0.25 when it cannot be read.
        /// </summary>
        private void GetTextColorHeight(ref ESRI.ArcGIS.Display.IRgbColor rgbColor,
                                        ref double textHeight)
        {
            EgSettings.CEgSettings settings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);


            int nValue = 0;
            string enumstr = "3D_SURVEY_TEXTCOLOR";
            if (settings.GetInteger(m_baseSetting.sPost + @"\" + enumstr, ref nValue) == false)
                nValue = 0;
            rgbColor = SysaRix.EgColor.GetRGBColor(nValue);

            enumstr = "3D_SURVEY_TEXTHEIGHT";
            if (settings.GetDouble(m_baseSetting.sPost + @"\" + enumstr, ref textHeight) == false)
                textHeight = 0.25;
        }

    }
}
