using System;

namespace Caltavex.Common.Events
{
    public class EventLocalizer
    {
    }
}
