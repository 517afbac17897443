/*
 * Builds the query objects this data source runs through the shared builder_ field. It makes UNION
 * ALL selects that list containers, groups, users and computers in one eight-column row shape,
 * WHERE predicates over names, user names, keys and flags, and column assignments copied from a
 * ClientInformation key/value set. Each Add*Select_ method takes the previous select and puts its
 * own part in front of it, so callers can chain them in any order. All statements run through the
 * Select_, ExecuteScalar_, Update_, Insert_ and Delete_ wrappers, and each wrapper opens and
 * disposes its own DbManagerProvider_.
 */
using System;
using Caltavex.Utils.Services;
using System.Collections;
using Caltavex.Common.Domain;
using Caltavex.Utils.DB;
using System.Data;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Common;

namespace Caltavex.Backend.Server.Domain
{
    public partial class DBDomainManagerDataSource : IDomainManagerDataSource, IDisposable
    {
        #region Private methods
 
        /// <summary>
        /// Lists containers, organizational units and root objects whose Type matches a flag set in
        /// filter. Each selected flag adds one Type equality, and the equalities are joined with
        /// OR; for example, Container|Root gives Type = 'Container' OR Type = 'Root'. That type
        /// test is ANDed with the predicate from the builder delegate, which is not the builder_
        /// field.
        /// </summary>
        private ISelect AddContainerSelect_(IList values, bool exactMatch, WhereByListBuilder_ builder, DirectoryObject.ObjectType filter, ISelect previousSelect, uint[] dnPks, int limit)
        {
            // Stays null until a flag in filter adds a Type test, so the first test found is used
            // as it is rather than ORed.
            IPredicate where = null;

            // The flags are tested bitwise, so any mix of the three types can be asked for in one
            // call.
            if ((filter & DirectoryObject.ObjectType.Container) != 0)
            {
                where = builder_.BinaryPred(BinOperators.Equal, builder_.ColumnName("Type"), builder_.Value(DirectoryObject.ObjectType.Container.ToString()));
            }

            // Same pattern as above: use the test alone if nothing came before, or OR it onto what
            // is already there.
            IPredicate ouWhere;
            if ((filter & DirectoryObject.ObjectType.OrganizationalUnit) != 0)
            {
                ouWhere = builder_.BinaryPred(BinOperators.Equal, builder_.ColumnName("Type"), builder_.Value(DirectoryObject.ObjectType.OrganizationalUnit.ToString()));
                if (where == null)
                    where = ouWhere;
                else
                {
                    where = builder_.BinaryPred(BinOperators.Or, where, ouWhere);
                }
            }

            // Root is the last flag checked, so it ends up as the right-hand side of the outermost
            // OR.
            IPredicate root;
            if ((filter & DirectoryObject.ObjectType.Root) != 0)
            {
                root = builder_.BinaryPred(BinOperators.Equal, builder_.ColumnName("Type"), builder_.Value(DirectoryObject.ObjectType.Root.ToString()));
                if (where == null)
                    where = root;
                else
                {
                    where = builder_.BinaryPred(BinOperators.Or, where, root);
                }
            }

            // The column order Type, PK, Name, DN, Description, SID, LevelType, IsVirtual must
            // match the group, user and computer selects, because UNION ALL lines columns up by
            // position. Containers have no Description or SID here, so empty-string constants with
            // those aliases fill the slots.
            ISelect containers = builder_.Select(new IExpression[] {
                                    builder_.ColumnName("Type"),
                                    builder_.ColumnName("PK"),
                                    builder_.ColumnName("Name"),
                                    builder_.ColumnName("DN"),                                   
                                    builder_.ColumnExpression(builder_.Value(string.Empty),
                                    "Description"),
                                    builder_.ColumnExpression(builder_.Value(string.Empty),"SID"),
                                    builder_.ColumnName("LevelType"),
                                    builder_.ColumnName("IsVirtual")
                                },
                                   new IFromClause[] { builder_.FromClause(Tables.containers.ToString()) },
                                   builder_.BinaryPred(BinOperators.And,
                                    where,
                                   builder(Tables.containers, values, exactMatch, dnPks)), null, null, limit);

            // Chaining puts the new select first and the earlier ones after it, so the part added
            // last comes first in the union.
            if (previousSelect != null)
            {
                return builder_.UnionAll(containers, previousSelect);
            }

            return containers;
        }

