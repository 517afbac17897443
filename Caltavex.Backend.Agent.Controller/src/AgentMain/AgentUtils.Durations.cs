namespace Caltavex.Backend.Agent.Controller.AgentMain
{
    /// <summary>
    /// Lengths of time in milliseconds.
    /// </summary>
    public static partial class AgentUtils
    {
        /// <summary>Milliseconds in a minute.</summary>
        public const long NUMBER_OF_MILLISECONDS_IN_A_MINUTE = 60 * 1000L;

        /// <summary>Milliseconds in an hour.</summary>
        public const long NUMBER_OF_MILLISECONDS_IN_A_HOUR = 60 * NUMBER_OF_MILLISECONDS_IN_A_MINUTE;

        /// <summary>Milliseconds in a day.</summary>
        public const long NUMBER_OF_MILLISECONDS_IN_A_DAY = 24 * NUMBER_OF_MILLISECONDS_IN_A_HOUR;
    }
}
