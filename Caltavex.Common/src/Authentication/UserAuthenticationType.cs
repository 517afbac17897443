using System;

namespace Caltavex.Common.Authentication
{
    public enum UserAuthenticationType
    {
    }
}
