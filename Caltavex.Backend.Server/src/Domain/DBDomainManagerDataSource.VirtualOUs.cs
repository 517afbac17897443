/*
 * Provides the partial class's database operations for virtual OUs, client serving and
 * directory-sync bookkeeping, all expressed through the builder_ query builder and run on a
 * DBManager from a DbManagerProvider_ or passed in by the caller. Several sync statements
 * (unsynched update, unsynched delete, unsynched count, group-cache invalidation) are built once
 * by the Create*Query_ methods with a blank table and are retargeted at run time by mutating their
 * Table, Where or From. Those Create methods must therefore run before the matching run-time
 * helpers. The static Build* methods only construct statements and never touch the database. Rows
 * marked Synched survive DeleteUnsynched_, which removes every row of a table whose Synched is
 * false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Exceptions.DB;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Domain
{
	public partial class DBDomainManagerDataSource : IDomainManagerDataSource, IDisposable
	{
		/// <summary>
		/// Builds "(ClientId = prefix || Name) OR (AuthenticationToken IS NULL)". The first branch
		/// matches the ClientId value that InitClientIdColumnAssignment_ writes, so it selects rows
		/// whose ClientId still holds that generated default; the second selects rows with no
		/// token. Each branch is wrapped in Parenthesis so that an AND placed around the result
		/// keeps this OR grouped.
		/// </summary>
		public static IPredicate CreateServedPredicate(IQueryBuilder builder)
		{
			ArgumentGuard.NotNull(builder);
			IFunction concatFunction = builder.FuncConcat(new List<IExpression> { builder.Value(UNSERVED_CLIENT_ID_PREFIX), builder.ColumnName("Name") });
			return builder.BinaryPred(BinOperators.OperOr,
			                          builder.UnaryPred(UnOperators.Parenthesis,
			                                            builder.BinaryPred(
			                                            	BinOperators.OperEq,
			                                            	builder.ColumnName("ClientId"),
			                                            	concatFunction
			                                            	)
			                                 ),
			                          builder.UnaryPred(UnOperators.Parenthesis,
			                                            builder.UnaryPred(
			                                            	UnOperators.OperIsNull,
			                                            	builder.ColumnName("AuthenticationToken")
			                                            	)
			                                            )
			                          );
		}

		#region Offline mode methods

		/// <summary>
		/// Returns a new lock object on each call, keyed by VIRTUAL_OU_LOCK_NAME and
		/// VIRTUAL_OU_LOCK_TIMEOUT; callers share the lock only through that name.
		/// </summary>
		public ILock GetVirtualOULock()
		{
			return new DataLock_(dbMgrFactory_, VIRTUAL_OU_LOCK_NAME, VIRTUAL_OU_LOCK_TIMEOUT);
		}

		/// <summary>
		/// Points the given computers at a virtual OU and returns the number of computer rows
		/// changed, or 0 when dnPk matches no container row that satisfies WhereVirtualOU_(true).
		/// </summary>
		public int MoveClientsIntoVirtualOU(uint[] pks, uint dnPk)
		{
			// Existence check: selects the container's PK only if it has PK dnPk and passes
			// WhereVirtualOU_(true).
			ISelect selectStatement = builder_.Select(new IColumnName[] {builder_.ColumnName("PK")},
			                                          new IFromClause[] {builder_.FromClause(Tables.containers.ToString())},
			                                          builder_.BinaryPred(BinOperators.OperAnd,
			                                                              WherePkEquals_(dnPk),
			                                                              WhereVirtualOU_(true)));
			// Sets DN to dnPk and blanks FullDN for each computer whose PK is in pks; a PK not
			// present in the table simply adds nothing to the row count.
			IUpdateFromValues updateStatement = builder_.UpdateFromValues(Tables.computers.ToString(),
			                                                              new IColumnAssignment[]
			                                                              {
			                                                              	builder_.ColumnAssignment("DN",
			                                                              	                          builder_.Value(dnPk)),
			                                                              	builder_.ColumnAssignment("FullDN", builder_.Value(string.Empty))
			                                                              },
			                                                              builder_.BinaryPred(
			                                                              	BinOperators.OperIn,
			                                                              	builder_.ColumnName("PK"),
			                                                              	builder_.Set(
			                                                              		ConvertToValues_(builder_, pks))));
			using (DbManagerProvider_ provider = GetDbManagerProvider_())
			{
				//checks that the DN exists as virtual ou
				if (provider.DBMgr.Select(selectStatement).Rows.Count == 0)
				{
					// Returning 0 here leaves every computer row untouched, so the caller sees the
					// same result as when no listed PK exists.
					return 0;
				}
				int rowsMoved = provider.DBMgr.Update(updateStatement);
				return rowsMoved;
			}
		}

		/// <summary>
		/// Removes the listed containers and first re-parents their computers to DN 2, the value
		/// GetDNPK_ also falls back to for objects it reports as Not In Domain.
		/// </summary>
		public void DeleteVirtualOUs(uint[] dnPks)
		{
			//delete OUs and move computers to be under "not in domain"

			IDelete deleteStatement = builder_.DeleteWhere(
				Tables.containers.ToString(), builder_.BinaryPred(BinOperators.OperAnd,
				                                                  WhereVirtualOU_(false),
				                                                  builder_.BinaryPred(
				                                                  	BinOperators.OperIn,
				                                                  	builder_.ColumnName("PK"),
				                                                  	builder_.Set(ConvertToValues_(builder_, dnPks)))));

			// Only computers that pass WhereUnderVirtualOU_ and whose DN is one of dnPks are
			// moved.
			IUpdateFromValues moveComputerStatement
				= builder_.UpdateFromValues(Tables.computers.ToString(),
				                            new IColumnAssignment[] {builder_.ColumnAssignment("DN", builder_.Value(2))},
				                            builder_.BinaryPred(BinOperators.OperAnd,
				                                                WhereUnderVirtualOU_(),
				                                                builder_.BinaryPred(BinOperators.OperIn,
				                                                                    builder_.ColumnName("DN"),
				                                                                    builder_.Set(ConvertToValues_(builder_,
				                                                                                                  dnPks)))));

			using (DbManagerProvider_ provider = GetDbManagerProvider_())
			{
				// Both statements share one transaction, and the computers are updated before the
				// delete so no computer row is left pointing at a container that no longer exists.
				provider.DBMgr.StartTransaction();

				provider.DBMgr.Update(moveComputerStatement);
				provider.DBMgr.Delete(deleteStatement);

				provider.DBMgr.Commit();
			}
		}

		/// <summary>
		/// Renames a container by rewriting both Name and DN, with DN built from
		/// VIRTUAL_OU_DN_FORMAT so it stays consistent with what CreateVirtualOU stores.
		/// </summary>
		public void RenameVirtualOU(uint dnPk, string newName)
		{
			string newDN = string.Format(VIRTUAL_OU_DN_FORMAT, newName);
			IUpdateFromValues updateStatement = builder_.UpdateFromValues(
				Tables.containers.ToString(),
				new IColumnAssignment[]
					{
						builder_.ColumnAssignment("DN", builder_.Value(newDN)),
						builder_.ColumnAssignment("Name", builder_.Value(newName))
					},
				WherePkEquals_(dnPk));

			// Zero updated rows means no container has PK dnPk, which is reported as
			// KeyNotFoundException rather than being ignored.
			if (Update_(updateStatement) == 0)
			{
				throw new System.Collections.Generic.KeyNotFoundException(string.Format("Virtual OU with ID {0} was not found", dnPk));
			}
		}

		/// <summary>
		/// Inserts a new virtual-OU container, looks up its generated PK and then fills in PathPKs
		/// and Types, all on one provider, and returns an object that refers to the new PK.
		/// </summary>
		public DirectoryObject CreateVirtualOU(string name)
		{
			// A fresh GUID is the only handle for finding the inserted row again, because the
			// insert does not return the new PK.
			Guid newGuid = Guid.NewGuid();

			string dn = string.Format(VIRTUAL_OU_DN_FORMAT, name);

			IInsert insertStatement =
				builder_.InsertFromValues(Tables.containers.ToString(),
				                          new IColumnName[]
				                          	{
				                          		builder_.ColumnName("GUID"), builder_.ColumnName("Name"), builder_.ColumnName("DN"),
				                          		builder_.ColumnName("Type"), builder_.ColumnName("IsVirtual")
				                          	},
				                          new IValue[]
				                          	{
				                          		builder_.Value(newGuid), builder_.Value(name), builder_.Value(dn),
				                          		builder_.Value(DirectoryObject.ObjectType.ADVirtualOU.ToString()),
				                          		builder_.Value(true)
				                          	});
			ISelect selectStatement = builder_.Select(new[]{ builder_.ColumnName("PK") },
			                                          new IFromClause[] { builder_.FromClause(Tables.containers.ToString()) },
			                                          builder_.BinaryPred(BinOperators.OperEq,
			                                                              builder_.ColumnName("GUID"),
			                                                              builder_.Value(newGuid)));
			// Placeholder values with no content yet; the update statement below holds these same
			// objects, so assigning .Value after the insert changes what the update sends.
			IValue pkValue = builder_.Value(null);
			IValue pathPKsValue = builder_.Value(null);

			// Produces the fixed text "8,16,32" for the Types column.
			string typeString = string.Format("{0},{1},{2}", 8u, 16u, 32u);

			IUpdateFromValues updatePathStatement = builder_.UpdateFromValues(
				Tables.containers.ToString(),
				new[]
					{
						builder_.ColumnAssignment("PathPKs", pathPKsValue),
						builder_.ColumnAssignment("Types", builder_.Value(typeString))
					},
				WherePkEquals_(pkValue));

			using (DbManagerProvider_ provider = GetDbManagerProvider_())
			{
				// An insert that reports zero affected rows is treated as a duplicate key.
				if ((uint) provider.DBMgr.Insert(insertStatement) == 0)
				{
					throw new DBExceptionDuplicateKey();
				}

				// Reads back the PK that the database assigned to the row carrying newGuid.
				uint newPk = Convert.ToUInt32(provider.DBMgr.ExecuteScalar(selectStatement));

				pkValue.Value = newPk;
				// For example, a new PK of 57 gives PathPKs "57,2,1" and the update targets PK 57.
				pathPKsValue.Value = string.Format("{0},{1},1", newPk, 2);

				provider.DBMgr.Update(updatePathStatement);

				return DirectoryObject.ExistingObject(DirectoryObject.ObjectType.ADVirtualOU, newPk);
			}
		}

		/// <summary>
		/// This function builds a statement selecting the AD clients by their pks.
		/// </summary>
		/// <param name="builder">query builder</param>
		/// <param name="dnPks">pks</param>
		/// <returns>select client names by pk statement</returns>
		public static ISelect BuildClientNamesSelectStatement(IQueryBuilder builder, System.Collections.IList dnPks)
		{
			// An empty list is rejected up front, because it would otherwise produce an IN clause
			// with no values.
			if (dnPks.Count == 0) throw new ArgumentException("query has no values");

			/* the statement looks like this:
		 *		SELECT Name as HostName
		 *		FROM computers
		 *		WHERE DN in (108,21)
		 * */

			IList values = ConvertToValues_(builder, dnPks);
			// Filters on DN, so this returns the names of every computer inside the given
			// containers, not the computers with those PKs.
			IBinaryPred whereClause = builder.BinaryPred(BinOperators.OperIn, builder.ColumnName("DN"), builder.Set(values));
			return builder.Select(
				new[] {builder.ColumnName("Name", "HostName")},
				new IFromClause[] {builder.FromClause(Tables.computers.ToString())},
				whereClause);
		}

		/// <summary>
		/// This function builds a statement selecting the AD users by their pks.
		/// </summary>
		/// <param name="builder">query builder</param>
		/// <param name="dnPks">pks</param>
		/// <returns>select user names by pk statement</returns>
		public static ISelect BuildUserNamesSelectStatement(IQueryBuilder builder, IList dnPks)
		{
			// Same empty-list guard as the computer variant; this one reads from the users table
			// and aliases Name as UserName.
			if (dnPks.Count == 0) throw new ArgumentException("query has no values");

			/* the statement looks like this:
		 *		SELECT Name as UserName
		 *		FROM users
		 *		WHERE DN in (108,21)
		 * */

			IList values = ConvertToValues_(builder, dnPks);
			// Matches users by their container DN, as in the computer version.
			IBinaryPred whereClause = builder.BinaryPred(BinOperators.OperIn, builder.ColumnName("DN"), builder.Set(values));
			return builder.Select(
				new[] { builder.ColumnName("Name", "UserName") },
				new IFromClause[] { builder.FromClause(Tables.users.ToString()) },
				whereClause);
		}

		/// <summary>
		/// This function builds a statement selecting the AD container by their pks.
		/// </summary>
		/// <param name="builder">query builder</param>
		/// <param name="dnPK">pk</param>
		/// <param name="alias">column alias</param>
		/// <returns>select container name by pk expression</returns>
		public static IExpression BuildContainerNameSelectExpression(IQueryBuilder builder, uint dnPK, string alias)
		{
			// Wraps a single-row subquery "SELECT Name FROM containers WHERE PK = dnPK" as a
			// column expression under alias, so it can be embedded in another SELECT list; the
			// column is expected to be empty when no container has that PK.
			IBinaryPred whereClause = builder.BinaryPred(BinOperators.OperEq, builder.ColumnName("PK"), builder.Value(dnPK));
			return builder.ColumnExpression(builder.Select(
				new[] { builder.ColumnName("Name") },
				new IFromClause[] { builder.FromClause(Tables.containers.ToString()) },
				whereClause),
				alias
			);
		}

		#endregion

		/// <summary>
		/// This function builds a statement selecting the AD clients by their pks.
		/// </summary>
		/// <param name="builder">query builder</param>
		/// <param name="pks">pks</param>
		/// <returns>select client names by pk statement</returns>
		public static ISelect BuildClientNamesByPkSelectStatement(IQueryBuilder builder, System.Collections.IList pks)
		{
			// Same as BuildClientNamesSelectStatement except that it filters on the computer's own
			// PK rather than on its container DN.
			if (pks.Count == 0) throw new ArgumentException("query has no values");

			/* the statement looks like this:
		 *		SELECT Name as HostName
		 *		FROM computers
		 *		WHERE PK in (108,21)
		 * */

			IList values = ConvertToValues_(builder, pks);
			// For example, pks {108, 21} yields WHERE PK IN (108, 21), returning at most two
			// names.
			IBinaryPred whereClause = builder.BinaryPred(BinOperators.OperIn, builder.ColumnName("PK"), builder.Set(values));
			return builder.Select(
				new[] { builder.ColumnName("Name", "HostName") },
				new IFromClause[] { builder.FromClause(Tables.computers.ToString()) },
				whereClause);
		}

		/// <summary>
		/// This function builds a statement selecting the AD users by their pks.
		/// </summary>
		/// <param name="builder">query builder</param>
		/// <param name="pks">pks</param>
		/// <returns>select user names by pk statement</returns>
		public static ISelect BuildUserNamesByPkSelectStatement(IQueryBuilder builder, IList pks)
		{
			// User counterpart of the by-PK selection, rejecting an empty list for the same
			// reason.
			if (pks.Count == 0) throw new ArgumentException("query has no values");

			/* the statement looks like this:
		 *		SELECT Name as UserName
		 *		FROM users
		 *		WHERE PK in (108,21)
		 * */

			IList values = ConvertToValues_(builder, pks);
			// Filters on the user row's PK, not on its DN.
			IBinaryPred whereClause = builder.BinaryPred(BinOperators.OperIn, builder.ColumnName("PK"), builder.Set(values));
			return builder.Select(
				new[] { builder.ColumnName("Name", "UserName") },
				new IFromClause[] { builder.FromClause(Tables.users.ToString()) },
				whereClause);
		}

		#region IDisposable Members

		/// <summary>
		/// Releases the DB manager factory; connections and locks obtained through it afterwards
		/// are not expected to work.
		/// </summary>
		public void Dispose()
		{
			dbMgrFactory_.Dispose();
		}

		#endregion

		/// <summary>
		/// Upserts one computer by ClientId: tries to update its GUID, DN, FullDN, AccessibleName
		/// and Synched flag, and only runs the caller-prepared insert when no row matched.
		/// </summary>
		private void HandleNotFoundGuids_(DBManager dbMgr,
		                                  string computerName,
		                                  string dnPk,
		                                  string fullDN,
		                                  string accessibleName,
		                                  string guid,
		                                  IInsert insertComputer)
		{
			// Synched is set to true so that DeleteUnsynched_ keeps this computer in the current
			// sync pass.
			IUpdateFromValues computerUpdateFromStatement;
			computerUpdateFromStatement =
				builder_.UpdateFromValues(Tables.computers.ToString(),
				                          new[]
				                          	{
				                          		builder_.ColumnAssignment("GUID", builder_.Value(guid)),
				                          		builder_.ColumnAssignment("DN", builder_.Value(dnPk)),
				                          		builder_.ColumnAssignment("FullDN", builder_.Value(fullDN)),
				                          		builder_.ColumnAssignment("AccessibleName", builder_.Value(accessibleName)),
				                          		builder_.ColumnAssignment("Synched", builder_.Value(true)),
				                          	},
				                          builder_.BinaryPred(BinOperators.OperEq, builder_.ColumnName("ClientId"), builder_.Value(computerName)));
			// A zero count means no computer currently has ClientId equal to computerName, so
			// insertComputer is executed on the same DBManager.
			if (dbMgr.Update(computerUpdateFromStatement) == 0)
			{
				dbMgr.Insert(insertComputer);
			}
		}

		#region Query creations

		/// <summary>
		/// Prepares "UPDATE &lt;table&gt; SET Synched = 0" with a blank table and no WHERE;
		/// UpdateAllUnsynchedQuery_ supplies both before each run.
		/// </summary>
		private void CreateUpdateAllUnsynchedQuery_()
		{
			/*
		 * UPDATE xxxxx
		 * 	SET Synched = 0
		 */
			updateAllUnsynchedStatement_ = builder_.UpdateFromValues(string.Empty,
			                                                         new[]
			                                                         	{ builder_.ColumnAssignment("Synched", builder_.Value(false)) },
			                                                         null);
		}

		/// <summary>
		/// Runs the shared unsynched-update statement against one table with a caller-supplied
		/// filter.
		/// </summary>
		private void UpdateAllUnsynchedQuery_(DBManager dbMgr, Tables tableName, IPredicate where)
		{
			tracer_.Info("Updating {0} table to unsynched", tableName.ToString());
			// The one statement object is reused for every table, so the target has to be set on
			// each call.
			updateAllUnsynchedStatement_.Table = builder_.TableName(tableName.ToString());
			IPredicate oldWhere = updateAllUnsynchedStatement_.Where;
			updateAllUnsynchedStatement_.Where = where;
			dbMgr.Update(updateAllUnsynchedStatement_);
			// Puts back the previous WHERE so that later callers find the statement as it was
			// built, with no filter.
			updateAllUnsynchedStatement_.Where = oldWhere;
		}

		/// <summary>
		/// Prepares "DELETE FROM &lt;table&gt; WHERE Synched = 0" with a blank table name that
		/// DeleteUnsynched_ fills in.
		/// </summary>
		private void CreateDeleteUnsynchedQuery_()
		{
			/*
		 * DELETE FROM xxxxx
		 * 	WHERE Synched = 0
		 */
			deleteUnsynchedStatement_ = builder_.DeleteWhere(string.Empty, WhereSynched_(false));
		}

		/// <summary>
		/// Deletes every row of the given table whose Synched flag is false, so it must follow the
		/// marking steps of a sync pass.
		/// </summary>
		private void DeleteUnsynched_(DBManager dbMgr, Tables tableName)
		{
			deleteUnsynchedStatement_.Table = builder_.TableName(tableName.ToString());
			dbMgr.Delete(deleteUnsynchedStatement_);
		}

		/// <summary>
		/// Counts the unsynched rows in the given table and, when there are any, writes a warning
		/// with that count to the Windows event log.
		/// </summary>
		private void HandleUnsynchedObjects_(DBManager dbMgr,
		                                     Tables table,
		                                     DirectoryObject.ObjectType objectType)
		{
			(selectUnsynchedObjectsCountStatement_.From[0] as IFromTable).Table.Name = table.ToString();
			object count = dbMgr.ExecuteScalar(selectUnsynchedObjectsCountStatement_);
			// A null or DBNull count is traced and ends the method without writing to the event
			// log.
			if (count == null || count is DBNull)
			{
				tracer_.Warning("Couldn't retrieve unsynched {0}s count", objectType.ToString());
				return;
			}
			// For example, a count of 3 for Computer objects produces "Domain Sync: 3 Computers
			// should be deleted".
			int countInt = Convert.ToInt32(count);
			if (countInt == 0)
			{
				return; // no delete will be done
			}
			// Failures while writing the event log are swallowed, so logging problems never abort
			// the sync.
			try
			{
				// The event source name comes from BrandingUtils.GetText("COMPANY_NAME").
				EventLog.WriteEntry(BrandingUtils.GetText("COMPANY_NAME"),
				                    string.Format("Domain Sync: {0} {1}s should be deleted", countInt, objectType.ToString()),
				                    EventLogEntryType.Warning);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Builds the update for unsynched computers that match CreateServedPredicate: they are
		/// marked synched, moved to DN 2 with an empty FullDN, and given their Name as
		/// AccessibleName, so they survive DeleteUnsynched_.
		/// </summary>
		private void CreateUpdateServedUnsynchedQuery_()
		{
			updateServedUnsynchedStatement_ =
				builder_.UpdateFromValues(Tables.computers.ToString(),
				                          new[]
				                          	{
				                          		builder_.ColumnAssignment("Synched", builder_.Value(true)),
				                          		builder_.ColumnAssignment("DN", builder_.Value(2)),
				                          		builder_.ColumnAssignment("FullDN", builder_.Value(string.Empty)),
				                          		builder_.ColumnAssignment("AccessibleName", builder_.ColumnName("Name"))
				                          	},
				                          builder_.BinaryPred(BinOperators.OperAnd,
				                                              WhereSynched_(false),
				                                              CreateServedPredicate(builder_)));
		}

		/// <summary>
		/// Builds the update that marks unsynched users matching CreateLocalUsersPredicate as
		/// synched, which keeps them from being removed by DeleteUnsynched_.
		/// </summary>
		private void CreateUpdateUnsynchedLocalUsersQuery_()
		{
			updateUnsynchedLocalUsersStmt_ =
				builder_.UpdateFromValues(Tables.users.ToString(),
				                          new[] {builder_.ColumnAssignment("Synched", builder_.Value(true))},
				                          builder_.BinaryPred(BinOperators.OperAnd,
				                                              WhereSynched_(false),
				                                              CreateLocalUsersPredicate(builder_)));
		}

		/// <summary>
		/// Produces "ClientId = prefix || Name"; for a row named LAB01 the stored ClientId is
		/// UNSERVED_CLIENT_ID_PREFIX followed by LAB01, the same value that CreateServedPredicate
		/// compares against.
		/// </summary>
		private IColumnAssignment InitClientIdColumnAssignment_()
		{
			// concatenate the id with a prefix
			IFunction concat =
				builder_.FuncConcat(new List<IExpression> { builder_.Value(UNSERVED_CLIENT_ID_PREFIX), builder_.ColumnName("Name") });
			return builder_.ColumnAssignment("ClientId", concat);
		}

		/// <summary>
		/// Produces "UserId = 'USER_ID_' || Name"; for a user row named svc01 this stores
		/// USER_ID_svc01.
		/// </summary>
		private IColumnAssignment InitUserIdColumnAssignment_()
		{
			// concatenate the id with a prefix
			IFunction concat =
				builder_.FuncConcat(new List<IExpression> { builder_.Value("USER_ID_"), builder_.ColumnName("Name") });
			return builder_.ColumnAssignment("UserId", concat);
		}
		/// <summary>
		/// Prepares "UPDATE &lt;table&gt; SET GroupsValid = 0" for a whole table;
		/// UpdateInvalidateGroupCache_ sets the table before running it.
		/// </summary>
		private void CreateUpdateInvalidateGroupCacheQuery_()
		{
			updateInvalidateGroupCacheStatement_ =
				builder_.UpdateFromValues(string.Empty,
				                          new[]
				                          	{
				                          		builder_.ColumnAssignment("GroupsValid",
				                          		                          builder_.Value(false))
				                          	},
				                          null);
		}
		/// <summary>
		/// Prepares "SELECT COUNT(PK) FROM users WHERE Synched = 0"; HandleUnsynchedObjects_
		/// overwrites the table name in the first FROM entry, so users is only the starting value.
		/// </summary>
		private void CreateSelectUnsynchedObjectsCountQuery_()
		{
			selectUnsynchedObjectsCountStatement_ =
				builder_.Select(
					new IExpression[] { builder_.FuncCount(builder_.ColumnName("PK")) },
					new IFromClause[] { builder_.FromClause(Tables.users.ToString()) },
					builder_.BinaryPred(
						BinOperators.OperEq,
						builder_.ColumnName("Synched"),
						builder_.Value(false)));
		}

		/// <summary>
		/// Marks the group cache invalid on every row of the given table, because the shared
		/// statement has no WHERE.
		/// </summary>
		private void UpdateInvalidateGroupCache_(DBManager dbMgr, Tables tableName)
		{
			updateInvalidateGroupCacheStatement_.Table = builder_.TableName(tableName.ToString());
			dbMgr.Update(updateInvalidateGroupCacheStatement_);
		}

		#endregion

		/// <summary>
		/// Finds the container PK for an object's DN in an already loaded containers table, falling
		/// back to 2 when the DN is absent.
		/// </summary>
		private object GetDNPK_(DirectoryObject obj, DataTable containers)
		{
			// Single quotes are doubled because the DN is embedded in a quoted DataTable.Select
			// filter; for example O'Hara becomes O''Hara.
			string dn = obj.DistinguishedName.Replace("'", "''");
			// Before matching, an escaped "\#" is turned into "#" and each run of three
			// backslashes is turned into two.
			DataRow[] ouRows =
				containers.Select(string.Format("DN = '{0}'", dn.Replace("\\#", "#").Replace("\\\\\\", "\\\\")));
			if (ouRows.Length == 0)
			{
				tracer_.Warning("DN {0} of Object {1}:{2} does not exist. It will appear as Not In Domain",
				                obj.DistinguishedName, obj.Type, obj.Name);
				return 2;
			}
			// When several containers share the DN, the first row found wins.
			return ouRows[0]["PK"];
		}

		/// <summary>
		/// Merges one feature into the client's stored InstalledComponents and serves it by PK; the
		/// table is expected to come from SelectWhereClientId_, which guarantees at least one row.
		/// </summary>
		private void ServeClientFromResults_(ApplicationFeatures feature, string clientId, AgentTypes agentType, DbManagerProvider_ provider, DataTable table)
		{
			uint pk = Convert.ToUInt32(table.Rows[0]["PK"]);
			ApplicationFeatures installedComponents = (ApplicationFeatures)Convert.ToInt32(table.Rows[0]["InstalledComponents"]);
			// A bitwise OR keeps the components already stored, so if the stored value is 1 and
			// feature is 4, the written value is 5.
			installedComponents |= feature;
			ServeClientByPk_(clientId, agentType, provider, pk, installedComponents);
		}

		/// <summary>
		/// Loads PK and InstalledComponents for the computer with this ClientId.
		/// </summary>
		private DataTable SelectWhereClientId_(string clientId, DbManagerProvider_ provider)
		{
			ISelect selectStatement
				= builder_.Select(new[] { builder_.ColumnName("PK"), builder_.ColumnName("InstalledComponents") },
				                  new IFromClause[] { builder_.FromClause(Tables.computers.ToString()) },
				                  builder_.BinaryPred(BinOperators.OperEq,
				                                      builder_.ColumnName("ClientId"),
				                                      builder_.Value(clientId)));
			DataTable table = provider.DBMgr.Select(selectStatement);
			if (table.Rows.Count == 0)
			{
				// Throws instead of returning an empty table, which is why callers can read
				// Rows[0] without checking.
				throw new SOperationAbortedException(Errors.InternalError, "Could not Serve client {0}, ID was not found", clientId);
			}
			return table;
		}

		/// <summary>
		/// Marks the computer with the given PK as served and writes its ClientId, HostType (the
		/// agent type cast to int) and the full set of installed features.
		/// </summary>
		private void ServeClientByPk_(string clientId, AgentTypes agentType, DbManagerProvider_ provider, uint pk,
			ApplicationFeatures features)
		{
			IUpdateFromValues insertStatement
				= builder_.UpdateFromValues(Tables.computers.ToString(),
				                            new[]
				                            	{
				                            		builder_.ColumnAssignment("Served", builder_.Value(true)),
				                            		builder_.ColumnAssignment("ClientId", builder_.Value(clientId)),
				                            		builder_.ColumnAssignment("HostType", builder_.Value((int) agentType)),
				                            		builder_.ColumnAssignment("InstalledComponents", builder_.Value(Convert.ToInt32(features)))
				                            	},
				                            WherePkEquals_(pk));

			// No updated row means the PK no longer exists, which is raised as an internal error.
			if (provider.DBMgr.Update(insertStatement) == 0)
			{
				throw new SOperationAbortedException(Errors.InternalError, "Could not Serve client {0}", clientId);
			}
		}

		/// <summary>
		/// Returns false when the ClientId already exists; otherwise it tries to re-attach the ID
		/// to a computer located by GUID, and returns true only if exactly one row was updated.
		/// </summary>
		private bool CheckAndUpdateMissingClient_(string clientId, string hostName, GetClientGuidHandler callback, DbManagerProvider_ provider)
		{
			ISelect existsStatement
				= builder_.Select(new[] {builder_.FuncCount(builder_.ColumnName("ClientId"))},
				                  new IFromClause[] {builder_.FromClause(Tables.computers.ToString())},
				                  WhereClientId_(clientId), null, null);
			// Any non-zero count means a row with this ClientId exists and nothing needs
			// repairing.
			int count = Convert.ToInt32(provider.DBMgr.ExecuteScalar(existsStatement));
			if (count != 0)
			{
				// object exists, no need to fix it
				return false;
			}
			// Without a callback there is no way to find the GUID, so a missing ID becomes an
			// error instead of a false result.
			if (callback == null)
			{
				// object is missing and can't fix it
				throw new SOperationAbortedException(Errors.InternalError, "Could not serve client {0} with ID {1}. Client ID doesn't exist", hostName, clientId);
			}

			// object is missing, trying to fix it - get its guid by host name
			string guid = callback(hostName);
			// A null or empty GUID from the callback means the lookup failed; this returns false
			// rather than throwing.
			if (string.IsNullOrEmpty(guid))
			{
				// fix failed
				return false;
			}

			// update host name and client ID using guid
			IUpdateFromValues updateStatement
				= builder_.UpdateFromValues(Tables.computers.ToString(),
				                            new[]
				                            	{
				                            		builder_.ColumnAssignment("Name", builder_.Value(hostName)),
				                            		builder_.ColumnAssignment("ClientId", builder_.Value(clientId)),
				                            	},
				                            builder_.BinaryPred(BinOperators.OperAnd,
				                                                builder_.BinaryPred(BinOperators.OperEq,
				                                                                    builder_.ColumnName("GUID"),
				                                                                    builder_.Value(guid)),
				                                                //prevent overriding a client that already got an ID that we mistakenly thought was missing
				                                                builder_.UnaryPred(UnOperators.OperIsNull,
				                                                                   builder_.ColumnName("AuthenticationToken"))
				                                	));
			// The IS NULL check on AuthenticationToken means a computer that already holds a token
			// is not overwritten, and the update then returns 0 rows and false.
			return (provider.DBMgr.Update(updateStatement) == 1);
		}

		/// <summary>
		/// Returns true when some computer has this ClientId and also matches
		/// WhereServedWithFeature_ for the feature, so callers can skip serving it again.
		/// </summary>
		private bool CheckServed_(ApplicationFeatures feature, string clientId, DbManagerProvider_ provider)
		{
			ISelect existsStatement
				= builder_.Select(new[] { builder_.FuncCount(builder_.ColumnName("ClientId")) },
				                  new IFromClause[] { builder_.FromClause(Tables.computers.ToString()) },
				                  PredicateUtils.CombinePredicates(builder_, WhereServedWithFeature_(feature), WhereClientId_(clientId), BinOperators.OperAnd), null, null);
			// The count is taken over rows that satisfy both predicates joined with AND.
			int count = Convert.ToInt32(provider.DBMgr.ExecuteScalar(existsStatement));
			//if the client is already served we don't need to insert it to the computers table
			if (count != 0)
			{
				tracer_.Debug("Client {0} is already served", clientId);
				return true;
			}
			return false;
		}
	}
}
