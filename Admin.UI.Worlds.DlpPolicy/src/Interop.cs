using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy
{
    /// <summary>
    /// Win32 window messages to the world's own windows. Off Windows the message goes straight
    /// to the control's window procedure.
    /// </summary>
    internal static class Interop
    {
        private static readonly bool IS_WINDOWS_ = Environment.OSVersion.Platform == PlatformID.Win32NT;

        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        private static extern bool PostMessage_(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage_(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>Queues a message to a window; false when it could not be queued.</summary>
        public static bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            if (IS_WINDOWS_)
            {
                return PostMessage_(hWnd, msg, wParam, lParam);
            }
            Control control = Control.FromHandle(hWnd);
            if (control == null)
            {
                return false;
            }
            control.BeginInvoke(new MethodInvoker(delegate { Dispatch_(control, msg, wParam, lParam); }));
            return true;
        }

        /// <summary>Sends a message to a window and returns its result.</summary>
        public static IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            if (IS_WINDOWS_)
            {
                return SendMessage_(hWnd, msg, wParam, lParam);
            }
            Control control = Control.FromHandle(hWnd);
            return control == null ? IntPtr.Zero : Dispatch_(control, msg, wParam, lParam);
        }

        private static IntPtr Dispatch_(Control control, uint msg, IntPtr wParam, IntPtr lParam)
        {
            Message message = Message.Create(control.Handle, (int)msg, wParam, lParam);
            control.WindowTarget.OnMessage(ref message);
            return message.Result;
        }
    }
}
