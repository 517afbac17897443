using System;

namespace Caltavex.Common.Reporting
{
    /// <summary>
    /// The ways a scheduled report is published: mailed, archived to a folder, or both.
    /// </summary>
    [Flags]
    public enum ReportPublishMethod
    {
        /// <summary>Not published.</summary>
        None = 0,
        /// <summary>Mailed to the schedule's recipients.</summary>
        Mail = 1,
        /// <summary>Mailed to the schedule's recipients.</summary>
        Email = Mail,
        /// <summary>Saved to the schedule's archive folder.</summary>
        Archive = 2
    }
}
