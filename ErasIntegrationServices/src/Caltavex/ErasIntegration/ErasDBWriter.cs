/*
 * Stores ERAS profiles in the ErasProfiles table and supports a mark-and-sweep sync of that table.
 * BeginSync sets the Synched column on the profile rows. Each StoreErasProfile then writes a
 * profile with Synched true, updating the row that matches its FullHostName or inserting a new row
 * when none matched. EndSync deletes the rows whose Synched is still false, so the calls are meant
 * to run in the order BeginSync, stores, EndSync. Every method borrows its own connected DBManager
 * from the factory, traces and rethrows any exception, and returns the manager in a finally block.
 */
using System;
using System.Collections.Generic;
using Caltavex.Utils.Trace;
using Caltavex.Utils.DB;

namespace Caltavex.ErasIntegration
{
    public class ErasDBWriter : IErasProfilePersist
    {
        /// <summary>
        /// Supplies a DBManager for each call and takes it back afterwards; no manager is kept
        /// between calls.
        /// </summary>
        private IDBManagerFactory factory_;
        private Tracer tracer_;

        public ErasDBWriter(IDBManagerFactory factory)
        {
            Caltavex.Utils.ArgumentGuard.NotNull(factory,"factory");
            factory_ = factory;
            tracer_ = TracerFactory.GetTracer(typeof(ErasDBWriter));
        }

        /// <summary>
        /// Starts a synchronization by setting the 'Synched' flag of all stored profiles
        /// </summary>
        /// <param name="keepOldProfiles">Whether profiles that are not stored again before EndSync are kept</param>
        public void BeginSync(bool keepOldProfiles)
        {
            // Starts as null so the finally block releases a manager only if acquiring one
            // succeeded.
            DBManager dbManager = null;
            try
            {
                dbManager = factory_.AcquireConnectedDBManager();
                var builder = dbManager.QueryBuilder;
                // Passes no predicate to the update. With keepOldProfiles false, rows are marked
                // false and only hosts stored afterwards flip back to true. With true, rows are
                // marked true, so EndSync removes none of them.
                IUpdate updateStatement = builder.UpdateFromValues(ErasDataSourceExtender.ERAS_PROFILES_TABLE_NAME, new IColumnAssignment[] { builder.ColumnAssignment("Synched", builder.Value(keepOldProfiles)) }, null);
                dbManager.Update(updateStatement);


            }
            catch (Exception e)
            {
                tracer_.Error(e);
                // A bare throw keeps the original stack trace after the error is traced.
                throw;
            }
            finally
            {
                if (dbManager != null)
                {
                    factory_.ReleaseDBManager(dbManager);
                }
            }
        }


        public void EndSync()
        {
            DBManager dbManager = null;
            try
            {
                dbManager = factory_.AcquireConnectedDBManager();
                var builder = dbManager.QueryBuilder;
                // Removes every row still marked false, which means every profile not stored since
                // BeginSync(false).
                IDeleteWhere deleteFromStatement = builder.DeleteWhere(ErasDataSourceExtender.ERAS_PROFILES_TABLE_NAME, PredicateUtils.CreateEqualsPredicate(builder, "Synched", false));
                dbManager.Delete(deleteFromStatement);
            }
            catch (Exception e)
            {
                tracer_.Error(e);
                throw;
            }
            finally
            {
                if (dbManager != null)
                {
                    factory_.ReleaseDBManager(dbManager);
                }
            }
        }

        public void StoreErasProfile(ErasProfile profile)
        {

            // A null profile fails here, before the try block, so the exception is not traced and
            // no manager is acquired.
            tracer_.Info("Storing ERAS data for: {0}", profile.FullHostName);
            DBManager dbManager = null;
            try
            {
                dbManager = factory_.AcquireConnectedDBManager();
                var builder = dbManager.QueryBuilder;
                IUpdate updateStatement = CreateUpdateStatement_(profile, builder);
                // Update returns the number of affected rows. Zero means no row has this
                // FullHostName yet, so the profile is inserted instead.
                if (dbManager.Update(updateStatement) == 0)
                {
                    tracer_.Info("{0} is a new Eras profile - inserting.", profile.FullHostName);
                    IInsert insertStatement = CreateInsertStatement_(profile, builder);
                    dbManager.Insert(insertStatement);
                }
                tracer_.Info("{0} was successfully stored", profile.FullHostName);
            }
            catch (Exception e)
            {
                tracer_.Error(e);
                throw;
            }
            finally
            {
                if (dbManager != null)
                {
                    factory_.ReleaseDBManager(dbManager);
                }
            }
        }

