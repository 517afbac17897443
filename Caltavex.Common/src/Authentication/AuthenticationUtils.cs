using System;

namespace Caltavex.Common.Authentication
{
    public static class AuthenticationUtils
    {
    }
}
