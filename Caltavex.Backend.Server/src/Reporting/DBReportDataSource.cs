/*
 * Stores report definitions in the "reports" database table and implements the report data source
 * contract on top of the DB utility layer: inserting, reading, listing, saving, renaming, deleting
 * and locking reports. Every call reaches the database through a DBManager from the injected
 * factory. The method either acquires and releases that manager itself or receives it from the
 * caller as an opaque context, usually the manager returned by AcquireReportLock. A report's
 * ToString() output goes into the Metadata column while its filter goes into its own Filter
 * column, so writers empty the filter XML before serializing and readers put the filter back after
 * rebuilding. The Mutable column tells user reports (1) from built-in ones (0), and save, rename
 * and delete refuse to change built-in rows. Replacing a report that holds a wanted name takes
 * that report's named database lock, deletes the report while holding the lock, and then releases
 * the lock.
 */
using System;
using System.Collections;
using System.Data;
using Caltavex.Common.Reporting;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;


namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>
    /// Holds the manager factory and the query fragments built at construction; it owns the
    /// factory, since Dispose disposes it.
    /// </summary>
    public class DBReportDataSource : IReportDataSource, IDisposable, Caltavex.Common.Authentication.IInternalIdUpdatable
    {
        /// <summary>
        /// Column names of the reports table, taken from the member names through ToString(). The
        /// numeric order also gives column positions in _allReportColumns, so rows read through
        /// that list are indexed by these values: 0 is Id, 1 is Name, 3 is Metadata, 4 is Filter.
        /// </summary>
        public enum ReportsTableColumns
        {
            Id = 0,
            Name,
            GeneratorId,
            Metadata,
            Filter,
            Mutable,
            LastViewed
        }

        /// <summary>
        /// Table name used by every from-clause, insert, update and delete in this class.
        /// </summary>
        public const string ReportsTableName = "reports";
        /// <summary>
        /// Seven, one for each member above; used only as the starting capacity of the assignment
        /// lists built for updates.
        /// </summary>
        public static readonly int ReportsTableColumnsCount = Enum.GetNames(typeof(ReportsTableColumns)).Length;

        /// <summary>
        /// Source of every DBManager used here; Dispose disposes it, so this instance owns it after
        /// construction.
        /// </summary>
        private IDBManagerFactory _dbMgrFactory;
        private Tracer _tracer;
        
        /// <summary>
        /// These fragments are built once in _InitQueryComponents and reused by every select.
        /// </summary>
        private IFromClause[] _fromReports;
        /// <summary>
        /// Single Mutable column, read by IsBuiltInReport at row position 0.
        /// </summary>
        private IList _mutableColumn;
        /// <summary>
        /// Id then Mutable, read by IsNameUsed at row positions 0 and 1.
        /// </summary>
        private IList _idMutableColumn;
        /// <summary>
        /// All seven columns in enum order, so row positions match ReportsTableColumns values.
        /// </summary>
        private IList _allReportColumns;
 
        /// <summary>
        /// Both arguments are required. Building the query fragments needs a connected manager, so
        /// if the factory cannot supply one, the constructor throws.
        /// </summary>
        public DBReportDataSource(Tracer tracer, IDBManagerFactory factory)
        {
            if (null == tracer)
            {
                throw new ArgumentNullException("tracer");
            }

            if (null == factory)
            {
                throw new ArgumentNullException("factory");
            }

            _tracer = tracer;
            _dbMgrFactory = factory;
            _InitQueryComponents();
        }

        #region IReportDataSource implementation

        /// <see cref="Caltavex.Common.Reporting.IReportDataSource.InsertReport"/>
        public object InsertReport(ProtectorReport report)
        {
            // Inserts the report as a new row in one serializable transaction and returns the id
            // it was stored under. That id is the report's own ID when set, otherwise a fresh id
            // from _GenerateNewId. The row is written from the copy made by CreateReport, and
            // IsMutable is stored as that copy carries it.
            DBManager dbMgr = null;

            try
            {
                // Thrown inside the outer try so it passes the rethrow clause below unchanged
                // instead of being wrapped.
                if (report == null)
                {
                    throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Received NULL argument {0}", "report");
                }

                dbMgr = _dbMgrFactory.AcquireConnectedDBManager();

                try
                {
                    // A null ID gets a new 32-character id from _GenerateNewId, which queries the
                    // table through its own managers.
                    object reportId = report.ID ?? _GenerateNewId();
                    ProtectorReport reportToSave = ProtectorReport.CreateReport(report, reportId);
                    _tracer.Info("Insert Report {0}, with ID {1}", report.Name, reportId);
                    
                    // The filter is kept aside and the copy's filter XML emptied before ToString()
                    // below. The Metadata value is therefore produced from a copy with an empty
                    // filter XML, and the filter text is written only to the Filter column.
                    string filter = reportToSave.Filter;
                    reportToSave.FilterXml.InnerXml = string.Empty;

                    dbMgr.StartTransaction(IsolationLevel.Serializable);

                    IQueryBuilder qb = dbMgr.QueryBuilder;
                    // Column and value arrays are paired by position, in the same order as
                    // ReportsTableColumns.
                    IInsert insert = qb.InsertFromValues(ReportsTableName, new IColumnName[] { qb.ColumnName(ReportsTableColumns.Id.ToString()), qb.ColumnName(ReportsTableColumns.Name.ToString()),
                        qb.ColumnName(ReportsTableColumns.GeneratorId.ToString()), qb.ColumnName(ReportsTableColumns.Metadata.ToString()),
                        qb.ColumnName(ReportsTableColumns.Filter.ToString()), qb.ColumnName(ReportsTableColumns.Mutable.ToString()),
                        qb.ColumnName(ReportsTableColumns.LastViewed.ToString()) },
                        new IExpression[] { qb.Value(reportToSave.ID), qb.Value(reportToSave.Name), qb.Value(reportToSave.GeneratorId), qb.Value(reportToSave.ToString()),
                        qb.Value(filter), qb.Value(reportToSave.IsMutable),
                        qb.Value(reportToSave.LastViewed) });

                    dbMgr.Insert(insert);

                    dbMgr.Commit();

                    return reportId;
                }
                catch (Exception)
                {
                    // Any failure after the transaction starts rolls it back and rethrows. The
                    // outer clauses then pass SOperationAbortedException through and wrap anything
                    // else as ERR_SERVER_INTERNAL.
                    dbMgr.Rollback();
                    throw;
                }
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _tracer.Error(ex, "InsertReport failed");
                throw SOperationAbortedException.FromException(ex, Errors.ERR_SERVER_INTERNAL);
            }
            finally
            {
                // The manager is handed back on every path, success or failure.
                _dbMgrFactory.ReleaseDBManager(dbMgr);
            }
        }

        /// <see cref="Caltavex.Common.Reporting.IReportDataSource.DeleteAllReports"/>
        public void DeleteAllReports()
        {
            DBManager dbMgr = null;

            try
            {
                // Removes every row, built-in reports included, with one delete that has no
                // predicate and runs outside any explicit transaction.
                dbMgr = _dbMgrFactory.AcquireConnectedDBManager();

                IQueryBuilder qb = dbMgr.QueryBuilder;
                IDelete od = qb.DeleteWhere(ReportsTableName, null);
                dbMgr.Delete(od);
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _tracer.Error(ex, "DeleteAllReports failed");
                throw SOperationAbortedException.FromException(ex, Errors.ERR_SERVER_INTERNAL);
            }
            finally
            {
                _dbMgrFactory.ReleaseDBManager(dbMgr);
            }
        }

        /// <see cref="System.IDisposable.Dispose"/>
        public void Dispose()
        {
            // Disposes the factory given to the constructor; methods draw their managers from it,
            // so the instance is not usable afterwards.
            _dbMgrFactory.Dispose();
        }

        /// <see cref="Caltavex.Common.Reporting.IReportDataSource.GetReport"/>
        public ProtectorReport GetReport(object reportId)
        {
            DBManager dbMgr = null;

            try
            {
                // Supplies its own manager, runs the context overload on it and returns the
                // manager afterwards. Query errors arrive already wrapped by that overload.
                dbMgr = _dbMgrFactory.AcquireConnectedDBManager();
                return GetReport(reportId, dbMgr);
            }
            finally
            {
                _ReleaseDBManager(dbMgr);
            }
        }

        /// <see cref="Caltavex.Common.Reporting.IReportDataSource.GetReport"/>
        public ProtectorReport GetReport(object reportId, object context)
        {
            // Reads one report by id through the caller's manager, which is not released here
            // because the caller owns it.
            DBManager dbMgr = null;

            try
            {
                if (reportId == null)
                {
                    throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Received NULL argument {0}", "reportId");
                }

                if (context == null)
                {
                    throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Received NULL argument {0}", "context");
                }

                // The context must be a DBManager, such as the one AcquireReportLock returns; any
                // other type is rejected.
                dbMgr = context as DBManager;
                if (dbMgr == null)
                {
                    throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Input parameter 2 is of invalid type");
                }

                IQueryBuilder qb = dbMgr.QueryBuilder;
                // Selects all columns in enum order, filtered by Id equality.
                ISelect select = qb.Select(_allReportColumns, _fromReports, _GetIdPredicate(reportId), null, null);

                DataTable reportTable = dbMgr.Select(select);

                if (reportTable.Rows.Count == 0)
                {
                    string err = string.Format("GetReport failed to find a report with the id {0}", reportId);
                    _tracer.Warning(err);
                    throw new SOperationAbortedException(Errors.ERR_SERVER_OBJECT_INSTANCE_NOT_FOUND, err);
                }

                // More than one matching row is only logged; the first row is used.
                if (reportTable.Rows.Count > 1)
                {
                    _tracer.Error("GetReport found {0} reports with ID {1}", reportTable.Rows.Count, reportId);
                }

                DataRow reportRow = reportTable.Rows[0];

                ProtectorReport report = null;
                try
                {
                    // Row positions follow _allReportColumns. The report is rebuilt from Metadata
                    // at 3 with the Id at 0. Filter at 4 is then put back, since Metadata was
                    // written with an empty filter XML. Name at 1 appears only in the log message.
                    report = ProtectorReport.CreateReport(Convert.ToString(reportRow[3]), reportRow[0]);
                    report.Filter = Convert.ToString(reportRow[4]);
                }
                catch (Exception ex)
                {
                    _tracer.Error(ex, "GetReport found but failed to create the report {0} ({1})", reportId, reportRow[1]);
                    throw SOperationAbortedException.FromException(ex, Errors.ERR_SERVER_INTERNAL);
                }

                return report;
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _tracer.Error(ex, "GetReport failed to access the report {0}", reportId);
                throw SOperationAbortedException.FromException(ex, Errors.ERR_SERVER_INTERNAL);
            }
        }

        /// <see cref="Caltavex.Common.Reporting.IReportDataSource.GetAllReports"/>
        public ProtectorReport[] GetAllReports()
        {
            DBManager dbMgr = null;

            try
            {
                // Returns every row, mutable and built-in, rebuilt by _GetAllReports; an
                // unreadable row is skipped rather than failing the call. Only errors outside
                // _GetAllReports, such as failing to get a manager, become ERR_SERVER_UNKNOWN.
                // _GetAllReports already throws SOperationAbortedException, which the first clause
                // rethrows.
                dbMgr = _dbMgrFactory.AcquireConnectedDBManager();

                return _GetAllReports(_fromReports, null, dbMgr);
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _tracer.Error(ex, "GetAllReports failed");
                throw SOperationAbortedException.FromException(ex, Errors.ERR_SERVER_UNKNOWN);
            }
            finally
            {
                _ReleaseDBManager(dbMgr);
            }
        }

        /// <see cref="Caltavex.Common.Reporting.IReportDataSource.GetAllReports"/>
        public ProtectorReport[] GetAllReports(bool mutable)
        {
            DBManager dbMgr = null;

            try
            {
                dbMgr = _dbMgrFactory.AcquireConnectedDBManager();
                IQueryBuilder qb = dbMgr.QueryBuilder;
                // Limits the listing to rows whose Mutable column equals the argument: true gives
                // user reports, false gives built-in ones.
                IPredicate pred = PredicateUtils.CreateEqualsPredicate(qb, ReportsTableColumns.Mutable.ToString(), mutable);

                return _GetAllReports(_fromReports, pred, dbMgr);
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _tracer.Error(ex, "GetAllReports failed");
                throw SOperationAbortedException.FromException(ex, Errors.ERR_SERVER_UNKNOWN);
            }
            finally
            {
                _ReleaseDBManager(dbMgr);
            }
        }

        /// <see cref="Caltavex.Common.Reporting.IReportDataSource.IsNameUsed"/>
        public object IsNameUsed(string reportName, out bool canOverwrite)
        {
            // Arguments are checked before a manager is taken, so these throws need no cleanup.
            if (null == reportName)
            {
                throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Received NULL argument {0}", "reportName");
            }

            if (string.Empty == reportName)
            {
                throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Received empty string as argument {0}", "reportName");
            }

            DBManager dbMgr = null;

            try
            {
                dbMgr = _dbMgrFactory.AcquireConnectedDBManager();

                IQueryBuilder qb = dbMgr.QueryBuilder;
                // Selects Id and Mutable of rows whose name matches exactly.
                ISelect reportSelect = qb.Select(_idMutableColumn, _fromReports, _GetNamePredicate(reportName), null, null);

                DataTable res = dbMgr.Select(reportSelect);

                // A free name returns null with canOverwrite set to true, since the out parameter
                // must be assigned on every return.
                if (res.Rows.Count == 0)
                {
                    canOverwrite = true;
                    return null;
                }
                if (res.Rows.Count > 1)
                {
                    string err = string.Format("IsNameUsed found {0} reports with name {1}", res.Rows.Count, reportName);
                    _tracer.Error(err);
                    throw new SOperationAbortedException(Errors.ERR_SERVER_INTERNAL, err);
                }

                // Mutable 1 marks a user report that may be replaced; any other numeric value,
                // such as 0 for built-in rows, gives false. A single row ("a1", 1) returns "a1"
                // with canOverwrite true. Query errors reach the caller unwrapped, as this method
                // has no catch clause.
                canOverwrite = (Convert.ToSByte(res.Rows[0][1]) == 1);
                return res.Rows[0][0];
            }
            finally
            {
                _ReleaseDBManager(dbMgr);
            }
        }

        /// <see cref="Caltavex.Common.Reporting.IReportDataSource.SaveReport(ProtectorReport, object, bool)"/>
        public ProtectorReport SaveReport(ProtectorReport report, object context, bool force)
        {
            // Writes a report and returns the stored copy with its filter restored. A report
            // without an ID is new: it gets a fresh id after its name is checked. A report with an
            // ID updates its row if one exists, and otherwise is inserted under that ID. A
            // caller's context is used as is and left open.
            DBManager dbMgr = null;
            // Set only when this method acquired dbMgr itself, so the finally clause never
            // releases a caller's manager.
            bool releaseDbMgr = false;

            try
            {
                if (null == report)
                {
                    throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Received NULL argument {0}", "report");
                }

                if (null == context)
                {
                    if (report.ID != null)
                    {
                        // Only a new report has empty ID - it should always have a non-empty context argument
                        throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Received NULL argument {0}", "context");
                    }

                    dbMgr = _dbMgrFactory.AcquireConnectedDBManager();
                    releaseDbMgr = true;
                }
                else
                {
                    dbMgr = context as DBManager;
                    if (dbMgr == null)
                    {
                        throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Input parameter 2 is of invalid type");
                    }
                }

                bool update = false;
                bool builtIn = false;   // Do not allow overwriting a built-in report
                object reportId = null;

                // If it is a NEW report (ID == null) check that the name is not used and generate a new ID
                if (report.ID == null)
                {
                    // Generated before the name check, so a report that replaces another of the
                    // same name is stored under this fresh id, not the old one.
                    reportId = _GenerateNewId();

                    // No ID - New report
                    bool canOverwrite;
                    object nameId = IsNameUsed(report.Name, out canOverwrite);

                    // The name is taken: a built-in holder always aborts the save, and a user
                    // holder is replaced only when force is set.
                    if (nameId != null)
                    {
                        if (!canOverwrite)
                        {
                            // Name belongs to a built-in report - Can not overwrite
                            _tracer.Error("SaveReport failed to overwrite a built-in report with the name {0}", report.Name);
                            throw new SOperationAbortedException(Errors.ERR_SERVER_REPORT_IS_NOT_MUTABLE, report.Name);
                        }

                        if (!force)
                        {
                            _tracer.Error("SaveReport failed to save a report since the name {0} is already used", report.Name);
                            throw new SOperationAbortedException(Errors.ERR_SERVER_REPORT_NAME_IS_ALREADY_USED, report.Name);
                        }

                        // Name belongs to a mutable report that can be overwritten
                        object reportLock = null;
                        try
                        {
                            // The returned lock context is the manager DeleteReport runs on. If
                            // the lock is not obtained within the timeout, reportLock stays null
                            // and DeleteReport rejects the null context, so the save aborts with
                            // that error.
                            reportLock = AcquireReportLock(nameId, 600);
                            DeleteReport(nameId, reportLock);
                        }
                        catch (SOperationAbortedException)
                        {
                            _tracer.Error("SaveReport failed to overwrite the report {0} ({1})", nameId, report.Name);
                            throw;
                        }
                        catch (Exception ex)
                        {
                            _tracer.Error(ex, "SaveReport failed to overwrite the report {0} ({1})", nameId, report.Name);
                            // Failures that are not SOperationAbortedException surface as
                            // ERR_SERVER_INTERNAL_ACQUIRE_LOCK with the holder's id.
                            throw new SOperationAbortedException(Errors.ERR_SERVER_INTERNAL_ACQUIRE_LOCK, nameId);
                        }
                        finally
                        {
                            if (reportLock != null)
                            {
                                // Releasing the lock also returns its manager to the factory,
                                // whether or not the delete succeeded.
                                ReleaseReportLock(nameId, reportLock);
                            }
                        }
                    }
                }
                else
                {
                    // Called from save, there should be no other report with the same name
                    bool canOverwriteDummy;
                    object nameId = IsNameUsed(report.Name, out canOverwriteDummy);
                    // Ids are compared as strings, so a database value and an in-memory id match
                    // when their text matches. A name held by this same report is accepted.
                    if (nameId != null && nameId.ToString() != report.ID.ToString())
                    {
                        // This means there is a bug in the application or corruption in the BE
                        throw new SOperationAbortedException(Errors.ERR_SERVER_UNKNOWN,
                            "A non-offline-report {0} was saved with a taken name {1}. This scenario should be prevented by the console",
                            report.ID, report.Name);
                    }

                    // Ok to come from Save - Not a new report
                    reportId = report.ID;
                    try
                    {
                        // IsBuiltInReport runs on its own manager and throws
                        // ERR_SERVER_OBJECT_INSTANCE_NOT_FOUND when no row has this id. That case
                        // turns the save into an insert under the given ID; any other error is
                        // rethrown with its code.
                        builtIn = this.IsBuiltInReport(reportId);
                        update = true;
                    }
                    catch (SOperationAbortedException ex)
                    {
                        if (ex.Error == Errors.ERR_SERVER_OBJECT_INSTANCE_NOT_FOUND)
                        {
                            update = false;
                        }
                        else
                        {
                            throw SOperationAbortedException.FromException(ex, ex.Error);
                        }
                    }
                }

                // Clone the report - save a clone instead of our own instance
                ProtectorReport reportToSave = ProtectorReport.CreateReport(report, reportId);
                // As in InsertReport, the filter goes to its own column and Metadata is serialized
                // with an empty filter XML.
                string filter = reportToSave.Filter;
                reportToSave.FilterXml.InnerXml = string.Empty;

                // The built-in check comes after cloning but before the transaction, so nothing is
                // written for a built-in id.
                if (builtIn)
                {
                    _tracer.Error("SaveReport failed to overwrite a built-in report with the id {0}", reportToSave.ID);
                    throw new SOperationAbortedException(Errors.ERR_SERVER_REPORT_IS_NOT_MUTABLE, reportToSave.ID);
                }

                // Every saved row is marked mutable, so a save never produces a built-in row.
                // LastSaved has no column of its own; it is set before ToString builds the
                // Metadata value.
                reportToSave.LastSaved = DateTime.UtcNow;
                reportToSave.IsMutable = true;

                try
                {
                    dbMgr.StartTransaction(IsolationLevel.Serializable);

                    IQueryBuilder qb = dbMgr.QueryBuilder;

                    if (update)
                    {
                        // The update rewrites every column except Id, which serves as the key in
                        // the predicate.
                        IList columnAssignments = new ArrayList(ReportsTableColumnsCount);
                        columnAssignments.Add(_GetColumnAssignment(ReportsTableColumns.Name, qb.Value(reportToSave.Name)));
                        columnAssignments.Add(_GetColumnAssignment(ReportsTableColumns.GeneratorId, qb.Value(reportToSave.GeneratorId)));
                        columnAssignments.Add(_GetColumnAssignment(ReportsTableColumns.Metadata, qb.Value(reportToSave.ToString())));
                        columnAssignments.Add(_GetColumnAssignment(ReportsTableColumns.Filter, qb.Value(filter)));
                        columnAssignments.Add(_GetColumnAssignment(ReportsTableColumns.Mutable, qb.Value(true)));
                        columnAssignments.Add(_GetColumnAssignment(ReportsTableColumns.LastViewed, qb.Value(reportToSave.LastViewed)));

                        IUpdateFromValues update2 = qb.UpdateFromValues(ReportsTableName, columnAssignments, _GetIdPredicate(reportToSave.ID));
                        dbMgr.Update(update2);
                    }
                    else
                    {
                        // The insert path serves both a new report and an ID that has no row yet;
                        // Mutable is written as true.
                        IInsert insert = qb.InsertFromValues(ReportsTableName, new IColumnName[] { qb.ColumnName(ReportsTableColumns.Id.ToString()), qb.ColumnName(ReportsTableColumns.Name.ToString()),
                           qb.ColumnName(ReportsTableColumns.GeneratorId.ToString()), qb.ColumnName(ReportsTableColumns.Metadata.ToString()),
                           qb.ColumnName(ReportsTableColumns.Filter.ToString()), qb.ColumnName(ReportsTableColumns.Mutable.ToString()),
                           qb.ColumnName(ReportsTableColumns.LastViewed.ToString()) },
                           new IExpression[] { qb.Value(reportToSave.ID), qb.Value(reportToSave.Name), qb.Value(reportToSave.GeneratorId), 
                           qb.Value(reportToSave.ToString()), qb.Value(filter), qb.Value(true),
                           qb.Value(reportToSave.LastViewed) });

                        dbMgr.Insert(insert);
                    }

                    dbMgr.Commit();

                    // The filter is put back on the returned copy only after the commit.
                    reportToSave.Filter = filter;
                    return reportToSave;
                }
                catch (Exception)
                {
                    // Rollback covers both the update and the insert branch.
                    dbMgr.Rollback();
                    throw;
                }
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _tracer.Error(ex, "SaveReport failed");
                throw SOperationAbortedException.FromException(ex, Errors.ERR_SERVER_INTERNAL);
            }
            finally
            {
                if (releaseDbMgr)
                {
                    _ReleaseDBManager(dbMgr);
                }
            }
        }

        /// <see cref="Caltavex.Common.Reporting.IReportDataSource.DeleteReport"/>
        public void DeleteReport(object reportId, object context)
        {
            // Deletes one user report through the caller's manager, which stays open for the
            // caller. The built-in check runs on a separate manager and throws
            // ERR_SERVER_OBJECT_INSTANCE_NOT_FOUND for an unknown id, so deleting a missing report
            // fails rather than doing nothing.
            DBManager dbMgr = null;

            try
            {
                if (reportId == null)
                {
                    throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Received NULL argument {0}", "reportId");
                }

                if (context == null)
                {
                    throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Received NULL argument {0}", "context");
                }

                dbMgr = context as DBManager;
                if (dbMgr == null)
                {
                    throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Input parameter 2 is of invalid type");
                }

                if (IsBuiltInReport(reportId))
                {
                    _tracer.Error("DeleteReport failed to delete a built-in report with the id {0}", reportId);
                    throw new SOperationAbortedException(Errors.ERR_SERVER_REPORT_IS_NOT_MUTABLE, reportId);
                }
                IQueryBuilder qb = dbMgr.QueryBuilder;
                // Keyed by Id and run without an explicit transaction.
                IDelete delete = qb.DeleteWhere(ReportsTableName, _GetIdPredicate(reportId));

                dbMgr.Delete(delete);
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _tracer.Error(ex, "DeleteReport failed");
                throw SOperationAbortedException.FromException(ex, Errors.ERR_SERVER_INTERNAL);
            }
        }

        /// <see cref="Caltavex.Common.Reporting.IReportDataSource.IsBuiltInReport"/>
        public bool IsBuiltInReport(object reportId)
        {
            // Returns true when the row's Mutable value is 0. A missing id throws
            // ERR_SERVER_OBJECT_INSTANCE_NOT_FOUND, which SaveReport and _GenerateNewId read as an
            // unused id. Duplicate rows throw ERR_SERVER_INTERNAL. There is no catch clause, so
            // query errors reach the caller unwrapped.
            if (null == reportId)
            {
                throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Received NULL argument {0}", "reportId");
            }

            DBManager dbMgr = null;

            try
            {
                dbMgr = _dbMgrFactory.AcquireConnectedDBManager();

                IQueryBuilder qb = dbMgr.QueryBuilder;
                ISelect select = qb.Select(_mutableColumn, _fromReports, _GetIdPredicate(reportId), null, null);

                DataTable res = dbMgr.Select(select);

                if (0 == res.Rows.Count)
                {
                    throw new SOperationAbortedException(Errors.ERR_SERVER_OBJECT_INSTANCE_NOT_FOUND, reportId);
                }

                if (res.Rows.Count > 1)
                {
                    string err = string.Format("IsBuiltInReport found {0} reports with id {1}", res.Rows.Count, reportId);
                    _tracer.Error(err);
                    throw new SOperationAbortedException(Errors.ERR_SERVER_INTERNAL, err);
                }

                return (Convert.ToSByte(res.Rows[0][0]) == 0);
            }
            finally
            {
                _ReleaseDBManager(dbMgr);
            }
        }

        /// <summary>
        /// Renames a user report through the caller's manager. When forceOverwrite is set, another
        /// user report that holds the new name is deleted first. Only the Name and Metadata columns
        /// change; Filter and LastViewed keep their stored values.
        /// </summary>
        public void RenameReport(object reportId, string newName, object context, bool forceOverwrite)
        {
            DBManager dbMgr = null;

            try
            {
                if (reportId == null)
                {
                    throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Received NULL argument {0}", "reportId");
                }

                if (context == null)
                {
                    throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Received NULL argument {0}", "context");
                }

                if (newName == null)
                {
                    throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Received NULL argument {0}", "newName");
                }

                if (string.Empty == newName)
                {
                    throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Received an empty string as report new name");
                }

                dbMgr = context as DBManager;
                if (dbMgr == null)
                {
                    throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Input parameter 2 is of invalid type");
                }

                // Loads the current row through the same manager; an unknown id throws here.
                ProtectorReport report = this.GetReport(reportId, context);
                if (!report.IsMutable)
                {
                    _tracer.Error("RenameReport failed to rename a built-in report with the id {0}", reportId);
                    throw new SOperationAbortedException(Errors.ERR_SERVER_REPORT_IS_NOT_MUTABLE, reportId);
                }

                // Renaming to the current name is a logged no-op; the comparison is ordinal, so a
                // change of case alone counts as a new name.
                if (report.Name == newName)
                {
                    _tracer.Warning("RenameReport received the old name as the new name {0} for report {1}", newName, reportId);
                    return;
                }

                // Check if this name is already used
                bool canOverwrite;
                object nameId = IsNameUsed(newName, out canOverwrite);
                // Example: renaming report "a1" to "Weekly" while "b2" holds that name. If b2 is
                // built-in the rename aborts; if forceOverwrite is false it aborts with
                // ERR_SERVER_REPORT_NAME_IS_ALREADY_USED; otherwise b2 is locked and deleted
                // first.
                if (nameId != null && nameId.ToString() != reportId.ToString())
                {
                    if (!canOverwrite)
                    {
                        // Name belongs to a built-in report - Can not overwrite
                        _tracer.Error("RenameReport failed to overwrite a built-in report with the name {0}", newName);
                        throw new SOperationAbortedException(Errors.ERR_SERVER_REPORT_IS_NOT_MUTABLE, newName);
                    }

                    if (!forceOverwrite)
                    {
                        _tracer.Error("RenameReport failed to rename a report since the name {0} is already used", newName);
                        throw new SOperationAbortedException(Errors.ERR_SERVER_REPORT_NAME_IS_ALREADY_USED, newName);
                    }

                    // Name belongs to a mutable report that can be overwritten
                    object reportLock = null;
                    try
                    {
                        // This is the same lock, delete and release sequence as in SaveReport. If
                        // the lock is not obtained within the timeout, reportLock stays null and
                        // DeleteReport rejects it.
                        reportLock = AcquireReportLock(nameId, 600);
                        DeleteReport(nameId, reportLock);
                    }
                    catch (SOperationAbortedException)
                    {
                        _tracer.Error("RenameReport failed to overwrite the report {0} ({1})", nameId, newName);
                        throw;
                    }
                    catch (Exception ex)
                    {
                        _tracer.Error(ex, "RenameReport failed to overwrite the report {0} ({1})", nameId, newName);
                        throw new SOperationAbortedException(Errors.ERR_SERVER_INTERNAL_ACQUIRE_LOCK, nameId);
                    }
                    finally
                    {
                        if (reportLock != null)
                        {
                            ReleaseReportLock(nameId, reportLock);
                        }
                    }
                }

                try
                {
                    // The name is set on the loaded report before its filter XML is emptied and it
                    // is serialized, so the Metadata value carries the new name.
                    report.Name = newName;
                    report.FilterXml.InnerXml = string.Empty;

                    dbMgr.StartTransaction(IsolationLevel.Serializable);

                    IQueryBuilder qb = dbMgr.QueryBuilder;
                    IList columnAssignments = new ArrayList(ReportsTableColumnsCount);
                    columnAssignments.Add(_GetColumnAssignment(ReportsTableColumns.Name, qb.Value(newName)));
                    columnAssignments.Add(_GetColumnAssignment(ReportsTableColumns.Metadata, qb.Value(report.ToString())));

                    IUpdateFromValues update = qb.UpdateFromValues(ReportsTableName, columnAssignments, _GetIdPredicate(reportId));
                    dbMgr.Update(update);

                    dbMgr.Commit();
                }
                catch (Exception)
                {
                    dbMgr.Rollback();
                    throw;
                }
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _tracer.Error(ex, "RenameReport failed");
                throw SOperationAbortedException.FromException(ex, Errors.ERR_SERVER_INTERNAL);
            }
        }

        /// <see cref="Caltavex.Common.Reporting.IReportDataSource.UpdateLastViewed"/>
        public void UpdateLastViewed(object reportId, DateTime gmtDate, object context)
        {
            // Records when a report was last viewed in both the LastViewed column and Metadata, in
            // one serializable transaction on the caller's manager. The report is loaded first, so
            // an unknown id fails before anything is written; gmtDate is stored as given.
            DBManager dbMgr = null;

            try
            {
                if (reportId == null)
                {
                    throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Received NULL argument {0}", "reportId");
                }

                if (context == null)
                {
                    throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Received NULL argument {0}", "context");
                }

                dbMgr = context as DBManager;
                if (dbMgr == null)
                {
                    throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Input parameter 2 is of invalid type");
                }

                ProtectorReport report = this.GetReport(reportId, context);
                report.LastViewed = gmtDate;
                // Emptied before ToString so Metadata is written in the same form as in
                // SaveReport; the Filter column is not touched.
                report.FilterXml.InnerXml = string.Empty;

                try
                {
                    dbMgr.StartTransaction(IsolationLevel.Serializable);

                    IQueryBuilder qb = dbMgr.QueryBuilder;
                    IList columnAssignments = new ArrayList(ReportsTableColumnsCount);
                    columnAssignments.Add(_GetColumnAssignment(ReportsTableColumns.LastViewed, qb.Value(gmtDate)));
                    columnAssignments.Add(_GetColumnAssignment(ReportsTableColumns.Metadata, qb.Value(report.ToString())));

                    IUpdateFromValues update = qb.UpdateFromValues(ReportsTableName, columnAssignments, _GetIdPredicate(reportId));

                    dbMgr.Update(update);
                    dbMgr.Commit();
                }
                catch (Exception)
                {
                    dbMgr.Rollback();
                    throw;
                }
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _tracer.Error(ex, "UpdateLastViewed failed");
                throw SOperationAbortedException.FromException(ex, Errors.ERR_SERVER_INTERNAL);
            }
        }

        /// <see cref="Caltavex.Common.Reporting.IReportDataSource.AcquireReportLock"/>
        public object AcquireReportLock(object reportId, int timeout)
        {
            // Takes a named database lock keyed by the id's string form. It returns the manager
            // holding the lock as the lock context, or null when GetLock fails within the timeout.
            // A returned manager stays checked out of the factory until ReleaseReportLock gives it
            // back. Pass it as the context of GetReport, SaveReport, DeleteReport or RenameReport
            // to work under the lock.
            if (null == reportId)
            {
                throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Received NULL argument {0}", "reportId");
            }

            DBManager dbMgr = null;
            bool locked = false;

            try
            {
                dbMgr = _dbMgrFactory.AcquireConnectedDBManager();

                locked = dbMgr.GetLock(reportId.ToString(), timeout);

                return (locked ? dbMgr : null);
            }
            catch (Exception ex)
            {
                // Every exception, an SOperationAbortedException included, is rewrapped as
                // ERR_SERVER_INTERNAL_ACQUIRE_LOCK.
                _tracer.Error(ex, "AcquireReportLock failed");
                throw SOperationAbortedException.FromException(ex, Errors.ERR_SERVER_INTERNAL_ACQUIRE_LOCK);
            }
            finally
            {
                // locked is still false when GetLock throws or reports failure, so the manager
                // goes back to the factory in both cases.
                if (!locked)
                {
                    // For locked reports - we actually return (keep) the lock context
                    _ReleaseDBManager(dbMgr);
                }
            }
        }

        /// <see cref="Caltavex.Common.Reporting.IReportDataSource.ReleaseReportLock"/>
        public void ReleaseReportLock(object reportId, object context)
        {
            // Releases the named lock held by the context manager and then returns that manager to
            // the factory. After this call the lock context must not be passed anywhere. Argument
            // checks run before the try, so a rejected context is not released.
            if (null == reportId)
            {
                throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Received NULL argument {0}", "reportId");
            }

            if (null == context)
            {
                throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Received NULL argument {0}", "context");
            }

            DBManager dbMgr = context as DBManager;
            if (dbMgr == null)
            {
                throw new SOperationAbortedException(Errors.ERR_SERVER_RECEIVED_NULL_ARGUMENT, "Input parameter 2 is of invalid type");
            }

            try
            {
                // Now release the DB lock
                bool res = dbMgr.ReleaseLock(reportId.ToString());
                // A false result means this manager did not hold the lock for that id. It is
                // reported as an error, and the finally clause still releases the manager.
                if (!res)
                {
                    throw new SOperationAbortedException(Errors.ERR_SERVER_INTERNAL_ACQUIRE_LOCK, "ReleaseReportLock tried to release a lock it doesn't hold with id {0}", reportId);
                }
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _tracer.Error(ex, "ReleaseReportLock failed");
                throw SOperationAbortedException.FromException(ex, Errors.ERR_SERVER_INTERNAL_ACQUIRE_LOCK);
            }
            finally
            {
                _ReleaseDBManager(dbMgr);
            }
        }

        /// <see cref="Caltavex.Common.Authentication.IInternalIdUpdatable.UpdateInternalId"/>
        public bool UpdateInternalId(Caltavex.Common.Authentication.UpdateInternalIdContext context)
        {
            // Rewrites stored reports through ReportingUtils.ReplaceInternalId with the context's
            // remaining and removable ids. Each changed report is saved under its own lock with
            // force set. The method always returns true: per-report failures are logged and
            // skipped, while a failure of the initial listing propagates.
            object reportLock = null;
            ProtectorReport newReport = null;
            // Get all mutable reports
            ProtectorReport[] reportArray = this.GetAllReports();

            // Check internal id's
            foreach (ProtectorReport report in reportArray)
            {
                // Only a non-null result is saved; the "computers" argument is passed as it
                // stands.
                newReport = ReportingUtils.ReplaceInternalId(report, "computers", context.RemainingID, context.RemovableID);

                if (newReport != null)
                {
                    try
                    {
                        // Reset on each pass so the finally clause never releases a lock left over
                        // from an earlier report.
                        reportLock = null;
                        reportLock = this.AcquireReportLock(newReport.ID, 600);
                        // The changed report keeps its ID, so SaveReport takes the update path on
                        // the lock's manager, and a built-in report is rejected there and only
                        // logged here. If the lock was not obtained, reportLock is null and
                        // SaveReport aborts, since a report with an ID needs a context.
                        this.SaveReport(newReport, reportLock, true);
                    }
                    catch (Exception ex)
                    {
                        _tracer.Error(ex, "The report {0} ({1}) could not be updated internal id", newReport.ID, newReport.Name);
                    }
                    finally
                    {
                        if (reportLock != null)
                        {
                            // Also returns the lock's manager to the factory.
                            this.ReleaseReportLock(newReport.ID, reportLock);
                        }

                        newReport = null;
                    }
                }
            }
            _tracer.Info("Call UpdateInternalID for Reports World");
            return true;
        }

        #endregion

        /// <summary>
        /// Release that tolerates null, for paths where acquiring the manager failed before
        /// assignment.
        /// </summary>
        private void _ReleaseDBManager(DBManager dbManager)
        {
            if (dbManager != null)
            {
                _dbMgrFactory.ReleaseDBManager(dbManager);
            }
        }

        /// <summary>
        /// Returns an id that no row uses yet, as a GUID in format "N": 32 hexadecimal digits
        /// without hyphens. Each id is probed with IsBuiltInReport, which throws when no row has
        /// it. Each probe that finds a row draws a fresh GUID; if five probes all find rows, the
        /// method gives up with ERR_SERVER_UNKNOWN.
        /// </summary>
        private object _GenerateNewId()
        {
            Guid curGuid = System.Guid.NewGuid();
            object reportId = curGuid.ToString("N");
            try
            {
                // Example: if the first probe throws ERR_SERVER_OBJECT_INSTANCE_NOT_FOUND, the
                // loop runs once and the first GUID is returned from the catch below.
                for (int tries = 0; tries < 5; ++tries)
                {
                    IsBuiltInReport(reportId);
                    reportId = System.Guid.NewGuid().ToString("N");
                }
            }
            catch
            {
                // Any exception from a probe ends the search with the id that was being probed.
                return reportId;
            }

            _tracer.Error("Cannot create a new report id");
            throw new SOperationAbortedException(Errors.ERR_SERVER_UNKNOWN);
        }

        /// <summary>
        /// Runs one select with all columns and the optional predicate; a null predicate selects
        /// every row. Each row is rebuilt as GetReport does, from Metadata at 3 with the Id at 0,
        /// then Filter from 4. A row that fails to rebuild is logged and left out, so the array may
        /// be shorter than the table. An empty table yields an empty array, not null.
        /// </summary>
        private ProtectorReport[] _GetAllReports(IFromClause[] from, IPredicate where, DBManager dbManager)
        {
            try
            {
                IQueryBuilder qb = dbManager.QueryBuilder;
                ISelect select = qb.Select(_allReportColumns, from, where, null, null);

                DataTable reportsTable = dbManager.Select(select);
                ArrayList reports = new ArrayList(reportsTable.Rows.Count);

                foreach (DataRow reportRow in reportsTable.Rows)
                {
                    try
                    {
                        ProtectorReport report = ProtectorReport.CreateReport(Convert.ToString(reportRow[3]), reportRow[0]);
                        report.Filter = Convert.ToString(reportRow[4]);
                        reports.Add(report);
                    }
                    catch (Exception ex)
                    {
                        _tracer.Error(ex, "Failed to read report {0}", Convert.ToString((reportRow[0])));
                    }
                }

                // The untyped list is copied into a typed array; CopyTo is skipped when there is
                // nothing to copy.
                ProtectorReport[] ret = new ProtectorReport[reports.Count];
                if (reports.Count > 0)
                {
                    reports.CopyTo(ret, 0);
                }

                return ret;
            }
            catch (Exception ex)
            {
                // Query failures and any other error here are wrapped as ERR_SERVER_INTERNAL,
                // which the public callers rethrow unchanged.
                _tracer.Error(ex, "GetAllReports failed");
                throw SOperationAbortedException.FromException(ex, Errors.ERR_SERVER_INTERNAL);
            }
        }

        /// <summary>
        /// Builds a column-equals-value assignment from the column's enum name. It takes a manager
        /// only to reach a QueryBuilder and returns the manager before the assignment is combined
        /// with the caller's builder.
        /// </summary>
        private IColumnAssignment _GetColumnAssignment(ReportsTableColumns column, IExpression val)
        {
            DBManager dbManager = null;
            try
            {
                dbManager = _dbMgrFactory.AcquireConnectedDBManager();
                IQueryBuilder qb = dbManager.QueryBuilder;

                return qb.ColumnAssignment(column.ToString(), val);
            }
            finally
            {
                _dbMgrFactory.ReleaseDBManager(dbManager);
            }
        }

        /// <summary>
        /// Id equality predicate, built the same way on a short-lived manager; the id enters as a
        /// value expression, not as query text.
        /// </summary>
        private IPredicate _GetIdPredicate(object id)
        {
            DBManager dbManager = null;
            try
            {
                dbManager = _dbMgrFactory.AcquireConnectedDBManager();
                IQueryBuilder qb = dbManager.QueryBuilder;
                IExpression idColumn = qb.ColumnName(ReportsTableColumns.Id.ToString());
                IExpression idParam = qb.Value(id);
                return qb.BinaryPred(BinOperators.Equals, idColumn, idParam);
            }
            finally
            {
                _dbMgrFactory.ReleaseDBManager(dbManager);
            }
        }

        /// <summary>
        /// Exact-match predicate on the Name column, built like the id predicate.
        /// </summary>
        private IPredicate _GetNamePredicate(string name)
        {
            DBManager dbManager = null;
            try
            {
                dbManager = _dbMgrFactory.AcquireConnectedDBManager();
                IQueryBuilder qb = dbManager.QueryBuilder;
                IExpression nameColumn = qb.ColumnName(ReportsTableColumns.Name.ToString());
                IExpression nameParam = qb.Value(name);
                return qb.BinaryPred(BinOperators.Equals, nameColumn, nameParam);
            }
            finally
            {
                _dbMgrFactory.ReleaseDBManager(dbManager);
            }
        }

        /// <summary>
        /// Called once from the constructor to build the from-clause and column lists reused by
        /// every select; the lists are arrays exposed as IList. _allReportColumns must keep enum
        /// order, since row readers index it by position.
        /// </summary>
        private void _InitQueryComponents()
        {
            DBManager dbManager = null;
            try
            {
                dbManager = _dbMgrFactory.AcquireConnectedDBManager();
                IQueryBuilder qb = dbManager.QueryBuilder;
                _fromReports = new IFromClause[] { qb.FromClause(ReportsTableName) };
                _mutableColumn = new IExpression[] { qb.ColumnName(ReportsTableColumns.Mutable.ToString()) };
                _idMutableColumn = new IExpression[] { qb.ColumnName(ReportsTableColumns.Id.ToString()), qb.ColumnName(ReportsTableColumns.Mutable.ToString()) };
                _allReportColumns = new IExpression[] { qb.ColumnName(ReportsTableColumns.Id.ToString()), qb.ColumnName(ReportsTableColumns.Name.ToString()), qb.ColumnName(ReportsTableColumns.GeneratorId.ToString()), 
                    qb.ColumnName(ReportsTableColumns.Metadata.ToString()), qb.ColumnName(ReportsTableColumns.Filter.ToString()), qb.ColumnName(ReportsTableColumns.Mutable.ToString()),
                    qb.ColumnName(ReportsTableColumns.LastViewed.ToString()), };
            }
            finally
            {
                _dbMgrFactory.ReleaseDBManager(dbManager);
            }
        }
    }
}
