using System;

namespace Caltavex.Common.Authentication
{
    public interface IAuthenticationManager
    {
    }
}