        /// <summary>
        /// Lists groups with the constant type "Group". The groups and containers tables are joined
        /// by matching containers.PK to groups.DN. This means groups.DN holds a container key, and
        /// the DN column shown comes from containers.DN. The name or key filter from the builder
        /// delegate is ANDed with the join condition.
        /// </summary>
        private ISelect AddGroupsSelect_(IList values, bool exactMatch, WhereByListBuilder_ builder,
            ISelect previousSelect, uint[] dnPks, int limit)
        {
            // Type is a constant expression, not a column, so every row from this part is tagged
            // "Group" whatever the table holds.
            ISelect groups = builder_.Select(new IExpression[] { builder_.ColumnExpression(builder_.Value("Group"), "Type"),
                                    builder_.ColumnName(string.Format("{0}.{1}", Tables.groups.ToString(), "PK")),
                                    builder_.ColumnName(string.Format("{0}.{1}", Tables.groups.ToString(), "Name")),
                                    builder_.ColumnName(string.Format("{0}.{1}", Tables.containers.ToString(), "DN")),                                                                
                                    builder_.ColumnName("Description"),
                                    builder_.ColumnExpression(builder_.Value(string.Empty), "SID"),
                                    builder_.ColumnName("LevelType"),
                                     builder_.ColumnName("IsVirtual")
                            },
                                      new IFromClause[] { builder_.FromClause(Tables.containers.ToString()),
                                      builder_.FromClause(Tables.groups.ToString()) },
                                      builder_.BinaryPred(BinOperators.And,
                                      builder(Tables.groups, values, exactMatch, dnPks),
                                      builder_.BinaryPred(BinOperators.Equal,
                                      builder_.ColumnName(string.Format("{0}.{1}", Tables.containers.ToString(), "PK")),
                                      builder_.ColumnName(string.Format("{0}.{1}", Tables.groups.ToString(), "DN")))),
                                      null, null, limit);

            // Each part gets its own limit, so the combined union can hold more rows than one
            // limit allows.
            if (previousSelect != null)
            {
                return builder_.UnionAll(groups, previousSelect);
            }

            return groups;
        }

        /// <summary>
        /// Lists users, tagged "User", joined to their container through users.DN = containers.PK.
        /// The filter is (builder predicate AND join) AND NOT the local-users predicate, so users
        /// that predicate matches are left out. Unlike the other parts, the SID column comes from
        /// users.SID.
        /// </summary>
        private ISelect AddUsersSelect_(IList values, bool exactMatch, WhereByListBuilder_ builder,
            ISelect previousSelect, uint[] dnPks, int limit)
        {
            // Description is an empty-string constant here, while SID is a real column; this keeps
            // the shared eight-column shape.
            ISelect users = builder_.Select(new IExpression[] { builder_.ColumnExpression(builder_.Value("User"), "Type"),
                                    builder_.ColumnName(string.Format("{0}.{1}", Tables.users.ToString(), "PK")),
                                    builder_.ColumnName(string.Format("{0}.{1}", Tables.users.ToString(), "Name")),                                   
                                    builder_.ColumnName(string.Format("{0}.{1}", Tables.containers.ToString(), "DN")),                                    
                                    builder_.ColumnExpression(builder_.Value(string.Empty), "Description"),
                                    builder_.ColumnName(string.Format("{0}.{1}", Tables.users.ToString(), "SID")),
                                    builder_.ColumnName("LevelType"),
                                     builder_.ColumnName("IsVirtual")
                            },
                                      new IFromClause[] { builder_.FromClause(Tables.containers.ToString()),
                                      builder_.FromClause(Tables.users.ToString()) },
                                      builder_.BinaryPred(BinOperators.And,
                                     builder_.BinaryPred(BinOperators.And,
                                     builder(Tables.users, values, exactMatch, dnPks),
                                      builder_.BinaryPred(BinOperators.Equal,
                                      builder_.ColumnName(string.Format("{0}.{1}", Tables.containers.ToString(), "PK")),
                                      builder_.ColumnName(string.Format("{0}.{1}", Tables.users.ToString(), "DN")))),
                                      builder_.UnaryPred(UnOperators.Not, CreateLocalUsersPredicate(builder_))),
                                      null, null, limit);

            // The new select goes before previousSelect, as in the other Add*Select_ methods.
            if (previousSelect != null)
            {
                return builder_.UnionAll(users, previousSelect);
            }

            return users;
        }

