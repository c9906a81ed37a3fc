// Stand-in for the ESRI ArcObjects libraries ESRI.ArcGIS.Framework and ESRI.ArcGIS.SystemUI, which
// can't be had here. The application itself is the host program (stubs/ArcMap); these are the
// interfaces the parts see it through, and the progress dialog the parts show.
using System;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.SystemUI
{
    public interface ICommand
    {
        string Caption { get; }
        string Category { get; }
        string Message { get; }
        string Tooltip { get; }
        string Name { get; }
        bool Enabled { get; }
        bool Checked { get; }
        int Bitmap { get; }
        void OnCreate(object hook);
        void OnClick();
    }

    public interface ITool
    {
        int Cursor { get; }
        void OnMouseDown(int Button, int Shift, int X, int Y);
        void OnMouseMove(int Button, int Shift, int X, int Y);
        void OnMouseUp(int Button, int Shift, int X, int Y);
        bool Deactivate();
    }
}

namespace ESRI.ArcGIS.Framework
{
    public interface IApplication
    {
        IDocument Document { get; }
        int hWnd { get; }
        ICommandItem CurrentTool { get; set; }
        IExtension FindExtensionByCLSID(UID extensionCLSID);
        void OpenDocument(string Path);
        void SaveAsDocument(string saveAsPath, bool saveAsCopy);
    }

    public interface IDocument
    {
        string Title { get; }
        ICommandBars CommandBars { get; }
    }

    public interface IDocumentDirty2
    {
        void SetClean();
    }

    /// <summary>
    /// A command on the host's bars; the host's own class carries the command.
    /// </summary>
    public interface ICommandItem
    {
    }

    public interface ICommandBars
    {
        ICommandItem Find(object identifier, bool noRecurse, bool noCreate);
    }

    public interface IItemDef
    {
        string ID { get; set; }
        int SubType { get; set; }
        bool Group { get; set; }
    }

    public class ItemDef : IItemDef
    {
        public string ID { get; set; }
        public int SubType { get; set; }
        public bool Group { get; set; }
    }

    public interface IMenuDef
    {
        string Caption { get; }
        string Name { get; }
        int ItemCount { get; }
        void GetItemInfo(int pos, IItemDef itemDef);
    }

    public interface IToolBarDef
    {
        string Caption { get; }
        string Name { get; }
        int ItemCount { get; }
        void GetItemInfo(int pos, IItemDef itemDef);
    }

    /// <summary>
    /// Marks a menu that the host puts on its main menu bar.
    /// </summary>
    public interface IRootLevelMenu
    {
    }

    /// <summary>
    /// A window the host docks: it gives the control to dock and its caption.
    /// </summary>
    public interface IDockableWindowDef
    {
        string Caption { get; }
        string Name { get; }
        int ChildHWND { get; }
        object UserData { get; }
        void OnCreate(object hook);
        void OnDestroy();
    }

    public enum esriProgressAnimationTypes
    {
        esriProgressSpiral = 0,
        esriProgressGlobe = 1
    }

    public interface IProgressDialog2
    {
        bool CancelEnabled { get; set; }
        string Description { get; set; }
        string Title { get; set; }
        esriProgressAnimationTypes Animation { get; set; }
        void ShowDialog();
        void HideDialog();
    }

    public interface IProgressDialogFactory
    {
        IStepProgressor Create(ITrackCancel trackCancel, int hWnd);
    }

    public class ProgressDialogFactoryClass : IProgressDialogFactory
    {
        /// <summary>
        /// hWnd is ignored, so the dialog window has no owner, unlike ArcObjects, which parents the
        /// dialog to that window.
        /// </summary>
        public IStepProgressor Create(ITrackCancel trackCancel, int hWnd)
        {
            return new ProgressDialog(trackCancel);
        }
    }

    /// <summary>
    /// A small modeless window with a message, a bar and, when enabled, a Cancel button that
    /// cancels the tracker the dialog was made with.
    /// </summary>
    public class ProgressDialog : IStepProgressor, IProgressDialog2
    {
        private readonly ITrackCancel m_trackCancel;
        private Form m_form;
        private Label m_label;
        private ProgressBar m_bar;
        private Button m_cancel;
        private string m_strTitle = "";
        private string m_strDescription = "";
        private string m_strMessage = "";
        private int m_nPosition;

        public ProgressDialog(ITrackCancel trackCancel)
        {
            m_trackCancel = trackCancel;
            MaxRange = 100;
            StepValue = 1;
        }

        public int MinRange { get; set; }
        public int MaxRange { get; set; }
        public int StepValue { get; set; }
        public bool CancelEnabled { get; set; }
        /// <summary>
        /// Stored only: no animation is shown, where ArcObjects plays the chosen spiral or globe.
        /// </summary>
        public esriProgressAnimationTypes Animation { get; set; }

        public int Position
        {
            get { return m_nPosition; }
            set { m_nPosition = value; Update(); }
        }

        public string Message
        {
            get { return m_strMessage; }
            set { m_strMessage = value; Update(); }
        }

        public string Description
        {
            get { return m_strDescription; }
            set { m_strDescription = value; Update(); }
        }

        public string Title
        {
            get { return m_strTitle; }
            set { m_strTitle = value; Update(); }
        }

        public void Step()
        {
            Position = m_nPosition + StepValue;
        }

        public void Show()
        {
            ShowDialog();
        }

        public void Hide()
        {
            if (m_form != null)
                m_form.Hide();
        }

        public void ShowDialog()
        {
            if (m_form == null)
            {
                m_form = new Form { FormBorderStyle = FormBorderStyle.FixedDialog, Size = new Size(360, 140), ShowInTaskbar = false };
                m_label = new Label { Location = new System.Drawing.Point(10, 10), Size = new Size(330, 34) };
                m_bar = new ProgressBar { Location = new System.Drawing.Point(10, 48), Size = new Size(330, 18) };
                m_cancel = new Button { Text = "Cancel", Location = new System.Drawing.Point(265, 72) };
                m_cancel.Click += delegate { if (m_trackCancel != null) m_trackCancel.Cancel(); };
                m_form.Controls.AddRange(new Control[] { m_label, m_bar, m_cancel });
            }
            Update();
            m_form.Show();
            Application.DoEvents();
        }

        public void HideDialog()
        {
            if (m_form != null)
            {
                m_form.Close();
                m_form = null;
            }
        }

        private void Update()
        {
            if (m_form == null)
                return;
            m_form.Text = m_strTitle;
            m_label.Text = m_strDescription + Environment.NewLine + m_strMessage;
            m_bar.Minimum = Math.Min(MinRange, MaxRange);
            m_bar.Maximum = Math.Max(MinRange, MaxRange);
            m_bar.Value = Math.Max(m_bar.Minimum, Math.Min(m_bar.Maximum, m_nPosition));
            m_cancel.Visible = CancelEnabled;
        }
    }
}
