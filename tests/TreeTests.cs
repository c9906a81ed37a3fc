using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArcMap;
using CybeVex;
using EgDockTreeView;
using EgExtensionCommon;
using EgWrapper;
using ESRI.ArcGIS.Carto;
using Xunit;

namespace Tests
{
    // Part 002: the layer tree, docked at the host's start, turning a layer of the open map on and off and
    // rebuilding it.
    public class TreeTests
    {
        /// <summary>
        /// A map built as a pick builds it: the engine extracts the block, CybeVex builds the document,
        /// the host opens it and the level is the built map's.
        /// </summary>
        public static ArcMapApplication OpenBuiltMap(string key)
        {
            return OpenBuiltMap(TemplateTests.StartHost(), key);
        }

        public static ArcMapApplication OpenBuiltMap(ArcMapApplication app, string key)
        {
            EgLib lib = new EgLib();
            lib.SetAppPointer(app);
            Assert.True(lib.Inspect(key.ToCharArray(), false));
            MapBuildTests.BuildAndOpen(app);
            ((EgAppExt)app.FindExtensionByCLSID(new EgAppExt().ID)).TempLevel = EgAppExt.E_TEMPLATE_LEVEL.eInspect;
            return app;
        }

        public static TreeNode Node(EgTreeView tree, string caption)
        {
            return tree.treeView1.Nodes.Find(caption, true).FirstOrDefault() ?? Flatten(tree.treeView1.Nodes).First(n => n.Text == caption);
        }

        private static System.Collections.Generic.IEnumerable<TreeNode> Flatten(TreeNodeCollection nodes)
        {
            foreach (TreeNode n in nodes)
            {
                yield return n;
                foreach (TreeNode c in Flatten(n.Nodes))
                    yield return c;
            }
        }

        // A left click on the node's checkbox, which has toggled it.
        private static void ClickCheckbox(EgTreeView tree, TreeNode node, bool check)
        {
            node.Checked = check;
            tree.treeView1_NodeMouseClick(tree.treeView1, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0));
        }

        [Fact]
        public void LayerTurnsOnAndOffAndRebuildsThroughTheTree()
        {
            ArcMapApplication app = OpenBuiltMap("EW#910");
            EgTreeView tree = DockWin.m_dockTreeview;
            IMap map = app.MxDocument.FocusMap;

            // Off hides the layer's group; on shows it again.
            TreeNode leases = Node(tree, "Leases");
            Assert.True(leases.Checked);
            ClickCheckbox(tree, leases, false);
            Assert.False(MapBuildTests.Group(map, "Leases").Visible);
            ClickCheckbox(tree, leases, true);
            Assert.True(MapBuildTests.Group(map, "Leases").Visible);

            // A layer that is off and not in the map is extracted and built into it.
            Assert.Null(MapBuildTests.Group(map, "Water Depth"));
            ClickCheckbox(tree, Node(tree, "Water Depth"), true);
            Assert.True(((ICompositeLayer)MapBuildTests.Group(map, "Water Depth")).Count > 0);

            // Rebuild, from the layer's menu, extracts the layer anew and builds its group anew.
            string shp = System.IO.Path.Combine(TestEnv.Work, "MXD Files", "Shapefiles_EW_910", "leases.shp");
            ILayer before = MapBuildTests.Child(MapBuildTests.Group(map, "Leases"), "leases");
            System.IO.File.Delete(shp);
            MenuItem(tree, leases, "Rebuild");
            Assert.True(System.IO.File.Exists(shp));
            Assert.NotSame(before, MapBuildTests.Child(MapBuildTests.Group(map, "Leases"), "leases"));
        }

        [Fact]
        public void LayerTurnedOnInAMapOpenedAfterAnotherGoesIntoThatMapsGroup()
        {
            // File > Open of one built map, then of another: each gets the layer into a group of its own.
            ArcMapApplication app = OpenBuiltMap(OpenBuiltMap("EW#910"), "EW#912");
            foreach (string name in new[] { "EW_910", "EW_912" })
            {
                app.OpenDocument(System.IO.Path.Combine(TestEnv.Work, "MXD Files", name + ".mxd"));
                ClickCheckbox(DockWin.m_dockTreeview, Node(DockWin.m_dockTreeview, "Water Depth"), true);
            }
            IFeatureLayer depth = MapBuildTests.Child(MapBuildTests.Group(app.MxDocument.FocusMap, "Water Depth"), "water_depth");
            ESRI.ArcGIS.Geodatabase.IDataset shp = (ESRI.ArcGIS.Geodatabase.IDataset)depth.FeatureClass;
            Assert.EndsWith("Shapefiles_EW_912", shp.Workspace.PathName);
        }

