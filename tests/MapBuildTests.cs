using System.IO;
using System.Linq;
using System.Windows.Forms;
using ArcMap;
using CybeVex;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using EgWrapper;
using Xunit;
using E_EG_LAYER = SysaRix.CommonTypes.E_EG_LAYER;

namespace Tests
{
    // Part 008: the map document built from the folder the engine exports for a pick, and Create Anno.
    public class MapBuildTests
    {
        public static ILayer Group(IMap map, string name)
        {
            for (int i = 0; i < map.LayerCount; i++)
                if (map.get_Layer(i).Name == name)
                    return map.get_Layer(i);
            return null;
        }

        public static IGeoFeatureLayer Child(ILayer group, string name)
        {
            ICompositeLayer composite = (ICompositeLayer)group;
            for (int i = 0; i < composite.Count; i++)
                if (composite.get_Layer(i).Name == name)
                    return (IGeoFeatureLayer)composite.get_Layer(i);
            return null;
        }

        private static string[] Children(ILayer group)
        {
            ICompositeLayer composite = (ICompositeLayer)group;
            return Enumerable.Range(0, composite.Count).Select(i => composite.get_Layer(i).Name).ToArray();
        }

        /// <summary>
        /// As the commands do: CybeVex builds the map of the export folder, the host opens it and
        /// CybeVexAppExt keeps the converter.
        /// </summary>
        public static string BuildAndOpen(ArcMapApplication app)
        {
            EgMxdConverter converter = new EgMxdConverter { APP = app };
            string mxd = "";
            Assert.True(converter.CreateMXDFile(ref mxd));
            app.OpenDocument(mxd);
            ((CybeVexAppExt)app.FindExtensionByCLSID(new CybeVexAppExt().ID)).MxdConverter = converter;
            return mxd;
        }

        [Fact]
        public void MapIsBuiltFromTheExportedFolder()
        {
            ArcMapApplication app = TreeTests.OpenBuiltMap("EW#910");
            IMap map = app.MxDocument.FocusMap;
            Assert.Equal("EW_910", map.Name);
            // One group a layer kind, in EgDispOrder's order: lease blocks draw below leases, and each
            // group's layers come in the folder's name order.
            string[] groups = Enumerable.Range(0, map.LayerCount).Select(i => map.get_Layer(i).Name).ToArray();
            Assert.True(System.Array.IndexOf(groups, "Leases") < System.Array.IndexOf(groups, "Lease Blocks"));
            Assert.Equal(new[] { "well_paths", "well_surface", "wells" }, Children(Group(map, "Wells")));
            // The progress window is gone once the map is built.
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Text == "Convert To MXD Progress" && f.Visible);
            // Wells get a symbol a well type, from the style gallery.
            IUniqueValueRenderer wells = (IUniqueValueRenderer)Child(Group(map, "Wells"), "wells").Renderer;
            Assert.Equal("WellType", wells.get_Field(0));
            Assert.NotNull(wells.get_Symbol("OIL"));
            // The leases' fill is the colour the settings give them (yellow) in color.txt.
            ISimpleFillSymbol fill = (ISimpleFillSymbol)((ISimpleRenderer)Child(Group(map, "Leases"), "leases").Renderer).Symbol;
            Assert.Equal(0x00FFFF, fill.Color.RGB);
            // Labels: the chosen items of the lease text, and the block labels.
            IAnnotateLayerProperties leaseLabel = Child(Group(map, "Leases"), "lease_text").AnnotationProperties.get_Properties(0);
            Assert.StartsWith("vbnewline&[", ((ILabelEngineLayerProperties)leaseLabel).Expression);
            Assert.True(Child(Group(map, "Lease Blocks"), "leaseBlockText").DisplayAnnotation);
            // Units, reference scale and the .prj written for the data.
            Assert.Equal(ESRI.ArcGIS.esriSystem.esriUnits.esriFeet, map.MapUnits);
            Assert.Equal(24000, map.ReferenceScale);
            Assert.StartsWith("GEOGCS[\"GCS_North_American_1927\"", File.ReadAllText(Path.Combine(TestEnv.Work, "MXD Files", "Shapefiles_EW_910", "leases.prj")));

            // Settings loaded that plot the 2D line numbers at neither end: the map is built without them.
            new EgLib().SetEGLayerOn(E_EG_LAYER.eSHOTPOINTS2D, true);
            string settings = Path.Combine(TestEnv.Work, "savefiles", "No2DNumbers.mpi");
            Dialogs.ChooseFile(settings, "Save Settings");
            app.Click(TemplateTests.Command(app, "CustomMenus.EgSaveSettings"));
            string text = File.ReadAllText(settings);
            File.WriteAllText(settings, text.Insert(text.IndexOf("END_OF_FILE", text.IndexOf("LAYER EgLib 2D_Shotpoints")),
                "3 Default\\2D_PLOT_LN_AT_BEG 0\n3 Default\\2D_PLOT_LN_AT_END 0\n"));
            Dialogs.ChooseFile(settings, "Load Settings");
            app.Click(TemplateTests.Command(app, "CustomMenus.EgLoadSettings"));
            Assert.False(Child(Group(app.MxDocument.FocusMap, "2D Shotpoints"), "lines_2d").DisplayAnnotation);

            // A map picked while an external map is open, its layers reset to the defaults, keeps every
            // file of a layer kind in its group.
            string external = Path.Combine(TestEnv.Work, "MXD Files", "External_Build.mxd");
            File.Copy(Path.Combine(TestEnv.Work, "MXD Files", "EW_910.mxd"), external, true);
            app.OpenDocument(external);
            app.Click(TemplateTests.Command(app, "CustomMenus.EgResetSettings"));
            Dialogs.Answer("Custom Map", "28.3", "-91.0", "28.4", "-90.9");
            app.Click(TemplateTests.Command(app, "EgMapTemplate.PickCustom"));
            Assert.Equal(new[] { "well_paths", "well_surface", "wells" }, Children(Group(app.MxDocument.FocusMap, "Wells")));
        }

        [Fact]
        public void CreateAnnoFromTheCommandsListConvertsTheBlockLabels()
        {
            ArcMapApplication app = TreeTests.OpenBuiltMap("EW#910");
            // testAnno writes to C:\\Temp\\TestGeodatabase.gdb, which env.sh makes below ARCMAP_DRIVES.
            string gdb = Path.Combine(System.Environment.GetEnvironmentVariable("ARCMAP_DRIVES"), "C", "Temp", "TestGeodatabase.gdb");
            System.Type command = app.RegisteredIn("MxCommands").Single(t => t.Name == "testAnno");
            app.Click(app.FindCommandItem("{" + command.GUID + "}"));
            IMap map = app.MxDocument.FocusMap;
            Assert.NotNull(Group(map, "leaseBlockText_Anno"));
            Assert.False(Child(Group(map, "Lease Blocks"), "leaseBlockText").DisplayAnnotation);
            string[] texts = NetTopologySuite.IO.Esri.Shapefile.ReadAllFeatures(Path.Combine(gdb, "leaseBlockText_Anno.shp"))
                .Select(f => (string)f.Attributes["TextString"]).ToArray();
            Assert.Equal(new[] { "910" }, texts);
        }
    }
}
