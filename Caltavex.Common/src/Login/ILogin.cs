using System;

namespace Caltavex.Common.Login
{
    public interface ILogin
    {
    }
}
