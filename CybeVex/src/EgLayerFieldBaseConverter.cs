/*
 * Styles a field, field block, sand or reservoir layer according to the shapefile kind named in
 * the base settings. Polygon kinds read width, boundary and fill options from the post's user-set
 * folder. They then set half transparency and pass those options to the display settings for
 * colouring. Text kinds hide the points behind a tiny marker, and when the post's FIELD_POSTTEXT
 * flag is set they attach a label whose expression, colour and height GetTextExpressionColorHeight
 * reads. Any other shapefile kind leaves the layer untouched.
 */
using System;
using System.Text;
using EgSettings;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Display;
using SysaRix;
using static SysaRix.CommonTypes;
using EgExtensionCommon;
using ESRI.ArcGIS.Carto;

namespace CybeVex
{
    /// <summary>
    /// Handles field, field block, sand and reservoir layers: polygon variants are filled and outlined, and point variants
    /// get near-invisible markers with optional text labels.
    /// </summary>
    class EgLayerFieldBaseConverter : EgLayerConverter
    {
        public override void Convert()
        {
            // Set the settings.
            EgSettings.CEgSettings pLayerSettings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

            // Polygon options sit under "<sPost>\<sUSet>\"; for example, sPost "P1" and sUSet "U2"
            // give "P1\U2\WIDTH". The text options below use sPost alone.
            string sUserSetPath = string.Format("{0}\\{1}\\", m_baseSetting.sPost, m_baseSetting.sUSet);

            if (m_baseSetting.eShpFileLayer == E_SHP_FILE_Layer.eShpField
                || m_baseSetting.eShpFileLayer == E_SHP_FILE_Layer.eShpFldBlk
                || m_baseSetting.eShpFileLayer == E_SHP_FILE_Layer.eShpFSand
                || m_baseSetting.eShpFileLayer == E_SHP_FILE_Layer.eShpFRes
                )
            {
                // The layer gets these starting values whenever the setting calls do not overwrite
                // them.
                int nLineWidth = 0;
                pLayerSettings.GetInteger(sUserSetPath + "WIDTH", ref nLineWidth);

                bool bPlotBoundary = false;
                pLayerSettings.GetBoolean(sUserSetPath + "PLOT_BOUNDARY", ref bPlotBoundary);

                bool bColorFill = false;
                pLayerSettings.GetBoolean(sUserSetPath + "LEASE_COLOR_FILL", ref bColorFill);

                ILayerEffects pLayerEffects = m_geoFeatureLayer as ILayerEffects;
                // ILayerEffects takes a 0-100 percentage, so 50 draws the fills half see-through.
                // The layer must implement ILayerEffects, or this assignment fails on a null
                // reference.
                pLayerEffects.Transparency = 50;


                //Assigns the fill and boundary color.
                m_dispSettings.AssignLayerColorAndWidthForPolygon(
                    m_geoFeatureLayer,
                    m_fInfo.Name,
                    nLineWidth,
                    bColorFill,
                    bPlotBoundary
                    );
            }
            else if (m_baseSetting.eShpFileLayer == E_SHP_FILE_Layer.eShpFieldText
                || m_baseSetting.eShpFileLayer == E_SHP_FILE_Layer.eShpFldBlkText
                || m_baseSetting.eShpFileLayer == E_SHP_FILE_Layer.eShpFSandText
                || m_baseSetting.eShpFileLayer == E_SHP_FILE_Layer.eShpFResText
                )
            {

                //Sets the geoFeature layer renderer to a tiny marker symbol.
                ISimpleMarkerSymbol pSMS = new SimpleMarkerSymbolClass();

                // A near-zero size keeps the points in the renderer but makes them practically
                // invisible, so only the labels show.
                pSMS.Size = 0.001; 
                // The layer's existing renderer must be a simple renderer; its symbol is replaced
                // in place rather than a new renderer being assigned.
                ISimpleRenderer pSR = m_geoFeatureLayer.Renderer as ISimpleRenderer; 
                pSR.Symbol = pSMS as ISymbol;

                bool bPostText = false;
                pLayerSettings.GetBoolean(m_baseSetting.sPost + "\\FIELD_POSTTEXT", ref bPostText);
                if (bPostText)
                {
                    string strLabelExpression = "";
                    string strClassName = "";
                    EgDispLabel pDispLabel = new EgDispLabel();

                    ESRI.ArcGIS.Display.IRgbColor pLabelColor = new ESRI.ArcGIS.Display.RgbColorClass();
                    double dTextHeight = 0.2;
                    GetTextExpressionColorHeight(ref strLabelExpression, ref strClassName, ref pLabelColor, ref dTextHeight);
                    pDispLabel.TextColor = pLabelColor;
                    // Multiplying the height in inches by points per inch, adding 0.5 and
                    // truncating rounds to the nearest whole point. For example, a product of 14.4
                    // gives 14 and 14.6 gives 15.
                    pDispLabel.TextSize = (int)(dTextHeight * CEgConstant.C_POINTS_PER_INCH + 0.5);

                    pDispLabel.PointPlacementMethod = esriOverposterPointPlacementMethod.esriAroundPoint;
                    pDispLabel.PointPlacement = EgDispLabel.E_POINT_PLACE.eAboveCenter;
                    int nMinScale = 0;
                    // At template level, labels disappear when the map is zoomed out beyond
                    // 1:500000; 0 places no scale limit on them.
                    if (m_eTempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate) nMinScale = 500000;
                    pDispLabel.AddLabelToLayer(
                        m_geoFeatureLayer,
                        EgDispLabel.E_EG_SHAPE_TYPE.ePoint,
                        strLabelExpression,
                        strClassName,
                        nMinScale);
                }
            }

        }

