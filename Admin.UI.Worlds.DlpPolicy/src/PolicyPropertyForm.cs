/*
 * Edits one DLP policy in a modal dialog: its name, description, override flag, user/computer
 * scope and directory associations, plus any number of pluggable IPolicyPropertyTab pages. Callers
 * set PropertyTabs, then Context, then call Localize, because the Context setter copies the policy
 * and runs Init_ over the tabs, and Localize reads that copy. The form, the tabs and the caller
 * share one context dictionary, whose DlpPolicy entry always points at the current working copy.
 * Load initialises the tabs and names their pages. Closing with any result but Cancel validates
 * and snapshots the policy, runs the tab and BeforeSaving vetoes, creates a new policy if needed,
 * saves each tab and commits through IPolicyManager, restoring the snapshot whenever the dialog
 * must stay open.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Resources;

using Syncfusion.Windows.Forms.Tools;
using Qios.DevSuite.Components;

using Caltavex.Utils.Exceptions;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Services;

using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Controls.SecurityPolicy;

using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;

using SResources = Caltavex.Utils.Resources;

using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy
{
	using DlpPolicy = Caltavex.Common.Policy.DlpPolicy;

	public class PolicyPropertyForm : Form
	{
		/// <summary>
		/// Resource key names. Some lookups below pass the same text as a literal instead of the
		/// constant, so renaming a key means changing both places.
		/// </summary>
		private abstract class Strings
		{
			public const string PolicyPropertyForm_FormWidth = "PolicyPropertyForm_FormWidth";

			public const string PolicyPropertyForm_btnOk = "PolicyPropertyForm_btnOk";
			public const string PolicyPropertyForm_btnCancel = "PolicyPropertyForm_btnCancel";

			public const string PolicyPropertyForm_propertyTab_title = "PolicyPropertyForm_propertyTab_title";
			public const string PolicyPropertyForm_propertyTab_policyNameLabel = "PolicyPropertyForm_propertyTab_policyNameLabel";
			public const string PolicyPropertyForm_propertyTab_revLabel = "PolicyPropertyForm_propertyTab_revLabel";
			public const string PolicyPropertyForm_propertyTab_saveLabel = "PolicyPropertyForm_propertyTab_saveLabel";
			public const string PolicyPropertyForm_propertyTab_saveLabel_NotSaved = "PolicyPropertyForm_propertyTab_saveLabel_NotSaved";
			public const string PolicyPropertyForm_propertyTab_Description_add = "PolicyPropertyForm_propertyTab_Description_add";
			public const string PolicyPropertyForm_propertyTab_Description_edit = "PolicyPropertyForm_propertyTab_Description_edit";
			public const string PolicyPropertyForm_propertyTab_Description_title = "PolicyPropertyForm_propertyTab_Description_title";
			/// <summary>
			/// Lookups use the string value, not the constant name, and here the two differ
			/// (Link_Change).
			/// </summary>
			public const string PolicyPropertyForm_propertyTab_LinkChange = "PolicyPropertyForm_propertyTab_Link_Change";

			// Policy Override
			public const string PolicyPropertyForm_propertyTab_CannotOverrideDesc = "PolicyPropertyForm_propertyTab_CannotOverrideDesc";
			public const string PolicyPropertyForm_propertyTab_AllowOverrideDesc = "PolicyPropertyForm_propertyTab_AllowOverrideDesc";
			/// <summary>
			/// These key values drop the "propertyTab" part that the constant names carry.
			/// </summary>
			public const string PolicyPropertyForm_propertyTab_PolicyAppliesToUsersText = "PolicyPropertyForm_PolicyAppliesToUsersText";
			public const string PolicyPropertyForm_propertyTab_PolicyAppliesToComputersText = "PolicyPropertyForm_PolicyAppliesToComputersText";
			public const string PolicyPropertyForm_propertyTab_PolicyAppliesToUsersAndComputersText = "PolicyPropertyForm_UsersAndComputersText";

			public const string PolicyPropertyForm_InvalidPolicyNameTitle = "PolicyPropertyForm_InvalidPolicyNameTitle";
			public const string PolicyPropertyForm_InvalidPolicyNameText = "PolicyPropertyForm_InvalidPolicyNameText";

			public const string PolicyPropertyForm_AlreadyUsedPolicyNameTitle = "PolicyPropertyForm_AlreadyUsedPolicyNameTitle";
			public const string PolicyPropertyForm_AlreadyUsedPolicyNameText = "PolicyPropertyForm_AlreadyUsedPolicyNameText";
            public const string PolicyPropertyForm_ConfirmPolicyChangesText = "PolicyPropertyForm_ConfirmPolicyChangesText";
            public const string PolicyPropertyForm_ConfirmPolicyChangesTitle = "PolicyPropertyForm_ConfirmPolicyChangesTitle";

			/// <summary>
			/// Passed as the message argument when a create or commit fails with one of the
			/// sync-type error codes.
			/// </summary>
			public const string PolicyPropertyForm_SyncErrorParameter = "PolicyPropertyForm_SyncErrorParameter";            
			protected Strings() { }
		}

		/// <summary>
		/// The Win32 wheel message id, re-sent to a tab's content so that it scrolls even when the
		/// page itself received the wheel event.
		/// </summary>
		private const uint WM_MOUSEWHEEL = 0x020A;

		/// <summary>
		/// Holds the handlers added through the BeforeSaving accessors. FireBeforeSaving_ invokes
		/// it.
		/// </summary>
		private event CancelEventHandler cr = null;

		private ResourceManager resourceMgr_ = null;
		/// <summary>
		/// Null until Context is set. After that it is replaced by the result of CreatePolicy or
		/// CommitPolicy, or by a snapshot in ResetPolicy_.
		/// </summary>
		private DlpPolicy policy_ = null;

		/// <summary>
		/// The caller's own dictionary, not a copy. Its DlpPolicy entry is overwritten here each
		/// time policy_ changes, so the caller sees the latest object.
		/// </summary>
		private Dictionary<PolicyPropertiesContextItems, object> context_ = null;
		/// <summary>
		/// Null until PropertyTabs is set. Init_, FormLoad_, ResetPolicy_ and FormClosing_ iterate
		/// it without a null check.
		/// </summary>
		private IList<IPolicyPropertyTab> popertyTabs_ = null;
		/// <summary>
		/// Receives one BorderLayout per added page in SetNewTabLayout_.
		/// </summary>
		private IList<BorderLayout> tabLayouts_ = new List<BorderLayout>();

		private IPolicyManager policyManager_;
		private PolicyCategory category_;
		/// <summary>
		/// The policy name at Init_ time. FormClosing_ compares the edited name with it to decide
		/// whether to check uniqueness.
		/// </summary>
		private string initialName_ = string.Empty;
		/// <summary>
		/// The help topic shown while the built-in properties page, which has no Tag, is active.
		/// </summary>
		private string baseTabHelpTopic_ = null;

		private bool inMouseWheel_ = false;
	    /// <summary>
	    /// None lets the user pick the scope. Any other value is forced onto the policy by
	    /// LocalizePolicyAppliesTo_.
	    /// </summary>
	    private PolicyOptions defaultOptions_ = PolicyOptions.None;
        private IContainer components;
        private GridBagLayout mainGridBagLayout_;
        private Panel bottomPanel_;
        private LayoutPanel pnlPlaceHolder1_;
        private HelpButton helpButton_;
        private LayoutXPButton btnCancel_;
        private LayoutXPButton btnOk_;
        private GridBagLayout bottomGridBagLayout_;
        private QTabControl propertyTab_;
        private QTabPage policyPropertiesPage_;
        private GridBagLayout policyPropertiesGridBagLayout_;
        private Panel bottomInfoPanel_;
        private TextBox policyNameValueTxtbox_;
        private Label policyNameLabel_;
        private Panel placeHolderPanel_;
        private DescriptionLabel descLabel_;
        private Label revLabel_;
        private GridBagLayout bottomInfoPanelGridBagLayout_;
        private Label revValueLabel_;
        private Label saveLabel_;
        private Label savedValueLabel_;
        private Panel panel1;
        private ObjectAssociationsGrid objectAssociationsGrid1_;
        private LayoutPanel panelProperties_;
        private GridBagLayout gridPanelPolicyProperties_;
        private LayoutLabel lblOverrideDesc_;
        private LayoutLabel lblComputersAndUsers_;
        private Panel panel2;
        private LinkLabel linkChangePolicyOverride_;
        private LinkLabel linkChangeUserComputers_;

		/// <summary>
		/// PolicyOptions.None as the default lets the user choose the scope.
		/// </summary>
		public PolicyPropertyForm( PolicyCategory category )
            : this(category, PolicyOptions.None)
		{
		}

        /// <summary>
        /// InitializeComponent runs first so the controls exist before any property setter touches
        /// them. The policy manager is resolved once, through a named registry lookup, and used for
        /// validation, creation, commit and deletion.
        /// </summary>
        public PolicyPropertyForm(PolicyCategory category, PolicyOptions defaultOptions)
		{
			InitializeComponent();

			IServiceRegistry serviceRegistry = DIUtils.GetComponent<IServiceRegistry>( "commonServiceRegistry" );
			policyManager_ = serviceRegistry.GetService<IPolicyManager>( "PolicyManager" );
			category_ = category;

            defaultOptions_ = defaultOptions;
		}

		/// <summary>
		/// Context must be set first, since the title and the saved label read policy_.
		/// </summary>
		public void Localize( ResourceManager resourceMgr )
		{
			// Kept for the lookups made later by the closing checks, the error messages and the
			// child dialogs.
			resourceMgr_ = resourceMgr;

			// The width resource must hold an integer string, or Convert.ToInt32 throws.
			Width = Convert.ToInt32(SResources.LocalizationUtils.GetString(resourceMgr_, "PolicyPropertyForm_FormWidth"));
			// The title key is the category name plus "_WindowsTitle", so each category needs its
			// own key. {0} takes the policy name.
			Text = string.Format( SResources.LocalizationUtils.GetString( resourceMgr_, category_.ToString() + "_WindowsTitle"), policy_.Name );
			
			btnOk_.Text = SResources.LocalizationUtils.GetString( resourceMgr_, "PolicyPropertyForm_btnOk" );
			btnCancel_.Text = SResources.LocalizationUtils.GetString( resourceMgr_, "PolicyPropertyForm_btnCancel" );

			policyPropertiesPage_.Text = SResources.LocalizationUtils.GetString( resourceMgr_, "PolicyPropertyForm_propertyTab_title" );
			policyNameLabel_.Text = SResources.LocalizationUtils.GetString( resourceMgr_, "PolicyPropertyForm_propertyTab_policyNameLabel" );
			revLabel_.Text = SResources.LocalizationUtils.GetString( resourceMgr_, "PolicyPropertyForm_propertyTab_revLabel" );
            // Keeps the current description and supplies the localized add, edit and title texts.
            // The prompt's buttons reuse the form's OK and Cancel keys.
            descLabel_.Init(descLabel_.Description,
				SResources.LocalizationUtils.GetString( resourceMgr_, "PolicyPropertyForm_propertyTab_Description_add" ),
                SResources.LocalizationUtils.GetString(resourceMgr_, "PolicyPropertyForm_propertyTab_Description_edit"),
                SResources.LocalizationUtils.GetString(resourceMgr_, "PolicyPropertyForm_propertyTab_Description_title"),
                SResources.LocalizationUtils.GetString(resourceMgr_, PolicyPropertyForm.Strings.PolicyPropertyForm_btnOk),
                SResources.LocalizationUtils.GetString(resourceMgr_, PolicyPropertyForm.Strings.PolicyPropertyForm_btnCancel)
            );

			// Both change links show the same localized text.
			linkChangePolicyOverride_.Text = SResources.LocalizationUtils.GetString(resourceMgr_, Strings.PolicyPropertyForm_propertyTab_LinkChange);
			linkChangeUserComputers_.Text = SResources.LocalizationUtils.GetString(resourceMgr_, Strings.PolicyPropertyForm_propertyTab_LinkChange);

			// A null policy counts as overridable, so the allow-override text is shown.
			LocalizePolicyOverride_(((policy_ != null) && (policy_.NoOverride)));
			// A null policy falls back to All. A non-None defaultOptions_ still replaces whatever
			// is passed here.
			LocalizePolicyAppliesTo_( policy_ == null ? PolicyOptions.All : policy_.Options );
			LocalizeSavedLabel_();
			Icon = Caltavex.UI.Common.Utils.ControlUtils.CompanyIcon;
		}

		/// <summary>
		/// Raised during closing, after every tab's BeforeSave has passed. Setting Cancel keeps the
		/// dialog open and puts back the pre-save snapshot.
		/// </summary>
		public event CancelEventHandler BeforeSaving
		{
			add { cr += value; }
			remove { cr -= value; }
		}

		public Dictionary<PolicyPropertiesContextItems, object> Context
		{
			get { return context_; }
			// PropertyTabs must be set before Context, because Init_ walks popertyTabs_ and fails
			// on null. The dialog edits a copy with the same Id, so the caller's policy changes
			// only through commit. ReadOnly is carried over from the source explicitly.
			set
			{
				context_ = value;

				// The context must hold a DlpPolicy under this key. A missing key throws, and a
				// value of another type leaves policy null.
				DlpPolicy policy = context_[PolicyPropertiesContextItems.DlpPolicy] as DlpPolicy;
				policy_ = (DlpPolicy)policy.Copy(policy.Id);
				policy_.ReadOnly = policy.ReadOnly;

				// The context entry is swapped for the copy so every tab edits the same object as
				// this form.
				context_[PolicyPropertiesContextItems.DlpPolicy] = policy_;
				Init_();
			}
		}

		public IList<IPolicyPropertyTab> PropertyTabs
		{
			set
			{
				popertyTabs_ = value;

				( (QTabPage)propertyTab_.Controls[0] ).Activated += new EventHandler( NewPageActivated_ );
				// Pages are added in list order, and each one follows the properties page.
				foreach ( IPolicyPropertyTab tab in popertyTabs_ )
				{
					AddNewTab_( tab );
				}
			}
		}

		/// <summary>
		/// Passed straight through to the association grid. The designer default is User.
		/// </summary>
		public DirectoryObject.ObjectType AvailableFilters
		{
			get { return objectAssociationsGrid1_.AvailableFilters; }
			set { objectAssociationsGrid1_.AvailableFilters = value; }
		}

		/// <summary>
		/// Write-only. The value is applied on Load and whenever the properties page is activated.
		/// </summary>
		public string HelpTopic
		{
			set { baseTabHelpTopic_ = value; }
		}

		/// <summary>
		/// Returns true when a handler set Cancel, and false with no subscribers. All handlers
		/// share one args object, so a later handler can clear an earlier handler's Cancel.
		/// </summary>
		private bool FireBeforeSaving_()
		{
			// Cancel starts false, so with no subscribers the method returns false and saving goes
			// on.
			CancelEventArgs args = new CancelEventArgs();

			if ( cr != null )
				cr( this, args );

			return args.Cancel;
		}

		/// <summary>
		/// A null input gives null and an empty one gives an empty array. Otherwise the three
		/// arrays line up by index with associations.
		/// </summary>
		private DirectoryObject[] GetDirectoryObjects_( EntityDescriptor[] associations )
		{
			if ( associations == null )
				return null;

			if ( associations.Length == 0 )
				return new DirectoryObject[0];

			uint[] ids = new uint[associations.Length];
			string[] displayNames = new string[associations.Length];
			DirectoryObject.ObjectType[] objectTypes = new DirectoryObject.ObjectType[associations.Length];

			for ( int i = 0;i < associations.Length;i++ )
			{
				objectTypes[i] = (DirectoryObject.ObjectType)associations[i].EntityType;
				ids[i] = associations[i].EntityId;
				displayNames[i] = associations[i].EntityName;
			}

			return policyManager_.GetDirectoryObjects(objectTypes, ids, displayNames);
		}

		/// <summary>
		/// Run from the Context setter. It copies the policy's values into the controls, hands the
		/// context to each tab and fills the association grid.
		/// </summary>
		private void Init_()
		{
			if ( policy_ == null ) return;

			// Built-in or read-only policies are shown with name, description and tabs locked.
			bool allowEdits = !policy_.BuiltIn && !policy_.ReadOnly;

			initialName_ = policy_.Name;

			descLabel_.Enabled = allowEdits;
			policyNameValueTxtbox_.Enabled = allowEdits;

			descLabel_.Description = policy_.Description;
			policyNameValueTxtbox_.Text = policy_.Name;
			revValueLabel_.Text = policy_.Revision.ToString();
			// LastSaved is shown in local time. LocalizeSavedLabel_ later blanks it for a policy
			// that was never saved.
			savedValueLabel_.Text = policy_.LastSaved.ToLocalTime().ToString();

			foreach ( IPolicyPropertyTab policyPropertyTab in popertyTabs_ )
			{
				// Every tab receives the same dictionary, so a tab edits the same policy_ object
				// as this form.
				policyPropertyTab.Context = context_;
				policyPropertyTab.Editable = allowEdits;
			}

			// The resolver is set before Init so the grid has it from the start.
			objectAssociationsGrid1_.GetDirectoryObjectsImpl = this.GetDirectoryObjects_;
			List<EntityDescriptor> associationDescriptors = new List<EntityDescriptor>();
			// With no associations, an empty array reaches the grid, never null.
			if (policy_.AssociationsCount > 0)
			{
				IEnumerator enumerator = policy_.GetAssociationsEnumerator();
				EntityDescriptor desc;
				while ( enumerator.MoveNext() )
				{
					desc = (EntityDescriptor)enumerator.Current;
					// New descriptors are built rather than passing the policy's own objects to
					// the grid.
					associationDescriptors.Add( new EntityDescriptor( desc.EntityId, desc.EntityType, desc.EntityName, false) );
				}
			}
			// Visible is set only after Init, so the grid never shows stale rows.
			objectAssociationsGrid1_.Init(associationDescriptors.ToArray());
			objectAssociationsGrid1_.Visible = true;
		}

		/// <summary>
		/// Runs only from Localize, after Init_ has filled the saved time, so this step can
		/// override it.
		/// </summary>
		private void LocalizeSavedLabel_()
		{
			// A null Id marks a policy never saved, so the saved time is blanked.
			if ( ( policy_.Id == null ) && ( resourceMgr_ != null ) )
			{
				savedValueLabel_.Text = string.Empty;
				saveLabel_.Text = SResources.LocalizationUtils.GetString( resourceMgr_, "PolicyPropertyForm_propertyTab_saveLabel_NotSaved" );
			}
			else
				saveLabel_.Text = SResources.LocalizationUtils.GetString( resourceMgr_, "PolicyPropertyForm_propertyTab_saveLabel" );
		}

		/// <summary>
		/// The page's Tag holds the tab. Activation, wheel forwarding and Load naming all find the
		/// tab through the Tag.
		/// </summary>
		private void AddNewTab_( IPolicyPropertyTab tab )
		{
			QTabPage newPage = GenerateTab_();
			newPage.Tag = tab;
			newPage.Activated += new EventHandler( NewPageActivated_ );

			SetNewTabLayout_( newPage, tab.TabObject );
		}

		/// <summary>
		/// Pages without a Tag, meaning the properties page, get the base help topic. Tab pages
		/// show their own topic and are told they became active.
		/// </summary>
		private void NewPageActivated_( object sender, EventArgs e )
		{
			IPolicyPropertyTab tab = ( sender as QTabPage ).Tag as IPolicyPropertyTab;

			if ( tab == null )
			{
				helpButton_.HelpTopic = baseTabHelpTopic_;
				return;
			}

			helpButton_.HelpTopic = tab.HelpTopic;
			tab.Activated();
		}

		/// <summary>
		/// Passing components ties the layout to the form's container. The list keeps a reference
		/// to every per-tab layout. The content is centred with 20-pixel margins on all sides.
		/// </summary>
		private void SetNewTabLayout_( QTabPage newPage, Control tabObject )
		{
			BorderLayout borderLayout = new BorderLayout(components);
			newPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(borderLayout)).BeginInit();
			borderLayout.BottomMargin = 20;
			borderLayout.ContainerControl = newPage;
			borderLayout.HGap = 0;
			borderLayout.HorzFarMargin = 20;
			borderLayout.HorzNearMargin = 20;
			borderLayout.TopMargin = 20;
			borderLayout.VGap = 0;
			newPage.Controls.Add( tabObject );
			borderLayout.SetPosition(tabObject, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			newPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(borderLayout)).EndInit();
			// The form's own layout is resumed as well, so the new page is laid out straight away.
			this.ResumeLayout(false);

			tabLayouts_.Add( borderLayout );
		}

		/// <summary>
		/// The page joins the tab control before it is styled. The styling matches the designer's
		/// properties page: solid white LunaBlue background and borders on every side but the top.
		/// </summary>
		private QTabPage GenerateTab_()
		{
			QTabPage newPage = new QTabPage();
			propertyTab_.Controls.Add( newPage );
			
			newPage.Appearance.BackgroundStyle = QColorStyle.Solid;
			newPage.Appearance.ShowBorders = true;
			newPage.Appearance.ShowBorderTop = false;
			// Order 1 places added tabs after the properties page, which has order 0.
			newPage.ButtonOrder = 1;

			newPage.ColorScheme.TabPageBackground1.SetColor( "LunaBlue", System.Drawing.Color.White, false );
			newPage.ColorScheme.TabPageBackground2.SetColor( "LunaBlue", System.Drawing.Color.White, false );

			newPage.Size = new System.Drawing.Size(554, 350);
			// Each generated page forwards wheel events to its tab content through
			// page_MouseWheel_.
			newPage.MouseWheel += new MouseEventHandler( page_MouseWheel_ );

			return newPage;
		}

		/// <summary>
		/// The flag blocks re-entry while a forwarded wheel message is handled. wParam carries the
		/// delta in its high word, and lParam packs X low and Y high. Example: Delta 120 gives
		/// 120&lt;&lt;16 = 7864320; X 10, Y 20 gives 10 + 20*65536 = 1310730.
		/// </summary>
		private void page_MouseWheel_( object sender, MouseEventArgs e )
		{
			if ( inMouseWheel_ ) return;

			try
			{
				inMouseWheel_ = true;

				QTabPage qTabPage = sender as QTabPage;
				if ( qTabPage == null ) return;

				IPolicyPropertyTab tab = qTabPage.Tag as IPolicyPropertyTab;
				if ( tab == null ) return;

				// If the tab has no control or no window handle, there is nowhere to send the
				// message, so nothing is sent.
				if ( ( tab.TabObject == null ) || ( tab.TabObject.Handle == IntPtr.Zero ) ) return;

				// The handle is chosen before the message is sent. The inMouseWheel_ flag set
				// above stays set until the finally block runs.
				IntPtr handle = tab.TabObject.Handle;
				// The first child gets the message when it has a handle, otherwise the tab object
				// itself does.
				if ( ( tab.TabObject.Controls.Count > 0 ) && ( tab.TabObject.Controls[0].Handle != IntPtr.Zero ) )
					handle = tab.TabObject.Controls[0].Handle;

				Interop.SendMessage( handle, WM_MOUSEWHEEL,
					new IntPtr( e.Delta << 16 ), new IntPtr( e.X + ( e.Y << 16 ) ) );
			}
			finally
			{
				inMouseWheel_ = false;
			}
		}

		/// <summary>
		/// Equalises the OK and Cancel widths. It then resets help to the base topic, because the
		/// properties page is the active page at start.
		/// </summary>
		private void FormLoad_( object sender, EventArgs e )
		{
			LayoutXPButton.SetButtonsWidthToMax( btnOk_, btnCancel_ );

			helpButton_.HelpTopic = baseTabHelpTopic_;

			// Tabs are initialised on Load before their names are read, so TabName can depend on
			// Initialize. Pages without a Tag keep their localized text.
			foreach ( IPolicyPropertyTab tab in popertyTabs_ )
			{
				tab.Initialize();
			}

			// The loop covers every page, including the built-in one, which the null Tag check
			// skips.
			foreach ( QTabPage qTabPage in propertyTab_.Controls )
			{
				IPolicyPropertyTab tab = qTabPage.Tag as IPolicyPropertyTab;
				if ( tab != null ) 
					qTabPage.Text = tab.TabName;
			}
		}

		/// <summary>
		/// The snapshot goes back into the field and the context, and the context is pushed to
		/// every tab so none keeps references to the vetoed state.
		/// </summary>
		private void ResetPolicy_( DlpPolicy policy )
		{
			// The snapshot object itself becomes the working copy. A retried close then takes a
			// fresh snapshot from it.
			policy_ = policy;

			context_[PolicyPropertiesContextItems.DlpPolicy] = policy;
			foreach ( IPolicyPropertyTab tab in popertyTabs_ )
			{
				tab.Context = context_;
			}
		}
      
        /// <summary>
        /// Steps run in a fixed order: confirm, check the name, check it is unused, snapshot, tab
        /// veto, BeforeSaving veto, write fields, create, save the tabs, commit. Every early exit
        /// before the create sets e.Cancel, so the dialog stays open. Pressing Cancel skips all of
        /// it.
        /// </summary>
        private void FormClosing_(object sender, FormClosingEventArgs e)
        {
            // Only the Cancel button, or Escape through CancelButton, sets this result. OK runs
            // the whole save sequence.
            if (DialogResult.Cancel == DialogResult) return;

            // Example: "  Finance  " becomes "Finance". Only the trimmed name is confirmed,
            // validated and stored.
            string newName = policyNameValueTxtbox_.Text.Trim();
            // For existing policies the confirmation runs before any validation, so the user is
            // asked even when the name later turns out invalid.
            if (!ConfirmPolicyCommit_(newName, DlpPolicyUtils.IsNew(policy_)))
            {
                e.Cancel = true;
                return;
            }

            if (!policyManager_.IsValidPolicyName(newName))
            {
                MessageBox.Show(this,
                    SResources.LocalizationUtils.GetString(resourceMgr_, "PolicyPropertyForm_InvalidPolicyNameText"),
                    SResources.LocalizationUtils.GetString(resourceMgr_, "PolicyPropertyForm_InvalidPolicyNameTitle"),
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                e.Cancel = true;
                return;
            }

            bool isNewPolicy = DlpPolicyUtils.IsNew(policy_);
            // Uniqueness is checked only for new or renamed policies, so an existing policy
            // keeping its name is not counted as a clash with itself.
            if (isNewPolicy || (initialName_ != newName))
            {
                if (policyManager_.IsPolicyNameUsed(newName))
                {
                    MessageBox.Show(this,
                        SResources.LocalizationUtils.GetString(resourceMgr_, "PolicyPropertyForm_AlreadyUsedPolicyNameText"),
                        SResources.LocalizationUtils.GetString(resourceMgr_, "PolicyPropertyForm_AlreadyUsedPolicyNameTitle"),
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    e.Cancel = true;
                    return;
                }
            }

            // The snapshot is taken after the name checks and before any tab's BeforeSave runs, so
            // a veto can put back the policy as it was before the tabs touched it.
            DlpPolicy savedPolicy = (DlpPolicy)policy_.Copy(policy_.Id);

            foreach (IPolicyPropertyTab tab in popertyTabs_)
            {
                // The first tab that returns false stops the loop, and later tabs' BeforeSave
                // never runs. Changes made by earlier tabs are undone by the restore.
                if (!tab.BeforeSave())
                {
                    e.Cancel = true;
                    ResetPolicy_(savedPolicy);
                    return;
                }
            }

            if (this.FireBeforeSaving_())
            {
                e.Cancel = true;
                ResetPolicy_(savedPolicy);
                return;
            }

            // Name and description are written only after every veto has passed, so a cancelled
            // close leaves them untouched on policy_.
            policy_.Name = newName;
            policy_.Description = descLabel_.Description.Trim();
            try
            {
                // The grid's rows are authoritative. Any associations the tabs may have added to
                // policy_ are cleared here too.
                if (this.objectAssociationsGrid1_ != null)
                {
                    // Associations are replaced wholesale from the grid. A null Associations array
                    // leaves the policy with none.
                    this.policy_.ClearAssociations();
                    EntityDescriptor[] associations = this.objectAssociationsGrid1_.Associations;
                    if (associations != null)
                    {
                        foreach (var item in associations)
                        {
                            this.policy_.AddAssociation(item);
                        }
                    }
                }

                // Only new policies are stored here. Existing ones reach the store only through
                // CommitPolicy below.
                if (isNewPolicy)
                {
                    // CreatePolicy returns the stored policy, which replaces the working copy in
                    // both the field and the context.
                    policy_ = policyManager_.CreatePolicy(policy_, false);
                    context_[PolicyPropertiesContextItems.DlpPolicy] = policy_;
                }

            }
            catch (SOperationAbortedException exc)
            {
                // Name errors can be recovered from: the message uses the policy name, the dialog
                // stays open and the snapshot is restored.
                if (Errors.UNSAFE_POLICY_NAME == exc.Error || (Errors.UNSAFE_CHARACTERS_IN_POLICY_NAME == exc.Error) || (Errors.POLICY_WITH_THIS_NAME == exc.Error))
                {
                    MessageBoxUtils.ShowError(resourceMgr_, exc, policy_.Name);
                    e.Cancel = true;
                    ResetPolicy_(savedPolicy);
                    return;
                }
                else if (((int)Errors.CREATE_POLICY_FAIL == (int)exc.Error) || (Errors.PROCESS_UPDATE_POLICY_FAIL == exc.Error) || (Errors.POLICY_UPDATED == exc.Error))
                {
                    MessageBoxUtils.ShowError(resourceMgr_, exc, SResources.LocalizationUtils.GetString(resourceMgr_, "PolicyPropertyForm_SyncErrorParameter"));
                }
                throw;
            }
            

            // One tab reporting IsForceAllowed is enough to commit with force, because the flags
            // are ORed.
            bool forceAllowed = false;
            // This block runs after creation succeeded, so for a new policy a stored policy
            // already exists if anything below fails.
            try
            {
                foreach (IPolicyPropertyTab tab in popertyTabs_)
                {
                    forceAllowed |= tab.IsForceAllowed;
                    // Context is assigned again before Save so each tab sees the policy returned
                    // by CreatePolicy, not the pre-create copy.
                    tab.Context = context_;
                    tab.Save();
                }

                // The committed result replaces the working copy and the context entry. With no
                // cancel set, the dialog then closes with OK.
                policy_ = policyManager_.CommitPolicy(policy_, forceAllowed, true);
                context_[PolicyPropertiesContextItems.DlpPolicy] = policy_;

            }
            catch (SOperationAbortedException exc)
            {
                // Unlike the create step, POLICY_UPDATE_FAIL is also treated as recoverable here.
                // For a new policy, the policy just created is deleted and any deletion error is
                // ignored before the snapshot is restored.
                if (Errors.UNSAFE_POLICY_NAME == exc.Error || (Errors.UNSAFE_CHARACTERS_IN_POLICY_NAME == exc.Error) || (Errors.POLICY_WITH_THIS_NAME == exc.Error) || (Errors.POLICY_UPDATE_FAIL == exc.Error))
                {
                    MessageBoxUtils.ShowError(resourceMgr_, exc, policy_.Name);
                    e.Cancel = true;
                    if (isNewPolicy)
                    {
                        try
                        {
                            policyManager_.DeletePolicy(policy_);
                        }
                        catch
                        {
                        }
                    }
                    ResetPolicy_(savedPolicy);
                    return;
                }
                else if (((int)Errors.CREATE_POLICY_FAIL == (int)exc.Error) || (Errors.PROCESS_UPDATE_POLICY_FAIL == exc.Error) || (Errors.POLICY_UPDATED == exc.Error))
                {
                    MessageBoxUtils.ShowError(resourceMgr_, exc, SResources.LocalizationUtils.GetString(resourceMgr_, "PolicyPropertyForm_SyncErrorParameter"));
                    // When a first commit fails with a sync error, the policy created above is
                    // deleted and any error from that is swallowed. The return leaves e.Cancel
                    // false, so the dialog still closes.
                    if (isNewPolicy)
                    {
                        try
                        {
                            policyManager_.DeletePolicy(policy_);
                        }
                        catch
                        {
                        }
                    }
                    return;
                }
                // Error codes outside both groups rethrow after the created policy has been left
                // in place.
                throw;
            }

        }

		/// <summary>
		/// New policies skip the question. For existing ones, any answer but Yes cancels the close.
		/// </summary>
		private bool ConfirmPolicyCommit_( string policyNameToCheck, bool newPolicy )
		{
			if ( newPolicy ) return true;

			return ( DialogResult.Yes == MessageBoxUtils.ShowYesNoQuestion( this,
				SResources.LocalizationUtils.GetString( resourceMgr_, Strings.PolicyPropertyForm_ConfirmPolicyChangesText, policyNameToCheck ),
				SResources.LocalizationUtils.GetString( resourceMgr_, Strings.PolicyPropertyForm_ConfirmPolicyChangesTitle, policyNameToCheck )
			) );
		}

		/// <summary>
		/// Called from Localize and after the override dialog. The label always follows the flag's
		/// current value.
		/// </summary>
		private void LocalizePolicyOverride_(bool noOverride)
		{
			// Antivirus policies show no override text and no change link.
			if (PolicyCategory.Antivirus == category_)
			{
				lblOverrideDesc_.Text = string.Empty;
				this.linkChangePolicyOverride_.Text = string.Empty;
				return;
			}

			if ( noOverride )
			{
				lblOverrideDesc_.Text = SResources.LocalizationUtils.GetString( resourceMgr_, Strings.PolicyPropertyForm_propertyTab_CannotOverrideDesc );
			}
			else
			{
				lblOverrideDesc_.Text = SResources.LocalizationUtils.GetString( resourceMgr_, Strings.PolicyPropertyForm_propertyTab_AllowOverrideDesc );
			}
		}

		/// <summary>
		/// The dialog opens on the current flag (NoOverride true means Disallow). On OK the choice
		/// maps back the same way.
		/// </summary>
		private void linkChangePolicyOverride_LinkClicked_(object sender, LinkLabelLinkClickedEventArgs e)
		{
            PolicyOverideDialog changePolicyOverrideDlg = new PolicyOverideDialog();
			changePolicyOverrideDlg.Init( resourceMgr_, ( policy_.NoOverride ) ? 
					PolicyOverideDialog.PolicyOverrideSetttings.Disallow : PolicyOverideDialog.PolicyOverrideSetttings.Allow );

			if ( changePolicyOverrideDlg.ShowDialog() == DialogResult.OK )
			{
				// Only the working copy changes here; nothing is stored until the dialog commits.
				policy_.NoOverride = ( changePolicyOverrideDlg.SelectedOption == PolicyOverideDialog.PolicyOverrideSetttings.Disallow );
				LocalizePolicyOverride_( policy_.NoOverride );
			}
		}

		/// <summary>
		/// This handler also runs when Init_ fills the text box, so the OK state matches the loaded
		/// name from the start.
		/// </summary>
		private void policyNameValueTxtbox_TextChanged_(object sender, EventArgs e)
		{
			// Whitespace-only names keep OK disabled. FormClosing trims again before validating.
			btnOk_.Enabled = ( policyNameValueTxtbox_.Text.Trim().Length > 0);
		}

		/// <summary>
		/// Example: with defaultOptions_ set to Computer and All passed in, policy_.Options becomes
		/// Computer, the link is blanked and the computers text is shown.
		/// </summary>
		private void LocalizePolicyAppliesTo_( PolicyOptions options )
		{
            // A non-None default fixes the scope: it overwrites the policy's options and blanks
            // the change link, whatever value was passed in.
            if (this.defaultOptions_ != PolicyOptions.None)
            {
                this.linkChangeUserComputers_.Text = string.Empty;
                this.policy_.Options = this.defaultOptions_;
                options = this.defaultOptions_;
            }

			switch (options)
			{
				// None and All show the same text. Other values leave the label unchanged.
				case PolicyOptions.None:
					lblComputersAndUsers_.Text =  SResources.LocalizationUtils.GetString(resourceMgr_, Strings.PolicyPropertyForm_propertyTab_PolicyAppliesToUsersAndComputersText);
					break;

				case PolicyOptions.Computer:
					lblComputersAndUsers_.Text =  SResources.LocalizationUtils.GetString(resourceMgr_, Strings.PolicyPropertyForm_propertyTab_PolicyAppliesToComputersText);
					break;

				case PolicyOptions.User:
					lblComputersAndUsers_.Text =  SResources.LocalizationUtils.GetString(resourceMgr_, Strings.PolicyPropertyForm_propertyTab_PolicyAppliesToUsersText);
					break;

				case PolicyOptions.All:
					lblComputersAndUsers_.Text = SResources.LocalizationUtils.GetString(resourceMgr_, Strings.PolicyPropertyForm_propertyTab_PolicyAppliesToUsersAndComputersText);
					break;
			}
		}

		/// <summary>
		/// The dialog starts from the policy's current scope. On OK the choice overwrites
		/// policy_.Options and refreshes the label. When a default scope is forced, the link text
		/// is blank.
		/// </summary>
		private void linkChangeUserComputers_LinkClicked_(object sender, LinkLabelLinkClickedEventArgs e)
		{
            PolicyOptionsDialog changePolicyOverrideDlg = new PolicyOptionsDialog();
			changePolicyOverrideDlg.Localize( resourceMgr_ );
			changePolicyOverrideDlg.ApplyTo = policy_.Options;

			if ( changePolicyOverrideDlg.ShowDialog() == DialogResult.OK )
			{
				policy_.Options = changePolicyOverrideDlg.ApplyTo;
				LocalizePolicyAppliesTo_( policy_.Options );
			}
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container holds the designer layouts and every BorderLayout made in
            // SetNewTabLayout_, so disposing it disposes those too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PolicyPropertyForm));
            this.mainGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.bottomPanel_ = new System.Windows.Forms.Panel();
            this.pnlPlaceHolder1_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.helpButton_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.btnCancel_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnOk_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.propertyTab_ = new Qios.DevSuite.Components.QTabControl();
            this.policyPropertiesPage_ = new Qios.DevSuite.Components.QTabPage();
            this.panelProperties_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.linkChangePolicyOverride_ = new System.Windows.Forms.LinkLabel();
            this.linkChangeUserComputers_ = new System.Windows.Forms.LinkLabel();
            this.lblOverrideDesc_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblComputersAndUsers_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.objectAssociationsGrid1_ = new Caltavex.UI.Common.Controls.Basic.ObjectAssociationsGrid();
            this.descLabel_ = new Caltavex.UI.Common.Controls.Basic.DescriptionLabel();
            this.policyNameValueTxtbox_ = new System.Windows.Forms.TextBox();
            this.policyNameLabel_ = new System.Windows.Forms.Label();
            this.placeHolderPanel_ = new System.Windows.Forms.Panel();
            this.bottomInfoPanel_ = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.savedValueLabel_ = new System.Windows.Forms.Label();
            this.revValueLabel_ = new System.Windows.Forms.Label();
            this.saveLabel_ = new System.Windows.Forms.Label();
            this.revLabel_ = new System.Windows.Forms.Label();
            this.bottomGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.policyPropertiesGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.bottomInfoPanelGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gridPanelPolicyProperties_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).BeginInit();
            this.bottomPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.propertyTab_)).BeginInit();
            this.propertyTab_.SuspendLayout();
            this.policyPropertiesPage_.SuspendLayout();
            this.panelProperties_.SuspendLayout();
            this.bottomInfoPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bottomGridBagLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.policyPropertiesGridBagLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bottomInfoPanelGridBagLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridPanelPolicyProperties_)).BeginInit();
            this.SuspendLayout();
            // 
            // mainGridBagLayout_
            // 
            this.mainGridBagLayout_.BottomMargin = 5;
            this.mainGridBagLayout_.ContainerControl = this;
            this.mainGridBagLayout_.HorzFarMargin = 20;
            this.mainGridBagLayout_.HorzNearMargin = 20;
            this.mainGridBagLayout_.TopMargin = 10;
            this.mainGridBagLayout_.SetConstraints(this.bottomPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.bottomPanel_.Controls.Add(this.pnlPlaceHolder1_);
            this.bottomPanel_.Controls.Add(this.helpButton_);
            this.bottomPanel_.Controls.Add(this.btnCancel_);
            this.bottomPanel_.Controls.Add(this.btnOk_);
            this.bottomPanel_.Location = new System.Drawing.Point(20, 422);
            this.mainGridBagLayout_.SetMinimumSize(this.bottomPanel_, new System.Drawing.Size(406, 40));
            this.bottomPanel_.Name = "_bottomPanel";
            this.mainGridBagLayout_.SetPreferredSize(this.bottomPanel_, new System.Drawing.Size(406, 40));
            this.bottomPanel_.Size = new System.Drawing.Size(712, 40);
            this.bottomPanel_.TabIndex = 1;
            // 
            // pnlPlaceHolder1_
            // 
            this.bottomGridBagLayout_.SetConstraints(this.pnlPlaceHolder1_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlPlaceHolder1_.Location = new System.Drawing.Point(246, 12);
            this.pnlPlaceHolder1_.Name = "_pnlPlaceHolder1";
            this.pnlPlaceHolder1_.PreferredSize = new System.Drawing.Size(72, 16);
            this.pnlPlaceHolder1_.Size = new System.Drawing.Size(72, 16);
            this.pnlPlaceHolder1_.TabIndex = 7;
            // 
            // helpButton_
            // 
            this.bottomGridBagLayout_.SetConstraints(this.helpButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.helpButton_.Disable = ((System.Drawing.Image)(resources.GetObject("_helpButton.Disable")));
            this.helpButton_.HelpTopic = "HelpTopics_General_Base";
            this.helpButton_.Location = new System.Drawing.Point(0, 7);
            this.helpButton_.MouseOver = ((System.Drawing.Image)(resources.GetObject("_helpButton.MouseOver")));
            this.helpButton_.Name = "_helpButton";
            this.helpButton_.Normal = ((System.Drawing.Image)(resources.GetObject("_helpButton.Normal")));
            this.helpButton_.Pressed = false;
            this.helpButton_.Selected = ((System.Drawing.Image)(resources.GetObject("_helpButton.Selected")));
            this.helpButton_.Size = new System.Drawing.Size(26, 26);
            this.helpButton_.TabIndex = 6;
            // 
            // btnCancel_
            // 
            this.btnCancel_.AutoSize = true;
            this.bottomGridBagLayout_.SetConstraints(this.btnCancel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnCancel_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel_.HGap = 15;
            this.btnCancel_.Location = new System.Drawing.Point(617, 8);
            this.btnCancel_.Name = "_btnCancel";
            this.btnCancel_.Size = new System.Drawing.Size(95, 23);
            this.btnCancel_.TabIndex = 5;
            this.btnCancel_.Text = "_btnCancel";
            this.btnCancel_.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            // 
            // btnOk_
            // 
            this.btnOk_.AutoSize = true;
            this.bottomGridBagLayout_.SetConstraints(this.btnOk_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.btnOk_.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk_.HGap = 15;
            this.btnOk_.Location = new System.Drawing.Point(539, 8);
            this.btnOk_.Name = "_btnOk";
            this.btnOk_.Size = new System.Drawing.Size(73, 23);
            this.btnOk_.TabIndex = 4;
            this.btnOk_.Text = "_btnOk";
            this.btnOk_.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            // 
            // propertyTab_
            // 
            this.propertyTab_.ActiveTabPage = this.policyPropertiesPage_;
            this.propertyTab_.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Solid;
            this.propertyTab_.Appearance.ShowBorderBottom = false;
            this.propertyTab_.Appearance.ShowBorderLeft = false;
            this.propertyTab_.Appearance.ShowBorderRight = false;
            this.propertyTab_.Appearance.ShowBorders = false;
            this.propertyTab_.Appearance.ShowBorderTop = false;
            this.propertyTab_.ColorScheme.CurrentTheme = "LunaBlue";
            this.propertyTab_.ColorScheme.InheritCurrentThemeFromGlobal = false;
            this.propertyTab_.ColorScheme.TabButtonActiveBackground1.SetColor("LunaBlue", System.Drawing.Color.White, false);
            this.propertyTab_.ColorScheme.TabButtonActiveBackground2.SetColor("LunaBlue", System.Drawing.Color.White, false);
            this.propertyTab_.ColorScheme.TabButtonActiveBorder.SetColor("LunaBlue", System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(157)))), ((int)(((byte)(169))))), false);
            this.propertyTab_.ColorScheme.TabButtonHotBackground1.SetColor("LunaBlue", System.Drawing.Color.White, false);
            this.propertyTab_.ColorScheme.TabButtonHotBackground2.SetColor("LunaBlue", System.Drawing.Color.White, false);
            this.propertyTab_.ColorScheme.TabControlBackground1.SetColor("LunaBlue", System.Drawing.Color.Transparent, false);
            this.propertyTab_.ColorScheme.TabControlBackground2.SetColor("LunaBlue", System.Drawing.Color.Transparent, false);
            this.propertyTab_.ColorScheme.TabStripBorder.SetColor("LunaBlue", System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(157)))), ((int)(((byte)(169))))), false);
            this.mainGridBagLayout_.SetConstraints(this.propertyTab_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.propertyTab_.Controls.Add(this.policyPropertiesPage_);
            this.propertyTab_.Location = new System.Drawing.Point(20, 10);
            this.mainGridBagLayout_.SetMinimumSize(this.propertyTab_, new System.Drawing.Size(554, 359));
            this.propertyTab_.Name = "_propertyTab";
            this.propertyTab_.PersistGuid = new System.Guid("6247d26c-c323-46ce-8107-0ef3977c04c8");
			this.mainGridBagLayout_.SetPreferredSize(this.propertyTab_, new System.Drawing.Size(554, 359));
            this.propertyTab_.Size = new System.Drawing.Size(712, 412);
            this.propertyTab_.TabIndex = 2;
            this.propertyTab_.TabStripBottomConfiguration.ButtonConfiguration.Appearance.BorderWidth = 0;
            this.propertyTab_.TabStripLeftConfiguration.NavigationButtonHotAppearance.BorderWidth = 0;
            this.propertyTab_.TabStripTopConfiguration.Appearance.Shape = new Qios.DevSuite.Components.QShape(Qios.DevSuite.Components.QBaseShapeType.HorizontalArrow);
            this.propertyTab_.TabStripTopConfiguration.NavigationAreaAppearance.BorderWidth = 0;
            this.propertyTab_.TabStripTopConfiguration.NavigationButtonHotAppearance.BorderWidth = 0;
            this.propertyTab_.TabStripTopConfiguration.NavigationButtonHotAppearance.ShowBorderBottom = false;
            this.propertyTab_.TabStripTopConfiguration.NavigationButtonHotAppearance.ShowBorderLeft = false;
            this.propertyTab_.TabStripTopConfiguration.NavigationButtonHotAppearance.ShowBorderRight = false;
            this.propertyTab_.TabStripTopConfiguration.NavigationButtonHotAppearance.ShowBorders = false;
            this.propertyTab_.TabStripTopConfiguration.NavigationButtonHotAppearance.ShowBorderTop = false;
            this.propertyTab_.Text = "qTabControl1";
            // 
            // policyPropertiesPage_
            // 
            this.policyPropertiesPage_.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Solid;
            this.policyPropertiesPage_.Appearance.ShowBorders = true;
            this.policyPropertiesPage_.Appearance.ShowBorderTop = false;
            this.policyPropertiesPage_.ButtonOrder = 0;
            this.policyPropertiesPage_.ColorScheme.TabPageBackground1.SetColor("LunaBlue", System.Drawing.Color.White, false);
            this.policyPropertiesPage_.ColorScheme.TabPageBackground2.SetColor("LunaBlue", System.Drawing.Color.White, false);
            this.policyPropertiesPage_.Controls.Add(this.panelProperties_);
            this.policyPropertiesPage_.Controls.Add(this.objectAssociationsGrid1_);
            this.policyPropertiesPage_.Controls.Add(this.descLabel_);
            this.policyPropertiesPage_.Controls.Add(this.policyNameValueTxtbox_);
            this.policyPropertiesPage_.Controls.Add(this.policyNameLabel_);
            this.policyPropertiesPage_.Controls.Add(this.placeHolderPanel_);
            this.policyPropertiesPage_.Controls.Add(this.bottomInfoPanel_);
            this.policyPropertiesPage_.Location = new System.Drawing.Point(0, 27);
            this.policyPropertiesPage_.Name = "_policyPropertiesPage";
            this.policyPropertiesPage_.PersistGuid = new System.Guid("e73c0e55-1f47-4067-b6ad-0d221a5ccd50");
            this.policyPropertiesPage_.Size = new System.Drawing.Size(712, 385);
            this.policyPropertiesPage_.Text = "_policyPropertiesPage";
            // 
            // panelProperties_
            // 
            this.policyPropertiesGridBagLayout_.SetConstraints(this.panelProperties_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 2, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.X, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panelProperties_.Controls.Add(this.panel2);
            this.panelProperties_.Controls.Add(this.linkChangePolicyOverride_);
            this.panelProperties_.Controls.Add(this.linkChangeUserComputers_);
            this.panelProperties_.Controls.Add(this.lblOverrideDesc_);
            this.panelProperties_.Controls.Add(this.lblComputersAndUsers_);
            this.panelProperties_.Location = new System.Drawing.Point(20, 149);
            this.policyPropertiesGridBagLayout_.SetMinimumSize(this.panelProperties_, new System.Drawing.Size(670, 50));
            this.panelProperties_.Name = "_panelProperties";
            this.panelProperties_.PreferredSize = new System.Drawing.Size(670, 50);
            this.policyPropertiesGridBagLayout_.SetPreferredSize(this.panelProperties_, new System.Drawing.Size(670, 50));
            this.panelProperties_.Size = new System.Drawing.Size(670, 50);
            this.panelProperties_.TabIndex = 7;
            // 
            // panel2
            // 
            this.gridPanelPolicyProperties_.SetConstraints(this.panel2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 2, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel2.Location = new System.Drawing.Point(348, 7);
            this.gridPanelPolicyProperties_.SetMinimumSize(this.panel2, new System.Drawing.Size(322, 36));
            this.panel2.Name = "panel2";
            this.gridPanelPolicyProperties_.SetPreferredSize(this.panel2, new System.Drawing.Size(322, 36));
            this.panel2.Size = new System.Drawing.Size(322, 36);
            this.panel2.TabIndex = 4;
            // 
            // linkChangePolicyOverride_
            // 
            this.linkChangePolicyOverride_.AutoSize = true;
            this.gridPanelPolicyProperties_.SetConstraints(this.linkChangePolicyOverride_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.linkChangePolicyOverride_.Location = new System.Drawing.Point(306, 7);
            this.linkChangePolicyOverride_.Name = "_linkChangePolicyOverride";
            this.linkChangePolicyOverride_.Size = new System.Drawing.Size(42, 13);
            this.linkChangePolicyOverride_.TabIndex = 3;
            this.linkChangePolicyOverride_.TabStop = true;
            this.linkChangePolicyOverride_.Text = "change";
            this.linkChangePolicyOverride_.Visible = false;
            this.linkChangePolicyOverride_.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkChangePolicyOverride_LinkClicked_);
            // 
            // linkChangeUserComputers_
            // 
            this.linkChangeUserComputers_.AutoSize = true;
            this.gridPanelPolicyProperties_.SetConstraints(this.linkChangeUserComputers_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.linkChangeUserComputers_.Location = new System.Drawing.Point(306, 25);
            this.linkChangeUserComputers_.Name = "_linkChangeUserComputers";
            this.linkChangeUserComputers_.Size = new System.Drawing.Size(42, 13);
            this.linkChangeUserComputers_.TabIndex = 2;
            this.linkChangeUserComputers_.TabStop = true;
            this.linkChangeUserComputers_.Text = "change";
            this.linkChangeUserComputers_.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkChangeUserComputers_LinkClicked_);
            // 
            // lblOverrideDesc_
            // 
            this.lblOverrideDesc_.AutoSize = true;
            this.gridPanelPolicyProperties_.SetConstraints(this.lblOverrideDesc_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.lblOverrideDesc_.Location = new System.Drawing.Point(0, 7);
            this.lblOverrideDesc_.Name = "_lblOverrideDesc";
            this.lblOverrideDesc_.Size = new System.Drawing.Size(268, 13);
            this.lblOverrideDesc_.TabIndex = 1;
            this.lblOverrideDesc_.Text = "This policy can be overridden by other security policies";
            this.lblOverrideDesc_.Visible = false;
            // 
            // lblComputersAndUsers_
            // 
            this.lblComputersAndUsers_.AutoSize = true;
            this.gridPanelPolicyProperties_.SetConstraints(this.lblComputersAndUsers_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.lblComputersAndUsers_.Location = new System.Drawing.Point(0, 25);
            this.lblComputersAndUsers_.Name = "_lblComputersAndUsers";
            this.lblComputersAndUsers_.Size = new System.Drawing.Size(306, 13);
            this.lblComputersAndUsers_.TabIndex = 0;
            this.lblComputersAndUsers_.Text = "This policy can be applied to both user and computers(default)";
            // 
            // objectAssociationsGrid1_
            // 
            this.objectAssociationsGrid1_.AvailableFilters = Caltavex.Common.Domain.DirectoryObject.ObjectType.User;
            this.policyPropertiesGridBagLayout_.SetConstraints(this.objectAssociationsGrid1_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.X, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 2, 2), 0, 0, false));
            this.objectAssociationsGrid1_.Filtered = false;
            this.objectAssociationsGrid1_.GetDirectoryObjectsImpl = null;
            this.objectAssociationsGrid1_.Location = new System.Drawing.Point(20, 199);
            this.policyPropertiesGridBagLayout_.SetMinimumSize(this.objectAssociationsGrid1_, new System.Drawing.Size(512, 174));
            this.objectAssociationsGrid1_.Name = "_objectAssociationsGrid1";
            this.objectAssociationsGrid1_.OpenSelectObjectFormHandler = null;
            this.policyPropertiesGridBagLayout_.SetPreferredSize(this.objectAssociationsGrid1_, new System.Drawing.Size(512, 174));
            this.objectAssociationsGrid1_.Size = new System.Drawing.Size(668, 174);
            this.objectAssociationsGrid1_.TabIndex = 5;
            // 
            // descLabel_
            // 
            this.descLabel_.AutoSize = true;
            this.descLabel_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.policyPropertiesGridBagLayout_.SetConstraints(this.descLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 2, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.X, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.descLabel_.Description = "Description";
            this.descLabel_.Location = new System.Drawing.Point(20, 40);
            this.descLabel_.Margin = new System.Windows.Forms.Padding(0);
            this.policyPropertiesGridBagLayout_.SetMinimumSize(this.descLabel_, new System.Drawing.Size(67, 48));
            this.descLabel_.Name = "_descLabel";
            this.policyPropertiesGridBagLayout_.SetPreferredSize(this.descLabel_, new System.Drawing.Size(67, 48));
            this.descLabel_.Size = new System.Drawing.Size(673, 51);
            this.descLabel_.TabIndex = 4;
            // 
            // policyNameValueTxtbox_
            // 
            this.policyNameValueTxtbox_.BackColor = System.Drawing.Color.White;
            this.policyNameValueTxtbox_.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.policyPropertiesGridBagLayout_.SetConstraints(this.policyNameValueTxtbox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.X, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 10), 0, 0, false));
            this.policyNameValueTxtbox_.Location = new System.Drawing.Point(126, 9);
            this.policyPropertiesGridBagLayout_.SetMinimumSize(this.policyNameValueTxtbox_, new System.Drawing.Size(406, 21));
            this.policyNameValueTxtbox_.Name = "_policyNameValueTxtbox";
            this.policyPropertiesGridBagLayout_.SetPreferredSize(this.policyNameValueTxtbox_, new System.Drawing.Size(406, 21));
            this.policyNameValueTxtbox_.Size = new System.Drawing.Size(564, 21);
            this.policyNameValueTxtbox_.TabIndex = 3;
            this.policyNameValueTxtbox_.TextChanged += new System.EventHandler(this.policyNameValueTxtbox_TextChanged_);
            // 
            // policyNameLabel_
            // 
            this.policyNameLabel_.AutoSize = true;
            this.policyPropertiesGridBagLayout_.SetConstraints(this.policyNameLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.policyNameLabel_.Location = new System.Drawing.Point(20, 13);
            this.policyNameLabel_.Name = "_policyNameLabel";
            this.policyNameLabel_.Size = new System.Drawing.Size(96, 13);
            this.policyNameLabel_.TabIndex = 2;
            this.policyNameLabel_.Text = "_policyNameLabel:";
            this.policyNameLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // placeHolderPanel_
            // 
            this.policyPropertiesGridBagLayout_.SetConstraints(this.placeHolderPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 2, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.placeHolderPanel_.Location = new System.Drawing.Point(0, 0);
            this.placeHolderPanel_.Name = "_placeHolderPanel";
            this.placeHolderPanel_.Size = new System.Drawing.Size(0, 0);
            this.placeHolderPanel_.TabIndex = 1;
            // 
            // bottomInfoPanel_
            // 
            this.policyPropertiesGridBagLayout_.SetConstraints(this.bottomInfoPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.X, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.bottomInfoPanel_.Controls.Add(this.panel1);
            this.bottomInfoPanel_.Controls.Add(this.savedValueLabel_);
            this.bottomInfoPanel_.Controls.Add(this.revValueLabel_);
            this.bottomInfoPanel_.Controls.Add(this.saveLabel_);
            this.bottomInfoPanel_.Controls.Add(this.revLabel_);
            this.bottomInfoPanel_.Location = new System.Drawing.Point(20, 98);
            this.policyPropertiesGridBagLayout_.SetMinimumSize(this.bottomInfoPanel_, new System.Drawing.Size(512, 51));
            this.bottomInfoPanel_.Name = "_bottomInfoPanel";
            this.policyPropertiesGridBagLayout_.SetPreferredSize(this.bottomInfoPanel_, new System.Drawing.Size(512, 51));
            this.bottomInfoPanel_.Size = new System.Drawing.Size(670, 51);
            this.bottomInfoPanel_.TabIndex = 1;
            // 
            // panel1
            // 
            this.bottomInfoPanelGridBagLayout_.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 5, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel1.Location = new System.Drawing.Point(301, 26);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(67, 11);
            this.panel1.TabIndex = 2;
            // 
            // savedValueLabel_
            // 
            this.savedValueLabel_.AutoSize = true;
            this.bottomInfoPanelGridBagLayout_.SetConstraints(this.savedValueLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.savedValueLabel_.Location = new System.Drawing.Point(166, 0);
            this.savedValueLabel_.Name = "_savedValueLabel";
            this.savedValueLabel_.Size = new System.Drawing.Size(35, 13);
            this.savedValueLabel_.TabIndex = 1;
            this.savedValueLabel_.Text = "label1";
            this.savedValueLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // revValueLabel_
            // 
            this.revValueLabel_.AutoSize = true;
            this.revValueLabel_.BackColor = System.Drawing.Color.White;
            this.bottomInfoPanelGridBagLayout_.SetConstraints(this.revValueLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 15, 0), 0, 0, false));
            this.revValueLabel_.Location = new System.Drawing.Point(68, 0);
            this.revValueLabel_.Name = "_revValueLabel";
            this.revValueLabel_.Size = new System.Drawing.Size(13, 13);
            this.revValueLabel_.TabIndex = 0;
            this.revValueLabel_.Text = "0";
            this.revValueLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // saveLabel_
            // 
            this.saveLabel_.AutoSize = true;
            this.saveLabel_.BackColor = System.Drawing.Color.White;
            this.bottomInfoPanelGridBagLayout_.SetConstraints(this.saveLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.saveLabel_.Location = new System.Drawing.Point(96, 0);
            this.saveLabel_.Name = "_saveLabel";
            this.saveLabel_.Size = new System.Drawing.Size(65, 13);
            this.saveLabel_.TabIndex = 0;
            this.saveLabel_.Text = "_saveLabel:";
            this.saveLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // revLabel_
            // 
            this.revLabel_.AutoSize = true;
            this.revLabel_.BackColor = System.Drawing.Color.White;
            this.bottomInfoPanelGridBagLayout_.SetConstraints(this.revLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.revLabel_.Location = new System.Drawing.Point(5, 0);
            this.revLabel_.Name = "_revLabel";
            this.revLabel_.Size = new System.Drawing.Size(58, 13);
            this.revLabel_.TabIndex = 0;
            this.revLabel_.Text = "_revLabel:";
            this.revLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // bottomGridBagLayout_
            // 
            this.bottomGridBagLayout_.BottomMargin = 5;
            this.bottomGridBagLayout_.ContainerControl = this.bottomPanel_;
            this.bottomGridBagLayout_.TopMargin = 5;
            // 
            // policyPropertiesGridBagLayout_
            // 
            this.policyPropertiesGridBagLayout_.BottomMargin = 20;
            this.policyPropertiesGridBagLayout_.ContainerControl = this.policyPropertiesPage_;
            this.policyPropertiesGridBagLayout_.HorzFarMargin = 20;
            this.policyPropertiesGridBagLayout_.HorzNearMargin = 20;
            this.policyPropertiesGridBagLayout_.TopMargin = 20;
            // 
            // bottomInfoPanelGridBagLayout_
            // 
            this.bottomInfoPanelGridBagLayout_.ContainerControl = this.bottomInfoPanel_;
            this.bottomInfoPanelGridBagLayout_.HorzFarMargin = 5;
            this.bottomInfoPanelGridBagLayout_.HorzNearMargin = 5;
            this.gridPanelPolicyProperties_.ContainerControl = this.panelProperties_;
            // 
            // PolicyPropertyForm
            // 
            this.AcceptButton = this.btnOk_;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel_;
            this.ClientSize = new System.Drawing.Size(752, 467);
            this.Controls.Add(this.propertyTab_);
            this.Controls.Add(this.bottomPanel_);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PolicyPropertyForm";
            this.ShowInTaskbar = false;
            this.Text = "PolicyPropertyForm";
            this.Load += new System.EventHandler(this.FormLoad_);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormClosing_);
            ((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).EndInit();
            this.bottomPanel_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.propertyTab_)).EndInit();
            this.propertyTab_.ResumeLayout(false);
            this.policyPropertiesPage_.ResumeLayout(false);
            this.policyPropertiesPage_.PerformLayout();
            this.panelProperties_.ResumeLayout(false);
            this.panelProperties_.PerformLayout();
            this.bottomInfoPanel_.ResumeLayout(false);
            this.bottomInfoPanel_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bottomGridBagLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.policyPropertiesGridBagLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bottomInfoPanelGridBagLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridPanelPolicyProperties_)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
	}
}
