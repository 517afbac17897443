/*
 * Shows a modal save-as dialog: a grid of existing reports on top, name and description boxes
 * below, and Help/OK/Cancel buttons at the bottom. The constructor builds the controls, opens the
 * string resources, localizes the texts, sizes the buttons and subscribes to grid selection.
 * Picking a report in the grid copies its name and description into the boxes. Typing in the name
 * box turns OK on or off. On OK, the trimmed name is checked against length limits and the current
 * report list, and the dialog closes only if the check passes.
 */
namespace Caltavex.Protector.Admin.UI.Worlds.Reports
{
  using System;
  using System.Drawing;
  using System.Resources;
  using System.Windows.Forms;
  using Caltavex.Common;
  using Caltavex.Common.Reporting;
  using Caltavex.Protector.Admin.UI.Worlds.Reports.Controls;
  using Caltavex.UI.Common.Controls.Basic;
  using Caltavex.UI.Common.Controls.Layout;
  using Caltavex.Utils.Resources;
  using Xceed.Editors;
  using Xceed.Grid;
  using Xceed.UI;

  /// <summary>
  /// Callers fill Reports, may set InitialSelectedReportName, show the dialog, and read ReportName
  /// and ReportDescription only when the result is OK.
  /// </summary>
  public class SaveAsReportForm : Form 
  {
    /// <summary>
    /// Checked on the trimmed name; 255 characters is accepted and 256 is rejected.
    /// </summary>
    private const int MAX_REPORT_NAME = 255;

    #region Controls

    /// <summary>
    /// Arranges the three panels in one column: grid in row 0, text fields in row 1, buttons in row
    /// 2. Only the first two rows have weight, so they take any extra height when the form is
    /// resized.
    /// </summary>
    private Syncfusion.Windows.Forms.Tools.GridBagLayout gblForm_;
    private LayoutPanel subButtonsPanel_;
    private LayoutPanel centerPanel_;
    private LayoutPanel gridPanel_;
    private ReportsGridControl reportsGridControl_;
    private Syncfusion.Windows.Forms.Tools.GridBagLayout gblButtons_;
    private LayoutXPButton buttonCancel_;
    private LayoutXPButton buttonOK_;
    private HelpButton buttonHelp_;
    /// <summary>
    /// Places the two labels in column 0 and the two text boxes in column 1 inside centerPanel_, as
    /// set in InitializeComponent.
    /// </summary>
    private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_TextBoxes;
    private LayoutLabel labelReportName_;
    private LayoutLabel labelReportDescription_;
    private WinTextBox textBoxName_;
    private WinTextBox textBoxDescription_;
    private System.ComponentModel.IContainer components;     
    #endregion Controls
    private const string OLH_INDEX = "539";

    /// <summary>
    /// Holds the report last picked in the grid, or null after a cleared selection; only the
    /// selection handler writes it.
    /// </summary>
    private ProtectorReport report_;

    /// <summary>
    /// Null until the constructor opens it; every localized lookup in the form goes through it.
    /// </summary>
    private System.Resources.ResourceManager resourceManager_;

