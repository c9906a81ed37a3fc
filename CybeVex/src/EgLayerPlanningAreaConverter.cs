/*
 * Styles a polyline layer: it reads the integer LINE_WIDTH stored directly under the layer's sPost
 * key and passes it, with the shapefile name, to the display settings, which assign the line color
 * and width.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geometry;
using EgSettings;
using SysaRix;

namespace CybeVex
{
    class EgLayerPlanningAreaConverter : EgLayerConverter
    {
        #region public member functions

        public override void Convert()
        {
            // get setting
            CEgSettings es = this.m_settingManager.GetLayerSettings(m_baseSetting.eLayer);

            int iLineWidth = 0;
            string sIDRoot = m_baseSetting.sPost + "\\";
            // The result of GetInteger is ignored, so the width stays 0 unless the call writes
            // one.
            es.GetInteger(sIDRoot + "LINE_WIDTH", ref iLineWidth);

            // assign color and width
            m_dispSettings.AssignLayerColorAndWidthForPolyline(this.m_geoFeatureLayer, this.m_fInfo.Name, iLineWidth);
        }

        #endregion // public member functions
    }
}
