/*
 * Sets the width of the fairway polyline layer from LINE_WIDTH under sPost\, with colour and width
 * applied by AssignLayerColorAndWidthForPolyline for the feature class name.
 */
using System;
using SysaRix;
using EgSettings;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using EgExtensionCommon;


namespace CybeVex
{
    class EgLayerFairwayConverter : EgLayerConverter
    {
        public override void Convert()
        {
            EgSettings.CEgSettings settings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
            int nWidth = 0;
            string sPath = (m_baseSetting.sPost + @"\");
            // Uses the same key and prefix as the 8g converter; the read result is not checked, so
            // nWidth stays 0 unless the read sets it.
            bool bLineStyle = settings.GetInteger(sPath + "LINE_WIDTH", ref nWidth);
            //// polyline의 width 설정
            m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer,
                                                            m_fInfo.Name,
                                                            nWidth);
        }
    }
}
