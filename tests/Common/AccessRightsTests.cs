using System.Collections.Generic;
using System.Security.Principal;
using Caltavex.Common.Login;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Common
{
    /// <summary>
    /// The server gives a console user the rights of his role and refuses each call that needs
    /// a right the role lacks.
    /// </summary>
    public class AccessRightsTests
    {
        private const string Roles_ =
            "<roles><role name='Auditors' sid='S-1-5-32-545'><rights resource='logs' value='Read'/></role></roles>";

        [Fact]
        public void ARightTheRoleLacksIsRefused()
        {
            AccessRights rights = new RoleManager(Roles_).GetAccessRights("Auditors");
            PrivilegedPrincipal principal = new PrivilegedPrincipal(new GenericIdentity("ann"), rights, null, null, "Auditors");
            Tracer tracer = TracerFactory.GetTracer(typeof(AccessRightsTests));

            Assert.True(LoginUtils.ValidateAccessRights(tracer, principal, "logs", AccessRights.Rights.View));
            SOperationAbortedException refused = Assert.Throws<SOperationAbortedException>(
                () => LoginUtils.ValidateAccessRights(tracer, principal, "logs", AccessRights.Rights.Add));
            Assert.Equal(Errors.INSUFFICIENT_ACCESS_RIGHTS, refused.Error);
            Assert.False(LoginUtils.ValidateAccessRights(tracer, principal, "policies", AccessRights.Rights.Read, false));
        }
    }
}
