/*
 * Event data that carries search text, fixed when the object is built and then readable only
 * through the property.
 */
using System;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy
{
    public class SearchClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Assigned only in the constructor; a null argument is stored as is.
        /// </summary>
        string searchText_;

        public SearchClickedEventArgs(string searchText)
        {
            this.searchText_ = searchText;
        }

        public string SearchText
        {
            get
            {
                return this.searchText_;
            }
        }
    }
}
