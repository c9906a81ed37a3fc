/*
 * Styles lease block shapefiles in one of two ways, chosen by eShpFileLayer. The polygon layer
 * gets a width, a boundary flag and a color-fill flag, read under sPost\sUSet and passed to the
 * display settings. The text point layer gets a near-invisible marker and a label joining BlockNum
 * and Extension. That label's placement, color and height come from
 * GetLeaseBlockTextPositionColorHeight, which reads keys directly under sPost. Any other layer
 * kind is left untouched.
 */
using System;
using System.Text;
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
    class EgLayerLeaseBlockConverter : EgLayerConverter
    {
        #region public member functions

        public override void Convert()
        {
            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpLeaseBlock)
            {
                // get setting
                CEgSettings es = this.m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

                // convert
                int iLineWidth = 0;
                // Keys sit one level deeper than the text keys; for example, sPost "P" and sUSet
                // "U" give "P\U\WIDTH".
                string sIDRoot = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                es.GetInteger(sIDRoot + "WIDTH", ref iLineWidth);
                bool bPlotBound = false;
                es.GetBoolean(sIDRoot + "PLOT_BOUNDARY", ref bPlotBound);
                bool bLeaseColorFill = false;
                es.GetBoolean(sIDRoot + "LEASE_COLOR_FILL", ref bLeaseColorFill);

                // assign color and width
                m_dispSettings.AssignLayerColorAndWidthForPolygon(this.m_geoFeatureLayer, this.m_fInfo.Name, iLineWidth, bLeaseColorFill, bPlotBound);
            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpLeaseBlockText)
            {
                // by default, do not show the point
                ISimpleMarkerSymbol simpPoint = new SimpleMarkerSymbolClass();
                // The tiny marker keeps the label anchor points practically invisible. The layer's
                // renderer must be a simple renderer, or the cast gives null.
                simpPoint.Size = 0.10;
                ISimpleRenderer simpRenderer = this.m_geoFeatureLayer.Renderer as ISimpleRenderer;
                simpRenderer.Symbol = simpPoint as ISymbol;

                // get setting
                string strTextPlace = "TOP_RIGHT";
                ESRI.ArcGIS.Display.IRgbColor color = new ESRI.ArcGIS.Display.RgbColorClass();
                double textHeight = 0.20;
                GetLeaseBlockTextPositionColorHeight(ref strTextPlace, ref color, ref textHeight);

                // The expression is [BlockNum] & "" & [Extension], so the block number is directly
                // followed by its extension with nothing between them.
                string strLabelExpression = @"[BlockNum] & " + "\"\"" + @" & [Extension] ";
                string strLabelName = "leaseBlock_label";
                EgDispLabel label = new EgDispLabel();
                label.TextColor = color;
                // Adding 0.5 before the int cast rounds the positive product to the nearest point;
                // for example, 14.4 gives 14 and 14.5 gives 15.
                label.TextSize = (int)(textHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                // "CENTER" puts the label on the point itself. Any other value places it around
                // the point through GetPointPlace, where TOP_RIGHT becomes eBelowLeft and unknown
                // strings become eBelowCenter.
                if (strTextPlace == "CENTER")
                    label.PointPlacementMethod = esriOverposterPointPlacementMethod.esriOnTopPoint;
                else
                {
                    label.PointPlacementMethod = esriOverposterPointPlacementMethod.esriAroundPoint;
                    label.PointPlacement = this.GetPointPlace(strTextPlace);
                }
                // 500000 is passed only at the eTemplate level; every other level passes 0.
                int min_scale = 0;
                if (m_eTempLevel == EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
                    min_scale = 500000;
                label.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePoint, strLabelExpression, strLabelName, min_scale, true);
            }
        }

        /// <summary>
        /// Each missing setting falls back: placement to TOP_RIGHT, color index to 0 and height to
        /// 0.20. The color is always replaced by EgColor.GetRGBColor, so the caller's RgbColorClass
        /// instance is discarded.
        /// </summary>
        private void GetLeaseBlockTextPositionColorHeight(ref string strTextPlace, ref IRgbColor rgbColor, ref double textHeight)
        {
            // get setting
            CEgSettings es = this.m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

            // get the text color
            if (!es.GetString(m_baseSetting.sPost + "\\" + "TEXT_PLACEMENT", ref strTextPlace))
                strTextPlace = "TOP_RIGHT";
            int iColor = 0;
            if (!es.GetInteger(m_baseSetting.sPost + "\\" + "TEXT_COLOR", ref iColor))
                iColor = 0;
            rgbColor = EgColor.GetRGBColor(iColor);

            // get text height
            if (!es.GetDouble(m_baseSetting.sPost + "\\" + "TEXT_HEIGHT", ref textHeight))
                textHeight = 0.20;

        }



        #endregion // member functions


    }
}
