using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.WinOS
{
    /// <summary>
    /// Runs code as a given Windows user: <see cref="Impersonate"/> logs the user on and
    /// impersonates him until the impersonator is disposed, after which it can impersonate again.
    /// Without credentials, or where Windows logons don't exist, the code runs as the current user.
    /// </summary>
    public class WindowsUserImpersonator : IDisposable
    {
        private const int LOGON32_LOGON_NEW_CREDENTIALS_ = 9;
        private const int LOGON32_PROVIDER_WINNT50_ = 3;

        private string user_;
        private string domain_;
        private string password_;
        private IntPtr token_ = IntPtr.Zero;
        private WindowsImpersonationContext context_;
        private Tracer tracer_;

        /// <summary>
        /// An impersonator without credentials (code runs as the current user until
        /// <see cref="SetCredentials"/> is called).
        /// </summary>
        public WindowsUserImpersonator()
        {
        }

        /// <summary>
        /// An impersonator of the given user.
        /// </summary>
        public WindowsUserImpersonator(string user, string domain, string password)
        {
            SetCredentials(user, domain, password);
        }

        /// <summary>
        /// An impersonator of the given user, tracing its logons to the tracer.
        /// </summary>
        public WindowsUserImpersonator(string user, string domain, string password, Tracer tracer)
            : this(user, domain, password)
        {
            tracer_ = tracer;
        }

        /// <summary>
        /// The impersonated user as "domain\user" (or "user" without a domain); empty without credentials.
        /// </summary>
        public string User
        {
            get { return string.IsNullOrEmpty(user_) ? string.Empty : Win32PrincipalUtils.FormatWindowsIdentityName(user_, domain_); }
        }

        /// <summary>
        /// Replaces the credentials; the next <see cref="Impersonate"/> logs the new user on.
        /// </summary>
        public void SetCredentials(string user, string domain, string password)
        {
            lock (this)
            {
                CloseHandles();
                user_ = user;
                domain_ = domain;
                password_ = password;
            }
        }

        /// <summary>
        /// Starts impersonating the user on this thread.
        /// </summary>
        /// <exception cref="Win32Exception">The user could not be logged on.</exception>
        public void Impersonate()
        {
            lock (this)
            {
                if (string.IsNullOrEmpty(user_) || Environment.OSVersion.Platform != PlatformID.Win32NT) return;
                if (context_ != null) return;
                if (token_ == IntPtr.Zero && !LogonUser_(user_, domain_, password_, LOGON32_LOGON_NEW_CREDENTIALS_, LOGON32_PROVIDER_WINNT50_, out token_))
                {
                    token_ = IntPtr.Zero;
                    if (tracer_ != null) tracer_.Error("Failed to log on user '{0}'", User);
                    throw new Win32Exception(Marshal.GetLastWin32Error(), string.Format("Failed to log on user '{0}'", User));
                }
                context_ = WindowsIdentity.Impersonate(token_);
                if (tracer_ != null) tracer_.Debug("Impersonating '{0}'", User);
            }
        }

        /// <summary>
        /// Ends the impersonation; the logon is kept for the next <see cref="Impersonate"/>.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                if (context_ != null)
                {
                    context_.Undo();
                    context_.Dispose();
                    context_ = null;
                }
            }
        }

        /// <summary>
        /// Ends the impersonation and drops the logon.
        /// </summary>
        public void CloseHandles()
        {
            lock (this)
            {
                Dispose();
                if (token_ != IntPtr.Zero)
                {
                    CloseHandle_(token_);
                    token_ = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// The impersonated user.
        /// </summary>
        public override string ToString()
        {
            return User;
        }

        [DllImport("advapi32.dll", EntryPoint = "LogonUser", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser_(string user, string domain, string password, int logonType, int logonProvider, out IntPtr token);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseHandle_(IntPtr handle);
    }
}
