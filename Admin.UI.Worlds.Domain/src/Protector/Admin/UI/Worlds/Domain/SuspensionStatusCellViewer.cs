using System;

using Caltavex.UI.Common.Controls.Gridable;

namespace Caltavex.Protector.Admin.UI.Worlds.Domain
{
    /// <summary>
    /// Shows a client's suspension status (0 suspended, 1 active, as the server computes it) as
    /// localized text; an empty cell (a disabled client) shows nothing.
    /// </summary>
    public class SuspensionStatusCellViewer : CustomBaseCellViewer
    {
        /// <summary>
        /// Creates the viewer; the texts are set when the world localizes.
        /// </summary>
        public SuspensionStatusCellViewer()
            : base(true)
        {
        }

        /// <summary>The text of an active client.</summary>
        public string SuspensionStatusActive { get; set; }

        /// <summary>The text of a suspended client.</summary>
        public string SuspensionStatusSuspended { get; set; }

        protected override string GetText_(object cellValue)
        {
            return Convert.ToInt32(cellValue) == (int)ValuesAndDescriptions.SuspensionStatuses.Suspended ? SuspensionStatusSuspended : SuspensionStatusActive;
        }
    }
}
