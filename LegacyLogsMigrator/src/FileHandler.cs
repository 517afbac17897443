/*
 * Copies file events from a legacy "fileevents" table into the newer log tables. It also creates a
 * shadowdata record for every event that references a shadow repository. The constructor registers
 * one insert-from-select for the Events table and loads an RSA key from the database server
 * configuration. After a source table is handled, PostHandleTable walks the rows that have a
 * shadow repository id. For each one, TreatShadow_ inserts a shadowdata row and returns its new
 * uid, and TreatLog_ writes incident data carrying that uid into the matching Events row. The RSA
 * provider and the precomputed dummy key are shared state that every shadow insert reads, and both
 * are set in the constructor before any table handling can reach them.
 */
using System;
using System.Security.Cryptography;
using Caltavex.Protector.Admin.App.DBMaintenance;
using System.Collections.Generic;
using Caltavex.Utils.DB;
using System.Data;
using Caltavex.Protector.Admin.App.ManagementServer;
using Caltavex.Backend.Server.Events;
using Caltavex.Backend.Server.Events.Shadows;
using Caltavex.Common.Events;
using EventUtils = Caltavex.Backend.Server.Events.EventUtils;

namespace Caltavex
{
    /// <summary>
    /// Sets its source table name, target tables and insert commands in fields inherited from
    /// BaseTableHandler.
    /// </summary>
    public class FileHandler : BaseTableHandler
    {
        /// <summary>
        /// Holds the key parsed from the "eventsRsaConfig" XML. It is used to encrypt each
        /// encrypted shadow's key before that key is written to shadowdata.
        /// </summary>
        RSACryptoServiceProvider rsaCryptor_;
        /// <summary>
        /// Base64 of a fixed byte sequence, encrypted once with rsaCryptor_. It is stored as the
        /// key of every shadow whose flags lack Encrypted, so all such rows get one identical value
        /// even though PKCS#1 v1.5 encryption is randomized per call.
        /// </summary>
        string dummyKey_;

        /// <summary>
        /// If either setup step throws, the exception is logged and rethrown, so construction fails
        /// rather than leaving a handler without its insert command or RSA key.
        /// </summary>
        public FileHandler(IDBManagerFactory managerFactory, Utils.Trace.Tracer tracer)
            : base(managerFactory, tracer)
        {
            tableName_ = "fileevents";

            targetTables_.Add(LogTables.Events);
            targetTables_.Add(LogTables.DeviceEvents);

            // Each setup call acquires its own connected DB manager and passes it to
            // ReleaseDBManager_ in a finally block.
            AddUpdateStrings_();
            SetRSACryptor_();
        }

        private void SetRSACryptor_()
        {
            DBManager manager = null;
            try
            {
                manager = dbManagerFactory_.AcquireConnectedDBManager();

                // The server configuration is fetched with the connection password encoded as
                // UTF-16 (Encoding.Unicode) bytes. Unwrap's result is cast to IConfiguration, so
                // any other type throws InvalidCastException.
                Utils.Config.IConfiguration configurations = (Utils.Config.IConfiguration)
                    ServerConfigurationUtils.GetDBServerConfiguration(tracer_, manager, null,
                    System.Text.Encoding.Unicode.GetBytes(manager.DBInfo.Password)).Unwrap();

                rsaCryptor_ = new RSACryptoServiceProvider();
                // FromXmlString replaces the key generated by the constructor with the configured
                // one. A missing or malformed value makes it throw, and the catch below logs and
                // rethrows.
                rsaCryptor_.FromXmlString((string)configurations["eventsRsaConfig"]);

                // The false argument selects PKCS#1 v1.5 padding instead of OAEP. TreatShadow_
                // uses the same padding, so dummy keys and real keys are encrypted the same way.
                dummyKey_ = System.Convert.ToBase64String(
                    rsaCryptor_.Encrypt(System.Convert.FromBase64String("dummyKey"), false));
            }
            catch (Exception ex)
            {
                tracer_.Error(ex);
                throw ex;
            }
            finally
            {
                // Runs on both success and failure. If AcquireConnectedDBManager itself threw,
                // manager is still null at this point.
                ReleaseDBManager_(manager);
            }
        }

