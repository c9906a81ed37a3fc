/*
 * Collects text size, colour and placement choices in fields, then turns them into one label class
 * on a feature layer. Callers set the properties first and then call AddLabelToLayer, which clears
 * the layer's label classes, asks CreateAndDefineAnnoLayerProps for a new one and adds it. That
 * dispatcher picks a point, polygon or polyline builder by shape type, and each builder makes new
 * overposter and label-engine objects and a new text symbol from the current size and colour. Only
 * the point builder reads the point placement fields and TagUnplaced, and only the polyline
 * builder reads the line placement.
 */
using System;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using EgSettings;

namespace CybeVex
{
    /// <summary>
    /// Builds label-engine settings for one label class and puts them on a feature layer in place
    /// of any existing ones.
    /// </summary>
    class EgDispLabel
    {       
        /// <summary>
        /// Chooses which builder CreateAndDefineAnnoLayerProps calls; each builder fixes the
        /// overposter feature type to its own shape, so this value, not the layer's geometry,
        /// decides it.
        /// </summary>
        public enum E_EG_SHAPE_TYPE
        {
            ePoint,
            ePolygon,
            eText,
            ePolyline,
        }

        /// <summary>
        /// Read only by the point builder, and even there forced back to false for the marker class
        /// names it lists; polyline labels always use false and polygon labels leave the flag
        /// unset.
        /// </summary>
        public bool TagUnplaced
        {
            get { return m_bTagUnplaced; }
            set { m_bTagUnplaced = value; }
        }

        /// <summary>
        /// Size in points, copied into each new text symbol with no range check; the constructor
        /// starts it at 8.
        /// </summary>
        public int TextSize
        {
            get{return m_TextSize;}
            set{m_TextSize = value;}
        }

        public IRgbColor TextColor
        {
            get { return m_TextColor; }
            set 
            {
                // The caller's object is kept by reference, so the white-to-black change below
                // also alters the object the caller passed in; a null value fails at the Blue
                // check.
                m_TextColor = value;
                // Pure white is changed to black when set through this property, so a white colour
                // from settings never gives invisible text on a white map. SetTextColor does not
                // apply this.
                if (m_TextColor.Blue == 255 && m_TextColor.Green == 255 && m_TextColor.Red == 255)
                {
                    m_TextColor.Blue = 0;
                    m_TextColor.Green = 0;
                    m_TextColor.Red = 0;
                }
            }
        }
        
        public void SetTextColor(IRgbColor RgbColor)
        {
            // This sets the colour directly, without the white-to-black substitution done by the
            // TextColor property.
            m_TextColor = RgbColor;
        }

        public void SetTextColor(int red,
            int green,
            int blue)
        {
            // The colour object already held is handed to EgDispSettings.SetRGBColor instead of a
            // new one, so an object earlier passed to TextColor or SetTextColor is the one that
            // gets the values, and no white check runs.
            EgDispSettings.SetRGBColor(red, green, blue, m_TextColor);
        }
        
        #region Label Placement.
        /// <summary>
        /// Each around-point member maps to one priority in the point builder; eOnTopPoint instead
        /// switches the builder to on-top placement, and the others take effect only when
        /// PointPlacementAngle is 0.
        /// </summary>
        public enum E_POINT_PLACE 
        { 
            eAboveCenter, 
            eAboveLeft, 
            eAboveRight, 
            eBelowLeft, 
            eBelowRight, 
            eCenterLeft, 
            eCenterRight,
            eBelowCenter,
            eOnTopPoint,
        };

        /// <summary>
        /// eInline is the first member and so the field's default; any value other than eAtStart or
        /// eAtEnd gives in-line placement.
        /// </summary>
        public enum E_LINE_PLACE { eInline, eAtStart, eAtEnd };

        public E_POINT_PLACE PointPlacement
        {
            get { return m_ePointPlacement; }
            set { m_ePointPlacement = value; }
        }

        public E_LINE_PLACE LinePlacement
        {
            get { return m_eLinePlacement; }
            set { m_eLinePlacement = value; }
        }

