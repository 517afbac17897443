using System;

namespace Caltavex.Common.Queries
{
    public class EnumerationFilter
    {
    }
}
