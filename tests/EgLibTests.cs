using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ArcMap;
using CybeVex;
using EgExtensionCommon;
using EgSettings;
using EgWrapper;
using ESRI.ArcGIS.Carto;
using Xunit;
using E_EG_LAYER = SysaRix.CommonTypes.E_EG_LAYER;

namespace Tests
{
    // The stand-in for the engine library EgWrapper.EgLib: its settings, and its data members over the
    // sample data store (stubs/EgWrapper/Data).
    public class EgLibTests
    {
        private static EgLib StartLib(out CEgSettingsManager settings)
        {
            ArcMapApplication app = TestEnv.StartHost();
            EgLib lib = new EgLib();
            lib.SetAppPointer(app);
            settings = ((EgAppExt)app.FindExtensionByCLSID(new EgAppExt().ID)).SettingsManager;
            return lib;
        }

        private static string[] Values(string folder, string file, string field)
        {
            return NetTopologySuite.IO.Esri.Shapefile.ReadAllFeatures(Path.Combine(folder, file + ".shp")).Select(f => f.Attributes[field].ToString()).ToArray();
        }

        private static CEgSettingsManager ReadMpi(string map)
        {
            CEgSettingsManager mpi = new CEgSettingsManager();
            mpi.ReadNewSettings(Path.Combine(TestEnv.Work, "savefiles", map + ".mpi"));
            return mpi;
        }

        [Fact]
        public void SettingsFileWrittenReadsBackWithTheSameBoundsLayerSettingsAndStates()
        {
            CEgSettingsManager current;
            EgLib lib = StartLib(out current);
            lib.SetEGLayerOn(E_EG_LAYER.eWELLS, false);
            lib.SetEGLayerOn(E_EG_LAYER.eSHORELINES, true);
            current.MapBounds.LatMin = 28.3;
            current.MapBounds.listArea = new List<string> { "EW" };
            current.MapBounds.listBlock = new List<string> { "910" };
            current.MapBounds.listExt = new List<string> { "" };
            lib.SaveSettingsForExternalMap("RoundTrip".ToCharArray());
            string text = File.ReadAllText(Path.Combine(TestEnv.Work, "savefiles", "RoundTrip.mpi"));
            Assert.EndsWith("\nEND_OF_FILE\n", text);

            CEgSettingsManager read = ReadMpi("RoundTrip");
            Assert.Equal(28.3, read.MapBounds.LatMin);
            Assert.Equal(current.MapBounds.LonMax, read.MapBounds.LonMax);
            Assert.Equal(current.MapBounds.Scale, read.MapBounds.Scale);
            Assert.Equal(current.MapBounds.PrimeProj, read.MapBounds.PrimeProj);
            Assert.Equal(new List<string> { "910" }, read.MapBounds.listBlock);
            foreach (E_EG_LAYER layer in current.GetLayerIDs().Where(l => l != E_EG_LAYER.eTEMPLATE))
            {
                bool on = false;
                Assert.True(read.GetLayerSettings(layer).GetBoolean("Default\\ON_OFF", ref on));
                Assert.Equal(lib.GetEGLayerOn(layer), on);
            }
            Assert.False(lib.GetEGLayerOn(E_EG_LAYER.eWELLS));
            List<string> items = new List<string>();
            Assert.True(read.GetLayerSettings(E_EG_LAYER.eLEASES).GetListString("Default\\CHOSEN_LIST_ITEMS", items));
            Assert.Equal(new List<string> { "LEASE_ID", "OPERATOR" }, items);

            // Loaded again and written again, the file is the same.
            Assert.True(lib.LoadMapSettings(Path.Combine(TestEnv.Work, "savefiles", "RoundTrip.mpi").ToCharArray()));
            lib.SaveSettingsForExternalMap("RoundTrip2".ToCharArray());
            Assert.Equal(text, File.ReadAllText(Path.Combine(TestEnv.Work, "savefiles", "RoundTrip2.mpi")));
        }

        [Fact]
        public void OnOffStateIsSharedByEveryInstance()
        {
            CEgSettingsManager current;
            EgLib first = StartLib(out current);
            first.SetEGLayerOn(E_EG_LAYER.ePIPELINES, false);
            Assert.False(new EgLib().GetEGLayerOn(E_EG_LAYER.ePIPELINES));
            new EgLib().SetEGLayerOn(E_EG_LAYER.ePIPELINES, true);
            Assert.True(first.GetEGLayerOn(E_EG_LAYER.ePIPELINES));
            // The state is the current settings' "<post>\ON_OFF".
            bool on = false;
            Assert.True(current.GetLayerSettings(E_EG_LAYER.ePIPELINES).GetBoolean("Default\\ON_OFF", ref on));
            Assert.True(on);
        }

        [Fact]
        public void LoadingASettingsFileThatIsNotThereChangesNothing()
        {
            CEgSettingsManager current;
            EgLib lib = StartLib(out current);
            lib.SetEGLayerOn(E_EG_LAYER.eFAIRWAYS, true);
            Assert.False(lib.LoadMapSettings(Path.Combine(TestEnv.Work, "savefiles", "NoSuchMap.mpi").ToCharArray()));
            Assert.True(lib.GetEGLayerOn(E_EG_LAYER.eFAIRWAYS));
        }

