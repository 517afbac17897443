/*
 * Lets the administrator choose one of two directory providers in a two-item combo and edit that
 * provider's settings on one of two stacked cards. The Config setter loads a
 * DirectoryProviderConfig into the combo and the matching card, and the getter builds a new config
 * from whichever card is selected. When the form closes with OK, Validate_ checks the selected
 * card's fields against two regexes and can pass the config's string form to a caller-supplied
 * ValidationFunction. Any failure shows a localized message box and cancels the close. Localize
 * adds the combo items and the resource manager the error boxes use, so it has to run before
 * Config is set or the dialog is shown.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Caltavex.Common.Domain;

using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;

using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Utils;

using Caltavex.Protector.Admin.App.UI.Controls;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
	/// <summary>
	/// <P>Changes the domain that the administrator tool is logged onto.</P>
	/// </summary>
	public class ChangeDomainDialog : System.Windows.Forms.Form
	{
		#region Strings

		/// <summary>
		/// Resource keys for the dialog's strings; each constant's value equals its own name and is
		/// looked up through LocalizationUtils.GetString.
		/// </summary>
		private abstract class Strings
		{
			public const string ChangeDomainDialog_Title = "ChangeDomainDialog_Title";
			public const string ChangeDomainDialog_domainTypeLabel = "ChangeDomainDialog_domainTypeLabel";
			public const string ChangeDomainDialog_ActiveDirectory = "ChangeDomainDialog_ActiveDirectory";
			public const string ChangeDomainDialog_eDirectory = "ChangeDomainDialog_eDirectory";
			public const string ChangeDomainDialog_okButton = "ChangeDomainDialog_okButton";
			public const string ChangeDomainDialog_cancelButton = "ChangeDomainDialog_cancelButton";
			public const string ChangeDomainDialog_invalidDomainCaption = "ChangeDomainDialog_invalidDomainCaption";
			public const string ChangeDomainDialog_invalidDomainText = "ChangeDomainDialog_invalidDomainText";
			public const string ChangeDomainDialog_invalidUserCaption = "ChangeDomainDialog_invalidUserCaption";
			public const string ChangeDomainDialog_invalidUserText = "ChangeDomainDialog_invalidUserText";
			public const string ChangeDomainDialog_invalidBaseCaption = "ChangeDomainDialog_invalidBaseCaption";
			public const string ChangeDomainDialog_invalidBaseText = "ChangeDomainDialog_invalidBaseText";
			public const string ChangeDomainDialog_invalidServerCaption = "ChangeDomainDialog_invalidServerCaption";
			public const string ChangeDomainDialog_invalidServerText = "ChangeDomainDialog_invalidServerText";
			public const string ChangeDomainDialog_emptyPasswordCaption = "ChangeDomainDialog_emptyPasswordCaption";
			public const string ChangeDomainDialog_emptyPasswordText = "ChangeDomainDialog_emptyPasswordText";
			public const string ChangeDomainDialog_connectionErrorCaption = "ChangeDomainDialog_connectionErrorCaption";
			public const string ChangeDomainDialog_connectionErrorText = "ChangeDomainDialog_connectionErrorText";
			public const string ChangeDomainDialog_connectionErrorADText = "ChangeDomainDialog_connectionErrorADText";
		}
#endregion

		#region ctor
		public ChangeDomainDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Set after InitializeComponent, so these replace whatever the designer assigned.
			Font = LocalizationUtils.NormalFont;

			Icon = ControlUtils.CompanyIcon;
		}
		#endregion

		#region Localize
		/// <summary>
		/// Localizes the dialog.
		/// </summary>
		public void Localize(System.Resources.ResourceManager resourceManager)
		{
			// Kept because ShowErrorBox_ reads it later, during validation on close; until this
			// runs it is null.
			resourceManager_ = resourceManager;
			Text = LocalizationUtils.GetString(resourceManager_, Strings.ChangeDomainDialog_Title);

			domainTypeLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ChangeDomainDialog_domainTypeLabel);

			// The order sets the indexes NovellSelected_ relies on: the ActiveDirectory entry is
			// index 0 and the eDirectory entry is index 1.
			domainTypeCombo_.Items.Add (new object[] { LocalizationUtils.GetString(resourceManager_, Strings.ChangeDomainDialog_ActiveDirectory) });
			domainTypeCombo_.Items.Add (new object[] { LocalizationUtils.GetString(resourceManager_, Strings.ChangeDomainDialog_eDirectory) });

			okButton_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ChangeDomainDialog_okButton);
			cancelButton_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ChangeDomainDialog_cancelButton);

            // Both cards get the same resource manager, so their labels come from the same string
            // table as the dialog.
            activeDirectorySettings_.Localize(resourceManager_);
            eDirectorySettings_.Localize(resourceManager_);

            // Make buttons same size
            LayoutXPButton.SetButtonsWidthToMax(cancelButton_,
                okButton_);

            helpButton_.HelpTopic = HelpTopics.CommonAppControls.Administration.ChangeDomain;
        }

        /// <summary>
        /// Opens the resource named after the executing assembly plus ".Strings"; an assembly named
        /// X gives "X.Strings".
        /// </summary>
        public void Localize()
        {
            Localize(LocalizationUtils.OpenResource(
                System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings"));
        }
		#endregion

		#region Config
		/// <summary>
		/// Gets or sets the domain being configured by the dialog.
		/// </summary>
		/// <value>The domain the dialog configures.</value>
		public DirectoryProviderConfig Config
		{
			// Each read builds a new config from the current controls, so edits made after a read
			// are not reflected in an earlier result. Only the selected provider's fields are
			// filled.
			get
			{
				DirectoryProviderConfig providerConfig = DirectoryProviderConfig.CreateEmpty();
				providerConfig.ProviderType = providerType_;

				if (NovellSelected_)
				{
					providerConfig.ProviderType = DirectoryProviderType.eDirectory;
					providerConfig.Server = eDirectorySettings_.ServerName;
                    providerConfig.BaseDn = eDirectorySettings_.BaseDN;
                    providerConfig.EDirUser = eDirectorySettings_.User;
                    providerConfig.EDirPassword = eDirectorySettings_.Password;
					providerConfig.IsSecured = eDirectorySettings_.IsSecured;
				}
				else
				{
					providerConfig.ProviderType = DirectoryProviderType.ActiveDirectory;
					// When the whole forest is shown, NamingContext is left unset, and the setter
					// maps a null or empty naming context back to ShowEntireForest = true.
					if (!activeDirectorySettings_.ShowEntireForest)
					{
						providerConfig.NamingContext = activeDirectorySettings_.Domain;
					}
				}

				return providerConfig;
			}
			// A null value throws on the first property read. A provider type other than the two
			// handled here leaves the combo and cards unchanged.
			set
			{
				DirectoryProviderConfig providerConfig = value;
				providerType_ = value.ProviderType;

				switch (providerConfig.ProviderType)
				{
					case DirectoryProviderType.eDirectory:
						// Changing SelectedIndex raises SelectedIndexChanged, which switches the
						// visible card to match.
						NovellSelected_ = true;
						// Null strings become String.Empty so the regex matches and Length checks
						// in Validate_ never see null.
						eDirectorySettings_.BaseDN = providerConfig.BaseDn != null ? providerConfig.BaseDn : String.Empty;
						eDirectorySettings_.ServerName = providerConfig.Server != null ? providerConfig.Server : String.Empty;
						eDirectorySettings_.User = providerConfig.EDirUser != null ? providerConfig.EDirUser : String.Empty;
						eDirectorySettings_.Password = providerConfig.EDirPassword != null ? providerConfig.EDirPassword : String.Empty;
						eDirectorySettings_.IsSecured = providerConfig.IsSecured;
						break;

					case DirectoryProviderType.ActiveDirectory:
						NovellSelected_ = false;
						if (providerConfig.NamingContext == null || 0 == providerConfig.NamingContext.Length)
						{
							activeDirectorySettings_.ShowEntireForest = true;
						}
						else
						{
							activeDirectorySettings_.ShowEntireForest = false;
							activeDirectorySettings_.Domain = providerConfig.NamingContext;
						}
						break;
				}
			}
		}
		#endregion

		#region Closing

        /// <summary>
        /// Validation runs before the base call, so handlers of the Closing event already see the
        /// cancel flag; a cancelled close keeps the dialog open after its error box.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!Validate_())
            {
                e.Cancel = true;
            }

            base.OnClosing(e);
        }
		#endregion

		#region Form events

		private void domainTypeCombo_SelectedIndexChanged_(object sender, System.EventArgs e)
		{
			// "ED" and "AD" are the card names given to the two settings controls by SetCardName
			// in InitializeComponent.
			cardLayout1.SelectedCard = NovellSelected_ ? "ED" : "AD";
		}
		#endregion

		#region Validation
		/// <summary>
		/// The function reports rejection by throwing. Only SOperationAbortedException with
		/// Errors.BadParameter becomes an error box; any other exception propagates out of
		/// OnClosing.
		/// </summary>
		public delegate void DirectoryProviderValidationFunction(string directoryProviderConfigXml);

		public DirectoryProviderValidationFunction ValidationFunction;

		/// <summary>
		/// Dot-separated labels of word characters or hyphens, with an optional :port.
		/// "srv-1.corp.local:636" matches; "a..b" and the empty string do not.
		/// </summary>
		public static readonly Regex DOMAIN_REG_EX = new Regex(@"^([\w\-]+\.)*[\w\-]+(:\d+)?$", RegexOptions.Compiled);
		/// <summary>
		/// Comma-separated pairs of a one- or two-character attribute and a word-only value, with
		/// no spaces. "cn=admin,o=corp" matches; "cn=a b" fails on the space and "uid=x" fails on
		/// the three-letter attribute.
		/// </summary>
		public static readonly Regex DISTINGUISHED_NAME_REG_EX = new Regex(@"^(\w{1,2}=\w+,)*(\w{1,2}=\w+)$", RegexOptions.Compiled);

		#region Properties

		private bool NovellSelected_
		{
			// Any index other than 1, including -1 when nothing is selected, counts as
			// ActiveDirectory.
			get { return 1 == domainTypeCombo_.SelectedIndex; }
			set { domainTypeCombo_.SelectedIndex = value ? 1 : 0; }
		}
		#endregion

		private bool Validate_()
		{
			// Closes other than OK, such as Cancel or the window's close box, always pass.
			if (DialogResult != DialogResult.OK)
			{
				return true;
			}

			// Checks run in order (server, user, password, base DN, then the external function)
			// and stop at the first failure, so one box appears per attempt.
			if (NovellSelected_)
			{
				if (!DOMAIN_REG_EX.IsMatch(eDirectorySettings_.ServerName))
				{
					return ShowErrorBox_(Strings.ChangeDomainDialog_invalidServerText, Strings.ChangeDomainDialog_invalidServerCaption);
				}

				if (!DISTINGUISHED_NAME_REG_EX.IsMatch(eDirectorySettings_.User))
				{
					return ShowErrorBox_(Strings.ChangeDomainDialog_invalidUserText, Strings.ChangeDomainDialog_invalidUserCaption);
				}

				if (eDirectorySettings_.Password.Length == 0)
				{
					return ShowErrorBox_(Strings.ChangeDomainDialog_emptyPasswordText, Strings.ChangeDomainDialog_emptyPasswordCaption);
				}

				// An empty base DN is allowed; only a non-empty one must match the DN pattern.
				if (eDirectorySettings_.BaseDN.Length > 0 && !DISTINGUISHED_NAME_REG_EX.IsMatch(eDirectorySettings_.BaseDN))
				{
					return ShowErrorBox_(Strings.ChangeDomainDialog_invalidBaseText, Strings.ChangeDomainDialog_invalidBaseCaption);
				}

				if (ValidationFunction != null)
				{
					try
					{
						// Config is rebuilt here from the controls, so the function sees exactly
						// what the user entered.
						ValidationFunction(Config.ToString());
					}
					catch (SOperationAbortedException e)
					{
						if (Caltavex.Utils.Exceptions.Errors.BadParameter == e.Error)
						{
							if (NovellSelected_)
							{
								// CR and LF are trimmed from both ends of the inner message, which
								// is then passed as a format argument into the localized text.
								ShowErrorBox_(Strings.ChangeDomainDialog_connectionErrorText, Strings.ChangeDomainDialog_connectionErrorCaption, e.InnerMessage.Trim(new Char[] { '\r', '\n' }));
							}
							else
							{
								ShowErrorBox_(Strings.ChangeDomainDialog_connectionErrorADText, Strings.ChangeDomainDialog_connectionErrorCaption, e.InnerMessage.Trim(new Char[] { '\r', '\n' }));
							}

							return false;
						}

						// Rethrows with the original stack trace.
						throw;
					}
				}
			}
			else
			{
				if (ValidationFunction != null)
				{
					try
					{
						// For ActiveDirectory the external function runs before the domain-format
						// check, so a malformed domain reaches it first.
						ValidationFunction(Config.ToString());
					}
					catch (SOperationAbortedException e)
					{
						if (Caltavex.Utils.Exceptions.Errors.BadParameter == e.Error)
						{
							if (NovellSelected_)
							{
								ShowErrorBox_(Strings.ChangeDomainDialog_connectionErrorText, Strings.ChangeDomainDialog_connectionErrorCaption, e.InnerMessage.Trim(new Char[] { '\r', '\n' }));
							}
							else
							{
								ShowErrorBox_(Strings.ChangeDomainDialog_connectionErrorADText, Strings.ChangeDomainDialog_connectionErrorCaption, e.InnerMessage.Trim(new Char[] { '\r', '\n' }));
							}
							return false;
						}

						throw;
					}
				}

				// With the whole forest selected, no domain is required, so the format check is
				// skipped.
				if (!activeDirectorySettings_.ShowEntireForest)
				{
					if (!DOMAIN_REG_EX.IsMatch(activeDirectorySettings_.Domain))
					{
						return ShowErrorBox_(Strings.ChangeDomainDialog_invalidDomainText, Strings.ChangeDomainDialog_invalidDomainCaption);
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Always returns false, so callers can return its result directly to fail validation. args
		/// are formatted into the text string only, not the caption.
		/// </summary>
		private bool ShowErrorBox_(string textKey, string captionKey, params object[] args)
		{
			MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, textKey, args), LocalizationUtils.GetString(resourceManager_, captionKey), MessageBoxButtons.OK, MessageBoxIcon.Error);

			return false;
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer's components container is disposed here; child controls are
			// released by the base Form.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.domainTypeLabel_ = new System.Windows.Forms.Label();
            this.cardPanel_ = new System.Windows.Forms.Panel();
            this.eDirectorySettings_ = new Caltavex.Protector.Admin.App.UI.Administration.EDirectorySettings();
            this.activeDirectorySettings_ = new Caltavex.Protector.Admin.App.UI.Administration.ActiveDirectorySettings();
            this.okButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.cancelButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.helpButton_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.domainTypeCombo_ = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.cardLayout1 = new Syncfusion.Windows.Forms.Tools.CardLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
            this.cardPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.domainTypeCombo_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cardLayout1)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayout1
            // 
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.gridBagLayout1)).BottomMargin = 10;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.gridBagLayout1)).ContainerControl = this;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.gridBagLayout1)).HorzFarMargin = 10;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.gridBagLayout1)).HorzNearMargin = 10;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.gridBagLayout1)).TopMargin = 10;
            // 
            // domainTypeLabel_
            // 
            this.domainTypeLabel_.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this.domainTypeLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.domainTypeLabel_.Location = new System.Drawing.Point(10, 14);
            this.domainTypeLabel_.Name = "domainTypeLabel_";
            this.domainTypeLabel_.Size = new System.Drawing.Size(97, 13);
            this.domainTypeLabel_.TabIndex = 0;
            this.domainTypeLabel_.Text = "domainTypeLabel_";
            // 
            // cardPanel_
            // 
            this.gridBagLayout1.SetConstraints(this.cardPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 4, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this.cardPanel_.Controls.Add(this.eDirectorySettings_);
            this.cardPanel_.Controls.Add(this.activeDirectorySettings_);
            this.cardPanel_.Location = new System.Drawing.Point(10, 41);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.gridBagLayout1)).SetMinimumSize(this.cardPanel_, new System.Drawing.Size(200, 100));
            this.cardPanel_.Name = "cardPanel_";
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.gridBagLayout1)).SetPreferredSize(this.cardPanel_, new System.Drawing.Size(200, 100));
            this.cardPanel_.Size = new System.Drawing.Size(342, 218);
            this.cardPanel_.TabIndex = 1;
            // 
            // eDirectorySettings_
            // 
            this.eDirectorySettings_.BaseDN = "";
            this.cardLayout1.SetCardName(this.eDirectorySettings_, "ED");
            this.eDirectorySettings_.IsSecured = false;
            this.eDirectorySettings_.Location = new System.Drawing.Point(0, 0);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.cardLayout1)).SetMinimumSize(this.eDirectorySettings_, new System.Drawing.Size(272, 227));
            this.eDirectorySettings_.Name = "eDirectorySettings_";
            this.eDirectorySettings_.Password = "";
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.cardLayout1)).SetPreferredSize(this.eDirectorySettings_, new System.Drawing.Size(272, 227));
            this.eDirectorySettings_.ServerName = "";
            this.eDirectorySettings_.Size = new System.Drawing.Size(342, 218);
            this.eDirectorySettings_.TabIndex = 1;
            this.eDirectorySettings_.User = "";
            // 
            // activeDirectorySettings_
            // 
            this.cardLayout1.SetCardName(this.activeDirectorySettings_, "AD");
            this.activeDirectorySettings_.Domain = "";
            this.activeDirectorySettings_.Location = new System.Drawing.Point(0, 0);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.cardLayout1)).SetMinimumSize(this.activeDirectorySettings_, new System.Drawing.Size(272, 227));
            this.activeDirectorySettings_.Name = "activeDirectorySettings_";
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.cardLayout1)).SetPreferredSize(this.activeDirectorySettings_, new System.Drawing.Size(272, 227));
            this.activeDirectorySettings_.ShowEntireForest = true;
            this.activeDirectorySettings_.Size = new System.Drawing.Size(342, 218);
            this.activeDirectorySettings_.TabIndex = 1;
            // 
            // okButton_
            // 
            this.okButton_.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this.okButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.okButton_.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton_.HGap = 15;
            this.okButton_.Location = new System.Drawing.Point(156, 260);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.gridBagLayout1)).SetMinimumSize(this.okButton_, new System.Drawing.Size(87, 23));
            this.okButton_.Name = "okButton_";
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.gridBagLayout1)).SetPreferredSize(this.okButton_, new System.Drawing.Size(87, 23));
            this.okButton_.Size = new System.Drawing.Size(87, 23);
            this.okButton_.TabIndex = 2;
            this.okButton_.Text = "okButton_";
            this.okButton_.UIStyle = Xceed.UI.UIStyle.XP;
            // 
            // cancelButton_
            // 
            this.cancelButton_.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this.cancelButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.cancelButton_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton_.HGap = 15;
            this.cancelButton_.Location = new System.Drawing.Point(243, 260);
            this.cancelButton_.Name = "cancelButton_";
            this.cancelButton_.Size = new System.Drawing.Size(109, 23);
            this.cancelButton_.TabIndex = 3;
            this.cancelButton_.Text = "cancelButton_";
            this.cancelButton_.UIStyle = Xceed.UI.UIStyle.XP;
            // 
            // helpButton_
            // 
            this.gridBagLayout1.SetConstraints(this.helpButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.helpButton_.Disable = null;
            this.helpButton_.HelpTopic = "HelpTopics_General_Base";
            this.helpButton_.Location = new System.Drawing.Point(10, 259);
            this.helpButton_.MouseOver = null;
            this.helpButton_.Name = "helpButton_";
            this.helpButton_.Normal = null;
            this.helpButton_.Pressed = false;
            this.helpButton_.Selected = null;
            this.helpButton_.Size = new System.Drawing.Size(26, 26);
            this.helpButton_.TabIndex = 4;
            // 
            // panel1
            // 
            this.gridBagLayout1.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel1.Location = new System.Drawing.Point(107, 269);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.gridBagLayout1)).SetMinimumSize(this.panel1, new System.Drawing.Size(200, 5));
            this.panel1.Name = "panel1";
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.gridBagLayout1)).SetPreferredSize(this.panel1, new System.Drawing.Size(200, 5));
            this.panel1.Size = new System.Drawing.Size(49, 5);
            this.panel1.TabIndex = 5;
            // 
            // domainTypeCombo_
            // 
            this.domainTypeCombo_.AllowFreeText = false;
            this.domainTypeCombo_.AutoSize = true;
            this.domainTypeCombo_.AutosizeColumn = 0;
            this.gridBagLayout1.SetConstraints(this.domainTypeCombo_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
            this.domainTypeCombo_.DropDownControl.TabIndex = 0;
            this.domainTypeCombo_.DropDownResizable = false;
            this.domainTypeCombo_.Location = new System.Drawing.Point(117, 10);
            this.domainTypeCombo_.Name = "domainTypeCombo_";
            this.domainTypeCombo_.Size = new System.Drawing.Size(43, 21);
            this.domainTypeCombo_.TabIndex = 0;
            this.domainTypeCombo_.TextBoxArea.BackColor = System.Drawing.SystemColors.Window;
            this.domainTypeCombo_.TextBoxArea.CanSelect = false;
            this.domainTypeCombo_.TextBoxArea.HideCaret = true;
            this.domainTypeCombo_.TextBoxArea.Name = "";
            this.domainTypeCombo_.TextBoxArea.ReadOnly = true;
            this.domainTypeCombo_.TextBoxArea.TabIndex = 0;
            this.domainTypeCombo_.UIStyle = Xceed.UI.UIStyle.XP;
            this.domainTypeCombo_.SelectedIndexChanged += new System.EventHandler(this.domainTypeCombo_SelectedIndexChanged_);
            // 
            // cardLayout1
            // 
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.cardLayout1)).ContainerControl = this.cardPanel_;
            this.cardLayout1.LayoutMode = Syncfusion.Windows.Forms.Tools.CardLayoutMode.Stretch;
            this.cardLayout1.SelectedCard = "ED";
            // 
            // ChangeDomainDialog
            // 
            this.AcceptButton = this.okButton_;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton_;
            this.ClientSize = new System.Drawing.Size(362, 295);
            this.Controls.Add(this.domainTypeCombo_);
            this.Controls.Add(this.cancelButton_);
            this.Controls.Add(this.okButton_);
            this.Controls.Add(this.domainTypeLabel_);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.helpButton_);
            this.Controls.Add(this.cardPanel_);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeDomainDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ChangeDomainDialog";
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
            this.cardPanel_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.domainTypeCombo_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cardLayout1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
        Label domainTypeLabel_;
        Panel cardPanel_;
        /// <summary>
        /// Shows either the ActiveDirectory or the eDirectory settings control inside cardPanel_,
        /// stretched to fill it.
        /// </summary>
        Syncfusion.Windows.Forms.Tools.CardLayout cardLayout1;
        ActiveDirectorySettings activeDirectorySettings_;
        EDirectorySettings eDirectorySettings_;
        LayoutXPButton okButton_;
        LayoutXPButton cancelButton_;
        HelpButton helpButton_;
		Panel panel1;
		LayoutComboBox domainTypeCombo_;
		const string helpLinkIndex = "430";

        private System.Resources.ResourceManager resourceManager_;

		/// <summary>
		/// Copied from the incoming config by the Config setter.
		/// </summary>
		Caltavex.Common.Domain.DirectoryProviderType providerType_;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
    }
}
