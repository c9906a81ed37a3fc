// Stand-in for ArcMap's drawing of a map, which can't be had here: each visible feature layer is drawn
// as plain outlines (polygons and lines) or small markers (points) in its symbol colour, bottom layer
// first, and its labels as text from the label class expression.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Nts = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Carto
{
    public static class MapRenderer
    {
        public static void Draw(MapClass map, Graphics g, DisplayTransformation dt, double pixelsPerScreenPixel)
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            double scale = MapClass.ScaleOf(dt, 96 * pixelsPerScreenPixel);
            // With a reference scale, text is drawn at its size at that scale, as ArcMap draws it.
            double textScale = pixelsPerScreenPixel * (map.ReferenceScale > 0 ? map.ReferenceScale / scale : 1);
            List<FeatureLayerClass> layers = new List<FeatureLayerClass>();
            for (int i = map.LayerCount - 1; i >= 0; i--)
                Collect(map.get_Layer(i), layers);
            foreach (FeatureLayerClass layer in layers)
                DrawFeatures(layer, g, dt, pixelsPerScreenPixel);
            foreach (FeatureLayerClass layer in layers)
                DrawLabels(layer, g, dt, textScale, scale);
            // Graphic elements are drawn only as thin black rectangles around their envelopes, not
            // with their own shapes and symbols as ArcMap draws them.
            foreach (IElement element in map.Elements)
            {
                if (element.Geometry == null || element.Geometry.IsEmpty)
                    continue;
                IEnvelope env = element.Geometry.Envelope;
                PointF a = dt.ToDevice(env.XMin, env.YMax), b = dt.ToDevice(env.XMax, env.YMin);
                using (Pen pen = new Pen(Color.Black))
                    g.DrawRectangle(pen, a.X, a.Y, Math.Max(1, b.X - a.X), Math.Max(1, b.Y - a.Y));
            }
        }

        // Visible feature layers from the bottom of the table of contents to the top.
        private static void Collect(ILayer layer, List<FeatureLayerClass> layers)
        {
            if (layer == null || !layer.Visible)
                return;
            GroupLayerClass group = layer as GroupLayerClass;
            if (group != null)
            {
                for (int i = group.Count - 1; i >= 0; i--)
                    Collect(group.get_Layer(i), layers);
            }
            else if (layer is FeatureLayerClass)
            {
                layers.Add((FeatureLayerClass)layer);
            }
        }

        private static ISymbol SymbolFor(IFeatureRenderer renderer, ShapefileFeature feature)
        {
            SimpleRendererClass simple = renderer as SimpleRendererClass;
            if (simple != null)
                return simple.Symbol;
            UniqueValueRendererClass unique = renderer as UniqueValueRendererClass;
            if (unique == null)
                return null;
            // Only the first renderer field is matched here, whereas ArcMap can match a unique
            // value built from up to three fields.
            object value = unique.FieldCount > 0 ? feature.GetValue(unique.get_Field(0)) : null;
            ISymbol symbol = value == null ? null : unique.get_Symbol(value.ToString());
            return symbol ?? (unique.UseDefaultSymbol ? unique.DefaultSymbol : null);
        }

        private static Color ColorOf(ISymbol symbol, out float width)
        {
            width = 1;
            IFillSymbol fill = symbol as IFillSymbol;
            if (fill != null)
            {
                Color c = RgbColorClass.ToColor(fill.Color);
                if (fill.Outline != null)
                {
                    width = (float)Math.Max(1, fill.Outline.Width);
                    if (c.IsEmpty)
                        c = RgbColorClass.ToColor(fill.Outline.Color);
                }
                return c;
            }
            ILineSymbol line = symbol as ILineSymbol;
            if (line != null)
            {
                width = (float)Math.Max(1, line.Width);
                return RgbColorClass.ToColor(line.Color);
            }
            IMarkerSymbol marker = symbol as IMarkerSymbol;
            if (marker != null)
            {
                width = (float)Math.Max(2, marker.Size);
                return RgbColorClass.ToColor(marker.Color);
            }
            return Color.Empty;
        }

        private static void DrawFeatures(FeatureLayerClass layer, Graphics g, DisplayTransformation dt, double ppp)
        {
            ShapefileFeatureClass fc = layer.FeatureClass as ShapefileFeatureClass;
            if (fc == null)
                return;
            int alpha = 255 - 255 * Math.Max((short)0, Math.Min((short)100, layer.Transparency)) / 100;
            foreach (ShapefileFeature feature in fc.Features)
            {
                ShapeGeometry shape = feature.Shape as ShapeGeometry;
                if (shape == null || shape.Nts == null)
                    continue;
                float width;
                Color color = ColorOf(SymbolFor(layer.Renderer, feature), out width);
                if (color.IsEmpty)
                    continue;
                using (Pen pen = new Pen(Color.FromArgb(alpha, color), (float)(width * ppp)))
                    DrawGeometry(shape.Nts, g, dt, pen, (float)(width * ppp));
            }
        }

        private static void DrawGeometry(Nts.Geometry geometry, Graphics g, DisplayTransformation dt, Pen pen, float size)
        {
            for (int i = 0; i < geometry.NumGeometries; i++)
            {
                Nts.Geometry part = geometry.GetGeometryN(i);
                Nts.Polygon polygon = part as Nts.Polygon;
                if (polygon != null)
                {
                    // Polygons are outlined but never filled here, and dash templates and line
                    // styles are ignored, whereas ArcMap fills polygons with the fill symbol's
                    // colour and style.
                    DrawLine(polygon.ExteriorRing.Coordinates, g, dt, pen);
                    foreach (Nts.LineString hole in polygon.InteriorRings)
                        DrawLine(hole.Coordinates, g, dt, pen);
                }
                else if (part is Nts.LineString)
                {
                    DrawLine(part.Coordinates, g, dt, pen);
                }
                else if (part is Nts.Point)
                {
                    // Every point becomes a filled circle whatever the marker's style or offset,
                    // unlike ArcMap, which draws the marker symbol itself.
                    PointF p = dt.ToDevice(part.Coordinate.X, part.Coordinate.Y);
                    using (Brush brush = new SolidBrush(pen.Color))
                        g.FillEllipse(brush, p.X - size / 2, p.Y - size / 2, size, size);
                }
            }
        }

        private static void DrawLine(Nts.Coordinate[] coordinates, Graphics g, DisplayTransformation dt, Pen pen)
        {
            if (coordinates.Length < 2)
                return;
            g.DrawLines(pen, coordinates.Select(c => dt.ToDevice(c.X, c.Y)).ToArray());
        }

        private static void DrawLabels(FeatureLayerClass layer, Graphics g, DisplayTransformation dt, double ppp, double mapScale)
        {
            ShapefileFeatureClass fc = layer.FeatureClass as ShapefileFeatureClass;
            if (fc == null || !layer.DisplayAnnotation)
                return;
            for (int c = 0; c < layer.AnnotationProperties.Count; c++)
            {
                LabelEngineLayerPropertiesClass label = layer.AnnotationProperties.get_Properties(c) as LabelEngineLayerPropertiesClass;
                // A minimum scale hides the labels when the map is zoomed out beyond it.
                if (label == null || string.IsNullOrEmpty(label.Expression) || (label.AnnotationMinimumScale > 0 && mapScale > label.AnnotationMinimumScale))
                    continue;
                Color color = RgbColorClass.ToColor(label.Symbol == null ? null : label.Symbol.Color);
                float size = (float)Math.Max(1, label.Symbol == null ? 8 : label.Symbol.Size);
                // Text sizes are in points, 96 screen pixels to the inch.
                using (Font font = new Font(FontFamily.GenericSansSerif, (float)(size * 96 / 72 * ppp), GraphicsUnit.Pixel))
                using (Brush brush = new SolidBrush(color.IsEmpty ? Color.Black : color))
                {
                    foreach (ShapefileFeature feature in fc.Features)
                    {
                        ShapeGeometry shape = feature.Shape as ShapeGeometry;
                        string text = LabelExpression.Evaluate(label.Expression, feature);
                        if (shape == null || shape.Nts == null || shape.Nts.IsEmpty || string.IsNullOrEmpty(text))
                            continue;
                        Nts.Point anchor = shape.Nts.InteriorPoint;
                        PointF p = dt.ToDevice(anchor.X, anchor.Y);
                        SizeF extent = g.MeasureString(text, font);
                        // Labels are centred on an interior point with no check for overlap, while
                        // ArcMap's label engine moves or drops labels to avoid conflicts.
                        g.DrawString(text, font, brush, p.X - extent.Width / 2, p.Y - extent.Height / 2);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The label expressions the converters write: field names in brackets, quoted text and vbnewline
    /// joined by &amp;. An advanced expression (a FindLabel function) shows the fields it is passed,
    /// one a line.
    /// </summary>
    public static class LabelExpression
    {
        private static readonly Regex s_token = new Regex("\\[([^\\]]+)\\]|\"((?:[^\"]|\"\")*)\"|(vbnewline|vbcrlf|vblf)|(&|\\+)|\\s+|([^\\s&+\\[\"]+)", RegexOptions.IgnoreCase);

        public static string Evaluate(string expression, ShapefileFeature feature)
        {
            if (string.IsNullOrEmpty(expression))
                return "";
            Match function = Regex.Match(expression, "Function\\s+FindLabel\\s*\\(([^)]*)\\)", RegexOptions.IgnoreCase);
            if (function.Success)
            {
                // The FindLabel body is never run: only the bracketed fields in its parameter list
                // are shown, unlike ArcMap, which runs the script and shows what it returns.
                return string.Join(Environment.NewLine, Regex.Matches(function.Groups[1].Value, "\\[([^\\]]+)\\]").Cast<Match>()
                    .Select(m => Value(feature, m.Groups[1].Value)).Where(v => v != ""));
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (Match m in s_token.Matches(expression))
            {
                if (m.Groups[1].Success) sb.Append(Value(feature, m.Groups[1].Value));
                else if (m.Groups[2].Success) sb.Append(m.Groups[2].Value.Replace("\"\"", "\""));
                else if (m.Groups[3].Success) sb.Append('\n');
            }
            return sb.ToString().Trim('\n').Replace("\n", Environment.NewLine);
        }

        private static string Value(ShapefileFeature feature, string field)
        {
            object v = feature.GetValue(field);
            return v == null || v is DBNull ? "" : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
