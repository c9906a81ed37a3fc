/*
 * Styles one planning layer according to the shape-file layer kind of the base setting, and leaves
 * any other kind untouched. Block polygons get 50 percent transparency plus color, width, fill and
 * boundary from the settings. Block text points get a tiny marker and a multi-line label. Site
 * points get either the PLAN_SITE symbol with a label or a tiny marker. Label text comes from the
 * inherited BuildTextExpression, whose item IDs this class maps to fields in
 * FindSingleTextExpressString. Label color and height come from the first chosen item through the
 * two private helpers. At the eTemplate level every label gets a minimum scale of 500000 instead
 * of 0.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SysaRix;
using EgExtensionCommon;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;

namespace CybeVex
{
    /// <summary>
    /// Styles planning layers: block polygons, block text points and site symbols with their
    /// labels.
    /// </summary>
    class EgLayerPlanConverter : EgLayerConverter
    {
        private bool m_bESRISymbolPopulated;
        public bool ESRISymbolPopulated
        {
            get { return m_bESRISymbolPopulated; }
            set { m_bESRISymbolPopulated = value; }
        }
        EgDispWellSymbol m_pPetroSym;
        public EgDispWellSymbol PetroSym
        {
            get { return m_pPetroSym; }
            set { m_pPetroSym = value; }
        }

        public override void Convert()
        {
            // Passed to each AddLabelToLayer call in this method, so outside the eTemplate level
            // the labels get 0 here.
            int nMinScale = 0;
            if (m_eTempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
            {
                nMinScale = 500000;
            }

            EgSettings.CEgSettings layerSetting = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
            // Convert reads its keys under sPost\sUSet\, while the helpers below read theirs under
            // sPost\ without sUSet, so the two groups of settings live at different depths.
            string strSetting = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";

            // If the POST_SYMBOL setting is missing, the site symbol is shown.
            bool bPostSymbol = false;
            if (!layerSetting.GetBoolean(strSetting + "POST_SYMBOL", ref bPostSymbol))
            {
                bPostSymbol = true;
            }

            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpPlanBlock)
            { //PlanBlockLayer
                // Unlike POST_SYMBOL, the results of these three reads are not checked, so
                // whatever the getters leave in nWidth, bBoundary and bFill is used as it stands.
                int nWidth = 0;
                layerSetting.GetInteger(strSetting + "WIDTH", ref nWidth);
                bool bBoundary = false;
                layerSetting.GetBoolean(strSetting + "PLOT_BOUNDARY", ref bBoundary);
                bool bFill = false;
                layerSetting.GetBoolean(strSetting + "LEASE_COLOR_FILL", ref bFill);

                // The layer must implement ILayerEffects, because eff is used without a null
                // check.
                ILayerEffects eff = m_geoFeatureLayer as ILayerEffects;
                // Half transparency lets lower layers show through filled blocks.
                eff.Transparency = 50;
                this.m_dispSettings.AssignLayerColorAndWidthForPolygon(m_geoFeatureLayer, m_fInfo.Name, nWidth, bFill, bBoundary);

            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpPlanBlockText)
            { //PlanBlockTextLayer
                // A 0.01-size marker leaves the point nearly invisible, so the layer shows mainly
                // its labels.
                ISimpleMarkerSymbol pMarkerSym = new SimpleMarkerSymbolClass();
                pMarkerSym.Size = 0.01;
                // The layer must already carry an ISimpleRenderer, because the cast result is used
                // without a check.
                ISimpleRenderer pSimpleRenderer = m_geoFeatureLayer.Renderer as ISimpleRenderer;
                pSimpleRenderer.Symbol = (ISymbol)pMarkerSym;
                string strLabelID = "planBlock_label";

                // Builds the label from the chosen items, one per line, using
                // FindSingleTextExpressString for the field of each item.
                string strExpression = BuildTextExpression("CHOSEN_LIST_ITEMS", "&vbnewline&", "vbnewline&");

                EgDispLabel pLabel = new EgDispLabel();
                IRgbColor pTextColor = new RgbColorClass();
                double dHeight = 0.2;
                // Both values are replaced only when CHOSEN_LIST_ITEMS has at least one entry;
                // otherwise the new RgbColorClass and the 0.2 default reach the label.
                GetTextColorHeight(ref pTextColor, ref dHeight);


                pLabel.TextColor = pTextColor;
                // Converts the height in inches to whole points and rounds by adding 0.5 before
                // truncating. At 72 points per inch, 0.2 gives 14.4 + 0.5 = 14.9, which becomes
                // 14.
                pLabel.TextSize = (int)(dHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                // Only block text follows PLAN_VER_LOC; the string is turned into a placement by
                // the inherited GetPointPlace.
                string sLabelPlacement = CalculatePlanTextPosition();

                pLabel.PointPlacement = GetPointPlace(sLabelPlacement);
                pLabel.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePoint, strExpression, strLabelID, nMinScale, true);
            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpPlanSite)
            { //PlanSiteLayer

                if (bPostSymbol)
                {
                    ISimpleRenderer pSimpleRenderer = m_geoFeatureLayer.Renderer as ISimpleRenderer;
                    // m_pPetroSym must be set through PetroSym before Convert is called; this
                    // class never creates it.
                    pSimpleRenderer.Symbol = (ISymbol)(m_pPetroSym.GetSymbol("PLAN_SITE"));

                    // Colors the site symbol by the layer's file name once the symbol is on the
                    // renderer.
                    m_dispSettings.AssignLayerColorForMultiLayerSymbol(m_geoFeatureLayer, m_fInfo.Name);

                    // Site labels read SYMTXT_CHOSEN_TEXTS, the same list
                    // GetPlanSiteTextColorHeight styles from, so label content and style follow
                    // one list.
                    string strExpression = BuildTextExpression("SYMTXT_CHOSEN_TEXTS", "&vbnewline&", "vbnewline&");

                    string strLabelID = "planSite_label";
                    EgDispLabel pLabel = new EgDispLabel();
                    IRgbColor pTextColor = new RgbColorClass();
                    double dHeight = 0.2;
                    GetPlanSiteTextColorHeight(ref pTextColor, ref dHeight);
                    pLabel.TextColor = pTextColor;
                    pLabel.TextSize = (int)(dHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                    // Site labels always sit below center, whatever PLAN_VER_LOC says.
                    pLabel.PointPlacement = EgDispLabel.E_POINT_PLACE.eBelowCenter;
                    pLabel.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePoint, strExpression, strLabelID, nMinScale, true);

                }
                else
                {
                    // With the symbol turned off, a near-invisible marker stands in and no label
                    // is added.
                    ISimpleMarkerSymbol pMarkerSym = new SimpleMarkerSymbolClass();
                    pMarkerSym.Size = 0.01;
                    ISimpleRenderer pSimpleRenderer = m_geoFeatureLayer.Renderer as ISimpleRenderer;
                    pSimpleRenderer.Symbol = (ISymbol)pMarkerSym;
                }

            }

        }

        /// <summary>
        /// Uses the first chosen item's TEXT_COLOR and TEXT_HEIGHT; with no items chosen the
        /// caller's values stay as they were.
        /// </summary>
        private void GetTextColorHeight(ref IRgbColor rgbColor, ref double textHeight)
        {
            EgSettings.CEgSettings layerSetting = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
            List<string> textElementList = new List<string>();
            // The list is read fresh on each call, so changes to the settings between calls are
            // picked up.
            layerSetting.GetListString(m_baseSetting.sPost + "\\CHOSEN_LIST_ITEMS", textElementList);
            if (textElementList.Count > 0)
            {
                string strID = textElementList[0];

                int nColor = 0;
                // A missing TEXT_COLOR falls back to the color value 0 before conversion through
                // EgColor.GetRGBColor.
                if (layerSetting.GetInteger(m_baseSetting.sPost + "\\" + strID + "\\TEXT_COLOR", ref nColor) == false)
                {
                    nColor = 0;
                }
                rgbColor = EgColor.GetRGBColor(nColor);

                // A missing height is forced to 0.2 even if the caller passed some other starting
                // value.
                if (layerSetting.GetDouble(m_baseSetting.sPost + "\\" + strID + "\\TEXT_HEIGHT", ref textHeight) == false)
                {
                    textHeight = 0.2;
                }
            }
        }
        /// <summary>
        /// Works like GetTextColorHeight but reads SYMTXT_CHOSEN_TEXTS and the SYMTXT_COLOR and
        /// SYMTXT_HEIGHT keys. Only the first listed item styles the whole site label, and with an
        /// empty list the caller's values stay.
        /// </summary>
        private void GetPlanSiteTextColorHeight(ref IRgbColor rgbColor, ref double textHeight)
        {
            EgSettings.CEgSettings layerSetting = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
            List<string> textElementList = new List<string>();
            layerSetting.GetListString(m_baseSetting.sPost + "\\SYMTXT_CHOSEN_TEXTS", textElementList);
            if (textElementList.Count > 0)
            {
                string strID = textElementList[0];

                int nColor = 0;
                if (layerSetting.GetInteger(m_baseSetting.sPost + "\\" + strID + "\\SYMTXT_COLOR", ref nColor) == false)
                {
                    nColor = 0;
                }
                rgbColor = EgColor.GetRGBColor(nColor);

                if (layerSetting.GetDouble(m_baseSetting.sPost + "\\" + strID + "\\SYMTXT_HEIGHT", ref textHeight) == false)
                {
                    textHeight = 0.2;
                }
            }
        }
        /// <summary>
        /// Any PLAN_VER_LOC value other than TOP, including a missing one, places the text at
        /// BOTTOM_CENTER.
        /// </summary>
        private string CalculatePlanTextPosition()
        {
            EgSettings.CEgSettings layerSetting = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

            string sPlacement = "BOTTOM_CENTER";
            string sLocation = "";
            layerSetting.GetString(m_baseSetting.sPost + "\\PLAN_VER_LOC", ref sLocation);
            // The comparison is exact and case-sensitive, so "top" also falls through to
            // BOTTOM_CENTER.
            if (sLocation == "TOP")
                sPlacement = "TOP_CENTER";
            else if (sLocation == "BOTTOM")
                sPlacement = "BOTTOM_CENTER";

            return sPlacement;
        }
        /// <summary>
        /// Maps a setting item ID to its label field; an unknown ID gives an empty string.
        /// </summary>
        protected override string FindSingleTextExpressString(string strID)
        {
            string strExpression = "";
            // Each ID is compared exactly and case-sensitively, so an ID has to match one of these
            // strings character for character to get a field.
            if (strID == "PLAN_CTRL_CODE")
            {
                strExpression = "[PlanCode]";
            }
            else if (strID == "PLAN_OPERATOR")
            {
                strExpression = "[Operator]";
            }
            else if (strID == "PLAN_RECEIVED_DATE")
            {
                strExpression = "[ReceivDate]";
            }
            else if (strID == "PLAN_SURF_LEASE")
            {
                strExpression = "[SurfLease]";
            }
            else if (strID == "PLAN_BOTT_LEASE")
            {
                strExpression = "[BottLease]";
            }
            else if (strID == "PLAN_TYPE_CODE")
            {
                strExpression = "[PlanType]";
            }
            else if (strID == "PLAN_CTRL_NUMBER")
            {
                strExpression = "[CtrlNum]";
            }
            else if (strID == "PLAN_SITE_NAME")
            {
                strExpression = "[SiteName]";
            }
            else if (strID == "PLAN_SITE_TYPE")
            {
                strExpression = "[SiteType]";
            }
            else if (strID == "PLAN_SITE_CANCEL_DATE")
            {
                strExpression = "[CancelDate]";
            }
            else if (strID == "PLAN_SYM_TYPE_CODE")
            {
                // This symbol-text ID shares its field with PLAN_SITE_TYPE, and PLAN_SYM_OPEARTOR
                // shares [Operator] with PLAN_OPERATOR, so block and site labels can show the same
                // data.
                strExpression = "[SiteType]";
            }
            else if (strID == "PLAN_SYM_OPEARTOR")
            {
                strExpression = "[Operator]";
            }
            else if (strID == "PLAN_CTRL_CODE_NUM")
            {
                // Control number and plan code are joined with no separator.
                strExpression = "[CtrlNum]&[PlanCode]";
            }
            else
            {
                strExpression = "";
            }

            return strExpression;
        }

    }

}
