/*
 * Builds the physical name of a maintenance table by adding an optional timestamp suffix and an
 * optional depth suffix to the base name. It also builds a view name from the base name.
 */
using System;
using System.Text;
using Caltavex.Backend.Server.DB;
using Caltavex.Utils.DB;

namespace Caltavex
{
    public class TimeDepthTableNameFormatter : ITableNameFormatter
    {
        #region ITableNameFormatter Members

        /// <summary>
        /// With TimeStamp set and TableDepth 2, "policies" becomes "policies_&lt;formatted
        /// time&gt;_2". Under the defaults, MinValue and -1, the name is unchanged, and a depth of
        /// 0 is also left off.
        /// </summary>
        public String GetFormattedTableName(String tableName)
        {
            StringBuilder result = new StringBuilder();

            result.Append(tableName);

            if (timeStamp_ != DateTime.MinValue)
            {
                result.Append('_');
                result.Append(timeStamp_.ToString(DBUtils.MaintenanceDateTimeFormatInfo));
            }

            if (tableDepth_ > 0)
            {
                result.Append('_');
                result.Append(tableDepth_);
            }

            return result.ToString();
        }

        public String GetViewName(String tableName)
        {
            // Appends "view" with no separator to the unformatted name, so "policies" gives
            // "policiesview".
            return String.Format("{0}view", tableName);
        }

        #endregion

        #region Public Properties

        public DateTime TimeStamp
        {
            get
            {
                return timeStamp_;
            }
            set
            {
                timeStamp_ = value;
            }
        }

        public Int32 TableDepth
        {
            get
            {
                return tableDepth_;
            }
            set
            {
                tableDepth_ = value;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// DateTime.MinValue and -1 are the "not set" values that GetFormattedTableName tests
        /// before adding each suffix.
        /// </summary>
        private DateTime timeStamp_ = DateTime.MinValue;
        private Int32 tableDepth_ = -1;

        #endregion
    }
}
