using Caltavex.Backend.Console.Policy;
using Caltavex.Backend.Server.Policy;
using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server.Domain;
using static Caltavex.Common.Domain.DirectoryObject;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;


namespace Caltavex.Protector.Admin.App.DBMaintenance.Backup.FilterProviders
{
    /// <summary>
	/// Build <c>IPredicate</c> of served clients for the DB Backup
	/// </summary>
    public class ServedClientsFilterProvider : DomainObjectsBaseFilterProvider
    {
        /// <summary>
		/// Ctor
		/// </summary>
        public ServedClientsFilterProvider(IDBManagerFactory dbMgrFactory, IColumnFilterVisitor visitor)
            : base(dbMgrFactory, visitor)
        {}


        /// <summary>
        /// Returns an <b>Caltavex.Backend.Server.DB.PredicateBase</b> object that represents
        /// the where condition that will be used to select records under the configuration
        /// backup operation.
        /// </summary>
        /// <returns>The filter itself, <c>PredicageBase</c></returns>
		public override IPredicate GetFilter()
        {
            // Selects the computers that the served predicate marks as served clients of this
            // server.
            return DBDomainManagerDataSource.CreateServedPredicate(builder_);
        }


        /// <summary>
        /// Returns an array of relevant columns names.
        /// </summary>
        /// <returns>An array of columns names</returns>
        public override string[] GetColumnNames()
        {
            // Computer columns are used because served clients are computer rows.
            return DomainObjectsBaseFilterProvider.ColumnNamesByEntityType_(ObjectType.Computer);
        }
    }
}
