using System.ComponentModel;

namespace Caltavex.Protector.Admin.UI.Worlds.Controls
{
    /// <summary>
    /// event args of before window change - should be supported cancelation.
    /// note: null will be sent in all cases we are canceling a request before sending anything to child window - since when window canceling its request child has nothing to cancel with.
    /// </summary>
    public class WindowCancelEventArgs
    {
        #region Members

        private object _window;
        /// <summary>
        /// Cancel reads and writes through this object, so with the third constructor setting
        /// Cancel also changes the caller's CancelEventArgs.
        /// </summary>
        private System.ComponentModel.CancelEventArgs _cancelEventArgs;

        #endregion

        #region c'tor
        /// <summary>
        /// CTor.
        /// </summary>
        /// <param name="window">sender window</param>
        public WindowCancelEventArgs(object window)
        {
            _window = window;
            _cancelEventArgs = new CancelEventArgs();
        }

        /// <summary>
        /// CTor.
        /// </summary>
        /// <param name="window">sender window</param>
        /// <param name="cancel">cancel request</param>
        public WindowCancelEventArgs(object window, bool cancel)
        {
            _window = window;
            _cancelEventArgs = new CancelEventArgs(cancel);
        }

        // this ctor is for backward compatability outside of interfaces
        /// <summary>
        /// CTor.
        /// </summary>
        /// <param name="window">sender window</param>
        /// <param name="cancelEventArgs">delegate to cancel event args</param>
        public WindowCancelEventArgs(object window, CancelEventArgs cancelEventArgs)
        {
            _window = window;
            // Kept as given, not copied. It must not be null, because Cancel dereferences it on
            // every get and set.
            _cancelEventArgs = cancelEventArgs;
        }
        #endregion

        #region Properties

        /// <summary>
        /// sender
        /// </summary>
        public object Window
        {
            get { return _window; }
            set { _window = value; }
        }

        /// <summary>
        /// cancel request
        /// </summary>
        public bool Cancel
        {
            // False unless the constructor or a handler has set it.
            get { return _cancelEventArgs.Cancel; }
            set { _cancelEventArgs.Cancel = value; }
        }

        #endregion
    }
}
