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

        /// <summary>
        /// Ctrl+V and Shift+Insert go to the owner's Paste event when it has handlers.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if ((keyData == (Keys.Control | Keys.V) || keyData == (Keys.Shift | Keys.Insert)) && RaisePaste_())
            {
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// A paste message (the context menu's) goes to the owner's Paste event when it has handlers.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_PASTE_ && RaisePaste_())
            {
                return;
            }
            base.WndProc(ref m);
        }

        private bool RaisePaste_()
        {
            CaltavexWinTextBox owner = Parent as CaltavexWinTextBox;
            return owner != null && owner.RaisePaste_();
        }
    }

    /// <summary>
    /// The console's text box: an Xceed WinTextBox whose text area is a CaltavexTextBoxArea.
    /// </summary>
    public class CaltavexWinTextBox : WinTextBox
    {
        /// <summary>
        /// Creates the text box.
        /// </summary>
        public CaltavexWinTextBox()
            : base(new CaltavexTextBoxArea())
        {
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

        /// <summary>
        /// Raised instead of the text area's own paste when the user pastes (keyboard or menu);
        /// its handlers place the clipboard's text themselves.
        /// </summary>
        public new event EventHandler Paste;

        internal bool RaisePaste_()
        {
            EventHandler handler = Paste;
            if (handler == null)
            {
                return false;
            }
            handler(this, EventArgs.Empty);
            return true;
        }
    }
}
