/*
 * Styles one tick-mark layer. The boundary kind gets only a polyline color, and every other kind
 * gets a cross marker whose size, label field, placement and angle come from
 * GetTickmarkLabelParam. That method chooses its values from the shape-file layer kind of the base
 * setting. Labels are always black at 8 points with no minimum scale. The two corner kinds also
 * read a rotation from the layer's own table.
 */
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using SysaRix;

namespace CybeVex
{
    /// <summary>
    /// Styles tick-mark layers: eShpTickmarkBoundary gets a polyline color, and every other kind gets cross
    /// markers with an optional label.
    /// </summary>
    class EgLayerTickMarkConverter : EgLayerConverter
    {
        public override void Convert()
        {
            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpTickmarkBoundary)
            {
                m_dispSettings.AssignLayerColorForPolyline(m_geoFeatureLayer, m_fInfo.Name);
            }
            else
            {
                string strFilename = m_fInfo.Name;
                int nSymbolSize = 4;
                bool bTextLabel = false;
                string strExpression = "[]";
                EgDispLabel.E_POINT_PLACE ePlacement = EgDispLabel.E_POINT_PLACE.eAboveCenter;
                // GetTickmarkLabelParam assigns dAngle only for the two corner kinds, so this 0.0
                // stays the label angle for every other kind.
                double dAngle = 0.0;

                // The values set here are overwritten by GetTickmarkLabelParam, which resets them
                // itself.
                GetTickmarkLabelParam(strFilename, ref nSymbolSize, ref bTextLabel, ref strExpression, ref ePlacement, ref dAngle);

                {
                    ISimpleMarkerSymbol markerSymbol = new SimpleMarkerSymbolClass();
                    // The size was chosen by layer kind: 4 for XY ticks, 8 for LL ticks, 1 for
                    // corner ticks, and 4 for anything else.
                    markerSymbol.Size = nSymbolSize;
                    markerSymbol.Style = esriSimpleMarkerStyle.esriSMSCross;

                    ISimpleRenderer simpleRenderer = m_geoFeatureLayer.Renderer as ISimpleRenderer;
                    simpleRenderer.Symbol = (ISymbol)markerSymbol;
                    // Applies the layer's color by file name after the cross symbol is placed on
                    // the renderer.
                    m_dispSettings.AssignLayerColorForSymbol(m_geoFeatureLayer, m_fInfo.Name);

                    // Add symbol label only when bTextLabel is true

                    if (bTextLabel == true)
                    {
                        EgDispLabel pDispLabel = new EgDispLabel();
                        string label_id = "Tickmark_label";
                        // Tick labels stay black whatever color the layer's marker gets.
                        pDispLabel.SetTextColor(0, 0, 0); // Black
                        pDispLabel.TextSize = 8;
                        pDispLabel.PointPlacement = ePlacement;
                        pDispLabel.PointPlacementAngle = dAngle;

                        // Unlike the plan converter, the minimum scale here is 0 at every template
                        // level.
                        pDispLabel.AddLabelToLayer(m_geoFeatureLayer, EgDispLabel.E_EG_SHAPE_TYPE.ePoint, strExpression, label_id, 0, true);
                    }
                }
            }
        }
        /// <summary>
        /// Sets the marker size by tick family, then the label field and placement for the kinds
        /// that get a label; any other kind keeps no label at size 4.
        /// </summary>
        private void GetTickmarkLabelParam(string strFilename, ref int nSymbolSize, ref bool bTextLabel, ref string strExpression, ref EgDispLabel.E_POINT_PLACE ePlacement, ref double dAngle)
        {
            // These defaults are also the final values for any kind named in neither chain below,
            // which means no label and size 4.
            nSymbolSize = 4;
            bTextLabel = false;
            strExpression = "[]";
            ePlacement = EgDispLabel.E_POINT_PLACE.eAboveCenter;

            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpCenterTickXY
                || m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpLeftTickXY
                || m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpRightTickXY
                || m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpTopTickXY
                || m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpBottomTickXY)
            {
                // This chain sets only the size. The label chain after it runs separately, so the
                // corner kinds, which match neither family here, get their size of 1 there.
                nSymbolSize = 4;
            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpCenterTickLL
                || m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpLeftTickLL
                || m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpRightTickLL
                || m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpTopTickLL
                || m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpBottomTickLL)
            {
                nSymbolSize = 8;
            }

            // Only six kinds get a label. For example, eShpRightTickLL ends with size 8, label
            // field [TickLat] and placement eCenterRight, while eShpCenterTickXY stays unlabeled
            // at size 4.
            if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpTopTickXY)
            {
                bTextLabel = true;
                strExpression = "[TickX]";
                ePlacement = EgDispLabel.E_POINT_PLACE.eAboveCenter;
            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpLeftTickXY)
            {
                bTextLabel = true;
                strExpression = "[TickY]";
                ePlacement = EgDispLabel.E_POINT_PLACE.eCenterLeft;
            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpRightTickLL)
            {
                bTextLabel = true;
                strExpression = "[TickLat]";
                ePlacement = EgDispLabel.E_POINT_PLACE.eCenterRight;
            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpBottomTickLL)
            {
                bTextLabel = true;
                strExpression = "[TickLon]";
                ePlacement = EgDispLabel.E_POINT_PLACE.eBelowCenter;
            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpCornerTickLat)
            {
                bTextLabel = true;
                strExpression = "[TickLat]";
                ePlacement = EgDispLabel.E_POINT_PLACE.eBelowCenter;

                // The rotation is read from the Angle field of the first row (object ID 0) and
                // applied to every label of the layer.
                ITable pTable = m_geoFeatureLayer as ITable;
                // The table must have an Angle field, and its value must hold a double, because
                // the value is unboxed straight to double.
                int angleFieldIndex = pTable.FindField("Angle");
                IRow row = pTable.GetRow(0);
                double angle = (double)row.get_Value(angleFieldIndex);

                // Latitude labels are turned a further 90 degrees; for example, a stored 15 gives
                // 105.
                dAngle = 90 + angle;

                // A size-1 cross keeps the corner mark small next to its rotated label.
                nSymbolSize = 1;
            }
            else if (m_baseSetting.eShpFileLayer == CommonTypes.E_SHP_FILE_Layer.eShpCornerTickLon)
            {
                bTextLabel = true;
                strExpression = "[TickLon]";
                ePlacement = EgDispLabel.E_POINT_PLACE.eBelowCenter;

                ITable pTable = m_geoFeatureLayer as ITable;
                int angleFieldIndex = pTable.FindField("Angle");
                IRow row = pTable.GetRow(0);
                double angle = (double)row.get_Value(angleFieldIndex);

                // Longitude labels use the stored angle unchanged, so a stored 15 stays 15, while
                // a latitude label gets 105.
                dAngle = angle;

                nSymbolSize = 1;
            }
        }
    }
}
