/*
 * Extends the base not-encrypted-machines report with computers from the ErasProfiles table, but
 * only when the ERAS licensing feature is enabled. GetReportDataSet_ starts from the base
 * dataset's "Machines" table. ProcessErasClients_ then queries ErasProfiles left-joined to
 * computers and marks a row encrypted if any BitLocker drive is encrypted or any trusted drive has
 * locking enabled. Only rows whose state equals selectEncrypted_ are appended to the shared table.
 * The merged table is then sorted by domain and computer name, cut down to maxRows, and swapped
 * back into the dataset.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using Caltavex.Backend.Server.Reporting;
using Caltavex.Common;
using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Services;

namespace Caltavex.ErasIntegration
{
    public class ErasNotEncryptedMachinesReportGenerator : NotEncryptedMachinesReportGenerator
    {
        /// <summary>
        /// Resolved once in the constructor and checked on every report build to decide whether
        /// ERAS rows are added at all.
        /// </summary>
        private readonly ILicensingInfo licensingInfo_;

        public ErasNotEncryptedMachinesReportGenerator()
        {
            // The registry is fetched through DIUtils first, because the licensing service is
            // looked up from it by name.
            IServiceRegistry commonServiceRegistry =
                DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");

            licensingInfo_ = commonServiceRegistry.GetService<ILicensingInfo>("LicensingInfo");
        }

        /// <summary>
        /// Appends one row per matching ERAS computer to detailedTable, in the column order
        /// CreateNewDetailsTable_ defines: computer name, completion date, domain.
        /// </summary>
        private void ProcessErasClients_(
            DBManager dbManager,
            DataTable detailedTable,
            XmlNode containersFilter,
            XmlNode timeFilter,
            int maxRows)
        {
            IQueryBuilder qb = dbManager.QueryBuilder;

            // Prepare predicate to fetch only ERAS computers
            IPredicate erasPred = qb.BinaryPred(
                BinOperators.LogicalOr,
                qb.UnaryPred(UnOperators.NotNull, qb.UnaryPred(UnOperators.MSSQLEscapeId, qb.ColumnName(ErasProfilesTableColumns.BitLocker.ToString()))),
                qb.UnaryPred(UnOperators.NotNull, qb.UnaryPred(UnOperators.MSSQLEscapeId, qb.ColumnName(ErasProfilesTableColumns.TrustedDrivesData.ToString())))
                );

            // The UI's container and time filters are applied here, with the time filter checked
            // against the ERAS profile's LastAccessTime column.
            IPredicate filterPred = CreateUIFiltersPredicate_(dbManager.QueryBuilder, containersFilter, timeFilter, ErasProfilesTableColumns.LastAccessTime.ToString());

            // ANDing the two predicates keeps only rows that pass the UI filters and have
            // BitLocker data, trusted-drive data, or both.
            filterPred = qb.BinaryPred(BinOperators.LogicalAnd, filterPred, erasPred);

            // Because of the left join, a profile whose host name matches no AccessibleName in
            // computers still comes back, with DBNull in the computers columns.
            ISelect ppeSelect = qb.Select(
                new IColumnName[]
                {
                    qb.ColumnName(ErasProfilesTableColumns.FullHostName.ToString()),
                    qb.ColumnName(ComputersTableColumns.FullDN.ToString()),
                    qb.ColumnName(ComputersTableColumns.AccessibleName.ToString()),
                    qb.ColumnName(ErasProfilesTableColumns.BitLocker.ToString()),
                    qb.ColumnName(ErasProfilesTableColumns.TrustedDrivesData.ToString())
                    // note that we don't fetch the last access time column; the
                    // last date of each row is set to MinValue below
                },
                new IFromJoin[]
                {
                    qb.FromClause(
                        JoinTypes.LeftJoin,
                        qb.TableName(ERAS_PROFILES_TABLE_NAME),
                        qb.TableName("computers"),
                        qb.ColumnName(ErasProfilesTableColumns.FullHostName.ToString()),
                        qb.ColumnName(ComputersTableColumns.AccessibleName.ToString())
                        )
                },
                filterPred,
                null,
                null
                );

            DataTable detailedData = ReportingUtils.SafeRunDbSelect(dbManager, ppeSelect, tracer_);
            // When nothing matches, detailedTable is left exactly as it was passed in.
            if (detailedData.Rows.Count == 0)
            {
                return;
            }

            Boolean encrypted;
            object oTrustedDriveValue;
            object oBitLockerValue;
            foreach (DataRow row in detailedData.Rows)
            {
                // first we check the bit locker data

                encrypted = false;
                oBitLockerValue = row[ErasProfilesTableColumns.BitLocker.ToString()];
                // A DBNull BitLocker column means no BitLocker data, so this check leaves the
                // computer counted as unencrypted.
                if (!(oBitLockerValue is System.DBNull))
                {
                    ErasBitLockerData bitData = new ErasBitLockerData(oBitLockerValue.ToString());

                    ICollection<ErasBitLockerData.Drive> bitDrives = bitData.GetDrives();
                    foreach (ErasBitLockerData.Drive bitDrive in bitDrives)
                    {
                        try
                        {
                            // One encrypted drive is enough to call the whole computer encrypted,
                            // so the loop stops at the first one.
                            if (bitDrive.Encrypted)
                            {
                                encrypted = true;
                                break;
                            }
                        }
                        catch
                        {
                            // If reading a drive's state throws, only that drive is skipped and
                            // the remaining drives are still checked.
                            continue;
                        }
                    }
                }

                // then the trusted drive

                oTrustedDriveValue = row[ErasProfilesTableColumns.TrustedDrivesData.ToString()];
                // Trusted drives are checked only when BitLocker has not already marked the
                // computer encrypted.
                if (!encrypted && !(oTrustedDriveValue is System.DBNull))
                {
                    ErasTrustedDriveData tdData = new ErasTrustedDriveData(oTrustedDriveValue.ToString());

                    ICollection<ErasTrustedDriveData.Drive> tdDrives = tdData.GetDrives();
                    foreach (ErasTrustedDriveData.Drive tdDrive in tdDrives)
                    {
                        try
                        {
                            if (tdDrive.LockingEnabled)
                            {
                                encrypted = true;
                                break;
                            }
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }

                // Let's see if we have the required encryption state.
                // Computers were already filtered by the report's OU and time filters
                // in the query; here we only keep the ones that are encrypted/not encrypted
                // depending on what was selected in the report's UI.
                if (encrypted != selectEncrypted_)
                {
                    continue;
                }

                // We are interested in this computer, so we fetch all the details for it
                // Note that the last date is MinValue since it is not fetched.
                String name = row[ComputersTableColumns.FullDN.ToString()].ToString();
                String domain = LdapUtils.ExtractDomainName(name);
                // Computers whose DN yields no domain are grouped under the not-in-domain label,
                // which also becomes their sort key later.
                if (domain == String.Empty)
                {
                    domain = notInDomainTxt_;
                }

                // DateTime.MinValue fills the completion-date column, because no date column is
                // selected by the query.
                detailedTable.Rows.Add(FixComputerName_(row[ErasProfilesTableColumns.FullHostName.ToString()].ToString()), DateTime.MinValue, domain);
            }
        }

        private const String ERAS_PROFILES_TABLE_NAME = "ErasProfiles";

        // Same as PPE's generator, these should follow the columns in erasprofiles table
        private enum ErasProfilesTableColumns
        {
            /// <summary>
            /// Each member's name becomes a SQL column name through ToString, so renaming a member
            /// changes which column the query reads.
            /// </summary>
            FullHostName,
            LastAccessTime,
            TrustedDrivesData,
            BitLocker
        }

        // Returns DataSet for report view.
        protected override DataSet GetReportDataSet_(
            DBManager dbManager,
            XmlNode containersFilter,
            XmlNode timeFilter,
            Int32 maxRows)
        {
            // First, get the PPE report
            DataSet dataset = base.GetReportDataSet_(dbManager, containersFilter, timeFilter, maxRows);

            // Without the ERAS feature, the base result is returned untouched, even if it is null.
            if (!licensingInfo_.IsFeatureEnabled(Caltavex.Common.ApplicationFeatures.ERAS.ToString()))
            {
                return dataset;
            }

            if (dataset == null)
            {
                // The base generator may return null; a fresh dataset gives the ERAS rows
                // somewhere to go.
                dataset = new DataSet("NotEncryptedMachinesReportDS");
            }

            // Reusing the base table lets PPE and ERAS rows merge into one list; otherwise a new
            // table with the same schema is built.
            DataTable detailedTable = dataset.Tables.Contains("Machines") ? dataset.Tables["Machines"] : CreateNewDetailsTable_();
            // Check if we already reached the limit of rows to fetch.
            // Don't continue fetching data in that case.
            if (detailedTable.Rows.Count >= maxRows)
            {
                // When the base rows already fill maxRows, the dataset is returned without ERAS
                // rows and without re-sorting.
                return dataset;
            }

            // Combine the PPE data rows with ours, now
            ProcessErasClients_(dbManager, detailedTable, containersFilter, timeFilter, maxRows);

            if (detailedTable.Rows.Count == 0)
            {
                // If neither source produced rows, the report's result is null rather than an
                // empty dataset.
                dataset.Dispose();
                detailedTable.Dispose();
                return null;
            }


            DataView dv = detailedTable.DefaultView;
            // Rows are sorted by domain first and then by computer name within each domain.
            dv.Sort = DataSetReportColumns.DomainName.ToString() + " ASC, " + DataSetReportColumns.ComputerName + " ASC";

            // ToTable copies the sorted rows into a new "Machines" table, which is why the view
            // and the source table can be disposed afterwards.
            DataTable dtSorted = dv.ToTable("Machines");
            dv.Dispose();

            detailedTable.Dispose();

            // Trimming happens after sorting, so the rows kept are the first ones in domain and
            // name order. For example, with maxRows 100 and 103 rows, indices 102, 101 and 100 are
            // removed. isOverMaxRows_ records that rows were dropped.
            if (dtSorted.Rows.Count > maxRows)
            {
                isOverMaxRows_ = true;

                Int32 stepsBack = dtSorted.Rows.Count;
                while (stepsBack > maxRows)
                {
                    dtSorted.Rows.RemoveAt(--stepsBack);
                }
            }

            // A DataSet cannot hold two tables with the same name, so the base table is removed
            // before the sorted one is added.
            if (dataset.Tables.Contains("Machines"))
            {
                dataset.Tables.Remove("Machines");
            }
            dataset.Tables.Add(dtSorted);

            return dataset;
        }

        private DataTable CreateNewDetailsTable_()
        {
            // same columns as the PPE report's table, so the data displays correctly
            DataTable detailedTable = new DataTable("Machines");
            // The column order must match the Rows.Add call in ProcessErasClients_, which adds
            // values by position.
            detailedTable.Columns.Add(DataSetReportColumns.ComputerName.ToString(), typeof(String));
            detailedTable.Columns.Add(DataSetReportColumns.EncryptionCompletedOn.ToString(), typeof(DateTime));
            detailedTable.Columns.Add(DataSetReportColumns.DomainName.ToString(), typeof(String));

            return detailedTable;
        }
    }
}
