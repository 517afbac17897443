/*
 * This form lets an administrator decide whether the end-user dialog for one key pair (listKey_,
 * thumbnailKey_) of a given layout type comes from the global message or from a policy-specific
 * one, and lets them edit the specific one. The constructor fills in whichever layout is missing:
 * it finds the global layout by scanning end-user message definitions, or it makes the specific
 * layout by cloning the global one. Each resulting layout is wrapped in a MessageLayoutBag and
 * added to the shared synchronizer. The radio buttons switch between a read-only embedded preview
 * of the global dialog and the template editor. OK writes edits back only in specific mode, and
 * callers then read IsCustom, the def item properties and ShowMessage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common.Messaging;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Messaging;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Editors;
using Xceed.UI;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    public class SpecificEndUserMessageEditorFrm : Form
    {
        /// <summary>
        /// Chosen once from the layout type; it serves both the embedded global preview and the
        /// Preview button.
        /// </summary>
        private readonly IMessagePreviewer previewer_;
        /// <summary>
        /// Not readonly because the global-dialogs link can replace it with a layout edited in that
        /// form.
        /// </summary>
        private MessageCenterLayout globalLayout_;
        private readonly MessageCenterLayout specificLayout_;
        private readonly IMessageTemplate specificTemplate_;
        private string globalMessageExplanation_;
        private string specificMessageExplanation_;
        private DefItem globalMessageDefItem_;
        private ResourceManager resourceManager_;
        private readonly IPolicyManager policyManager_;
        private DefItem specificMessageDefItem_;
        private readonly string listKey_;
        private readonly string thumbnailKey_;
        private EndUserMessagesComponentsDataSource componentsDataSource_;
        private LayoutComponentsSynchronizer synchronizer_;
        /// <summary>
        /// Pairs specificLayout_ with specificMessageDefItem_; btnOK_Click asks it to refresh the
        /// def item after the editor has written into the layout.
        /// </summary>
        private readonly MessageLayoutBag specificBag_;
        private string stringGlobalNoMessage_;
        /// <summary>
        /// Keyed first by the list key and then by the thumbnail key; it is filled only after the
        /// global-dialogs form has been shown.
        /// </summary>
        private Dictionary<string, Dictionary<string, MessageLayoutBag>> globalMessagesTable_;
        private readonly MessageCenterLayoutTypes layoutType_;
        private MessagePreviewConrol previewControl_;
        private IContainer components;
        private GridBagLayout gridBagLayout;
        private LayoutRadioButton rdbGlobalDialog;
        private AutoSizeLabel lblTitle;
        private LayoutRadioButton rdbSpecificMessage;
        private LinkLabel lnkCustomizeGlobalDialogs;
        private LayoutXPButton btnPreviewDialog;
        private AutoSizeLabel lblDialogDetails;
        private Caltavex.UI.Common.Controls.Basic.HelpButton btnHelp_;
        private LayoutXPButton btnOK;
        private LayoutPanel pnlPlaceHolderBottom;
        private LayoutXPButton btnCancel;
        private MessageTemplateEditor messageEditor_;

        public SpecificEndUserMessageEditorFrm(DefItem messageDefItem, MessageCenterLayoutTypes layoutType,
            string listKey, string thumbnailKey, IPolicyManager policyManager, LayoutComponentsSynchronizer synchronizer)
        {
            // Must run before InitializeComponent, which sets grid constraints on messageEditor_
            // and adds it to Controls and would fail on a null field.
            messageEditor_ = MessageTemplateEditorFactory.GetMessageEditorControl(layoutType);

            InitializeComponent();
            policyManager_ = policyManager;
            listKey_ = listKey;
            thumbnailKey_ = thumbnailKey;
            componentsDataSource_ = synchronizer.DataSource;
            synchronizer_ = synchronizer;
            layoutType_ = layoutType;
            previewer_ = MessagePreviewerFactory.GetMessagePreviewer(layoutType_);
            // The data source belongs to the synchronizer and may be shared by several forms, so
            // it is loaded only if no earlier user has loaded it.
            if (!componentsDataSource_.DataLoaded)
            {
                componentsDataSource_.LoadData();
            }

            bool global;

            // No def item means this pair has no message yet, so the global message is looked up
            // and cloned into a new specific layout. That new layout gets a fresh def item built
            // from the same definition and named after its template id.
            if (messageDefItem == null)
            {
                PolicyDefinition globalDefinition;
                globalMessageDefItem_ = GetGlobalMessage_(out globalDefinition);
                globalLayout_ = new MessageCenterLayout(globalMessageDefItem_);
                var globalBag = new MessageLayoutBag(globalLayout_, globalMessageDefItem_);
                synchronizer_.MessagesLayouts.Add(globalBag);

                specificLayout_ = MessageCenterLayoutUtils.CloneLayoutToSpecific(globalLayout_);
                specificTemplate_ = specificLayout_.GetTemplate();
                specificMessageDefItem_ = globalDefinition.GenerateDefItem(specificLayout_.Metadata, specificLayout_.Layout, String.Empty);
                specificMessageDefItem_.Name = specificTemplate_.Id;
                specificBag_ = new MessageLayoutBag(specificLayout_, specificMessageDefItem_);
                synchronizer_.MessagesLayouts.Add(specificBag_);
                global = true;
                btnPreviewDialog.Enabled = globalLayout_.ShowMessage;
            }
            else
            {
                var layout = new MessageCenterLayout(messageDefItem);
                // An existing global item is cloned the same way, but the definition comes from
                // the policy manager's reserved EndUserMessage entry. Unlike the other branches,
                // this one adds no bag for the global layout to the synchronizer.
                if (layout.Global)
                {
                    globalLayout_ = layout;
                    globalMessageDefItem_ = messageDefItem;
                    specificLayout_ = MessageCenterLayoutUtils.CloneLayoutToSpecific(globalLayout_);
                    specificTemplate_ = specificLayout_.GetTemplate();
                    PolicyDefinition f = (policyManager_.GetDefMetadata(ReservedDefinitions.EndUserMessage));
                    specificMessageDefItem_ = f.GenerateDefItem(specificLayout_.Metadata, specificLayout_.Layout, String.Empty);
                    specificMessageDefItem_.Name = specificTemplate_.Id;
                    specificBag_ = new MessageLayoutBag(specificLayout_, specificMessageDefItem_);
                    synchronizer_.MessagesLayouts.Add(specificBag_);
                    btnPreviewDialog.Enabled = globalLayout_.ShowMessage;
                    global = true;
                }
                else
                {
                    // An existing specific item is edited as it is, and the matching global
                    // message is still looked up so that the user can switch back to it.
                    PolicyDefinition globalDefinition;
                    globalMessageDefItem_ = GetGlobalMessage_(out globalDefinition);
                    globalLayout_ = new MessageCenterLayout(globalMessageDefItem_);
                    MessageLayoutBag globalBag = new MessageLayoutBag(globalLayout_, globalMessageDefItem_);
                    synchronizer_.MessagesLayouts.Add(globalBag);
                    specificLayout_ = layout;
                    specificTemplate_ = specificLayout_.GetTemplate();
                    specificMessageDefItem_ = messageDefItem;
                    specificBag_ = new MessageLayoutBag(specificLayout_, specificMessageDefItem_);
                    synchronizer_.MessagesLayouts.Add(specificBag_);
                    btnPreviewDialog.Enabled = specificLayout_.ShowMessage;
                    global = false;
                }
            }
            InitializeEditor_();
            // The handler is detached while the initial radio state is set because previewControl_
            // is only created in the Load handler. Showing the global preview now would reach a
            // null control; Load picks the right view instead.
            rdbGlobalDialog.CheckedChanged -= rdbGlobalDialog_CheckedChanged;
            rdbGlobalDialog.Checked = global;
            rdbSpecificMessage.Checked = !global;
            rdbGlobalDialog.CheckedChanged += rdbGlobalDialog_CheckedChanged;
        }

        /// <summary>
        /// This sets resourceManager_ and the explanation texts that the view-switching methods
        /// show, so it has to be called before the form is displayed.
        /// </summary>
        public void Localize(ResourceManager rsrcManager, SecurityActions action)
        {
            Icon = ControlUtils.CompanyIcon;
            lblTitle.Font = LocalizationUtils.LargeFont;
            resourceManager_ = rsrcManager;
            globalMessageExplanation_ = GetLocalizedString_(Strings.LabelMessageExplanationGlobal);
            specificMessageExplanation_ = GetLocalizedString_(Strings.LabelMessageExplanationSpecific);
            // The title key depends on the thumbnail key: a thumbnail key K resolves to Prefix +
            // "LabelTitle_" + K.
            lblTitle.Text = GetLocalizedString_(Strings.LabelTitlePrefix + thumbnailKey_);
            Text = GetLocalizedString_(Strings.WindowTitle);
            btnCancel.Text = GetLocalizedString_(Strings.BtnCancel);
            btnOK.Text = GetLocalizedString_(Strings.BtnOk);
            btnPreviewDialog.Text = GetLocalizedString_(Strings.BtnPreview);
            rdbGlobalDialog.Text = GetLocalizedString_(Strings.RdbDefaultDialog);
            rdbSpecificMessage.Text = GetLocalizedString_(Strings.RdbPolicySpecific);
            stringGlobalNoMessage_ = GetLocalizedString_(Strings.StringGlobalNoMessage);
            lnkCustomizeGlobalDialogs.Text = GetLocalizedString_(Strings.LinkCustomizeGlobalMessages);
            messageEditor_.Localize(rsrcManager);
            btnHelp_.HelpTopic = HelpTopics.PolicyWorld.EndUserMessages.SpecificEditMessage;
        }

        public Dictionary<string, Dictionary<string, MessageLayoutBag>> GlobalMessagesTable
        {
            get { return globalMessagesTable_; }
            set { globalMessagesTable_ = value; }
        }

        /// <summary>
        /// True when the policy-specific option is selected, whether or not OK was pressed.
        /// </summary>
        public bool IsCustom
        {
            get { return rdbSpecificMessage.Checked; }
        }

        public DefItem CustomMessageDefItem
        {
            get { return specificMessageDefItem_; }
            set { specificMessageDefItem_ = value; }
        }

        public DefItem GlobalMessageDefItem
        {
            get { return globalMessageDefItem_; }
            set { globalMessageDefItem_ = value; }
        }

        /// <summary>
        /// Reports the ShowMessage flag of whichever layout the selected radio button stands for.
        /// </summary>
        public bool ShowMessage
        {
            get
            {
                return rdbGlobalDialog.Checked ? globalLayout_.ShowMessage : specificLayout_.ShowMessage;
            }
        }

        private void btnPreviewDialog_Click(object sender, EventArgs e)
        {
            // The global layout is previewed as stored, while the specific preview uses a copy
            // that includes the editor's unsaved changes.
            previewer_.PreviewLayout(rdbGlobalDialog.Checked? globalLayout_ : CreatePreviewLayout_(), this);
        }

        /// <summary>
        /// The clone keeps specificLayout_ unchanged until OK, so previews and component
        /// configuration never commit edits.
        /// </summary>
        private MessageCenterLayout CreatePreviewLayout_()
        {
            MessageCenterLayout newLayout = MessageCenterLayoutUtils.CloneLayout(specificLayout_);
            messageEditor_.UpdateLayout(newLayout, componentsDataSource_);
            return newLayout;
        }
       
        private void rdbGlobalDialog_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbGlobalDialog.Checked)
            {
                ShowGlobalMessagePreview_();
            }
            else
            {
                ShowSpecificMessageEditor_();
            }
        }

        /// <summary>
        /// Every key gets Strings.Prefix, so Strings.BtnOk looks up
        /// "AdministrativeSettings_EndUserMessageEditorFrm_BtnOK".
        /// </summary>
        private string GetLocalizedString_(string key)
        {
            return LocalizationUtils.GetString(resourceManager_, Strings.Prefix + key);
        }

        /// <summary>
        /// The editor's computed height is also given to the preview control, so the two views,
        /// which share grid row 5, take the same space. The form height is then measured from the
        /// grid bag plus 60 pixels.
        /// </summary>
        private void SpecificEndUserMessageEditorFrm_Load(object sender, EventArgs e)
        {
            SuspendLayout();

            int controlHeight = messageEditor_.AdjustHeight();
            messageEditor_.Height = controlHeight;
            AddMessagePreviewControl_(controlHeight);

            Height = ControlUtils.CalcaulateControlHeightWithGridBag(this, gridBagLayout) + 60;
            // This does the first view switch, which the constructor held back by detaching the
            // CheckedChanged handler.
            if (rdbGlobalDialog.Checked)
            {
                ShowGlobalMessagePreview_();
            }
            else
            {
                ShowSpecificMessageEditor_();
            }
            ResumeLayout(false);
        }

        /// <summary>
        /// The preview control goes into the same grid cell area as the editor (row 5, five columns
        /// wide, horizontal fill). The view-switching methods keep only one of the two visible at a
        /// time.
        /// </summary>
        private void AddMessagePreviewControl_(int height)
        {
            previewControl_ = new MessagePreviewConrol();
            previewControl_.Height = height;
            var constraints = new GridBagConstraints();
            constraints.Anchor = AnchorTypes.NorthWest;
            constraints.CellSpanX = 5;
            constraints.CellSpanY = 1;
            constraints.Fill = FillType.Horizontal;
            constraints.GridPosX = 0;
            constraints.GridPosY = 5;
            constraints.Insets = new Insets(60, 0, 25, 0);
            constraints.IpadX = 0;
            constraints.IpadY = 0;
            constraints.IsEmpty = false;
            constraints.WeightX = 1;
            constraints.WeightY = 0;
            gridBagLayout.SetConstraints(previewControl_, constraints);
            Controls.Add(previewControl_);
        }

        /// <summary>
        /// This collects every end-user message def item in chunks of 100. The first call returns
        /// the definition and whether more chunks follow, and the loop then asks for chunk 1, 2 and
        /// so on until moreChunks is false. It returns the first item whose layout type matches and
        /// whose keys match, or null if none does.
        /// </summary>
        private DefItem GetGlobalMessage_(out PolicyDefinition def)
        {
            uint index = 0;
            var tempList = new List<DefItem>();
            uint lastChunk;
            bool moreChunks;
            tempList.AddRange(policyManager_.GetAllDefItemsFirstChunk(ReservedDefinitions.EndUserMessage, 100, true, out moreChunks, out lastChunk, out def));
            while(moreChunks)
            {
                index++;
                tempList.AddRange(policyManager_.GetAllDefItems(def, 100, index, lastChunk, true, true, out moreChunks));
            }
            foreach (DefItem item in tempList)
            {
                var entryLayout = new MessageCenterLayout(item);
                if (entryLayout.LayoutType == layoutType_)
                {
                    // For these two layout types the list key is compared with the "channel"
                    // entry; for MessageCenter it is compared with "trayIconSource". The thumbnail
                    // key is always compared with "securityAction", and any other layout type
                    // never matches.
                    if (layoutType_ == MessageCenterLayoutTypes.FsbUsb || layoutType_ == MessageCenterLayoutTypes.WifiSsid)
                    {
                        if (listKey_ == entryLayout["channel"] && thumbnailKey_ == entryLayout["securityAction"])
                        {
                            return item;
                        }
                    }
                    else if (layoutType_ == MessageCenterLayoutTypes.MessageCenter)
                    {
                        if (listKey_ == entryLayout["trayIconSource"] && thumbnailKey_ == entryLayout["securityAction"])
                        {
                            return item;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// When the global layout hides its message, only a no-message label is shown. Otherwise a
        /// live preview dialog is built and embedded in previewControl_, and this form grows to fit
        /// it.
        /// </summary>
        private void ShowGlobalMessagePreview_()
        {
            SuspendLayout();
            lblDialogDetails.Text = globalMessageExplanation_;
            if (!globalLayout_.ShowMessage)
            {
                previewControl_.ShowNoMessageLabel(stringGlobalNoMessage_);
            }
            else
            {
                Form form = previewer_.CreatePreviewDialog(globalLayout_, this);
                // This inner suspend pairs with the ResumeLayout(false) below; the outer suspend
                // is released at the end of the method.
                SuspendLayout();

                Size DialogSize = form.ClientSize;
                int widthToIncrease;
                // Growth only ever widens or heightens, with a 10 pixel margin. For example, a 600
                // pixel wide dialog in a 545 pixel preview gives 600 - 545 + 10 = 65, so the form
                // and the preview each gain 65 pixels.
                if (DialogSize.Width > previewControl_.Width)
                {
                    widthToIncrease = DialogSize.Width - previewControl_.Width + 10;
                    Width += widthToIncrease;
                    previewControl_.Width += widthToIncrease;
                }
                if (DialogSize.Height > previewControl_.Height)
                {
                    int heightToIncrease = (form.ClientSize.Height - previewControl_.Height) + 10;
                    Height += heightToIncrease;
                    previewControl_.Height += heightToIncrease;
                }
                
                ResumeLayout(false);

                // The dialog loses its border and any attempt to close it is cancelled, so its own
                // buttons cannot remove it from the preview area.
                form.FormBorderStyle = FormBorderStyle.None;
                form.FormClosing += new FormClosingEventHandler(dialog_FormClosing);
                previewControl_.ShowPreviewDialog(form);
            }
            messageEditor_.Visible = false;
            btnPreviewDialog.Visible = false;
            previewControl_.Visible = true;
            ResumeLayout();
        }

        /// <summary>
        /// Cancelling every close request keeps the embedded preview form alive inside
        /// previewControl_.
        /// </summary>
        void dialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// No resizing happens here, so any growth made earlier for the global preview remains.
        /// </summary>
        private void ShowSpecificMessageEditor_()
        {
            lblDialogDetails.Text = specificMessageExplanation_;
            previewControl_.Visible = false;
            btnPreviewDialog.Visible = true;
            messageEditor_.Visible = true;
        }

        /// <summary>
        /// Nothing is subscribed when there is no specific layout. Otherwise the editor's validity
        /// drives the OK button, and its customize request opens the components dialog.
        /// </summary>
        private void InitializeEditor_()
        {
            if(specificLayout_ == null)
            {
                return;
            }
            messageEditor_.Init(specificLayout_);
            messageEditor_.ValidMessageStateChanged += messageEditor__ValidMessageStateChanged;
            messageEditor_.CustomizeComponentsClicked += endUserMessageEditor_CustomizeComponentsClicked;
        }

        void messageEditor__ValidMessageStateChanged(bool state)
        {
            btnOK.Enabled = state;
        }

        /// <summary>
        /// The components dialog receives a preview clone so that it shows current edits without
        /// committing them to specificLayout_.
        /// </summary>
        private void endUserMessageEditor_CustomizeComponentsClicked()
        {
            using (var form = new ConfigureMessageComponentsFrm(componentsDataSource_, CreatePreviewLayout_(), previewer_))
            {
                form.Localize(resourceManager_);
                form.ShowDialog();
            }
        }

        /// <summary>
        /// The global-dialogs form shares this form's data source and synchronizer. After it
        /// closes, the entry for this key pair is read back from the table for the global layout
        /// type.
        /// </summary>
        private void lnkCustomizeGlobalDialogs_LinkClicked_(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (GlobalEndUsersDialogsForm form = new GlobalEndUsersDialogsForm(policyManager_,
                                                                 componentsDataSource_, synchronizer_))
            {
                form.Init();
                form.Localize(resourceManager_);
                form.SetInitialDisplay(layoutType_);
                form.ShowDialog();
                globalMessagesTable_ = form.GetMessageDictionary(globalLayout_.LayoutType);
                MessageLayoutBag bag = globalMessagesTable_[listKey_][thumbnailKey_];
                if (bag == null)
                {
                    return;
                }
                // A changed global layout replaces the one held here, and the embedded preview is
                // rebuilt only if it is the current view. specificLayout_ is not re-cloned from
                // it.
                if (!globalLayout_.Equals(bag.Layout))
                {
                    globalLayout_ = bag.Layout;
                    globalMessageDefItem_ = bag.DefItem;
                    if (rdbGlobalDialog.Checked)
                    {
                        ShowGlobalMessagePreview_();
                    }
                }
            }
        }

        /// <summary>
        /// Only in specific mode are the editor's contents written into specificLayout_ and its def
        /// item refreshed through the bag. In global mode both stay as they were, and IsCustom
        /// tells the caller which one applies.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!rdbGlobalDialog.Checked)
            {
                messageEditor_.UpdateLayout(specificLayout_, componentsDataSource_);
                specificBag_.UpdateDefItem();
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This builds the controls and places each one in a grid bag cell. The GridBagConstraints
        /// arguments begin with column, row, column span, row span, x weight and y weight, followed
        /// by anchor, fill, insets and padding. Cancel is the form's CancelButton with
        /// DialogResult.Cancel, so it closes the form without the write-back that OK performs.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SpecificEndUserMessageEditorFrm));
            gridBagLayout = new GridBagLayout(components);
            lnkCustomizeGlobalDialogs = new LinkLabel();
            btnCancel = new LayoutXPButton();
            btnOK = new LayoutXPButton();
            pnlPlaceHolderBottom = new LayoutPanel();
            btnHelp_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            btnPreviewDialog = new LayoutXPButton();
            lblDialogDetails = new AutoSizeLabel();
            rdbSpecificMessage = new LayoutRadioButton();
            rdbGlobalDialog = new LayoutRadioButton();
            lblTitle = new AutoSizeLabel();
            ((ISupportInitialize)gridBagLayout).BeginInit();
            SuspendLayout();
            // 
            // gridBagLayout
            // 
            gridBagLayout.ContainerControl = this;
            // 
            // lnkCustomizeGlobalDialogs
            // 
            lnkCustomizeGlobalDialogs.AutoSize = true;
            gridBagLayout.SetConstraints(lnkCustomizeGlobalDialogs, new GridBagConstraints(3, 1, 2, 1, 0, 0, AnchorTypes.NorthEast, FillType.None, new Insets(0, 15, 15, 0), 0, 0, false));
            lnkCustomizeGlobalDialogs.Location = new Point(473, 43);
            lnkCustomizeGlobalDialogs.Name = "lnkCustomizeGlobalDialogs";
            lnkCustomizeGlobalDialogs.Size = new Size(122, 13);
            lnkCustomizeGlobalDialogs.TabIndex = 2;
            lnkCustomizeGlobalDialogs.TabStop = true;
            lnkCustomizeGlobalDialogs.Text = "Customize global dialogs";
            lnkCustomizeGlobalDialogs.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkCustomizeGlobalDialogs_LinkClicked_);
            // 
            // btnCancel
            // 
            btnCancel.AutoSize = true;
            gridBagLayout.SetConstraints(btnCancel, new GridBagConstraints(4, 5, 1, 1, 0, 1, AnchorTypes.SouthEast, FillType.None, new Insets(0, 15, 15, 5), 0, 0, false));
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.HGap = 20;
            btnCancel.Location = new Point(513, 568);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(82, 23);
            btnCancel.TabIndex = 10;
            btnCancel.Text = "Cancel";
            btnCancel.UIStyle = UIStyle.System;
            // 
            // btnOK
            // 
            btnOK.AutoSize = true;
            gridBagLayout.SetConstraints(btnOK, new GridBagConstraints(3, 5, 1, 1, 0, 0, AnchorTypes.SouthEast, FillType.None, new Insets(0, 15, 5, 5), 0, 0, false));
            btnOK.HGap = 25;
            btnOK.Location = new Point(438, 568);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(70, 23);
            btnOK.TabIndex = 9;
            btnOK.Text = "OK";
            btnOK.UIStyle = UIStyle.System;
            btnOK.Click += new EventHandler(btnOK_Click);
            // 
            // pnlPlaceHolderBottom
            // 
            gridBagLayout.SetConstraints(pnlPlaceHolderBottom, new GridBagConstraints(1, 5, 2, 1, 1, 0, AnchorTypes.SouthWest, FillType.Horizontal, new Insets(0, 15, 0, 5), 0, 0, false));
            pnlPlaceHolderBottom.Location = new Point(0, 0);
            gridBagLayout.SetMinimumSize(pnlPlaceHolderBottom, new Size(0, 0));
            pnlPlaceHolderBottom.Name = "pnlPlaceHolderBottom";
            pnlPlaceHolderBottom.PreferredSize = new Size(0, 0);
            gridBagLayout.SetPreferredSize(pnlPlaceHolderBottom, new Size(0, 0));
            pnlPlaceHolderBottom.Size = new Size(0, 0);
            pnlPlaceHolderBottom.TabIndex = 8;
            // 
            // btnHelp_
            // 
            gridBagLayout.SetConstraints(btnHelp_, new GridBagConstraints(0, 5, 1, 1, 0, 0, AnchorTypes.SouthWest, FillType.None, new Insets(15, 15, 10, 5), 0, 0, false));
            btnHelp_.Disable = (Image)resources.GetObject("_btnHelp.Disable");
            btnHelp_.Location = new Point(15, 569);
            btnHelp_.MouseOver = (Image)resources.GetObject("_btnHelp.MouseOver");
            btnHelp_.Name = "_btnHelp";
            btnHelp_.Normal = (Image)resources.GetObject("_btnHelp.Normal");
            btnHelp_.Pressed = false;
            btnHelp_.Selected = (Image)resources.GetObject("_btnHelp.Selected");
            btnHelp_.Size = new Size(22, 22);
            btnHelp_.TabIndex = 7;
            // 
            // btnPreviewDialog
            // 
            btnPreviewDialog.AutoSize = true;
            gridBagLayout.SetConstraints(btnPreviewDialog, new GridBagConstraints(3, 3, 2, 1, 0, 0, AnchorTypes.NorthEast, FillType.None, new Insets(0, 10, 15, 0), 0, 0, false));
            btnPreviewDialog.HGap = 15;
            btnPreviewDialog.Location = new Point(481, 97);
            btnPreviewDialog.Name = "btnPreviewDialog";
            btnPreviewDialog.Size = new Size(114, 23);
            btnPreviewDialog.TabIndex = 5;
            btnPreviewDialog.Text = "Preview Dialog";
            btnPreviewDialog.UIStyle = UIStyle.System;
            btnPreviewDialog.Click += new EventHandler(btnPreviewDialog_Click);
            // 
            // lblDialogDetails
            // 
            lblDialogDetails.AutoSize = true;
            gridBagLayout.SetConstraints(lblDialogDetails, new GridBagConstraints(0, 3, 3, 1, 1, 0, AnchorTypes.NorthWest, FillType.None, new Insets(50, 10, 0, 0), 0, 0, false));
            lblDialogDetails.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(177)));
            lblDialogDetails.Location = new Point(50, 97);
            lblDialogDetails.Name = "lblDialogDetails";
            lblDialogDetails.Size = new Size(161, 13);
            lblDialogDetails.TabIndex = 4;
            lblDialogDetails.Text = "Dialog from global settings:";
            // 
            // rdbSpecificMessage
            // 
            rdbSpecificMessage.AutoSize = true;
            gridBagLayout.SetConstraints(rdbSpecificMessage, new GridBagConstraints(0, 2, 1, 1, 0, 0, AnchorTypes.NorthWest, FillType.None, new Insets(15, 10, 0, 0), 0, 0, false));
            rdbSpecificMessage.Location = new Point(15, 70);
            rdbSpecificMessage.Name = "rdbSpecificMessage";
            rdbSpecificMessage.Size = new Size(143, 17);
            rdbSpecificMessage.TabIndex = 3;
            rdbSpecificMessage.TabStop = true;
            rdbSpecificMessage.Text = "Policy specific dialog";
            rdbSpecificMessage.UseVisualStyleBackColor = true;
            // 
            // rdbGlobalDialog
            // 
            rdbGlobalDialog.AutoSize = true;
            gridBagLayout.SetConstraints(rdbGlobalDialog, new GridBagConstraints(0, 1, 1, 1, 0, 0, AnchorTypes.NorthWest, FillType.None, new Insets(15, 15, 0, 0), 0, 0, false));
            rdbGlobalDialog.Location = new Point(15, 43);
            rdbGlobalDialog.Name = "rdbGlobalDialog";
            rdbGlobalDialog.Size = new Size(215, 17);
            rdbGlobalDialog.TabIndex = 1;
            rdbGlobalDialog.TabStop = true;
            rdbGlobalDialog.Text = "Default, from global dialog settings";
            rdbGlobalDialog.UseVisualStyleBackColor = true;
            rdbGlobalDialog.CheckedChanged += new EventHandler(rdbGlobalDialog_CheckedChanged);
            // 
            // lblTitle
            // 
            gridBagLayout.SetConstraints(lblTitle, new GridBagConstraints(0, 0, 4, 1, 1, 0, AnchorTypes.NorthWest, FillType.Horizontal, new Insets(15, 15, 10, 0), 0, 0, false));
            lblTitle.Location = new Point(15, 15);
            gridBagLayout.SetMinimumSize(lblTitle, new Size(230, 13));
            lblTitle.Name = "lblTitle";
            gridBagLayout.SetPreferredSize(lblTitle, new Size(230, 13));
            lblTitle.Size = new Size(230, 13);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "Show this dialog to end-user when action is {x}:";
            // 
            // messageEditor_
            // 
            gridBagLayout.SetConstraints(messageEditor_, new GridBagConstraints(0, 5, 4, 1, 0, 0, AnchorTypes.NorthWest, FillType.None, new Insets(50, 10, 20, 0), 0, 0, false));
            messageEditor_.Location = new Point(50, 130);
            messageEditor_.MinimumSize = new Size(545, 417);
            gridBagLayout.SetMinimumSize(messageEditor_, new Size(545, 417));
            messageEditor_.Name = "_messageEditor";
            gridBagLayout.SetPreferredSize(messageEditor_, new Size(545, 417));
            messageEditor_.Size = new Size(545, 417);
            messageEditor_.TabIndex = 11;
            // 
            // SpecificEndUserMessageEditorFrm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(222, 223, 226);
            CancelButton = btnCancel;
            ClientSize = new Size(610, 596);
            Controls.Add(messageEditor_);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(pnlPlaceHolderBottom);
            Controls.Add(btnHelp_);
            Controls.Add(btnPreviewDialog);
            Controls.Add(lblDialogDetails);
            Controls.Add(rdbSpecificMessage);
            Controls.Add(lnkCustomizeGlobalDialogs);
            Controls.Add(rdbGlobalDialog);
            Controls.Add(lblTitle);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SpecificEndUserMessageEditorFrm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "CustomEndUserMessageEditorFrm";
            Load += new EventHandler(SpecificEndUserMessageEditorFrm_Load);
            ((ISupportInitialize)gridBagLayout).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// These are resource key fragments; GetLocalizedString_ prepends Prefix to each one, and
        /// Localize appends the thumbnail key to LabelTitlePrefix.
        /// </summary>
        public abstract class Strings
        {
            public const string Prefix = "AdministrativeSettings_EndUserMessageEditorFrm_";
            public const string WindowTitle = "SpecificWindowTitle";
            public const string LabelTitlePrefix = "LabelTitle_";
            public const string BtnPreview = "BtnPreview";
            public const string BtnOk = "BtnOK";
            public const string BtnCancel = "BtnCancel";
            public const string RdbDefaultDialog = "RdbDefaultDialog";
            public const string RdbPolicySpecific = "RdbPolicySpecific";
            public const string LabelMessageExplanationGlobal = "LabelMessageExplanationGlobal";
            public const string LabelMessageExplanationSpecific = "LabelMessageExplanationSpecific";
            public const string StringGlobalNoMessage = "StringGlobalNoMessage";
            public const string LinkCustomizeGlobalMessages = "LinkCustomizeGlobalMessages";
        }
    }
}
