// Stand-in for the ArcMap map document (.mxd) and layer file (.lyr) formats, which can't be had here:
// a plain XML file of the stand-in's own that holds what the parts set and read back (maps, group
// layers, feature layers with their data source, visibility, renderer, symbols, labels, spatial
// reference, extent, units, reference scale). Data sources under the document's folder are stored
// relative to it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public static class MapDocumentIO
    {
        private static readonly CultureInfo s_inv = CultureInfo.InvariantCulture;

        public static void WriteDocument(string file, IList<MapClass> maps)
        {
            file = StubPath.Normalize(file);
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            XElement root = new XElement("MapDocument", maps.Select(m => WriteMap(m, dir)));
            root.Save(file);
        }

        public static List<MapClass> ReadDocument(string file)
        {
            file = StubPath.Normalize(file);
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            XElement root = XElement.Load(file);
            if (root.Name != "MapDocument")
                throw new System.Runtime.InteropServices.COMException("Not a map document: " + file);
            return root.Elements("Map").Select(e => ReadMap(e, dir)).ToList();
        }

        public static void WriteLayerFile(string file, ILayer layer)
        {
            file = StubPath.Normalize(file);
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            new XElement("LayerFile", WriteLayer(layer, dir)).Save(file);
        }

        public static ILayer ReadLayerFile(string file)
        {
            file = StubPath.Normalize(file);
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            XElement root = XElement.Load(file);
            return ReadLayer(root.Elements().First(), dir);
        }

        private static XElement WriteMap(MapClass map, string dir)
        {
            XElement e = new XElement("Map",
                new XAttribute("name", map.Name ?? ""),
                new XAttribute("mapUnits", map.MapUnits),
                new XAttribute("distanceUnits", map.DistanceUnits),
                new XAttribute("referenceScale", map.ReferenceScale.ToString("R", s_inv)));
            if (map.SpatialReference is SpatialReferenceBase)
                e.Add(new XElement("SpatialReference", ((SpatialReferenceBase)map.SpatialReference).ToPrj()));
            e.Add(WriteEnvelope("Extent", ((DisplayTransformation)map.ScreenDisplay.DisplayTransformation).Bounds));
            e.Add(WriteEnvelope("FullExtent", map.FullExtent));
            e.Add(new XElement("Layers", Enumerable.Range(0, map.LayerCount).Select(i => WriteLayer(map.get_Layer(i), dir))));
            return e;
        }

        private static MapClass ReadMap(XElement e, string dir)
        {
            MapClass map = new MapClass();
            map.Name = (string)e.Attribute("name");
            map.MapUnits = (esriUnits)Enum.Parse(typeof(esriUnits), (string)e.Attribute("mapUnits"));
            map.DistanceUnits = (esriUnits)Enum.Parse(typeof(esriUnits), (string)e.Attribute("distanceUnits"));
            map.ReferenceScale = double.Parse((string)e.Attribute("referenceScale"), s_inv);
            XElement sr = e.Element("SpatialReference");
            if (sr != null)
                map.SpatialReference = SpatialReferenceEnvironmentClass.FromPrj(sr.Value);
            List<ILayer> layers = e.Element("Layers").Elements().Select(l => ReadLayer(l, dir)).ToList();
            for (int i = layers.Count - 1; i >= 0; i--)
                map.AddLayer(layers[i]);
            IEnvelope full = ReadEnvelope(e.Element("FullExtent"));
            if (!full.IsEmpty)
                map.FullExtent = full;
            IEnvelope extent = ReadEnvelope(e.Element("Extent"));
            map.Extent = extent.IsEmpty ? map.FullExtent : extent;
            return map;
        }

        private static XElement WriteEnvelope(string name, IEnvelope env)
        {
            XElement e = new XElement(name);
            if (env != null && !env.IsEmpty)
                e.Add(new XAttribute("xmin", env.XMin.ToString("R", s_inv)), new XAttribute("ymin", env.YMin.ToString("R", s_inv)),
                      new XAttribute("xmax", env.XMax.ToString("R", s_inv)), new XAttribute("ymax", env.YMax.ToString("R", s_inv)));
            return e;
        }

        private static IEnvelope ReadEnvelope(XElement e)
        {
            EnvelopeClass env = new EnvelopeClass();
            if (e != null && e.Attribute("xmin") != null)
                env.PutCoords(D(e, "xmin"), D(e, "ymin"), D(e, "xmax"), D(e, "ymax"));
            return env;
        }

        private static double D(XElement e, string name)
        {
            return double.Parse((string)e.Attribute(name), s_inv);
        }

        private static XElement WriteLayer(ILayer layer, string dir)
        {
            GroupLayerClass group = layer as GroupLayerClass;
            if (group != null)
            {
                return new XElement("GroupLayer", new XAttribute("name", group.Name ?? ""), new XAttribute("visible", group.Visible),
                    new XAttribute("expanded", group.Expanded), Enumerable.Range(0, group.Count).Select(i => WriteLayer(group.get_Layer(i), dir)));
            }
            // Only group layers and feature layers are handled here, and any other layer type
            // fails this cast, whereas ArcMap documents also hold raster, annotation and other
            // kinds of layer.
            FeatureLayerClass fl = (FeatureLayerClass)layer;
            XElement e = new XElement("FeatureLayer", new XAttribute("name", fl.Name ?? ""), new XAttribute("visible", fl.Visible),
                new XAttribute("scaleSymbols", fl.ScaleSymbols), new XAttribute("transparency", fl.Transparency),
                new XAttribute("displayAnnotation", fl.DisplayAnnotation));
            ShapefileFeatureClass fc = fl.FeatureClass as ShapefileFeatureClass;
            // Only a shapefile source is recorded, so a feature layer on any other kind of feature
            // class is saved without a data source and reopens with no data, unlike ArcMap, which
            // stores any data source.
            if (fc != null)
                e.Add(new XAttribute("dataSource", RelativePath(Path.GetFullPath(StubPath.Normalize(fc.ShpPath)), dir)));
            e.Add(WriteRenderer(fl.Renderer));
            for (int i = 0; i < fl.AnnotationProperties.Count; i++)
            {
                LabelEngineLayerPropertiesClass lbl = fl.AnnotationProperties.get_Properties(i) as LabelEngineLayerPropertiesClass;
                if (lbl == null)
                    continue;
                // A label class keeps only its class name, expression, simple flag, scale range,
                // text symbol, feature type and point placement here, while ArcMap keeps many more
                // placement and text options.
                XElement l = new XElement("LabelClass", new XAttribute("class", lbl.Class ?? ""), new XAttribute("expression", lbl.Expression ?? ""),
                    new XAttribute("simple", lbl.IsExpressionSimple),
                    new XAttribute("minScale", lbl.AnnotationMinimumScale.ToString("R", s_inv)),
                    new XAttribute("maxScale", lbl.AnnotationMaximumScale.ToString("R", s_inv)), WriteSymbol(lbl.Symbol));
                IBasicOverposterLayerProperties4 bo = lbl.BasicOverposterLayerProperties as IBasicOverposterLayerProperties4;
                if (bo != null)
                    l.Add(new XAttribute("featureType", bo.FeatureType), new XAttribute("pointPlacement", bo.PointPlacementMethod));
                e.Add(l);
            }
            return e;
        }

        private static ILayer ReadLayer(XElement e, string dir)
        {
            if (e.Name == "GroupLayer")
            {
                GroupLayerClass group = new GroupLayerClass { Name = (string)e.Attribute("name"), Visible = (bool)e.Attribute("visible"),
                                                              Expanded = (bool)e.Attribute("expanded") };
                foreach (XElement child in e.Elements())
                    group.Add(ReadLayer(child, dir));
                return group;
            }
            FeatureLayerClass fl = new FeatureLayerClass();
            string source = (string)e.Attribute("dataSource");
            string path = source == null ? null : Path.IsPathRooted(source) ? source : Path.GetFullPath(Path.Combine(dir, source));
            // A layer whose data is gone opens without it (a broken data link), as in ArcMap.
            if (path != null && File.Exists(path))
            {
                fl.FeatureClass = new FolderWorkspace(Path.GetDirectoryName(path), esriWorkspaceType.esriFileSystemWorkspace)
                    .OpenFeatureClass(Path.GetFileName(path));
            }
            fl.Name = (string)e.Attribute("name");
            fl.Visible = (bool)e.Attribute("visible");
            fl.ScaleSymbols = (bool)e.Attribute("scaleSymbols");
            fl.Transparency = (short)(int)e.Attribute("transparency");
            fl.DisplayAnnotation = (bool)e.Attribute("displayAnnotation");
            XElement renderer = e.Element("SimpleRenderer") ?? e.Element("UniqueValueRenderer");
            if (renderer != null)
                fl.Renderer = ReadRenderer(renderer);
            foreach (XElement l in e.Elements("LabelClass"))
            {
                LabelEngineLayerPropertiesClass lbl = new LabelEngineLayerPropertiesClass
                {
                    Class = (string)l.Attribute("class"),
                    Expression = (string)l.Attribute("expression"),
                    IsExpressionSimple = (bool)l.Attribute("simple"),
                    AnnotationMinimumScale = D(l, "minScale"),
                    AnnotationMaximumScale = D(l, "maxScale"),
                    Symbol = (ITextSymbol)ReadSymbol(l.Element("Symbol"))
                };
                BasicOverposterLayerPropertiesClass bo = new BasicOverposterLayerPropertiesClass();
                if (l.Attribute("featureType") != null)
                {
                    bo.FeatureType = (esriBasicOverposterFeatureType)Enum.Parse(typeof(esriBasicOverposterFeatureType), (string)l.Attribute("featureType"));
                    bo.PointPlacementMethod = (esriOverposterPointPlacementMethod)Enum.Parse(typeof(esriOverposterPointPlacementMethod), (string)l.Attribute("pointPlacement"));
                }
                lbl.BasicOverposterLayerProperties = bo;
                fl.AnnotationProperties.Add(lbl);
            }
            return fl;
        }

        private static string RelativePath(string path, string dir)
        {
            string prefix = dir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return path.StartsWith(prefix) ? path.Substring(prefix.Length) : path;
        }

        private static XElement WriteRenderer(IFeatureRenderer renderer)
        {
            SimpleRendererClass simple = renderer as SimpleRendererClass;
            if (simple != null)
                return new XElement("SimpleRenderer", new XAttribute("label", simple.Label ?? ""), WriteSymbol(simple.Symbol));
            UniqueValueRendererClass unique = renderer as UniqueValueRendererClass;
            if (unique == null)
                return null;
            XElement e = new XElement("UniqueValueRenderer", new XAttribute("useDefault", unique.UseDefaultSymbol),
                Enumerable.Range(0, unique.FieldCount).Select(i => new XElement("Field", unique.get_Field(i))));
            if (unique.DefaultSymbol != null)
                e.Add(new XElement("Default", WriteSymbol(unique.DefaultSymbol)));
            for (int i = 0; i < unique.ValueCount; i++)
                e.Add(new XElement("Value", new XAttribute("value", unique.get_Value(i)), WriteSymbol(unique.get_Symbol(unique.get_Value(i)))));
            return e;
        }

        private static IFeatureRenderer ReadRenderer(XElement e)
        {
            if (e.Name == "SimpleRenderer")
                return new SimpleRendererClass { Label = (string)e.Attribute("label"), Symbol = (ISymbol)ReadSymbol(e.Element("Symbol")) };
            UniqueValueRendererClass unique = new UniqueValueRendererClass();
            List<XElement> fields = e.Elements("Field").ToList();
            unique.FieldCount = fields.Count;
            for (int i = 0; i < fields.Count; i++)
                unique.set_Field(i, fields[i].Value);
            unique.UseDefaultSymbol = (bool)e.Attribute("useDefault");
            if (e.Element("Default") != null)
                unique.DefaultSymbol = (ISymbol)ReadSymbol(e.Element("Default").Element("Symbol"));
            foreach (XElement v in e.Elements("Value"))
                unique.AddValue((string)v.Attribute("value"), "", (ISymbol)ReadSymbol(v.Element("Symbol")));
            return unique;
        }

        private static XElement WriteSymbol(object symbol)
        {
            if (symbol == null)
                return null;
            XElement e = new XElement("Symbol");
            if (symbol is ISimpleFillSymbol)
            {
                ISimpleFillSymbol s = (ISimpleFillSymbol)symbol;
                e.Add(new XAttribute("type", "SimpleFill"), Color(s.Color), new XAttribute("style", s.Style));
                if (s.Outline != null)
                    e.Add(new XElement("Outline", WriteSymbol(s.Outline)));
            }
            else if (symbol is ICartographicLineSymbol)
            {
                ICartographicLineSymbol s = (ICartographicLineSymbol)symbol;
                e.Add(new XAttribute("type", "CartographicLine"), Color(s.Color), new XAttribute("width", s.Width.ToString("R", s_inv)),
                      new XAttribute("cap", s.Cap), new XAttribute("join", s.Join));
                ITemplate t = symbol is ILineProperties ? ((ILineProperties)symbol).Template : null;
                if (t != null)
                {
                    XElement te = new XElement("Template", new XAttribute("interval", t.Interval.ToString("R", s_inv)));
                    for (int i = 0; i < t.PatternElementCount; i++)
                    {
                        double mark, gap;
                        t.QueryPatternElement(i, out mark, out gap);
                        te.Add(new XElement("Element", new XAttribute("mark", mark.ToString("R", s_inv)), new XAttribute("gap", gap.ToString("R", s_inv))));
                    }
                    e.Add(te);
                }
            }
            else if (symbol is ISimpleLineSymbol)
            {
                ISimpleLineSymbol s = (ISimpleLineSymbol)symbol;
                e.Add(new XAttribute("type", "SimpleLine"), Color(s.Color), new XAttribute("width", s.Width.ToString("R", s_inv)), new XAttribute("style", s.Style));
            }
            else if (symbol is IMultiLayerMarkerSymbol)
            {
                IMultiLayerMarkerSymbol s = (IMultiLayerMarkerSymbol)symbol;
                e.Add(new XAttribute("type", "MultiLayerMarker"), Enumerable.Range(0, s.LayerCount).Reverse().Select(i => WriteSymbol(s.get_Layer(i))));
            }
            else if (symbol is ISimpleMarkerSymbol)
            {
                ISimpleMarkerSymbol s = (ISimpleMarkerSymbol)symbol;
                e.Add(new XAttribute("type", "SimpleMarker"), Color(s.Color), new XAttribute("size", s.Size.ToString("R", s_inv)),
                      new XAttribute("style", s.Style), new XAttribute("angle", s.Angle.ToString("R", s_inv)),
                      new XAttribute("xoffset", s.XOffset.ToString("R", s_inv)), new XAttribute("yoffset", s.YOffset.ToString("R", s_inv)));
            }
            else if (symbol is ITextSymbol)
            {
                ITextSymbol s = (ITextSymbol)symbol;
                // A text symbol keeps only its colour and size in this stub, so its font and other
                // text settings are lost, unlike in ArcMap.
                e.Add(new XAttribute("type", "Text"), Color(s.Color), new XAttribute("size", s.Size.ToString("R", s_inv)));
            }
            // A symbol of any type not matched above is saved as a Symbol element with no type and
            // reads back as null, whereas an ArcMap document keeps the symbols of every type.
            return e;
        }

        private static object ReadSymbol(XElement e)
        {
            if (e == null)
                return null;
            switch ((string)e.Attribute("type"))
            {
                case "SimpleFill":
                    return new SimpleFillSymbolClass
                    {
                        Color = ReadColor(e),
                        Style = (esriSimpleFillStyle)Enum.Parse(typeof(esriSimpleFillStyle), (string)e.Attribute("style")),
                        Outline = e.Element("Outline") == null ? null : (ILineSymbol)ReadSymbol(e.Element("Outline").Element("Symbol"))
                    };
                case "CartographicLine":
                    CartographicLineSymbolClass c = new CartographicLineSymbolClass
                    {
                        Color = ReadColor(e),
                        Width = D(e, "width"),
                        Cap = (esriLineCapStyle)Enum.Parse(typeof(esriLineCapStyle), (string)e.Attribute("cap")),
                        Join = (esriLineJoinStyle)Enum.Parse(typeof(esriLineJoinStyle), (string)e.Attribute("join"))
                    };
                    XElement te = e.Element("Template");
                    if (te != null)
                    {
                        TemplateClass t = new TemplateClass { Interval = D(te, "interval") };
                        foreach (XElement pe in te.Elements("Element"))
                            t.AddPatternElement(D(pe, "mark"), D(pe, "gap"));
                        c.Template = t;
                    }
                    return c;
                case "SimpleLine":
                    return new SimpleLineSymbolClass
                    {
                        Color = ReadColor(e),
                        Width = D(e, "width"),
                        Style = (esriSimpleLineStyle)Enum.Parse(typeof(esriSimpleLineStyle), (string)e.Attribute("style"))
                    };
                case "MultiLayerMarker":
                    MultiLayerMarkerSymbolClass m = new MultiLayerMarkerSymbolClass();
                    foreach (XElement layer in e.Elements("Symbol"))
                        m.AddLayer((IMarkerSymbol)ReadSymbol(layer));
                    return m;
                case "SimpleMarker":
                    return new SimpleMarkerSymbolClass
                    {
                        Color = ReadColor(e),
                        Size = D(e, "size"),
                        Style = (esriSimpleMarkerStyle)Enum.Parse(typeof(esriSimpleMarkerStyle), (string)e.Attribute("style")),
                        Angle = D(e, "angle"),
                        XOffset = D(e, "xoffset"),
                        YOffset = D(e, "yoffset")
                    };
                case "Text":
                    return new TextSymbolClass { Color = ReadColor(e), Size = D(e, "size") };
                default:
                    return null;
            }
        }

        private static XAttribute Color(IColor color)
        {
            if (color == null || color.NullColor)
                return new XAttribute("color", "none");
            return new XAttribute("color", "#" + (color.RGB & 0xFF).ToString("X2") + ((color.RGB >> 8) & 0xFF).ToString("X2") + ((color.RGB >> 16) & 0xFF).ToString("X2"));
        }

        private static IColor ReadColor(XElement e)
        {
            string s = (string)e.Attribute("color");
            if (s == null || s == "none")
                return RgbColorClass.FromRgb(0, true);
            int r = int.Parse(s.Substring(1, 2), NumberStyles.HexNumber), g = int.Parse(s.Substring(3, 2), NumberStyles.HexNumber),
                b = int.Parse(s.Substring(5, 2), NumberStyles.HexNumber);
            return new RgbColorClass { Red = r, Green = g, Blue = b };
        }
    }
}