        /// <summary>
        /// Lists computers, tagged "Computer", joined to their container through computers.DN =
        /// containers.PK. Description and SID are empty constants. Unlike the user select, no rows
        /// are excluded beyond the builder predicate.
        /// </summary>
        private ISelect AddComputersSelect_(IList values, bool exactMatch, WhereByListBuilder_ builder,
            ISelect previousSelect, uint[] dnPks, int limit)
        {
            ISelect computers = builder_.Select(new IExpression[] { builder_.ColumnExpression(builder_.Value("Computer"), "Type"),
                                    builder_.ColumnName(string.Format("{0}.{1}", Tables.computers.ToString(), "PK")),
                                    builder_.ColumnName(string.Format("{0}.{1}", Tables.computers.ToString(), "Name")),                                   
                                    builder_.ColumnName(string.Format("{0}.{1}", Tables.containers.ToString(), "DN")),                                   
                                    builder_.ColumnExpression(builder_.Value(string.Empty), "Description"),
                                    builder_.ColumnExpression(builder_.Value(string.Empty), "SID"),
                                    builder_.ColumnName("LevelType"),
                                     builder_.ColumnName("IsVirtual")
                            },
                                      new IFromClause[] { builder_.FromClause(Tables.containers.ToString()),
                                      builder_.FromClause(Tables.computers.ToString()) },
                                      builder_.BinaryPred(BinOperators.And,
                                      builder(Tables.computers, values, exactMatch, dnPks),
                                      builder_.BinaryPred(BinOperators.Equal,
                                      builder_.ColumnName(string.Format("{0}.{1}", Tables.containers.ToString(), "PK")),
                                      builder_.ColumnName(string.Format("{0}.{1}", Tables.computers.ToString(), "DN")))),
                                      null, null, limit);

            // The new select is chained in front of any earlier ones with UNION ALL.
            if (previousSelect != null)
            {
                return builder_.UnionAll(computers, previousSelect);
            }

            return computers;
        }

        /// <summary>
        /// Builds the assignments for one OTP period. otpIndex is zero-based and is shifted by one
        /// to make the column names: otpIndex 0 gives Period1Seed and Period1Length. The OtpNote
        /// column is set only when note is not the empty string. A null note is not equal to "", so
        /// it takes the three-column path and writes a null note.
        /// </summary>
        private IColumnAssignment[] GetOTPColumns_(int otpIndex, string otpSeed, int otpLength, string note)
        {
            // The array size has to match the number of slots filled below, or a slot would be
            // left null.
            int size = 2;

            if (note != "")
                size = 3;

            IColumnAssignment[] columns = new IColumnAssignment[size];

            string otpSeedColumn = string.Format("Period{0}Seed", otpIndex + 1);
            string otpLengthColumn = string.Format("Period{0}Length", otpIndex + 1);

            columns[0] = builder_.ColumnAssignment(otpSeedColumn, builder_.Value(otpSeed));
            columns[1] = builder_.ColumnAssignment(otpLengthColumn, builder_.Value(otpLength));

            if (note != "")
                columns[2] = builder_.ColumnAssignment("OtpNote", builder_.Value(note));

            return columns;
        }


        /// <summary>
        /// Reads the stored last log sequence id of the computer whose client id matches. If no row
        /// is found, it throws SOperationAbortedException with Errors.ComputerNotFound. If the
        /// column is NULL, it returns 0, so a computer that never logged starts at zero.
        /// </summary>
        private uint GetLastSequenceNumber_(string clientId)
        {
            ISelect select = builder_.Select(new IColumnName[] { builder_.ColumnName("LastLogSequenceId") },
                new IFromClause[] { builder_.FromClause(Tables.computers.ToString()) }, WhereClientId_(clientId));

            DataTable result = Select_(select);
            if (result.Rows.Count == 0)
            {
                throw new SOperationAbortedException(Errors.ComputerNotFound, "Client id {0} does not exist", clientId);
            }

            // The NULL check has to come before the conversion, because Convert.ToUInt32 throws on
            // DBNull.
            if (result.Rows[0].IsNull("LastLogSequenceId"))
                return 0;

            // Convert.ToUInt32 throws OverflowException if the stored value is negative or larger
            // than uint.MaxValue.
            return Convert.ToUInt32(result.Rows[0]["LastLogSequenceId"]);
        }

