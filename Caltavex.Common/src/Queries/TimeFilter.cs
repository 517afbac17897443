using System;
using System.Globalization;
using System.Xml;
using Caltavex.Utils.DB;

namespace Caltavex.Common.Queries
{
    /// <summary>
    /// Keeps rows whose time column (GMT) lies in the last units of time or in a range, and
    /// optionally between two times of day.
    /// </summary>
    [Serializable]
    public class TimeFilter : QueryFilter
    {
        /// <summary>How the period is given.</summary>
        public enum Modifiers
        {
            /// <summary>The last <see cref="RecentValue"/> units.</summary>
            Recent,
            /// <summary>From <see cref="RangeFromTime"/> (to <see cref="RangeToTime"/>).</summary>
            Range,
            ON = Range,
            Between = Range,
            Absolute = Range
        }

        /// <summary>The units of a recent period.</summary>
        public enum Units
        {
            Hour,
            Day,
            Week,
            Month,
            Minute
        }

        /// <summary>Creates a filter of the last day.</summary>
        public TimeFilter()
        {
            Modifier = Modifiers.Recent;
            RecentValue = 1;
            RecentValueUnits = Units.Day;
            RangeFromTime = DateTime.UtcNow.Date;
            RangeToTime = DateTime.UtcNow;
            BetweenFromTime = DateTime.UtcNow.Date;
            BetweenToTime = DateTime.UtcNow.Date.AddDays(1).AddSeconds(-1);
        }

        /// <summary>How the period is given.</summary>
        public Modifiers Modifier { get; set; }

        /// <summary>The number of units of a recent period.</summary>
        public decimal RecentValue { get; set; }

        /// <summary>The units of a recent period.</summary>
        public Units RecentValueUnits { get; set; }

        /// <summary>The start of a range (GMT).</summary>
        public DateTime RangeFromTime { get; set; }

        /// <summary>The end of a range (GMT); applies when <see cref="UseRangeToSection"/>.</summary>
        public DateTime RangeToTime { get; set; }

        /// <summary>Whether a range has an end.</summary>
        public bool UseRangeToSection { get; set; }

        /// <summary>Whether only the times of day between the two between-times are kept.</summary>
        public bool UseBetweenSection { get; set; }

        /// <summary>The first time of day kept (GMT; its time part counts).</summary>
        public DateTime BetweenFromTime { get; set; }

        /// <summary>The last time of day kept (GMT; its time part counts).</summary>
        public DateTime BetweenToTime { get; set; }

        /// <summary>The start of the period as of now (GMT).</summary>
        public DateTime GetFromTime()
        {
            if (Modifier == Modifiers.Range)
            {
                return RangeFromTime;
            }
            double value = (double)RecentValue;
            DateTime now = DateTime.UtcNow;
            switch (RecentValueUnits)
            {
                case Units.Minute: return now.AddMinutes(-value);
                case Units.Hour: return now.AddHours(-value);
                case Units.Week: return now.AddDays(-7 * value);
                case Units.Month: return now.AddMonths(-(int)value);
                default: return now.AddDays(-value);
            }
        }

        /// <inheritdoc/>
        public override void Initialize(XmlNode node)
        {
            base.Initialize(node);
            XmlElement element = (XmlElement)node;
            Modifier = (Modifiers)Enum.Parse(typeof(Modifiers), element.GetAttribute("modifier"));
            RecentValue = decimal.Parse(element.GetAttribute("recentValue"), CultureInfo.InvariantCulture);
            RecentValueUnits = (Units)Enum.Parse(typeof(Units), element.GetAttribute("recentUnits"));
            RangeFromTime = ReadTime_(element, "rangeFrom", RangeFromTime);
            RangeToTime = ReadTime_(element, "rangeTo", RangeToTime);
            UseRangeToSection = element.GetAttribute("useRangeTo") == bool.TrueString;
            UseBetweenSection = element.GetAttribute("useBetween") == bool.TrueString;
            BetweenFromTime = ReadTime_(element, "betweenFrom", BetweenFromTime);
            BetweenToTime = ReadTime_(element, "betweenTo", BetweenToTime);
        }

        /// <inheritdoc/>
        protected override void Write(XmlElement element)
        {
            element.SetAttribute("modifier", Modifier.ToString());
            element.SetAttribute("recentValue", RecentValue.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("recentUnits", RecentValueUnits.ToString());
            element.SetAttribute("rangeFrom", RangeFromTime.ToString("o", CultureInfo.InvariantCulture));
            element.SetAttribute("rangeTo", RangeToTime.ToString("o", CultureInfo.InvariantCulture));
            element.SetAttribute("useRangeTo", UseRangeToSection.ToString());
            element.SetAttribute("useBetween", UseBetweenSection.ToString());
            element.SetAttribute("betweenFrom", BetweenFromTime.ToString("o", CultureInfo.InvariantCulture));
            element.SetAttribute("betweenTo", BetweenToTime.ToString("o", CultureInfo.InvariantCulture));
        }

        /// <inheritdoc/>
        public override IPredicate ToPredicate(IQueryBuilder builder)
        {
            IPredicate predicate = builder.BinaryPred(BinOperators.GreaterOrEqual, builder.ColumnName(ColumnName),
                builder.Value(GetFromTime()));
            if (Modifier == Modifiers.Range && UseRangeToSection)
            {
                predicate = builder.BinaryPred(BinOperators.And, predicate,
                    builder.BinaryPred(BinOperators.LessOrEqual, builder.ColumnName(ColumnName), builder.Value(RangeToTime)));
            }
            if (UseBetweenSection)
            {
                IExpression timeOfDay = builder.FuncTime(builder.ColumnName(ColumnName));
                predicate = builder.BinaryPred(BinOperators.And, predicate, builder.BinaryPred(BinOperators.And,
                    builder.BinaryPred(BinOperators.GreaterOrEqual, timeOfDay, builder.Value(BetweenFromTime.TimeOfDay)),
                    builder.BinaryPred(BinOperators.LessOrEqual, timeOfDay, builder.Value(BetweenToTime.TimeOfDay))));
            }
            return predicate;
        }

        /// <summary>Reads a time attribute; the default when absent (a data source's filter gives no times).</summary>
        private static DateTime ReadTime_(XmlElement element, string name, DateTime defaultValue)
        {
            string value = element.GetAttribute(name);
            return value.Length == 0 ? defaultValue : DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }
    }
}
