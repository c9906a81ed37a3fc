/*
 * Drives the Intellex menu commands end to end on an ArcMapApplication host. Each test starts the
 * host or opens a built map, sets layer states through EgLib, gives the dialog answers through
 * Dialogs, then clicks the command found by its progID. It then checks the document title, the
 * tree's check boxes, the map's layer groups and the files under TestEnv.Work. The tests share the
 * work folders, the static tree DockWin.m_dockTreeview and the layer states, which separate EgLib
 * instances set and read alike, so tests that change the store connection or the user defaults put
 * them back in a finally block.
 */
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
        /// <summary>
        /// Asserts the command is enabled before clicking, so a test fails at the command it needs
        /// rather than at a later check of its effect.
        /// </summary>
        private static void Run(ArcMapApplication app, string progID)
        {
            CommandItem item = app.FindCommandItem(progID);
            Assert.True(((ESRI.ArcGIS.SystemUI.ICommand)item.Command).Enabled);
            app.Click(item);
        }

        // A copy of the map that the host saves under an upper-case extension.
        private static string SaveAsUpperCase(ArcMapApplication app)
        {
            // The document title's name with ".MXD" in a new folder, e.g. title "EW_910.mxd" gives
            // ".../upper/EW_910.MXD"; opening this copy checks that the extension's case doesn't
            // change how the map is recognized.
            string mxd = Path.Combine(TestEnv.NewFolder("upper"), Path.GetFileNameWithoutExtension(app.Document.Title) + ".MXD");
            app.SaveAsDocument(mxd, true);
            return mxd;
        }

        private static bool TreeChecked(string caption)
        {
            // The tree is static, so this reads whatever state the last command or document event
            // left in it.
            return TreeTests.Node(DockWin.m_dockTreeview, caption).Checked;
        }

        [Fact]
        public void OpeningABuiltMapLoadsItsSettingsAndAnotherMapIsExternal()
        {
            ArcMapApplication app = TemplateTests.StartHost();
            EgLib lib = new EgLib();
            lib.SetAppPointer(app);
            // The pick key is AreaCode#BlockNum, here area EW, block 910.
            Assert.True(lib.Inspect("EW#910".ToCharArray(), false));
            CybeVex.EgMxdConverter converter = new CybeVex.EgMxdConverter { APP = app };
            string mxd = "";
            // CreateMXDFile fills mxd through the ref with the built map's path.
            Assert.True(converter.CreateMXDFile(ref mxd));
            // The states are changed after the build, so opening the map must bring back the saved
            // ones: Leases on and Water Depth off, the reverse of what is set here.
            lib.SetEGLayerOn(E_EG_LAYER.eLEASES, false);
            lib.SetEGLayerOn(E_EG_LAYER.eWATERDEPTHS, true);
            app.OpenDocument(mxd);
            // The map's .mpi is loaded: its level, and the tree shows its layers' states again.
            Assert.Equal(EgAppExt.E_TEMPLATE_LEVEL.eInspect, TemplateTests.Ext(app).TempLevel);
            Assert.True(TreeChecked("Leases"));
            Assert.False(TreeChecked("Water Depth"));
            string upper = SaveAsUpperCase(app);

            string other = Path.Combine(TestEnv.Work, "MXD Files", "Other.mxd");
            // The built map's path uses backslashes, which File.Copy on this system does not take
            // as separators. The copy has no settings file under its own name, so it opens as
            // eExternal.
            File.Copy(mxd.Replace('\\', '/'), other);
            app.OpenDocument(other);
            Assert.Equal(EgAppExt.E_TEMPLATE_LEVEL.eExternal, TemplateTests.Ext(app).TempLevel);
            app.OpenDocument(upper);
            Assert.Equal(EgAppExt.E_TEMPLATE_LEVEL.eInspect, TemplateTests.Ext(app).TempLevel);
        }

        [Fact]
        public void SaveMapAsTakesTheMapsSettingsToTheNewName()
        {
            ArcMapApplication app = TreeTests.OpenBuiltMap("EW#911");
            // The save-as starts from the upper-case .MXD copy, not from the document as built.
            app.OpenDocument(SaveAsUpperCase(app));
            string saved = Path.Combine(TestEnv.Work, "MXD Files", "Renamed.mxd");
            // A map saved under that name before: its settings give way to this map's.
            File.WriteAllText(Path.Combine(TestEnv.Work, "savefiles", "Renamed.mpi"), "");
            Dialogs.ChooseFile(saved);
            Dialogs.Ok("");
            Run(app, "CustomMenus.SaveMapAs");
            Assert.Equal("Renamed.mxd", app.Document.Title);
            Assert.True(File.Exists(saved));
            // The settings move rather than copy: Renamed.mpi now holds block 911's settings and
            // EW_911.mpi is gone.
            Assert.Contains("BLOCK 911", File.ReadAllText(Path.Combine(TestEnv.Work, "savefiles", "Renamed.mpi")));
            Assert.False(File.Exists(Path.Combine(TestEnv.Work, "savefiles", "EW_911.mpi")));
        }

        [Fact]
        public void ReopeningAMapMakesItTheCurrentMapAgain()
        {
            ArcMapApplication app = TreeTests.OpenBuiltMap("EW#910");
            string first = app.MxDocument.Path;
            EgLib lib = new EgLib();
            lib.SetAppPointer(app);
            Assert.True(lib.Inspect("EW#911".ToCharArray(), false));
            // Building EW#911 makes it current, so reopening the first map must make EW_910
            // current again, both in map_param.txt's first line and in the extension.
            MapBuildTests.BuildAndOpen(app);
            app.OpenDocument(first);
            Assert.Equal("EW_910", File.ReadAllLines(Path.Combine(TestEnv.Work, "MXD Files", "map_param.txt"))[0]);
            Assert.Equal("EW_910", TemplateTests.Ext(app).MapName);
        }

        [Fact]
        public void LayerStatesAreSavedWithTheDocument()
        {
            ArcMapApplication app = TreeTests.OpenBuiltMap("EW#910");
            string mxd = app.MxDocument.Path;
            new EgLib().SetEGLayerOn(E_EG_LAYER.eWELLS, false);
            // Wells is turned off before saving and on again after NewDocument, so only the state
            // saved in the document can make Wells unchecked after the reopen.
            app.SaveDocument();
            app.NewDocument();
            new EgLib().SetEGLayerOn(E_EG_LAYER.eWELLS, true);
            app.OpenDocument(mxd);
            Assert.False(TreeChecked("Wells"));
            // The saved bounds hold the one picked block and nothing more.
            Assert.Equal(new System.Collections.Generic.List<string> { "910" }, TemplateTests.Ext(app).SettingsManager.MapBounds.listBlock);
        }

        [Fact]
        public void SettingsSavedAreLoadedBackIntoTheMap()
        {
            ArcMapApplication app = TreeTests.OpenBuiltMap("EW#910");
            string file = Path.Combine(TestEnv.Work, "savefiles", "NoWells.mpi");
            EgLib lib = new EgLib();
            lib.SetEGLayerOn(E_EG_LAYER.eWELLS, false);
            Dialogs.ChooseFile(file, "Save Settings");
            Run(app, "CustomMenus.EgSaveSettings");
            // Loading must undo this: Wells unchecked and its group gone from the rebuilt map,
            // while Leases stays.
            lib.SetEGLayerOn(E_EG_LAYER.eWELLS, true);
            Dialogs.ChooseFile(file, "Load Settings");
            Run(app, "CustomMenus.EgLoadSettings");
            Assert.False(TreeChecked("Wells"));
            Assert.Null(MapBuildTests.Group(app.MxDocument.FocusMap, "Wells"));
            Assert.NotNull(MapBuildTests.Group(app.MxDocument.FocusMap, "Leases"));
        }

        [Fact]
        public void DataLoadedIntoTheConnectedStoreIsInTheMapAndItsExport()
        {
            ArcMapApplication app = TemplateTests.StartHost();
            string store = TestEnv.NewFolder("store");
            // The store is copied to a new folder so that the loader's added files and catalog
            // line leave the store in the test binaries untouched.
            string bin = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "EgWrapperData");
            foreach (string f in Directory.GetFiles(bin))
                File.Copy(f, Path.Combine(store, Path.GetFileName(f)));
            Dialogs.Answer("Connection", store);
            Dialogs.Ok("Connection");
            Run(app, "CustomMenus.EgConnection");
            try
            {
                string shp = Path.Combine(TestEnv.NewFolder("load"), "New Leases.shp");
                // The envelope x -90.99..-90.98, y 28.31..28.32 lies inside block EW 910's bound
                // (x -91.0..-90.9, y 28.3..28.4), so the export clipped to that block keeps the
                // new lease.
                DispSettingsTests.WriteShapefile(shp, new NetTopologySuite.Geometries.GeometryFactory().ToGeometry(new NetTopologySuite.Geometries.Envelope(-90.99, -90.98, 28.31, 28.32)),
                    new System.Collections.Generic.Dictionary<string, object> { { "LeaseNum", "OCS-G 99999" } });
                Dialogs.ChooseFile(shp, "DB Loader");
                Dialogs.Answer("DB Loader", "Leases");
                Dialogs.Ok("DB Loader");
                Run(app, "CustomMenus.EgDbMgr");

                TreeTests.OpenBuiltMap(app, "EW#910");
                string target = TestEnv.NewFolder("export");
                Dialogs.Folder(target);
                Dialogs.Ok("File Export");
                Run(app, "CustomMenus.EgExport");
                // EgStore.Add lowercases the name and turns spaces into underscores, so "New
                // Leases.shp" becomes new_leases.shp.
                Assert.Contains("OCS-G 99999", NetTopologySuite.IO.Esri.Shapefile.ReadAllFeatures(Path.Combine(target, "Shapefiles_EW_910", "new_leases.shp"))
                    .Select(f => f.Attributes["LeaseNum"].ToString()));
            }
            finally
            {
                app.NewDocument();
                // Reconnects to the store in the test binaries, so later tests read the original
                // data.
                Dialogs.Answer("Connection", bin);
                Dialogs.Ok("Connection");
                Run(app, "CustomMenus.EgConnection");
            }
        }

        [Fact]
        public void HelpShowsAboutReleaseNotesAndKeepsFeedback()
        {
            ArcMapApplication app = TemplateTests.StartHost();
            string about = null, notes = null;
            // Joins the texts of all the About form's controls, then closes the form so the click
            // returns.
            Dialogs.When("About CustomMenus", form => { about = string.Join(" ", Dialogs.Controls(form).Select(c => c.Text)); form.Close(); });
            Run(app, "CustomMenus.EgHelpAbout");
            Assert.Contains("Intellex Extension", about);
            Dialogs.Ok("Release Notes", text => notes = text);
            Run(app, "CustomMenus.EgHelpReleaseNotes");
            Assert.Equal(File.ReadAllText(Path.Combine(TestEnv.Home, "ReleaseNotes.txt")), notes);
            Dialogs.Answer("Send Feedback", "The map is fine.");
            Dialogs.Ok("Send Feedback");
            Run(app, "CustomMenus.EgHelpSendFeedback");
            // Contains rather than Equal, so the check holds whatever the file held before.
            Assert.Contains("The map is fine.", File.ReadAllText(Path.Combine(TestEnv.Work, "Feedback.txt")));
        }

        [Fact]
        public void PublishMapFlagGoesWithTheNextPick()
        {
            ArcMapApplication app = TemplateTests.StartHost();
            TemplateTests.OpenTemplate(app, "EgMapTemplate.WestCentralTemplate");
            Run(app, "CustomMenus.PublishMap");
            // The command is a toggle; its Checked state shows the flag is set before the pick.
            Assert.True(((ESRI.ArcGIS.SystemUI.ICommand)app.FindCommandItem("CustomMenus.PublishMap").Command).Checked);
            TemplateTests.ClickAt(app, -90.75, 28.4);
            // This point lies inside EW 910's bound, whose settings file must carry the flag.
            TemplateTests.ClickAt(app, -90.95, 28.35);
            Assert.Contains("3 PUBLISHMAP 1", File.ReadAllText(Path.Combine(TestEnv.Work, "savefiles", "EW_910.mpi")));
        }

        [Fact]
        public void RebuildMapLeavesOutTheLayersTurnedOff()
        {
            ArcMapApplication app = TreeTests.OpenBuiltMap("EW#910");
            Assert.NotNull(MapBuildTests.Group(app.MxDocument.FocusMap, "Leases"));
            new EgLib().SetEGLayerOn(E_EG_LAYER.eLEASES, false);
            Run(app, "CustomMenus.EgRebuildMap");
            // The rebuild keeps the map's name and leaves out the group whose layer was turned
            // off.
            Assert.Equal("EW_910.mxd", app.Document.Title);
            Assert.Null(MapBuildTests.Group(app.MxDocument.FocusMap, "Leases"));
            Assert.NotNull(MapBuildTests.Group(app.MxDocument.FocusMap, "Wells"));
        }

        [Fact]
        public void ClipCutsTheSelectedLayerToTheMapBound()
        {
            ArcMapApplication app = TreeTests.OpenBuiltMap("EW#910");
            app.OpenDocument(SaveAsUpperCase(app));
            ILayer leases = MapBuildTests.Child(MapBuildTests.Group(app.MxDocument.FocusMap, "Leases"), "leases");
            app.MxDocument.Contents.SelectedItem = leases;
            Run(app, "CustomMenus.EgToolClip");
            // The clipped layer is inserted at the top of the map, index 0.
            IFeatureLayer clipped = (IFeatureLayer)app.MxDocument.FocusMap.get_Layer(0);
            Assert.Equal("leases_egClip", clipped.Name);
            Assert.False(leases.Visible);
            IEnvelope bound = ((IGeoDataset)clipped.FeatureClass).Extent;
            // The 1e-9 tolerance allows for rounding when the clipped extent falls on the block's
            // edge of x -91.0..-90.9, y 28.3..28.4.
            Assert.True(bound.XMin >= -91.0 - 1e-9 && bound.XMax <= -90.9 + 1e-9 && bound.YMin >= 28.3 - 1e-9 && bound.YMax <= 28.4 + 1e-9);

            // A layer of a geodatabase (Create Anno's) clipped twice: the second clip takes a new name.
            app.Click(app.FindCommandItem("{" + app.RegisteredIn("MxCommands").Single(t => t.Name == "testAnno").GUID + "}"));
            app.MxDocument.Contents.SelectedItem = MapBuildTests.Child(MapBuildTests.Group(app.MxDocument.FocusMap, "leaseBlockText_Anno"), "leaseBlockText_Anno");
            Run(app, "CustomMenus.EgToolClip");
            Run(app, "CustomMenus.EgToolClip");
            // The second clip finds the _egClip name taken and adds a number, giving _egClip1.
            Assert.Equal("leaseBlockText_Anno_egClip1", app.MxDocument.FocusMap.get_Layer(0).Name);
        }

        [Fact]
        public void UserDefaultsSavedAreLoadedBack()
        {
            ArcMapApplication app = TemplateTests.StartHost();
            EgLib lib = new EgLib();
            lib.SetEGLayerOn(E_EG_LAYER.eSHORELINES, true);
            Run(app, "CustomMenus.EgSaveSettingsAsDef");
            try
            {
                lib.SetEGLayerOn(E_EG_LAYER.eSHORELINES, false);
                Run(app, "CustomMenus.EgLoadUserDefSettings");
                Assert.True(lib.GetEGLayerOn(E_EG_LAYER.eSHORELINES));
                Assert.True(TreeChecked("Shorelines"));
            }
            finally
            {
                // Removes the saved defaults so that the file doesn't outlive the test.
                File.Delete(Path.Combine(TestEnv.Work, "Settings", "Default.mpi"));
            }
        }

        [Fact]
        public void LoadMapOpensAMapSavedElsewhereWithItsSettings()
        {
            ArcMapApplication app = TreeTests.OpenBuiltMap("EW#910");
            // A map handed on: its document with its .mpi beside it, under a name with a space.
            string mxd = Path.Combine(TestEnv.NewFolder("shared"), "Gulf 910.mxd");
            File.Copy(app.MxDocument.Path.Replace('\\', '/'), mxd);
            File.Copy(Path.Combine(TestEnv.Work, "savefiles", "EW_910.mpi"), Path.ChangeExtension(mxd, ".mpi"));
            app.NewDocument();
            Dialogs.ChooseFile(mxd, "Load Map");
            Run(app, "CustomMenus.EgLoadMap");
            // The settings file beside the map is taken into savefiles under the map's name with
            // the space made an underscore: "Gulf 910" becomes Gulf_910.mpi.
            Assert.True(File.Exists(Path.Combine(TestEnv.Work, "savefiles", "Gulf_910.mpi")));
            Assert.Equal(EgAppExt.E_TEMPLATE_LEVEL.eInspect, TemplateTests.Ext(app).TempLevel);
            Assert.NotNull(MapBuildTests.Group(app.MxDocument.FocusMap, "Leases"));
        }

        [Fact]
        public void MapPropertiesBuildTheMapAnewForTheBoundsAndScaleGiven()
        {
            ArcMapApplication app = TreeTests.OpenBuiltMap("EW#910");
            // The six answers fill the dialog's fields in order. The bound given is the lower-left
            // quarter of block 910, so a full extent below y 28.4 and x -90.9 shows the map was
            // built anew for it.
            Dialogs.Answer("Map Properties - EW_910", "28.3", "-91.0", "28.35", "-90.95", "1000", "1");
            Run(app, "CustomMenus.EgMapProperties");
            Assert.Equal("EW_910.mxd", app.Document.Title);
            Assert.Equal(1000, TemplateTests.Ext(app).SettingsManager.MapBounds.Scale);
            IEnvelope extent = ((IActiveView)app.MxDocument.FocusMap).FullExtent;
            Assert.True(extent.YMax < 28.4 && extent.XMax < -90.9);
        }

        [Fact]
        public void ReferenceScaleIsClearedOnTheBuiltMap()
        {
            ArcMapApplication app = TreeTests.OpenBuiltMap("EW#910");
            // The built map has a reference scale set, so clearing it is a visible change.
            Assert.NotEqual(0, app.MxDocument.FocusMap.ReferenceScale);
            Run(app, "CustomMenus.EgReferenceScaleClear");
            Assert.Equal(0, app.MxDocument.FocusMap.ReferenceScale);
        }

        [Fact]
        public void ResetSettingsPutsTheStartSettingsBackInTheTree()
        {
            ArcMapApplication app = TemplateTests.StartHost();
            EgLib lib = new EgLib();
            lib.SetEGLayerOn(E_EG_LAYER.eLEASES, false);
            // Updates the tree first so that it shows Leases unchecked; the reset must then check
            // it again.
            DockWin.m_dockTreeview.UpdateTree();
            Run(app, "CustomMenus.EgResetSettings");
            Assert.True(lib.GetEGLayerOn(E_EG_LAYER.eLEASES));
            Assert.True(TreeChecked("Leases"));
        }

        [Fact]
        public void HelpContentsOpensTheHelpFileOfTheHomeFolderAtItsTopic()
        {
            ArcMapApplication app = TemplateTests.StartHost();
            // The help viewer is told the file and topic; here it writes them down.
            string said = Path.Combine(TestEnv.NewFolder("help"), "said.txt");
            string viewer = Path.ChangeExtension(said, ".sh");
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$1\" > '" + said + "'\n");
            // File.WriteAllText does not set the execute bit, which the viewer script needs to
            // run.
            System.Diagnostics.Process.Start("chmod", "+x '" + viewer + "'").WaitForExit();
            string before = System.Environment.GetEnvironmentVariable("MONO_HELP_VIEWER");
            System.Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
            try
            {
                Run(app, "CustomMenus.EgHelpContents");
                // The viewer runs as a separate process, so the file is polled for up to 100 × 50
                // ms = 5 s.
                for (int i = 0; i < 100 && !File.Exists(said); i++)
                    System.Threading.Thread.Sleep(50);
                Assert.Equal(Path.Combine(TestEnv.Home, "Help", "IntGIS.chm") + "::/hlp18pc.htm", File.ReadAllText(said).Trim());
            }
            finally
            {
                // Restores the variable, which is process-wide, so later tests get the viewer they
                // had before.
                System.Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", before);
            }
        }
    }
}
