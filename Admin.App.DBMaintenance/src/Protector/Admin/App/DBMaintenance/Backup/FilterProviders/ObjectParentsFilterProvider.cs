/*
 * Collects the primary keys of the parent containers of users, computers and groups, and returns
 * them as one PK IN (...) predicate. Each object type gets its own set of providers. All three
 * types use policy associations and report associations, users add the injected registered-users
 * provider, and computers add the served-clients provider. The filters in each set are ORed
 * together. The domain data source is then asked for the parents of the objects that match, and
 * all parent keys are merged into one list without duplicates. Returns null when no parent is
 * found, so no condition is produced.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Caltavex.Backend.Console.Policy;
using Caltavex.Backend.Server.Policy;
using Caltavex.Backend.Server.Reporting;
using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server.Domain;
using static Caltavex.Common.Domain.DirectoryObject;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;


namespace Caltavex.Protector.Admin.App.DBMaintenance.Backup.FilterProviders
{
    /// <summary>
	/// Build <c>IPredicate</c> for the DB Backup
	/// Objects parents are all the containers\ou's\organizations\domains that are not default and not 
    /// part of an archived policy, part of either policy or symlink associations or reports association
	/// </summary>
    public class ObjectParentsFilterProvider : DomainObjectsBaseFilterProvider
    {

        /// <summary>
        /// Column read from every returned parents row; its value is converted to Int32 and matched
        /// against the PK column in the final predicate.
        /// </summary>
        private const string DN_COLUMN_NAME_ = "DN";
        private const string PK_COLUMN_NAME_ = "PK";


        #region Private Members
        #region Private Fields
        /// <summary>
        /// Injected by the caller and used only as the third user provider, next to the policy and
        /// report association providers built in GetFilter.
        /// </summary>
        private ISelectFilterProvider registeredUsersHandler_;

        private IPolicyServerDataSource policyDataSource_;
        private IReportDataSource reportDataSource_;
        private IDomainManagerDataSource domainManagerDataSource_;
        #endregion Private Fields
        #endregion Private Members


        #region Public Methods

        /// <summary>
		/// Ctor
		/// </summary>
        public ObjectParentsFilterProvider(IDomainManagerDataSource domainDataSource, IPolicyServerDataSource policyDataSource, IReportDataSource reportDataSource, IDBManagerFactory dbMgrFactory, ISelectFilterProvider registeredUsersHandler, IColumnFilterVisitor visitor)
            : base(dbMgrFactory, visitor)
        {
            this.domainManagerDataSource_ = domainDataSource;
			this.policyDataSource_ = policyDataSource;
			this.reportDataSource_ = reportDataSource;
            this.registeredUsersHandler_ = registeredUsersHandler;
        }

        /// <summary>
        /// Returns an <b>Caltavex.Backend.Server.DB.PredicateBase</b> object that represents
        /// the where condition that will be used to select records under the configuration
        /// backup operation.
        /// </summary>
        /// <returns>The filter itself, <c>PredicageBase</c></returns>

		public override IPredicate GetFilter()
        {
            ISelectFilterProvider[] usersFilterProviders = new ISelectFilterProvider[] {
                new PolicyAssociationsFilterProvider(this.policyDataSource_, ObjectType.User, dbMgrFactory_, visitor_), 
                new ReportsAssociationsFilterProvider(this.reportDataSource_, ObjectType.User, dbMgrFactory_, visitor_),
                this.registeredUsersHandler_ };
            
            
            ISelectFilterProvider[] computersFilterProviders = new ISelectFilterProvider[] {
                new PolicyAssociationsFilterProvider(this.policyDataSource_, ObjectType.Computer, dbMgrFactory_, visitor_), 
                new ReportsAssociationsFilterProvider(this.reportDataSource_, ObjectType.Computer, dbMgrFactory_, visitor_),
                new ServedClientsFilterProvider(dbMgrFactory_, visitor_) };
            
            ISelectFilterProvider[] groupsFilterProviders = new ISelectFilterProvider[] {
                new PolicyAssociationsFilterProvider(this.policyDataSource_, ObjectType.Group, dbMgrFactory_, visitor_), 
                new ReportsAssociationsFilterProvider(this.reportDataSource_, ObjectType.Group, dbMgrFactory_, visitor_)};

            // A combined filter is null when every provider in its array returns null; that null
            // is passed on as is to GetObjectParents.
            IPredicate userFilter = _CombineFilters(usersFilterProviders);
            IPredicate computerFilter = _CombineFilters(computersFilterProviders);
            IPredicate groupFilter = _CombineFilters(groupsFilterProviders);

            // The first argument names the object table to search; parent keys are then taken from
            // each returned row's DN column.
            DataTable userParents = domainManagerDataSource_.GetObjectParents("users", userFilter);
            DataTable computerParents = domainManagerDataSource_.GetObjectParents("computers", computerFilter);
            DataTable groupParents = domainManagerDataSource_.GetObjectParents("groups", groupFilter);

            List<IValue> dns = new List<IValue>();

            // All three calls fill the same list, so a container that is the parent of both a user
            // and a group is added only once.
            _AppendObjectDNToList(userParents, dns);
            _AppendObjectDNToList(computerParents, dns);
            _AppendObjectDNToList(groupParents, dns);

            // Keys entries by the wrapped Value, so entries with the same number collapse to one
            // whatever equality the Contains check above relied on.
            dns = _RemoveDuplicates(dns);

            // With no parents the provider contributes no condition at all, instead of an empty IN
            // set.
            if (dns.Count == 0)
            {
                return null;
            }

            return builder_.BinaryPred(
                BinOperators.In,
                builder_.ColumnName(PK_COLUMN_NAME_),
                builder_.Set(dns));
        }


        /// <summary>
        /// Returns an array of relevant columns names.
        /// </summary>
        /// <returns>An array of columns names</returns>
        public override string[] GetColumnNames()
        {
            // Parents are containers, so the column set is the Container one regardless of which
            // child types matched.
            return ColumnNamesByEntityType_(ObjectType.Container);
        }

        #endregion Public Methods


		///////////////////////////////////////////////////////////////////////
		#region PRIVATE



        private void _AppendObjectDNToList(DataTable currentDT, List<IValue> values)
        {
            IValue dnValue;
            foreach (DataRow row in currentDT.Rows)
            {
                // Convert.ToInt32 throws if the DN value cannot be converted, for example a
                // DBNull.
                dnValue = builder_.Value(Convert.ToInt32(row[DN_COLUMN_NAME_]));
                if (false == values.Contains(dnValue))
                {
                    values.Add(dnValue);
                }
            }
        }

        /// <summary>
        /// ORs the non-null predicates in array order, nesting to the left: A, null, B, C gives
        /// Or(Or(A, B), C). A single non-null predicate is returned unchanged, and all-null input
        /// gives null.
        /// </summary>
        private IPredicate _CombineFilters(ISelectFilterProvider[] filterProviders)
        {
            IPredicate resPred = null;
            IPredicate tempPredicate;
            foreach (ISelectFilterProvider sfp in filterProviders)
            {
                tempPredicate = sfp.GetFilter();
                if (tempPredicate != null)
                {
                    if (null == resPred)
                    {
                        resPred = tempPredicate;
                    }
                    else
                    {
                        resPred = builder_.BinaryPred(BinOperators.Or, resPred, tempPredicate);
                    }
                }
            }
            return resPred;
        }

        private List<IValue> _RemoveDuplicates(List<IValue> input)
        {
            // A later entry with the same Value overwrites an earlier one, so the last IValue seen
            // for each number is kept.
            Dictionary<object, IValue> uniqueDictionary = new Dictionary<object, IValue>(input.Count);

            foreach (IValue o in input)
            {
                uniqueDictionary[o.Value] = o;
            }

            return new List<IValue>(uniqueDictionary.Values);
        }

		#endregion PRIVATE

    }
}
