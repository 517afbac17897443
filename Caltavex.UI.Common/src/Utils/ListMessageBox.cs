using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Caltavex.UI.Common.Utils
{
    /// <summary>
    /// A message box that lists items under its text (e.g. the policies about to be deleted),
    /// with an accept button and an optional reject button.
    /// </summary>
    public class ListMessageBox : Form
    {
        private ListMessageBox(string caption, string text, IList items, string acceptText, string rejectText, Color backColor)
        {
            Text = caption;
            BackColor = backColor;
            Icon = ControlUtils.CompanyIcon;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 240);
            Padding = new Padding(10);

            ListBox list = new ListBox();
            list.Dock = DockStyle.Fill;
            foreach (object item in items)
            {
                list.Items.Add(item);
            }

            Label label = new Label();
            label.Text = text;
            label.Dock = DockStyle.Top;
            label.AutoSize = true;
            label.MaximumSize = new Size(340, 0);
            label.Padding = new Padding(0, 0, 0, 8);

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.AutoSize = true;
            buttons.Padding = new Padding(0, 8, 0, 0);
            if (rejectText != null)
            {
                Button reject = new Button();
                reject.Text = rejectText;
                reject.DialogResult = DialogResult.Cancel;
                buttons.Controls.Add(reject);
                CancelButton = reject;
            }
            Button accept = new Button();
            accept.Text = acceptText;
            accept.DialogResult = DialogResult.OK;
            buttons.Controls.Add(accept);
            AcceptButton = accept;

            Controls.Add(list);
            Controls.Add(label);
            Controls.Add(buttons);
        }

        /// <summary>
        /// Shows the text and the items with one button; OK when it is pressed.
        /// </summary>
        public static DialogResult Show(string caption, string text, IList items, string acceptText, Color backColor)
        {
            return Show(caption, text, items, acceptText, null, backColor);
        }

        /// <summary>
        /// Shows the text and the items with an accept and a reject button; OK when the user
        /// accepts, Cancel when the user rejects or closes the box.
        /// </summary>
        public static DialogResult Show(string caption, string text, IList items, string acceptText, string rejectText, Color backColor)
        {
            using (ListMessageBox box = new ListMessageBox(caption, text, items, acceptText, rejectText, backColor))
            {
                return box.ShowDialog();
            }
        }
    }
}
