using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.XP
{
    /// <summary>
    /// A radio button drawn by the system, in the XP look where themes are on.
    /// </summary>
    public class XpRadioButton : RadioButton
    {
        /// <summary>
        /// Creates the control, drawn by the system.
        /// </summary>
        public XpRadioButton()
        {
            FlatStyle = FlatStyle.System;
        }
    }
}
