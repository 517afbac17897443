using System;

namespace Caltavex.Common.Domain
{
    public class DomainPartitionsManager
    {
    }
}
