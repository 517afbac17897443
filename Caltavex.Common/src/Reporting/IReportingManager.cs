using System;
using System.Collections.Generic;

namespace Caltavex.Common.Reporting
{
    /// <summary>
    /// The reports as the console manages them through the server: stored reports (locked while
    /// edited), generating, exporting and publishing them, and their schedules.
    /// </summary>
    public interface IReportingManager : IDisposable
    {
        /// <summary>The stored reports (without their filters' content).</summary>
        ProtectorReport[] GetAllReports();

        /// <summary>A stored report, read under the lock context (null when not locked).</summary>
        ProtectorReport GetReport(object reportId, object context);

        /// <summary>Generates and sends or archives a report now, as its schedule says.</summary>
        void PublishReport(ReportSchedule schedule);

        /// <summary>The access rights a report generator needs, and whether its reports are limited to the caller's containers.</summary>
        string GetReportAccessRights(string generatorId, out bool compartmentalization);

        /// <summary>The features a report generator needs.</summary>
        string GetReportLicensedFeatures(string generatorId);

        /// <summary>Generates a report instance; gives the generated document and the folder of its files.</summary>
        byte[] GenerateReport(string generatorId, string instanceId, string filter, string description, object reportId, out string dirPath);

        /// <summary>Exports a generated instance in the format.</summary>
        byte[] ExportReport(string instanceId, ReportExportFormats format, string dirPath);

        /// <summary>Frees a generated instance.</summary>
        void DisposeReport(string instanceId);

        /// <summary>Stops generating an instance.</summary>
        void CancelReport(string instanceId);

        /// <summary>Stores a report; with force an existing (or scheduled) report of the name is replaced.</summary>
        ProtectorReport SaveReport(ProtectorReport report, bool forceExisting, bool forceScheduled, object context);

        /// <summary>The id of the report of the name, or null.</summary>
        object GetIdByName(string reportName);

        /// <summary>Renames a report.</summary>
        void RenameReport(object reportId, string newName, bool forceOverwrite, object context);

        /// <summary>Deletes a report; with force a scheduled report is deleted too.</summary>
        void DeleteReport(object reportId, bool force, object context);

        /// <summary>Sets a report's schedule.</summary>
        void SetReportSchedule(object reportId, ReportSchedule schedule);

        /// <summary>A report's schedule, or null.</summary>
        ReportSchedule GetReportSchedule(object reportId);

        /// <summary>Locks a report for editing for the seconds given; gives the lock context.</summary>
        object LockReport(object reportId, int timeout);

        /// <summary>Releases a report's lock.</summary>
        void ReleaseReport(object reportId, object context);

        /// <summary>Whether a report links to the query.</summary>
        bool IsQueryAssociated(long queryId);

        /// <summary>The names of the reports linking to each query.</summary>
        Dictionary<long, List<string>> GetAllQueryAssociations();
    }
}
