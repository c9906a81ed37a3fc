using System;
using System.IO;
using ArcMap;
using SysaRix;

namespace Tests
{
    /// <summary>
    /// The run's folders: test.sh (through env.sh) writes HOME_DIR and WORK_DIR into the registry the
    /// program reads, as the start command does.
    /// </summary>
    public static class TestEnv
    {
        public static string Home
        {
            get { return EgUtRegistry.S_GetRegistry(EgUtRegistry.HomePath, EgUtRegistry.HomeKey, false); }
        }

        /// <summary>
        /// The work folder with the user name appended, as the parts use it.
        /// </summary>
        public static string Work
        {
            get { return EgUtRegistry.S_GetRegistry(EgUtRegistry.WorkPath, EgUtRegistry.WorkKey, true); }
        }

        /// <summary>
        /// A host started as the program starts it, with every part beside the tests registered.
        /// </summary>
        public static ArcMapApplication StartHost()
        {
            ArcMapApplication app = new ArcMapApplication();
            app.Start(AppDomain.CurrentDomain.BaseDirectory);
            return app;
        }

        public static string NewFolder(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "eg-tests", name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
