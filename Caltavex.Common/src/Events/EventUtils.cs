using System;

namespace Caltavex.Common.Events
{
    public static class EventUtils
    {
    }
}
