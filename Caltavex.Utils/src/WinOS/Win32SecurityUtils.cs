using System;
using System.IO;
using System.Security.Principal;

namespace Caltavex.Utils.WinOS
{
    /// <summary>
    /// Tests whether an account can reach a file or directory, by trying the access as that account.
    /// </summary>
    public static class Win32SecurityUtils
    {
        /// <summary>
        /// True when the identity may access the directory as asked.
        /// </summary>
        /// <exception cref="DirectoryNotFoundException">The directory does not exist.</exception>
        public static bool TestDirectoryAccessPermissions(string directory, WindowsIdentity identity, DirectoryAccessType accessType)
        {
            using (ImpersonateIfOther_(identity))
            {
                return ProbeDirectory_(directory, accessType);
            }
        }

        /// <summary>
        /// True when the given Windows user may access the directory as asked.
        /// </summary>
        /// <exception cref="DirectoryNotFoundException">The directory does not exist.</exception>
        public static bool TestDirectoryAccessPermissions(string directory, string domain, string user, string password, DirectoryAccessType accessType)
        {
            using (WindowsUserImpersonator impersonator = new WindowsUserImpersonator(user, domain, password))
            {
                impersonator.Impersonate();
                try
                {
                    return ProbeDirectory_(directory, accessType);
                }
                finally
                {
                    impersonator.CloseHandles();
                }
            }
        }

        /// <summary>
        /// True when the identity may access the file as asked.
        /// </summary>
        /// <exception cref="FileNotFoundException">The file does not exist.</exception>
        public static bool TestFileAccessPermissions(string file, WindowsIdentity identity, FileAccessType accessType)
        {
            if (!File.Exists(file)) throw new FileNotFoundException("File could not be found", file);
            FileAccess access = (accessType & FileAccessType.Write) != 0
                ? ((accessType & FileAccessType.Read) != 0 ? FileAccess.ReadWrite : FileAccess.Write)
                : FileAccess.Read;
            using (ImpersonateIfOther_(identity))
            {
                try
                {
                    using (new FileStream(file, FileMode.Open, access, FileShare.ReadWrite | FileShare.Delete))
                    {
                        return true;
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    return false;
                }
                catch (IOException)
                {
                    return false;
                }
            }
        }

        private static IDisposable ImpersonateIfOther_(WindowsIdentity identity)
        {
            if (identity == null || Environment.OSVersion.Platform != PlatformID.Win32NT) return null;
            using (WindowsIdentity current = WindowsIdentity.GetCurrent())
            {
                if (current.User == identity.User) return null;
            }
            return identity.Impersonate();
        }

        private static bool ProbeDirectory_(string directory, DirectoryAccessType accessType)
        {
            if (!Directory.Exists(directory)) throw new DirectoryNotFoundException(string.Format("Directory '{0}' could not be found", directory));
            try
            {
                if ((accessType & DirectoryAccessType.Read) != 0)
                {
                    Directory.GetFileSystemEntries(directory);
                }
                if ((accessType & DirectoryAccessType.Write) != 0)
                {
                    string probe = Path.Combine(directory, "~access" + Guid.NewGuid().ToString("N") + ".tmp");
                    File.WriteAllBytes(probe, new byte[0]);
                    File.Delete(probe);
                }
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
