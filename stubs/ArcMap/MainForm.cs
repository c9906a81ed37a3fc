// Stand-in for ArcMap's main window, which can't be had here: the root-level menus and the toolbars
// that the parts register, a Commands menu with every registered command by category (as ArcMap's
// Customize dialog lets a user put any command on a bar), the table of contents, the map view whose
// mouse goes to the current tool, and the docked windows.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;

namespace ArcMap
{
    public class MainForm : Form
    {
        private readonly ArcMapApplication m_app;
        private readonly MenuStrip m_menu = new MenuStrip();
        private readonly ToolStripPanel m_toolbars = new ToolStripPanel { Dock = DockStyle.Top };
        private readonly TreeView m_contents = new TreeView { Dock = DockStyle.Left, Width = 220, CheckBoxes = true, HideSelection = false };
        private readonly MapView m_mapView;
        private readonly Panel m_dock = new Panel { Dock = DockStyle.Right, Width = 240 };
        private readonly StatusStrip m_status = new StatusStrip();
        private readonly Timer m_poll = new Timer { Interval = 500 };
        private readonly List<KeyValuePair<ToolStripItem, CommandItem>> m_items = new List<KeyValuePair<ToolStripItem, CommandItem>>();
        private bool m_bFilling;

        public MainForm(ArcMapApplication app)
        {
            m_app = app;
            m_app.MainWindow = this;
            Text = "ArcMap";
            Size = new Size(1200, 800);
            m_mapView = new MapView(app) { Dock = DockStyle.Fill };

            Controls.Add(m_mapView);
            Controls.Add(new Splitter { Dock = DockStyle.Right });
            Controls.Add(m_dock);
            Controls.Add(new Splitter { Dock = DockStyle.Left });
            Controls.Add(m_contents);
            Controls.Add(m_toolbars);
            Controls.Add(m_menu);
            Controls.Add(m_status);
            MainMenuStrip = m_menu;

            BuildMenus();
            BuildToolbars();
            DockWindows();

            m_contents.AfterCheck += OnLayerChecked;
            // The map's root node has no Tag, so selecting it sets SelectedItem to null in this
            // stub, unlike ArcMap, where selecting a data frame makes the map the selected item.
            m_contents.AfterSelect += delegate { m_app.MxDocument.Contents.SelectedItem = m_contents.SelectedNode == null ? null : m_contents.SelectedNode.Tag; };
            m_app.MxDocument.Changed += delegate { FillContents(); m_mapView.Attach(); UpdateTitle(); };
            m_app.CurrentToolChanged += delegate { m_mapView.UpdateCursor(); };
            m_poll.Tick += delegate { PollItems(); };
            m_poll.Start();
            FillContents();
            m_mapView.Attach();
            UpdateTitle();
        }

        private void UpdateTitle()
        {
            Text = m_app.MxDocument.Title + " - ArcMap";
        }

        private void BuildMenus()
        {
            ToolStripMenuItem file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("&New", null, delegate { m_app.NewDocument(); });
            file.DropDownItems.Add("&Open...", null, delegate
            {
                using (OpenFileDialog dialog = new OpenFileDialog { Filter = "ArcMap Documents (*.mxd)|*.mxd" })
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        m_app.OpenDocument(dialog.FileName);
            });
            file.DropDownItems.Add("&Save", null, delegate { m_app.SaveDocument(); });
            file.DropDownItems.Add("Save &As...", null, delegate { m_app.SaveAsDocument(null, false); });
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add("E&xit", null, delegate { Close(); });
            m_menu.Items.Add(file);

            ToolStripMenuItem view = new ToolStripMenuItem("&View");
            view.DropDownItems.Add("&Full Extent", null, delegate { m_app.MxDocument.Map.Extent = m_app.MxDocument.Map.FullExtent; m_app.MxDocument.Map.Refresh(); });
            m_menu.Items.Add(view);

            ToolStripMenuItem customize = new ToolStripMenuItem("&Customize");
            customize.DropDownItems.Add("&Extensions...", null, delegate
            {
                using (ExtensionsDialog dialog = new ExtensionsDialog(m_app))
                    dialog.ShowDialog(this);
            });
            m_menu.Items.Add(customize);

            foreach (Type type in m_app.RegisteredIn("MxCommandBars"))
            {
                IMenuDef menu = m_app.GetComponent(type) as IMenuDef;
                if (menu is IRootLevelMenu)
                    m_menu.Items.Add(MakeMenu(menu));
            }

            ToolStripMenuItem commands = new ToolStripMenuItem("&Commands");
            foreach (IGrouping<string, Type> category in m_app.RegisteredIn("MxCommands")
                     .GroupBy(t => ((ICommand)m_app.GetComponent(t)).Category ?? "").OrderBy(g => g.Key))
            {
                ToolStripMenuItem sub = new ToolStripMenuItem(category.Key == "" ? "[No Category]" : category.Key);
                foreach (Type type in category)
                    sub.DropDownItems.Add(MakeCommandItem(new CommandItem(type, m_app.GetComponent(type)), false));
                commands.DropDownItems.Add(sub);
            }
            m_menu.Items.Add(commands);
        }

