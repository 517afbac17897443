using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Caltavex.Utils.OS.UnixOS
{
    /// <summary>
    /// Marshals strings to native code as zero-terminated UTF-32 (the wchar_t of Unix systems).
    /// </summary>
    public class Utf32UnixMarshaler : ICustomMarshaler
    {
        private static readonly Utf32UnixMarshaler instance_ = new Utf32UnixMarshaler();

        /// <summary>
        /// The marshaler instance the runtime asks for.
        /// </summary>
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return instance_;
        }

        /// <summary>
        /// Copies the string to native memory as zero-terminated UTF-32.
        /// </summary>
        public IntPtr MarshalManagedToNative(object managed)
        {
            if (managed == null) return IntPtr.Zero;
            byte[] bytes = Encoding.UTF32.GetBytes((string)managed + "\0");
            IntPtr native = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, native, bytes.Length);
            return native;
        }

        /// <summary>
        /// Reads a zero-terminated UTF-32 string from native memory.
        /// </summary>
        public object MarshalNativeToManaged(IntPtr native)
        {
            if (native == IntPtr.Zero) return null;
            int length = 0;
            while (Marshal.ReadInt32(native, length * 4) != 0) length++;
            byte[] bytes = new byte[length * 4];
            Marshal.Copy(native, bytes, 0, bytes.Length);
            return Encoding.UTF32.GetString(bytes);
        }

        /// <summary>
        /// Frees native memory this marshaler allocated.
        /// </summary>
        public void CleanUpNativeData(IntPtr native)
        {
            if (native != IntPtr.Zero) Marshal.FreeHGlobal(native);
        }

        /// <summary>
        /// Managed strings need no clean-up.
        /// </summary>
        public void CleanUpManagedData(object managed)
        {
        }

        /// <summary>
        /// -1: the size is not fixed.
        /// </summary>
        public int GetNativeDataSize()
        {
            return -1;
        }
    }
}