        // A right click on the node, then a click on the item of its menu.
        private static void MenuItem(EgTreeView tree, TreeNode node, string text)
        {
            tree.treeView1_NodeMouseClick(tree.treeView1, new TreeNodeMouseClickEventArgs(node, MouseButtons.Right, 1, 0, 0));
            ToolStripItem item = tree.treeView1.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text.Contains(text));
            Assert.True(item.Enabled);
            tree.treeView1.ContextMenuStrip.Close();
            typeof(ToolStripItem).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(item, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
        }

        [Fact]
        public void ConfigurationOfALayerRebuildsItWithTheNewSettings()
        {
            ArcMapApplication app = OpenBuiltMap("EW#910");
            Dialogs.When("Leases Settings", form =>
            {
                Label label = Dialogs.Controls(form).OfType<Label>().First(l => l.Text == "Default\\Set1\\FILL_COLOR");
                label.Parent.Controls.OfType<TextBox>().First(b => b.Top == label.Top - 3).Text = "3";
                form.DialogResult = DialogResult.OK;
            });
            MenuItem(DockWin.m_dockTreeview, Node(DockWin.m_dockTreeview, "Leases"), "Configuration");
            ILayer leases = MapBuildTests.Child(MapBuildTests.Group(app.MxDocument.FocusMap, "Leases"), "leases");
            ESRI.ArcGIS.Display.ISimpleFillSymbol fill = (ESRI.ArcGIS.Display.ISimpleFillSymbol)((ISimpleRenderer)((IGeoFeatureLayer)leases).Renderer).Symbol;
            Assert.Equal(SysaRix.EgColor.GetRGBColor(3).RGB, fill.Color.RGB);
        }

        [Fact]
        public void LayerTurnedOnInAnExternalMapIsExtractedForTheBoundsTheUserEnters()
        {
            ArcMapApplication app = OpenBuiltMap("42001");
            TreeNode culture = Node(DockWin.m_dockTreeview, "Land Culture");
            ClickCheckbox(DockWin.m_dockTreeview, culture, true);
            string external = System.IO.Path.Combine(TestEnv.Work, "MXD Files", "External_Tree.mxd");
            System.IO.File.Copy(System.IO.Path.Combine(TestEnv.Work, "MXD Files", "42001.mxd"), external, true);
            app.OpenDocument(external);
            Dialogs.When(f => f is ExternalMapBoundChooser, form =>
            {
                ((ExternalMapBoundChooser)form).radioUser.Checked = true;
                form.DialogResult = DialogResult.OK;
            });
            // A typo keeps the bounds form open and says so; the bounds put right are taken.
            string said = null;
            Dialogs.When(f => f is ExternalMapUserBound, form =>
            {
                Dialogs.Ok("External Map Bounds", text =>
                {
                    said = text;
                    Dialogs.Answer("External Map Bounds", "28.3", "-91.0", "28.4", "-90.9");
                });
                Dialogs.Answer("External Map Bounds", "28.3-91.0", "-91.0", "28.4", "-90.9");
            });
            // The onshore layer the tree left on is still on: a click that doesn't toggle it does nothing.
            ClickCheckbox(DockWin.m_dockTreeview, culture, true);
            Assert.Null(said);
            TreeNode leases = Node(DockWin.m_dockTreeview, "Leases");
            ClickCheckbox(DockWin.m_dockTreeview, leases, false);
            ClickCheckbox(DockWin.m_dockTreeview, leases, true);
            Assert.Equal("'28.3-91.0' is not a number.", said);
            IMap map = app.MxDocument.FocusMap;
            ILayer added = Enumerable.Range(0, map.LayerCount).Select(i => map.get_Layer(i)).First(l => l.Name.StartsWith("Eg Leases"));
            Assert.True(((ICompositeLayer)added).Count > 0);
        }
    }
}
