using System;

namespace Caltavex.Common.Authentication
{
    /// <summary>The prefixes an agent puts before a user id to tell how the user authenticates.</summary>
    public static class AuthenticationUtils
    {
        /// <summary>The prefix of a user local to the endpoint (also the start of such a user's stored SID).</summary>
        public const string LocalUsersPrefix = "LOCAL\\";

        /// <summary>The prefix of a user authenticating with a certificate.</summary>
        public const string PkiUsersPrefix = "PKI\\";

        /// <summary>How the user of the id authenticates.</summary>
        public static UserAuthenticationType GetUserAuthenticationType(string userId)
        {
            if (IsLocalUsersName(userId))
            {
                return UserAuthenticationType.Local;
            }
            return userId != null && userId.StartsWith(PkiUsersPrefix, StringComparison.OrdinalIgnoreCase)
                ? UserAuthenticationType.PKI : UserAuthenticationType.Domain;
        }

        /// <summary>Whether the id is of a user local to the endpoint.</summary>
        public static bool IsLocalUsersName(string userId)
        {
            return userId != null && userId.StartsWith(LocalUsersPrefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The id without its authentication prefix.</summary>
        public static string CleanPrefixes(string userId)
        {
            switch (GetUserAuthenticationType(userId))
            {
                case UserAuthenticationType.Local: return userId.Substring(LocalUsersPrefix.Length);
                case UserAuthenticationType.PKI: return userId.Substring(PkiUsersPrefix.Length);
                default: return userId;
            }
        }
    }
}
