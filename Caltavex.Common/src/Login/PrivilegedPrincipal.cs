using System;

namespace Caltavex.Common.Login
{
    public class PrivilegedPrincipal
    {
    }
}
