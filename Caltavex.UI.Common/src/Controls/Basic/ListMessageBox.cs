using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// A message box that lists items under its text, e.g. the names of what is about to be
    /// deleted.
    /// </summary>
    public static class ListMessageBox
    {
        /// <summary>
        /// Shows the message with one button; returns OK when it is pressed.
        /// </summary>
        public static DialogResult Show(string caption, string text, IEnumerable items, string acceptButtonText, Color backColor)
        {
            return Show(caption, text, items, acceptButtonText, null, backColor);
        }

        /// <summary>
        /// Shows the message with an accept and a reject button; returns OK for accept and Cancel
        /// for reject or closing.
        /// </summary>
        public static DialogResult Show(string caption, string text, IEnumerable items, string acceptButtonText, string rejectButtonText, Color backColor)
        {
            using (Form form = new Form())
            {
                Label label = new Label();
                label.Text = text;
                label.Dock = DockStyle.Top;
                label.AutoSize = false;
                label.Height = 40;
                label.UseMnemonic = false;
                ListBox list = new ListBox();
                list.Dock = DockStyle.Fill;
                list.SelectionMode = SelectionMode.None;
                foreach (object item in items)
                {
                    list.Items.Add(item);
                }
                FlowLayoutPanel buttons = new FlowLayoutPanel();
                buttons.FlowDirection = FlowDirection.RightToLeft;
                buttons.Dock = DockStyle.Bottom;
                buttons.AutoSize = true;
                Button accept = new Button();
                accept.Text = acceptButtonText;
                accept.DialogResult = DialogResult.OK;
                form.AcceptButton = accept;
                if (rejectButtonText != null)
                {
                    Button reject = new Button();
                    reject.Text = rejectButtonText;
                    reject.DialogResult = DialogResult.Cancel;
                    form.CancelButton = reject;
                    buttons.Controls.Add(reject);
                }
                buttons.Controls.Add(accept);
                form.Controls.Add(list);
                form.Controls.Add(label);
                form.Controls.Add(buttons);
                form.Text = caption;
                form.BackColor = backColor;
                form.Padding = new Padding(8);
                form.StartPosition = FormStartPosition.CenterParent;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.ClientSize = new Size(380, 260);
                DialogResult result = form.ShowDialog(Form.ActiveForm);
                return result == DialogResult.OK ? DialogResult.OK : DialogResult.Cancel;
            }
        }
    }
}
