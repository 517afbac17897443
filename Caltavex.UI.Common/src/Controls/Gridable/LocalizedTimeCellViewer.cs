using System;
using System.Globalization;
using Caltavex.Utils.Resources;

namespace Caltavex.UI.Common.Controls.Gridable
{
    /// <summary>
    /// Formats a time held in a grid cell for display.
    /// </summary>
    public interface IGridableTimeFormatter
    {
        /// <summary>The display text of a time value (a DateTime or its text).</summary>
        string FormatTime(object cellValue);
    }

    /// <summary>
    /// Shows a time (a DateTime or its text) as a date and time of the console's culture; a text
    /// that isn't a time is shown as it is.
    /// </summary>
    public class LocalizedTimeCellViewer : CustomBaseCellViewer, IGridableTimeFormatter
    {
        /// <summary>
        /// Creates the viewer.
        /// </summary>
        public LocalizedTimeCellViewer()
            : base(true)
        {
        }

        /// <summary>The display text of a time value.</summary>
        public string FormatTime(object cellValue)
        {
            DateTime time;
            if (cellValue is DateTime)
            {
                time = (DateTime)cellValue;
            }
            else if (!DateTime.TryParse(Convert.ToString(cellValue, CultureInfo.InvariantCulture), CultureInfo.CurrentCulture, DateTimeStyles.None, out time) &&
                !DateTime.TryParse(Convert.ToString(cellValue, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
            {
                return Convert.ToString(cellValue, CultureInfo.CurrentCulture);
            }
            return time.ToString("G", LocalizationUtils.CultureInfo);
        }

        protected override string GetText_(object cellValue)
        {
            return FormatTime(cellValue);
        }
    }
}
