/*
 * Reads and updates client records in the computers, mobiledevices and containers tables by
 * composing queries with builder_ and running them through Select_, PerformSelect_, Update_ and
 * Delete_. The host searches first narrow rows by the served, unserved and blocked flags and then
 * by name or user; the combined searches union a computers select with a mobiles select.
 * Directory-object lookups hand a predicate-building delegate to the shared
 * GetAllDirectoryObjects_. The OTP methods take the ILock from GetOTPLock and run their queries
 * through the DBManager held in its State, so the lock must be obtained first and passed in. The
 * reset and delete methods combine IN-list, equality and IS NULL predicates over the computers
 * table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Caltavex.Common;
using Caltavex.Common.Authentication;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Common.Reporting;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.DB;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Domain
{
	/// <summary>
	/// Data manager that uses a Database to store the data
	/// </summary>
	public partial class DBDomainManagerDataSource : IDomainManagerDataSource
	{
		#region GetHostInfo

		/// <summary>
		/// Builds the served/unserved/blocked filter first and then the name match on the computers
		/// table, and CreateSelectComputers_ applies the limit. Any failure is traced and rethrown
		/// as SOperationAbortedException with Errors.Database, so callers see one exception type.
		/// </summary>
		private DataTable GetAllComputersHostInfoByName_(TextHostInfoSearchOptions textSearchOptions, int limit)
		{
			tracer_.Debug(">> GetAllComputersHostInfoByName_");
			try
			{
				IPredicate served = GetServedUnservedWhereClause_(textSearchOptions.Served, textSearchOptions.Unserved, textSearchOptions.Blocked);
				IPredicate where = CreateWhereByName_(served, Tables.computers, textSearchOptions.SearchNames, textSearchOptions.IsExactMatch);
				ISelect contentComputers = CreateSelectComputers_(where, limit);

				DataTable res = PerformSelect_(contentComputers);

				return res;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "GetAllComputersHostInfoByName_ failed");
				throw SOperationAbortedException.FromException(e, Errors.Database);
			}
		}

		/// <summary>
		/// Same flow as the computers search, but the name predicate and the select target the
		/// mobiledevices table, and CreateSelectMobiles_ applies the limit.
		/// </summary>
		private DataTable GetAllMobilesExtendHostInfoByName_(TextHostInfoSearchOptions textSearchOptions, int limit)
		{
			tracer_.Debug(">> GetAllMobilesExtendHostInfoByName_");
			try
			{
				IPredicate served = GetServedUnservedWhereClause_(textSearchOptions.Served, textSearchOptions.Unserved, textSearchOptions.Blocked);
				IPredicate where = CreateWhereByName_(served, Tables.mobiledevices, textSearchOptions.SearchNames, textSearchOptions.IsExactMatch);
				ISelect contentMobiles = CreateSelectMobiles_(where, limit);

				DataTable res = PerformSelect_(contentMobiles);

				return res;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "GetAllMobilesExtendHostInfoByName_ failed");
				throw SOperationAbortedException.FromException(e, Errors.Database);
			}

		}

		/// <summary>
		/// A separate name predicate is built for each table because CreateWhereByName_ takes the
		/// table as input. The limit goes to each select on its own, not to the union, so with
		/// limit 50 each half may return up to 50 rows.
		/// </summary>
		private DataTable GetAllExtendHostInfoByName_(TextHostInfoSearchOptions textSearchOptions, int limit)
		{
			tracer_.Debug(">> GetAllExtendHostInfoByName");
			try
			{
				IPredicate served = GetServedUnservedWhereClause_(textSearchOptions.Served, textSearchOptions.Unserved, textSearchOptions.Blocked);
				IPredicate whereByNameComputers = CreateWhereByName_(served, Tables.computers, textSearchOptions.SearchNames, textSearchOptions.IsExactMatch);
				IPredicate whereByNameMobiles = CreateWhereByName_(served, Tables.mobiledevices, textSearchOptions.SearchNames, textSearchOptions.IsExactMatch);
				ISelect contentComputers = CreateSelectComputers_(whereByNameComputers, limit);
				ISelect contentMobiles = CreateSelectMobiles_(whereByNameMobiles, limit);
				// The union depends on the computers select and the mobiles select returning
				// matching columns.
				ISelect all = builder_.Union(contentComputers, contentMobiles);


				DataTable res = PerformSelect_(all);

				return res;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "GetAllExtendHostInfoByName failed");
				throw SOperationAbortedException.FromException(e, Errors.Database);
			}
		}

		/// <summary>
		/// Same shape as the combined name search, but CreateWhereByUser_ matches SearchNames
		/// against users on both tables instead of host names.
		/// </summary>
		private DataTable GetAllExtendHostInfoByUser_(TextHostInfoSearchOptions textSearchOptions, int limit)
		{
			tracer_.Debug(">> GetAllExtendHostInfoByUser_");
			try
			{
				IPredicate served = GetServedUnservedWhereClause_(textSearchOptions.Served, textSearchOptions.Unserved, textSearchOptions.Blocked);
				IPredicate whereByUserComputers = CreateWhereByUser_(served, Tables.computers, textSearchOptions.SearchNames, textSearchOptions.IsExactMatch);
				IPredicate whereByUserMobiles = CreateWhereByUser_(served, Tables.mobiledevices, textSearchOptions.SearchNames, textSearchOptions.IsExactMatch);
				ISelect contentComputers = CreateSelectComputers_(whereByUserComputers, limit);
				ISelect contentMobiles = CreateSelectMobiles_(whereByUserMobiles, limit);
				ISelect all = builder_.Union(contentComputers, contentMobiles);


				DataTable res = PerformSelect_(all);

				return res;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "GetAllExtendHostInfoByUser_ failed");
				throw SOperationAbortedException.FromException(e, Errors.Database);
			}
		}
		#endregion

		#region Directory Objects
		/// <summary>
		/// The PKs serve as the match list, with exactMatch false and WhereContainersByPks_ as the
		/// predicate builder. An empty uint array is passed as the dnPks scope.
		/// </summary>
		public DataTable GetAllDirectoryObjectsByPaths(uint[] dnPks, DirectoryObject.ObjectType filter, int limit)
		{
			tracer_.Debug(">> GetAllDirectoryObjectsByPaths");
			try
			{
				WhereByListBuilder_ whereByListBuilder = new WhereByListBuilder_(WhereContainersByPks_);
				return GetAllDirectoryObjects_(dnPks, false, whereByListBuilder, filter, new uint[0], limit);
				
			}
			catch (Exception e)
			{
				tracer_.Error(e, "GetAllDirectoryObjectsByPaths failed");
				throw SOperationAbortedException.FromException(e, Errors.Database);
			}
		}

		/// <summary>
		/// Names are matched through WhereByName_ with the caller's exactMatch flag, and the
		/// caller's dnPks is passed on as the scope. Errors are wrapped like the other lookups.
		/// </summary>
		public DataTable GetAllDirectoryObjectsByNames(IList names, bool exactMatch, DirectoryObject.ObjectType filter, uint[] dnPks, int limit)
		{
			tracer_.Debug(">> GetAllDirectoryObjectsByNames");
			try
			{
				WhereByListBuilder_ whereByListBuilder = new WhereByListBuilder_(WhereByName_);
				return GetAllDirectoryObjects_(names, exactMatch, whereByListBuilder, filter, dnPks, limit);
			}
			catch (Exception e)
			{
				tracer_.Error(e, "GetAllDirectoryObjectsByNames failed");
				throw SOperationAbortedException.FromException(e, Errors.Database);
			}
		}

		#endregion

		#region container
		
		/// <summary>
		/// Runs in two steps. An inner select fetches the container's DN under the alias rootdn.
		/// The outer query cross-joins it with every container and keeps rows where RIGHT(DN,
		/// LENGTH(rootdn)) = rootdn, that is, DNs ending with the root DN. For example, rootdn
		/// "OU=A,DC=x" matches both "OU=B,OU=A,DC=x" and the root itself. An unknown PK gives an
		/// empty inner select and therefore an empty list.
		/// </summary>
		public IList<uint> GetContainerChildren(uint containerDnPk, bool includeRoot)
		{
			tracer_.Debug(">> GetContainerChildren");
			try
			{

				ISelect selectRootPath = builder_.Select(new IColumnName[] { builder_.ColumnName(Columns.DN.ToString(), "rootdn") }, new IFromClause[] { builder_.FromClause(Tables.containers.ToString()) }, WherePkEquals_(containerDnPk), null, null);
				ISelect select = builder_.Select(new IColumnName[] { builder_.ColumnName(Columns.PK.ToString()) },
				                                 new IFromClause[]{builder_.FromClause(selectRootPath, "t1"), builder_.FromClause(Tables.containers.ToString(), "t2")},
				                                 builder_.BinaryPred(BinOperators.Equal, builder_.FuncRight(builder_.ColumnName(Columns.DN.ToString()), builder_.FuncLength(builder_.ColumnName("rootdn"))), builder_.ColumnName("rootdn")),
				                                 new IOrderBy[] { builder_.OrderBy(builder_.ColumnName(Columns.PK.ToString()), SortTypes.Ascending) }, null);

				// Rows come back ordered by PK ascending, so the list keeps that order.
				DataTable dataTable = Select_(select);
				List<uint> containerChildren = new List<uint>(dataTable.Rows.Count);
				foreach (DataRow dataRow in dataTable.Rows)
				{
					containerChildren.Add(Convert.ToUInt32(dataRow[Columns.PK.ToString()]));
				}				
				if (!includeRoot)
				{
					// Removing by value drops the root's own PK, which the suffix match returns
					// whenever the container exists.
					containerChildren.Remove(containerDnPk);
				}
				return containerChildren;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "GetContainerChildren failed");
				throw SOperationAbortedException.FromException(e, Errors.Database);
			}
		}
		#endregion		

		#region OTP
        /// <summary>
        /// Joining "OTPSequence" with the clientId gives each client its own lock name, so
        /// different clients do not block each other.
        /// </summary>
        public ILock GetOTPLock(string clientId, int timeout)
        {
            return new DataLock_(dbMgrFactory_, "OTPSequence" + clientId, timeout);
        }
        /// <summary>
        /// timePeriodIndex is zero-based while the column names are one-based: index 0 reads
        /// Period1Length and Period1Seed, and index 4 reads Period5Length and Period5Seed. The
        /// columns are aliased date, length and seed so the row can be read by fixed names.
        /// </summary>
        public void GetOTPData(string clientId, int timePeriodIndex, out int sequenceLength, out string seed, out DateTime initDate, ILock otpLock)
		{
            ISelect select = builder_.Select(
               new IColumnName[] { builder_.ColumnName(Columns.InitOTPDate.ToString(), "date"),
                                    builder_.ColumnName(string.Format("Period{0}Length", timePeriodIndex + 1),
                                                      "length"),
                                    builder_.ColumnName(string.Format("Period{0}Seed", timePeriodIndex + 1),
                                                      "seed"), },
               new IFromClause[] { builder_.FromClause(Tables.computers.ToString()) },
               WhereClientId_(clientId), null, null);
           
			// The query runs on the DBManager carried in the lock's State rather than through
			// Select_, so any ILock whose State is not a DBManager fails at this cast.
			DBManager dbManager = (DBManager)otpLock.State;
			DataTable dataTable = dbManager.Select(select);
			
			// No matching row means the clientId is unknown. Only the first row is read if several
			// match.
			if (dataTable.Rows.Count == 0)
			{
				throw new ArgumentException("Unknown Client id", "clientId");
			}

			DataRow row = dataTable.Rows[0];

			// Any one of the three values being DB null counts as an uninitialised sequence, and
			// no out value is assigned before this throw. SetOTPData writes all three kinds of
			// column.
			if (row.IsNull("date") || row.IsNull("length") || row.IsNull("seed"))
			{
				throw new InvalidOperationException("The sequence is empty. must reinit");
			}

			initDate = Convert.ToDateTime(row["date"]);
			sequenceLength = Convert.ToInt32(row["length"]);
			seed = Convert.ToString(row["seed"]);
		}

		/// <summary>
		/// GetOTPColumns_ supplies the assignments for the chosen period, seed, length and note.
		/// The update runs on the lock's DBManager, and zero affected rows is reported as an
		/// invalid clientId.
		/// </summary>
		public void UpdateOTPData(string clientId, int timePeriodIndex, int sequenceLength, string seed, string note,
		                          ILock otpLock)
		{
			IUpdateFromValues update = builder_.UpdateFromValues(Tables.computers.ToString(),
																 GetOTPColumns_(
																 timePeriodIndex, seed, sequenceLength, note),
																 WhereClientId_(clientId));

			DBManager dbManager = (DBManager)otpLock.State;
			if (dbManager.Update(update) == 0)
			{
				throw new ArgumentException("Invalid client id", "clientId");
			}
		}

		/// <summary>
		/// Writes the init date and all five periods at once: element i of each array goes to
		/// Period(i+1)Length and Period(i+1)Seed. Arrays shorter than five fail with
		/// IndexOutOfRangeException while the assignments are built, and elements past the fifth
		/// are ignored.
		/// </summary>
		public void SetOTPData(string clientId, DateTime initDate, int[] sequenceLengths,
                               string[] seeds, ILock otpLock)
		{
			IUpdateFromValues update = builder_.UpdateFromValues(Tables.computers.ToString(),
				new IColumnAssignment[]
				{
					builder_.ColumnAssignment(Columns.InitOTPDate.ToString(), builder_.Value(initDate)),
					builder_.ColumnAssignment("Period1Length", builder_.Value(sequenceLengths[0])),
                    builder_.ColumnAssignment("Period1Seed", builder_.Value(seeds[0])),
					builder_.ColumnAssignment("Period2Length", builder_.Value(sequenceLengths[1])),
                    builder_.ColumnAssignment("Period2Seed", builder_.Value(seeds[1])),
					builder_.ColumnAssignment("Period3Length", builder_.Value(sequenceLengths[2])),
					builder_.ColumnAssignment("Period3Seed", builder_.Value(seeds[2])),
					builder_.ColumnAssignment("Period4Length", builder_.Value(sequenceLengths[3])),
					builder_.ColumnAssignment("Period4Seed", builder_.Value(seeds[3])),
					builder_.ColumnAssignment("Period5Length", builder_.Value(sequenceLengths[4])),
					builder_.ColumnAssignment("Period5Seed", builder_.Value(seeds[4])),
				},
				WhereClientId_(clientId));

			DBManager dbManager = (DBManager)otpLock.State;
			// Zero affected rows means no computer has this clientId, which is reported as an
			// ArgumentException.
			if (dbManager.Update(update) == 0)
			{
				throw new ArgumentException("Invalid client id", "clientId");
			}
		}
		#endregion

		#region ResetClientIDs

		/// <summary>
		/// Resets the client id, through InitClientIdColumnAssignment_, on computers whose DN is in
		/// the given container PKs. Rows that have an AuthenticationToken are excluded by the IS
		/// NULL test and left untouched.
		/// </summary>
		public void ResetClientIDs(uint[] dnPks)
		{
			IList values = ConvertToValues_(builder_, dnPks);
			IPredicate where = builder_.BinaryPred(BinOperators.And,
				builder_.BinaryPred(BinOperators.In,
					builder_.ColumnName(Columns.DN.ToString()),
					builder_.Set(values)),
				builder_.UnaryPred(UnOperators.IsNull,
					builder_.ColumnName(Columns.AuthenticationToken.ToString())));

			IUpdateFromValues query = builder_.UpdateFromValues(Tables.computers.ToString(),
				new IColumnAssignment[]
				{
					InitClientIdColumnAssignment_()
				},
				where);
			Update_(query);
		}

		/// <summary>
		/// Same reset, but rows are selected by the client ids that WhereClientIds_ matches, still
		/// only where AuthenticationToken is null.
		/// </summary>
		public void ResetClientIDs(IList clientIDs)
		{
			IPredicate where = builder_.BinaryPred(BinOperators.And,
				WhereClientIds_(clientIDs),
				builder_.UnaryPred(UnOperators.IsNull,
					builder_.ColumnName(Columns.AuthenticationToken.ToString())));

			IUpdateFromValues query = builder_.UpdateFromValues(Tables.computers.ToString(),
				new IColumnAssignment[]
				{
					InitClientIdColumnAssignment_()
				},
				where);
			Update_(query);
		}

		/// <summary>
		/// Same reset, with rows chosen by computer name through WhereComputerNames_ and again only
		/// where AuthenticationToken is null.
		/// </summary>
		public void ResetClientNames(IList objectNameList)
		{
			IPredicate where = builder_.BinaryPred(BinOperators.And,
				WhereComputerNames_(objectNameList),
				builder_.UnaryPred(UnOperators.IsNull,
					builder_.ColumnName(Columns.AuthenticationToken.ToString())));

			IUpdateFromValues query = builder_.UpdateFromValues(Tables.computers.ToString(),
				new IColumnAssignment[]
				{
					InitClientIdColumnAssignment_()
				},
				where);
			Update_(query);
		}
		
		/// <summary>
		/// Resets the user id instead of the client id, through InitUserIdColumnAssignment_, on
		/// rows matched by WhereUserIds_ that have no AuthenticationToken.
		/// </summary>
		public void ResetUserIDs(IList userIDs)
		{
			IPredicate where = builder_.BinaryPred(BinOperators.And,
				WhereUserIds_(userIDs),
				builder_.UnaryPred(UnOperators.IsNull,
				                   builder_.ColumnName(Columns.AuthenticationToken.ToString())));

			IUpdateFromValues query = builder_.UpdateFromValues(Tables.computers.ToString(),
				new IColumnAssignment[]
				{
					InitUserIdColumnAssignment_()
				},
				where);
			Update_(query);
		}
		#endregion

        #region ClientProperties
        /// <summary>
        /// Stores sequenceNumber and returns the previous last sequence number from the database.
        /// </summary>
        public uint GetAndSetLastSequenceNumber(string clientId, uint sequenceNumber, uint expectedSequenceNumber)
        {
            // Acts as a compare-and-set. The new value is written only if the stored
            // LastLogSequenceId equals expectedSequenceNumber, and exactly one updated row returns
            // the expected value. Otherwise (a mismatch, or any count other than one), the current
            // value is read and then overwritten unconditionally. For example, stored 7, expected
            // 7, new 8 returns 7. Stored 9, expected 7, new 8 writes 8 and returns 9.
            if (Update_(builder_.UpdateFromValues(Tables.computers.ToString(),
                               new IColumnAssignment[]
				                   {
                                       builder_.ColumnAssignment(Columns.LastLogSequenceId.ToString(),
				                                     builder_.Value(sequenceNumber))
                                   },
                               builder_.BinaryPred(BinOperators.And,
				                   WhereClientId_(clientId),
				                   builder_.BinaryPred(BinOperators.Equal,
				                                       builder_.ColumnName(Columns.LastLogSequenceId.ToString()),
				                                       builder_.Value(expectedSequenceNumber))))) == 1)
                return expectedSequenceNumber;
            uint res = GetLastSequenceNumber_(clientId);
            SetLastSequenceNumber_(clientId, sequenceNumber);
            return res;
        }
        #endregion

        #region UpdatePolicyAccordingToLastState

		/// <summary>
		/// Marks the client as not served and clears InstalledComponents to
		/// ApplicationFeatures.None, stored as an int. The count returned by Update_ is not
		/// examined here.
		/// </summary>
		public void UnserveClient(string clientId)
		{
			IUpdateFromValues update = builder_.UpdateFromValues(Tables.computers.ToString(),
				new IColumnAssignment[]
				{
					builder_.ColumnAssignment(Columns.Served.ToString(),
					                          builder_.Value(false)),
			        builder_.ColumnAssignment(Columns.InstalledComponents.ToString(),
			                                  builder_.Value(Convert.ToInt32(ApplicationFeatures.None)))
				},
				WhereClientId_(clientId));

			Update_(update);
		}

		/// <summary>
		/// Clients whose AgentType is ActiveSyncAgent are updated as devices, and every other agent
		/// type goes through UpdateClient_.
		/// </summary>
		public void UpdateClient(ClientInformation client)
		{
			if (client.AgentType == AgentTypes.ActiveSyncAgent)
			{
				UpdateDevice_(client);
			}
			else
			{
				UpdateClient_(client);
			}
		}

		/// <summary>
		/// columnName is used both as the selected column and as the key for reading the row.
		/// Returns null when no computer has the clientId or the value is DB null, and otherwise
		/// returns the raw first-row value with no conversion.
		/// </summary>
		public object GetClientInformation(string columnName, string clientId)
		{
			ISelect contentInfo = builder_.Select(new IColumnName[] {builder_.ColumnName(columnName)},
				new IFromClause[] {builder_.FromClause(Tables.computers.ToString())},
				builder_.BinaryPred(BinOperators.Equal,
					builder_.ColumnName(Columns.ClientId.ToString()),
					builder_.Value(clientId)));

			DataTable dataTable = Select_(contentInfo);
			if (dataTable.Rows.Count == 0 || dataTable.Rows[0].IsNull(columnName))
			{
				return null;
			}
			return dataTable.Rows[0][columnName];
		}

		/// <summary>
		/// Same lookup as GetClientInformation but keyed on the computer Name column. Only the
		/// first matching row is read.
		/// </summary>
		public object GetClientInformationByName(string columnName, string clientName)
		{
			ISelect contentInfo = builder_.Select(new IColumnName[] {builder_.ColumnName(columnName)},
				new IFromClause[] {builder_.FromClause(Tables.computers.ToString())},
				builder_.BinaryPred(BinOperators.Equal,
					builder_.ColumnName(Columns.Name.ToString()),
					builder_.Value(clientName)));

			DataTable dataTable = Select_(contentInfo);
			if (dataTable.Rows.Count == 0 || dataTable.Rows[0].IsNull(columnName))
			{
				return null;
			}
			return dataTable.Rows[0][columnName];
		}
		#endregion

		#region DeleteNotInDomainClients
		
		/// <summary>
		/// Deletes every computer whose DN equals the given container id and returns the count from
		/// Delete_.
		/// </summary>
		public int DeleteNotInDomainClients(uint containerId)
		{
 			IDelete delete = builder_.DeleteWhere(Tables.computers.ToString(),
				WhereDnEquals_(containerId));
			return Delete_(delete);
		}

		/// <summary>
		/// Deletes computers by primary key through an IN list built by ConvertToValues_.
		/// </summary>
		public int DeleteNotInDomainClients(uint[] hostPKeys)
		{
			IList values = ConvertToValues_(builder_, hostPKeys);
			IDelete delete = builder_.DeleteWhere(Tables.computers.ToString(),
				builder_.BinaryPred(BinOperators.In,
					builder_.ColumnName(Columns.PK.ToString()),
					builder_.Set(values)));
			return Delete_(delete);
		}

		/// <summary>
		/// A row must have a name in the list and pass a second test. That test joins
		/// WhereUnderVirtualOU_ and a DN-equals-VIRTUAL_OU_OLD test with NotEqual, so the row
		/// qualifies when those two tests disagree.
		/// </summary>
		public int DeleteNotInDomainClients(string[] hostNames)
		{
			IList values = ConvertToValues_(builder_, hostNames);
			IDelete delete = builder_.DeleteWhere(Tables.computers.ToString(),
				builder_.BinaryPred(BinOperators.And,
					builder_.BinaryPred(BinOperators.In,
						builder_.ColumnName(Columns.Name.ToString()),
						builder_.Set(values)),
					builder_.BinaryPred(BinOperators.NotEqual,
						WhereUnderVirtualOU_(),
						builder_.BinaryPred(BinOperators.Equal,
							builder_.ColumnName(Columns.DN.ToString()),
							builder_.Value(Constants.VIRTUAL_OU_OLD)))));
			return Delete_(delete);
		}

		/// <summary>
		/// When recursive, the delete covers computers in every container whose PK the
		/// WhereVirtualOU_(true) subquery returns. Otherwise it covers only computers directly in
		/// VIRTUAL_OU_OLD.
		/// </summary>
		public int DeleteNotInDomainClients(bool recursive)
		{
			IPredicate where;
			if (recursive)
			{
				where = builder_.BinaryPred(BinOperators.In,
				builder_.ColumnName(Columns.DN.ToString()),
				builder_.Select(new IColumnName[] { builder_.ColumnName(Columns.PK.ToString()) },
					new IFromClause[] { builder_.FromClause(Tables.containers.ToString()) },
					WhereVirtualOU_(true)));
			}
			else
			{
				where = WhereDnEquals_(Constants.VIRTUAL_OU_OLD);
			}
			IDelete delete = builder_.DeleteWhere(Tables.computers.ToString(), where);
			return Delete_(delete);
		}
		#endregion

		/// <summary>
		/// Returns the first matching computer's ClientId as a string, or null when no row exists
		/// or the value is DB null.
		/// </summary>
		public string GetClientId(string hostName)
		{
			ISelect query = builder_.Select(new IColumnName[] {builder_.ColumnName(Columns.ClientId.ToString())},
				new IFromClause[] {builder_.FromClause(Tables.computers.ToString())},
				builder_.BinaryPred(BinOperators.Equal,
					builder_.ColumnName(Columns.Name.ToString()),
					builder_.Value(hostName)));

			DataTable result = Select_(query);
			if (result.Rows.Count == 0 || result.Rows[0].IsNull(Columns.ClientId.ToString()))
			{
				return null;
			}
			return Convert.ToString(result.Rows[0][Columns.ClientId.ToString()]);
		}

		#region Policy

		/// <summary>
		/// machine selects UpdatedMachinePolicyID, and false selects EffectivePolicyID. Column
		/// ordinal 0 is used because exactly one column is selected, and a missing row or DB null
		/// gives null.
		/// </summary>
		public string GetPolicyId(string hostName, bool machine)
		{
			ISelect query = builder_.Select(
				new IColumnName[]
					{builder_.ColumnName(machine ? Columns.UpdatedMachinePolicyID.ToString() : Columns.EffectivePolicyID.ToString())},
				new IFromClause[] {builder_.FromClause(Tables.computers.ToString())},
				builder_.BinaryPred(BinOperators.Equal,
					builder_.ColumnName(Columns.Name.ToString()),
					builder_.Value(hostName)));

			DataTable result = Select_(query);
			if (result.Rows.Count == 0 || result.Rows[0].IsNull(0))
			{
				return null;
			}
			return Convert.ToString(result.Rows[0][0]);
		}
		#endregion

		#region EncryptionMachineKeys

		/// <summary>
		/// The encryption getters share one pattern. Each selects one column for the host name and
		/// returns the first row as a string, or null when there is no row or the value is DB null.
		/// </summary>
		public string GetEncryptionMachineKey(string hostName)
		{
			ISelect query = builder_.Select(
				new IColumnName[]
					{builder_.ColumnName(Columns.EncryptionMachineKey.ToString())},
				new IFromClause[] {builder_.FromClause(Tables.computers.ToString())},
				builder_.BinaryPred(BinOperators.Equal,
					builder_.ColumnName(Columns.Name.ToString()),
					builder_.Value(hostName)));

			DataTable result = Select_(query);
			if (result.Rows.Count == 0 || result.Rows[0].IsNull(0))
			{
				return null;
			}
			return Convert.ToString(result.Rows[0][0]);
		}

		/// <summary>
		/// Same lookup pattern, reading EncryptionSecret1.
		/// </summary>
		public string GetEncryptionSecret1(string hostName)
		{
			ISelect query = builder_.Select(
				new IColumnName[]
					{builder_.ColumnName(Columns.EncryptionSecret1.ToString())},
				new IFromClause[] {builder_.FromClause(Tables.computers.ToString())},
				builder_.BinaryPred(BinOperators.Equal,
					builder_.ColumnName(Columns.Name.ToString()),
					builder_.Value(hostName)));

			DataTable result = Select_(query);
			if (result.Rows.Count == 0 || result.Rows[0].IsNull(0))
			{
				return null;
			}
			return Convert.ToString(result.Rows[0][0]);
		}

		/// <summary>
		/// Same lookup pattern, reading EncryptionSecret2.
		/// </summary>
		public string GetEncryptionSecret2(string hostName)
		{
			ISelect query = builder_.Select(
				new IColumnName[]
					{builder_.ColumnName(Columns.EncryptionSecret2.ToString())},
				new IFromClause[] {builder_.FromClause(Tables.computers.ToString())},
				builder_.BinaryPred(BinOperators.Equal,
					builder_.ColumnName(Columns.Name.ToString()),
					builder_.Value(hostName)));

			DataTable result = Select_(query);
			if (result.Rows.Count == 0 || result.Rows[0].IsNull(0))
			{
				return null;
			}
			return Convert.ToString(result.Rows[0][0]);
		}
		#endregion

		#region Helpers

		/// <summary>
		/// Builds LocalUsersPrefix = LEFT(SID, prefix length), which matches rows whose SID starts
		/// with the prefix. The length is cast to uint for the builder value, and a null builder
		/// throws ArgumentNullException.
		/// </summary>
		public static IPredicate CreateLocalUsersPredicate(IQueryBuilder builder)
		{
			if (builder == null)
			{
				throw new ArgumentNullException("builder");
			}

			return builder.BinaryPred(BinOperators.Equal,
				builder.Value(AuthenticationUtils.LocalUsersPrefix),
				builder.FuncLeft(builder.ColumnName(Columns.SID.ToString()),
				builder.Value((uint) AuthenticationUtils.LocalUsersPrefix.Length)));
		}
		#endregion
	}
}
