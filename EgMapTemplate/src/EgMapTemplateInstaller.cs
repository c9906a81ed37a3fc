using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Configuration.Install;

namespace EgMapTemplate
{
    [RunInstaller(true)]
    public class EgMapTemplateInstaller : Installer
    {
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
        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion

        /// <summary>
        /// Override Installer method.  Called during add-in installation.
        /// </summary>
        public override void Install(IDictionary stateSaver)
        {

            // Call base class's install method
            base.Install(stateSaver);

            // The registration tool is expected under Common Files. Its path is built from that
            // folder and is not searched for elsewhere.
            string strRegAsmPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles),
                @"ArcGIS\bin\ESRIRegAsm.exe");

            Process process = new Process();
            process.StartInfo.FileName = strRegAsmPath;
            //register for desktop (/p:Desktop)
            process.StartInfo.Arguments = String.Format("\"{0}\" /p:Desktop /s",
                this.GetType().Assembly.Location);
            process.Start();
            // Waiting more than 5 seconds is reported as a failure. The exit code is never
            // checked, so a tool that exits quickly with an error is not reported.
            if (!process.WaitForExit(5000))
            {
                MessageBox.Show("Register EgMapTemplate failed");
            }
        }
        /// <summary>
        /// Override Installer method.  Called during add-in uninstallation.
        /// </summary>
        public override void Uninstall(IDictionary savedState)
        {
            // Call base class's uninstall method
            base.Uninstall(savedState);

            string strRegAsmPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles),
                @"ArcGIS\bin\ESRIRegAsm.exe");

            Process process = new Process();
            process.StartInfo.FileName = strRegAsmPath;
            //unregister for desktop (/p:Desktop)
            process.StartInfo.Arguments = String.Format("\"{0}\" /p:Desktop /u /s",
                this.GetType().Assembly.Location);
            process.Start();
            if (!process.WaitForExit(5000))
            {
                MessageBox.Show("UnRegister EgMapTemplate failed");
            }
        }
    }
}
