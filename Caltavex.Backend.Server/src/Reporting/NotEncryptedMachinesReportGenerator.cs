/*
 * Builds a report listing computers chosen by encryption state, grouped by domain, and renders it
 * as HTML frames. InitGenerator reads the row limits and the localized "not in domain" text from
 * the configuration. GenerateHtmlReport writes the outer page, calls GenerateReportDocument to
 * fill the layout, then writes the data frame and the controls frame. GenerateReportDocument
 * parses the filter XML into selectEncrypted_, queries the computers table through
 * GetReportDataSet_, and builds captions. The query must run before the captions are built,
 * because it sets isOverMaxRows_, which the captions read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Resources;
using System.Text;
using System.Xml;

using Caltavex.Common.Domain;
using Caltavex.Common.Reporting;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Resources;
using Caltavex.Utils;

namespace Caltavex.Backend.Server.Reporting
{
  public class NotEncryptedMachinesReportGenerator : AbstractReportGenerator
  {
    #region ReportKeys

    /// <summary>
    /// Member names are used through ToString() as the column names of the computers table, so
    /// renaming a member changes the SQL column it refers to.
    /// </summary>
    protected enum ComputersTableColumns
    {
      PK,
      DN,
      Name,
      FullDN,
      EndpointStatus,
      AccessibleName,
      LastLogSubmissionTime,
      EncryptionStatus,
      EncryptionCompletedOn
    }

    /// <summary>
    /// Names of the columns in the output table; ComputerName is the alias given to the Name
    /// column, and DomainName is added after the query.
    /// </summary>
    protected enum DataSetReportColumns
    {
      ComputerName,
      DomainName,
      EncryptionCompletedOn
    }

    /// <summary>
    /// Resource keys looked up through LocalizationUtils for titles, labels and messages.
    /// </summary>
    private abstract class ReportKeys
    {
      public const string NotEncryptedMachinesReport_EncryptedName = "NotEncryptedMachinesReport_EncryptedName";
      public const string NotEncryptedMachinesReport_UnencryptedName = "NotEncryptedMachinesReport_UnencryptedName";
      public const string NotEncryptedMachinesReport_MaxRowsReached = "NotServedMachinesReport_MaxRowsReached";
      public const string ReportLabel_DomainName = "ReportLabel_DomainName";
      public const string ReportLable_ComputerName = "ReportLable_ComputerName";
      public const string NotEncryptedMachinesReport_EncryptedMachineLabel = "NotEncryptedMachinesReport_EncryptedMachineLabel";
      public const string NotEncryptedMachinesReport_UnencryptedMachineLabel = "NotEncryptedMachinesReport_UnencryptedMachineLabel";
      public const string NotEncryptedMachinesReport_DefaultDescription = "NotEncryptedMachinesReport_DefaultDescription";
      public const string NotEncryptedMachinesReport_EncryptionCompletedOnLabel = "NotEncryptedMachinesReport_EncryptionCompletedOnLabel";
      public const string ReportsText_NotInDomain = "ReportsText_NotInDomain";
    }

    #endregion

    #region Constants

    /// <summary>
    /// Used as the fallback for both maxRows_ and maxRowsExport_ when the configuration omits them.
    /// </summary>
    private const int DefaultMaxRows = 1000;
    protected const string ComputersTableName = "computers";

    protected const string ExpectedTableName = "Machines";
    protected const string ExpectedDataSetName = "NotEncryptedMachinesReportDS";

    /// <summary>
    /// Child element of the filter's "settings" node whose text chooses encrypted (true) or
    /// unencrypted (false) machines.
    /// </summary>
    private const string SelectEncryptedXmlTag = "selectencrypted";
    #endregion

    #region Members

    /// <summary>
    /// Member names are the attribute names read from the configuration element.
    /// </summary>
    private enum ConfigItems
    {
      maxRows,
      maxRowsExport
    }

    /// <summary>
    /// True selects machines whose status is Encrypted or EncryptionSuspended; false selects all
    /// other machines, including those with no status.
    /// </summary>
    protected bool selectEncrypted_ = true;
    /// <summary>
    /// Set by GetReportDataSet_ when rows were cut off; GenerateCaptionsList_ then adds the
    /// max-rows message.
    /// </summary>
    protected bool isOverMaxRows_;
    private int maxRows_;
    private int maxRowsExport_;

    protected string notInDomainTxt_ = string.Empty;

    #endregion

    #region AbstractReportGenerator Members

    public override void InitGenerator(Tracer tracer, IReportLayout layout, string description, XmlElement config)
    {
      base.InitGenerator(tracer, layout, description, config);

      // Convert.ToInt32 throws FormatException when the attribute holds non-numeric text, which
      // fails initialization.
      maxRows_ = Convert.ToInt32(XmlUtils.GetAttributeValue(config_, ConfigItems.maxRows.ToString(), DefaultMaxRows.ToString(), false));
      maxRowsExport_ = Convert.ToInt32(XmlUtils.GetAttributeValue(config_, ConfigItems.maxRowsExport.ToString(), DefaultMaxRows.ToString(), false));
      notInDomainTxt_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportKeys.ReportsText_NotInDomain);
    }

    public override void GenerateHtmlReport(string filter, DBManager dbMng, string filePath)
    {
      try
      {
        // html file
        string body = ReportingUtils.ReportHtml.MainHtmlBody;
        // Fills the frame-size placeholders: the controls frame gets 0, the report gets 100 and
        // the border 0.
        body = body.Replace("#CONTROLS_SIZE#", "0");
        body = body.Replace("#REPORT_SIZE#", "100");
        body = body.Replace("#BORDER_SIZE#", "0");
        File.WriteAllText(filePath, body, Encoding.UTF8);

        // data frame
        string dataFile = Path.GetDirectoryName(filePath) + "\\" + ProtectorReport.ReportsFrameName + HTML_EXTENSION_;

        // data body
        GenerateReportDocument(filter, true, dbMng);
        // GenerateReportDocument must have run first so the layout already holds captions and a
        // data source.
        reportLayout_.GenerateHtml(dataFile);
        ReportingUtils.AlignHtmlToCenter(dataFile);

        // specific controls frame
        string controlsFile = Path.GetDirectoryName(filePath) + "\\" + ProtectorReport.SpecificControlsFrameName + HTML_EXTENSION_;
        string controls = ReportingUtils.ReportHtml.SpecificHtml;
        controls = controls.Replace("#BODY#", "");
        File.WriteAllText(controlsFile, controls, Encoding.UTF8);
      }
      catch (Exception exc)
      {
        tracer_.Error(exc, "GenerateHtmlReport failed");
        // Any failure, including one from GenerateReportDocument, is wrapped as an operation
        // failure for the caller.
        throw SOperationAbortedException.FromException(exc, Errors.ERR_OPERATION_FAILED);
      }
    }

    public override bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng)
    {
      try
      {
        // The filter needs a root with "common" and "specific" children (true marks them
        // mandatory); "settings" is optional.
        XmlDocument filterXml = XmlUtils.LoadXml(filter, true);
        XmlElement root = filterXml.DocumentElement;

        XmlElement commonElement = (XmlElement)XmlUtils.GetNode(root, "common", true);
        XmlNode containers = commonElement.SelectSingleNode("containers");
        XmlNode timeFilter = commonElement.SelectSingleNode("timeFrame");

        // The specific element should be checked. At the moment this report has no specific filters
        XmlUtils.GetNode(root, "specific", true);

        XmlElement settingsElement = (XmlElement)XmlUtils.GetNode(root, "settings", false);
        // Reset on every call so a choice from an earlier filter does not carry over when this one
        // has no settings.
        selectEncrypted_ = true;
        if (settingsElement != null && settingsElement.HasChildNodes)
        {
          XmlElement encryptedTypeElement = (XmlElement)XmlUtils.GetNode(settingsElement, SelectEncryptedXmlTag, false);
          if (encryptedTypeElement != null)
          {
            try
            {
              // Convert.ToBoolean accepts "true" or "false" in any letter case; any other text
              // throws, the warning is logged, and the default of true stays.
              selectEncrypted_ = Convert.ToBoolean(encryptedTypeElement.InnerText);
            }
            catch (Exception exc)
            {
              tracer_.Warning(exc, "received bad value for TablesStates - tables will be displayed by default settings");
            }
          }
        }

        // limitedFormat (the HTML view) uses maxRows_; otherwise the export limit maxRowsExport_
        // applies.
        DataSet reportData = GetReportDataSet_(dbMng, containers, timeFilter, limitedFormat ? maxRows_ : maxRowsExport_);
        IDictionary captions = GenerateCaptionsList_(containers.InnerText, dbMng, limitedFormat ? maxRows_ : maxRowsExport_);

        reportLayout_.SetLocalizedCaptions(captions);
        // The data source is set even when null, and the method then returns false to signal that
        // no rows matched.
        reportLayout_.SetReportDatasource(reportData);

        if (reportData == null)
        {
          return false;
        }
        return true;
      }
      catch (SOperationAbortedException)
      {
        // Already wrapped, so it is rethrown as is instead of being wrapped a second time by the
        // general handler below.
        throw;
      }
      catch (Exception exc)
      {
        tracer_.Error(exc, "GenerateReportDocument failed");
        throw SOperationAbortedException.FromException(exc, Errors.ERR_OPERATION_FAILED);
      }
    }

    public override IDictionary<string, object> ParseReportDependencies(string filter, DBManager dbMng)
    {
      return null;
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Selects name, FullDN and EncryptionCompletedOn, derives DomainName from FullDN, trims names
    /// to their first label, drops FullDN, sorts by domain then name and caps the row count.
    /// Returns null when the query yields no rows. Example: with maxRows 1000 and 1003 rows, the
    /// loop removes indexes 1002, 1001 and 1000, leaving exactly 1000.
    /// </summary>
    protected virtual DataSet GetReportDataSet_(DBManager dbManager, XmlNode containersFilter, XmlNode timeFilter, int maxRows)
    {
      try
      {
        IQueryBuilder builder = dbManager.QueryBuilder;
        IList selectColumns = new IColumnName[]
                              {
                                builder.ColumnName(ComputersTableColumns.Name.ToString(), DataSetReportColumns.ComputerName.ToString()),
                                builder.ColumnName(NotEncryptedMachinesReportGenerator.ComputersTableColumns.FullDN.ToString()),
                                builder.ColumnName(ComputersTableColumns.EncryptionCompletedOn.ToString()),
                              };

        IList fromClause = new IFromClause[] { builder.FromClause(ComputersTableName) };
        IPredicate wherePred = CreateWherePredicate_(builder, containersFilter, timeFilter);
        ISelect select = builder.Select(selectColumns, fromClause, wherePred, null, null);

        DataTable dataTable = ReportingUtils.SafeRunDbSelect(dbManager, select, tracer_);
        if (dataTable.Rows.Count == 0)
        {
          return null;
        }
        DataColumn domainColumn = new DataColumn(DataSetReportColumns.DomainName.ToString(), Type.GetType("System.String"));
        dataTable.Columns.Add(domainColumn);

        foreach (DataRow dr in dataTable.Rows)
        {
          string ldapName = dr[NotEncryptedMachinesReportGenerator.ComputersTableColumns.FullDN.ToString()].ToString();
          string domainName = LdapUtils.ExtractDomainName(ldapName);
          // A DN with no domain part gets the localized text read in InitGenerator instead of an
          // empty cell.
          if (domainName == string.Empty)
            domainName = notInDomainTxt_;

          dr[DataSetReportColumns.DomainName.ToString()] = domainName;

          string computerName = dr[DataSetReportColumns.ComputerName.ToString()].ToString();
          // On POWER version: We saw that RCS might store "NAME.DOMAIN" entries in ComputersTable and thus makes the display wrong
          computerName = FixComputerName_(computerName);
          dr[DataSetReportColumns.ComputerName.ToString()] = computerName;
        }

        // FullDN is needed only to derive the domain, so it is removed before the table reaches
        // the layout.
        dataTable.Columns.Remove(NotEncryptedMachinesReportGenerator.ComputersTableColumns.FullDN.ToString());

        DataView dataView = dataTable.DefaultView;
        dataView.Sort = String.Format("{0} ASC, {1} ASC", DataSetReportColumns.DomainName, DataSetReportColumns.ComputerName);
        // ToTable copies rows in the view's sort order, so the truncation below drops the
        // alphabetically last domains and names.
        DataTable newDataTable = dataView.ToTable(ExpectedTableName);

        dataView.Dispose();
        dataTable.Dispose();

        if (newDataTable.Rows.Count > maxRows)
        {
          isOverMaxRows_ = true;
          for (int i = newDataTable.Rows.Count; i > maxRows; i--)
          {
            newDataTable.Rows.RemoveAt(i - 1);
          }
        }

        // Wrapped under the Expected* dataset and table names.
        DataSet retDataSet = new DataSet(ExpectedDataSetName) { Tables = { newDataTable } };
        return retDataSet;
      }
      catch (Exception exc)
      {
        tracer_.Error(exc, "_selectNotEncryptedMachines failed");
        throw SOperationAbortedException.FromException(exc, Errors.ERR_OPERATION_FAILED);
      }
    }

    /// <summary>
    /// Builds "DN IN (...)" from a comma-separated container list and a time-frame predicate on
    /// timeColumn, then ANDs whichever exist. For "a,b" the set is ('a','b'); Split does not trim,
    /// so spaces around commas stay in the values. Empty or missing container text adds no
    /// container condition.
    /// </summary>
    protected IPredicate CreateUIFiltersPredicate_(IQueryBuilder builder, XmlNode containersFilter, XmlNode timeFilter, string timeColumn)
    {
      ArrayList predicates = new ArrayList();
      string containers = string.Empty;

      if (containersFilter != null)
      {
        containers = containersFilter.InnerText;
      }

      if (containers != string.Empty)
      {
        string[] containersFilterArray = containers.Split(',');
        IList o_Entities = new ArrayList();
        foreach (string s in containersFilterArray)
        {
          o_Entities.Add(builder.Value(s));
        }

        IPredicate containerPred = builder.BinaryPred(BinOperators.IN, builder.ColumnName(ComputersTableColumns.DN.ToString()), builder.Set(o_Entities));
        predicates.Add(containerPred);
      }

      if (timeFilter != null)
      {
        IPredicate timeFramePredicate = ReportingUtils.GetTimeFramePredicate(builder, timeColumn, (XmlElement)timeFilter);
        predicates.Add(timeFramePredicate);
      }

      return PredicatorUtils.CombinePredicates(builder, predicates, BinOperators.AND);
    }

    /// <summary>
    /// ANDs three parts: the UI filters applied to LastLogSubmissionTime, the encryption-state
    /// condition chosen by selectEncrypted_, and the endpoint-status condition.
    /// </summary>
    private IPredicate CreateWherePredicate_(IQueryBuilder builder, XmlNode containersFilter, XmlNode timeFilter)
    {
      // Machine should have activated yet to be considered (and not be retired)
      IPredicate encryptedPred;
      ArrayList predicates = new ArrayList();
      IPredicate UIFiltersPred = CreateUIFiltersPredicate_(builder, containersFilter, timeFilter, ComputersTableColumns.LastLogSubmissionTime.ToString());
      predicates.Add(UIFiltersPred);

      if (selectEncrypted_)
      {
        encryptedPred = builder.BinaryPred(BinOperators.OR,
                                          builder.BinaryPred(BinOperators.EQUAL, builder.ColumnName(ComputersTableColumns.EncryptionStatus.ToString()), builder.Value((int)EncryptionStatus.Encrypted)),
                                          builder.BinaryPred(BinOperators.EQUAL, builder.ColumnName(ComputersTableColumns.EncryptionStatus.ToString()), builder.Value((int)EncryptionStatus.EncryptionSuspended)));
      }
      else
      {
        // The IS_NULL branch brings in machines with no recorded status, which the two inequality
        // tests alone would not match under SQL null comparison.
        encryptedPred = builder.BinaryPred(BinOperators.OR,
                                          builder.BinaryPred(BinOperators.AND,
                                                            builder.BinaryPred(BinOperators.NOT_EQUAL, builder.ColumnName(ComputersTableColumns.EncryptionStatus.ToString()), builder.Value((int)EncryptionStatus.Encrypted)),
                                                            builder.BinaryPred(BinOperators.NOT_EQUAL, builder.ColumnName(ComputersTableColumns.EncryptionStatus.ToString()), builder.Value((int)EncryptionStatus.EncryptionSuspended))),
                                          builder.UnaryPred(UnOperators.IS_NULL, builder.ColumnName(ComputersTableColumns.EncryptionStatus.ToString())));
      }
      predicates.Add(encryptedPred);
      // Rows whose EndpointStatus equals the string "0" are excluded.
      IPredicate beforeRetirementPred = builder.BinaryPred(BinOperators.NOT_EQUAL, builder.ColumnName(ComputersTableColumns.EndpointStatus.ToString()), builder.Value("0"));
      predicates.Add(beforeRetirementPred);

      return PredicatorUtils.CombinePredicates(builder, predicates, BinOperators.AND);
    }

    /// <summary>
    /// Builds the caption table the layout reads: title, subtitle from the container list,
    /// description, no-results text, column labels, and an optional max-rows notice. Depends on
    /// selectEncrypted_ and isOverMaxRows_ already being set for this run.
    /// </summary>
    private IDictionary GenerateCaptionsList_(string containersXmlFragment, DBManager dbMng, int maxRows)
    {
      string titleResultId = selectEncrypted_
        ? ReportKeys.NotEncryptedMachinesReport_EncryptedName
        : ReportKeys.NotEncryptedMachinesReport_UnencryptedName;

      string titleString = ReportingUtils.GetStandardTitleString(resourceManager_, titleResultId);
      string subtitleResult = ReportingUtils.GetStandardSubtitleContainersEntry(resourceManager_, containersXmlFragment, dbMng);
      string noResultString = ReportingUtils.GetStandardNoResultsString(resourceManager_);

      if (description_ == null)
      {
        // Stored in the field, so later calls on this instance reuse the default instead of
        // looking it up again.
        description_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportKeys.NotEncryptedMachinesReport_DefaultDescription);
      }

      IDictionary captions = new Hashtable();
      captions.Add(ReportCaptionKeys.HeaderOneLine, titleString);
      captions.Add(ReportCaptionKeys.HeaderSubtitle, subtitleResult);
      captions.Add(ReportCaptionKeys.ReportDescription, description_);
      captions.Add(ReportCaptionKeys.NoResultString, noResultString);

      captions.Add(ReportCaptionKeys.CustomStringOne, LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportKeys.ReportLable_ComputerName));
      captions.Add(ReportCaptionKeys.CustomStringTwo, LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportKeys.ReportLabel_DomainName));

      if (selectEncrypted_)
      {
        // The completion-date label is shown only for encrypted machines; otherwise the third
        // caption is empty.
        captions.Add(ReportCaptionKeys.CustomStringThree,
          LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportKeys.NotEncryptedMachinesReport_EncryptionCompletedOnLabel));
      }
      else
      {
        captions.Add(ReportCaptionKeys.CustomStringThree, string.Empty);
      }

      if (isOverMaxRows_)
      {
        // The message is formatted with the row limit in effect for this run, either the view or
        // the export limit.
        captions.Add(ReportCaptionKeys.CustomStringFour, LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportKeys.NotEncryptedMachinesReport_MaxRowsReached, maxRows));
      }
      else
      {
        captions.Add(ReportCaptionKeys.CustomStringFour, string.Empty);
      }

      return captions;
    }

    /// <summary>
    /// Keeps only the part before the first dot, so "PC01.corp.local" becomes "PC01" and "PC01" is
    /// unchanged. An empty name is returned as is, and ".x" becomes an empty string because the dot
    /// is at index 0.
    /// </summary>
    protected string FixComputerName_(string compName)
    {
      if (compName == String.Empty)
        return compName;

      int index = compName.IndexOf('.');
      if (index > -1)
      {
        compName = compName.Substring(0, index);
      }

      return compName;
    }

    #endregion

  }
}
