/*
 * Reads users, computers, groups, containers and mobile devices from the database for the domain
 * manager, and writes back the group list worked out for a user or computer. Each Select method
 * builds one statement through the shared builder_ and runs it on a DBManager passed in by the
 * caller, so the connection's lifetime stays with the caller. CalculateAndUpdateGroups_ is the one
 * method that gets its own manager, from GetDbManagerProvider_. The user, SID and computer lookups
 * return rows with the columns that ExtractDominInfo_ reads, and NewUserOrComputer_ fills the same
 * out parameters with fixed defaults. GetDirectoryObject_ picks the query for an object type, and
 * DirectoryObjectFromRow_ turns the resulting row into a DirectoryObject, reading only the columns
 * that type's query returned.
 */
using System;
using System.Data;
using System.Management;
using System.Collections;
using System.DirectoryServices;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Caltavex.Utils;
using Caltavex.Utils.Xml;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Services;

using Caltavex.Common.Domain;

using static Caltavex.Common.ClientConstants;

namespace Caltavex.Backend.Server.Domain
{
	/// <summary>
	/// Database-based implementation of <c cref="IDomainManagerDataSource">
	/// IDomainManagerDataSource</c>.
	/// </summary>
	public partial class DBDomainManagerDataSource : IDomainManagerDataSource, IDisposable
	{
        /// <summary>
        /// Reads a row that has DN and PathPKs columns, such as the one SelectContainerDomainInfo_
        /// returns. It hands back the DN through the out parameter and returns PathPKs as text. A
        /// DBNull in either column comes back as an empty string, because Convert.ToString turns
        /// DBNull into String.Empty.
        /// </summary>
        private string ExtractContainerPaths_(DataRow row, out string dn)
        {
            dn = Convert.ToString(row["DN"]);
            return Convert.ToString(row["PathPKs"]);
        }

        /// <summary>
        /// Unpacks a row from SelectUserDomainInfo_, SelectUserDomainInfoBySID_ or
        /// SelectComputerDomainInfo_. In those rows the object's own DN column is aliased as dnPk
        /// and holds the PK of its container, while the DN column is the container's text DN.
        /// NewUserOrComputer_ fills the same out parameters, so a caller can use either method to
        /// get one set of values.
        /// </summary>
        private uint ExtractDominInfo_(DataRow row
            , out string fullDn, out string dn, out uint dnPk
            , out string paths, out string types
            , out string groups, out bool groupsValid)
        {
            dnPk = Convert.ToUInt32(row["dnPk"]);
            dn = Convert.ToString(row["DN"]);
            fullDn = Convert.ToString(row["FullDN"]);
            // Only PathPKs is tested for null. When it is null, paths and types are both set to
            // null together, and the Types column is never read on its own in that case.
            if (row.IsNull("PathPKs"))
            {
                paths = null;
                types = null;
            }
            else
            {
                paths = Convert.ToString(row["PathPKs"]);
                types = Convert.ToString(row["Types"]);
            }
            if (row.IsNull("Groups"))
            {
                groups = null;
            }
            else
            {
                groups = Convert.ToString(row["Groups"]);
            }
            // GroupsValid gets no null test here, unlike PathPKs and Groups, so the row must carry
            // a value for it.
            groupsValid = Convert.ToBoolean(row["GroupsValid"]);

            // Returns the object's own PK from the users or computers table, which differs from
            // dnPk, the PK of its container.
            return Convert.ToUInt32(row["PK"]);
        }

