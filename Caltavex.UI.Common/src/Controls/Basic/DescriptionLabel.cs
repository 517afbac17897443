using System;
using System.Drawing;
using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// Shows a description with an "add" or "edit" link under it; the link opens a dialog to
    /// edit the text and an accepted change raises DescriptionChanged. When auto-sized it keeps
    /// its width and takes the height of the wrapped text and the link.
    /// </summary>
    public class DescriptionLabel : UserControl
    {
        private readonly Label textLabel_ = new Label();
        private readonly LinkLabel editLink_ = new LinkLabel();
        private string addText_ = string.Empty;
        private string editText_ = string.Empty;
        private string title_ = string.Empty;
        private string okText_ = ControlsStrings.Get("OK");
        private string cancelText_ = ControlsStrings.Get("Cancel");

        /// <summary>Raised when the user changed the description.</summary>
        public event EventHandler DescriptionChanged;

        /// <summary>
        /// Creates the label.
        /// </summary>
        public DescriptionLabel()
        {
            textLabel_.UseMnemonic = false;
            editLink_.AutoSize = true;
            editLink_.LinkClicked += delegate(object sender, LinkLabelLinkClickedEventArgs e) { EditDescription_(); };
            Controls.Add(textLabel_);
            Controls.Add(editLink_);
        }

        /// <summary>The description shown.</summary>
        public string Description
        {
            get { return textLabel_.Text; }
            set
            {
                textLabel_.Text = value ?? string.Empty;
                UpdateLink_();
            }
        }

        /// <summary>
        /// Sets the description and the texts of the link ("add" for an empty description,
        /// "edit" otherwise) and of the editing dialog.
        /// </summary>
        public void Init(string description, string addText, string editText, string title, string okText, string cancelText)
        {
            addText_ = addText ?? string.Empty;
            editText_ = editText ?? string.Empty;
            title_ = title ?? string.Empty;
            okText_ = okText;
            cancelText_ = cancelText;
            Description = description;
        }

        /// <summary>The width kept and the height the wrapped text and the link need.</summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            return new Size(Width, TextHeight_ + editLink_.PreferredSize.Height + Padding.Vertical);
        }

        private int TextHeight_
        {
            get
            {
                if (textLabel_.Text.Length == 0)
                {
                    return 0;
                }
                int width = Math.Max(1, Width - Padding.Horizontal);
                return TextRenderer.MeasureText(textLabel_.Text, Font, new Size(width, int.MaxValue), TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix).Height;
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int height = TextHeight_;
            textLabel_.SetBounds(Padding.Left, Padding.Top, Math.Max(0, Width - Padding.Horizontal), height);
            editLink_.Location = new Point(Padding.Left, Padding.Top + height);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            editLink_.Enabled = Enabled;
        }

        private void UpdateLink_()
        {
            editLink_.Text = textLabel_.Text.Length == 0 ? addText_ : editText_;
            PerformLayout();
            if (AutoSize && Parent != null)
            {
                Parent.PerformLayout();
            }
        }

        private void EditDescription_()
        {
            using (Form dialog = new Form())
            {
                TextBox textBox = new TextBox();
                textBox.Multiline = true;
                textBox.ScrollBars = ScrollBars.Vertical;
                textBox.Dock = DockStyle.Fill;
                textBox.Text = Description;
                Button ok = new Button();
                ok.Text = okText_;
                ok.DialogResult = DialogResult.OK;
                Button cancel = new Button();
                cancel.Text = cancelText_;
                cancel.DialogResult = DialogResult.Cancel;
                FlowLayoutPanel buttons = new FlowLayoutPanel();
                buttons.FlowDirection = FlowDirection.RightToLeft;
                buttons.Dock = DockStyle.Bottom;
                buttons.AutoSize = true;
                buttons.Controls.Add(cancel);
                buttons.Controls.Add(ok);
                dialog.Controls.Add(textBox);
                dialog.Controls.Add(buttons);
                dialog.Text = title_;
                dialog.Font = Font;
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.ShowInTaskbar = false;
                dialog.MinimizeBox = false;
                dialog.MaximizeBox = false;
                dialog.ClientSize = new Size(360, 180);
                if (dialog.ShowDialog(FindForm()) == DialogResult.OK && textBox.Text != Description)
                {
                    Description = textBox.Text;
                    if (DescriptionChanged != null)
                    {
                        DescriptionChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
    }
}
