using System.Security.Principal;

namespace Caltavex.Common.Login
{
    /// <summary>Logs a user on and tells who is logged on.</summary>
    public interface ILogin
    {
        /// <summary>Logs the user on; throws when the credentials are refused.</summary>
        void Login(string userDomain, string userName, string password);

        /// <summary>The principal logged on.</summary>
        IPrincipal GetLoggedInPrincipal();

        /// <summary>Whether the user logged on belongs to the role (a Windows group).</summary>
        bool IsInRole(string roleName);
    }
}
