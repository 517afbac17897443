using System;
using Caltavex.UI.Common.Controls.SecurityPolicy.Utils;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
    /// <summary>
    /// Event arguments for NavigationItemSelected event
    /// </summary>
    public class NavigationItemSelectedEventArgs : EventArgs
    {
        private SecurityPolicyPanels  _panel;
        /// <summary>
        /// Starts empty, but the constructor always overwrites it, so a null argument leaves it
        /// null.
        /// </summary>
        private string _navigationId = "";

        /// <summary>
        /// Both values are fixed at construction and exposed read-only.
        /// </summary>
        public NavigationItemSelectedEventArgs(SecurityPolicyPanels panel, string navigationId)
        {
            _panel = panel;
            _navigationId = navigationId;
        }

        /// <summary>
        /// panel type, logical panel oonly, 
        /// server or client trees will prepend server or client prefix
        /// </summary>
        public SecurityPolicyPanels Panel
        {
            get
            {
                return _panel;
            }
        }

        /// <summary>
        /// Unique name of panel where selection occurs
        /// it is unigue in desired type of tree
        /// </summary>
        public string NavigationId
        {
            get
            {
                return _navigationId;
            }
        }
    }
}
