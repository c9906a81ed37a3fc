using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;

namespace EgDockTreeView
{
    /// <summary>
    /// The dockable window that holds the layer tree. ArcMap creates it once at start, so the one
    /// EgTreeView exists, with its nodes built, before the first document event reaches
    /// m_dockTreeview.
    /// </summary>
    [Guid("6c1e4f3a-2b7d-4e8a-9c0f-5d3b2a1e7f40")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("EgDockTreeView.DockWin")]
    public class DockWin : IDockableWindowDef
    {
        #region COM Registration Function(s)
        [ComRegisterFunction()]
        [ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxDockableWindows.Register(regKey);
        }

        [ComUnregisterFunction()]
        [ComVisible(false)]
        static void UnregisterFunction(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxDockableWindows.Unregister(regKey);
        }
        #endregion

        public static EgTreeView m_dockTreeview;

        public void OnCreate(object hook)
        {
            m_dockTreeview = new EgTreeView();
            m_dockTreeview.CurrApp = hook as IApplication;
            m_dockTreeview.TopLevel = false;
            m_dockTreeview.FormBorderStyle = FormBorderStyle.None;
            // The nodes are built here, once, before the first document event. The form's own Load
            // would build them again whenever the docked window makes the form's window anew.
            m_dockTreeview.Load -= m_dockTreeview.TreeView_Load;
            m_dockTreeview.TreeView_Load(m_dockTreeview, EventArgs.Empty);
        }

        public void OnDestroy()
        {
            m_dockTreeview = null;
        }

        public string Caption
        {
            get { return "Intellex Layers"; }
        }

        public string Name
        {
            get { return "EgDockTreeView_DockWin"; }
        }

        public int ChildHWND
        {
            get { return m_dockTreeview.Handle.ToInt32(); }
        }

        public object UserData
        {
            get { return m_dockTreeview; }
        }
    }
}
