// Stand-in for the ESRI ArcObjects library ESRI.ArcGIS.Carto, which can't be had here: maps, group and
// feature layers, renderers, label classes, the active view of a map, graphics, identify, layer files
// and map documents (a plain XML file of the stand-in's own, see MapDocumentIO), and the conversion of
// labels to annotation.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public enum esriViewDrawPhase
    {
        esriViewGraphics = 8
    }

    public enum esriOverposterPointPlacementMethod
    {
        esriAroundPoint = 0,
        esriOnTopPoint = 1,
        esriSpecifiedAngles = 2
    }

    public enum esriBasicNumLabelsOption
    {
        esriOneLabelPerPart = 2
    }

    public enum esriBasicOverposterFeatureType
    {
        esriOverposterPoint = 0,
        esriOverposterPolyline = 1,
        esriOverposterPolygon = 2
    }

    public enum esriBasicOverposterWeight
    {
        esriNoWeight = 0,
        esriLowWeight = 1
    }

    public enum esriOverposterPolygonPlacementMethod
    {
        esriAlwaysHorizontal = 0
    }

    public enum esriAnnotationStorageType
    {
        esriDatabaseAnnotation = 1
    }

    public enum esriLabelWhichFeatures
    {
        esriAllFeatures = 0
    }

    public enum esriVertPosEnum
    {
        esriOn = 2
    }

    // --- Layers ---------------------------------------------------------------------------------

    public interface ILayer
    {
        string Name { get; set; }
        bool Visible { get; set; }
        IEnvelope AreaOfInterest { get; }
    }

    public interface ILayerEffects
    {
        short Transparency { get; set; }
    }

    public interface IFeatureLayer : ILayer
    {
        IFeatureClass FeatureClass { get; set; }
        bool ScaleSymbols { get; set; }
    }

    public interface IFeatureRenderer
    {
    }

    public interface IGeoFeatureLayer : IFeatureLayer
    {
        IFeatureRenderer Renderer { get; set; }
        bool DisplayAnnotation { get; set; }
        IAnnotateLayerPropertiesCollection AnnotationProperties { get; set; }
    }

    public interface ICompositeLayer
    {
        int Count { get; }
        ILayer get_Layer(int index);
    }

    public interface IGroupLayer : ILayer
    {
        bool Expanded { get; set; }
        void Add(ILayer Layer);
        void Clear();
        void Delete(ILayer Layer);
    }

    public interface IEnumLayer
    {
        void Reset();
        ILayer Next();
    }

    public interface IIdentifyObj
    {
        string Name { get; }
        ILayer Layer { get; }
        void Flash(IScreenDisplay pDisplay);
    }

    public interface IRowIdentifyObject
    {
        IRow Row { get; }
    }

    public interface IIdentify
    {
        IArray Identify(IGeometry pGeom);
    }

    public abstract class LayerBase : ILayer
    {
        protected LayerBase()
        {
            Visible = true;
        }

        public string Name { get; set; }
        public bool Visible { get; set; }
        public abstract IEnvelope AreaOfInterest { get; }
    }

    public interface GroupLayer : IGroupLayer, ICompositeLayer
    {
    }

    public class GroupLayerClass : LayerBase, GroupLayer
    {
        private readonly List<ILayer> m_layers = new List<ILayer>();

        public GroupLayerClass()
        {
            Expanded = true;
        }

        public bool Expanded { get; set; }
        public int Count { get { return m_layers.Count; } }
        public ILayer get_Layer(int index) { return m_layers[index]; }
        public void Add(ILayer Layer) { m_layers.Add(Layer); }
        public void Clear() { m_layers.Clear(); }
        public void Delete(ILayer Layer) { m_layers.Remove(Layer); }

        public override IEnvelope AreaOfInterest
        {
            get
            {
                EnvelopeClass env = new EnvelopeClass();
                foreach (ILayer l in m_layers)
                    env.Union(l.AreaOfInterest);
                return env;
            }
        }
    }

    public interface FeatureLayer : IGeoFeatureLayer, ILayerEffects, ITable, IIdentify, IDataset
    {
    }

    /// <summary>
    /// A layer of a feature class. Setting the feature class gives it the host's default: a simple
    /// renderer with a fill, line or marker symbol for the class's geometry.
    /// </summary>
    public class FeatureLayerClass : LayerBase, FeatureLayer
    {
        private IFeatureClass m_featureClass;

        public FeatureLayerClass()
        {
            AnnotationProperties = new AnnotateLayerPropertiesCollectionClass();
        }

        public bool ScaleSymbols { get; set; }
        public IFeatureRenderer Renderer { get; set; }
        public bool DisplayAnnotation { get; set; }
        public IAnnotateLayerPropertiesCollection AnnotationProperties { get; set; }
        public short Transparency { get; set; }

        public IFeatureClass FeatureClass
        {
            get { return m_featureClass; }
            set
            {
                m_featureClass = value;
                if (value != null)
                    Renderer = new SimpleRendererClass { Symbol = DefaultSymbol(value.ShapeType) };
            }
        }

        public static ISymbol DefaultSymbol(esriGeometryType type)
        {
            switch (type)
            {
                case esriGeometryType.esriGeometryPolygon:
                    return new SimpleFillSymbolClass
                    {
                        Color = RgbColorClass.FromRgb(0xC8C8C8, false),
                        Outline = new SimpleLineSymbolClass { Color = RgbColorClass.FromRgb(0x404040, false), Width = 0.4 }
                    };
                case esriGeometryType.esriGeometryPolyline:
                    return new SimpleLineSymbolClass { Color = RgbColorClass.FromRgb(0x404040, false), Width = 1 };
                default:
                    return new SimpleMarkerSymbolClass { Color = RgbColorClass.FromRgb(0x404040, false), Size = 4 };
            }
        }

        public override IEnvelope AreaOfInterest
        {
            get
            {
                IGeoDataset ds = m_featureClass as IGeoDataset;
                return ds == null ? new EnvelopeClass() : ds.Extent;
            }
        }

        // ITable and IDataset of the layer are those of its feature class.
        public IFields Fields { get { return m_featureClass.Fields; } }
        public int FindField(string Name) { return m_featureClass.FindField(Name); }
        public IRow GetRow(int OID) { return m_featureClass.GetRow(OID); }
        string IDataset.Name { get { return ((IDataset)m_featureClass).Name; } }
        /// <summary>
        /// The setter drops the value in this stub, so BrowseName always stays that of the feature
        /// class, unlike ArcObjects, where a dataset's browse name can be set.
        /// </summary>
        public string BrowseName { get { return ((IDataset)m_featureClass).BrowseName; } set { } }
        public IWorkspace Workspace { get { return ((IDataset)m_featureClass).Workspace; } }

        /// <summary>
        /// The features whose shape meets the geometry's envelope, as identify results.
        /// </summary>
        public IArray Identify(IGeometry pGeom)
        {
            ShapefileFeatureClass fc = m_featureClass as ShapefileFeatureClass;
            if (fc == null || pGeom == null)
                return null;
            // This stub tests each shape only against the bounding box of the query geometry, so a
            // point or polygon query also matches features that meet just its envelope, unlike
            // ArcObjects, which identifies by the geometry itself; any layer whose class isn't a
            // ShapefileFeatureClass gives null here.
            IEnvelope e = pGeom.Envelope;
            NetTopologySuite.Geometries.Geometry box = new NetTopologySuite.Geometries.GeometryFactory().ToGeometry(
                new NetTopologySuite.Geometries.Envelope(e.XMin, e.XMax, e.YMin, e.YMax));
            IArray result = new ArrayClass();
            foreach (ShapefileFeature f in fc.Features)
            {
                ShapeGeometry shape = f.Shape as ShapeGeometry;
                if (shape != null && shape.Nts != null && shape.Nts.Intersects(box))
                    result.Add(new FeatureIdentifyObject(this, f));
            }
            return result.Count == 0 ? null : result;
        }
    }

    public class FeatureIdentifyObject : IIdentifyObj, IRowIdentifyObject
    {
        private readonly IFeature m_feature;

        public FeatureIdentifyObject(ILayer layer, IFeature feature)
        {
            Layer = layer;
            m_feature = feature;
        }

        public ILayer Layer { get; private set; }
        public IRow Row { get { return m_feature; } }
        public string Name { get { return Layer.Name; } }

        public void Flash(IScreenDisplay pDisplay)
        {
            // This stub draws the shape once as a polygon with a blue outline and never erases it,
            // whatever the geometry type, unlike ArcObjects, where Flash briefly highlights the
            // feature and then restores the display.
            pDisplay.StartDrawing(pDisplay.hDC, (short)esriScreenCache.esriNoScreenCache);
            pDisplay.SetSymbol(new SimpleFillSymbolClass { Outline = new SimpleLineSymbolClass { Color = RgbColorClass.FromRgb(0x0000FF, false) } });
            pDisplay.DrawPolygon(m_feature.Shape);
            pDisplay.FinishDrawing();
        }
    }

    public class EnumLayer : IEnumLayer
    {
        private readonly List<ILayer> m_layers;
        private int m_nNext;

        public EnumLayer(IEnumerable<ILayer> layers)
        {
            m_layers = layers.ToList();
        }

        public void Reset() { m_nNext = 0; }
        public ILayer Next() { return m_nNext < m_layers.Count ? m_layers[m_nNext++] : null; }
    }

    // --- Renderers ------------------------------------------------------------------------------

    public interface ISimpleRenderer
    {
        ISymbol Symbol { get; set; }
        string Label { get; set; }
    }

    public class SimpleRendererClass : ISimpleRenderer, IFeatureRenderer
    {
        public ISymbol Symbol { get; set; }
        public string Label { get; set; }
    }

    public interface IUniqueValueRenderer
    {
        int FieldCount { get; set; }
        string get_Field(int index);
        void set_Field(int index, string Field);
        ISymbol DefaultSymbol { get; set; }
        bool UseDefaultSymbol { get; set; }
        int ValueCount { get; }
        string get_Value(int index);
        ISymbol get_Symbol(string Value);
        void AddValue(string Value, string Heading, ISymbol Symbol);
        void RemoveAllValues();
    }

    public class UniqueValueRendererClass : IUniqueValueRenderer, IFeatureRenderer
    {
        private readonly List<string> m_fields = new List<string>();
        private readonly List<KeyValuePair<string, ISymbol>> m_values = new List<KeyValuePair<string, ISymbol>>();

        public int FieldCount
        {
            get { return m_fields.Count; }
            set
            {
                while (m_fields.Count < value) m_fields.Add("");
                while (m_fields.Count > value) m_fields.RemoveAt(m_fields.Count - 1);
            }
        }

        public string get_Field(int index) { return m_fields[index]; }
        public void set_Field(int index, string Field) { m_fields[index] = Field; }
        public ISymbol DefaultSymbol { get; set; }
        public bool UseDefaultSymbol { get; set; }
        public int ValueCount { get { return m_values.Count; } }
        public string get_Value(int index) { return m_values[index].Key; }

        public ISymbol get_Symbol(string Value)
        {
            foreach (KeyValuePair<string, ISymbol> v in m_values)
                if (v.Key == Value)
                    return v.Value;
            return null;
        }

        public void AddValue(string Value, string Heading, ISymbol Symbol)
        {
            // The heading is dropped in this stub, so it can't be read back, unlike ArcObjects,
            // which keeps a heading for each value.
            m_values.Add(new KeyValuePair<string, ISymbol>(Value, Symbol));
        }

        public void RemoveAllValues()
        {
            m_values.Clear();
        }
    }

    // --- Labels ---------------------------------------------------------------------------------

    public interface IAnnotateLayerProperties
    {
        string Class { get; set; }
        double AnnotationMinimumScale { get; set; }
        double AnnotationMaximumScale { get; set; }
    }

    public interface IAnnotateLayerPropertiesCollection
    {
        int Count { get; }
        void Add(IAnnotateLayerProperties Item);
        void Clear();
        IAnnotateLayerProperties get_Properties(int index);
    }

    public class AnnotateLayerPropertiesCollectionClass : IAnnotateLayerPropertiesCollection
    {
        private readonly List<IAnnotateLayerProperties> m_items = new List<IAnnotateLayerProperties>();

        public int Count { get { return m_items.Count; } }
        public void Add(IAnnotateLayerProperties Item) { m_items.Add(Item); }
        public void Clear() { m_items.Clear(); }
        public IAnnotateLayerProperties get_Properties(int index) { return m_items[index]; }
    }

    public interface ILineLabelPlacementPriorities
    {
        int AboveStart { get; set; }
    }

    public class LineLabelPlacementPrioritiesClass : ILineLabelPlacementPriorities
    {
        public int AboveStart { get; set; }
    }

    public interface ILineLabelPosition
    {
        bool Above { get; set; }
        bool AtStart { get; set; }
        bool AtEnd { get; set; }
        bool InLine { get; set; }
    }

    public class LineLabelPositionClass : ILineLabelPosition
    {
        public bool Above { get; set; }
        public bool AtStart { get; set; }
        public bool AtEnd { get; set; }
        public bool InLine { get; set; }
    }

    public interface IPointPlacementPriorities
    {
        int AboveLeft { get; set; }
        int AboveCenter { get; set; }
        int AboveRight { get; set; }
        int CenterLeft { get; set; }
        int CenterRight { get; set; }
        int BelowLeft { get; set; }
        int BelowCenter { get; set; }
        int BelowRight { get; set; }
    }

    public class PointPlacementPrioritiesClass : IPointPlacementPriorities
    {
        public int AboveLeft { get; set; }
        public int AboveCenter { get; set; }
        public int AboveRight { get; set; }
        public int CenterLeft { get; set; }
        public int CenterRight { get; set; }
        public int BelowLeft { get; set; }
        public int BelowCenter { get; set; }
        public int BelowRight { get; set; }
    }

    public interface IBasicOverposterLayerProperties
    {
        esriBasicNumLabelsOption NumLabelsOption { get; set; }
        esriBasicOverposterFeatureType FeatureType { get; set; }
        esriBasicOverposterWeight LabelWeight { get; set; }
        esriBasicOverposterWeight FeatureWeight { get; set; }
        ILineLabelPlacementPriorities LineLabelPlacementPriorities { get; set; }
        ILineLabelPosition LineLabelPosition { get; set; }
        esriOverposterPointPlacementMethod PointPlacementMethod { get; set; }
        bool PointPlacementOnTop { get; set; }
        double[] PointPlacementAngles { get; set; }
        IPointPlacementPriorities PointPlacementPriorities { get; set; }
        bool GenerateUnplacedLabels { get; set; }
    }

    public interface IBasicOverposterLayerProperties4 : IBasicOverposterLayerProperties
    {
        esriOverposterPolygonPlacementMethod PolygonPlacementMethod { get; set; }
    }

    public interface IOverposterLayerProperties2
    {
        bool TagUnplaced { get; set; }
    }

    public class BasicOverposterLayerPropertiesClass : IBasicOverposterLayerProperties4, IOverposterLayerProperties2
    {
        public esriBasicNumLabelsOption NumLabelsOption { get; set; }
        public esriBasicOverposterFeatureType FeatureType { get; set; }
        public esriBasicOverposterWeight LabelWeight { get; set; }
        public esriBasicOverposterWeight FeatureWeight { get; set; }
        public ILineLabelPlacementPriorities LineLabelPlacementPriorities { get; set; }
        public ILineLabelPosition LineLabelPosition { get; set; }
        public esriOverposterPointPlacementMethod PointPlacementMethod { get; set; }
        public bool PointPlacementOnTop { get; set; }
        public double[] PointPlacementAngles { get; set; }
        public IPointPlacementPriorities PointPlacementPriorities { get; set; }
        public bool GenerateUnplacedLabels { get; set; }
        public esriOverposterPolygonPlacementMethod PolygonPlacementMethod { get; set; }
        public bool TagUnplaced { get; set; }
    }

    public interface ILabelEngineLayerProperties
    {
        IBasicOverposterLayerProperties BasicOverposterLayerProperties { get; set; }
        string Expression { get; set; }
        bool IsExpressionSimple { get; set; }
        ITextSymbol Symbol { get; set; }
    }

    public class LabelEngineLayerPropertiesClass : ILabelEngineLayerProperties, IAnnotateLayerProperties
    {
        public LabelEngineLayerPropertiesClass()
        {
            BasicOverposterLayerProperties = new BasicOverposterLayerPropertiesClass();
            Symbol = new TextSymbolClass();
            IsExpressionSimple = true;
            Class = "Default";
        }

        public IBasicOverposterLayerProperties BasicOverposterLayerProperties { get; set; }
        public string Expression { get; set; }
        public bool IsExpressionSimple { get; set; }
        public ITextSymbol Symbol { get; set; }
        public string Class { get; set; }
        public double AnnotationMinimumScale { get; set; }
        public double AnnotationMaximumScale { get; set; }
    }

    /// <summary>
    /// Converts a layer's labels into an annotation class of the same features in a file
    /// geodatabase folder: a point shapefile whose TextString holds each label's text, and an
    /// annotation layer that shows it.
    /// </summary>
    public interface IConvertLabelsToAnnotation
    {
        void Initialize(IMap pMap, esriAnnotationStorageType storageType, esriLabelWhichFeatures WhichFeatures,
                        bool generateUnplaced, ITrackCancel CancelTracker, object ErrorEvent);
        void AddFeatureLayer(IFeatureLayer pLayer, string annotationFeatureClassName, IFeatureWorkspace outputWorkspace,
                             IFeatureDataset outputFeatureDataset, bool featureLinked, bool autoCreate, bool updateOnShapeChange,
                             bool useOutputSpatialReference, bool useOutputExtent, string configKeyword);
        void ConvertLabels();
        IEnumLayer AnnoLayers { get; }
    }

    public class ConvertLabelsToAnnotationClass : IConvertLabelsToAnnotation
    {
        private readonly List<Tuple<IGeoFeatureLayer, string, FolderWorkspace>> m_layers = new List<Tuple<IGeoFeatureLayer, string, FolderWorkspace>>();
        private readonly List<ILayer> m_annoLayers = new List<ILayer>();
        private ITrackCancel m_trackCancel;

        public void Initialize(IMap pMap, esriAnnotationStorageType storageType, esriLabelWhichFeatures WhichFeatures,
                               bool generateUnplaced, ITrackCancel CancelTracker, object ErrorEvent)
        {
            // This stub keeps only the cancel tracker and ignores the map, storage type, feature
            // choice, unplaced-label flag and error event, which ArcObjects uses to drive the
            // conversion.
            m_trackCancel = CancelTracker;
        }

        public void AddFeatureLayer(IFeatureLayer pLayer, string annotationFeatureClassName, IFeatureWorkspace outputWorkspace,
                                    IFeatureDataset outputFeatureDataset, bool featureLinked, bool autoCreate, bool updateOnShapeChange,
                                    bool useOutputSpatialReference, bool useOutputExtent, string configKeyword)
        {
            // This stub keeps only the layer, the class name and the output workspace, and ignores
            // the dataset, linking, auto-create, update, spatial reference, extent and keyword
            // arguments; a workspace that isn't a FolderWorkspace throws InvalidCastException
            // here, unlike ArcObjects, which takes any feature workspace.
            m_layers.Add(Tuple.Create((IGeoFeatureLayer)pLayer, annotationFeatureClassName, (FolderWorkspace)outputWorkspace));
        }

        public void ConvertLabels()
        {
            // This stub runs no label placement: each label goes at its shape's interior point,
            // with no overposter priorities, weights or conflict detection, and all label classes
            // of a layer land in one shapefile carrying the last class's symbol, unlike
            // ArcObjects, which stores the labels the label engine places.
            foreach (var entry in m_layers)
            {
                if (m_trackCancel != null && !m_trackCancel.Continue())
                    return;
                IGeoFeatureLayer layer = entry.Item1;
                ShapefileFeatureClass fc = (ShapefileFeatureClass)layer.FeatureClass;
                List<NetTopologySuite.Features.IFeature> anno = new List<NetTopologySuite.Features.IFeature>();
                ITextSymbol symbol = new TextSymbolClass();
                for (int c = 0; c < layer.AnnotationProperties.Count; c++)
                {
                    LabelEngineLayerPropertiesClass props = layer.AnnotationProperties.get_Properties(c) as LabelEngineLayerPropertiesClass;
                    if (props == null)
                        continue;
                    symbol = props.Symbol;
                    foreach (ShapefileFeature f in fc.Features)
                    {
                        string text = LabelExpression.Evaluate(props.Expression, f);
                        ShapeGeometry shape = f.Shape as ShapeGeometry;
                        if (string.IsNullOrEmpty(text) || shape == null || shape.Nts == null)
                            continue;
                        NetTopologySuite.Features.AttributesTable attributes = new NetTopologySuite.Features.AttributesTable();
                        attributes.Add("TextString", text);
                        attributes.Add("FontSize", props.Symbol.Size);
                        attributes.Add("FeatureID", f.OID);
                        anno.Add(new NetTopologySuite.Features.Feature(shape.Nts.InteriorPoint, attributes));
                    }
                }
                string shp = System.IO.Path.Combine(entry.Item3.PathName, entry.Item2 + ".shp");
                NetTopologySuite.IO.Esri.Shapefile.WriteAllFeatures(anno, shp);
                FeatureLayerClass annoLayer = new FeatureLayerClass();
                annoLayer.FeatureClass = entry.Item3.OpenFeatureClass(entry.Item2);
                annoLayer.Name = entry.Item2;
                annoLayer.Renderer = new SimpleRendererClass { Symbol = new SimpleMarkerSymbolClass { Size = 0 } };
                LabelEngineLayerPropertiesClass annoText = new LabelEngineLayerPropertiesClass { Expression = "[TextString]", Class = "Annotation", Symbol = symbol };
                annoLayer.AnnotationProperties.Add(annoText);
                annoLayer.DisplayAnnotation = true;
                GroupLayerClass group = new GroupLayerClass { Name = entry.Item2 };
                group.Add(annoLayer);
                m_annoLayers.Add(group);
            }
        }

        public IEnumLayer AnnoLayers
        {
            get { return new EnumLayer(m_annoLayers); }
        }
    }

    // --- Graphics -------------------------------------------------------------------------------

    public interface IElement
    {
        IGeometry Geometry { get; set; }
        void Activate(IScreenDisplay Display);
    }

    /// <summary>
    /// The element keeps a copy of the geometry it is given, as a graphic element does.
    /// </summary>
    public class RectangleElementClass : IElement
    {
        private IGeometry m_geometry;

        public IGeometry Geometry
        {
            get { return m_geometry; }
            set { m_geometry = value is EnvelopeClass ? ((EnvelopeClass)value).Copy() : value; }
        }

        /// <summary>
        /// The body is empty in this stub, so the display is never prepared for the element, unlike
        /// ArcObjects, where Activate readies the element for drawing on that display.
        /// </summary>
        public void Activate(IScreenDisplay Display) { }
    }

    public interface IFrameElement
    {
    }

    public interface IMapSurround
    {
    }

    public interface IMapSurroundFrame
    {
        IMapSurround MapSurround { get; }
    }

    public interface IMapFrame
    {
        IMapSurroundFrame CreateSurroundFrame(UID CLSID, object optionalStyle);
    }

    public interface IScaleBar : IMapSurround
    {
        esriVertPosEnum LabelPosition { get; set; }
        void UseMapSettings();
    }

    public interface IPageLayout
    {
    }

    public interface IGraphicsContainer
    {
        void AddElement(IElement Element, int zorder);
        void DeleteElement(IElement Element);
        void Reset();
        IElement Next();
        IFrameElement FindFrame(object frameObject);
    }

    // --- Map and its view -----------------------------------------------------------------------

    public interface IActiveView
    {
        IEnvelope Extent { get; set; }
        IEnvelope FullExtent { get; set; }
        IMap FocusMap { get; }
        IScreenDisplay ScreenDisplay { get; }
        void Refresh();
        void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope);
        void ContentsChanged();
        void Output(int hDC, int dpi, ref tagRECT pixelBounds, IEnvelope visibleBounds, ITrackCancel trackCancel);
    }

    public interface IMap
    {
        string Name { get; set; }
        int LayerCount { get; }
        ILayer get_Layer(int index);
        void AddLayer(ILayer Layer);
        void AddLayers(IEnumLayer Layers, bool autoArrange);
        void ClearLayers();
        ISpatialReference SpatialReference { get; set; }
        double ReferenceScale { get; set; }
        double MapScale { get; set; }
        esriUnits MapUnits { get; set; }
        esriUnits DistanceUnits { get; set; }
    }

    public interface Map : IMap, IActiveView, IGraphicsContainer
    {
    }

    /// <summary>
    /// A map is also its own active view. AddLayer puts the layer on top (index 0). The view's extent
    /// is the visible bounds of its screen display; Refresh tells whoever shows the map
    /// (the host's map view) to redraw.
    /// </summary>
    public class MapClass : Map
    {
        private readonly List<ILayer> m_layers = new List<ILayer>();
        private readonly List<IElement> m_elements = new List<IElement>();
        private readonly ScreenDisplay m_display = new ScreenDisplay();
        private EnvelopeClass m_fullExtent;
        private int m_nNextElement;

        public MapClass()
        {
            Name = "Layers";
            MapUnits = esriUnits.esriDecimalDegrees;
            DistanceUnits = esriUnits.esriDecimalDegrees;
        }

        public event EventHandler Refreshed;
        public event EventHandler ContentsChangedEvent;

        public string Name { get; set; }
        public ISpatialReference SpatialReference { get; set; }
        public double ReferenceScale { get; set; }
        public esriUnits MapUnits { get; set; }
        public esriUnits DistanceUnits { get; set; }
        public int LayerCount { get { return m_layers.Count; } }
        public ILayer get_Layer(int index) { return m_layers[index]; }
        public IMap FocusMap { get { return this; } }
        public IScreenDisplay ScreenDisplay { get { return m_display; } }
        public ScreenDisplay Display { get { return m_display; } }
        public IList<IElement> Elements { get { return m_elements; } }

        public void AddLayer(ILayer Layer)
        {
            m_layers.Insert(0, Layer);
            // The view takes the layers' full extent until it has an area: a first layer of one
            // point gives it none.
            IEnvelope view = ((DisplayTransformation)m_display.DisplayTransformation).Bounds;
            if (view.IsEmpty || view.Width == 0 || view.Height == 0)
                Extent = FullExtent;
            ContentsChanged();
        }

        public void AddLayers(IEnumLayer Layers, bool autoArrange)
        {
            Layers.Reset();
            for (ILayer l = Layers.Next(); l != null; l = Layers.Next())
                AddLayer(l);
        }

        public void ClearLayers() { m_layers.Clear(); ContentsChanged(); }

        public IEnvelope Extent
        {
            get { return m_display.DisplayTransformation.VisibleBounds; }
            set { m_display.DisplayTransformation.VisibleBounds = value; }
        }

        /// <summary>
        /// The extent of the layers' data, unless one was set.
        /// </summary>
        public IEnvelope FullExtent
        {
            get
            {
                if (m_fullExtent != null)
                    return m_fullExtent.Copy();
                EnvelopeClass env = new EnvelopeClass();
                foreach (ILayer l in m_layers)
                    env.Union(l.AreaOfInterest);
                return env;
            }
            set
            {
                m_fullExtent = new EnvelopeClass();
                if (value != null && !value.IsEmpty)
                    m_fullExtent.PutCoords(value.XMin, value.YMin, value.XMax, value.YMax);
                else
                    m_fullExtent = null;
            }
        }

        /// <summary>
        /// The scale is the ground width of the view over its width on screen, with the view's
        /// pixels at 96 per inch.
        /// </summary>
        public double MapScale
        {
            get
            {
                return ScaleOf((DisplayTransformation)m_display.DisplayTransformation, 96);
            }
            set
            {
                if (value <= 0)
                    return;
                DisplayTransformation dt = (DisplayTransformation)m_display.DisplayTransformation;
                IEnvelope vis = dt.VisibleBounds;
                if (vis.IsEmpty)
                    return;
                double upp = value * 0.0254 / 96 / MetersPerUnit(vis);
                tagRECT frame = dt.DeviceFrame;
                IPoint centre = new PointClass();
                centre.PutCoords((vis.XMin + vis.XMax) / 2, (vis.YMin + vis.YMax) / 2);
                EnvelopeClass env = new EnvelopeClass();
                env.PutCoords(0, 0, upp * frame.right, upp * frame.bottom);
                env.CenterAt(centre);
                Extent = env;
            }
        }

        /// <summary>
        /// The scale that the transformation draws the map at, on a device of the dpi, at the latitude
        /// of the bounds it shows.
        /// </summary>
        public static double ScaleOf(DisplayTransformation dt, double dpi)
        {
            return dt.UnitsPerPixel * MetersPerUnit(dt.VisibleBounds) * dpi / 0.0254;
        }

        // The stand-in draws the data in its own coordinates, which are degrees whatever the map units
        // say: a degree counts 111 320 metres along the equator, less across it nearer the poles.
        private static double MetersPerUnit(IEnvelope vis)
        {
            double lat = vis.IsEmpty ? 0 : (vis.YMin + vis.YMax) / 2;
            return 111320 * Math.Max(0.1, Math.Cos(lat * Math.PI / 180));
        }

        public void Refresh()
        {
            if (Refreshed != null)
                Refreshed(this, EventArgs.Empty);
        }

        public void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope)
        {
            // This stub ignores the phase, data and envelope and refreshes the whole view, unlike
            // ArcObjects, which redraws only that phase within that envelope.
            Refresh();
        }

        public void ContentsChanged()
        {
            if (ContentsChangedEvent != null)
                ContentsChangedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Draws the map, as the visible bounds show it, onto the device context in the pixel bounds.
        /// </summary>
        public void Output(int hDC, int dpi, ref tagRECT pixelBounds, IEnvelope visibleBounds, ITrackCancel trackCancel)
        {
            // This stub ignores the cancel tracker, so output can't be stopped part way, unlike
            // ArcObjects, which checks the tracker while drawing.
            using (Graphics g = Graphics.FromHdc(DeviceContexts.Get(hDC)))
            {
                DisplayTransformation dt = new DisplayTransformation();
                dt.SetDeviceFrame(pixelBounds.right - pixelBounds.left, pixelBounds.bottom - pixelBounds.top);
                dt.VisibleBounds = visibleBounds ?? Extent;
                g.TranslateTransform(pixelBounds.left, pixelBounds.top);
                MapRenderer.Draw(this, g, dt, dpi / 96.0);
            }
        }

        public void AddElement(IElement Element, int zorder) { m_elements.Add(Element); }
        public void DeleteElement(IElement Element) { m_elements.Remove(Element); }
        public void Reset() { m_nNextElement = 0; }
        public IElement Next() { return m_nNextElement < m_elements.Count ? m_elements[m_nNextElement++] : null; }
        public IFrameElement FindFrame(object frameObject) { return null; }
    }

    /// <summary>
    /// The device contexts that the parts pass as 32-bit ints: a handle that doesn't fit is
    /// registered here under a small number, which Output then takes back.
    /// </summary>
    public static class DeviceContexts
    {
        private static readonly Dictionary<int, IntPtr> s_handles = new Dictionary<int, IntPtr>();
        private static int s_nNext = 1;

        public static int Register(IntPtr hdc)
        {
            if (hdc.ToInt64() == hdc.ToInt32())
                return hdc.ToInt32();
            lock (s_handles)
            {
                int key = -(s_nNext++);
                s_handles[key] = hdc;
                return key;
            }
        }

        public static IntPtr Get(int hDC)
        {
            IntPtr handle;
            lock (s_handles)
                return s_handles.TryGetValue(hDC, out handle) ? handle : new IntPtr(hDC);
        }
    }

    // --- Layer files and map documents ----------------------------------------------------------

    public interface ILayerFile
    {
        ILayer Layer { get; }
        void Open(string Filename);
        void New(string Filename);
        void Save();
        void Close();
    }

    public class LayerFileClass : ILayerFile
    {
        private string m_strFile;

        public ILayer Layer { get; private set; }

        public void Open(string Filename)
        {
            m_strFile = Filename;
            // This stub reads its own XML format rather than an ArcGIS layer file.
            Layer = MapDocumentIO.ReadLayerFile(Filename);
        }

        public void New(string Filename) { m_strFile = Filename; Layer = null; }
        /// <summary>
        /// This stub writes its own XML format rather than an ArcGIS layer file.
        /// </summary>
        public void Save() { MapDocumentIO.WriteLayerFile(m_strFile, Layer); }
        public void Close() { Layer = null; m_strFile = null; }
    }

    public interface IMapDocument
    {
        string DocumentFilename { get; }
        IMap get_Map(int mapIndex);
        IActiveView ActiveView { get; }
        void New(string sDocument);
        void Open(string sDocument, string password);
        void Save(bool bUseRelativePaths, bool bCreateThumnbail);
        void SaveAs(string sDocument, bool bUseRelativePaths, bool bCreateThumnbail);
        void Close();
    }

    public interface MapDocument : IMapDocument
    {
    }

    public class MapDocumentClass : MapDocument
    {
        private List<MapClass> m_maps = new List<MapClass>();

        public string DocumentFilename { get; private set; }
        public IMap get_Map(int mapIndex) { return m_maps[mapIndex]; }
        public IActiveView ActiveView { get { return m_maps.Count > 0 ? m_maps[0] : null; } }
        public IList<MapClass> Maps { get { return m_maps; } }

        public void New(string sDocument)
        {
            DocumentFilename = sDocument;
            m_maps = new List<MapClass> { new MapClass { Name = System.IO.Path.GetFileNameWithoutExtension(StubPath.Normalize(sDocument)) } };
        }

        public void Open(string sDocument, string password)
        {
            // This stub ignores the password and reads its own XML format rather than an ArcGIS
            // map document.
            DocumentFilename = sDocument;
            m_maps = MapDocumentIO.ReadDocument(sDocument);
        }

        public void Save(bool bUseRelativePaths, bool bCreateThumnbail)
        {
            // This stub ignores the relative-path and thumbnail flags and writes its own XML
            // format, unlike ArcObjects, which stores data paths as relative when asked and can
            // embed a thumbnail.
            MapDocumentIO.WriteDocument(DocumentFilename, m_maps);
        }

        public void SaveAs(string sDocument, bool bUseRelativePaths, bool bCreateThumnbail)
        {
            DocumentFilename = sDocument;
            Save(bUseRelativePaths, bCreateThumnbail);
        }

        public void Close()
        {
            m_maps = new List<MapClass>();
        }
    }
}
