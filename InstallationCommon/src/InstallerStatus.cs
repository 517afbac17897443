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
        // Names the setup steps (SetupMSteps) use: the install progress step sets the MTW_
        // names, the finish step reads the others.
        MTW_NONE,
        MTW_OK,
        MTW_WARNING,
        MTW_FAIL,
        Completed = MTW_OK,
        CompletedWithErrors = MTW_WARNING,
        Fail = MTW_FAIL,
        Canceled = MTW_NONE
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