        private static IUpdate CreateUpdateStatement_(ErasProfile profile, IQueryBuilder builder)
        {
            List<IColumnAssignment> columnAssignments = new List<IColumnAssignment>();
            columnAssignments.Add(builder.ColumnAssignment("FullHostName", builder.Value(profile.FullHostName)));
            // When NetBootGuid is null the column is left out, so an existing stored value
            // survives the update.
            if (profile.NetBootGuid != null)
            {
                columnAssignments.Add(builder.ColumnAssignment("NetBootGuid", builder.Value(profile.NetBootGuid)));
            }
            columnAssignments.Add(builder.ColumnAssignment("Active", builder.Value(profile.Active)));
            columnAssignments.Add(builder.ColumnAssignment("LastAccessTime", builder.Value(profile.LastAccessTime)));
            IValue columnValue;
            // The TPM, TrustedDrivesData, BitLocker and BIOS data are handled the same way. Data
            // that is null or Empty writes a database null and clears any earlier value. Otherwise
            // the ToString form of the data is stored.
            if (profile.TPMData != null && !profile.TPMData.Empty)
            {
                columnValue = builder.Value(profile.TPMData.ToString());
            }
            else
            {
                columnValue = builder.Value(null);
            }
            columnAssignments.Add(builder.ColumnAssignment("TPM", columnValue));
            
            if (profile.TrustedDrivesData != null && !profile.TrustedDrivesData.Empty)
            {
                columnValue = builder.Value(profile.TrustedDrivesData.ToString());
            }
            else
            {
                columnValue = builder.Value(null);
            }
            columnAssignments.Add(builder.ColumnAssignment("TrustedDrivesData", columnValue));

            if (profile.BitLockerData != null && !profile.BitLockerData.Empty)
            {
                columnValue = builder.Value(profile.BitLockerData.ToString());
            }
            else
            {
                columnValue = builder.Value(null);
            }
            columnAssignments.Add(builder.ColumnAssignment("BitLocker", columnValue));
            
            if (profile.BIOSData != null && !profile.BIOSData.Empty)
            {
                columnValue = builder.Value(profile.BIOSData.ToString());
            }
            else
            {
                columnValue = builder.Value(null);
            }
            columnAssignments.Add(builder.ColumnAssignment("BIOS", columnValue));

            // Marks the row as seen in the current sync so that EndSync keeps it.
            columnAssignments.Add(builder.ColumnAssignment("Synched", builder.Value(true)));
            // The literal table name equals ERAS_PROFILES_TABLE_NAME. The row is matched on
            // FullHostName, and the same value is assigned, so the key does not change.
            IUpdate updateStatement = builder.UpdateFromValues("ErasProfiles", columnAssignments, PredicateUtils.CreateEqualsPredicate(builder, "FullHostName", profile.FullHostName));
            return updateStatement;
        }

        /// <summary>
        /// Omitted columns take their database defaults.
        /// </summary>
        private static IInsert CreateInsertStatement_(ErasProfile profile, IQueryBuilder builder)
        {
            // The two lists stay aligned by position: each column name is added together with its
            // value. For example, a profile with a null NetBootGuid and only TPM data yields
            // FullHostName, Active, LastAccessTime, TPM and Synched, which is five names paired
            // with five values.
            List<IColumnName> columnNames = new List<IColumnName>();
            List<IValue> values = new List<IValue>();
            columnNames.Add(builder.ColumnName("FullHostName"));
            values.Add(builder.Value(profile.FullHostName));
            if (profile.NetBootGuid != null)
            {
                columnNames.Add(builder.ColumnName("NetBootGuid"));
                values.Add(builder.Value(profile.NetBootGuid));

            }
            columnNames.Add(builder.ColumnName("Active"));
            values.Add(builder.Value(profile.Active));
            columnNames.Add(builder.ColumnName("LastAccessTime"));
            values.Add(builder.Value(profile.LastAccessTime));
            // Unlike the update, missing or Empty data is left out here rather than written as
            // null.
            if (profile.TPMData != null && !profile.TPMData.Empty)
            {
                columnNames.Add(builder.ColumnName("TPM"));
                values.Add(builder.Value(profile.TPMData.ToString()));
            }
            if (profile.TrustedDrivesData != null && !profile.TrustedDrivesData.Empty)
            {
                columnNames.Add(builder.ColumnName("TrustedDrivesData"));
                values.Add(builder.Value(profile.TrustedDrivesData.ToString()));
            }
            if (profile.BitLockerData != null && !profile.BitLockerData.Empty)
            {
                columnNames.Add(builder.ColumnName("BitLocker"));
                values.Add(builder.Value(profile.BitLockerData.ToString()));
            }
            if (profile.BIOSData != null && !profile.BIOSData.Empty)
            {
                columnNames.Add(builder.ColumnName("BIOS"));
                values.Add(builder.Value(profile.BIOSData.ToString()));
            }

            // New rows are also marked as synched so that an EndSync in the same pass does not
            // delete them.
            columnNames.Add(builder.ColumnName("Synched"));
            values.Add(builder.Value(true));
            IInsert insertStatement = builder.InsertFromValues("ErasProfiles", columnNames, values);
            return insertStatement;
        }
    }
}
