#region

using System.Collections;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils;

#endregion

namespace Caltavex
{
    public enum InstallationStatus
    {
        NotInstalled,
        InstalledSuccessfully,
        InstalledWithErrors,
        InstallationFailed
    };

    /// <summary>
    /// Errors holds the error entries produced by the installer run.
    /// </summary>
    public interface IInstallerStatus
    {
        InstallationStatus Status { get; }
        IList Errors { get; }
        string ApplicationExePath { get; }
        string ApplicationExeDirectory { get; }
        bool Restart { get; }
    }
}
