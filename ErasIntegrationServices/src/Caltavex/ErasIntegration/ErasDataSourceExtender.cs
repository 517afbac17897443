using System;
using Caltavex.Utils.DB;
using Caltavex.Common.Domain;

namespace Caltavex.ErasIntegration
{
    /// <summary>
    /// Adds the ERAS profile columns to computer listings by joining the profiles table on host
    /// name.
    /// </summary>
    public class ErasDataSourceExtender : IComputersSelectExtender
    {
        public const string ERAS_PROFILES_TABLE_NAME = "ErasProfiles";

        #region IComputersSelectExtender Members

        /// <summary>
        /// Join With ERAS ProfilesTable
        /// </summary>
        public ITableName GetTableName(IQueryBuilder builder)
        {
            return builder.TableName(ERAS_PROFILES_TABLE_NAME);
        }

        /// <summary>
        /// Left of comparison is Hosts.Name
        /// </summary>
        public IColumnName GetLeftColumn(IQueryBuilder builder)
        {
            // The host name is qualified with the Hosts table so it cannot clash with a column of
            // the same name in the profiles table.
            return builder.ColumnName(String.Format("{0}.{1}", Tables.Hosts.ToString(),"Name"));
        }

        /// <summary>
        /// Right of comparison is the full host name of the ERAS profile
        /// </summary>
        public IColumnName GetRightColumn(IQueryBuilder builder)
        {
            // FullHostName is the key that ErasDBWriter matches on when it updates a profile. A
            // host joins only when its Name equals that value exactly.
            return builder.ColumnName("FullHostName");
        }

        /// <summary>
        /// No Filter
        /// </summary>
        public IPredicate GetPredicate(IQueryBuilder builder)
        {
            // A null predicate adds no filter, so every host row the join returns is listed.
            return null;
        }

        /// <summary>
        /// Get the availible columns for retreival
        /// </summary>
        public IExpression[] GetColumnsToSelect(IQueryBuilder builder)
        {
            // Only these profile columns are exposed. LastAccessTime and Synched are written by
            // ErasDBWriter but are not shown in listings.
            return new IExpression[]{
                builder.ColumnName("NetBootGuid"),
                builder.ColumnName("Active"),
                builder.ColumnName("TPM"),
                builder.ColumnName("TrustedDrivesData"),
                builder.ColumnName("BitLocker"),
                builder.ColumnName("BIOS")

            };
        }

        #endregion
    }
}
