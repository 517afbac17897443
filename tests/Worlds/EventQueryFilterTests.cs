using System;
using System.Globalization;
using System.Reflection;
using Caltavex.Common.Events;
using Caltavex.Common.Queries;
using Caltavex.Protector.Admin.UI.Worlds.Events.Controls.QueryFilters;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.XP;
using Caltavex.Utils.Resources;
using Xunit;

namespace Caltavex.Tests.Worlds
{
    /// <summary>
    /// The logs world's time filter control writes the user's choice into the query's time
    /// filter, and refuses a range that ends before it starts.
    /// </summary>
    public class EventQueryFilterTests
    {
        private static T Field_<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        [Fact]
        public void TimeFilterControlSetsTheRangeAndRefusesAReversedOne()
        {
            TimeFilter filter = new TimeFilter();
            filter.ColumnName = "LogTime";
            filter.Enabled = true;
            TimeQueryFilterControl control = new TimeQueryFilterControl();
            control.Initialize(filter, new EventLocalizer(CultureInfo.InvariantCulture), LocalizationUtils.OpenResource("Admin.UI.Worlds.Event.Strings"));

            Field_<XpRadioButton>(control, "radioRange").Checked = true;
            Field_<LayoutCheckBox>(control, "chkRangeTo").Checked = true;
            Field_<LayoutDatePicker>(control, "dpRangeFrom").Value = new DateTime(2020, 1, 2);
            Field_<LayoutDatePicker>(control, "dpRangeTo").Value = new DateTime(2020, 1, 1);

            Assert.Equal(TimeFilter.Modifiers.Range, filter.Modifier);
            Assert.True(filter.UseRangeToSection);
            Assert.False(control.IsValid);
            Assert.Equal("The start of the range must come before its end.", control.ErrorMessage);

            Field_<LayoutDatePicker>(control, "dpRangeTo").Value = new DateTime(2020, 1, 3);
            Assert.True(control.IsValid);
            Assert.True(filter.RangeToTime > filter.RangeFromTime);
        }
    }
}