        /// <summary>
        /// Compared with exactly 0: 0 chooses around-point placement with priorities, while any
        /// other value, even a tiny or negative one such as 0.0001, becomes the single specified
        /// angle.
        /// </summary>
        public double PointPlacementAngle
        {
            get { return m_dPointPlacementAngle; }
            set { m_dPointPlacementAngle = value; }
        }

        /// <summary>
        /// Only esriOnTopPoint has an effect; it overrides PointPlacement and the angle, and any
        /// other method value leaves the choice to those two fields.
        /// </summary>
        public esriOverposterPointPlacementMethod PointPlacementMethod
        {
            get { return m_ePointPlacementMethod; }
            set { m_ePointPlacementMethod = value; }
        }
        #endregion

        #region Private Member Functions.
        /// <summary>
        /// The eText type is not handled and returns null, so AddLabelToLayer then leaves the layer
        /// with no label classes.
        /// </summary>
        private IAnnotateLayerProperties CreateAndDefineAnnoLayerProps(
            E_EG_SHAPE_TYPE eType, 
            string strExpression,
            string strClassName,
            int nMinScale,
            bool bSimpleExpression)
        {
            if (eType == E_EG_SHAPE_TYPE.ePoint)
            {
                return CreateAndDefinePointAnnoLayerProps(strExpression, strClassName, nMinScale, bSimpleExpression);
            }
            else if (eType == E_EG_SHAPE_TYPE.ePolygon)
            {
                return CreateAndDefinePolygonAnnoLayerProps(strExpression, strClassName, nMinScale, bSimpleExpression);
            }
            else if (eType == E_EG_SHAPE_TYPE.ePolyline)
            {
                return CreateAndDefinePolylineAnnoLayerProps(strExpression, strClassName, nMinScale, bSimpleExpression);
            }
            else
            {
                return null;
            }
        }

        private IAnnotateLayerProperties CreateAndDefinePolylineAnnoLayerProps(
            string strExpression,
            string strClassName,
            int nMinScale,
            bool bSimpleExpression)
        {
            IBasicOverposterLayerProperties4 basicOverPostLP = new BasicOverposterLayerPropertiesClass();
            // One label is drawn for each part of a multipart feature.
            basicOverPostLP.NumLabelsOption = esriBasicNumLabelsOption.esriOneLabelPerPart;
            basicOverPostLP.FeatureType = esriBasicOverposterFeatureType.esriOverposterPolyline;


            // Only AboveStart is given priority 1; every other line priority keeps the value the
            // new object starts with.
            ILineLabelPlacementPriorities pLabelPolicy = new LineLabelPlacementPrioritiesClass();
            pLabelPolicy.AboveStart = 1;
            basicOverPostLP.LineLabelPlacementPriorities = pLabelPolicy;

            ILineLabelPosition pLabelPos = new LineLabelPositionClass();
            pLabelPos.Above = true;
            // Only one line position flag is set; Above is always on.
            if (m_eLinePlacement == E_LINE_PLACE.eAtStart)
            {
                pLabelPos.AtStart = true;
                pLabelPos.AtEnd = false;
                pLabelPos.InLine = false;
            }
            else if(m_eLinePlacement == E_LINE_PLACE.eAtEnd)
            {
                pLabelPos.AtEnd = true;
                pLabelPos.AtStart = false;
                pLabelPos.InLine = false;
            }
            else
            {
                pLabelPos.InLine = true;
                pLabelPos.AtStart= false;
                pLabelPos.AtEnd = false;
            }

            basicOverPostLP.LineLabelPosition = pLabelPos;

            IOverposterLayerProperties2 overpostLayProp = basicOverPostLP as IOverposterLayerProperties2;
            // Unplaced line labels are never shown, whatever TagUnplaced holds.
            overpostLayProp.TagUnplaced = false;

            ILabelEngineLayerProperties pLabelEngineLayerProperties = new LabelEngineLayerPropertiesClass();
            pLabelEngineLayerProperties.BasicOverposterLayerProperties = basicOverPostLP as IBasicOverposterLayerProperties;
            pLabelEngineLayerProperties.IsExpressionSimple = bSimpleExpression;
            pLabelEngineLayerProperties.Expression = strExpression;

            ITextSymbol textSym = new TextSymbolClass();
            // The size is copied as a number when the class is built, so a later TextSize change
            // needs another AddLabelToLayer call to reach the layer.
            textSym.Size = m_TextSize;
            textSym.Color = m_TextColor as IColor;
            pLabelEngineLayerProperties.Symbol = textSym;

            IAnnotateLayerProperties pAnnoProperties = pLabelEngineLayerProperties as IAnnotateLayerProperties;
            // Unlike the point builder, 0 is written here too.
            pAnnoProperties.AnnotationMinimumScale = nMinScale;
            pAnnoProperties.Class = strClassName;

            return pAnnoProperties;
        }