        /// <summary>
        /// Writes the last log sequence id for the matching computer. An update count of zero is
        /// treated as a missing client and throws the same ComputerNotFound exception that the
        /// getter throws.
        /// </summary>
        private void SetLastSequenceNumber_(string clientId, uint sequenceNumber)
        {
            IUpdateFromValues update = builder_.UpdateFromValues(Tables.computers.ToString(),
                new IColumnAssignment[] { builder_.ColumnAssignment("LastLogSequenceId", builder_.Value(sequenceNumber)) },
                 WhereClientId_(clientId));

            if (Update_(update) == 0)
            {
                throw new SOperationAbortedException(Errors.ComputerNotFound, "Client id {0} does not exist", clientId);
            }
        }

        /// <summary>
        /// Updates the users row whose name matches userName. NONE means leave the policy column
        /// alone, string.Empty writes NULL to columnName, and any other value is written as given.
        /// An empty userName returns at once without touching the database.
        /// </summary>
        private void UpdateUserDetails_(string userName, string newPolicyName, string computerName, string columnName)
        {
            if (string.IsNullOrEmpty(userName))
                return;

            ArrayList assignments = new ArrayList();
            // Compared with the NONE constant before the empty-string check, so NONE never reaches
            // the NULL branch.
            if (newPolicyName != NONE)
            {
                if (newPolicyName == string.Empty)
                {
                    assignments.Add(builder_.ColumnAssignment(columnName, builder_.Value(null)));
                }
                else
                {
                    assignments.Add(builder_.ColumnAssignment(columnName, builder_.Value(newPolicyName)));
                }
            }

            // Only the empty string skips this, so a null computerName still writes a null
            // LastLoggedOnMachine.
            if (computerName != string.Empty)
            {
                assignments.Add(builder_.ColumnAssignment("LastLoggedOnMachine", builder_.Value(computerName)));
            } 

            IUpdateFromValues userUpdate = builder_.UpdateFromValues(Tables.users.ToString(), assignments, WhereNameEquals_(userName));

            // A user that cannot be found only logs a warning. Unlike the sequence-number methods,
            // it does not throw, so the client update that calls it goes on.
            if (Update_(userUpdate) == 0)
            {
                tracer_.Warning("The user '" + userName + "' could not be found for a latest policy update");
            }
        }

        /// <summary>
        /// Refreshes one computer row from the reported client data, and also refreshes the
        /// reporting user's policy columns. The computer update is built first but runs last, after
        /// any user updates. If no computer row matches, the earlier user updates still stand and
        /// only an error is logged.
        /// </summary>
        private void UpdateClient_(ClientInformation client)
        {
            IUpdateFromValues update = builder_.UpdateFromValues(Tables.computers.ToString(),
          GetColumnAssignmentsFromClientInfo_(client),
          WhereClientId_(client.ClientId));

            // When UserPolicyName is present, UserName and HostName are read with direct string
            // casts, so they are expected to hold strings.
            if (client.ContainsKey("UserPolicyName"))
            {
                UpdateUserDetails_((string)client["UserName"], (string)client["UserPolicyName"],
                    (string)client["HostName"], "LastUserPolicyName");
            }

            // The inspector policy name is read with Convert.ToString, which turns null into
            // string.Empty. Both null and empty therefore reach UpdateUserDetails_ as
            // string.Empty, which clears LastUserInspectorPolicyName to NULL.
            if (client.ContainsKey("InspectorUserPolicyName"))
            {
                string newPolicyName = Convert.ToString(client["InspectorUserPolicyName"]);
                if (string.IsNullOrEmpty(newPolicyName))
                {
                    UpdateUserDetails_((string)client["UserName"], string.Empty,
                   (string)client["HostName"], "LastUserInspectorPolicyName");
                }
                else
                {
                     UpdateUserDetails_((string)client["UserName"], newPolicyName,
                   (string)client["HostName"], "LastUserInspectorPolicyName");
                }                
            }

            // Only the row count decides the outcome here: zero rows is logged as an error, and no
            // exception is thrown.
            if (Update_(update) == 0)
            {
                tracer_.Error("Client id {0} does not exist, UpdateClient made no effect.", client.ClientId);
            }
        }

        /// <summary>
        /// Inserts or updates a mobile-device record from the reported data. Data without a Name
        /// key is dropped with a warning. Otherwise MobileDeviceExists_ chooses between
        /// UpdateDeviceInformation_ and InsertDevice_.
        /// </summary>
        private void UpdateDevice_(ClientInformation device)
        {
            if (!device.ContainsKey("Name"))
            {
                tracer_.Warning("No name contained in log");
                return;
            }

            ulong devicePk;
            if (MobileDeviceExists_(device, out devicePk))
            {
                UpdateDeviceInformation_(device);
            }
            else
            {
                InsertDevice_(device);
            }
        }

