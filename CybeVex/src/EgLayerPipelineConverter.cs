/*
 * Styles a pipeline feature layer from stored settings and optionally labels it. Convert reads a
 * line width and applies it with the layer color. It then asks the base class for a label
 * expression over the chosen list items, joined with a space. When that expression is not empty,
 * it takes the label color and height from the first chosen item and attaches a label layer.
 * FindSingleTextExpressString translates each item ID into a bracketed field reference and returns
 * an empty string for unknown IDs.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Display;
using SysaRix;
using EgExtensionCommon;
using EgSettings;

namespace CybeVex
{
    class EgLayerPipelineConverter : EgLayerConverter
    {
        public override void Convert()
        {
            EgSettings.CEgSettings setting = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
            int lineWidth = 0;
            // The key becomes sPost\sUSet\WIDTH. lineWidth starts at 0, and the result of
            // GetInteger is not checked.
            string sline = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
            setting.GetInteger(sline + "WIDTH", ref lineWidth);
            m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer, m_fInfo.Name,lineWidth);           
            
           string expression = BuildTextExpression("CHOSEN_LIST_ITEMS", "&\" \"&", "");

            // An empty expression means no label text, so no label layer is created.
            if (expression != "")
            {
                string annoLyrName = "pipeline_label";
                EgDispLabel dispLabel = new EgDispLabel();
                IRgbColor textColor = new RgbColor();
                // 0.025 survives only when no chosen item exists. If an item exists but lacks
                // TEXT_HEIGHT, the helper replaces it with 0.2.
                double textHeight = 0.025;
                GetPipelineTextPositionColorHeight(ref textColor, ref textHeight);
                dispLabel.TextColor = textColor;
                // The cast truncates, so adding 0.5 first rounds non-negative sizes to the nearest
                // whole number. For example, a product of 1.8 becomes 2.3 and then 2, while 1.4
                // becomes 1.9 and then 1.
                dispLabel.TextSize = (int)(textHeight * CEgConstant.C_POINTS_PER_INCH + .5);
                int minRange = 0;
                // Only the eTemplate level limits labels by scale; every other level passes
                // zero.
                if(m_eTempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
                {
                    minRange = 500000;
                }
                dispLabel.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePolyline, expression, annoLyrName, minRange, true);
            }
        }

        /// <summary>
        /// Only the first chosen list item supplies text settings. With an empty list, both ref
        /// arguments keep the values the caller passed in.
        /// </summary>
        private void GetPipelineTextPositionColorHeight(ref IRgbColor rgbColor, ref double textHeight)
        {
            EgSettings.CEgSettings setting = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);           
            List<string> chosenListItem = new List<string>();
            setting.GetListString(m_baseSetting.sPost + "\\CHOSEN_LIST_ITEMS", chosenListItem);
            if(chosenListItem.Count > 0)
            {
               string chosenText =  chosenListItem[0];
                int textColor = 0;
               // A missing TEXT_COLOR falls back to 0 before conversion to an RGB color.
               if(!setting.GetInteger(m_baseSetting.sPost + "\\" + chosenText + "\\TEXT_COLOR", ref textColor))
               {
                   textColor = 0;
               }
               rgbColor = EgColor.GetRGBColor(textColor);
               if (!setting.GetDouble(m_baseSetting.sPost + "\\" + chosenText + "\\TEXT_HEIGHT", ref textHeight))
               {
                   // set default text height
                   textHeight = 0.2;
               }
            }
        }

        /// <summary>
        /// Any ID outside the six handled here yields an empty string.
        /// </summary>
        protected override string FindSingleTextExpressString(string strID)
        {
            string strText = "";
            if (strID == "SEGMENT_NUMBER")
                strText = "[SegNum]";
            else if (strID == "OPERATOR")
                strText = "[Operator]";
            else if (strID == "PROD_CODE")
                strText = "[ProdCode]";
            else if (strID == "LENGTH")
                strText = "[PipeLength]";
            else if (strID == "SIZE")
                strText = "[PipeSize]";
            else if (strID == "STATUS")
                strText = "[PipeStatus]";
            else
                strText = "";
            return strText;
        }

    }
}
