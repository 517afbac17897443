using System;
using Caltavex.Common.Policy;

namespace Caltavex.UI.Common.Utils
{
    /// <summary>
    /// The size of a medium in the largest unit in which it is at least one, rounded to two
    /// decimals.
    /// </summary>
    public class MediumSize
    {
        private const decimal UNIT_FACTOR_ = 1024m;

        /// <summary>Creates the size.</summary>
        public MediumSize(decimal size, SettingsPolicyProperties.SizeUnit unit)
        {
            Size = size;
            Unit = unit;
        }

        /// <summary>The size in <see cref="Unit"/>.</summary>
        public decimal Size { get; private set; }

        /// <summary>The unit.</summary>
        public SettingsPolicyProperties.SizeUnit Unit { get; private set; }

        /// <summary>
        /// The byte count in the smallest unit given, moved up to a larger unit while it holds at
        /// least one of it (e.g. 3,145,728 bytes from KB are 3 MB).
        /// </summary>
        public static MediumSize NormalizeMediumSize(SettingsPolicyProperties.SizeUnit smallestUnit, long bytes)
        {
            SettingsPolicyProperties.SizeUnit unit = smallestUnit;
            decimal size = bytes / UNIT_FACTOR_;
            if (unit == SettingsPolicyProperties.SizeUnit.SIZE_UNIT_KB && size >= UNIT_FACTOR_)
            {
                size /= UNIT_FACTOR_;
                unit = SettingsPolicyProperties.SizeUnit.SIZE_UNIT_MB;
            }
            return new MediumSize(Math.Round(size, 2), unit);
        }
    }
}
