/*
 * Extends the file step so that pressing Next reads a list of media from the chosen file into a
 * MediaDataSet. OnLeave asks the policy manager for the file's XML elements, skips the first,
 * turns each remaining element into a row, flags rows whose long fingerprint already belongs to
 * the target group, and stores the table with the hidden and read-only column lists in the step
 * configuration. Group and PolicyManager must be set before Next is pressed, since both are
 * dereferenced there without a null check. Reset disposes the stored table and clears both
 * references.
 */
using System;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.Resources;

using Caltavex.Common.Policy;

using Caltavex.Utils.Resources;
using Caltavex.Utils.UI.Wizard;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Steps
{
  /// <summary>
  /// A step that is use to select an XML file. 
  /// The file is assumed to contain media information.
  /// </summary>
  public class SelectMediaFileStep : SelectFileStep
  {
    /// <summary>
    /// Column names published under HIDDEN_COLUMNS_STRING_ARR together with the loaded table.
    /// </summary>
    private static readonly string[] HIDDEN_COLUMNS_ = new string[]{
                                                                     "LongFingerprint", 
                                                                     "AlreadyInGroup", 
                                                                     "Notes",
                                                                     "GroupBy",
                                                                     "CanBeSelected"
                                                                   };
    /// <summary>
    /// Lists every column that AddMedium_ fills except IsSelected, so under these settings only the
    /// selection stays editable.
    /// </summary>
    private static readonly string[] READ_ONLY_COLUMNS_ = new string[]{
                                                                        "AlreadyInGroup",
                                                                        "LongFingerprint", 
                                                                        "MediumType", 
                                                                        "ScanTime", 
                                                                        "ShortFingerprint", 
                                                                        "Size", 
                                                                        "VolumeName",
                                                                        "Notes",
                                                                        "GroupBy",
                                                                        "CanBeSelected"
                                                                      };

    private IPolicyManager policyManager_ = null;
    private CustomGroup group_ = null;
    
    #region Nested Types
    private abstract class Strings
    {
      public const string SelectMediaFileStepDesc   = "Wizard_Step1_StorageControl_Media_Text";
      public const string SelectMediaFileStepName   = "GetMediaInfoStepText";
      public const string AddMediaWizardErrorCaption = "AddMediaWizardErrorCaption";
      public const string AddMediaWizardErrorMessage = "AddMediaWizardErrorMessage";
    }
  
    /// <summary>
    /// Attribute names read from each medium element by AddMedium_ and, for the long fingerprint,
    /// from group members by MarkAlreadyInGroup_.
    /// </summary>
    private abstract class Xml
    {
      public const string VolumNameAttr             = "volumeName";
      public const string TypeAttr                  = "type";
      public const string SizeAttr                  = "size";
      public const string TimeAttr                  = "time";
      public const string ShortFingerprintAttr      = "shortFingerprint";
      public const string LongFingerprintAttr       = "longFingerprint";
    }
    #endregion Nested Types

    #region Constructors
    public SelectMediaFileStep()
    {
    }
    #endregion Constructors

    #region Properties
    /// <summary>
    /// Write-only; the group whose members are compared with the file's media by long fingerprint.
    /// </summary>
    public CustomGroup Group
    {
      set
      {
        if(value == null) throw new ArgumentNullException("value");

        Tracer.Info("SelectMediaFileStep: Changing the group to a new group whose name is {0}.", value.Name);
        group_ = value;
      }
    }
    public IPolicyManager PolicyManager
    {
      set
      {
        if(value == null) throw new ArgumentNullException("value");
        policyManager_ = value;
      }
    }
    #endregion Properties

    #region BaseSelectFileStep and IStep implementation
    public override void Localize(ResourceManager resourceManager)
    {
      base.Localize(resourceManager);

      // The same error text and caption are shown for a missing file and for a file that can't be
      // loaded.
      errText_    = LocalizationUtils.GetString(resourceManager, Strings.AddMediaWizardErrorMessage);
      errCaption_ = LocalizationUtils.GetString(resourceManager, Strings.AddMediaWizardErrorCaption);
      description_ = LocalizationUtils.GetString(resourceManager, Strings.SelectMediaFileStepDesc);
      // Replaces the default StepName with the localized one.
      StepName     = LocalizationUtils.GetString(resourceManager, Strings.SelectMediaFileStepName);
    }

    public override bool OnLeave(WizardButtons button)
    {
      // Check if we just exited due to "Next" being clicked.
      if(WizardButtons.Next == button)
      {
        // CanLeave lets an empty name through for Next, so this check catches it, along with a
        // file removed after it was picked; the user stays on this step.
        if(!File.Exists(FileName))
        {
          ShowMessageBox(MessageBoxButtons.OK, MessageBoxIcon.Error);
          return false;
        }
        MediaDataSet mediaTable = new MediaDataSet();
        try
        {
          // Any exception during loading, including the FormatException for a missing fingerprint,
          // shows the same error and keeps the user on this step.
          FillMediums_(mediaTable.Media);
        }
        catch(Exception)
        {
          ShowMessageBox(MessageBoxButtons.OK, MessageBoxIcon.Error);
          // Rows added before the failure are discarded.
          mediaTable.Media.Clear();
          return false;
        }
        // Marking has to follow loading, because it looks rows up in the filled table.
        MarkAlreadyInGroup_(mediaTable.Media);
        // AcceptChanges makes the loaded rows and their AlreadyInGroup flags the unchanged
        // baseline, so later edits show up as row changes.
        mediaTable.AcceptChanges();

        // The three items are written between acquiring and releasing the configuration's
        // modification lock.
        _config.AcquireModificationLock();
        _config[ConfigItems.MEMBERS_DATA_SET]        = mediaTable;
        _config[ConfigItems.HIDDEN_COLUMNS_STRING_ARR]   = HIDDEN_COLUMNS_;
        _config[ConfigItems.READONLY_COLUMNS_STRING_ARR] = READ_ONLY_COLUMNS_;
        _config.ReleaseModificationLock();
      }
      return true;
    }

    public override void Reset()
    {
      // Free up the data set.
      if(StepConfiguration.HasItem(ConfigItems.MEMBERS_DATA_SET))
      {
        // Disposes the table left by an earlier OnLeave; this runs before base.Reset, which
        // replaces _config with a new configuration.
        MediaDataSet dataSet = (MediaDataSet)StepConfiguration[ConfigItems.MEMBERS_DATA_SET];

        dataSet.Dispose();
      }
      // Both references must be set again before the step is reused.
      group_ = null;
      policyManager_ = null;
      base.Reset();
    }
    #endregion BaseSelectFileStep and IStep implementation

    #region Local methods
    private void FillMediums_(MediaDataSet.MediaDataTable dataTable)
    {
      bool skipNode = true;
      // For example, a list of four elements yields at most three rows, because the first is
      // skipped and AddMedium_ drops a row that breaks a table constraint.
      foreach(XmlElement medium in policyManager_.GetMediaListFromFile(FileName))
      {
        // The first element is not a medium, so it is skipped.
        if (skipNode)
        {
          skipNode = false;
          continue;
        }

        AddMedium_(dataTable, medium);
      }
    }

    private void MarkAlreadyInGroup_(MediaDataSet.MediaDataTable dataTable)
    {
      string longPrint = String.Empty;

      // Each member's long fingerprint is looked up with FindByLongFingerprint, the typed lookup
      // by that key column; members with no matching row are ignored.
      for (int i = 0; i < group_.Size; ++i)
      {
        CustomGroup.Member member = group_.GetMember(i);
        longPrint = member.GetAttribute(Xml.LongFingerprintAttr);
        MediaDataSet.MediaRow percursor = dataTable.FindByLongFingerprint(longPrint);
        if(percursor != null)
        {
          percursor.AlreadyInGroup = true;
        }
      }
    }

    /// <summary>
    /// Builds one row from one medium element: both fingerprints are required, the other attributes
    /// fall back to an empty string, and the flags start unselected, not in the group and
    /// selectable.
    /// </summary>
    private static void AddMedium_(MediaDataSet.MediaDataTable dataTable, XmlElement medium)
    {
      
      MediaDataSet.MediaRow newVolume = dataTable.NewMediaRow();

      newVolume.IsSelected            = false;
      newVolume.VolumeName            = ReadAttributeValue_(medium, Xml.VolumNameAttr, false);
      newVolume.MediumType            = ReadAttributeValue_(medium, Xml.TypeAttr, false);
      newVolume.Size                  = ReadAttributeValue_(medium, Xml.SizeAttr, false);
      newVolume.ScanTime              = ReadAttributeValue_(medium, Xml.TimeAttr, false);
      newVolume.ShortFingerprint      = ReadAttributeValue_(medium, Xml.ShortFingerprintAttr, true);
      newVolume.LongFingerprint       = ReadAttributeValue_(medium, Xml.LongFingerprintAttr, true);
      newVolume.Notes                 = String.Empty;
      newVolume.AlreadyInGroup        = false;

      newVolume.CanBeSelected         = true;
      // GroupBy stores the enum member's name as text.
      newVolume.GroupBy               = MediaWizardGroup.Media.ToString();
      try
      {
        // A row that breaks a table constraint, such as a repeated key, is dropped silently, so
        // the earlier row with that key stays.
        dataTable.AddMediaRow(newVolume);
      }
      catch(ConstraintException)
      {
      }
    }

    private static string ReadAttributeValue_(XmlElement element, string attribute, bool validate)
    {
      string result = XmlUtils.GetAttributeValue(element, attribute, validate);
      // With validate set, an empty result becomes a FormatException such as "Attribute
      // longFingerprint is missing", which aborts the whole load in OnLeave.
      if(validate && (result == String.Empty))
      {
        throw new FormatException(String.Format("Attribute {0} is missing", attribute));
      }
      else if(!validate && result == null)
      {
        // Volume names might be missing.
        result = String.Empty;
      }
		
      // Without validate, a null result comes back as an empty string.
      return result;
    }
    #endregion Local methods
  }
}
