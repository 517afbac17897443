/*
 * Builds query predicates, inserts rows for clients, users and mobile devices, and wraps database
 * connections and named locks for the domain manager data source. The Where* helpers return
 * predicates from the shared builder_, and ConvertToValues_ turns raw lists into builder values
 * for IN clauses. Inserts and lookups get a connection either through DbManagerProvider_, which
 * acquires it in its constructor and returns it on Dispose, or through the class's Select_,
 * Insert_ and Update_ helpers. DataLock_ keeps its own connection for as long as it holds a named
 * database lock, so it must be disposed to free both.
 */
using System.Collections.Generic;


namespace Caltavex.Backend.Server.Domain
{
	public partial class DBDomainManagerDataSource : IDomainManagerDataSource, System.IDisposable
	{
		/// <summary>
		/// The doubled braces survive the outer Format, so the result is still a format string with
		/// a {0} placeholder; formatting it with "Sales" gives "$$$Sales,Not In Domain".
		/// </summary>
		private static readonly string VIRTUAL_OU_DN_FORMAT = string.Format("$$${{0}},{0}", "Not In Domain");

		/// <summary>
		/// Matches a client whether it was stored served or unserved, because InsertClient_
		/// prepends UNSERVED_CLIENT_ID_PREFIX to the ClientId of unserved clients; for "abc" this
		/// is ClientId = 'abc' OR ClientId = prefix + 'abc'.
		/// </summary>
		private Caltavex.Utils.DB.IPredicate WhereClientId_(string clientId)
		{
			return
				builder_.BinaryPred(
					Caltavex.Utils.DB.BinOperators.Or,
					builder_.BinaryPred(
						Caltavex.Utils.DB.BinOperators.Equals,
						builder_.ColumnName("ClientId"), builder_.Value(clientId)),
					builder_.BinaryPred(
						Caltavex.Utils.DB.BinOperators.Equals,
						builder_.ColumnName("ClientId"), builder_.Value(UNSERVED_CLIENT_ID_PREFIX + clientId)));
		}

		/// <summary>
		/// Builds a ClientId IN (...) predicate; the ids are matched exactly, so unserved ids must
		/// already carry the prefix.
		/// </summary>
		private Caltavex.Utils.DB.IPredicate WhereClientIds_(System.Collections.IList clientIds)
		{
			System.Collections.IList ids = ConvertToValues_(builder_, clientIds);
			return
				builder_.BinaryPred(
					Caltavex.Utils.DB.BinOperators.In, builder_.ColumnName("ClientId"), builder_.Set(ids));
		}

		private Caltavex.Utils.DB.IPredicate WhereComputerNames_(System.Collections.IList clientNames)
		{
			System.Collections.IList ids = ConvertToValues_(builder_, clientNames);
			return
				builder_.BinaryPred(
					Caltavex.Utils.DB.BinOperators.In, builder_.ColumnName("Name"), builder_.Set(ids));
		}

		private Caltavex.Utils.DB.IPredicate WhereUserId_(string UserId)
		{
			return
				builder_.BinaryPred(
					Caltavex.Utils.DB.BinOperators.Equals, builder_.ColumnName("UserId"), builder_.Value(UserId));
		}

		private Caltavex.Utils.DB.IPredicate WhereUserIds_(System.Collections.IList userIds)
		{
			System.Collections.IList ids = ConvertToValues_(builder_, userIds);
			return
				builder_.BinaryPred(
					Caltavex.Utils.DB.BinOperators.In, builder_.ColumnName("UserId"), builder_.Set(ids));
		}

		private Caltavex.Utils.DB.IPredicate WhereNameEquals_(string userName)
		{
			return
				builder_.BinaryPred(
					Caltavex.Utils.DB.BinOperators.Equals, builder_.ColumnName("Name"), builder_.Value(userName));
		}

		/// <summary>
		/// Selects rows whose LevelType is NULL or 0 and whose IsVirtual is not true.
		/// </summary>
		private Caltavex.Utils.DB.IPredicate WhereNotFromDomain_()
		{
			return
				builder_.BinaryPred(
					Caltavex.Utils.DB.BinOperators.And,
					builder_.BinaryPred(
						Caltavex.Utils.DB.BinOperators.Or,
						builder_.UnaryPred(Caltavex.Utils.DB.UnOperators.IsNull, builder_.ColumnName("LevelType")),
						builder_.BinaryPred(Caltavex.Utils.DB.BinOperators.Equals, builder_.Value(0), builder_.ColumnName("LevelType"))),
					builder_.BinaryPred(Caltavex.Utils.DB.BinOperators.NotEquals, builder_.ColumnName("IsVirtual"), builder_.Value(true)));
		}