        #endregion

        /// <summary>
        /// Joins the common assignments with the computers-only ones into an array for an update
        /// statement. Only keys in the client data become assignments, so columns without a
        /// reported value keep their stored contents.
        /// </summary>
        private IColumnAssignment[] GetColumnAssignmentsFromClientInfo_(ClientInformation client)
        {
            ArrayList columnAssignments = GetCommonColumnAssignments_(client);

            columnAssignments.AddRange(GetComputersTableColumnAssignments_(client));

            IColumnAssignment[] columns = new IColumnAssignment[columnAssignments.Count];
            columnAssignments.CopyTo(columns);

            return columns;
        }

        /// <summary>
        /// Same as the computers version, but adds the mobile-device columns to the common set.
        /// </summary>
        private IColumnAssignment[] GetColumnAssignmentsFromMobileDeviceInfo_(ClientInformation device)
        {
            ArrayList columnAssignments = GetCommonColumnAssignments_(device);

            columnAssignments.AddRange(GetMobileDevicesTableColumnAssignments_(device));

            IColumnAssignment[] columns = new IColumnAssignment[columnAssignments.Count];
            columnAssignments.CopyTo(columns);

            return columns;
        }

        /// <summary>
        /// Copies only the device type and authentication keys, each to a column of the same name.
        /// </summary>
        private ICollection GetMobileDevicesTableColumnAssignments_(ClientInformation device)
        {
            ArrayList columnAssignments = new ArrayList();

            CheckAndAddColumn_(device, "DeviceType", columnAssignments, "DeviceType");
            CheckAndAddColumn_(device, "AuthenticationMethod", columnAssignments, "AuthenticationMethod");
            CheckAndAddColumn_(device, "AuthenticationStatus", columnAssignments, "AuthenticationStatus");

            return columnAssignments;
        }

        /// <summary>
        /// Maps client keys to computers-table columns. Some names differ, for example
        /// UserPolicyName goes to UpdatedUserPolicyName and EncryptorPolicyName goes to
        /// EncryptorMachinePolicyName. Keys must match the strings here exactly, or their values
        /// are silently left out.
        /// </summary>
        private ICollection GetComputersTableColumnAssignments_(ClientInformation client)
        {
            ArrayList columnAssignments = new ArrayList();

            CheckAndAddColumn_(client, "UserPolicyName", columnAssignments, "UpdatedUserPolicyName");
            CheckAndAddColumn_(client, "UserPolicyLastUpdate", columnAssignments, "UpdatedUserPolicyLastUpdate");
            CheckAndAddColumn_(client, "MachinePolicyName", columnAssignments, "UpdatedMachinePolicyName");
            CheckAndAddColumn_(client, "MachinePolicyLastUpdate", columnAssignments, "UpdatedMachinePolicyLastUpdate");
            CheckAndAddColumn_(client, "EffectivePolicyName", columnAssignments, "EffectivePolicyName");
            CheckAndAddColumn_(client, "EffectivePolicyLastUpdate", columnAssignments, "EffectivePolicyLastUpdate");
            CheckAndAddColumn_(client, "EncryptionProgress", columnAssignments, "EncryptionProgress");
            CheckAndAddColumn_(client, "EncryptionStatus", columnAssignments, "EncryptionStatus");
            CheckAndAddColumn_(client, "EncryptionCompletedOn", columnAssignments, "EncryptionCompletedOn");
            CheckAndAddColumn_(client, "EncryptionStartedOn", columnAssignments, "EncryptionStartedOn");
            CheckAndAddColumn_(client, "EncryptorPolicyName", columnAssignments, "EncryptorMachinePolicyName");
            CheckAndAddColumn_(client, "EncryptorPolicyType", columnAssignments, "EncryptorMachinePolicyType");
            CheckAndAddColumn_(client, "EncryptionMachineKey", columnAssignments, "EncryptionMachineKey");
            CheckAndAddColumn_(client, "EncryptionSecret1", columnAssignments, "EncryptionSecret1");
            CheckAndAddColumn_(client, "EncryptionSecret2", columnAssignments, "EncryptionSecret2");
            CheckAndAddColumn_(client, "InspectorSubmmision", columnAssignments, "InspectorLastLogSubmissionTime");
            CheckAndAddColumn_(client, "InspectorMachinePolicyName", columnAssignments, "InspectorMachinePolicyName");
            CheckAndAddColumn_(client, "InspectorEffectivePolicyName", columnAssignments, "InspectorEffectivePolicyName");
            CheckAndAddColumn_(client, "InspectorEffectivePolicyType", columnAssignments, "InspectorEffectivePolicyType");
            CheckAndAddColumn_(client, "DiscoveryStatus", columnAssignments, "DiscoveryStatus");
            CheckAndAddColumn_(client, "DiscoveryScanRevision", columnAssignments, "DiscoveryScanRevision");
            CheckAndAddColumn_(client, "DiscoveryDateOfLastScan", columnAssignments, "DiscoveryDateOfLastScan");
            CheckAndAddColumn_(client, "DiscoveryPolicyName", columnAssignments, "DiscoveryPolicyName");
            CheckAndAddColumn_(client, "SettingsMachinePolicyName", columnAssignments, "SettingsMachinePolicyName");
            CheckAndAddColumn_(client, "SettingsEffectivePolicyName", columnAssignments, "SettingsEffectivePolicyName");

            return columnAssignments;
        }

