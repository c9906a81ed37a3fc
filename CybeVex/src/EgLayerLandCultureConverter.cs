using ESRI.ArcGIS.Geodatabase;
using SysaRix;
using ESRI.ArcGIS.Display;

namespace CybeVex
{
    /// <summary>
    /// Converts one land-culture shapefile layer; only the branch that matches
    /// m_baseSetting.eShpFileLayer runs, so any other layer type gets no styling and no labels.
    /// </summary>
    class EgLayerLandCultureConverter : EgLayerConverter
    {
        public override void Convert()
        {
            // Shared by every branch below; each branch overwrites it from its own POST_LINE key
            // before testing it.
            bool bPostLine = false;
            string strSectionName = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
            int iScale = 0;
            // A scale of 0 is passed unchanged for other template levels; only the eTemplate
            // level gets the 500000 label scale.
            if (m_eTempLevel == EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
            {
                iScale = 500000;
            }
            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpCulturePoliticalLine)
            {
                EgSettings.CEgSettings eLayerSettings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
                // If the key is missing, bPostLine keeps its false default and the line colour and
                // width are left as they are.
                eLayerSettings.GetBoolean(strSectionName + "LC_POLITICAL_POST_LINE", ref bPostLine);

                int iLineWidth = 0;
                // Width stays 0 when LC_POLITICAL_LINE_WIDTH is absent, and 0 is what gets passed
                // on.
                eLayerSettings.GetInteger(strSectionName + "LC_POLITICAL_LINE_WIDTH", ref iLineWidth);
                // Note: This will (re)pick up the palette dependent colors for all 
                //       politically labeled polyline features.
                if (bPostLine)
                {
                    m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer, m_fInfo.Name, iLineWidth);
                }

                bool bPolyFill = false;
                // Read here but not used further in this method.
                eLayerSettings.GetBoolean(strSectionName + "LC_POLITICAL_COLORFILL_CHECK", ref bPolyFill);

                // This 'POLYLINE' layer is labeled with the name and colors 
                // of the polyline feature itself.
                IRgbColor pRGB = new RgbColorClass();
                // Starting height if GetTextColorHeight finds no chosen list item; when an item
                // exists but has no TEXT_HEIGHT the height becomes 0.025 instead, which rounds to
                // 2 points.
                double textHeight = 0.8;    // [0.8]
                EgDispLabel.E_LINE_PLACE ePlace = EgDispLabel.E_LINE_PLACE.eInline;
                // Overwrites pRGB and textHeight only when the post has at least one chosen list
                // item; otherwise the defaults above stay.
                GetTextColorHeight(ref pRGB, ref textHeight);
                string sLabelExpression = "[CultName]";
                string sLabelName = "lc_political_label";
                EgDispLabel labels = new EgDispLabel();
                labels.LinePlacement = ePlace;
                labels.TextColor = pRGB;
                // Text height is taken as inches and converted to whole points, rounded half up:
                // 0.8 * 72 + 0.5 = 58.1, truncated to 58.
                labels.TextSize = (int)(textHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                labels.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePolyline,
                    sLabelExpression, sLabelName, iScale, true);
            }//if (m_baseSetting.eShpFileLayer == eShpCulturePolicalLine)

            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpCultureRailRoadLine)
            {
                EgSettings.CEgSettings eLayerSettings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
                eLayerSettings.GetBoolean(strSectionName + "LC_RAILROAD_POST_LINE", ref bPostLine);

                int iLineWidth = 0;
                eLayerSettings.GetInteger(strSectionName + "LC_RAILROAD_LINE_WIDTH", ref iLineWidth);
                // Note: This will (re)pick up the palette dependent colors for all 
                //       railroad labeled polyline features.
                if (bPostLine)
                {
                    m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer, m_fInfo.Name, iLineWidth);
                }

