using System.ComponentModel;
using Xceed.Editors;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// The text area of a CaltavexWinTextBox; handlers of its events receive this type.
    /// </summary>
    public class CaltavexTextBoxArea : TextBoxArea
    {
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
    }
}
