namespace Caltavex
{
    /// <summary>
    /// The licences of the outside components the inspection engine unlocks.
    /// </summary>
    public static class CommonLicenses
    {
        /// <summary>
        /// The MIME component's unlock code: the engine holds none, so the component stays locked
        /// and MIME parsing fails.
        /// </summary>
        public const string ChilkatLicense = "";
    }
}
