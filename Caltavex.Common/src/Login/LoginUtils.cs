using System;

namespace Caltavex.Common.Login
{
    public static class LoginUtils
    {
    }
}
