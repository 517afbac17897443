/*
 * A wizard step control that lets the user pick a file, either typed into the text box or chosen
 * through the Browse button's open-file dialog. Typing enables Next whenever the box is non-empty,
 * and CanLeave then blocks Next unless the box is empty or names an existing file whose extension
 * matches the one stored in the step configuration. The expected extension, dialog title and
 * filter description are read from _config under the ConfigItems keys, so they must be stored
 * there before the user browses or leaves. Subclasses supply the description and error texts
 * through the protected fields and act on the choice through FileName and UniqueMembersChecked.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;

using Xceed.Editors;

using Syncfusion.Windows.Forms;

using Caltavex.Utils.Config;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.UI.Wizard;

using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Steps
{
  /// <summary>
  /// A step that is use to select a file. 
  /// </summary>
  public class SelectFileStep : BaseAddMembersStep
  {
    /// <summary>Describes the concept of file name</summary>
    protected string description_ = String.Empty;

    /// <summary>Error text.</summary>
    protected string errText_     = String.Empty;
    /// <summary>Title of the error message.</summary>
    protected string errCaption_  = String.Empty;

    #region Nested Types
    /// <summary>
    /// Keys into the step configuration: the first three are read by this class, and the rest name
    /// items that subclasses write when the step is left.
    /// </summary>
    public abstract class ConfigItems
    {
      public const string EXPECTED_EXTENSION_STRING         = "expectedExtension";
      public const string OPEN_FILE_DIALOG_DESCRIPTION_STRING = "openFileDialogDescription";
      public const string OPEN_FILE_DIALOG_TITLE_STRING       = "openFileDialogTitle";

      public const string MEMBERS_DATA_SET                  = "members";
      public const string HIDDEN_COLUMNS_STRING_ARR         = "hiddenColumns";
      public const string READONLY_COLUMNS_STRING_ARR       = "readOnlyColumns";
      /// <summary>
      /// Holds the same key string as READONLY_COLUMNS_STRING_ARR, so both names address one
      /// configuration item.
      /// </summary>
      public const string READ_ONLY_COLUMNS_STRING_ARR      = READONLY_COLUMNS_STRING_ARR;
    }

    /// <summary>
    /// Resource keys passed to LocalizationUtils; the trailing comments give the text the designer
    /// shows before localization.
    /// </summary>
    private class Strings
    {
      public const string SelectFileLabel     = "SELECT_FILE";                  // "Select File:"
      public const string BrowseButtonLabel   = "BROWSE_WITH_DOTS";             // "Browse..."
    }
    #endregion Nested Types

    #region Constructors
    public SelectFileStep()
    {
      IsLastStep = false;
      StepName = DEFAULT_NAME;
      // InitializeComponent must run before the TextChanged handler is attached, because it is
      // what creates fileNameTextBox_.
      InitializeComponent();

      ControlUtils.ReduceFlickering(this);

      // We will be updating the Next button when the text in the text box changes:
      fileNameTextBox_.TextBoxArea.TextChanged += TextBoxArea_TextChanged;
      linkLabel_.HelpTopic = HelpTopics.ProtectorPolicy.HowToCreateADeviceInfoFile;

    }
    #endregion Constructors

    #region Properties
    /// <summary>
    /// Write-only; lets the host hide the check box whose state subclasses read through
    /// UniqueMembersChecked.
    /// </summary>
    public bool UniqueMembersCheckBoxVisible
    {
      set { uniqueMembersCheckBox_.Visible = value; }
    }

    /// <summary>
    /// This setter and the ones below reject null with ArgumentNullException, so a null never
    /// reaches the control text.
    /// </summary>
    public string UniqueMembersCheckBoxText
    {
      set
      {
        if(value == null) throw new ArgumentNullException("value");
        uniqueMembersCheckBox_.Text = value;
      }
    }
    
    public string HeaderText
    {
      set
      {
        if(value == null) throw new ArgumentNullException("value");
        headerLabel_.Text = value;
      }
    }

    public string LinkText
    {
      set
      {
        if(value == null) throw new ArgumentNullException("value");
        linkLabel_.Text = value;
      }
    }

    #endregion Properties

    #region BaseAddMembersStep and IStep implementation
    // IStep

    public override string Description
    {
      get { return description_; }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Control StepControl
    {
      get { return this; }
      // The step is its own control, so assigning a different control is refused with
      // NotSupportedException.
      set { throw new NotSupportedException("This step's control is read only."); }
    }

    // BaseStep overrides
    public override void Localize(ResourceManager resourceManager)
    {
      // Only the two fixed labels are localized here; header, link and check-box texts come from
      // their setters, and subclasses add their own strings by overriding.
      if(resourceManager == null) throw new ArgumentNullException("resourceManager");

      // Labels
      browseButton_.Text   = LocalizationUtils.GetString(resourceManager, Strings.BrowseButtonLabel);
      selectFileLabel_.Text = LocalizationUtils.GetString(resourceManager, Strings.SelectFileLabel);
    }

    public override bool CanLeave(WizardButtons button)
    {
      // Leaving is blocked only for Next with a non-empty name that fails IsValidFileName_; every
      // other button passes, and so does an empty name, which leaves any further check to OnLeave.
      return ((WizardButtons.Next != button) || (FileName == String.Empty) || IsValidFileName_(FileName));
    }
    
    /// <summary>
    /// Accepts every transition; subclasses override this to do their work when Next is pressed.
    /// </summary>
    public override bool OnLeave(WizardButtons button)
    {
      return true;
    }

    public override bool OnEnter(WizardButtons button)
    {
      return true;
    }

    public override void Reset()
    {
      Tracer.Info("Reseting step {0}.", StepName);

      // Replacing the configuration drops every item stored so far, including the expected
      // extension and the dialog texts, so they must be set again before the step is reused.
      _config = new ReadWriteMemoryConfiguration();
      uniqueMembersCheckBox_.Checked = false;
      fileNameTextBox_.TextBoxArea.Clear();
    }

    /// <summary>
    /// Shows errText_ under errCaption_; both stay empty unless a subclass fills them, for example
    /// in Localize.
    /// </summary>
    protected DialogResult ShowMessageBox(MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      return MessageBox.Show(errText_, errCaption_, buttons, icon);
    }

    protected bool UniqueMembersChecked
    {
      get { return uniqueMembersCheckBox_.Checked; }
    }
    #endregion BaseAddMembersStep and IStep implementation
    
    #region Properties
    /// <summary>
    /// The file name that was chosen. (Either by browsing or typed by the user).
    /// </summary>
    protected string FileName
    {
      // Read from the text box on every access, so it reflects typing as well as browsing,
      // untrimmed.
      get { return fileNameTextBox_.TextBoxArea.Text; }
    }
    #endregion Properties

    #region Local methods
    /// <summary>
    /// Whether <paramref name="fileName"/> is valid. 
    /// A <see cref="fileName"/> is deemed valid if it physically exists 
    /// and if it has the expected extension.
    /// </summary>
    /// <param name="fileName">The file name to be checked.</param>
    /// <returns><b>True</b> if valid, <b>false</b> otherwise.</returns>
    private bool IsValidFileName_(string fileName)
    {
      bool isExistingFile = File.Exists(fileName);
      // The leading dot is stripped, for example "C:\data\media.XML" gives ".XML" and then "XML";
      // a missing file or a name with no extension gives an empty string.
      string fileExtension = (isExistingFile && Path.HasExtension(fileName)) ? Path.GetExtension(fileName).Substring(1) : String.Empty;

      // The comparison ignores case, so "XML" matches an expected "xml"; a file that doesn't exist
      // is rejected whatever its extension.
      return isExistingFile && (String.Compare(ExpectedExtension_, fileExtension, true) == 0);
    }

    /// <summary>
    /// This function validates the file name and toggles the Next button based on the result.
    /// </summary>
    private void ValidateFileName_()
    {
      // Unlike the TextChanged handler, this sets Next from full validity, existence plus
      // extension, rather than from non-empty text.
      bool isFileNameValid = IsValidFileName_(FileName);

      OnButtonStateChanged(this, new ButtonStateChangedArgs(WizardButtons.Next, isFileNameValid, true));
    }

    /// <summary>
    /// Format description for use with the OpenFileDialog filter.
    /// </summary>
    /// <param name="description">Filter description.</param>
    private string FormatFilter_(string description)
    {
      // For a description "Media files" and extension "xml" this yields "Media files
      // (*.xml)|*.xml|All files (*.*)|*.*", the first filter pair followed by a catch-all.
      return string.Format("{0} (*.{1})|*.{2}|All files (*.*)|*.*", 
                           description, ExpectedExtension_, ExpectedExtension_);
    }

    /// <summary>
    /// Accesor for 'ExpectedExtension_'
    /// </summary>
    private string ExpectedExtension_
    {
      // A plain cast of the configuration item, so a stored value that isn't a string throws
      // InvalidCastException.
      get { return (string)_config[ConfigItems.EXPECTED_EXTENSION_STRING]; }
    }
    #endregion Local methods

    #region Event handlers
    private void browseButton_Click_(object sender, EventArgs e)
    {
      using(OpenFileDialog fileDialog = new OpenFileDialog())
      {
        if(fileNameTextBox_.TextBoxArea.Text != String.Empty)
        {
          // The starting location is taken from whatever the box currently holds.
          fileDialog.InitialDirectory = fileNameTextBox_.TextBoxArea.Text;
        }

        // The dialog refuses names of files that don't exist, so a browsed name already passes the
        // existence part of IsValidFileName_.
        fileDialog.CheckFileExists = true;
        fileDialog.Filter          = FormatFilter_((string)_config[ConfigItems.OPEN_FILE_DIALOG_DESCRIPTION_STRING]);
        fileDialog.FilterIndex     = 0;
        fileDialog.Multiselect     = false;
        fileDialog.ValidateNames   = true;
        fileDialog.Title           = (string)_config[ConfigItems.OPEN_FILE_DIALOG_TITLE_STRING];

        // Parent owns the dialog; only OK replaces the text, and writing it raises TextChanged,
        // which enables Next.
        if (fileDialog.ShowDialog(Parent) == DialogResult.OK)
        {
          fileNameTextBox_.TextBoxArea.Text = fileDialog.FileName;
        }
      }
    }

    private void TextBoxArea_TextChanged(object sender, EventArgs e)
    {
      // Next depends only on the text being non-empty here; the existence and extension check
      // happens in CanLeave.
      OnButtonStateChanged(this, new ButtonStateChangedArgs(WizardButtons.Next, (fileNameTextBox_.TextBoxArea.Text.Length > 0), true));
    }
    #endregion Event handlers

    #region Local methods
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // The designer container is disposed only on explicit disposal, not from a finalizer.
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }
    #endregion Local methods

    #region Component Designer generated code
    //Required by the Designer
    private System.ComponentModel.IContainer components;
    private Syncfusion.Windows.Forms.Tools.GridBagLayout controlLayout_;
    private LayoutPanel browsePanel_;
    private LayoutLabel headerLabel_;
    private Syncfusion.Windows.Forms.Tools.GridBagLayout browsePanelLayout_;
    private WinTextBox fileNameTextBox_;
    private LayoutXPButton browseButton_;
    private LayoutLabel selectFileLabel_;
    private Caltavex.UI.Common.Controls.Basic.HelpLink linkLabel_;
    private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox uniqueMembersCheckBox_;
    /// <summary>
    /// Initial StepName, used until a subclass replaces it, for example during localization.
    /// </summary>
    private const string DEFAULT_NAME = "SelectFileStep";
    private const bool DEFAULT_IS_LAST_STEP = false;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.controlLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
      this.browsePanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
      this.uniqueMembersCheckBox_ = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
      this.linkLabel_ = new Caltavex.UI.Common.Controls.Basic.HelpLink();
      this.browseButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
      this.fileNameTextBox_ = new Xceed.Editors.WinTextBox();
      this.selectFileLabel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
      this.headerLabel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
      this.browsePanelLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.controlLayout_)).BeginInit();
      this.browsePanel_.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.fileNameTextBox_)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.browsePanelLayout_)).BeginInit();
      this.SuspendLayout();
      // 
      // controlLayout_
      // 
      this.controlLayout_.ContainerControl = this;
      // 
      // browsePanel_
      // 
      this.browsePanel_.BackColor = System.Drawing.Color.Transparent;
      this.controlLayout_.SetConstraints(this.browsePanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(4, 0, 4, 0), 0, 0, false));
      this.browsePanel_.Controls.Add(this.uniqueMembersCheckBox_);
      this.browsePanel_.Controls.Add(this.linkLabel_);
      this.browsePanel_.Controls.Add(this.browseButton_);
      this.browsePanel_.Controls.Add(this.fileNameTextBox_);
      this.browsePanel_.Controls.Add(this.selectFileLabel_);
      this.browsePanel_.Location = new System.Drawing.Point(4, 22);
      this.controlLayout_.SetMinimumSize(this.browsePanel_, new System.Drawing.Size(672, 96));
      this.browsePanel_.Name = "_browsePanel";
      this.controlLayout_.SetPreferredSize(this.browsePanel_, new System.Drawing.Size(672, 96));
      this.browsePanel_.PreferredSize = new System.Drawing.Size(672, 96);
      this.browsePanel_.Size = new System.Drawing.Size(672, 96);
      this.browsePanel_.TabIndex = 0;
      // 
      // uniqueMembersCheckBox_
      // 
      this.uniqueMembersCheckBox_.AutoSize = true;
      this.uniqueMembersCheckBox_.Checked = false;
      this.uniqueMembersCheckBox_.CheckState = System.Windows.Forms.CheckState.Unchecked;
      this.browsePanelLayout_.SetConstraints(this.uniqueMembersCheckBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 4, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(3, 0, 0, 0), 0, 0, false));
      this.uniqueMembersCheckBox_.ForeColor = System.Drawing.Color.Black;
      this.uniqueMembersCheckBox_.HGap = 6;
      this.uniqueMembersCheckBox_.Location = new System.Drawing.Point(3, 59);
      this.browsePanelLayout_.SetMinimumSize(this.uniqueMembersCheckBox_, new System.Drawing.Size(180, 19));
      this.uniqueMembersCheckBox_.Name = "_uniqueMembersCheckBox";
      this.browsePanelLayout_.SetPreferredSize(this.uniqueMembersCheckBox_, new System.Drawing.Size(180, 19));
      this.uniqueMembersCheckBox_.PreferredSize = new System.Drawing.Size(180, 19);
      this.uniqueMembersCheckBox_.Size = new System.Drawing.Size(180, 19);
      this.uniqueMembersCheckBox_.TabIndex = 3;
      this.uniqueMembersCheckBox_.Text = "Show each device only once";
      this.uniqueMembersCheckBox_.UIStyle = Xceed.UI.UIStyle.Office2003;
      // 
      // linkLabel_
      // 
      this.linkLabel_.AutoSize = true;
      this.browsePanelLayout_.SetConstraints(this.linkLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
      this.linkLabel_.Cursor = System.Windows.Forms.Cursors.Hand;
      this.linkLabel_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.linkLabel_.ForeColor = System.Drawing.Color.Blue;
      this.linkLabel_.Location = new System.Drawing.Point(444, 18);
      this.linkLabel_.Name = "_linkLabel";
      this.linkLabel_.Size = new System.Drawing.Size(228, 13);
      this.linkLabel_.TabIndex = 2;
      this.linkLabel_.TabStop = true;
      this.linkLabel_.Text = "How to create a device information file";
      // 
      // browseButton_
      // 
      this.browseButton_.AutoSize = true;
      this.browseButton_.BackColor = System.Drawing.SystemColors.Window;
      this.browsePanelLayout_.SetConstraints(this.browseButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
      this.browseButton_.ForeColor = System.Drawing.Color.Black;
      this.browseButton_.HGap = 15;
      this.browseButton_.Location = new System.Drawing.Point(588, 36);
      this.browseButton_.Name = "_browseButton";
      this.browseButton_.Size = new System.Drawing.Size(84, 23);
      this.browseButton_.TabIndex = 1;
      this.browseButton_.Text = "Browse...";
      this.browseButton_.UIStyle = Xceed.UI.UIStyle.Office2003;
      this.browseButton_.Click += new System.EventHandler(this.browseButton_Click_);
      // 
      // fileNameTextBox_
      // 
      this.browsePanelLayout_.SetConstraints(this.fileNameTextBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 2, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
      this.fileNameTextBox_.DropDownButton = null;
      this.fileNameTextBox_.Location = new System.Drawing.Point(64, 37);
      this.browsePanelLayout_.SetMinimumSize(this.fileNameTextBox_, new System.Drawing.Size(228, 21));
      this.fileNameTextBox_.Name = "_fileNameTextBox";
      this.browsePanelLayout_.SetPreferredSize(this.fileNameTextBox_, new System.Drawing.Size(228, 21));
      this.fileNameTextBox_.Size = new System.Drawing.Size(519, 21);
      this.fileNameTextBox_.TabIndex = 0;
      this.fileNameTextBox_.TextBoxArea.Name = "";
      this.fileNameTextBox_.TextBoxArea.TabIndex = 0;
      this.fileNameTextBox_.UIStyle = Xceed.UI.UIStyle.Office2003;
      // 
      // selectFileLabel_
      // 
      this.selectFileLabel_.AutoSize = true;
      this.browsePanelLayout_.SetConstraints(this.selectFileLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
      this.selectFileLabel_.ForeColor = System.Drawing.Color.Black;
      this.selectFileLabel_.Location = new System.Drawing.Point(0, 41);
      this.selectFileLabel_.Name = "_selectFileLabel";
      this.selectFileLabel_.Size = new System.Drawing.Size(59, 13);
      this.selectFileLabel_.TabIndex = 0;
      this.selectFileLabel_.Text = "Select File:";
      // 
      // headerLabel_
      // 
      this.headerLabel_.AutoSize = true;
      this.controlLayout_.SetConstraints(this.headerLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(4, 0, 0, 0), 0, 0, false));
      this.headerLabel_.ForeColor = System.Drawing.Color.Black;
      this.headerLabel_.Location = new System.Drawing.Point(4, 9);
      this.controlLayout_.SetMinimumSize(this.headerLabel_, new System.Drawing.Size(179, 13));
      this.headerLabel_.Name = "_headerLabel";
      this.controlLayout_.SetPreferredSize(this.headerLabel_, new System.Drawing.Size(179, 13));
      this.headerLabel_.Size = new System.Drawing.Size(179, 13);
      this.headerLabel_.TabIndex = 1;
      this.headerLabel_.Text = "Read from the device information file";
      // 
      // browsePanelLayout_
      // 
      this.browsePanelLayout_.ContainerControl = this.browsePanel_;
      // 
      // SelectFileStep
      // 
      this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(222)), ((System.Byte)(224)), ((System.Byte)(226)));
      this.Controls.Add(this.headerLabel_);
      this.Controls.Add(this.browsePanel_);
      this.Name = "SelectFileStep";
      this.Size = new System.Drawing.Size(680, 128);
      ((System.ComponentModel.ISupportInitialize)(this.controlLayout_)).EndInit();
      this.browsePanel_.ResumeLayout(false);
      this.browsePanel_.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.fileNameTextBox_)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.browsePanelLayout_)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }    
    #endregion Component Designer generated code
  }
}
