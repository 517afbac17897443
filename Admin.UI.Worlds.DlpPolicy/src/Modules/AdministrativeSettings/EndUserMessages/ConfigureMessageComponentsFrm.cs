/*
 * Lets an administrator edit the user-justification parts of an end-user message: an explanation
 * for a multiple-choice question, its list of options, and the question text for a free-text
 * answer. The constructor wires the option-list events and keeps the data source, the example
 * layout and the previewer. Localize is expected before the form is shown. Load then calls Init,
 * which reads three XML elements from the data source into the inputs. OK writes changed inputs
 * back as XML elements and calls SaveData, while Show Example builds a preview from the current
 * inputs into the shared example layout.
 */
namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
   #region Using Directives

   using System;
   using System.Resources;
   using System.Windows.Forms;
   using System.Xml;

   using Caltavex.Common.Agent.Interfaces;
   using Caltavex.Common.Messaging;
   using Caltavex.UI.Common.Messaging;
   using Caltavex.UI.Common.Utils;
   using Caltavex.Utils.Exceptions;
   using Caltavex.Utils.Resources;

   #endregion

   /// <summary>
   /// All stored configuration is read and written through dataSource_ by MessageContextItems
   /// control ids, and btnOK.Enabled is driven by the text-change and option-list handlers below.
   /// </summary>
   public class ConfigureMessageComponentsFrm : Form
   {
      /// <summary>
      /// Number of empty option rows shown when the data source holds no stored options.
      /// </summary>
      private const int INITIAL_OPTIONS_COUNT_ = 3;

      /// <summary>
      /// Keys passed to LocalizationUtils.GetString in Localize to fetch the dialog's texts from
      /// the resource manager.
      /// </summary>
      public enum Strings
      {
         WindowTitle,
         LabelExplanation,
         LnkAddOption,
         LabelOptionFormat,
         TextInputInitialText,
         LnkRemove,
         BtnOk,
         BtnCancel,
         BtnShowExample,
         TabUserJustification,
         LabelJustificationSelectionTitle,
         LabelMultiSelectionTextExp,
         LabelMultiSelectionExp,
         LabelJustificationFreeText,
         LabelJustificationFreeTextExp
      }

      /// <summary>
      /// Indexed by control id. Init treats a null element as nothing stored, and btnOK_Click_
      /// assigns new elements before SaveData persists them.
      /// </summary>
      private EndUserMessagesComponentsDataSource dataSource_;
      /// <summary>
      /// Compared with Equals against the current texts, so any input whose text is identical to
      /// this placeholder counts as untouched.
      /// </summary>
      private string initialInputText_;
      /// <summary>
      /// Read and overwritten by every preview, so its Layout carries each preview's edits into the
      /// next one; btnOK_Click_ never touches it.
      /// </summary>
      private MessageCenterLayout exampleLayout_;
      /// <summary>
      /// Receives the rebuilt exampleLayout_ together with this form in btnExample_Click.
      /// </summary>
      private IMessagePreviewer previewer_;
      /// <summary>
      /// Set by Localize and reused by btnOK_Click_ to look up the error message it shows.
      /// </summary>
      private ResourceManager resourceManager_;

      /// <summary>
      /// The handlers are hooked up before Load, so option rows created later by Init can already
      /// toggle btnOK.
      /// </summary>
      public ConfigureMessageComponentsFrm(EndUserMessagesComponentsDataSource dataSoruce, MessageCenterLayout exampleLayout, IMessagePreviewer previewer)
      {
         // Must come first, because the subscriptions below attach to dynamicOptionsList, which
         // InitializeComponent creates.
         InitializeComponent();

         dynamicOptionsList.OptionTextEmpty += dynamicOptionsList_OptionTextEmpty_;
         dynamicOptionsList.OptionTextFilled += dynamicOptionsList_OptionTextFilled_;

         Icon = ControlUtils.CompanyIcon;
         dataSource_ = dataSoruce;
         exampleLayout_ = exampleLayout;
         previewer_ = previewer;
      }

      #region Public Methods

      /// <summary>
      /// Must run before the form loads. Init falls back to initialInputText_, and btnOK_Click
      /// compares against it, so calling this later leaves that placeholder null.
      /// </summary>
      public void Localize(ResourceManager mgr)
      {
         resourceManager_ = mgr;
         Font = LocalizationUtils.NormalFont;

         Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.WindowTitle);
         lblExplanation.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.LabelExplanation);
         lblJustificationFreeTextExp.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.LabelJustificationFreeTextExp);
         lblJustificationFreeTextTitle.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.LabelJustificationFreeText);
         lblJustificationOptionsText.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.LabelMultiSelectionExp);
         lblMultipleSelectionExpText.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.LabelMultiSelectionTextExp);
         lblJustificationMultiSelectionTitle.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.LabelJustificationSelectionTitle);
         tabUserJustification.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.TabUserJustification);
         
         // The add-link, label-format and remove-link texts below replace the designer defaults on
         // dynamicOptionsList; the label format has one slot, as the default "Option {0}:" shows.
         dynamicOptionsList.AddOptionText = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.LnkAddOption);
         dynamicOptionsList.OptionLabelTextFormat = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.LabelOptionFormat);
         dynamicOptionsList.LnkRemoveText = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.LnkRemove);
         // This placeholder marks an input the administrator has not touched. Setting it below
         // raises TextChanged, which updates btnOK.Enabled.
         initialInputText_ = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.TextInputInitialText);
         dynamicOptionsList.InputInitialText = initialInputText_;
         txtFreeTextExplanation.TextBoxArea.Text = initialInputText_;
         txtMultiSelectionExpText.TextBoxArea.Text = initialInputText_;

         //Buttons
         btnOK.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.BtnOk);
         btnCancel.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.BtnCancel);
         btnExample.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.BtnShowExample);
      }

      /// <summary>
      /// Fills each input from its stored element if one exists, otherwise from the placeholder. It
      /// runs on Load, so it overwrites the placeholders Localize put in the text boxes.
      /// </summary>
      public void Init()
      {
         // Passed by ref through all three reads, so later reads see whatever an earlier read left
         // in it.
         string labelLanguage = null;
         // Each of the three lookups below returns null when nothing is stored for that control
         // id.
         XmlElement element = dataSource_[MessageContextItems.JustificationMultiSelectionExplanationLabelControlId];

         if (element != null)
         {
            txtMultiSelectionExpText.TextBoxArea.Text = MessageCenterLayoutUtils.GetDataFromLabel(element, ref labelLanguage);
         }
         else
         {
            txtMultiSelectionExpText.TextBoxArea.Text = initialInputText_;
         }

         element = dataSource_[MessageContextItems.JustificationMultiSelectionControlId];

         if (element == null)
         {
            // With nothing stored, three blank rows are offered; stored options, whatever their
            // count, are used instead.
            dynamicOptionsList.Init(INITIAL_OPTIONS_COUNT_);
         }
         else
         {
            // The stored drop-down element supplies the option texts, so the administrator edits
            // the saved list rather than a fresh one.
            string[] options = MessageCenterLayoutUtils.GetDataFromDropDown(element, ref labelLanguage);
            dynamicOptionsList.Init(options);
         }

         element = dataSource_[MessageContextItems.JustificationFreeTextExplanationLabelControlId];

         if (element == null)
         {
            txtFreeTextExplanation.TextBoxArea.Text = initialInputText_;
         }
         else
         {
            txtFreeTextExplanation.TextBoxArea.Text = MessageCenterLayoutUtils.GetDataFromLabel(element, ref labelLanguage);
         }
         
         //Help Section
         _btnHelp.HelpTopic = HelpTopics.PolicyWorld.EndUserMessages.ConfigureComponents;
      }

      #endregion Public Methods

      #region Private Methods

      #region GUI Event Handlers

      private void ConfigureMessageComponentsFrm_Load(object sender, EventArgs e)
      {
         // Init runs here rather than in the constructor, so it sees the placeholder that Localize
         // set and can overwrite the text boxes with stored values.
         Init();
      }

      private bool IsAssistanceInfoEmpty_(AssistanceInfo info)
      {
         // True only when email, phone and URL all equal the empty string.
         return info.Email.Equals(string.Empty) && info.Phone.Equals(string.Empty) && info.Url.Equals(string.Empty);
      }

      private void txtMultiSelectionExpText_TextChanged(object sender, EventArgs e)
      {
         // Each input handler looks only at its own field, so btnOK reflects whichever input
         // changed last, not all of them together.
         btnOK.Enabled = !txtMultiSelectionExpText.TextBoxArea.Text.Equals(string.Empty);
      }

      private void txtFreeTextExplanation_TextChanged(object sender, EventArgs e)
      {
         // Only an empty text disables OK; the placeholder counts as non-empty, so it leaves OK
         // enabled.
         btnOK.Enabled = !txtFreeTextExplanation.TextBoxArea.Text.Equals(string.Empty);
      }

      private void dynamicOptionsList_OptionTextFilled_()
      {
         // Enables OK as soon as dynamicOptionsList reports an option with text, whatever the
         // other inputs hold.
         btnOK.Enabled = true;
      }

      private void dynamicOptionsList_OptionTextEmpty_()
      {
         // Disables OK when dynamicOptionsList reports an emptied option, even if other inputs are
         // filled.
         btnOK.Enabled = false;
      }

      /// <summary>
      /// Writes changed values into dataSource_ and then persists them. The assignments are not
      /// undone if SaveData fails, so the data source keeps the new values.
      /// </summary>
      private void btnOK_Click_(object sender, EventArgs e)
      {
         // Save the free text explanation 
         if (!txtFreeTextExplanation.TextBoxArea.Text.Equals(initialInputText_))
         {
            // Skipped while the text still equals the placeholder, so an untouched field never
            // overwrites a stored question.
            dataSource_[MessageContextItems.JustificationFreeTextExplanationLabelControlId] =
               MessageCenterLayoutUtils.CreateXmlForLabel(MessageContextItems.JustificationFreeTextExplanationLabelControlId, 
               txtFreeTextExplanation.TextBoxArea.Text);
         }

         // Save the multi selection explanation text
         if (!txtMultiSelectionExpText.TextBoxArea.Text.Equals(string.Empty) && !txtMultiSelectionExpText.TextBoxArea.Text.Equals(initialInputText_))
         {
            // Saved whenever the text is non-empty and differs from the placeholder.
            dataSource_[MessageContextItems.JustificationMultiSelectionExplanationLabelControlId] =
               MessageCenterLayoutUtils.CreateXmlForLabel(MessageContextItems.JustificationMultiSelectionExplanationLabelControlId,
               txtMultiSelectionExpText.TextBoxArea.Text);
         }

         // Save the options
         string[] options = dynamicOptionsList.Options;
         // An empty list leaves any previously stored options in place.
         if (options.Length > 0)
         {
            // Replaces the whole stored option set with the current rows, in their current order.
            dataSource_[MessageContextItems.JustificationMultiSelectionControlId] =
               MessageCenterLayoutUtils.CreateXmlForDropDownControl(MessageContextItems.JustificationMultiSelectionControlId, options);
         }
         try
         {
            // Close is called only after a successful save. On the handled error the dialog stays
            // open so the administrator can retry.
            dataSource_.SaveData();
            this.Close();
         }
         catch (SOperationAbortedException ex)
         {
            // The error code carried by the exception decides whether it is handled here or
            // rethrown.
            Errors e1 = ex.Error;

            switch (e1)
            {
               case Errors.GLOBAL_MSG_CENTER_FILE_ALREADY_EXISTS:
                  {
                     MessageBoxUtils.ShowError(resourceManager_, Errors.GLOBAL_MSG_CENTER_FILE_ALREADY_EXISTS);
                     // btnOK has DialogResult.OK, so a modal form would close after this click;
                     // resetting it to None keeps the dialog open.
                     this.DialogResult = DialogResult.None;
                  }
                  break;
               default:
                  // Every other error is rethrown unchanged, so the caller sees the original
                  // exception and stack.
                  throw;
            }
         }
      }

      private void btnExample_Click(object sender, EventArgs e)
      {
         // Builds the preview from the current, unsaved inputs. Nothing here writes to
         // dataSource_.
         XmlElement userJustificationQuestion = MessageCenterLayoutUtils.CreateXmlForLabel(MessageContextItems.JustificationFreeTextExplanationLabelControlId, 
            txtFreeTextExplanation.TextBoxArea.Text);

         XmlElement userJustificationQestionExplanation = MessageCenterLayoutUtils.CreateXmlForLabel(MessageContextItems.JustificationMultiSelectionExplanationLabelControlId, 
            txtMultiSelectionExpText.TextBoxArea.Text);

         string[] options = dynamicOptionsList.Options;
         // An empty options array is passed on as well, producing a drop-down element with no
         // options.
         XmlElement questionOptions = MessageCenterLayoutUtils.CreateXmlForDropDownControl(MessageContextItems.JustificationMultiSelectionControlId, options);

         // Starts from the layout left by the previous preview, since the result is written back
         // into exampleLayout_ below.
         WindowTemplate template = new WindowTemplate(exampleLayout_.Layout);
         template.SetJustificationMultiSelection(questionOptions, userJustificationQestionExplanation);
         // The free-text control comes from the saved data source, not from this dialog. Only its
         // question text reflects the current edits.
         template.SetJustificationFreeText(dataSource_[MessageContextItems.JustificationFreeTextControlId], userJustificationQuestion);

         // Written back before previewing, since PreviewLayout receives exampleLayout_ itself and
         // reads its Layout.
         exampleLayout_.Layout = template.ToString();

         // Passes this form, so the preview is shown for this dialog rather than for the caller's
         // window.
         previewer_.PreviewLayout(exampleLayout_, this);

      }

      #endregion GUI Event Handlers

      #endregion Private Methods

      #region Windows Form Designer generated code

      private System.ComponentModel.IContainer components;
      private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
      private Qios.DevSuite.Components.QTabControl tabMain;
      private Qios.DevSuite.Components.QTabPage tabUserJustification;
      private Syncfusion.Windows.Forms.Tools.GridBagLayout gbLayoutJustificationTab;
      private Syncfusion.Windows.Forms.Tools.GridBagLayout gbLayoutOptionsTab;
      private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel lblExplanation;
      private Caltavex.UI.Common.Controls.XP.XpButton btnExample;
      private Caltavex.UI.Common.Controls.Basic.HelpButton _btnHelp;
      private Caltavex.UI.Common.Controls.XP.XpButton btnCancel;
      private Caltavex.UI.Common.Controls.XP.XpButton btnOK;
      private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlBottomPlaceHolder;
      private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel lblJustificationMultiSelectionTitle;
      /// <summary>
      /// Like txtFreeTextExplanation, its text is read and written through TextBoxArea, the inner
      /// box the designer adds to its Controls.
      /// </summary>
      private Xceed.Editors.WinTextBox txtMultiSelectionExpText;
      private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel lblMultipleSelectionExpText;
      private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel lblJustificationOptionsText;
      private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlOptionsEditor;
      /// <summary>
      /// Hosted in the scrolling pnlOptionsEditor; the designer caps it at 20 options.
      /// </summary>
      private DynamicOptionsList dynamicOptionsList;
      private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel lblJustificationFreeTextTitle;
      private Xceed.Editors.WinTextBox txtFreeTextExplanation;
      private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel lblJustificationFreeTextExp;

      /// <summary>
      /// components owns the designer-created layout managers built with it, so disposing it
      /// releases them with the form.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// The outer gridBagLayout puts lblExplanation in row 0 and tabMain in row 1. Row 2 holds
      /// help, example, spacer, OK and Cancel in columns 0 to 4. pnlBottomPlaceHolder is the only
      /// one of those with horizontal weight, so it takes spare width and pushes OK and Cancel
      /// right. Inside the tab, gbLayoutJustificationTab stacks the eight controls in rows 0 to 7
      /// of one column.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureMessageComponentsFrm));
         this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
         this.tabMain = new Qios.DevSuite.Components.QTabControl();
         this.tabUserJustification = new Qios.DevSuite.Components.QTabPage();
         this.txtFreeTextExplanation = new Xceed.Editors.WinTextBox();
         this.lblJustificationFreeTextExp = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
         this.lblJustificationFreeTextTitle = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
         this.pnlOptionsEditor = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
         this.dynamicOptionsList = new DynamicOptionsList();
         this.lblJustificationOptionsText = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
         this.txtMultiSelectionExpText = new Xceed.Editors.WinTextBox();
         this.lblMultipleSelectionExpText = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
         this.lblJustificationMultiSelectionTitle = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
         this.lblExplanation = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
         this._btnHelp = new Caltavex.UI.Common.Controls.Basic.HelpButton();
         this.btnExample = new Caltavex.UI.Common.Controls.XP.XpButton();
         this.btnOK = new Caltavex.UI.Common.Controls.XP.XpButton();
         this.btnCancel = new Caltavex.UI.Common.Controls.XP.XpButton();
         this.pnlBottomPlaceHolder = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
         this.gbLayoutJustificationTab = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
         this.gbLayoutOptionsTab = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
         ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.tabMain)).BeginInit();
         this.tabMain.SuspendLayout();
         this.tabUserJustification.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.txtFreeTextExplanation)).BeginInit();
         this.pnlOptionsEditor.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.txtMultiSelectionExpText)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.gbLayoutJustificationTab)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.gbLayoutOptionsTab)).BeginInit();
         this.SuspendLayout();
         // 
         // gridBagLayout
         // 
         this.gridBagLayout.ContainerControl = this;
         // 
         // tabMain
         // 
         this.tabMain.ActiveTabPage = this.tabUserJustification;
         this.tabMain.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Solid;
         this.tabMain.Appearance.BorderWidth = 0;
         this.tabMain.ColorScheme.TabControlBackground1.SetColor("Default", System.Drawing.Color.Transparent, false);
         this.tabMain.ColorScheme.TabControlBackground2.SetColor("Default", System.Drawing.Color.Transparent, false);
         this.tabMain.Configuration.ContentAppearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Solid;
         this.gridBagLayout.SetConstraints(this.tabMain, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 5, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 20), 0, 0, false));
         this.tabMain.Controls.Add(this.tabUserJustification);
         this.tabMain.Cursor = System.Windows.Forms.Cursors.Default;
         this.tabMain.Location = new System.Drawing.Point(10, 34);
         this.gridBagLayout.SetMinimumSize(this.tabMain, new System.Drawing.Size(711, 464));
         this.tabMain.Name = "tabMain";
         this.tabMain.PersistGuid = new System.Guid("6bd94b7a-ca77-4164-8e5c-2af2ce5690b4");
         this.gridBagLayout.SetPreferredSize(this.tabMain, new System.Drawing.Size(711, 464));
         this.tabMain.Size = new System.Drawing.Size(711, 464);
         this.tabMain.TabIndex = 1;
         this.tabMain.TabStripBottomConfiguration.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Solid;
         this.tabMain.TabStripLeftConfiguration.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Solid;
         this.tabMain.TabStripTopConfiguration.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Solid;
         this.tabMain.TabStripTopConfiguration.ButtonConfiguration.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Solid;
         this.tabMain.Text = "qTabControl1";
         // 
         // tabUserJustification
         // 
         this.tabUserJustification.Appearance.ShowBorders = true;
         this.tabUserJustification.Appearance.ShowBorderTop = false;
         this.tabUserJustification.ButtonOrder = 0;
         this.tabUserJustification.ColorScheme.TabPageBackground1.SetColor("Default", System.Drawing.SystemColors.ControlLight, false);
         this.tabUserJustification.ColorScheme.TabPageBackground2.SetColor("Default", System.Drawing.SystemColors.ControlLight, false);
         this.tabUserJustification.ColorScheme.TabPageBorder.SetColor("Default", System.Drawing.SystemColors.ControlDark, false);
         this.tabUserJustification.Controls.Add(this.txtFreeTextExplanation);
         this.tabUserJustification.Controls.Add(this.lblJustificationFreeTextExp);
         this.tabUserJustification.Controls.Add(this.lblJustificationFreeTextTitle);
         this.tabUserJustification.Controls.Add(this.pnlOptionsEditor);
         this.tabUserJustification.Controls.Add(this.lblJustificationOptionsText);
         this.tabUserJustification.Controls.Add(this.txtMultiSelectionExpText);
         this.tabUserJustification.Controls.Add(this.lblMultipleSelectionExpText);
         this.tabUserJustification.Controls.Add(this.lblJustificationMultiSelectionTitle);
         this.tabUserJustification.Location = new System.Drawing.Point(0, 27);
         this.tabUserJustification.Name = "tabUserJustification";
         this.tabUserJustification.PersistGuid = new System.Guid("143a5b3c-ded9-4101-b0e6-f02f2342de67");
         this.tabUserJustification.Size = new System.Drawing.Size(711, 437);
         this.tabUserJustification.Text = "User Justification";
         // 
         // txtFreeTextExplanation
         // 
         this.gbLayoutJustificationTab.SetConstraints(this.txtFreeTextExplanation, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(20, 5, 20, 0), 0, 0, false));
         this.txtFreeTextExplanation.Controls.Add(this.txtFreeTextExplanation.TextBoxArea);
         this.txtFreeTextExplanation.DropDownButton = null;
         this.txtFreeTextExplanation.Location = new System.Drawing.Point(20, 391);
         this.gbLayoutJustificationTab.SetMinimumSize(this.txtFreeTextExplanation, new System.Drawing.Size(669, 21));
         this.txtFreeTextExplanation.Name = "txtFreeTextExplanation";
         this.gbLayoutJustificationTab.SetPreferredSize(this.txtFreeTextExplanation, new System.Drawing.Size(669, 21));
         this.txtFreeTextExplanation.Size = new System.Drawing.Size(669, 21);
         this.txtFreeTextExplanation.TabIndex = 7;
         this.txtFreeTextExplanation.UIStyle = Xceed.UI.UIStyle.System;
         // 
         // lblJustificationFreeTextExp
         // 
         this.lblJustificationFreeTextExp.BackColor = System.Drawing.Color.Transparent;
         this.gbLayoutJustificationTab.SetConstraints(this.lblJustificationFreeTextExp, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 10, 0, 0), 0, 0, false));
         this.lblJustificationFreeTextExp.Location = new System.Drawing.Point(20, 371);
         this.lblJustificationFreeTextExp.Name = "lblJustificationFreeTextExp";
         this.lblJustificationFreeTextExp.Size = new System.Drawing.Size(256, 15);
         this.lblJustificationFreeTextExp.TabIndex = 6;
         // 
         // lblJustificationFreeTextTitle
         // 
         this.lblJustificationFreeTextTitle.BackColor = System.Drawing.Color.Transparent;
         this.gbLayoutJustificationTab.SetConstraints(this.lblJustificationFreeTextTitle, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 20, 0, 0), 0, 0, false));
         this.lblJustificationFreeTextTitle.Location = new System.Drawing.Point(10, 346);
         this.lblJustificationFreeTextTitle.Name = "lblJustificationFreeTextTitle";
         this.lblJustificationFreeTextTitle.Size = new System.Drawing.Size(256, 15);
         this.lblJustificationFreeTextTitle.TabIndex = 5;
         this.lblJustificationFreeTextTitle.UseWaitCursor = true;
         // 
         // pnlOptionsEditor
         // 
         this.pnlOptionsEditor.AutoScroll = true;
         this.pnlOptionsEditor.BackColor = System.Drawing.Color.Transparent;
         this.pnlOptionsEditor.BorderStyle = Xceed.Editors.EnhancedBorderStyle.FixedSingle;
         this.gbLayoutJustificationTab.SetConstraints(this.pnlOptionsEditor, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(20, 5, 20, 0), 0, 0, false));
         this.pnlOptionsEditor.Controls.Add(this.dynamicOptionsList);
         this.pnlOptionsEditor.Location = new System.Drawing.Point(20, 139);
         this.gbLayoutJustificationTab.SetMinimumSize(this.pnlOptionsEditor, new System.Drawing.Size(669, 187));
         this.pnlOptionsEditor.Name = "pnlOptionsEditor";
         this.pnlOptionsEditor.PreferredSize = new System.Drawing.Size(669, 187);
         this.gbLayoutJustificationTab.SetPreferredSize(this.pnlOptionsEditor, new System.Drawing.Size(669, 187));
         this.pnlOptionsEditor.Size = new System.Drawing.Size(669, 187);
         this.pnlOptionsEditor.TabIndex = 4;
         // 
         // dynamicOptionsList
         // 
         this.dynamicOptionsList.AddOptionText = "Add option";
         this.dynamicOptionsList.BackColor = System.Drawing.SystemColors.Control;
         this.dynamicOptionsList.InputInitialText = "Enter Text";
         this.dynamicOptionsList.LnkRemoveText = "Remove";
         this.dynamicOptionsList.Location = new System.Drawing.Point(0, 0);
         this.dynamicOptionsList.MaximumOptions = 20;
         this.dynamicOptionsList.Name = "dynamicOptionsList";
         this.dynamicOptionsList.OptionLabelTextFormat = "Option {0}:";
         this.dynamicOptionsList.Size = new System.Drawing.Size(656, 74);
         this.dynamicOptionsList.TabIndex = 0;
         // 
         // lblJustificationOptionsText
         // 
         this.lblJustificationOptionsText.BackColor = System.Drawing.Color.Transparent;
         this.gbLayoutJustificationTab.SetConstraints(this.lblJustificationOptionsText, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 10, 0, 0), 0, 0, false));
         this.lblJustificationOptionsText.Location = new System.Drawing.Point(20, 119);
         this.lblJustificationOptionsText.Name = "lblJustificationOptionsText";
         this.lblJustificationOptionsText.Size = new System.Drawing.Size(256, 15);
         this.lblJustificationOptionsText.TabIndex = 3;
         // 
         // txtMultiSelectionExpText
         // 
         this.gbLayoutJustificationTab.SetConstraints(this.txtMultiSelectionExpText, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(20, 5, 20, 0), 0, 0, false));
         this.txtMultiSelectionExpText.Controls.Add(this.txtMultiSelectionExpText.TextBoxArea);
         this.txtMultiSelectionExpText.DropDownButton = null;
         this.txtMultiSelectionExpText.Location = new System.Drawing.Point(20, 88);
         this.gbLayoutJustificationTab.SetMinimumSize(this.txtMultiSelectionExpText, new System.Drawing.Size(669, 21));
         this.txtMultiSelectionExpText.Name = "txtMultiSelectionExpText";
         this.gbLayoutJustificationTab.SetPreferredSize(this.txtMultiSelectionExpText, new System.Drawing.Size(669, 21));
         this.txtMultiSelectionExpText.Size = new System.Drawing.Size(669, 21);
         this.txtMultiSelectionExpText.TabIndex = 2;
         this.txtMultiSelectionExpText.UIStyle = Xceed.UI.UIStyle.System;
         this.txtMultiSelectionExpText.TextChanged += new System.EventHandler(this.txtMultiSelectionExpText_TextChanged);
         // 
         // lblMultipleSelectionExpText
         // 
         this.lblMultipleSelectionExpText.BackColor = System.Drawing.Color.Transparent;
         this.gbLayoutJustificationTab.SetConstraints(this.lblMultipleSelectionExpText, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 10, 0, 0), 0, 0, false));
         this.lblMultipleSelectionExpText.Location = new System.Drawing.Point(20, 68);
         this.lblMultipleSelectionExpText.Name = "lblMultipleSelectionExpText";
         this.lblMultipleSelectionExpText.Size = new System.Drawing.Size(256, 15);
         this.lblMultipleSelectionExpText.TabIndex = 1;
         // 
         // lblJustificationMultiSelectionTitle
         // 
         this.lblJustificationMultiSelectionTitle.BackColor = System.Drawing.Color.Transparent;
         this.gbLayoutJustificationTab.SetConstraints(this.lblJustificationMultiSelectionTitle, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 20, 10, 0), 0, 0, false));
         this.lblJustificationMultiSelectionTitle.Location = new System.Drawing.Point(10, 43);
         this.lblJustificationMultiSelectionTitle.Name = "lblJustificationMultiSelectionTitle";
         this.lblJustificationMultiSelectionTitle.Size = new System.Drawing.Size(256, 15);
         this.lblJustificationMultiSelectionTitle.TabIndex = 0;
         // 
         // lblExplanation
         // 
         this.gridBagLayout.SetConstraints(this.lblExplanation, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 6, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 15, 0), 0, 0, false));
         this.lblExplanation.Location = new System.Drawing.Point(20, 10);
         this.gridBagLayout.SetMinimumSize(this.lblExplanation, new System.Drawing.Size(696, 14));
         this.lblExplanation.Name = "lblExplanation";
         this.gridBagLayout.SetPreferredSize(this.lblExplanation, new System.Drawing.Size(696, 14));
         this.lblExplanation.Size = new System.Drawing.Size(696, 14);
         this.lblExplanation.TabIndex = 2;
         // 
         // _btnHelp
         // 
         this.gridBagLayout.SetConstraints(this._btnHelp, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 10, 5), 0, 0, false));
         this._btnHelp.Disable = ((System.Drawing.Image)(resources.GetObject("_btnHelp.Disable")));
         this._btnHelp.HelpTopic = "HelpTopics_General_Base";
         this._btnHelp.Location = new System.Drawing.Point(20, 519);
         this._btnHelp.MouseOver = ((System.Drawing.Image)(resources.GetObject("_btnHelp.MouseOver")));
         this._btnHelp.Name = "_btnHelp";
         this._btnHelp.Normal = ((System.Drawing.Image)(resources.GetObject("_btnHelp.Normal")));
         this._btnHelp.Pressed = false;
         this._btnHelp.Selected = ((System.Drawing.Image)(resources.GetObject("_btnHelp.Selected")));
         this._btnHelp.Size = new System.Drawing.Size(22, 22);
         this._btnHelp.TabIndex = 5;
         // 
         // btnExample
         // 
         this.gridBagLayout.SetConstraints(this.btnExample, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 5), 0, 0, false));
         this.btnExample.Location = new System.Drawing.Point(57, 518);
         this.btnExample.Name = "btnExample";
         this.btnExample.Size = new System.Drawing.Size(147, 23);
         this.btnExample.TabIndex = 6;
         this.btnExample.Text = "Show Message Example";
         this.btnExample.UseVisualStyleBackColor = true;
         this.btnExample.Click += new System.EventHandler(this.btnExample_Click);
         // 
         // btnOK
         // 
         this.gridBagLayout.SetConstraints(this.btnOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthEast, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
         this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.btnOK.Location = new System.Drawing.Point(566, 518);
         this.btnOK.Name = "btnOK";
         this.btnOK.Size = new System.Drawing.Size(75, 23);
         this.btnOK.TabIndex = 8;
         this.btnOK.Text = "OK";
         this.btnOK.UseVisualStyleBackColor = true;
         this.btnOK.Click += new System.EventHandler(this.btnOK_Click_);
         // 
         // btnCancel
         // 
         this.gridBagLayout.SetConstraints(this.btnCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthEast, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
         this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.btnCancel.Location = new System.Drawing.Point(646, 518);
         this.btnCancel.Name = "btnCancel";
         this.btnCancel.Size = new System.Drawing.Size(75, 23);
         this.btnCancel.TabIndex = 9;
         this.btnCancel.Text = "Cancel";
         this.btnCancel.UseVisualStyleBackColor = true;
         // 
         // pnlBottomPlaceHolder
         // 
         this.gridBagLayout.SetConstraints(this.pnlBottomPlaceHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.South, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
         this.pnlBottomPlaceHolder.Location = new System.Drawing.Point(204, 528);
         this.gridBagLayout.SetMinimumSize(this.pnlBottomPlaceHolder, new System.Drawing.Size(362, 13));
         this.pnlBottomPlaceHolder.Name = "pnlBottomPlaceHolder";
         this.pnlBottomPlaceHolder.PreferredSize = new System.Drawing.Size(362, 13);
         this.gridBagLayout.SetPreferredSize(this.pnlBottomPlaceHolder, new System.Drawing.Size(362, 13));
         this.pnlBottomPlaceHolder.Size = new System.Drawing.Size(362, 13);
         this.pnlBottomPlaceHolder.TabIndex = 10;
         // 
         // gbLayoutJustificationTab
         // 
         this.gbLayoutJustificationTab.ContainerControl = this.tabUserJustification;
         // 
         // ConfigureMessageComponentsFrm
         // 
         this.AcceptButton = this.btnOK;
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(223)))), ((int)(((byte)(226)))));
         this.CancelButton = this.btnCancel;
         this.ClientSize = new System.Drawing.Size(731, 557);
         this.Controls.Add(this.pnlBottomPlaceHolder);
         this.Controls.Add(this.btnCancel);
         this.Controls.Add(this.btnOK);
         this.Controls.Add(this.btnExample);
         this.Controls.Add(this._btnHelp);
         this.Controls.Add(this.lblExplanation);
         this.Controls.Add(this.tabMain);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "ConfigureMessageComponentsFrm";
         this.ShowInTaskbar = false;
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.Text = "ConfigureMessageComponentsFrm";
         this.Load += new System.EventHandler(this.ConfigureMessageComponentsFrm_Load);
         ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.tabMain)).EndInit();
         this.tabMain.ResumeLayout(false);
         this.tabUserJustification.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.txtFreeTextExplanation)).EndInit();
         this.pnlOptionsEditor.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.txtMultiSelectionExpText)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.gbLayoutJustificationTab)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.gbLayoutOptionsTab)).EndInit();
         this.ResumeLayout(false);
      }

      #endregion
   }
}
