/*
 * Builds a data classification accuracy report from classification events, as one data set plus
 * two HTML frames. GenerateHtmlReport writes the outer page and then calls GenerateReportDocument.
 * That call parses the filter XML, builds the sidebar and records the chosen classification. It
 * then queries the events view for per-channel counts of matched, removed and added results.
 * GenerateChannelDetailsTable_ turns those counts into per-channel and all-channel rows, and
 * stores one serialized log query per row in logsQueryList_. The layout callback
 * HtmlLayoutItemCreated_ reads those queries later, so the fields filled by GenerateReportDocument
 * must be set before the HTML is rendered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Resources;
using System.Text;
using System.Xml;
using Caltavex.Backend.Console.Reporting;
using Caltavex.Common.Events;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Queries;
using Caltavex.Common.Reporting;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Backend.Server.Policy;

namespace Caltavex.Backend.Server.Reporting
{
    public class DataClassificationAccuracyReportGenerator : AbstractReportGenerator
    {
        /// <summary>
        /// The report layout receives a DataSet with this name, holding the main charts table and
        /// the channel stats table.
        /// </summary>
        private const string ExpectedDataSetName_ = "DataClassificationAccuracyReportDS";
        private const string MainChartsTableName_ = "MainChartsTable";
        private const string ChannelStatsTableName_ = "ChannelStatsTable";
        /// <summary>
        /// Database view that GetMainChartTable_ selects from; the main query groups its rows by
        /// channel.
        /// </summary>
        private const string EventsTableName_ = "userclassificationeventsview";
        /// <summary>
        /// Alias for the raw numeric channel column. GenerateChannelDetailsTable_ reads it, and it
        /// is removed before the data set is returned.
        /// </summary>
        private const string ChannelInt_ = "ChannelInt";
        #region Styles

        /// <summary>
        /// Link written for each "view logs" cell: separator, hidden control id, separator, then
        /// the metadata control id ending in "1". That "1" is the same key under which
        /// CreateMetaDataQueryLinkList_ stores its metadata page.
        /// </summary>
        private static readonly string LogLinkFormat_ =
            Caltavex.Common.Reporting.ProtectorReport.InspectorLogsLinkDataSeperator
            + "{0}"
            + Caltavex.Common.Reporting.ProtectorReport.InspectorLogsLinkDataSeperator
            + Caltavex.Common.Reporting.ProtectorReport.QueryBodyMetadataControlId + "1";

        /// <summary>
        /// Created anew by each GenerateReportDocument call. GetMainChartTable_ reads its
        /// predicate, and GenerateHtmlReport reads its HTML, so both depend on that call having run
        /// first.
        /// </summary>
        private PredicateSideBarBuilder sidebarBuilder_;
        /// <summary>
        /// One serialized query per channel stats row, indexed by the row's Index value;
        /// HtmlLayoutItemCreated_ reads it during HTML generation.
        /// </summary>
        private string[] logsQueryList_;
        /// <summary>
        /// Resolved in InitGenerator; PrepareClassificationList_ pages classification definitions
        /// through it.
        /// </summary>
        private DBPolicyDataSource policyDataSource_;
        /// <summary>
        /// Display text key of the first selected classification option. It feeds the report title
        /// and the text filter of every log query.
        /// </summary>
        private string classificationName_;
        #endregion

        #region Pubic Methods

        /// <summary>
        /// Runs the base initialization first, then resolves the policy data source from the common
        /// service registry. It must precede GenerateReportDocument, which lists classifications
        /// through that source.
        /// </summary>
        public override void InitGenerator(Tracer tracer, IReportLayout layout, string description,
            XmlElement config)
        {
            base.InitGenerator(tracer, layout, description, config);
            IServiceRegistry sr = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
            policyDataSource_ = sr.GetService<DBPolicyDataSource>("PolicyDataSource");
        }

        /// <summary>
        /// Writes three files in the directory of filePath: the outer page at filePath, the reports
        /// frame and the specific controls frame. Every exception, including
        /// SOperationAbortedException thrown from GenerateReportDocument, is logged and passed
        /// through FromException with ERROR_CANT_ACCESS_DB.
        /// </summary>
        public override void GenerateHtmlReport(string filter, DBManager dbMng, string filePath)
        {
            try
            {
                var htmlBody = new StringBuilder(ReportingUtils.ReportHtml.MainHtmlBody);
                // The two frames share 100 percent, so a controls width of 25 leaves 75 for the
                // report frame.
                var specificReportsFrameSize = 100 - controlsFrameWidth_;
                htmlBody.Replace("#CONTROLS_SIZE#", controlsFrameWidth_.ToString());
                htmlBody.Replace("#REPORT_SIZE#", specificReportsFrameSize.ToString());
                htmlBody.Replace("#BORDER_SIZE#", "5");
                File.WriteAllText(filePath, htmlBody.ToString(), Encoding.UTF8);
                var reportFramePath = Path.Combine(Path.GetDirectoryName(filePath),
                    string.Format("{0}{1}", ProtectorReport.ReportsFrameName, HTML_EXTENSION_));
                // Must run before the sidebar HTML and the layout callback below, because it fills
                // sidebarBuilder_, classificationName_ and logsQueryList_.
                GenerateReportDocument(filter, true, dbMng);

                // The handler is attached only while the layout renders and is detached
                // afterwards, so later renders of the same layout do not call back into this
                // generator.
                reportLayout_.HtmlLayoutItemCreated += HtmlLayoutItemCreated_;
                reportLayout_.GenerateHtml(reportFramePath);
                reportLayout_.HtmlLayoutItemCreated -= HtmlLayoutItemCreated_;

                ReportingUtils.AlignHtmlToCenter(reportFramePath);

                // Embeds the event-id metadata page in the reports frame head under key "1".
                IDictionary contentList = CreateMetaDataQueryLinkList_(filter);
                ReportingUtils.PlantInReportHtmlHead(reportFramePath, filter, contentList);
                // Must follow GenerateHtml, since it rewrites the reports frame file that
                // GenerateHtml just produced.
                PlantRelatedLink_(reportFramePath);

                #region Specific Frame

                var specificReportHtmlData = Path.Combine(Path.GetDirectoryName(filePath),
                    ProtectorReport.SpecificControlsFrameName + HTML_EXTENSION_);

                var specificReportHtmlContent = new StringBuilder(SpecificFrame_.SpecificFrameBody);
                specificReportHtmlContent.Replace("#TITLE#",
                    LocalizationUtils.GetString<Strings_>(resourceManager_,
                        Strings_.DataClassificationAccuracyReport_SpecificFrameTitle));
                specificReportHtmlContent.Replace("#DESCRIPTION#",
                    LocalizationUtils.GetString<Strings_>(resourceManager_,
                        Strings_.DataClassificationAccuracyReport_SpecificFrameDescription));
                // Inserts the sidebar controls between the title table and the related reports
                // table.
                specificReportHtmlContent.Replace(SpecificFrame_.SidebarPlaceHolder,
                    sidebarBuilder_.ToHtml());

                specificReportHtmlContent.Replace("#RELATED_TITLE#",
                    LocalizationUtils.GetString<Strings_>(resourceManager_,
                        Strings_.DataClassificationAccuracyReport_RelatedReportsTitle));
                // The link target is the separator plus "RelatedLink1", the same id that
                // PlantRelatedLink_ gives the hidden input it places in the reports frame.
                specificReportHtmlContent.Replace("#HIDDEN_INPUT_NAME#",
                    string.Format("{0}{1}",
                        ProtectorReport.DrillDownDataSeperator, "RelatedLink1"));
                specificReportHtmlContent.Replace("#LINK_TITLE#",
                    LocalizationUtils.GetString<Strings_>(resourceManager_,
                        Strings_.DataClassificationAccuracyReport_RelatedReportName));

                var tempHtmlPage = ReportingUtils.ReportHtml.SpecificHtml.Replace("#BODY#",
                    specificReportHtmlContent.ToString());

                File.WriteAllText(specificReportHtmlData, tempHtmlPage, Encoding.UTF8);

                #endregion
            }
            catch (Exception e)
            {
                tracer_.Error(e, "GenerateHtmlReport failed");
                throw SOperationAbortedException.FromException(e, Errors.ERROR_CANT_ACCESS_DB);
            }
        }

        /// <summary>
        /// HTML and sidebar XML templates for the specific controls frame, together with the
        /// placeholder tokens that GenerateHtmlReport and PlantRelatedLink_ replace.
        /// </summary>
        private static class SpecificFrame_
        {
            public const string TitlePlaceHolder = "#TITLE#";
            public const string DescriptionPlaceHolder = "#DESCRIPTION#";
            public const string LinkHiddenInputNamePlaceHolder = "#HIDDEN_INPUT_NAME#";
            public const string LinkTitlePlaceHolder = "#LINK_TITLE#";
            public const string LinkReferencePlaceHolder = "#LINK_REFERENCE#";
            public const string RelatedTitlePlaceHolder = "#RELATED_TITLE#";
            public const string SidebarId = "classificationAccuracySb";
            /// <summary>
            /// A single combo box subsection over the ClassificationId column. Its id matches the
            /// predicatorsData key set in GenerateReportDocument, which is how the builder finds
            /// the list from PrepareClassificationList_.
            /// </summary>
            private static readonly string ClassificationSidebarXml_ =
                string.Format(
                    " <section id=\"{0}\" titleKey=\"{1}\" type=\"\">" +
                    "  <subsection id=\"{2}\" text=\"\" predType=\"{3}\" predAssembly=\"{4}\" control=\"{5}\" enumAssembly=\"{6}\" column=\"{7}\"/>" +
                    "  </section>",
                    SectionId_.DataClassification, "DataClassificationTitle",
                    SubSectionId_.DataClassificationPred, typeof(DictionaryBasedPredicator).FullName,
                    "Backend.Server", "ComboBox",
                    "Common",
                    "ClassificationId");

            /// <summary>
            /// Channel checkboxes built from the Channels enum, limited to the channels in the
            /// include list and applied to the Channel column. The doubled braces survive this
            /// Format as "{0}", so the default attribute is filled in later.
            /// </summary>
            private static readonly string ChannelsSidebarXml_ =
                string.Format(
                    " <section id=\"{0}\" titleKey=\"{1}\" type=\"{2}\">" +
                    "  <subsection id=\"{3}\" text=\"\" predType=\"{4}\" predAssembly=\"{5}\" control=\"{6}\" enumType=\"{7}\" enumAssembly=\"{8}\" include=\"{9}\" column=\"{10}\" default=\"{{0}}\"/>" +
                    " </section>",
                    SectionId_.Channels, "ChannelsTitle",
                    "Collapsable, Checkbox",
                    SubSectionId_.ChannelsPred, typeof(EnumBasedLogsPredicator).FullName,
                    "Backend.Server",
                    "Checkbox", typeof(Channels).FullName, "Common",
                    "Email,Web,ExternalStorage,CloudStorage,LocalPrinter,NetworkShare,NetworkPrinter,WPD",
                    "Channel");

            /// <summary>
            /// Template for the hidden input that PlantRelatedLink_ fills with the id
            /// "RelatedLink1" and the drill-down reference.
            /// </summary>
            public static readonly string RelatedListHiddenInput =
                string.Format("<input type='hidden' id='{0}' value = '{1}'/>",
                    LinkHiddenInputNamePlaceHolder, LinkReferencePlaceHolder);

            public static readonly string SidebarPlaceHolder = "#SIDEBAR_SEGMENT#";

            /// <summary>
            /// The section strings are passed as format arguments, so their literal "{0}" is not
            /// consumed here. GenerateReportDocument later formats it with True or False.
            /// </summary>
            public static readonly string ReportSideberXml = string.Format("<sideBarBuilder id=\"{0}\">{1}{2}</sideBarBuilder>",
                SpecificFrame_.SidebarId, ClassificationSidebarXml_, ChannelsSidebarXml_);

            public static readonly string SpecificFrameBody = "<body " +
                                                              "onload='ResizeTablesWidth();' " +
                                                              "onresize='ResizeTablesWidth();' " +
                                                              "bgcolor='White' leftmargin='0px' topmargin='0px' rightmargin='0px'>" +
                                                              "<font face='verdana' size='2px'>" +
                                                              "<table nowrap border='0' cellpadding='0' cellspacing='0' width='100%'>" +
                                                              " <tr bgcolor='GrayText'>" +
                                                              "  <td nowrap align='left' height='20px'>" +
                                                              "   <p>" +
                                                              "<font COLOR='White'><b>#TITLE#&nbsp;&nbsp;&nbsp;&nbsp;</b></font>" +
                                                              "</p>" +
                                                              "  </td>" +
                                                              " </tr>" +
                                                              " <tr bgcolor = White>" +
                                                              "  <td align='left' >" +
                                                              "<font size='1px'>#DESCRIPTION#</font>" +
                                                              "</td>" +
                                                              " </tr>" +
                                                              "</table>"
                                                              + SidebarPlaceHolder
                                                              + "<table nowrap border='0' cellpadding='0' cellspacing='0' width='100%'>" +
                                                              " <tr bgcolor = GrayText>" +
                                                              "  <td nowrap align='left' height='20px'>" +
                                                              "   <font COLOR='White'><b>#RELATED_TITLE#&nbsp;&nbsp;&nbsp;&nbsp;</b></font>" +
                                                              "  </td>" +
                                                              " </tr>" +
                                                              " <tr bgcolor = White>" +
                                                              "  <td align='left' >" +
                                                              "   <a href='#HIDDEN_INPUT_NAME#'>#LINK_TITLE#</a>" +
                                                              "  </td>" +
                                                              " </tr>" +
                                                              "</table></font></body>";
        }

        /// <summary>
        /// Parses the filter, builds the sidebar, sets the localized captions and the data source
        /// on the layout, and returns false when the query yields no rows.
        /// SOperationAbortedException passes through unchanged; any other exception is logged and
        /// wrapped.
        /// </summary>
        public override bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng)
        {
            try
            {
                var queryDoc = XmlUtils.LoadXml(filter, true);

                XmlElement rootElem = queryDoc.DocumentElement;
                XmlElement commonFilter = (XmlElement)XmlUtils.GetNode(rootElem,
                    "common", true);
                var specificFilter =
                    (XmlElement)XmlUtils.GetNode(rootElem, "specific", true);

                // An empty specific filter means the page is loaded for the first time. The
                // channel checkbox default then becomes True; otherwise it becomes False and the
                // selections come from the filter.
                var showSidebar = specificFilter.HasChildNodes ? false : true;
                var sideBarDoc = string.Format(SpecificFrame_.ReportSideberXml, showSidebar.ToString());
                var sideBarXmlDoc = XmlUtils.LoadXml(sideBarDoc, true);

                // Keyed by the classification subsection id, so the combo box is filled from the
                // policy definitions as Id to Name pairs.
                var predicatorsData = new Hashtable();
                predicatorsData.Add(SubSectionId_.DataClassificationPred, this.PrepareClassificationList_());
                sidebarBuilder_ = new PredicateSideBarBuilder(sideBarXmlDoc, dbMng.QueryBuilder,
                    specificFilter, tracer_, resourceManager_,
                    predicatorsData);

                var optionsList =
                    sidebarBuilder_.GetSelectedOptions(SectionId_.DataClassification,
                        SubSectionId_.DataClassificationPred);
                // Only the first selected option is used; the loop breaks after reading it.
                foreach (var option in optionsList.Values)
                {
                    classificationName_ = option.DisplayTextKey;
                    break;
                }

                var containersFilter = commonFilter.SelectSingleNode("containers");
                var timeFilter = commonFilter.SelectSingleNode("timeFrame");
                // Converts the containers text into the fragment used for the subtitle. The query
                // itself uses the raw containersFilter node.
                var containersXmlFrag =
                    ReportingContainerUtils.ConvertContainersCascade(containersFilter.InnerText);

                IDictionary reportCaptionsDictionary = GenerateCaptionsList_(containersXmlFrag, timeFilter,
                    dbMng);
                reportLayout_.SetLocalizedCaptions(reportCaptionsDictionary);

                // A null data set is passed to the layout as is, and the return value then reports
                // false.
                DataSet ds = SelectReportDataSet_(containersFilter, timeFilter, dbMng);
                reportLayout_.SetReportDatasource(ds);

                return (ds != null);
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "GenerateReportDocument failed");
                throw SOperationAbortedException.FromException(e, Errors.ERROR_CANT_ACCESS_DB);
            }
        }

        /// <summary>
        /// Returns null rather than an empty dictionary.
        /// </summary>
        public override IDictionary<string, object> ParseReportDependencies(string filter, DBManager dbMng)
        {
            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Member names are used as resource keys, through ToString or GetString&lt;Strings_&gt;,
        /// so renaming one changes which localized string is loaded.
        /// </summary>
        private enum Strings_
        {
            DataClassificationAccuracyReport_Title,
            DataClassificationAccuracyReport_TitleFormat,
            DataClassificationAccuracyReport_DefaultDescription,
            DataClassificationAccuracyReport_AccuracyCaption,
            DataClassificationAccuracyReport_ResultCaption,
            DataClassificationAccuracyReport_TotalCaption,
            DataClassificationAccuracyReport_TotalText,
            DataClassificationAccuracyReport_RatioCaption,
            DataClassificationAccuracyReport_Matches,
            DataClassificationAccuracyReport_Removed,
            DataClassificationAccuracyReport_ViewLogsCaption,
            DataClassificationAccuracyReport_Added,
            DataClassificationAccuracyReport_AllChannels,
            DataClassificationAccuracyReport_SpecificFrameDescription,
            DataClassificationAccuracyReport_SpecificFrameTitle,
            DataClassificationAccuracyReport_RelatedReportName,
            DataClassificationAccuracyReport_RelatedReportsTitle,
        }

        /// <summary>
        /// Builds the Hashtable of localized captions that the layout shows. The title depends on
        /// classificationName_, and the subtitles describe the containers, the time frame and the
        /// description.
        /// </summary>
        private IDictionary GenerateCaptionsList_(string containersXmlFragment,
            XmlNode timeFrameNode, DBManager dbMng)
        {
            string mainHeader = string.Empty;
            // With a classification chosen, TitleFormat is filled with the plain title and the
            // classification name. Without one, the plain title is used alone. In both cases the
            // flag passed is whether the time frame is not Custom.
            if (!string.IsNullOrEmpty(classificationName_))
            {
                var titleFormat = ReportingUtils.GetStandardTitleString(resourceManager_,
                    Strings_.DataClassificationAccuracyReport_TitleFormat.ToString(),
                    (ReportingUtils.GetTimeFrameType(timeFrameNode) != ProtectorReport.TimeFrameTypes.Custom));
                mainHeader = string.Format(
                    titleFormat,
                    Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager_,
                        Strings_.DataClassificationAccuracyReport_Title.ToString()), classificationName_);
            }
            else
            {
                mainHeader =
                    ReportingUtils.GetStandardTitleString(resourceManager_,
                        Strings_.DataClassificationAccuracyReport_Title.ToString(),
                        (ReportingUtils.GetTimeFrameType(timeFrameNode) != ProtectorReport.TimeFrameTypes.Custom));
            }
            string standardNoResultsString = ReportingUtils.GetStandardNoResultsString(resourceManager_);

            // Falls back to the localized default description only when none was set; the
            // assignment stays on the field for later calls.
            if (description_ == null)
                description_ = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    Strings_.DataClassificationAccuracyReport_DefaultDescription);

            Hashtable reportCaptions = new Hashtable();
            reportCaptions.Add(ReportCaptionKeys.MainHeader, mainHeader);
            reportCaptions.Add(ReportCaptionKeys.SubHeaderLine1,
                ReportingUtils.GetStandardSubtitleContainersEntry(resourceManager_,
                    containersXmlFragment, dbMng));
            reportCaptions.Add(ReportCaptionKeys.SubHeaderLine2,
                ReportingUtils.GetStandardSubtitleTimeEntry(timeFrameNode, resourceManager_, cultureInfo_));
            reportCaptions.Add(ReportCaptionKeys.SubHeaderLine3, description_);

            reportCaptions.Add(ReportCaptionKeys.NoLogsAvailable, standardNoResultsString);

            reportCaptions.Add(ReportCaptionKeys.IconsHeaderCaption1,
                Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    Strings_.DataClassificationAccuracyReport_AccuracyCaption));
            reportCaptions.Add(ReportCaptionKeys.IconsHeaderCaption2,
                Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    Strings_.DataClassificationAccuracyReport_TotalCaption));
            reportCaptions.Add(ReportCaptionKeys.IconsHeaderCaption3,
                Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    Strings_.DataClassificationAccuracyReport_RatioCaption));

            // The same Matches and Removed strings serve both the icon headers and the standalone
            // legend below.
            reportCaptions.Add(ReportCaptionKeys.MatchesIconHeaderCaption,
                Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    Strings_.DataClassificationAccuracyReport_Matches));
            reportCaptions.Add(ReportCaptionKeys.RemovedIconHeaderCaption,
                Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    Strings_.DataClassificationAccuracyReport_Removed));
            reportCaptions.Add(ReportCaptionKeys.TotalChannelTabColumnHeader,
                Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    Strings_.DataClassificationAccuracyReport_TotalText));
            reportCaptions.Add(ReportCaptionKeys.LogsTableResultColumnHeader,
                Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    Strings_.DataClassificationAccuracyReport_ResultCaption));
            reportCaptions.Add(ReportCaptionKeys.LogsTableLogsColumnHeader,
                Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    Strings_.DataClassificationAccuracyReport_ViewLogsCaption));
            reportCaptions.Add(ReportCaptionKeys.StandaloneLegendMatchedName,
                Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    Strings_.DataClassificationAccuracyReport_Matches));
            reportCaptions.Add(ReportCaptionKeys.StandaloneLegendRemovedName,
                Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    Strings_.DataClassificationAccuracyReport_Removed));
            reportCaptions.Add(ReportCaptionKeys.StandaloneLegendAddedName,
                Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    Strings_.DataClassificationAccuracyReport_Added));

            return reportCaptions;
        }

        /// <summary>
        /// Layout callback for a generated item. For identifier 0 it parses content as an index
        /// into logsQueryList_, for example 4 gives the hidden control id "INR$4" and returns the
        /// fifth stored query. Any other identifier leaves both ref outputs and the result empty.
        /// </summary>
        private string HtmlLayoutItemCreated_(string content, long identifier, ref string hiddenControlID,
            ref string mainControlLink)
        {
            string returnMessage = string.Empty;
            hiddenControlID = string.Empty;
            mainControlLink = string.Empty;

            int ourIndex = Convert.ToInt32(content);

            if (identifier == 0L)
            {
                hiddenControlID = "INR$" + ourIndex;
                mainControlLink = string.Format(LogLinkFormat_, hiddenControlID);
                returnMessage = logsQueryList_[ourIndex];
            }

            return returnMessage;
        }

        /// <summary>
        /// Serializes a configuration whose only entry is an EventId filter for classification
        /// training status. It is returned in a one-entry dictionary keyed "1" for the page head.
        /// </summary>
        private static IDictionary CreateMetaDataQueryLinkList_(string filter)
        {
            long[] eventIdFilteringList =
            {
                Convert.ToInt64(Event.Ids.Inspector_ClassificationTrainingStatus)
            };

            Query QueryFilter = Query.Create(DataSource.Types.Configuration,
                 -2L);
            var specificConfiguration = new ReadWriteMemoryConfiguration();
            try
            {
                // The modification lock is held only while the filter is written; the finally
                // block releases it even if building the filter throws.
                specificConfiguration.AcquireModificationLock();
                specificConfiguration["EventId"] = ReportingUtils.InitilizeEnumerationFilter(
                   QueryFilter, "EventId",
                    eventIdFilteringList, true);
            }
            finally
            {
                if (specificConfiguration.HasModificationLock)
                {
                    specificConfiguration.ReleaseModificationLock();
                }
            }

            var eventSpecificMetaDataPage1 =
                XmlUtils.ToString(ConfigurationUtils.ToXml(specificConfiguration).DocumentElement, true);
            IDictionary contentList = new System.Collections.Hashtable();
            contentList.Add("1", eventSpecificMetaDataPage1);
            return contentList;
        }

        /// <summary>
        /// Returns null when no channel has matching events. Otherwise it returns the main charts
        /// table and the channel stats table, in that order, under ExpectedDataSetName_.
        /// </summary>
        private DataSet SelectReportDataSet_(XmlNode containersFilter, XmlNode timeFilter,
            DBManager dbMng)
        {
            try
            {
                ////generate main charts(by channel) table
                DataTable mainVersionChartTable = GetMainChartTable_(containersFilter, timeFilter, dbMng);
                if (mainVersionChartTable.Rows.Count == 0)
                {
                    //no results
                    return null;
                }
                var channelDetailsTable = GenerateChannelDetailsTable_(mainVersionChartTable);

                // Must come after GenerateChannelDetailsTable_, which parses the numeric channel
                // from this column; the rendered main table then keeps only the localized channel
                // name.
                mainVersionChartTable.Columns.Remove(ChannelInt_);
                return new DataSet(ExpectedDataSetName_)
                {
                    Tables = {mainVersionChartTable, channelDetailsTable}
                };
            }
            catch (SOperationAbortedException)
            {
                //don't convert
                throw;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "SelectReportDataSet_ failed");
                throw SOperationAbortedException.FromException(e, Errors.ERROR_CANT_ACCESS_DB);
            }
        }

        /// <summary>
        /// For each main chart row it adds three rows (matches, removed, added) with that channel's
        /// count. It then adds three all-channel rows holding the column sums. Each row's Index
        /// points to the log query stored for it. The method also rewrites the Channel cell of each
        /// main chart row with its localized name.
        /// </summary>
        private DataTable GenerateChannelDetailsTable_(DataTable mainChartTable)
        {
            var tableToReturn = new DataTable(ChannelStatsTableName_);
            tableToReturn.Columns.Add(ChannelStatsTableColumns_.Channel.ToString(), typeof(string));
            tableToReturn.Columns.Add(ChannelStatsTableColumns_.ResultDescription.ToString(), typeof(string));
            tableToReturn.Columns.Add(ChannelStatsTableColumns_.Total.ToString(), typeof(int));
            tableToReturn.Columns.Add(ChannelStatsTableColumns_.ViewLogs.ToString(), typeof(string));
            tableToReturn.Columns.Add(ChannelStatsTableColumns_.Index.ToString(), typeof(int));

            string[] resultsDescription = {
                LocalizationUtils.GetString(resourceManager_, Strings_.DataClassificationAccuracyReport_Matches),
                LocalizationUtils.GetString(resourceManager_, Strings_.DataClassificationAccuracyReport_Removed),
                LocalizationUtils.GetString(resourceManager_, Strings_.DataClassificationAccuracyReport_Added)
            };

            int logsLinkIndex = 0;
            var countersList = new int[3];
            // Result column names, in the same order as resultsDescription and the counters, used
            // as text filter columns in the log queries.
            string[] logsByColumn = { "ClassifySuccesses", "ClassifyRemoved", "ClassifyAdded" };
            string viewLogsString = LocalizationUtils.GetString(resourceManager_, cultureInfo_, 
                Strings_.DataClassificationAccuracyReport_ViewLogsCaption);
            // Three slots per channel plus three for the totals. With two channels there are 9
            // slots: indices 0 to 5 belong to the channels and 6 to 8 to the all-channel rows.
            logsQueryList_ = new string[(mainChartTable.Rows.Count * 3) + 3];

            foreach (DataRow tableRow in mainChartTable.Rows)
            {
                var channelIntString = Convert.ToString(tableRow[ChannelInt_]);
                // The numeric channel value is read as a string and parsed back into the Channels
                // enum, so that its name can form the resource key.
                var channelInt = (Channels)Enum.Parse(typeof(Channels), channelIntString);
                // The localized name, with a leading space, is written back into the main chart
                // row and also reused as this channel's label in the stats table.
                var channelText =
                    tableRow[MainChartsTableColumns_.Channel.ToString()] =
                        " " + LocalizationUtils.GetString(resourceManager_,cultureInfo_ ,ProtectorReport.ReportTextPrefix + channelInt.ToString());

                var countersCreated = new[]
                {
                    Convert.ToInt32(tableRow[MainChartsTableColumns_.Matched.ToString()]),
                    Convert.ToInt32(tableRow[MainChartsTableColumns_.Removed.ToString()]),
                    Convert.ToInt32(tableRow[MainChartsTableColumns_.Added.ToString()])
                };

                for (int i = 0; i < resultsDescription.Length; i++)
                {
                    // Values are given in the column order of ChannelStatsTableColumns_, because
                    // Rows.Add with an object array maps by position.
                    tableToReturn.Rows.Add(new object[] { channelText, resultsDescription[i], countersCreated[i], viewLogsString, logsLinkIndex });
                    countersList[i] += countersCreated[i];
                    // The post-increment ties the row just added to the query stored at the same
                    // index.
                    GenerateLogLink_(logsLinkIndex++, (long)channelInt, logsByColumn[i]);
                }
            }

            var channelHeaders = LocalizationUtils.GetString(resourceManager_, Strings_.DataClassificationAccuracyReport_AllChannels);
            for (int i = 0; i < resultsDescription.Length; i++)
            {
                // Totals rows, for example matches of 3 and 5 on two channels giving 8. The null
                // channel passed to GenerateLogLink_ leaves their log queries without a channel
                // filter.
                tableToReturn.Rows.Add(
                    new object[] { channelHeaders, resultsDescription[i], (int)countersList[i], viewLogsString, logsLinkIndex });
                GenerateLogLink_(logsLinkIndex++, null, logsByColumn[i]);
            }
            
            return tableToReturn;
        }

        /// <summary>
        /// Builds a configuration with an EventId filter, then an optional channel filter and a
        /// text filter on columnName for the chosen classification. It stores the result as XML at
        /// the given slot of logsQueryList_.
        /// </summary>
        private void GenerateLogLink_(int index, long? channelInt, string columnName)
        {
            Query QueryFilter = Query.Create(DataSource.Types.Configuration,
                -2L);
            var specificConfiguration = new ReadWriteMemoryConfiguration();
            specificConfiguration.AcquireModificationLock();
            specificConfiguration["EventId"] = ReportingUtils.InitilizeEnumerationFilter(
                QueryFilter, "EventId",
                new long[]
                {
                    12L
                }, true);
            if (channelInt != null)
            {
                specificConfiguration["Channel"] = ReportingUtils.InitilizeEnumerationFilter(
                    QueryFilter, "Channel",
                    new [] {(long)channelInt}, true);
            }
            // With no classification chosen the query is left without a text filter, so it covers
            // all classifications.
            if (classificationName_ != String.Empty)
            {
                specificConfiguration[columnName] = ReportingUtils.InitilizeTextFilter(QueryFilter,
                    columnName, classificationName_);
            }
            specificConfiguration.ReleaseModificationLock();
            logsQueryList_[index] = XmlUtils.ToString(
                ConfigurationUtils.ToXml(specificConfiguration).DocumentElement, true);
        }

        /// <summary>
        /// Groups the events view by channel and sums three 0-or-1 expressions per row. Matched
        /// counts rows that are a classify success with Removed and Added both 1. Removed counts
        /// Removed 1 with Added 0, and Added counts Removed 0 with Added 1. A row with Removed 1
        /// and Added 0 therefore adds 1 to Removed only.
        /// </summary>
        private DataTable GetMainChartTable_(XmlNode containersFilter, XmlNode timeFilter, DBManager dbMng)
        {
            IQueryBuilder qb = dbMng.QueryBuilder;

            IPredicate Match = qb.BinaryPred(BinOperators.Eq,
                qb.ColumnName(UserClassificationEventsProperties.ClassifyIventId.ToString()),
                qb.Value((int)Event.Classify_Ids.ClassifySuccess));
            IPredicate Removed = qb.BinaryPred(BinOperators.Eq,
                qb.ColumnName(UserClassificationEventsProperties.Removed.ToString()),
                qb.Value(1));
            IPredicate notRemoved = qb.BinaryPred(BinOperators.Eq,
                qb.ColumnName(UserClassificationEventsProperties.Removed.ToString()),
                qb.Value(0));
            IPredicate notAdded = qb.BinaryPred(BinOperators.Eq,
                qb.ColumnName(UserClassificationEventsProperties.Added.ToString()),
                qb.Value(0));
            IPredicate Added = qb.BinaryPred(BinOperators.Eq,
                qb.ColumnName(UserClassificationEventsProperties.Added.ToString()),
                qb.Value(1));
            IPredicate matchRules = PredicateUtils.CombinePredicates(qb, BinOperators.And, Match, Removed, Added);
            IPredicate removedStringsCond = PredicateUtils.CombinePredicates(qb, BinOperators.And, Removed, notAdded);
            IPredicate addedWrongClassification = PredicateUtils.CombinePredicates(qb, BinOperators.And, notRemoved, Added);
            IFuncIf successCaseFunc = qb.FuncIf(matchRules, qb.Value(1), qb.Value(0));
            IFuncIf removedCaseFunc = qb.FuncIf(removedStringsCond, qb.Value(1), qb.Value(0));
            IFuncIf wrongClassificationStringFunc = qb.FuncIf(addedWrongClassification, qb.Value(1), qb.Value(0));

            IPredicate commonWherePredicate = ReportingUtils.GetCommonWherePredicateForClientEvents(containersFilter, timeFilter, qb, true, false);

            // Carries the sidebar selections, the chosen classification and the checked channels,
            // combined with And.
            IPredicate channelPredicate = sidebarBuilder_.GetPredicate(BinOperators.And);

            IPredicate totalPredicate = PredicateUtils.CombinePredicates(qb, channelPredicate, commonWherePredicate, BinOperators.And);

            const string ReportUnitName = "ChannelN";
            const string ChannelLabel = "AA";

            // The Channel column is selected under the ChannelInt_ alias. The constant ChannelN
            // column is renamed to Channel below, and GenerateChannelDetailsTable_ overwrites its
            // value on every row.
            IList selectColumnsList = new IExpression[]
                                          {
                                              qb.ColumnName(UserClassificationEventsProperties.Channel.ToString(), 
                                                ChannelInt_),
                                              qb.ColumnExpression(
                                                  qb.Value(ChannelLabel),
                                                  ReportUnitName),
                                              qb.ColumnExpression(
                                                  qb.FuncSum(successCaseFunc),
                                                  MainChartsTableColumns_.Matched.ToString()),
                                               qb.ColumnExpression(
                                                  qb.FuncSum(removedCaseFunc),
                                                  MainChartsTableColumns_.Removed.ToString()),
                                                qb.ColumnExpression(
                                                  qb.FuncSum(wrongClassificationStringFunc),
                                                  MainChartsTableColumns_.Added.ToString()),
                                          };
            IList fromList = new IFromClause[] { qb.FromClause(EventsTableName_) };
            ISelect sql = qb.Select(selectColumnsList, fromList, totalPredicate, null,
                                    new IExpression[]
                                        {
                                            qb.ColumnName(
                                                UserClassificationEventsProperties.Channel.ToString())
                                        });

            DataTable resivedData = ReportingUtils.SafeRunDbSelect(dbMng, sql, tracer_);
            resivedData.TableName = MainChartsTableName_;
            // Renames the constant column to Channel so that MainChartsTableColumns_.Channel can
            // address it.
            resivedData.Columns[ReportUnitName].ColumnName = UserClassificationEventsProperties.Channel.ToString();

            return resivedData;
        }

        /// <summary>
        /// Reads the classification definitions in pages of 1000 until the data source reports no
        /// more, then maps each Id to its Name. A repeated Id makes Hashtable.Add throw.
        /// </summary>
        private IDictionary PrepareClassificationList_()
        {
            bool hasMore = true;
            uint totalItems = 0;
            var classificationsList = new Hashtable();
            var itemsList = new List<DefItem>(20);
            uint resultsPageIndex = 0;
            while (hasMore)
            {
                itemsList.AddRange(policyDataSource_.GetAllDefItems(
                    ReservedDefinitions.InspectorClassifications,
                    1000, resultsPageIndex++, null, false, true, false, null, out hasMore, out totalItems));
            }
            foreach (var classification in itemsList)
            {
                classificationsList.Add(classification.Id, classification.Name);
            }

            return classificationsList;
        }

        /// <summary>
        /// Inserts a hidden input with id "RelatedLink1" into the reports frame file. Its value is
        /// the drill-down reference to the classifying users activity report, built as two
        /// separators, the generator id, a separator and the common control number.
        /// </summary>
        private void PlantRelatedLink_(string reportPath)
        {
            string linkTemplate = ProtectorReport.DrillDownDataSeperator + ProtectorReport.DrillDownDataSeperator +
            "{0}" + ProtectorReport.DrillDownDataSeperator +
            "{1}";

            var templetSegment1 = new StringBuilder(SpecificFrame_.RelatedListHiddenInput);
            templetSegment1.Replace(SpecificFrame_.LinkHiddenInputNamePlaceHolder, "RelatedLink1");

            templetSegment1.Replace(SpecificFrame_.LinkReferencePlaceHolder,
                string.Format(linkTemplate,

                GeneratorsID_.ClassifyingUsersActivity,
                (int)GeneratorsIDCommonControls_.ClassifyingUsersActivity));

            var templetSegment2 = new StringBuilder(File.ReadAllText(reportPath));
            // StringBuilder.Replace replaces every occurrence, so the hidden input is placed
            // before each closing table tag in the file.
            templetSegment2.Replace("</table>", templetSegment1 + "</table>");

            File.WriteAllText(reportPath, templetSegment2.ToString(), Encoding.UTF8);
        }
        #endregion

        #region Private Definitions and Inner Classes
        /// <summary>
        /// Column names of the main charts table. The query uses them as aliases, and the stats
        /// builder reads the columns back by the same names.
        /// </summary>
        private enum MainChartsTableColumns_
        {
            Channel,
            Matched,
            Removed,
            Added
        }

        /// <summary>
        /// Column names of the channel stats table; the declaration order matches the value order
        /// of the rows added in GenerateChannelDetailsTable_.
        /// </summary>
        private enum ChannelStatsTableColumns_
        {
            Channel,
            ResultDescription,
            Total,
            ViewLogs,
            Index
        }

        private static class GeneratorsID_
        {
            #region Common Report ID
            public const string ClassifyingUsersActivity = "ClassifyingUsersActivity";

            #endregion
        }

        private static class GeneratorsIDCommonControls_
        {
            #region Common Report ID
            public const ReportCommonControls ClassifyingUsersActivity =
                ReportCommonControls.ClassifyingUsersActivity;

            #endregion
        }

        /// <summary>
        /// Section ids shared by the sidebar XML and the GetSelectedOptions call, so both must stay
        /// identical.
        /// </summary>
        private static class SectionId_
        {
            public const string DataClassification = "DataClassification";
            public const string Channels = "Channels";
        }

        /// <summary>
        /// Subsection ids. DataClassificationPred also serves as the key into predicatorsData,
        /// which supplies the combo box items.
        /// </summary>
        private static class SubSectionId_
        {
            public const string ChannelsPred = "ChannelsPred";
            public const string DataClassificationPred = "DataClassificationPred";
        }
        
        private class ResultTrio_ : IEnumerable<int>
        {
            private const int Matched_ = 0;
            private const int Removed_ = 1;
            private const int Added_ = 2;
            private readonly List<int> resultArr_;
            public ResultTrio_()
            {
                resultArr_ = new List<int>(3);
            }

            public int this[MainChartsTableColumns_ column]
            {
                get
                {
                    switch (column)
                    {
                        case MainChartsTableColumns_.Matched:
                            return resultArr_[Matched_];
                        case MainChartsTableColumns_.Removed:
                            return resultArr_[Removed_];
                        case MainChartsTableColumns_.Added:
                            return resultArr_[Added_];
                    }
                    return resultArr_[0];
                }
                set
                {
                    switch (column)
                    {
                        case MainChartsTableColumns_.Matched:
                            resultArr_[Matched_] = value;
                            return;
                        case MainChartsTableColumns_.Removed:
                            resultArr_[Removed_] = value;
                            return;
                        case MainChartsTableColumns_.Added:
                            resultArr_[Added_] = value;
                            return;
                    }
                    resultArr_[Matched_] = value;
                }
            }
            public IEnumerator<int> GetEnumerator()
            {
                return resultArr_.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return resultArr_.GetEnumerator();
            }
            
        }
        #endregion
    }
}
