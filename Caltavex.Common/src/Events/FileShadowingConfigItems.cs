namespace Caltavex.Common.Events
{
    /// <summary>The keys of the shared settings handed to each shadow repository besides its own configuration.</summary>
    public static class FileShadowingConfigItems
    {
        /// <summary>The tracer (a Tracer).</summary>
        public const string Tracer = "Tracer";
        /// <summary>The id of the server process (a string).</summary>
        public const string GlobalProcessIdString = "GlobalProcessId";
        /// <summary>The longest path the repository may write (an Int32).</summary>
        public const string MaxPathLengthInt32 = "MaxPathLength";
        /// <summary>The largest chunk read at once, in bytes (an Int32).</summary>
        public const string MaxReadBufferInBytesInt32 = "MaxReadBuffer";
        /// <summary>The time unit the repository depth is counted in (a TimeUnits).</summary>
        public const string DepthResolutionTimeUnits = "DepthResolution";
    }
}