        [Fact]
        public void PickOfOneBlockExportsItsFeaturesAndBuildsItsMap()
        {
            ArcMapApplication app = TestEnv.StartHost();
            EgLib lib = new EgLib();
            lib.SetAppPointer(app);
            Assert.True(lib.Inspect("EW#910".ToCharArray(), false));

            Assert.Equal("EW_910", File.ReadAllLines(Path.Combine(TestEnv.Work, "MXD Files", "map_param.txt"))[0]);
            string folder = Path.Combine(TestEnv.Work, "MXD Files", "Shapefiles_EW_910");
            // The picked block's features only, of the layers that are on.
            Assert.Equal(new[] { "910" }, Values(folder, "blocks", "BlockNum"));
            Assert.Equal(new[] { "OCS-G 10001" }, Values(folder, "leases", "LeaseNum"));
            Assert.Equal(new[] { "608054001000", "608054002000" }, Values(folder, "wells", "WellID"));
            Assert.False(File.Exists(Path.Combine(folder, "sands.shp")));
            Assert.Contains("blocks.shp 3 5 3 Default Set1", File.ReadAllLines(Path.Combine(folder, "layerSettings.txt")));
            CEgSettingsManager mpi = ReadMpi("EW_910");
            Assert.True(mpi.MapBounds.PickOne);
            Assert.Equal(new List<string> { "EW" }, mpi.MapBounds.listArea);
            Assert.Equal(new[] { -91.0, 28.3, -90.9, 28.4 }, new[] { mpi.MapBounds.LonMin, mpi.MapBounds.LatMin, mpi.MapBounds.LonMax, mpi.MapBounds.LatMax });

            // The map builder makes the map of the folder.
            EgMxdConverter converter = new EgMxdConverter { APP = app };
            string mxd = "";
            Assert.True(converter.CreateMXDFile(ref mxd));
            app.OpenDocument(mxd);
            IMap map = app.MxDocument.FocusMap;
            Assert.Equal(1, MapBuildTests.Child(MapBuildTests.Group(map, "Lease Blocks"), "blocks").FeatureClass.FeatureCount(null));
            Assert.Equal(2, MapBuildTests.Child(MapBuildTests.Group(map, "Wells"), "wells").FeatureClass.FeatureCount(null));
            Assert.NotNull(MapBuildTests.Group(map, "Final Border"));

            // A county of the USA template.
            Assert.True(lib.Inspect("42001#42001".ToCharArray(), false));
            Assert.Equal(new[] { "County 1" }, Values(Path.Combine(TestEnv.Work, "MXD Files", "Shapefiles_42001_42001"), "county_text", "CountyName"));
        }

        [Fact]
        public void WindowExportsTheFeaturesInside()
        {
            CEgSettingsManager current;
            EgLib lib = StartLib(out current);
            Assert.True(lib.Inspect_ByWindow(-91.0, 28.3, -90.8, 28.4, 115, false, false));
            string folder = Path.Combine(TestEnv.Work, "MXD Files", "Shapefiles_Window_9100_2830");
            Assert.Equal(new[] { "910", "911" }, Values(folder, "blocks", "BlockNum"));
            Assert.Equal(new[] { "OCS-G 10001", "OCS-G 10002" }, Values(folder, "leases", "LeaseNum"));
            CEgSettingsManager mpi = ReadMpi("Window_9100_2830");
            Assert.True(mpi.MapBounds.PickWin);
            Assert.Equal(115, mpi.MapBounds.PrimeProj);
        }

        [Fact]
        public void ReportShowsTheStoreRowsOfTheItems()
        {
            CEgSettingsManager current;
            EgLib lib = StartLib(out current);
            lib.Run_ListReport_ByIDs(E_EG_LAYER.eLEASES, "OCS-G 10001,OCS-G 20001".ToCharArray(), ',');
            Form report = Application.OpenForms["EgLibListReport"];
            ListView list = (ListView)report.Controls.Find("listReport", true)[0];
            Assert.Equal(new[] { "OCS-G 10001", "OCS-G 20001" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
            report.Close();

            lib.Run_ListReport_ByAreaBlk(E_EG_LAYER.eLEASEBLOCKS, "EW".ToCharArray(), "910".ToCharArray());
            report = Application.OpenForms["EgLibListReport"];
            list = (ListView)report.Controls.Find("listReport", true)[0];
            Assert.Equal(1, list.Items.Count);
            Assert.Equal("910", list.Items[0].SubItems[2].Text);
            report.Close();
        }

        [Fact]
        public void KeyTheStoreDoesNotHoldWritesNothing()
        {
            CEgSettingsManager current;
            EgLib lib = StartLib(out current);
            string param = Path.Combine(TestEnv.Work, "MXD Files", "map_param.txt");
            string before = File.Exists(param) ? File.ReadAllText(param) : null;
            Assert.False(lib.Inspect("ZZ#999".ToCharArray(), false));
            Assert.False(lib.Inspect_Multiple("EW#910,ZZ#999".ToCharArray(), ',', false));
            Assert.False(Directory.Exists(Path.Combine(TestEnv.Work, "MXD Files", "Shapefiles_ZZ_999")));
            Assert.False(File.Exists(Path.Combine(TestEnv.Work, "savefiles", "ZZ_999.mpi")));
            Assert.Equal(before, File.Exists(param) ? File.ReadAllText(param) : null);
        }
    }
}
