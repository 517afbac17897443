using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Caltavex.Utils.OS.UnixOS
{
    /// <summary>
    /// Marshals strings to native code as NUL-terminated UTF-32 (the wchar_t of Unix), for
    /// <c>[MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf32UnixMarshaler))]</c>.
    /// </summary>
    public class Utf32UnixMarshaler : ICustomMarshaler
    {
        private static readonly Utf32UnixMarshaler instance_ = new Utf32UnixMarshaler();

        /// <summary>Called by the runtime to get the marshaler.</summary>
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return instance_;
        }

        /// <inheritdoc/>
        public IntPtr MarshalManagedToNative(object managed)
        {
            if (managed == null)
            {
                return IntPtr.Zero;
            }
            byte[] bytes = Encoding.UTF32.GetBytes((string)managed + "\0");
            IntPtr native = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, native, bytes.Length);
            return native;
        }

        /// <inheritdoc/>
        public object MarshalNativeToManaged(IntPtr native)
        {
            if (native == IntPtr.Zero)
            {
                return null;
            }
            int length = 0;
            while (Marshal.ReadInt32(native, length * 4) != 0)
            {
                length++;
            }
            byte[] bytes = new byte[length * 4];
            Marshal.Copy(native, bytes, 0, bytes.Length);
            return Encoding.UTF32.GetString(bytes);
        }

        /// <inheritdoc/>
        public void CleanUpNativeData(IntPtr native)
        {
            Marshal.FreeHGlobal(native);
        }

        /// <inheritdoc/>
        public void CleanUpManagedData(object managed)
        {
        }

        /// <inheritdoc/>
        public int GetNativeDataSize()
        {
            return -1;
        }
    }
}
