/*
 * Styles a unit polygon layer. Width, boundary and fill flags are read under sPost\sUSet, the
 * layer is drawn at 50 percent transparency, and color and width go to the display settings. A
 * polygon label is then built from the unit number and name, according to two flags, by
 * GetTextExpressionColorHeight, which also supplies the label's color and height. When neither
 * flag is set, no label is added.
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
    class EgLayerUnitConverter : EgLayerConverter
    {
        #region public member functions

        public override void Convert()
        {
            // get setting
            CEgSettings es = this.m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

            int iLineWidth = 0;
            // Keys are looked up under sPost\sUSet; for example, sPost "P" and sUSet "U" give
            // "P\U\WIDTH".
            string sIDRoot = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
            es.GetInteger(sIDRoot + "WIDTH", ref iLineWidth);
            bool bPlotBound = false;
            es.GetBoolean(sIDRoot + "PLOT_BOUNDARY", ref bPlotBound);
            bool bLeaseColorFill = false;
            es.GetBoolean(sIDRoot + "LEASE_COLOR_FILL", ref bLeaseColorFill);

            // set the layer transparency
            ILayerEffects iLayerEffects = (ILayerEffects)this.m_geoFeatureLayer;
            // A value of 50 draws the fill half see-through; the layer must implement
            // ILayerEffects or the cast throws.
            iLayerEffects.Transparency = 50;

            // assign color and width
            m_dispSettings.AssignLayerColorAndWidthForPolygon(this.m_geoFeatureLayer, this.m_fInfo.Name, iLineWidth, bLeaseColorFill, bPlotBound);

            // create label (unit number and unit name)
            string textExpression = "";
            string strLabelName = "unit_label";
            EgDispLabel label = new EgDispLabel();

            ESRI.ArcGIS.Display.IRgbColor color = new ESRI.ArcGIS.Display.RgbColorClass();
            double textHeight = 0.20;
            GetTextExpressionColorHeight(ref textExpression, ref color, ref textHeight);
            // An empty expression means both posting flags are off, so the layer stays unlabelled.
            if (textExpression != "")
            {
                label.TextColor = color;
                label.TextSize = (int)(textHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                int min_scale = 0;
                // Only the eTemplate level passes 500000 as the label scale limit; every other
                // template level passes 0.
                if (m_eTempLevel == EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
                    min_scale = 500000;
                label.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePolygon, textExpression, strLabelName, min_scale, true);
            }

        }

        /// <summary>
        /// The expression, color and height are all read from keys directly under sPost. The
        /// expression is reset to "" first, so it stays "" when nothing is to be posted.
        /// </summary>
        private void GetTextExpressionColorHeight(ref string strExpression, ref IRgbColor rgbColor, ref double textHeight)
        {
            // set defaults
            strExpression = "";

            // get setting
            CEgSettings es = this.m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

            Boolean bPostName = false;
            Boolean bPostNum = false;
            // A missing POST_UNIT_NAME means names are posted, while a missing POST_UNIT_NUMBER
            // means numbers are not.
            if (!es.GetBoolean(m_baseSetting.sPost + "\\" + "POST_UNIT_NAME", ref bPostName))
                bPostName = true;
            if (!es.GetBoolean(m_baseSetting.sPost + "\\" + "POST_UNIT_NUMBER", ref bPostNum))
                bPostNum = false;

            // Both flags give the number above the name on two lines, one flag gives that single
            // field, and neither gives "".
            if (bPostName && bPostNum)
                strExpression += "[UnitNum]&vbnewline&[UnitName]";
            else if (bPostNum)
                strExpression += "[UnitNum]";
            else if (bPostName)
                strExpression += "[UnitName]";


            int iColor = 0;
            if (!es.GetInteger(m_baseSetting.sPost + "\\" + "UNIT_TEXT_COLOR", ref iColor))
                iColor = 0;
            rgbColor = EgColor.GetRGBColor(iColor);


            string strTextHeight = "";
            if (!es.GetString(m_baseSetting.sPost + "\\" + "UNIT_TEXT_HEIGHT", ref strTextHeight))
                textHeight = 0.2;
            else
                textHeight = System.Convert.ToDouble(strTextHeight);
        }



        #endregion // member functions


    }
}
