// Stand-in for the windows of the engine library EgWrapper.EgLib (the engine, which reads the map data
// from the company database, can't be had here): one small dialog of labelled fields with OK and
// Cancel, and the list report window.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EgWrapper
{
    /// <summary>
    /// A dialog of labelled fields: text boxes, or drop-down lists where choices are given.
    /// </summary>
    internal class EgLibDialog : Form
    {
        private List<Control> m_listInputs = new List<Control>();

        public EgLibDialog(string strTitle, string[] labels, string[] values)
            : this(strTitle, labels, values, null, false)
        {
        }

        /// <param name="choices">For each field the values it may take, or null for free text.</param>
        /// <param name="bMultiline">Tall text boxes, for text of several lines.</param>
        public EgLibDialog(string strTitle, string[] labels, string[] values, string[][] choices, bool bMultiline)
        {
            Text = strTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;

            Panel fields = new Panel();
            fields.Dock = DockStyle.Fill;
            fields.AutoScroll = true;
            int y = 10;
            for (int i = 0; i < labels.Length; i++)
            {
                Label label = new Label();
                label.Text = labels[i];
                label.SetBounds(10, y + 3, 200, 20);
                Control input;
                if (choices != null && choices[i] != null)
                {
                    ComboBox combo = new ComboBox();
                    combo.DropDownStyle = ComboBoxStyle.DropDownList;
                    combo.Items.AddRange(choices[i]);
                    combo.SelectedItem = values[i];
                    input = combo;
                }
                else
                {
                    TextBox text = new TextBox();
                    text.Multiline = bMultiline;
                    text.ScrollBars = bMultiline ? ScrollBars.Vertical : ScrollBars.None;
                    text.Text = values[i];
                    input = text;
                }
                input.SetBounds(220, y, 260, bMultiline ? 150 : 20);
                fields.Controls.Add(label);
                fields.Controls.Add(input);
                m_listInputs.Add(input);
                y += input.Height + 8;
            }

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 40;
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);

            // Docked last, so the buttons take the bottom before the fields fill the rest.
            Controls.Add(fields);
            Controls.Add(buttons);
            AcceptButton = bMultiline ? null : ok;
            CancelButton = cancel;
            ClientSize = new Size(500, Math.Min(y, 500) + 50);
        }

        /// <summary>
        /// The fields' text, in the order of the labels.
        /// </summary>
        public string[] Values
        {
            get { return m_listInputs.ConvertAll(input => input.Text).ToArray(); }
        }
    }

    /// <summary>
    /// The list report: a window of its own (not modal) with one row an item.
    /// </summary>
    internal class EgLibReport : Form
    {
        public const string C_NAME = "EgLibListReport";

        public EgLibReport(string strTitle, List<string> listColumns, List<string[]> listRows)
        {
            Name = C_NAME;
            Text = strTitle;
            Size = new Size(700, 300);
            StartPosition = FormStartPosition.CenterScreen;

            ListView list = new ListView();
            list.Name = "listReport";
            list.Dock = DockStyle.Fill;
            list.View = View.Details;
            list.FullRowSelect = true;
            list.GridLines = true;
            foreach (string strColumn in listColumns)
            {
                list.Columns.Add(strColumn, 100);
            }
            foreach (string[] row in listRows)
            {
                list.Items.Add(new ListViewItem(row));
            }
            Controls.Add(list);
        }
    }
}