        protected override void PostHandleTable(DBManager manager, TimeDepthTableNameFormatter formatter, string tableName)
        {
            // Shadow records are created and events updated before the base post-processing runs,
            // using the same manager, formatter and table name.
            TreatProtectorShadows_(manager, formatter, tableName);
            base.PostHandleTable(manager, formatter, tableName);
        }

        private void AddUpdateStrings_()
        {
            DBManager manager = null;
            try
            {
                manager = dbManagerFactory_.AcquireConnectedDBManager();

                // A command is registered only for the Events target. The pair ties the command to
                // that table.
                updateStrings_.Add(new KeyValuePair<LogTables, IInsertFromSelect>(
                        LogTables.Events, CreateInsertCommand_(manager)));
            }
            catch (Exception ex)
            {
                tracer_.Error(ex);
                throw ex;
            }
            finally { ReleaseDBManager_(manager); }
        }

        /// <summary>
        /// Builds an INSERT ... SELECT with no WHERE, GROUP or ORDER clause, so every source row is
        /// copied. The same TableNamePlaceholder is passed as both the insert target and the FROM
        /// table. Target columns and select expressions are matched by position, 43 each, so any
        /// new column must be added to both lists at the same index.
        /// </summary>
        private IInsertFromSelect CreateInsertCommand_(DBManager manager)
        {
            var builder = manager.QueryBuilder;
            // The fourth select expression fills EventType with 32 when ShadowRepositoryId is null
            // and 4096 otherwise; for example, a row that has a repository id gets 4096.
            // IncidentId, the last column, is always written as null. The other 41 columns are
            // copied unchanged under the same names.
            return builder.InsertFromSelect(
                TableNamePlaceholder,
                new IColumnName[] {
                    builder.ColumnName(FileEventsProperties.DateTime.ToString()),
                    builder.ColumnName(FileEventsProperties.UserName.ToString()),
                    builder.ColumnName(FileEventsProperties.Event.ToString()),
                    builder.ColumnName(InspectorEventsProperties.EventType.ToString()),
                    builder.ColumnName(FileEventsProperties.Operation.ToString()),
                    builder.ColumnName(FileEventsProperties.DestinationHost.ToString()),
                    builder.ColumnName(FileEventsProperties.DestinationServer.ToString()),
                    builder.ColumnName(FileEventsProperties.DestinationPort.ToString()),
                    builder.ColumnName(FileEventsProperties.DeviceName.ToString()),
                    builder.ColumnName(FileEventsProperties.DeviceSerialNumber.ToString()),
                    builder.ColumnName(FileEventsProperties.FileOperation.ToString()),
                    builder.ColumnName(FileEventsProperties.FileName.ToString()),
                    builder.ColumnName(FileEventsProperties.FileSize.ToString()),
                    builder.ColumnName(FileEventsProperties.NamedFork.ToString()),
                    builder.ColumnName(FileEventsProperties.FileUser.ToString()),
                    builder.ColumnName(FileEventsProperties.FileComputer.ToString()),
                    builder.ColumnName(FileEventsProperties.UserNameInEvent.ToString()),
                    builder.ColumnName(FileEventsProperties.ApplicationName.ToString()),
                    builder.ColumnName(FileEventsProperties.OperationDuration.ToString()),
                    builder.ColumnName(FileEventsProperties.ApplicationUserName.ToString()),
                    builder.ColumnName(FileEventsProperties.SourceIP.ToString()),
                    builder.ColumnName(FileEventsProperties.PolicyId.ToString()),
                    builder.ColumnName(FileEventsProperties.ConnectionID.ToString()),
                    builder.ColumnName(FileEventsProperties.UserDomain.ToString()),
                    builder.ColumnName(FileEventsProperties.UserSID.ToString()),
                    builder.ColumnName(FileEventsProperties.UserDomainToken.ToString()),
                    builder.ColumnName(FileEventsProperties.SourceHostName.ToString()),
                    builder.ColumnName(FileEventsProperties.SourceServerName.ToString()),
                    builder.ColumnName(FileEventsProperties.SourceServerPort.ToString()),
                    builder.ColumnName(FileEventsProperties.AdditionalData.ToString()),
                    builder.ColumnName(FileEventsProperties.DestinationHostName.ToString()),
                    builder.ColumnName(FileEventsProperties.DestinationServerName.ToString()),
                    builder.ColumnName(FileEventsProperties.DestinationServerPort.ToString()),
                    builder.ColumnName(FileEventsProperties.DeviceGuid.ToString()),
                    builder.ColumnName(FileEventsProperties.SubType.ToString()),
                    builder.ColumnName(FileEventsProperties.DeviceVendor.ToString()),
                    builder.ColumnName(FileEventsProperties.DeviceProduct.ToString()),
                    builder.ColumnName(FileEventsProperties.DeviceType.ToString()),
                    builder.ColumnName(FileEventsProperties.FileExtension.ToString()),
                    builder.ColumnName(FileEventsProperties.FileType.ToString()),
                    builder.ColumnName(FileEventsProperties.ProcessName.ToString()),
                    builder.ColumnName(FileEventsProperties.RepositoryFileId.ToString()),
                    builder.ColumnName(InspectorEventsProperties.IncidentId.ToString())
                },
                builder.Select(new IExpression[] {
                    builder.ColumnName(FileEventsProperties.DateTime.ToString()),
                    builder.ColumnName(FileEventsProperties.UserName.ToString()),
                    builder.ColumnName(FileEventsProperties.Event.ToString()),
                    builder.FuncIf(
                        builder.UnaryPred(UnOperators.IsNull,
                        builder.ColumnName(FileEventsProperties.ShadowRepositoryId.ToString())),
                        builder.Value(32),
                        builder.Value(4096)),
                    builder.ColumnName(FileEventsProperties.Operation.ToString()),
                    builder.ColumnName(FileEventsProperties.DestinationHost.ToString()),
                    builder.ColumnName(FileEventsProperties.DestinationServer.ToString()),
                    builder.ColumnName(FileEventsProperties.DestinationPort.ToString()),
                    builder.ColumnName(FileEventsProperties.DeviceName.ToString()),
                    builder.ColumnName(FileEventsProperties.DeviceSerialNumber.ToString()),
                    builder.ColumnName(FileEventsProperties.FileOperation.ToString()),
                    builder.ColumnName(FileEventsProperties.FileName.ToString()),
                    builder.ColumnName(FileEventsProperties.FileSize.ToString()),
                    builder.ColumnName(FileEventsProperties.NamedFork.ToString()),
                    builder.ColumnName(FileEventsProperties.FileUser.ToString()),
                    builder.ColumnName(FileEventsProperties.FileComputer.ToString()),
                    builder.ColumnName(FileEventsProperties.UserNameInEvent.ToString()),
                    builder.ColumnName(FileEventsProperties.ApplicationName.ToString()),
                    builder.ColumnName(FileEventsProperties.OperationDuration.ToString()),
                    builder.ColumnName(FileEventsProperties.ApplicationUserName.ToString()),
                    builder.ColumnName(FileEventsProperties.SourceIP.ToString()),
                    builder.ColumnName(FileEventsProperties.PolicyId.ToString()),
                    builder.ColumnName(FileEventsProperties.ConnectionID.ToString()),
                    builder.ColumnName(FileEventsProperties.UserDomain.ToString()),
                    builder.ColumnName(FileEventsProperties.UserSID.ToString()),
                    builder.ColumnName(FileEventsProperties.UserDomainToken.ToString()),
                    builder.ColumnName(FileEventsProperties.SourceHostName.ToString()),
                    builder.ColumnName(FileEventsProperties.SourceServerName.ToString()),
                    builder.ColumnName(FileEventsProperties.SourceServerPort.ToString()),
                    builder.ColumnName(FileEventsProperties.AdditionalData.ToString()),
                    builder.ColumnName(FileEventsProperties.DestinationHostName.ToString()),
                    builder.ColumnName(FileEventsProperties.DestinationServerName.ToString()),
                    builder.ColumnName(FileEventsProperties.DestinationServerPort.ToString()),
                    builder.ColumnName(FileEventsProperties.DeviceGuid.ToString()),
                    builder.ColumnName(FileEventsProperties.SubType.ToString()),
                    builder.ColumnName(FileEventsProperties.DeviceVendor.ToString()),
                    builder.ColumnName(FileEventsProperties.DeviceProduct.ToString()),
                    builder.ColumnName(FileEventsProperties.DeviceType.ToString()),
                    builder.ColumnName(FileEventsProperties.FileExtension.ToString()),
                    builder.ColumnName(FileEventsProperties.FileType.ToString()),
                    builder.ColumnName(FileEventsProperties.ProcessName.ToString()),
                    builder.ColumnName(FileEventsProperties.RepositoryFileId.ToString()),
                    builder.Value(null)
                }, new IFromClause[] {builder.FromClause(TableNamePlaceholder)}, null, null, null));
        }
       
