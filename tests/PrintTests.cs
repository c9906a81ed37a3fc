using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using ArcMap;
using CustomMenus;
using EgExtensionCommon;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using GARDETRA;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using Xunit;

namespace Tests
{
    // Print/Print Preview (EgPrint in part 004) through the print engine's wrapper (part 007).
    public class PrintTests
    {
        // A map of two boxes, 20000 by 10000 map units with a 5000 by 4000 box inside, in the given units.
        private static ArcMapApplication HostWithMap(esriUnits units)
        {
            string dir = TestEnv.NewFolder("print");
            GeometryFactory gf = new GeometryFactory();
            List<NetTopologySuite.Features.IFeature> features = new List<NetTopologySuite.Features.IFeature>
            {
                new Feature(gf.ToGeometry(new Envelope(500000, 520000, 3100000, 3110000)), new AttributesTable()),
                new Feature(gf.ToGeometry(new Envelope(505000, 510000, 3102000, 3106000)), new AttributesTable())
            };
            NetTopologySuite.IO.Esri.Shapefile.WriteAllFeatures(features, Path.Combine(dir, "boxes.shp"));
            ArcMapApplication app = TestEnv.StartHost();
            app.NewDocument();
            FeatureLayerClass layer = new FeatureLayerClass { Name = "boxes" };
            layer.FeatureClass = ((IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(dir, 0)).OpenFeatureClass("boxes");
            IMap map = app.MxDocument.FocusMap;
            map.AddLayer(layer);
            map.MapUnits = units;
            map.DistanceUnits = units;
            ((IActiveView)map).Extent = ((IActiveView)map).FullExtent;
            return app;
        }

        private static EgPrint Print(ArcMapApplication app)
        {
            return (EgPrint)app.FindCommandItem("CustomMenus.EgPrint").Command;
        }

        [Theory]
        // Feet: the smaller side, 10000 ft over 36 in, is within 1000 ft an inch, so 1" = 1000'.
        [InlineData(esriUnits.esriFeet, 1000f, 20f, 10f)]
        public void PageSizeComesFromTheScale(esriUnits units, float scale, float width, float height)
        {
            float w, h, s;
            Assert.True(Print(HostWithMap(units)).CalculateClosed(out w, out h, out s));
            Assert.Equal(scale, s, 2);
            Assert.Equal(width, w, 2);
            Assert.Equal(height, h, 2);
        }

        private static Bitmap s_preview;

        // The print dialog, when it shows, is answered Print; the page it previewed is kept.
        private static void PrintFromDialog()
        {
            s_preview = null;
            Dialogs.When("Print/Print Preview", form =>
            {
                s_preview = new Bitmap(Dialogs.Controls(form).OfType<System.Windows.Forms.PictureBox>().First().Image);
                Dialogs.Controls(form).OfType<System.Windows.Forms.Button>().First(b => b.Text == "Print").PerformClick();
            });
        }

        private static int Drawn(Bitmap page, double fx, double fy)
        {
            // The dark pixels near a point given as a fraction of the page's width and height.
            int n = 0;
            int cx = (int)(fx * (page.Width - 1)), cy = (int)(fy * (page.Height - 1));
            for (int x = System.Math.Max(0, cx - 3); x <= System.Math.Min(page.Width - 1, cx + 3); x++)
                for (int y = System.Math.Max(0, cy - 3); y <= System.Math.Min(page.Height - 1, cy + 3); y++)
                    if (page.GetPixel(x, y).GetBrightness() < 0.95f)
                        n++;
            return n;
        }

        [Fact]
        public void OnePageIsPrintedFromTheCommandsList()
        {
            ArcMapApplication app = HostWithMap(esriUnits.esriMeters);
            ((EgAppExt)app.FindExtensionByCLSID(new EgAppExt().ID)).TempLevel = EgAppExt.E_TEMPLATE_LEVEL.eExternal;
            string file = Path.Combine(TestEnv.Work, "Output", "Untitled.png");
            File.Delete(file);
            PrintFromDialog();
            System.Type command = System.Linq.Enumerable.Single(app.RegisteredIn("MxCommands"), t => t.Name == "EgPrint");
            app.Click(app.FindCommandItem("{" + command.GUID + "}"));
            // The preview shows the inner box's left edge, a quarter across the map.
            Assert.NotNull(s_preview);
            Assert.True(Drawn(s_preview, 0.25, 0.5) > 0);
            // The page: 63 by 31.5 inches at the engine's 100 dpi, with the inner box drawn on it.
            // Read through a stream, as the work folder's name holds a backslash that MONO_IOMAP maps.
            using (FileStream stream = File.OpenRead(file))
            using (Bitmap page = new Bitmap(stream))
            {
                Assert.Equal(6299, page.Width);
                Assert.Equal(3149, page.Height);
                Assert.True(Drawn(page, 0.25, 0.5) > 0);
                Assert.True(Drawn(page, 0.375, 0.5) == 0);
                Assert.True(Drawn(page, 0.5, 0.6) > 0);
            }
        }

        private static bool HasColour(Bitmap image, int rgb)
        {
            for (int x = 0; x < image.Width; x += 2)
                for (int y = 0; y < image.Height; y += 2)
                    if (ColorTranslator.ToWin32(image.GetPixel(x, y)) == rgb)
                        return true;
            return false;
        }

        [Fact]
        public void ABuiltMapIsPreviewedAndPrintedWithItsLayers()
        {
            // A built map opens at eInspect, where the page is sized by EgLib.GetMapOutputParams.
            ArcMapApplication app = TreeTests.OpenBuiltMap("EW#910");
            string file = Path.Combine(TestEnv.Work, "Output", "EW_910.png");
            File.Delete(file);
            PrintFromDialog();
            app.Click(app.FindCommandItem("CustomMenus.EgPrint"));
            // The pipelines are drawn in their colour, in the preview and on the page.
            int pipeline = ((ESRI.ArcGIS.Display.ILineSymbol)((ISimpleRenderer)MapBuildTests.Child(MapBuildTests.Group(app.MxDocument.FocusMap, "Pipelines"), "pipelines").Renderer).Symbol).Color.RGB;
            Assert.True(HasColour(s_preview, pipeline));
            using (FileStream stream = File.OpenRead(file))
            using (Bitmap page = new Bitmap(stream))
            {
                Assert.True(page.Width > 300);
                Assert.True(HasColour(page, pipeline));
            }
        }
    }
}
