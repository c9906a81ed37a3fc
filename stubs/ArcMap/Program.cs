// Stand-in for the host program ArcMap, which can't be had here: its start. It registers and starts the
// parts found beside it and shows the main window, with the document named on the command line open.
using System;
using System.Windows.Forms;

namespace ArcMap
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            ArcMapApplication app = new ArcMapApplication();
            app.Start(AppDomain.CurrentDomain.BaseDirectory);
            MainForm form = new MainForm(app);
            form.Shown += delegate
            {
                if (args.Length > 0)
                    app.OpenDocument(args[0]);
                else
                    app.NewDocument();
            };
            Application.Run(form);
        }
    }
}
