using System.IO;
using System.Linq;
using ArcMap;
using EgDockTreeView;
using EgExtensionCommon;
using EgWrapper;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Xunit;
using E_EG_LAYER = SysaRix.CommonTypes.E_EG_LAYER;

namespace Tests
{
    // Part 004: the Intellex menu's commands on a built map, and the document events.
    public class CustomMenusTests
    {
        private static void Run(ArcMapApplication app, string progID)
        {
            CommandItem item = app.FindCommandItem(progID);
            Assert.True(((ESRI.ArcGIS.SystemUI.ICommand)item.Command).Enabled);
            app.Click(item);
        }

        private static bool TreeChecked(string caption)
        {
            return TreeTests.Node(DockWin.m_dockTreeview, caption).Checked;
        }

        [Fact]
        public void OpeningABuiltMapLoadsItsSettingsAndAnotherMapIsExternal()
        {
            ArcMapApplication app = TemplateTests.StartHost();
            EgLib lib = new EgLib();
            lib.SetAppPointer(app);
            Assert.True(lib.Inspect("EW#910".ToCharArray(), false));
            CybeVex.EgMxdConverter converter = new CybeVex.EgMxdConverter { APP = app };
            string mxd = "";
            Assert.True(converter.CreateMXDFile(ref mxd));
            lib.SetEGLayerOn(E_EG_LAYER.eLEASES, false);
            lib.SetEGLayerOn(E_EG_LAYER.eWATERDEPTHS, true);
            app.OpenDocument(mxd);
            // The map's .mpi is loaded: its level, and the tree shows its layers' states again.
            Assert.Equal(EgAppExt.E_TEMPLATE_LEVEL.eInspect, TemplateTests.Ext(app).TempLevel);
            Assert.True(TreeChecked("Leases"));
            Assert.False(TreeChecked("Water Depth"));

            string other = Path.Combine(TestEnv.Work, "MXD Files", "Other.mxd");
            File.Copy(mxd.Replace('\\', '/'), other);
            app.OpenDocument(other);
            Assert.Equal(EgAppExt.E_TEMPLATE_LEVEL.eExternal, TemplateTests.Ext(app).TempLevel);
        }

        [Fact]
        public void SaveMapAsTakesTheMapsSettingsToTheNewName()
        {
            ArcMapApplication app = TreeTests.OpenBuiltMap("EW#911");
            string saved = Path.Combine(TestEnv.Work, "MXD Files", "Renamed.mxd");
            Dialogs.SaveAs(saved);
            Dialogs.Ok("");
            Run(app, "CustomMenus.SaveMapAs");
            Assert.Equal("Renamed.mxd", app.Document.Title);
            Assert.True(File.Exists(saved));
            Assert.True(File.Exists(Path.Combine(TestEnv.Work, "savefiles", "Renamed.mpi")));
            Assert.False(File.Exists(Path.Combine(TestEnv.Work, "savefiles", "EW_911.mpi")));
        }

        [Fact]
        public void RebuildMapLeavesOutTheLayersTurnedOff()
        {
            ArcMapApplication app = TreeTests.OpenBuiltMap("EW#910");
            Assert.NotNull(MapBuildTests.Group(app.MxDocument.FocusMap, "Leases"));
            new EgLib().SetEGLayerOn(E_EG_LAYER.eLEASES, false);
            Run(app, "CustomMenus.EgRebuildMap");
            Assert.Equal("EW_910.mxd", app.Document.Title);
            Assert.Null(MapBuildTests.Group(app.MxDocument.FocusMap, "Leases"));
            Assert.NotNull(MapBuildTests.Group(app.MxDocument.FocusMap, "Wells"));
        }

        [Fact]
        public void ClipCutsTheSelectedLayerToTheMapBound()
        {
            ArcMapApplication app = TreeTests.OpenBuiltMap("EW#910");
            ILayer leases = MapBuildTests.Child(MapBuildTests.Group(app.MxDocument.FocusMap, "Leases"), "leases");
            app.MxDocument.Contents.SelectedItem = leases;
            Run(app, "CustomMenus.EgToolClip");
            IFeatureLayer clipped = (IFeatureLayer)app.MxDocument.FocusMap.get_Layer(0);
            Assert.Equal("leases_egClip", clipped.Name);
            Assert.False(leases.Visible);
            IEnvelope bound = ((IGeoDataset)clipped.FeatureClass).Extent;
            Assert.True(bound.XMin >= -91.0 - 1e-9 && bound.XMax <= -90.9 + 1e-9 && bound.YMin >= 28.3 - 1e-9 && bound.YMax <= 28.4 + 1e-9);
        }

        [Fact]
        public void UserDefaultsSavedAreLoadedBack()
        {
            ArcMapApplication app = TemplateTests.StartHost();
            EgLib lib = new EgLib();
            lib.SetEGLayerOn(E_EG_LAYER.eSHORELINES, true);
            Run(app, "CustomMenus.EgSaveSettingsAsDef");
            lib.SetEGLayerOn(E_EG_LAYER.eSHORELINES, false);
            Run(app, "CustomMenus.EgLoadUserDefSettings");
            Assert.True(lib.GetEGLayerOn(E_EG_LAYER.eSHORELINES));
            Assert.True(TreeChecked("Shorelines"));
            File.Delete(Path.Combine(TestEnv.Work, "Settings", "Default.mpi"));
        }
    }
}
