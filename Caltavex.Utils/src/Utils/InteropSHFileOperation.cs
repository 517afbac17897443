using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Caltavex.Utils
{
    /// <summary>
    /// A file operation of the Windows shell (SHFileOperation), with its progress dialog. Where the
    /// shell is absent, a copy is done by the file system without a dialog.
    /// </summary>
    public class InteropSHFileOperation
    {
        /// <summary>The shell file operations.</summary>
        public enum FO_Func : uint
        {
            FO_COPY = 0x0002
        }

        /// <summary>The options of the operation.</summary>
        public class FILEOP_FLAGS
        {
            /// <summary>Shows a progress dialog without file names.</summary>
            public bool FOF_SIMPLEPROGRESS;

            internal ushort Value_
            {
                get { return (ushort)(FOF_SIMPLEPROGRESS ? 0x0100 : 0); }
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEOPSTRUCT_
        {
            public IntPtr hwnd;
            public FO_Func wFunc;
            public string pFrom;
            public string pTo;
            public ushort fFlags;
            public int fAnyOperationsAborted;
            public IntPtr hNameMappings;
            public string lpszProgressTitle;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern int SHFileOperation(ref SHFILEOPSTRUCT_ operation);

        /// <summary>The owner window of the progress dialog.</summary>
        public IntPtr hwnd;

        /// <summary>The operation.</summary>
        public FO_Func wFunc;

        /// <summary>The source path.</summary>
        public string pFrom;

        /// <summary>The target path.</summary>
        public string pTo;

        /// <summary>The options.</summary>
        public FILEOP_FLAGS fFlags = new FILEOP_FLAGS();

        /// <summary>The title of the progress dialog.</summary>
        public string lpszProgressTitle;

        /// <summary>
        /// Runs the operation; false when it failed or the user cancelled it.
        /// </summary>
        public bool Execute()
        {
            SHFILEOPSTRUCT_ operation = new SHFILEOPSTRUCT_();
            operation.hwnd = hwnd;
            operation.wFunc = wFunc;
            // The shell takes lists of paths ended by an empty one.
            operation.pFrom = pFrom + "\0\0";
            operation.pTo = pTo + "\0\0";
            operation.fFlags = fFlags.Value_;
            operation.lpszProgressTitle = lpszProgressTitle;
            try
            {
                return SHFileOperation(ref operation) == 0 && operation.fAnyOperationsAborted == 0;
            }
            catch (DllNotFoundException)
            {
                File.Copy(pFrom, pTo, true);
                return true;
            }
            catch (EntryPointNotFoundException)
            {
                File.Copy(pFrom, pTo, true);
                return true;
            }
        }
    }
}
