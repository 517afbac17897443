using System;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
    public partial class UserManagementPanel
    {
        /// <summary>
        /// The controls follow the chosen mode from the first time the page is shown.
        /// </summary>
        private void UserManagementPanel_Load(object sender, EventArgs e)
        {
            UpdateControlsState_();
        }
    }
}