    // ------------[ public interface ]------------------------------
    public SaveAsReportForm()
    {
      InitializeComponent();
      this.Icon = Caltavex.UI.Common.Utils.ControlUtils.CompanyIcon;

      // The resource manager must exist before SetLocalizedText_ and InitControl, which read
      // strings from it.
      resourceManager_ = LocalizationUtils.OpenResource(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
      SetLocalizedText_();

      reportsGridControl_.InitControl(resourceManager_);
      reportsGridControl_.OnSelectionChanged += new ReportsGridControl.ReportSelectionMadeDelegate(reportsGridControl_OnSelectionChanged_);

      // Equalizes OK and Cancel again after localization; AutoSize is turned off so the shared
      // width is not recalculated.
      int maxWidth = Math.Max(buttonOK_.Width, buttonCancel_.Width);
      buttonOK_.AutoSize = false;
      buttonCancel_.AutoSize = false;
      buttonOK_.Width = maxWidth;
      buttonCancel_.Width = maxWidth;

      //Enable OLH
      buttonHelp_.HelpTopic = HelpTopics.ReportsWorld.SaveAsReport;
    }

    public string ReportName
    {
      // Trimmed, so callers get the same value that OK_Click_ validated.
      get { return textBoxName_.TextBoxArea.Text.Trim(); }
      set { textBoxName_.TextBoxArea.Text = value; }
    }

    public string ReportDescription
    {
      // Trimmed like ReportName, but never validated: an empty description is accepted.
      get { return textBoxDescription_.TextBoxArea.Text.Trim(); }
      set { textBoxDescription_.TextBoxArea.Text = value; }
    }

    /// <summary>
    /// Write-only, and routed through SetReports_ so a loader running on a worker thread can assign
    /// it safely.
    /// </summary>
    public ProtectorReport[] Reports
    {
      set { SetReports_(value); }
    }

    public String InitialSelectedReportName
    {
      // Passed unchanged to the grid control; the form keeps no copy.
      set { reportsGridControl_.InitialSelectedReportName = value; }
    }

    // ------------[ overrides ]------------------------------------- 

    protected override void Dispose(bool disposing)
    {
      // Owned components are released only on an explicit Dispose, not when called with disposing
      // false.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Local Setup

    /// <summary>
    /// Matches the signature of SetReports_ so Invoke can call it back on the UI thread.
    /// </summary>
    private delegate void SetReportsDelegate(ProtectorReport[] reports);

    /// <summary>
    /// Controls must be touched on the thread that created them, so calls from other threads are
    /// re-sent through Invoke, which waits until the grid is filled.
    /// </summary>
    private void SetReports_(ProtectorReport[] reports)
    {
      if (this.InvokeRequired)
      {
        // The call made through Invoke runs on the UI thread, where InvokeRequired is false, so it
        // falls through to the assignment below.
        this.Invoke(new SetReportsDelegate(SetReports_), new object[] { reports });
        return;
      }

      reportsGridControl_.Reports = reports;
    }

    private void SetLocalizedText_()
    {
      // Set before SetButtonsWidth_ because the text measurement uses this.Font.
      this.Font = LocalizationUtils.NormalFont;

      // Width is computed from the same localized strings that become the button texts on the next
      // two lines.
      SetButtonsWidth_();
      buttonCancel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.SaveAsReportForm_CancelButtonText);
      buttonOK_.Text = LocalizationUtils.GetString(resourceManager_, Strings.SaveAsReportForm_OkButtonText);

      labelReportName_.Text = LocalizationUtils.GetString(resourceManager_, Strings.SaveAsReportForm_ReportNameLabel);
      labelReportDescription_.Text = LocalizationUtils.GetString(resourceManager_, Strings.SaveAsReportForm_ReportDescriptionLabel);

      this.Text = LocalizationUtils.GetString(resourceManager_, Strings.SaveAsReportForm_DialogTitle);
    }

    private void SetButtonsWidth_()
    {
      // Both buttons get the width of the longer localized label, so a long translation is not cut
      // off.
      string[] buttonTexts = new string[] {
            LocalizationUtils.GetString(resourceManager_, Strings.SaveAsReportForm_CancelButtonText),
            LocalizationUtils.GetString(resourceManager_, Strings.SaveAsReportForm_OkButtonText)
          };

      // Reading this.Handle creates the window handle if needed, so the localized texts can be
      // measured before the form is shown.
      int width = LayoutXPButton.SetStringsWidthToMax(this.Handle, buttonTexts, this.Font);
      // AutoSize is cleared first so each button keeps the shared width instead of shrinking to
      // fit its own text.
      foreach (LayoutXPButton button in new LayoutXPButton[] { buttonCancel_, buttonOK_ })
      {
        button.AutoSize = false;
        button.Width = width;
      }
    }
    #endregion Local Setup

    private void resetControls_()
    {
      textBoxName_.TextBoxArea.Text = string.Empty;
      textBoxDescription_.TextBoxArea.Text = string.Empty;
      buttonOK_.Enabled = false;
    }

    /// <summary>
    /// Validates the typed name and closes with OK only if it is non-empty after trimming, at most
    /// MAX_REPORT_NAME characters, and not the name of a built-in report.
    /// </summary>
    private void OK_Click_(object sender, EventArgs e)
    {
      // Leading and trailing spaces are dropped before every check, so "  Q1  " is tested and
      // compared as "Q1".
      String reportName = textBoxName_.TextBoxArea.Text.Trim();
      if (reportName.Length < 1)
      {
        textBoxName_.TextBoxArea.Focus();
        return;
      }

      // check if this report already exists
      string description = string.Empty;
      string caption = string.Empty;

      // The limit applies to the trimmed length, so padding spaces never push a name over
      // MAX_REPORT_NAME.
      if (reportName.Length > MAX_REPORT_NAME)
      {
        description = LocalizationUtils.GetString(resourceManager_, Strings.ReportsWorld_InvalidReportNameErrorText);
        caption = LocalizationUtils.GetString(resourceManager_, Strings.ReportsWorld_InvalidReportNameErrorTitle);
        MessageBox.Show(description, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        return;
      }

      // Names are compared with ==, so matching is exact and case-sensitive: "Daily" does not
      // clash with "daily".
      foreach (ProtectorReport report in reportsGridControl_.Reports)
      {
        // The loop does not stop after an overwrite is confirmed, so every same-named report in
        // the list is checked and each can still block or prompt.
        if (report.Name == reportName)
        {
          if (report.IsMutable)
          {
            description = LocalizationUtils.GetString(resourceManager_, Strings.OverwriteMutableReportWarningText, reportName);
            caption = LocalizationUtils.GetString(resourceManager_, Strings.OverwriteMutableReportWarningTitle);
            // Cancel leaves the dialog open so the user can choose another name; OK goes on to
            // accept the overwrite.
            DialogResult result = MessageBox.Show(description, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            if (result == DialogResult.Cancel)
              return;
          }
          else // builtin report; cannot overwrite
          {
            description = LocalizationUtils.GetString(resourceManager_, Strings.OverwriteBuiltinReportErrorText);
            caption = LocalizationUtils.GetString(resourceManager_, Strings.OverwriteBuiltinReportErrorTitle);
            MessageBox.Show(description, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return;
          }
        }
      }
      // Setting DialogResult closes a modal dialog and tells the caller to save under ReportName
      // and ReportDescription.
      this.DialogResult = DialogResult.OK;
    }

    private void Cancel_Click_(object sender, EventArgs e)
    {
      // buttonCancel_ has DialogResult.Cancel, so a modal caller sees Cancel whether the button is
      // clicked or Escape is pressed through CancelButton.
      Close();
    }

    private void reportsGridControl_OnSelectionChanged_(ProtectorReport report)
    {
      // Clearing first means a null selection leaves both fields empty and OK disabled.
      resetControls_();
      // Stored even when null, so a cleared selection also clears the remembered report.
      report_ = report;
      if (report != null)
      {
        textBoxName_.TextBoxArea.Text = report.Name;
        textBoxDescription_.TextBoxArea.Text = report.Description;
        // A picked report's name always matches an entry in the list, so OK on it leads to the
        // overwrite prompt or the refusal in OK_Click_.
        buttonOK_.Enabled = true;
      }
    }

    private void TextBoxArea_TextChanged_(object sender, EventArgs e)
    {
      // Tests the untrimmed text, so a name of only spaces still enables OK; OK_Click_ trims it
      // and returns focus to the name box instead.
      buttonOK_.Enabled = (textBoxName_.TextBoxArea.Text.Length > 0);
    }

    /// <summary>
    /// OK starts disabled, and AcceptButton makes Enter go through OK_Click_ once it is enabled.
    /// The text set here is replaced by SetLocalizedText_ in the constructor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveAsReportForm));
      this.gblForm_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
      this.subButtonsPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
      this.buttonHelp_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
      this.buttonOK_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
      this.buttonCancel_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
      this.centerPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
      this.labelReportName_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
      this.labelReportDescription_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
      this.textBoxName_ = new Xceed.Editors.WinTextBox();
      this.textBoxDescription_ = new Xceed.Editors.WinTextBox();
      this.gridPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
      this.reportsGridControl_ = new Caltavex.Protector.Admin.UI.Worlds.Reports.Controls.ReportsGridControl();
      this.gblButtons_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
      this.GBL_TextBoxes = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.gblForm_)).BeginInit();
      this.subButtonsPanel_.SuspendLayout();
      this.centerPanel_.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.textBoxName_)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.textBoxDescription_)).BeginInit();
      this.gridPanel_.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.gblButtons_)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.GBL_TextBoxes)).BeginInit();
      this.SuspendLayout();
      // 
      // gblForm_
      // 
      this.gblForm_.ContainerControl = this;
      this.gblForm_.SetConstraints(this.subButtonsPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
      this.subButtonsPanel_.Controls.Add(this.buttonHelp_);
      this.subButtonsPanel_.Controls.Add(this.buttonOK_);
      this.subButtonsPanel_.Controls.Add(this.buttonCancel_);
      this.subButtonsPanel_.Location = new System.Drawing.Point(5, 349);
      this.gblForm_.SetMinimumSize(this.subButtonsPanel_, new System.Drawing.Size(614, 32));
      this.subButtonsPanel_.Name = "_subButtonsPanel";
      this.gblForm_.SetPreferredSize(this.subButtonsPanel_, new System.Drawing.Size(614, 32));
      this.subButtonsPanel_.PreferredSize = new System.Drawing.Size(614, 32);
      this.subButtonsPanel_.Size = new System.Drawing.Size(614, 32);
      this.subButtonsPanel_.TabIndex = 23;
      this.subButtonsPanel_.UIStyle = Xceed.UI.UIStyle.SmartUI;
      // 
      // gblButtons_
      // 
      this.gblButtons_.SetConstraints(this.buttonHelp_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
      this.buttonHelp_.Disable = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Disable")));
      this.buttonHelp_.Location = new System.Drawing.Point(5, 5);
      this.buttonHelp_.MouseOver = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.MouseOver")));
      this.buttonHelp_.Name = "_buttonHelp";
      this.buttonHelp_.Normal = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Normal")));
      this.buttonHelp_.Pressed = false;
      this.buttonHelp_.Selected = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Selected")));
      this.buttonHelp_.Size = new System.Drawing.Size(22, 22);
      this.buttonHelp_.TabIndex = 5;
      this.buttonHelp_.TabStop = false;
      // 
      // buttonOK_
      // 
      this.buttonOK_.AutoSize = true;
      this.gblButtons_.SetConstraints(this.buttonOK_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
      this.buttonOK_.Enabled = false;
      this.buttonOK_.HGap = 15;
      this.buttonOK_.Location = new System.Drawing.Point(479, 4);
      this.buttonOK_.Name = "_buttonOK";
      this.buttonOK_.Size = new System.Drawing.Size(50, 24);
      this.buttonOK_.TabIndex = 3;
      this.buttonOK_.Text = "OK";
      this.buttonOK_.UIStyle = Xceed.UI.UIStyle.SmartUI;
      this.buttonOK_.Click += new System.EventHandler(this.OK_Click_);
      // 
      // buttonCancel_
      // 
      this.buttonCancel_.AutoSize = true;
      this.gblButtons_.SetConstraints(this.buttonCancel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
      this.buttonCancel_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel_.HGap = 15;
      this.buttonCancel_.Location = new System.Drawing.Point(534, 4);
      this.buttonCancel_.Name = "_buttonCancel";
      this.buttonCancel_.Size = new System.Drawing.Size(75, 24);
      this.buttonCancel_.TabIndex = 4;
      this.buttonCancel_.Text = "Cancel";
      this.buttonCancel_.UIStyle = Xceed.UI.UIStyle.SmartUI;
      this.buttonCancel_.Click += new System.EventHandler(this.Cancel_Click_);
      // 
      // centerPanel_
      // 
      this.gblForm_.SetConstraints(this.centerPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
      this.centerPanel_.Controls.Add(this.labelReportName_);
      this.centerPanel_.Controls.Add(this.labelReportDescription_);
      this.centerPanel_.Controls.Add(this.textBoxName_);
      this.centerPanel_.Controls.Add(this.textBoxDescription_);
      this.centerPanel_.Location = new System.Drawing.Point(5, 230);
      this.gblForm_.SetMinimumSize(this.centerPanel_, new System.Drawing.Size(614, 119));
      this.centerPanel_.Name = "_centerPanel";
      this.gblForm_.SetPreferredSize(this.centerPanel_, new System.Drawing.Size(614, 119));
      this.centerPanel_.PreferredSize = new System.Drawing.Size(614, 119);
      this.centerPanel_.Size = new System.Drawing.Size(614, 119);
      this.centerPanel_.TabIndex = 22;
      this.centerPanel_.UIStyle = Xceed.UI.UIStyle.SmartUI;
      // 
      // labelReportName_
      // 
      this.labelReportName_.AutoSize = true;
      this.GBL_TextBoxes.SetConstraints(this.labelReportName_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(60, 10, 10, 0), 0, 0, false));
      this.labelReportName_.Location = new System.Drawing.Point(60, 23);
      this.labelReportName_.Name = "_labelReportName";
      this.labelReportName_.Size = new System.Drawing.Size(87, 13);
      this.labelReportName_.TabIndex = 21;
      this.labelReportName_.Text = "Report Name:";
      // 
      // labelReportDescription_
      // 
      this.labelReportDescription_.AutoSize = true;
      this.GBL_TextBoxes.SetConstraints(this.labelReportDescription_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(60, 0, 10, 0), 0, 0, false));
      this.labelReportDescription_.Location = new System.Drawing.Point(60, 49);
      this.labelReportDescription_.Name = "_labelReportDescription";
      this.labelReportDescription_.Size = new System.Drawing.Size(76, 13);
      this.labelReportDescription_.TabIndex = 22;
      this.labelReportDescription_.Text = "Description:";
      // 
      // textBoxName_
      // 
      this.GBL_TextBoxes.SetConstraints(this.textBoxName_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 90, 5), 0, 0, false));
      this.textBoxName_.DropDownButton = null;
      this.textBoxName_.Location = new System.Drawing.Point(157, 23);
      this.GBL_TextBoxes.SetMinimumSize(this.textBoxName_, new System.Drawing.Size(143, 21));
      this.textBoxName_.Name = "_textBoxName";
      this.GBL_TextBoxes.SetPreferredSize(this.textBoxName_, new System.Drawing.Size(143, 21));
      this.textBoxName_.Size = new System.Drawing.Size(367, 21);
      this.textBoxName_.TabIndex = 1;
      this.textBoxName_.TabStop = true;
      this.textBoxName_.TextBoxArea.Name = "";
      this.textBoxName_.TextBoxArea.SelectOnFocus = true;
      this.textBoxName_.TextBoxArea.TabIndex = 0;
      this.textBoxName_.TextBoxArea.TextChanged += new System.EventHandler(this.TextBoxArea_TextChanged_);
      this.textBoxName_.UIStyle = Xceed.UI.UIStyle.SmartUI;
      // 
      // textBoxDescription_
      // 
      this.GBL_TextBoxes.SetConstraints(this.textBoxDescription_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 90, 0), 0, 0, false));
      this.textBoxDescription_.DropDownButton = null;
      this.textBoxDescription_.Location = new System.Drawing.Point(157, 49);
      this.GBL_TextBoxes.SetMinimumSize(this.textBoxDescription_, new System.Drawing.Size(143, 56));
      this.textBoxDescription_.Name = "_textBoxDescription";
      this.GBL_TextBoxes.SetPreferredSize(this.textBoxDescription_, new System.Drawing.Size(143, 56));
      this.textBoxDescription_.Size = new System.Drawing.Size(367, 56);
      this.textBoxDescription_.TabIndex = 2;
      this.textBoxDescription_.TabStop = true;
      this.textBoxDescription_.TextBoxArea.Multiline = true;
      this.textBoxDescription_.TextBoxArea.Name = "";
      this.textBoxDescription_.TextBoxArea.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this.textBoxDescription_.TextBoxArea.TabIndex = 0;
      this.textBoxDescription_.UIStyle = Xceed.UI.UIStyle.SmartUI;
      // 
      // gridPanel_
      // 
      this.gblForm_.SetConstraints(this.gridPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(5, 10, 5, 0), 0, 0, false));
      this.gridPanel_.Controls.Add(this.reportsGridControl_);
      this.gridPanel_.Location = new System.Drawing.Point(5, 10);
      this.gblForm_.SetMinimumSize(this.gridPanel_, new System.Drawing.Size(614, 220));
      this.gridPanel_.Name = "_gridPanel";
      this.gblForm_.SetPreferredSize(this.gridPanel_, new System.Drawing.Size(614, 220));
      this.gridPanel_.PreferredSize = new System.Drawing.Size(614, 220);
      this.gridPanel_.Size = new System.Drawing.Size(614, 220);
      this.gridPanel_.TabIndex = 25;
      this.gridPanel_.UIStyle = Xceed.UI.UIStyle.SmartUI;
      // 
      // reportsGridControl_
      // 
      this.reportsGridControl_.Dock = System.Windows.Forms.DockStyle.Fill;
      this.reportsGridControl_.Location = new System.Drawing.Point(0, 0);
      this.reportsGridControl_.Name = "_reportsGridControl";
      this.reportsGridControl_.Reports = null;
      this.reportsGridControl_.Size = new System.Drawing.Size(614, 220);
      this.reportsGridControl_.TabIndex = 0;
      // 
      // gblButtons_
      // 
      this.gblButtons_.ContainerControl = this.subButtonsPanel_;
      // 
      // GBL_TextBoxes
      // 
      this.GBL_TextBoxes.ContainerControl = this.centerPanel_;
      // 
      // SaveAsReportForm
      // 
      this.AcceptButton = this.buttonOK_;
      this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
      this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(222)), ((System.Byte)(224)), ((System.Byte)(226)));
      this.CancelButton = this.buttonCancel_;
      this.ClientSize = new System.Drawing.Size(624, 381);
      this.Controls.Add(this.gridPanel_);
      this.Controls.Add(this.centerPanel_);
      this.Controls.Add(this.subButtonsPanel_);
      this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(500, 350);
      this.Name = "SaveAsReportForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Save As Report";
      ((System.ComponentModel.ISupportInitialize)(this.gblForm_)).EndInit();
      this.subButtonsPanel_.ResumeLayout(false);
      this.centerPanel_.ResumeLayout(false);
      this.centerPanel_.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.textBoxName_)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.textBoxDescription_)).EndInit();
      this.gridPanel_.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.gblButtons_)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.GBL_TextBoxes)).EndInit();
      this.ResumeLayout(false);

    }

    /// <summary>
    /// Resource keys for the localized texts; some constant names drop the "ReportsWorld_" prefix
    /// that their key carries.
    /// </summary>
    private abstract class Strings
    {
      public const string SaveAsReportForm_OkButtonText = "SaveAsReportForm_OkButtonText";
      public const string SaveAsReportForm_CancelButtonText = "SaveAsReportForm_CancelButtonText";
      public const string SaveAsReportForm_ReportNameLabel = "SaveAsReportForm_ReportNameLabel";
      public const string SaveAsReportForm_ReportDescriptionLabel = "SaveAsReportForm_ReportDescriptionLabel";
      public const string SaveAsReportForm_DialogTitle = "SaveAsReportForm_DialogTitle";

      public const string OverwriteBuiltinReportErrorText = "ReportsWorld_OverwriteBuiltinReportErrorText";
      public const string OverwriteBuiltinReportErrorTitle = "ReportsWorld_OverwriteBuiltinReportErrorTitle";
      public const string OverwriteMutableReportWarningText = "ReportsWorld_OverwriteMutableReportWarningText";
      public const string OverwriteMutableReportWarningTitle = "ReportsWorld_OverwriteMutableReportWarningTitle";

      /// <summary>
      /// These texts are shown only when the trimmed name exceeds MAX_REPORT_NAME; an empty name
      /// just returns focus to the box without a message.
      /// </summary>
      public const string ReportsWorld_InvalidReportNameErrorText = "ReportsWorld_InvalidReportNameErrorText";
      public const string ReportsWorld_InvalidReportNameErrorTitle = "ReportsWorld_InvalidReportNameErrorTitle";
    }

  }

}
