/*
 * Reads and writes secure devices in a relational database through a query-builder abstraction.
 * Each method takes a connected DBManager from the factory and releases it in finally. The helpers
 * take their own managers, so UpdateDevice keeps one open while InserNewDevice_ or
 * UpdateExistingDevice_ and then GetUserPK_ each take another. Reads join devices to users, and
 * for path queries to containers, then map each row through GetSecureDeviceFromDataRow_. Writes
 * find a device by serial and then insert it or merge it column by column, resolving the owner's
 * key by matching the owner string against users.FullDN.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Caltavex.Common.Device;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Device
{
    /// <summary>
    /// Stores secure devices in the devices table, linked to users through OwnerNameID and to
    /// containers through users.DN.
    /// </summary>
    public class DBSecureDeviceDataSource : ISecureDeviceDataSource
    {
        /// <summary>
        /// These constants name the tables in FROM and INSERT/UPDATE clauses. The "devices.",
        /// "users." and "containers." qualifiers in the join queries are literal strings, so
        /// renaming a table means changing both places.
        /// </summary>
        public const string SecureDevicesTableName = "devices";
        public const string UsersTableName = "users";
        public const string ContainersTableName = "containers";
        
        /// <summary>
        /// Each member's ToString() is used as the column name in SQL and as the DataRow index, so
        /// renaming a member renames the column the code reads and writes.
        /// </summary>
        public enum DevicesTableColumns
        {
            PK,
            Vendor,
            Serial,
            OwnerName,
            OwnerNameID,
            Version,
            IsUpdated,
            LastUsedTime,
            Status,
            StatusRevisionNumber
        }

        /// <summary>
        /// GetSecureDeviceFromDataRow_ reads the joined users name by the bare name "Name". That
        /// works only because no devices column is called Name.
        /// </summary>
        public enum UserTableColumns
        {
            PK,
            Name,
            DN,
            FullDN
        }

        /// <summary>
        /// containers.PK is joined against users.DN, so a user's DN holds a container key, not
        /// text.
        /// </summary>
        public enum ContainersTableColumns
        {
            PK,
            Name
        }

        private Tracer tracer_;
        /// <summary>
        /// Every AcquireConnectedDBManager call in this class is paired with ReleaseDBManager in a
        /// finally block.
        /// </summary>
        private IDBManagerFactory managerFactory_;

        public DBSecureDeviceDataSource(Tracer tracer, IDBManagerFactory managerFactory)
        {
            this.tracer_ = tracer;
            this.managerFactory_ = managerFactory;
        }

        #region ISecureDeviceDataSource Members

        /// <summary>
        /// dnPks are container keys. A device is returned when its owner's DN points at one of
        /// them; for example {3, 7} yields WHERE containers.PK = 3 OR containers.PK = 7.
        /// </summary>
        public List<SecureDevice> GetDevicesByPaths(uint[] dnPks)
        {
            List<SecureDevice> result = new List<SecureDevice>();

            DBManager manager = managerFactory_.AcquireConnectedDBManager();
            try
            {
                IQueryBuilder queryBuilder = manager.QueryBuilder;

                List<IColumnName> columns = new List<IColumnName>();
                columns.Add(queryBuilder.ColumnName("devices.*"));
                columns.Add(queryBuilder.ColumnName("users." + UserTableColumns.Name));

                // The inner FromClause joins users to containers on users.DN = containers.PK. The
                // outer one joins that result to devices on users.PK = devices.OwnerNameID.
                IFromJoin fromClause =
                    queryBuilder.FromClause(JoinTypes.Inner,
                    queryBuilder.FromClause(JoinTypes.Inner,
                    queryBuilder.TableName(UsersTableName), queryBuilder.TableName(ContainersTableName),
                    queryBuilder.ColumnName("users." + UserTableColumns.DN), queryBuilder.ColumnName("containers." + ContainersTableColumns.PK)),
                    queryBuilder.TableName(SecureDevicesTableName), queryBuilder.ColumnName("users." + UserTableColumns.PK), queryBuilder.ColumnName("devices." + DevicesTableColumns.OwnerNameID));

                // Staying null means the Select below gets no WHERE clause at all.
                List<IPredicate> arrPredicates = null;
                if (dnPks != null && dnPks.Length > 0)
                {
                    // A single container key of 1 is handled separately: it is turned into a NOT
                    // on containers.PK rather than an equality test; any other list becomes OR'ed
                    // equality tests, and null or empty selects every joined row.
                    if (dnPks.Length == 1 && dnPks[0] == 1)
                    {
                        arrPredicates = new List<IPredicate>();
                        arrPredicates.Add(queryBuilder.UnaryPred(UnOperators.Not, queryBuilder.ColumnName("containers." + ContainersTableColumns.PK)));
                    }
                    else
                    {
                        arrPredicates = new List<IPredicate>();
                        // Each key adds one equality predicate, and CombinePredicates joins them
                        // with OR, so duplicate keys only repeat a test.
                        foreach (var path in dnPks)
                            arrPredicates.Add(queryBuilder.BinaryPred(BinOperators.Eq, queryBuilder.ColumnName("containers." + ContainersTableColumns.PK), queryBuilder.Value(path)));
                    }
                }

                // Inner joins drop devices with no matching user or container, so devices whose
                // owner is unknown are not returned here.
                ISelect select = queryBuilder.Select(columns, new IFromClause[] { fromClause },
                    arrPredicates != null ? PredicateUtils.CombinePredicates(queryBuilder, arrPredicates, BinOperators.Or) : null, null, null);

                // Rows carry every devices column plus users.Name, which is the layout
                // GetSecureDeviceFromDataRow_ expects.
                DataTable dataTable = manager.Select(select);
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    // A row that fails to convert is logged and skipped, so the result may be
                    // shorter than the row count.
                    try
                    {
                        result.Add(GetSecureDeviceFromDataRow_(dataRow));
                    }
                    catch (Exception ex)
                    {
                        tracer_.Error(ex, "Failed to create SecreDevice based on DB parameters");
                    }
                }
            }
            finally
            {
                managerFactory_.ReleaseDBManager(manager);
            }
            return result;
        }

        /// <summary>
        /// The name is compared as given against both the stored OwnerName and the joined
        /// users.Name. For "alice", a device whose OwnerName is "alice" or whose linked user is
        /// named "alice" is returned.
        /// </summary>
        public List<SecureDevice> GetDevicesByUser(string userName)
        {
            List<SecureDevice> result = new List<SecureDevice>();
            if (string.IsNullOrEmpty(userName))
            {
                // A null or empty name returns an empty list without opening a database
                // connection.
                return result;
            }

            DBManager manager = managerFactory_.AcquireConnectedDBManager();
            try
            {
                IQueryBuilder queryBuilder = manager.QueryBuilder;

                List<IColumnName> columns = new List<IColumnName>();
                columns.Add(queryBuilder.ColumnName("devices.*"));
                columns.Add(queryBuilder.ColumnName("users." + UserTableColumns.Name));

                // Left join keeps devices with no matching user; such rows match on
                // devices.OwnerName, others also on users.Name.
                IFromJoin fromClause =
                    queryBuilder.FromClause(JoinTypes.Left,
                    queryBuilder.TableName(SecureDevicesTableName), queryBuilder.TableName(UsersTableName),
                    queryBuilder.ColumnName("devices." + DevicesTableColumns.OwnerNameID), queryBuilder.ColumnName("users." + UserTableColumns.PK));

                // The two tests are combined with OR, so a device matches when either name is
                // equal.
                var arrPredicates = new List<IPredicate>();
                arrPredicates.Add(queryBuilder.BinaryPred(BinOperators.Eq, queryBuilder.ColumnName("devices." + DevicesTableColumns.OwnerName), queryBuilder.Value(userName)));
                arrPredicates.Add(queryBuilder.BinaryPred(BinOperators.Eq, queryBuilder.ColumnName("users." + UserTableColumns.Name), queryBuilder.Value(userName)));

                ISelect select = queryBuilder.Select(columns, new IFromClause[] { fromClause }, PredicateUtils.CombinePredicates(queryBuilder, arrPredicates, BinOperators.Or), null, null);
                DataTable dataTable = manager.Select(select);
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    try
                    {
                        result.Add(GetSecureDeviceFromDataRow_(dataRow));
                    }
                    catch (Exception ex)
                    {
                        tracer_.Error(ex, "Failed to create SecreDevice based on DB parameters");
                    }
                }
            }
            finally
            {
                managerFactory_.ReleaseDBManager(manager);
            }
            return result;
        }

        /// <summary>
        /// Inserts when no row has this serial, otherwise merges into the first matching row;
        /// returns the given device unchanged, or null for a null device or empty serial.
        /// </summary>
        public SecureDevice UpdateDevice(SecureDevice device)
        {
            if (device == null || string.IsNullOrEmpty(device.Serial))
            {
                return null;
            }

            // This manager stays acquired while the helper runs, so up to three managers are held
            // at once: here, in the insert or update helper, and in GetUserPK_.
            DBManager manager = managerFactory_.AcquireConnectedDBManager();
            try
            {
                IQueryBuilder queryBuilder = manager.QueryBuilder;

                // The serial column is unqualified here because only the devices table is
                // selected.
                ISelect select = queryBuilder.Select(queryBuilder.AllColumns,
                    new IFromClause[] { queryBuilder.FromClause(SecureDevicesTableName) },
                    queryBuilder.BinaryPred(BinOperators.Eq,
                    queryBuilder.ColumnName(DevicesTableColumns.Serial.ToString()),
                    queryBuilder.Value(device.Serial)), null, null);

                DataTable dataTable = manager.Select(select);
                // Only zero versus non-zero rows matters; with duplicate serials,
                // UpdateExistingDevice_ merges into the first row only.
                if (dataTable.Rows.Count == 0)
                {
                    // No rows returned -> this is a new device
                    InserNewDevice_(device);
                }
                else
                {
                    // This device either is spoofed, or was returned from another provider
                    UpdateExistingDevice_(device, dataTable);
                }
            }
            finally
            {
                managerFactory_.ReleaseDBManager(manager);
            }

            // The caller gets its own object back, not a re-read row. Values the merge kept from
            // storage, such as an older revision, are not reflected in it.
            return device;
        }

        /// <summary>
        /// Writes every column straight from the device, with no "not set" fallbacks. Vendor and
        /// Status go in as their integer enum values, Version as its string form, and a null
        /// LastUsed as a null value.
        /// </summary>
        private void InserNewDevice_(SecureDevice device)
        {
            DBManager manager = managerFactory_.AcquireConnectedDBManager();
            try
            {
                // The builder is taken from this helper's own manager, separate from the one the
                // caller holds.
                IQueryBuilder queryBuilder = manager.QueryBuilder;

                // The owner is looked up by users.FullDN; an unmatched or empty owner stores a
                // null OwnerNameID.
                uint? userPk = GetUserPK_(device.Owner);

                // The column list and the value list are matched by position, so both arrays must
                // keep the same order.
                IInsert insert = queryBuilder.InsertFromValues(SecureDevicesTableName,
                    new IColumnName[]{queryBuilder.ColumnName(DevicesTableColumns.Vendor.ToString()), 
                        queryBuilder.ColumnName(DevicesTableColumns.Serial.ToString()),
                        queryBuilder.ColumnName(DevicesTableColumns.OwnerName.ToString()), 
                        queryBuilder.ColumnName(DevicesTableColumns.OwnerNameID.ToString()), 
                        queryBuilder.ColumnName(DevicesTableColumns.Version.ToString()), 
                        queryBuilder.ColumnName(DevicesTableColumns.IsUpdated.ToString()), 
                        queryBuilder.ColumnName(DevicesTableColumns.LastUsedTime.ToString()), 
                        queryBuilder.ColumnName(DevicesTableColumns.Status.ToString()), 
                        queryBuilder.ColumnName(DevicesTableColumns.StatusRevisionNumber.ToString())},
                    new IValue[] { queryBuilder.Value((int)device.Vendor),
                        queryBuilder.Value(device.Serial),
                        queryBuilder.Value(device.Owner),
                        queryBuilder.Value(userPk),
                        queryBuilder.Value(device.Version.ToString()),
                        queryBuilder.Value(device.IsUpdated),
                        queryBuilder.Value(device.LastUsed),
                        queryBuilder.Value((int)device.Status),
                        queryBuilder.Value(device.StatusRevisionNumber)});

                manager.Insert(insert);
            }
            finally
            {
                managerFactory_.ReleaseDBManager(manager);
            }
        }

        private void UpdateExistingDevice_(SecureDevice device, DataTable table)
        {
            // Rows come from the serial lookup in UpdateDevice, so the table holds at least one
            // row here.
            DataRow dataRow = table.Rows[0];

            // Keep old revision number around. 
            int oldRevisionKey = Convert.ToInt32(dataRow[DevicesTableColumns.StatusRevisionNumber.ToString()]);

            // A revision is written only if it is not lower than the stored one. With 5 stored, an
            // incoming 4 keeps 5, while 5 or 6 is written.
            DBManager manager = managerFactory_.AcquireConnectedDBManager();
            try
            {
                // IsUpdated is written only when the incoming value is true, so this merge never
                // turns a stored true into false.
                IQueryBuilder queryBuilder = manager.QueryBuilder;

                // The key is looked up even for a null owner, but it is used only when Owner is
                // non-null. An owner with no users.FullDN match sets OwnerNameID to null.
                uint? userPk = GetUserPK_(device.Owner);

                // Each column takes the incoming value unless it is the "not set" form (Unknown
                // enum, null), in which case the stored value is written back.
                IUpdate update = queryBuilder.UpdateFromValues(SecureDevicesTableName,
                                new IColumnAssignment[] {
                                                queryBuilder.ColumnAssignment(DevicesTableColumns.Vendor.ToString(),
                                                                              device.Vendor != SecureDevice.DeviceVendor.Unknown ? queryBuilder.Value((int) device.Vendor) : queryBuilder.Value(dataRow[DevicesTableColumns.Vendor.ToString()])),
                                                queryBuilder.ColumnAssignment(DevicesTableColumns.Serial.ToString(),
                                                                              device.Serial != null ? queryBuilder.Value(device.Serial) : queryBuilder.Value(dataRow[DevicesTableColumns.Serial.ToString()])),
                                                queryBuilder.ColumnAssignment(DevicesTableColumns.OwnerName.ToString(),
                                                                              device.Owner != null ? queryBuilder.Value(device.Owner) : queryBuilder.Value(dataRow[DevicesTableColumns.OwnerName.ToString()])),
                                                queryBuilder.ColumnAssignment(DevicesTableColumns.OwnerNameID.ToString(),
                                                                              device.Owner != null ? queryBuilder.Value(userPk) : queryBuilder.Value(dataRow[DevicesTableColumns.OwnerNameID.ToString()])),
                                                queryBuilder.ColumnAssignment(DevicesTableColumns.Version.ToString(),
                                                                              device.Version != null ? queryBuilder.Value(device.Version.ToString()) : queryBuilder.Value(dataRow[DevicesTableColumns.Version.ToString()])),
                                                queryBuilder.ColumnAssignment(DevicesTableColumns.IsUpdated.ToString(),
                                                                              device.IsUpdated ? queryBuilder.Value(device.IsUpdated) : queryBuilder.Value(dataRow[DevicesTableColumns.IsUpdated.ToString()])),
                                                queryBuilder.ColumnAssignment(DevicesTableColumns.LastUsedTime.ToString(),
                                                                              device.LastUsed != null ? queryBuilder.Value(device.LastUsed) : queryBuilder.Value(dataRow[DevicesTableColumns.LastUsedTime.ToString()])),
                                                queryBuilder.ColumnAssignment(DevicesTableColumns.Status.ToString(),
                                                                              device.Status != SecureDevice.DeviceStatus.Unknown ? queryBuilder.Value((int) device.Status) : queryBuilder.Value(dataRow[DevicesTableColumns.Status.ToString()])),
                                                queryBuilder.ColumnAssignment(DevicesTableColumns.StatusRevisionNumber.ToString(),
                                                                              device.StatusRevisionNumber >= oldRevisionKey ? queryBuilder.Value(device.StatusRevisionNumber) : queryBuilder.Value(dataRow[DevicesTableColumns.StatusRevisionNumber.ToString()]))
                                            },
                                queryBuilder.BinaryPred(BinOperators.Eq,
                                queryBuilder.ColumnName(DevicesTableColumns.PK.ToString()),
                                queryBuilder.Value(dataRow[DevicesTableColumns.PK.ToString()])));

                // The WHERE clause uses the first row's PK, not the serial, so only that one row
                // changes.
                manager.Update(update);
            }
            finally
            {
                managerFactory_.ReleaseDBManager(manager);
            }
        }

        #endregion

        /// <summary>
        /// Returns null for an empty name or no matching FullDN; with several matches the first
        /// row's key is used.
        /// </summary>
        private uint? GetUserPK_(string userName)
        {
            // Returns early so that no connection is taken for a null or empty name.
            if (string.IsNullOrEmpty(userName))
            {
                return null;
            }

            DBManager manager = managerFactory_.AcquireConnectedDBManager();
            try
            {
                IQueryBuilder queryBuilder = manager.QueryBuilder;

                List<IColumnName> columns = new List<IColumnName>();
                // The PK column is unqualified because only the users table is in the FROM clause.
                columns.Add(queryBuilder.ColumnName(UserTableColumns.PK.ToString()));

                ISelect select = queryBuilder.Select(columns, new IFromClause[] { queryBuilder.FromClause(UsersTableName) },
                    queryBuilder.BinaryPred(BinOperators.Eq, queryBuilder.ColumnName(UserTableColumns.FullDN.ToString()), queryBuilder.Value(userName)), null, null);

                DataTable dataTable = manager.Select(select);
                // No user with this FullDN leaves the device without an owner key.
                if (dataTable.Rows.Count == 0)
                {
                    return null;
                }

                // Convert.ToUInt32 throws if the stored key is negative or out of uint range, and
                // the exception reaches the caller.
                return Convert.ToUInt32(dataTable.Rows[0][UserTableColumns.PK.ToString()]);
            }
            finally
            {
                managerFactory_.ReleaseDBManager(manager);
            }
        }

        /// <summary>
        /// Converts one joined row into a SecureDevice. A DBNull in Vendor, IsUpdated, Status or
        /// StatusRevisionNumber makes Convert throw, and both list readers then log the error and
        /// drop the row.
        /// </summary>
        private static SecureDevice GetSecureDeviceFromDataRow_(DataRow row)
        {
            // Rows come from DataTable.Rows in this class and are not null, so this branch only
            // guards direct calls.
            if (row == null)
            {
                return null;
            }

            SecureDevice device = new SecureDevice();
            // The stored integer is cast to the enum without checking, so an unknown number
            // becomes an unnamed enum value.
            device.Vendor = (SecureDevice.DeviceVendor)Convert.ToInt32(row[DevicesTableColumns.Vendor.ToString()]);
            device.Serial = Convert.ToString(row[DevicesTableColumns.Serial.ToString()]);
            // The joined users.Name wins over the stored OwnerName; IsOwnerExists records which
            // one was used.
            if (!row.IsNull(UserTableColumns.Name.ToString()))
            {
                device.Owner = Convert.ToString(row[UserTableColumns.Name.ToString()]);
                device.IsOwnerExists = true;
            }
            else
            {
                device.Owner = Convert.ToString(row[DevicesTableColumns.OwnerName.ToString()]);
                device.IsOwnerExists = false;
            }
            // Version is stored as text and parsed back; a malformed value throws and the row is
            // skipped by the callers.
            device.Version = new Version(Convert.ToString(row[DevicesTableColumns.Version.ToString()]));
            device.IsUpdated = Convert.ToBoolean(row[DevicesTableColumns.IsUpdated.ToString()]);
            // LastUsedTime is the one devices column read with a null check, leaving LastUsed null
            // when the column is empty.
            if (!row.IsNull(DevicesTableColumns.LastUsedTime.ToString()))
            {
                device.LastUsed = Convert.ToDateTime(row[DevicesTableColumns.LastUsedTime.ToString()]);
            }
            else
            {
                device.LastUsed = null;
            }
            // Status is stored as the enum's integer, mirroring the (int) cast used on insert and
            // update.
            device.Status = (SecureDevice.DeviceStatus)Convert.ToInt32(row[DevicesTableColumns.Status.ToString()]);
            // The stored revision is read back so UpdateExistingDevice_ can compare an incoming
            // revision against it.
            device.StatusRevisionNumber = Convert.ToInt32(row[DevicesTableColumns.StatusRevisionNumber.ToString()]);

            return device;
        }
    }
}
