/*
 * Styles a water-depth contour layer and labels each line with its depth. Line width comes from
 * WD_LINEWIDTH under the post's folder. GetTextColorHeight reads the label colour and height,
 * falling back to colour 0 and 0.06 inches.
 */
using System;
using System.Text;
using ESRI.ArcGIS.Geodatabase;
using EgExtensionCommon;
using SysaRix;

namespace CybeVex
{
    class EgLayerWaterdepthConverter : EgLayerConverter
    {
        public override void Convert()
        {
            EgSettings.CEgSettings pLayerSettings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
            int nLineWidth = 0;
            string sBasePath = string.Format("{0}\\", m_baseSetting.sPost);
            pLayerSettings.GetInteger(sBasePath + "WD_LINEWIDTH", ref nLineWidth);
            m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer, m_fInfo.Name, nLineWidth);

            string strTextFormat = "";
            pLayerSettings.GetString(sBasePath + "WD_FEET_SUFFIX", ref strTextFormat);

            //build the expression string;
            string strExpression = "[WaterDepth]& \" \"&\"" + strTextFormat + "\"";
            string strLabelClassName = "waterDepth_label";

            //Gets Text color, height.
            EgDispLabel pDispLabel = new EgDispLabel();

            ESRI.ArcGIS.Display.IRgbColor pLabelColor = new ESRI.ArcGIS.Display.RgbColorClass();
            // Fallback height in inches when WD_TEXT_HEIGHT is absent. Adding 0.5 before
            // truncation then rounds it to whole points.
            double dTextHeight = 0.06;
            GetTextColorHeight(ref pLabelColor, ref dTextHeight);
            pDispLabel.TextColor = pLabelColor;
            pDispLabel.TextSize = (int)(dTextHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);

            int nMinScale = 0;
            // The eTemplate level hides labels beyond 1:500000; other levels keep 0, meaning no
            // scale limit.
            if (m_eTempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate) nMinScale = 500000;
            pDispLabel.AddLabelToLayer(
                m_geoFeatureLayer,
                EgDispLabel.E_EG_SHAPE_TYPE.ePolyline,
                strExpression,
                strLabelClassName,
                nMinScale);
        }

        private void GetTextColorHeight(ref ESRI.ArcGIS.Display.IRgbColor rgbColor, ref double textHeight)
        {
            //Gets Text color, height.
            EgSettings.CEgSettings pLayerSettings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
            int nColor = 0;
            if (false == pLayerSettings.GetInteger(m_baseSetting.sPost + "\\WD_TEXT_COLOR", ref nColor)) nColor = 0; //default is black;

            rgbColor = EgColor.GetRGBColor(nColor);
            // On a false return the height is reset to 0.06, matching the value Convert starts
            // with.
            if (false == pLayerSettings.GetDouble(m_baseSetting.sPost + "\\WD_TEXT_HEIGHT", ref textHeight)) textHeight = 0.06;
        }
    }
}
