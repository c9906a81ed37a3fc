/*
 * Sets the line width of the 8g polyline layer from the LINE_WIDTH setting under sPost\, and lets
 * AssignLayerColorAndWidthForPolyline apply colour and width by feature class name.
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
    class EgLayer8gConverter : EgLayerConverter
    {
        public override void Convert()
        {
            EgSettings.CEgSettings settings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
            int nWidth = 0;
            string sPath = (m_baseSetting.sPost + @"\");
            // The read result is ignored, so nWidth stays 0 unless the read sets it.
            bool bLineStyle = settings.GetInteger(sPath + "LINE_WIDTH", ref nWidth);
            //// polyline의 width 설정
            m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer,
                                                            m_fInfo.Name,
                                                            nWidth);
        }
    }
}
