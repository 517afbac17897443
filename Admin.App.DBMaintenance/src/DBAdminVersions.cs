namespace Caltavex
{
    /// <summary>
    /// The schema versions of the server database the version handlers work with.
    /// </summary>
    public static class DBAdminVersions
    {
        /// <summary>Schema version 3.4.7.0.</summary>
        public const int V3470 = 3470;

        /// <summary>Schema version 3.4.8.0.</summary>
        public const int V3480 = 3480;

        /// <summary>Schema version 3.4.8.1.</summary>
        public const int V3481 = 3481;
    }
}
