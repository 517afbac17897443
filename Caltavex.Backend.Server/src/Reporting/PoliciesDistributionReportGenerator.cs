/*
 * Builds a report that counts how many machines or users have each policy name for one selected
 * component, and renders it as HTML frames. GenerateReportDocument parses the filter XML and sets
 * isMachinePolicy_, feature_ and sidebarBuilder_. It then queries the computers or users table
 * grouped by policy name and hands captions plus a two-table DataSet to the report layout.
 * GenerateHtmlReport writes the main frame, calls GenerateReportDocument, and writes the layout
 * file. It then fills the controls-frame template from the state that call left behind.
 * InitGenerator must run first, because the slice limits it reads from config shape the top table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using Caltavex.Common;
using Caltavex.Common.Reporting;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Resources;
using Caltavex.Utils.DB;
using Caltavex.Utils.DependencyInjection;

namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>
    /// Report generator for the policy distribution report; one instance keeps the last chosen view
    /// (machines or users, and component) in fields between calls.
    /// </summary>
    internal class PoliciesDistributionReportGenerator : AbstractReportGenerator
    {
        #region constants

        /// <summary>
        /// Resource keys passed to LocalizationUtils.GetString; being abstract, the class only
        /// groups constants and cannot be instantiated.
        /// </summary>
        private abstract class LocalizationKeys
        {
          public const string PoliciesDistributionReportPrefix = "PoliciesDistributionReport_";
          /// <summary>
          /// LocalizeApplicationFeature_ builds the same prefix inline and appends the enum name,
          /// giving keys such as PoliciesDistributionReport_RadioButtonInspector.
          /// </summary>
          public const string RadioButtonPrefix = PoliciesDistributionReportPrefix + "RadioButton";

          public const string RadioButtonMachines = "PoliciesDistributionReport_RadioButtonMachines";
          public const string RadioButtonUsers = "PoliciesDistributionReport_RadioButtonUsers";

          /// <summary>
          /// Format string with two slots: {0} receives the localized component name and {1} the
          /// localized users or machines text (see GenerateCaptionsList_).
          /// </summary>
          public const string TitleFormat = "PoliciesDistributionReport_TitleFormat";
            
          public const string NameCaption = "PoliciesDistributionReport_NameCaption";
          public const string DefaultDescription = "PoliciesDistributionReport_DefaultDescription";
          public const string NumberCaption = "PoliciesDistributionReport_NumberCaption";
          public const string PercentCaption = "PoliciesDistributionReport_PercentCaption";
          public const string IndexCaption = "PoliciesDistributionReport_IndexCaption";

          public const string IndexText = "PoliciesDistributionReport_IndexText";
          public const string OtherText = "PoliciesDistributionReport_OtherText";

          public const string AppliedSpecificFrameTitle = "PoliciesDistributionReport_AppliedSpecificFrameTitle";
          public const string ComponentSpecificFrameTitle = "PoliciesDistributionReport_ComponentSpecificFrameTitle";

          /// <summary>
          /// Text shown instead of a policy name when the grouped query returns NULL or an empty
          /// string for it.
          /// </summary>
          public const string NoPolicyText = "PoliciesDistributionReport_NoPolicyText";
        }

        private abstract class SpecificControlsIds
        {
          /// <summary>
          /// Each id is used both as the HTML id of a radio button and as the element name that
          /// SelectSingleNode looks for in the specific filter, so it must remain a valid XML
          /// element name.
          /// </summary>
          public static readonly string RadioButtonMachinePolicy = ProtectorReport.SpecificControlPrefix + "RbPoliciesDistributionMachine";
          public static readonly string RadioButtonUserPolicy = ProtectorReport.SpecificControlPrefix + "RbPoliciesDistributionUser";

          public static readonly string RadioButtonProtectorPolicy = ProtectorReport.SpecificControlPrefix + "RbPoliciesComponentProtector";
          public static readonly string RadioButtonEncryptorPolicy = ProtectorReport.SpecificControlPrefix + "RbPoliciesComponentEncryptor";
          public static readonly string RadioButtonInspectorPolicy = ProtectorReport.SpecificControlPrefix + "RbPoliciesComponentInspector";
          public static readonly string RadioButtonDiscoveryPolicy = ProtectorReport.SpecificControlPrefix + "RbPoliciesComponentDiscovery";

          /// <summary>
          /// Radio buttons that share one of these names are mutually exclusive in the browser: one
          /// group picks users or machines, the other picks the component.
          /// </summary>
          public static readonly string RadioButtonsTypeGroupName = "PolicyTypesRBs";
          public static readonly string RadioButtonsComponentGroupName = "PolicyComponentssRBs";
        }

        /// <summary>
        /// HTML template for the controls frame; every #...# token below is replaced with a string
        /// by GenerateHtmlReport before the frame is written.
        /// </summary>
        private abstract class SpecificFrame
        {
          protected SpecificFrame() { }

            /// <summary>
            /// Composite format with {0} as the section title, shown in a shaded header row, and
            /// {1} as the section content, shown in an indented row below a 2px spacer.
            /// </summary>
            private const string HardCodedSectionFormat =
              "<table nowrap border = \"0\" cellpadding = \"0\" cellspacing = \"0\" width = \"100%\">" +
              "<tr><td nowrap style='height:20px;width:100%;padding-left:3px;background-color:#E0E1E3'>{0}</td></tr>" +
              "<tr><td height='2px' style='font-size:1px'>&nbsp;</td></tr>" +
              "<tr><td nowrap align=\"left\" style='padding-left:7px'>{1}</td></tr></table>";

            public const string UserMachineTitlePlaceHolder = "#USER_MACHINE_TITLE#";
            public const string RbMachinesUsersNamePlaceHolder = "#RB_APPLIED_NAME#";

            public const string RbUsersIdPlaceHolder = "#RB_USERS_ID#";
            public const string RbUsersCheckedPlaceHolder = "#RB_USERS_CHECKED#";
            public const string RbUsersTextPlaceHolder = "#RB_USERS_TEXT#";

            public const string RbMachinesIdPlaceHolder = "#RB_MACHINES_ID#";
            public const string RbMachinesCheckedPlaceHolder = "#RB_MACHINES_CHECKED#";
            public const string RbMachinesTextPlaceHolder = "#RB_MACHINES_TEXT#";

            public const string ComponentTitlePlaceHolder = "#COMPONENT_TITLE#";
          public const string RbComponentNamePlaceHolder = "#RB_COMPONENT_NAME#";

          public const string RbProtectorIdPlaceHolder = "#RB_PROTECTOR_ID#";
          public const string RbProtectorCheckedPlaceHolder = "#RB_PROTECTOR_CHECKED#";
          public const string RbProtectorTextPlaceHolder = "#RB_PROTECTOR_TEXT#";

          public const string RbEncryptorIdPlaceHolder = "#RB_ENCRYPTOR_ID#";
            public const string RbEncryptorCheckedPlaceHolder = "#RB_ENCRYPTOR_CHECKED#";
            public const string RbEncryptorTextPlaceHolder = "#RB_ENCRYPTOR_TEXT#";

            public const string RbInspectorIdPlaceHolder = "#RB_INSPECTOR_ID#";
            public const string RbInspectorCheckedPlaceHolder = "#RB_INSPECTOR_CHECKED#";
            public const string RbInspectorTextPlaceHolder = "#RB_INSPECTOR_TEXT#";

            public const string RbDiscoveryIdPlaceHolder = "#RB_DISCOVERY_ID#";
            public const string RbDiscoveryCheckedPlaceHolder = "#RB_DISCOVERY_CHECKED#";
            public const string RbDiscoveryTextPlaceHolder = "#RB_DISCOVERY_TEXT#";

            public const string FeaturePlaceHolder = "#FEATURE#";

            /// <summary>
            /// HTML comment markers that wrap each component's radio button. After #FEATURE# is
            /// replaced by an enum name, for example &lt;!--EncryptorLicense--&gt;,
            /// RemoveLicenseSection_ can locate and cut out an unlicensed component's block.
            /// </summary>
            public const string LicenseStart = "<!--#FEATURE#License-->";
            public const string LicenseEnd = "<!--/#FEATURE#License-->";

            public const string SidebarPlaceHolder = "#SIDE_BAR_SEGMENT#";

            /// <summary>
            /// Users button first, machines button second; both get the same name placeholder so
            /// they form one radio group once it is replaced.
            /// </summary>
            public static readonly string UserMachineSectionHTML =
            string.Format(HardCodedSectionFormat, UserMachineTitlePlaceHolder,
                        String.Format(
                            "<input type = \"radio\" id = \"{0}\" name = \"{1}\" {2}>&#32; {3}" + "<br/>" +
                            "<input type = \"radio\" id = \"{4}\" name = \"{1}\" {5}>&#32; {6}",
                            RbUsersIdPlaceHolder, RbMachinesUsersNamePlaceHolder, RbUsersCheckedPlaceHolder, RbUsersTextPlaceHolder,
                            RbMachinesIdPlaceHolder, RbMachinesCheckedPlaceHolder, RbMachinesTextPlaceHolder
                            ));

          /// <summary>
          /// Four radio buttons in the order Protector, Encryptor, Inspector, Discovery, each
          /// enclosed in its own license markers so it can be removed as a unit; only the last one
          /// has no trailing line break.
          /// </summary>
          public static readonly string ComponentSectionHTML =
              string.Format(HardCodedSectionFormat, ComponentTitlePlaceHolder,
                                          LicenseStart.Replace(FeaturePlaceHolder, ApplicationFeatures.Protector.ToString()) +
                          "<input type = \"radio\" id = \"" + RbProtectorIdPlaceHolder + "\" " +
                          "name = \"" + RbComponentNamePlaceHolder + "\" " +
                          RbProtectorCheckedPlaceHolder + ">&#32; " +
                          RbProtectorTextPlaceHolder + "<br/>" +
                          LicenseEnd.Replace(FeaturePlaceHolder, ApplicationFeatures.Protector.ToString()) +

                          LicenseStart.Replace(FeaturePlaceHolder, ApplicationFeatures.Encryptor.ToString()) +
                          "<input type = \"radio\" id = \"" + RbEncryptorIdPlaceHolder + "\" " +
                          "name = \"" + RbComponentNamePlaceHolder + "\" " +
                          RbEncryptorCheckedPlaceHolder + ">&#32; " +
                          RbEncryptorTextPlaceHolder + "<br/>" +
                          LicenseEnd.Replace(FeaturePlaceHolder, ApplicationFeatures.Encryptor.ToString()) +

                          LicenseStart.Replace(FeaturePlaceHolder, ApplicationFeatures.Inspector.ToString()) +
                          "<input type = \"radio\" id = \"" + RbInspectorIdPlaceHolder + "\" " +
                          "name = \"" + RbComponentNamePlaceHolder + "\" " +
                          RbInspectorCheckedPlaceHolder + ">&#32; " +
                          RbInspectorTextPlaceHolder + "<br/>" +
                          LicenseEnd.Replace(FeaturePlaceHolder, ApplicationFeatures.Inspector.ToString()) +

                          LicenseStart.Replace(FeaturePlaceHolder, ApplicationFeatures.Discovery.ToString()) +
                          "<input type = \"radio\" id = \"" + RbDiscoveryIdPlaceHolder + "\" " +
                          "name = \"" + RbComponentNamePlaceHolder + "\" " +
                          RbDiscoveryCheckedPlaceHolder + ">&#32; " +
                          RbDiscoveryTextPlaceHolder + 
                          LicenseEnd.Replace(FeaturePlaceHolder, ApplicationFeatures.Discovery.ToString()));

          /// <summary>
          /// Static initializers run in textual order, so this field must stay below
          /// UserMachineSectionHTML and ComponentSectionHTML; if it is moved above them, those
          /// strings are still null and are concatenated as empty text. The page must supply the
          /// ResizeTablesWidth script that is called on load and resize.
          /// </summary>
          public static readonly string SpecificFrameBody = "<body onload='ResizeTablesWidth();'" +
                                                      " onresize='ResizeTablesWidth();'" +
                                                      " bgcolor='White' leftmargin='0px' topmargin='0px' rightmargin='0px'><font face='Verdana' size='2px'>" +
                                                      UserMachineSectionHTML + "<p>" + 
                                                      ComponentSectionHTML + "<p>" + 
                                                      SidebarPlaceHolder + "</font></body>"
          ;

          /// <summary>
          /// XML definition consumed by PredicateSideBarBuilder. The section and subsection ids
          /// written into the XML must match the constants below, because GetPredicate and
          /// GetSelectedOptionsLocalizedText look entries up by those ids.
          /// </summary>
          public static class SideBar
          {
            public const string SidebarID = "policydistsb";

            public const string OSNameSectionId = "OSNameSection";
            public const string OSNameSubsectionId = "OSNameSubsection";

            /// <summary>
            /// Declares one OS checkbox subsection over the OSNames enum, listing three names in
            /// the hide attribute, and ties it to the OSName column with an EQ comparison and
            /// default false.
            /// </summary>
            public const string SidebarXMLFragment =
              "<sideBarBuilder id=\"policydistsb\">" +
              "  <section id=\"OSNameSection\" titleKey=\"PoliciesDistributionReport_OSNamesTitle\" type=\"\" localizationPrefix=\"\">" +
              "      <subsection id=\"OSNameSubsection\" text=\"\" predType=\"Caltavex.Backend.Server.Reporting.EnumBasedPredicator\" predAssembly=\"Backend.Server\"" +
              "           enumType=\"Caltavex.Utils.OSNames\" enumAssembly=\"Utils\" hide=\"" + 
              "Unknown,Windows2000,MacTiger" +
              "\" control=\"Checkbox\" column=\"OSName\" binOp=\"EQ\" default=\"false\"" +
              " localizationPrefix=\"OSNames\" />" +
              "  </section>" +
              "</sideBarBuilder>";
          }
        }

        /// <summary>
        /// Names used as column aliases in the query and as DataTable column names. Percent and
        /// Index exist only in the all-policies table, because HandleTableRows_ adds them after the
        /// top table has been cloned.
        /// </summary>
        private enum DataSetReportColumns
        {
            PolicyName,
            NumAppliedOn,
            Percent,
            Index
        }

        /// <summary>
        /// Names given to the two result tables and to the DataSet passed to
        /// reportLayout_.SetReportDatasource.
        /// </summary>
        private const string ExpectedAllDataSetTableName = "AllPoliciesData"; 
        private const string ExpectedTopDataSetTableName = "TopPoliciesData";
        private const string ExpectedDataSetName = "PoliciesDistributionReportDS";

        private const string UsersTableName = "users";
        /// <summary>
        /// Only the member names matter: ToString() turns them into column names of the users
        /// table, so a rename changes the generated SQL.
        /// </summary>
        private enum UsersTableColumns
        {
            PK = 0,
            DN,
            LastUserPolicyName,
            LastUserInspectorPolicyName,
        }

        private const string ComputersTableName = "computers";
        /// <summary>
        /// As with the users enum, member names are the database column names of the computers
        /// table; EndpointStatus is used only in the machines where clause.
        /// </summary>
        private enum ComputersTableColumns
        {
            PK = 0,
            DN,
            UpdatedMachinePolicyName,
            InspectorMachinePolicyName,
            EncryptorMachinePolicyName,
            DiscoveryPolicyName,
            EndpointStatus
        }

        /// <summary>
        /// Member names are the config attribute names read in InitGenerator.
        /// </summary>
        private enum ConfigItems
        {
            minSlicePercent,
            maxSlices,
        }
        #endregion
        #region private members

        /// <summary>
        /// Upper bound on how many leading rows can become top-table slices; a row past this
        /// position goes to Other even if its share is large.
        /// </summary>
        private int maxNumSlices_;
        /// <summary>
        /// A row enters the top table only when its rounded percentage is strictly greater than
        /// this value.
        /// </summary>
        private double minSlicePercent_;
        private PredicateSideBarBuilder sidebarBuilder_;
        private ILicensingInfo licensingInfo_;

        /// <summary>
        /// Defaults that hold until GenerateReportDocument overwrites them from the filter;
        /// GenerateHtmlReport also reads both fields to mark which radio buttons are checked.
        /// </summary>
        private bool isMachinePolicy_ = true;
        private ApplicationFeatures feature_ = ApplicationFeatures.Protector;
        private const int DefaultMaxNumSlices = 10;
        private const double DefaultMinSlicePercentage = 5;
        #endregion

        /// <summary>
        /// Resolves licensing through the dependency-injection service registry once per instance;
        /// GenerateHtmlReport queries it to decide which component buttons stay in the frame.
        /// </summary>
        public PoliciesDistributionReportGenerator()
        {
            var serviceRegistry = DIUtils.GetComponent<Caltavex.Utils.Services.IServiceRegistry>("commonServiceRegistry");
            licensingInfo_ = serviceRegistry.GetService<ILicensingInfo>("LicensingInfo");
        }

        /// <summary>
        /// init report generator
        /// </summary>
        /// <param name="tracer">tracer</param>
        /// <param name="layout">report layout handler</param>
        /// <param name="description">report description</param>
        /// <param name="config">generator configuration handle</param>
        public override void InitGenerator(Tracer tracer, IReportLayout layout, string description, XmlElement config)
        {
            // Base setup runs first; the two reads below take their attributes from the config_
            // field rather than from the config parameter.
            base.InitGenerator(tracer, layout, description, config);
            minSlicePercent_ = Convert.ToDouble(XmlUtils.GetAttributeValue(config_, ConfigItems.minSlicePercent.ToString(), DefaultMinSlicePercentage.ToString(), false));
            maxNumSlices_ = Convert.ToInt32(XmlUtils.GetAttributeValue(config_, ConfigItems.maxSlices.ToString(), DefaultMaxNumSlices.ToString(), false));
        }

        /// <summary>
        /// Generate HTML report
        /// </summary>
        /// <param name="filter">filter values</param>
        /// <param name="dbMng">database manager</param>
        /// <param name="filePath">report file path</param>
        public override void GenerateHtmlReport(string filter, DBManager dbMng, string filePath)
        {
            // Any failure while writing the three frame files is traced and rethrown as
            // SOperationAbortedException with Errors.Failure.
            try
            {
            // general layout
            var mainHtmlBody = new StringBuilder(ReportingUtils.ReportHtml.MainHtmlBody);
            // The two frames split the page by percentage; for example, a controls width of 25
            // leaves 75 for the report frame.
            var reportWidth = 100 - controlsFrameWidth_;
            mainHtmlBody.Replace("#CONTROLS_SIZE#", controlsFrameWidth_.ToString());
            mainHtmlBody.Replace("#REPORT_SIZE#", reportWidth.ToString());
            mainHtmlBody.Replace("#BORDER_SIZE#", "5");

            // The main frame goes to filePath itself; the report and controls frames are written
            // beside it in the same directory under fixed frame names.
            File.WriteAllText(filePath, mainHtmlBody.ToString(), System.Text.Encoding.UTF8);

            // report layout - place holder
            var reportHtmlFileName = Path.Combine(Path.GetDirectoryName(filePath), ProtectorReport.ReportsFrameName + HTML_EXTENSION_);

            // dynamic content   
            GenerateReportDocument(filter, true, dbMng);

            // report layout file write
            reportLayout_.GenerateHtml(reportHtmlFileName);
            // The layout file is post-processed in place after GenerateHtml writes it, so
            // alignment must follow that call.
            ReportingUtils.AlignHtmlToCenter(reportHtmlFileName);
            // specific report section

            // protector report specific panel        
                var specificHtmlFileName = Path.Combine(Path.GetDirectoryName(filePath), 
                  ProtectorReport.SpecificControlsFrameName + HTML_EXTENSION_);
                // The fill-in below reads isMachinePolicy_, feature_ and sidebarBuilder_, which
                // the GenerateReportDocument call above has just set; the frame therefore reflects
                // the filter passed in this call.
                var specificHtml = new StringBuilder(SpecificFrame.SpecificFrameBody);

                // user / machine
              specificHtml.Replace(SpecificFrame.UserMachineTitlePlaceHolder, 
                  LocalizationUtils.GetString(resourceManager_, LocalizationKeys.AppliedSpecificFrameTitle));
              specificHtml.Replace(SpecificFrame.RbUsersTextPlaceHolder,
                LocalizationUtils.GetString(resourceManager_, LocalizationKeys.RadioButtonUsers));
              specificHtml.Replace(SpecificFrame.RbMachinesTextPlaceHolder,
                LocalizationUtils.GetString(resourceManager_, LocalizationKeys.RadioButtonMachines));

              specificHtml.Replace(SpecificFrame.RbUsersIdPlaceHolder,
                  SpecificControlsIds.RadioButtonUserPolicy);
              specificHtml.Replace(SpecificFrame.RbMachinesIdPlaceHolder,
                  SpecificControlsIds.RadioButtonMachinePolicy);

              specificHtml.Replace(SpecificFrame.RbMachinesUsersNamePlaceHolder,
                  SpecificControlsIds.RadioButtonsTypeGroupName);

              // Exactly one of the pair gets the checked attribute, matching the view the data was
              // queried for.
              specificHtml.Replace(SpecificFrame.RbMachinesCheckedPlaceHolder,
                                   isMachinePolicy_ ? "checked" : "");
              specificHtml.Replace(SpecificFrame.RbUsersCheckedPlaceHolder,
                                   isMachinePolicy_ ? "" : "checked");

                // component
              specificHtml.Replace(SpecificFrame.ComponentTitlePlaceHolder,
                LocalizationUtils.GetString(resourceManager_, LocalizationKeys.ComponentSpecificFrameTitle));

              // All four component buttons share this name, forming one radio group.
              specificHtml.Replace(SpecificFrame.RbComponentNamePlaceHolder,
                  SpecificControlsIds.RadioButtonsComponentGroupName);

              // Each licensed component gets its text, id and checked state filled in. An
              // unlicensed one has its whole marker block removed, placeholders included, so no
              // unreplaced #...# tokens survive for it.
              if (licensingInfo_.IsFeatureEnabled(ApplicationFeatures.Protector.ToString()))
                {
                  specificHtml.Replace(SpecificFrame.RbProtectorTextPlaceHolder,
                                       LocalizeApplicationFeature_(ApplicationFeatures.Protector));
                  specificHtml.Replace(SpecificFrame.RbProtectorIdPlaceHolder,
                                       SpecificControlsIds.RadioButtonProtectorPolicy);
                  specificHtml.Replace(SpecificFrame.RbProtectorCheckedPlaceHolder,
                                       feature_ == ApplicationFeatures.Protector ? "checked" : "");
                }
                else
                {
                  // RemoveLicenseSection_ edits the same StringBuilder and returns it, so the
                  // reassignment keeps specificHtml pointing at that builder.
                  specificHtml = RemoveLicenseSection_(specificHtml, ApplicationFeatures.Protector.ToString());
                }

                if (licensingInfo_.IsFeatureEnabled(ApplicationFeatures.Encryptor.ToString()))
                {
                  specificHtml.Replace(SpecificFrame.RbEncryptorTextPlaceHolder,
                                       LocalizeApplicationFeature_(ApplicationFeatures.Encryptor));
                  specificHtml.Replace(SpecificFrame.RbEncryptorIdPlaceHolder,
                                       SpecificControlsIds.RadioButtonEncryptorPolicy);
                  specificHtml.Replace(SpecificFrame.RbEncryptorCheckedPlaceHolder,
                                       feature_ == ApplicationFeatures.Encryptor ? "checked" : "");
                }
                else
                {
                  specificHtml = RemoveLicenseSection_(specificHtml, ApplicationFeatures.Encryptor.ToString());
                }

                if (licensingInfo_.IsFeatureEnabled(ApplicationFeatures.Inspector.ToString()))
                {
                  specificHtml.Replace(SpecificFrame.RbInspectorTextPlaceHolder,
                                       LocalizeApplicationFeature_(ApplicationFeatures.Inspector));
                  specificHtml.Replace(SpecificFrame.RbInspectorIdPlaceHolder,
                                       SpecificControlsIds.RadioButtonInspectorPolicy);
                  specificHtml.Replace(SpecificFrame.RbInspectorCheckedPlaceHolder,
                                       feature_ == ApplicationFeatures.Inspector ? "checked" : "");
                }
                else
                {
                  specificHtml = RemoveLicenseSection_(specificHtml, ApplicationFeatures.Inspector.ToString());
                }

                if (licensingInfo_.IsFeatureEnabled(ApplicationFeatures.Discovery.ToString()))
                {
                  specificHtml.Replace(SpecificFrame.RbDiscoveryTextPlaceHolder, LocalizeApplicationFeature_(ApplicationFeatures.Discovery));
                  specificHtml.Replace(SpecificFrame.RbDiscoveryIdPlaceHolder,
                                       SpecificControlsIds.RadioButtonDiscoveryPolicy);
                  specificHtml.Replace(SpecificFrame.RbDiscoveryCheckedPlaceHolder,
                                       feature_ == ApplicationFeatures.Discovery ? "checked" : "");
                }
                else
                {
                  specificHtml = RemoveLicenseSection_(specificHtml, ApplicationFeatures.Discovery.ToString());
                }

              // sidebarBuilder_ is created in GenerateReportDocument, so this line relies on that
              // call having run earlier in this method.
              specificHtml.Replace(SpecificFrame.SidebarPlaceHolder, 
                  sidebarBuilder_.ToHtml());

                // The filled body is inserted into the shared page template at #BODY# and written
                // as UTF-8.
                var specificHtmlFile = ReportingUtils.ReportHtml.SpecificHtml.Replace("#BODY#", specificHtml.ToString());
                File.WriteAllText(specificHtmlFileName, specificHtmlFile, System.Text.Encoding.UTF8);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "GenerateHtmlReport failed");
                throw SOperationAbortedException.FromException(ex, Errors.Failure);
            }
        }
        
        /// <summary>
        /// Generate report document
        /// </summary>
        /// <param name="filter">filter values</param>
        /// <param name="limitedFormat">limited format</param>
        /// <param name="dbMng">database manager</param>
        public override bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng)
        {
            try
            {
                // The filter root is expected to hold a common element, whose containers child
                // carries a comma-separated container list, and a specific element holding the
                // control values posted from the frame.
                XmlDocument filterDoc = XmlUtils.LoadXml(filter, true);
                XmlElement filterRoot = filterDoc.DocumentElement;
                XmlElement commonFilter = (XmlElement)XmlUtils.GetNode(filterRoot, "common", true);
                XmlElement specificFilter = (XmlElement)XmlUtils.GetNode(filterRoot, "specific", true);
                // If containers is absent this stays null, and the first InnerText read below
                // throws; the general catch wraps that as Errors.Failure.
                XmlNode containersXmlFragment = commonFilter.SelectSingleNode("containers");

                XmlNode rbUser = specificFilter.SelectSingleNode(SpecificControlsIds.RadioButtonUserPolicy);
                // The users view is chosen only when the users button element exists and its text
                // is "true" in any letter case; a missing element means machines.
                isMachinePolicy_ = !(rbUser != null && rbUser.InnerText.ToLower() == "true");
                // Must run before the captions and the query, since both read feature_.
                feature_ = GetChosenFeature_(specificFilter);

                // The sidebar is rebuilt on every call from the fixed XML and is given the current
                // specific filter.
                var sideBarXml = XmlUtils.LoadXml(SpecificFrame.SideBar.SidebarXMLFragment, true);

                sidebarBuilder_ = new PredicateSideBarBuilder(sideBarXml, dbMng.QueryBuilder, specificFilter, tracer_,
                                resourceManager_);

                // generate captions list
                IDictionary captions = GenerateCaptionsList_(containersXmlFragment.InnerText, dbMng);
                // Captions are built after feature_, isMachinePolicy_ and sidebarBuilder_ are set,
                // because the title and subtitle read all three.
                reportLayout_.SetLocalizedCaptions(captions);

                // query DB for result set, if there is no result, return false.
                DataSet policiesDistribution = SelectPoliciesDistribution_(containersXmlFragment.InnerText, 
                                                                           dbMng, isMachinePolicy_);
                
                // Feed the report with the result set
                reportLayout_.SetReportDatasource(policiesDistribution);

                // The layout receives the data source even when it is null; the return value then
                // reports false, meaning no data.
                return policiesDistribution != null;

            }
            catch (SOperationAbortedException)
            {
              // Exceptions that are already SOperationAbortedException are rethrown unchanged so
              // they are not wrapped a second time by the catch below.
              throw;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "GenerateReportDocument failed");
                throw SOperationAbortedException.FromException(ex, Errors.Failure);
            }
        }

        /// <summary>
        /// Parse report dependencies
        /// </summary>
        /// <param name="filter">filter values</param>
        /// <param name="dbMng">database manager</param>
        public override IDictionary<string, object> ParseReportDependencies(string filter, DBManager dbMng)
        {
            // This report declares no dependencies and returns null rather than an empty
            // dictionary.
            return null; // nothing to here, so returning null is preferrable to an empty dictionary
        }

        #region private methods

      private string LocalizeUserMachine_(bool machine)
      {
        // Supplies the {1} part of the title: the machines text when true, the users text
        // otherwise.
        return LocalizationUtils.GetString(resourceManager_, machine
                                                                 ? LocalizationKeys.RadioButtonMachines
                                                                 : LocalizationKeys.RadioButtonUsers);
      }

      private string LocalizeApplicationFeature_(ApplicationFeatures feature)
      {
        // Key is prefix + "RadioButton" + enum member name, for example Discovery gives
        // PoliciesDistributionReport_RadioButtonDiscovery; the same localized text labels the
        // radio button and fills the title.
        return LocalizationUtils.GetString(resourceManager_, LocalizationKeys.PoliciesDistributionReportPrefix + "RadioButton" + feature.ToString());
      }

        /// <summary>
        /// Generate caption list - TitleCaption, SubtitleCaption, DescriptionCaption,
        ///                         NoDataAvailableCaption
        /// </summary>
        private IDictionary GenerateCaptionsList_(string containersXmlFragment, DBManager dbMng)
        {
          // generate title caption
          string titleFormat = LocalizationUtils.GetString(resourceManager_, LocalizationKeys.TitleFormat);
            
            // For example, with feature_ Inspector and isMachinePolicy_ false, the format gets the
            // localized Inspector label as {0} and the users label as {1}.
            string reportName = string.Format(titleFormat, LocalizeApplicationFeature_(feature_), LocalizeUserMachine_(isMachinePolicy_));

            string titleCaption = ReportingUtils.GetStandardTitleStringByReportName(resourceManager_, reportName, true);

            // generate subtitle caption            
          string containersEntry = ReportingUtils.GetStandardSubtitleContainersEntry(resourceManager_, containersXmlFragment, dbMng);
          // Lists the OS checkboxes currently selected in the sidebar, so this needs
          // sidebarBuilder_ to be built first.
          string osNamesEntry = ReportingUtils.GetStandardSubtitleSelectionEntry(resourceManager_,
              ReportingUtils.StandardLocalizationKeys.Reports_StandradSubtitleOSEntryName,
              sidebarBuilder_.GetSelectedOptionsLocalizedText(SpecificFrame.SideBar.OSNameSectionId, SpecificFrame.SideBar.OSNameSubsectionId));
          
            // Containers entry comes first and the OS entry second in the combined subtitle.
            string subtitleCaptions = ReportingUtils.GetStandardSubtitleString(new []{ containersEntry, osNamesEntry });

            // generate no data available caption
            string noDataCaption = ReportingUtils.GetStandardNoResultsString(resourceManager_);
            
            // if description == null, use some default value
            if (description_ == null)
            {
                // Assigns description_ only while it is null, so the localized default is computed
                // once and kept for later reports from this instance.
                description_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_, LocalizationKeys.DefaultDescription);
            }
            
            // report captions
            IDictionary captions = new Hashtable();
            // Hashtable.Add throws on a repeated key, so each caption key may be added only once.
            captions.Add(ReportCaptionKeys.TitleCaptionKey, titleCaption);
            captions.Add(ReportCaptionKeys.SubtitleCaptionKey, subtitleCaptions);
            captions.Add(ReportCaptionKeys.DescriptionCaptionKey, description_);
            captions.Add(ReportCaptionKeys.NameCaptionKey, LocalizationUtils.GetString(resourceManager_, cultureInfo_, "PoliciesDistributionReport_NameCaption"));
            captions.Add(ReportCaptionKeys.NumberCaptionKey, LocalizationUtils.GetString(resourceManager_, cultureInfo_, "PoliciesDistributionReport_NumberCaption"));
            captions.Add(ReportCaptionKeys.PercentCaptionKey, LocalizationUtils.GetString(resourceManager_, cultureInfo_, "PoliciesDistributionReport_PercentCaption"));
            captions.Add(ReportCaptionKeys.IndexCaptionKey, LocalizationUtils.GetString(resourceManager_, cultureInfo_, "PoliciesDistributionReport_IndexCaption"));
            captions.Add(ReportCaptionKeys.NoDataAvailableCaptionKey, noDataCaption);

            return captions;
        }

        /// <summary>
        /// Get policies distribution
        /// </summary>
        /// <param name="containersListFilter">comma delimited list of containers in filter DN format</param>
        /// <param name="dbManager">database manager</param>
        private DataSet SelectPoliciesDistribution_(string containersListFilter, DBManager dbManager, bool onMachines)
        {
          // Report is not available for encryptor, hard disk mirror encryption or discovery
          if (feature_ == ApplicationFeatures.Encryptor || feature_ == ApplicationFeatures.Discovery)
          {
            // For Encryptor and Discovery the users view yields no data set, which
            // GenerateReportDocument reports as false.
            if (!onMachines)
              return null;
          }

            try
            {
                // generate select clause: policyName, count( * ) AS numAppliedOn
                IQueryBuilder queryBuilder = dbManager.QueryBuilder;
                // get the policies relevant only to those present in the UI
                string policyNameColumn;
                // Picks the policy column for the chosen table: each component has its own
                // computers column, while on users Inspector has its own column and the other
                // components use LastUserPolicyName.
                switch (feature_)
                {
                  case ApplicationFeatures.Protector:
                    policyNameColumn = onMachines
                                         ? ComputersTableColumns.UpdatedMachinePolicyName.ToString()
                                         : UsersTableColumns.LastUserPolicyName.ToString();
                    break;
                  case ApplicationFeatures.Encryptor:
                    policyNameColumn = onMachines
                                         ? ComputersTableColumns.EncryptorMachinePolicyName.ToString()
                                         : UsersTableColumns.LastUserPolicyName.ToString();
                    break;
                  case ApplicationFeatures.Inspector:
                    policyNameColumn = onMachines
                                         ? ComputersTableColumns.InspectorMachinePolicyName.ToString()
                                         : UsersTableColumns.LastUserInspectorPolicyName.ToString();
                    break;
                  case ApplicationFeatures.Discovery:
                    policyNameColumn = onMachines
                                         ? ComputersTableColumns.DiscoveryPolicyName.ToString()
                                         : UsersTableColumns.LastUserPolicyName.ToString();
                    break;
                  default:
                    policyNameColumn = onMachines
                                         ? ComputersTableColumns.UpdatedMachinePolicyName.ToString()
                                         : UsersTableColumns.LastUserPolicyName.ToString();
                    break;
                }
                // Counting the primary-key column gives the number of machines or users per
                // policy.
                string pkName = onMachines ? ComputersTableColumns.PK.ToString() : UsersTableColumns.PK.ToString();
                string tableName = onMachines ? ComputersTableName : UsersTableName;

                // Select <policyName>, count ( *) AS numAppliedOn
                IExpression[] selectSpec = new IExpression[]{
                    queryBuilder.ColumnName(policyNameColumn, DataSetReportColumns.PolicyName.ToString()),
                    queryBuilder.ColumnExpression(queryBuilder.FuncCount(queryBuilder.ColumnName(pkName)), 
                    DataSetReportColumns.NumAppliedOn.ToString())
                    };

                // from <tableName>
                IFromClause[] fromSpec = new IFromClause[]{queryBuilder.FromClause(tableName)};

                // group by <policyName>
                IColumnName[] groupBySpec = new IColumnName[]{queryBuilder.ColumnName(policyNameColumn)};

                // generate where clause
                IPredicate containerListPredicate = null;
                // An empty container list adds no DN restriction, so all rows of the table are
                // counted.
                if (containersListFilter != string.Empty) 
                {
                    // place containers comma-delimited string into string[] array
                    string[] containerList = containersListFilter.Split(',');
                    IList containerValues = new ArrayList();
                    foreach(string container in containerList) 
                    {
                        containerValues.Add(queryBuilder.Value(container));
                    }
                    string colNameContainer = onMachines
                                                ? ComputersTableColumns.DN.ToString()
                                                : UsersTableColumns.DN.ToString();
                    // Restricts counted rows to those whose DN equals one of the listed containers
                    // exactly (an IN set).
                    containerListPredicate = queryBuilder.BinaryPred(BinOperators.In, queryBuilder.ColumnName(colNameContainer), queryBuilder.Set(containerValues));
                }

                // for machines: endpoint status other than 1
                var machineStatusPred = onMachines ? queryBuilder.BinaryPred(BinOperators.NotEqual,
                  queryBuilder.ColumnName(ComputersTableColumns.EndpointStatus.ToString()),
                  queryBuilder.Value("1")) : null;

                // OS filter applies to computers only -  users don't have OS filter
                var osFilter = onMachines ? sidebarBuilder_.GetPredicate(SpecificFrame.SideBar.OSNameSectionId,
                  SpecificFrame.SideBar.OSNameSubsectionId) : null;

                // combine predicates with "AND"
                var wherePredicate = PredicateUtils.CombinePredicates(queryBuilder, BinOperators.And, new IPredicate[]{containerListPredicate, machineStatusPred, osFilter});

                // generate order-by clause: ORDER BY numAppliedOn DESC
                IOrderBy[] orderBySpec = new IOrderBy[]{
                    queryBuilder.OrderBy(queryBuilder.ColumnName(DataSetReportColumns.NumAppliedOn.ToString()), Caltavex.Utils.DB.SortTypes.Desc)};

                // create query
                ISelect selectPoliciesDistribution = queryBuilder.Select(selectSpec, fromSpec, wherePredicate, orderBySpec, groupBySpec);
                DataTable policiesTable = ReportingUtils.SafeRunDbSelect(dbManager, selectPoliciesDistribution, tracer_);
                policiesTable.TableName = ExpectedAllDataSetTableName;
                // Clone copies the schema without rows, and it runs before Percent and Index are
                // added, so the top table has only the policy name and count columns.
                DataTable policiesTopTable = policiesTable.Clone();
                policiesTopTable.TableName = ExpectedTopDataSetTableName;

                // if query result is empty, there is no point in continue
                if (policiesTable.Rows.Count == 0)
                {
                    // An empty result returns null, so no tables, percentages or Other row are
                    // built.
                    return null;
                }

                double totalCount = 0;

                // NULL and empty names form separate groups in the query, so after this
                // substitution two rows can carry the same no-policy text.
                string cultureFormattedText = LocalizationUtils.GetString(resourceManager_, LocalizationKeys.NoPolicyText);
                foreach(DataRow row in policiesTable.Rows)
                {
                    object policyName = row[DataSetReportColumns.PolicyName.ToString()];
                    if (System.DBNull.Value == policyName || String.Empty == Convert.ToString(policyName))
                    {
                        row[DataSetReportColumns.PolicyName.ToString()] = cultureFormattedText;
                    }
                    
                    // Sum of all group counts is the denominator for every percentage and for the
                    // Other row.
                    totalCount += Convert.ToDouble(row[DataSetReportColumns.NumAppliedOn.ToString()]);
                }

                HandleTableRows_(ref policiesTable, ref policiesTopTable, totalCount);

                // Sums the counts, not percentages, of the rows chosen for the top table.
                double allPersent = 0;
                foreach (DataRow row in policiesTopTable.Rows)
                {
                    allPersent += Convert.ToDouble(row[DataSetReportColumns.NumAppliedOn.ToString()]);
                }

                // Rows left out of the top table are merged into one Other slice; for example, a
                // total of 120 with 100 in the top rows adds Other = 20.
                if (allPersent < totalCount)
                {
              string otherText = LocalizationUtils.GetString(resourceManager_, LocalizationKeys.OtherText);
                    policiesTopTable.Rows.Add(new object[]{otherText, (totalCount - allPersent)});
                }

                DataSet dataSet = new DataSet(ExpectedDataSetName);
                dataSet.Tables.Add(policiesTable);
                dataSet.Tables.Add(policiesTopTable);
                return dataSet;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "_selectPoliciesDistribution failed");
                throw SOperationAbortedException.FromException(ex, Errors.Failure);
            }
        }

        /// <summary>
        /// add calculates row Percent
        /// </summary>
        /// <param name="policiesAllTable">DataTable to edit all rows</param>
        /// <param name="policiesTopTable">DataTable to hold top Rows</param>
        /// <param name="totalCount">total count</param>
        private void HandleTableRows_(ref DataTable policiesAllTable, ref DataTable policiesTopTable, double totalCount)
        {
            // Both columns are added to the all-policies table only; Percent holds decimals and
            // Index a label string.
            DataColumn percentColumn = new DataColumn(DataSetReportColumns.Percent.ToString(), System.Type.GetType("System.Decimal"));
            policiesAllTable.Columns.Add(percentColumn);
            DataColumn indexColumn = new DataColumn(DataSetReportColumns.Index.ToString(), System.Type.GetType("System.String"));
            policiesAllTable.Columns.Add(indexColumn);
            // go through data table, add percent column and create top table
            int counter = 0;
          string indexText = LocalizationUtils.GetString(resourceManager_, cultureInfo_, LocalizationKeys.IndexText);
            double percentValue;
            for (int rowIndex = 0; rowIndex < policiesAllTable.Rows.Count; rowIndex++)
            {
                DataRow row = policiesAllTable.Rows[rowIndex];
                // Percent is rounded to one decimal place; for example, 37 of 120 gives 30.8.
                percentValue = Math.Round(Convert.ToDouble(row[DataSetReportColumns.NumAppliedOn.ToString()]) * 100 / totalCount, 1);
                row[DataSetReportColumns.Percent.ToString()] = percentValue;

                // The counter advances for every row, so only the first maxNumSlices_ rows can
                // qualify, and a row must also exceed minSlicePercent_. With the defaults 10 and
                // 5, a row at 5.0 percent is excluded. Top rows are labelled with the index text
                // and their 1-based position instead of the policy name.
                if (counter++ < maxNumSlices_ && percentValue > minSlicePercent_)
                {
                    policiesTopTable.Rows.Add(new object[] { 
                        indexText + (rowIndex + 1).ToString(), row[DataSetReportColumns.NumAppliedOn.ToString()]
                    });
                }
                    // Every row gets the same position label the top table uses, so a chart slice
                    // and its table row share one index.
                    row[DataSetReportColumns.Index.ToString()] = indexText + (rowIndex + 1).ToString();
            }
        }

        /// <summary>
        /// Determine the feature currently marked as preferred for presentation
        /// </summary>
        /// <param name="specificFilter">specific part of the filter sent from the UI</param>
        /// <returns>Currently prefered feature, according to the UI</returns>
        private ApplicationFeatures GetChosenFeature_(XmlElement specificFilter)
        {
            // Checks Inspector, then Discovery, then Encryptor; the first element with text "true"
            // wins. With none set, including an explicit Protector choice, the result is
            // Protector.
            XmlNode featureNode;

            featureNode = specificFilter.SelectSingleNode(SpecificControlsIds.RadioButtonInspectorPolicy);
            if (featureNode != null && featureNode.InnerText.ToLower() == "true")
            {
                return ApplicationFeatures.Inspector;
            }

            featureNode = specificFilter.SelectSingleNode(SpecificControlsIds.RadioButtonDiscoveryPolicy);
            if (featureNode != null && featureNode.InnerText.ToLower() == "true")
            {
                return ApplicationFeatures.Discovery;
            }

            featureNode = specificFilter.SelectSingleNode(SpecificControlsIds.RadioButtonEncryptorPolicy);
            if (featureNode != null && featureNode.InnerText.ToLower() == "true")
            {
                return ApplicationFeatures.Encryptor;
            }

            return ApplicationFeatures.Protector;
        }

        /// <summary>
        /// Remove the entries between <!--#featureName#License-->...<!--/#featureName#License--> from the html code from the specific part of the UI.
        /// This removes from presentation the feature for which the current deployment is not licenced
        /// </summary>
        /// <param name="text">specific part of html</param>
        /// <param name="featureName">name of the unlicensed feature which will be removed from report presentation</param>
        /// <returns></returns>
        private StringBuilder RemoveLicenseSection_(StringBuilder text, string featureName)
        {
            // Builds the exact markers used in ComponentSectionHTML, for example
            // <!--InspectorLicense--> and <!--/InspectorLicense-->.
            var featureStartTag = SpecificFrame.LicenseStart.Replace(SpecificFrame.FeaturePlaceHolder, featureName);
            var featureEndTag = SpecificFrame.LicenseEnd.Replace(SpecificFrame.FeaturePlaceHolder, featureName);

            string textString = text.ToString();

            int startRemoveIndex = textString.IndexOf(featureStartTag);

            // if a license tag is missing, it is a programming or html SPECIFIC_PART_OF_UI.HTML error
            Debug.Assert(startRemoveIndex >= 0);

            // Removes from the start marker through the end of the end marker, only the first
            // occurrence. For example, start 100, end marker at 180 and 24 characters long removes
            // 104 characters. StringBuilder.Remove returns the same builder.
            return text.Remove(startRemoveIndex, textString.IndexOf(featureEndTag) + featureEndTag.Length - startRemoveIndex);
        }
        #endregion
    }

}
