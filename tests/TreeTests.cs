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
            ArcMapApplication app = TemplateTests.StartHost();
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
            Assert.Same(app, tree.CurrApp);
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

            // Rebuild, from the layer's menu, builds its group anew.
            tree.treeView1_NodeMouseClick(tree.treeView1, new TreeNodeMouseClickEventArgs(leases, MouseButtons.Right, 1, 0, 0));
            ToolStripItem rebuild = tree.treeView1.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text.Contains("Rebuild"));
            Assert.True(rebuild.Enabled);
            tree.treeView1.ContextMenuStrip.Close();
            typeof(ToolStripItem).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(rebuild, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
            Assert.True(((ICompositeLayer)MapBuildTests.Group(map, "Leases")).Count > 0);
        }
    }
}
