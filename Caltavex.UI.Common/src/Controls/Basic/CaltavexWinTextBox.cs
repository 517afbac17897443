using System;
using System.ComponentModel;
using System.Windows.Forms;
using Xceed.Editors;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// The text area of a CaltavexWinTextBox; handlers of its events receive this type.
    /// </summary>
    public class CaltavexTextBoxArea : TextBoxArea
    {
        private const int WM_PASTE_ = 0x0302;

        /// <summary>Takes over a paste; true when it did, so the default paste is skipped.</summary>
        internal Func<bool> PasteHandler_;

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_PASTE_ && PasteHandler_ != null && PasteHandler_())
            {
                return;
            }
            base.WndProc(ref m);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if ((keyData == (Keys.Control | Keys.V) || keyData == (Keys.Shift | Keys.Insert)) && PasteHandler_ != null && PasteHandler_())
            {
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    /// <summary>
    /// The console's text box: an Xceed WinTextBox whose text area is a CaltavexTextBoxArea.
    /// </summary>
    public class CaltavexWinTextBox : WinTextBox
    {
        /// <summary>
        /// Raised when the user pastes into the box; the handler then does the paste itself.
        /// </summary>
        public new event EventHandler Paste;

        /// <summary>
        /// Creates the text box.
        /// </summary>
        public CaltavexWinTextBox()
            : base(new CaltavexTextBoxArea())
        {
            ((CaltavexTextBoxArea)TextBoxArea).PasteHandler_ = delegate
            {
                if (Paste == null)
                {
                    return false;
                }
                Paste(this, EventArgs.Empty);
                return true;
            };
        }

        /// <summary>
        /// Creates the text box owned by the given components container (designer code).
        /// </summary>
        public CaltavexWinTextBox(IContainer container)
            : this()
        {
            if (container != null)
            {
                container.Add(this);
            }
        }
    }
}