        /// <summary>
        /// Processes only source rows whose ShadowRepositoryId is not null. This mirrors the test
        /// that sets EventType in the insert command.
        /// </summary>
        private void TreatProtectorShadows_(DBManager manager, TimeDepthTableNameFormatter formatter,string tableName)
        {
            tracer_.Info("Started treating protector shadows");

            var builder = manager.QueryBuilder;

            // These eleven columns are all that TreatShadow_ and TreatLog_ can read from a row.
            // Any further column either method needs must be added here as well.
            IColumn[] columns = {
                builder.ColumnName(FileEventsProperties.Event.ToString()),
                builder.ColumnName(FileEventsProperties.AdditionalData.ToString()),
                builder.ColumnName(FileEventsProperties.DateTime.ToString()),
                builder.ColumnName(FileEventsProperties.ShadowKey.ToString()),
                builder.ColumnName(FileEventsProperties.RepositoryFileId.ToString()),
                builder.ColumnName(FileEventsProperties.ShadowIV.ToString()),
                builder.ColumnName(FileEventsProperties.ShadowFlags.ToString()),
                builder.ColumnName(FileEventsProperties.ShadowRepositoryFileName.ToString()),
                builder.ColumnName(FileEventsProperties.ShadowRepositoryFilePath.ToString()),
                builder.ColumnName(FileEventsProperties.ShadowRepositoryId.ToString()),
                builder.ColumnName(FileEventsProperties.ShadowSize.ToString())
            };

            var mainlogSelect = builder.Select(columns, new IFromClause[] { builder.FromClause(tableName) },
                builder.UnaryPred(UnOperators.Not, builder.UnaryPred(UnOperators.IsNull, builder.ColumnName(FileEventsProperties.ShadowRepositoryId.ToString()))), null, null);
            // The resulting rows are iterated once. Each row gets one shadow insert followed by
            // one event update.
            var mainlogReader = manager.Select(mainlogSelect);

            foreach (DataRow row in mainlogReader.Rows)
            {
                // The shadow is inserted first because TreatLog_ embeds its new uid. Exceptions
                // are not caught here, so a failing row stops the loop and later rows are left
                // untreated.
                string shadowUid = TreatShadow_(manager, formatter, row);
                TreatLog_(manager, formatter, row, tableName, shadowUid);
            }
        }

