namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The built-in device groups, by the raw numbers the agent and the events use.
    /// </summary>
    public enum RawBuiltinDeviceGroups
    {
        ValueNoneStrorage = 0,
        AllCompanyMediaDevices = 1,
        CdDvd = 2,
        GLOBAL_CDDVD_MEDIA_BUILITIN_DEVICE_GROUP = CdDvd,
        MediaFs = 3
    }
}
