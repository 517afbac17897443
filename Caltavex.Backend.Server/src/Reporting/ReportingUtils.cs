/*
 * Publishes scheduled reports and supplies helpers that report code uses to build queries,
 * captions and output files. RunScheduledReport asks an IReportGenerator for the report document,
 * writes an archive copy under impersonation, then mails either an attachment or a link to the
 * archived copy. It throws one SOperationAbortedException whose Tag carries the
 * ReportPublishMethod flags that succeeded. The filter helpers read the report filter XML (time
 * frame, containers, users, computers, groups, OUs, domains, organizations) and turn it into
 * IPredicate trees through the caller's IQueryBuilder, expanding container ids through the domain
 * data source found in the service registry. The text helpers format titles and subtitles from
 * ResourceManager keys, the HTML helpers patch exported files by plain string replacement, and the
 * table helpers fold rows past a limit into one totals row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net.Mail;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using Caltavex.Backend.Console.Reporting;
using Caltavex.Backend.Server.Events;
using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.Mail;
using Caltavex.Common.Queries;
using Caltavex.Common.Reporting;
using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Net.Mail;
using Caltavex.Backend.Server.Domain;

namespace Caltavex.Backend.Server.Reporting
{
    public static partial class ReportingUtils
    {
        #region Constants

        /// <summary>
        /// Table read by GetContainersData_; its columns are named by ContainersTableColumns.
        /// </summary>
        public const string ContainersTableName = "containers";
        /// <summary>
        /// Type value that GetContainersData_ selects when the containers fragment is empty, so an
        /// empty selection lists only rows of this type.
        /// </summary>
        public const string OrganizationValue = "Organization";
        private const int FetchRetryCount = 5;
        private const int FetchRetrySleep = 6;
        /// <summary>
        /// Most container names PrepareContainersString lists. With 16 or more rows left after
        /// pruning, it writes the first 15 by name and ends with " ...". With exactly 15 rows it
        /// writes all of them and adds no ellipsis.
        /// </summary>
        public const int MaxOuNames = 15;

        #endregion

        #region Internal Types

        /// <summary>
        /// Resource keys that RunScheduledReport looks up in the executing assembly's ".Strings"
        /// resource; the class is abstract and only holds constants.
        /// </summary>
        private abstract class Strings
        {
            /// <summary>
            /// Body of the notice mailed instead of the report when report.IsAfterReset is set; it
            /// is formatted with the report name.
            /// </summary>
            public const string ScheduledReportNeedsReSaveMessage = "ScheduledReportNeedsReSaveMessage";
            public const string ScheduledReportEmailText = "ScheduledReportEmailText";
            /// <summary>
            /// Body used when the mail links to the archived file; it is formatted with the file
            /// path, while ScheduledReportEmailText is formatted with the report name.
            /// </summary>
            public const string ScheduledReportLinkEmailText = "ScheduledReportLinkEmailText";
        }

        /// <summary>
        /// Resource key names for the standard title, subtitle and time frame captions. These are
        /// public static fields, not constants, so any code can reassign one and change every later
        /// lookup that uses it.
        /// </summary>
        public static class StandardLocalizationKeys
        {
            public static string Reports_StandardTitleFormat = "Reports_StandardTitleFormat";
            public static string Reports_StandardSubtitleEntryFormat = "Reports_StandardSubtitleEntryFormat";
            public static string Reports_StandardSubtitleContainersEntryName = "Reports_StandardSubtitleContainersEntryName";
            /// <summary>
            /// The value, not the field name, is the key sent to the ResourceManager.
            /// </summary>
            public static string Reports_StandradSubtitleOSEntryName = "Reports_StandardSubtitleOSEntryName";
            public static string Reports_StandardEmptyReportText = "Reports_StandardEmptyReportText";

            /// <summary>
            /// Used both by the title, where it formats the current UTC time, and by the from/to
            /// display, where it formats the date part of each end.
            /// </summary>
            public static string Reports_StandardDateFormat = "Reports_StandardDateFormat";
            public static string Reports_StandardTime = "Reports_StandardTime";

            /// <summary>
            /// Prefix that GetStandardSubtitleTimeEntry writes before the last, from/to and between
            /// texts; callers can pass another key through the four-argument overload.
            /// </summary>
            public static string Reports_StandardTimeFrameLabel = "Reports_StandardTimeFrameLabel";
            public static string Reports_StandardBetweenDisplay = "Reports_StandardBetweenDisplay";
            /// <summary>
            /// Format string filled with four values in this order: start date, start time, end
            /// date, end time.
            /// </summary>
            public static string Reports_StandardFromToDisplay = "Reports_StandardFromToDisplay";
            /// <summary>
            /// Format string filled with the stored count text as {0} and one of the unit labels
            /// below as {1}.
            /// </summary>
            public static string Reports_StandardLastLabel = "Reports_StandardLastLabel";
            public static string Reports_StandardHoursLabel = "Reports_StandardHoursLabel";
            public static string Reports_StandardDaysLabel = "Reports_StandardDaysLabel";
            public static string Reports_StandardWeeksLabel = "Reports_StandardWeeksLabel";
            public static string Reports_StandardMonthsLabel = "Reports_StandardMonthsLabel";

            public static string Reports_StandardOthersText = "Reports_StandardOthersText";
            public static string Reports_StandardNotInDomainText = "Reports_StandardNotInDomainText";
        }

        /// <summary>
        /// HTML templates for a two-frame report page. The #...# tokens stay in the strings
        /// literally; filling them with sizes and body markup is left to the code that uses the
        /// templates.
        /// </summary>
        public static class ReportHtml
        {
            public const string ControlSizePlaceHolder = "#CONTROLS_SIZE#";
            public const string ReportSizePlaceHolder = "#REPORT_SIZE#";
            public const string BorderSizePlaceHolder = "#BORDER_SIZE#";
            public const string BodySectionPlaceHolder = "#BODY#";

            /// <summary>
            /// Outer frameset. The left frame loads SpecificControlsFrameName + ".html" and the
            /// right one ReportsFrameName + ".html", with column widths taken from the two size
            /// tokens. Resizing the left frame calls ResizeSpecificControls, which calls
            /// ResizeTablesWidth inside that frame, so the frame page has to define that function,
            /// as SpecificHtml does.
            /// </summary>
            public static readonly string MainHtmlBody = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Frameset//EN\"" +
                "\"http://www.w3.org/TR/html4/frameset.dtd\">" +
                "<HTML>\t" +
                    "<HEAD>\t" +
                        "<TITLE>Report Frameset Document</TITLE>" +
                        " <script language=\"javascript\"> \r\n" +
                        "                function ResizeSpecificControls()\r\n" +
                        "                {\r\n" +
                        "\t\t            self.SpecificControlsFrame.ResizeTablesWidth();\r\n" +
                        "\t            }\r\n" +
                        "\r\n" +
                        "\t\t\t     </script>" +
                    "</HEAD>" +
                    "<FRAMESET cols=\"" + ControlSizePlaceHolder + "," + ReportSizePlaceHolder + "\" border=\"" + BorderSizePlaceHolder + "\">" +
                        "<FRAME onresize='ResizeSpecificControls();' src=\"" + ProtectorReport.SpecificControlsFrameName + ".html" + "\" name = \"" + ProtectorReport.SpecificControlsFrameName + "\">" +
                        "<FRAME src=\"" + ProtectorReport.ReportsFrameName + ".html" + "\" name = \"" + ProtectorReport.ReportsFrameName + "\">" +
                    "</FRAMESET>" +
                "</HTML>";

            /// <summary>
            /// Head and script for the controls frame; #BODY# is where the body markup goes.
            /// ResizeTablesWidth sets every select to the frame's client width minus 2, never below
            /// 0. It resizes the body and tables only when ShouldResizeWidth sees a changed width
            /// and a version string without '7.0'. The variable perviousHeight holds the last
            /// client width seen, not a height. OnSelectMouseDown widens a select to minWidth
            /// pixels when it is narrower.
            /// </summary>
            public static readonly string SpecificHtml = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Frameset//EN\"" +
                                        "\"http://www.w3.org/TR/html4/frameset.dtd\">" +
                                        "<HTML>\t" +
                                            "<HEAD>\t" +
                                                "<TITLE>The control part</TITLE>" +
                                                "<script language=\"javascript\">   var perviousHeight = 0;\r\n" +
                                               "                    function BrowserVersion()\r\n" +
                                               "                    {\r\n" +
                                               "\t                    if (document.all)\r\n" +
                                               "\t                    var version=/MSIE \\d+.\\d+/\r\n" +
                                               "\r\n" +
                                               "\t                    if (!document.all)\r\n" +
                                               "\t\t                    return navigator.userAgent;\r\n" +
                                               "\t                    else\r\n" +
                                               "\t\t                    return navigator.appVersion.match(version);\r\n" +
                                               "                    }\r\n" +
                                               "\r\n" +
                                               "                    function ShouldResizeWidth()\r\n" +
                                               "                    {\r\n" +
                                               "\t\t\t            if (perviousHeight != document.documentElement.clientWidth)\r\n" +
                                               "\t\t\t            {\r\n" +
                                               "\t\t\t    \t        perviousHeight = document.documentElement.clientWidth;\r\n" +
                                               "\t                    \tvar version = BrowserVersion();\r\n" +
                                               "\t                    \treturn (version.toString().indexOf('7.0') == -1)\r\n" +
                                               "\t\t\t            }\r\n" +
                                               "\t\t\t            return false;\r\n" +
                                               "                    }\r\n" +
                                               "\r\n" +
                                               "                    function ResizeTablesWidth()\r\n" +
                                               "                    {\r\n" +
                                               "\t\t\t\t        var newWidth = document.documentElement.clientWidth - 2;\r\n" +
                                               "                        if (newWidth < 0)\r\n" +
                                               "                        {\r\n" +
                                               "                            newWidth = 0;\r\n" +
                                               "                        }\r\n" +
                                               "\r\n" +
                                               "                        if (ShouldResizeWidth())\r\n" +
                                               "\t                    {\r\n" +
                                               "                            document.body.style.width = newWidth;\r\n" +
                                               "                            \r\n" +
                                               "                            var elements = document.getElementsByTagName('Table');\r\n" +
                                               "\t\t                    for (var i = 0; i < elements.length; ++i)\r\n" +
                                               "\t\t                    {\t\t\t\r\n" +
                                               "\t\t\t                    elements[i].style.width = newWidth;\r\n" +
                                               "\t\t                    }\r\n" +
                                               "                        }\r\n" +
                                               "\r\n" +
                                               "                        var elements = document.getElementsByTagName('Select');\r\n" +
                                               "\t\t                for (var i = 0; i < elements.length; ++i)\r\n" +
                                               "\t\t                {\t\t\t\r\n" +
                                               "\t\t\t                elements[i].style.width = newWidth;\r\n" +
                                               "\t\t                }\r\n" +
                                               "                    }\r\n" +
                                               "                    function OnSelectMouseDown(selectVar, minWidth)\r\n" +
                                               "                    {\r\n" +
                                               "                        if (parseInt(selectVar.style.width) < minWidth)\r\n" +
                                               "                            selectVar.style.width = minWidth + 'px';\r\n" +
                                               "                    } \r\n" +
                                               "                    function OnSelectSelectionChange(selectVar) \r\n" +
                                               "                    { \r\n" +
                                               "\t\t\t            var newWidth = document.documentElement.clientWidth - 2;\r\n" +
                                               "                        if (newWidth < 0)\r\n" +
                                               "                        {\r\n" +
                                               "                            newWidth = '150px';\r\n" +
                                               "                        }\r\n" +
                                               "                        selectVar.style.width = newWidth;\r\n" +
                                               "                    }\r\n" +
                                               "                </script>\r\n" +
                                               "                    <STYLE>\r\n" +
                                               "                        HTML {\r\n" +
                                               "                         overflow-x:auto;\r\n" +
                                               "                        }\r\n" +
                                               "                      </STYLE>\r\n" +
                                               "                    </HEAD> " + BodySectionPlaceHolder + "</HTML>";
        }

        /// <summary>
        /// Column names of the containers table. Each member's ToString() serves both as the SQL
        /// column name and as the DataTable column key, so renaming a member changes the column it
        /// reads.
        /// </summary>
        public enum ContainersTableColumns
        {
            PK,
            DN,
            Name,
            Type
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs one schedule. It returns quietly when the schedule is off or publishes nowhere, and
        /// mails only a re-save notice when the report is after a reset. Otherwise it generates the
        /// report, archives it and mails it. The archive and mail steps each catch their own
        /// errors, so one failing does not stop the other. The failure recorded last is thrown at
        /// the end, with the successful ReportPublishMethod flags in its Tag.
        /// </summary>
        public static void RunScheduledReport(IReportGenerator generator, ReportSchedule schedule, ProtectorReport report, DBManager dbManager, Tracer tracer, int emailTimeOut, WindowsUserImpersonator impersonator)
        {
            // Flags of the publish steps that succeeded, where 0 means none; it is read only when
            // a failure is thrown, through its Tag.
            ReportPublishMethod publishMethod = 0;
            // Resource named after the executing assembly plus ".Strings"; it holds the keys
            // listed in Strings.
            ResourceManager outterStrings = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
            // Holds the failure to throw at the end. A mail failure overwrites an earlier archive
            // failure, so only the later one reaches the caller, although both are traced.
            SOperationAbortedException failure = null;
            // Path of the archived export while it is non-empty. The mail step reads it to choose
            // between reusing the archive and exporting a temporary copy, and may later point it
            // at that copy.
            string archiveFile = string.Empty;
            try
            {
                // When the schedule is not activated, or neither archiving nor mailing is on,
                // nothing is generated, no flag is set and nothing is thrown.
                if ((!schedule.ScheduleActivated) || (!schedule.ArchivingActivated && !schedule.MailingActivated))
                {
                    tracer.Debug("The scheduled report {0} wasn't generated because it is not activated", report.ID);
                    return;
                }
                tracer.Info("Running scheduled report {0} ({1})", report.ID, report.Name);
                string emailText;
                // Check if recommended to update the report because of OU reset
                if (report.IsAfterReset)
                {
                    tracer.Warning("Sending reset report mail message for report: {0}", report.Name);
                    // After a reset the report is neither generated nor archived, and only the
                    // localized re-save notice is mailed, without attachment, when mailing is on.
                    // The method returns here in both cases, so no failure is thrown unless the
                    // mail itself fails.
                    if (schedule.MailingActivated)
                    {
                        emailText = LocalizationUtils.GetString(outterStrings,
                                    Strings.ScheduledReportNeedsReSaveMessage, report.Name);
                        EmailReport_(report, schedule, tracer, emailTimeOut, string.Empty, emailText);
                        publishMethod |= ReportPublishMethod.Email;
                    }
                    return;
                }
                // Generate the report
                bool isEmptyReport = generator.GenerateReportDocument(report.Filter, false, dbManager);

                // Export the report to archive path
                if (schedule.ArchivingActivated)
                {
                    // Archive errors are caught here, traced and kept as a RASH_WriteExportError
                    // failure, so mailing still runs.
                    try
                    {

                        // The file name is the report name, a dash, the local time as MMddyy-HH.mm
                        // and the format name as extension, placed in the schedule's archive
                        // folder.
                        archiveFile = Path.Combine(schedule.ArchivePath, BuildFileName_(report.Name, schedule.ArchiveFormat));
                        // The using block disposes the impersonator handed in by the caller when
                        // the export ends or throws.
                        using (impersonator)
                        {
                            // Impersonation starts before the export so the file is written to
                            // ArchivePath under the impersonated account.
                            impersonator.Impersonate();
                            generator.ExportReport(schedule.ArchiveFormat, archiveFile);
                        }
                        tracer.Info("Exported report {0} ({1}) to file {2}", report.ID, report.Name, archiveFile);
                        publishMethod |= ReportPublishMethod.Archive;
                    }
                    catch (Exception e)
                    {
                        // Clearing the path makes the mail step export its own temporary copy
                        // instead of pointing at a file that was not written.
                        archiveFile = string.Empty;
                        tracer.Error(e, "Failed to export report {0} ({1}) to archive folder {2}", report.ID, report.Name, schedule.ArchivePath);
                        failure = SOperationAbortedException.FromException(e, Errors.RASH_WriteExportError);
                    }
                }

                // Export and attach a report in mail
                if (schedule.MailingActivated)
                {
                    string tmpReportFolder = null;
                    // True when the archive export succeeded. The archived file is then mailed or
                    // linked as it is, and no temporary copy is made or deleted.
                    bool emailLinkOnly = archiveFile != string.Empty;
                    // The finally below removes the temporary export whether or not mailing
                    // succeeded.
                    try
                    {
                        // try to attach the exported file in mail message - if failed send message without attachement
                        try
                        {
                            // Without an archived file, the report is exported in MailFormat into
                            // a folder named after the report under the system temp path.
                            if (!emailLinkOnly)
                            {
                                //Export report to mail format
                                tmpReportFolder = Path.Combine(Path.GetTempPath(), report.Name);

                                // Make sure the tmp report folder exists.
                                if (!Directory.Exists(tmpReportFolder))
                                {
                                    // The folder is created on demand because the export writes
                                    // straight into it.
                                    Directory.CreateDirectory(tmpReportFolder);
                                }

                                // Same naming as the archive file, but with MailFormat as the
                                // extension.
                                archiveFile = Path.Combine(tmpReportFolder,BuildFileName_(report.Name, schedule.MailFormat));
                                generator.ExportReport(schedule.MailFormat, archiveFile);
                            }

                            // do not send published report if the scedule requested to send empty files and
                            // the report is empty
                            if (!schedule.SendEmptyEmail && !isEmptyReport)
                            {
                                tracer.Warning("The report {0} ({1}) was empty and wasn't send due to schedule request", report.ID, report.Name);
                            }
                            else
                            {
                                // Mail the exported file
                                if (schedule.AddLink && schedule.MailingActivated && 
                                    schedule.ArchivingActivated && schedule.ArchiveFormat == schedule.MailFormat)
                                {
                                    //The emailBody is created from a resource + the exported file path.
                                    emailText = LocalizationUtils.GetString(outterStrings,
                                        Strings.ScheduledReportLinkEmailText, archiveFile);
                                    
                                    // The link branch above needs AddLink, both publish modes on
                                    // and equal archive and mail formats; the body then carries
                                    // the path in archiveFile. SendLinkOnly clears the path so
                                    // EmailReport_ adds no attachment and the mail holds just the
                                    // link text.
                                    if (schedule.SendLinkOnly)
                                    {
                                        archiveFile = string.Empty;
                                    }
                                }
                                else
                                {
                                    //The emailBody is created from a resource + the report Name.
                                    emailText = LocalizationUtils.GetString(outterStrings,
                                        Strings.ScheduledReportEmailText, report.Name);
                                }

                                // An empty archiveFile means no attachment; otherwise the archived
                                // file or the temporary copy is attached.
                                EmailReport_(report, schedule, tracer, emailTimeOut, archiveFile, emailText);
                                publishMethod |= ReportPublishMethod.Email;
                            }
                        }
                        catch (Exception e)
                        {
                            // The innermost exception is traced and wrapped as RASH_MailFailed, so
                            // the caller sees the root error of the export or send instead of its
                            // wrappers.
                            e = GetInnerException_(e);
                            tracer.Error(e, "Failed to publish report {0} ({1}) by mail ", report.ID, report.Name);
                            failure = SOperationAbortedException.FromException(e, Errors.RASH_MailFailed);
                        }
                    }
                    finally
                    {
                        // delete temporary folder anyway
                        try
                        {
                            // Only the temporary copy is removed. Directory.Delete with true
                            // deletes the folder and the files in it, and File.Delete on a path
                            // that no longer exists does not throw. Cleanup errors are only traced
                            // and never become the thrown failure.
                            if (!emailLinkOnly)
                            {
                                Directory.Delete(tmpReportFolder, true);
                                File.Delete(archiveFile);
                            }
                        }
                        catch (Exception e)
                        {
                            tracer.Error(e, "failed to delete report temp files");
                        }
                    }
                }
            }
            catch (SOperationAbortedException e)
            {
                // SOperationAbortedExceptions thrown by the steps above keep their own error code
                // instead of being wrapped as UnknownFailure.
                failure = e;
            }
            catch (Exception e)
            {
                tracer.Error(e, "Failed to run scheduled report {0} ({1})", report.ID, report.Name);
                failure = SOperationAbortedException.FromException(e, Errors.UnknownFailure);
            }
            // The failure leaves only here, with Tag set to the flags gathered so far, so the
            // caller learns which publish steps did succeed.
            if (failure != null)
            {
                failure.Tag = publishMethod;
                throw failure;
            }
        }

        /// <summary>
        /// Builds the comma-separated container caption. It reads the rows for the given PKs, or
        /// the Organization rows when the fragment is empty, and drops each row whose DN ends with
        /// another selected row's DN. It then sorts the rest by Name and joins at most MaxOuNames
        /// names. For example, rows with DNs 'OU=B,OU=A,DC=x' and 'OU=A,DC=x' leave only the
        /// second. Any error is rethrown as UnknownFailure.
        /// </summary>
        public static string PrepareContainersString(string containersXmlFragment, DBManager dbManager)
        {
            StringBuilder retContainers = new StringBuilder("");

            try
            {
                // fetch all containers data
                DataTable containersData = GetContainersData_(containersXmlFragment, dbManager);
                // The loop walks this copy because rows are deleted from containersData while it
                // runs; each copy row still supplies its DN and PK.
                DataTable filteredContainersData = containersData.Copy();

                // remove ancestors of each selected container.
                string containerDn;
                string filter;
                DataRow[] ancestorsRows;
                foreach (DataRow selectedRow in filteredContainersData.Rows)
                {

                    // The DN text is escaped because it is pasted into a DataTable.Select LIKE
                    // expression, where quotes, brackets, * and % have meaning.
                    containerDn = selectedRow[ContainersTableColumns.DN.ToString()].ToString();

                    // escape filter for search
                    containerDn = EscapeFilter_(containerDn);

                    // select ancestors
                    filter = "("
                             + ContainersTableColumns.DN + " LIKE '%" + containerDn + "') AND ("
                             + ContainersTableColumns.PK + " <> '" + selectedRow[ContainersTableColumns.PK.ToString()] + "')";

                    // LIKE '%dn' matches DNs that end with this DN, and the PK test keeps the row
                    // itself out. A row deleted in an earlier pass is no longer in the table, so
                    // it is not matched again.
                    ancestorsRows = containersData.Select(filter);

                    foreach (DataRow foundRow in ancestorsRows)
                    {
                        try
                        {
                            foundRow.Delete();
                        }
                        catch { }
                        // AcceptChanges right after each delete removes the row from the table for
                        // good, so later Select calls do not see it.
                        containersData.AcceptChanges();
                    }
                }

                containersData.AcceptChanges();

                // create a format string containing all the container values sorted by name
                containersData.DefaultView.Sort = ContainersTableColumns.Name + " ASC";

                // ToTable copies the rows in the view's sorted order, and the loop below depends
                // on that order.
                containersData = containersData.DefaultView.ToTable();

                //build specified container name string
                {
                    // counter passes MaxOuNames only when the loop broke early, which is the
                    // signal for the trailing " ...".
                    int counter = 0;
                    foreach (DataRow rowData in containersData.Rows)
                    {
                        if (counter++ >= MaxOuNames)
                            break;

                        retContainers.Append(rowData[ContainersTableColumns.Name.ToString()]);
                        retContainers.Append(", ");
                    }

                    if (retContainers.Length > 0)
                    {
                        // Each name is followed by ", ", and the last two characters are cut once
                        // at least one name was written.
                        retContainers.Remove(retContainers.Length - 2, 2);//remove the ", " at the end of the string
                        if (counter > MaxOuNames)
                        {
                            retContainers.Append(" ...");
                        }
                    }

                    containersData.Dispose();
                    filteredContainersData.Dispose();
                }
            }
            catch (Exception e)
            {
                // All errors, including database ones, leave as SOperationAbortedException with
                // UnknownFailure.
                throw SOperationAbortedException.FromException(e, Errors.UnknownFailure);
            }
            return retContainers.ToString();
        }

        /// <summary>
        /// Adds a script that cancels the context menu right after each exact "&lt;head&gt;" in the
        /// file. A head tag written in upper case or with attributes is not matched, and the file
        /// is then written back unchanged. The file is rewritten with File.WriteAllText's default
        /// UTF-8 encoding.
        /// </summary>
        public static void PlantDisableContextScript(string htmlPath)
        {
            string text = File.ReadAllText(htmlPath);
            
            // add script to disable the right click option
            text = text.Replace("<head>", "<head><script language=\"javascript\"> " +
                "document.oncontextmenu = function () {window.event.cancelBubble = true; return false;} </script>");
            
            File.WriteAllText(htmlPath, text);
        }

        /// <summary>
        /// Uses the standard time frame label key as the prefix.
        /// </summary>
        public static string GetStandardSubtitleTimeEntry(XmlNode timeFrameNode, ResourceManager resourceMgr, CultureInfo cultureInfo)
        {
            return GetStandardSubtitleTimeEntry(timeFrameNode, resourceMgr, cultureInfo,
                StandardLocalizationKeys.Reports_StandardTimeFrameLabel);
        }

        /// <summary>
        /// Builds the caption from the localized label, then the last or from/to text, then the
        /// between text when the between attribute is true. Here type must be an integer string and
        /// between a boolean string. Any error, such as a missing attribute, is rethrown as
        /// UnknownFailure. A type other than Last or Period adds nothing after the label.
        /// </summary>
        public static string GetStandardSubtitleTimeEntry(XmlNode timeFrameNode, ResourceManager resourceMgr, CultureInfo cultureInfo, string localizedTimeFrameLabel)
        {
			try
			{
            string timeFrameType = timeFrameNode.Attributes["type"].Value;
            string timeFrameBetween = timeFrameNode.Attributes["between"].Value;
            // Enum.ToObject accepts any integer, even one with no named member, which then falls
            // through the switch.
            ProtectorReport.TimeFrameTypes type = (ProtectorReport.TimeFrameTypes)(Enum.ToObject(typeof(ProtectorReport.TimeFrameTypes), Convert.ToInt32(timeFrameType)));
            bool between = (Convert.ToBoolean(timeFrameBetween));
            XmlNode toNode, fromNode, lastNode;

            StringBuilder retString = new StringBuilder();

            retString.Append(LocalizationUtils.GetString(resourceMgr, cultureInfo, localizedTimeFrameLabel));

            switch (type)
            {
                case ProtectorReport.TimeFrameTypes.Last:
                    // A missing child node gives null, and the display helpers then return an
                    // empty string instead of failing.
                    lastNode = timeFrameNode.SelectSingleNode("last");
                    retString.Append(GenerateLastDisplay_(lastNode, resourceMgr, cultureInfo));
                    break;
                case ProtectorReport.TimeFrameTypes.Period:
                    fromNode = timeFrameNode.SelectSingleNode("from");
                    toNode = timeFrameNode.SelectSingleNode("to");
                    retString.Append(GenerateFromToDisplay_(fromNode, toNode, resourceMgr, cultureInfo));
                    break;
            }

            if (between)
            {
                retString.Append(GenerateBetweenDisplay_(timeFrameNode.SelectSingleNode("betweenStart"), timeFrameNode.SelectSingleNode("betweenEnd"), resourceMgr, cultureInfo));
            }

            return retString.ToString();
			}
			catch(Exception e)
			{
				throw SOperationAbortedException.FromException(e, Errors.UnknownFailure);
			}
        }

        /// <summary>
        /// Adds the filter and each query body as attributes of tags after the lowercase
        /// "&lt;head&gt;" only; values are inserted XML-escaped between single quotes.
        /// </summary>
        public static void PlantInReportHtmlHead(string htmlPath, string filter, IDictionary queryConfigs)
        {
            // Builds one self-closing filter tag and one queryBody tag per dictionary entry. The
            // queryBody id is QueryBodyMetadataControlId followed by the escaped key, so each
            // query can be found by its key.
            StringBuilder htmlFilter = new StringBuilder("<filter id='");
            htmlFilter.Append(ProtectorReport.ReportFilterMetadataControlId);
            htmlFilter.Append("'  ");
            htmlFilter.Append(ProtectorReport.HtmlValueAttribute);
            htmlFilter.Append("='");
            htmlFilter.Append(XmlUtils.XmlEscape(filter));
            htmlFilter.Append("' />");

            // A null dictionary leaves only the filter tag.
            if (queryConfigs != null)
            {
                // foreach with a string loop variable casts every key, so a non-string key throws
                // InvalidCastException; values that are not strings become null through the as
                // cast.
                foreach (string key in queryConfigs.Keys)
                {
                    htmlFilter.Append("<queryBody id='");
                    htmlFilter.Append(ProtectorReport.QueryBodyMetadataControlId);
                    htmlFilter.Append(XmlUtils.XmlEscape(key));
                    htmlFilter.Append("' ");
                    htmlFilter.Append(ProtectorReport.HtmlValueAttribute);
                    htmlFilter.Append("='");
                    htmlFilter.Append(XmlUtils.XmlEscape(queryConfigs[key] as string));
                    htmlFilter.Append("' />");
                }
            }

            StringBuilder htmlFileText = new StringBuilder(File.ReadAllText(htmlPath));
            // StringBuilder.Replace inserts the tags after every lowercase "<head>". The file is
            // rewritten with the default UTF-8 encoding even when nothing matched.
            htmlFileText.Replace("<head>", "<head>" + htmlFilter);
            File.WriteAllText(htmlPath, htmlFileText.ToString());
        }

        /// <summary>
        /// Builds the WHERE predicate on columnName from the timeFrame element. Period gives a
        /// closed from/to range, and Last gives columnName &gt;= GMT now minus N units. An optional
        /// time-of-day window is then ANDed in when the between attribute is true. Null arguments
        /// throw ArgumentNullException, and a type other than Period or Last throws UnknownFailure.
        /// </summary>
        public static IPredicate GetTimeFramePredicate(IQueryBuilder builder, string columnName, XmlElement timeFrameNode)
        {
            if (builder == null)
            {
                throw new ArgumentNullException("builder");
            }
            if (columnName == null)
            {
                throw new ArgumentNullException("columnName");
            }
            if (timeFrameNode == null)
            {
                throw new ArgumentNullException("timeFrameNode");
            }

            IPredicate retPred;

            string strTimeframeType = timeFrameNode.Attributes["type"].Value;
            // Enum.Parse accepts a member name or its number, so "Last" and its numeric value both
            // work here.
            ProtectorReport.TimeFrameTypes type = (ProtectorReport.TimeFrameTypes)Enum.Parse(typeof(ProtectorReport.TimeFrameTypes), strTimeframeType);

            DateTime timeFrameStart;
            DateTime timeFrameEnd;

            // default values for report's "Last" time frame
            DateTimeUnits defaultLastUnits = (DateTimeUnits)(0);
            string[] lastValueStrings;
            int intLastValue;

            // get timeFrame
            switch (type)
            {
                // Both ends are inclusive: column >= from AND column <= to, with both dates read
                // by ProtectorReport.StringToDateTime.
                case ProtectorReport.TimeFrameTypes.Period:
                    // start and end time
                    timeFrameStart = ProtectorReport.StringToDateTime(timeFrameNode.GetElementsByTagName("from")[0].InnerText);
                    retPred = builder.BinaryPred(BinOperators.GreaterOrEqual, builder.ColumnName(columnName), builder.Value(timeFrameStart));
                    timeFrameEnd = ProtectorReport.StringToDateTime(timeFrameNode.GetElementsByTagName("to")[0].InnerText);
                    retPred = builder.BinaryPred(BinOperators.And,
                                                 retPred,
                                                 builder.BinaryPred(BinOperators.LessOrEqual,
                                                                    builder.ColumnName(columnName),
                                                                    builder.Value(timeFrameEnd)
                                                            ));

                    break;
                case ProtectorReport.TimeFrameTypes.Last:
                    // The last element holds "count,unit". For "3,Weeks" the switch turns 3 weeks
                    // into 21 days, since weeks are sent as days. Hours, days and months map
                    // straight to their DateTimeUnits.
                    lastValueStrings = timeFrameNode.GetElementsByTagName("last")[0].InnerXml.Split(',');
                    intLastValue = Convert.ToInt32(lastValueStrings[0]);
                    ProtectorReport.TimeUnits timeFrameUnits = (ProtectorReport.TimeUnits)Enum.Parse(typeof(ProtectorReport.TimeUnits), lastValueStrings[1]);
                    try
                    {
                        switch (timeFrameUnits)
                        {
                            case ProtectorReport.TimeUnits.Hours:
                                defaultLastUnits = DateTimeUnits.Hour;
                                break;
                            case ProtectorReport.TimeUnits.Days:
                                defaultLastUnits = DateTimeUnits.Day;
                                break;
                            case ProtectorReport.TimeUnits.Weeks:
                                defaultLastUnits = DateTimeUnits.Day;
                                intLastValue *= 7;
                                break;
                            case ProtectorReport.TimeUnits.Months:
                                defaultLastUnits = DateTimeUnits.Month;
                                break;
                            default:
                                throw new SOperationAbortedException(Errors.InvalidArgument,
                                                                     "ProtectorReport.eTimeUnits in timeFrameNode");
                        }
                    }
                    catch (OverflowException)
                    {
                        // On an OverflowException the window falls back to 36500 days.
                        defaultLastUnits = DateTimeUnits.Day;
                        intLastValue = 36500;
                    }
                    // The count is cast to uint for FuncSubDate, and the predicate keeps rows
                    // whose column is at or after GMT now minus that many units.
                    retPred = builder.BinaryPred(BinOperators.GreaterOrEqual,
                                                builder.ColumnName(columnName),
                                                builder.FuncSubDate(builder.FuncNowGMT(),
                                                                    (uint)intLastValue, defaultLastUnits));
                    break;
                default:
                    throw new SOperationAbortedException(Errors.UnknownFailure, "Invalid ProtectorReport.eTimeFrameTypes value");
            }


            // Check if between 2 dates was specified.
            bool between = (Convert.ToBoolean(timeFrameNode.Attributes["between"].Value));
            // The time-of-day window is skipped for a Last range counted in hours.
            if (between && defaultLastUnits != DateTimeUnits.Hour)
            {
                // betweenStart and betweenEnd hold TimeSpan text such as 22:00:00, and they are
                // compared with the time part of the column.
                TimeSpan mPeriodStart = TimeSpan.Parse(timeFrameNode.GetElementsByTagName("betweenStart")[0].InnerXml);
                TimeSpan mPeriodEnd = TimeSpan.Parse(timeFrameNode.GetElementsByTagName("betweenEnd")[0].InnerXml);

                IPredicate timeRangePred;

                // A start before the end gives one window, for example 09:00:00 to 17:00:00.
                // Otherwise the window wraps past midnight: 22:00:00 to 06:00:00 becomes 22:00:00
                // to 23:59:59 OR 00:00:00 to 06:00:00. Equal times such as 08:00:00 to 08:00:00
                // cover the whole day.
                if (mPeriodStart < mPeriodEnd)
                {
                    timeRangePred = builder.BinaryPred(BinOperators.And,
                                                  builder.BinaryPred(BinOperators.GreaterOrEqual,
                                                                    builder.FuncTime(builder.ColumnName(columnName)),
                                                                    builder.FuncTime(builder.Value(mPeriodStart.ToString()))),
                                                  builder.BinaryPred(BinOperators.LessOrEqual,
                                                                    builder.FuncTime(builder.ColumnName(columnName)),
                                                                    builder.FuncTime(builder.Value(mPeriodEnd.ToString()))));
                }
                else
                {
                    timeRangePred = builder.BinaryPred(BinOperators.Or,
                                                       builder.BinaryPred(BinOperators.And,
                                                                          builder.BinaryPred(BinOperators.GreaterOrEqual,
                                                                                             builder.FuncTime(builder.ColumnName(columnName)),
                                                                                             builder.FuncTime(builder.Value(mPeriodStart.ToString()))),
                                                                          builder.BinaryPred(BinOperators.LessOrEqual,
                                                                                             builder.FuncTime(builder.ColumnName(columnName)),
                                                                                             builder.Value("23:59:59"))),
                                                       builder.BinaryPred(BinOperators.And,
                                                                          builder.BinaryPred(BinOperators.GreaterOrEqual,
                                                                                             builder.FuncTime(builder.ColumnName(columnName)),
                                                                                             builder.Value("00:00:00")),
                                                                          builder.BinaryPred(BinOperators.LessOrEqual,
                                                                                             builder.FuncTime(builder.ColumnName(columnName)),
                                                                                             builder.FuncTime(builder.Value(mPeriodEnd.ToString())))));
                }

                // The window narrows the date range, so both must hold.
                retPred = PredicateUtils.CombinePredicates(builder, retPred, timeRangePred, BinOperators.And);
            }

            return retPred;
        }

        /// <summary>
        /// Builds an OR of IN predicates. It covers hosts named by the selected computer PKs, users
        /// named by the selected user PKs, and hosts and users under the groups, OUs, domains and
        /// organizations. OUs, domains and organizations are first expanded to their children
        /// through the domain data source, while groups are used as given. An empty column name
        /// leaves out every predicate for that column.
        /// </summary>
        public static IPredicate GetOrganizationalUnitsGridPredicate(IQueryBuilder builder, XmlElement commonNode, string hostColumnName,
            string userColumnName)
        {
            // The service registry comes from the DI container under "commonServiceRegistry", and
            // the domain data source from that registry under "DomainDataSource".
            IServiceRegistry registry = DIUtils.GetComponent<IServiceRegistry>(
               "commonServiceRegistry");



            IDomainManagerDataSource domainDS =
                            registry.GetService<DBDomainManagerDataSource>("DomainDataSource");

            List<uint> allSelectedUsers = new List<uint>();
            List<uint> allSelectedComputers = new List<uint>();
            List<uint> allSelectedMultiUnits = new List<uint>(); // groups, ous, domains, conpany

            XmlNode unitsNode = commonNode.SelectSingleNode("users");
            if (unitsNode != null)
            {
                // Each list node holds comma-separated numeric PKs, and an empty node adds
                // nothing.
                ConvertUnits_(allSelectedUsers, unitsNode.InnerText);
            }
            unitsNode = commonNode.SelectSingleNode("computers");
            if (unitsNode != null)
            {
                ConvertUnits_(allSelectedComputers, unitsNode.InnerText);
            }
            unitsNode = commonNode.SelectSingleNode("groups");
            if (unitsNode != null)
            {
                ConvertUnits_(allSelectedMultiUnits, unitsNode.InnerText);
            }

            unitsNode = commonNode.SelectSingleNode("ous");
            if (unitsNode != null)
            {
                // Only the ids that GetContainerChildren returns for each id are added, and
                // repeated ids are not removed.
                ConvertParentUnits_(allSelectedMultiUnits, unitsNode.InnerText, domainDS);
            }
            unitsNode = commonNode.SelectSingleNode("domains");
            if (unitsNode != null)
            {
                ConvertParentUnits_(allSelectedMultiUnits, unitsNode.InnerText, domainDS);
            }
            unitsNode = commonNode.SelectSingleNode("organizations");
            if (unitsNode != null)
            {
                ConvertParentUnits_(allSelectedMultiUnits, unitsNode.InnerText, domainDS);
            }

            List<IPredicate> whereList = new List<IPredicate>();

            // Computer PKs become a sub-select of client names that the host column is tested
            // against.
            if (hostColumnName != string.Empty && allSelectedComputers.Count != 0)
            {
                whereList.Add(PredicateUtils.CreateInSetPredicate(builder, hostColumnName,
                    DBDomainManagerDataSource.BuildClientNamesByPkSelectStatement(builder, allSelectedComputers)));
            }

            if (userColumnName != string.Empty && allSelectedUsers.Count != 0)
            {
                whereList.Add(PredicateUtils.CreateInSetPredicate(builder, userColumnName,
                    DBDomainManagerDataSource.BuildUserNamesByPkSelectStatement(builder, allSelectedUsers)));
            }

            // Multi-unit ids feed both the host and the user column, each through its own name
            // sub-select.
            if (allSelectedMultiUnits.Count != 0)
            {
                if (hostColumnName != string.Empty)
                {
                    whereList.Add(
                        PredicateUtils.CreateInSetPredicate(
                            builder, hostColumnName, DBDomainManagerDataSource.BuildClientNamesSelectStatement(builder, allSelectedMultiUnits)
                        ));
                }

                if (userColumnName != string.Empty)
                {
                    whereList.Add(
                        PredicateUtils.CreateInSetPredicate(
                            builder, userColumnName, DBDomainManagerDataSource.BuildUserNamesSelectStatement(builder, allSelectedMultiUnits)
                        ));
                }
            }

            // The OR means a row passes when it matches any one selection.
            return PredicateUtils.CombinePredicates(builder, whereList, BinOperators.Or);
        }

        /// <summary>
        /// Splits a containers string into id lists. A string that does not start with ';' becomes
        /// one list split on commas. A string that starts with ';' is cut at the first '_', loses
        /// the leading ';' and gives one list per ';'-separated group. For example, ";1,2;3_7"
        /// gives [1,2] and [3]. Null throws ArgumentNullException.
        /// </summary>
        public static List<IList> GetSubTrees(string containers)
        {
            if (containers == null)
            {
                throw new ArgumentNullException("containers");
            }

            List<IList> subTrees = new List<IList>();

            if (containers.IndexOf(';') != 0)//if true then this unit support multi unit filtering - old versions of unit that only support intersection - except for sub trees
            {
                IList units = TextUtils.SplitByDelimiter(containers, ','.ToString());
                subTrees.Add(units);
            }
            else//new version of units that support subtrees with or condition
            {
                //handle new units containers fragment
                int pIndex = containers.IndexOf('_');
                if (pIndex != (-1))
                {
                    containers = containers.Remove(pIndex);//remove performances fragment
                }
                containers = containers.Remove(0, 1);

                string[] treeNodes = containers.Split(';');
                foreach (string node in treeNodes)
                {
                    subTrees.Add(TextUtils.SplitByDelimiter(node, ','.ToString()));
                }
            }

            return subTrees;
        }

        /// <summary>
        /// Flattens the string through ReportingContainerUtils.ConvertContainersCascade, then
        /// splits the result on commas into one list.
        /// </summary>
        public static IList GetUnifiedTree(string containers)
        {
            string strUnifiedTree = ReportingContainerUtils.ConvertContainersCascade(containers);
            return TextUtils.SplitByDelimiter(strUnifiedTree, ','.ToString());
        }

        /// <summary>
        /// Adds a computed total column, the sum of valueColumns with nulls as 0, and sorts by it
        /// descending. With at most maxRows rows, dt becomes a sorted copy without the total.
        /// Otherwise the first maxRows - 1 rows are kept and the rest are summed into one new row
        /// whose headerColumnName cell is headerColumnValue. For example, with 8 rows and maxRows
        /// 5, rows 1 to 4 are kept and rows 5 to 8 are summed. dt is replaced through ref and the
        /// old table disposed.
        /// </summary>
        public static void SummarizePivotTable(ref DataTable dt, ICollection valueColumns, string headerColumnName, string headerColumnValue, int maxRows)
        {
            if (dt == null)
            {
                throw new ArgumentNullException("dt");
            }


            StringBuilder expressionBuilder = new StringBuilder();

            foreach (string key in valueColumns)
            {
                // For columns a and b the expression reads "ISNULL(a, 0) + ISNULL(b, 0) + " until
                // the trailing " + " is cut.
                expressionBuilder.AppendFormat("ISNULL({0}, 0) + ", key);
            }
            if (expressionBuilder.Length > 0)//remove the " + " from the end (last 3 chars)
            {
                expressionBuilder.Remove(expressionBuilder.Length - 3, 3);
            }

            // The expression column is evaluated by the DataTable itself and is typed double.
            dt.Columns.Add("total", typeof(double), expressionBuilder.ToString());
            dt.DefaultView.Sort = "total DESC";

            if (dt.Rows.Count <= maxRows)
            {
                DataTable salt = dt.DefaultView.ToTable();
                salt.Columns.Remove("total");
                dt.Dispose();
                dt = salt;
                return;
            }

            // Clone copies only the schema, including the total column, which is removed from
            // maxTable before the summary row is built.
            DataTable remainders = dt.Clone();
            DataTable maxTable = dt.Clone();
            using (DataTable sorted = dt.DefaultView.ToTable())
            {

                int i;
                DataRow row;
                for (i = 0; i < dt.Rows.Count; i++)
                {
                    row = sorted.Rows[i];
                    // The first maxRows - 1 sorted rows are kept, which leaves room for the
                    // summary row.
                    if (i < (maxRows - 1))
                    {
                        maxTable.ImportRow(row);
                    }
                    else
                    {
                        remainders.ImportRow(row);
                    }
                }
                maxTable.Columns.Remove("total");

                DataRowView rowView = maxTable.DefaultView.AddNew();

                foreach (DataColumn column in maxTable.Columns)
                {
                    // In the summary row the header column gets headerColumnValue, other string
                    // columns are left blank, and every other column gets the long sum of the
                    // remainder rows.
                    if (column.ColumnName == headerColumnName)
                    {
                        rowView[column.ColumnName] = headerColumnValue;
                        continue;
                    }
                    if (column.DataType == typeof(string))
                    {
                        rowView[column.ColumnName] = string.Empty;
                        continue;
                    }

                    // Values are added as Int64. Convert.ToInt64 rounds fractional values to the
                    // nearest even integer, so 2.5 adds 2, and values that cannot convert are
                    // skipped.
                    long val = 0;

                    foreach (DataRow remainderRow in remainders.Rows)
                    {
                        object remainderValue = remainderRow[column.ColumnName];
                        if (remainderValue != null && !(remainderValue is DBNull))
                        {
                            try
                            {
                                val += Convert.ToInt64(remainderRow[column.ColumnName]);
                            }
                            catch { }
                        }
                    }

                    rowView[column.ColumnName] = val;
                }

                dt.Dispose();
                dt = rowView.DataView.ToTable();

                maxTable.Dispose();
                remainders.Dispose();
            }

        }

        /// <summary>
        /// Folds every row from index MaxLinesNumber - 1 to the end into one new row appended last.
        /// It sums double, Int64 and int columns, sets othersColumnName to othersTitle, and leaves
        /// other columns empty. With 10 rows and MaxLinesNumber 4, rows 3 to 9 are merged, leaving
        /// 3 rows plus the others row. Rows are removed with DataRow.Delete, so rows already
        /// committed stay in the collection marked Deleted until AcceptChanges.
        /// </summary>
        public static void DecreaseTableRowToOthers(ref DataTable table, int MaxLinesNumber, string othersTitle, string othersColumnName)
        {
            if (table.Rows.Count <= MaxLinesNumber)
            {
                return;
            }

            DataRow others = table.NewRow();

            // Walking from the end keeps lower indexes valid when Delete removes a newly added row
            // outright.
            for (int i = table.Rows.Count - 1; i >= MaxLinesNumber - 1; i--)
            {
                for (int j = 0; j < table.Columns.Count; j++)
                {
                    // Cells whose text is empty, DBNull included, add nothing, and the same test
                    // treats a still-empty sum cell as 0.
                    if (!(table.Rows[i][j].ToString() == string.Empty))
                    {
                        if (table.Columns[j].DataType == typeof(double))
                        {
                            others[j] = Convert.ToDouble((others[j].ToString() == string.Empty) ? 0 : others[j])
                                       + Convert.ToDouble((table.Rows[i][j].ToString() == string.Empty) ? 0 : table.Rows[i][j]);
                        }
                        if (table.Columns[j].DataType == typeof(Int64))
                        {
                            others[j] = Convert.ToInt64((others[j].ToString() == string.Empty) ? 0 : others[j])
                                       + Convert.ToInt64((table.Rows[i][j].ToString() == string.Empty) ? 0 : table.Rows[i][j]);
                        }
                        if (table.Columns[j].DataType == typeof(int))
                        {
                            others[j] = Convert.ToInt32((others[j].ToString() == string.Empty) ? 0 : others[j])
                                       + Convert.ToInt32((table.Rows[i][j].ToString() == string.Empty) ? 0 : table.Rows[i][j]);
                        }
                    }
                }
                table.Rows[i].Delete();
            }

            // othersColumnName must name a column that accepts the title string.
            others[othersColumnName] = othersTitle;

            table.Rows.Add(others);

        }

        /// <summary>
        /// Filters on both user name and machine name.
        /// </summary>
        public static IPredicate GetCommonWherePredicateForClientEvents(XmlNode containersNode, XmlNode timeFilterNode, IQueryBuilder builder)
        {
            return GetCommonWherePredicateForClientEvents(containersNode, timeFilterNode, builder, true, true);
        }

        /// <summary>
        /// Builds the client events WHERE from an OR of user-name and machine-name IN predicates
        /// for the listed containers, ANDed with the LogTime time frame predicate. The container
        /// text is flattened: ';' and '_' become commas and all ids form one list, so "1,2;3_7" is
        /// read as 1, 2, 3 and 7. An empty or missing containers node, or both flags false, adds no
        /// container predicate.
        /// </summary>
        public static IPredicate GetCommonWherePredicateForClientEvents(XmlNode containersNode, XmlNode timeFilterNode, IQueryBuilder builder, bool queryUsers, bool queryMachines)
        {
            IPredicate containersLocationPred = null;

            if (true == (queryMachines || queryUsers))
            {
                if (containersNode != null && containersNode.InnerText != string.Empty)
                {
                    string containersToParse = containersNode.InnerText.Replace(";", ",");
                    containersToParse = containersToParse.Replace("_", ",");
                    IList unitsList = TextUtils.SplitByDelimiter(containersToParse, ",");

                    // When a flag is false its predicate is null, and CombinePredicates receives
                    // that null as an operand.
                    IPredicate userContainerPredicate = queryUsers ?
                        PredicateUtils.CreateInSetPredicate(
                        builder, ClientEventsProperties.UserName.ToString(),
                        DBDomainManagerDataSource.BuildUserNamesSelectStatement(builder, unitsList)) : null;

                    IPredicate machineContainerPredicate = queryMachines ?
                        PredicateUtils.CreateInSetPredicate(
                        builder, ClientEventsProperties.MachineName.ToString(),
                        DBDomainManagerDataSource.BuildClientNamesSelectStatement(builder, unitsList)) : null;

                    containersLocationPred = PredicateUtils.CombinePredicates(builder,
                        userContainerPredicate, machineContainerPredicate,
                        BinOperators.Or);
                }
            }
            IPredicate timeFramePred = null;
            if (timeFilterNode != null)
            {
                // The as cast yields null for a node that is not an element, and
                // GetTimeFramePredicate then throws ArgumentNullException.
                timeFramePred = GetTimeFramePredicate(builder, ClientEventsProperties.LogTime.ToString(), timeFilterNode as XmlElement);
            }

            return PredicateUtils.CombinePredicates(builder, containersLocationPred, timeFramePred, BinOperators.And);
        }

        /// <summary>
        /// Wraps the body in a center element by text replacement. "&lt;center&gt;" goes before
        /// every "&lt;body", so body tags with attributes also match, and "&lt;/center&gt;" after
        /// every "&lt;/body&gt;". Unlike the other HTML helpers, it writes with Encoding.UTF8,
        /// which puts a byte order mark at the start of the file.
        /// </summary>
        public static void AlignHtmlToCenter(string htmlPath)
        {
            StringBuilder htmlFileText = new StringBuilder(File.ReadAllText(htmlPath));
            htmlFileText.Replace("<body", "<center><body");
            htmlFileText.Replace("</body>", "</body></center>");
            File.WriteAllText(htmlPath, htmlFileText.ToString(), Encoding.UTF8);
        }


        /// <summary>
        /// Returns idColumnName &lt;= MAX(idColumnName) of tableName, read once here, so queries
        /// built with it skip rows whose id is greater than that value. An empty table yields
        /// ulong.MaxValue, which keeps every row. The read is tried up to five times, and after
        /// five failures RASH_FailedGettingEventId is thrown. Every error is traced before being
        /// rethrown.
        /// </summary>
        public static IPredicate GetMaxEventIdPredicate(string tableName, string idColumnName, DBManager manager,
            Tracer tracer)
        {
            try
            {
                IQueryBuilder qb = manager.QueryBuilder;

                ISelect select = qb.Select(
                    new[] { qb.FuncMax(qb.ColumnName(idColumnName)) },
                    new[] { qb.FromClause(tableName) },
                    null, null, null);

                object maxEventId = null;

                // Each failed try sleeps 6000 ms, the last one included, so five failures cost at
                // least 30 seconds before the throw.
                const int maxAttempts = 5;
                int attemptCount = 0;
                bool success = false;
                const int timeout = 6000; // 6 sec intervals between retries.

                while (attemptCount < maxAttempts && !success)
                {
                    try
                    {
                        maxEventId = manager.ExecuteScalar(select);
                        success = true;
                    }
                    catch (Exception exception)
                    {
                        // The pre-increment makes the logged retry number 1 for the first failure.
                        tracer.Warning(exception, "Failed retrieving max event id, retry #{0}", ++attemptCount);
                        Thread.Sleep(timeout);
                    }
                }

                if (!success)
                {
                    throw new SOperationAbortedException(Errors.RASH_FailedGettingEventId);
                }

                if (maxEventId == null || maxEventId is DBNull)
                {
                    maxEventId = ulong.MaxValue;
                }

                return qb.BinaryPred(BinOperators.LessOrEqual, qb.ColumnName(idColumnName),
                                           qb.Value(Convert.ToUInt64(maxEventId)));
            }
            catch (Exception e)
            {
                tracer.Error(e);
                // throw; keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Runs the select and returns its table, trying up to five times with a 6 second sleep
        /// after each failure. After five failures it throws with the same
        /// RASH_FailedGettingEventId code as GetMaxEventIdPredicate. Every error is traced and
        /// rethrown.
        /// </summary>
        public static DataTable SafeRunDbSelect(DBManager manager, ISelect select, Tracer tracer)
        {

            try
            {
                const int maxAttempts = 5;
                int attemptCount = 0;
                const int timeout = 6000; // 6 sec intervals between retries.

                while (attemptCount < maxAttempts)
                {
                    try
                    {
                        return manager.Select(select);
                    }
                    catch (Exception exception)
                    {
                        tracer.Warning(exception, "Failed to run query, retry #{0}", ++attemptCount);
                        Thread.Sleep(timeout);
                    }
                }

                // Reached only after five failed tries.
                throw new SOperationAbortedException(Errors.RASH_FailedGettingEventId);
            }
            catch (Exception e)
            {
                tracer.Error(e);
                throw;
            }
        }

        #region Replace Internal Ids

        /// <summary>
        /// Replaces removableId with remainingId as a whole delimited id inside the named node of the
        /// filter's common section. Returns null when the node is missing or nothing changed,
        /// otherwise the same report, whose filter was changed in place.
        /// </summary>
        public static ProtectorReport ReplaceInternalId(ProtectorReport report, string xmlKey,
                                                        string remainingId, string removableId)
        {
            // Only the first common element of the filter is searched, and a filter without one
            // throws UnknownFailure.
            XmlElement xmlFilter = report.FilterXml;
            XmlNodeList commonNodes = xmlFilter.GetElementsByTagName("common");

            if (commonNodes.Count == 0)
            {
                throw new SOperationAbortedException(Errors.UnknownFailure,
                                                     "ReplaceInternalId received filter with no common section");
            }
            XmlNode commonNode = commonNodes[0];

            // xmlKey is evaluated as an XPath relative to the common node, and no match returns
            // null.
            XmlNode keyNode = commonNode.SelectSingleNode(xmlKey);

            if (keyNode == null)
            {
                return null;
            }

            // Only whole ids delimited by ',', ';' or '_' are replaced; replacing "1" in "1,11"
            // gives "2,11" for remainingId "2".
            string replacedValue = Regex.Replace(keyNode.InnerXml,
                "(?<=^|[,;_])" + Regex.Escape(removableId) + "(?=$|[,;_])",
                remainingId.Replace("$", "$$"));

            // Comparing the raw InnerXml tells whether any whole id matched.
            if (replacedValue == keyNode.InnerXml)
                return null;

            // Setting InnerXml parses the text as markup, so the new value has to be well-formed
            // XML content.
            keyNode.InnerXml = replacedValue;
            return report;
        }

        #endregion

        #region Legacy Reports

        /// <summary>
        /// Enables the column's TextFilter in the query body, sets its text and returns the
        /// filter's string form. The query is changed in place, and a column whose filter has
        /// another type throws InvalidCastException.
        /// </summary>
        public static string InitilizeTextFilter(Query query, string columnName, string text)
        {
            TextFilter filter = (TextFilter)query.Body[columnName];

            filter.Enabled = true;
            filter.Text = text;

            return filter.ToString();
        }

        /// <summary>
        /// Enables the column's EnumerationFilter and adds every value, first clearing the existing
        /// ones when clearExistingValues is true. The query is changed in place and the filter's
        /// string form is returned.
        /// </summary>
        public static string InitilizeEnumerationFilter(Query query, string columnName, long[] values, bool clearExistingValues)
        {
            EnumerationFilter filter = (EnumerationFilter)query.Body[columnName];

            filter.Enabled = true;
            if (clearExistingValues)
            {
                filter.Values.Clear();
            }
            foreach (long value in values)
            {
                filter.Values.Add(value);
            }

            return filter.ToString();
        }

        /// <summary>
        /// Enables the column's StorageSizeFilter with the given minimum and units, changing the
        /// query in place.
        /// </summary>
        public static string InitilizeStorageFilter(Query query, string columnName, long minValue, StorageSizeUnits units)
        {
            StorageSizeFilter filter = (StorageSizeFilter)query.Body[columnName];

            filter.Enabled = true;
            filter.MinValue = minValue;
            filter.Units = units;

            return filter.ToString();
        }

        #endregion
        /// <summary>
        /// Extract time frame type from xml node.
        /// </summary>
        /// <param name="timeFrameNode"></param>
        /// <returns></returns>
        public static ProtectorReport.TimeFrameTypes GetTimeFrameType(XmlNode timeFrameNode)
        {
            // Enum.Parse accepts a member name or number; a missing type attribute throws
            // NullReferenceException.
            return (ProtectorReport.TimeFrameTypes)Enum.Parse(typeof(ProtectorReport.TimeFrameTypes), timeFrameNode.Attributes["type"].Value);
        }

        /// <summary>
        /// Gets the standard translated and formatted title for report, colunmar or grid by localized report
        /// name and current date and time.
        /// </summary>
        /// <param name="resourceManager"></param>
        /// <param name="titleKey">The reasource key that holds the unformatted name of the report to be
        /// displayed on title</param>
        /// <returns></returns>
        public static string GetStandardTitleString(ResourceManager resourceManager, string titleKey)
        {
            // Always includes the date.
            return GetStandardTitleString(resourceManager, titleKey, true);
        }

        /// <summary>
        /// Gets the standard translated and formatted title for report, colunmar or grid by localized report
        /// name and current date and time.
        /// </summary>
        /// <param name="resourceManager"></param>
        /// <param name="titleKey">The reasource key that holds the unformatted name of the report to be
        /// displayed on title</param>
        /// <param name="showDate">Whethere a string representing current date time should be added</param>
        /// <returns></returns>
        public static string GetStandardTitleString(ResourceManager resourceManager, string titleKey, bool showDate)
        {
            // The key is resolved to the report name before formatting.
            string simpleReportName = LocalizationUtils.GetString(resourceManager, titleKey);
            return GetStandardTitleStringByReportName(resourceManager, simpleReportName, showDate);
        }

        /// <summary>
        /// Gets the standard translated and formatted title for report, colunmar or grid by localized report
        /// name and current date and time.
        /// </summary>
        /// <param name="resourceManager"></param>
        /// <param name="reportName">The unformatted name of the report to be displayed on title</param>
        /// <param name="showDate">Whethere a string representing current date time should be added</param>
        /// <returns></returns>
        public static string GetStandardTitleStringByReportName(ResourceManager resourceManager, string reportName, bool showDate)
        {
            // Without the date the name is returned bare and is not passed through the title
            // format.
            if (!showDate)
                return reportName;

            string titleFormatString = LocalizationUtils.GetString(resourceManager, StandardLocalizationKeys.Reports_StandardTitleFormat);
            string dateFormatString = LocalizationUtils.GetString(resourceManager, StandardLocalizationKeys.Reports_StandardDateFormat);

            string timeString;
            DateTime date = DateTime.Now;
            // The stamp is the current UTC time formatted with the localized date format. The
            // format string is read without a culture argument, unlike the time frame captions.
            timeString = date.ToUniversalTime().ToString(dateFormatString);

            // The title format gets the name as {0} and the time stamp as {1}.
            return string.Format(titleFormatString, reportName, timeString);
        }

        /// <summary>
        /// Gets the standard translated and formated entry for the subtitle part of a report by the fragment
        /// of the given container.
        /// </summary>
        /// <param name="resourceManager">Your report's resource manager</param>
        /// <param name="containersXmlFragment">The report filter fragment that contains containers Ids.</param>
        /// <param name="dbManager">An initialized DB Manager that enables querying the container names</param>
        /// <returns></returns>
        public static string GetStandardSubtitleContainersEntry(ResourceManager resourceManager, string containersXmlFragment, DBManager dbManager)
        {
            // The fragment is first flattened by ConvertContainersCascade, so the names are
            // pruned, sorted by name and capped at MaxOuNames as PrepareContainersString does.
            string containerNames = PrepareContainersString(
                ReportingContainerUtils.ConvertContainersCascade(containersXmlFragment),
                dbManager);

            return GetStandardSubtitleContainersEntry_(resourceManager, containerNames);
        }

        public static string GetStandardSubtitleContainersEntry(ResourceManager resourceManager, IList<string> containers)
        {
            // Names are joined as given, with no database lookup, sorting or cap.
            string containerNames = TextUtils.ConcatStrings<string>(", ", containers);

            return GetStandardSubtitleContainersEntry_(resourceManager, containerNames);
        }

        public static string GetStandardSubtitleContainersEntry(ResourceManager resourceManager, IList<string> containers, string containersXmlFragment, DBManager dbManager)
        {
            // A non-null list wins; the fragment and database are used only when containers is
            // null.
            return containers != null
                ? GetStandardSubtitleContainersEntry(resourceManager, containers)
                : GetStandardSubtitleContainersEntry(resourceManager, containersXmlFragment, dbManager);
        }

        /// <summary>
        /// Gets a standard translated and formatted entry string within the subtitle section of the
        /// report by the given entry name localization key and values.
        /// </summary>
        /// <param name="resourceManager">The resources of the report.</param>
        /// <param name="entryNameKey">The resource key of the entry name string</param>
        /// <param name="selection">Values of the entry</param>
        /// <returns></returns>
        public static string GetStandardSubtitleSelectionEntry(ResourceManager resourceManager, string entryNameKey, IList<string> selection)
        {
            // An empty selection yields an empty entry, which GetStandardSubtitleString then
            // leaves out; a null selection throws NullReferenceException.
            if (selection.Count == 0)
            {
                return string.Empty;
            }

            string selectionStrings = TextUtils.ConcatStrings<string>(", ", selection);

            string entryNameString = LocalizationUtils.GetString(resourceManager, entryNameKey);

            string retString = LocalizationUtils.GetString(resourceManager, StandardLocalizationKeys.Reports_StandardSubtitleEntryFormat);

            // The entry format gets the localized entry name as {0} and the joined values as {1}.
            return string.Format(retString, entryNameString, selectionStrings);
        }

        /// <summary>
        /// Gets the formatted subtitle string of a report from given entries.
        /// </summary>
        /// <param name="subtitleEntries">An entry should either have both its name and value, or just its value.</param>
        /// <returns></returns>
        public static string GetStandardSubtitleString(params string[] subtitleEntries)
        {
            // Null and empty entries are skipped and the rest are joined with a blank line, so
            // ("A", "", "B") gives A and B separated by two newlines.
            IList<string> nonEmptyEntries = new List<string>(subtitleEntries.Length);
            foreach (string entry in subtitleEntries)
            {
                if (!string.IsNullOrEmpty(entry))
                {
                    nonEmptyEntries.Add(entry);
                }
            }

            return TextUtils.ConcatStrings("\n\n", nonEmptyEntries);
        }

        public static string GetStandardNoResultsString(ResourceManager resourceManager)
        {
            return LocalizationUtils.GetString(resourceManager,
                StandardLocalizationKeys.Reports_StandardEmptyReportText);
        }

        #endregion
        #region Private Methods
        /// <summary>
        /// Mail the report with the mail settings arguments
        /// </summary>
        /// <param name="report">the report to send</param>
        /// <param name="schedule">the scheduling information</param>
        /// <param name="tracer">the logger</param>
        /// <param name="emailTimeOut">the mail server connection timeout</param>
        /// <param name="fileName">the file to attach</param>
        /// <param name="emailBody">the html report data file mail</param>
        private static void EmailReport_(ProtectorReport report, ReportSchedule schedule, Tracer tracer, int emailTimeOut, string fileName, string emailBody)
        {

            tracer.Info("Publishing report {0} by mail", report.Name);

            // SMTP settings come from the schedule's sender. The port is parsed with Int32.Parse,
            // so a non-numeric port throws FormatException, and the user name and password are set
            // only when Authenticate is true.
            MailSender mailSender = schedule.Sender;

            EnhancedMailMessage message = new EnhancedMailMessage();
            
            message.SMTPServerName = mailSender.SmtpServer;
            message.SMTPServerPort = Int32.Parse(mailSender.SmtpServerPort);

            // authentication
            if (mailSender.Authenticate)
            {
                message.SMTPUserName = mailSender.UserName;
                message.SMTPUserPassword = mailSender.UserPassword;
            }

            //from addresses
            message.From = new MailAddress(mailSender.From);

            //to addresses
            foreach (string address in schedule.GetAddressees()) message.To.Add(address);

            //subject
            message.Subject = schedule.MailSubject;

            //body
            message.IsBodyHtml = true;
            // The body is sent as HTML.
            message.Body = emailBody;

            //attachment
            if (fileName != string.Empty)
            {
                // An empty fileName means no attachment; otherwise the file at that path is
                // attached.
                message.Attachments.Add(new Attachment(fileName));
            }
            message.ConnectionTimeout = emailTimeOut;
            // Send failures propagate to RunScheduledReport, which turns them into its thrown
            // failure.
            message.Send();
            message.Dispose();

            tracer.Info("Publishing report {0} by mail - done", report.Name);
        }

        /// <summary>
        /// Builds the exported report file name
        /// </summary>
        /// <param name="name">The report's name</param>
        /// <param name="format">The type of export</param>
        /// <returns></returns>
        private static string BuildFileName_(string name, ReportExportFormats format)
        {
            // At 14:05 local time the name reads Name-MMddyy-14.05, then "." and the format's enum
            // name, so runs in the same minute produce the same name. DateTime.Now is already
            // local, so ToLocalTime leaves it as it is.
            return name + "-" + DateTime.Now.ToLocalTime().ToString("MMddyy-HH.mm") + "." + format;
        }

        /// <summary>
        /// Retreive the legibale inner exception
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private static Exception GetInnerException_(Exception e)
        {
            while (e.InnerException != null) e = e.InnerException;
            // Follows InnerException to the innermost one, and the argument must not be null.
            return e;
        }

        /// <summary>
        /// Escapes a value for a DataTable.Select LIKE pattern. '[' becomes [[], ']' becomes []],
        /// each character in the list below is wrapped in brackets, and a single quote is doubled.
        /// For example, "OU=a'b" becomes "OU[=]a''b". Brackets are handled first so the brackets
        /// added afterwards are not escaped again.
        /// </summary>
        private static string EscapeFilter_(string vstrRawFilter)
        {
            string filter = vstrRawFilter;

            // Characters that need encapsulation : \ / = > < + - * % & | ^ ' "
            string[] escapeChars = { "~", "(", ")", "#", "\\", "/", "=", ">", "<", "+", "-", "*", "%", "&", "|", "^", "'", "\"" };

            // escape brackets
            if (filter.IndexOf("[") > 0 || filter.IndexOf("]") > 0)
            {
                // For "a[b]" the parts are "a" and "b]". Each part gets a "[[]" prefix and its ']'
                // turns into "[]]", giving "[[]a[[]b[]]". Dropping the first three characters
                // leaves "a[[]b[]]".
                string[] arrContainers = filter.Split('[');
                filter = "";

                foreach (string str in arrContainers)
                {
                    filter += "[[]" + str.Replace("]", "[]]");
                }

                filter = filter.Remove(0, 3);
            }

            // escape other characters
            foreach (string illegalChar in escapeChars)
            {
                // The value sits inside a single-quoted literal in the Select filter, where a
                // quote is escaped by doubling it, not by brackets.
                if (illegalChar == "'")
                {
                    filter = filter.Replace(illegalChar, "'" + illegalChar);
                }
                else
                {
                    filter = filter.Replace(illegalChar, "[" + illegalChar + "]");
                }
            }

            return filter;
        }

        /// <summary>
        /// Selects DN, Name, PK and Type from the containers table for the PKs in the
        /// comma-separated fragment. When the fragment is empty it selects rows of type
        /// Organization instead. Errors are rethrown as UnknownFailure.
        /// </summary>
        private static DataTable GetContainersData_(string containersXmlFragment, DBManager dbManager)
        {
            //Fetch all containers data.
            try
            {
                IQueryBuilder qb = dbManager.QueryBuilder;

                IColumnName[] columns = { qb.ColumnName(ContainersTableColumns.DN.ToString()),
                                            qb.ColumnName(ContainersTableColumns.Name.ToString()),
                                            qb.ColumnName(ContainersTableColumns.PK.ToString()),
                                            qb.ColumnName(ContainersTableColumns.Type.ToString())
                };
                IFromTable[] from = { qb.FromClause(ContainersTableName) };

                IPredicate where;
                if (containersXmlFragment != "")
                {
                    // Pieces are sent as string values as they are, with no trimming or number
                    // check.
                    string[] arrCheckedContainers = containersXmlFragment.Split(',');
                    IList containersList = new ArrayList();
                    foreach (string containerStr in arrCheckedContainers)
                    {
                        containersList.Add(qb.Value(containerStr));
                    }

                    where = qb.BinaryPred(BinOperators.InSet,
                                        qb.ColumnName(ContainersTableColumns.PK.ToString()),
                                        qb.Set(containersList)
                        );
                }
                else
                {
                    //Select just the organizations and domains as default.
                    where = qb.BinaryPred(BinOperators.Equal,
                                        qb.ColumnName(ContainersTableColumns.Type.ToString()),
                                        qb.Value(OrganizationValue)
                        );
                }

                ISelect select = qb.Select(columns, from, where, null, null);

                DataTable ret = dbManager.Select(select);
                return ret;
            }
            catch (Exception e)
            {
                throw SOperationAbortedException.FromException(e, Errors.UnknownFailure);
            }
        }

        private static string GenerateBetweenDisplay_(XmlNode betweenStartNode, XmlNode betweenEndNode, ResourceManager resourceMgr, CultureInfo cultureInfo)
        {
            // A missing start or end node gives an empty string.
            if (betweenStartNode == null || betweenEndNode == null)
                return string.Empty;

            string strBetween;
            // DateTime.Parse of a time-only text gives today's date at that time with unspecified
            // kind. ToLocalTime treats such a value as UTC, so the shown times are the stored
            // times moved to the server's time zone.
            DateTime betweenStart = DateTime.Parse(betweenStartNode.InnerText);
            DateTime local = betweenStart.ToLocalTime();
            DateTime betweenEnd = DateTime.Parse(betweenEndNode.InnerText);
            DateTime betweenend = betweenEnd.ToLocalTime();
            String TimeFormat = LocalizationUtils.GetString(resourceMgr, cultureInfo, StandardLocalizationKeys.Reports_StandardTime);

            strBetween = LocalizationUtils.GetString(resourceMgr, cultureInfo, StandardLocalizationKeys.Reports_StandardBetweenDisplay);
            // The between format gets the start time as {0} and the end time as {1}, both written
            // with the localized time format.
            strBetween = string.Format(strBetween, local.ToString(TimeFormat), betweenend.ToString(TimeFormat));

            return strBetween;
        }

        private static string GenerateFromToDisplay_(XmlNode fromNode, XmlNode toNode, ResourceManager resourceMgr, CultureInfo cultureInfo)
        {
            if (fromNode == null || toNode == null)
                return string.Empty;

            // Date and time formats are read for the given culture and applied separately to each
            // end.
            string DateFormat = LocalizationUtils.GetString(resourceMgr, cultureInfo, StandardLocalizationKeys.Reports_StandardDateFormat);
            String TimeFormat = LocalizationUtils.GetString(resourceMgr, cultureInfo, StandardLocalizationKeys.Reports_StandardTime);
            string strFromTo = LocalizationUtils.GetString(resourceMgr, cultureInfo, StandardLocalizationKeys.Reports_StandardFromToDisplay);

            // Both ends are converted to local time before formatting.
            DateTime from = ProtectorReport.StringToDateTime(fromNode.InnerText);
            DateTime local = from.ToLocalTime();

            DateTime to = ProtectorReport.StringToDateTime(toNode.InnerText);
            DateTime The_To = to.ToLocalTime();

            strFromTo = string.Format(strFromTo, local.ToString(DateFormat), local.ToString(TimeFormat),
                The_To.ToString(DateFormat), The_To.ToString(TimeFormat));

            return (strFromTo);
        }

        private static string GetStandardSubtitleContainersEntry_(ResourceManager resourceManager, string containers)
        {
            string containersEntryName = LocalizationUtils.GetString(resourceManager, StandardLocalizationKeys.Reports_StandardSubtitleContainersEntryName);
            string retString = LocalizationUtils.GetString(resourceManager, StandardLocalizationKeys.Reports_StandardSubtitleEntryFormat);

            // The entry format gets the localized containers label as {0} and the names as {1}.
            return string.Format(retString, containersEntryName, containers);
        }

        /// <summary>
        /// Formats "last N units" from a last node holding "count,unit", with the unit as an
        /// integer. Convert.ToInt32 here throws FormatException for a unit written by name, which
        /// GetTimeFramePredicate accepts. A null node gives an empty string, and an unknown unit
        /// gives an empty unit label.
        /// </summary>
        private static string GenerateLastDisplay_(XmlNode lastNode, ResourceManager resourceMgr, CultureInfo cultureInfo)
        {
            if (lastNode == null)
                return string.Empty;

            string[] lastValueStrings = lastNode.InnerText.Split(',');
            ProtectorReport.TimeUnits lastTimeUnits = (ProtectorReport.TimeUnits)(Enum.ToObject(typeof(ProtectorReport.TimeUnits), Convert.ToInt32(lastValueStrings[1])));
            string LastString = LocalizationUtils.GetString(resourceMgr, cultureInfo, StandardLocalizationKeys.Reports_StandardLastLabel);

            string timeString = string.Empty;
            switch (lastTimeUnits)
            {
                case ProtectorReport.TimeUnits.Hours:
                    timeString = LocalizationUtils.GetString(resourceMgr, cultureInfo, StandardLocalizationKeys.Reports_StandardHoursLabel);
                    break;
                case ProtectorReport.TimeUnits.Days:
                    timeString = LocalizationUtils.GetString(resourceMgr, cultureInfo, StandardLocalizationKeys.Reports_StandardDaysLabel);
                    break;
                case ProtectorReport.TimeUnits.Weeks:
                    timeString = LocalizationUtils.GetString(resourceMgr, cultureInfo, StandardLocalizationKeys.Reports_StandardWeeksLabel);
                    break;
                case ProtectorReport.TimeUnits.Months:
                    timeString = LocalizationUtils.GetString(resourceMgr, cultureInfo, StandardLocalizationKeys.Reports_StandardMonthsLabel);
                    break;
            }

            // The last format gets the count text as stored as {0} and the unit label as {1}.
            // Weeks are shown as weeks here even though the predicate counts them as days.
            LastString = string.Format(LastString, lastValueStrings[0], timeString);
            return LastString;
        }

        /// <summary>
        /// Converts unit ids that are in string format to an id list
        /// </summary>
        /// <param name="unitsVector"></param>
        /// <param name="unitsStr"></param>
        private static void ConvertUnits_(ICollection<uint> unitsVector, string unitsStr)
        {
            // An empty string adds nothing. Otherwise each comma-separated piece goes through
            // Convert.ToUInt32, so "4,7" adds 4 and 7, while a trailing comma or a non-numeric
            // piece throws FormatException.
            if (unitsStr == string.Empty)
            {
                return;
            }

            string[] unitStrings = unitsStr.Split(',');

            foreach (string unit in unitStrings)
            {
                unitsVector.Add(Convert.ToUInt32(unit));
            }
        }
        /// <summary>
        /// Converts unit ids that are in string format to an id list
        /// and adds it children
        /// </summary>
        /// <param name="unitsVector"></param>
        /// <param name="unitsStr"></param>
        private static void ConvertParentUnits_(List<uint> unitsVector, string unitsStr, IDomainManagerDataSource domainDS)
        {
            // Parses like ConvertUnits_, but each id is replaced by the ids GetContainerChildren
            // returns for it with the flag true. These are appended in order, and duplicates are
            // not removed.
            if (unitsStr == string.Empty)
            {
                return;
            }

            string[] unitStrings = unitsStr.Split(',');

            foreach (string unit in unitStrings)
            {
                unitsVector.AddRange(domainDS.GetContainerChildren(Convert.ToUInt32(unit), true));
            }
        }

        #endregion
    }
}