        /// <summary>
        /// Writes incident data referencing the shadow uid into the AdditionalData of the matching
        /// row in the formatted Events table.
        /// </summary>
        private void TreatLog_(DBManager manager, ITableNameFormatter formatter, DataRow row, string tableName,string shadowUid)
        {
            // Convert.ToInt32 on a DBNull Event value throws InvalidCastException. A DBNull
            // AdditionalData becomes an empty string, and the incident data is built from the
            // event type, that text and the shadow uid.
            string incidentData = EventUtils.GetIncidentData((Event.Types) Convert.ToInt32(row[FileEventsProperties.Event.ToString()]),
                Convert.ToString(row[FileEventsProperties.AdditionalData.ToString()]),shadowUid);

            var builder = manager.QueryBuilder;
            // The target event is matched on RepositoryFileId (as a string) plus DateTime (as its value)
            // from the source row. If the event was not already copied into the events table,
            // nothing matches and the update changes no rows. If several events share both values,
            // they all receive the same incident data.
            IUpdate updateLog = builder.UpdateFromValues(formatter.GetFormattedTableName(LogTables.Events.ToString()),
                new IColumnAssignment[] { builder.ColumnAssignment(InspectorEventsProperties.AdditionalData.ToString(), builder.Value(incidentData)) },
                PredicateUtils.CombinePredicates(builder,
                    PredicateUtils.CreateEqualsPredicate(builder, FileEventsProperties.RepositoryFileId.ToString(),
                    Convert.ToString(row[FileEventsProperties.RepositoryFileId.ToString()])),
                    PredicateUtils.CreateEqualsPredicate(builder, FileEventsProperties.DateTime.ToString(),
                    row[FileEventsProperties.DateTime.ToString()]), BinOperators.And));

            // The number of affected rows is not checked, so zero matches passes silently.
            manager.Update(updateLog);
        }

