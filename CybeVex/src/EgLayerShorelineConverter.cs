/*
 * Styles a shoreline polyline layer by reading LINE_WIDTH from the post's settings folder. It
 * passes that width and the layer's name to the display settings, which assign the line colour and
 * width.
 */
using System;
using EgSettings;
using ESRI.ArcGIS.Geodatabase;
using SysaRix;


namespace CybeVex
{
    class EgLayerShorelineConverter : EgLayerConverter
    {
        public override void Convert()
        {
            // Set the settings.
            EgSettings.CEgSettings pLayerSettings = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);
            int nLineWidth = 0;
            string sBasePath = string.Format("{0}\\", m_baseSetting.sPost);
            pLayerSettings.GetInteger(sBasePath + "LINE_WIDTH", ref nLineWidth);
            m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer, m_fInfo.Name, nLineWidth);
        }
    }
}
