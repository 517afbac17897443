using System;
using System.Globalization;
using System.Linq;
using System.Xml;

using Caltavex.Utils;
using Caltavex.Utils.DB;

namespace Caltavex.Common.Queries
{
    /// <summary>
    /// Keeps rows whose size column (in bytes) lies between the bounds, given in the filter's
    /// <see cref="Units"/>; a negative bound is open.
    /// </summary>
    [Serializable]
    public class StorageSizeFilter : QueryFilter
    {
        /// <summary>Creates a filter with open bounds.</summary>
        public StorageSizeFilter()
        {
            MinValue = -1;
            MaxValue = -1;
            Units = StorageSizeUnits.B;
        }

        /// <summary>The unit of the bounds.</summary>
        public StorageSizeUnits Units { get; set; }

        /// <summary>The units a user may choose from; null for all.</summary>
        public StorageSizeUnits[] ShowUnits { get; set; }

        /// <summary>The smallest size kept, in units; negative for none.</summary>
        public long MinValue { get; set; }

        /// <summary>The largest size kept, in units; negative for none.</summary>
        public long MaxValue { get; set; }

        /// <inheritdoc/>
        public override void Initialize(XmlNode node)
        {
            base.Initialize(node);
            MinValue = GetLong((XmlElement)node, "min", -1);
            MaxValue = GetLong((XmlElement)node, "max", -1);
            Units = (StorageSizeUnits)GetLong((XmlElement)node, "units", (long)StorageSizeUnits.B);
            string shown = ((XmlElement)node).GetAttribute("showUnits");
            ShowUnits = shown.Length == 0 ? null
                : shown.Split(',').Select(unit => (StorageSizeUnits)int.Parse(unit, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <inheritdoc/>
        protected override void Write(XmlElement element)
        {
            element.SetAttribute("min", MinValue.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("max", MaxValue.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("units", ((int)Units).ToString(CultureInfo.InvariantCulture));
            if (ShowUnits != null)
            {
                element.SetAttribute("showUnits", string.Join(",", ShowUnits.Select(unit => ((int)unit).ToString(CultureInfo.InvariantCulture))));
            }
        }

        /// <inheritdoc/>
        public override IPredicate ToPredicate(IQueryBuilder builder)
        {
            IPredicate min = MinValue < 0 ? null
                : builder.BinaryPred(BinOperators.GreaterOrEqual, builder.ColumnName(ColumnName), builder.Value(MinValue * (long)Units));
            IPredicate max = MaxValue < 0 ? null
                : builder.BinaryPred(BinOperators.LessOrEqual, builder.ColumnName(ColumnName), builder.Value(MaxValue * (long)Units));
            if (min == null || max == null)
            {
                return min ?? max ?? builder.BinaryPred(BinOperators.Equals, builder.Value(1), builder.Value(1));
            }
            return builder.BinaryPred(BinOperators.And, min, max);
        }
    }
}
