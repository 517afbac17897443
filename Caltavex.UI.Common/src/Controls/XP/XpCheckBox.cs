using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.XP
{
    /// <summary>
    /// A check box drawn by the system, in the XP look where themes are on.
    /// </summary>
    public class XpCheckBox : CheckBox
    {
        /// <summary>
        /// Creates the control, drawn by the system.
        /// </summary>
        public XpCheckBox()
        {
            FlatStyle = FlatStyle.System;
        }
    }
}
