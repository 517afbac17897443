/*
 * Shows an EventActions cell as text from a mapping assigned from outside, picking among four
 * entries.
 */
using Caltavex.Common.Policy;
using System.Collections.Generic;
using Xceed.Grid;
using Xceed.Grid.Viewers;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls
{
    public class MonitorActionCellViewer : CellViewerManager
    {
        private IDictionary<EventActions, string> mappings_;

        public IDictionary<EventActions, string> ActionToTextMapping
        {
            set { mappings_ = value; }
        }

        protected override string GetTextCore(object value, CellTextFormatInfo formatInfo, GridElement gridElement)
        {
            EventActions action = (EventActions) value;
            if (EventActions.AskUserLogEvent == action) return mappings_[EventActions.AskUserLogEvent];
            if (EventActions.AuthorizedLogEvent == action) return mappings_[EventActions.AuthorizedLogEvent];
            if (EventActions.LogEvent == action)
                return mappings_[EventActions.LogEvent];
            // Any action other than the three checked above falls back to the DoNotMonitor text.
            // The mapping therefore needs keys for all four of these actions.
            return mappings_[EventActions.DoNotMonitor];
        }
    }
}