        /// <summary>
        /// Assignments shared by computers and mobile devices. Several keys are renamed, for
        /// example HostName goes to Name, AgentType goes to HostType and BuildNumber goes to
        /// SoftwareBuildNumber. The result is returned as an ArrayList so the callers can append
        /// table-specific assignments to it.
        /// </summary>
        private ArrayList GetCommonColumnAssignments_(ClientInformation client)
        {
            ArrayList columnAssignments = new ArrayList();

            CheckAndAddColumn_(client, "LastActivityTime", columnAssignments, "LastActivityTime");
            CheckAndAddColumn_(client, "IPAddresses", columnAssignments, "IPAddresses");
            CheckAndAddColumn_(client, "Submmision", columnAssignments, "LastLogSubmissionTime");
            CheckAndAddColumn_(client, "ClientComponents", columnAssignments, "ClientComponents");
            CheckAndAddColumn_(client, "SoftwareVersion", columnAssignments, "SoftwareVersion");
            CheckAndAddColumn_(client, "BuildNumber", columnAssignments, "SoftwareBuildNumber");
            CheckAndAddColumn_(client, "UserName", columnAssignments, "UserName");
            CheckAndAddColumn_(client, "ContentInspectionStatus", columnAssignments, "ContentInspectionStatus");
            CheckAndAddColumn_(client, "HostName", columnAssignments, "Name");
            CheckAndAddColumn_(client, "OSName", columnAssignments, "OSName");
            CheckAndAddColumn_(client, "OSServicePack", columnAssignments, "OSServicePack");
            CheckAndAddColumn_(client, "AgentType", columnAssignments, "HostType");
            CheckAndAddColumn_(client, "LastTamperingDate", columnAssignments, "LastTamperingDate");
            CheckAndAddColumn_(client, "SuspensionStarted", columnAssignments, "SuspensionStart");
            CheckAndAddColumn_(client, "SuspensionResumed", columnAssignments, "SuspensionResumed");
            CheckAndAddColumn_(client, "SuspensionDuration", columnAssignments, "SuspensionDurationInMinutes");
            CheckAndAddColumn_(client, "InstalledComponents", columnAssignments, "InstalledComponents");

            return columnAssignments;
        }

        /// <summary>
        /// Adds an assignment only when clientKey is present. The stored value is passed as it is,
        /// so a present key holding null still writes null to columnKey.
        /// </summary>
        private void CheckAndAddColumn_(ClientInformation client, string clientKey,
            ArrayList columns, string columnKey)
        {
            if (client.ContainsKey(clientKey))
                columns.Add(builder_.ColumnAssignment(columnKey, builder_.Value(client[clientKey])));
        }

        /// <summary>
        /// The provider is disposed as the using block ends. The DataTable that comes back is an
        /// in-memory table, so it can still be used after that.
        /// </summary>
        private DataTable Select_(ISelect select)
        {
            using (DbManagerProvider_ provider = GetDbManagerProvider_())
            {
                return provider.DBMgr.Select(select);
            }
        }

