/*
 * Builds the settings-policy tab where an administrator picks, for each client event, what action
 * the policy takes, and sees the alert destinations that apply to the global policy or to one
 * specific policy. SpecificPolicyAvailable_ from the base class chooses between the two modes.
 * Initialize localizes the controls, OnLoad sets the mode and wires the handlers, and
 * LoadSettingsPolicyCore fills the grid and the destination text. Grid edits are written straight
 * into the global or specific SettingsPolicyBody. eventActionManager_ is shared state: the
 * destinations dialog and the administration handler replace it, and both the destination list and
 * Save read it.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Resources;

using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Caltavex.Utils.Licensing;

using Caltavex.UI.Common.Controls;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Features;

using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;
using HelpTopics = Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.HelpTopics;
using Caltavex.Protector.Admin.App;
using Caltavex.Protector.Admin.App.UI.Administration;
using Caltavex.Protector.Admin.App.UI.Controls;

using Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy
{
	/// <summary>
	/// Relies on base-class members policy_, resourceManager_, globalSettingsPolicyBody_,
	/// specificSettingsPolicyBody_ and SpecificPolicyAvailable_ being ready before Initialize and
	/// before a policy is loaded.
	/// </summary>
	public class AlertsSettingsTab : BaseClientSettingsTab
	{
		private ISettingsManager settingsManager_;

		/// <summary>
		/// Starts as the settings manager's instance, and is later swapped for the dialog's manager
		/// or a rebuilt one, so code must read the field each time rather than keep a copy.
		/// </summary>
		private EventActionManager eventActionManager_;

		private IServiceRegistry serviceReg_;

		/// <summary>
		/// Decides which feature-dependent event rows InitCheckBoxes_ adds.
		/// </summary>
		private ILicensingInfo licensingInfo_;

		/// <summary>
		/// Turns event ids into row display names, using the culture current when the tab is
		/// constructed.
		/// </summary>
		private EventLocalizer eventLocalizer_;

		private System.ComponentModel.IContainer components;
		
		private Panel contentsPanel_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout contentsPanelLayout_;
		private LogAlertGridControl logAlertGridControl_;
		private GlobalSpecificSettingsControl logAlertGridContainer_;
		private GlobalSpecificSettingsControl alertDestinationsContainer_;
		/// <summary>
		/// A 1x1 panel in layout row 2 with vertical weight 1 while both containers have weight 0,
		/// so spare height goes to it and the two containers stay packed at the top.
		/// </summary>
		private LayoutPanel pushUpPanelOfHorror_;

		private Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls.AlertDestinationsControl alertDestinationsControl_;

		/// <summary>
		/// Resource keys looked up through LocalizationUtils with resourceManager_.
		/// </summary>
		private abstract class Strings
		{
			public const string TAB_NAME_KEY = "SettingPolicyEditorForm_Tabs_AlertsSettingsTabName";
			public const string CLIENT_MISSING_LOGS = "SettingPolicyEditorForm_Tabs_AlertsSettingsTab_ClientMissingLogsLbl";
			public const string ADDITIONAL_EVENTS_LABEL = "SettingPolicyEditorForm_Tabs_AlertsSettingsTab_additionalTopLbl";
			public const string EVENTS_LABEL = "SettingPolicyEditorForm_Tabs_AlertsSettingsTab_additionalEventHeaderLbl";
			public const string ALERT_DESTINATIONS_LABEL = "SettingPolicyEditorForm_Tabs_AlertsSettingsTab_destinationEventHeaderLbl";

			public const string ChangeAlertDestination_Caption = "ChangeAlertDestination_Caption";
			public const string ChangeAlertDestination_Text = "ChangeAlertDestination_Text";

		    public const string CLIENT_MACHINE_BLOCKED = "SettingPolicyEditorForm_Tabs_AlertsSettingsTab_ClientMachineBlockedLbl";

		    public const string HDEncryptionInitialized = "SettingPolicyEditorForm_Tabs_AlertsSettingsTab_HDEncryptionInitializedLbl";
		    public const string HDEncryptionRemoved = "SettingPolicyEditorForm_Tabs_AlertsSettingsTab_HDEncryptionRemovedLbl";
		}

		/// <summary>
		/// Used as the policy key whenever policy_.Id is null, so the client event actions of an
		/// unsaved policy are stored and matched under this one id.
		/// </summary>
		private string DEFAULT_POLICY_ID = "__NEW_POLICY_ID__";

		public AlertsSettingsTab()
		{
			InitializeComponent();

			// Double-buffered user painting reduces flicker while the tab scrolls or resizes.
			SetStyle(System.Windows.Forms.ControlStyles.UserPaint | 
				System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | 
				System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer,
				true);
			
			UpdateStyles();
			
			// Services are resolved only at run time, so in the designer these fields stay null
			// and the handlers that use them must not run there.
			if (!this.DesignMode)
			{
				this.serviceReg_ = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
				this.settingsManager_ = serviceReg_.GetService<ISettingsManager>("SettingsManager");
				this.licensingInfo_ = serviceReg_.GetService<ILicensingInfo>();
				this.eventActionManager_ = settingsManager_.EventActionManager;
				this.eventLocalizer_ = new EventLocalizer(LocalizationUtils.CultureInfo);
			}

		}

		/// <summary>
		/// base.Initialize must run first, because the lookups below use resourceManager_.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			string globalSettingsLabel = LocalizationUtils.GetString(resourceManager_, "SettingPolicyEditorForm_GlobalSettingsLabel");
			string specificSettingsLabel = LocalizationUtils.GetString(resourceManager_, "SettingPolicyEditorForm_SpecificSettingsLabel");


			tabName_ = LocalizationUtils.GetString(resourceManager_, 
				Strings.TAB_NAME_KEY);

			logAlertGridControl_.Localize(resourceManager_);
			logAlertGridContainer_.Title = LocalizationUtils.GetString(resourceManager_, 
				Strings.EVENTS_LABEL);
			// Blank global description, so only the titles and radio texts identify each section.
			logAlertGridContainer_.GlobalDescription = string.Empty;			
			logAlertGridControl_.GridCaption = LocalizationUtils.GetString(resourceManager_, 
				Strings.EVENTS_LABEL);
			logAlertGridControl_.GridDescription = LocalizationUtils.GetString(resourceManager_, 
				Strings.ADDITIONAL_EVENTS_LABEL);
			logAlertGridControl_.BackColor = Color.White;
			logAlertGridControl_.Font = this.Font;
			logAlertGridContainer_.GlobalRadioButtonText = globalSettingsLabel;
			logAlertGridContainer_.SpecificRadioButtonText = specificSettingsLabel;

			alertDestinationsControl_.Localize(resourceManager_);
			alertDestinationsContainer_.Title = LocalizationUtils.GetString(resourceManager_,
				Strings.ALERT_DESTINATIONS_LABEL);
			alertDestinationsContainer_.GlobalDescription = string.Empty;
			alertDestinationsContainer_.GlobalRadioButtonText = globalSettingsLabel;
			alertDestinationsContainer_.SpecificRadioButtonText = specificSettingsLabel;
		}

		/// <summary>
		/// Only the setter is overridden; turning editing off disables both containers along with
		/// all their child controls.
		/// </summary>
		public override bool Editable 
		{
			set
			{
				base.Editable = value;
				alertDestinationsContainer_.Enabled = value;
				logAlertGridContainer_.Enabled = value;
			}
		}

		public override string HelpTopic 
		{
			get { return HelpTopics.PolicyWorld.SettingsPolicy.AlertSettingsTab; }
		}

		protected override void LoadSettingsPolicyCore()
		{
			base.LoadSettingsPolicyCore();

			// The grid is cleared before InitCheckBoxes_ adds rows, so a reload does not append a
			// second copy of every row.
			logAlertGridControl_.Clear();
			InitCheckBoxes_();
			InitDestinationList_();

			// Non-empty text means at least one destination line was built, so the container
			// switches to Specific; nothing here switches it back to Global.
			if (alertDestinationsControl_.AlertDestinations.Length > 0)
			{
				alertDestinationsContainer_.State = GlobalSpecificSettingsControl.SettingsState.Specific;
			}
		}

		/// <summary>
		/// In specific mode, client actions are written only for a saved policy whose destinations
		/// container is Specific; for a null id nothing is written here, since the dialog handler
		/// already stored them under DEFAULT_POLICY_ID. The per-event values are held in the policy
		/// bodies and are not written by this method.
		/// </summary>
		public override void Save()
		{
			if (SpecificPolicyAvailable_)
			{
				if (policy_.Id != null)
				{ // not new policy
					if (alertDestinationsContainer_.State == GlobalSpecificSettingsControl.SettingsState.Specific)
					{
						settingsManager_.SetClientEventActions(eventActionManager_, policy_.Id);
					}
				}
			}
			else
			{
				settingsManager_.SetGlobalPolicyEventActions(eventActionManager_);
			}
		}

		#region overrides

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Recomputes the scroll minimum from the layout so scrollbars appear once the tab is
			// smaller than the layout's minimum size.
			AutoScrollMinSize = LayoutUtils.GetMinimumLayoutSize(contentsPanelLayout_);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			AutoScrollMinSize = LayoutUtils.GetMinimumLayoutSize(contentsPanelLayout_);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Radio buttons appear only in specific mode; in global mode there is no
			// global/specific choice to offer.
			logAlertGridContainer_.RadioButtons = SpecificPolicyAvailable_;
			alertDestinationsContainer_.RadioButtons = SpecificPolicyAvailable_;

			if (SpecificPolicyAvailable_)
			{
				// A specific policy shows only the destinations section, indented to match the
				// base layout.
				logAlertGridContainer_.Visible = false;
				alertDestinationsContainer_.WestMargin = DefaultIndentation_;
			}
			else
			{
				// Both containers are forced to Specific before the handlers are attached below,
				// so these state changes do not trigger the StateChanged handlers.
				logAlertGridContainer_.State = GlobalSpecificSettingsControl.SettingsState.Specific;
				alertDestinationsContainer_.State = GlobalSpecificSettingsControl.SettingsState.Specific;
			}

			logAlertGridControl_.LogAlertChanged += new LogAlertChangedEventHandler(logAlertGridControl_LogAlertChanged);
			logAlertGridContainer_.StateChanged += new EventHandler(logAlertGridContainer_StateChanged_);
			alertDestinationsControl_.ChangeAlertDestinationClicked += new EventHandler(ChangeAlertDestinationClicked_);
			alertDestinationsContainer_.StateChanged += new EventHandler(alertDestinationsContainer_StateChanged_);
		}



		/// <summary>
		/// Switching between global and specific changes which actions InitDestinationList_
		/// matches, so the text is rebuilt.
		/// </summary>
		private void alertDestinationsContainer_StateChanged_(object sender, System.EventArgs e)
		{
			InitDestinationList_();
		}

		/// <summary>
		/// When the event grid is switched to Specific and the specific body lacks the
		/// MachineBlocked key, every ClientEvents value is copied from the global body. The
		/// presence of that one key marks the specific body as already seeded, so earlier edits are
		/// not overwritten on later toggles.
		/// </summary>
		private void logAlertGridContainer_StateChanged_(object sender, System.EventArgs e)
		{
			if (SpecificPolicyAvailable_)
			{
				if (logAlertGridContainer_.State == GlobalSpecificSettingsControl.SettingsState.Specific
					&& !specificSettingsPolicyBody_.HasItem(String.Format(SettingsPolicyBody.ClientEventsValueFormat, ((ClientEvents)Event.Ids.MachineBlocked).ToString())))
				{
					foreach (ClientEvents clientEvent in Enum.GetValues(typeof(ClientEvents)))
					{
						specificSettingsPolicyBody_[String.Format(SettingsPolicyBody.ClientEventsValueFormat, clientEvent.ToString())] = 
							globalSettingsPolicyBody_[String.Format(SettingsPolicyBody.ClientEventsValueFormat, clientEvent.ToString())];
					}
				}
			}
		}

		#endregion overrides

		/// <summary>
		/// The target body is the global one unless a specific policy is loaded and the event grid
		/// is in Specific state.
		/// </summary>
		private void logAlertGridControl_LogAlertChanged(object sender, LogAlertChangedEventArgs e)
		{
			SettingsPolicyBody currSettingsPolicyBody = globalSettingsPolicyBody_;
			if (SpecificPolicyAvailable_)			
			{
				if (logAlertGridContainer_.State == GlobalSpecificSettingsControl.SettingsState.Specific)
				{
					currSettingsPolicyBody = specificSettingsPolicyBody_;
				}
			}

            //show warning if the user enables logging without messages
            if ((ClientEvents)Event.Ids.UserEventLogging == e.EventName)
		    {
		        EventActions eventAction =
		            (EventActions) currSettingsPolicyBody[
		                               String.Format(SettingsPolicyBody.ClientEventsValueFormat, ((ClientEvents)Event.Ids.UserEventLogging).ToString())];
		        // The stored value is read before the write below, so the warning compares the
		        // previous action with the new one and appears only on a change away from Log.
		        if (EventActions.Log == eventAction && EventActions.Log != e.EventAction)
		        {
		            string warningText = LocalizationUtils.GetString(resourceManager_, "SettingsPolicy_EnableUserLoggingWarningText");
		            string warningCaption = LocalizationUtils.GetString(resourceManager_, "SettingsPolicy_EnableUserLoggingWarningCaption");
                    
		            MessageBox.Show(warningText, warningCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		        }
		    }
			
            // Keys are built with ClientEventsValueFormat from the enum name, the same format the
            // readers use.
            currSettingsPolicyBody[String.Format(SettingsPolicyBody.ClientEventsValueFormat, e.EventName.ToString())] = e.EventAction;

			// MachineBlocked has no row of its own; it always takes the action chosen for
			// FileAccessToRemovable.
			if ((ClientEvents)Event.Ids.FileAccessToRemovable == e.EventName)
			{
				currSettingsPolicyBody[String.Format(SettingsPolicyBody.ClientEventsValueFormat, ((ClientEvents)Event.Ids.MachineBlocked).ToString())] = e.EventAction;
			}

			if ((ClientEvents)Event.Ids.ClearedCacheEventLog == e.EventName)
			{
				currSettingsPolicyBody[String.Format(SettingsPolicyBody.ClientEventsValueFormat, ((ClientEvents)Event.Ids.ClearedCacheEventLog).ToString())] = e.EventAction;
			}
			
			if ((ClientEvents)Event.Ids.ClipboardPaste == e.EventName)
			{
				currSettingsPolicyBody[String.Format(SettingsPolicyBody.ClientEventsValueFormat, ((ClientEvents)Event.Ids.ClipboardPaste).ToString())] = e.EventAction;
			}

			// HardDiskUnencrypted has no row of its own and follows HardDiskEncrypted, so both
			// keys hold the same action.
			if ((ClientEvents)Event.Ids.HardDiskEncrypted == e.EventName)
			{
			    currSettingsPolicyBody[
			        String.Format(SettingsPolicyBody.ClientEventsValueFormat, ((ClientEvents)Event.Ids.HardDiskUnencrypted).ToString())] =
			        e.EventAction;
			}

			// Tells the base class the policy is dirty.
			OnSettingsChanged_();
		}
		
		/// <summary>
		/// In specific mode the dialog is scoped to this policy's id, or DEFAULT_POLICY_ID for an
		/// unsaved one; otherwise it edits the global-policy category.
		/// </summary>
		private AlertDestinationsForm InitAlertDestinationsForm_()
		{
			if (SpecificPolicyAvailable_)
			{
				object policyIdToCompare = policy_.Id == null ? DEFAULT_POLICY_ID : policy_.Id;
				return new AlertDestinationsForm(settingsManager_, eventActionManager_,  policyIdToCompare);
			}
			else
			{
				return new AlertDestinationsForm(settingsManager_, eventActionManager_, Caltavex.Protector.Admin.App.UI.Administration.AlertDestinationsControl.AlertDestinationCategories.GlobalPolicy);
			}
		}

		/// <summary>
		/// The dialog is modal and is disposed by the using block. On OK in specific mode, its
		/// actions are stored under the policy key and its manager becomes the shared one. In every
		/// mode the list is then rebuilt and a change is signalled.
		/// </summary>
		private void ChangeAlertDestinationClicked_(object sender, System.EventArgs e)
		{
			using (AlertDestinationsForm alertDlg = InitAlertDestinationsForm_())
			{
				alertDlg.BackColor = ControlUtils.CommonBackgroundColor;
				alertDlg.OnAlertDestinationsChanged += new AlertDestinationsForm.AlertDestinationsChangedEventHandler(
					alertDlg_OnAlertDestinationsChanged_);
				alertDlg.OnOpenAdministrationRequested += new OpenAdministrationRequestedEventHandler(
					alertDlg_OnOpenAdministrationRequested_);
				alertDlg.Font = this.Font;

				if (ControlUtils.ShowDialog(alertDlg, this) == DialogResult.OK)
				{
					if (SpecificPolicyAvailable_)
					{
						object policyIdToCompare = policy_.Id == null ? DEFAULT_POLICY_ID : policy_.Id;
						settingsManager_.SetClientEventActions(alertDlg.EventActionManager, policyIdToCompare);
						eventActionManager_ = alertDlg.EventActionManager;
					}
					InitDestinationList_();
					OnSettingsChanged_();
					// check if Hyper Admin deleted all the (global) alert destinations
					if (alertDestinationsControl_.AlertDestinations == string.Empty)
					{
						string text = LocalizationUtils.GetString(resourceManager_, Strings.ChangeAlertDestination_Text);
						string caption = LocalizationUtils.GetString(resourceManager_, Strings.ChangeAlertDestination_Caption);
						MessageBoxUtils.ShowWarning(text, caption);
					}
				}
			}
		}

		/// <summary>
		/// Keeps the tab's destination text current while the dialog is still open.
		/// </summary>
		private void alertDlg_OnAlertDestinationsChanged_(object sender, System.EventArgs e)
		{
			InitDestinationList_();
		}

		/// <summary>
		/// After the administration view is shown, the settings manager's current event-action
		/// manager is adopted. Global actions from the old manager are added to it, and any add
		/// that throws is skipped so the loop continues. The dialog then receives the merged
		/// manager.
		/// </summary>
		private void alertDlg_OnOpenAdministrationRequested_(object sender, OpenAdministrationRequestedEventArgs e)
		{
			GeneralFeaturesInvoker invoker = new GeneralFeaturesInvoker();
			invoker.ShowAdministration();
			AlertDestinationsForm alertDlg = sender as AlertDestinationsForm;

			EventActionManager eActionManager = settingsManager_.EventActionManager;
			foreach (EventAction eAction in eventActionManager_.EventActions)
			{
				if(eventActionManager_.IsGlobalPolicyEventAction(eAction))
				{
					try{eActionManager.AddGlobalPolicyEventAction(eAction);}
					catch{}
				}
			}
			eventActionManager_ = eActionManager;

			alertDlg.UpdateActionList(eventActionManager_);
		}
		
		/// <summary>
		/// The cast to ClientEvents relies on Event.Ids and ClientEvents sharing numeric values;
		/// the row's initial action comes from GetEventAction_.
		/// </summary>
		private void AddRow_(Event.Ids id)
		{
			LogAlertGridControl.LogAlertGridRow row = new LogAlertGridControl.LogAlertGridRow();
			row.LocalizedEventName = eventLocalizer_.ToString(id);
			row.EventName = (ClientEvents)id;
			row.EventAction = GetEventAction_(row.EventName);
			logAlertGridControl_.AddRow(row);
		}

		/// <summary>
		/// Eleven rows are always added; the DeviceControl and CentrallyManagedDevices groups are
		/// added only when the licence enables that feature name.
		/// </summary>
		private void InitCheckBoxes_()
		{
			AddRow_(Event.Ids.FileAccessToRemovable);
			AddRow_(Event.Ids.BLACKLIST);
			AddRow_(Event.Ids.BUSE_MASSAGE);
			AddRow_(Event.Ids.ClipboardCopy);
			AddRow_(Event.Ids.FileAccess);
			AddRow_(Event.Ids.Maintenance);
			AddRow_(Event.Ids.NetworkFileAccess);
			AddRow_(Event.Ids.STORAGE_ACCESS);
			AddRow_(Event.Ids.PORTABLE_STORAGE);
			AddRow_(Event.Ids.STORAGE_DRIVE);
	        AddRow_(Event.Ids.FileEncryptionKeyRecover);

            #region features

						  #region DeviceControl
				if(licensingInfo_.IsFeatureEnabled(ApplicationFeatures.DeviceControl.ToString()))//hide by license
				{
					AddRow_(Event.Ids.LocalDrive);
					AddRow_(Event.Ids.RemovableDrive);
					AddRow_(Event.Ids.StorageExists);
					AddRow_(Event.Ids.UserEventLogging);
					AddRow_(Event.Ids.ReaderConnected);
					AddRow_(Event.Ids.HardDiskEncrypted);
					AddRow_(Event.Ids.ReaderDisconnected);
					AddRow_(Event.Ids.HardDiskEncryptKeyRecover);
					AddRow_(Event.Ids.ClearedCacheEventLog);
					AddRow_(Event.Ids.ClipboardPaste);
				}
					#endregion			
				
						#region CentrallyManagedDevices
				if(licensingInfo_.IsFeatureEnabled(ApplicationFeatures.CentrallyManagedDevices.ToString()))//hide by license
				{
					AddRow_(Event.Ids.CentrallyManagedDeviceConnected);
					AddRow_(Event.Ids.CentrallyManagedDeviceDisconnected);
					AddRow_(Event.Ids.CentrallyManagedDeviceBlackListed);
				}
						#endregion
#endregion
		}

		

		/// <summary>
		/// Unlike the change handler, this reads the specific body whenever a specific policy is
		/// loaded, whatever the container state.
		/// </summary>
		private EventActions GetEventAction_(ClientEvents clientEvent)
		{
			SettingsPolicyBody currSettingsPolicyBody = globalSettingsPolicyBody_;
			
			if (SpecificPolicyAvailable_)
			{
				currSettingsPolicyBody = specificSettingsPolicyBody_;
			}

			// A missing key defaults to Log; for example, a specific body with no entry for
			// ClipboardCopy shows that row as Log.
			if (!currSettingsPolicyBody.HasItem(String.Format(SettingsPolicyBody.ClientEventsValueFormat, clientEvent.ToString())))
			{
				return EventActions.Log;
			}

			return (EventActions)currSettingsPolicyBody[String.Format(SettingsPolicyBody.ClientEventsValueFormat, clientEvent.ToString())];
		}

		/// <summary>
		/// The text is reset first so repeated calls do not accumulate lines. Each matching action
		/// adds one line: an action named A of localized type T gives "A (T)" followed by a
		/// newline, so the text is non-empty exactly when something matched.
		/// </summary>
		private void InitDestinationList_()
		{
			alertDestinationsControl_.AlertDestinations = string.Empty;
			if (SpecificPolicyAvailable_)
			{				
				object policyIdToCompare = policy_.Id == null ? DEFAULT_POLICY_ID : policy_.Id;
				foreach (EventAction eAction in eventActionManager_.EventActions)
				{
					// An action matches only if it is a client action for this policy's key,
					// DEFAULT_POLICY_ID included.
					if (eventActionManager_.IsClientEventAction(eAction, policyIdToCompare))
						alertDestinationsControl_.AlertDestinations += String.Format("{0} ({1}){2}", eAction.Name, AlertDestinationUtils.GetLocalizedEventActionType(resourceManager_, eAction.Type), Environment.NewLine);
				}
			}
			else
			{
				foreach (EventAction eAction in eventActionManager_.EventActions)
				{
					// In global mode only actions the manager classes as global-policy actions are
					// listed.
					if (eventActionManager_.IsGlobalPolicyEventAction(eAction))
					{
						alertDestinationsControl_.AlertDestinations += String.Format("{0} ({1}){2}", eAction.Name, AlertDestinationUtils.GetLocalizedEventActionType(resourceManager_, eAction.Type), Environment.NewLine);
					}
				}
			}
		}

		/// <summary>
		/// Disposes the component container that owns the layout object, then lets the base class
		/// release the child controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.contentsPanel_ = new System.Windows.Forms.Panel();
            this.pushUpPanelOfHorror_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.alertDestinationsContainer_ = new Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl();
            this.alertDestinationsControl_ = new Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls.AlertDestinationsControl();
            this.logAlertGridContainer_ = new Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl();
            this.logAlertGridControl_ = new Caltavex.Protector.Admin.App.UI.GlobalPolicy.LogAlertGridControl();
            this.contentsPanelLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.contentsPanel_.SuspendLayout();
            this.alertDestinationsContainer_.SuspendLayout();
            this.logAlertGridContainer_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.contentsPanelLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // _contentsPanel
            // 
            this.contentsPanel_.Controls.Add(this.pushUpPanelOfHorror_);
            this.contentsPanel_.Controls.Add(this.alertDestinationsContainer_);
            this.contentsPanel_.Controls.Add(this.logAlertGridContainer_);
            this.contentsPanel_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentsPanel_.Location = new System.Drawing.Point(0, 0);
            this.contentsPanel_.Name = "_contentsPanel";
            this.contentsPanel_.Size = new System.Drawing.Size(634, 451);
            this.contentsPanel_.TabIndex = 0;
            // 
            // _contentsPanelLayout
            // 
            this.contentsPanelLayout_.SetConstraints(this.pushUpPanelOfHorror_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pushUpPanelOfHorror_.Location = new System.Drawing.Point(316, 400);
            this.pushUpPanelOfHorror_.Name = "_pushUpPanelOfHorror";
            this.pushUpPanelOfHorror_.PreferredSize = new System.Drawing.Size(1, 1);
            this.pushUpPanelOfHorror_.Size = new System.Drawing.Size(1, 1);
            this.pushUpPanelOfHorror_.TabIndex = 0;
            // 
            // alertDestinationsContainer_
            // 
            this.contentsPanelLayout_.SetConstraints(this.alertDestinationsContainer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.alertDestinationsContainer_.Controls.Add(this.alertDestinationsControl_);
            this.alertDestinationsContainer_.Description = "";
            this.alertDestinationsContainer_.DescriptionVisible = false;
            this.alertDestinationsContainer_.EastMargin = 0;
            this.alertDestinationsContainer_.GlobalDescription = "Global settings description";
            this.alertDestinationsContainer_.GlobalRadioButtonText = "Global settings:";
            this.alertDestinationsContainer_.Location = new System.Drawing.Point(0, 155);
            this.contentsPanelLayout_.SetMinimumSize(this.alertDestinationsContainer_, new System.Drawing.Size(563, 195));
            this.alertDestinationsContainer_.Name = "_alertDestinationsContainer";
            this.alertDestinationsContainer_.NorthMargin = 0;
            this.contentsPanelLayout_.SetPreferredSize(this.alertDestinationsContainer_, new System.Drawing.Size(563, 195));
            this.alertDestinationsContainer_.RadioButtons = true;
            this.alertDestinationsContainer_.RadioButtonsOffset = 10;
            this.alertDestinationsContainer_.Size = new System.Drawing.Size(634, 195);
            this.alertDestinationsContainer_.SouthMargin = 0;
            this.alertDestinationsContainer_.SpecificRadioButtonText = "Specific settings:";
            this.alertDestinationsContainer_.State = Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl.SettingsState.Global;
            this.alertDestinationsContainer_.TabIndex = 1;
            this.alertDestinationsContainer_.Title = "_alertDestTitle";
            this.alertDestinationsContainer_.WestMargin = 0;
            // 
            // _alertDestinationsControl
            // 
            this.alertDestinationsControl_.AlertDestinations = "";
            this.alertDestinationsControl_.Location = new System.Drawing.Point(10, 81);
            this.alertDestinationsControl_.Name = "_alertDestinationsControl";
            this.alertDestinationsControl_.Size = new System.Drawing.Size(624, 114);
            this.alertDestinationsControl_.TabIndex = 4;
            // 
            // _logAlertGridContainer
            // 
            this.contentsPanelLayout_.SetConstraints(this.logAlertGridContainer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.logAlertGridContainer_.Controls.Add(this.logAlertGridControl_);
            this.logAlertGridContainer_.Description = "";
            this.logAlertGridContainer_.DescriptionVisible = false;
            this.logAlertGridContainer_.EastMargin = 0;
            this.logAlertGridContainer_.GlobalDescription = "Global settings description";
            this.logAlertGridContainer_.GlobalRadioButtonText = "Global settings:";
            this.logAlertGridContainer_.Location = new System.Drawing.Point(0, 10);
            this.contentsPanelLayout_.SetMinimumSize(this.logAlertGridContainer_, new System.Drawing.Size(443, 145));
            this.logAlertGridContainer_.Name = "_logAlertGridContainer";
            this.logAlertGridContainer_.NorthMargin = 0;
            this.contentsPanelLayout_.SetPreferredSize(this.logAlertGridContainer_, new System.Drawing.Size(443, 145));
            this.logAlertGridContainer_.RadioButtons = true;
            this.logAlertGridContainer_.RadioButtonsOffset = 10;
            this.logAlertGridContainer_.Size = new System.Drawing.Size(634, 145);
            this.logAlertGridContainer_.SouthMargin = 0;
            this.logAlertGridContainer_.SpecificRadioButtonText = "Specific settings:";
            this.logAlertGridContainer_.State = Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl.SettingsState.Global;
            this.logAlertGridContainer_.TabIndex = 2;
            this.logAlertGridContainer_.Title = "_logAlertTitle";
            this.logAlertGridContainer_.WestMargin = 0;
            // 
            // _logAlertGridControl
            // 
            this.logAlertGridControl_.Location = new System.Drawing.Point(10, 81);
            this.logAlertGridControl_.Name = "_logAlertGridControl";
            this.logAlertGridControl_.ShowGridCaption = false;
            this.logAlertGridControl_.Size = new System.Drawing.Size(624, 64);
            this.logAlertGridControl_.TabIndex = 0;
            // 
            // _contentsPanelLayout
            // 
            this.contentsPanelLayout_.ContainerControl = this.contentsPanel_;
            this.contentsPanelLayout_.TopMargin = 10;
            // 
            // AlertsSettingsTab
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.Controls.Add(this.contentsPanel_);
            this.Name = "AlertsSettingsTab";
            this.Size = new System.Drawing.Size(634, 451);
            this.contentsPanel_.ResumeLayout(false);
            this.alertDestinationsContainer_.ResumeLayout(false);
            this.logAlertGridContainer_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.contentsPanelLayout_)).EndInit();
            this.ResumeLayout(false);

		
		}

		#endregion Component Designer generated code
	}
}