                // This 'POLYLINE' layer is labeled with the name and colors 
                // of the polyline feature itself.
                IRgbColor pRGB = new RgbColorClass();
                double textHeight = 0.8;    // [0.8]
                EgDispLabel.E_LINE_PLACE ePlace = EgDispLabel.E_LINE_PLACE.eInline;
                GetTextColorHeight(ref pRGB, ref textHeight);
                string sLabelExpression = "[CultName]";
                // This table name is spelled "railroadd", unlike the other branches; it has to
                // match whatever label table that name refers to.
                string sLabelName = "lc_railroadd_label";
                EgDispLabel labels = new EgDispLabel();
                labels.LinePlacement = ePlace;
                labels.TextColor = pRGB;
                labels.TextSize = (int)(textHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                labels.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePolyline,
                    sLabelExpression, sLabelName, iScale, true);
            }// if (m_baseSetting.eShpFileLayer == eShpCultureRailRoadLine)

            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpCultureTransportationLine)
            {
                EgSettings.CEgSettings eLayerSettings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
                eLayerSettings.GetBoolean(strSectionName + "LC_TRANSPORT_POST_LINE", ref bPostLine);

                int iLineWidth = 0;
                eLayerSettings.GetInteger(strSectionName + "LC_TRANSPORT_LINE_WIDTH", ref iLineWidth);
                // Note: This will (re)pick up the palette dependent colors for all 
                //       transport labeled polyline features.
                if (bPostLine)
                {
                    m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer, m_fInfo.Name, iLineWidth);
                }

                // This 'POLYLINE' layer is labeled with the name and colors 
                // of the polyline feature itself.
                IRgbColor pRGB = new RgbColorClass();
                double textHeight = 0.8;    // [0.8]
                EgDispLabel.E_LINE_PLACE ePlace = EgDispLabel.E_LINE_PLACE.eInline;
                GetTextColorHeight(ref pRGB, ref textHeight);
                string sLabelExpression = "[CultName]";
                string sLabelName = "lc_transport_label";
                EgDispLabel labels = new EgDispLabel();
                labels.LinePlacement = ePlace;
                labels.TextColor = pRGB;
                labels.TextSize = (int)(textHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                labels.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePolyline,
                    sLabelExpression, sLabelName, iScale, true);
            }// if (m_baseSetting.eShpFileLayer == eShpCultureTransportationLine)

            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpCultureWaterFeatureLine)
            {
                EgSettings.CEgSettings eLayerSettings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
                eLayerSettings.GetBoolean(strSectionName + "LC_WATER_POST_LINE", ref bPostLine);

                int iLineWidth = 0;
                eLayerSettings.GetInteger(strSectionName + "LC_WATER_LINE_WIDTH", ref iLineWidth);
                // Note: This will (re)pick up the palette dependent colors for all 
                //       water labeled polyline features.
                if (bPostLine)
                {
                    m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer, m_fInfo.Name, iLineWidth);
                }

                // This 'POLYLINE' layer is labeled with the name and colors 
                // of the polyline feature itself.
                IRgbColor pRGB = new RgbColorClass();
                double textHeight = 0.8;    // [0.8]
                EgDispLabel.E_LINE_PLACE ePlace = EgDispLabel.E_LINE_PLACE.eInline;
                GetTextColorHeight(ref pRGB, ref textHeight);
                string sLabelExpression = "[CultName]";
                string sLabelName = "lc_water_label";
                EgDispLabel labels = new EgDispLabel();
                labels.LinePlacement = ePlace;
                labels.TextColor = pRGB;
                labels.TextSize = (int)(textHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                labels.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePolyline,
                    sLabelExpression, sLabelName, iScale, true);
            }// if (m_baseSetting.eShpFileLayer == eShpCultureWaterFeatureLine)

            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpCultureUtilityLine)
            {
                EgSettings.CEgSettings eLayerSettings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
                eLayerSettings.GetBoolean(strSectionName + "LC_UTILITY_POST_LINE", ref bPostLine);

                int iLineWidth = 0;
                eLayerSettings.GetInteger(strSectionName + "LC_UTILITY_LINE_WIDTH", ref iLineWidth);
                // Note: This will (re)pick up the palette dependent colors for all 
                //       utility labeled polyline features.
                if (bPostLine)
                {
                    m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer, m_fInfo.Name, iLineWidth);
                }

                // This 'POLYLINE' layer is labeled with the name and colors 
                // of the polyline feature itself.
                IRgbColor pRGB = new RgbColorClass();
                double textHeight = 0.8;    // [0.8]
                EgDispLabel.E_LINE_PLACE ePlace = EgDispLabel.E_LINE_PLACE.eInline;
                GetTextColorHeight(ref pRGB, ref textHeight);
                string sLabelExpression = "[CultName]";
                string sLabelName = "lc_utility_label";
                EgDispLabel labels = new EgDispLabel();
                labels.LinePlacement = ePlace;
                labels.TextColor = pRGB;
                labels.TextSize = (int)(textHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                labels.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePolyline,
                    sLabelExpression, sLabelName, iScale, true);
            }// if (m_baseSetting.eShpFileLayer == eShpCultureUtilityLine)

            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpCultureMiscLine)
            {
                EgSettings.CEgSettings eLayerSettings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
                eLayerSettings.GetBoolean(strSectionName + "LC_MISC_POST_LINE", ref bPostLine);

                int iLineWidth = 0;
                eLayerSettings.GetInteger(strSectionName + "LC_MISC_LINE_WIDTH", ref iLineWidth);
                // Note: This will (re)pick up the palette dependent colors for all 
                //       miscellaneous labeled polyline features.
                if (bPostLine)
                {
                    m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer, m_fInfo.Name, iLineWidth);
                }

                bool bPolyFill = false;
                // Read here but not used further in this method.
                eLayerSettings.GetBoolean(strSectionName + "LC_MISC_COLORFILL_CHECK", ref bPolyFill);

                // This 'POLYLINE' layer is labeled with the name and colors 
                // of the polyline feature itself.
                IRgbColor pRGB = new RgbColorClass();
                double textHeight = 0.8;    // [0.8]
                EgDispLabel.E_LINE_PLACE ePlace = EgDispLabel.E_LINE_PLACE.eInline;
                GetTextColorHeight(ref pRGB, ref textHeight);
                string sLabelExpression = "[CultName]";
                string sLabelName = "lc_misc_label";
                EgDispLabel labels = new EgDispLabel();
                labels.LinePlacement = ePlace;
                labels.TextColor = pRGB;
                labels.TextSize = (int)(textHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                labels.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePolyline,
                    sLabelExpression, sLabelName, iScale, true);
            }//if (m_baseSetting.eShpFileLayer == eShpCultureMiscLine)
        }

        /// <summary> Get the color and heights for the label. </summary>
        /// <param name="rgbColor"> </param>
        /// <param name="textHeight"> </param>
        private void GetTextColorHeight(ref IRgbColor rgbColor, ref double textHeight)
        {
            EgSettings.CEgSettings pSetting = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
            System.Collections.Generic.List<string> pListData = new System.Collections.Generic.List<string>();
            pSetting.GetListString(m_baseSetting.sPost + "\\CHOSEN_LIST_ITEMS", pListData);
            // With an empty list both ref arguments are left exactly as the caller passed them.
            if (pListData.Count > 0)
            {
                string strTemp = pListData[0];

                int iTextColor = 0;
                // If TEXT_COLOR is missing the colour index falls back to 0.
                if (!pSetting.GetInteger(m_baseSetting.sPost + "\\" + strTemp + "\\TEXT_COLOR",
                    ref iTextColor))
                {
                    iTextColor = 0;
                }

                rgbColor = EgColor.GetRGBColor(iTextColor);

                // The fallback of 0.025 is used only when the key is missing, not when the list is
                // empty.
                if (!pSetting.GetDouble(m_baseSetting.sPost + "\\" + strTemp + "\\TEXT_HEIGHT",
                        ref textHeight))
                {
                    textHeight = 0.025;
                }
            }
        }
    }
}
