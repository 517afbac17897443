using System.Security.Principal;
using Caltavex.Utils.WinOS;

namespace Caltavex.Common.Login
{
    /// <summary>Logs on any Windows user Windows accepts; roles are the user's Windows groups.</summary>
    public class AllowAllWindowsUsersLogin : ILogin
    {
        private WindowsPrincipal principal_;

        /// <inheritdoc/>
        public void Login(string userDomain, string userName, string password)
        {
            Login(Win32PrincipalUtils.GetWindowsIdentity(userName, userDomain, password));
        }

        /// <summary>Takes the Windows user already logged on.</summary>
        public void Login(WindowsIdentity identity)
        {
            principal_ = Win32PrincipalUtils.GetWindowsPrincipal(identity);
        }

        /// <inheritdoc/>
        public IPrincipal GetLoggedInPrincipal()
        {
            return principal_;
        }

        /// <inheritdoc/>
        public bool IsInRole(string roleName)
        {
            return principal_ != null && principal_.IsInRole(roleName);
        }
    }
}