        #region Private Member Functions.
        private void GetTextExpressionColorHeight(
            ref string strExpression,
            ref string strLabelClassName,
            ref ESRI.ArcGIS.Display.IRgbColor rgbColor,
            ref double textHeight)
        {
            //Gets Text color, height and expression.
            EgSettings.CEgSettings pLayerSettings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
            // A layer not matched below keeps the caller's expression and class name, which
            // Convert passes in empty.
            if(m_baseSetting.eLayer == E_EG_LAYER.eFIELDBLK
                || m_baseSetting.eLayer == E_EG_LAYER.eFIELD )
            {
                strExpression = "[FieldName]";
                strLabelClassName = "field_label";
            }
            else if(m_baseSetting.eLayer == E_EG_LAYER.eSAND)
            {
                strExpression = "[SandName]";
                strLabelClassName = "sand_label";
            }
            else if (m_baseSetting.eLayer == E_EG_LAYER.eRESERVOIR)
            {
                strExpression = "[ResName]";
                strLabelClassName = "reservoir_label";

            }

            bool bPostData = false;
            pLayerSettings.GetBoolean(m_baseSetting.sPost + "\\FIELDS_POST_PROD_DATA", ref bPostData);
            // Appends two VBScript lines that divide the totals by one million. For example,
            // TotalOil 25000000 and TotalGas 3000000 show as "25 MMBO" and "3 BCF" under the name.
            if (bPostData)
            {
                //Appends production data to the expression.
                strExpression = strExpression + @"& vbcr & [TotalOil]/1000000 & "" MMBO"" & vbcr & [TotalGas] /1000000 &"" BCF""";
            }
       
            int nColor = 0;
            if (false == pLayerSettings.GetInteger(m_baseSetting.sPost + "\\FIELD_COLOR", ref nColor))   nColor = 0;//Default is black.        
            rgbColor = EgColor.GetRGBColor(nColor);

            string strTextHt = "";
            if (false == pLayerSettings.GetString(m_baseSetting.sPost + "\\FIELD_TEXTHT", ref strTextHt)) textHeight = 0.2;
            else textHeight = System.Convert.ToDouble(strTextHt);
        }
        #endregion
    }
}
