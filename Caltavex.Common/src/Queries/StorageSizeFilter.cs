using System;
using System.Xml;
using Caltavex.Utils.DB;

namespace Caltavex.Common.Queries
{
    /// <summary>Keeps rows whose size column (in bytes) lies between the bounds; a negative bound is open.</summary>
    [Serializable]
    public class StorageSizeFilter : QueryFilter
    {
        /// <summary>Creates a filter with open bounds.</summary>
        public StorageSizeFilter()
        {
            MinValue = -1;
            MaxValue = -1;
        }

        /// <summary>The smallest size kept, in bytes; negative for none.</summary>
        public long MinValue { get; set; }

        /// <summary>The largest size kept, in bytes; negative for none.</summary>
        public long MaxValue { get; set; }

        /// <inheritdoc/>
        public override void Initialize(XmlNode node)
        {
            base.Initialize(node);
            MinValue = GetLong((XmlElement)node, "min", -1);
            MaxValue = GetLong((XmlElement)node, "max", -1);
        }

        /// <inheritdoc/>
        protected override void Write(XmlElement element)
        {
            element.SetAttribute("min", MinValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
            element.SetAttribute("max", MaxValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <inheritdoc/>
        public override IPredicate ToPredicate(IQueryBuilder builder)
        {
            IPredicate min = MinValue < 0 ? null
                : builder.BinaryPred(BinOperators.GreaterOrEqual, builder.ColumnName(ColumnName), builder.Value(MinValue));
            IPredicate max = MaxValue < 0 ? null
                : builder.BinaryPred(BinOperators.LessOrEqual, builder.ColumnName(ColumnName), builder.Value(MaxValue));
            if (min == null || max == null)
            {
                return min ?? max ?? builder.BinaryPred(BinOperators.Equals, builder.Value(1), builder.Value(1));
            }
            return builder.BinaryPred(BinOperators.And, min, max);
        }
    }
}
