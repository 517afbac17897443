/*
 * Builds database queries through the shared query builder builder_ and runs them through Update_,
 * Select_, PerformSelect_ or a pooled DbManagerProvider_. The queries mark computers as unserved,
 * widen a set of container keys to their descendants or narrow it to their ancestors, read parent
 * DNs, rewrite a computer row after its client ID changes, and list host names and container
 * hierarchies. GetAllExtendedHostsInfo chooses one of several private search methods by search
 * kind and host type; those methods share two where-clause helpers that add the served, unserved
 * and blocked filter. Most public and private queries log through tracer_ and rethrow any failure
 * as SOperationAbortedException with DatabaseOperationError.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Caltavex.Common;
using Caltavex.Common.Constants;
using Caltavex.Common.Domain;
using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;

using System.Linq;
using System.Data;

namespace Caltavex.Backend.Server.Domain
{
    public partial class DBDomainManagerDataSource : IDomainManagerDataSource, IDisposable
    {
        #region Additional Utility Query Functions

        #region Unserve Clients
        /// <summary>
        /// Unserve list of clients by DN pks
        /// </summary>
        /// <param name="dnPks"></param>
        /// <returns></returns>
        public int UnserveClientsByDN(uint[] dnPks)
        {
            // The keys become builder values made by the same builder_ that builds the update, and
            // they form the IN set for the DN column below.
            IList dnPksToUnserve = ConvertToValues_(builder_, dnPks);

            // Served is set to false and InstalledComponents to ApplicationFeatures.None, stored
            // as an int. The WhereServed_(true) term limits the update to rows that are served
            // now, so computers that are already unserved are neither rewritten nor counted.
            IUpdateFromValues updateComputersUnserve =
                builder_.UpdateFromValues(DBDomainManagerDataSource.Tables.computers.ToString()
                    , new IColumnAssignment[]
                    {
                        builder_.ColumnAssignment("Served", builder_.Value(false)),
                        builder_.ColumnAssignment("InstalledComponents", builder_.Value(Convert.ToInt32(ApplicationFeatures.None)))
                    }
                    , builder_.BinaryPred(BinOperators.And
                            , builder_.BinaryPred(BinOperators.In
                                , builder_.ColumnName("DN")
                                , builder_.Set(dnPksToUnserve)
                                )
                            , WhereServed_(true)
                        )
                    );

            // The result is the row count that Update_ reports, which is how many served computers
            // were switched off.
            return this.Update_(updateComputersUnserve);

        }

        /// <summary>
        /// Unserve list of clients by HostNames
        /// Clients must also exist in specified DNPKs
        /// </summary>
        /// <param name="dnPks"></param>
        /// <returns></returns>
        public int UnserveClientsByHostNames(IList names, uint[] dnPks)
        {
            // Names and DN keys are both turned into builder values before any branch runs,
            // because the Count of each converted list decides which where clause is built.
            IList namesToUnserveValues = ConvertToValues_(builder_, names);
            IList dnPksToUnserve = ConvertToValues_(builder_, dnPks);
            IUpdateFromValues updateComputersUnserve = null;

            // With nothing to match on either side, no query is sent and 0 is reported as the
            // number of rows changed.
            if (dnPksToUnserve.Count == 0 && namesToUnserveValues.Count == 0)
            {
                //No dnPks For Unserving, and no Names for unserving
                return 0;
            }

            // Names only: matching is by Name alone, so a named served computer is unserved
            // whatever container it is in.
            if ((dnPksToUnserve.Count == 0) &&
                (namesToUnserveValues.Count >= 1))
            {
                updateComputersUnserve =
                 builder_.UpdateFromValues(DBDomainManagerDataSource.Tables.computers.ToString()
                     , new IColumnAssignment[]
                    {
                        builder_.ColumnAssignment("Served", builder_.Value(false)),
                        builder_.ColumnAssignment("InstalledComponents", builder_.Value(Convert.ToInt32(ApplicationFeatures.None)))
                    }
                     , builder_.BinaryPred(BinOperators.And
                             , builder_.BinaryPred(BinOperators.In
                                 , builder_.ColumnName("Name")
                                 , builder_.Set(namesToUnserveValues)
                                 )
                             , WhereServed_(true)
                         )
                     );
            }
            else if ((dnPksToUnserve.Count >= 1) &&
                     (namesToUnserveValues.Count == 0))
            {
                // DN keys only: every served computer in the given containers is unserved. The
                // operands of the And are in the reverse order of the other branches, which does
                // not change the rows matched.
                updateComputersUnserve =
                    builder_.UpdateFromValues(DBDomainManagerDataSource.Tables.computers.ToString()
                        , new IColumnAssignment[]
                        {
                            builder_.ColumnAssignment("Served", builder_.Value(false)),
                            builder_.ColumnAssignment("InstalledComponents", builder_.Value(Convert.ToInt32(ApplicationFeatures.None)))
                        }
                        , builder_.BinaryPred(
                              BinOperators.And
                            , WhereServed_(true)
                            , builder_.BinaryPred(BinOperators.In
                                    , builder_.ColumnName("DN")
                                    , builder_.Set(dnPksToUnserve)
                            )
                        )
                    );
            }
            else
            {
                //NamesToUnserve.count && DnPksToUnserve count are both >=1
                updateComputersUnserve =
                builder_.UpdateFromValues(DBDomainManagerDataSource.Tables.computers.ToString()
                    , new IColumnAssignment[]
                    {
                        builder_.ColumnAssignment("Served", builder_.Value(false)),
                        builder_.ColumnAssignment("InstalledComponents", builder_.Value(Convert.ToInt32(ApplicationFeatures.None)))
                    }
                    , builder_.BinaryPred(BinOperators.And
                        , builder_.BinaryPred(BinOperators.And
                            , builder_.BinaryPred(BinOperators.In
                                , builder_.ColumnName("Name")
                                , builder_.Set(namesToUnserveValues)
                                )
                            , WhereServed_(true)
                        )
                        , builder_.BinaryPred(BinOperators.In
                                , builder_.ColumnName("DN")
                                , builder_.Set(dnPksToUnserve)
                                )
                        )
                    );
            }

            // The update from whichever branch ran is sent. The combined branch needs all three
            // terms, so with names {a, b} and dnPks {5}, only served rows named a or b whose DN is
            // 5 change.
            return this.Update_(updateComputersUnserve);

        }
        #endregion Unserve Clients

        #region Extend OUs
        /// <summary>
        /// Given a List of DN Pks , Return all Child DN Pks Which are the Children of the parents list
        /// </summary>
        /// <param name="dnPks">List of DnPk</param>
        /// <returns></returns>
        public uint[] ExtendOUs(uint[] dnPks)
        {
            // A null or empty key list returns an empty array without touching the database.
            if ((dnPks == null) || (dnPks.Length == 0))
            {
                return new uint[0];
            }

            // Each key is wrapped with builder_.Value so the list can be passed to builder_.Set as
            // the IN operand.
            ArrayList ValuesOfDnPks = new ArrayList(dnPks.Length);
            foreach (uint dn in dnPks)
            {
                ValuesOfDnPks.Add(builder_.Value(dn));
            }

            // The inner query reads the DN path string of each requested container and aliases it
            // as idn. The outer query uses it as a derived table named t.
            ISelect selectSubtree = builder_.Select(
                new IColumnName[] { builder_.ColumnName("DN", "idn") },
                new IFromClause[]
                   {
                        builder_.FromClause(DBDomainManagerDataSource.Tables.containers.ToString())                       
                    },
                builder_.BinaryPred(BinOperators.In,
                    builder_.ColumnName("PK"),
                    builder_.Set(ValuesOfDnPks))
                    );

            // Each containers row is paired with every requested path and kept when its DN ends
            // with that path, because the pattern is '%' followed by idn. For example, the path
            // OU=A,DC=x matches OU=B,OU=A,DC=x and also itself, so the input containers come back
            // too. DISTINCT removes a container that lies under more than one input.
            ISelect sel = builder_.Select(
                new IExpression[] { builder_.FuncDistinct(builder_.ColumnName("PK")) },
                new IFromClause[]
                   {
                        builder_.FromClause(DBDomainManagerDataSource.Tables.containers.ToString()),
                        builder_.FromClause(selectSubtree,"t")                        
                   },
                builder_.BinaryPred(BinOperators.Like,
                    builder_.ColumnName("DN"),
                    builder_.FuncConcat(new List<IExpression>() 
                    { builder_.Value("%"), builder_.ColumnName("idn") })
                    )
                );

            try
            {
                // The DataTable is read row by row. Each PK is converted to uint into an array
                // sized to the row count, so the result has exactly one entry per distinct
                // container found.
                DataTable extendedRows = Select_(sel);

                uint[] dnPksResult = new uint[extendedRows.Rows.Count];

                int i = 0;
                foreach (DataRow row in extendedRows.Rows)
                {
                    dnPksResult[i] = Convert.ToUInt32(row["PK"]);                    
                    ++i;
                }

                return dnPksResult;
            }
            catch (Exception E)
            {
                // The failure is logged with its original exception before it is rewrapped, so the
                // underlying database error stays in the trace.
                tracer_.Error(E, "ExtendOUs failed");
                throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(E, Caltavex.Utils.Exceptions.Errors.DatabaseOperationError);
            }
        }
        #endregion Extend OUs

        #region GetContainerParents
        /// <summary>
        /// Given a List of DN Pks , Return all Parents DN Pks
        /// </summary>
        /// <param name="dnPks">List of DnPk</param>
        /// <returns></returns>
        public uint[] GetContainersParents(uint[] dnPks)
        {
            // As in ExtendOUs, no keys means an empty result and no query.
            if ((dnPks == null) || (dnPks.Length == 0))
            {
                return new uint[0];
            }

            ArrayList ValuesOfDnPks = new ArrayList(dnPks.Length);
            foreach (uint dn in dnPks)
            {
                ValuesOfDnPks.Add(builder_.Value(dn));
            }

            // The paths of the requested containers are aliased as tdn, which is the reverse role
            // from ExtendOUs, because here the input path is the one being matched.
            ISelect selectSubtree = builder_.Select(
                new IColumnName[] { builder_.ColumnName("DN", "tdn") },
                new IFromClause[]
                    {
                        builder_.FromClause(DBDomainManagerDataSource.Tables.containers.ToString())
                    },
                builder_.BinaryPred(BinOperators.In,
                    builder_.ColumnName("PK"),
                    builder_.Set(ValuesOfDnPks))
                    );

            // A container is kept when a requested path ends with its dn, which makes it an
            // ancestor of that input. For example, OU=B,OU=A,DC=x yields OU=A,DC=x and DC=x if
            // those rows exist. The NOT IN term drops the requested containers themselves,
            // including an input that is an ancestor of another input.
            ISelect sel = builder_.Select(
                new IExpression[] { builder_.FuncDistinct(builder_.ColumnName("PK")) },
                new IFromClause[]
                   {
                        builder_.FromClause(DBDomainManagerDataSource.Tables.containers.ToString()),
                        builder_.FromClause(selectSubtree, "t")                        
                   },
                builder_.BinaryPred(BinOperators.And,
                    builder_.BinaryPred(BinOperators.Like
                        , builder_.ColumnName("tdn")
                        , builder_.FuncConcat(new List<IExpression>() 
                            { builder_.Value("%"), builder_.ColumnName("dn") })),
                        builder_.UnaryPred(UnOperators.Not, builder_.BinaryPred(BinOperators.In,
                            builder_.ColumnName("PK"),
                            builder_.Set(ValuesOfDnPks))

                        )
                    )
                );

            try
            {
                // The result is built the same way as in ExtendOUs: one uint per distinct PK row.
                DataTable extendedRows = Select_(sel);

                uint[] dnPksResult = new uint[extendedRows.Rows.Count];

                int i = 0;
                foreach (DataRow row in extendedRows.Rows)
                {
                    dnPksResult[i] = Convert.ToUInt32(row["PK"]);                    
                    ++i;
                }

                return dnPksResult;
            }
            catch (Exception E)
            {
                // Any build, query or conversion failure is logged and rethrown as a database
                // operation error.
                tracer_.Error(E, "GetContainersParents failed");
                throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(E, Caltavex.Utils.Exceptions.Errors.DatabaseOperationError);
            }
        }
        #endregion GetContainerParents

        #region GetObjectParent
        /// <summary>
        /// This function Returns Data Set Of Parents for theObject Specified by it's Table And Where Clause
        /// </summary>
        /// <param name="tableName">Table name From Which to retrieve the paren (could be computers,mobiledevices,directories)</param>
        /// <param name="where">Where Clause</param>
        /// <returns></returns>
        public System.Data.DataTable GetObjectParents(string tableName, IPredicate where)
        {
            try
            {
                // With a null predicate the caller gets an empty table that has only a DN column
                // and no rows, and no query runs.
                DataTable result = new DataTable();
                result.Columns.Add("DN");
                if (where != null)
                {
                    // tableName is used as given for the FROM clause, and only the DN column is
                    // selected for rows that match the caller's predicate.
                    ISelect sel =
                        builder_.Select(
                             new IColumnName[] { builder_.ColumnName("DN") },
                            new IFromClause[]
                            {
                                builder_.FromClause(tableName)                            
                            },
                            where
                         );

                    // The placeholder table is replaced by the query's own result, so its columns
                    // come from Select_ and not from the one added above.
                    result = this.Select_(sel);
                }

                return result;
            }
            catch (Exception E)
            {
                tracer_.Error(E, "GetObjectParents failed");
                throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(E, Caltavex.Utils.Exceptions.Errors.DatabaseOperationError);
            }
        }
        #endregion GetObjectParent

        #region UpdateComputerFromClientData

        /// <summary>
        /// Rewrites the computers row whose ClientId already equals newClientID. oldClientID is
        /// only compared with it to decide which columns change. Every branch sets Name and
        /// AccessibleName to newClientID, sets Groups to null and sets GroupsValid to 0.
        /// </summary>
        public void UpdateComputerFromClientData(string oldClientID, string newClientID)
        {
            // One provider serves the update and is disposed when the method leaves, including
            // when it throws.
            using (DbManagerProvider_ m = this.GetDbManagerProvider_())
            {
                IUpdateFromValues update = null;
                // domain is not reassigned anywhere below, so the domain-removal branch writes
                // this initial value into FullDN.
                string domain = String.Empty;
                bool oldIncludeDomain = true;
                bool newIncludeDomain = true;
                bool fullUpdate = false;

                #region Determine Updated Params

                // An ID is treated as carrying a domain when it contains at least one dot.
                if (oldClientID.IndexOf('.') == -1)
                {
                    oldIncludeDomain = false;
                }

                if (newClientID.IndexOf('.') == -1)
                {
                    newIncludeDomain = false;
                }

                // Gaining or losing a domain between the old and new ID counts as a full update.
                if (((oldIncludeDomain == false) && (newIncludeDomain == true))
                    || ((oldIncludeDomain == true) && (newIncludeDomain == false)))
                {
                    fullUpdate = true;
                }

                // When both IDs carry a domain, the suffixes from the first dot on are compared.
                // For example, pc1.corp.local and pc2.corp.local both give .corp.local, so
                // fullUpdate is false, while pc1.lab.local gives .lab.local and sets it to true.
                if ((newIncludeDomain == true) &&
                   (oldIncludeDomain == true))
                {
                    fullUpdate = (oldClientID.Substring(oldClientID.IndexOf('.')) != newClientID.Substring(newClientID.IndexOf('.')));
                }

                #endregion

                #region Update

                // With no domain on either side, only the names and group data change.
                if ((oldIncludeDomain == false) && (newIncludeDomain == false))
                {
                    update = builder_.UpdateFromValues(DBDomainManagerDataSource.Tables.computers.ToString()
                                                            , new IColumnAssignment[]
                                                            {
                                                                builder_.ColumnAssignment("Name", builder_.Value(newClientID)),
                                                                builder_.ColumnAssignment("AccessibleName", builder_.Value(newClientID)),
                                                                builder_.ColumnAssignment("Groups", builder_.Value(null)),
                                                                builder_.ColumnAssignment("GroupsValid", builder_.Value(0))
                                                            }
                                                            , builder_.BinaryPred(BinOperators.Equal
                                                                , builder_.ColumnName("ClientId")
                                                                , builder_.Value(newClientID)
                                                            )
                                    );
                }
                else if ((oldIncludeDomain == true) && (newIncludeDomain == false))
                {
                    // Losing the domain also sets DN to the fixed value 2, writes a newly
                    // generated GUID and writes domain into FullDN.
                    update = builder_.UpdateFromValues(DBDomainManagerDataSource.Tables.computers.ToString()
                                                            , new IColumnAssignment[]
                                                            {
                                                                  builder_.ColumnAssignment("Name", builder_.Value(newClientID)),
                                                                  builder_.ColumnAssignment("DN", builder_.Value(2)),
                                                                  builder_.ColumnAssignment("GUID", builder_.Value(System.Guid.NewGuid().ToString())),
                                                                  builder_.ColumnAssignment("FullDN", builder_.Value(domain)),
                                                                  builder_.ColumnAssignment("AccessibleName", builder_.Value(newClientID)),
                                                                  builder_.ColumnAssignment("Groups", builder_.Value(null)),
                                                                builder_.ColumnAssignment("GroupsValid", builder_.Value(0))
                                                            }
                                                            , builder_.BinaryPred(BinOperators.Equal
                                                                , builder_.ColumnName("ClientId")
                                                                , builder_.Value(newClientID)
                                                            )
                                    );
                }
                else if (fullUpdate)
                {
                    // Reached when a domain was gained or when both domains exist but differ. The
                    // row gets a new GUID, but DN and FullDN stay as they are.
                    update = builder_.UpdateFromValues(DBDomainManagerDataSource.Tables.computers.ToString()
                                                            , new IColumnAssignment[]
                                                            {
                                                                builder_.ColumnAssignment("Name", builder_.Value(newClientID)),
                                                                builder_.ColumnAssignment("GUID", builder_.Value(Guid.NewGuid().ToString())),
                                                                builder_.ColumnAssignment("AccessibleName", builder_.Value(newClientID)),
                                                                builder_.ColumnAssignment("Groups", builder_.Value(null)),
                                                                builder_.ColumnAssignment("GroupsValid", builder_.Value(0))
                                                            }
                                                            , builder_.BinaryPred(BinOperators.Equal
                                                                , builder_.ColumnName("ClientId")
                                                                , builder_.Value(newClientID)
                                                            )
                                    );

                }
                else
                {
                    // Both IDs share the same domain suffix, so the update is the same name-only
                    // one as the no-domain case.
                    update = builder_.UpdateFromValues(DBDomainManagerDataSource.Tables.computers.ToString()
                                                            , new IColumnAssignment[]
                                                            {
                                                                builder_.ColumnAssignment("Name", builder_.Value(newClientID)),
                                                                builder_.ColumnAssignment("AccessibleName", builder_.Value(newClientID)),
                                                                builder_.ColumnAssignment("Groups", builder_.Value(null)),
                                                                builder_.ColumnAssignment("GroupsValid", builder_.Value(0))
                                                            }
                                                            , builder_.BinaryPred(BinOperators.Equal
                                                                , builder_.ColumnName("ClientId")
                                                                , builder_.Value(newClientID)
                                                            )
                                    );
                }
                // Zero rows updated means no computer has newClientID as its ClientId. This
                // exception is thrown outside any try, so it reaches the caller as
                // ObjectCannotBeFound rather than as a database error.
                if (m.DBMgr.Update(update) == 0)
                {
                    throw new SOperationAbortedException(Errors.ObjectCannotBeFound, "Could not find the computer with the id {0}", newClientID);
                }

                #endregion
            }
        }

        #endregion UpdateComputerFromClientData

        #region getActiveDirectory

        public IList GetAllAccessibleHostNames(string[] hostNames)
        {
            tracer_.Debug(">> GetAllAccessibleHostNames");
            try
            {
                // The host names become builder values for an IN set on the Name column of
                // computers.
                IList hostNamesValues =
                    ConvertToValues_(builder_, hostNames);

                // Only Name and AccessibleName are read. The table that comes back is passed to
                // GetHosts_, which produces the returned list.
                ISelect query =
                    builder_.Select(new IColumnName[]
                                        {
                                            builder_.ColumnName("Name"),
                                            builder_.ColumnName("AccessibleName")
                                        },
                        new IFromClause[]
                        {
                            builder_.FromClause(DBDomainManagerDataSource.Tables.
                            computers.ToString())
                        },
                            builder_.BinaryPred(
                                BinOperators.In,
                                builder_.ColumnName("Name"),
                                builder_.Set(hostNamesValues))
                        );

                // This query runs on its own provider, which is disposed before the list is
                // returned, instead of going through Select_.
                using (DbManagerProvider_ m = GetDbManagerProvider_())
                {
                    DataTable result = m.DBMgr.Select(query);

                    return GetHosts_(result);
                }
            }
            catch (Exception E)
            {
                // Failures from building, running or mapping the query are all logged and
                // rewrapped here.
                tracer_.Error(E, "GetAllAccessibleHostNames failed");
                throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(E, Caltavex.Utils.Exceptions.Errors.DatabaseOperationError);
            }
        }

        /// <summary>
        /// Unlike the name overload, a null key array means no filter at all, so every computer's
        /// Name and AccessibleName is returned.
        /// </summary>
        public IList GetAllAccessibleHostNames(uint[] dnPks)
        {
            tracer_.Debug(">> GetAllAccessibleHostNames");
            try
            {
                IPredicate whereClause = null;

                if (dnPks != null)
                {
                    // An empty array is treated differently from null: it returns an empty list
                    // without querying.
                    if (dnPks.Length == 0)
                    {
                        //return all empty ArrayList
                        return new ArrayList(0);
                    }

                    IList dnPksValues = ConvertToValues_(builder_, dnPks);
                    // The DN column of computers is matched against the given container keys.
                    whereClause = builder_.BinaryPred(
                                BinOperators.In,
                                builder_.ColumnName("DN"),
                                builder_.Set(dnPksValues));
                }

                // whereClause stays null when dnPks was null, which is how the unfiltered select
                // is formed.
                ISelect query =
                    builder_.Select(new IColumnName[]
                                        {
                                            builder_.ColumnName("Name"),
                                            builder_.ColumnName("AccessibleName")
                                        },
                        new IFromClause[]
                        {
                            builder_.FromClause(DBDomainManagerDataSource.Tables.computers.ToString())
                        },
                            whereClause
                        );

                using (DbManagerProvider_ m = this.GetDbManagerProvider_())
                {
                    DataTable result = m.DBMgr.Select(query);

                    return GetHosts_(result);
                }
            }

            catch (Exception E)
            {
                tracer_.Error(E, "GetAllAccessibleHostNames failed");
                throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(E, Caltavex.Utils.Exceptions.Errors.DatabaseOperationError);
            }
        }

        #endregion getActiveDirectory

        #region GetOrganizationHierarchy

        /// <summary>
        /// Loads the containers selected by filter and turns each row into a DirectoryObject. The
        /// keys of levelTypes decide which optional levels are kept.
        /// </summary>
        public Caltavex.Common.Domain.DirectoryObject[] GetOrganizationHierarchy(uint[] filter, System.Collections.Generic.IDictionary<Caltavex.Common.Domain.LevelType, bool> levelTypes)
        {
            Caltavex.Common.Domain.DirectoryObject[] dirObjs;
            // Only the keys of this copy are consulted later, through ContainsKey, so a level
            // passed with the value false is still included. A null levelTypes throws here, before
            // the try, so that error is not wrapped.
            Dictionary<LevelType, bool> lt = new Dictionary<LevelType, bool>();
            foreach (KeyValuePair<LevelType, bool> kp in levelTypes)
            {
                lt.Add(kp.Key, kp.Value);
            }
            try
            {
                // Six columns are read from containers, filtered by WhereByPks_ on filter. A hint
                // with the value true for NumberOfReaders is attached for the SQL Server 2005
                // provider.
                ISelect select = builder_.Select(
                                        new IColumnName[]{
                                            builder_.ColumnName("PK"),
                                            builder_.ColumnName("Name"),
                                            builder_.ColumnName("DN"),
                                            builder_.ColumnName("Type"),
                                            builder_.ColumnName("LevelType"),
                                            builder_.ColumnName("IsVirtual")},
                                        new IFromClause[]{
                                            builder_.FromClause(DBDomainManagerDataSource.Tables.containers.ToString())},
                                            this.WhereByPks_(DBDomainManagerDataSource.Tables.containers, filter),
                                            null, null, DBHint.CreateWithValue(DBProviders.SQL_SERVER2005, DBHint.Hints.NumberOfReaders, "true"));
                DataTable dt = this.Select_(select);
                List<Caltavex.Common.Domain.DirectoryObject> dirObjsList = new List<Caltavex.Common.Domain.DirectoryObject>();
                foreach (DataRow row in dt.Rows)
                {
                    // The Type column text is parsed into DirectoryObject.ObjectType. A value that
                    // no member matches throws, and the catch below rewraps it as a database
                    // error.
                    string type = Convert.ToString(row["Type"]);
                    Caltavex.Common.Domain.DirectoryObject.ObjectType objType = (Caltavex.Common.Domain.DirectoryObject.ObjectType)Enum.Parse(typeof(Caltavex.Common.Domain.DirectoryObject.ObjectType), type);
                    // The parsed type, the row's PK as uint and the whole row are handed to
                    // DirectoryObjectFromRow_, which builds the object.
                    Caltavex.Common.Domain.DirectoryObject dirObj = this.DirectoryObjectFromRow_(objType, Convert.ToUInt32(row["PK"]), row);
                    // The requested keys are the optional levels (virtual OUs, mobile, sites); a row of
                    // another optional level is dropped after the query rather than filtered in SQL.
                    if (dirObj.LevelType < LevelType.VirtualOUs || lt.ContainsKey(dirObj.LevelType) == true)
                    {
                        dirObjsList.Add(dirObj);
                    }
                }
                // dirObjs is assigned only on the success path, and the catch always throws, so
                // the return below never sees it unassigned.
                dirObjs = dirObjsList.ToArray();
            }
            catch (Exception E)
            {
                tracer_.Error(E, "GetOrganizationHierarchy failed");
                throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(E, Caltavex.Utils.Exceptions.Errors.DatabaseOperationError);
            }
            return dirObjs;
        }

        #endregion GetOrganizationHierarchy

        #region GetAllExtendedHostsInfo
        /// <summary>
        /// Given a Host Info Search Options return all
        /// the containters or computers or mobile devices 
        /// </summary>
        /// <param name="limit"></param>
        /// <returns>Each Row in the datatable contains a string which is represents a pathname - PK</returns>
        public DataTable GetAllExtendedHostsInfo(DnPkHostInfoSearchOptions searchOptions,
                                                        int limit)
        {
            tracer_.Debug(">> GetAllExtendedHostsInfo");

            // A DNPK search requires at least one key: an empty list is rejected with
            // ArgumentException before any query is built, and that exception is not rewrapped.
            if (searchOptions.SearchBy == SearchByType.DNPK)
            {
                if (searchOptions.DnPks.Length == 0)
                {
                    throw new System.ArgumentException("Input DnPks list is empty");
                }

                //Construct Where clause 
                switch (searchOptions.HostType)
                {
                    // Computers and MobileDevices each query one table; any other host type falls
                    // to the default, which unions both.
                    case HostSearchType.Computers:
                        return this.GetComputersExtendHostInfo_(searchOptions, limit);
                    case HostSearchType.MobileDevices:
                        return this.GetMobileDevicesExtendHostInfo_(searchOptions, limit);
                    default:
                        return this.GetAllDevicesExtendHostInfo_(searchOptions, limit);
                }

            }
            else
            {
                // Every other search kind needs the text search options. A different options
                // object makes the method return null instead of throwing.
                TextHostInfoSearchOptions textSearchOptions = searchOptions as TextHostInfoSearchOptions;
                if (textSearchOptions == null)
                {
                    return null;
                }

                // A User search matches by user. Any other non-DNPK search kind goes to the
                // by-name methods below.
                if (textSearchOptions.SearchBy == SearchByType.User)
                {
                    switch (searchOptions.HostType)
                    {
                        case HostSearchType.Computers:
                            return this.GetComputersExtendHostInfoByUser_(textSearchOptions, limit);
                        case HostSearchType.MobileDevices:
                            return this.GetMobileDevicesExtendHostInfoByUser_(textSearchOptions, limit);
                        default:
                            return this.GetAllExtendHostInfoByUser_(textSearchOptions, limit);
                    }
                }
                else
                {
                    switch (searchOptions.HostType)
                    {
                        case HostSearchType.Computers:
                            return this.GetAllComputersHostInfoByName_(textSearchOptions, limit);
                        case HostSearchType.MobileDevices:
                            return this.GetAllMobilesExtendHostInfoByName_(textSearchOptions, limit);
                        default:
                            return this.GetAllExtendHostInfoByName_(textSearchOptions, limit);
                    }
                }
            }
        }

        #region Utilities
        private IPredicate CreateWhereByPksForHostInfo_(DnPkHostInfoSearchOptions dnpkSearchOptions)
        {
            // The served, unserved and blocked flags are folded into one predicate, and the PK
            // filter over containers is built from DnPks.
            IPredicate servedWhereClause = GetServedUnservedWhereClause_(dnpkSearchOptions.Served, dnpkSearchOptions.Unserved, dnpkSearchOptions.Blocked);
            IPredicate whereDnPks = WhereByPks_(DBDomainManagerDataSource.Tables.containers, dnpkSearchOptions.DnPks);

            // When the status helper returns null, the PK filter is used alone; otherwise both
            // must hold.
            if (servedWhereClause != null)
            {
                whereDnPks = builder_.BinaryPred(BinOperators.And, whereDnPks, servedWhereClause);
            }

            return whereDnPks;
        }

        private IPredicate CreateWhereByUserForHostInfo_(DBDomainManagerDataSource.Tables table,TextHostInfoSearchOptions textSearchOptions)
        {
            // The table is passed to WhereByUser_ so the user match is built against computers or
            // mobiledevices as the caller chooses, together with the search names, exact-match
            // flag and DnPks.
            IPredicate servedWhereClause = GetServedUnservedWhereClause_(textSearchOptions.Served, textSearchOptions.Unserved, textSearchOptions.Blocked);
            IPredicate whereUserClause = WhereByUser_(table, textSearchOptions.SearchNames, textSearchOptions.IsExactMatch, textSearchOptions.DnPks);
            // As with the PK variant, the status filter is ANDed in only when one was produced.
            if (servedWhereClause != null)
            {
                whereUserClause = builder_.BinaryPred(BinOperators.And, whereUserClause, servedWhereClause);
            }

            return whereUserClause;
        }
        #endregion Utilities

        #region GetAllDevicesExtendHostInfo
        private DataTable GetAllDevicesExtendHostInfo_(DnPkHostInfoSearchOptions dnpkSearchOptions,
                                                        int limit)
        {
            tracer_.Debug(">> GetAllDevicesExtendHostInfo");

            try
            {
                // The same predicate object is given to both the computer select and the mobile
                // device select.
                IPredicate whereDnPks = CreateWhereByPksForHostInfo_(dnpkSearchOptions);

                // UNION ALL keeps duplicate rows from the two sides. limit is passed to each side
                // separately rather than to the combined result.
                ISelect selec = builder_.UnionAll(CreateSelectComputersExtendedHostInfo_(whereDnPks, limit),
                                            CreateSelectMobileDevicesExtendedHostInfo_(whereDnPks, limit));

                // The combined select runs through PerformSelect_, while the single-table searches
                // run through the Select…ExtendedHostInfo_ helpers.
                DataTable result = PerformSelect_(selec);

                return result;
            }
            catch (System.Exception E)
            {
                tracer_.Error(E, "GetAllDevicesExtendHostInfo failed");
                throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(E, Caltavex.Utils.Exceptions.Errors.DatabaseOperationError);
            }
        }
        #endregion GetAllDevicesExtendHostInfo

        #region GetComputersExtendHostInfo
        private DataTable GetComputersExtendHostInfo_(DnPkHostInfoSearchOptions dnpkSearchOptions,
                                                       int limit)
        {
            tracer_.Debug(">> GetComputersExtendHostInfo");

            try
            {
                // The DNPK predicate, including its status filter, is built the same way for every
                // host type.
                IPredicate whereDnPks = CreateWhereByPksForHostInfo_(dnpkSearchOptions);

                // SelectComputersExtendedHostInfo_ both builds and runs the computer query,
                // returning its table directly.
                DataTable result = SelectComputersExtendedHostInfo_(whereDnPks, limit);

                return result;
            }
            catch (System.Exception E)
            {
                tracer_.Error(E, "GetComputersExtendHostInfo failed");
                throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(E, Caltavex.Utils.Exceptions.Errors.DatabaseOperationError);
            }
        }
        #endregion GetComputersExtendHostInfo

        #region GetMobileDevicesExtendHostInfo
        private DataTable GetMobileDevicesExtendHostInfo_(DnPkHostInfoSearchOptions dnpkSearchOptions,
                                                         int limit)
        {
            tracer_.Debug(">> GetMobileDevicesExtendHostInfo");

            try
            {
                IPredicate whereDnPks = CreateWhereByPksForHostInfo_(dnpkSearchOptions);

                // The mobile path uses the same predicate shape with the mobile device select
                // helper.
                DataTable result = SelectMobileDeviceExtendedHostInfo_(whereDnPks, limit);

                return result;
            }
            catch (System.Exception E)
            {
                tracer_.Error(E, "GetMobileDevicesExtendHostInfo failed");
                throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(E, Caltavex.Utils.Exceptions.Errors.DatabaseOperationError);
            }
        }
        #endregion GetMobileDevicesExtendHostInfo

        #region GetComputersExtendHostInfoByUser
        private DataTable GetComputersExtendHostInfoByUser_(TextHostInfoSearchOptions textSearchOptions,
                                                    int limit)
        {
            tracer_.Debug(">> GetComputersExtendHostInfoByUser_");

            try
            {
                // The user predicate is built against the computers table, to match the computer
                // select it feeds.
                IPredicate whereUserClause = CreateWhereByUserForHostInfo_(DBDomainManagerDataSource.Tables.computers, textSearchOptions);

                DataTable result = SelectComputersExtendedHostInfo_(whereUserClause, limit);

                return result;
            }
            catch (System.Exception E)
            {
                tracer_.Error(E, "GetComputersExtendHostInfoByUser_ failed");
                throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(E, Caltavex.Utils.Exceptions.Errors.DatabaseOperationError);
            }
        }

        #endregion GetComputersExtendHostInfoByUser

        #region GetMobileDevicesExtendHostInfoByUser

        private DataTable GetMobileDevicesExtendHostInfoByUser_(TextHostInfoSearchOptions textSearchOptions,
                                                                                  int limit)
        {
            tracer_.Debug(">> GetMobileDevicesExtendHostInfoByUser_");

            try
            {
                // Here the user predicate is built against mobiledevices, so that the user match
                // and the mobile device select refer to the same table.
                IPredicate whereUserClause = CreateWhereByUserForHostInfo_(DBDomainManagerDataSource.Tables.mobiledevices, textSearchOptions);

                DataTable result = SelectMobileDeviceExtendedHostInfo_(whereUserClause, limit);

                return result;
            }
            catch (System.Exception E)
            {
                tracer_.Error(E, "GetMobileDevicesExtendHostInfoByUser_ failed");
                throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(E, Caltavex.Utils.Exceptions.Errors.DatabaseOperationError);
            }
        }
        #endregion GetMobileDevicesExtendHostInfoByUser
        #endregion GetAllExtendedHostsInfo

        #endregion Additional Utility Query Functions
    }
}
