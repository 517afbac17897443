using System;

namespace Caltavex.Common.Events.Inspector
{
    public class MatchedItem
    {
    }
}
