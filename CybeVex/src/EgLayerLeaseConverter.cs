/*
 * Styles the lease shapefiles by layer kind. The boundary polygon layer gets width, gray-bounds
 * and fill settings and is made visible. The lease text layer gets a label built from the chosen
 * item IDs through the base BuildTextExpression and FindSingleTextExpressString. The LeText layer
 * labels the ready-made LeaseText field. Both text layers hide their point markers and take label
 * color, height and placement from the settings of the first chosen item, resolved by
 * GetLeaseTextPositionColorHeight.
 */
using System;
using System.Text;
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
    class EgLayerLeaseConverter : EgLayerConverter
    {
        #region public member functions

        /// <summary>
        /// Only eShpLease, eShpLeaseText and eShpLeText are handled; any other layer kind passes
        /// through with no change.
        /// </summary>
        public override void Convert()
        {
            // get setting
            CEgSettings es = this.m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpLease)
            {
                // convert
                int iLineWidth = 0;
                // Width and gray-bounds keys sit directly under sPost, while LEASE_COLOR_FILL
                // lives under sPost\sUSet, so the two roots must not be merged.
                string sIDRoot = m_baseSetting.sPost + "\\";
                es.GetInteger(sIDRoot + "LEASE_BOUND_WIDTH", ref iLineWidth);
                bool bGrays = false; // by default
                // bGrays goes in the argument position that the block, prospect and unit
                // converters fill with their PLOT_BOUNDARY value.
                es.GetBoolean(sIDRoot + "REGULAR_LEASE_BOUNDS", ref bGrays); // memo setting
                bool bLeaseColorFill = false;
                es.GetBoolean(sIDRoot + m_baseSetting.sUSet + "\\" + "LEASE_COLOR_FILL", ref bLeaseColorFill);

                // assign color and width
                m_dispSettings.AssignLayerColorAndWidthForPolygon(this.m_geoFeatureLayer, this.m_fInfo.Name, iLineWidth, bLeaseColorFill, bGrays);

                // this layer should be visible
                ILayer iLeaseLayer = (ILayer)this.m_geoFeatureLayer;
                // The boundary layer is forced visible after styling, whatever its state was
                // before.
                iLeaseLayer.Visible = true;
            }

            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpLeaseText)
            {
                // the user setting
                Boolean bLeaseText = false;
                string sIDRootU = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                // The return value is ignored, so posting stays off unless the call writes true.
                es.GetBoolean(sIDRootU + "POST_TEXT", ref bLeaseText); // post text


                // by default, do not show the point
                ISimpleMarkerSymbol simpPoint = new SimpleMarkerSymbolClass();
                // Point anchors are drawn at 0.10, larger than the 0.001 used for the LeText layer
                // below.
                simpPoint.Size = 0.10;
                ISimpleRenderer simpRenderer = this.m_geoFeatureLayer.Renderer as ISimpleRenderer;
                simpRenderer.Symbol = simpPoint as ISymbol;

                // With POST_TEXT off, the markers are still shrunk but no label is added.
                if (bLeaseText == true)
                {
                    // get expression
                    string textExpression = BuildTextExpression("CHOSEN_LIST_ITEMS", @"&vbnewline&", @"vbnewline&");
                    // The expression is "" when the list is empty or none of its IDs is known to
                    // FindSingleTextExpressString, and then no label is added.
                    if (textExpression != "")
                    {
                        string strLabelName = "lease_label";
                        EgDispLabel label = new EgDispLabel();

                        string strTextPlace = "TOP_CENTER";
                        ESRI.ArcGIS.Display.IRgbColor color = new ESRI.ArcGIS.Display.RgbColorClass();
                        double textHeight = 0.20;
                        // The helper first resets the placement to "". If the chosen list is empty
                        // it stays "", GetPointPlace turns it into eBelowCenter, and color and
                        // height keep the values set just above.
                        GetLeaseTextPositionColorHeight(ref strTextPlace, ref color, ref textHeight);

                        label.TextColor = color;
                        label.TextSize = (int)(textHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                        // Only PointPlacement is set in this branch; PointPlacementMethod keeps
                        // the value EgDispLabel starts with, unlike the LeText branch.
                        label.PointPlacement = this.GetPointPlace(strTextPlace);
                        int min_scale = 0;
                        if (m_eTempLevel == EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
                            min_scale = 500000;
                        label.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePoint, textExpression, strLabelName, min_scale, true);
                    }
                }
            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpLeText)
            {
                // by default, do not show the point
                ISimpleMarkerSymbol simpPoint = new SimpleMarkerSymbolClass();
                // This marker is shrunk to 0.001 so that only the LeaseText label shows.
                simpPoint.Size = 0.001;
                ISimpleRenderer simpRenderer = this.m_geoFeatureLayer.Renderer as ISimpleRenderer;
                simpRenderer.Symbol = simpPoint as ISymbol;

                // create lease text from operator, bonus, lease status and sale name
                string strLabelExpression = @"[LeaseText]";

                string strLabelName = "LeaseText";
                EgDispLabel label = new EgDispLabel();

                string strTextPlace = "TOP_CENTER";
                ESRI.ArcGIS.Display.IRgbColor color = new ESRI.ArcGIS.Display.RgbColorClass();
                double textHeight = 0.20;
                // LeText labels share their placement, color and height with the chosen-list text,
                // all taken from the first chosen item.
                GetLeaseTextPositionColorHeight(ref strTextPlace, ref color, ref textHeight);
                label.TextColor = color;
                label.TextSize = (int)(textHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                // The placement method is set to around-point so that the GetPointPlace position
                // below takes effect.
                label.PointPlacementMethod = esriOverposterPointPlacementMethod.esriAroundPoint;
                label.PointPlacement = this.GetPointPlace(strTextPlace);
                int min_scale = 0;
                if (m_eTempLevel == EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
                    min_scale = 500000;
                label.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePoint, strLabelExpression, strLabelName, min_scale, true);
            }

        }

        /// <summary>
        /// All three outputs are read from keys under sPost\&lt;first chosen ID&gt;. The placement
        /// is cleared to "" before anything is read, so an empty chosen list leaves it "" while
        /// color and height stay as the caller set them.
        /// </summary>
        private void GetLeaseTextPositionColorHeight(ref string strTextPlace, ref IRgbColor rgbColor, ref double textHeight)
        {
            // set defaults
            strTextPlace = "";

            // get setting
            CEgSettings es = this.m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

            // find first item in lease label setting
            List<string> lItems = new List<string>();
            // This is the same CHOSEN_LIST_ITEMS list that BuildTextExpression reads, so the first
            // item that decides the style is also the first candidate for the label text.
            es.GetListString(m_baseSetting.sPost + "\\" + "CHOSEN_LIST_ITEMS", lItems);
            if (lItems.Count > 0)
            {
                string strFirstLeaseInfo = lItems[0];
                // get the text color
                int iColor = 0;
                // For example, a first item OPERATOR reads sPost\OPERATOR\TEXT_COLOR, and a
                // missing value falls back to color index 0.
                if (!es.GetInteger(m_baseSetting.sPost + "\\" + strFirstLeaseInfo + "\\" + "TEXT_COLOR", ref iColor))
                    iColor = 0;
                rgbColor = EgColor.GetRGBColor(iColor);

                // get text height
                if (!es.GetDouble(m_baseSetting.sPost + "\\" + strFirstLeaseInfo + "\\" + "TEXT_HEIGHT", ref textHeight))
                    textHeight = 0.20;

                // get the vertical and horizontal location
                string verLoc = "";
                // A missing vertical setting counts as TOP, and a missing horizontal setting
                // (below) counts as CENTER.
                if (!es.GetString(m_baseSetting.sPost + "\\" + strFirstLeaseInfo + "\\" + "LEASE_PROP_BLOCK_VER_LOC", ref verLoc))
                    verLoc = "TOP"; // top
                string horLoc = "";
                if (!es.GetString(m_baseSetting.sPost + "\\" + strFirstLeaseInfo + "\\" + "LEASE_PROP_BLOCK_HOR_LOC", ref horLoc))
                    horLoc = "CENTER"; // center

                // The two settings combine into a placement name; for example, BOTTOM with LEFT
                // gives BOTTOM_LEFT, which GetPointPlace maps to eAboveRight. Any other pair, such
                // as a vertical value of CENTER, gives TOP_CENTER.
                if (verLoc == "TOP" && horLoc == "LEFT")
                    strTextPlace = "TOP_LEFT";
                else if (verLoc == "TOP" && horLoc == "CENTER")
                    strTextPlace = "TOP_CENTER";
                else if (verLoc == "TOP" && horLoc == "RIGHT")
                    strTextPlace = "TOP_RIGHT";
                else if (verLoc == "BOTTOM" && horLoc == "LEFT")
                    strTextPlace = "BOTTOM_LEFT";
                else if (verLoc == "BOTTOM" && horLoc == "CENTER")
                    strTextPlace = "BOTTOM_CENTER";
                else if (verLoc == "BOTTOM" && horLoc == "RIGHT")
                    strTextPlace = "BOTTOM_RIGHT";
                else
                    strTextPlace = "TOP_CENTER";
            }
        }


        /// <summary>
        /// IDs are matched exactly and case-sensitively, and an unknown ID returns "" so that
        /// BuildTextExpression drops it. The fragments use &amp; to join fields, quoted literals
        /// and Space(1); for example, BONUS/ACRES yields "$"&amp;[BidPerAcre]&amp;"/A".
        /// </summary>
        protected override string FindSingleTextExpressString(string strID)
        {
            string strText = "";
            // Each LESSEE_&_PERCENTn ID, with n from 1 to 10, pairs the matching two-digit Lessee
            // and Less_pct fields with one space between them.
            if (strID == "OPERATOR")
                strText = "[OpName]";
            else if (strID == "BONUS")
                strText = "\"$\"&[Bid]";
            else if (strID == "STATUS")
                strText = "[Status]";
            else if (strID == "TERM_DATE")
                strText = "[TermDate]";
            else if (strID == "LEASE_ID")
                strText = "[LeaseNum]";
            else if (strID == "ACRES")
                strText = "[Acreage]";
            else if (strID == "MINERAL")
                strText = "[Mineral]";
            else if (strID == "BONUS/ACRES")
                strText = "\"$\"&[BidPerAcre]&\"/A\"";
            else if (strID == "SALE_DATE")
                strText = "[SaleDate]";
            else if (strID == "SALE_NAME")
                strText = "\"SALE \"&[SaleName]";
            else if (strID == "EXPIRATION_DATE")
                strText = "[ExpDate]";
            else if (strID == "EFFECTIVE_DATE")
                strText = "[EffDate]";
            else if (strID == "STATUS_DATE")
                strText = "[StatusDate]";
            else if (strID == "LESSEE_&_PERCENT1")
                strText = "[Lessee01]&Space(1)&[Less01_pct]";
            else if (strID == "LESSEE_&_PERCENT2")
                strText = "[Lessee02]&Space(1)&[Less02_pct]";
            else if (strID == "LESSEE_&_PERCENT3")
                strText = "[Lessee03]&Space(1)&[Less03_pct]";
            else if (strID == "LESSEE_&_PERCENT4")
                strText = "[Lessee04]&Space(1)&[Less04_pct]";
            else if (strID == "LESSEE_&_PERCENT5")
                strText = "[Lessee05]&Space(1)&[Less05_pct]";
            else if (strID == "LESSEE_&_PERCENT6")
                strText = "[Lessee06]&Space(1)&[Less06_pct]";
            else if (strID == "LESSEE_&_PERCENT7")
                strText = "[Lessee07]&Space(1)&[Less07_pct]";
            else if (strID == "LESSEE_&_PERCENT8")
                strText = "[Lessee08]&Space(1)&[Less08_pct]";
            else if (strID == "LESSEE_&_PERCENT9")
                strText = "[Lessee09]&Space(1)&[Less09_pct]";
            else if (strID == "LESSEE_&_PERCENT10")
                strText = "[Lessee10]&Space(1)&[Less10_pct]";
            else
                strText = "";

            return strText;
        }

        #endregion // public member functions
    }
}
