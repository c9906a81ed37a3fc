using System.Drawing;
using System.Windows.Forms;

namespace EgDockTreeView
{
    /// <summary>
    /// Asks which bounds an external map's layer is extracted for: bounds the user types, the
    /// current view, or (neither checked) the full extent.
    /// </summary>
    public class ExternalMapBoundChooser : Form
    {
        public RadioButton radioUser;
        public RadioButton radioViewPort;
        public RadioButton radioFullExtent;

        public ExternalMapBoundChooser()
        {
            Text = "External Map Bounds";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(260, 140);
            radioUser = new RadioButton { Text = "Bounds I enter", Location = new Point(12, 12), Width = 230 };
            radioViewPort = new RadioButton { Text = "Current view", Location = new Point(12, 38), Width = 230, Checked = true };
            radioFullExtent = new RadioButton { Text = "Full extent", Location = new Point(12, 64), Width = 230 };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(92, 100) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(174, 100) };
            Controls.AddRange(new Control[] { radioUser, radioViewPort, radioFullExtent, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