        private ToolStripMenuItem MakeMenu(IMenuDef menu)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(menu.Caption);
            foreach (KeyValuePair<Type, bool> entry in m_app.BarItems(menu))
            {
                if (entry.Value && item.DropDownItems.Count > 0)
                    item.DropDownItems.Add(new ToolStripSeparator());
                object component = m_app.GetComponent(entry.Key);
                if (component is IMenuDef)
                    item.DropDownItems.Add(MakeMenu((IMenuDef)component));
                else if (component is ICommand)
                    item.DropDownItems.Add(MakeCommandItem(new CommandItem(entry.Key, component), false));
            }
            item.DropDownOpening += delegate { PollItems(); };
            return item;
        }

        private ToolStripItem MakeCommandItem(CommandItem command, bool onToolbar)
        {
            ICommand cmd = (ICommand)command.Command;
            ToolStripItem item;
            if (onToolbar)
            {
                // Toolbar commands show as text-only buttons labelled with their Caption; the
                // command's Bitmap property is never read here, unlike ArcMap, which draws each
                // command's bitmap on its toolbar button.
                item = new ToolStripButton(cmd.Caption) { ToolTipText = cmd.Tooltip, DisplayStyle = ToolStripItemDisplayStyle.Text };
            }
            else
            {
                item = new ToolStripMenuItem(cmd.Caption) { ToolTipText = cmd.Message };
            }
            item.Click += delegate { Run(command); };
            m_items.Add(new KeyValuePair<ToolStripItem, CommandItem>(item, command));
            return item;
        }

