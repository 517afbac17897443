using System;
using Caltavex.Utils;
using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.DataInspector;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer
{
    /// <summary>
    /// A set of possible errors the file puller can return
    /// caller must check this return value to handle cases of failure
    /// possible errors:
    ///     1.  GeneralFailure - this occurs when file pull fails
    /// entirely (no data was pulled)
    ///     2.  AccessDenied - same as general failure but minor and
    /// only refers to a specific operation, can practically be ignored by the caller.
    /// </summary>
    public enum FilePullerResults
    { 
        Success = 0,
        GeneralFailure,
        AccessDenied,
        FilterFailure
    }

    /// <summary>
    /// Pulls inspected item data
    /// </summary>
    public interface IFilePuller
    {
        /// <summary>
        /// Check the result before using bytes; the summary above says which failures may be
        /// ignored.
        /// </summary>
        FilePullerResults GetDataByUid(ItemData id, Event ev, out RawBytes bytes);

        void CleanData();

        String CurrentTempDir { get; set; }
    }
}
