/*
 * Base for select-filter providers over domain objects, leaving subclasses to supply the predicate
 * and column list. The constructor takes only the query builder from a connected manager for
 * builder_, and column names per entity type come from the injected visitor.
 */
using Caltavex.Utils.DB;
using static Caltavex.Common.Domain.DirectoryObject;

namespace Caltavex.Protector.Admin.App.DBMaintenance.Backup.FilterProviders
{
    public abstract class DomainObjectsBaseFilterProvider : ISelectFilterProvider
    {
        protected IDBManagerFactory dbMgrFactory_ = null;
        protected IQueryBuilder builder_ = null;
        protected IColumnFilterVisitor visitor_ = null;

        public DomainObjectsBaseFilterProvider( IDBManagerFactory dbMgrFactory, IColumnFilterVisitor visitor )
        {
            dbMgrFactory_ = dbMgrFactory;
            visitor_ = visitor;
            // The manager is released as soon as QueryBuilder is read, but builder_ keeps that
            // builder for later use.
            DBManager dbManager = dbMgrFactory_.AcquireConnectedDBManager();
            builder_ = dbManager.QueryBuilder;
            dbMgrFactory_.ReleaseDBManager(dbManager);
        }

        public abstract IPredicate GetFilter();

        public abstract string[] GetColumnNames();

        protected string[] ColumnNamesByEntityType_(ObjectType entityType)
        {
            return visitor_.ColumnNamesByEntityType_(entityType);
        }


    }
}
