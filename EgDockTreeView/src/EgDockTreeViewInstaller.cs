/*
 * Registers the assembly with the ArcGIS registration tool as an MSI custom action on install, and
 * unregisters it on uninstall. Each override first runs the base installer step. It then starts
 * ESRIRegAsm.exe from the ArcGIS folder under common program files, passing the assembly's own
 * location with /p:Desktop. It waits up to five seconds for the tool to exit.
 */
namespace EgDockTreeView
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Configuration.Install;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// 将工程的输出作为 MSI 部署包的自定义操作。
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class EgDockTreeViewInstaller : System.Configuration.Install.Installer
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit dispose, and only if the container
            // was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region 组件设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            
			string regasmFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), @"ArcGIS\bin\ESRIRegAsm.exe");
			Process p = new Process();
			p.StartInfo.FileName = regasmFilename;
            // The assembly path is quoted so that a path containing spaces stays a single
            // argument.
            p.StartInfo.Arguments = string.Format("\"{0}\" /p:Desktop /s",
                this.GetType().Assembly.Location);
            p.Start();
            // WaitForExit returns false when the tool is still running after 5000 ms, and only
            // that case shows the message.
            if (!p.WaitForExit(5000))
            {
                MessageBox.Show("Register EgDockTreeView failed");
            }
            p.Dispose();
        }
        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
			string regasmFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), @"ArcGIS\bin\ESRIRegAsm.exe");
			Process p = new Process();
			p.StartInfo.FileName = regasmFilename;
            // The arguments are the same as in Install, with /u added to remove the registration.
            p.StartInfo.Arguments = string.Format("\"{0}\" /p:Desktop /u /s",
                this.GetType().Assembly.Location);
            p.Start();
            if (!p.WaitForExit(5000))
            {
                MessageBox.Show("UnRegister EgDockTreeView failed");
            }
            p.Dispose();
            
        }
  
    }
}
