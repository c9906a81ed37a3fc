/*
 * Sets up a point layer's symbol and labels, and keeps a table of well marker symbols read from
 * the ESRI and Petroleum style files. EgDispWellSymbol fills a dictionary that maps well-type
 * codes to marker symbols, taking gallery items with chosen IDs. Several codes can share one
 * symbol instance. EgLayerAPDConverter.Convert gets the APD_LAYER symbol from the EgDispWellSymbol
 * set through PetroSym. It then adds a label whose text comes from the layer settings' chosen
 * items and whose color and height come from the first of those items. The symbol table holds only
 * what the load methods stored, so LoadESRISymbol must run before the APD or abandon-flag symbols
 * can be found, and the renderer helpers recolor the stored symbols in place.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;

using EgSettings;
using SysaRix;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

using EgExtensionCommon;

namespace CybeVex
{
    /// <summary>
    /// Gives a layer one symbol for every point and adds a label below each point; the override at
    /// the end maps label item IDs to attribute fields.
    /// </summary>
    class EgLayerAPDConverter : EgLayerConverter
    {
        /// <summary>
        /// Must be assigned, with its symbols loaded, before Convert runs, because Convert calls
        /// GetSymbol on it with no null check.
        /// </summary>
        private EgDispWellSymbol m_pPetroSym = null;
        public EgDispWellSymbol PetroSym
        {
            set { m_pPetroSym = value; }
            get { return m_pPetroSym; }
        }

        public override void Convert()
        {
            // The as cast gives null for any renderer other than a simple one, and the next line
            // would then throw, so the layer must already have an ISimpleRenderer.
            ISimpleRenderer pSimpleRenderer = m_geoFeatureLayer.Renderer as ISimpleRenderer;

            // GetSymbol finds APD_LAYER only after LoadESRISymbol has stored it; otherwise it
            // returns the ID 1 default from LoadPetroleumSymbol, which is null if that item was
            // never loaded.
            pSimpleRenderer.Symbol = (ISymbol)m_pPetroSym.GetSymbol("APD_LAYER");

            m_dispSettings.AssignLayerColorForMultiLayerSymbol(m_geoFeatureLayer, m_fInfo.Name);

            // The label text is built from the items listed under CHOSEN_LIST_ITEMS; the two
            // strings are the separators handed to the base builder.
            string szProEx = BuildTextExpression("CHOSEN_LIST_ITEMS", "&vbnewline&", "vbnewline&");

            string szLabel = "apd_label";

            EgDispLabel dispLabel = new EgDispLabel();
            IRgbColor rgbColor = new RgbColor();
            // These defaults stay in force when the settings list no chosen items, because
            // GetTextColorHeight then leaves both values as passed; the height is in inches, as
            // the conversion to points shows.
            double textHeight = 0.025;
            GetTextColorHeight(ref rgbColor, ref textHeight);

            dispLabel.TextColor = rgbColor;
            // Inches times points per inch gives points, and adding 0.5 before the int cast rounds
            // to the nearest point, so 2.6 becomes 3 and 2.4 becomes 2.
            dispLabel.TextSize = (int)(textHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);

            dispLabel.PointPlacement = EgDispLabel.E_POINT_PLACE.eBelowCenter;

            // Zero leaves the label with no minimum scale; only the eTemplate level limits it to
            // 500000.
            int minScale = 0;
            if (m_eTempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
                minScale = 500000;

            // Attaches the label to the layer as a point label named apd_label, using the
            // expression and the minimum scale chosen above.
            dispLabel.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePoint, szProEx, szLabel, minScale);

        }

        /// <summary>
        /// Reads the text style from the layer's settings under the key prefix sPost. Only the
        /// first chosen item is consulted, so its TEXT_COLOR and TEXT_HEIGHT set the style of the
        /// whole label; with an empty list both ref arguments come back unchanged.
        /// </summary>
        private void GetTextColorHeight(ref IRgbColor rgbColor, ref double textHeight)
        {
            EgSettings.CEgSettings pSettings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

            List<string> checkedItems = new List<string>();
            // Keys take the form sPost\CHOSEN_LIST_ITEMS, and sPost\item\TEXT_COLOR for each item;
            // the call fills checkedItems in place.
            pSettings.GetListString(m_baseSetting.sPost + "\\" +
                "CHOSEN_LIST_ITEMS", checkedItems);

            if (checkedItems.Count > 0)
            {
                string firstItem = checkedItems[0];
                int textColor = 0;
                if (!pSettings.GetInteger(m_baseSetting.sPost + "\\" +
                    firstItem + "\\TEXT_COLOR", ref textColor))
                {
                    // A missing color entry falls back to the integer 0 before it is converted to
                    // RGB.
                    textColor = 0;
                }

                rgbColor = SysaRix.EgColor.GetRGBColor(textColor);

                if (!pSettings.GetDouble(m_baseSetting.sPost + "\\" +
                    firstItem + "\\TEXT_HEIGHT", ref textHeight))
                {
                    // A missing height is reset to the same 0.025 default the caller uses,
                    // whatever GetDouble left in the variable.
                    textHeight = 0.025;
                }
            }
        }

        /// <summary>
        /// Maps each label item ID to its bracketed attribute field, e.g. APD_WELL_NUM to
        /// [WellName]; any other ID, null included, gives an empty string.
        /// </summary>
        protected override string FindSingleTextExpressString(String strID)
        {
            string strExpress = "";

            if (strID == "APD_COMPANY_NAME")
            {
                strExpress = "[CompanyNam]";
            }
            else if (strID == "APD_WELL_NUM")
            {
                strExpress = "[WellName]";
            }
            else if (strID == "APD_RECEIVED_DATE")
            {
                strExpress = "[ReceivDate]";
            }
            else if (strID == "APD_APPROVED_DATE")
            {
                strExpress = "[ApprovDate]";
            }
            else if (strID == "APD_WELLNAME_SUFFIX")
            {
                strExpress = "[WellSuffix]";
            }
            else
            {
                strExpress = "";
            }

            return strExpress;
        }
    }

    /// <summary>
    /// Holds marker symbols keyed by well-type code. Several codes map to one symbol instance, so a
    /// color or offset set through one code shows under every code that shares it.
    /// </summary>
    class EgDispWellSymbol
    {
        /// <summary>
        /// Both defaults are set only by LoadPetroleumSymbol: the well surface from ID 302, which
        /// is also stored under WELLSURFACE, and the general fallback from ID 1.
        /// </summary>
        private IMarkerSymbol m_pWellSurface = null;
        private IMarkerSymbol m_pMarkerSymDef = null;
        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each load method can fill this table only
        /// once per instance; a value is null when its gallery item is not a marker symbol.
        /// </summary>
        private Dictionary<string, IMarkerSymbol> m_dicPetroSymbol = new Dictionary<string, IMarkerSymbol>();

        public EgDispWellSymbol()
        {
            m_dicPetroSymbol.Clear();
        }

        /// <summary>
        /// Looks the code up in the table first. A missing WELLSURFACE returns the well-surface
        /// field, and any other missing code returns the ID 1 default; a null code makes
        /// ContainsKey throw ArgumentNullException.
        /// </summary>
        public IMarkerSymbol GetSymbol(string strWellType)
        {
            if(!m_dicPetroSymbol.ContainsKey(strWellType))
            {
                if (strWellType == "WELLSURFACE")
                {
                    return m_pWellSurface;
                }
                return m_pMarkerSymDef;
            }        
            
            return m_dicPetroSymbol[strWellType];

        }

        /// <summary>
        /// Walks the dictionary rather than the list, so codes in listWellType with no stored
        /// symbol add nothing. Each match is recolored and added with the label EgWellType, so the
        /// caller must have set the renderer's field beforehand.
        /// </summary>
        public void AddPetroSymToRenderer(IUniqueValueRenderer uniqueRenderer, List<string> listWellType, IRgbColor rgbColor)
        {            
            IMarkerSymbol tmpSym;

            foreach (KeyValuePair<string, IMarkerSymbol> pair in m_dicPetroSymbol)
            {
                if (listWellType.Contains(pair.Key))
                {

                    // tmpSym refers to the stored symbol itself, so setting Color changes it for
                    // every code that shares the instance and for any later GetSymbol call.
                    tmpSym = pair.Value;
                    tmpSym.Color = (IColor)rgbColor;
                    uniqueRenderer.AddValue(pair.Key, "EgWellType", (ISymbol)tmpSym);
                }
            }
        }

        /// <summary>
        /// Renders by the single field AbandFlg: Y gets the PA_ABANDON_Y symbol and N the
        /// PA_ABANDON_N one, each recolored in place. Both keys exist only after LoadESRISymbol;
        /// without it no value is added, and other field values get no entry here.
        /// </summary>
        public void AddPlatformToRenderer(IUniqueValueRenderer uniqueRenderer, IRgbColor rgbColor)
        {
            uniqueRenderer.FieldCount = 1;

            uniqueRenderer.set_Field(0, "AbandFlg");

            String strY = "Y";
            String strN = "N";

            if (m_dicPetroSymbol.ContainsKey("PA_ABANDON_Y"))
            {
                IMarkerSymbol pSymYtmp = m_dicPetroSymbol["PA_ABANDON_Y"];
                pSymYtmp.Color = (IColor)rgbColor;
                uniqueRenderer.AddValue(strY, "AbandonFlag", (ISymbol)pSymYtmp);
            }

            if (m_dicPetroSymbol.ContainsKey("PA_ABANDON_N"))
            {
                IMarkerSymbol pSymNtmp = m_dicPetroSymbol["PA_ABANDON_N"];
                pSymNtmp.Color = (IColor)rgbColor;
                uniqueRenderer.AddValue(strN, "AbandonFlag", (ISymbol)pSymNtmp);
            }
        }

        /// <summary>
        /// Opens the default style gallery, reads the marker items of ESRI.style and stores four of
        /// them by item ID under APD_LAYER, PLAN_SITE, PA_ABANDON_N and PA_ABANDON_Y; items with
        /// other IDs are skipped.
        /// </summary>
        public void LoadESRISymbol()
        {
            IStyleGallery pStyleGallery = new StyleGallery();

            for (int cls = 0; cls < pStyleGallery.ClassCount; cls++)
            {
                IStyleGalleryClass2 pStyleClass = pStyleGallery.get_Class(cls) as IStyleGalleryClass2;

                try
                {
                    // Only the marker symbol class is enumerated; the name test below narrows it
                    // further to the class named Marker Symbols.
                    if (pStyleClass is MarkerSymbolStyleGalleryClass)
                    {
                        IEnumStyleGalleryItem pEnumStyleGalleryItem = pStyleGallery.get_Items(pStyleClass.Name, @"ESRI.style", "");

                        pEnumStyleGalleryItem.Reset();
                        IStyleGalleryItem pStyleGalleryItem = pEnumStyleGalleryItem.Next();

                        while (pStyleGalleryItem != null)
                        {
                            if (pStyleClass.Name == "Marker Symbols")
                            {
                                IMarkerSymbol pMarkerSym = pStyleGalleryItem.Item as IMarkerSymbol;

                                if (pStyleGalleryItem.ID == 24)
                                {
                                    m_dicPetroSymbol.Add("APD_LAYER", pMarkerSym);
                                }
                                else if (pStyleGalleryItem.ID == 13)
                                {
                                    m_dicPetroSymbol.Add("PLAN_SITE", pMarkerSym);
                                }
                                else if (pStyleGalleryItem.ID == 2)
                                {
                                    m_dicPetroSymbol.Add("PA_ABANDON_N", pMarkerSym);
                                }
                                else if (pStyleGalleryItem.ID == 86)
                                {
                                    m_dicPetroSymbol.Add("PA_ABANDON_Y", pMarkerSym);
                                }
                            }

                            pStyleGalleryItem = pEnumStyleGalleryItem.Next();
                        }

                        // The enumerator is released here, the class in finally and the gallery
                        // after the loop, so an exception thrown by Add still releases the current
                        // class.
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(pEnumStyleGalleryItem);
                    }

                }
                finally
                {
                    if (pStyleClass != null)
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(pStyleClass);
                }
            }

            System.Runtime.InteropServices.Marshal.ReleaseComObject(pStyleGallery);
        }

        /// <summary>
        /// Works like LoadESRISymbol but on Petroleum.style, which it first adds to the gallery
        /// from the default style path. Each recognized ID is stored under one or more well-type
        /// codes, and ID 1 becomes the fallback for unknown codes.
        /// </summary>
        public void LoadPetroleumSymbol()
        {
            IStyleGallery pStyleGallery = new StyleGallery();

            IStyleGalleryStorage pStyleGalleryStorage = (IStyleGalleryStorage)pStyleGallery;
            string strStyleFile = @"Petroleum.style";
            string strPath = pStyleGalleryStorage.DefaultStylePath + strStyleFile;
            pStyleGalleryStorage.AddFile(strPath);

            for (int cls = 0; cls < pStyleGallery.ClassCount; cls++)
            {
                IStyleGalleryClass2 pStyleClass = pStyleGallery.get_Class(cls) as IStyleGalleryClass2;

                try
                {
                    if (pStyleClass is MarkerSymbolStyleGalleryClass)
                    {
                        IEnumStyleGalleryItem pEnumStyleGalleryItem = pStyleGallery.get_Items(pStyleClass.Name, @"Petroleum.style", "");

                        pEnumStyleGalleryItem.Reset();
                        IStyleGalleryItem pStyleGalleryItem = pEnumStyleGalleryItem.Next();
                        
                        while (pStyleGalleryItem != null)
                        {
                            if (pStyleClass.Name == "Marker Symbols")
                            {
                                IMarkerSymbol pMarkerSym = pStyleGalleryItem.Item as IMarkerSymbol;
                                double s2 = pMarkerSym.Size;

                                // This chain is if/else, so each ID feeds at most one of its
                                // branches; items whose IDs no branch names add nothing.
                                if (pStyleGalleryItem.ID == 1)
                                    m_pMarkerSymDef = pMarkerSym;
                                else if (pStyleGalleryItem.ID == 302)
                                {
                                    m_pWellSurface = pMarkerSym;
                                    m_dicPetroSymbol.Add("WELLSURFACE", pMarkerSym);
                                }
                                else if (pStyleGalleryItem.ID == 57)
                                    m_dicPetroSymbol.Add("ABDN", pMarkerSym);
                                else if (pStyleGalleryItem.ID == 42)
                                    m_dicPetroSymbol.Add("D&A", pMarkerSym);
                                else if (pStyleGalleryItem.ID == 75)
                                {
                                    // Both codes share this single symbol instance.
                                    m_dicPetroSymbol.Add("DCG", pMarkerSym);
                                    m_dicPetroSymbol.Add("DCO", pMarkerSym);
                                }
                                else if (pStyleGalleryItem.ID == 20)
                                {
                                    m_dicPetroSymbol.Add("DUAL", pMarkerSym);
                                    m_dicPetroSymbol.Add("O&G", pMarkerSym);
                                }
                                else if (pStyleGalleryItem.ID == 13)
                                    m_dicPetroSymbol.Add("GAS", pMarkerSym);
                                else if (pStyleGalleryItem.ID == 4)
                                {
                                    m_dicPetroSymbol.Add("INJ", pMarkerSym);
                                    m_dicPetroSymbol.Add("WIW", pMarkerSym);
                                    m_dicPetroSymbol.Add("WTRIN", pMarkerSym);
                                }
                                else if (pStyleGalleryItem.ID == 84)
                                    m_dicPetroSymbol.Add("J&A", pMarkerSym);
                                else if (pStyleGalleryItem.ID == 161)
                                    m_dicPetroSymbol.Add("KIL", pMarkerSym);
                                else if (pStyleGalleryItem.ID == 6)
                                    m_dicPetroSymbol.Add("OIL", pMarkerSym);
                                else if (pStyleGalleryItem.ID == 43)
                                {
                                    //P&A position X 3.5 Y 0.25
                                    pMarkerSym.XOffset = 3.5;
                                    // The offsets change the shared instance, so P&A, PA and TA
                                    // all draw shifted; recoloring in the renderer helpers sets
                                    // only the color and leaves these offsets in place.
                                    pMarkerSym.YOffset = 0.25;

                                    m_dicPetroSymbol.Add("P&A", pMarkerSym);
                                    m_dicPetroSymbol.Add("PA", pMarkerSym);
                                    m_dicPetroSymbol.Add("TA", pMarkerSym);
                                }
                                else if (pStyleGalleryItem.ID == 15)
                                {
                                    m_dicPetroSymbol.Add("PAGS", pMarkerSym);
                                    m_dicPetroSymbol.Add("PAGW", pMarkerSym);
                                }
                                else if (pStyleGalleryItem.ID == 22)
                                    m_dicPetroSymbol.Add("PAOGW", pMarkerSym);
                                else if (pStyleGalleryItem.ID == 8)
                                    m_dicPetroSymbol.Add("PAOW", pMarkerSym);
                                else if (pStyleGalleryItem.ID == 14)
                                    m_dicPetroSymbol.Add("SIGW", pMarkerSym);
                                else if (pStyleGalleryItem.ID == 7)
                                    m_dicPetroSymbol.Add("SIOW", pMarkerSym);
                                else if (pStyleGalleryItem.ID == 21)
                                    m_dicPetroSymbol.Add("SOGW", pMarkerSym);
                                else if (pStyleGalleryItem.ID == 435)
                                    m_dicPetroSymbol.Add("SUL", pMarkerSym);
                                else if (pStyleGalleryItem.ID == 41)
                                    m_dicPetroSymbol.Add("SUSP", pMarkerSym);
                                else if (pStyleGalleryItem.ID == 28)
                                    m_dicPetroSymbol.Add("SWDW", pMarkerSym);
                                // ID 161 is KIL's symbol too, taken in the chain above, so its
                                // second use starts a chain of its own.
                                if (pStyleGalleryItem.ID == 161)
                                {
                                    // Together with KIL from the first chain, ID 161 ends up under
                                    // four codes that all share one instance.
                                    m_dicPetroSymbol.Add("UNDT", pMarkerSym);
                                    m_dicPetroSymbol.Add("VCW", pMarkerSym);
                                    m_dicPetroSymbol.Add("WSW", pMarkerSym);
                                }
                                else if (pStyleGalleryItem.ID == 33)
                                {
                                    // All seven LH codes share one symbol.
                                    m_dicPetroSymbol.Add("LH1", pMarkerSym);
                                    m_dicPetroSymbol.Add("LH2", pMarkerSym);
                                    m_dicPetroSymbol.Add("LH3", pMarkerSym);
                                    m_dicPetroSymbol.Add("LH4", pMarkerSym);
                                    m_dicPetroSymbol.Add("LH5", pMarkerSym);
                                    m_dicPetroSymbol.Add("LH6", pMarkerSym);
                                    m_dicPetroSymbol.Add("LH7", pMarkerSym);
                                }
                                else if (pStyleGalleryItem.ID == 47)
                                {
                                    m_dicPetroSymbol.Add("DRL", pMarkerSym);
                                }
                                else if (pStyleGalleryItem.ID == 184)
                                {
                                    m_dicPetroSymbol.Add("COM", pMarkerSym);
                                }
                                else if (pStyleGalleryItem.ID == 61)
                                {
                                    m_dicPetroSymbol.Add("DSI", pMarkerSym);
                                }
                            }

                            pStyleGalleryItem = pEnumStyleGalleryItem.Next();
                        }

                        System.Runtime.InteropServices.Marshal.ReleaseComObject(pEnumStyleGalleryItem);
                    }

                }
                finally
                {
                    if (pStyleClass != null)
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(pStyleClass);
                }
            }

            System.Runtime.InteropServices.Marshal.ReleaseComObject(pStyleGallery);
        }

        /// <summary>
        /// Loads only the Petroleum set; the APD_LAYER and abandon-flag keys need a separate
        /// LoadESRISymbol call.
        /// </summary>
        public void SetWellSymbols()
        {
            LoadPetroleumSymbol();
        }

        /// <summary>
        /// Returns the distinct WellType values in order of first appearance, so OIL, GAS, OIL
        /// gives OIL, GAS; each check scans the list built so far.
        /// </summary>
        public List<string> FindWellType(IFeatureClass featureClass)
        {
            List<string> strList = new List<string>();
            int nIndex = featureClass.FindField("WellType");

            string strID = featureClass.OIDFieldName;
            // FeatureCount with a null filter counts every feature, and the loop requests features
            // by object ID from 0 through that count minus one.
            int nTotalWell = featureClass.FeatureCount(null);

            for (int i = 0; i < nTotalWell; i++)
            {
                IFeature aFeature = featureClass.GetFeature(i);
                // A null field value comes back as DBNull, whose ToString is empty, so such wells
                // add the empty string as a type.
                string wellType = aFeature.get_Value(nIndex).ToString();

                if (!strList.Contains(wellType))
                {
                    strList.Add(wellType);
                }

                // Releases each feature's COM reference at once instead of leaving it to garbage
                // collection.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(aFeature);
            }

            return strList;
        }

    }
}
