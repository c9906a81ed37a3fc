/*
 * Tests that drive the map-template toolbar through a host started in-process. Each test opens a
 * template, sends the pick tool clicks given in map coordinates, and checks the built map's name,
 * document title, template level and reference scale. The host's extension holds the state the
 * tests read and set, such as TempLevel, TempType and MapBounds. Dialogs answers modal forms by
 * polling the open forms on a timer, so an answer must be registered before the command that shows
 * its form.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ArcMap;
using EgExtensionCommon;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using Xunit;

namespace Tests
{
    // Part 003: the template maps, the pick tools that build a map and the list report, as the toolbar runs them.
    public class TemplateTests
    {
        public static ArcMapApplication StartHost()
        {
            SysaRix.EgColor.LoadFile("");
            return TestEnv.StartHost();
        }

        public static CommandItem Command(ArcMapApplication app, string progID)
        {
            return app.FindCommandItem(progID);
        }

        public static EgAppExt Ext(ArcMapApplication app)
        {
            // A new EgAppExt is made only to read its ID. The instance returned is the one the
            // host holds, whose state the tests check.
            return (EgAppExt)app.FindExtensionByCLSID(new EgAppExt().ID);
        }

        /// <summary>
        /// A mouse click of the current tool on the map at the point, as the map view sends it.
        /// </summary>
        internal static void ClickAt(ArcMapApplication app, double x, double y)
        {
            IPoint p = new PointClass();
            p.PutCoords(x, y);
            int px, py;
            ((IActiveView)app.MxDocument.FocusMap).ScreenDisplay.DisplayTransformation.FromMapPoint(p, out px, out py);
            // A down and an up at the same pixel make a click with no drag; button 1 with shift 0
            // is a plain left click.
            app.Tool.OnMouseDown(1, 0, px, py);
            app.Tool.OnMouseUp(1, 0, px, py);
        }

        internal static void OpenTemplate(ArcMapApplication app, string progID)
        {
            app.Click(Command(app, progID));
            // The template sets the pick tool after a pause; the user's next click goes to it.
            app.CurrentTool = Command(app, "EgMapTemplate.PickOneButton");
        }

        [Fact]
        public void EachTemplateOpensItsMapAndLayer()
        {
            ArcMapApplication app = StartHost();
            // Each row holds the template's command ProgID and the map name it opens; the document
            // title is that name plus ".mxd".
            foreach (string[] t in new[] { new[] { "EgMapTemplate.WestCentralTemplate", "westcentgom_2", "W_C_TEMPLATE" },
                                           new[] { "EgMapTemplate.EastTemplate", "eastgom", "EAST_GOM_TEMPLATE" },
                                           new[] { "EgMapTemplate.GulfMexicoTemplate", "index_gom", "GOM_TEMPLATE" },
                                           new[] { "EgMapTemplate.EgUSAtemplate", "EG_USA", "USA" } })
            {
                app.Click(Command(app, t[0]));
                IMap map = app.MxDocument.FocusMap;
                Assert.Equal(t[1], map.Name);
                Assert.Equal(t[1] + ".mxd", app.Document.Title);
                Assert.Equal(1, map.LayerCount);
                Assert.Equal(EgAppExt.E_TEMPLATE_LEVEL.eTemplate, Ext(app).TempLevel);
            }
            // The rows run in order, so TempType is set by the last template opened, the USA one.
            Assert.Equal(EgAppExt.E_Template_Type.eUSAONSHORE, Ext(app).TempType);
        }

        [Fact]
        public void OnePickOfAnAreaAndABlockBuildsTheBlocksMap()
        {
            ArcMapApplication app = StartHost();
            OpenTemplate(app, "EgMapTemplate.WestCentralTemplate");
            // The first pick, on an area of the template, takes the level from eTemplate down to
            // eConcession.
            ClickAt(app, -90.75, 28.4);
            // The area's blocks replace the template.
            Assert.Equal(EgAppExt.E_TEMPLATE_LEVEL.eConcession, Ext(app).TempLevel);
            Assert.Equal(20, ((ESRI.ArcGIS.Geodatabase.ShapefileFeatureClass)((IFeatureLayer)app.MxDocument.FocusMap.get_Layer(0)).FeatureClass).Features.Count);
            // This is set before the second pick so the map that pick builds is a metre map.
            Ext(app).SettingsManager.MapBounds.FeetMap = false;
            ClickAt(app, -90.95, 28.35);
            Assert.Equal("EW_910.mxd", app.Document.Title);
            Assert.Equal(EgAppExt.E_TEMPLATE_LEVEL.eInspect, Ext(app).TempLevel);
            Assert.NotNull(MapBuildTests.Group(app.MxDocument.FocusMap, "Leases"));
            // A metre map is shown at its reference scale.
            AssertShownAtReferenceScale(app);
        }

        [Fact]
        public void SeveralPicksBuildOneMapOfAllOfThem()
        {
            ArcMapApplication app = StartHost();
            OpenTemplate(app, "EgMapTemplate.WestCentralTemplate");
            // This replaces the single-pick tool that OpenTemplate set, so clicks are gathered
            // until STOP PICKING.
            app.CurrentTool = Command(app, "EgMapTemplate.PickMultipleButton");
            // STOP PICKING with nothing picked leaves the template as it is.
            app.Click(Command(app, "EgMapTemplate.StopPickingButton"));
            Assert.Equal("westcentgom_2", app.MxDocument.FocusMap.Name);
            Assert.Equal(1, app.MxDocument.FocusMap.LayerCount);
            ClickAt(app, -90.75, 28.4);
            ClickAt(app, -91.05, 28.8);
            app.Click(Command(app, "EgMapTemplate.StopPickingButton"));
            // The two picked areas give two layers in one map.
            Assert.Equal(2, app.MxDocument.FocusMap.LayerCount);
            app.CurrentTool = Command(app, "EgMapTemplate.PickMultipleButton");
            ClickAt(app, -90.95, 28.35);
            ClickAt(app, -91.25, 28.95);
            // A metre map is shown at its reference scale, set as soon as the map is built.
            Ext(app).SettingsManager.MapBounds.FeetMap = false;
            app.Click(Command(app, "EgMapTemplate.StopPickingButton"));
            // The built map's title joins the names of both picked blocks.
            Assert.Equal("EW_910_SS_200.mxd", app.Document.Title);
            AssertShownAtReferenceScale(app);
        }

        private static void AssertShownAtReferenceScale(ArcMapApplication app)
        {
            IMap map = app.MxDocument.FocusMap;
            // The reference scale is the settings' Scale times 12; for example, a Scale of 2000
            // gives 24000.
            Assert.Equal(Ext(app).SettingsManager.MapBounds.Scale * 12, map.ReferenceScale);
            // The map scale may differ from the reference scale by up to 1 percent, which allows
            // for rounding in the display.
            Assert.InRange(map.MapScale / map.ReferenceScale, 0.99, 1.01);
        }

        [Fact]
        public void DraggedWindowBuildsTheMapOfTheWindow()
        {
            ArcMapApplication app = StartHost();
            OpenTemplate(app, "EgMapTemplate.WestCentralTemplate");
            app.CurrentTool = Command(app, "EgMapTemplate.PickByWindowButton");
            IActiveView view = (IActiveView)app.MxDocument.FocusMap;
            IPoint ll = new PointClass(), ur = new PointClass();
            ll.PutCoords(-91.0, 28.3);
            ur.PutCoords(-90.9, 28.4);
            int x0, y0, x1, y1;
            // Screen y grows downward, so the lower-left map corner gives the bottom pixel row y1
            // and the upper-right corner gives the top row y0.
            view.ScreenDisplay.DisplayTransformation.FromMapPoint(ll, out x0, out y1);
            view.ScreenDisplay.DisplayTransformation.FromMapPoint(ur, out x1, out y0);
            ((ScreenDisplay)view.ScreenDisplay).PendingDrag = System.Drawing.Rectangle.FromLTRB(x0, y0, x1, y1);
            Ext(app).SettingsManager.MapBounds.FeetMap = false;
            app.Tool.OnMouseDown(1, 0, x0, y0);
            // The reference scale is already set after the mouse-down, before the mouse-up.
            AssertShownAtReferenceScale(app);
            // The mouse-up that ends the drag shows the user no message.
            string shown = null;
            // The watcher records the text of any matching message box shown during the mouse-up.
            // Leaving the using block disposes it, so it cannot catch a later box.
            using (Dialogs.Ok("", text => shown = text))
                app.Tool.OnMouseUp(1, 0, x1, y1);
            Assert.Null(shown);
            Assert.StartsWith("Window_", app.Document.Title);
            IEnvelope extent = ((IActiveView)app.MxDocument.FocusMap).FullExtent;
            // The full extent must cover the dragged longitudes, -91.0 to -90.9, with a margin of
            // 0.01.
            Assert.True(extent.XMin < -90.99 && extent.XMax > -90.91);
        }

        [Fact]
        public void CustomMapIsBuiltForTheBoundsTheUserGives()
        {
            ArcMapApplication app = StartHost();
            OpenTemplate(app, "EgMapTemplate.WestCentralTemplate");
            // The form is modal, so its answer is registered before the click. The values fill its
            // boxes from the top down.
            Dialogs.Answer("Custom Map", "28.3", "-91.0", "28.4", "-90.9");
            // A metre map gets its reference scale as soon as it is built.
            Ext(app).SettingsManager.MapBounds.FeetMap = false;
            app.Click(Command(app, "EgMapTemplate.PickCustom"));
            Assert.Equal(Ext(app).SettingsManager.MapBounds.Scale * 12, app.MxDocument.FocusMap.ReferenceScale);
            Assert.StartsWith("Custom_", app.Document.Title);
            Assert.NotNull(MapBuildTests.Group(app.MxDocument.FocusMap, "Leases"));
        }

        [Fact]
        public void ListReportShowsTheWellUnderTheClick()
        {
            // This is a built block map, not a template.
            ArcMapApplication app = TreeTests.OpenBuiltMap("EW#910");
            app.CurrentTool = Command(app, "EgMapTemplate.EgListReport");
            ESRI.ArcGIS.Geodatabase.ShapefileFeatureClass wells = (ESRI.ArcGIS.Geodatabase.ShapefileFeatureClass)MapBuildTests.Child(
                MapBuildTests.Group(app.MxDocument.FocusMap, "Wells"), "wells").FeatureClass;
            ESRI.ArcGIS.Geodatabase.ShapefileFeature well = wells.Features[0];
            IEnvelope e = well.Shape.Envelope;
            // When the well's shape is a point, the corner of its envelope is the well itself.
            ClickAt(app, e.XMin, e.YMin);
            // If more than one report is open, the one opened last is taken.
            Form report = Application.OpenForms.Cast<Form>().Last(f => f.Name == "EgLibListReport");
            ListView rows = (ListView)report.Controls.Find("listReport", true)[0];
            // The row may hold the well number in any of its columns.
            Assert.Contains(rows.Items.Cast<ListViewItem>(), i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Any(s => s.Text == well.GetValue("WellNum").ToString()));
            report.Close();
        }
    }

    /// <summary>
    /// Answers the next modal dialog as a user would: from inside its message loop, as soon as it shows.
    /// </summary>
    public static class Dialogs
    {
        public static void Answer(string title, params string[] values)
        {
            // File dialogs and message boxes that share the title are left for ChooseFile and Ok.
            When(f => f.Text == title && !IsFileDialog(f) && !IsMessageBox(f), form =>
            {
                // The boxes are sorted by Top, so values go to them from the top down. The values
                // must not outnumber the boxes.
                Control[] inputs = Controls(form).Where(c => c is TextBox || c is ComboBox).OrderBy(b => b.Top).ToArray();
                for (int i = 0; i < values.Length; i++)
                {
                    // A combo box gets its value as SelectedItem, so the value must equal one of
                    // its items.
                    if (inputs[i] is ComboBox)
                        ((ComboBox)inputs[i]).SelectedItem = values[i];
                    else
                        inputs[i].Text = values[i];
                }
                // Setting DialogResult on a modal form closes it, and ShowDialog returns OK.
                form.DialogResult = DialogResult.OK;
            });
        }

        /// <summary>
        /// Saves or opens in the file dialog with the title under the path.
        /// </summary>
        public static void ChooseFile(string path, string title = "Save As")
        {
            When(f => f.Text == title && IsFileDialog(f), form =>
            {
                // The editable combo box, with DropDown style, holds the file name that Save or
                // Open uses.
                Controls(form).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                Controls(form).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            });
        }

        /// <summary>
        /// Chooses the folder in the folder browser, as a click on its node and OK do.
        /// </summary>
        public static void Folder(string path)
        {
            When(f => f.Text == "Browse For Folder", form =>
            {
                ((FolderBrowserDialog)form.GetType().GetField("owner", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form)).SelectedPath = path;
                Controls(form).OfType<Button>().First(b => b.Text == "OK").PerformClick();
            });
        }

        /// <summary>
        /// Closes the message box with the caption; the text it showed goes to the action. Disposing
        /// the timer returned stops the wait.
        /// </summary>
        public static Timer Ok(string caption, Action<string> text = null)
        {
            return When(f => f.Text == caption && IsMessageBox(f), form =>
            {
                if (text != null)
                    text((string)form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form));
                form.Close();
            });
        }

        private static bool IsFileDialog(Form form)
        {
            // Forms are matched by the name of their type.
            return form.GetType().Name == "DialogForm";
        }

        private static bool IsMessageBox(Form form)
        {
            return form.GetType().Name == "MessageBoxForm";
        }

        public static void When(string title, Action<Form> answer)
        {
            When(f => f.Text == title, answer);
        }

        public static Timer When(Func<Form, bool> match, Action<Form> answer)
        {
            // A Windows Forms timer ticks in whatever message loop is running, including a modal
            // dialog's, so the tick fires while ShowDialog blocks.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                // Only modal forms count, so a modeless form with the same title is passed over.
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && match(f));
                if (form == null)
                    return;
                // The timer is stopped and disposed before the answer runs. The answer therefore
                // runs once, and a dialog it opens is left for another watcher.
                timer.Stop();
                timer.Dispose();
                answer(form);
            };
            timer.Start();
            // The caller can dispose the timer to end a wait that never matched.
            return timer;
        }

        internal static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            // The walk is depth-first, and each control comes before its children.
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in Controls(c))
                    yield return d;
            }
        }
    }
}
