using Caltavex.Utils.DB;
using static Caltavex.Common.Domain.DirectoryObject;

namespace Caltavex.Protector.Admin.App.DBMaintenance.Backup.FilterProviders
{
    /// <summary>
    /// Keeps only directory records that have both an authentication token and a certificate token.
    /// </summary>
    public class RegisteredUsersFilterProvider : DomainObjectsBaseFilterProvider
    {
        /// <summary>
        /// The visitor supplies the column names used by the backup.
        /// </summary>
        public RegisteredUsersFilterProvider(IDBManagerFactory dbMgrFactory, IColumnFilterVisitor visitor)
            : base(dbMgrFactory, visitor)
        {
        }

  		/*
		 * Add where clause to Domain Objects table to filter only the registered users
		 */
        public override IPredicate GetFilter()
        {
            // AuthenticationToken IS NOT NULL AND PkiToken IS NOT NULL
            return builder_.BinaryPred(BinOperators.AND,
                builder_.UnaryPred(UnOperators.NOT,
                    builder_.UnaryPred(UnOperators.IS_NULL, builder_.ColumnName("AuthenticationToken"))),
                builder_.UnaryPred(UnOperators.NOT,
                    builder_.UnaryPred(UnOperators.IS_NULL, builder_.ColumnName("PkiToken"))));
        }

        // backup all columns
        public override string[] GetColumnNames()
        {
            // Asks for every column of the personal object entity type, so registered users are
            // backed up in full.
            return ColumnNamesByEntityType_(ObjectType.PERSONNAL_OBJECT);
        }
    }
}