		/// <summary>
		/// IsVirtual = true, widened to IsVirtual = true OR LevelType = 2 when orNotInDomain is
		/// set.
		/// </summary>
		private Caltavex.Utils.DB.IPredicate WhereVirtualOU_(bool orNotInDomain)
		{
			Caltavex.Utils.DB.IPredicate p1 = builder_.BinaryPred(Caltavex.Utils.DB.BinOperators.Equals, builder_.ColumnName("IsVirtual"), builder_.Value(true));
			Caltavex.Utils.DB.IPredicate p2 = builder_.BinaryPred(Caltavex.Utils.DB.BinOperators.Equals, builder_.ColumnName("LevelType"), builder_.Value(2));

			if (orNotInDomain)
			{
				return builder_.BinaryPred(Caltavex.Utils.DB.BinOperators.Or, p1, p2);
			}
			else
			{
				return p1;
			}
		}

		/// <summary>
		/// Compares FullDN with an empty string value, which is not the same test as FullDN IS
		/// NULL.
		/// </summary>
		private Caltavex.Utils.DB.IPredicate WhereUnderVirtualOU_()
		{
			return
				builder_.BinaryPred(
					Caltavex.Utils.DB.BinOperators.Equals, builder_.ColumnName("FullDN"), builder_.Value(string.Empty));
		}

		/// <summary>
		/// Returns a new list with one builder value per input object, in the same order; with
		/// useNonUnicodeStrings each value carries an MSSql UseNonUnicodeString hint set to "true",
		/// which affects only that provider. A null objects list throws on the Count access.
		/// </summary>
		static System.Collections.IList ConvertToValues_(Caltavex.Utils.DB.IQueryBuilder builder, System.Collections.IList objects, bool useNonUnicodeStrings)
		{
			System.Collections.IList retVal = new System.Collections.ArrayList(objects.Count);
			foreach (object obj in objects)
			{
				retVal.Add(
					(useNonUnicodeStrings)
						?
							builder.Value(
							obj,
							Caltavex.Utils.DB.DBHint.CreateWithValue(
								Caltavex.Utils.DB.DBProviders.MSSql, Caltavex.Utils.DB.DBHint.Hints.UseNonUnicodeString, "true"))
						:
							builder.Value(obj));
			}

			return retVal;
		}

		static System.Collections.IList ConvertToValues_(Caltavex.Utils.DB.IQueryBuilder builder, System.Collections.IList objects)
		{
			return ConvertToValues_(builder, objects, false);
		}


		/// <summary>
		/// The InsertClient_ overloads chain down to the full version, filling in an empty guid (so
		/// a new one is generated), features 0 and dnPk 2 where they are not given.
		/// </summary>
		private bool InsertClient_(string clientId, Caltavex.Common.Domain.AgentTypes agentType, string hostName, bool served)
		{
			string guid = string.Empty;
			return InsertClient_(clientId, agentType, hostName, served, ref guid);
		}

		private bool InsertClient_(string clientId, Caltavex.Common.Domain.AgentTypes agentType, string hostName, bool served, ref string guid)
		{
			return InsertClient_(clientId, agentType, hostName, served, 0, ref guid);
		}

		private bool InsertClient_(string clientId, Caltavex.Common.Domain.AgentTypes agentType, string hostName, bool served, Caltavex.Common.ApplicationFeatures features)
		{
			string guid = string.Empty;
			return InsertClient_(clientId, agentType, hostName, served, features, ref guid);
		}

		private bool InsertClient_(string clientId, Caltavex.Common.Domain.AgentTypes agentType, string hostName, bool served, Caltavex.Common.ApplicationFeatures features, ref string guid)
		{
			return InsertClient_(clientId, agentType, hostName, served, features, 2u, ref guid);
		}

