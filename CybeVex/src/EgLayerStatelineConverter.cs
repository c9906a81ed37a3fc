/*
 * Styles state line shapefiles by layer kind. The line layer gets a width read under sPost\sUSet
 * and passed to the display settings. The text point layer hides its markers and, when
 * SL_POST_NAME allows it, labels StateName above each point. That label's color and height come
 * from the SL_ keys directly under sPost, read by GetTextColorHeight.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geometry;
using EgSettings;
using SysaRix;

namespace CybeVex
{
    class EgLayerStatelineConverter : EgLayerConverter
    {
        #region public member functions

        public override void Convert()
        {
            // get setting
            CEgSettings es = this.m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

            // Any layer kind other than the line layer and its text layer is left unchanged.
            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpStateLine)
            {
                // convert
                int iLineWidth = 0;
                // The width key is "sPost\sUSet\WIDTH", unlike the SL_ text keys, which sit
                // directly under sPost.
                string sIDRoot = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                es.GetInteger(sIDRoot + "WIDTH", ref iLineWidth);

                // assign color and width
                m_dispSettings.AssignLayerColorAndWidthForPolyline(this.m_geoFeatureLayer, this.m_fInfo.Name, iLineWidth);
            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpStateLineText)
            {
                // by default, do not show the point
                ISimpleMarkerSymbol simpPoint = new SimpleMarkerSymbolClass();
                // The 0.001 marker keeps the label anchor points practically invisible; the
                // renderer must be a simple renderer for the cast to work.
                simpPoint.Size = 0.001;
                ISimpleRenderer simpRenderer = this.m_geoFeatureLayer.Renderer as ISimpleRenderer;
                simpRenderer.Symbol = simpPoint as ISymbol;

                // get the state line post name true or false
                CEgSettings setting = this.m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
                // GetBoolean leaves the true initialiser when SL_POST_NAME is missing, so state
                // names are posted by default.
                bool bPostName = true;
                setting.GetBoolean(m_baseSetting.sPost + "\\SL_POST_NAME", ref bPostName);
                if (bPostName)
                {

                    string strLabelExpression = @"[StateName]";
                    string strLabelName = "state_text";
                    EgDispLabel label = new EgDispLabel();

                    ESRI.ArcGIS.Display.IRgbColor color = new ESRI.ArcGIS.Display.RgbColorClass();
                    // The helper replaces this 0.25 with 0.1 when SL_TEXT_HEIGHT is missing, so
                    // the effective default height is 0.1.
                    double textHeight = 0.25;
                    GetTextColorHeight(ref color, ref textHeight);
                    label.TextColor = color;
                    label.TextSize = (int)(textHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                    label.PointPlacementMethod = esriOverposterPointPlacementMethod.esriAroundPoint;
                    // The placement is fixed above the point; the state text takes no placement
                    // setting.
                    label.PointPlacement = EgDispLabel.E_POINT_PLACE.eAboveCenter;
                    int min_scale = 0;
                    if (m_eTempLevel == EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
                        min_scale = 500000;
                    // Labels get a 500000 scale limit at the eTemplate level and 0 at every other
                    // level.
                    label.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePoint, strLabelExpression, strLabelName, min_scale, true);
                }
            }
        }

        /// <summary>
        /// A missing color falls back to index 0 and a missing height to 0.1, and the color is
        /// always replaced by EgColor.GetRGBColor.
        /// </summary>
        private void GetTextColorHeight(ref IRgbColor rgbColor, ref double textHeight)
        {
            // get setting
            CEgSettings es = this.m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

            // get the text color
            int iColor = 0;
            if (!es.GetInteger(m_baseSetting.sPost + "\\" + "SL_TEXT_COLOR", ref iColor))
                iColor = 0;
            rgbColor = EgColor.GetRGBColor(iColor);

            // get text height
            if (!es.GetDouble(m_baseSetting.sPost + "\\" + "SL_TEXT_HEIGHT", ref textHeight))
                textHeight = 0.1;
        }
        #endregion // public member functions
    }
}
