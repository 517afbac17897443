using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.XP
{
    /// <summary>
    /// A push button drawn by the system, in the XP look where themes are on.
    /// </summary>
    public class XpButton : Button
    {
        /// <summary>
        /// Creates the control, drawn by the system.
        /// </summary>
        public XpButton()
        {
            FlatStyle = FlatStyle.System;
        }
    }
}
