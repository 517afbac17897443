using System;
using System.Windows.Forms;

namespace Caltavex.UI.Common.Messaging
{
    /// <summary>
    /// The handle of a window of any process, usable as the owner of a dialog.
    /// </summary>
    public class WindowHandle : IWin32Window
    {
        /// <summary>
        /// Wraps the handle given as a number (0: no window).
        /// </summary>
        public WindowHandle(int handle)
        {
            Handle = new IntPtr(handle);
        }

        /// <summary>The handle.</summary>
        public IntPtr Handle { get; private set; }

        /// <summary>True when the other object is a handle of the same window.</summary>
        public override bool Equals(object obj)
        {
            WindowHandle other = obj as WindowHandle;
            return other != null && other.Handle == Handle;
        }

        /// <summary>The hash of the handle.</summary>
        public override int GetHashCode()
        {
            return Handle.GetHashCode();
        }
    }
}
