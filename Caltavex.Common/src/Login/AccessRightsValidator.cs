namespace Caltavex.Common.Login
{
    /// <summary>Checks the rights of the user logged on to the console (registered in the console's container).</summary>
    public class AccessRightsValidator
    {
        private readonly ILogin login_;

        /// <summary>Creates the validator of the user the login logged on.</summary>
        public AccessRightsValidator(ILogin login)
        {
            login_ = login;
        }

        /// <summary>Whether the user holds the rights on the resource; with throwOnFailure a refusal throws.</summary>
        /// <exception cref="Caltavex.Utils.Exceptions.SOperationAbortedException">INSUFFICIENT_ACCESS_RIGHTS: he does not, and throwOnFailure.</exception>
        public bool Validate(string resource, AccessRights.Rights rights, bool throwOnFailure)
        {
            PrivilegedPrincipal principal = null;
            try
            {
                principal = login_.GetLoggedInPrincipal() as PrivilegedPrincipal;
            }
            catch (Caltavex.Utils.Exceptions.SOperationAbortedException) when (!throwOnFailure)
            {
                // No one is logged on (a console started without a login): no rights.
            }
            if (principal != null && principal.AccessRights.HasRights(resource, rights))
            {
                return true;
            }
            if (throwOnFailure)
            {
                throw LoginUtils.GetException(rights, resource);
            }
            return false;
        }
    }
}