        private IAnnotateLayerProperties CreateAndDefinePolygonAnnoLayerProps(
            string strExpression,
            string strClassName,
            int nMinScale,
            bool bSimpleExpression)
        {
            IBasicOverposterLayerProperties4 basicOverPostLP = new BasicOverposterLayerPropertiesClass();
            basicOverPostLP.NumLabelsOption = esriBasicNumLabelsOption.esriOneLabelPerPart; 
            basicOverPostLP.FeatureType = esriBasicOverposterFeatureType.esriOverposterPolygon;
            // Polygon labels stay horizontal; the placement fields on this object are not used for
            // polygons.
            basicOverPostLP.PolygonPlacementMethod = esriOverposterPolygonPlacementMethod.esriAlwaysHorizontal;

            ILabelEngineLayerProperties pLabelEngineLayerProperties = new LabelEngineLayerPropertiesClass();
            pLabelEngineLayerProperties.BasicOverposterLayerProperties = basicOverPostLP as IBasicOverposterLayerProperties;
            pLabelEngineLayerProperties.IsExpressionSimple = bSimpleExpression;
            pLabelEngineLayerProperties.Expression = strExpression;          

            ITextSymbol textSym = new TextSymbolClass();
            textSym.Size = m_TextSize;
            textSym.Color = m_TextColor as IColor;
            pLabelEngineLayerProperties.Symbol = textSym;

            IAnnotateLayerProperties pAnnoProperties = pLabelEngineLayerProperties as IAnnotateLayerProperties;
            // As in the polyline builder, a min scale of 0 is written rather than skipped.
            pAnnoProperties.AnnotationMinimumScale = nMinScale;
            pAnnoProperties.Class = strClassName;

            return pAnnoProperties;
        }

