using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.XP
{
    /// <summary>
    /// The text box of the console's XP-look forms: a Windows Forms text box with a flat single
    /// border.
    /// </summary>
    public class XpTextBox : TextBox
    {
        /// <summary>
        /// Creates the text box.
        /// </summary>
        public XpTextBox()
        {
            BorderStyle = BorderStyle.FixedSingle;
        }
    }
}
