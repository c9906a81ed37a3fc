/*
 * Registers this assembly with ArcGIS Desktop when the package is installed, and unregisters it on
 * uninstall, by running ESRIRegAsm.exe from the common program files folder against the assembly's
 * own path. Install and Uninstall each run the base installer step first, then start the tool,
 * wait for it to exit and report a nonzero exit code in a message box.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

namespace CybeVex
{
    /// <summary>
    /// RunInstaller(true) lets installation tools find this class and call its Install and
    /// Uninstall overrides.
    /// </summary>
    [RunInstaller(true)]
    public class CybeVexInstaller : Installer
    {
        private IContainer components;

        public CybeVexInstaller()
        {
        }

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            // The tool is expected under CommonProgramFiles\ArcGIS\bin, and Process.Start throws
            // if no file is there.
            string regasm = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles),
                        @"ArcGIS\bin\ESRIRegAsm.exe");

            Process proc = new Process();
            proc.StartInfo.FileName = regasm;
            // The assembly path is wrapped in quotes so that a path containing spaces reaches the
            // tool as one argument.
            proc.StartInfo.Arguments = string.Format("\"{0}\" /p:Desktop /s", GetType().Assembly.Location);
            proc.Start();
            // The registration is waited for, however long it takes, and a nonzero exit code is
            // reported.
            proc.WaitForExit();
            // A failed registration only shows a message; nothing is thrown, so the installer
            // carries on.
            if (proc.ExitCode != 0)
                MessageBox.Show("Register CybeVex failed");
            proc.Dispose();
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            string regasm = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles),
                        @"ArcGIS\bin\ESRIRegAsm.exe");

            Process proc = new Process();
            proc.StartInfo.FileName = regasm;
            // The arguments match Install apart from /u, which asks the tool to unregister.
            proc.StartInfo.Arguments = string.Format("\"{0}\" /p:Desktop /u /s", GetType().Assembly.Location);
            proc.Start();
            proc.WaitForExit();
            if (proc.ExitCode != 0)
                MessageBox.Show("UnRegister CybeVex failed");
            proc.Dispose();
        }

        /// <summary>
        /// The components container is disposed only on an explicit Dispose call, and only when it
        /// was created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
