using System;

namespace Caltavex.Common.Events
{
    public interface IEventReader
    {
    }
}
