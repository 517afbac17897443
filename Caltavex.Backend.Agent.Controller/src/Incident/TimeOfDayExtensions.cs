using System;

namespace Caltavex.Backend.Agent.Controller.Incident
{
    /// <summary>
    /// The transfer window's bounds as the dispatcher keeps them.
    /// </summary>
    internal static class TimeOfDayExtensions
    {
        /// <summary>
        /// A logging restriction bound is already the time of day since midnight.
        /// </summary>
        public static TimeSpan ToTimeSpan(this TimeSpan timeOfDay)
        {
            return timeOfDay;
        }
    }
}
