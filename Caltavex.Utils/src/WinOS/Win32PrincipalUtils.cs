using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Caltavex.Utils.Exceptions;
using WindowsLogon;

namespace Caltavex.Utils.WinOS
{
    /// <summary>
    /// Windows accounts: names and SIDs, logons and account rights.
    /// </summary>
    public static class Win32PrincipalUtils
    {
        private const int LOGON32_LOGON_NETWORK_ = 3;
        private const int LOGON32_PROVIDER_DEFAULT_ = 0;
        private const int POLICY_CREATE_ACCOUNT_ = 0x10;
        private const int POLICY_LOOKUP_NAMES_ = 0x800;
        private const int ERROR_LOGON_FAILURE_ = 1326;

        [StructLayout(LayoutKind.Sequential)]
        private struct LsaUnicodeString_
        {
            public ushort Length;
            public ushort MaximumLength;
            [MarshalAs(UnmanagedType.LPWStr)] public string Buffer;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct LsaObjectAttributes_
        {
            public int Length;
            public IntPtr RootDirectory;
            public IntPtr ObjectName;
            public int Attributes;
            public IntPtr SecurityDescriptor;
            public IntPtr SecurityQualityOfService;
        }

        /// <summary>
        /// "domain\user", or "user" without a domain.
        /// </summary>
        public static string FormatWindowsIdentityName(string user, string domain)
        {
            return string.IsNullOrEmpty(domain) ? user : domain + "\\" + user;
        }

        /// <summary>
        /// Splits "domain\user" or "user@domain"; a bare name gets an empty domain.
        /// </summary>
        public static void ParseWindowsUniquePrincipalName(string name, out string domain, out string user)
        {
            int slash = name.IndexOf('\\');
            int at = name.LastIndexOf('@');
            if (slash >= 0)
            {
                domain = name.Substring(0, slash);
                user = name.Substring(slash + 1);
            }
            else if (at >= 0)
            {
                user = name.Substring(0, at);
                domain = name.Substring(at + 1);
            }
            else
            {
                domain = string.Empty;
                user = name;
            }
        }

        /// <summary>
        /// The account name ("domain\name") of a SID given as text; the SID itself when it can't be
        /// translated here.
        /// </summary>
        public static string GetUserOrGroupNameFromSid(string sid)
        {
            string name = IsWindows_ ? null : LogonService.LookupAccountSid(sid);
            if (name != null)
            {
                return name;
            }
            try
            {
                return new SecurityIdentifier(sid).Translate(typeof(NTAccount)).Value;
            }
            catch (Exception e) when (e is IdentityNotMappedException || e is SystemException)
            {
                return sid;
            }
        }

        /// <summary>
        /// The SID, as text, of a user account.
        /// </summary>
        public static string GetSidForUser(string user, string domain)
        {
            string sid = IsWindows_ ? null : LogonService.LookupAccountName(FormatWindowsIdentityName(user, domain));
            if (sid != null)
            {
                return sid;
            }
            NTAccount account = string.IsNullOrEmpty(domain) ? new NTAccount(user) : new NTAccount(domain, user);
            return account.Translate(typeof(SecurityIdentifier)).Value;
        }

        /// <summary>
        /// The localized name of a well-known group (e.g. "Everyone" for the world SID); its SID
        /// as text when it can't be translated here.
        /// </summary>
        public static string GetWellKnownGroupName(WellKnownSidType sidType)
        {
            SecurityIdentifier sid = new SecurityIdentifier(sidType, null);
            return GetUserOrGroupNameFromSid(sid.Value);
        }

        /// <summary>
        /// Logs the user on and returns his identity. Off Windows WindowsLogon's LogonService
        /// logs on the accounts its windowslogon.xml lists.
        /// </summary>
        /// <exception cref="SOperationAbortedException">Errors.UserNotAuthenticated: wrong account or
        /// password (the Win32Exception of the logon inside).</exception>
        public static WindowsIdentity GetWindowsIdentity(string user, string domain, string password)
        {
            if (!IsWindows_)
            {
                WindowsIdentity identity = LogonService.LogonUser(user, domain, password);
                if (identity == null)
                {
                    throw LogonFailure_(ERROR_LOGON_FAILURE_, user, domain);
                }
                return identity;
            }
            IntPtr token;
            if (!LogonUser_(user, domain, password, LOGON32_LOGON_NETWORK_, LOGON32_PROVIDER_DEFAULT_, out token))
            {
                throw LogonFailure_(Marshal.GetLastWin32Error(), user, domain);
            }
            try
            {
                return new WindowsIdentity(token);
            }
            finally
            {
                CloseHandle_(token);
            }
        }