        /// <summary>
        /// Runs a select, then changes each row through SetSuspensionStatus_ and SetDomain_. The
        /// column is removed after that loop, so it is still there while each row is handled.
        /// DataColumnCollection.Remove throws ArgumentException if the column is missing, so every
        /// select passed here must return SuspensionResumed.
        /// </summary>
        private DataTable PerformSelect_(ISelect select)
        {
            DataTable retTable = Select_(select);

            foreach (DataRow row in retTable.Rows)
            {
                SetSuspensionStatus_(row);

                SetDomain_(row);
            }

            retTable.Columns.Remove("SuspensionResumed");

            return retTable;
        }

        /// <summary>
        /// Returns the first column of the first row as an object. As with the other wrappers, it
        /// uses a provider made for this call only.
        /// </summary>
        private object ExecuteScalar_(ISelect select)
        {
            using (DbManagerProvider_ provider = GetDbManagerProvider_())
            {
                return provider.DBMgr.ExecuteScalar(select);
            }
        }

        /// <summary>
        /// Returns the affected-row count. Callers use zero to spot a missing row.
        /// </summary>
        private int Update_(IUpdateFromValues update)
        {
            using (DbManagerProvider_ provider = GetDbManagerProvider_())
            {
                return provider.DBMgr.Update(update);
            }
        }

        /// <summary>
        /// Returns the row count reported by the database manager for the insert.
        /// </summary>
        private int Insert_(IInsert insert)
        {
            using (DbManagerProvider_ provider = GetDbManagerProvider_())
            {
                return provider.DBMgr.Insert(insert);
            }
        }

        /// <summary>
        /// Returns the number of deleted rows from a provider made for this call only.
        /// </summary>
        private int Delete_(IDelete delete)
        {
            using (DbManagerProvider_ provider = GetDbManagerProvider_())
            {
                return provider.DBMgr.Delete(delete);
            }
        }

        /// <summary>
        /// Each call makes a new provider from dbMgrFactory_. The caller owns it and must dispose
        /// it, as the wrappers above do with using.
        /// </summary>
        private DbManagerProvider_ GetDbManagerProvider_()
        {
            return new DbManagerProvider_(dbMgrFactory_);
        }

        /// <summary>
        /// Matches rows whose Served flag equals the given value.
        /// </summary>
        private IPredicate WhereServed_(bool served)
        {
            return builder_.BinaryPred(BinOperators.Equal,
                builder_.ColumnName("Served"),
                builder_.Value(served));
        }

        /// <summary>
        /// Requires Served = true, and when a feature is given, also a mask test of that feature's
        /// bits against InstalledComponents. For ApplicationFeatures.None no mask predicate is
        /// built, and null is handed to CombinePredicates as the second operand.
        /// </summary>
        private IPredicate WhereServedWithFeature_(ApplicationFeatures feature)
        {
            IPredicate featurePredicate = ( feature != ApplicationFeatures.None) ?
                PredicateUtils.CreateMaskPredicate(builder_, "InstalledComponents", (ulong)feature)
                :
                null;
            return PredicateUtils.CombinePredicates(builder_,
                WhereServed_(true),
                featurePredicate,
                BinOperators.And);
        }

        /// <summary>
        /// Matches rows whose Synched flag equals the given value.
        /// </summary>
        private IPredicate WhereSynched_(bool synched)
        {
            return builder_.BinaryPred(BinOperators.Equal,
                builder_.ColumnName("Synched"),
                builder_.Value(synched));
        }

        /// <summary>
        /// Wraps the key in a builder value and uses the IValue overload, so both forms make the
        /// same PK equality.
        /// </summary>
        private IPredicate WherePkEquals_(uint pk)
        {
            return WherePkEquals_(builder_.Value(pk));
        }

        /// <summary>
        /// Takes a ready-made IValue, so callers can compare PK with any value expression, not only
        /// a literal.
        /// </summary>
        private IPredicate WherePkEquals_(IValue pkValue)
        {
            return builder_.BinaryPred(BinOperators.Equal,
             builder_.ColumnName("PK"),
             pkValue);
        }

        /// <summary>
        /// Matches rows whose DN column holds the given container key.
        /// </summary>
        private IPredicate WhereDnEquals_(uint dnPk)
        {
            return builder_.BinaryPred(BinOperators.Equal,
              builder_.ColumnName("DN"),
              builder_.Value(dnPk));
        }

