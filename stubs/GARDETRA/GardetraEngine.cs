// Stand-in for the native side of the GARDETRA print engine, which can't be had here: its entry points
// (the print dialog with its preview, and the document and page calls). The dialog shows the page as the
// preview callback draws it, with Print and Cancel. A page is drawn on a bitmap at PAGE_DPI (less for a
// page too large to hold at that, such as a plotter's) and written as a PNG image named by PrintFileName
// (taken in WorkDirectory when it is relative), with _<page> added after the first page. Device contexts
// go through the block's 4-byte hdc slot as the small numbers that ESRI.ArcGIS.Carto.DeviceContexts
// hands out.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;

namespace GARDETRA
{
    public static unsafe class GardetraEngine
    {
        public const int PAGE_DPI = 100;
        public const double MAX_PIXELS = 25e6;

        private class Job
        {
            public int nPage;
            public Bitmap page;
            public Graphics graphics;
            public IntPtr hdc;
        }

        private static readonly Dictionary<IntPtr, Job> s_jobs = new Dictionary<IntPtr, Job>();

        private static string Text(int slot)
        {
            return slot == 0 ? "" : new string((char*)(uint)slot);
        }

        internal static int gardetra_print(GARDETRA_PRINT* print, GARDETRA_PREVIEW_FUNC preview)
        {
            double dScale = Math.Min(800 / print->paper_width, 600 / print->paper_height);
            using (Bitmap page = new Bitmap(Math.Max(1, (int)(print->paper_width * dScale)), Math.Max(1, (int)(print->paper_height * dScale))))
            {
                // no finer than the page is printed, so that a page too small to see (a map in
                // degrees) is not previewed at a resolution that no device has
                float fDpi = (float)Math.Min(PAGE_DPI, dScale);
                page.SetResolution(fDpi, fDpi);
                using (Graphics g = Graphics.FromImage(page))
                {
                    g.Clear(Color.White);
                    IntPtr hdc = g.GetHdc();
                    print->hdc = DeviceContexts.Register(hdc);
                    preview(print, 1);
                    print->hdc = 0;
                    g.ReleaseHdc(hdc);
                }
                return ShowDialog(Text(print->window_title), page) ? 1 : 0;
            }
        }

        private static bool ShowDialog(string title, Image page)
        {
            using (Form form = new Form())
            {
                PictureBox picture = new PictureBox();
                picture.Image = page;
                picture.SizeMode = PictureBoxSizeMode.Zoom;
                picture.BackColor = Color.Gray;
                picture.Dock = DockStyle.Fill;
                Button print = new Button();
                print.Text = "Print";
                print.DialogResult = DialogResult.OK;
                print.TabIndex = 0;
                Button cancel = new Button();
                cancel.Text = "Cancel";
                cancel.DialogResult = DialogResult.Cancel;
                cancel.TabIndex = 1;
                FlowLayoutPanel buttons = new FlowLayoutPanel();
                buttons.FlowDirection = FlowDirection.RightToLeft;
                buttons.Dock = DockStyle.Bottom;
                buttons.Height = 36;
                buttons.Controls.Add(cancel);
                buttons.Controls.Add(print);
                form.Controls.Add(picture);
                form.Controls.Add(buttons);
                form.Text = title;
                form.ClientSize = new Size(page.Width + 20, page.Height + 20 + buttons.Height);
                form.StartPosition = FormStartPosition.CenterScreen;
                form.AcceptButton = print;
                form.CancelButton = cancel;
                return form.ShowDialog() == DialogResult.OK;
            }
        }

        internal static int gardetra_start_doc(GARDETRA_PRINT* print)
        {
            s_jobs[(IntPtr)print] = new Job();
            return 1;
        }

        internal static int gardetra_start_page(GARDETRA_PRINT* print)
        {
            Job job = s_jobs[(IntPtr)print];
            job.nPage++;
            print->current_page = (short)job.nPage;
            int nDpi = (int)Math.Max(1, Math.Min(PAGE_DPI, Math.Sqrt(MAX_PIXELS / (print->paper_width * print->paper_height))));
            job.page = new Bitmap(Math.Max(1, (int)(print->paper_width * nDpi)), Math.Max(1, (int)(print->paper_height * nDpi)));
            job.page.SetResolution(nDpi, nDpi);
            job.graphics = Graphics.FromImage(job.page);
            job.graphics.Clear(Color.White);
            job.hdc = job.graphics.GetHdc();
            print->hdc = DeviceContexts.Register(job.hdc);
            return 1;
        }

        internal static int gardetra_end_page(GARDETRA_PRINT* print)
        {
            Job job = s_jobs[(IntPtr)print];
            print->hdc = 0;
            job.graphics.ReleaseHdc(job.hdc);
            job.graphics.Dispose();
            string strFile = Path.Combine(Text(print->work_directory), Text(print->print_file_name));
            if (job.nPage > 1)
                strFile += "_" + job.nPage;
            // through a stream, so that MONO_IOMAP maps the backslashes of the name
            using (FileStream stream = new FileStream(strFile + ".png", FileMode.Create))
                job.page.Save(stream, ImageFormat.Png);
            job.page.Dispose();
            job.page = null;
            return 1;
        }

        internal static int gardetra_end_doc(GARDETRA_PRINT* print)
        {
            s_jobs.Remove((IntPtr)print);
            return 1;
        }
    }
}
