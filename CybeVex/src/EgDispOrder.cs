/*
 * Holds a fixed stacking sequence for map layers as a dictionary from position to layer kind,
 * filled once in the constructor. Callers read it through the public field by position. Nothing
 * here looks a layer up in the other direction or checks that a layer kind appears only once.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using SysaRix;
using static SysaRix.CommonTypes;
using ESRI.ArcGIS.Display;


namespace CybeVex
{
    class EgDispOrder
    {
        /// <summary>
        /// Keyed by position rather than by layer, so finding where a given layer sits needs a
        /// search over the values. Being a public field, it can be replaced or edited by any caller
        /// after construction.
        /// </summary>
        public Dictionary<int, E_EG_LAYER> m_dicLayerOrder;

        /// <summary>
        /// Positions run from 0 upward in the order of the calls below, so eLEASEBLOCKS is 0 and
        /// eFINALBORDER is the last, 29. Inserting, removing or moving a call shifts the position of
        /// every layer after it.
        /// </summary>
        public EgDispOrder()
        {
            m_dicLayerOrder = new Dictionary<int, E_EG_LAYER>();
            // Post-increment passes the current value to each call and then advances it. The first
            // call therefore receives 0 and the thirtieth receives 29.
            int order = 0;
            SetLayerOrder(order++,E_EG_LAYER.eLEASEBLOCKS);
            SetLayerOrder(order++,E_EG_LAYER.eLEASES);
            SetLayerOrder(order++,E_EG_LAYER.eLTI);
            SetLayerOrder(order++,E_EG_LAYER.eUNIT);
            SetLayerOrder(order++,E_EG_LAYER.eFIELDBLK);
            SetLayerOrder(order++,E_EG_LAYER.eFIELD);
            SetLayerOrder(order++,E_EG_LAYER.eRESERVOIR);
            SetLayerOrder(order++,E_EG_LAYER.eSAND);
            SetLayerOrder(order++,E_EG_LAYER.ePROSPECT);
            SetLayerOrder(order++,E_EG_LAYER.eSHOTPOINTS3D);
            SetLayerOrder(order++,E_EG_LAYER.ePLANS);
            SetLayerOrder(order++,E_EG_LAYER.eWATERDEPTHS);
            SetLayerOrder(order++,E_EG_LAYER.eSHORELINES);
            SetLayerOrder(order++,E_EG_LAYER.eTHREEMILES);
            SetLayerOrder(order++,E_EG_LAYER.e8GLINES);
            SetLayerOrder(order++,E_EG_LAYER.eFAIRWAYS);
            SetLayerOrder(order++,E_EG_LAYER.ePLANAREA);
            SetLayerOrder(order++,E_EG_LAYER.eCONCESSIONS);
            SetLayerOrder(order++,E_EG_LAYER.eCOUNTYLINE);
            SetLayerOrder(order++,E_EG_LAYER.eSTATELINE);
            SetLayerOrder(order++,E_EG_LAYER.eTWNSEC);
            SetLayerOrder(order++,E_EG_LAYER.eSRVABS);
            SetLayerOrder(order++,E_EG_LAYER.eCULTURE);
            SetLayerOrder(order++,E_EG_LAYER.eSHOTPOINTS2D);
            SetLayerOrder(order++,E_EG_LAYER.ePIPELINES);
            SetLayerOrder(order++,E_EG_LAYER.ePLATFORMS);
            SetLayerOrder(order++,E_EG_LAYER.eAPD);
            SetLayerOrder(order++,E_EG_LAYER.eWELLS);
            SetLayerOrder(order++,E_EG_LAYER.eTICKMARKS);
            SetLayerOrder(order++,E_EG_LAYER.eFINALBORDER);
        }
        /// <summary>
        /// Assigns through the indexer instead of Add. A position given twice keeps the later layer
        /// rather than throwing, and one layer stored under two positions is also accepted.
        /// </summary>
        private void SetLayerOrder(int nOrder,E_EG_LAYER eLayer)
        {
            m_dicLayerOrder[nOrder] = eLayer;
        }

    }
}
