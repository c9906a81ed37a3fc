using System.Collections.Generic;
using System.IO;
using ArcMap;
using CybeVex;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using SysaRix;
using Xunit;

namespace Tests
{
    // Part 008: the map document built from an export folder, and one layer rebuilt in the open map.
    public class MapBuildTests
    {
        public static string Mpi(string layerBlocks)
        {
            string header = SettingsTests.ExampleMpi.Replace("\r\n", "\n");
            return header.Substring(0, header.IndexOf("LAYER ")).Replace("PRIME_PROJ 26915", "PRIME_PROJ 15") + layerBlocks;
        }

        private const string Blocks =
@"LAYER EgLib Lease_Blocks
#
0 Default\Set1\WIDTH 1
3 Default\Set1\PLOT_BOUNDARY 1
3 Default\Set1\LEASE_COLOR_FILL 0
0 Default\TEXT_COLOR 2
1 Default\TEXT_HEIGHT 0.1
END_OF_FILE
LAYER EgLib Leases
#
0 Default\LEASE_BOUND_WIDTH 1
3 Default\REGULAR_LEASE_BOUNDS 1
3 Default\Set1\LEASE_COLOR_FILL 1
3 Default\Set1\POST_TEXT 1
6 Default\CHOSEN_LIST_ITEMS
LEASE_ID
STATUS
END_OF_LIST
END_OF_FILE
LAYER EgLib Wells
#
6 Default\CHOSEN_LIST_ITEMS
WELL_NUMBER
END_OF_LIST
END_OF_FILE
";

        public static ExportFolder MakeExport(string mapName)
        {
            ExportFolder export = new ExportFolder(mapName);
            export.Add("leaseBlock", 3, 5, 3, new[] { ExportFolder.Box(-91.0, 28.3, -90.9, 28.4), ExportFolder.Box(-90.9, 28.3, -90.8, 28.4) },
                new Dictionary<string, object> { { "BlockNum", "910" }, { "Extension", "" } },
                new Dictionary<string, object> { { "BlockNum", "911" }, { "Extension", "" } });
            export.Add("leaseBlockText", 4, 1, 3, new[] { ExportFolder.Pt(-90.95, 28.35), ExportFolder.Pt(-90.85, 28.35) },
                new Dictionary<string, object> { { "BlockNum", "910" }, { "Extension", "" } },
                new Dictionary<string, object> { { "BlockNum", "911" }, { "Extension", "" } });
            export.Add("lease", 1, 5, 13, new[] { ExportFolder.Box(-91.0, 28.3, -90.9, 28.4) },
                new Dictionary<string, object> { { "LeaseNum", "G01234" }, { "Status", "PROD" } });
            export.Add("leaseText", 2, 1, 13, new[] { ExportFolder.Pt(-90.95, 28.36) },
                new Dictionary<string, object> { { "LeaseNum", "G01234" }, { "Status", "PROD" } });
            export.Add("wells", 6, 1, 25, new[] { ExportFolder.Pt(-90.97, 28.33), ExportFolder.Pt(-90.93, 28.37) },
                new Dictionary<string, object> { { "WellType", "OIL" }, { "WellNum", "A-1" } },
                new Dictionary<string, object> { { "WellType", "GAS" }, { "WellNum", "A-2" } });
            export.Colour("leaseBlock.shp_LineColor", 0, 0, 255);
            export.Colour("lease.shp_FillColor", 255, 200, 0);
            export.Colour("lease.shp_LineColor", 200, 0, 0);
            export.Write(Mpi(Blocks), -91.0, 28.3, -90.8, 28.4);
            return export;
        }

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