    /// <summary>
    /// A guid passed in empty is replaced by a fresh GUID and written back through the ref
    /// parameter, so the caller learns the key that was stored. Name and AccessibleName both take
    /// hostName, HostType stores the integer value of agentType, and InstalledComponents stores
    /// features converted to Int32. The method returns true or throws.
    /// </summary>
    private bool InsertClient_(string clientId, Caltavex.Common.Domain.AgentTypes agentType, string hostName, bool served, Caltavex.Common.ApplicationFeatures features, uint dnPk, ref string guid)
		{
			if (guid == string.Empty)
			{
				guid = System.Guid.NewGuid().ToString();
			}

			string cid = clientId;

			if (!served)
			{
				cid = UNSERVED_CLIENT_ID_PREFIX + cid;
			}

			using (DbManagerProvider_ dbMgr = GetDbManagerProvider_())
			{
				Caltavex.Utils.DB.IInsert ins =
					builder_.InsertFromValues(
					Tables.computers.ToString(),
					new Caltavex.Utils.DB.IColumnName[] { builder_.ColumnName("Name"), builder_.ColumnName("GUID"), builder_.ColumnName("DN"), builder_.ColumnName("Served"), builder_.ColumnName("ClientId"), builder_.ColumnName("HostType"), builder_.ColumnName("AccessibleName"), builder_.ColumnName("InstalledComponents") },
					new Caltavex.Utils.DB.IValue[] { builder_.Value(hostName), builder_.Value(guid), builder_.Value(dnPk), builder_.Value(served), builder_.Value(cid), builder_.Value((int)agentType), builder_.Value(hostName), builder_.Value(System.Convert.ToInt32(features)) });

				// An insert that affects zero rows aborts the operation. A duplicate key means
				// another insert for the same client landed first; it is logged as a warning and
				// rethrown as an aborted operation.
				try
				{
					if (dbMgr.DBMgr.Insert(ins) == 0)
					{
						throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.OperationFailed, "Could not insert client {0}", clientId);
					}
				}
				catch (Caltavex.Utils.Exceptions.DB.DBExceptionDuplicateKey e)
				{
					tracer_.Warning(e, "Client with host {0} was added in the middle of inserting", hostName);
					throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(e, Caltavex.Utils.Exceptions.Errors.OperationFailed);
				}
			}

			return true;
		}

		/// <summary>
		/// Inserts a user with userId in both SID and UserId and DN fixed at 2. An empty username
		/// falls back to userId, so ("u1", "") stores Name, SID and UserId all as "u1". As in
		/// InsertClient_, an empty guid is replaced and returned through the ref parameter.
		/// </summary>
		private bool InsertUser_(string userId, string username, ref string guid)
		{
			if (guid == string.Empty)
			{
				guid = System.Guid.NewGuid().ToString();
			}

			if (username == string.Empty)
			{
				username = userId;
			}

			using (DbManagerProvider_ dbMgr = GetDbManagerProvider_())
			{
				Caltavex.Utils.DB.IInsert ins =
					builder_.InsertFromValues(
					Tables.users.ToString(),
					new Caltavex.Utils.DB.IColumnName[] { builder_.ColumnName("Name"), builder_.ColumnName("SID"), builder_.ColumnName("GUID"), builder_.ColumnName("DN"), builder_.ColumnName("UserId") },
					new Caltavex.Utils.DB.IValue[] { builder_.Value(username), builder_.Value(userId), builder_.Value(guid), builder_.Value(2), builder_.Value(userId) });

				try
				{
					if (dbMgr.DBMgr.Insert(ins) == 0)
					{
						throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.OperationFailed, "Could not insert user {0}", userId);
					}
				}
				catch (Caltavex.Utils.Exceptions.DB.DBExceptionDuplicateKey e)
				{
					tracer_.Warning(e, "user with user id {0} was added in the middle of inserting", userId);
					throw Caltavex.Utils.Exceptions.SOperationAbortedException.FromException(e, Caltavex.Utils.Exceptions.Errors.OperationFailed);
				}
			}

