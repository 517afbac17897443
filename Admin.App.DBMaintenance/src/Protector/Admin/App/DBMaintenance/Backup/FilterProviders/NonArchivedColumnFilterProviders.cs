using Caltavex.Utils.DB;
using Caltavex.Backend.Server.Policy;

namespace Caltavex.Protector.Admin.App.DBMaintenance.Backup.FilterProviders
{
    /// <summary>
    /// Abstract base class for all non archived column filter providers
    /// </summary>
    public abstract class NonArchivedBaseFilterProvider : ISelectFilterProvider
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public NonArchivedBaseFilterProvider(IDBManagerFactory dbMgrFactory)
        {
            // The connection is held only long enough to take its query builder; the builder is
            // kept after the manager is released.
            _dbMgrFactory = dbMgrFactory;
            DBManager dbManager = _dbMgrFactory.AcquireConnectedDBManager();
            _builder = dbManager.QueryBuilder;
            _dbMgrFactory.ReleaseDBManager(dbManager);
        }

        /// <summary>
        /// Gets the filter itself.
        /// </summary>
        /// <returns></returns>
        public abstract IPredicate GetFilter();

        /// <summary>
        /// Returns an array of relevant columns names.
        /// </summary>
        /// <returns></returns>
        public abstract string[] GetColumnNames();


        #region Protected Members
        #region Protected Fields
        /// <summary>
        /// The DBManager factory
        /// </summary>
        protected IDBManagerFactory _dbMgrFactory;

        /// <summary>
        /// The QueryBuilder
        /// </summary>
        protected IQueryBuilder _builder;
        #endregion Protected Fields


        /// <summary>
        /// Gets the filter itself.
        /// </summary>
        /// <returns></returns>
        protected virtual IPredicate _GetFilter(string archivedColumnName, bool archivedColumnExpectedValue)
        {
            // Builds a single column-equals-value predicate; subclasses use it for the ARCHIVED
            // flag and the IS_CURRENT flag.
            return PredicateUtils.CreateEqualsPredicate(
                _builder,
                archivedColumnName,
                archivedColumnExpectedValue);
        }
        #endregion Protected Members
    }

    /// <summary>
    /// Class filtering non archived policies
    /// </summary>
    public class NonArchivedPoliciesFilterProvider : NonArchivedBaseFilterProvider
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public NonArchivedPoliciesFilterProvider(IDBManagerFactory dbMgrFactory)
            : base(dbMgrFactory)
        {
        }

        /// <summary>
        /// Gets the filter itself.
        /// </summary>
        /// <returns></returns>
        public override IPredicate GetFilter()
        {
            // Only rows whose ARCHIVED column is false are selected for backup.
            return this._GetFilter(PoliciesTablesColumns.ARCHIVED.ToString(), false);
        }

        /// <summary>
        /// Returns an array of relevant columns names.
        /// </summary>
        /// <returns>An array of columns names</returns>
        public override string[] GetColumnNames()
        {
            // These are the columns copied for each selected policy row; a column left out here is
            // not backed up.
            return new string[] { 
				PoliciesTablesColumns.POLICY_ID.ToString(), 
				PoliciesTablesColumns.OBJECT_ID.ToString(), 
				PoliciesTablesColumns.POLICY_TYPE.ToString(), 
				PoliciesTablesColumns.SELECTED_DEFINITIONS_ID.ToString(), 
				PoliciesTablesColumns.NAME.ToString(), 
				PoliciesTablesColumns.USER_IS_PART_OF.ToString(), 
                PoliciesTablesColumns.LAST_MODIFIED_COMMIT.ToString(),
				PoliciesTablesColumns.LAST_MODIFIED.ToString(),
				PoliciesTablesColumns.ARCHIVED.ToString(),
				PoliciesTablesColumns.LAST_MODIFICATION_ATTEMPT.ToString()};
        }
    }

    /// <summary>
    /// Class filtering non archived policy definitions
    /// </summary>
    public class NonArchivedPolicyDefinitionsFilterProvider : NonArchivedBaseFilterProvider
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public NonArchivedPolicyDefinitionsFilterProvider(IDBManagerFactory dbMgrFactory)
            : base(dbMgrFactory)
        {
        }

        /// <summary>
        /// Gets the filter itself.
        /// </summary>
        /// <returns></returns>
        public override IPredicate GetFilter()
        {
            // Same ARCHIVED false rule as for policies, applied to the definitions table.
            return this._GetFilter(PoliciesTablesColumns.ARCHIVED.ToString(), false);
        }

        /// <summary>
        /// Returns an array of relevant columns names.
        /// </summary>
        /// <returns>An array of columns names</returns>
        public override string[] GetColumnNames()
        {
            return new string[] { 
				PoliciesTablesColumns.POLICY_ID.ToString(), 
				PoliciesTablesColumns.OBJECT_ID.ToString(), 
				PoliciesTablesColumns.POLICY_TYPE.ToString(), 
				PoliciesTablesColumns.USER_IS_PART_OF.ToString(),
				PoliciesTablesColumns.LAST_MODIFIED_COMMIT.ToString(),
				PoliciesTablesColumns.SELECTED_DEFINITIONS_ID.ToString(),
				PoliciesTablesColumns.ARCHIVED.ToString(),
                PoliciesTablesColumns.LAST_MODIFICATION_ATTEMPT.ToString()};
        }
    }

    /// <summary>
    /// Class filtering non archived policy definitions items
    /// </summary>
    public class NonArchivedDefinitionItemsFilterProvider : NonArchivedBaseFilterProvider
    {
        /// <summary>
        /// Rows with this definition id are excluded from the backed-up definition items.
        /// </summary>
        private const int PARENT_ADMIN_ITEMS_DEFINITION_ID = 2;

        /// <summary>
        /// Ctor
        /// </summary>
        public NonArchivedDefinitionItemsFilterProvider(IDBManagerFactory dbMgrFactory)
            : base(dbMgrFactory)
        {
        }

        /// <summary>
        /// Gets the filter itself.
        /// </summary>
        /// <returns></returns>
        public override IPredicate GetFilter()
        {
            // get current definition items that are not parent admin items
            return PredicateUtils.CombinePredicates(
                _builder,
                this._GetFilter(PoliciesTablesColumns.IS_CURRENT.ToString(), true),
                _builder.BinaryPred(
                                BinOperators.NotEquals,
                                _builder.ColumnName(PoliciesTablesColumns.DEFINITION_ID.ToString()),
                                _builder.Value(PARENT_ADMIN_ITEMS_DEFINITION_ID))
                , BinOperators.And);
        }

        /// <summary>
        /// Returns an array of relevant columns names.
        /// </summary>
        /// <returns>An array of columns names</returns>
        public override string[] GetColumnNames()
        {
            return new string[] {
                PoliciesTablesColumns.POLICY_ID.ToString(),
                PoliciesTablesColumns.ITEMS_ID.ToString(),
                PoliciesTablesColumns.USER_IS_PART_OF.ToString(),
                PoliciesTablesColumns.ITEM_DATA.ToString(),
                PoliciesTablesColumns.ITEM_TYPE.ToString(),
                PoliciesTablesColumns.ITEM_ORDER.ToString(),
                PoliciesTablesColumns.ITEM_CUSTOM_NAME.ToString(),
                PoliciesTablesColumns.SELECTED_DEFINITIONS_ID.ToString(),
                PoliciesTablesColumns.DEFINITION_ID.ToString(),
                PoliciesTablesColumns.OBJECT_ID.ToString(),
                PoliciesTablesColumns.IS_CURRENT.ToString()
            };
        }
    }


}
