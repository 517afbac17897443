/*
 * Keeps the containers, groups, users and computers tables in step with directory objects read
 * from a domain. Each update method builds its insert and update statements once around mutable
 * IValue placeholders. For every DirectoryObject it then reassigns the placeholder values and runs
 * those statements on the DBManager carried in the State of the lock the caller passes. The older
 * methods find existing rows in a preloaded PK table by a natural key, while the newer ones try an
 * update keyed by GUID and insert when no row changed. Group, user and computer updates take a
 * containers DataTable, such as the one GetAllContainers returns, to resolve each object's DN
 * column.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Threading;

using Caltavex.Common.Agent;
using Caltavex.Common.Domain;
using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Exceptions.DB;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;


#endregion

namespace Caltavex.Backend.Server.Domain
{
    [Service("DomainDataSource")]
	public partial class DBDomainManagerDataSource : IDomainManagerDataSource, IDisposable
	{
		/// <summary>
		/// Receives progress messages and every DBException that the per-object loops swallow.
		/// </summary>
		Tracer tracer_;
		/// <summary>
		/// Copied once in the constructor from a briefly acquired DBManager and then shared by
		/// every statement this class builds.
		/// </summary>
		IQueryBuilder builder_;
		/// <summary>
		/// Supplies the short-lived DBManager used in the constructor and the lock objects returned
		/// by SynchronizationLock.
		/// </summary>
		IDBManagerFactory dbMgrFactory_;

		#region Constants
        /// <summary>
        /// Container with this name is skipped by both container update methods, so it is neither
        /// inserted nor updated.
        /// </summary>
        private const string LOST_AND_FOUND_CONFIG_NAME = "LostAndFoundConfig";

        /// <summary>
        /// Name and timeout handed to the DataLock_ that SynchronizationLock creates on each
        /// access.
        /// </summary>
        private const string SYNCHRONIZATION_LOCK_NAME = "SPSynchronizationLock";
		private const int SYNCHRONIZATION_LOCK_TIMEOUT = 1;

		private const string VIRTUAL_OU_LOCK_NAME = "SPVirtualOULock";
		private const int VIRTUAL_OU_LOCK_TIMEOUT = 30;
        #endregion

		#region Static

		/// <summary>
		/// NOT_IN_DOMAIN_DNPK below is the value the computer methods write to or test in the DN
		/// column for machines outside the domain.
		/// </summary>
		const string NOT_IN_DOMAIN_DN = "Not In Domain";
		const string NOT_IN_DOMAIN_PATHS = "2,1";
		const string NOT_IN_DOMAIN_TYPES = "16,32";

        const string NONE = "None";
        /// <summary>
        /// UpdateNotInDomainNames concatenates this prefix with the Name column and compares the
        /// result with ClientId to decide which rows to leave alone.
        /// </summary>
        const string UNSERVED_CLIENT_ID_PREFIX = "CLIENT_ID_";

        /// <summary>
        /// Public because other code may refer to the same key. Computer rows with DN equal to 2
        /// are excluded from OldUpdateComputers' unsynched marking and are the only rows
        /// UpdateNotInDomainNames renames.
        /// </summary>
        public const int NOT_IN_DOMAIN_DNPK = 2;

		#endregion
		
		#region Unsynched Queries

		/// <summary>
		/// Statements created once by the constructor's Create calls and kept for the object's
		/// lifetime.
		/// </summary>
		IUpdateFromValues updateAllUnsynchedStatement_;
		IDeleteWhere deleteUnsynchedStatement_;
		IUpdateFromValues updateServedUnsynchedStatement_;
		IUpdateFromValues updateUnsynchedLocalUsersStmt_;
		IUpdateFromValues updateInvalidateGroupCacheStatement_;
		ISelect selectUnsynchedObjectsCountStatement_;

		#endregion

		/// <summary>
		/// The factory must be able to hand out a connected DBManager right away, because the
		/// constructor takes its QueryBuilder immediately.
		/// </summary>
		public DBDomainManagerDataSource(Tracer tracer, IDBManagerFactory dbMgrFactory)
        {
            tracer_ = tracer;

			dbMgrFactory_ = dbMgrFactory;

			// The manager is needed only for its QueryBuilder and goes straight back to the
			// factory. Only builder_ outlives this block.
			DBManager dbMgr = dbMgrFactory_.AcquireConnectedDBManager();
			builder_ = dbMgr.QueryBuilder;
			dbMgrFactory_.ReleaseDBManager(dbMgr);
			
			// These run after builder_ is assigned because each one builds its statement with it.
			CreateUpdateAllUnsynchedQuery_();
			CreateDeleteUnsynchedQuery_();
			CreateUpdateServedUnsynchedQuery_();
			CreateUpdateUnsynchedLocalUsersQuery_();
			CreateUpdateInvalidateGroupCacheQuery_();
			CreateSelectUnsynchedObjectsCountQuery_();
		}

		#region Update Domain

		/// <summary>
		/// This code ignores the PK information in the DirectoryObject instances given
		/// to it! Instead, it looks for existing PKs to enable updating existing rows.
		/// </summary>
		public void OldUpdateContainers(IEnumerable<DirectoryObject> containers, ILock syncLock)
		{
		    // Steps: load every container PK and DN, run the unsynched marking on rows matching
		    // WhereNotFromDomain_, then insert or update each object matched by DN.
		    tracer_.Info(">>> Updating all containers");

			// Placeholders are bound into both statements below. Changing their Value before each
			// call is how one prepared statement serves every object.
			IValue valueDN = builder_.Value(null);
			IValue valueName = builder_.Value(null);
			IValue valueType = builder_.Value(null);
			IValue valueGuid = builder_.Value(null);
			IValue valuePK = builder_.Value(null);

			IInsert insStmt = builder_.InsertFromValues(
				Tables.containers.ToString(),
				new IColumnName[] {
					builder_.ColumnName("DN"),
					builder_.ColumnName("GUID"),
					builder_.ColumnName("Name"),
					builder_.ColumnName("Type")
				},
				new IValue[] {
					valueDN, valueGuid,	valueName, valueType
				}
			);

			// Unlike the insert, this statement also sets Synched to true and matches on PK, so
			// valuePK must be set before every Update.
			IUpdateFromValues updStmt = builder_.UpdateFromValues(
				Tables.containers.ToString(),
				new IColumnAssignment[] {
					builder_.ColumnAssignment("DN", valueDN),
					builder_.ColumnAssignment("GUID", valueGuid),
					builder_.ColumnAssignment("Name", valueName),
					builder_.ColumnAssignment("Type", valueType),
					builder_.ColumnAssignment("Synched", builder_.Value(true))
				},
				WherePkEquals_(valuePK)
			);
			
			// The caller must pass a lock whose State is a DBManager. With anything else `as`
			// yields null and the first query throws.
			DBManager dbMgr = syncLock.State as DBManager;

			// Snapshot taken before the loop. Rows inserted during the loop do not appear in it,
			// so a DN repeated in the input is inserted twice.
			DataTable pks = SelectAllQuery_(dbMgr, Tables.containers, "DN");

			// Runs before the loop, so among the rows this predicate selects, the later update
			// statement sets Synched to true again only for containers still present in the input.
			UpdateAllUnsynchedQuery_(dbMgr, Tables.containers,
                WhereNotFromDomain_());

			tracer_.Info("Updating all rows");

            foreach (DirectoryObject dirObj in containers)
			{
				try
				{
                    // Skipped objects run no statement at all.
                    if (dirObj.Name != LOST_AND_FOUND_CONFIG_NAME)
                    {
						valueName.Value = dirObj.Name;
						valueDN.Value = dirObj.DistinguishedName;
						valueType.Value = dirObj.Type.ToString();
						valueGuid.Value = dirObj.Guid;

						// When several rows share a DN only the first one's PK is used, so only
						// that row is updated.
						DataRow[] existingRows = DataUtils.SelectFromDataTable(pks, "DN", dirObj.DistinguishedName);

						if (existingRows.Length == 0)
						{
							// It's a new object - insert.
							dbMgr.Insert(insStmt);
						}
						else
						{
							valuePK.Value = existingRows[0]["PK"];
							dbMgr.Update(updStmt);
						}
                    }
				}
				catch (DBException e)
				{
					// A failure on one object is logged and the loop moves on. Exceptions other
					// than DBException still escape.
					tracer_.Error(e, "Error updating {0}", dirObj.Name);
				}
			}

			tracer_.Info("<<< Done updating all containers");
		}

		/// <summary>
		/// This code ignores the PK information in the DirectoryObject instances given
		/// to it! Instead, it looks for existing PKs to enable updating existing rows.
		/// </summary>
		public void OldUpdateGroups(IEnumerable<DirectoryObject> groups, DataTable containers, ILock syncLock)
		{
		    // Same flow as OldUpdateContainers, but rows are matched by SID and the DN column
		    // holds the parent container's PK.
		    tracer_.Info(">>> Updating all groups");

		    IValue valueName = builder_.Value(null);
			IValue valueGuid = builder_.Value(null);
			IValue valueDNPK = builder_.Value(null);
			IValue valueSID = builder_.Value(null);
			IValue valueDescription = builder_.Value(null);
			IValue valuePK = builder_.Value(null);

			IInsert insStmt = builder_.InsertFromValues(
				Tables.groups.ToString(),
				new IColumnName[] {
					builder_.ColumnName("Name"),
					builder_.ColumnName("GUID"),
					builder_.ColumnName("DN"),
					builder_.ColumnName("SID"),
					builder_.ColumnName("Description")
				},
				new IValue[] {
					valueName, valueGuid, valueDNPK, valueSID, valueDescription
				}
			);

			IUpdateFromValues updStmt = builder_.UpdateFromValues(
				Tables.groups.ToString(),
				new IColumnAssignment[] {
					builder_.ColumnAssignment("Name", valueName),
					builder_.ColumnAssignment("GUID", valueGuid),
					builder_.ColumnAssignment("DN", valueDNPK),
					builder_.ColumnAssignment("SID", valueSID),
					builder_.ColumnAssignment("Description", valueDescription),
					builder_.ColumnAssignment("Synched", builder_.Value(true))
				},
				WherePkEquals_(valuePK)
			);

			DBManager dbMgr = syncLock.State as DBManager;

			DataTable pks = SelectAllQuery_(dbMgr, Tables.groups, "SID");

			// A null predicate applies the unsynched marking to the whole groups table.
			UpdateAllUnsynchedQuery_(dbMgr, Tables.groups, null);

			tracer_.Info("Updating all rows");

            foreach (DirectoryObject dirObj in groups)
			{
				try
				{
					valueName.Value = dirObj.Name;
					// GetDNPK_ converts the object's location into a container PK using the
					// caller's containers table.
					valueDNPK.Value = GetDNPK_(dirObj, containers);
					valueSID.Value = dirObj.SID;
					valueDescription.Value = dirObj.Description;
					valueGuid.Value = dirObj.Guid;

					// Match is by SID, so a group whose SID stays the same keeps its PK through
					// renames.
					DataRow[] existingRows = DataUtils.SelectFromDataTable(pks, "SID", dirObj.SID);

					if (existingRows.Length == 0)
					{
						// It's a new object - insert.
						dbMgr.Insert(insStmt);
					}
					else
					{
						valuePK.Value = existingRows[0]["PK"];
						dbMgr.Update(updStmt);
					}
				}
				catch (DBException e)
				{
					tracer_.Error(e, "Error updating {0}", dirObj.Name);
				}
			}

			tracer_.Info("<<< Done updating all groups");
		}

        public void OldUpdateUsers(IEnumerable<DirectoryObject> users, DataTable containers, ILock syncLock)
        {
            // Users are matched by Name instead of SID or GUID. A renamed user is inserted as a
            // new row, and the old row is not set back to synched.
            tracer_.Info(">>> Updating all users");

            IValue valueName = builder_.Value(null);
            IValue valueGuid = builder_.Value(null);
            IValue valueDNPK = builder_.Value(null);
            IValue valueFullDN = builder_.Value(null);
            IValue valuePK = builder_.Value(null);

            IInsert insStmt = builder_.InsertFromValues(
                Tables.users.ToString(),
                new IColumnName[] { 
                    builder_.ColumnName("Name"),
                    builder_.ColumnName("GUID"), 
                    builder_.ColumnName("DN"),
				    builder_.ColumnName("FullDN")},
                new IValue[] { 
                    valueName, valueGuid, valueDNPK, valueFullDN});

            IUpdateFromValues updStmt = builder_.UpdateFromValues(
                Tables.users.ToString(),
                new IColumnAssignment[] {
					builder_.ColumnAssignment("Name", valueName),
					builder_.ColumnAssignment("GUID", valueGuid),
					builder_.ColumnAssignment("DN", valueDNPK),
					builder_.ColumnAssignment("FullDN", valueFullDN),
					builder_.ColumnAssignment("Synched", builder_.Value(true))},
                WherePkEquals_(valuePK));

            DBManager dbMgr = syncLock.State as DBManager;

            DataTable pks = SelectAllQuery_(dbMgr, Tables.users, "Name");

            // The unsynched marking covers every user row, with no predicate.
            UpdateAllUnsynchedQuery_(dbMgr, Tables.users, null);

            tracer_.Info("Updating all rows");

            foreach (DirectoryObject dirObj in users)
            {
                try
                {
                    valueName.Value = dirObj.Name;
                    valueDNPK.Value = GetDNPK_(dirObj, containers);
                    valueFullDN.Value = dirObj.FullDistinguishedName;
                    valueGuid.Value = dirObj.Guid;

                    DataRow[] existingRows = DataUtils.SelectFromDataTable(pks, "Name", dirObj.Name);

                    if (existingRows.Length == 0)
                    {
                        // It's a new object - insert.
                        dbMgr.Insert(insStmt);
                    }
                    else
                    {
                        valuePK.Value = existingRows[0]["PK"];
                        dbMgr.Update(updStmt);
                    }
                }
                catch (DBException e)
                {
                    tracer_.Error(e, "Error updating {0}", dirObj.Name);
                }
            }

            tracer_.Info("<<< Done updating all users");
        }

        /// <summary>
        /// Computers follow the same pattern, and then a final statement adopts unsynched rows that
        /// have a ClientId but no GUID as Not In Domain machines.
        /// </summary>
        public void OldUpdateComputers(IEnumerable<DirectoryObject> computers, DataTable containers, ILock syncLock)
        {
            tracer_.Info(">>> Updating all computers");

            IValue valueName = builder_.Value(null);
            IValue valueGuid = builder_.Value(null);
            IValue valueDNPK = builder_.Value(null);
            IValue valueFullDN = builder_.Value(null);
            IValue valueAccessibleName = builder_.Value(null);
            IValue valuePK = builder_.Value(null);

            IInsert insStmt = builder_.InsertFromValues(
                Tables.computers.ToString(),
                new IColumnName[] { 
                    builder_.ColumnName("Name"), 
                    builder_.ColumnName("GUID"), 
                    builder_.ColumnName("DN"),
                    builder_.ColumnName("FullDN"),
                    builder_.ColumnName("AccessibleName")},
                new IValue[] { 
                    valueName, valueGuid, valueDNPK, valueFullDN, valueAccessibleName});

            IUpdateFromValues updStmt = builder_.UpdateFromValues(
                Tables.computers.ToString(),
                new IColumnAssignment[] {
					builder_.ColumnAssignment("Name", valueName),
					builder_.ColumnAssignment("GUID", valueGuid),
					builder_.ColumnAssignment("DN", valueDNPK),
					builder_.ColumnAssignment("FullDN", valueFullDN),
					builder_.ColumnAssignment("AccessibleName", valueAccessibleName),
					builder_.ColumnAssignment("Synched", builder_.Value(true))},
                WherePkEquals_(valuePK));

            DBManager dbMgr = syncLock.State as DBManager;

            DataTable pks = SelectAllQuery_(dbMgr, Tables.computers, "Name");

            // Only rows with DN greater than 2 and a non-empty FullDN are marked. Not-in-domain
            // machines (DN 2, empty FullDN) keep their Synched state here. For example, a row with
            // DN 2 is left untouched.
            UpdateAllUnsynchedQuery_(dbMgr, Tables.computers,
                builder_.BinaryPred(
                    BinOperators.And,
                    builder_.BinaryPred(BinOperators.Greater,
                        builder_.ColumnName("DN"),
                        builder_.Value(NOT_IN_DOMAIN_DNPK)),
                    builder_.BinaryPred(BinOperators.NotEquals,
                        builder_.ColumnName("FullDN"),
                        builder_.Value(string.Empty))));

            tracer_.Info("Updating all rows");

            foreach (DirectoryObject dirObj in computers)
            {
                try
                {
                    valueName.Value = dirObj.Name;
                    valueDNPK.Value = GetDNPK_(dirObj, containers);
                    valueFullDN.Value = dirObj.FullDistinguishedName;
                    valueAccessibleName.Value = dirObj.AccessibleName;
                    valueGuid.Value = dirObj.Guid;

                    DataRow[] existingRows = DataUtils.SelectFromDataTable(pks, "Name", dirObj.Name);

                    if (existingRows.Length == 0)
                    {
                        // It's a new object - insert.
                        dbMgr.Insert(insStmt);
                    }
                    else
                    {
                        valuePK.Value = existingRows[0]["PK"];
                        dbMgr.Update(updStmt);
                    }
                }
                catch (DBException e)
                {
                    tracer_.Error(e, "Error updating {0}", dirObj.Name);
                }
            }

            // Targets rows whose GUID is null, Synched is false and ClientId is not null. These
            // rows get Synched true, DN 2, an empty FullDN and AccessibleName copied from Name.
            IUpdateFromValues updNotInDomainStmt;
            // The two branches differ only in the GUID value: MSSql gets a fresh id from
            // FuncNewId, and other providers copy ClientId into GUID.
            if (DBProviders.MSSql == dbMgr.DBInfo.DBProvider)
            {
                updNotInDomainStmt = builder_.UpdateFromValues(
                Tables.computers.ToString(),
                new IColumnAssignment[] { 
			            builder_.ColumnAssignment("Synched", builder_.Value(true)),
			            builder_.ColumnAssignment("DN", builder_.Value(NOT_IN_DOMAIN_DNPK)),
                        builder_.ColumnAssignment("FullDN", builder_.Value(string.Empty)),
                        // SQLServer needs a GUID, allocate one.
                        builder_.ColumnAssignment("GUID", builder_.FuncNewId()),
                        builder_.ColumnAssignment("AccessibleName", builder_.ColumnName("Name"))
                },
                builder_.BinaryPred(BinOperators.And,
                    builder_.UnaryPred(UnOperators.IsNull, builder_.ColumnName("GUID")),
                    builder_.BinaryPred(BinOperators.And,
                        WhereSynched_(false),
                        builder_.UnaryPred(UnOperators.Not,
                            builder_.UnaryPred(UnOperators.IsNull, builder_.ColumnName("ClientId"))
                        )
                    )
                ));
            }
            else
            {
                updNotInDomainStmt = builder_.UpdateFromValues(
                    Tables.computers.ToString(),
                    new IColumnAssignment[] { 
                        builder_.ColumnAssignment("Synched", builder_.Value(true)),
                        builder_.ColumnAssignment("DN", builder_.Value(NOT_IN_DOMAIN_DNPK)),
                        builder_.ColumnAssignment("FullDN", builder_.Value(string.Empty)),
                        builder_.ColumnAssignment("GUID", builder_.ColumnName("ClientId")),
                        builder_.ColumnAssignment("AccessibleName", builder_.ColumnName("Name"))
                    },
                    builder_.BinaryPred(BinOperators.And,
                        builder_.UnaryPred(UnOperators.IsNull, builder_.ColumnName("GUID")),
                        builder_.BinaryPred(BinOperators.And,
                            WhereSynched_(false),
                            builder_.UnaryPred(UnOperators.Not,
                                builder_.UnaryPred(UnOperators.IsNull, builder_.ColumnName("ClientId"))
                            )
                        )
                    ));
            } // update Not In Domain clients


            tracer_.Info("Setting all Not In Domain computers");
            // Runs once after the loop, so computers the loop just inserted or updated are already
            // in the table when this statement runs.
            dbMgr.Update(updNotInDomainStmt);

            tracer_.Info("<<< Done updating all computers");
            
        }

		/// <summary>
		/// Overload that returns every row without a filter.
		/// </summary>
		DataTable SelectAllQuery_(DBManager dbMgr, Tables tableName, string column)
		{
			return SelectAllQuery_(dbMgr, tableName, column, null);
		}
		
		// Get all rows, or only those matching the specified predicate
		DataTable SelectAllQuery_(DBManager dbMgr, Tables tableName, string column, IPredicate where)
		{
			// Built with a null table and column first, then slots 0 and 1 are replaced. The
			// result therefore always has PK as its first column and the requested column as its
			// second.
			ISelect stmt = builder_.Select(
				new IColumnName[] { builder_.ColumnName("PK"), builder_.ColumnName(null) },
				new IFromClause[] { builder_.FromClause(null) },
				where, null, null);

			stmt.From[0] = builder_.FromClause(tableName.ToString());
			stmt.Columns[1] = builder_.ColumnName(column);
			DataTable dt = dbMgr.Select(stmt);
            tracer_.Info("Got {0} existing rows from {1} table", dt.Rows.Count, tableName.ToString());
			return dt;
		}

		#endregion

		#region Sychronization Lock

		/// <summary>
		/// Each get returns a new DataLock_ object over the same named lock. Callers should keep
		/// and reuse the instance they acquire rather than reading this property again.
		/// </summary>
		public ILock SynchronizationLock
		{
			get
			{
				return new DataLock_(dbMgrFactory_, SYNCHRONIZATION_LOCK_NAME,
					SYNCHRONIZATION_LOCK_TIMEOUT);
			}
		}

		#endregion

        #region New Data Engine

        #region Update Domain

        /// <summary>
        /// Returns the number of affected rows, as reported by dbMgr.Update.
        /// </summary>
        public int UpdateNotInDomainNames(ILock syncLock)
        {
            tracer_.Info(">>> Updating not in domain computers to place the client id in the name");

            IValue valueUnserved = builder_.Value(null);

            DBManager dbMgr = syncLock.State as DBManager;

            // Builds the concat expression prefix + Name. For Name "PC1" it yields
            // "CLIENT_ID_PC1".
            IList<IExpression> args = new List<IExpression>(2);
            args.Add(builder_.Value(UNSERVED_CLIENT_ID_PREFIX));
            args.Add(builder_.ColumnName("Name"));


            // Sets Name to ClientId on DN-2 rows unless ClientId already equals prefix+Name. For
            // example, ClientId "CLIENT_ID_PC1" with Name "PC1" is skipped, while ClientId "X7"
            // with Name "PC1" becomes Name "X7".
            IUpdateFromValues updNotInDomainStmt = builder_.UpdateFromValues(
                Tables.computers.ToString(),
                new IColumnAssignment[] { 
				        builder_.ColumnAssignment("Name", builder_.ColumnName("ClientId"))
                },
                builder_.BinaryPred(BinOperators.And,
                    WhereDnEquals_(NOT_IN_DOMAIN_DNPK),
                    builder_.BinaryPred(BinOperators.NotEquals,
                        builder_.ColumnName("ClientId"),
                        builder_.FuncConcat(args)
                    )
                ));

            return dbMgr.Update(updNotInDomainStmt);
        }

        /// <summary>
        /// Returns PK and DN of synched containers only, so rows left unsynched by a prior marking
        /// pass are excluded.
        /// </summary>
        public DataTable GetAllContainers(ILock syncLock)
        {
            DBManager dbMgr = syncLock.State as DBManager;

            ISelect stmt = builder_.Select(
                new IColumnName[] { builder_.ColumnName("PK"), builder_.ColumnName("DN") },
                new IFromClause[] { builder_.FromClause(Tables.containers.ToString()) },
                WhereSynched_(true), null, null);

            DataTable dt = dbMgr.Select(stmt);
            tracer_.Info("Got {0} existing rows from containers table", dt.Rows.Count);
            return dt;
        }
        

        /// <summary>
        /// Newer container sync keyed by GUID. Marking and cache clearing are optional. Returns
        /// true when at least one object was written without a DBException, and false for empty
        /// input or when every object failed or was skipped.
        /// </summary>
        public bool UpdateContainers(IEnumerable<DirectoryObject> containers, ILock syncLock, bool markUnused, bool clearCache)
        {
            tracer_.Info(">>> Updating all containers");

            IValue valueDN = builder_.Value(null);
            IValue valueName = builder_.Value(null);
            IValue valueType = builder_.Value(null);
            IValue valueGuid = builder_.Value(null);

            IInsert insStmt = builder_.InsertFromValues(
                Tables.containers.ToString(),
                new IColumnName[] {
					builder_.ColumnName("DN"),
					builder_.ColumnName("GUID"),
					builder_.ColumnName("Name"),
					builder_.ColumnName("Type")
				},
                new IValue[] {
					valueDN, valueGuid, valueName, valueType
				}
            );

            // GUID appears only in the WHERE clause, so an existing row's GUID never changes. A
            // container whose DN changed but whose GUID stayed the same updates in place.
            IUpdateFromValues updStmt = builder_.UpdateFromValues(
                    Tables.containers.ToString(),
                    new IColumnAssignment[] {
                        builder_.ColumnAssignment("DN", valueDN),
						builder_.ColumnAssignment("Name", valueName),
                        builder_.ColumnAssignment("Type", valueType),
                        builder_.ColumnAssignment("Synched", builder_.Value(true))
					},
                    builder_.BinaryPred(
                        BinOperators.Equals,
                        builder_.ColumnName("GUID"),
                        valueGuid
                    )
                );

            DBManager dbMgr = syncLock.State as DBManager;
            // With markUnused false, rows for containers missing from the input keep their current
            // Synched value.
            if (markUnused)
            {
                UpdateAllUnsynchedQuery_(dbMgr, Tables.containers, WhereNotFromDomain_());
            }

            tracer_.Info("Updating all rows");
            bool ret = false;
            foreach (DirectoryObject dirObj in containers)
            {
                if (dirObj.Name != LOST_AND_FOUND_CONFIG_NAME)
                {
                    try
                    {
                        valueName.Value = dirObj.Name;
                        valueDN.Value = dirObj.DistinguishedName;
                        valueType.Value = dirObj.Type.ToString();
                        valueGuid.Value = dirObj.Guid;

                        // try insert if Update doesnt change anything.
                        if (0 == dbMgr.Update(updStmt))
                        {
                            // insert row
                            dbMgr.Insert(insStmt);
                        }
                        ret = true;
                    }
                    catch (DBException e)
                    {
                        tracer_.Error(e, "Error updating {0}", dirObj.Name);
                    }
                }
            }

            // Sets PathPKs and Types to null on the same rows the unsynched marking covers.
            if (clearCache) // clear the container cache
            {
                tracer_.Info("Clearing container cache");
                IUpdateFromValues clearStmt = builder_.UpdateFromValues(
                    Tables.containers.ToString(),
                    new IColumnAssignment[] { 
                        builder_.ColumnAssignment("PathPKs", builder_.Value(null)),
                        builder_.ColumnAssignment("Types", builder_.Value(null))
                    },
                    WhereNotFromDomain_());

                dbMgr.Update(clearStmt);
            }

            tracer_.Info("<<< Done updating all containers");

            return ret;
        }

        /// <summary>
        /// Renames one container by PK outside any sync lock, using its own DBManager. A null or
        /// empty dnName leaves DN unchanged.
        /// </summary>
        public void UpdateContainer(uint containerID, string containerName, string dnName)
        {
            IValue valueContainerName = builder_.Value(containerName);
            IValue valueDN = builder_.Value(dnName);

            IUpdate updStmt;
            if (!String.IsNullOrEmpty(dnName))
            {
                 updStmt = builder_.UpdateFromValues(
                        Tables.containers.ToString(),
                        new IColumnAssignment[] {
                            builder_.ColumnAssignment("Name", valueContainerName),
                            builder_.ColumnAssignment("DN", valueDN)
                        },
                        WherePkEquals_(containerID));
            }
            else
            {
                updStmt = builder_.UpdateFromValues(
                    Tables.containers.ToString(),
                    new IColumnAssignment[] {
                        builder_.ColumnAssignment("Name", valueContainerName)},
                    WherePkEquals_(containerID));
            }

            // The using block returns the manager even when the exception below is thrown.
            using (DbManagerProvider_ dbMgrP = GetDbManagerProvider_())
            {
                // Zero affected rows means no container has that PK, and this is raised as
                // CONTAINER_UPDATE_ERROR.
                if (0 == dbMgrP.DBMgr.Update(updStmt))
                {
                    throw new SOperationAbortedException(Errors.CONTAINER_UPDATE_ERROR, "Could not find the container with the id {0}", containerID);
                }
            }
        }

        /// <summary>
        /// Group counterpart of UpdateContainers: update by GUID, insert when nothing matched, with
        /// optional unsynched marking of the whole table. The return value has the same meaning.
        /// </summary>
        public bool UpdateGroups(IEnumerable<DirectoryObject> groups, DataTable containers, ILock syncLock, bool markUnused)
        {
            tracer_.Info(">>> Updating all groups");

            IValue valueName = builder_.Value(null);
            IValue valueGuid = builder_.Value(null);
            IValue valueDNPK = builder_.Value(null);
            IValue valueSID = builder_.Value(null);
            IValue valueDescription = builder_.Value(null);

            IInsert insStmt = builder_.InsertFromValues(
                Tables.groups.ToString(),
                new IColumnName[] {
					builder_.ColumnName("Name"),
					builder_.ColumnName("GUID"),
					builder_.ColumnName("DN"),
					builder_.ColumnName("SID"),
					builder_.ColumnName("Description")
				},
                new IValue[] {
					valueName, valueGuid, valueDNPK, valueSID, valueDescription
				}
            );

            // GUID is the match key and is not reassigned, while SID and the rest are overwritten
            // from the directory object.
            IUpdateFromValues updStmt = builder_.UpdateFromValues(
                Tables.groups.ToString(),
                new IColumnAssignment[] {
                    builder_.ColumnAssignment("Name", valueName),
                    builder_.ColumnAssignment("DN", valueDNPK),
                    builder_.ColumnAssignment("SID", valueSID),
                    builder_.ColumnAssignment("Description", valueDescription),
                    builder_.ColumnAssignment("Synched", builder_.Value(true))
                },
                builder_.BinaryPred(BinOperators.Equals, builder_.ColumnName("GUID"), valueGuid));

            DBManager dbMgr = syncLock.State as DBManager;
            if (markUnused)
            {
                UpdateAllUnsynchedQuery_(dbMgr, Tables.groups, null);
            }

            tracer_.Info("Updating all rows");
            bool ret = false;
            foreach (DirectoryObject dirObj in groups)
            {
                try
                {
                    valueName.Value = dirObj.Name;
                    // Computed before any statement runs. If GetDNPK_ throws a DBException the
                    // object is skipped, and any other exception aborts the whole loop.
                    valueDNPK.Value = GetDNPK_(dirObj, containers);
                    valueSID.Value = dirObj.SID;
                    valueDescription.Value = dirObj.Description;
                    valueGuid.Value = dirObj.Guid;

                    // try insert if Update doesnt change anything.
                    if (0 == dbMgr.Update(updStmt))
                    {
                        // insert row
                        dbMgr.Insert(insStmt);
                    }

                    // Set after a successful update or insert, so a single written group is enough
                    // to make the method return true.
                    ret = true;
                }
                catch (DBException e)
                {
                    tracer_.Error(e, "Error updating {0}", dirObj.Name);
                }
            }

            tracer_.Info("<<< Done updating all groups");

            return ret;
        }

        #endregion Update Domain

        #endregion New Data Engine
		
	}
}
