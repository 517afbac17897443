namespace Caltavex.Utils
{
    /// <summary>
    /// The names the common service registry hands services out under.
    /// </summary>
    public static class CommonRegistryServiceConsts
    {
        /// <summary>The license of the server (ILicensingInfo).</summary>
        public const string SERVICE_ILicensingInfo_KEY = "LicensingInfo";

        /// <summary>The data source configuration of the licensed features.</summary>
        public const string SERVICE_LicensedDataSourceConfig_KEY = "LicensedDataSourceConfig";
    }
}