        /// <summary>
        /// Inserts one shadowdata row describing the event's shadow file and returns the uid it
        /// generated. Encryption and compression settings come from ShadowFlags.
        /// </summary>
        private string TreatShadow_(DBManager manager, ITableNameFormatter formatter, DataRow row)
        {
            var builder = manager.QueryBuilder;
            // A fresh uid is obtained through this same manager for every row, so two events never
            // share a shadow record here.
            string uid = ShadowDataDbHandler.GetNewGuid(manager);

            // These defaults stay when neither flag is set. With flags of 0, the row stores
            // EncryptionAlgorithm "-1", CompressionAlgorithm "0", the shared dummy key and an
            // empty IV. Both algorithm values are written as strings.
            string guardFlag = Convert.ToString(-1);
            string zipFlag = Convert.ToString(0);
            string key = dummyKey_;
            string iv = string.Empty;

            // Convert.ToInt64 on a DBNull ShadowFlags value throws InvalidCastException and aborts
            // the whole table's loop.
            var flags = (Event.FileShadowDataFlags)Convert.ToInt64(row[FileEventsProperties.ShadowFlags.ToString()]);

            // Each bit is tested on its own. Encrypted combined with Compressed therefore stores
            // "1" for both algorithm columns, while Compressed alone stores "-1" and "1".
            if ((flags & Event.FileShadowDataFlags.Encrypted) == Event.FileShadowDataFlags.Encrypted)
            {
                guardFlag = Convert.ToString(1);
                key = Convert.ToString(row[FileEventsProperties.ShadowKey.ToString()]);
                // The source key is base64 text that is decoded, RSA-encrypted with PKCS#1 v1.5,
                // and base64-encoded again. Invalid base64 throws FormatException. A decoded key
                // longer than the modulus size minus 11 bytes (245 bytes for a 2048-bit key) makes
                // Encrypt throw CryptographicException.
                key = System.Convert.ToBase64String(
                    rsaCryptor_.Encrypt(System.Convert.FromBase64String(key), false));
                // The IV is copied as stored, without encryption.
                iv = Convert.ToString(row[FileEventsProperties.ShadowIV.ToString()]);
            }

            if ((flags & Event.FileShadowDataFlags.Compressed) == Event.FileShadowDataFlags.Compressed)
            {
                zipFlag = Convert.ToString(1);
            }

            // The twelve columns and values correspond by position. DataStart is fixed at 0,
            // Status is Completed, and DataSize, repository path, id and file name come straight
            // from the source row.
            IInsert insertCmd = builder.InsertFromValues(formatter.GetFormattedTableName("shadowdata"),
                new IColumnName[] {
                    builder.ColumnName("ShadowUID"),
                    builder.ColumnName("RepositoryPath"),
                    builder.ColumnName("RepositoryGuid"),
                    builder.ColumnName("Name"),
                    builder.ColumnName("Status"),
                    builder.ColumnName("EncryptionAlgorithm"),
                    builder.ColumnName("CompressionAlgorithm"),
                    builder.ColumnName("EncryptionKey"),
                    builder.ColumnName("EncryptionIV"),
                    builder.ColumnName("DataStart"),
                    builder.ColumnName("DataSize"),
                    builder.ColumnName("TimeStamp")
                },
                new IValue[] {
                    builder.Value(uid),
                    builder.Value(row[FileEventsProperties.ShadowRepositoryFilePath.ToString()]),
                    builder.Value(row[FileEventsProperties.ShadowRepositoryId.ToString()]),
                    builder.Value(row[FileEventsProperties.ShadowRepositoryFileName.ToString()]),
                    builder.Value(Convert.ToInt32(ShadowArrivalStatus.Completed)),
                    builder.Value(guardFlag),
                    builder.Value(zipFlag),
                    builder.Value(key),
                    builder.Value(iv),
                    builder.Value(0),
                    builder.Value(row[FileEventsProperties.ShadowSize.ToString()]),
                    builder.Value(DateTime.UtcNow)
                });
            // TimeStamp holds the moment of this insert in UTC, not the event's DateTime.
            manager.Insert(insertCmd);

            // This uid is the only link between the new shadowdata row and the Events row that
            // TreatLog_ updates.
            return uid;
        }
    }
}
