/*
 * Registers the CustomMenus assembly with ArcGIS Desktop when setup installs it, and removes that
 * registration on uninstall. Both overrides run the base installer step first. Each then starts
 * ESRIRegAsm.exe from the ArcGIS bin folder under Common Program Files, passing this assembly's
 * path. It waits up to five seconds and shows a message box if the tool is still running. Dispose
 * releases the designer container.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Windows.Forms;

namespace CustomMenus
{
    // Set "RunInstaller" attribute to true.
    // This is necessary because by default it is set to false. 
    // Installutil.exe looks for types that have this attribute set.
    [RunInstaller(true)]
    public class EgCustomMenuInstaller : Installer
    {
        private System.ComponentModel.IContainer components; // Required designer variable.
        
        public EgCustomMenuInstaller()
            : base()
        {
            //Required by designer
            InitializeComponent();
        }

        //Installer overrides.
        // Run ESRIRegAsm.exe 
        public override void Install(System.Collections.IDictionary stateSaver)
        {
            base.Install(stateSaver);
            // Resolves to <Common Program Files>\ArcGIS\bin\ESRIRegAsm.exe. If no file is there,
            // Process.Start throws and the install step fails.
            string regasm = Path.Combine(System.Environment.GetFolderPath(
                                         Environment.SpecialFolder.CommonProgramFiles),
                                         "ArcGIS\\bin\\ESRIRegAsm.exe");

            Process process = new Process();

            process.StartInfo.FileName = regasm;
            // The assembly path is quoted so that a folder with spaces stays one argument.
            // Example: C:\Apps\CustomMenus.dll becomes "C:\Apps\CustomMenus.dll" /p:Desktop /s.
            process.StartInfo.Arguments = string.Format("\"{0}\" /p:Desktop /s",
                                              this.GetType().Assembly.Location);
            process.Start();
            // WaitForExit(5000) returns false only if the tool is still running after 5000 ms, and
            // that timeout is the only case that shows the message.
            if (!process.WaitForExit(5000))
            {
                MessageBox.Show("Register CustomMenus failed");
            }
            // Dispose frees only the Process handle; a tool that is still running keeps running.
            process.Dispose();
        }

        //Installer overrides.
        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            // Mirrors Install, with /u added so the registration made at install is removed.
            base.Uninstall(savedState);
            string regasm = Path.Combine(System.Environment.GetFolderPath(
                                         Environment.SpecialFolder.CommonProgramFiles),
                                         "ArcGIS\\bin\\ESRIRegAsm.exe");

            Process process = new Process();

            process.StartInfo.FileName = regasm;
            process.StartInfo.Arguments = string.Format("\"{0}\" /p:Desktop /u /s",
                                              this.GetType().Assembly.Location);
            process.Start();

            if (!process.WaitForExit(5000))
            {
                MessageBox.Show("UnRegister CustomMenus failed");
            }
            process.Dispose();
        }

        
        //Required method for Designer support - do not modify
        //the contents of this method with the code editor.
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #region Clean up any resources being used.
        /// <summary>
        /// Disposes the designer container only on an explicit Dispose call (disposing true), then
        /// lets the base Installer clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