        private IAnnotateLayerProperties CreateAndDefinePointAnnoLayerProps(
            string strExpression,
            string strClassName,
            int nMinScale,
            bool bSimpleExpression)
        {
            //Creates the IAnnotateLayerProperties object.
            IBasicOverposterLayerProperties4 basicOverPostLP = new BasicOverposterLayerPropertiesClass();
            // The tag flag is first set from TagUnplaced; for the marker class names below it is
            // later set to false on the overposter object read back from the label-engine
            // properties.
            IOverposterLayerProperties2 overpostLayProp1 = basicOverPostLP as IOverposterLayerProperties2;
            overpostLayProp1.TagUnplaced = m_bTagUnplaced;
            basicOverPostLP.NumLabelsOption = esriBasicNumLabelsOption.esriOneLabelPerPart;
            basicOverPostLP.FeatureType = esriBasicOverposterFeatureType.esriOverposterPoint;

            //place on top.
            if (m_ePointPlacementMethod == esriOverposterPointPlacementMethod.esriOnTopPoint)
            {
                // The method check comes first, so PointPlacementMethod set to esriOnTopPoint wins
                // even when PointPlacement names an around-point position.
                basicOverPostLP.PointPlacementMethod = esriOverposterPointPlacementMethod.esriOnTopPoint;
                basicOverPostLP.PointPlacementOnTop = true;
            }
            else if (m_ePointPlacement == E_POINT_PLACE.eOnTopPoint)
            {
                basicOverPostLP.PointPlacementMethod = esriOverposterPointPlacementMethod.esriOnTopPoint;
                basicOverPostLP.PointPlacementOnTop = true;
            }
            else if (m_dPointPlacementAngle == 0)
            {
                // With angle 0 and no on-top request, the label goes around the point and unplaced
                // labels are still generated.
                basicOverPostLP.PointPlacementOnTop = false;

                basicOverPostLP.PointPlacementMethod = esriOverposterPointPlacementMethod.esriAroundPoint;
                basicOverPostLP.GenerateUnplacedLabels = true;
                IPointPlacementPriorities pLabelPolicy = new PointPlacementPrioritiesClass();
                // Exactly one priority becomes 1 and the rest 0: with the default eBelowCenter
                // only BelowCenter is 1, so that is the only position given a nonzero priority.
                pLabelPolicy.AboveCenter = m_ePointPlacement == E_POINT_PLACE.eAboveCenter ? 1 : 0;
                pLabelPolicy.AboveLeft = m_ePointPlacement == E_POINT_PLACE.eAboveLeft ? 1 : 0;
                pLabelPolicy.AboveRight = m_ePointPlacement == E_POINT_PLACE.eAboveRight ? 1 : 0;
                pLabelPolicy.BelowLeft = m_ePointPlacement == E_POINT_PLACE.eBelowLeft ? 1: 0;
                pLabelPolicy.BelowRight = m_ePointPlacement == E_POINT_PLACE.eBelowRight ? 1: 0;
                pLabelPolicy.CenterLeft = m_ePointPlacement == E_POINT_PLACE.eCenterLeft ? 1: 0;
                pLabelPolicy.CenterRight = m_ePointPlacement == E_POINT_PLACE.eCenterRight ? 1: 0;
                pLabelPolicy.BelowCenter = m_ePointPlacement == E_POINT_PLACE.eBelowCenter ? 1: 0;
                basicOverPostLP.PointPlacementPriorities = pLabelPolicy;
            }
            else
            {
                // A nonzero angle places the label at that single angle.
                basicOverPostLP.PointPlacementMethod = esriOverposterPointPlacementMethod.esriSpecifiedAngles;
                // For example, a PointPlacementAngle of 45 gives the array {45}; this branch sets
                // neither PointPlacementOnTop nor the priorities.
                double[] val = new double[1];
                val[0] = m_dPointPlacementAngle;
                basicOverPostLP.PointPlacementAngles = val;
            }

            //Creates the LabelEngineLayerProperties object.
            ILabelEngineLayerProperties pLabelEngineLayerProperties = new LabelEngineLayerPropertiesClass();
            pLabelEngineLayerProperties.BasicOverposterLayerProperties = basicOverPostLP as IBasicOverposterLayerProperties;
            pLabelEngineLayerProperties.IsExpressionSimple = bSimpleExpression;
            pLabelEngineLayerProperties.Expression = strExpression;          

            ITextSymbol textSym = new TextSymbolClass();
            textSym.Size = m_TextSize;
            textSym.Color = m_TextColor as IColor;
            pLabelEngineLayerProperties.Symbol = textSym;

            // Labeling marker properties.
            if ((strClassName.Contains("projection_text"))
            || (strClassName.Contains("scale_text"))
            || (strClassName.Contains("titleblock_text"))
            || (strClassName.Contains("legend_text"))
            || (strClassName.Contains("graphic_text"))
            || (strClassName.Contains("fbdr_text"))
            || (strClassName.Contains("wDirText")))
            {
                // Class names containing any listed substring, such as "map_scale_text_1", get low
                // label weight and no feature weight; the test is case-sensitive and a null class
                // name throws here.
                pLabelEngineLayerProperties.BasicOverposterLayerProperties.LabelWeight = esriBasicOverposterWeight.esriLowWeight;
                pLabelEngineLayerProperties.BasicOverposterLayerProperties.FeatureWeight = esriBasicOverposterWeight.esriNoWeight;
                pLabelEngineLayerProperties.BasicOverposterLayerProperties.FeatureType = esriBasicOverposterFeatureType.esriOverposterPoint;

                // The new object is replaced at once by the cast on the next line; only the cast
                // reference is used.
                IOverposterLayerProperties2 castBasicOverPostLP = new BasicOverposterLayerPropertiesClass();
                castBasicOverPostLP = pLabelEngineLayerProperties.BasicOverposterLayerProperties as IOverposterLayerProperties2;
                castBasicOverPostLP.TagUnplaced = false;
            }

            //Casts to the IAnnotateLayerProperties.
            IAnnotateLayerProperties pAnnoProperties = pLabelEngineLayerProperties as IAnnotateLayerProperties;
            // The same name both labels the class and drives the marker test above.
            pAnnoProperties.Class = strClassName;

            // A min scale of 0 leaves the library default as it is.
            if (nMinScale != 0)
            {
                pAnnoProperties.AnnotationMinimumScale = nMinScale;
            }

            return pAnnoProperties;
        }

