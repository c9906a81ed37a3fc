using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using EgSettings;
using SysaRix;
using ESRI.ArcGIS.Geometry;

namespace CybeVex
{
    /// <summary>
    /// Base for the per-layer converters: the caller fills the properties below, then calls Convert
    /// to style one shapefile layer. Every Convert here reads SettingsManager, BaseSetting,
    /// FeatureLayer and usually DispSettings and FileInfoProperty, so all of them must be set
    /// first.
    /// </summary>
    class EgLayerConverter
    {
        #region member variates

        // the template detail level
        protected EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL m_eTempLevel = EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eParent;

        // the setting manager
        protected CEgSettingsManager m_settingManager;

        // the display settings (layer, colors, widths, etc)
        protected EgDispSettings m_dispSettings;

        // the layer settings
        protected EgDispSettings.LayerBaseSetting m_baseSetting;

        // the layer polygon/polyline etc
        protected IGeoFeatureLayer m_geoFeatureLayer;

        // the file info
        protected System.IO.FileInfo m_fInfo;

        #endregion // member variates


        #region accessors

        public EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL TempLevel
        {
            get { return this.m_eTempLevel; }
            set { this.m_eTempLevel = value; }
        }
        public CEgSettingsManager SettingsManager
        {
            set { this.m_settingManager = value; }
            get { return this.m_settingManager; }
        }
        public EgDispSettings DispSettings
        {
            set { this.m_dispSettings = value; }
            get { return this.m_dispSettings; }
        }
        public EgDispSettings.LayerBaseSetting BaseSetting
        {
            set { this.m_baseSetting = value; }
            get { return this.m_baseSetting; }
        }

        public IGeoFeatureLayer FeatureLayer
        {
            set { this.m_geoFeatureLayer = value; }
            get { return this.m_geoFeatureLayer; }
        }
        public System.IO.FileInfo FileInfoProperty
        {
            set { this.m_fInfo = value; }
            get { return this.m_fInfo; }
        }


        #endregion // accessors


        #region public member functions

        public virtual void Convert() { }
        /// <summary>
        /// Maps a saved placement name to the label position around the point. The names describe
        /// where the point sits relative to the text, so the position is the opposite: "TOP_LEFT"
        /// gives eBelowRight, meaning the text hangs below and to the right of the point.
        /// </summary>
        protected EgDispLabel.E_POINT_PLACE GetPointPlace(string strTextPlace)
        {
            EgDispLabel.E_POINT_PLACE ePlacement = EgDispLabel.E_POINT_PLACE.eBelowCenter;

            // Unknown, empty or lower-case names fall through to eBelowCenter, the same result as
            // "TOP_CENTER".
            switch (strTextPlace)
            {
                case "TOP_CENTER":
                    ePlacement = EgDispLabel.E_POINT_PLACE.eBelowCenter;
                    break;
                case "TOP_RIGHT":
                    ePlacement = EgDispLabel.E_POINT_PLACE.eBelowLeft;
                    break;
                case "TOP_LEFT":
                    ePlacement = EgDispLabel.E_POINT_PLACE.eBelowRight;
                    break;
                case "BOTTOM_CENTER":
                    ePlacement = EgDispLabel.E_POINT_PLACE.eAboveCenter;
                    break;
                case "BOTTOM_RIGHT":
                    ePlacement = EgDispLabel.E_POINT_PLACE.eAboveLeft;
                    break;
                case "BOTTOM_LEFT":
                    ePlacement = EgDispLabel.E_POINT_PLACE.eAboveRight;
                    break;
                case "ON_CENTER":
                    ePlacement = EgDispLabel.E_POINT_PLACE.eOnTopPoint;
                    break;
                case "ON_LEFT":
                    ePlacement = EgDispLabel.E_POINT_PLACE.eCenterRight;
                    break;
                case "ON_RIGHT":
                    ePlacement = EgDispLabel.E_POINT_PLACE.eCenterLeft;
                    break;
                default:
                    ePlacement = EgDispLabel.E_POINT_PLACE.eBelowCenter;
                    break;
            }

            return ePlacement;
        }


        /// <summary>
        /// Joins the label expressions for the item IDs stored under sPost\strMoniker, in stored
        /// order, with strSeparator between them and strSpace only once at the very start. For
        /// example, IDs OPERATOR and STATUS with the lease arguments give
        /// "vbnewline&amp;[OpName]&amp;vbnewline&amp;[Status]".
        /// </summary>
        protected string BuildTextExpression(string strMoniker, string strSeparator, string strSpace)
        {
            string strExpression = "";
            // set the space (only at beginning)
            strExpression += strSpace;
            // find list for this property info
            CEgSettings es = this.m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
            List<string> lItems = new List<string>();
            es.GetListString(m_baseSetting.sPost + "\\" + strMoniker, lItems);
            bool bFirstItem = true;
            // IDs that the subclass does not recognise map to "" and are dropped, so they add
            // neither text nor a separator. When no ID is accepted the result is "", not strSpace.
            foreach (string sID in lItems)
            {
                string sProp = FindSingleTextExpressString(sID);
                // assuming not empty...
                if (sProp != "")
                {
                    // The separator goes only between accepted items, never before the first one
                    // or after the last.
                    if (!bFirstItem)
                        strExpression += strSeparator;
                    bFirstItem = false;
                    strExpression += sProp;
                }
            }

            if (bFirstItem) return "";
            return strExpression;
        }

        /// <summary>
        /// Overridden by converters that build labels from a chosen list; the base version returns
        /// "" for every ID, so BuildTextExpression returns "".
        /// </summary>
        protected virtual string FindSingleTextExpressString(string strProp) { return ""; }

        /// <summary>
        /// Looks for strShapeFilename plus ".shp" in the folder that EgColor reports. The name must
        /// be passed without its extension.
        /// </summary>
        public bool IsShapeFileExisted(string strShapeFilename)
        {
            bool bExists = false;
            string shpFolder = EgColor.GetShpAttributeFileName();
            string shpFilename = shpFolder + "\\" + strShapeFilename + ".shp";
            if (System.IO.File.Exists(shpFilename))
                bExists = true;
            return bExists;
        }
        #endregion // public member functions

    }
}
