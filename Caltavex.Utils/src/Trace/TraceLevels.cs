using System;

namespace Caltavex.Utils.Trace
{
    /// <summary>
    /// Trace levels in rising severity. A tracer writes an entry whose level is at or above its
    /// threshold (<see cref="Tracer.TraceLevel"/>).
    /// </summary>
    [Flags]
    public enum TraceLevels
    {
        /// <summary>Diagnostic detail.</summary>
        Debug = 0x01,
        /// <summary>Normal operation.</summary>
        Info = 0x02,
        /// <summary>Something unexpected that the program survives.</summary>
        Warning = 0x04,
        /// <summary>A failed operation.</summary>
        Error = 0x08,
        /// <summary>A failure the program cannot go on after.</summary>
        Fatal = 0x10,
        /// <summary>Same severity as Fatal.</summary>
        Critical = Fatal,
        /// <summary>Entries that are also worth showing to a person.</summary>
        PopupMessage = 0x20,
        /// <summary>As a threshold: nothing is written.</summary>
        None = 0x40
    }

    /// <summary>
    /// The level of a single entry written through <see cref="Tracer.Log"/>.
    /// </summary>
    public enum Level
    {
        /// <summary>Diagnostic detail.</summary>
        Debug = TraceLevels.Debug
    }
}
