/*
 * Styles a prospect polygon layer. Width, boundary and fill flags are read under sPost\sUSet and
 * passed to the display settings, and the layer is drawn at 50 percent transparency. A polygon
 * label is then built from the chosen item IDs through the base BuildTextExpression and this
 * class's FindSingleTextExpressString. The label's color and height come from the settings of the
 * first chosen item.
 */
using System;
using System.Collections.Generic;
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
    class EgLayerProspectConverter : EgLayerConverter
    {
        #region public member functions

        public override void Convert()
        {
            // get setting
            CEgSettings es = this.m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

            int iLineWidth = 0;
            // Keys are looked up under sPost\sUSet; for example, sPost "P" and sUSet "U" give
            // "P\U\PLOT_BOUNDARY".
            string sIDRoot = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
            es.GetInteger(sIDRoot + "WIDTH", ref iLineWidth);
            bool bPlotBound = false;
            es.GetBoolean(sIDRoot + "PLOT_BOUNDARY", ref bPlotBound);
            bool bLeaseColorFill = false;
            es.GetBoolean(sIDRoot + "LEASE_COLOR_FILL", ref bLeaseColorFill);

            // set the layer transparency
            ILayerEffects iLayerEffects = (ILayerEffects)this.m_geoFeatureLayer;
            // Transparency is a percentage, so 50 draws the fill half see-through over the layers
            // beneath. The cast throws if the layer does not implement ILayerEffects.
            iLayerEffects.Transparency = 50;

            // assign color and width
            m_dispSettings.AssignLayerColorAndWidthForPolygon(this.m_geoFeatureLayer, this.m_fInfo.Name, iLineWidth, bLeaseColorFill, bPlotBound);

            // create label from the chosen prospect items
            string textExpression = BuildTextExpression("CHOSEN_LIST_ITEMS", @"&vbnewline&", @"vbnewline&");

            // An empty expression means no chosen ID is a prospect ID, and then no label is added.
            if (textExpression != "")
            {
                string strLabelName = "prospect_label";
                EgDispLabel label = new EgDispLabel();

                ESRI.ArcGIS.Display.IRgbColor color = new ESRI.ArcGIS.Display.RgbColorClass();
                double textHeight = 0.20;
                // If the chosen list is empty the helper changes nothing, so the label uses the
                // unset RgbColorClass and a height of 0.20.
                GetTextColorHeight(ref color, ref textHeight);
                label.TextColor = color;
                label.TextSize = (int)(textHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                int min_scale = 0;
                if (m_eTempLevel == EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
                    min_scale = 500000;
                // ePolygon is passed and no point placement is set, because these labels belong to
                // the polygons themselves.
                label.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePolygon, textExpression, strLabelName, min_scale, true);
            }
        }

        /// <summary>
        /// Color and height are read from keys under sPost\&lt;first chosen ID&gt;; for example,
        /// PROSPECT_NAME gives sPost\PROSPECT_NAME\TEXT_HEIGHT, which falls back to 0.20.
        /// </summary>
        private void GetTextColorHeight(ref IRgbColor rgbColor, ref double textHeight)
        {
            // get setting
            CEgSettings es = this.m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

            // find first item in prospect label setting
            List<string> lItems = new List<string>();
            es.GetListString(m_baseSetting.sPost + "\\" + "CHOSEN_LIST_ITEMS", lItems);
            if (lItems.Count > 0)
            {
                string strFirstProsInfo = lItems[0];
                // get the text color
                int iColor = 0;
                if (!es.GetInteger(m_baseSetting.sPost + "\\" + strFirstProsInfo + "\\" + "TEXT_COLOR", ref iColor))
                    iColor = 0;
                rgbColor = EgColor.GetRGBColor(iColor);

                // get text height
                if (!es.GetDouble(m_baseSetting.sPost + "\\" + strFirstProsInfo + "\\" + "TEXT_HEIGHT", ref textHeight))
                    textHeight = 0.20;
            }

        }


        /// <summary>
        /// Only the seven PROSPECT_ IDs are recognised, so lease IDs such as OPERATOR give "". For
        /// example, PROSPECT_NAME then PROSPECT_STATUS give
        /// vbnewline&amp;[ProsName]&amp;vbnewline&amp;[Status].
        /// </summary>
        protected override string FindSingleTextExpressString(string strID)
        {
            string strText = "";

            if (strID == "PROSPECT_NAME")
                strText = "[ProsName]";
            else if (strID == "PROSPECT_DISCOVERY_DATE")
                strText = "[DisDate]";
            else if (strID == "PROSPECT_PROD_YEAR")
                strText = "[ProdYear]";
            else if (strID == "PROSPECT_PROJECTED_PROD_YEAR")
                strText = "[ProjPYear]";
            else if (strID == "PROSPECT_PROD_TYPE")
                strText = "[ProdType]";
            else if (strID == "PROSPECT_STATUS")
                strText = "[Status]";
            else if (strID == "PROSPECT_OPERATOR")
                strText = "[Operator]";
            else
                strText = "";


            return strText;
        }

        #endregion // public member functions

    }
}
