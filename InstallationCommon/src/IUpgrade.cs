/*
 * Describes the existing installation an upgrade works from, with a method to reload its database
 * information.
 */
#region


#endregion

namespace Caltavex
{
    public interface IUpgrade
    {
        InstallationMode UpgradeMode { get; }
        string InstallationDir { get; }
        string UpgradeVersion { get; }
        string DBInfoString { get; }
        LicensingUpgradeData LicensingData { get; }

        void ReloadDBInfo();
    }
}
