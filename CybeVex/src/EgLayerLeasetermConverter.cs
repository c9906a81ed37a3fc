/*
 * Sets a polyline layer's color and width from display settings, reading the width as an integer
 * under the sPost key plus LINE_WIDTH, starting at 0 before the lookup.
 */
using System;
using SysaRix;

namespace CybeVex
{
    class EgLayerLeasetermConverter : EgLayerConverter
    {
        public override void Convert()
        {
            EgSettings.CEgSettings layerSetting = m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

            int nWidth = 0;
            string strSetting = m_baseSetting.sPost + "\\";
            layerSetting.GetInteger(strSetting + "LINE_WIDTH", ref nWidth);
            this.m_dispSettings.AssignLayerColorAndWidthForPolyline(m_geoFeatureLayer, m_fInfo.Name, nWidth);
        }
    }
}
