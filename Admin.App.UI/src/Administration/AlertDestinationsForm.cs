/*
 * Shows a modal dialog around an AlertDestinationsControl and relays that control's change
 * notifications and the explanation link click to subscribers, plus a static helper that turns
 * event action type names into localized labels. The public constructors with arguments funnel
 * into one private constructor that opens the string resources, builds the controls, sets PolicyId
 * and then calls Init, which localizes all texts, sizes the buttons, wires or neutralizes the link
 * and initializes the hosted control. The order matters: PolicyId forwards to a control created in
 * InitializeComponent, and Init reads every text through _resourceManager.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Utils;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Protector.Admin.App.UI.Controls;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
	public class AlertDestinationsForm : System.Windows.Forms.Form
	{
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblDescription;
		private System.ComponentModel.IContainer components;
		private System.Resources.ResourceManager _resourceManager;
		private System.Windows.Forms.Panel panelButtons;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout panelButtonsLayout;
		private Caltavex.UI.Common.Controls.Basic.HelpButton helpButton;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnOK;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnCancel;
		private System.Windows.Forms.LinkLabel lblExplanation;
		private System.Windows.Forms.Panel panelButtonsPlaceHolder;
		private AlertDestinationsControl alertDestinationsControl;
		/// <summary>
		/// Kept until Init so it can replace the Server category the designer code assigns to the
		/// hosted control.
		/// </summary>
		private AlertDestinationsControl.AlertDestinationCategories _alertDestinationCategory;

		/// <summary>
		/// Resource keys for the form's texts; the lookups below pass these same values as string
		/// literals.
		/// </summary>
		private class Strings
		{
			public const string AlertDestinationsForm_Title		= "AlertDestinationsForm_Title";
			public const string AlertDestinationsForm_lblDescription="AlertDestinationsForm_lblDescription";
			public const string AlertDestinationsForm_btnCancel		= "AlertDestinationsForm_btnCancel";
			public const string AlertDestinationsForm_btnOK			= "AlertDestinationsForm_btnOK";
			public const string AlertDestinationsForm_lblExplanation= "AlertDestinationsForm_lblExplanation";
		};

		/// <summary>
		/// Raised only by a click on the explanation link, which is wired only when showLink is
		/// true.
		/// </summary>
		public event OpenAdministrationRequestedEventHandler OnOpenAdministrationRequested;

		public delegate void AlertDestinationsChangedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Raised whenever the hosted control reports a change, with this form as sender and null
		/// event args.
		/// </summary>
		public event AlertDestinationsChangedEventHandler OnAlertDestinationsChanged;

		/// <summary>
		/// Runs only the designer setup, so texts stay as designer placeholders and the hosted
		/// control is never initialized.
		/// </summary>
		public AlertDestinationsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Shows the link and sets no policy.
		/// </summary>
		public AlertDestinationsForm(ISettingsManager settingsManager, 
			EventActionManager eventActionManager, 
			AlertDestinationsControl.AlertDestinationCategories alertDestinationCategory) :
			this(settingsManager, eventActionManager, alertDestinationCategory, true, null)
		{
		}

		public AlertDestinationsForm(ISettingsManager settingsManager, 
			EventActionManager eventActionManager, 
			AlertDestinationsControl.AlertDestinationCategories alertDestinationCategory,
			bool showLink) :
		this(settingsManager, eventActionManager, alertDestinationCategory, showLink, null)
		{
		}

		/// <summary>
		/// Policy-scoped variant: always the Client category, with the link shown.
		/// </summary>
		public AlertDestinationsForm(ISettingsManager settingsManager, 
			EventActionManager eventActionManager,
			object policyId) :
		this(settingsManager, eventActionManager, AlertDestinationsControl.AlertDestinationCategories.Client , true, policyId)
		{
		}

		private AlertDestinationsForm(ISettingsManager settingsManager, 
			EventActionManager eventActionManager, 
			AlertDestinationsControl.AlertDestinationCategories alertDestinationCategory,
			bool showLink,
			object policyId)
		{
			// Opened before InitializeComponent and Init because every caption and label text is
			// read through it.
			_resourceManager = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
			//
			// Required for Windows Form Designer support
			//
			_alertDestinationCategory = alertDestinationCategory;
			// Must come before the PolicyId assignment, whose setter writes straight to
			// alertDestinationsControl.
			InitializeComponent();
			this.Font = LocalizationUtils.NormalFont;
			this.PolicyId = policyId;
			this.Init(settingsManager, eventActionManager, showLink);
		}

		/// <summary>
		/// Makes the LinkLabel look and act like plain text: black in every link state, an arrow
		/// cursor, and an empty LinkArea of (0,0) so no part of it is clickable.
		/// </summary>
		private void _DisableExplenationLink()
		{
			lblExplanation.LinkBehavior = LinkBehavior.NeverUnderline;
			lblExplanation.ForeColor = Color.Black;
			lblExplanation.LinkColor = Color.Black;
			lblExplanation.Cursor = Cursors.Arrow;
			lblExplanation.ActiveLinkColor = Color.Black;
			lblExplanation.LinkArea = new LinkArea(0,0);
		}

		/// <summary>
		/// Holds no value of its own; reads and writes the hosted control's PolicyId.
		/// </summary>
		public object PolicyId
		{
			get
			{
				return this.alertDestinationsControl.PolicyId;
			}
			set
			{
				this.alertDestinationsControl.PolicyId = value;
			}
		}

		/// <summary>
		/// Pushes the new background to the hosted control so it matches the dialog.
		/// </summary>
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
				alertDestinationsControl.BackColor = value;
			}
		}

		/// <summary>
		/// Returns the same object as EventActionManager below.
		/// </summary>
		public EventActionManager UnderlineEventActionManager
		{
			get
			{
				return alertDestinationsControl.EventActionManager;
			}
		}

		public void UpdateActionList (EventActionManager eventActionManager)
		{
			alertDestinationsControl.RefreshAlertDestinations(eventActionManager);
		}

		/// <summary>
		/// Hides the label completely, whereas _DisableExplenationLink keeps its text visible.
		/// </summary>
		public void HideLinkText()
		{
			lblExplanation.Visible = false;
		}

		public EventActionManager EventActionManager
		{
			get 
			{
				return alertDestinationsControl.EventActionManager;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the managed path disposes the container, which owns both GridBagLayout
			// components.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AlertDestinationsForm));
			this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.lblDescription = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.panelButtonsPlaceHolder = new System.Windows.Forms.Panel();
			this.helpButton = new Caltavex.UI.Common.Controls.Basic.HelpButton();
			this.btnOK = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.btnCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.lblExplanation = new System.Windows.Forms.LinkLabel();
			this.alertDestinationsControl = new AlertDestinationsControl();
			this.panelButtonsLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
			this.panelButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.panelButtonsLayout)).BeginInit();
			this.SuspendLayout();
			// 
			// gridBagLayout
			// 
			this.gridBagLayout.BottomMargin = 5;
			this.gridBagLayout.ContainerControl = this;
			this.gridBagLayout.HorzFarMargin = 5;
			this.gridBagLayout.HorzNearMargin = 5;
			this.gridBagLayout.TopMargin = 5;
			// 
			// lblDescription
			// 
			this.lblDescription.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblDescription, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.lblDescription.Location = new System.Drawing.Point(5, 5);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(72, 16);
			this.lblDescription.TabIndex = 0;
			this.lblDescription.Text = "lblDescription";
			// 
			// panelButtons
			// 
			this.gridBagLayout.SetConstraints(this.panelButtons, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.panelButtons.Controls.Add(this.panelButtonsPlaceHolder);
			this.panelButtons.Controls.Add(this.helpButton);
			this.panelButtons.Controls.Add(this.btnOK);
			this.panelButtons.Controls.Add(this.btnCancel);
			this.panelButtons.Location = new System.Drawing.Point(5, 152);
			this.gridBagLayout.SetMinimumSize(this.panelButtons, new System.Drawing.Size(48, 40));
			this.panelButtons.Name = "panelButtons";
			this.gridBagLayout.SetPreferredSize(this.panelButtons, new System.Drawing.Size(48, 40));
			this.panelButtons.Size = new System.Drawing.Size(624, 40);
			this.panelButtons.TabIndex = 2;
			// 
			// panelButtonsPlaceHolder
			// 
			this.panelButtonsLayout.SetConstraints(this.panelButtonsPlaceHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.panelButtonsPlaceHolder.Location = new System.Drawing.Point(38, 18);
			this.panelButtonsLayout.SetMinimumSize(this.panelButtonsPlaceHolder, new System.Drawing.Size(20, 5));
			this.panelButtonsPlaceHolder.Name = "panelButtonsPlaceHolder";
			this.panelButtonsLayout.SetPreferredSize(this.panelButtonsPlaceHolder, new System.Drawing.Size(20, 5));
			this.panelButtonsPlaceHolder.Size = new System.Drawing.Size(410, 5);
			this.panelButtonsPlaceHolder.TabIndex = 4;
			// 
			// helpButton
			// 
			this.panelButtonsLayout.SetConstraints(this.helpButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.helpButton.Disable = ((System.Drawing.Image)(resources.GetObject("fourImagesButton1.Disable")));
			this.helpButton.Location = new System.Drawing.Point(10, 9);
			this.panelButtonsLayout.SetMinimumSize(this.helpButton, new System.Drawing.Size(23, 23));
			this.helpButton.MouseOver = ((System.Drawing.Image)(resources.GetObject("fourImagesButton1.MouseOver")));
			this.helpButton.Name = "fourImagesButton1";
			this.helpButton.Normal = ((System.Drawing.Image)(resources.GetObject("fourImagesButton1.Normal")));
			this.panelButtonsLayout.SetPreferredSize(this.helpButton, new System.Drawing.Size(23, 23));
			this.helpButton.Pressed = false;
			this.helpButton.Selected = ((System.Drawing.Image)(resources.GetObject("fourImagesButton1.Selected")));
			this.helpButton.Size = new System.Drawing.Size(23, 23);
			this.helpButton.TabIndex = 2;
			// 
			// btnOK
			// 
			this.btnOK.AutoSize = true;
			this.panelButtonsLayout.SetConstraints(this.btnOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.btnOK.HGap = 15;
			this.btnOK.Location = new System.Drawing.Point(453, 9);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(68, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "btnOK";
			this.btnOK.UIStyle = Xceed.UI.UIStyle.System;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.AutoSize = true;
			this.panelButtonsLayout.SetConstraints(this.btnCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.HGap = 15;
			this.btnCancel.Location = new System.Drawing.Point(526, 9);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "btnCancel";
			this.btnCancel.UIStyle = Xceed.UI.UIStyle.System;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblExplanation
			// 
			this.gridBagLayout.SetConstraints(this.lblExplanation, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 2), 0, 0, false));
			this.lblExplanation.ForeColor = System.Drawing.Color.Blue;
			this.lblExplanation.Location = new System.Drawing.Point(5, 127);
			this.gridBagLayout.SetMinimumSize(this.lblExplanation, new System.Drawing.Size(100, 23));
			this.lblExplanation.Name = "lblExplanation";
			this.gridBagLayout.SetPreferredSize(this.lblExplanation, new System.Drawing.Size(100, 23));
			this.lblExplanation.Size = new System.Drawing.Size(624, 23);
			this.lblExplanation.TabIndex = 1;
			this.lblExplanation.TabStop = true;
			this.lblExplanation.Text = "lblExplanation";
			// 
			// alertDestinationsControl
			// 
			this.alertDestinationsControl.AlertDestinationCategory = AlertDestinationsControl.AlertDestinationCategories.Server;
			this.gridBagLayout.SetConstraints(this.alertDestinationsControl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.alertDestinationsControl.Location = new System.Drawing.Point(5, 23);
			this.gridBagLayout.SetMinimumSize(this.alertDestinationsControl, new System.Drawing.Size(592, 120));
			this.alertDestinationsControl.Name = "alertDestinationsControl";
			this.alertDestinationsControl.PolicyId = null;
			this.gridBagLayout.SetPreferredSize(this.alertDestinationsControl, new System.Drawing.Size(592, 120));
			this.alertDestinationsControl.ShowEnableDestinationColumn = false;
			this.alertDestinationsControl.Size = new System.Drawing.Size(624, 96);
			this.alertDestinationsControl.TabIndex = 0;
			this.alertDestinationsControl.OnAlertDestinationsChanged += new AlertDestinationsControl.AlertDestinationsChangedEventHandler(this.alertDestinationsControl_OnAlertDestinationsChanged);
			// 
			// panelButtonsLayout
			// 
			this.panelButtonsLayout.BottomMargin = 10;
			this.panelButtonsLayout.ContainerControl = this.panelButtons;
			this.panelButtonsLayout.HorzFarMargin = 10;
			this.panelButtonsLayout.HorzNearMargin = 10;
			this.panelButtonsLayout.TopMargin = 10;
			// 
			// AlertDestinationsForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(634, 197);
			this.Controls.Add(this.alertDestinationsControl);
			this.Controls.Add(this.lblExplanation);
			this.Controls.Add(this.panelButtons);
			this.Controls.Add(this.lblDescription);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(640, 210);
			this.Name = "AlertDestinationsForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "AlertDestinationsForm";
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
			this.panelButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.panelButtonsLayout)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Measures both localized captions and gives OK and Cancel the single width returned, so
		/// the two buttons match; AutoSize is switched off so that width is kept. Reading
		/// this.Handle creates the window handle if it does not exist yet.
		/// </summary>
		void _SetButtonsWidth()
		{
			string[] buttonsWidthArray = new string[]
				{
					LocalizationUtils.GetString(this._resourceManager,"AlertDestinationsForm_btnCancel"),
					LocalizationUtils.GetString(this._resourceManager,"AlertDestinationsForm_btnOK")
				};

			int buttonsWidth = LayoutXPButton.SetStringsWidthToMax(this.Handle, buttonsWidthArray, this.Font);

			LayoutXPButton[] buttons = { this.btnCancel, this.btnOK };

			foreach (LayoutXPButton button in buttons)
			{
				button.AutoSize = false;
				button.Width = buttonsWidth;
			}
		}

		/// <summary>
		/// The null check skips the call when nobody subscribed; handlers receive null as e and
		/// must not dereference it.
		/// </summary>
		private void FireOnAlertDestinationsChanged()
		{	
			if (OnAlertDestinationsChanged != null) 
			{
				OnAlertDestinationsChanged(this, null);
			}
		}

		/// <summary>
		/// The button widths come from the resource strings themselves, so they do not depend on
		/// the captions being set first.
		/// </summary>
		private void Init(ISettingsManager settingsManager, EventActionManager eventActionManager, bool showLink)
		{
			this.Text = LocalizationUtils.GetString(this._resourceManager,"AlertDestinationsForm_Title");
			lblDescription.Text = LocalizationUtils.GetString(this._resourceManager,"AlertDestinationsForm_lblDescription");
			lblExplanation.Text = LocalizationUtils.GetString(this._resourceManager,"AlertDestinationsForm_lblExplanation");
			_SetButtonsWidth();
			btnOK.Text = LocalizationUtils.GetString(this._resourceManager,"AlertDestinationsForm_btnOK");
			btnCancel.Text = LocalizationUtils.GetString(this._resourceManager,"AlertDestinationsForm_btnCancel");
			// Without the handler the link would still look clickable, so the false case restyles
			// it instead.
			if (showLink == true)
			{
				lblExplanation.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lblExplanation_LinkClicked);
			}
			else
			{
				this._DisableExplenationLink();
			}

			// Replaces the designer's false value for this dialog.
			alertDestinationsControl.ShowEnableDestinationColumn = true;

			// Category and policy are placed on the control before Initialize is called with the
			// managers.
			alertDestinationsControl.AlertDestinationCategory = this._alertDestinationCategory;
			alertDestinationsControl.PolicyId = this.PolicyId;
			alertDestinationsControl.Initialize(settingsManager, eventActionManager);
			base.Icon = ControlUtils.CompanyIcon;

			helpButton.HelpTopic = HelpTopics.CommonAppControls.Administration.SystemAlertDestination;
		}

		private void alertDestinationsControl_OnAlertDestinationsChanged(object sender, EventArgs e)
		{
			FireOnAlertDestinationsChanged();
		}

		/// <summary>
		/// Sets the result before closing so a ShowDialog caller receives OK.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
			
		}

		/// <summary>
		/// Pressing Escape also clicks this button, because it is the form's CancelButton.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{		
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// The event args always name the AlertDestinations settings page.
		/// </summary>
		private void FireOnOpenAdministrationRequested()
		{
			if (this.OnOpenAdministrationRequested != null) 
			{
				OpenAdministrationRequestedEventArgs e = 
					new OpenAdministrationRequestedEventArgs(AdministrationSettingsPages.AlertDestinations);
				this.OnOpenAdministrationRequested(this, e);
			}
		}

		private void lblExplanation_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			FireOnOpenAdministrationRequested();	
		}


		/// <summary>
		/// Reloads the list from the manager's EventActionManager; settingsManager must not be
		/// null.
		/// </summary>
		internal void RefreshSettingsManager(ISettingsManager settingsManager)
		{
			alertDestinationsControl.RefreshAlertDestinations(settingsManager.EventActionManager);
		}
	}

	/// <summary>
	/// Static helpers and default network ports for alert destinations.
	/// </summary>
	public class AlertDestinationUtils
	{
		private class Strings
		{
			public const string AlertDestinationProperties_Type_Email			= "AlertDestinationProperties_Type_Email";
			public const string AlertDestinationProperties_Type_SNMP			= "AlertDestinationProperties_Type_SNMP";
			public const string AlertDestinationProperties_Type_Executable		= "AlertDestinationProperties_Type_Executable";
			public const string AlertDestinationProperties_Type_SYSLOG			= "AlertDestinationProperties_Type_SYSLOG";
			public const string AlertDestinationProperties_Type_EventLog		= "AlertDestinationProperties_Type_EventLog";
			public const string AlertDestinationProperties_Type_Message			= "AlertDestinationProperties_Type_Message";

		};


		/// <summary>
		/// Well-known default ports: SMTP 25, SNMP trap 162, syslog 514.
		/// </summary>
		public const int	DefaultSmtpPort			= 25;
		public const int	DefaultSnmpPort			= 162;
		public const int	DefaultSyslogPort		= 514;

		public AlertDestinationUtils()
		{			
		}

		/// <summary>
		/// Case-sensitive exact match on five type names, each looked up under its own resource
		/// key; for example "SnmpTrap" reads the SNMP key. Any other value, including null, returns
		/// null.
		/// </summary>
		public static string GetLocalizedEventActionType(ResourceManager resourceManager, string eventActionType)
		{

			string result=null;

			// Checked before the type name, so a null manager throws even for an unrecognized
			// type.
			if (resourceManager == null)
				throw new ArgumentNullException("resourceAssembly");


			if (eventActionType == "Email")
				result = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, AlertDestinationUtils.Strings.AlertDestinationProperties_Type_Email);
			else if (eventActionType == "EventLog")
				result = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, AlertDestinationUtils.Strings.AlertDestinationProperties_Type_EventLog);
			else if (eventActionType == "SnmpTrap")
				result = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, AlertDestinationUtils.Strings.AlertDestinationProperties_Type_SNMP);
			else if (eventActionType == "Exe")
				result = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, AlertDestinationUtils.Strings.AlertDestinationProperties_Type_Executable);
			else if (eventActionType == "Syslog")
				result = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, AlertDestinationUtils.Strings.AlertDestinationProperties_Type_SYSLOG);

			return result;
		}
	}
}