        private void Run(CommandItem command)
        {
            try
            {
                m_app.Click(command);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.ToString(), ((ICommand)command.Command).Caption);
            }
            PollItems();
        }

        private void BuildToolbars()
        {
            foreach (Type type in m_app.RegisteredIn("MxCommandBars"))
            {
                IToolBarDef bar = m_app.GetComponent(type) as IToolBarDef;
                if (bar == null)
                    continue;
                ToolStrip strip = new ToolStrip { Text = bar.Caption };
                foreach (KeyValuePair<Type, bool> entry in m_app.BarItems(bar))
                {
                    Type itemType = entry.Key;
                    if (entry.Value && strip.Items.Count > 0)
                        strip.Items.Add(new ToolStripSeparator());
                    object component = m_app.GetComponent(itemType);
                    if (component is IMenuDef)
                    {
                        ToolStripMenuItem menu = MakeMenu((IMenuDef)component);
                        ToolStripDropDownButton drop = new ToolStripDropDownButton(menu.Text);
                        drop.DropDownItems.AddRange(menu.DropDownItems.Cast<ToolStripItem>().ToArray());
                        drop.DropDownOpening += delegate { PollItems(); };
                        strip.Items.Add(drop);
                    }
                    else if (component is ICommand)
                    {
                        strip.Items.Add(MakeCommandItem(new CommandItem(itemType, component), true));
                    }
                }
                m_toolbars.Join(strip, m_toolbars.Rows.Length);
            }
        }

        private void DockWindows()
        {
            foreach (Type type in m_app.RegisteredIn("MxDockableWindows"))
            {
                IDockableWindowDef window = (IDockableWindowDef)m_app.GetComponent(type);
                Control control = window.UserData as Control ?? Control.FromHandle(new IntPtr(window.ChildHWND));
                if (control == null)
                    continue;
                Form form = control as Form;
                if (form != null)
                {
                    form.TopLevel = false;
                    form.FormBorderStyle = FormBorderStyle.None;
                }
                GroupBox box = new GroupBox { Text = window.Caption, Dock = DockStyle.Fill };
                control.Dock = DockStyle.Fill;
                box.Controls.Add(control);
                m_dock.Controls.Add(box);
                control.Show();
            }
        }

        private void PollItems()
        {
            foreach (KeyValuePair<ToolStripItem, CommandItem> pair in m_items)
            {
                ICommand cmd = (ICommand)pair.Value.Command;
                try
                {
                    pair.Key.Enabled = cmd.Enabled;
                    bool current = m_app.CurrentTool == null ? false : ((CommandItem)m_app.CurrentTool).Type == pair.Value.Type;
                    if (pair.Key is ToolStripButton)
                        ((ToolStripButton)pair.Key).Checked = cmd.Checked || current;
                    else if (pair.Key is ToolStripMenuItem)
                        ((ToolStripMenuItem)pair.Key).Checked = cmd.Checked;
                }
                catch (Exception)
                {
                    pair.Key.Enabled = false;
                }
            }
        }

        private void FillContents()
        {
            m_bFilling = true;
            m_contents.BeginUpdate();
            m_contents.Nodes.Clear();
            MapClass map = m_app.MxDocument.Map;
            TreeNode root = new TreeNode(map.Name) { Checked = true };
            for (int i = 0; i < map.LayerCount; i++)
                root.Nodes.Add(LayerNode(map.get_Layer(i)));
            m_contents.Nodes.Add(root);
            root.Expand();
            m_contents.EndUpdate();
            m_bFilling = false;
        }

        private static TreeNode LayerNode(ILayer layer)
        {
            TreeNode node = new TreeNode(layer.Name) { Tag = layer, Checked = layer.Visible };
            ICompositeLayer group = layer as ICompositeLayer;
            if (group != null)
            {
                for (int i = 0; i < group.Count; i++)
                    node.Nodes.Add(LayerNode(group.get_Layer(i)));
                if (((IGroupLayer)layer).Expanded)
                    node.Expand();
            }
            return node;
        }

        private void OnLayerChecked(object sender, TreeViewEventArgs e)
        {
            ILayer layer = e.Node.Tag as ILayer;
            if (m_bFilling || layer == null)
                return;
            layer.Visible = e.Node.Checked;
            m_app.MxDocument.Map.Refresh();
        }
    }

    /// <summary>
    /// The map view: draws the focus map and sends its mouse to the current tool.
    /// </summary>
    public class MapView : Control
    {
        private readonly ArcMapApplication m_app;
        private MapClass m_map;

        public MapView(ArcMapApplication app)
        {
            m_app = app;
            DoubleBuffered = true;
            BackColor = Color.White;
        }

        /// <summary>
        /// Shows the document's current focus map.
        /// </summary>
        public void Attach()
        {
            MapClass map = m_app.MxDocument.Map;
            if (map != m_map)
            {
                if (m_map != null)
                {
                    m_map.Refreshed -= OnRefreshed;
                    m_map.ContentsChangedEvent -= OnContentsChanged;
                    m_map.Display.Control = null;
                }
                m_map = map;
                m_map.Refreshed += OnRefreshed;
                m_map.ContentsChangedEvent += OnContentsChanged;
                m_map.Display.Control = this;
            }
            SetFrame();
            Invalidate();
        }

        public void UpdateCursor()
        {
            // Any BaseTool gets the cross cursor and every other current tool gets the default
            // one; the tool's own Cursor property is ignored, unlike ArcMap, which shows the
            // cursor the current tool's Cursor property returns.
            Cursor = m_app.Tool is BaseTool ? Cursors.Cross : Cursors.Default;
        }

        private void OnRefreshed(object sender, EventArgs e)
        {
            Invalidate();
        }

        // ArcMap refills its contents and redraws when a map's layers change.
        private void OnContentsChanged(object sender, EventArgs e)
        {
            m_app.MxDocument.UpdateContents();
        }

        private void SetFrame()
        {
            if (m_map != null)
                ((DisplayTransformation)m_map.ScreenDisplay.DisplayTransformation).SetDeviceFrame(ClientSize.Width, ClientSize.Height);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            SetFrame();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_map == null)
                return;
            if (m_map.Extent.IsEmpty)
                m_map.Extent = m_map.FullExtent;
            MapRenderer.Draw(m_map, e.Graphics, (DisplayTransformation)m_map.ScreenDisplay.DisplayTransformation, 1);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (m_map == null || m_map.Extent.IsEmpty)
                return;
            ESRI.ArcGIS.Geometry.IEnvelope env = m_map.Extent;
            env.Expand(e.Delta > 0 ? 0.8 : 1.25, e.Delta > 0 ? 0.8 : 1.25, true);
            m_map.Extent = env;
            Invalidate();
        }

        private static int ButtonOf(MouseButtons b)
        {
            return (b & MouseButtons.Left) != 0 ? 1 : (b & MouseButtons.Right) != 0 ? 2 : (b & MouseButtons.Middle) != 0 ? 4 : 0;
        }

        private static int ShiftOf()
        {
            return ((ModifierKeys & Keys.Shift) != 0 ? 1 : 0) | ((ModifierKeys & Keys.Control) != 0 ? 2 : 0) | ((ModifierKeys & Keys.Alt) != 0 ? 4 : 0);
        }

        // A tool's mouse-down may track the mouse (a rubber band) until the button comes up; that
        // mouse-up goes to the tool after its mouse-down is done, as ArcMap delivers them in turn.
        private bool m_bInMouseDown;
        private MouseEventArgs m_pendingUp;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (m_app.Tool == null)
                return;
            m_bInMouseDown = true;
            try
            {
                Guard(() => m_app.Tool.OnMouseDown(ButtonOf(e.Button), ShiftOf(), e.X, e.Y));
            }
            finally
            {
                m_bInMouseDown = false;
            }
            if (m_pendingUp != null)
            {
                MouseEventArgs up = m_pendingUp;
                m_pendingUp = null;
                OnMouseUp(up);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_app.Tool != null)
                Guard(() => m_app.Tool.OnMouseMove(ButtonOf(e.Button), ShiftOf(), e.X, e.Y));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (m_bInMouseDown)
            {
                m_pendingUp = e;
                return;
            }
            base.OnMouseUp(e);
            if (m_app.Tool != null)
                Guard(() => m_app.Tool.OnMouseUp(ButtonOf(e.Button), ShiftOf(), e.X, e.Y));
        }

        private void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.ToString(), "Tool");
            }
        }
    }
}
