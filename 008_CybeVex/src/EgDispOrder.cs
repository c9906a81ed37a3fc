using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using SysaRix;
using SysaRix.CommonTypes;
using ESRI.ArcGIS.Display;


namespace CybeVex
{
    /// <summary>
    /// Holds the drawing order of the map's layers, keyed by position.
    /// </summary>
    class EgDispOrder
    {
        public Dictionary<int, E_EG_LAYER> m_dicLayerOrder;

        /// <summary>
        /// Positions run from 0 upward in the order of the calls below, so E_SURVEY_CTRL is 0 and
        /// E_POINT is the last, 50. Inserting, removing or moving a call shifts the position of
        /// every layer after it.
        /// </summary>
        public EgDispOrder()
        {
            m_dicLayerOrder = new Dictionary<int, E_EG_LAYER>();
            // The post-increment hands each call the current value, then advances it, so the first
            // call gets 0 and no two calls share a position.
            int order = 0;
            SetLayerOrder(order++,E_EG_LAYER.E_SURVEY_CTRL);
            SetLayerOrder(order++,E_EG_LAYER.E_COL_HEX_TOP);
            SetLayerOrder(order++,E_EG_LAYER.E_COL_HEX);
            SetLayerOrder(order++,E_EG_LAYER.E_BARE_EARTH_TRANSMISSION_LINE);
            SetLayerOrder(order++,E_EG_LAYER.E_BARE_EARTH_DISTRIBUTION_LINE);
            SetLayerOrder(order++,E_EG_LAYER.E_BARE_EARTH_TRANSMISSION_POLE);
            SetLayerOrder(order++,E_EG_LAYER.E_BARE_EARTH_TRANSMISSION_TOWER);
            SetLayerOrder(order++,E_EG_LAYER.E_BARE_EARTH_DISTRIBUTION_POLE);
            SetLayerOrder(order++,E_EG_LAYER.E_BARE_EARTH_DISTRIBUTION_TOWER);
            SetLayerOrder(order++,E_EG_LAYER.E_PIPELINE);
            SetLayerOrder(order++,E_EG_LAYER.E_NOMINAL_POINT_SYMBOL);
            SetLayerOrder(order++,E_EG_LAYER.E_ND_PA);
            SetLayerOrder(order++,E_EG_LAYER.E_ND_PA_WIDE);
            SetLayerOrder(order++,E_EG_LAYER.E_ND_PMA);
            SetLayerOrder(order++,E_EG_LAYER.E_LOGO);
            SetLayerOrder(order++,E_EG_LAYER.E_CLEARANCE_POLYGON);
            SetLayerOrder(order++,E_EG_LAYER.E_CLEARANCE_POINT);
            SetLayerOrder(order++,E_EG_LAYER.E_CLEARANCE_ZOO);
            SetLayerOrder(order++,E_EG_LAYER.E_TS);
            SetLayerOrder(order++,E_EG_LAYER.E_CPA_POLYGON);
            SetLayerOrder(order++,E_EG_LAYER.E_CPA_POINT);
            SetLayerOrder(order++,E_EG_LAYER.E_CPA_ZOO);
            SetLayerOrder(order++,E_EG_LAYER.E_PCA_POINT_RP);
            SetLayerOrder(order++,E_EG_LAYER.E_PCA_POINT_FD);
            SetLayerOrder(order++,E_EG_LAYER.E_PCA_POINT_ZP);
            SetLayerOrder(order++,E_EG_LAYER.E_PCA_POLYGON_RP);
            SetLayerOrder(order++,E_EG_LAYER.E_PCA_POLYGON_FD);
            SetLayerOrder(order++,E_EG_LAYER.E_PCA_POLYGON_ZP);
            SetLayerOrder(order++,E_EG_LAYER.E_PCA_TXT);
            SetLayerOrder(order++,E_EG_LAYER.E_CA);
            SetLayerOrder(order++,E_EG_LAYER.E_MARK_LINE_CA);
            SetLayerOrder(order++,E_EG_LAYER.E_MARK_POINT_1_CA);
            SetLayerOrder(order++,E_EG_LAYER.E_MARK_POINT_2_CA);
            SetLayerOrder(order++,E_EG_LAYER.E_MARK_POINT_3_CA);
            SetLayerOrder(order++,E_EG_LAYER.E_ZT);
            SetLayerOrder(order++,E_EG_LAYER.E_JPCA_POLYGON);
            SetLayerOrder(order++,E_EG_LAYER.E_JPCA_POINT);
            SetLayerOrder(order++,E_EG_LAYER.E_JPCA_ZOO);
            SetLayerOrder(order++,E_EG_LAYER.E_MAGNETIC);
            SetLayerOrder(order++,E_EG_LAYER.E_GRID);
            SetLayerOrder(order++,E_EG_LAYER.E_TRU);
            SetLayerOrder(order++,E_EG_LAYER.E_TRUE);
            SetLayerOrder(order++,E_EG_LAYER.E_NORTH_ARROW);
            SetLayerOrder(order++,E_EG_LAYER.E_SWM);
            SetLayerOrder(order++,E_EG_LAYER.E_FD_ZP_POINT_BD);
            SetLayerOrder(order++,E_EG_LAYER.E_FD_ZP_POINT_LC);
            SetLayerOrder(order++,E_EG_LAYER.E_FD_ZP_POINT_NZ);
            SetLayerOrder(order++,E_EG_LAYER.E_FD_ZP_POLYGON_BD);
            SetLayerOrder(order++,E_EG_LAYER.E_FD_ZP_POLYGON_LC);
            SetLayerOrder(order++,E_EG_LAYER.E_FD_ZP_POLYGON_NZ);
            SetLayerOrder(order++,E_EG_LAYER.E_POINT);
        }
        /// <summary>
        /// Uses the indexer rather than Add, so a repeated position replaces the earlier layer
        /// instead of throwing. A layer listed twice takes up two positions.
        /// </summary>
        private void SetLayerOrder(int nOrder,E_EG_LAYER eLayer)
        {
            m_dicLayerOrder[nOrder] = eLayer;
        }

    }
}
