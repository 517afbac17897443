using System;

namespace Caltavex.UI.Common.Controls.Layout
{
    public partial class LayoutXPButton
    {
        /// <summary>
        /// Clicks the button. With <paramref name="checkState"/> true only when it is enabled and
        /// shown, as PerformClick(); with false the click is raised in any state, and the Click
        /// handlers decide.
        /// </summary>
        public void PerformClick(bool checkState)
        {
            if (checkState)
            {
                PerformClick();
            }
            else
            {
                OnClick(EventArgs.Empty);
            }
        }
    }
}
