using System.Collections;
using System.Data;
using System.IO;
using Caltavex.Backend.Server.Reporting;
using Caltavex.Backend.Server.Reporting.CustomizableLogsReport;
using Caltavex.Backend.Server.Reporting.SecurityIncidentsCausersReport;
using Caltavex.Backend.Server.Reporting.SecurityIncidentsUsersWatch;
using Xunit;

namespace Caltavex.Tests.Reporting
{
    /// <summary>Reports written as HTML through the reporting layouts, keyed as the generators key them.</summary>
    public class ReportLayoutTests
    {
        [Fact]
        public void CustomizableLogsLayoutWritesTheLogsOrTheEmptyReport()
        {
            Hashtable captions = new Hashtable
            {
                { ReportCaptionKeys.HeaderTitle, "Logs of today" }, { ReportCaptionKeys.HeaderHostName, "query" },
                { ReportCaptionKeys.HeaderReportDescription, "desc" }, { ReportCaptionKeys.NoResults, "Nothing found" }
            };
            DataSet ds = new DataSet("CustomizableLogsReportDS");
            DataTable logs = ds.Tables.Add("LogsTable");
            for (int i = 0; i < 3; i++)
            {
                captions.Add(ReportCaptionKeys.DetailsReportStart + i, "Head" + i);
                logs.Columns.Add("Column" + (i + 1));
            }
            logs.Rows.Add("host-1", "user-1", "a text of well over twenty-four characters");
            string path = Path.GetTempFileName();
            using (CustomizableLogsReportLayout layout = new CustomizableLogsReportLayout())
            {
                layout.SetLocalizedCaptions(captions);
                layout.SetReportDatasource(ds);
                layout.GenerateHtml(path);
                string html = File.ReadAllText(path);
                Assert.Contains("Logs of today", html);
                Assert.Contains("Head2", html);
                Assert.Contains("host-1", html);
                Assert.Contains("a text of well over ...", html);
                layout.SetReportDatasource(null);
                layout.GenerateHtml(path);
                Assert.Contains("Nothing found", File.ReadAllText(path));
            }
            File.Delete(path);
        }

        [Fact]
        public void CausersLayoutAsksTheHostForTheLinkOfEachUnit()
        {
            Hashtable captions = new Hashtable
            {
                { ReportCaptionKeys.Title, "Causers" }, { ReportCaptionKeys.SubTitle, "All" }, { ReportCaptionKeys.SubSubTitle, "Today" },
                { ReportCaptionKeys.Description, "d" }, { ReportCaptionKeys.ReportNoResults, "none" }
            };
            foreach (ReportCaptionKeys key in new[] { ReportCaptionKeys.ColumnA, ReportCaptionKeys.ColumnB, ReportCaptionKeys.ColumnC,
                ReportCaptionKeys.ColumnD, ReportCaptionKeys.GrandTotal, ReportCaptionKeys.CollapseUnitsCaption,
                ReportCaptionKeys.MaxRowsReachedUnits, ReportCaptionKeys.ColumnH, ReportCaptionKeys.ColumnI, ReportCaptionKeys.ColumnJ,
                ReportCaptionKeys.ColumnK, ReportCaptionKeys.ColumnL })
            {
                captions.Add(key, key.ToString());
            }
            DataSet ds = new SecurityIncidentsCausersReportDS();
            ds.Tables["OUsIncidents"].Rows.Add("OU=Sales,DC=x", "Sales", "7", "2", "3");
            ds.Tables["OUsIncidents"].Rows.Add("OU=Dev,DC=x", "Dev", "5", "1", "1");
            System.Collections.Generic.List<string> asked = new System.Collections.Generic.List<string>();
            string path = Path.GetTempFileName();
            using (SecurityIncidentsCausersReportLayout layout = new SecurityIncidentsCausersReportLayout())
            {
                layout.HtmlLayoutItemCreated += (string content, long id, ref string hiddenId, ref string link) =>
                {
                    asked.Add(id + ":" + content);
                    hiddenId = "SIN$" + content;
                    link = "~~" + hiddenId;
                    return id == (long)IdentifiersCodes.HLINK1 ? "containers of " + content : null;
                };
                layout.SetLocalizedCaptions(captions);
                layout.SetReportDatasource(ds);
                layout.GenerateHtml(path);
            }
            string html = File.ReadAllText(path);
            File.Delete(path);
            Assert.Contains("0:OU=Sales,DC=x", asked);
            Assert.Contains("0:OU=Dev,DC=x", asked);
            Assert.Contains("containers of OU=Dev,DC=x", html);
            Assert.Contains("Sales", html);
            Assert.Contains("12", html);
        }

        [Fact]
        public void UsersWatchLayoutAsksTheHostForTheUsersLink()
        {
            Hashtable captions = new Hashtable();
            foreach (ReportCaptionKeys key in new[] { ReportCaptionKeys.TITLE, ReportCaptionKeys.SUBTITLE, ReportCaptionKeys.TIME_SUBTITLE,
                ReportCaptionKeys.DESCRIPTION, ReportCaptionKeys.LABEL10, ReportCaptionKeys.LABEL14, ReportCaptionKeys.LABEL8,
                ReportCaptionKeys.LABEL15, ReportCaptionKeys.LABEL16, ReportCaptionKeys.LABEL17, ReportCaptionKeys.LABEL5, ReportCaptionKeys.LABEL12 })
            {
                captions.Add(key, key.ToString());
            }
            DataSet ds = new SecurityIncidentsCausersReportDS();
            ds.Tables["UsersIncidents"].Rows.Add("CORP\\ann", "4", "2", "", "1");
            System.Collections.Generic.List<string> asked = new System.Collections.Generic.List<string>();
            string path = Path.GetTempFileName();
            using (SecurityIncidentsUsersWatchLayout layout = new SecurityIncidentsUsersWatchLayout())
            {
                layout.HtmlLayoutItemCreated += (string content, long id, ref string hiddenId, ref string link) =>
                {
                    asked.Add(id + ":" + content);
                    hiddenId = "SIN$" + content;
                    link = "~~" + hiddenId;
                    return "state of " + content;
                };
                layout.SetLocalizedCaptions(captions);
                layout.SetReportDatasource(ds);
                layout.GenerateHtml(path);
            }
            string html = File.ReadAllText(path);
            File.Delete(path);
            Assert.Contains((long)IdentifiersCodes.HLINK3 + ":userslink", asked);
            Assert.Contains("state of userslink", html);
        }
    }
}
