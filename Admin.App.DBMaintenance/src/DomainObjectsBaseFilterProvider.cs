/*
 * Serves as the base for filter providers over directory object tables. The constructor stores the
 * database manager factory and column visitor and takes a query builder. Subclasses build their
 * predicate with builder_ and get their column list by object type from the visitor.
 */
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;

namespace Caltavex
{
    /// <summary>
    /// DomainObjectsFilterProvider
    /// </summary>
    public abstract class DomainObjectsBaseFilterProvider : ISelectFilterProvider
    {
        #region Protected properties
        protected Caltavex.Utils.DB.IDBManagerFactory dbMgrFactory_;
        protected Caltavex.Utils.DB.IQueryBuilder builder_;
        protected IColumnFilterVisitor visitor_;
        
        #endregion

        #region ctor
        public DomainObjectsBaseFilterProvider( Caltavex.Utils.DB.IDBManagerFactory dbMgrFactory
            , IColumnFilterVisitor visitor)
        {
            dbMgrFactory_ = dbMgrFactory;
            visitor_ = visitor;
            // The manager is borrowed only long enough to take its query builder, then released;
            // builder_ stays in use after that.
            Caltavex.Utils.DB.DBManager dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
            builder_ = dbMgr.QueryBuilder;
            dbMgrFactory_.ReleaseDBManager( dbMgr );
        }
        #endregion

        #region protected methods

        /// <summary>
        /// Passes straight to the visitor given at construction, so every subclass shares that
        /// visitor's column sets.
        /// </summary>
        protected string[] ColumnNamesByEntityType_(Caltavex.Common.Domain.DirectoryObject.ObjectType entityType)
        {
            return visitor_.ColumnNamesByEntityType_(entityType);
        }


        #endregion
        #region ISelectFilterProvider Members
        public abstract Caltavex.Utils.DB.IPredicate GetFilter();
        public abstract string[] GetColumnNames();
        
        #endregion
    }
}
