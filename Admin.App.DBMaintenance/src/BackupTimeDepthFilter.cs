/*
 * Defines the filter providers that database maintenance uses to pick which rows of a table to
 * keep. Each provider supplies a predicate and the column names to read. The NonArchived family
 * builds an equality predicate on a flag column with a query builder it gets once, at
 * construction. The domain-object providers use builder_ and ColumnNamesByEntityType_ from
 * DomainObjectsBaseFilterProvider. Several of them build a "PK IN (...)" predicate from ids found
 * in policy associations, in report filter XML or in a subquery on the secrets table. The policy
 * and report association providers return null when they find no ids, so a caller can leave them
 * out. AllRowsFilterProvider hands an offline DataTable back unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Xml;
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
using Caltavex.Backend.Server.Policy;

namespace Caltavex
{
    /// <summary>
    /// Base for providers that keep rows by one boolean column. Subclasses choose the column, the
    /// expected value and the columns to read.
    /// </summary>
    public abstract class NonArchivedBaseFilterProvider : ISelectFilterProvider
    {
        #region Constructors

        /// <summary>
        /// Connects only long enough to read the factory's QueryBuilder and then releases the
        /// manager, so the provider keeps the builder and the factory but no open connection.
        /// </summary>
        public NonArchivedBaseFilterProvider(IDBManagerFactory dbMgrFactory)
        {
            _dbMgrFactory = dbMgrFactory;
            DBManager tempDBManager = _dbMgrFactory.AcquireConnectedDBManager();
            _builder = tempDBManager.QueryBuilder;
            _dbMgrFactory.ReleaseDBManager(tempDBManager);
        }

        #endregion

        #region Abstract members

        public abstract IPredicate GetFilter();

        public abstract string[] GetColumnNames();

        #endregion

        #region Protected members

        /// <summary>
        /// Builds "column = value" with a boolean value. For example, ("Archived", false) selects
        /// the rows whose Archived flag is false.
        /// </summary>
        protected virtual IPredicate _GetFilter(string archivedColumnName, bool archivedColumnExpectedValue)
        {
            return PredicateUtils.CreateEqualsPredicate(_builder, archivedColumnName, archivedColumnExpectedValue);
        }

        #endregion

        #region Fields

        protected IDBManagerFactory _dbMgrFactory;
        protected IQueryBuilder _builder;

        #endregion
    }

    /// <summary>
    /// Keeps policies whose Archived flag is false and reads ten columns, including Body and
    /// PublishConfig.
    /// </summary>
    public class NonArchivedPoliciesFilterProvider : NonArchivedBaseFilterProvider
    {
        #region Constructor

        public NonArchivedPoliciesFilterProvider(IDBManagerFactory dbMgrFactory)
            : base(dbMgrFactory)
        {
        }

        #endregion

        #region ISelectFilterProvider Members

        public override IPredicate GetFilter()
        {
            return _GetFilter(PoliciesTablesColumns.Archived.ToString(), false);
        }

        public override string[] GetColumnNames()
        {
            return new string[]
                       {
                           PoliciesTablesColumns.Id.ToString(),
                           PoliciesTablesColumns.Revision.ToString(),
                           PoliciesTablesColumns.Metadata.ToString(),
                           PoliciesTablesColumns.BuiltIn.ToString(),
                           PoliciesTablesColumns.Body.ToString(),
                           PoliciesTablesColumns.Name.ToString(),
                           PoliciesTablesColumns.IsCheckedOut.ToString(),
                           PoliciesTablesColumns.Feature.ToString(),
                           PoliciesTablesColumns.PublishConfig.ToString(),
                           PoliciesTablesColumns.Archived.ToString()
                       };
        }

        #endregion
    }

    /// <summary>
    /// Uses the same Archived = false filter as the policies provider, but reads eight columns,
    /// without Body and PublishConfig.
    /// </summary>
    public class NonArchivedPolicyDefinitionsFilterProvider : NonArchivedBaseFilterProvider
    {
        #region Constructors

        public NonArchivedPolicyDefinitionsFilterProvider(IDBManagerFactory dbMgrFactory)
            : base(dbMgrFactory)
        {
        } 

        #endregion

        #region ISelectFilterProvider Members

        public override IPredicate GetFilter()
        {
            return _GetFilter(PoliciesTablesColumns.Archived.ToString(), false);
        }

        public override string[] GetColumnNames()
        {
            return new string[]
                       {
                            PoliciesTablesColumns.Id.ToString(),
                            PoliciesTablesColumns.Revision.ToString(),
                            PoliciesTablesColumns.Metadata.ToString(),
                            PoliciesTablesColumns.Name.ToString(),
                            PoliciesTablesColumns.IsCheckedOut.ToString(),
                            PoliciesTablesColumns.BuiltIn.ToString(),
                            PoliciesTablesColumns.Feature.ToString(),
                            PoliciesTablesColumns.Archived.ToString()
                       };
        }

        #endregion
    }

    /// <summary>
    /// Keeps the current row of each definition item (Last is true).
    /// </summary>
    public class NonArchivedDefinitionItemsFilterProvider : NonArchivedBaseFilterProvider
    {
        #region Constructors

        public NonArchivedDefinitionItemsFilterProvider(IDBManagerFactory dbMgrFactory)
            : base(dbMgrFactory)
        {
        } 

        #endregion
        #region ISelectFilterProvider Members

        public override IPredicate GetFilter()
        {
            // Unlike its siblings, this provider tests the Last column against true rather than
            // Archived against false.
            return _GetFilter(PoliciesTablesColumns.Last.ToString(), true);
        }

        public override string[] GetColumnNames()
        {
            return new string[]
                       {
                            PoliciesTablesColumns.Id.ToString(),
                            PoliciesTablesColumns.DefId.ToString(),
                            PoliciesTablesColumns.Name.ToString(),
                            PoliciesTablesColumns.Description.ToString(),
                            PoliciesTablesColumns.Value.ToString(),
                            PoliciesTablesColumns.Info.ToString(),
                            PoliciesTablesColumns.Children.ToString(),
                            PoliciesTablesColumns.BuiltIn.ToString(),
                            PoliciesTablesColumns.Action.ToString(),
                            PoliciesTablesColumns.Revision.ToString(),
                            PoliciesTablesColumns.Last.ToString()
                       };
        }

        #endregion
    }

    /// <summary>
    /// Offline provider that returns the same DataTable instance it was given, so no row is dropped
    /// and the caller's table is the result.
    /// </summary>
    public class AllRowsFilterProvider : IOfflineFilterProvider
    {
        #region IOfflineFilterProvider Members

        public DataTable FilterTable(DataTable dt)
        {
            return dt;
        }

        #endregion
    }

    public class PolicyAssociationsFilterProvider : DomainObjectsBaseFilterProvider
    {
        #region Constructors

        public PolicyAssociationsFilterProvider(IPolicyServerDataSource policyDataSource,
                                         ObjectType entityType,
                                         IDBManagerFactory dbMgrFactory, IColumnFilterVisitor visitor)
            : base(dbMgrFactory, visitor)
        {
            policyDataSource_ = policyDataSource;
            entityType_ = entityType;
        }

        #endregion

        #region ISelectFilterProvider Members

        /// <summary>
        /// Collects the EntityId of every association whose type is covered by entityType_ and
        /// turns the ids into an IN predicate on PK. It reads all associations from the policy data
        /// source on each call.
        /// </summary>
        public override IPredicate GetFilter()
        {
            IList filterValueList = new ArrayList();
            DataTable associations = policyDataSource_.GetAllAssociations();

            foreach (DataRow associationDataRow in associations.Rows)
            {
                // The EntityType cell is parsed with Enum.Parse, which accepts an enum name or a
                // number. A value matching neither throws an ArgumentException.
                ObjectType associationEntityType = (ObjectType)Enum.Parse(typeof(ObjectType), associationDataRow["EntityType"].ToString());

                // Flag test: the row is kept when every bit of the association's type is also set
                // in entityType_. With entityType_ = User, a User association passes, and a type
                // that has bits outside entityType_ is skipped.
                if ((entityType_ & associationEntityType) == associationEntityType)
                {
                    // Ids are not deduplicated here, so two associations for the same entity put
                    // the same value in the set twice.
                    filterValueList.Add(builder_.Value(Convert.ToInt32(associationDataRow["EntityId"])));
                }
            }

            // Returning null instead of an empty "IN ()" lets _CombineFilters in
            // ObjectParentsFilterProvider skip this provider.
            if (filterValueList.Count == 0)
            {
                return null;
            }

            // Produces "PK IN (id1, id2, ...)", one value for each matching association.
            return builder_.BinaryPred(BinOperators.In, builder_.ColumnName(PK_COLUMN_NAME_), builder_.Set(filterValueList));
        }

        public override string[] GetColumnNames()
        {
            return ColumnNamesByEntityType_(entityType_);
        }

        #endregion

        #region Constants

        private const String PK_COLUMN_NAME_ = "PK";

        #endregion

        #region Fields

        private IPolicyServerDataSource policyDataSource_;
        private ObjectType entityType_;

        #endregion
    }

    /// <summary>
    /// Keeps user rows that hold at least one of the two token columns.
    /// </summary>
    public class RegisteredUsersFilterProvider : DomainObjectsBaseFilterProvider
    {
        #region Constructors

        public RegisteredUsersFilterProvider(IDBManagerFactory dbMgrFactory, IColumnFilterVisitor visitor) : base(dbMgrFactory, visitor)
        {
        }

        #endregion

        #region ISelectFilterProvider Members
        public override IPredicate GetFilter()
        {
            // Each IS NOT NULL test is wrapped in parentheses, which gives "(AuthenticationToken
            // IS NOT NULL) OR (PkiToken IS NOT NULL)". This filter is never null.
            return builder_.BinaryPred(BinOperators.Or,
                                       builder_.UnaryPred(UnOperators.Parenthesis,
                                                          builder_.UnaryPred(UnOperators.IsNotNull,
                                                                             builder_.ColumnName("AuthenticationToken"))),
                                       builder_.UnaryPred(UnOperators.Parenthesis,
                                                          builder_.UnaryPred(UnOperators.IsNotNull,
                                                                             builder_.ColumnName("PkiToken"))));
        }

        public override string[] GetColumnNames()
        {
            return ColumnNamesByEntityType_(ObjectType.User);
        } 
        #endregion
    }

    /// <summary>
    /// Keeps the objects of entityType_ that any report's filter XML refers to.
    /// </summary>
    public class ReportsAssociationsFilterProvider : DomainObjectsBaseFilterProvider
    {
        #region Constructors

        public ReportsAssociationsFilterProvider(IReportDataSource reportsDataSource, ObjectType entityType,
                                                 IDBManagerFactory dbMgrFactory, IColumnFilterVisitor visitor)
            : base(dbMgrFactory, visitor)
        {
            entityType_ = entityType;
            reportsDataSource_ = reportsDataSource;
        }

        #endregion

        #region ISelectFilterProvider Members
        public override IPredicate GetFilter()
        {
            Caltavex.Common.Reporting.ProtectorReport[] reports = reportsDataSource_.GetAllReports();
            IList idsInReports = new ArrayList();

            foreach (ProtectorReport report in reports)
            {
                // Each report gives the ids listed under its common element for this type. A
                // report that has no such element adds nothing, and one whose filter lacks a
                // common section throws.
                int[] reportIds = GetObjectIds_(report.FilterXml, GetXmlKeyFromType_(entityType_));
                (idsInReports as ArrayList).AddRange(reportIds);
            }
            // Reports can name the same object, so ids are reduced to one of each before the IN
            // list is built.
            idsInReports = RemoveDuplicates_(idsInReports);

            // Create the filter to include only objects contained in reports
            {
                ArrayList queryArrayList = new ArrayList();
                foreach (int id in idsInReports)
                {
                    queryArrayList.Add(builder_.Value(id));
                }

                // No report refers to this type, so null is returned and the caller can skip this
                // provider.
                if (queryArrayList.Count == 0)
                {
                    return null;
                }

                IPredicate p1 = builder_.BinaryPred(BinOperators.In, builder_.ColumnName(PK_COLUMN_NAME_), builder_.Set(queryArrayList));
                return p1;
            }
        }

        public override string[] GetColumnNames()
        {
            return ColumnNamesByEntityType_(entityType_);
        }

        /// <summary>
        /// Maps an entity type to the child element name under "common" in a report filter. Any
        /// type not listed, including a combined flag value, falls back to "containers".
        /// </summary>
        private string GetXmlKeyFromType_(ObjectType entityType)
        {
            if (entityType == ObjectType.Container)
            {
                return "containers";
            }
            else if (entityType == ObjectType.User)
            {
                return "users";
            }
            else if (entityType == ObjectType.Computer)
            {
                return "computers";
            }
            else if (entityType == ObjectType.Group)
            {
                return "groups";
            }
            else if (entityType == ObjectType.OrganizationalUnit)
            {
                return "ous";
            }
            else if (entityType == ObjectType.Organization)
            {
                return "organizations";
            }
            else if (entityType == ObjectType.Domain)
            {
                return "domains";
            }
            else
            {
                return "containers";
            }
        }

        /// <summary>
        /// Reads ids from the first "common" element of the filter and throws
        /// SOperationAbortedException if there is none. A missing child for xmlKey gives an empty
        /// array.
        /// </summary>
        private int[] GetObjectIds_(XmlElement filter, string xmlKey)
        {
            XmlNodeList commonNodeList = filter.GetElementsByTagName("common");
            if (commonNodeList.Count == 0)
            {
                throw new SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.BUG_ID_MESSAGE,
                    "Backup received filter with no common section");
            }
            XmlNode commonNode = commonNodeList[0];
            // xmlKey is used as a relative XPath, so only a direct child of the common node is
            // found.
            XmlNode entityTypeNode = commonNode.SelectSingleNode(xmlKey);

            if (entityTypeNode == null)
            {
                return new int[0];
            }

            // The inner XML goes through ReportingContainerUtils.ConvertContainersCascade before
            // it is split on commas. Empty entries are dropped, so "12,,40" gives [12, 40]. A
            // non-numeric entry makes Int32.Parse throw.
            string ids = entityTypeNode.InnerXml;
            ids = ReportingContainerUtils.ConvertContainersCascade(ids);
            String[] idStrings = ids.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            return Array.ConvertAll(idStrings, delegate(string str) { return Int32.Parse(str); });
        }

        /// <summary>
        /// Uses the ids as dictionary keys so that each appears once. The stored value is unused,
        /// and the result order follows the dictionary's key enumeration.
        /// </summary>
        private IList RemoveDuplicates_(IList input)
        {
            Dictionary<int, int> temp = new Dictionary<int, int>(input.Count);

            foreach (int current in input)
            {
                temp[current] = 1;
            }

            return new ArrayList(temp.Keys);
        }

        #endregion

        #region Constants

        private const String PK_COLUMN_NAME_ = "PK";

        #endregion

        #region Fields

        private IReportDataSource reportsDataSource_;
        private ObjectType entityType_;

        #endregion
    }

    /// <summary>
    /// Keeps objects of entityType_ that have a row in the secrets table with the matching bound
    /// entity type.
    /// </summary>
    public class SecretExchangeFilterProvider : DomainObjectsBaseFilterProvider
    {
        #region Constructors
        public SecretExchangeFilterProvider(ObjectType entityType,
                                            IDBManagerFactory dbMgrFactory, IColumnFilterVisitor visitor)
            : base(dbMgrFactory, visitor)
        {
            entityType_ = entityType;
        } 
        #endregion

        #region ISelectFilterProvider Members

        public override IPredicate GetFilter()
        {
            IList columns = new ArrayList();
            IList tables = new ArrayList();

            tables.Add(builder_.FromClause(SECRETS_TABLE_NAME_));
            columns.Add(builder_.ColumnName(ENTITY_ID_COLUMN_NAME_));
            
            BoundEntityType beType = ConvertObjectTypeToBoundEntityType_(entityType_);
            // Builds the subquery "SELECT EntityID FROM secrets WHERE EntityType = n", where n is
            // the integer value of the mapped BoundEntityType.
            ISelect idsSelect = builder_.Select
                (
                    columns,
                    tables, 
                    builder_.BinaryPred(BinOperators.Equal, builder_.ColumnName(ENTITY_TYPE_COLUMN_NAME_), builder_.Value((int)beType)),
                    null,
                    null
                );

            // "PK IN (subquery)" lets the database resolve the ids, so this provider never returns
            // null and does not query anything itself.
            return builder_.BinaryPred(BinOperators.In, builder_.ColumnName(PK_COLUMN_NAME_), idsSelect);
        }

        public override string[] GetColumnNames()
        {
            return ColumnNamesByEntityType_(entityType_);
        }

        #endregion

        /// <summary>
        /// Only Computer, Container, Group and User map to a BoundEntityType. Any other type throws
        /// ArgumentOutOfRangeException, but only when GetFilter is called, not in the constructor.
        /// </summary>
        private static BoundEntityType ConvertObjectTypeToBoundEntityType_(ObjectType objectType)
        {
            switch (objectType)
            {
                case ObjectType.Computer:
                    return BoundEntityType.Computer;

                case ObjectType.Container:
                    return BoundEntityType.Container;

                case ObjectType.Group:
                    return BoundEntityType.Group;

                case ObjectType.User:
                    return BoundEntityType.User;
            }
            throw new ArgumentOutOfRangeException("objectType");
        }

        #region Constants
        private const String PK_COLUMN_NAME_ = "PK";
        private const String ENTITY_ID_COLUMN_NAME_ = "EntityID";
        private const String ENTITY_TYPE_COLUMN_NAME_ = "EntityType";
        private const String SECRETS_TABLE_NAME_ = "secrets";
        #endregion

        #region Fields
        private ObjectType entityType_;
        #endregion
    }

    /// <summary>
    /// Keeps computer rows chosen by the served-clients predicate from DBDomainManagerDataSource.
    /// </summary>
    public class ServedClientsFilterProvider : DomainObjectsBaseFilterProvider
    {
        #region Constructors

        public ServedClientsFilterProvider(IDBManagerFactory dbMgrFactory, IColumnFilterVisitor visitor)
            : base(dbMgrFactory, visitor)
        {
        } 

        #endregion

        #region ISelectFilterProvider Members

        public override IPredicate GetFilter()
        {
            return DBDomainManagerDataSource.CreateServedPredicate(builder_);
        }

        public override string[] GetColumnNames()
        {
            return ColumnNamesByEntityType_(ObjectType.Computer);
        } 

        #endregion
    }

    public class VirtualOUFilterProvider_3410 : DomainObjectsBaseFilterProvider
    {
        #region Constructors

        public VirtualOUFilterProvider_3410(IDBManagerFactory dbMgrFactory, IColumnFilterVisitor visitor) : base(dbMgrFactory, visitor)
        {
        }

        #endregion

        #region ISelectFilterProvider Members

        public override IPredicate GetFilter()
        {
            // Case-insensitive NOT LIKE with the pattern "$$$%", so containers whose DN begins
            // with "$$$" are left out.
            return builder_.BinaryPred(BinOperators.CaseInsNotLike,
                                       builder_.ColumnName("DN"),
                                       builder_.Value("$$$%"));
        }

        public override string[] GetColumnNames()
        {
            return ColumnNamesByEntityType_(ObjectType.Container);
        } 
        #endregion
    }

    public class VirtualOUFilterProvider_3460 : DomainObjectsBaseFilterProvider
    {
        #region Constructors

        public VirtualOUFilterProvider_3460(IDBManagerFactory dbMgrFactory, IColumnFilterVisitor visitor) : base(dbMgrFactory, visitor)
        {
        }

        #endregion

        #region ISelectFilterProvider Members

        public override IPredicate GetFilter()
        {
            // Selects containers through their IsVirtual column, compared with the string value
            // "1" rather than with a number or a boolean.
            return builder_.BinaryPred(BinOperators.Equal,
                                       builder_.ColumnName("IsVirtual"),
                                       builder_.Value("1"));
        }

        public override string[] GetColumnNames()
        {
            return ColumnNamesByEntityType_(ObjectType.Container);
        } 

        #endregion
    }
}