        #endregion
        
        #region Public Member function
        /// <summary>
        /// bSimpleExpression defaults to true; the expression string reaches the label engine
        /// unchanged, as in all three builders.
        /// </summary>
        public void AddLabelToLayer(
            IGeoFeatureLayer pGeoLayer,
            E_EG_SHAPE_TYPE eType,
            string strExpression,
            string strClassName,
            int nMinScale,
            bool bSimpleExpression = true
            )
        {
            // Clear removes all existing label classes, so each call leaves exactly one class, or
            // none if the shape type is not supported.
            pGeoLayer.DisplayAnnotation = true;
            // The cast result is used without a null check, so if the layer's annotation
            // properties do not support the collection interface, Clear throws.
            IAnnotateLayerPropertiesCollection pAnnoLayerProps = pGeoLayer.AnnotationProperties as IAnnotateLayerPropertiesCollection;
            pAnnoLayerProps.Clear();

            IAnnotateLayerProperties pAnnoLayerProp;

            // Clear has already run, so an exception from a builder, such as a null class name in
            // the point builder, leaves the layer with no label classes.
            pAnnoLayerProp = CreateAndDefineAnnoLayerProps(eType, strExpression, strClassName, nMinScale, bSimpleExpression);

            if (pAnnoLayerProp != null)
            {
                pAnnoLayerProps.Add(pAnnoLayerProp);

                //If the layer has been deleted from the map and saved in the *.pmf then it will
                //not be deleted if the below variable is set to false. Otherwise the last saved
                //copy will have the layer in it.
                pGeoLayer.DisplayAnnotation = true;
            }
        }
        #endregion

        #region Private member variables.
        /// <summary>
        /// Defaults: line placement eInline, angle 0 and so around-point placement, point placement
        /// eBelowCenter, tagging off.
        /// </summary>
        private E_LINE_PLACE m_eLinePlacement;
        private double m_dPointPlacementAngle;
        private E_POINT_PLACE m_ePointPlacement = E_POINT_PLACE.eBelowCenter;
        private int m_TextSize;
        private bool m_bTagUnplaced = false;
        /// <summary>
        /// Holds its enum's default value until set; only esriOnTopPoint changes the point
        /// builder's path.
        /// </summary>
        private esriOverposterPointPlacementMethod m_ePointPlacementMethod;
        /// <summary>
        /// The constructor starts the colour as white; passed through TextColor, white would become
        /// black.
        /// </summary>
        private IRgbColor m_TextColor = new RgbColorClass();
        #endregion

        public EgDispLabel()
        {
            // Because this goes through SetRGBColor rather than TextColor, an instance whose
            // colour is never set labels in white.
            EgDispSettings.SetRGBColor(255, 255, 255, m_TextColor);
            // 8 points is the size used until TextSize is set.
            m_TextSize = 8;
        }
    }
}
