using System;
using System.Text;
using Caltavex.Utils.DB;
using Caltavex.Backend.Server.DB;

namespace Caltavex.Protector.Admin.App.DBMaintenance
{
    /// <summary>
    /// Formats table name so it includes time and depth suffixes
    /// </summary>
    public class TimeDepthTableNameFormatter : ITableNameFormatter
    {
        /// <summary>
        /// MinValue and -1 are sentinels meaning "no suffix"; with neither set the table name is
        /// returned unchanged.
        /// </summary>
        private DateTime timeStamp_ = DateTime.MinValue;
        private int tableDepth_ = -1;

        /// <summary>
        /// Ctor
        /// </summary>
        public TimeDepthTableNameFormatter()
        {
        }

        #region ITableNameFormatter Members

        /// <summary>
        /// implementation of ITableNameFormatter
        /// </summary>
        public string GetFormattedTableName(string tableName)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(tableName);

            // With a timestamp and depth 2 the result is tableName_<formatted time>_2, the time
            // format coming from DBUtils.MaintenanceDateTimeFormatInfo.
            if (timeStamp_ != DateTime.MinValue)
            {
                sb.Append('_');
                sb.Append(timeStamp_.ToString(DBUtils.MaintenanceDateTimeFormatInfo));
            }

            // Depth zero or negative adds no suffix, so only depths from 1 upward appear in the
            // name.
            if (tableDepth_ > 0)
            {
                sb.Append('_');
                sb.Append(tableDepth_);
            }

            return sb.ToString();
        }

        /// <summary>
        /// implementation of ITableNameFormatter
        /// </summary>
        public string GetViewName(string tableName)
        {
            // The view name is the bare table name plus "view", without time or depth suffixes.
            return String.Format("{0}view", tableName);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// property identifies time that's supposed to suffix the table name
        /// </summary>
        public DateTime TimeStamp
        {
            get { return timeStamp_; }
            set { timeStamp_ = value; }
        }

        /// <summary>
        /// property identifies depth that's supposed to suffix the table name
        /// </summary>
        public int TableDepth
        {
            get { return tableDepth_; }
            set { tableDepth_ = value; }
        }
        #endregion
    }
}