        /// <summary>
        /// Finds a user whose Name, NetBiosName or ActualNetBiosName equals name, joined to its
        /// container on users.DN = containers.PK. The row carries the columns that
        /// ExtractDominInfo_ reads.
        /// </summary>
        private DataRow SelectUserDomainInfo_(string name, DBManager dbMgr)
        {
            // Building query.
            ISelect select = builder_.Select(
                new IColumnName[] { 
                    builder_.ColumnName(String.Format("{0}.{1}",Tables.users.ToString(),"PK"))
                    , builder_.ColumnName("FullDN")
                    , builder_.ColumnName(String.Format("{0}.{1}", Tables.users.ToString(), "DN"),"dnPk")
                    , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "DN"))
                    , builder_.ColumnName("Groups")
                    , builder_.ColumnName("GroupsValid")
                    , builder_.ColumnName("PathPKs")
                    , builder_.ColumnName("Types")
                },
                new IFromClause[] { builder_.FromClause(Tables.users.ToString()), 
                        builder_.FromClause(Tables.containers.ToString()) }
                , builder_.BinaryPred(BinOperators.And
                    , builder_.BinaryPred(BinOperators.Or
                        , builder_.BinaryPred(BinOperators.Or
                            , builder_.BinaryPred(BinOperators.Equals
                                , builder_.ColumnName(String.Format("{0}.{1}", Tables.users.ToString(), "Name"))
                                , builder_.Value(name))
                            , builder_.BinaryPred(BinOperators.Equals
                                , builder_.ColumnName(String.Format("{0}.{1}", Tables.users.ToString(), "NetBiosName"))
                                , builder_.Value(name)))
                        , builder_.BinaryPred(BinOperators.Equals
                            , builder_.ColumnName(
                                    String.Format("{0}.{1}", Tables.users.ToString(), "ActualNetBiosName"))
                            , builder_.Value(name)))
                    , builder_.BinaryPred(BinOperators.Equals
                            , builder_.ColumnName(String.Format("{0}.{1}", Tables.users.ToString(), "DN"))
                            , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "PK"))))
                , null
                , null);

            // Selecting data from db.
            DataTable domainInfoTable = dbMgr.Select(select);

            // With no match the result is null. If several users match, for example one by Name
            // and another by NetBiosName, only the first row of the result is returned.
            if (domainInfoTable.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                return domainInfoTable.Rows[0];
            }
        }

        /// <summary>
        /// Same query shape and columns as SelectUserDomainInfo_, but the name argument is compared
        /// with users.SID only, so it must hold a SID string rather than an account name.
        /// </summary>
        private DataRow SelectUserDomainInfoBySID_(string name, DBManager dbMgr)
        {
            // Building query.
            ISelect select = builder_.Select(
                new IColumnName[] { 
                    builder_.ColumnName(String.Format("{0}.{1}",Tables.users.ToString(),"PK"))
                    , builder_.ColumnName("FullDN")
                    , builder_.ColumnName(String.Format("{0}.{1}", Tables.users.ToString(), "DN"),"dnPk")
                    , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "DN"))
                    , builder_.ColumnName("Groups")
                    , builder_.ColumnName("GroupsValid")
                    , builder_.ColumnName("PathPKs")
                    , builder_.ColumnName("Types")
                },
                new IFromClause[] { builder_.FromClause(Tables.users.ToString()), 
                        builder_.FromClause(Tables.containers.ToString()) }
                , builder_.BinaryPred(BinOperators.And
                    , builder_.BinaryPred(BinOperators.Equals
                        , builder_.ColumnName(String.Format("{0}.{1}", Tables.users.ToString(), "SID"))
                        , builder_.Value(name))
                    , builder_.BinaryPred(BinOperators.Equals
                            , builder_.ColumnName(String.Format("{0}.{1}", Tables.users.ToString(), "DN"))
                            , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "PK"))))
                , null
                , null);

            // Selecting data from db.
            DataTable domainInfoTable = dbMgr.Select(select);

            if (domainInfoTable.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                return domainInfoTable.Rows[0];
            }
        }

        /// <summary>
        /// Looks up one container by PK and returns its PathPKs, DN, LevelType and IsVirtual. Null
        /// means no container has that PK.
        /// </summary>
        private DataRow SelectContainerDomainInfo_(uint objectID, DBManager dbMgr)
        {
            // Building query.
            ISelect select = builder_.Select(
                new IColumnName[] { 
                    builder_.ColumnName(String.Format("{0}.{1}",Tables.containers.ToString(), "PathPKs"))
                    , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "DN"))
                    , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "LevelType"))
                    , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "IsVirtual"))
                },
                new IFromClause[] { builder_.FromClause(Tables.containers.ToString()) }
                , builder_.BinaryPred(BinOperators.Equals
                        , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "PK"))
                        , builder_.Value(objectID))
                , null
                , null);

            // Selecting data from db.
            DataTable domainInfoTable = dbMgr.Select(select);

            if (domainInfoTable.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                return domainInfoTable.Rows[0];
            }
        }

        /// <summary>
        /// Returns the text DN of the container with the given PK, or null if no such row exists.
        /// </summary>
        private string SelectDnFromContainer_(uint pk, DBManager dbMgr)
        {
            ISelect select = builder_.Select(
                new IColumnName[] { 
                    builder_.ColumnName(String.Format("{0}.{1}",Tables.containers.ToString(), "DN"))
                },
                new IFromClause[] { builder_.FromClause(Tables.containers.ToString()) }
                , builder_.BinaryPred(BinOperators.Equals
                        , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "PK"))
                        , builder_.Value(pk))
                , null
                , null);

            // Selecting data from db.
            DataTable domainInfoTable = dbMgr.Select(select);

            if (domainInfoTable.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                // Column 0 is DN, the only column selected.
                return Convert.ToString(domainInfoTable.Rows[0][0]);
            }
        }

        /// <summary>
        /// Collects the PKs of every container whose Name equals name, so duplicate names give
        /// several PKs.
        /// </summary>
        private uint[] SelectContainerIdByName_(string name, bool virtualOuOnly, DBManager dbMgr)
        {
            IPredicate predicate = builder_.BinaryPred(BinOperators.Equals
                        , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "Name"))
                        , builder_.Value(name));

            // When virtualOuOnly is set, the name test is ANDed with the predicate from
            // WhereVirtualOU_(false).
            if (virtualOuOnly)
            {
                predicate = builder_.BinaryPred(BinOperators.And
                    , WhereVirtualOU_(false)
                    , predicate);
            }

            // Building query.
            ISelect select = builder_.Select(
                new IColumnName[] { 
                    builder_.ColumnName("PK")
                },
                new IFromClause[] { builder_.FromClause(Tables.containers.ToString()) }
                , predicate
                , null
                , null);

            // Selecting data from db.
            DataTable domainInfoTable = dbMgr.Select(select);

            // No match gives null, not an empty array, so callers must test for null. This differs
            // from SelectPathsByDn_, which hands back a zero-length array.
            if (domainInfoTable.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                uint[] pks = new uint[domainInfoTable.Rows.Count];

                for (int i = 0; i < domainInfoTable.Rows.Count; i++)
                {
                    pks[i] = Convert.ToUInt32(domainInfoTable.Rows[i]["PK"]);
                }

                return pks;
            }
        }

		/// <summary>
		/// Uses LIKE with the DN wrapped in %, so any container whose DN contains dn anywhere
		/// matches, including the container with exactly that DN. For example, dn "OU=Sales" also
		/// matches "OU=Sales,DC=corp" and "OU=Sub,OU=Sales,DC=corp".
		/// </summary>
		private void SelectPathsByDn_(string dn, DBManager dbMgr, out uint[] paths)
		{
            // Building query.
            ISelect select = builder_.Select(
                new IColumnName[] { 
                    builder_.ColumnName(String.Format("{0}.{1}",Tables.containers.ToString(), "PK"))
                },
                new IFromClause[] { builder_.FromClause(Tables.containers.ToString()) }
                , builder_.BinaryPred(BinOperators.Like
                        , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "DN"))
                        , builder_.Value(String.Format("%{0}%", dn)))
                , null
                , null);

            // Selecting data from db.
            DataTable domainInfoTable = dbMgr.Select(select);

            if (domainInfoTable.Rows.Count == 0)
            {
                paths = new uint[0];
            }
            else
            {
                // The array is sized to the number of matched rows, one PK per matching
                // container. An empty match yields a zero-length array instead.
                paths = new uint[domainInfoTable.Rows.Count];

                int index = 0;
                foreach (DataRow row in domainInfoTable.Rows)
                {
                    paths[index] = Convert.ToUInt32(row["PK"]);
                    index++;
                }
            }
		}

        /// <summary>
        /// Returns the PK of the container whose DN exactly equals domainDN, as an int. It returns
        /// -1 when nothing matches, so the result is signed even though PKs elsewhere in this class
        /// are uint.
        /// </summary>
        private int SelectDomainIDByFullDN_(string domainDN, DBManager dbMgr)
        {
            // Building query.
            ISelect select = builder_.Select(
                new IColumnName[] { 
                    builder_.ColumnName(String.Format("{0}.{1}",Tables.containers.ToString(), "PK"))
                },
                new IFromClause[] { builder_.FromClause(Tables.containers.ToString()) }
                , builder_.BinaryPred(BinOperators.Equals
                        , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "DN"))
                        , builder_.Value(domainDN))
                , null
                , null);

            // Selecting data from db.
            DataTable domainInfoTable = dbMgr.Select(select);

            if (domainInfoTable.Rows.Count == 0)
            {
                return -1;
            }
            else
            {
                return Convert.ToInt32(domainInfoTable.Rows[0][0]);
            }
        }

        /// <summary>
        /// Computer counterpart of SelectUserDomainInfo_. It matches on computers.Name only, joins
        /// computers.DN to containers.PK, and returns the first matching row or null.
        /// </summary>
        private DataRow SelectComputerDomainInfo_(string name, DBManager dbMgr)
        {
            // Building query.
            ISelect select = builder_.Select(
                new IColumnName[] { 
                    builder_.ColumnName(String.Format("{0}.{1}", Tables.computers.ToString(), "PK"))
                    , builder_.ColumnName("FullDN")
                    , builder_.ColumnName(String.Format("{0}.{1}", Tables.computers.ToString(), "DN"), "dnPk")
                    , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "DN"))
                    , builder_.ColumnName("Groups")
                    , builder_.ColumnName("GroupsValid")
                    , builder_.ColumnName("PathPKs")
                    , builder_.ColumnName("Types")
                },
                new IFromClause[] { builder_.FromClause(Tables.computers.ToString()), 
                        builder_.FromClause(Tables.containers.ToString()) }
                , builder_.BinaryPred(BinOperators.And
                    , builder_.BinaryPred(BinOperators.Equals
                        , builder_.ColumnName(
                                String.Format("{0}.{1}", Tables.computers.ToString(), "Name"))
                        , builder_.Value(name))
                    , builder_.BinaryPred(BinOperators.Equals
                            , builder_.ColumnName(String.Format("{0}.{1}", Tables.computers.ToString(), "DN"))
                            , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "PK"))))
                , null
                , null);

            // Selecting data from db.
            DataTable domainInfoTable = dbMgr.Select(select);

            if (domainInfoTable.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                return domainInfoTable.Rows[0];
            }
        }

        /// <summary>
        /// Maps the given SIDs to group PKs, then stores them in the Groups and GroupsValid columns
        /// of the row in tableName chosen by pk. The select and the update run on the same manager,
        /// which is released when the using block ends. A null sids throws at sids.Length.
        /// </summary>
        private uint[] CalculateAndUpdateGroups_(Tables tableName, uint pk, string[] sids)
        {
            string groups;
            uint[] groupIds;

            using (DbManagerProvider_ dbProvider = GetDbManagerProvider_())
            {
                // An empty SID list skips the select, since an IN clause with an empty set is not
                // built here. Groups is then written as an empty string.
                if (0 == sids.Length)
                {
                    groups = string.Empty;
                    groupIds = new uint[0];
                }
                else
                {
                    // Selecting the SIDS.
                    IList sidValues = ConvertToValues_(builder_, sids, true);

                    // Selects the PK of every groups row whose SID is in the given set. SIDs with
                    // no groups row simply produce no row.
                    ISelect selectStmt = builder_.Select(
                        new IColumnName[]
                        {
                            builder_.ColumnName("PK"),
                        },
                        new IFromClause[]
                        {
                            builder_.FromClause(Tables.groups.ToString()),
                        },
                        builder_.BinaryPred(BinOperators.In,
                        builder_.ColumnName("SID"),
                        builder_.Set(sidValues)),
                        null,
                        null);

                    DataTable table = dbProvider.DBMgr.Select(selectStmt);

                    // The arrays are sized to the rows found, not to sids.Length, so they can be
                    // shorter than the input.
                    groupIds = new uint[table.Rows.Count];
                    string[] strPks = new string[table.Rows.Count];

                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        groupIds[i] = Convert.ToUInt32(table.Rows[i]["PK"]);
                        strPks[i] = Convert.ToString(groupIds[i]);
                    }
                    // Joins the PKs as comma-separated text, for example PKs 4 and 9 give "4,9".
                    groups = String.Join(",", strPks);
                }

                // Updateing db.
                IUpdateFromValues updateStmt = builder_.UpdateFromValues(tableName.ToString()
                    , new IColumnAssignment[] 
                        { 
                        builder_.ColumnAssignment("Groups", builder_.Value(groups)),
                        builder_.ColumnAssignment("GroupsValid", 
                            builder_.Value(sids.Length == groupIds.Length))
                        }
                    , WherePkEquals_(pk));

                // Execute the statement.
                dbProvider.DBMgr.Update(updateStmt);
                // groupIds is returned even when some SIDs were not resolved. GroupsValid, written
                // just above, is true only when the row count equals sids.Length. For example, 3
                // SIDs with 2 rows found gives false, an empty sids array gives 0 == 0 and so
                // true, and a SID listed twice in sids also makes the counts differ.
                return groupIds;
            }
        }

        /// <summary>
        /// Fills the same out parameters as ExtractDominInfo_ with fixed values: empty DNs, dnPk 2,
        /// the NOT_IN_DOMAIN_PATHS and NOT_IN_DOMAIN_TYPES constants, empty groups marked valid,
        /// and PK 0.
        /// </summary>
        private uint NewUserOrComputer_
            (out string fullDn, out string dn, out uint dnPk
            , out string paths, out string types
            , out string groups, out bool groupsValid)
        {
            fullDn = string.Empty;
            dn = string.Empty;
            dnPk = 2;
            paths = NOT_IN_DOMAIN_PATHS;
            types = NOT_IN_DOMAIN_TYPES;
            groups = String.Empty;
            groupsValid = true;
            return 0;
        }

        /// <summary>
        /// Builds a DirectoryObject for an existing PK from a row that GetDirectoryObject_
        /// returned. Which columns it reads depends on type, and matches the columns the query for
        /// that type selects.
        /// </summary>
        private DirectoryObject DirectoryObjectFromRow_
            (DirectoryObject.ObjectType type, uint pk, DataRow row)
        {
            DirectoryObject obj = DirectoryObject.ExistingObject(type, pk);
            // A Name containing a backslash is passed through LdapUtils.FormatForDisplay. Any
            // other name is used as stored.
            obj.Name = row["Name"].ToString().Contains("\\")?
                            LdapUtils.FormatForDisplay(Convert.ToString(row["Name"])):
                            Convert.ToString(row["Name"]);
            obj.DistinguishedName = Convert.ToString(row["DN"]);
            // Only SelectGroup_ selects Description, so reading it for any other type would fail
            // on the missing column.
            if (DirectoryObject.ObjectType.Group == type)
            {
                obj.Description = Convert.ToString(row["Description"]);
            }

            // LevelType and IsVirtual exist only in rows from SelectContainer_, used for the
            // OrganizationalUnit, Domain and Root types.
            if ((type == DirectoryObject.ObjectType.OrganizationalUnit)
                || (type == DirectoryObject.ObjectType.Domain)
                || (type == DirectoryObject.ObjectType.Root))
            {
                // A null LevelType becomes 0, and a null IsVirtual counts as false.
                obj.LevelType = (LevelType)(row.IsNull("LevelType") ? 0 : Convert.ToInt32(row["LevelType"]));
                obj.IsVirtualOU = ((!row.IsNull("IsVirtual"))
                     && Convert.ToBoolean(row["IsVirtual"])); 
            }
            else
            {
                // Users, computers, groups and mobile devices have no such columns, so both are
                // reset to defaults instead.
                obj.LevelType = 0;
                obj.IsVirtualOU = false;
            }

            return obj;
        }

        /// <summary>
        /// Chooses the query for the object type and returns its first row, or null when no row
        /// matches.
        /// </summary>
        private DataRow GetDirectoryObject_(DirectoryObject.ObjectType type, uint pk, DBManager dbMgr)
        {
            DataTable objectTable;

            switch (type)
            {
                case DirectoryObject.ObjectType.OrganizationalUnit:
                case DirectoryObject.ObjectType.Domain:
                case DirectoryObject.ObjectType.Root:
                {
                    objectTable = SelectContainer_(type, pk, dbMgr);
                    break;
                }

                case DirectoryObject.ObjectType.Group:
                {
                    objectTable = SelectGroup_(pk, dbMgr);
                    break;
                }

                case DirectoryObject.ObjectType.Computer:
                case DirectoryObject.ObjectType.User:
                {
                    objectTable = SelectComputerOrUser_(type, pk, dbMgr);
                    break;
                }

                case DirectoryObject.ObjectType.MobileDevice:
                    {
                        objectTable = SelectMobileDevice_(type, pk, dbMgr);
                        break;
                    }

                // Types not listed above, for example any enum value added later, throw
                // ArgumentException instead of running a query.
                default:
                {
                    throw new ArgumentException("Unknown object type", "type");
                }
            }

            if (0 == objectTable.Rows.Count)
            {
                return null;
            }
            else
            {
                return objectTable.Rows[0];
            }
        }

        /// <summary>
        /// Matches on PK and also on the Type column equal to the enum name. A PK that belongs to a
        /// Domain, asked for as OrganizationalUnit, therefore yields no row.
        /// </summary>
        private DataTable SelectContainer_(DirectoryObject.ObjectType type, uint pk, DBManager dbMgr)
        {
            // Building query.
            ISelect select = builder_.Select(
                new IColumnName[] { builder_.ColumnName("Name")
                                    , builder_.ColumnName("DN")
                                    , builder_.ColumnName("LevelType") 
                                    , builder_.ColumnName("IsVirtual") },
                new IFromClause[] { builder_.FromClause(Tables.containers.ToString()) }
                , builder_.BinaryPred(BinOperators.And
                        , WherePkEquals_(pk)
                        , builder_.BinaryPred(BinOperators.Equals
                            , builder_.ColumnName("Type")
                            , builder_.Value(type.ToString())))
                , null
                , null);

            // Selecting data from db.
            return dbMgr.Select(select);

        }

        /// <summary>
        /// Joins groups to containers on groups.DN = containers.PK. The group's Name, its
        /// container's DN and Description come back, with the container PK aliased as ContainerPK.
        /// </summary>
        private DataTable SelectGroup_(uint pk, DBManager dbMgr)
        {
            // Building query.
            ISelect select = builder_.Select(
                new IColumnName[] { 
                    builder_.ColumnName(String.Format("{0}.{1}",Tables.groups.ToString(), "Name"))
                    , builder_.ColumnName(String.Format("{0}.{1}",Tables.containers.ToString(), "DN"))
                    , builder_.ColumnName("Description")
                    , builder_.ColumnName(String.Format("{0}.{1}",Tables.containers.ToString(), "PK"), "ContainerPK")
                },
                new IFromClause[] { builder_.FromClause(Tables.groups.ToString())
                        , builder_.FromClause(Tables.containers.ToString()) }
                , builder_.BinaryPred(BinOperators.And
                    , builder_.BinaryPred(BinOperators.Equals
                        , builder_.ColumnName(String.Format("{0}.{1}", Tables.groups.ToString(), "PK"))
                        , builder_.Value(pk))
                    , builder_.BinaryPred(BinOperators.Equals
                            , builder_.ColumnName(String.Format("{0}.{1}", Tables.groups.ToString(), "DN"))
                            , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "PK"))))
                , null
                , null);

            // Selecting data from db.
            return dbMgr.Select(select);
        }

        /// <summary>
        /// Shared query for users and computers. The type only picks the table, and the row holds
        /// the object's Name, its container's DN and the container PK as ContainerPK.
        /// </summary>
        private DataTable SelectComputerOrUser_
            (DirectoryObject.ObjectType type, uint pk, DBManager dbMgr)
        {
            // Building query.
            Tables tableName;
            if (DirectoryObject.ObjectType.User == type)
            {
                tableName = Tables.users;
            }
            else if (DirectoryObject.ObjectType.Computer == type)
            {
                tableName = Tables.computers;
            }
            else
            {
                // Any other type is rejected here, in addition to the dispatch check in
                // GetDirectoryObject_.
                throw new ArgumentException("Object type is not user or compuetr", "type");
            }

            ISelect select = builder_.Select(
                new IColumnName[] { 
                    builder_.ColumnName(String.Format("{0}.{1}", tableName.ToString(), "Name"))
                    , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "DN"))
                    , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "PK"), "ContainerPK")
                },
                new IFromClause[] { builder_.FromClause(tableName.ToString()), 
                        builder_.FromClause(Tables.containers.ToString()) }
                , builder_.BinaryPred(BinOperators.And
                    , builder_.BinaryPred(BinOperators.Equals
                        , builder_.ColumnName(String.Format("{0}.{1}", tableName.ToString(), "PK"))
                        , builder_.Value(pk))
                    , builder_.BinaryPred(BinOperators.Equals
                            , builder_.ColumnName(String.Format("{0}.{1}", tableName.ToString(), "DN"))
                            , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "PK"))))
                , null
                , null);

            // Selecting data from db.
            return dbMgr.Select(select);
        }

        /// <summary>
        /// Same shape as SelectComputerOrUser_, but it always reads the mobiledevices table joined
        /// to containers on the device's DN column.
        /// </summary>
        private DataTable SelectMobileDevice_
            (DirectoryObject.ObjectType type, uint pk, DBManager dbMgr)
        {
            // Building query.
            Tables tableName = Tables.mobiledevices;

            ISelect select = builder_.Select(
                new IColumnName[] { 
                    builder_.ColumnName(String.Format("{0}.{1}", tableName.ToString(), "Name"))
                    , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "DN"))
                    , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "PK"), "ContainerPK")
                },
                new IFromClause[] { builder_.FromClause(tableName.ToString()), 
                        builder_.FromClause(Tables.containers.ToString()) }
                , builder_.BinaryPred(BinOperators.And
                    , builder_.BinaryPred(BinOperators.Equals
                        , builder_.ColumnName(String.Format("{0}.{1}", tableName.ToString(), "PK"))
                        , builder_.Value(pk))
                    , builder_.BinaryPred(BinOperators.Equals
                            , builder_.ColumnName(String.Format("{0}.{1}", tableName.ToString(), "DN"))
                            , builder_.ColumnName(String.Format("{0}.{1}", Tables.containers.ToString(), "PK"))))
                , null
                , null);

            // Selecting data from db.
            return dbMgr.Select(select);
        }

        /// <summary>
        /// Turns each row into a WinHost from its Name and AccessibleName columns, keeping row
        /// order. The list is pre-sized to the row count, and an empty table gives an empty list.
        /// </summary>
        private IList GetHosts_(DataTable table)
        {
            tracer_.Debug("<< GetAllAccessibleHostNames ({0} Hosts found)", 
                table.Rows.Count);

            IList list = new ArrayList(table.Rows.Count);
            foreach (DataRow row in table.Rows)
            {
                list.Add(new WinHost(Convert.ToString(row["Name"])
                    , Convert.ToString(row["AccessibleName"])));
            }

            return list;
        }
	}

}
