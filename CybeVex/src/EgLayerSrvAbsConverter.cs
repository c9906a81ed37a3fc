/*
 * Styles one ArcGIS feature layer according to the shapefile layer kind named in m_baseSetting.
 * Convert selects a branch by that kind. Line kinds read a width and a post flag from the layer's
 * settings and, when the flag is set, pass the width and layer name to m_dispSettings. Text kinds
 * swap the renderer's symbol for a tiny marker and attach a point label built from the chosen list
 * items, with colour and height from GetTextColorHeight. FindSingleTextExpressString maps the
 * settings IDs of those items to bracketed shapefile field names. All state comes from inherited
 * fields, which must be set before Convert runs.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;

using EgSettings;
using SysaRix;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;

using EgExtensionCommon;

namespace CybeVex
{
    /// <summary>
    /// Styles survey, abstract, league and section layers; line layers get colour and width from
    /// the settings, and marker layers get a tiny point plus optional labels.
    /// </summary>
    class EgLayerSrvAbsConverter : EgLayerConverter
    {
        /// <summary>
        /// A layer kind outside the eight handled values leaves the layer untouched, since every
        /// branch is guarded by an exact enum comparison.
        /// </summary>
        public override void Convert()
        {
            // Zero means no minimum scale; the eTemplate level caps labels at 500000.
            int minScale = 0;
            // minScale reaches only AddLabelToLayer, so it affects the text branches and is
            // ignored by the line branches.
            if (m_eTempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
                minScale = 500000;

            // Every branch that uses szLabel first overwrites it with a per-family name, so the
            // empty starting value is never passed on.
            string szLabel = "";

            // Each family has two branches, a line one and a marker one, and the if/else-if pairs
            // below check the layer type independently, so at most one branch runs for any layer
            // type.
            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpSurvey)
            {
                // Settings are fetched per eLayer, while the keys are scoped per post and set:
                // with sPost "A" and sUSet "B" the width key becomes "A\B\SURVEY_LINE_WIDTH".
                EgSettings.CEgSettings pSettings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

                int lineWidth = 0;
                // The trailing backslash lets each key name be appended directly to the path.
                string keyPath = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                // A missing width or post key leaves the defaults 0 and false, and the line
                // styling is then skipped.
                pSettings.GetInteger(keyPath + "SURVEY_LINE_WIDTH", ref lineWidth);

                bool post = false;
                pSettings.GetBoolean(keyPath + "SURVEY_POST_LINE", ref post);

                if (post)
                {
                    // Only the layer name and the width are handed over; this method reads no line
                    // colour itself.
                    m_dispSettings.AssignLayerColorAndWidthForPolyline(
                        m_geoFeatureLayer, m_fInfo.Name, lineWidth);
                }
            }

            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpSurveyText)
            {
                // A 0.5 point marker keeps the point nearly invisible while still anchoring its
                // label.
                ISimpleMarkerSymbol pMarkerSym = new SimpleMarkerSymbolClass();
                pMarkerSym.Size = 0.5;

                // The layer must already have a simple renderer, because the as cast yields null
                // for any other renderer type and the next line writes through it.
                ISimpleRenderer pSimpleRenderer = m_geoFeatureLayer.Renderer as ISimpleRenderer;
                pSimpleRenderer.Symbol = pMarkerSym as ISymbol;

                // The returned string becomes the label expression passed to AddLabelToLayer, so
                // its content decides what text the label shows.
                string szProEx = BuildTextExpression("CHOSEN_LIST_ITEMS", "&vbnewline&", "vbnewline&");
                // No chosen label items gives an empty expression, and then no label is added.
                if (szProEx != "")
                {
                    szLabel = "survey_label";

                    EgDispLabel dispLabel = new EgDispLabel();
                    // These starting values matter: when no items are chosen, GetTextColorHeight
                    // leaves both arguments unchanged, so the label uses 0.025 inch and a fresh
                    // RgbColor.
                    double textHeight = 0.025;
                    IRgbColor rgbColor = new RgbColor();
                    GetTextColorHeight(ref rgbColor, ref textHeight);
                    dispLabel.TextColor = rgbColor;
                    // Inches to points, rounded: a 0.025 inch default gives (int)(1.8 + 0.5) = 2.
                    dispLabel.TextSize = (int)(textHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);

                    // Labels are placed around each point with above-centre as the preferred
                    // position, which suits the nearly invisible anchor marker.
                    dispLabel.PointPlacementMethod = esriOverposterPointPlacementMethod.esriAroundPoint;
                    dispLabel.PointPlacement = EgDispLabel.E_POINT_PLACE.eAboveCenter;

                    // The label class name differs per family (survey_label, abstract_label and so
                    // on), and minScale is 500000 only at the eTemplate level.
                    dispLabel.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePoint, szProEx, szLabel, minScale);
                }
            }

            // The abstract family repeats the survey steps with ABSTRACT_ keys and the
            // abstract_label name.
            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpAbstract)
            {
                EgSettings.CEgSettings pSettings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

                int lineWidth = 0;
                string keyPath = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                pSettings.GetInteger(keyPath + "ABSTRACT_LINE_WIDTH", ref lineWidth);

                bool post = false;
                pSettings.GetBoolean(keyPath + "ABSTRACT_POST_LINE", ref post);

                if (post)
                {
                    m_dispSettings.AssignLayerColorAndWidthForPolyline(
                        m_geoFeatureLayer, m_fInfo.Name, lineWidth);
                }
            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpAbstractText)
            {
                ISimpleMarkerSymbol pMarkerSym = new SimpleMarkerSymbolClass();
                pMarkerSym.Size = 0.5;

                ISimpleRenderer pSimpleRenderer = m_geoFeatureLayer.Renderer as ISimpleRenderer;
                pSimpleRenderer.Symbol = pMarkerSym as ISymbol;

                string szProEx = BuildTextExpression("CHOSEN_LIST_ITEMS", "&vbnewline&", "vbnewline&");
                if (szProEx != "")
                {
                    szLabel = "abstract_label";

                    EgDispLabel dispLabel = new EgDispLabel();
                    double textHeight = 0.025;
                    IRgbColor rgbColor = new RgbColor();
                    GetTextColorHeight(ref rgbColor, ref textHeight);
                    dispLabel.TextColor = rgbColor;
                    dispLabel.TextSize = (int)(textHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                    dispLabel.PointPlacementMethod = esriOverposterPointPlacementMethod.esriAroundPoint;
                    dispLabel.PointPlacement = EgDispLabel.E_POINT_PLACE.eAboveCenter;

                    dispLabel.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePoint, szProEx, szLabel, minScale);
                }
            }

            // The league family is keyed by the eShpSrvAbsBlock kinds but reads LEAGUE_ settings
            // keys, so the enum name and the key prefix differ here.
            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpSrvAbsBlock)
            {
                // These steps match the survey line branch apart from the key names.
                EgSettings.CEgSettings pSettings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

                int lineWidth = 0;
                string keyPath = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                pSettings.GetInteger(keyPath + "LEAGUE_LINE_WIDTH", ref lineWidth);

                bool post = false;
                pSettings.GetBoolean(keyPath + "LEAGUE_POST_LINE", ref post);

                if (post)
                {
                    m_dispSettings.AssignLayerColorAndWidthForPolyline(
                        m_geoFeatureLayer, m_fInfo.Name, lineWidth);
                }
            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpSrvAbsBlockText)
            {
                ISimpleMarkerSymbol pMarkerSym = new SimpleMarkerSymbolClass();
                pMarkerSym.Size = 0.5;

                ISimpleRenderer pSimpleRenderer = m_geoFeatureLayer.Renderer as ISimpleRenderer;
                pSimpleRenderer.Symbol = pMarkerSym as ISymbol;

                string szProEx = BuildTextExpression("CHOSEN_LIST_ITEMS", "&vbnewline&", "vbnewline&");
                if (szProEx != "")
                {
                    szLabel = "srvabsBlock_label";

                    EgDispLabel dispLabel = new EgDispLabel();
                    double textHeight = 0.025;
                    IRgbColor rgbColor = new RgbColor();
                    GetTextColorHeight(ref rgbColor, ref textHeight);
                    dispLabel.TextColor = rgbColor;
                    dispLabel.TextSize = (int)(textHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                    dispLabel.PointPlacementMethod = esriOverposterPointPlacementMethod.esriAroundPoint;
                    dispLabel.PointPlacement = EgDispLabel.E_POINT_PLACE.eAboveCenter;

                    dispLabel.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePoint, szProEx, szLabel, minScale);
                }
            }

            // The section family reads SRV_SECTION_ keys; only its line branch returns once the
            // width is applied.
            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpSrvAbsSection)
            {
                EgSettings.CEgSettings pSettings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

                int lineWidth = 0;
                string keyPath = m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\";
                pSettings.GetInteger(keyPath + "SRV_SECTION_LINE_WIDTH", ref lineWidth);

                bool post = false;
                pSettings.GetBoolean(keyPath + "SRV_SECTION_POST_LINE", ref post);

                if (post)
                {
                    m_dispSettings.AssignLayerColorAndWidthForPolyline(
                        m_geoFeatureLayer, m_fInfo.Name, lineWidth);
                    // Only the section line branch returns early; it is the last step of the
                    // method anyway.
                    return;
                }
            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpSrvAbsSectionText)
            {
                // Same marker and label steps as the other text branches, with srvabsSection_label
                // as the class name.
                ISimpleMarkerSymbol pMarkerSym = new SimpleMarkerSymbolClass();
                pMarkerSym.Size = 0.5;

                ISimpleRenderer pSimpleRenderer = m_geoFeatureLayer.Renderer as ISimpleRenderer;
                pSimpleRenderer.Symbol = pMarkerSym as ISymbol;

                string szProEx = BuildTextExpression("CHOSEN_LIST_ITEMS", "&vbnewline&", "vbnewline&");
                if (szProEx != "")
                {
                    szLabel = "srvabsSection_label";

                    EgDispLabel dispLabel = new EgDispLabel();
                    double textHeight = 0.025;
                    IRgbColor rgbColor = new RgbColor();
                    GetTextColorHeight(ref rgbColor, ref textHeight);
                    dispLabel.TextColor = rgbColor;
                    dispLabel.TextSize = (int)(textHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                    dispLabel.PointPlacementMethod = esriOverposterPointPlacementMethod.esriAroundPoint;
                    dispLabel.PointPlacement = EgDispLabel.E_POINT_PLACE.eAboveCenter;

                    dispLabel.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePoint, szProEx, szLabel, minScale);
                }
            }
        }

        /// <summary>
        /// Reads the label colour and height from the first CHOSEN_LIST_ITEMS entry; both arguments
        /// stay unchanged when the list is empty.
        /// </summary>
        private void GetTextColorHeight(ref  IRgbColor rgbColor, ref double textHeight)
        {
            // Unlike the line width keys, the text keys below are scoped by sPost alone, without
            // sUSet.
            EgSettings.CEgSettings pSettings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

            List<string> checkedItems = new List<string>();
            // The list is read in stored order, and that order matters because only its first
            // entry is consulted below.
            pSettings.GetListString(m_baseSetting.sPost + "\\" +
                "CHOSEN_LIST_ITEMS", checkedItems);

            if (checkedItems.Count > 0)
            {
                // Colour and height for the whole label come from this first item, even when the
                // expression combines several items.
                string firstItem = checkedItems[0];
                int textColor = 0;
                // A failed read resets the colour value to 0, so a chosen item without TEXT_COLOR
                // still replaces the caller's colour with the colour for 0.
                if (!pSettings.GetInteger(m_baseSetting.sPost + "\\" +
                    firstItem + "\\TEXT_COLOR", ref textColor))
                {
                    textColor = 0;
                }

                // rgbColor is replaced by a new object whenever the list is non-empty, so the
                // RgbColor the caller created is discarded then.
                rgbColor = SysaRix.EgColor.GetRGBColor(textColor);

                // A missing TEXT_HEIGHT key resets the height to the 0.025 inch default.
                if (!pSettings.GetDouble(m_baseSetting.sPost + "\\" +
                    firstItem + "\\TEXT_HEIGHT", ref textHeight))
                {
                    textHeight = 0.025;
                }
            }
        }

        /// <summary>
        /// Each field is shared by the four layer families, so their settings IDs map to the same
        /// shapefile columns; an unknown ID yields an empty string.
        /// </summary>
        protected override string FindSingleTextExpressString(String strID)
        {
            // The comparisons use string ==, which is exact and case-sensitive, so "survey_name"
            // matches nothing and yields an empty string.
            string strExpress = "";

            if (strID == "SURVEY_NAME"
                || strID == "ABSTRACT_SURVEY_NAME"
                || strID == "SRV_SECTION_SURVEY_NAME"
                || strID == "LEAGUE_SURVEY_NAME")
            {
                // Example: "ABSTRACT_SURVEY_NAME" and "LEAGUE_SURVEY_NAME" both give "[Survey]",
                // so every family labels with the same survey column.
                strExpress = "[Survey]";
            }
            else if (strID == "SURVEY_BLOCK_NUMBER"
                || strID == "ABSTRACT_SECTION_NUMBER"
                || strID == "SRV_SECTION_SECTION_NUMBER"
                || strID == "LEAGUE_SECTION_NUMBER")
            {
                // Block and section number IDs share one column, so SURVEY_BLOCK_NUMBER and
                // ABSTRACT_SECTION_NUMBER both produce "[Srvabssect]".
                strExpress = "[Srvabssect]";
            }
            else if (strID == "SURVEY_ABSTRACT_NUMBER"
                || strID == "ABSTRACT_NUMBER"
                || strID == "SRV_SECTION_NUMBER"
                || strID == "LEAGUE_ABSTRACT_NUMBER")
            {
                // SRV_SECTION_NUMBER joins the abstract number group here, so the section family's
                // number reads from the same column as abstract numbers.
                strExpress = "[Nctname]";
            }
            else
            {
                strExpress = "";
            }

            return strExpress;
        }
    }
}
