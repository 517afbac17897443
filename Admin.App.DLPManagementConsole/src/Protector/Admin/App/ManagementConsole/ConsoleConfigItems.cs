namespace Caltavex.Protector.Admin.App.ManagementConsole
{
    /// <summary>
    /// Represents the configuration item names.
    /// </summary>
    public abstract class ConsoleConfigItems
    {
        /// <summary>
        /// The Int32 suffix gives the type the setting is read as; the constant itself is only the
        /// key name.
        /// </summary>
        public const string KeepAliveTimeoutRatioInt32 = "keepAliveTimeoutRatio";

        /// <summary>
        /// Configuration item holding the Management Server Uri.
        /// </summary>
        public const string ManagementServerUriString = "managementServerUri";

        /// <summary>
        /// Config key equivalent to ManagementServer's OTAKeyMailSubjectReplace.
        /// </summary>
        public const string OTAKeyMailSubjectReplace = "OTAKeyMailSubjectReplace";

        /// <summary>
        /// Config key equivalent to ManagementServer's OTAKeyMailBodyReplace.
        /// </summary>
        public const string OTAKeyMailBodyReplace = "OTAKeyMailBodyReplace";
    }
}
