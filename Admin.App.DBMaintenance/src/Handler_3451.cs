/*
 * Carries a database and its server configuration up to handler version 3451. UpgradeSchema runs a
 * fixed sequence of steps, and each step opens its own pooled DB manager from dbInfo_. The
 * sequence recomputes policy definition revisions from their latest items, deletes the items of
 * three predefined definitions, runs the inherited upgrade scripts, merges a new section into the
 * server XML file, rebuilds the built-in reports, retags customizable reports and removes matching
 * known-application items. The revision step and the known-application step log their failures as
 * warnings and let the upgrade go on. Every other failure ends as an SOperationAbortedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;

using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server.Reporting;
using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Reporting;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Xml;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex
{
    /// <summary>
    /// Handles only the schema upgrade for this version and reports that it has no backup file
    /// version of its own.
    /// </summary>
    public class Handler_3451 : BaseVersionHandler
    {
        #region Constants

        private const int Handler_Version = 3451;

        #endregion

        #region c'tor

        public Handler_3451()
            : base(Handler_Version)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns false with version set to -1, which tells callers that this handler has no
        /// backup file format.
        /// </summary>
        public override bool GetBackupFileVersion(out int version)
        {
            version = -1;
            return false;
        }

        /// <summary>
        /// Upgrades the schema of the current machine database.
        /// </summary>
        public override bool UpgradeSchema(ServiceTypes runningServices, bool validateConcurrency)
        {
            try
            {
                tracer_.Info("{0} UpgradeSchema.", version_.ToString());

                // The concurrency check is optional and is made against ServiceTypes.Server with
                // the services that are currently running.
                if (validateConcurrency)
                {
                    CheckConcurrency_(ServiceTypes.Server, runningServices);
                }

                // Runs before ClearPreDefinedDefinitions_, so revisions are computed from
                // definition items before the three predefined definitions lose theirs.
                ValidateDefinitionRevisionsState_();

                ClearPreDefinedDefinitions_();

                ExecuteUpgradeScripts_();

                UpgradeServerXmlConfigFile_();

                UpgradeReports_();

                UpgradeKnownApplications_();
            }
            catch (Exception exc)
            {
                // The type test is exact, so an SOperationAbortedException passes through
                // unchanged. Any other exception, including a subclass of it, is wrapped with the
                // unable-to-alter-schema error.
                if (exc.GetType().Equals(typeof(SOperationAbortedException)))
                {
                    throw;
                }
                throw new SOperationAbortedException(exc,
                    Caltavex.Utils.Exceptions.Errors.DB_ManagerError_UnableToAlterSchema,
                    new Object[] { });
            }

            return true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Built-in reports are deleted and re-inserted before custom reports are changed.
        /// </summary>
        private void UpgradeReports_()
        {
            tracer_.Info("Upgrade Reports - add attribute for supported export formats.");       

            DeleteBuiltInReports_();
            tracer_.Info("Insert Built-in reports");
            // InsertNewBuiltinReports_ receives an ArrayList copy of all twenty names in
            // CurrentBuiltinReports_, not the static array itself.
            InsertNewBuiltinReports_(new ArrayList(CurrentBuiltinReports_));

            UpgradeCustomReports_();
        }


        /// <summary>
        /// Sets the export formats of each report whose GeneratorId starts with "Customizable" to a
        /// one-element array holding a single ReportExportFormats name. Each report is saved under
        /// its own lock.
        /// </summary>
        private void UpgradeCustomReports_()
        {
            tracer_.Info("Upgrade custom reports");
            using (IDBManagerFactory dbMngFact = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer_, dbInfo_)))
            {
                using (DBReportDataSource rptDataSource = new DBReportDataSource(tracer_, dbMngFact))
                {
                    foreach (ProtectorReport report in rptDataSource.GetAllReports(true))
                        {
                        // StartsWith is called without a comparison argument, so the match is
                        // case-sensitive and culture-sensitive.
                        if (report.GeneratorId.StartsWith("Customizable"))
                        {
                            report.ExportFormats = new string[]{ReportExportFormats.Excel.ToString()};

                            // Takes the lock with the value 600. The returned id is opaque (typed
                            // object) and must be passed to both SaveReport and ReleaseReportLock.
                            object reportLockId = rptDataSource.AcquireReportLock(report.ID, 600);
                            rptDataSource.SaveReport(report, reportLockId, true);
                            rptDataSource.ReleaseReportLock(report.ID, reportLockId);
                        }
                    }
                }
            }
        }

        /// <summary>Delete the built in reports.</summary>
        private void DeleteBuiltInReports_()
        {
            tracer_.Info("Delete existing built-in reports");

            using (IDBManagerFactory dbManFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer_, dbInfo_)))
            {
                using (DBManager dbMan = dbManFactory.AcquireConnectedDBManager())
                {
                    IQueryBuilder queryBuilder = dbMan.QueryBuilder;
                    // Builds a DELETE on reports that removes every row whose Id column equals 0.
                    // The column name comes from DBReportDataSource.ReportsTableColumns.Id.
                    IDeleteWhere deleteWhereStatement = queryBuilder.DeleteWhere("reports",
                                                                                 queryBuilder.BinaryPred(BinOperators.Equal,
                                                                                                         queryBuilder.ColumnName(DBReportDataSource.ReportsTableColumns.Id.ToString()),
                                                                                                         queryBuilder.Value(0)));
                    try
                    {
                        dbMan.Delete(deleteWhereStatement);
                    }
                    catch (Exception exc)
                    {
                        // The failure is logged and rethrown, so UpgradeSchema turns it into an
                        // SOperationAbortedException. The finally block still returns the manager
                        // to the factory.
                        tracer_.Error(exc, "Failed to delete built-in reports");
                        throw;
                    }
                    finally
                    {
                        dbManFactory.ReleaseDBManager(dbMan);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every definitionitems row whose DefId is one of three fixed values, using a
        /// single DELETE with an IN set. The query uses only these ids.
        /// </summary>
        private void ClearPreDefinedDefinitions_()
        {
            tracer_.Info("Delete the contents of the FileTypes, Channels and SearchProviders Definitions");
            using (IDBManagerFactory dbManFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer_, dbInfo_)))
            {
                using (DBManager dbMan = dbManFactory.AcquireConnectedDBManager())
                {
                    IQueryBuilder queryBuilder = dbMan.QueryBuilder;

                    List<IValue> defsValues = new List<IValue>();
                    // The values are unsigned 64-bit literals, which matches the ulong DefId read
                    // back in ProcessRevisionSelectionResults_.
                    defsValues.Add(queryBuilder.Value(0x40000002UL));
                    defsValues.Add(queryBuilder.Value(0x40000008UL));
                    defsValues.Add(queryBuilder.Value(0x4000000AUL));

                    IDeleteWhere deleteStatement = queryBuilder.DeleteWhere("definitionitems",
                                                                            queryBuilder.BinaryPred(BinOperators.In,
                                                                                                    queryBuilder.ColumnName("DefId"),
                                                                                                    queryBuilder.Set(defsValues)));
                    try
                    {
                        dbMan.Delete(deleteStatement);
                    }
                    catch (Exception exc)
                    {
                        // Unlike the revision step, this failure is not skipped: it is rethrown
                        // and aborts the whole upgrade.
                        tracer_.Error(exc, "Failed to delete contents of FileTypes Definition");
                        throw;
                    }
                    finally
                    {
                        dbManFactory.ReleaseDBManager(dbMan);
                    }
                }
            }
        }

        /// <summary>
        /// Finds each non-archived definition whose revision is not above the revision of one of
        /// its latest items, and sets it to the highest such item revision. Any exception,
        /// including a failed select or a bad column value, is logged as a warning and the whole
        /// step is skipped.
        /// </summary>
        private void ValidateDefinitionRevisionsState_()
        {
            tracer_.Info("Validate Definition revisions");
            try
            {
                // The server DB configuration is open only for the span of this block and is
                // disposed at its end. Its value is not used here.
                using (GetDBConfig_(Configuration.Server))
                {
                    using (IDBManagerFactory dbManFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer_, dbInfo_)))
                    {
                        using (DBManager dbMan = dbManFactory.AcquireConnectedDBManager())
                        {
                            IQueryBuilder queryBuilder = dbMan.QueryBuilder;
                            ISelect selectStatement = GenerateInvalidRevisionsSelect_(queryBuilder);
                            // Keyed by definition id, so a definition with several matching items
                            // gets one update carrying the largest item revision.
                            Dictionary<ulong, uint> defIdToRev = new Dictionary<ulong, uint>();
                            using (DataTable table = dbMan.Select(selectStatement))
                            {
                                ProcessRevisionSelectionResults_(defIdToRev, table);
                            }

                            // All updates run on the same connected manager. A failing update is
                            // caught inside UpdateRevision_ and does not stop the loop.
                            foreach (KeyValuePair<ulong, uint> pair in defIdToRev)
                            {
                                UpdateRevision_(pair.Key, pair.Value, dbMan);
                            }
                            dbManFactory.ReleaseDBManager(dbMan);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Made as a warning because if policies defintions table does not exists or not populated as expected - launching this code 
                // is going to throw and exception
                tracer_.Warning(exc, "Failed to set valid revision for definitions - skipping");
            }
        }

        /// <summary>
        /// Sets Revision to defRev on the policydefinitions row with this Id and Archived = 0, so
        /// archived rows with the same Id are left alone. Errors are logged as warnings so that the
        /// caller's loop carries on.
        /// </summary>
        private void UpdateRevision_(ulong defId, uint defRev, DBManager dbManager)
        {
            try
            {
                IQueryBuilder queryBuilder = dbManager.QueryBuilder;
                tracer_.Info("Setting the revision for Definition {0} to {1}", defId, defRev);
                IUpdateFromValues updateStatement = queryBuilder.UpdateFromValues(
                    "policydefinitions",
                    new IColumnAssignment[] { queryBuilder.ColumnAssignment("Revision", queryBuilder.Value(defRev)) },
                    PredicateUtils.CombinePredicates(queryBuilder, BinOperators.And, new IPredicate[] {
                        queryBuilder.BinaryPred(BinOperators.Equal, queryBuilder.ColumnName("Id"), queryBuilder.Value(defId)),
                        queryBuilder.BinaryPred(BinOperators.Equal, queryBuilder.ColumnName("Archived"), queryBuilder.Value(0))
                        })
                );
                dbManager.Update(updateStatement);
            }
            catch (Exception exc)
            {
                tracer_.Warning(exc, "Failed to set revision {0} for Definition {1} - skipping", defRev, defId);
            }
        }

        /// <summary>
        /// Folds the rows of the select into defIdToRev, keeping the maximum ItemRev for each
        /// definition. Example: rows (DefId 7, ItemRev 3) and (DefId 7, ItemRev 5) give 7 → 5 in
        /// either order. The first row adds the key and the second replaces 3 with Math.Max(3, 5).
        /// </summary>
        private void ProcessRevisionSelectionResults_(Dictionary<ulong, uint> defIdToRev, DataTable defTable)
        {
            ulong defId;
            string defName;
            uint defRev;
            ulong itemId;
            uint itemRev;
            uint maxRev;
            foreach (DataRow row in defTable.Rows)
            {
                // Convert.ToUInt64 and Convert.ToUInt32 throw on DBNull or negative values. Such
                // an exception leaves this method and is caught as a warning by
                // ValidateDefinitionRevisionsState_.
                defId = Convert.ToUInt64(row["DefId"]);
                defName = Convert.ToString(row["DefName"]);
                defRev = Convert.ToUInt32(row["DefRev"]);
                itemId = Convert.ToUInt64(row["ItemId"]);
                itemRev = Convert.ToUInt32(row["ItemRev"]);
                // Logged once per row, so a definition appears once for each matching item.
                tracer_.Info("Definition with name {0} and Id {1} has revision {2} but its item with Id {3} has revision {4}", defName, defId, defRev, itemId, itemRev);
                if (defIdToRev.TryGetValue(defId, out maxRev))
                {
                    defIdToRev[defId] = Math.Max(maxRev, itemRev);
                }
                else
                {
                    defIdToRev.Add(defId, itemRev);
                }
            }
        }

        /// <summary>
        /// Builds an implicit join of policydefinitions (Def) and definitionitems (Item) on Def.Id
        /// = Item.DefId. It keeps non-archived definitions, items with Last = 1, and pairs where
        /// the definition revision is less than or equal to the item revision. Example: a
        /// definition at revision 4 whose last item is at revision 4 is selected; one at revision 5
        /// is not.
        /// </summary>
        private static ISelect GenerateInvalidRevisionsSelect_(IQueryBuilder builder)
        {
            ISelect selectStatement = builder.Select(
                        new IColumn[]
                        { 
                            builder.ColumnName("Def.Id", "DefId"), 
                            builder.ColumnName("Def.Name", "DefName"),
                            builder.ColumnName("Def.Revision", "DefRev"),  
                            builder.ColumnName("Item.Id", "ItemId"),  
                            builder.ColumnName("Item.Revision", "ItemRev") 
                        },
                        new IFromClause[]
                        { 
                            builder.FromClause("policydefinitions", "Def"),
                            builder.FromClause("definitionitems", "Item")
                        },
                        PredicateUtils.CombinePredicates(builder, BinOperators.And, new IPredicate[]{
                            builder.BinaryPred(BinOperators.Equal, builder.ColumnName("Def.Id"), builder.ColumnName("Item.DefId")),
                            builder.BinaryPred(BinOperators.Equal, builder.ColumnName("Def.Archived"), builder.Value(0)),
                            builder.BinaryPred(BinOperators.Equal, builder.ColumnName("Item.Last"), builder.Value(1)),
                            builder.BinaryPred(BinOperators.LesserOrEqual, builder.ColumnName("Def.Revision"), builder.ColumnName("Item.Revision"))
                        })
                    );
            return selectStatement;
        }

        /// <summary>
        /// Merges the domainSynchronizer section from the new template into the existing server
        /// config file. The live file is first copied to a .bac file and loaded from that copy. The
        /// copy and the load run outside the try, so a missing or unparsable file reaches
        /// UpgradeSchema without the fallback.
        /// </summary>
        private void UpgradeServerXmlConfigFile_()
        {
            tracer_.Info(">> UpgradeServerXmlConfigFile");
            String backupFileName = ManagementServerConstants.ServerConfigurationFile + ".bac";
            File.Copy(ManagementServerConstants.ServerConfigurationFile, backupFileName, true);
            XmlDocument oldConfigXmlDoc = new XmlDocument();
            oldConfigXmlDoc.Load(backupFileName);
            try
            {
                // The domainSynchronizer section is merged into the old document, which is then
                // saved back to the live config file.
                XmlDocument xmlConfigDoc_New = GetXmlDocConfiguration_(Configuration.ServerXml);
                // add Domain Synchronizer Configuration section
                ConfigurationXmlUtils.AddConfigurationSection(xmlConfigDoc_New, oldConfigXmlDoc, "domainSynchronizer");
                oldConfigXmlDoc.Save(ManagementServerConstants.ServerConfigurationFile);
            }

            catch (Exception exc)
            {
                // On any failure other than an exact SOperationAbortedException, the live file is
                // kept as a .old copy and replaced by the unmodified new template, so the old
                // settings are not carried over.
                if (exc.GetType().Equals(typeof(SOperationAbortedException)))
                {
                    throw;
                }
                tracer_.Error(exc);
                tracer_.Info("Failed to replace serverconfig.xml. using new config file, old file will be saved as serverconfig.xml.old");
                try
                {
                    // A ".old" file that is already there is overwritten.
                    System.IO.File.Copy(ManagementServerConstants.ServerConfigurationFile, ManagementServerConstants.ServerConfigurationFile + ".old", true);

                    XmlDocument xmlConfigDoc_New = GetXmlDocConfiguration_(Configuration.ServerXml);
                    xmlConfigDoc_New.Save(ManagementServerConstants.ServerConfigurationFile);
                }
                catch
                {
                    throw;
                }
            }
            finally
            {
                // The .bac copy is removed on every path, whether the merge succeeded or the
                // fallback ran.
                if (File.Exists(backupFileName))
                {
                    File.Delete(backupFileName);
                }
            }

            tracer_.Info("<< UpgradeServerXmlConfigFile");
        }

        /// <summary>
        /// Deletes definitionitems rows whose Value column matches a LIKE predicate built by
        /// PredicateUtils.CreateLikePredicate for one application name.
        /// </summary>
        private void UpgradeKnownApplications_()
        {
            tracer_.Info("Remove Lotus Notes from known applications");
            try
            {
                using (GetDBConfig_(Configuration.Server))
                {
                    using (IDBManagerFactory dbManFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer_, dbInfo_)))
                    {
                        using (DBManager dbMan = dbManFactory.AcquireConnectedDBManager())
                        {
                            IQueryBuilder queryBuilder = dbMan.QueryBuilder;

                            IDeleteWhere deleteStatement = queryBuilder.DeleteWhere("definitionitems",
                                                                                    PredicateUtils.CreateLikePredicate(queryBuilder, "Value", "Lotus Notes"));

                            try
                            {
                                dbMan.Delete(deleteStatement);
                            }
                            catch (Exception exc)
                            {
                                // Logged as an error and rethrown into the outer catch, which
                                // downgrades it to a warning. The failure appears twice in the
                                // trace and the upgrade still continues.
                                tracer_.Error(exc, "Failed to delete Lotus Notes Definition");
                                throw;
                            }
                            finally
                            {
                                dbManFactory.ReleaseDBManager(dbMan);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // We don't want to fail the upgrade just because we didn't manage to delete a definition
                tracer_.Warning(exc, "Failed to remove lotus notes from known applications - skipping");
            }
        }

        #endregion

        #region Private fields

        // The list of built in reports names (Should be updated on each version change)
        private static readonly string[] CurrentBuiltinReports_ =
                                         {"NotServedMachines",
					                      "DeploymentStatus",
					                      "PoliciesDistribution",
					                      "DeviceInventory",
					                      "SecurityIncidentTypes",
					                      "SecurityIncidentTypesFile",
					                      "SecurityIncidentsCausers",
					                      "SecurityIncidentsCausersFiles",
					                      "SecurityIncidentsUsersWatch",
					                      "SecurityIncidentsFilesUsersWatch",
					                      "InspectorDataClassified",
					                      "CustomizableAdministrativeLogs",
					                      "CustomizableAllLogs",
					                      "CustomizableDataLogs",
					                      "CustomizableHardDiskLogs",
					                      "CustomizablePortLogs",
					                      "CustomizableServerLogs",
					                      "NotEncryptedMachines",
					                      "EncryptionStatus",
					                      "SilentMachines"
					                     };

        #endregion

        #region Localization

        /// <summary>
        /// Holds only resource key constants. Being abstract, it cannot be instantiated directly.
        /// </summary>
        public abstract class Strings3451
        {
            #region Resource name

            public const string LegacyFTPApplicationGroupName = "Legacy_FTP_Clients_Application_Group_Name";

            public const string FTPApplicationGroupName = "FTP_Clients_Application_Group_Name";
            public const string LocalizerResourceName = "Caltavex.Common.Policy.PolicyEntitiesLocalizer.Strings";

            #endregion Resource name
        }

        #endregion
    }
}
