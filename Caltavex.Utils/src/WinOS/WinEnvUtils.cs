using System;
using System.Diagnostics;
using System.DirectoryServices;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;

namespace Caltavex.Utils.WinOS
{
    /// <summary>
    /// Facts about the Windows environment: paths, users, sessions and the desktop. Where the
    /// machine is not Windows, each call answers from what the machine has.
    /// </summary>
    public static class WinEnvUtils
    {
        private const int SHCNE_ASSOCCHANGED_ = 0x08000000;
        private const int SHCNF_IDLIST_ = 0;

        private static bool IsWindows_
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        /// <summary>
        /// True when the path (environment variables expanded) lies on a local drive, not on a
        /// network share or mapped network drive.
        /// </summary>
        public static bool IsLocalPath(string path)
        {
            string resolvedPath;
            return IsLocalPath(path, out resolvedPath);
        }

        /// <summary>
        /// True when the path (environment variables expanded) lies on a local drive;
        /// <paramref name="resolvedPath"/> gets the expanded path, with a mapped network drive
        /// replaced by its UNC path.
        /// </summary>
        public static bool IsLocalPath(string path, out string resolvedPath)
        {
            resolvedPath = GetUncOfMappedDrivePath(Environment.ExpandEnvironmentVariables(path));
            if (resolvedPath.StartsWith(@"\\") || resolvedPath.StartsWith("//")) return false;
            if (!IsWindows_) return true;
            string root = Path.GetPathRoot(Path.GetFullPath(resolvedPath));
            return string.IsNullOrEmpty(root) || new DriveInfo(root).DriveType != DriveType.Network;
        }

        /// <summary>
        /// Replaces the drive of a path on a mapped network drive by the drive's UNC path; other
        /// paths come back unchanged.
        /// </summary>
        public static string GetUncOfMappedDrivePath(string path)
        {
            if (!IsWindows_ || path == null || path.Length < 2 || path[1] != ':') return path;
            StringBuilder remote = new StringBuilder(1024);
            int length = remote.Capacity;
            if (WNetGetConnection_(path.Substring(0, 2), remote, ref length) != 0) return path;
            return remote.ToString().TrimEnd('\\') + path.Substring(2);
        }

        /// <summary>
        /// The id of the Windows session this process runs in.
        /// </summary>
        public static uint GetCurrentWindowsSessionId()
        {
            return (uint)Process.GetCurrentProcess().SessionId;
        }

        /// <summary>
        /// The current user as "domain\user".
        /// </summary>
        public static string GetCurrentUserFullName()
        {
            return GetFullUserName(Environment.UserName, Environment.UserDomainName);
        }

        /// <summary>
        /// The user as "domain\user", or just the user without a domain.
        /// </summary>
        public static string GetFullUserName(string user, string domain)
        {
            return Win32PrincipalUtils.FormatWindowsIdentityName(user, domain);
        }

        /// <summary>
        /// True on a 64-bit operating system.
        /// </summary>
        public static bool Is64BitOperatingSystem()
        {
            return Environment.Is64BitOperatingSystem;
        }

        /// <summary>
        /// On a 64-bit system, turns a path under the 64-bit program files folder into the same path
        /// under the 32-bit one; otherwise the path comes back unchanged.
        /// </summary>
        public static string ReplaceToProgramFilesx86Path(string path)
        {
            if (!Is64BitOperatingSystem()) return path;
            string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string programFilesX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            if (string.IsNullOrEmpty(programFiles) || string.IsNullOrEmpty(programFilesX86) || programFiles == programFilesX86) return path;
            if (!path.StartsWith(programFiles, StringComparison.OrdinalIgnoreCase)) return path;
            return programFilesX86 + path.Substring(programFiles.Length);
        }

        /// <summary>
        /// The folder of the running .NET Framework.
        /// </summary>
        public static string GetPathToDotNetFramework()
        {
            return RuntimeEnvironment.GetRuntimeDirectory();
        }

        /// <summary>
        /// True when the machine belongs to no domain; on failure false, with the error in
        /// <paramref name="exception"/>.
        /// </summary>
        public static bool IsInWorkgroup(out Exception exception)
        {
            exception = null;
            try
            {
                // Off Windows a machine of no domain reports "(none)", the kernel's domain name.
                string domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                return string.IsNullOrEmpty(domainName) || domainName == "(none)";
            }
            catch (Exception e)
            {
                exception = e;
                return false;
            }
        }

        /// <summary>
        /// Creates a local group on this machine.
        /// </summary>
        public static void CreateLocalGroup(string groupName)
        {
            if (IsWindows_)
            {
                using (DirectoryEntry computer = new DirectoryEntry("WinNT://" + Environment.MachineName + ",computer"))
                using (DirectoryEntry group = computer.Children.Add(groupName, "group"))
                {
                    group.CommitChanges();
                }
                return;
            }
            using (Process process = Process.Start(new ProcessStartInfo("groupadd", "\"" + groupName + "\"") { UseShellExecute = false }))
            {
                process.WaitForExit();
                if (process.ExitCode != 0) throw new InvalidOperationException(string.Format("Failed to create local group '{0}'", groupName));
            }
        }

        /// <summary>
        /// Makes the Windows shell redraw desktop icons and shortcuts.
        /// </summary>
        public static void RefreshDesktopIcons()
        {
            if (IsWindows_) SHChangeNotify_(SHCNE_ASSOCCHANGED_, SHCNF_IDLIST_, IntPtr.Zero, IntPtr.Zero);
        }

        [DllImport("mpr.dll", EntryPoint = "WNetGetConnectionW", CharSet = CharSet.Unicode)]
        private static extern int WNetGetConnection_(string localName, StringBuilder remoteName, ref int length);

        [DllImport("shell32.dll", EntryPoint = "SHChangeNotify")]
        private static extern void SHChangeNotify_(int eventId, int flags, IntPtr item1, IntPtr item2);
    }
}
