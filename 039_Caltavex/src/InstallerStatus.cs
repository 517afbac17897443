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
        InstallationFailed,
        // Names the older setup steps (SetupMSteps) use.
        MTW_NONE,
        MTW_OK,
        MTW_WARNING,
        MTW_FAIL,
        Completed,
        CompletedWithErrors,
        Fail,
        Canceled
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
