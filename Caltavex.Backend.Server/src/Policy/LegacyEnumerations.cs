namespace Caltavex.Backend.Server.Policy
{
    /// <summary>
    /// Enumerations of older releases that stored policy items by number.
    /// </summary>
    public static class LegacyEnumerations
    {
        /// <summary>The context parameters of release 3.4.4, which stored them by number.</summary>
        public enum ContextParameters_344
        {
            Channel
        }
    }
}
