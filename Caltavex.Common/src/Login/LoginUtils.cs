using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;

namespace Caltavex.Common.Login
{
    /// <summary>Checks console users' rights on the server.</summary>
    public static class LoginUtils
    {
        /// <summary>Checks the principal holds the rights on the resource.</summary>
        /// <exception cref="SOperationAbortedException">INSUFFICIENT_ACCESS_RIGHTS: he does not.</exception>
        public static bool ValidateAccessRights(Tracer tracer, PrivilegedPrincipal principal, string resource, AccessRights.Rights rights)
        {
            return ValidateAccessRights(tracer, principal, resource, rights, true);
        }

        /// <summary>Whether the principal holds the rights on the resource; with throwOnFailure a refusal throws.</summary>
        /// <exception cref="SOperationAbortedException">INSUFFICIENT_ACCESS_RIGHTS: he does not, and throwOnFailure.</exception>
        public static bool ValidateAccessRights(Tracer tracer, PrivilegedPrincipal principal, string resource, AccessRights.Rights rights,
            bool throwOnFailure)
        {
            if (principal != null && principal.AccessRights.HasRights(resource, rights))
            {
                return true;
            }
            tracer.Warning("{0} lacks the {1} right on {2}", principal == null ? "An unknown user" : principal.Identity.Name, rights, resource);
            if (throwOnFailure)
            {
                throw GetException(rights, resource);
            }
            return false;
        }

        /// <summary>The error of a user lacking the rights on the resources.</summary>
        public static SOperationAbortedException GetException(AccessRights.Rights rights, params string[] resources)
        {
            return new SOperationAbortedException(Errors.INSUFFICIENT_ACCESS_RIGHTS, "Missing the {0} right on {1}", rights,
                string.Join(", ", resources));
        }

        /// <summary>Every right on every resource.</summary>
        public static AccessRights GetFullAccessRights()
        {
            AccessRights rights = new AccessRights();
            rights.AddRights(AccessRights.AnyResource, AccessRights.Rights.All);
            return rights;
        }
    }
}
