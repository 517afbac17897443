/*
 * Extends the encryption status report with clients from the ErasProfiles table, but only when the
 * ERAS feature is licensed. GetReportDataSet_ takes the base report and selects filtered profiles
 * that carry BitLocker or trusted drive data. Each profile is counted once, as encrypted or not
 * encrypted, into a two-row details table. The percent column and the graph table are then rebuilt
 * from the updated counts, and the new graph table replaces any existing "EncryptionData" table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Caltavex.Backend.Server.Reporting;
using Caltavex.Common;
using Caltavex.Utils.DB;

namespace Caltavex.ErasIntegration
{
    public class ErasEncryptionStatusReportGenerator : EncryptionStatusReportGenerator
    {
        private const string ERAS_PROFILES_TABLE_NAME = "ErasProfiles";

        /// <summary>
        /// Member names become SQL column names through ToString, so renaming a member changes the
        /// column the query reads.
        /// </summary>
        private enum ErasProfilesTableColumns
        {
            FullHostName,
            LastAccessTime,
            TrustedDrivesData,
            BitLocker,
        }

        /// <summary>
        /// Resolved once in the constructor and checked on every report build to decide whether
        /// ERAS profiles are added.
        /// </summary>
        private readonly Caltavex.Utils.Licensing.ILicensingInfo licensingInfo_;

        public ErasEncryptionStatusReportGenerator()
            : base()
        {
            // The licensing service is looked up through the registry named
            // "commonServiceRegistry" rather than injected, so construction needs that registry to
            // be available.
            Caltavex.Utils.Services.IServiceRegistry serviceRegistry = Caltavex.Utils.DependencyInjection.DIUtils.GetComponent<Caltavex.Utils.Services.IServiceRegistry>(
                "commonServiceRegistry");
            licensingInfo_ = serviceRegistry.GetService<Caltavex.Utils.Licensing.ILicensingInfo>("LicensingInfo");
        }

        /// <summary>
        /// Adds ERAS profile counts on top of the counts already in detailedTable, which must hold
        /// the not-encrypted row at index 0 and the encrypted row at index 1.
        /// </summary>
        private void ProcessErasClients_(Caltavex.Utils.DB.DBManager dbManager, DataTable detailedTable, XmlNode containersFilter, XmlNode timeFilter)
        {
            var qb = dbManager.QueryBuilder;
            // Keeps only profiles with a value in either drive column; a profile with neither is
            // left out of both counts.
            var erasExpr = qb.BinaryPred(
                BinOperators.BINARY_OP_OR,
                qb.UnaryPred(
                    UnOperators.UNARY_OP_IS_NOT_NULL,
                    qb.UnaryPred(UnOperators.UNARY_OP_LOWER, qb.ColumnName(ErasProfilesTableColumns.BitLocker.ToString()))),
                qb.UnaryPred(
                    UnOperators.UNARY_OP_IS_NOT_NULL,
                    qb.UnaryPred(UnOperators.UNARY_OP_LOWER, qb.ColumnName(ErasProfilesTableColumns.TrustedDrivesData.ToString()))));

            // The caller's container and time filters are applied against the profile's
            // LastAccessTime and then ANDed with the drive-data condition.
            var wherePredicate = CreateWherePredicate_(
                dbManager.QueryBuilder, containersFilter, timeFilter,
                ErasProfilesTableColumns.LastAccessTime.ToString());
            wherePredicate = qb.BinaryPred(BinOperators.BINARY_OP_AND, wherePredicate, erasExpr);

            // The left outer join pairs each profile with a computers row where FullHostName
            // equals AccessibleName; a profile with no matching computer still yields a row.
            var select = (ISelect)qb.Select(
                new IColumnName[]
                    {
                        qb.ColumnName(ErasProfilesTableColumns.BitLocker.ToString()),
                        qb.ColumnName(ErasProfilesTableColumns.TrustedDrivesData.ToString()),
                    },
                new IFromJoin[]
                    {
                        qb.FromClause(
                            JoinTypes.JOIN_TYPE_LEFT_OUTER,
                            qb.TableName(ERAS_PROFILES_TABLE_NAME),
                            qb.TableName("computers"),
                            qb.ColumnName(ErasProfilesTableColumns.FullHostName.ToString()),
                            qb.ColumnName(ComputersTableColumns.AccessibleName.ToString())),
                    },
                wherePredicate, null, null);

            var table = ReportingUtils.SafeRunDbSelect(dbManager, select, tracer_);

            // With no matching profiles, both counters are left unchanged.
            if(table.Rows.Count == 0)
            {
                return;
            }

            // Number of profiles counted as encrypted. For example, 5 selected rows with 3
            // encrypted add 2 to the not-encrypted count and 3 to the encrypted count.
            var encrypted = 0;

            foreach(DataRow row in table.Rows)
            {
                // Set when a BitLocker drive is found encrypted, so the same profile is not
                // counted a second time from its trusted drive data.
                var opalEnabled = false;
                var bitlocker = row[ErasProfilesTableColumns.BitLocker.ToString()];
                if( !(bitlocker is DBNull))
                {
                    var data = new ErasBitLockerData(bitlocker.ToString());
                    var drives = data.GetDrives();
                    foreach(var drive in drives)
                    {
                        try
                        {
                            if(drive.Encrypted)
                            {
                                encrypted++;
                                opalEnabled = true;
                                // Stops at the first encrypted drive, so a profile counts once
                                // however many of its drives are encrypted.
                                break;
                            }
                        }
                        catch 
                        {
                            // System drive has no Encrytion Flag.
                            // No so important so just ignore it.
                        }
                    }
                }

                // Trusted drive data is checked only when BitLocker showed no encrypted drive; the
                // first trusted drive with locking enabled then counts the profile as encrypted.
                if (!opalEnabled)
                {
                    var trustedDrive = row[ErasProfilesTableColumns.TrustedDrivesData.ToString()];
                    if (!(trustedDrive is DBNull))
                    {
                        var data = new ErasTrustedDriveData(trustedDrive.ToString());
                        var drives = data.GetDrives();
                        foreach (var drive in drives)
                        {
                            try
                            {
                                if (drive.LockingEnabled)
                                {
                                    encrypted++;
                                    break;
                                }
                            }
                            catch
                            {
                                // System drive has no Locking Flag.
                                // No so important so just ignore it.
                            }
                        }
                    }
                }

            }

            // Update the counters.
            // Not Encrypted.
            detailedTable.Rows[0][(int)DataSetReportColumns.Count] = Convert.ToInt32(detailedTable.Rows[0][(int)DataSetReportColumns.Count]) + table.Rows.Count - encrypted;
            // Encrypted.
            detailedTable.Rows[1][(int)DataSetReportColumns.Count] = Convert.ToInt32(detailedTable.Rows[1][(int)DataSetReportColumns.Count]) + encrypted;
        }

        protected override DataSet GetReportDataSet_(DBManager dbManager, XmlNode containersFilter, XmlNode timeFilter)
        {
            var reportDataSet = base.GetReportDataSet_(dbManager, containersFilter, timeFilter);

            // Without the ERAS licence, the base report is returned untouched.
            if (!licensingInfo_.IsFeatureEnabled(ApplicationFeatures.ERAS.ToString()))
            {
                return reportDataSet;
            }

            // A null base result is replaced with an empty DataSet, so ERAS counts can still be
            // reported on their own.
            if (reportDataSet == null)
            {
                reportDataSet = new DataSet("EncryptionStatusReportDS");
            }

            // Reuses the base details table when it exists, so ERAS counts add to the base counts;
            // otherwise counting starts from zero.
            var detailesTable = reportDataSet.Tables.Contains("EncryptionDataDetails") ?
                reportDataSet.Tables["EncryptionDataDetails"] :
                CreateNewDetailedTable_();
            
            ProcessErasClients_(dbManager, detailesTable, containersFilter, timeFilter);
            // Percentages are computed only after the ERAS counts are merged, so they reflect the
            // combined totals.
            CalculatePercentColumn_(ref detailesTable);

            // The old graph table is removed before a new one is built from the updated details,
            // because DataSet rejects two tables with the same name.
            if (reportDataSet.Tables.Contains("EncryptionData"))
            {
                reportDataSet.Tables.Remove("EncryptionData");
            }

            reportDataSet.Tables.Add(GetReportGraphTable_(detailesTable));

            return reportDataSet;
        }

        private DataTable CreateNewDetailedTable_()
        {
            DataTable newTable = new DataTable("EncryptionDataDetails");

            newTable.Columns.Add(DataSetReportColumns.Status.ToString(), typeof(string));
            newTable.Columns.Add(DataSetReportColumns.Count.ToString(), typeof(int));

            // Row order matters: ProcessErasClients_ writes the not-encrypted count to row 0 and
            // the encrypted count to row 1.
            newTable.Rows.Add(notEncryptedText_, 0);
            newTable.Rows.Add(encryptedText_, 0);

            return newTable;
        }
    }
}
