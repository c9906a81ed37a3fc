/*
 * Sets up a 2D shotpoint polyline layer. It reads the line width from the layer's settings and
 * applies it with the layer color. Unless 2D_PLOT_LINENUM is false, it then labels each line with
 * its LineNum field. Get2DTextPositionColorHeight supplies the label placement, color and height,
 * and any missing setting falls back to a default.
 */
using ESRI.ArcGIS.Display;
using SysaRix;

namespace CybeVex
{
    class EgLayer2DshotpointConverter : EgLayerConverter
    {
        public override void Convert()
        {
            EgSettings.CEgSettings eLayerSettings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

            int iLineWidth = 0;
            // WIDTH is read under both sPost and sUSet, while the label keys below are read under
            // sPost alone.
            string strSectionName = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
            eLayerSettings.GetInteger(strSectionName + "WIDTH", ref iLineWidth);

            m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer, m_fInfo.Name, iLineWidth);

            // This 'POLYLINE' layer is labeled with user defined start/end line numbers.
            IRgbColor pRGB = new RgbColorClass();
            double textHeight = 0.8;    // [0.8]
            EgDispLabel.E_LINE_PLACE ePlace = EgDispLabel.E_LINE_PLACE.eAtStart;
            bool bPlotText = false;

            // Since new variable/option was added, we may not find a setting.
            bool bWasFound = false;
            bool bValue = false;
            bWasFound = eLayerSettings.GetBoolean(m_baseSetting.sPost + "\\2D_PLOT_LINENUM", ref bValue);
            // A missing entry counts as true, so settings saved without this option still get
            // line-number labels.
            if (!bWasFound) bValue = true;

            if (bValue)
            {
                string sLabelExpression = "[LineNum]";
                string sLabelName = "2dShotpoint_label";
                EgDispLabel labels = new EgDispLabel();

                // bPlotText is false when neither the begin nor the end placement is set: then
                // no line number is added.
                Get2DTextPositionColorHeight(ref ePlace, ref pRGB, ref textHeight, ref bPlotText);
                labels.LinePlacement = ePlace;
                labels.TextColor = pRGB;
                // Converts the height from inches to points, rounding half up; for example, at 72
                // points per inch, 0.8 × 72 + 0.5 = 58.1, which truncates to 58.
                labels.TextSize = (int)(textHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);

                int iScale = 0;
                if (m_eTempLevel == EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
                {
                    // Only the template level gets the 500000 label scale; every other level
                    // passes 0.
                    iScale = 500000;
                }
                // The label properties are already set at this point, but the label is only added
                // to the layer when at least one end is enabled.
                if (!bPlotText) return;
                labels.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePolyline, sLabelExpression,
                    sLabelName, iScale, true);
            }
        }

        /// <summary> Get the color and heights for the label. </summary>
        /// <param name="eLinePlace"> </param>
        /// <param name="rgbColor"> </param>
        /// <param name="textHeight"> </param>
        /// <param name="bPlotText"></param>
        private void Get2DTextPositionColorHeight(ref EgDispLabel.E_LINE_PLACE eLinePlace,
            ref IRgbColor rgbColor, ref double textHeight, ref bool bPlotText)
        {
            EgSettings.CEgSettings pSetting = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

            bool bValue = true;
            if (!pSetting.GetBoolean(m_baseSetting.sPost + "\\2D_PLOT_LN_AT_BEG",
                   ref bValue))
            {
                bValue = true;
            }

            bool bValue2 = true;
            if (!pSetting.GetBoolean(m_baseSetting.sPost + "\\2D_PLOT_LN_AT_END",
                   ref bValue2))
            {
                bValue2 = true;
            }

            // Both flags default to true when missing, so labels are plotted unless both ends are
            // explicitly turned off.
            bPlotText = (bValue || bValue2) ? true : false;

            // The start takes precedence when both ends are on. If both are off, eAtEnd is chosen,
            // but Convert returns before using it.
            eLinePlace = bValue ? EgDispLabel.E_LINE_PLACE.eAtStart : EgDispLabel.E_LINE_PLACE.eAtEnd;

            int iTextColor = 0;
            if (!pSetting.GetInteger(m_baseSetting.sPost + "\\2D_LN_TEXT_COLOR",
                   ref iTextColor))
            {
                iTextColor = 0;
            }
            rgbColor = EgColor.GetRGBColor(iTextColor);
            if (!pSetting.GetDouble(m_baseSetting.sPost + "\\2D_LN_TEXT_HEIGHT",
                   ref textHeight))
            {
                // Falls back to 0.8, the same default Convert starts with.
                textHeight = 0.8;
            }
        }
    }
}
