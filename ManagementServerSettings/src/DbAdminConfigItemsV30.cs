namespace Caltavex
{
    /// <summary>
    /// Names of all DB Admin config items in AdminMessages table.
    /// </summary>
    public static class DbAdminConfigItemsV30
    {
        /// <summary>
        /// Last datetime client log table was created
        /// </summary>
        public const string ClientLogsTableCreationDateTime = "LastClientLogTableCreated";

        /// <summary>
        /// Last datetime File log table was created
        /// </summary>
        public const string FileLogsTableCreationDateTime = "LastFileLogTableCreated";

        /// <summary>
        /// Last datetime server log table was created
        /// </summary>
        public const string ServerLogsTableCreationDateTime = "LastServerLogTableCreated";
    }

}
