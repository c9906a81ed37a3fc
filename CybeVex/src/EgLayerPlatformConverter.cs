/*
 * Styles a platform point layer with a unique-value renderer and a configurable label. Convert
 * takes the symbol colour from the display settings, keyed by the layer name plus "_SymbolColor",
 * and has PetroSym add the platform symbols, so PetroSym must be assigned first. The label
 * expression is built from the CHOSEN_LIST_ITEMS setting, and FindSingleTextExpressString maps
 * each item ID to a field reference. Label colour and height come only from the first chosen item.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using EgExtensionCommon;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using SysaRix;

namespace CybeVex
{
    class EgLayerPlatformConverter : EgLayerConverter
    {
        #region Public member functions.
        public override void Convert()
        {
            // Add a renderer to the geoFeatureLayer.
            IRgbColor pJacketColor = new RgbColorClass();
            m_dispSettings.GetLayerColor(m_fInfo.Name + "_SymbolColor", pJacketColor);
            IUniqueValueRenderer pPetroRenderer;
            pPetroRenderer = new UniqueValueRendererClass();
            m_pPetroSym.AddPlatformToRenderer(pPetroRenderer, pJacketColor);
            m_geoFeatureLayer.Renderer = pPetroRenderer as IFeatureRenderer;

            // The two separator arguments are VBScript fragments that put a newline between pieces
            // of the label expression.
            string strField = BuildTextExpression("CHOSEN_LIST_ITEMS", "&vbnewline&", "vbnewline&");

            string strClassName = "apd_label";

            //Gets Text color and height.
            EgDispLabel pDispLabel = new EgDispLabel();

            ESRI.ArcGIS.Display.IRgbColor pLabelColor = new ESRI.ArcGIS.Display.RgbColorClass();
            // This 0.025-inch height stays in effect when no list item is chosen, because
            // GetTextColorHeight then leaves it unchanged.
            double dTextHeight = 0.025;
            GetTextColorHeight(ref pLabelColor, ref dTextHeight);
            pDispLabel.TextColor = pLabelColor;
            // Adding 0.5 before truncation rounds the size to whole points; for example, 1.7
            // becomes 2.
            pDispLabel.TextSize = (int)(dTextHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);

            pDispLabel.PointPlacement = EgDispLabel.E_POINT_PLACE.eBelowCenter;
            int nMinScale = 0;
            // Template-level maps drop these labels when zoomed out beyond 1:500000; other levels
            // keep 0 and have no limit.
            if (m_eTempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate) nMinScale = 500000;
            pDispLabel.AddLabelToLayer(
                m_geoFeatureLayer,
                EgDispLabel.E_EG_SHAPE_TYPE.ePoint,
                strField,
                strClassName,
                nMinScale);
        }

        #endregion

        #region Private member functions.
        private void GetTextColorHeight(ref ESRI.ArcGIS.Display.IRgbColor rgbColor, ref double textHeight)
        {
            //Gets Text color and height.
            EgSettings.CEgSettings pLayerSettings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
            // Only the first chosen item's TEXT_COLOR and TEXT_HEIGHT are read. For example, the
            // list [COMPLEX_ID, PF_COMPANY] reads "<sPost>\COMPLEX_ID\TEXT_COLOR". An empty list
            // leaves both outputs as the caller passed them.
            List<string> strListItemToBeLabeled = new List<string>();
            pLayerSettings.GetListString(m_baseSetting.sPost + "\\CHOSEN_LIST_ITEMS", strListItemToBeLabeled);
            if (strListItemToBeLabeled.Count > 0)
            {
                string strFirstItem = strListItemToBeLabeled[0];
                int nColor = 0;
                if (false == pLayerSettings.GetInteger(m_baseSetting.sPost + "\\" + strFirstItem + "\\TEXT_COLOR", ref nColor)) nColor = 0; //default is black;
                rgbColor = EgColor.GetRGBColor(nColor);
                // When the key is missing, the height falls back to 0.025, the same value Convert
                // starts with.
                if (false == pLayerSettings.GetDouble(m_baseSetting.sPost + "\\" + strFirstItem + "\\TEXT_HEIGHT", ref textHeight)) textHeight = 0.025;
            }
        }

        /// <summary>
        /// Maps a setting ID to its bracketed label field by case-sensitive comparison; an unknown
        /// ID gives an empty string.
        /// </summary>
        protected override string FindSingleTextExpressString(string strID)
        {
            string strFinalResult = "";
            if (strID == "COMPLEX_ID")
            {
                strFinalResult = "[ComplexNum]";
            }
            else if (strID == "ABANDONED_FLAG")
            {
                strFinalResult = "[AbandFlg]";
            }
            else if (strID == "DIST2SHORE")
            {
                strFinalResult = "[Dist2Shore]";
            }
            else if (strID == "DRILL_FLAG")
            {
                strFinalResult = "[DrillFlg]";
            }
            else if (strID == "PF_COMPANY")
            {
                strFinalResult = "[Company]";
            }
            else if (strID == "HELIPORT_FLAG")
            {
                strFinalResult = "[HeliFlg]";
            }
            else if (strID == "PROD_FLAG")
            {
                strFinalResult = "[ProdFlg]";
            }
            else if (strID == "OIL_PROD_FLAG")
            {
                strFinalResult = "[OilProdFlg]";
            }
            else if (strID == "STRUC_NAME")
            {
                strFinalResult = "[StrucName]";
            }
            else
            {
                strFinalResult = "";
            }

            return strFinalResult;
        }
        #endregion

        #region Private member variables
        private IFeatureClass m_pFC;
        /// <summary>
        /// Must be set before Convert runs, because Convert calls AddPlatformToRenderer on it.
        /// </summary>
        private EgDispWellSymbol m_pPetroSym;
        #endregion

        #region Public member properties.
        public IFeatureClass FeatureClass
        {
            get { return m_pFC; }
            set { m_pFC = value; }
        }

        public EgDispWellSymbol PetroSym
        {
            get { return m_pPetroSym; }
            set { m_pPetroSym = value; }
        }
        #endregion
    }
}
