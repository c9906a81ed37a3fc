using System;
using System.ComponentModel;
using System.Configuration.Install;

namespace EgExtensionCommon
{
    /// <summary>
    /// RunInstaller(true) lets installer tools and setup custom actions find and run this class.
    /// </summary>
    [RunInstaller(true)]
    public class EgExtensionCommonInstaller : Installer
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// The components container is created here so that Dispose has an object to release.
        /// </summary>
        public EgExtensionCommonInstaller()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Override the  Install method to add addin registration
        /// </summary>
        /// <param name="stateSaver"></param>
        public override void Install(System.Collections.IDictionary stateSaver)
        {
            // The base install steps and saved state run first, before the add-in is registered.
            base.Install(stateSaver);

            // Register the assembly with ESRI's version of Regasm. 

            // local path to ESRIRegAsm in Program Files  Ex: C:\Program Files (x86)\Common Files\ArcGIS\bin\ESRIRegAsm.exe
            string regasmPath = System.IO.Path.Combine(System.Environment.GetFolderPath(
                Environment.SpecialFolder.CommonProgramFiles), @"ArcGIS\bin\ESRIRegAsm.exe");

            // Create the ESRIRegasm process - specify the path and the arguments
            // Note that the arguments are now /p: instead of the RegAsm /codebase arguments.
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            p.StartInfo.FileName = regasmPath;
            // The assembly path is quoted so that a location with spaces stays one argument.
            // /p:Desktop targets the Desktop product and /s runs the tool silently.
            p.StartInfo.Arguments = string.Format("\"{0}\" /p:Desktop /s", this.GetType().Assembly.Location);
            // Start the ESRIRegasm process
            p.Start();
            p.Dispose();
        }

        /// <summary>
        /// Override the Uninstall method to perform addin unregistration
        /// </summary>
        /// <param name="savedState"></param>
        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            // The base uninstall steps run first, then the add-in is unregistered.
            base.Uninstall(savedState);

            // Unregister the assembly with ESRI's version of Regasm. 

            // local path to ESRIRegAsm in Program Files  Ex: C:\Program Files (x86)\Common Files\ArcGIS\bin\ESRIRegAsm.exe
            string regasmPath = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), @"ArcGIS\bin\ESRIRegAsm.exe");

            // Create the ESRIRegasm process - specify the path and the arguments
            // Note that the arguments are now /p: instead of the RegAsm /codebase arguments
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            p.StartInfo.FileName = regasmPath;
            // These are the same arguments as in Install plus /u, which removes the registration
            // instead of adding it.
            p.StartInfo.Arguments = string.Format("\"{0}\" /p:Desktop /u /s", this.GetType().Assembly.Location);
            // Start the ESRIRegasm process, and wait for it: setup deletes the assembly after this step.
            p.Start();
            p.WaitForExit();
            p.Dispose();
        }
    }
}
