using System;

namespace Caltavex.Common.Queries
{
    public interface IQueryFilter
    {
    }
}
