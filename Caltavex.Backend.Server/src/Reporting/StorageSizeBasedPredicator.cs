/*
 * Filters a column by a storage size entered in a base unit, scaling the entered number by that
 * unit before comparing. Only the post-processing step is replaced; enabling, options and operator
 * handling stay in the base class.
 */
using Caltavex.Utils.DB;
using Caltavex.Utils;
using Caltavex.Utils.Trace;
using System;

namespace Caltavex.Backend.Server.Reporting
{
    public class StorageSizeBasedPredicator: TextBasedPredicator
    {
        #region Private Fields

        private StorageSizeUnits _baseUnit;

        #endregion

        #region Constructors

        public StorageSizeBasedPredicator(IQueryBuilder queryBuilder,
            string columnName, BinOperators op, string value, bool enabled,
            Tracer tracer, StorageSizeUnits baseUnit)
            : base(queryBuilder, columnName, op, value, enabled, tracer)
        {
            _baseUnit = baseUnit;
        }

        #endregion

        #region TextBasedPredicator members

        protected override object _PostProcessValue(object value)
        {
            double d = Convert.ToDouble(value);
            d *= (uint)_baseUnit;
            return Convert.ToInt64(Math.Floor(d));
        }

        #endregion
    }
}
