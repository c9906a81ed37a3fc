// Stand-in for ArcMap's Extensions dialog (Customize > Extensions): a check box for each extension that
// implements IExtensionConfig, showing its product name and description; checking or unchecking it sets
// the extension's State, and a state the extension refuses is reported and left unchecked.
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.esriSystem;

namespace ArcMap
{
    public class ExtensionsDialog : Form
    {
        public ExtensionsDialog(ArcMapApplication app)
        {
            Text = "Extensions";
            ClientSize = new System.Drawing.Size(360, 300);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, DisplayMember = "ProductName" };
            Label description = new Label { Dock = DockStyle.Bottom, Height = 80 };
            Button close = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            foreach (IExtensionConfig config in app.Extensions.OfType<IExtensionConfig>())
                list.Items.Add(config, config.State == esriExtensionState.esriESEnabled);
            list.SelectedIndexChanged += delegate { description.Text = list.SelectedItem == null ? "" : ((IExtensionConfig)list.SelectedItem).Description; };
            list.ItemCheck += (sender, e) =>
            {
                IExtensionConfig config = (IExtensionConfig)list.Items[e.Index];
                try
                {
                    config.State = e.NewValue == CheckState.Checked ? esriExtensionState.esriESEnabled : esriExtensionState.esriESDisabled;
                }
                catch (COMException ex)
                {
                    MessageBox.Show(this, ex.Message, Text);
                }
                e.NewValue = config.State == esriExtensionState.esriESEnabled ? CheckState.Checked : CheckState.Unchecked;
            };
            Controls.Add(list);
            Controls.Add(description);
            Controls.Add(close);
            AcceptButton = close;
        }
    }
}