			return true;
		}

		delegate Caltavex.Utils.DB.IPredicate WhereByListBuilder_ (Tables table, System.Collections.IList values, bool exactMatch, uint[] dnPks);

		/// <summary>
		/// Holds a named database lock on a connection of its own from the constructor until
		/// Dispose. State exposes that connection.
		/// </summary>
		class DataLock_ : ILock
		{
			Caltavex.Utils.DB.DBManager dbMgr_;
			Caltavex.Utils.DB.IDBManagerFactory factory_;
			string name_;

			public DataLock_(Caltavex.Utils.DB.IDBManagerFactory dbMgrFactory, string name, int timeout)
			{
				name_ = name;
				factory_ = dbMgrFactory;

				// If acquiring the connection or the lock fails, the connection is returned to the
				// factory before the exception leaves. DB exceptions are wrapped as
				// OperationFailed, and any other exception is rethrown unchanged.
				try
				{
					dbMgr_ = factory_.AcquireConnectedDBManager();

					if (!dbMgr_.GetLock(name_, timeout))
					{
						throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.Timeout, string.Format("Failed to acquire {0} lock in {1} seconds",
							name_, timeout));
					}
				}
				catch (Caltavex.Utils.Exceptions.DB.DBException e)
				{
					// dbMgr_ is still null here when AcquireConnectedDBManager itself threw.
					if (dbMgr_ != null)
						factory_.ReleaseDBManager(dbMgr_);
					
					//wrapping DBException
					throw new Caltavex.Utils.Exceptions.SOperationAbortedException(e, Caltavex.Utils.Exceptions.Errors.OperationFailed);
				}
				catch
				{
					if (dbMgr_ != null)
						factory_.ReleaseDBManager(dbMgr_);

					throw;
				}
			}

			public object State
			{
				get { return dbMgr_; }
			}

			#region IDisposable Members

			/// <summary>
			/// The lock is released first, and the finally block returns the connection to the
			/// factory even if ReleaseLock throws.
			/// </summary>
			public void Dispose()
			{
				try
				{
					dbMgr_.ReleaseLock(name_);
				}
				finally
				{
					factory_.ReleaseDBManager(dbMgr_);
				}
			}

			#endregion
		}

		/// <summary>
		/// Member names are turned into table names through ToString(), so renaming a member
		/// changes the table that is queried.
		/// </summary>
		enum Tables
		{
			containers, groups, computers, users, mobiledevices
		};

		private void InsertDevice_(Caltavex.Common.Domain.ClientInformation device)
		{
			System.Collections.IList columns;
			System.Collections.IList values;

			// Column and value lists are built in parallel, one value for each column at the same
			// index, and then inserted as a single mobiledevices row.
			GetColumnsAndValuesForMobileDevice_(device, out columns, out values);

			Caltavex.Utils.DB.IInsertFromValues insert = builder_.InsertFromValues(Tables.mobiledevices.ToString(), columns, values);

			Insert_(insert);
		}

		/// <summary>
		/// GUID (always freshly generated), DN (the PK of the "Mobile Devices" container) and
		/// Served = 1 are always written. Every other column is added only when the device has that
		/// key. Some keys map to differently named columns: "Submmision" goes to
		/// LastLogSubmissionTime, "BuildNumber" to SoftwareBuildNumber and "AgentType" to HostType.
		/// </summary>
		private void GetColumnsAndValuesForMobileDevice_(Caltavex.Common.Domain.ClientInformation device, out System.Collections.IList columns, out System.Collections.IList values)
		{
			columns = new System.Collections.ArrayList();
			values = new System.Collections.ArrayList();

			columns.Add(builder_.ColumnName("GUID"));
			values.Add(builder_.Value(System.Guid.NewGuid()));

			columns.Add(builder_.ColumnName("DN"));
			values.Add(builder_.Value(GetMobileDevicesDN_()));

			columns.Add(builder_.ColumnName("Served"));
			values.Add(builder_.Value(1));

			CheckAndAddValue_(device, "Name", "Name", columns, values);
			CheckAndAddValue_(device, "DeviceType", "DeviceType", columns, values);
			CheckAndAddValue_(device, "AuthenticationMethod", "AuthenticationMethod", columns, values);
			CheckAndAddValue_(device, "AuthenticationStatus", "AuthenticationStatus", columns, values);
			CheckAndAddValue_(device, "UserName", "UserName", columns, values);
			CheckAndAddValue_(device, "IPAddresses", "IPAddresses", columns, values);
			CheckAndAddValue_(device, "LastActivityTime", "LastActivityTime", columns, values);
			CheckAndAddValue_(device, "SoftwareVersion", "SoftwareVersion", columns, values);
			CheckAndAddValue_(device, "Submmision", "LastLogSubmissionTime", columns, values);
			CheckAndAddValue_(device, "BuildNumber", "SoftwareBuildNumber", columns, values);
			CheckAndAddValue_(device, "OSName", "OSName", columns, values);
			CheckAndAddValue_(device, "OSServicePack", "OSServicePack", columns, values);
			CheckAndAddValue_(device, "AgentType", "HostType", columns, values);
		}

		/// <summary>
		/// Looks up the PK of the containers row named "Mobile Devices" and throws if there is
		/// none. If several rows match, the first row returned is used.
		/// </summary>
		private ulong GetMobileDevicesDN_()
		{
			Caltavex.Utils.DB.ISelect select =
				builder_.Select(
					new Caltavex.Utils.DB.IColumnName[] {builder_.ColumnName("PK")},
					new Caltavex.Utils.DB.IFromClause[] {builder_.FromClause(Tables.containers.ToString())},
					Caltavex.Utils.DB.PredicateUtils.CreateEqualsPredicate(builder_, "Name", "Mobile Devices"), null, null);

			System.Data.DataTable row = Select_(select);

			if (row.Rows.Count == 0)
				throw new System.Exception("Cannot find mobile DN");

			return System.Convert.ToUInt64(row.Rows[0]["PK"]);
		}

		/// <summary>
		/// Adds both the column and its value or neither, which keeps the two lists aligned by
		/// index.
		/// </summary>
		private void CheckAndAddValue_(Caltavex.Common.Domain.ClientInformation device, string mobileKey, string column, System.Collections.IList columns, System.Collections.IList values)
		{
			if (!device.ContainsKey(mobileKey))
				return;

			columns.Add(builder_.ColumnName(column));
			values.Add(builder_.Value(device[mobileKey]));
		}

		/// <summary>
		/// Rows are matched on device["Name"], so the device must contain a "Name" key. An update
		/// that changes no rows is logged as an error, not thrown.
		/// </summary>
		private void UpdateDeviceInformation_(Caltavex.Common.Domain.ClientInformation device)
		{
			Caltavex.Utils.DB.IUpdateFromValues update = 
				builder_.UpdateFromValues(
					Tables.mobiledevices.ToString(), GetColumnAssignmentsFromMobileDeviceInfo_(device), Caltavex.Utils.DB.PredicateUtils.CreateEqualsPredicate(builder_, "Name",device["Name"]));

			if (Update_(update) == 0)
				tracer_.Error("Device {0} does not exist, UpdateDeviceInformation made no effect.", device.ClientId);
		}

		/// <summary>
		/// Returns false with pk left at 0 when no device has this name; otherwise returns true
		/// with the PK of the first matching row.
		/// </summary>
		private bool MobileDeviceExists_(Caltavex.Common.Domain.ClientInformation device, out ulong pk)
		{
			pk = 0;
			Caltavex.Utils.DB.ISelect select =
				builder_.Select(new Caltavex.Utils.DB.IColumnName[] {builder_.ColumnName("PK")},
				                new Caltavex.Utils.DB.IFromClause[] {builder_.FromClause(Tables.mobiledevices.ToString())},
				                Caltavex.Utils.DB.PredicateUtils.CreateEqualsPredicate(builder_, "Name", device["Name"]), null, null);

			System.Data.DataTable res = Select_(select);

			if (res.Rows.Count == 0)
				return false;

			pk = System.Convert.ToUInt64(res.Rows[0]["PK"]);
			return true;
		}

		#region IDisposable Members

		/// <summary>
		/// Wraps one connected DBManager in a using block: it is acquired in the constructor and
		/// returned in Dispose. If acquisition throws, no instance exists and there is nothing to
		/// release.
		/// </summary>
		private class DbManagerProvider_ : System.IDisposable
		{
			Caltavex.Utils.DB.DBManager dbMgr_;
			Caltavex.Utils.DB.IDBManagerFactory dbMgrFactory_;

			public DbManagerProvider_(Caltavex.Utils.DB.IDBManagerFactory dbMgrFactory)
			{
				dbMgrFactory_ = dbMgrFactory;
				dbMgr_ = dbMgrFactory_.AcquireConnectedDBManager();
			}

			#region IDisposable Members

			public void Dispose()
			{
				dbMgrFactory_.ReleaseDBManager(dbMgr_);
			}

			#endregion

			public Caltavex.Utils.DB.DBManager DBMgr
			{
				get { return dbMgr_; }
			}
		}

		#endregion
	}
}
