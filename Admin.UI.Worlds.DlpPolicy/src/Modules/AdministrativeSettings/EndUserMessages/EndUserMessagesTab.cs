/*
 * Shows, in a scrolling panel, one EndUserMessagesList per list key for the global end-user
 * message layouts of one MessageCenterLayoutTypes value. Calls follow a fixed order.
 * AddMessageLayout, called for each definition item, groups layouts by list key and thumbnail key
 * and registers each bag with the shared synchronizer. Init then creates lists for the licensed
 * keys and lays them out, and Localize sets the tab title and localizes the lists. Update forwards
 * a synchronized layout to its list, OnClick opens the component configuration dialog seeded from
 * one of the tab's layouts, and thumbnail changes from any list are re-raised through the tab's
 * own event.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Caltavex.Common.Messaging;
using System.Resources;
using System.Drawing;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Messaging;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    /// <summary>
    /// A tab containing the Gloal EUMs lists
    /// </summary>
    public class EndUserMessagesTab : UserControl, IEndUserMessagesTab, ITab
    {
        private Caltavex.Common.Policy.IPolicyManager policyManager_;
        private ILicensingInfo licensingInfo_;
        private ResourceManager resourceManager_;
        private IMessagePreviewer previewer_;
        /// <summary>
        /// Shared with the lists, which receive this same instance in Init.
        /// </summary>
        private readonly LayoutComponentsSynchronizer synchronizer_;
        private readonly EndUserMessagesComponentsDataSource componentsDataSource_;
        /// <summary>
        /// Filled only by Init, keyed like MessagesDictionary but without keys that fail the
        /// license check.
        /// </summary>
        private readonly Dictionary<string, EndUserMessagesList> messagesLists_;
        private System.ComponentModel.IContainer components;
        private Panel panelScrollable_;
        private Panel panelGridable_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutMain_;
        private static class Strings
        {
            public const string TITLE = "AdministrativeSettings_GlobalEndUserDialogsForm_{0}";
        }

        /// <summary>
        /// Sets only TabName; the collaborators and child controls stay null because
        /// InitializeComponent isn't called.
        /// </summary>
        public EndUserMessagesTab()
        {
            TabName = String.Empty;
        }

        /// <summary>
        /// Constructor for the Global EUMs tab
        /// </summary>
        /// <param name="type">the tab's message layout type.</param>
        /// <param name="endUserMessagesDataSource">The end user messages data source.</param>
        /// <param name="policyManager">The policy manager</param>
        /// <param name="licensingInfo">The licensing info</param>
        /// <param name="synchronizer">The layout components synchronizer.</param>
        public EndUserMessagesTab(MessageCenterLayoutTypes type, EndUserMessagesComponentsDataSource endUserMessagesDataSource, Caltavex.Common.Policy.IPolicyManager policyManager, ILicensingInfo licensingInfo, LayoutComponentsSynchronizer synchronizer)
        {
            TabName = String.Empty;

            ArgumentGuard.NotNull(endUserMessagesDataSource);
            ArgumentGuard.NotNull(policyManager);
            ArgumentGuard.NotNull(licensingInfo);
            ArgumentGuard.NotNull(synchronizer);

            Type = type;
            componentsDataSource_ = endUserMessagesDataSource;
            policyManager_ = policyManager;
            licensingInfo_ = licensingInfo;
            synchronizer_ = synchronizer;
            // The previewer depends on Type, so Type must be assigned first.
            previewer_ = MessagePreviewerFactory.GetMessagePreviewer(Type);
            messagesLists_ = new Dictionary<string, EndUserMessagesList>();
            MessagesDictionary = new Dictionary<String, Dictionary<String, MessageLayoutBag>>();

            // Runs last; OnResize reads the panels created here.
            InitializeComponent();
        }

        public String HelpTopic
        {
            get;
            set;
        }

        #region IEndUserMessagesTab Members

        public string TabName
        {
            get;
            private set;
        }

        public MessageCenterLayoutTypes Type
        {
            get;
            private set;
        }

        public Dictionary<String, Dictionary<String, MessageLayoutBag>> MessagesDictionary
        {
            get;
            set;
        }

        #endregion

        #region ITab Members

        public Control TabObject
        {
            get { return this; }
        }

        public int TabControlIndex
        {
            get
            {
                // The enum value of Type serves as the tab's index; for example, a layout type
                // with value 2 gives index 2.
                return (int)Type;
            }
        }

        /// <summary>
        /// Called after all messages were added.
        /// </summary>
        public void Init()
        {
            // Dictionary.Add throws on a key that is already present, so Init must run once, after
            // all AddMessageLayout calls; layouts added afterwards get no list.
            foreach (string key in MessagesDictionary.Keys)
            {
                // Unlicensed keys get no list, and Update skips them using the same check.
                if (!EndUserMessageEditorUtils.ValidateLicense(Type, licensingInfo_, key)) continue;

                var list = new EndUserMessagesList(Type, key,
                    MessagesDictionary[key], policyManager_,
                    componentsDataSource_, previewer_,
                    synchronizer_);
                list.OnThumbnailChanged += list_OnThumbnailChanged;
                messagesLists_.Add(key, list);
            }

            // Forces a layout pass so the new lists are placed and sized at once.
            OnResize(EventArgs.Empty);
        }

        #endregion

        private void list_OnThumbnailChanged(object sender, EventArgs e)
        {
            // Re-raises the event with the originating list as the sender.
            if (OnThumbnailChanged != null) OnThumbnailChanged(sender, e);
        }


        #region IEndUserMessagesTab Members

        /// <summary>
        /// Adds the layout of the specified defItem.
        /// </summary>
        /// <param name="item">The item.</param>
        public void AddMessageLayout(DefItem item)
        {
            MessageCenterLayout layout = new MessageCenterLayout(item);
            // Items of another layout type are ignored, so each tab keeps only its own type.
            if (layout.LayoutType != Type) return;
            String listKey = EndUserMessageEditorUtils.GetListKey(layout);
            String thubnailKey = EndUserMessageEditorUtils.GetThumbnailKey(layout);

            if (!MessagesDictionary.ContainsKey(listKey))
            {
                MessagesDictionary.Add(listKey, new Dictionary<String, MessageLayoutBag>());
            }
            // A repeated thumbnail key replaces the dictionary entry, but the new bag is still
            // added to the synchronizer. The bag in the dictionary is the same instance the
            // synchronizer holds.
            MessagesDictionary[listKey][thubnailKey] = new MessageLayoutBag(layout, item);
            synchronizer_.MessagesLayouts.Add(MessagesDictionary[listKey][thubnailKey]);
        }

        /// <summary>
        /// Localizes the tab and its lists with the specified resource manager.
        /// </summary>
        /// <param name="mgr">The resource manager.</param>
        public void Localize(ResourceManager mgr)
        {
            // Kept for OnClick, which passes it to the dialog; if Localize hasn't been called, the
            // dialog gets null.
            resourceManager_ = mgr;
            //// Set title
            TabName = LocalizationUtils.GetString(resourceManager_, String.Format(Strings.TITLE, Type));
            // Only lists that already exist are localized, so Init should come first.
            foreach (EndUserMessagesList value in messagesLists_.Values)
            {
                value.Localize(resourceManager_);
            }
        }

        /// <summary>
        /// Called when the Configure Components button is clicked
        /// </summary>
        public void OnClick()
        {
            MessageCenterLayout messageLayout = null;
            // Takes the first bag of the first non-empty list: the inner break stops after one
            // bag, and the outer break stops once a layout is found. With no layouts at all, the
            // dialog receives null.
            foreach (Dictionary<string, MessageLayoutBag> list in MessagesDictionary.Values)
            {
                foreach (MessageLayoutBag layoutBag in list.Values)
                {
                    messageLayout = MessageCenterLayoutUtils.CloneLayout(layoutBag.Layout);
                    break;
                }
                if (messageLayout != null) break;
            }
            // The dialog is disposed when the block ends, so its result is copied out inside the
            // block.
            using (var configureComponentsFrm = new ConfigureMessageComponentsFrm(componentsDataSource_, messageLayout, previewer_))
            {
                configureComponentsFrm.Localize(resourceManager_);
                configureComponentsFrm.ShowDialog();
                EditComponentsResult = configureComponentsFrm.DialogResult;
            }
        }

        /// <summary>
        /// Gets the result of the edit components dialog.
        /// </summary>
        /// <value>The edit components result.</value>
        public DialogResult EditComponentsResult
        {
            get;
            private set;
        }

        /// <summary>
        /// Updates the specified layout from the Synchronizer.
        /// </summary>
        /// <param name="layout">The layout.</param>
        public void Update(MessageLayoutBag layout)
        {
            string listKey = EndUserMessageEditorUtils.GetListKey(layout.Layout);
            if (!EndUserMessageEditorUtils.ValidateLicense(Type, licensingInfo_, listKey)) return;

            // The indexer throws KeyNotFoundException when no list exists for the key, for example
            // if Init hasn't run or the layout's key was added after Init.
            var list = messagesLists_[listKey];
            list.Update(layout);
        }

        #endregion

        public event EventHandler OnThumbnailChanged;

        /// <summary>
        /// Event handler for resize events.
        /// </summary>
        /// <param name="e">Generic event args</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.SuspendLayout();

            // Row positions start at 0; height adds up the list heights plus 10 for the first row,
            // so lists of 100 and 80 pixels give 190.
            var yPosition = 0;
            var height = 0;
            foreach (EndUserMessagesList endUser in messagesLists_.Values)
            {
                // Every resize adds each list to the panel again and resets its constraints.
                panelGridable_.Controls.Add(endUser);
                var constraints = CreateGridBagConstraints_(yPosition, ref height);
                gridBagLayoutMain_.SetConstraints(endUser, constraints);
                yPosition++;
                height += endUser.Height;
            }
            this.ResumeLayout();
            // The width is the scrolling panel's width minus padding, the vertical scroll bar
            // width and 4 pixels; the height computed above lets panelScrollable_ scroll
            // vertically.
            panelGridable_.Width = panelScrollable_.Width - panelGridable_.Padding.Horizontal - SystemInformation.VerticalScrollBarWidth - 4;
            panelGridable_.Height = height;
        }

        /// <summary>
        /// Builds a one-column row at yPosition that stretches horizontally. The first row gets 10
        /// in its insets where later rows get 0, and adds those 10 to height through the ref
        /// parameter so the panel height matches.
        /// </summary>
        private Syncfusion.Windows.Forms.Tools.GridBagConstraints CreateGridBagConstraints_(int yPosition, ref int height)
        {
            Syncfusion.Windows.Forms.Tools.GridBagConstraints constraints = new Syncfusion.Windows.Forms.Tools.GridBagConstraints();
            constraints.Anchor = Syncfusion.Windows.Forms.Tools.AnchorTypes.Northwest;
            constraints.CellSpanX = 1;
            constraints.CellSpanY = 1;
            constraints.Fill = Syncfusion.Windows.Forms.Tools.FillType.Horizontal;
            constraints.GridPosX = 0;
            constraints.GridPosY = yPosition;
            if (yPosition == 0)
            {
                constraints.Insets = new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 5);
                height += 10;
            }
            else
            {
                constraints.Insets = new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5);
            }
            constraints.IpadX = 0;
            constraints.IpadY = 0;
            constraints.WeightX = 1.0;
            constraints.WeightY = 1.0;
            constraints.IsEmpty = false;
            return constraints;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the grid bag layout, which was created with it as its container.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds panelScrollable_, docked to fill the tab with auto-scroll, and inside it
        /// panelGridable_, whose children the grid bag layout arranges and whose size OnResize
        /// sets.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelScrollable_ = new Panel();
            this.panelGridable_ = new Panel();
            this.gridBagLayoutMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.panelScrollable_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutMain_)).BeginInit();
            this.SuspendLayout();
            // 
            // panelScrollable_
            // 
            this.panelScrollable_.AutoScroll = true;
            this.panelScrollable_.Controls.Add(this.panelGridable_);
            this.panelScrollable_.Dock = DockStyle.Fill;
            this.panelScrollable_.Location = new Point(0, 0);
            this.panelScrollable_.Name = "panelScrollable_";
            this.panelScrollable_.Size = new Size(752, 556);
            this.panelScrollable_.TabIndex = 0;
            // 
            // panelGridable_
            // 
            this.panelGridable_.Location = new Point(0, 0);
            this.panelGridable_.Name = "panelGridable_";
            this.panelGridable_.Size = new Size(100, 100);
            this.panelGridable_.TabIndex = 0;
            // 
            // gridBagLayoutMain_
            // 
            this.gridBagLayoutMain_.ContainerControl = this.panelGridable_;
            // 
            // EndUserMessagesTab
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.panelScrollable_);
            this.Name = "EndUserMessagesTab";
            this.Size = new Size(752, 556);
            this.panelScrollable_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutMain_)).EndInit();
            this.ResumeLayout(false);
        }

    }
}