        public static ArcMapApplication BuildAndOpen(ExportFolder export)
        {
            ArcMapApplication app = TemplateTests.StartHost();
            string mxd = BuildAndOpen(app);
            Assert.Equal(Path.GetFullPath(export.Mxd), Path.GetFullPath(mxd.Replace('\\', '/')));
            return app;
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
        public void MapIsBuiltFromTheExportFolder()
        {
            ExportFolder export = MakeExport("BUILD_TEST");
            ArcMapApplication app = BuildAndOpen(export);
            IMap map = app.MxDocument.FocusMap;
            Assert.Equal("BUILD_TEST", map.Name);
            // One group a layer kind, in EgDispOrder's order: lease blocks draw below leases.
            Assert.Equal(new[] { "Wells", "Leases", "Lease Blocks" }, new[] { map.get_Layer(0).Name, map.get_Layer(1).Name, map.get_Layer(2).Name });
            // Wells get a symbol a well type, from the style gallery.
            IUniqueValueRenderer wells = (IUniqueValueRenderer)Child(map.get_Layer(0), "wells").Renderer;
            Assert.Equal("WellType", wells.get_Field(0));
            Assert.NotNull(wells.get_Symbol("OIL"));
            IGeoFeatureLayer lease = Child(map.get_Layer(1), "lease");
            ISimpleFillSymbol fill = (ISimpleFillSymbol)((ISimpleRenderer)lease.Renderer).Symbol;
            Assert.Equal(0x00C8FF, fill.Color.RGB);
            Assert.Equal(0x0000C8, fill.Outline.Color.RGB);
            // Labels: the chosen items of the lease text, and block number and extension of the blocks.
            IAnnotateLayerProperties leaseLabel = Child(map.get_Layer(1), "leaseText").AnnotationProperties.get_Properties(0);
            Assert.Equal("vbnewline&[LeaseNum]&vbnewline&[Status]", ((ILabelEngineLayerProperties)leaseLabel).Expression);
            Assert.True(Child(map.get_Layer(2), "leaseBlockText").DisplayAnnotation);
            // Units, reference scale and the .prj written for the data.
            Assert.Equal(ESRI.ArcGIS.esriSystem.esriUnits.esriFeet, map.MapUnits);
            Assert.Equal(24000, map.ReferenceScale);
            Assert.StartsWith("GEOGCS[\"GCS_North_American_1927\"", File.ReadAllText(Path.Combine(export.Folder, "lease.prj")));
            Assert.Equal("NAD_1927_PCS_26754", map.SpatialReference.Name);
        }

        [Fact]
        public void OneLayerIsRebuiltInTheOpenMap()
        {
            ExportFolder export = MakeExport("REBUILD_TEST");
            ArcMapApplication app = BuildAndOpen(export);
            File.WriteAllText(Path.Combine(export.Folder, "color.txt"), "lease.shp_FillColor 0 128 0\nlease.shp_LineColor 0 0 0\n");
            CybeVexAppExt cybeVex = (CybeVexAppExt)app.FindExtensionByCLSID(new CybeVexAppExt().ID);
            cybeVex.MxdConverter.ConvertSingleLayer(CommonTypes.E_EG_LAYER.eLEASES);

            IMap map = app.MxDocument.FocusMap;
            Assert.Equal(3, map.LayerCount);
            ICompositeLayer leases = (ICompositeLayer)Group(map, "Leases");
            Assert.Equal(2, leases.Count);
            ISimpleFillSymbol fill = (ISimpleFillSymbol)((ISimpleRenderer)Child((ILayer)leases, "lease").Renderer).Symbol;
            Assert.Equal(0x008000, fill.Color.RGB);
        }

        [Fact]
        public void CreateAnnoFromTheCommandsListConvertsTheBlockLabels()
        {
            ArcMapApplication app = BuildAndOpen(MakeExport("ANNO_TEST"));
            // testAnno writes to C:\\Temp\\TestGeodatabase.gdb, which must exist: here, below ARCMAP_DRIVES.
            string gdb = Path.Combine(System.Environment.GetEnvironmentVariable("ARCMAP_DRIVES"), "C", "Temp", "TestGeodatabase.gdb");
            Directory.CreateDirectory(gdb);
            System.Type command = System.Linq.Enumerable.Single(app.RegisteredIn("MxCommands"), t => t.Name == "testAnno");
            app.Click(app.FindCommandItem("{" + command.GUID + "}"));
            IMap map = app.MxDocument.FocusMap;
            Assert.NotNull(Group(map, "leaseBlockText_Anno"));
            Assert.False(Child(Group(map, "Lease Blocks"), "leaseBlockText").DisplayAnnotation);
            string[] texts = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(
                NetTopologySuite.IO.Esri.Shapefile.ReadAllFeatures(Path.Combine(gdb, "leaseBlockText_Anno.shp")),
                f => (string)f.Attributes["TextString"]));
            Assert.Equal(new[] { "910", "911" }, texts);
        }
    }
}
