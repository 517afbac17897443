/*
 * Builds a filter that keeps the containers that are parents of the users, computers and groups
 * being kept. For each of the three types it ORs the non-null predicates of its providers. These
 * are policy associations and report references, plus the injected registered-users provider for
 * users and served clients for computers. It then asks the domain data source for the parent rows
 * of the matching objects. The DN values of those rows are gathered as integers into a single "PK
 * IN (...)" predicate. All of this data access runs again on each GetFilter call, and null is
 * returned when no parent is found.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Caltavex.Backend.Console.Reporting;
using Caltavex.Backend.Server;
using Caltavex.Backend.Server.Reporting;
using static Caltavex.Common.Domain.DirectoryObject;
using Caltavex.Common.Reporting;
using Caltavex.Common.Secrets;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Backend.Console.Policy;
using Caltavex.Backend.Server.Domain;

namespace Caltavex
{
    public class ObjectParentsFilterProvider : DomainObjectsBaseFilterProvider
    {
        #region Constructors

        public ObjectParentsFilterProvider(IDomainManagerDataSource domainDataSource,
                                           IPolicyServerDataSource policyDataSource,
                                           IReportDataSource reportDataSource,
                                           IDBManagerFactory dbMgrFactory,
                                           ISelectFilterProvider registeredUsersHandler, IColumnFilterVisitor visitor)
            : base(dbMgrFactory, visitor)
        {
            domainManagerDataSource_ = domainDataSource;
            policyDataSource_ = policyDataSource;
            reportDataSource_ = reportDataSource;
            registeredUsersHandler_ = registeredUsersHandler;
        }

        #endregion

        #region ISelectFilterProvider Members

        public override IPredicate GetFilter()
        {
            // The users list uses the injected registeredUsersHandler_, while the other providers
            // are created here with the shared factory and visitor.
            ISelectFilterProvider[] userFilterProviders =
                new ISelectFilterProvider[]
                    {
                        new PolicyAssociationsFilterProvider(policyDataSource_, ObjectType.User, dbMgrFactory_, visitor_),
                        new ReportsAssociationsFilterProvider(reportDataSource_, ObjectType.User, dbMgrFactory_, visitor_),
                        registeredUsersHandler_
                    };

            ISelectFilterProvider[] computerFilterProviders =
                new ISelectFilterProvider[]
                    {
                        new PolicyAssociationsFilterProvider(policyDataSource_, ObjectType.Computer, dbMgrFactory_, visitor_),
                        new ReportsAssociationsFilterProvider(reportDataSource_, ObjectType.Computer, dbMgrFactory_, visitor_),
                        new ServedClientsFilterProvider(dbMgrFactory_, visitor_)
                    };

            ISelectFilterProvider[] groupFilterProviders =
                new ISelectFilterProvider[]
                    {
                        new PolicyAssociationsFilterProvider(policyDataSource_, ObjectType.Group, dbMgrFactory_, visitor_),
                        new ReportsAssociationsFilterProvider(reportDataSource_, ObjectType.Group, dbMgrFactory_, visitor_),
                    };

            // Each combined filter is the OR of its providers' non-null predicates, or null if
            // every provider returned null.
            IPredicate combinedUsersFilter = _CombineFilters(userFilterProviders);
            IPredicate combinedComputersFilter = _CombineFilters(computerFilterProviders);
            IPredicate combinedGroupsFilter = _CombineFilters(groupFilterProviders);

            DataTable usersParentsDataTable = domainManagerDataSource_.GetObjectParents("users", combinedUsersFilter);
            DataTable computersParentsDataTable = domainManagerDataSource_.GetObjectParents("computers", combinedComputersFilter);
            DataTable groupsParentsDataTable = domainManagerDataSource_.GetObjectParents("groups", combinedGroupsFilter);
            List<IValue> parentDNs = new List<IValue>();

            _AppendObjectDNToList(usersParentsDataTable, parentDNs);
            _AppendObjectDNToList(computersParentsDataTable, parentDNs);
            _AppendObjectDNToList(groupsParentsDataTable, parentDNs);
            // Values are deduplicated again by their underlying Value, so two IValue objects that
            // wrap the same id end up as one, whatever IValue's own equality does.
            parentDNs = _RemoveDuplicates(parentDNs);
            if (parentDNs.Count == 0)
            {
                // With no parents, null is returned instead of an empty IN list.
                return null;
            }

            return
                builder_.BinaryPred(
                    BinOperators.In, 
                    builder_.ColumnName(PK_COLUMN_NAME_), 
                    builder_.Set(parentDNs));
        }

        public override string[] GetColumnNames()
        {
            return ColumnNamesByEntityType_(ObjectType.Container);
        }

        #endregion

        #region Private Members

        private void _AppendObjectDNToList(DataTable currentDT, List<IValue> values)
        {
            foreach (DataRow currentRow in currentDT.Rows)
            {
                // The parent's DN cell is converted to an int, and the resulting predicate
                // compares these values against PK.
                IValue tmpValue = builder_.Value(Convert.ToInt32(currentRow[DN_COLUMN_NAME_]));
                if (!values.Contains(tmpValue))
                {
                    values.Add(tmpValue);
                }
            }
        }

        /// <summary>
        /// ORs the predicates from left to right and skips nulls. Filters A, null and C give "A OR
        /// C", a single filter is returned as it is, and all nulls give null.
        /// </summary>
        private IPredicate _CombineFilters(ISelectFilterProvider[] filterProviders)
        {
            IPredicate retval = null;

            for (int index = 0; index < filterProviders.Length; index++)
            {
                IPredicate currentFilter = filterProviders[index].GetFilter();

                if (currentFilter != null)
                {
                    if (retval == null)
                    {
                        retval = currentFilter;
                    }
                    else
                    {
                        retval = builder_.BinaryPred(BinOperators.Or, retval, currentFilter);
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// A later entry with the same Value replaces an earlier one. The order of the result
        /// follows the dictionary's value enumeration.
        /// </summary>
        private List<IValue> _RemoveDuplicates(List<IValue> input)
        {
            Dictionary<object, IValue> temp = new Dictionary<object, IValue>(input.Count);

            foreach (IValue currentValue in input)
            {
                temp[currentValue.Value] = currentValue;
            }

            return new List<IValue>(temp.Values);
        }

        #endregion

        #region Constants

        private const String DN_COLUMN_NAME_ = "DN";
        private const String PK_COLUMN_NAME_ = "PK";

        #endregion

        #region Fields

        private ISelectFilterProvider registeredUsersHandler_;
        private IPolicyServerDataSource policyDataSource_;
        private IReportDataSource reportDataSource_;
        private IDomainManagerDataSource domainManagerDataSource_;

        #endregion
    }
}