        /// <summary>
        /// True when the user (logged on with the password) belongs to the local administrators.
        /// </summary>
        public static bool IsAdminUser(string user, string domain, string password)
        {
            using (WindowsIdentity identity = GetWindowsIdentity(user, domain, password))
            {
                return GetWindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        /// <summary>
        /// The principal of a logged-on identity, whose roles are its Windows groups.
        /// </summary>
        public static WindowsPrincipal GetWindowsPrincipal(WindowsIdentity identity)
        {
            return LogonService.GetPrincipal(identity);
        }

        /// <summary>
        /// Grants an account a right (such as "SeServiceLogonRight") on a machine (null: this
        /// one). Where Windows account rights don't exist, nothing is granted.
        /// </summary>
        public static void AddAccountPermission(string machineName, string account, string right)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) return;
            SecurityIdentifier sid = (SecurityIdentifier)new NTAccount(account).Translate(typeof(SecurityIdentifier));
            byte[] sidBytes = new byte[sid.BinaryLength];
            sid.GetBinaryForm(sidBytes, 0);
            LsaObjectAttributes_ attributes = new LsaObjectAttributes_();
            attributes.Length = Marshal.SizeOf(typeof(LsaObjectAttributes_));
            LsaUnicodeString_[] system = machineName == null ? null : new[] { ToLsaString_(machineName) };
            IntPtr policy;
            CheckLsa_(LsaOpenPolicy_(system, ref attributes, POLICY_CREATE_ACCOUNT_ | POLICY_LOOKUP_NAMES_, out policy));
            try
            {
                CheckLsa_(LsaAddAccountRights_(policy, sidBytes, new[] { ToLsaString_(right) }, 1));
            }
            finally
            {
                LsaClose_(policy);
            }
        }

        private static SOperationAbortedException LogonFailure_(int win32Error, string user, string domain)
        {
            string name = FormatWindowsIdentityName(user, domain);
            return new SOperationAbortedException(new Win32Exception(win32Error, string.Format("Failed to log on user '{0}'", name)),
                Errors.UserNotAuthenticated, name);
        }

        private static bool IsWindows_
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        private static LsaUnicodeString_ ToLsaString_(string value)
        {
            LsaUnicodeString_ result = new LsaUnicodeString_();
            result.Buffer = value;
            result.Length = (ushort)(value.Length * 2);
            result.MaximumLength = (ushort)(value.Length * 2 + 2);
            return result;
        }

        private static void CheckLsa_(uint status)
        {
            if (status != 0) throw new Win32Exception(LsaNtStatusToWinError_(status));
        }

        [DllImport("advapi32.dll", EntryPoint = "LogonUser", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser_(string user, string domain, string password, int logonType, int logonProvider, out IntPtr token);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle")]
        private static extern bool CloseHandle_(IntPtr handle);

        [DllImport("advapi32.dll", EntryPoint = "LsaOpenPolicy")]
        private static extern uint LsaOpenPolicy_(LsaUnicodeString_[] systemName, ref LsaObjectAttributes_ attributes, int access, out IntPtr policy);

        [DllImport("advapi32.dll", EntryPoint = "LsaAddAccountRights")]
        private static extern uint LsaAddAccountRights_(IntPtr policy, byte[] accountSid, LsaUnicodeString_[] rights, int count);

        [DllImport("advapi32.dll", EntryPoint = "LsaClose")]
        private static extern uint LsaClose_(IntPtr policy);

        [DllImport("advapi32.dll", EntryPoint = "LsaNtStatusToWinError")]
        private static extern int LsaNtStatusToWinError_(uint status);
    }
}