        /// <summary>
        /// Builds a substring match over table.column from the values in the list. Each value is
        /// wrapped in % and the matches are joined with OR. For example, "ab" and "cd" give col
        /// LIKE '%ab%' OR col LIKE '%cd%'. The first value is read by index and the rest by
        /// foreach, which casts each one to string.
        /// </summary>
        private IPredicate WhereLike_(Tables table, string column, IList values)
        {
            IPredicate where = builder_.BinaryPred(BinOperators.Like,
              builder_.ColumnName(string.Format("{0}.{1}", table.ToString(), column)),
              builder_.Value(string.Format("%{0}%", values[0])));

            // values[0] has already started the predicate, so the loop skips the first item to
            // avoid adding it twice.
            bool first = true;
            foreach (string value in values)
            {
                if (first)
                {
                    first = false;
                    continue;
                }
                else
                {
                    where = builder_.BinaryPred(BinOperators.Or, where,
                        builder_.BinaryPred(BinOperators.Like,
                        builder_.ColumnName(string.Format("{0}.{1}", table.ToString(), column)),
                        builder_.Value(string.Format("%{0}%", value))));
                }
            }

            return where;
        }

        /// <summary>
        /// Filters table.Name. An exact match uses IN over the names, and otherwise a LIKE
        /// substring match is used. A non-empty dnPks adds an AND on containers.PK IN dnPks; for
        /// the group, user and computer selects this limits results to objects in those containers.
        /// Its signature fits the builder delegate that the Add*Select_ methods call.
        /// </summary>
        private IPredicate WhereByName_(Tables table, IList names, bool exactMatch, uint[] dnPks)
        {            
            // Both branches add the same dnPks restriction, so the only difference is how the
            // names are matched.
            if (exactMatch)
            {
                IList values = ConvertToValues_(builder_, names);
                IPredicate where = builder_.BinaryPred(BinOperators.In,
                    builder_.ColumnName(string.Format("{0}.{1}", table.ToString(), "Name")),
                    builder_.Set(values));
                if (dnPks != null && dnPks.Length > 0)
                {
                    where = builder_.BinaryPred(BinOperators.And, where, WhereByPks_(Tables.containers, dnPks));
                }
                return where;
            }
            else
            {
                IPredicate where = WhereLike_(table, "Name", names);
                if (dnPks != null && dnPks.Length > 0)
                {
                    where = builder_.BinaryPred(BinOperators.And, where, WhereByPks_(Tables.containers, dnPks));
                }
                return where;
            }
        }

        /// <summary>
        /// Same as WhereByName_, but it matches table.UserName instead of Name, for lookups of
        /// computers by the user logged on to them.
        /// </summary>
        private IPredicate WhereByUser_(Tables table, IList names, bool exactMatch, uint[] dnPks)
        {           
            if (exactMatch)
            {
                IList values = ConvertToValues_(builder_, names);
                IPredicate where = builder_.BinaryPred(BinOperators.In,
                    builder_.ColumnName(string.Format("{0}.{1}", table.ToString(), "UserName")),
                    builder_.Set(values));
                if (dnPks != null && dnPks.Length > 0)
                {
                    where = builder_.BinaryPred(BinOperators.And, where, WhereByPks_(Tables.containers, dnPks));
                }
                return where;
            }
            else
            {
                IPredicate where = WhereLike_(table, "UserName", names);
                if (dnPks != null && dnPks.Length > 0)
                {
                    where = builder_.BinaryPred(BinOperators.And, where, WhereByPks_(Tables.containers, dnPks));
                }
                return where;
            }
        }

        /// <summary>
        /// With a null or empty list it returns 1 = 1, which is always true, so no rows are
        /// filtered out rather than an empty IN set being built. Otherwise it returns table.PK IN
        /// the given keys.
        /// </summary>
        private IPredicate WhereByPks_(Tables table, IList pks)
        {
            if (pks == null || pks.Count == 0)
            {
                return builder_.BinaryPred(BinOperators.Equal,
                   builder_.Value(1),
                   builder_.Value(1));
            }
            IList values = ConvertToValues_(builder_, pks);
            return builder_.BinaryPred(BinOperators.In,
                builder_.ColumnName(string.Format("{0}.{1}", table.ToString(), "PK")),
                builder_.Set(values));
        }

        /// <summary>
        /// Ignores its table, flag and key-array arguments and always filters containers.PK by pks.
        /// Its signature matches the one the builder delegate is called with, so it can be passed
        /// where a name or user filter would go.
        /// </summary>
        private IPredicate WhereContainersByPks_(Tables table, IList pks, bool ignore, uint[] dummyPks)
        {
            return WhereByPks_(Tables.containers, pks);
        }
    }
}
