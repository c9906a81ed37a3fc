/*
 * Styles a well-related shapefile layer and its labels, picking the work by the base setting's
 * eShpFileLayer value; a layer type outside the seven handled ones gets nothing. Settings come
 * from the layer's settings store, the PUBMAP registry value and, for the directional layers, the
 * config file entry read by GetAttributeFromConfigFile. The bottom and top branches act only when
 * PUBMAP reads NO in any case, and both put a fresh EgDispWellSymbol into m_pPetroSym. The bottom
 * branch turns the chosen list items into a label expression: either a plain concatenation or a
 * FindLabel function that blanks zero depth and weight values. GetWellTextColorHeight supplies
 * label color and height from the first chosen item.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using SysaRix;
using EgExtensionCommon;

namespace CybeVex
{
    class EgLayerWellConverter : EgLayerConverter
    {
        /// <summary>
        /// Feature class whose well types FindWellType reads for the bottom layer's renderer; it is
        /// assigned only through FeatureClass, so set it before Convert reaches that branch.
        /// </summary>
        private IFeatureClass m_pFC;
        /// <summary>
        /// Exposed only through UniqueValueRenderer; Convert builds its own local renderer and
        /// never reads or writes this field.
        /// </summary>
        private IUniqueValueRenderer m_uniqueRenderer;
        /// <summary>
        /// Replaced by a new symbol set on each bottom or top conversion when PUBMAP is NO;
        /// otherwise it keeps whatever the PetroSym setter or an earlier call left.
        /// </summary>
        private EgDispWellSymbol m_pPetroSym;

        public IFeatureClass FeatureClass
        {
            get { return m_pFC; }
            set { m_pFC = value; }
        }
        public IUniqueValueRenderer UniqueValueRenderer
        {
            get { return m_uniqueRenderer; }
            set { m_uniqueRenderer = value; }
        }
        public EgDispWellSymbol PetroSym
        {
            get { return m_pPetroSym; }
            set { m_pPetroSym = value; }
        }

        public override void Convert()
        {
            // Zero means no scale limit; the eTemplate level passes 500000 to AddLabelToLayer
            // with each label.
            int nMinScale = 0;

            if (m_eTempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
            {
                nMinScale = 500000;
            }

            EgSettings.CEgSettings layerSetting = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
            // PUBMAP is upper-cased so that no, No and NO all match the checks below.
            string strPubmapValue = EgUtRegistry.S_GetRegistry(EgUtRegistry.WorkPath, "PUBMAP", false);
            string strPubmap = strPubmapValue.ToUpper();
            List<string> textElementList = new List<string>();
            // Ordered IDs of the label items picked for this layer; their order sets the order of
            // lines in the label.
            layerSetting.GetListString(m_baseSetting.sPost + "\\CHOSEN_LIST_ITEMS", textElementList);
            bool bSimpleExpression;
            string strVBExpression;
            string strTemp;
            // These flags record which chosen items are fields that need a zero test inside
            // FindLabel.
            bool bMD = false;
            bool bTVD = false;
            bool bWellPropPMD = false;
            bool bWellPropPTVD = false;
            bool bLastMW = false;

            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpWellBottom)
            {
                bSimpleExpression = true;
                // The plain expression starts with a line break, so a simple label begins with an
                // empty line.
                strVBExpression = "vbnewline";
                // strTemp collects the FindLabel return expression and is only used when a
                // FindLabel function is built.
                strTemp = "";
                bMD = false;
                bTVD = false;
                bWellPropPMD = false;
                bWellPropPTVD = false;
                bLastMW = false;

                if (strPubmap == "NO")
                {
                    string strExpression = "";
                    // Each recognised ID adds one field to both forms: to strVBExpression as
                    // &[Field]&vbnewline, and to strExpression as an entry in a comma-separated
                    // parameter list for FindLabel.
                    for (int i = 0; i < textElementList.Count; i++)
                    {
                        string strID = textElementList[i];
                        // A comma goes in only if the list is non-empty and doesn't already end in
                        // one, so IDs that add no field never produce double commas; a trailing
                        // comma can still remain after the loop.
                        if (!string.IsNullOrEmpty(strExpression) && strExpression.Substring(strExpression.Length - 1) != ",")
                        {
                            strExpression += ",";
                        }
                        if (strID.Equals("WELL_NUMBER"))
                        {
                            strVBExpression += "&[WellNum]&vbnewline";
                            strExpression += "[WellNum]";
                            // Only a chosen WELL_NUMBER gives the FindLabel return value a leading
                            // line break; since strTemp gets nothing else until after the loop,
                            // this prefix sits at the front wherever WELL_NUMBER appears in the
                            // list.
                            strTemp += "vbnewline&";
                        }
                        if (strID.Equals("WELL_NAME"))
                        {
                            strVBExpression += "&[WellName]&vbnewline";
                            strExpression += "[WellName]";
                        }
                        if (strID.Equals("MEASURED_DEPTH"))
                        {
                            strVBExpression += "&[MDepth]&vbnewline";
                            strExpression += "[MDepth]";
                            bMD = true;
                        }
                        if (strID.Equals("TRUE_VERT_DEPTH"))
                        {
                            strVBExpression += "&[TVD]&vbnewline";
                            strExpression += "[TVD]";
                            bTVD = true;
                        }
                        if (strID.Equals("API_NUMBER"))
                        {
                            strVBExpression += "&[WellID]&vbnewline";
                            strExpression += "[WellID]";
                        }
                        if (strID.Equals("WELLS_PROSPECT_NAME"))
                        {
                            strVBExpression += "&[Prospect]&vbnewline";
                            strExpression += "[Prospect]";
                        }
                        if (strID.Equals("FIRST_TOP_NAME"))
                        {
                        }
                        if (strID.Equals("LETTER_'V'_FOR_VEL."))
                        {
                        }
                        if (strID.Equals("LETTER_'L'_FOR_LOG"))
                        {
                        }
                        if (strID.Equals("LAST_MUD_WEIGHT"))
                        {
                            strVBExpression += "&[LastMW]&vbnewline";
                            strExpression += "[LastMW]";
                            bLastMW = true;
                        }
                        if (strID.Equals("WELLS_PROPOSED_MD"))
                        {
                            strVBExpression += "&[PMD]&vbnewline";
                            strExpression += "[PMD]";
                            bWellPropPMD = true;
                        }
                        if (strID.Equals("WELLS_PROPOSED_TVD"))
                        {
                            strVBExpression += "&[PTVD]&vbnewline";
                            strExpression += "[PTVD]";
                            bWellPropPTVD = true;
                        }
                    }

                    string strNewExpression = "";
                    // Keeps the plain expression for the simple-label path.
                    string strLabelText = strVBExpression;
                    // A FindLabel function is built only when a field with a zero test is chosen;
                    // number, name, ID and prospect alone stay a plain expression.
                    if (bMD || bTVD || bLastMW || bWellPropPMD || bWellPropPTVD)
                    {
                        // Drops one trailing comma left by an ID that added no field, so the
                        // parameter list doesn't end with an empty entry.
                        if (!string.IsNullOrEmpty(strExpression) && strExpression.Substring(strExpression.Length - 1) == ",")
                        {
                            strExpression = strExpression.Substring(0, strExpression.Length - 1);
                        }

                        // Example: chosen WELL_NAME then MEASURED_DEPTH give strExpression
                        // [WellName],[MDepth] and the header Function FindLabel
                        // ([WellName],[MDepth]).
                        strNewExpression = "Function FindLabel (" + strExpression + ") " + Environment.NewLine;
                        if (bMD)
                        {
                            // Each test copies the field into a temp variable, or an empty string
                            // when the field equals its zero text, so zero values print as blank
                            // lines.
                            strNewExpression += "If([MDepth] = \"0\") then " + Environment.NewLine;
                            strNewExpression += "tempMD = \"\" " + Environment.NewLine;
                            strNewExpression += "Else " + Environment.NewLine;
                            strNewExpression += "tempMD = [MDepth] " + Environment.NewLine;
                            strNewExpression += "End If " + Environment.NewLine;
                        }
                        if (bTVD)
                        {
                            strNewExpression += "If([TVD] = \"0\") then " + Environment.NewLine;
                            strNewExpression += "tempTVD = \"\" " + Environment.NewLine;
                            strNewExpression += "Else " + Environment.NewLine;
                            strNewExpression += "tempTVD = [TVD] " + Environment.NewLine;
                            strNewExpression += "End If " + Environment.NewLine;
                        }
                        if (bWellPropPMD)
                        {
                            // Proposed depths and last mud weight are compared with their full
                            // text including the suffix, so only those exact strings are blanked.
                            strNewExpression += "If([PMD] = \"0 PMD\") then " + Environment.NewLine;
                            strNewExpression += "tempPMD = \"\" " + Environment.NewLine;
                            strNewExpression += "Else " + Environment.NewLine;
                            strNewExpression += "tempPMD = [PMD] " + Environment.NewLine;
                            strNewExpression += "End If " + Environment.NewLine;
                        }
                        if (bWellPropPTVD)
                        {
                            strNewExpression += "If([PTVD] = \"0 PTVD\") then " + Environment.NewLine;
                            strNewExpression += "tempPTVD = \"\" " + Environment.NewLine;
                            strNewExpression += "Else " + Environment.NewLine;
                            strNewExpression += "tempPTVD = [PTVD] " + Environment.NewLine;
                            strNewExpression += "End If " + Environment.NewLine;
                        }
                        if (bLastMW)
                        {
                            strNewExpression += "If([LastMW] = \"0.0 MW\") then " + Environment.NewLine;
                            strNewExpression += "tempLastMW = \"\" " + Environment.NewLine;
                            strNewExpression += "Else " + Environment.NewLine;
                            strNewExpression += "tempLastMW = [LastMW] " + Environment.NewLine;
                            strNewExpression += "End If " + Environment.NewLine;
                        }

                        // Swaps tested fields for their temp variables so the return expression
                        // prints the blanked values; the header's parameter list keeps the
                        // bracketed names. In the example strExpression becomes [WellName],tempMD.
                        strExpression = strExpression.Replace("[MDepth]", "tempMD");
                        strExpression = strExpression.Replace("[TVD]", "tempTVD");
                        strExpression = strExpression.Replace("[PMD]", "tempPMD");
                        strExpression = strExpression.Replace("[PTVD]", "tempPTVD");
                        strExpression = strExpression.Replace("[LastMW]", "tempLastMW");


                        // Prefixing each later entry with & turns the list into concatenation
                        // pieces: [WellName],&tempMD splits into [WellName] and &tempMD, and
                        // strTemp becomes [WellName]&vbnewline&tempMD&vbnewline, one line per
                        // item.
                        strExpression = strExpression.Replace(",", ",&");
                        string[] strArray = strExpression.Split(',');
                        foreach (string strArg in strArray)
                        {
                            // Blank pieces are skipped so they add no stray &vbnewline.
                            if (strArg.Trim() != "")
                            {
                                strTemp += strArg + "&vbnewline";
                            }
                        }

                        // The concatenation becomes the function result, and the expression is
                        // marked as a function for AddLabelToLayer.
                        strNewExpression += "FindLabel = " + strTemp + Environment.NewLine + "End Function" + Environment.NewLine;
                        bSimpleExpression = false;
                    }
                    else
                    {
                        // bSimpleExpression true tells AddLabelToLayer that the expression is a plain
                        // string and not a FindLabel function.
                        bSimpleExpression = true;
                        strNewExpression = strLabelText;
                    }

                    // The symbol set is filled before it is queried for WELLDEFAULT and for the
                    // well types.
                    m_pPetroSym = new EgDispWellSymbol();
                    m_pPetroSym.SetWellSymbols();

                    IRgbColor pRgbColor = new RgbColorClass();
                    // Symbol color is looked up under the layer name plus _SymbolColor and handed
                    // to AddPetroSymToRenderer with the well types.
                    m_dispSettings.GetLayerColor(m_fInfo.Name + "_SymbolColor", pRgbColor);

                    // Renders by the WellType field; values without a matching symbol fall back to
                    // WELLDEFAULT because UseDefaultSymbol is on.
                    IUniqueValueRenderer uniqueValueRenderer = new UniqueValueRendererClass();
                    uniqueValueRenderer.RemoveAllValues();
                    uniqueValueRenderer.FieldCount = 1;
                    uniqueValueRenderer.set_Field(0, "WellType");

                    uniqueValueRenderer.DefaultSymbol = (ISymbol)(m_pPetroSym.GetSymbol("WELLDEFAULT"));
                    uniqueValueRenderer.UseDefaultSymbol = true;
                    m_pPetroSym.AddPetroSymToRenderer(uniqueValueRenderer, m_pPetroSym.FindWellType(m_pFC), pRgbColor);
                    m_geoFeatureLayer.Renderer = uniqueValueRenderer as IFeatureRenderer;

                    string strLabelID = "wellBottom_label";
                    EgDispLabel pLabel = new EgDispLabel();
                    IRgbColor pTextColor = new RgbColorClass();
                    double dHeight = 0.2;
                    // Color and height from the first chosen item replace these defaults; with no
                    // chosen items the new color and 0.2 stay.
                    GetWellTextColorHeight(ref pTextColor, ref dHeight);
                    pLabel.TextColor = pTextColor;
                    // Height times points per inch gives the point size; the cast truncates,
                    // unlike the other branches that add 0.5 to round, so a product of 14.6 gives
                    // 14 here and 15 there.
                    pLabel.TextSize = (int)(dHeight * CEgConstant.C_POINTS_PER_INCH);

                    pLabel.PointPlacement = EgDispLabel.E_POINT_PLACE.eBelowCenter;
                    pLabel.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePoint, strNewExpression, strLabelID, nMinScale, bSimpleExpression);
                }

            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpWellText)
            {
                // A marker of size 0.001 leaves each point effectively invisible, so only the
                // WellText label shows.
                ISimpleMarkerSymbol pMarkerSym = new SimpleMarkerSymbolClass();
                pMarkerSym.Size = 0.001;

                // The layer is expected to already carry a simple renderer, whose symbol is
                // replaced here.
                ISimpleRenderer pSimpleRenderer = m_geoFeatureLayer.Renderer as ISimpleRenderer;
                pSimpleRenderer.Symbol = (ISymbol)(pMarkerSym);

                string strLabelID = "WellText";
                string strExpressionTemp = "[WellText]";

                EgDispLabel pLabel = new EgDispLabel();
                IRgbColor pTextColor = new RgbColorClass();
                double dHeight = 0.1;
                // Only the color is kept from this lookup: the height is fixed at 0.2 right after,
                // whatever the settings hold.
                GetWellTextColorHeight(ref pTextColor, ref dHeight);
                dHeight = 0.2;
                pLabel.TextColor = pTextColor;
                pLabel.TextSize = (int)(dHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                pLabel.PointPlacementMethod = esriOverposterPointPlacementMethod.esriAroundPoint;


                pLabel.PointPlacement = EgDispLabel.E_POINT_PLACE.eAboveCenter;
                pLabel.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePoint, strExpressionTemp, strLabelID, nMinScale, true);

            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpWellTop)
            {
                if (strPubmap == "NO")
                {
                    m_pPetroSym = new EgDispWellSymbol();
                    m_pPetroSym.SetWellSymbols();

                    IRgbColor pRgbColor = new RgbColorClass();
                    m_dispSettings.GetLayerColor(m_fInfo.Name + "_SymbolColor", pRgbColor);

                    ISimpleRenderer pSimpleRenderer = m_geoFeatureLayer.Renderer as ISimpleRenderer;
                    // Every top point gets the single WELLSURFACE symbol, followed by the layer's
                    // symbol color assignment from display settings.
                    pSimpleRenderer.Symbol = (ISymbol)(m_pPetroSym.GetSymbol("WELLSURFACE"));

                    m_dispSettings.AssignLayerColorForSymbol(m_geoFeatureLayer, m_fInfo.Name);

                    // Two-line label with OpName above OCSNum.
                    string strExpressionTemp = "[OpName]&vbnewline&[OCSNum]";
                    string strLabelID = "wellTop_label";
                    EgDispLabel pLabel = new EgDispLabel();
                    pLabel.TagUnplaced = true;

                    IRgbColor pTextColor = new RgbColorClass();
                    double dHeight = 0.2;
                    GetWellTextColorHeight(ref pTextColor, ref dHeight);
                    pLabel.TextColor = pTextColor;
                    pLabel.TextSize = (int)(dHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);
                    pLabel.PointPlacement = EgDispLabel.E_POINT_PLACE.eAboveCenter;
                    pLabel.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePoint, strExpressionTemp, strLabelID, nMinScale, true);

                }


            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpWellDir)
            {
                // Directional lines only get their polyline color from display settings, with no
                // label or symbol work.
                m_dispSettings.AssignLayerColorForPolyline(m_geoFeatureLayer, m_fInfo.Name);
            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpWellDirLineText) 
            {
                // Same invisible-marker approach as the WellText branch, leaving only the wDirText
                // label visible.
                ISimpleMarkerSymbol pMarkerSym = new SimpleMarkerSymbolClass();
                pMarkerSym.Size = 0.001;
                ISimpleRenderer pSimpleRenderer = m_geoFeatureLayer.Renderer as ISimpleRenderer;
                pSimpleRenderer.Symbol = (ISymbol)(pMarkerSym);
                string strLabelID = "wDirText";
                string strExpressionTemp = "[wDirText]";

                EgDispLabel pLabel = new EgDispLabel();
                IRgbColor pTextColor = new RgbColorClass();

                int nLineWidth, nLineType;
                string sfeat, slabelPlacement;
                double dHeight;
                sfeat = m_geoFeatureLayer.Name;
                slabelPlacement = "";
                dHeight = 0.1;
                nLineType = 0;
                nLineWidth = 0;

                // Placement, color and height come from the config file entry for the layer name,
                // not from the layer settings store used by the other branches.
                SysaRix.EgColor.GetAttributeFromConfigFile(sfeat, ref slabelPlacement, ref pTextColor, ref dHeight, ref nLineType, ref nLineWidth);


                pLabel.TextColor = pTextColor;
                // This height is used directly as a point size and truncated, then held at a
                // minimum of 1: the default 0.1 becomes 0 and is raised to 1.
                pLabel.TextSize = (int)dHeight;
                if (pLabel.TextSize < 1) pLabel.TextSize = 1;

                // The config file's placement text is mapped to a point placement here instead of
                // using a fixed one.
                pLabel.PointPlacement = GetPointPlace(slabelPlacement);
                pLabel.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePoint, strExpressionTemp, strLabelID, nMinScale, true);

            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpWellDirLinePolygon)
            {
                int nLineWidth, nLineType;
                nLineWidth = 0;
                nLineType = 0;


                string sfeat = m_geoFeatureLayer.Name;
                string slabelPlacement = "";
                double dHeight = 0.1;
                IRgbColor pColor = new RgbColorClass();

                SysaRix.EgColor.GetAttributeFromConfigFile(sfeat, ref slabelPlacement, ref pColor, ref dHeight, ref nLineType, ref nLineWidth);


                // Polygon styling comes from display settings by layer name with a fixed width of
                // 1.
                this.m_dispSettings.AssignLayerColorAndWidthForPolygon(m_geoFeatureLayer, m_fInfo.Name, 1, false, false);
            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpWellDirLinePolyline)
            {
                int nLineWidth, nLineType;
                nLineWidth = 0;
                nLineType = 0;

                string sfeat = m_geoFeatureLayer.Name;
                string slabelPlacement = "";
                double dHeight = 0.1;
                IRgbColor pColor = new RgbColorClass();

                SysaRix.EgColor.GetAttributeFromConfigFile(sfeat, ref slabelPlacement, ref pColor, ref dHeight, ref nLineType, ref nLineWidth);



                // Unlike the polygon branch, the color, line type and width read from the config
                // file are applied to the polyline.
                this.m_dispSettings.AssignLayerPropertyForPolyline(m_geoFeatureLayer, sfeat, pColor, nLineType, nLineWidth);


            }
        }

        /// <summary>
        /// Reads label color and height from the first chosen list item; with no chosen items both
        /// ref arguments are left as the caller set them.
        /// </summary>
        private void GetWellTextColorHeight(ref IRgbColor rgbColor, ref double textHeight)
        {
            EgSettings.CEgSettings layerSetting = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
            List<string> textElementList = new List<string>();
            layerSetting.GetListString(m_baseSetting.sPost + "\\CHOSEN_LIST_ITEMS", textElementList);
            if (textElementList.Count > 0)
            {
                string strID = textElementList[0];

                int nColor = 0;
                // Color comes from the sPost and sUSet key path, shared by all items; a failed
                // read forces nColor to 0 before GetRGBColor converts it.
                if (layerSetting.GetInteger(m_baseSetting.sPost + "\\" + m_baseSetting.sUSet + "\\COLOR", ref nColor) == false)
                {
                    nColor = 0;
                }
                rgbColor = EgColor.GetRGBColor(nColor);

                // Height is keyed by the first item's ID; a failed read sets it to 0.2 regardless
                // of the caller's starting value, so the WellText branch's 0.1 is never the
                // fallback.
                if (layerSetting.GetDouble(m_baseSetting.sPost + "\\" + strID + "\\TEX_TEXTHT", ref textHeight) == false)
                {
                    textHeight = 0.2;
                }
            }
        }


    }
}
