using System.Drawing;
using System.Windows.Forms;

namespace EgDockTreeView
{
    /// <summary>
    /// The lower-left and upper-right corners, in latitude and longitude, of the bounds the user
    /// enters for an external map's layer.
    /// </summary>
    public class ExternalMapUserBound : Form
    {
        public TextBox textBox_LL_LAT;
        public TextBox textBox_LL_LON;
        public TextBox textBox_UR_LAT;
        public TextBox textBox_UR_LON;

        public ExternalMapUserBound()
        {
            Text = "External Map Bounds";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(300, 150);
            textBox_LL_LAT = AddRow("Lower left latitude", 12);
            textBox_LL_LON = AddRow("Lower left longitude", 38);
            textBox_UR_LAT = AddRow("Upper right latitude", 64);
            textBox_UR_LON = AddRow("Upper right longitude", 90);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(132, 118) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(214, 118) };
            Controls.AddRange(new Control[] { ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            FormClosing += CheckNumbers;
        }

        /// <summary>
        /// OK stays on the form, and names the first value that is not a number, while a field is not one.
        /// </summary>
        private void CheckNumbers(object sender, FormClosingEventArgs e)
        {
            double value;
            if (DialogResult != DialogResult.OK)
                return;
            foreach (TextBox box in new[] { textBox_LL_LAT, textBox_LL_LON, textBox_UR_LAT, textBox_UR_LON })
            {
                if (!double.TryParse(box.Text, out value))
                {
                    MessageBox.Show(this, "'" + box.Text + "' is not a number.", Text);
                    e.Cancel = true;
                    return;
                }
            }
        }

        private TextBox AddRow(string caption, int y)
        {
            TextBox box = new TextBox { Location = new Point(160, y), Width = 128 };
            Controls.Add(new Label { Text = caption, Location = new Point(12, y + 3), Width = 145 });
            Controls.Add(box);
            return box;
        }
    }
}
