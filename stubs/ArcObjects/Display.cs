// Stand-in for the ESRI ArcObjects library ESRI.ArcGIS.Display, which can't be had here: colours and
// symbols as plain values, the marker symbols of the style gallery (made by the stand-in, since the
// .style files can't be had), and the screen display of the map view.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Display
{
    public enum esriSimpleMarkerStyle
    {
        esriSMSCircle = 0,
        esriSMSSquare = 1,
        esriSMSCross = 2,
        esriSMSX = 3,
        esriSMSDiamond = 4
    }

    public enum esriSimpleLineStyle
    {
        esriSLSSolid = 0
    }

    public enum esriSimpleFillStyle
    {
        esriSFSSolid = 0,
        esriSFSNull = 1
    }

    public enum esriLineCapStyle
    {
        esriLCSButt = 0
    }

    public enum esriLineJoinStyle
    {
        esriLJSBevel = 2
    }

    public enum esriScreenCache
    {
        esriNoScreenCache = -1
    }

    public interface IColor
    {
        int RGB { get; set; }
        bool NullColor { get; set; }
        byte Transparency { get; set; }
        bool UseWindowsDithering { get; set; }
    }

    public interface IRgbColor : IColor
    {
        int Red { get; set; }
        int Green { get; set; }
        int Blue { get; set; }
    }

    /// <summary>
    /// A new colour is black. RGB packs the components as 0x00BBGGRR.
    /// </summary>
    public class RgbColorClass : IRgbColor
    {
        private int m_nRed, m_nGreen, m_nBlue;
        private byte m_nTransparency = 255;

        public int Red { get { return m_nRed; } set { m_nRed = Math.Max(0, Math.Min(255, value)); } }
        public int Green { get { return m_nGreen; } set { m_nGreen = Math.Max(0, Math.Min(255, value)); } }
        public int Blue { get { return m_nBlue; } set { m_nBlue = Math.Max(0, Math.Min(255, value)); } }
        public bool NullColor { get; set; }
        public byte Transparency { get { return m_nTransparency; } set { m_nTransparency = value; } }
        public bool UseWindowsDithering { get; set; }

        public int RGB
        {
            get { return m_nRed | (m_nGreen << 8) | (m_nBlue << 16); }
            set { m_nRed = value & 0xFF; m_nGreen = (value >> 8) & 0xFF; m_nBlue = (value >> 16) & 0xFF; }
        }

        public static Color ToColor(IColor color)
        {
            if (color == null || color.NullColor)
                return Color.Empty;
            int rgb = color.RGB;
            return Color.FromArgb(rgb & 0xFF, (rgb >> 8) & 0xFF, (rgb >> 16) & 0xFF);
        }

        public static RgbColorClass FromRgb(int rgb, bool nullColor)
        {
            return new RgbColorClass { RGB = rgb, NullColor = nullColor };
        }
    }

    public interface ISymbol
    {
    }

    public interface IMarkerSymbol : ISymbol
    {
        IColor Color { get; set; }
        double Size { get; set; }
        double Angle { get; set; }
        double XOffset { get; set; }
        double YOffset { get; set; }
    }

    public interface ISimpleMarkerSymbol : IMarkerSymbol
    {
        esriSimpleMarkerStyle Style { get; set; }
        bool Outline { get; set; }
    }

    public interface IMultiLayerMarkerSymbol : IMarkerSymbol
    {
        int LayerCount { get; }
        IMarkerSymbol get_Layer(int index);
        void AddLayer(IMarkerSymbol markerLayer);
    }

    public interface ILineSymbol : ISymbol
    {
        IColor Color { get; set; }
        double Width { get; set; }
    }

    public interface ISimpleLineSymbol : ILineSymbol
    {
        esriSimpleLineStyle Style { get; set; }
    }

    public interface ITemplate
    {
        double Interval { get; set; }
        int PatternElementCount { get; }
        void AddPatternElement(double mark, double gap);
        void QueryPatternElement(int index, out double mark, out double gap);
    }

    public interface ILineProperties
    {
        double Offset { get; set; }
        ITemplate Template { get; set; }
    }

    public interface ICartographicLineSymbol : ILineSymbol
    {
        esriLineCapStyle Cap { get; set; }
        esriLineJoinStyle Join { get; set; }
    }

    public interface IFillSymbol : ISymbol
    {
        IColor Color { get; set; }
        ILineSymbol Outline { get; set; }
    }

    public interface ISimpleFillSymbol : IFillSymbol
    {
        esriSimpleFillStyle Style { get; set; }
    }

    public interface ITextSymbol : ISymbol
    {
        IColor Color { get; set; }
        double Size { get; set; }
    }

    public class SimpleMarkerSymbolClass : ISimpleMarkerSymbol
    {
        public SimpleMarkerSymbolClass()
        {
            Color = new RgbColorClass();
            Size = 8;
        }

        public IColor Color { get; set; }
        public double Size { get; set; }
        public double Angle { get; set; }
        public double XOffset { get; set; }
        public double YOffset { get; set; }
        public esriSimpleMarkerStyle Style { get; set; }
        public bool Outline { get; set; }
    }

    public class MultiLayerMarkerSymbolClass : IMultiLayerMarkerSymbol
    {
        private readonly List<IMarkerSymbol> m_layers = new List<IMarkerSymbol>();

        public int LayerCount { get { return m_layers.Count; } }
        public IMarkerSymbol get_Layer(int index) { return m_layers[index]; }
        public void AddLayer(IMarkerSymbol markerLayer) { m_layers.Insert(0, markerLayer); }

        // The whole symbol's colour, size and angle are those of its top layer.
        public IColor Color
        {
            get { return m_layers.Count > 0 ? m_layers[0].Color : null; }
            set { foreach (IMarkerSymbol m in m_layers) m.Color = value; }
        }

        public double Size
        {
            get { return m_layers.Count > 0 ? m_layers[0].Size : 0; }
            set { foreach (IMarkerSymbol m in m_layers) m.Size = value; }
        }

        public double Angle
        {
            get { return m_layers.Count > 0 ? m_layers[0].Angle : 0; }
            set { foreach (IMarkerSymbol m in m_layers) m.Angle = value; }
        }

        public double XOffset { get; set; }
        public double YOffset { get; set; }
    }

    public class SimpleLineSymbolClass : ISimpleLineSymbol
    {
        public SimpleLineSymbolClass()
        {
            Color = new RgbColorClass();
            Width = 1;
        }

        public IColor Color { get; set; }
        public double Width { get; set; }
        public esriSimpleLineStyle Style { get; set; }
    }

    public class TemplateClass : ITemplate
    {
        private readonly List<double[]> m_elements = new List<double[]>();

        public double Interval { get; set; }
        public int PatternElementCount { get { return m_elements.Count; } }
        public void AddPatternElement(double mark, double gap) { m_elements.Add(new[] { mark, gap }); }

        public void QueryPatternElement(int index, out double mark, out double gap)
        {
            mark = m_elements[index][0];
            gap = m_elements[index][1];
        }
    }

    public class CartographicLineSymbolClass : ICartographicLineSymbol, ILineProperties
    {
        public CartographicLineSymbolClass()
        {
            Color = new RgbColorClass();
            Width = 1;
        }

        public IColor Color { get; set; }
        public double Width { get; set; }
        public esriLineCapStyle Cap { get; set; }
        public esriLineJoinStyle Join { get; set; }
        public double Offset { get; set; }
        public ITemplate Template { get; set; }
    }

    public class SimpleFillSymbolClass : ISimpleFillSymbol
    {
        public SimpleFillSymbolClass()
        {
            Color = new RgbColorClass();
            Outline = new SimpleLineSymbolClass();
        }

        public IColor Color { get; set; }
        public ILineSymbol Outline { get; set; }
        public esriSimpleFillStyle Style { get; set; }
    }

    public class RgbColor : RgbColorClass
    {
    }

    public class SimpleMarkerSymbol : SimpleMarkerSymbolClass
    {
    }

    public class SimpleLineSymbol : SimpleLineSymbolClass
    {
    }

    public class CartographicLineSymbol : CartographicLineSymbolClass
    {
    }

    public class Template : TemplateClass
    {
    }

    public class TextSymbolClass : ITextSymbol
    {
        public TextSymbolClass()
        {
            Color = new RgbColorClass();
            Size = 8;
        }

        public IColor Color { get; set; }
        public double Size { get; set; }
    }

    // --- Style gallery -------------------------------------------------------------------------

    public interface IStyleGalleryItem
    {
        int ID { get; }
        string Name { get; }
        object Item { get; }
    }

    public interface IEnumStyleGalleryItem
    {
        void Reset();
        IStyleGalleryItem Next();
    }

    public interface IStyleGalleryClass
    {
        string Name { get; }
    }

    public interface IStyleGalleryClass2 : IStyleGalleryClass
    {
    }

    public interface IStyleGallery
    {
        int ClassCount { get; }
        IStyleGalleryClass get_Class(int index);
        IEnumStyleGalleryItem get_Items(string ClassName, string styleSet, string Category);
    }

    public interface IStyleGalleryStorage
    {
        string DefaultStylePath { get; }
        void AddFile(string path);
    }

    /// <summary>
    /// The gallery class of marker symbols.
    /// </summary>
    public class MarkerSymbolStyleGalleryClass : ComObject, IStyleGalleryClass2
    {
        public string Name { get { return "Marker Symbols"; } }
    }

    public class StyleGalleryItem : IStyleGalleryItem
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public object Item { get; set; }
    }

    public class EnumStyleGalleryItem : ComObject, IEnumStyleGalleryItem
    {
        private readonly List<IStyleGalleryItem> m_items;
        private int m_nNext;

        public EnumStyleGalleryItem(List<IStyleGalleryItem> items)
        {
            m_items = items;
        }

        public void Reset() { m_nNext = 0; }
        public IStyleGalleryItem Next() { return m_nNext < m_items.Count ? m_items[m_nNext++] : null; }
    }

    /// <summary>
    /// The marker symbols of a style file, by ID. The .style files are databases that can't be had
    /// here, so each ID gets a marker made by the stand-in: its shape and size follow from the ID,
    /// its colour is black, and a second, smaller layer marks the centre, as the style's multi-layer
    /// markers have.
    /// </summary>
    public class StyleGallery : ComObject, IStyleGallery, IStyleGalleryStorage
    {
        private static readonly int[] s_markerIDs = { 1, 2, 4, 6, 7, 8, 13, 14, 15, 20, 21, 22, 24, 28, 33, 41, 42, 43, 47, 57, 61, 75, 84, 86, 161, 184, 302, 435 };
        private readonly List<string> m_files = new List<string>();

        /// <summary>
        /// Fixed at one class here, where ArcObjects lists a gallery class for each kind of style
        /// item, such as line and fill symbols as well as markers.
        /// </summary>
        public int ClassCount { get { return 1; } }

        /// <summary>
        /// The index is ignored and every index gives the marker class, unlike ArcObjects, whose
        /// classes differ by index.
        /// </summary>
        public IStyleGalleryClass get_Class(int index)
        {
            return new MarkerSymbolStyleGalleryClass();
        }

        /// <summary>
        /// Points at a Styles folder beside this program, not at the style folder of an ArcGIS
        /// installation as in ArcObjects.
        /// </summary>
        public string DefaultStylePath
        {
            get { return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Styles") + System.IO.Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// The path is only recorded: get_Items never reads these files, while ArcObjects makes the
        /// added style file's items available.
        /// </summary>
        public void AddFile(string path)
        {
            if (!m_files.Contains(path))
                m_files.Add(path);
        }

        /// <summary>
        /// Category is ignored and styleSet only goes into each item's name, so every style file
        /// gives the same 28 markers, where ArcObjects returns the items stored in the given style
        /// file under that category; a class name other than the marker one gives an empty
        /// enumeration here.
        /// </summary>
        public IEnumStyleGalleryItem get_Items(string ClassName, string styleSet, string Category)
        {
            List<IStyleGalleryItem> items = new List<IStyleGalleryItem>();
            if (ClassName == "Marker Symbols")
            {
                foreach (int id in s_markerIDs)
                    items.Add(new StyleGalleryItem { ID = id, Name = styleSet + " " + id, Item = MakeMarker(id) });
            }
            return new EnumStyleGalleryItem(items);
        }

        private static IMarkerSymbol MakeMarker(int id)
        {
            MultiLayerMarkerSymbolClass marker = new MultiLayerMarkerSymbolClass();
            // The shape is the ID modulo 5 taken as a marker style, so ID 13 gives 3, an X;
            // AddLayer puts each new layer at index 0, so the 3-point circle added next becomes
            // layer 0, the top.
            marker.AddLayer(new SimpleMarkerSymbolClass { Style = (esriSimpleMarkerStyle)(id % 5), Size = 10 });
            marker.AddLayer(new SimpleMarkerSymbolClass { Style = esriSimpleMarkerStyle.esriSMSCircle, Size = 3 });
            return marker;
        }
    }

    // --- Screen display --------------------------------------------------------------------------

    public interface IDisplayTransformation
    {
        IEnvelope VisibleBounds { get; set; }
        tagRECT DeviceFrame { get; }
        double Resolution { get; }
        IPoint ToMapPoint(int X, int Y);
        void FromMapPoint(IPoint mapPoint, out int X, out int Y);
    }

    public interface IScreenDisplay
    {
        IDisplayTransformation DisplayTransformation { get; }
        int hDC { get; }
        void StartDrawing(int hDC, short cacheID);
        void SetSymbol(ISymbol sym);
        void DrawPolygon(IGeometry polygon);
        void DrawRectangle(IEnvelope rectangle);
        void FinishDrawing();
    }

    public interface IRubberBand
    {
        IGeometry TrackNew(IScreenDisplay screenDisplay, ISymbol symbol);
    }

    /// <summary>
    /// Maps the map view's pixels to map units: the visible bounds fill the device frame, with the
    /// same scale along both axes.
    /// </summary>
    public class DisplayTransformation : IDisplayTransformation
    {
        private EnvelopeClass m_visible = new EnvelopeClass();
        private tagRECT m_frame = new tagRECT { right = 800, bottom = 600 };

        /// <summary>
        /// Fixed at 96 dots per inch, where ArcObjects gives the resolution of the display device.
        /// </summary>
        public double Resolution { get { return 96; } }
        public tagRECT DeviceFrame { get { return m_frame; } }

        public void SetDeviceFrame(int width, int height)
        {
            m_frame = new tagRECT { right = Math.Max(1, width), bottom = Math.Max(1, height) };
        }

        /// <summary>
        /// The bounds asked for; the visible bounds add room on one axis so that the frame's shape
        /// is kept.
        /// </summary>
        public IEnvelope Bounds
        {
            get { return m_visible.Copy(); }
        }

        public IEnvelope VisibleBounds
        {
            get
            {
                EnvelopeClass env = m_visible.Copy();
                if (env.IsEmpty)
                    return env;
                double upp = UnitsPerPixel;
                env.Width = upp * m_frame.right;
                env.Height = upp * m_frame.bottom;
                return env;
            }
            set
            {
                m_visible = new EnvelopeClass();
                if (value != null && !value.IsEmpty)
                    m_visible.PutCoords(value.XMin, value.YMin, value.XMax, value.YMax);
            }
        }

        public double UnitsPerPixel
        {
            get
            {
                if (m_visible.IsEmpty)
                    return 1;
                double w = Math.Max(m_visible.Width, 1e-9), h = Math.Max(m_visible.Height, 1e-9);
                return Math.Max(w / m_frame.right, h / m_frame.bottom);
            }
        }

        public IPoint ToMapPoint(int X, int Y)
        {
            IEnvelope vis = VisibleBounds;
            double upp = UnitsPerPixel;
            PointClass p = new PointClass();
            p.PutCoords(vis.XMin + X * upp, vis.YMax - Y * upp);
            return p;
        }

        public void FromMapPoint(IPoint mapPoint, out int X, out int Y)
        {
            PointF pt = ToDevice(mapPoint.X, mapPoint.Y);
            X = (int)Math.Round(pt.X);
            Y = (int)Math.Round(pt.Y);
        }

        public PointF ToDevice(double x, double y)
        {
            IEnvelope vis = VisibleBounds;
            double upp = UnitsPerPixel;
            return new PointF((float)((x - vis.XMin) / upp), (float)((vis.YMax - y) / upp));
        }
    }

    /// <summary>
    /// The display of the map view: the control it draws on, and the drag of a rubber band. A
    /// drag can be handed in ahead (PendingDrag), as a script of the user's mouse.
    /// </summary>
    public class ScreenDisplay : IScreenDisplay
    {
        private readonly DisplayTransformation m_transformation = new DisplayTransformation();
        private ISymbol m_symbol;
        private Graphics m_graphics;

        public IDisplayTransformation DisplayTransformation { get { return m_transformation; } }
        public Control Control { get; set; }
        public Rectangle? PendingDrag { get; set; }

        /// <summary>
        /// Gives the control's window handle, not a device context as in ArcObjects, and 0 without
        /// a control.
        /// </summary>
        public int hDC
        {
            get { return Control == null ? 0 : Control.Handle.ToInt32(); }
        }

        /// <summary>
        /// Both arguments are ignored: drawing goes to graphics made from Control, and nothing is
        /// drawn when Control is null or has no window handle yet, whereas ArcObjects draws on the
        /// given device context.
        /// </summary>
        public void StartDrawing(int hDC, short cacheID)
        {
            m_graphics = Control != null && Control.IsHandleCreated ? Control.CreateGraphics() : null;
        }

        public void SetSymbol(ISymbol sym)
        {
            m_symbol = sym;
        }

        /// <summary>
        /// Draws only the outline of the geometry's envelope, 2 pixels wide in the fill symbol's
        /// outline colour or else black, with no fill, where ArcObjects draws the polygon's own
        /// shape with the whole symbol.
        /// </summary>
        public void DrawPolygon(IGeometry polygon)
        {
            if (m_graphics == null || polygon == null || polygon.IsEmpty)
                return;
            IEnvelope env = polygon.Envelope;
            PointF a = m_transformation.ToDevice(env.XMin, env.YMax), b = m_transformation.ToDevice(env.XMax, env.YMin);
            Color color = Color.Black;
            IFillSymbol fill = m_symbol as IFillSymbol;
            if (fill != null && fill.Outline != null && !RgbColorClass.ToColor(fill.Outline.Color).IsEmpty)
                color = RgbColorClass.ToColor(fill.Outline.Color);
            using (Pen pen = new Pen(color, 2))
                m_graphics.DrawRectangle(pen, a.X, a.Y, Math.Max(1, b.X - a.X), Math.Max(1, b.Y - a.Y));
        }

        public void DrawRectangle(IEnvelope rectangle)
        {
            DrawPolygon(rectangle);
        }

        public void FinishDrawing()
        {
            if (m_graphics != null)
                m_graphics.Dispose();
            m_graphics = null;
        }

        /// <summary>
        /// The rectangle the user drags from where the mouse button went down until it comes up, in
        /// device pixels; the handed-in drag when there is one.
        /// </summary>
        public Rectangle TrackRectangle()
        {
            if (PendingDrag.HasValue)
            {
                Rectangle r = PendingDrag.Value;
                PendingDrag = null;
                return r;
            }
            if (Control == null)
                return Rectangle.Empty;
            System.Drawing.Point start = Control.PointToClient(Control.MousePosition);
            System.Drawing.Point end = start;
            while (Control.MouseButtons != MouseButtons.None)
            {
                System.Drawing.Point now = Control.PointToClient(Control.MousePosition);
                if (now != end)
                {
                    Rectangle old = Rectangle.FromLTRB(Math.Min(start.X, end.X), Math.Min(start.Y, end.Y), Math.Max(start.X, end.X), Math.Max(start.Y, end.Y));
                    end = now;
                    Control.Invalidate(Rectangle.Inflate(old, 2, 2));
                    Control.Update();
                    using (Graphics g = Control.CreateGraphics())
                    using (Pen pen = new Pen(Color.Black) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
                        g.DrawRectangle(pen, Math.Min(start.X, end.X), Math.Min(start.Y, end.Y), Math.Abs(end.X - start.X), Math.Abs(end.Y - start.Y));
                }
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return Rectangle.FromLTRB(Math.Min(start.X, end.X), Math.Min(start.Y, end.Y), Math.Max(start.X, end.X), Math.Max(start.Y, end.Y));
        }
    }

    public class RubberEnvelopeClass : IRubberBand
    {
        /// <summary>
        /// The symbol is ignored, the drag is drawn as a dashed black rectangle, and the display
        /// must be this stub's ScreenDisplay, as the cast throws for any other; ArcObjects draws
        /// with the given symbol on any screen display.
        /// </summary>
        public IGeometry TrackNew(IScreenDisplay screenDisplay, ISymbol symbol)
        {
            ScreenDisplay display = (ScreenDisplay)screenDisplay;
            Rectangle r = display.TrackRectangle();
            IPoint ll = display.DisplayTransformation.ToMapPoint(r.Left, r.Bottom);
            IPoint ur = display.DisplayTransformation.ToMapPoint(r.Right, r.Top);
            EnvelopeClass env = new EnvelopeClass();
            env.PutCoords(ll.X, ll.Y, ur.X, ur.Y);
            return env;
        }
    }
}
