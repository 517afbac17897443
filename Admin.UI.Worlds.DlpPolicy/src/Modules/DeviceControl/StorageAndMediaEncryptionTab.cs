/*
 * Shows and edits how storage devices are handled in a DLP policy, using three grids: one for
 * built-in storage device groups, one for extra storage settings (autorun, U3 smart functionality,
 * unsupported CD/DVD burning formats and, when licensed, antivirus scanning) and one for a
 * whitelist of custom device groups. The host must set Context first and then call Initialize.
 * Initialize reads the licence, builds images, cell templates and columns in Localize_, and fills
 * every grid from the SecurityPolicyFormatter; Activated later initializes the grids once. Each
 * cell edit is written straight into the formatter by the CellValueChanged handlers, so Save has
 * nothing left to do. Whitelist groups are added, edited, deleted, copied and pasted through
 * dialogs, the clipboard and EditCustomGroupFinished_, and every such change rebuilds the
 * whitelist grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Xml;
using Qios.DevSuite.Components;
using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;
using CellInfo = Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.ExtendedGrdControl.CellInfo;
using System.Windows.Forms;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.SecurityPolicy;
using Caltavex.UI.Common.Controls.SecurityPolicy.Utils;
using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Logic;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Caltavex.Utils.Xml;
using Xceed.Grid;
using Xceed.UI;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DeviceControl
{
	/// <summary>
	/// Policy property tab. Its fields hold the formatter and helpers taken from Context, cached
	/// images, localized column titles (which also serve as column keys) and CellInfo templates
	/// that several rows reuse.
	/// </summary>
	public class StorageAndMediaEncryptionTab : UserControl, IPolicyPropertyTab
	{				private const string IMAGES_PATH = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.Device_Control.";		private bool activated_;		private Dictionary<PolicyPropertiesContextItems, object> context_;		private ResourceManager resourceManager_;		private EventLocalizer eventLocalizer_;		private SecurityPolicyFormatter policyFormatter_;		private ILicensingInfo licensingInfo_;		private Caltavex.Common.Policy.DlpPolicy dlpPolicy_;		private IPolicyManager policyManager_;		private Image allowImage_;		private Image blockImage_;		private Image readOnlyImage_;		private Image encryptImage_;		private Image storageImage_;		private Image scanImage_;		private Image dontScanImage_;		private CellInfo floppyCellInfo_;		private CellInfo allowRestrictCellInfo_;		private CellInfo allowBlockCellInfo_;		private CellInfo u3SmartFuncCellInfo_;		private string deviceTypeColName_;		private string securityActionColName_;		private string logColName_;		private string fileControlColName_;		private string nameColName_;		private string settingsColName_;		private string messageColName_;		private bool mediaEncryptionEnabled_;		private const string STORAGE_ATTR_TYPE = "StorageControl";		private Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages.MessagesHandler messagesHandler_;				private QContextMenu contextMenu_;		private QMenuItem miCopy_;		private QMenuItem miPaste_;

		/// <summary>
		/// Designer container; the context menu is also created against it, and Dispose disposes
		/// it.
		/// </summary>
		private IContainer components;
		private LayoutPanel pnlMain_;
		private GridBagLayout pnlMainLayout_;
		private AutoSizeLabel lblDescription_;
		private BorderedLayoutLabel brdrLabelStorage_;
		/// <summary>
		/// Grid of built-in storage device groups; its row ids are BuiltinStorageDeviceGroups
		/// values, which the cell handler casts back.
		/// </summary>
		private ExtendedGrdControl storageExtendedGrd_;
		/// <summary>
		/// Settings grid; its row ids are StorageDeviceType values, and it shares its cell-change
		/// handler with storageExtendedGrd_.
		/// </summary>
		private ExtendedGrdControl storageSettingsExtendedGrd_;
		private BorderedLayoutLabel brdrLabelStorageWhiteList_;
		/// <summary>
		/// Whitelist grid; its row ids are the custom group names, which the handlers read back
		/// through SelectedRowId.
		/// </summary>
		private ExtendedGrdControl storageWhiteListGrd_;
		private Panel pnlWhiteListButtons_;
		private Panel pnlPushLeft_;
		private LayoutXPButton btnNewStorage_;
		private LayoutXPButton btnEditStorage_;
		private LayoutXPButton btnDeleteStorage_;
		private GridBagLayout pnlWhiteListLayout;
		private LayoutPanel pnlPushUp_;

		/// <summary>
		/// Strings holds resource keys for localized text. StorageDeviceType values are the row ids
		/// of the settings grid, and each member name is also passed to LocalizationUtils.GetString
		/// as the resource key for that row's first cell.
		/// </summary>
		private static class Strings		{			public const string TAB_NAME = "StorageAndMediaEncryptionTab_TabName";			public const string STORAGE_BORDER = "DevicesPolicyPropertiesTab_BrdrStorage";			public const string NEW_STORAGE_BUTTON = "DevicesPolicyPropertiesTab_BtnNewStorage";			public const string EDIT_STORAGE_BUTTON = "DevicesPolicyPropertiesTab_BtnEditStorage";			public const string DELETE_STORAGE_BUTTON = "DevicesPolicyPropertiesTab_BtnDeleteStorage";			public const string STORAGE_WHITE_LIST_BORDER = "DevicesPolicyPropertiesTab_BrdrStorageWhiteList";			public const string COLUMNS_FILE_CONTROL = "DevicesPolicyPropertiesTab_Columns_FileControl";			public const string COLUMNS_NAME = "DevicesPolicyPropertiesTab_Columns_Name";			public const string COLUMNS_LOG = "DevicesPolicyPropertiesTab_Columns_Log";			public const string COLUMNS_DEVICE_TYPE = "DevicesPolicyPropertiesTab_Columns_DeviceType";			public const string COLUMNS_SECURITY_ACTION = "DevicesPolicyPropertiesTab_Columns_SecurityAction";			public const string COLUMNS_STORAGE_SETTINGS = "DevicesPolicyPropertiesTab_Columns_StorageSettings";			public const string COLUMNS_MESSAGE = "DevicesPolicyPropertiesTab_Columns_Message";			public const string EMPTY_WHITE_LIST_TEXT = "DevicesPolicyPropertiesTab_EmptyWhiteListText";			public const string DEVICES_DELETE_STORAGE_GROUP_TEXT = "DevicesPolicyPropertiesTab_DeleteStorageGroupText";			public const string DEVICES_DELETE_STORAGE_GROUP_TITLE = "DevicesPolicyPropertiesTab_DeleteStorageGroupTitle";			public const string LABEL_DESCRIPTION_TEXT = "StorageDevices_LblDescriptionText";			public const string SCAN_LABEL = "DevicesPolicyPropertiesTab_ScanLabel";			public const string DONT_SCAN_LABEL = "DevicesPolicyPropertiesTab_DontScanLabel";			public const string AUTHORIZED_APP_ACCESS_LABEL = "DevicesPolicyPropertiesTab_AuthorizedAppAccessLabel";		}		public enum StorageDeviceType		{			StorageDeviceAutorun = 0,			U3SmartFunctionality,			BlockUnsupportedBurningFormats,			RemovableStorage,			AntiVirus,		}

		/// <summary>
		/// Manifest resource names of embedded images, each built by prefixing IMAGES_PATH; they
		/// must match the names embedded in the executing assembly for Image.FromStream to get a
		/// stream.
		/// </summary>
		private static class Images
		{
			public const string ALLOWED = IMAGES_PATH + "Allowed.gif";
			public const string BLOCKED = IMAGES_PATH + "Blocked.gif";
			public const string READ_ONLY = IMAGES_PATH + "ReadOnly.gif";
			public const string ENCRYPTED = IMAGES_PATH + "Encrypted.gif";
			public const string STORAGE = IMAGES_PATH + "ic_storage.ico";
			public const string SCAN_AV = IMAGES_PATH + "ScanAV.gif";
			public const string SCAN_AV_DISABLED = IMAGES_PATH + "ScanAVDisabled.gif";
			public const string DEVICE_MODEL = IMAGES_PATH + "DeviceModelsGroup.gif";
			public const string DISTINCT_MODEL = IMAGES_PATH + "DistinctDevicesGroup.gif";
			public const string MEDIA_GROUP = IMAGES_PATH + "MediaGroup.gif";
		}
		public StorageAndMediaEncryptionTab()
		{
			// Double buffering with user painting is turned on, and UpdateStyles applies it before
			// the child controls are built.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.UserPaint, true);
			UpdateStyles();

			InitializeComponent();

		}

		/// <summary>
		/// Starts with an empty delegate, so it can be invoked without a null check.
		/// </summary>
		public event EventHandler SettingsChanged = delegate { };

		/// <summary>
		/// Enables or disables all three grids and the three whitelist buttons together; there is
		/// no getter.
		/// </summary>
		public bool Editable
		{
			set
			{
				btnDeleteStorage_.Enabled = value;
				btnEditStorage_.Enabled = value;
				btnNewStorage_.Enabled = value;
				storageExtendedGrd_.Enabled = value;
				storageSettingsExtendedGrd_.Enabled = value;
				storageWhiteListGrd_.Enabled = value;
			}
		}

		public Control TabObject
		{
			get { return this; }
		}

		public string TabName
		{
			// Looks up resourceManager_, so Context must be set before the name is read.
			get { return LocalizationUtils.GetString(resourceManager_, Strings.TAB_NAME); }
		}

		/// <summary>
		/// Always returns true: the cell handlers and dialog handlers push every edit into the
		/// policy formatter as it happens, so nothing is left pending.
		/// </summary>
		public bool BeforeSave()
		{
            return true;
	    }

	    public void Save()
		{			// Nothing to save.
		}

		public void SaveCompleted()
		{			// Nothing to do.
		}

		public void Initialize()
		{
            // Needs resourceManager_, policyFormatter_ and messagesHandler_ from Context, so the
            // Context setter must run before this method.
            eventLocalizer_ = new EventLocalizer(LocalizationUtils.CultureInfo);
    		// Read before any column is built, because the security action lists add the Encrypt
    		// choice only when this flag is set.
    		mediaEncryptionEnabled_  = LicensingInfo_.IsFeatureEnabled(ApplicationFeatures.MediaEncryption.ToString());

            // Sized again in Activated and after whitelist changes, once the grids hold their
            // rows.
            AdjustMainPanelHeight_();
			Localize_();
			// Localize_ must run before the Init methods, because they use the images, CellInfo
			// templates and column titles it creates.
			InitStorageGrid_();
			InitStorageSettingsGrid_();
			InitStorageWhileListGrid_();
            // Edit and Delete start disabled when no whitelist row is selected.
            UpdateStorageWhiteListButtons_();
		}

		public Dictionary<PolicyPropertiesContextItems, object> Context
		{
			set
			{
				// A null dictionary throws. A missing key throws from the dictionary indexer, and
				// an entry of the wrong type becomes null through the as casts.
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				context_ = value;
				resourceManager_ = context_[PolicyPropertiesContextItems.ResourceManager] as ResourceManager;
				policyFormatter_ = value[PolicyPropertiesContextItems.UIPolicyFormatter] as SecurityPolicyFormatter;
				dlpPolicy_ = context_[PolicyPropertiesContextItems.DlpPolicy] as Caltavex.Common.Policy.DlpPolicy;
				policyManager_ = context_[PolicyPropertiesContextItems.PolicyManager] as IPolicyManager;
				messagesHandler_ = context_[PolicyPropertiesContextItems.MessagingHandler] as Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages.MessagesHandler;
			}

		}

		public void Activated()
		{
			// The grids are initialized only on the first activation; later activations do
			// nothing.
			if (!activated_)
			{
                AdjustMainPanelHeight_();

				storageExtendedGrd_.Initialize();
				storageSettingsExtendedGrd_.Initialize();
				storageWhiteListGrd_.Initialize();

				activated_ = true;
			}

		}

		public bool IsForceAllowed
		{
			get
			{
				// Always false.
				return false;
			}
		}

		public string HelpTopic
		{
			get { return HelpTopics.PolicyWorld.ProtectorPolicy.StorageAndMediaEncryptionTab; }
		}

		private void AdjustMainPanelHeight_()
		{
			// The panel height becomes the layout's minimum height plus the description label's
			// full height with its top and bottom insets. For example, a 14-pixel label with zero
			// vertical insets over a 600-pixel layout minimum gives 614. OnResize compares this
			// height with the control's height.
			GridBagConstraints labelConstraints = pnlMainLayout_.GetConstraints(lblDescription_);
			int labelMinHeight = lblDescription_.Height + 
								labelConstraints.Insets.Top + labelConstraints.Insets.Bottom;
			pnlMain_.Height = labelMinHeight + pnlMainLayout_.MinimumLayoutSize().Height;
		}

		// localize method, the method does the following:
		// localize the text of the label
		private void Localize_()
		{
			lblDescription_.Text = LocalizationUtils.GetString(resourceManager_, "StorageDevices_LblDescriptionText");
			// The order of these calls matters: images come before the CellInfo templates that
			// hold them, column titles before the grid columns named by them, and the menu items
			// before any context menu can be shown.
			LocalizeImages_();
			LocalizeCellInfo_();
			LocalizeCaptions_();
			LocalizeButtons_();
			LocalizeColumnName_();
			LocalizeStorageExtendedGrid_();
			LocalizeStorageWhiteListGrid_();
			LocalizeStorageSettingsGrid_();
			CreateContextMenuItems_();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			//must do it to enable scroll bars
			if (pnlMain_.Height > Height)
			{
				// When the panel is taller than the control, AutoScroll shows a vertical bar, so
				// the panel is narrowed by the bar's width to fit beside it; for example, a
				// 617-pixel control with a 17-pixel bar gives 600.
				pnlMain_.Width = Width - SystemInformation.VerticalScrollBarWidth;
			}
			else
			{
				pnlMain_.Width = Width;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Both storage grids use the same handler, which tells them apart by the type of the
			// row id.
			storageExtendedGrd_.CellValueChanged += storageExtendedGrd_CellValueChanged_;
			storageSettingsExtendedGrd_.CellValueChanged += storageExtendedGrd_CellValueChanged_;
			storageWhiteListGrd_.CellValueChanged += storageWhiteListGrd_CellValueChanged_;

			// The whitelist is the only grid with selection, context menu and double-click
			// handling.
			storageWhiteListGrd_.SelectionChanged += storageWhiteListGrd_SelectionChanged_;
			storageWhiteListGrd_.DisplayContextMenu += storageWhiteListGrd_DisplayContextMenu_;
			storageWhiteListGrd_.RowDoubleClicked += storageWhiteListGrd_RowDoubleClicked_;
		}

		//white list events
		private void storageWhiteListGrd_SelectionChanged_(object sender, EventArgs e)
		{
            UpdateStorageWhiteListButtons_();
		}

        private void UpdateStorageWhiteListButtons_()
		{
			// Edit and Delete need a selected row, because both handlers read the group from
			// SelectedRowId.
			btnDeleteStorage_.Enabled = null != storageWhiteListGrd_.SelectedRowId;
			btnEditStorage_.Enabled = null != storageWhiteListGrd_.SelectedRowId;
		}

		// when the cell is changed, we update the file.
		private void storageWhiteListGrd_CellValueChanged_(object sender, ExtendedGrdControl.GridEventArgs e)
		{
			// Row ids of this grid are the group names, so the edited row is taken to be the
			// selected one.
			string groupName = (storageWhiteListGrd_.SelectedRowId as string);
			if (e.ColumnName == securityActionColName_)
			{
				// Security action values come from GetSecurityActionsForStorage_, so the cast
				// stays within Allow, AllowButCheck, ReadOnly and Encrypt.
				policyFormatter_.SetSecurityOfCustomStorageDeviceGroup(groupName, (SecurityActions)e.Values[e.ColumnIndex]);
                
				// update the message
				CellRow row = (CellRow)((ExtendedGrdControl)sender).SelectedRow;
				// The message column is last in every grid, so the final cell gets the message
				// text for the new action; GetMessage_ shows AllowButCheck with the Block message.
				row.Cells[row.Cells.Count - 1].Value = GetMessage_((SecurityActions)e.Values[e.ColumnIndex]);
			}
			else if (e.ColumnName == logColName_)
				policyFormatter_.SetLoggingOfStorageDevicesActivity(groupName, (EventActions)e.Values[e.ColumnIndex]);
			else if (e.ColumnName == fileControlColName_)
			{
				// The chosen file control value is written both as the file type control action
				// and as the file shadowing action of the group.
				policyFormatter_.SetFileTypeControlActionOfStorageDevicesActivity(groupName, (FileTypeControlActions)e.Values[e.ColumnIndex]);
				policyFormatter_.SetFileShadowingActionOfStorageDevicesActivity(groupName, (FileTypeControlActions)e.Values[e.ColumnIndex]);
			}
		}

		// when the cell changes, we update the file
		private void storageExtendedGrd_CellValueChanged_(object sender, ExtendedGrdControl.GridEventArgs e)
		{
			// Handles both storageExtendedGrd_ and storageSettingsExtendedGrd_; the row id type
			// (BuiltinStorageDeviceGroups or StorageDeviceType) picks the formatter call.
			if (e.ColumnName == securityActionColName_)
			{
				SecurityActions action = (SecurityActions)e.Values[e.ColumnIndex];
				bool updateMessage = true;

				//this is builtin groups
				if (e.RowId is BuiltinStorageDeviceGroups)
				{
					// Each built-in group row stores its own security action.
					policyFormatter_.SetSecurityOfBuiltinStorageDeviceGroup((BuiltinStorageDeviceGroups)e.RowId, action);
				}

				//this is storage settings  
				else if (e.RowId is StorageDeviceType)
				{
					// The antivirus cell maps one grid value onto two formatter settings,
					// authorized application access and antivirus scan mode.
					if (StorageDeviceType.AntiVirus == (StorageDeviceType)e.RowId)
					{
						if (action == SecurityActions.AllowButCheck)
						{
							// Picking the authorized application access entry (AllowButCheck)
							// stores access Allow and scan Block; InitAntiVirusInfo_ reads this
							// pair back as AllowButCheck.
							policyFormatter_.SetAuthorizedAppAccessMode(SecurityActions.Allow);
							policyFormatter_.SetAntiVirusScanMode(SecurityActions.Block);
						}
						else if (action == SecurityActions.Allow)
						{
							policyFormatter_.SetAuthorizedAppAccessMode(SecurityActions.Block);
							policyFormatter_.SetAntiVirusScanMode(SecurityActions.Allow);
						}
						else
						{
							// Block, the don't-scan entry, turns both settings off.
							policyFormatter_.SetAuthorizedAppAccessMode(SecurityActions.Block);
							policyFormatter_.SetAntiVirusScanMode(SecurityActions.Block);
						}
						// The antivirus row keeps its fixed empty message cell, so the message is
						// not rewritten.
						updateMessage = false;
					}
					else if (StorageDeviceType.StorageDeviceAutorun == (StorageDeviceType)e.RowId)
					{
						policyFormatter_.SetSecurityOfAutorun(action);
					}
					else if (StorageDeviceType.U3SmartFunctionality == (StorageDeviceType)e.RowId)
					{
						// The U3 setting is stored on the RemovableStorage group, not on a
						// separate group.
						policyFormatter_.SetSmartFunctionalitySecurityAction(BuiltinStorageDeviceGroups.RemovableStorage, action);
					}
					else if (StorageDeviceType.BlockUnsupportedBurningFormats == (StorageDeviceType)e.RowId)
					{
						// Any action other than Allow counts as blocking; for example, Block gives
						// true. InitStorageSettingsGrid_ maps true back to Block and false to
						// Allow.
						bool blockUnsupportedBurnFormats = action != SecurityActions.Allow;
						BooleanPropertyValue burningFormatsProperty = new BooleanPropertyValue(blockUnsupportedBurnFormats);
						policyFormatter_.SetSecurityPropertyValue(SecurityPolicyFormatter.SecurityProperties.BlockUnsupportedCDDVDBurningFormats, burningFormatsProperty);
					}
				}

				//update the message
				if (updateMessage)
				{
					// Same update of the last cell as in the whitelist handler.
					CellRow row = (CellRow)((ExtendedGrdControl)sender).SelectedRow;
					row.Cells[row.Cells.Count - 1].Value = GetMessage_((SecurityActions)e.Values[e.ColumnIndex]);
				}
			}
			else if (e.ColumnName == logColName_)
			{
				if (e.RowId is StorageDeviceType)
				{
					// Log edits on settings rows are stored against the RemovableStorage group;
					// rows of the other grid cast their id to their own built-in group.
					policyFormatter_.SetLoggingOfStorageDevicesActivity(BuiltinStorageDeviceGroups.RemovableStorage, (EventActions)e.Values[e.ColumnIndex]);
				}
				else
				{
					policyFormatter_.SetLoggingOfStorageDevicesActivity((BuiltinStorageDeviceGroups)e.RowId, (EventActions)e.Values[e.ColumnIndex]);
				}
			}
			else if (e.ColumnName == fileControlColName_)
			{
				if (e.RowId is StorageDeviceType)
				{
					// File control on settings rows also goes to RemovableStorage, and the value
					// is written both as the file type action and as the shadowing action.
					policyFormatter_.SetFileTypeControlActionOfStorageDevicesActivity(BuiltinStorageDeviceGroups.RemovableStorage, (FileTypeControlActions)e.Values[e.ColumnIndex]);
					policyFormatter_.SetFileShadowingActionsOfStorageDevices(BuiltinStorageDeviceGroups.RemovableStorage, (FileTypeControlActions)e.Values[e.ColumnIndex]);
				}
				else
				{
					// Built-in group rows write the same value to both file type control and
					// shadowing.
					policyFormatter_.SetFileTypeControlActionOfStorageDevicesActivity((BuiltinStorageDeviceGroups)e.RowId, (FileTypeControlActions)e.Values[e.ColumnIndex]);
					policyFormatter_.SetFileShadowingActionsOfStorageDevices((BuiltinStorageDeviceGroups)e.RowId, (FileTypeControlActions)e.Values[e.ColumnIndex]);
				}
			}

		}

		// second section of storage
		private void LocalizeStorageSettingsGrid_()
		{
			// The settings grid has three columns: name, security action and message. The message
			// column lists every string from messagesHandler_ as both values and display text.
			storageSettingsExtendedGrd_.Columns.Add(new ExtendedGrdControl.Column(settingsColName_, typeof(string), null, "", null));
			storageSettingsExtendedGrd_.Columns.Add(new ExtendedGrdControl.Column(securityActionColName_, typeof(SecurityActions), GetSecurityActionsForStorage_(), GetSecurityDisplayForStorage_(), GetSecurityImagesForStorage_()));
			storageSettingsExtendedGrd_.Columns.Add(new ExtendedGrdControl.Column(messageColName_, typeof(string), messagesHandler_.GetAllStrings(), messagesHandler_.GetAllStrings(), null));
		}

		//localize white list grid
		private void LocalizeStorageWhiteListGrid_()
		{
			// The column order (name, action, log, file control, message) must match the argument
			// order of AddRow in InitStorageWhileListGrid_, and the message column must stay last
			// for the cell handlers.
			storageWhiteListGrd_.Font = LocalizationUtils.NormalFont;
			storageWhiteListGrd_.Columns.Add(new ExtendedGrdControl.Column(nameColName_, typeof(string), null, "", null));
			storageWhiteListGrd_.Columns.Add(new ExtendedGrdControl.Column(securityActionColName_, typeof(SecurityActions), GetSecurityActionsForStorage_(), GetSecurityDisplayForStorage_(), GetSecurityImagesForStorage_()));
			// Log choices are offered in this order, each shown with its localized name.
			storageWhiteListGrd_.Columns.Add(new ExtendedGrdControl.Column(logColName_, typeof(EventActions), new object[] { EventActions.Ignore, EventActions.TransactionAlone, EventActions.TransactionAndFile }, new string[] { eventLocalizer_.ToString(EventActions.Ignore), eventLocalizer_.ToString(EventActions.TransactionAlone), eventLocalizer_.ToString(EventActions.TransactionAndFile) }, null));
			// File control adds Inherited to the three explicit choices; EditCustomGroupFinished_
			// gives new groups Inherited.
			storageWhiteListGrd_.Columns.Add(new ExtendedGrdControl.Column(fileControlColName_, typeof(FileTypeControlActions), new object[] { FileTypeControlActions.File, FileTypeControlActions.ReadOnly, FileTypeControlActions.BlockWriteOrRename, FileTypeControlActions.Inherited }, new string[] { eventLocalizer_.ToString(FileTypeControlActions.File), eventLocalizer_.ToString(FileTypeControlActions.ReadOnly), eventLocalizer_.ToString(FileTypeControlActions.BlockWriteOrRename), eventLocalizer_.ToString(FileTypeControlActions.Inherited) }, null));
            storageWhiteListGrd_.Columns.Add(new ExtendedGrdControl.Column(messageColName_, typeof(string), messagesHandler_.GetAllStrings(), messagesHandler_.GetAllStrings(), null));
			// Text the grid shows when there are no custom groups.
			storageWhiteListGrd_.EmptyGridDescription = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_EmptyWhiteListText");
		}

		//localize additional details grid
		private void LocalizeStorageExtendedGrid_()
		{
			// The column order matches the cell array that AddToStorageDeviceGrid_ passes to
			// AddRow.
			storageExtendedGrd_.Columns.Add(new ExtendedGrdControl.Column(deviceTypeColName_, typeof(string), null, "", null));
			storageExtendedGrd_.Columns.Add(new ExtendedGrdControl.Column(securityActionColName_, typeof(SecurityActions), GetSecurityActionsForStorage_(), GetSecurityDisplayForStorage_(), GetSecurityImagesForStorage_()));
			storageExtendedGrd_.Columns.Add(new ExtendedGrdControl.Column(logColName_, typeof(EventActions), new object[] { EventActions.Ignore, EventActions.TransactionAlone, EventActions.TransactionAndFile }, new string[] { eventLocalizer_.ToString(EventActions.Ignore), eventLocalizer_.ToString(EventActions.TransactionAlone), eventLocalizer_.ToString(EventActions.TransactionAndFile) }, null));
			storageExtendedGrd_.Columns.Add(new ExtendedGrdControl.Column(fileControlColName_, typeof(FileTypeControlActions), new object[] { FileTypeControlActions.File, FileTypeControlActions.ReadOnly, FileTypeControlActions.BlockWriteOrRename, FileTypeControlActions.Inherited }, new string[] { eventLocalizer_.ToString(FileTypeControlActions.File), eventLocalizer_.ToString(FileTypeControlActions.ReadOnly), eventLocalizer_.ToString(FileTypeControlActions.BlockWriteOrRename), eventLocalizer_.ToString(FileTypeControlActions.Inherited) }, null));
			storageExtendedGrd_.Columns.Add(new ExtendedGrdControl.Column(messageColName_, typeof(string), messagesHandler_.GetAllStrings(), messagesHandler_.GetAllStrings(), null));
		}

		//localize column names
		private void LocalizeColumnName_()
		{
			// These localized titles are also the column keys: the cell handlers compare
			// e.ColumnName with them and GetRowValues is indexed by them, so all the titles must
			// differ from each other for the right branch to run.
			fileControlColName_ = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_Columns_FileControl");
			deviceTypeColName_ = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_Columns_DeviceType");
			nameColName_ = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_Columns_Name");
			logColName_ = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_Columns_Log");
			securityActionColName_ = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_Columns_SecurityAction");
			settingsColName_ = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_Columns_StorageSettings");
			messageColName_ = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_Columns_Message");
		}

		//localize buttons
		private void LocalizeButtons_()
		{
			btnNewStorage_.Text = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_BtnNewStorage");
			btnEditStorage_.Text = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_BtnEditStorage");
			btnDeleteStorage_.Text = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_BtnDeleteStorage");

			// Button widths are adjusted after the localized texts are set, so they fit the real
			// text.
			ControlUtils.AdjustButtonsWidths(btnNewStorage_, btnEditStorage_, btnDeleteStorage_);
		}

		// localize the captons
		private void LocalizeCaptions_()
		{
			// Captions of the two bordered section headers.
			brdrLabelStorage_.Caption = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_BrdrStorage");
			brdrLabelStorageWhiteList_.Caption = LocalizationUtils.GetString(resourceManager_, "DevicesPolicyPropertiesTab_BrdrStorageWhiteList");
		}

		// localize the cell info details
		private void LocalizeCellInfo_()
		{
			//first localize the floppy cell info
			floppyCellInfo_ = new CellInfo();
			floppyCellInfo_.IsEmpty = false;
			// Floppy rows store AllowButCheck but show it with the Block text and image; this
			// template offers no Encrypt choice.
			floppyCellInfo_.AvailableValues = new object[] { SecurityActions.Allow, SecurityActions.AllowButCheck, SecurityActions.ReadOnly };
			floppyCellInfo_.DisplayValues = new string[] { eventLocalizer_.ToString(SecurityActions.Allow), eventLocalizer_.ToString(SecurityActions.Block), eventLocalizer_.ToString(SecurityActions.ReadOnly) };
			floppyCellInfo_.Images = new Image[] { allowImage_, blockImage_, readOnlyImage_ };
			//then the allow restrict cell info
			allowRestrictCellInfo_ = new CellInfo();
			allowRestrictCellInfo_.IsEmpty = false;
			// Allows only Allow or AllowButCheck, with AllowButCheck shown as Block, for the
			// Windows 2000 volume row.
			allowRestrictCellInfo_.AvailableValues = new object[] { SecurityActions.Allow, SecurityActions.AllowButCheck };
			allowRestrictCellInfo_.DisplayValues = new string[] { eventLocalizer_.ToString(SecurityActions.Allow), eventLocalizer_.ToString(SecurityActions.Block) };
			allowRestrictCellInfo_.Images = new Image[] { allowImage_, blockImage_ };
			// then the allow block cell info
			allowBlockCellInfo_ = new CellInfo();
			allowBlockCellInfo_.IsEmpty = false;
			// Uses the real Block value. The autorun row and the burning formats row share this
			// template, and each sets CellValue just before its AddRow.
			allowBlockCellInfo_.AvailableValues = new object[] { SecurityActions.Allow, SecurityActions.Block };
			allowBlockCellInfo_.DisplayValues = new string[] { eventLocalizer_.ToString(SecurityActions.Allow), eventLocalizer_.ToString(SecurityActions.Block) };
			allowBlockCellInfo_.Images = new Image[] { allowImage_, blockImage_ };
			// then the u3 block cell info
			u3SmartFuncCellInfo_ = new CellInfo();
			u3SmartFuncCellInfo_.IsEmpty = false;
			// Allow or Block for the U3 smart functionality row.
			u3SmartFuncCellInfo_.AvailableValues = new object[] { SecurityActions.Allow, SecurityActions.Block };
			u3SmartFuncCellInfo_.DisplayValues = new string[] { eventLocalizer_.ToString(SecurityActions.Allow), eventLocalizer_.ToString(SecurityActions.Block) };
			u3SmartFuncCellInfo_.Images = new Image[] { allowImage_, blockImage_ };
		}

		// localize the images
		private void LocalizeImages_()
		{
			// Each image is decoded once here from the assembly's embedded resources and shared by
			// all grids and templates.
			allowImage_ = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(Images.ALLOWED));
			blockImage_ = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(Images.BLOCKED));
			readOnlyImage_ = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(Images.READ_ONLY));
			encryptImage_ = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(Images.ENCRYPTED));
			storageImage_ = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(Images.STORAGE));
			scanImage_ = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(Images.SCAN_AV));
			dontScanImage_ = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(Images.SCAN_AV_DISABLED));
		}

		/// <summary>
		/// Resolved on first use from the common service registry and then cached in
		/// licensingInfo_.
		/// </summary>
		private ILicensingInfo LicensingInfo_
		{
			get
			{
				if (licensingInfo_ == null)
				{
					IServiceRegistry registry = DIUtils.GetComponent<IServiceRegistry> ( "commonServiceRegistry");					licensingInfo_ = registry.GetService<ILicensingInfo>();
				}
				return licensingInfo_;
			}
		}

		// return the security actions for grid
		private IList<string> GetSecurityDisplayForStorage_()
		{
			// This list runs parallel to GetSecurityActionsForStorage_ and
			// GetSecurityImagesForStorage_: entry i of each describes the same choice, so
			// AllowButCheck is shown with the Block text. It has four entries when media
			// encryption is licensed and three otherwise.
			List<string> list = new List<string>();
			list.Add(eventLocalizer_.ToString(SecurityActions.Allow));
			list.Add(eventLocalizer_.ToString(SecurityActions.Block));
			list.Add(eventLocalizer_.ToString(SecurityActions.ReadOnly));
			if (mediaEncryptionEnabled_)
			{
				list.Add(eventLocalizer_.ToString(SecurityActions.Encrypt));
			}
			return list;
		}

		// return the security actions for grid
		private IList<object> GetSecurityActionsForStorage_()
		{
			// Stored values; the second one is AllowButCheck, which the grid shows as Block.
			List<object> list = new List<object>();
			list.Add(SecurityActions.Allow);
			list.Add(SecurityActions.AllowButCheck);
			list.Add(SecurityActions.ReadOnly);
			if (mediaEncryptionEnabled_)
			{
				list.Add(SecurityActions.Encrypt);
			}
			return list;
		}

		// return the images for grid
		private IList<Image> GetSecurityImagesForStorage_()
		{
			// Images in the same order as the stored values and display strings.
			List<Image> list = new List<Image>();
			list.Add(allowImage_);
			list.Add(blockImage_);
			list.Add(readOnlyImage_);
			if (mediaEncryptionEnabled_)
			{
				list.Add(encryptImage_);
			}
			return list;
		}

		// add details to the grid
		// deviceInfo - cell info for device
		// action info - the info on actions for this device
		// fileType - the file type enum if null is not displayed
		// message - the message option
		private void AddToStorageDeviceGrid_(BuiltinStorageDeviceGroups device, CellInfo deviceInfo, CellInfo actionInfo, CellInfo fileTypeInfo, CellInfo messageInfo)
		{
			// security action
			SecurityActions securityAction = policyFormatter_.GetSecurityOfBuiltinStorageDeviceGroup(device);

			// the device string
			string deviceString = eventLocalizer_.ToString(device);

			//get the message to be displayed
			string message = GetMessage_(securityAction);

			// insert the device
			deviceInfo.AvailableValues = new object[] { deviceString };
			// The caller's CellInfo objects are written again for each row: the device name, the
			// message and the current action are set here just before AddRow.
			deviceInfo.DisplayValues = new string[] { deviceString };
			deviceInfo.CellValue = deviceString;

			//insert the message value
			messageInfo.DisplayValues = new string[] { message };
			messageInfo.CellValue = message;

			// insert the fil etype info
			object fileTypeAction = (object)fileTypeInfo ?? policyFormatter_.GetFileTypeControlActionOfStorageDevicesActivity(device);

			//insert the security action
			actionInfo.CellValue = securityAction;
			// Cells in column order: device, security action, log action read from the policy,
			// file type, and message. The file type cell is the policy value when fileTypeInfo is
			// null, or the caller's CellInfo otherwise.
			storageExtendedGrd_.AddRow(device, new object[] { deviceInfo, 
                                                              actionInfo, 
                                                              policyFormatter_.GetLoggingOfStorageDevicesActivity(device), 
                                                              fileTypeAction, 
                                                              messageInfo });
		}

		private void Storage_MessageOnClick_(object sender, EventArgs e)
		{
			DataCell cell = (DataCell)sender;
			// Empty message cells, such as the antivirus row's, ignore clicks.
			if (cell.Value.ToString() != string.Empty)	
			{
				// Column index 1 is the security action column in every grid; its string form is
				// parsed back to the enum, and AllowButCheck is treated as Block, as in
				// GetMessage_.
				SecurityActions action = (SecurityActions)Enum.Parse(typeof(SecurityActions), cell.ParentRow.Cells[1].Value.ToString());
				if (action == SecurityActions.AllowButCheck)
					action = SecurityActions.Block;
				this.messagesHandler_.EditEndUserMessage(TrayIconSources.DevicesSecurityAction, action);
				// All three grids are rebuilt so that every message cell shows the edited end-user
				// text.
				InitStorageGrid_();
				InitStorageSettingsGrid_();
                InitStorageWhileListGrid_();
			}
		}

		// storage grid
		private void InitStorageGrid_()
		{
			//clear the grid
			storageExtendedGrd_.ClearData();

			// initialize cell info
			CellInfo blockInfo = new CellInfo();
			// An empty cell, passed as the file type cell for rows that offer no file control.
			blockInfo.IsEmpty = true;

			// the removable storage is only the info
			CellInfo removableInfo = new CellInfo();
			removableInfo.IsEmpty = false;
			// One device cell template is shared by every row of this grid; only its values change
			// per row.
			removableInfo.Images = new Image[] { storageImage_ };

			// removable storage
			CellInfo removableActionInfo = new CellInfo();
			removableActionInfo.IsEmpty = false;
			// removableActionInfo and physicalActionInfo offer the same choices but are separate
			// objects, because AddToStorageDeviceGrid_ writes each row's CellValue into them.
			removableActionInfo.AvailableValues = GetSecurityActionsForStorage_();
			removableActionInfo.DisplayValues = GetSecurityDisplayForStorage_();
			removableActionInfo.Images = GetSecurityImagesForStorage_();

			// physical cd dvd
			CellInfo physicalActionInfo = new CellInfo();
			physicalActionInfo.IsEmpty = false;
			physicalActionInfo.AvailableValues = GetSecurityActionsForStorage_();
			physicalActionInfo.DisplayValues = GetSecurityDisplayForStorage_();
			physicalActionInfo.Images = GetSecurityImagesForStorage_();

			// message
			CellInfo messageInfo = new CellInfo();
			// Clicking a message cell opens the end-user message editor through
			// Storage_MessageOnClick_.
			messageInfo.OnClick = Storage_MessageOnClick_;
			// now create the new table
			AddToStorageDeviceGrid_(BuiltinStorageDeviceGroups.RemovableStorage, removableInfo, removableActionInfo, null, messageInfo);
			AddToStorageDeviceGrid_(BuiltinStorageDeviceGroups.PhysicalCdDvd, removableInfo, physicalActionInfo, null, messageInfo);
			AddToStorageDeviceGrid_(BuiltinStorageDeviceGroups.RemovableDisk, removableInfo, physicalActionInfo, null, messageInfo);
			AddToStorageDeviceGrid_(BuiltinStorageDeviceGroups.FloppyDisk, removableInfo, floppyCellInfo_, blockInfo, messageInfo);
			AddToStorageDeviceGrid_(BuiltinStorageDeviceGroups.Windows2000Volume, removableInfo, allowRestrictCellInfo_, blockInfo, messageInfo);
			// Reads the licensingInfo_ field directly, so the LicensingInfo_ call in Initialize
			// must have filled it first. The SCSI row appears only when device types are licensed.
			if (licensingInfo_.IsFeatureEnabled(ApplicationFeatures.DevicesTypes.ToString()))
			{
				AddToStorageDeviceGrid_(BuiltinStorageDeviceGroups.Scsi, removableInfo, removableActionInfo, blockInfo, messageInfo);
			}
		}

		// initialize the storage setting grid
		private void InitStorageSettingsGrid_()
		{
			// cleare the grid
			storageSettingsExtendedGrd_.ClearData();

			//init the antivirus grid info
			InitAntiVirusInfo_();

			// cell info
			CellInfo firstCellInfo = new CellInfo();
			// firstCellInfo and messageInfo are reused for all three rows below.
			firstCellInfo.IsEmpty = false;
			CellInfo messageInfo = new CellInfo();
			messageInfo.OnClick = Storage_MessageOnClick_;

			// the autorun
			firstCellInfo.AvailableValues = new object[] { LocalizationUtils.GetString(resourceManager_, StorageDeviceType.StorageDeviceAutorun.ToString()) };
			// Each row sets its localized name, with the StorageDeviceType member name as the
			// resource key, along with its action and message, just before its AddRow.
			firstCellInfo.DisplayValues = new string[] { LocalizationUtils.GetString(resourceManager_, StorageDeviceType.StorageDeviceAutorun.ToString()) };
			firstCellInfo.CellValue = LocalizationUtils.GetString(resourceManager_, StorageDeviceType.StorageDeviceAutorun.ToString());
			// add the info - auto run
			SecurityActions autorunAction = policyFormatter_.GetSecurityOfAutorun();
			string autorunMessage = GetMessage_(autorunAction);
			// allowBlockCellInfo_ is also reused by the burning formats row below.
			allowBlockCellInfo_.CellValue = autorunAction;
			messageInfo.DisplayValues = new string[] { autorunMessage };
			messageInfo.CellValue = autorunMessage;
			storageSettingsExtendedGrd_.AddRow(StorageDeviceType.StorageDeviceAutorun, new object[] { firstCellInfo, allowBlockCellInfo_, messageInfo });

			//get the  u3 functionality
			SecurityActions smartFunctionality = policyFormatter_.GetSmartFunctionalitySecurityAction(BuiltinStorageDeviceGroups.RemovableStorage);
			firstCellInfo.AvailableValues = new object[] { LocalizationUtils.GetString(resourceManager_, StorageDeviceType.U3SmartFunctionality.ToString()) };
			firstCellInfo.DisplayValues = new string[] { LocalizationUtils.GetString(resourceManager_, StorageDeviceType.U3SmartFunctionality.ToString()) };
			firstCellInfo.CellValue = LocalizationUtils.GetString(resourceManager_, StorageDeviceType.U3SmartFunctionality.ToString());
			// The U3 action is read from the RemovableStorage group, the same group the handler
			// writes.
			u3SmartFuncCellInfo_.CellValue = smartFunctionality;
			// get the message
			string u3SmartFunctionalityMessage = GetMessage_(smartFunctionality);
			messageInfo.DisplayValues = new string[] { u3SmartFunctionalityMessage };
			messageInfo.CellValue = u3SmartFunctionalityMessage;
			storageSettingsExtendedGrd_.AddRow(
				StorageDeviceType.U3SmartFunctionality,
				new object[] { firstCellInfo, u3SmartFuncCellInfo_, messageInfo });

			//get burning formats setting
			BooleanPropertyValue blockUnsupBurnProperty = (BooleanPropertyValue)policyFormatter_.GetSecurityPropertyValue(SecurityPolicyFormatter.SecurityProperties.BlockUnsupportedCDDVDBurningFormats);
			// The stored boolean becomes a grid action: true maps to Block, false to Allow.
			SecurityActions burnUnsupportedAction = blockUnsupBurnProperty.Value ? SecurityActions.Block : SecurityActions.Allow;
			firstCellInfo.AvailableValues = new object[] { LocalizationUtils.GetString(resourceManager_, StorageDeviceType.BlockUnsupportedBurningFormats.ToString()) };
			firstCellInfo.DisplayValues = new string[] { LocalizationUtils.GetString(resourceManager_, StorageDeviceType.BlockUnsupportedBurningFormats.ToString()) };
			firstCellInfo.CellValue = LocalizationUtils.GetString(resourceManager_, StorageDeviceType.BlockUnsupportedBurningFormats.ToString());
            // Clears any images so the burning formats name cell shows none.
            firstCellInfo.Images = null;
            
            allowBlockCellInfo_.CellValue = burnUnsupportedAction;
			// get the message
			string blockUnsupportMessage = GetMessage_(burnUnsupportedAction);
			messageInfo.DisplayValues = new string[] { blockUnsupportMessage };
			messageInfo.CellValue = blockUnsupportMessage;
			storageSettingsExtendedGrd_.AddRow(
				StorageDeviceType.BlockUnsupportedBurningFormats,
				new object[] { firstCellInfo, allowBlockCellInfo_, messageInfo });
		}

		private void InitAntiVirusInfo_()
		{
			// Runs before the other settings rows are added, so when licensed the antivirus row
			// comes first.
			if (LicensingInfo_.IsFeatureEnabled(ApplicationFeatures.DeviceAntiVirus.ToString()))
			{
				//get anti virus setting
				CellInfo antiVirusInfo = new CellInfo();
				antiVirusInfo.IsEmpty = false;
				antiVirusInfo.AvailableValues = new object[] { LocalizationUtils.GetString(resourceManager_, StorageDeviceType.AntiVirus.ToString()) };
				antiVirusInfo.DisplayValues = new string[] { LocalizationUtils.GetString(resourceManager_, StorageDeviceType.AntiVirus.ToString()) };
				antiVirusInfo.CellValue = LocalizationUtils.GetString(resourceManager_, StorageDeviceType.AntiVirus.ToString());

				string scanDisplay = LocalizationUtils.GetString(resourceManager_, Strings.SCAN_LABEL);
				string dontScanDisplay = LocalizationUtils.GetString(resourceManager_, Strings.DONT_SCAN_LABEL);
				string authorizedAppAccessDisplay = LocalizationUtils.GetString(resourceManager_, Strings.AUTHORIZED_APP_ACCESS_LABEL);
				
				CellInfo antiVirusActionInfo = new CellInfo();
				antiVirusActionInfo.IsEmpty = false;
				antiVirusActionInfo.AvailableValues = new object[] { SecurityActions.Block, SecurityActions.Allow, SecurityActions.AllowButCheck };
				// Display order: Block is shown as don't scan, Allow as scan, and AllowButCheck as
				// authorized application access.
				antiVirusActionInfo.DisplayValues = new string[] { dontScanDisplay, scanDisplay, authorizedAppAccessDisplay };
                
				// Authorized application access takes priority; if it is Allow the cell shows
				// AllowButCheck, otherwise the scan mode (Allow or Block) is shown.
				SecurityActions action = policyFormatter_.GetAuthorizedAppAccessMode() == SecurityActions.Allow ? 
						SecurityActions.AllowButCheck :
						policyFormatter_.GetAntiVirusScanMode();

				antiVirusActionInfo.CellValue = action;
				// Images parallel to the values; both scanning choices use the scan image.
				antiVirusActionInfo.Images = new Image[] { dontScanImage_, scanImage_, scanImage_ };
				
				// anti virus message can't be set
				CellInfo antiVirusMessage = new CellInfo();
				// An empty message, so Storage_MessageOnClick_ does nothing for this row.
				antiVirusMessage.DisplayValues = new string[] {string.Empty};
				antiVirusMessage.CellValue = string.Empty;

				storageSettingsExtendedGrd_.AddRow(
					StorageDeviceType.AntiVirus,
					new object[] { antiVirusInfo, antiVirusActionInfo, antiVirusMessage });

			}
		}

		/// <summary>
		/// initialize the white list grid
		/// </summary>
		private void InitStorageWhileListGrid_()
		{

			// Layout is suspended while rows are added and resumed once at the end.
			storageWhiteListGrd_.SuspendLayout();

			// clear the grid
			storageWhiteListGrd_.ClearData();

			// create cell info
			CellInfo nameCell = new CellInfo();
			nameCell.IsEmpty = false;
			CellInfo messageInfo = new CellInfo();
			// The message cell opens the end-user message editor on click, as in the other grids.
			messageInfo.OnClick = Storage_MessageOnClick_;

			// One row per custom group; an empty array leaves the grid with no rows.
			string[] customList = policyFormatter_.GetCustomStorageDeviceGroupNames();
			foreach (string groupName in customList)
			{
				nameCell.AvailableValues = new object[] { groupName };
				nameCell.DisplayValues = new string[] { groupName };
				nameCell.CellValue = groupName;
				// now get the images - they can be more then one, configure them
				nameCell.Images = GetWhitelistImage_(groupName);

				// The message depends on the group's security action, with AllowButCheck shown as
				// Block.
				SecurityActions securityAction = policyFormatter_.GetSecurityOfCustomStorageDeviceGroup(groupName);
				string message = GetMessage_(securityAction);
				messageInfo.DisplayValues = new string[] { message };
				messageInfo.CellValue = message;
				// The group name is the row id, which the edit, delete, copy and cell handlers
				// later read back.
				storageWhiteListGrd_.AddRow(
					groupName,
					nameCell,
					securityAction,
					policyFormatter_.GetLoggingOfStorageDevicesActivity(groupName),
					policyFormatter_.GetFileTypeControlActionOfStorageDevicesActivity(groupName),
					messageInfo
					);
			}

			storageWhiteListGrd_.ResumeLayout();
        }

		private IList<Image> GetWhitelistImage_(string name)
		{
			List<Image> list = new List<Image>();
			// Picks one icon by group type and loads a new image on each call. Any type other than
			// the three handled ones throws NotImplementedException, which stops the grid from
			// filling.
			CustomGroup group = policyFormatter_.GetCustomStorageDeviceGroup(name);
			switch (group.Type)
			{
				case CustomGroup.GroupTypes.DeviceWithModel:
					list.Add(Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(Images.DEVICE_MODEL)));
					break;
				case CustomGroup.GroupTypes.DeviceWithOSakeSN:
					list.Add(Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(Images.DISTINCT_MODEL)));
					break;
				case CustomGroup.GroupTypes.Media:
					list.Add(Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(Images.MEDIA_GROUP)));
					break;
				default:
					throw new NotImplementedException(group.Type.ToString());
			}
			return list;
		}

		// get the message for this action
		private string GetMessage_(SecurityActions action)
		{
			// AllowButCheck is shown as Block in the grids, so it gets the Block message.
			if (action == SecurityActions.AllowButCheck)
				action = SecurityActions.Block;
			return messagesHandler_.GetMessageShownString(TrayIconSources.DevicesSecurityAction, action);
		}

		// called when someone clicks the new button
		private void btnNewStorage_Click_(object sender, EventArgs e)
		{
			// Needs dlpPolicy_ from Context.
			NewWhitelist(dlpPolicy_.Name);
		}

		/// <summary>
		/// initializes a new whitelist addition wizard
		/// </summary>
		public DialogResult NewWhitelist(string policyName)
		{
			bool cancelled;
			// cancelled is set by the type selection dialog.
			CustomGroup.GroupTypes groupType = GetNewGroupType_(out cancelled);
			// Cancelling the type selection returns Cancel without opening the group editor.
			if (cancelled)
				return DialogResult.Cancel;

			IAddMembersLogic wizardLogic = GetWizardLogic_(groupType);

			// The form is disposed after ShowDialog returns, so the handlers attached below live
			// only for this one dialog.
			using (EditCustomGroupForm editGroupForm = new EditCustomGroupForm(SecurityPolicyPanels.DeviceControl, policyManager_, true, wizardLogic, policyName))
			{
				editGroupForm.Initialize(policyFormatter_, groupType);
				editGroupForm.BackColor = ControlUtils.CommonBackgroundColor;
				// The actual policy change happens in EditCustomGroupFinished_, raised by the
				// form.
				editGroupForm.EditCustomGroupFinished += EditCustomGroupFinished_;
				editGroupForm.AddDevicesClick += AddDevicesClick_;
				return editGroupForm.ShowDialog();
			}
		}

		private static IAddMembersLogic GetWizardLogic_(CustomGroup.GroupTypes groupType)
		{
			// Media groups use the media logic; every other type uses the device logic.
			if (CustomGroup.GroupTypes.Media == groupType)
			{
				return new AddMediaLogic();
			}
			return new AddDeviceLogic(SecurityPolicyPanels.DeviceControl);
		}

		// a handler to the add dvice click event in white list
		private void AddDevicesClick_(object sender, EditGroupFormAddDevicesClickEventArgs e)
		{

			using (AddMembersWizard wizard = new AddMembersWizard())
			{
				wizard.WizardLogic = e.WizardLogic;

				// Uses ParentForm's colours and font, so the tab must be hosted in a form.
				wizard.BackColor = ParentForm.BackColor;
				wizard.Font = ParentForm.Font;
				wizard.ShowInTaskbar = false;
				wizard.StartPosition = FormStartPosition.CenterScreen;
				DialogResult result = wizard.ShowDialog();
				// Only Cancel counts as cancelled; any other result hands the wizard logic's group
				// back to the edit form.
				bool cancelled = (result == DialogResult.Cancel);
				((EditCustomGroupForm)sender).WizardFinished(cancelled, e.WizardLogic.Group);
			}
		}

		private void EditCustomGroupFinished_(object sender, EditGroupFormFinishedEventArgs e)
		{
			// A cancelled dialog leaves the policy unchanged.
			if (e.IsDialogCanceled)
				return;

			// Defaults for a new group: transaction-only logging, Allow and inherited file
			// control.
			EventActions eventActions = EventActions.TransactionAlone;
			SecurityActions securityActions = SecurityActions.Allow;
			FileTypeControlActions fileControl = FileTypeControlActions.Inherited;

			if (!e.IsNewForm)
			{
				// on edit we need to copy some of the values form the old file including log
				securityActions = policyFormatter_.GetSecurityOfCustomStorageDeviceGroup(e.OldGroupName);
				eventActions = policyFormatter_.GetLoggingOfStorageDevicesActivity(e.OldGroupName);
				fileControl = policyFormatter_.GetFileTypeControlActionOfStorageDevicesActivity(e.OldGroupName);
				// The old values are read before the delete, and the group is then added again
				// under its possibly new name, so a rename keeps its security, log and file
				// control settings.
				policyFormatter_.DeleteCustomStorageDeviceGroup(e.OldGroupName);
			}

			// add the group
			policyFormatter_.AddCustomStorageDeviceGroup(e.CustomDeviceGroup);
			// set the security actions
			policyFormatter_.SetSecurityOfCustomStorageDeviceGroup(e.CustomDeviceGroup.Name, securityActions);
			// set the log
			policyFormatter_.SetLoggingOfStorageDevicesActivity(e.CustomDeviceGroup.Name, eventActions);
			// set the file handling and btw the file shadowing (in the logic when edited we give the same support)
			policyFormatter_.SetFileTypeControlActionOfStorageDevicesActivity(e.CustomDeviceGroup.Name, fileControl);
			// Shadowing gets the same value as file control, as in the cell handlers.
			policyFormatter_.SetFileShadowingActionOfStorageDevicesActivity(e.CustomDeviceGroup.Name, fileControl);
			// update the view
			InitStorageWhileListGrid_();
			// and chose it
			storageWhiteListGrd_.SelectedRowId = e.CustomDeviceGroup.Name;
            // update size of panel
			AdjustMainPanelHeight_();
		}

		private CustomGroup.GroupTypes GetNewGroupType_(out bool cancelled)
		{
			// Stays cancelled unless the dialog returns OK; the DeviceWithModel default is then
			// returned but ignored by NewWhitelist.
			cancelled = true;
			CustomGroup.GroupTypes groupType = CustomGroup.GroupTypes.DeviceWithModel;
			using (SelectDeviceType form = new SelectDeviceType())
			{
				form.Localize(resourceManager_);
				form.BackColor = ControlUtils.CommonBackgroundColor;
				// The media group type is not offered from this tab.
				form.ShowMedia = false;
				form.ShowInTaskbar = false;
				form.StartPosition = FormStartPosition.CenterScreen;
				if (DialogResult.OK == form.ShowDialog(this))
				{
					groupType = form.DeviceType;
					cancelled = false;
				}
			}
			return groupType;
		}

		// called when the double  clicked event is fired
		private void storageWhiteListGrd_RowDoubleClicked_(object rowId)
		{
			// Double-clicking opens the same editor as the Edit button.
			EditWhitelist_(rowId);
		}

		// called when someone clicks the edit button
		private void btnEditStorage_Click_(object sender, EventArgs e)
		{
			EditWhitelist_(storageWhiteListGrd_.SelectedRowId);
		}

		// opens the edit dialog of a whitelist group
		private void EditWhitelist_(object rowId)
		{
			// get the group name
			IDictionary<string, object> row = storageWhiteListGrd_.GetRowValues(rowId);
			// Row values are keyed by the localized name column title.
			string groupName = (string)row[nameColName_];

			// get the group itself
			CustomGroup group = policyFormatter_.GetCustomStorageDeviceGroup(groupName);

			// Chooses the wizard logic from the existing group's type, as NewWhitelist does for a
			// new one.
			IAddMembersLogic wizardLogic = GetWizardLogic_(group.Type);

			// Same editor as for a new group but filled with the existing group;
			// EditCustomGroupFinished_ then replaces the old group.
			using (EditCustomGroupForm editGroupForm = new EditCustomGroupForm(SecurityPolicyPanels.DeviceControl, policyManager_, false, wizardLogic, dlpPolicy_.Name))
			{
				editGroupForm.Initialize(policyFormatter_, group);
				editGroupForm.BackColor = ControlUtils.CommonBackgroundColor;
				editGroupForm.EditCustomGroupFinished += EditCustomGroupFinished_;
				editGroupForm.AddDevicesClick += AddDevicesClick_;
				editGroupForm.ShowDialog();
			}
		}

		// called when someone clicks the delete button
		private void btnDeleteStorage_Click_(object sender, EventArgs e)
		{
			// get the group name
			IDictionary<string, object> row = storageWhiteListGrd_.GetRowValues(storageWhiteListGrd_.SelectedRowId);
			// Relies on a selected row, which UpdateStorageWhiteListButtons_ enforces by disabling
			// the button otherwise.
			string groupName = (string)row[nameColName_];

			// show the message warning
			if (DialogResult.OK == MessageBoxUtils.ShowOkCancelQuestion(
					this,
					LocalizationUtils.GetString(resourceManager_, Strings.DEVICES_DELETE_STORAGE_GROUP_TEXT, groupName),
					LocalizationUtils.GetString(resourceManager_, Strings.DEVICES_DELETE_STORAGE_GROUP_TITLE)))
			{
				// Only an OK answer deletes the group and rebuilds the grid.
				policyFormatter_.DeleteCustomStorageDeviceGroup(groupName);
				InitStorageWhileListGrid_();
			}
			// Runs after both answers.
			AdjustMainPanelHeight_();
		}

		//adds a copy and a paste menu item to a white list
		private void CreateContextMenuItems_()
		{
			// The second argument is the item name; SetMenuItemsEnableDisable_ later finds the
			// copy item in the menu by that name.
			miCopy_ = new QMenuItem(LocalizationUtils.GetString(resourceManager_, "COPY"), "_mi_Copy");
			miPaste_ = new QMenuItem(LocalizationUtils.GetString(resourceManager_, "PASTE"), "_mi_Paste");
		}

		private void storageWhiteListGrd_DisplayContextMenu_(Point position)
		{
			DisplayContextMenu_(position);
		}

		private void DisplayContextMenu_(Point position)
		{
			// The menu is created on first display and then reused, so the items and the
			// activation handler are attached only once.
			if (contextMenu_ == null)
			{
				contextMenu_ = new QContextMenuWrapper(components);
				AddContextMenuItems_();
				contextMenu_.MenuItemActivated += MenuItemActivated_;
			}
            
            // Enable states are recomputed each time, since the selection and clipboard may have
            // changed.
            SetMenuItemsEnableDisable_();
			contextMenu_.ShowMenu(position);
		}

		private void AddContextMenuItems_()
		{
			contextMenu_.MenuItems.Add(miCopy_);
			contextMenu_.MenuItems.Add(miPaste_);
		}

		private void MenuItemActivated_(object sender, QMenuEventArgs e)
		{
			if (e.MenuItem == miCopy_)
			{
				ContextMenuCopy_();
			}
			else if (e.MenuItem == miPaste_)
			{
				ContextMenuPaste_();
			}
		}

        private void SetMenuItemsEnableDisable_()
        {
            // Copy needs a selected row, because ContextMenuCopy_ reads the group from
            // SelectedRowId.
            contextMenu_.MenuItems[miCopy_.ItemName].Enabled = !(Equals(storageWhiteListGrd_.SelectedRowId, null));
            miPaste_.Enabled = IsPasteAllowed_();
        }

        private static bool IsPasteAllowed_()
        {
            // Paste is allowed when WhiteListCommons accepts the clipboard for the StorageControl
            // type attribute and either of the two device group types; media groups are not among
            // the types checked.
            return WhiteListCommons.IsPasteEnabled("Type", STORAGE_ATTR_TYPE, CustomGroup.GroupTypes.DeviceWithOSakeSN) ||
                WhiteListCommons.IsPasteEnabled("Type", STORAGE_ATTR_TYPE, CustomGroup.GroupTypes.DeviceWithModel);
        }

        private void ContextMenuCopy_()
		{
			// Builds a customGroups root tagged with Type=StorageControl, the same attribute that
			// IsPasteAllowed_ and DoPaste_ look for.
			XmlDocument doc = new XmlDocument();
			XmlElement customGroups = doc.CreateElement("customGroups");
			XmlUtils.SetAttributeValue(customGroups, "Type", STORAGE_ATTR_TYPE, false);
			doc.AppendChild(customGroups);

            IDictionary<string, object> row = storageWhiteListGrd_.GetRowValues(storageWhiteListGrd_.SelectedRowId);
			string groupName = (string)row[nameColName_];

			CustomGroup customGroup = policyFormatter_.GetCustomStorageDeviceGroup(groupName);
			// Only the selected group is copied, as one child element.
			customGroups.AppendChild(customGroup.ToXml(doc));

			try
			{
				// Passing true keeps the data on the clipboard after the application exits.
				// Failures to reach the clipboard are ignored, so the copy then simply has no
				// effect.
				Clipboard.SetDataObject(doc.OuterXml, true);
			}
			catch
			{
				// We ignore all errors, if the user doesn't need to paste in the future, the current clipboard contents can remain.
			}
		}

		private void ContextMenuPaste_()
		{
			// Pending window messages are processed before the wait cursor is shown.
			Application.DoEvents();
			Cursor.Current = Cursors.WaitCursor;

			DoPaste_();

			Cursor.Current = Cursors.Default;
		}

		private void DoPaste_()
		{
			// Only groups tagged with the StorageControl type attribute are read; an empty result
			// ends the paste with no change.
			ICollection<CustomGroup> list = WhiteListCommons.ReadGroupsFromClipboard("Type", STORAGE_ATTR_TYPE);
			if (list.Count == 0)
				return;

			// The existing names are read once, before any pasted group is added.
			string[] groupNames = policyFormatter_.GetCustomStorageDeviceGroupNames();

			foreach (CustomGroup group in list)
			{
				// Renames the group when its name clashes with an existing one.
				WhiteListCommons.PutAUniqueNameInGroup(group, groupNames);
				EditGroupFormFinishedEventArgs args = new EditGroupFormFinishedEventArgs(true, group);
				// Each pasted group goes through the same path as a group finished in the editor:
				// it is added with the default settings, the grid is rebuilt and the group is
				// selected.
				EditCustomGroupFinished_(this, args);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container, along with the components created against it.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls and the GridBag layout of pnlMain_: the description in row 0, the
		/// storage header in row 1, the two storage grids in rows 2 and 3, the whitelist header in
		/// row 6, the whitelist grid in row 7, the buttons in row 8, and pnlPushUp_ in row 9.
		/// pnlPushUp_ has the only vertical weight, so it takes up the spare height. In the button
		/// panel, pnlPushLeft_ has the only horizontal weight, which keeps the buttons on the left.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			pnlMain_ = new LayoutPanel();
			pnlPushUp_ = new LayoutPanel();
			pnlWhiteListButtons_ = new Panel();
			pnlPushLeft_ = new Panel();
			btnNewStorage_ = new LayoutXPButton();
			btnEditStorage_ = new LayoutXPButton();
			btnDeleteStorage_ = new LayoutXPButton();
			brdrLabelStorageWhiteList_ = new BorderedLayoutLabel();
			brdrLabelStorage_ = new BorderedLayoutLabel();
			lblDescription_ = new AutoSizeLabel();
			pnlMainLayout_ = new GridBagLayout(components);
			pnlWhiteListLayout = new GridBagLayout(components);
			storageWhiteListGrd_ = new ExtendedGrdControl();
			storageSettingsExtendedGrd_ = new ExtendedGrdControl();
			storageExtendedGrd_ = new ExtendedGrdControl();
			pnlMain_.SuspendLayout();
			pnlWhiteListButtons_.SuspendLayout();
			((ISupportInitialize)pnlMainLayout_).BeginInit();
			((ISupportInitialize)pnlWhiteListLayout).BeginInit();
			SuspendLayout();
			// 
			// pnlMain_
			// 
			pnlMain_.Controls.Add(pnlPushUp_);
			pnlMain_.Controls.Add(pnlWhiteListButtons_);
			pnlMain_.Controls.Add(storageWhiteListGrd_);
			pnlMain_.Controls.Add(brdrLabelStorageWhiteList_);
			pnlMain_.Controls.Add(storageSettingsExtendedGrd_);
			pnlMain_.Controls.Add(storageExtendedGrd_);
			pnlMain_.Controls.Add(brdrLabelStorage_);
			pnlMain_.Controls.Add(lblDescription_);
			pnlMain_.Location = new Point(0, 0);
			pnlMain_.Name = "_pnlMain";
			pnlMain_.PreferredSize = new Size(598, 645);
			pnlMain_.Size = new Size(598, 645);
			pnlMain_.TabIndex = 0;
			// 
			// pnlPushUp_
			// 
			pnlMainLayout_.SetConstraints(pnlPushUp_, new GridBagConstraints(0, 9, 1, 1, 0, 1, AnchorTypes.Center, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
			pnlPushUp_.Location = new Point(286, 554);
			pnlPushUp_.Name = "_pnlPushUp";
			pnlPushUp_.PreferredSize = new Size(25, 8);
			pnlPushUp_.Size = new Size(25, 8);
			pnlPushUp_.TabIndex = 18;
			// 
			// pnlWhiteListButtons_
			// 
			pnlMainLayout_.SetConstraints(pnlWhiteListButtons_, new GridBagConstraints(0, 8, 1, 1, 0, 0, AnchorTypes.Center, FillType.Horizontal, new Insets(10, 0, 10, 0), 0, 0, false));
			pnlWhiteListButtons_.Controls.Add(pnlPushLeft_);
			pnlWhiteListButtons_.Controls.Add(btnNewStorage_);
			pnlWhiteListButtons_.Controls.Add(btnEditStorage_);
			pnlWhiteListButtons_.Controls.Add(btnDeleteStorage_);
			pnlWhiteListButtons_.Location = new Point(10, 419);
			pnlMainLayout_.SetMinimumSize(pnlWhiteListButtons_, new Size(578, 52));
			pnlWhiteListButtons_.Name = "_pnlWhiteListButtons";
			pnlMainLayout_.SetPreferredSize(pnlWhiteListButtons_, new Size(578, 52));
			pnlWhiteListButtons_.Size = new Size(578, 52);
			pnlWhiteListButtons_.TabIndex = 15;
			// 
			// pnlPushLeft_
			// 
			pnlWhiteListLayout.SetConstraints(pnlPushLeft_, new GridBagConstraints(3, 0, 1, 1, 1, 0, AnchorTypes.Center, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
			pnlPushLeft_.Location = new Point(440, 15);
			pnlPushLeft_.Name = "_pnlPushLeft";
			pnlPushLeft_.Size = new Size(82, 21);
			pnlPushLeft_.TabIndex = 6;
			// 
			// btnNewStorage_
			// 
			btnNewStorage_.AutoSize = true;
			pnlWhiteListLayout.SetConstraints(btnNewStorage_, new GridBagConstraints(0, 0, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(0, 0, 5, 0), 0, 0, false));
			btnNewStorage_.HGap = 15;
			btnNewStorage_.Location = new Point(0, 14);
			btnNewStorage_.Name = "_btnNewStorage";
			btnNewStorage_.Size = new Size(122, 23);
			btnNewStorage_.TabIndex = 5;
			btnNewStorage_.Text = "_btnNewStorage";
			btnNewStorage_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
			btnNewStorage_.Click += btnNewStorage_Click_;
			// 
			// btnEditStorage_
			// 
			btnEditStorage_.AutoSize = true;
			pnlWhiteListLayout.SetConstraints(btnEditStorage_, new GridBagConstraints(1, 0, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(0, 0, 5, 0), 0, 0, false));
			btnEditStorage_.HGap = 15;
			btnEditStorage_.Location = new Point(127, 14);
			btnEditStorage_.Name = "_btnEditStorage";
			btnEditStorage_.Size = new Size(120, 23);
			btnEditStorage_.TabIndex = 4;
			btnEditStorage_.Text = "_btnEditStorage";
			btnEditStorage_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
			btnEditStorage_.Click += btnEditStorage_Click_;
			// 
			// btnDeleteStorage_
			// 
			btnDeleteStorage_.AutoSize = true;
			pnlWhiteListLayout.SetConstraints(btnDeleteStorage_, new GridBagConstraints(2, 0, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
			btnDeleteStorage_.HGap = 15;
			btnDeleteStorage_.Location = new Point(252, 14);
			btnDeleteStorage_.Name = "_btnDeleteStorage";
			btnDeleteStorage_.Size = new Size(133, 23);
			btnDeleteStorage_.TabIndex = 3;
			btnDeleteStorage_.Text = "_btnDeleteStorage";
			btnDeleteStorage_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
			btnDeleteStorage_.Click += btnDeleteStorage_Click_;
			// 
			// brdrLabelStorageWhiteList_
			// 
			brdrLabelStorageWhiteList_.BackColor = Color.FromArgb(135, 136, 138);
			brdrLabelStorageWhiteList_.Caption = "_brdrLabelStorageWhiteList";
			pnlMainLayout_.SetConstraints(brdrLabelStorageWhiteList_, new GridBagConstraints(0, 6, 1, 1, 1, 0, AnchorTypes.NorthWest, FillType.Horizontal, new Insets(0, 0, 0, 10), 0, 0, false));
			brdrLabelStorageWhiteList_.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			brdrLabelStorageWhiteList_.ForeColor = Color.White;
			brdrLabelStorageWhiteList_.IsMostLeftLabel = false;
			brdrLabelStorageWhiteList_.Location = new Point(0, 279);
			brdrLabelStorageWhiteList_.ManualModeMinSize = new Size(50, 20);
			brdrLabelStorageWhiteList_.ManualModePrefSize = new Size(50, 20);
			pnlMainLayout_.SetMinimumSize(brdrLabelStorageWhiteList_, new Size(50, 20));
			brdrLabelStorageWhiteList_.Name = "_brdrLabelStorageWhiteList";
			brdrLabelStorageWhiteList_.NorthLineVisible = true;
			pnlMainLayout_.SetPreferredSize(brdrLabelStorageWhiteList_, new Size(50, 20));
			brdrLabelStorageWhiteList_.Size = new Size(598, 20);
			brdrLabelStorageWhiteList_.SouthLineVisible = true;
			brdrLabelStorageWhiteList_.TabIndex = 13;
			brdrLabelStorageWhiteList_.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// brdrLabelStorage_
			// 
			brdrLabelStorage_.BackColor = Color.FromArgb(135, 136, 138);
			brdrLabelStorage_.Caption = "_brdrLabelStorage";
			pnlMainLayout_.SetConstraints(brdrLabelStorage_, new GridBagConstraints(0, 1, 1, 1, 1, 0, AnchorTypes.NorthWest, FillType.Horizontal, new Insets(0, 0, 0, 10), 0, 0, false));
			brdrLabelStorage_.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			brdrLabelStorage_.ForeColor = Color.White;
			brdrLabelStorage_.IsMostLeftLabel = false;
			brdrLabelStorage_.Location = new Point(0, 29);
			brdrLabelStorage_.ManualModeMinSize = new Size(50, 20);
			brdrLabelStorage_.ManualModePrefSize = new Size(50, 20);
			pnlMainLayout_.SetMinimumSize(brdrLabelStorage_, new Size(50, 20));
			brdrLabelStorage_.Name = "_brdrLabelStorage";
			brdrLabelStorage_.NorthLineVisible = true;
			pnlMainLayout_.SetPreferredSize(brdrLabelStorage_, new Size(50, 20));
			brdrLabelStorage_.Size = new Size(598, 20);
			brdrLabelStorage_.SouthLineVisible = true;
			brdrLabelStorage_.TabIndex = 2;
			brdrLabelStorage_.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblDescription_
			// 
			pnlMainLayout_.SetConstraints(lblDescription_, new GridBagConstraints(0, 0, 1, 1, 1, 0, AnchorTypes.West, FillType.Horizontal, new Insets(0, 5, 0, 10), 0, 0, false));
			lblDescription_.Location = new Point(0, 5);
			pnlMainLayout_.SetMinimumSize(lblDescription_, new Size(598, 14));
			lblDescription_.Name = "_lblDescription";
			pnlMainLayout_.SetPreferredSize(lblDescription_, new Size(598, 14));
			lblDescription_.Size = new Size(598, 14);
			lblDescription_.TabIndex = 0;
			lblDescription_.Text = "_lblDescription";
			// 
			// pnlMainLayout_
			// 
			pnlMainLayout_.ContainerControl = pnlMain_;
			// 
			// pnlWhiteListLayout
			// 
			pnlWhiteListLayout.ContainerControl = pnlWhiteListButtons_;
			// 
			// storageWhiteListGrd_
			// 
			storageWhiteListGrd_.AllowColumnResize = true;
			pnlMainLayout_.SetConstraints(storageWhiteListGrd_, new GridBagConstraints(0, 7, 1, 1, 0, 0, AnchorTypes.NorthWest, FillType.Both, new Insets(10, 0, 10, 10), 0, 0, false));
			storageWhiteListGrd_.EmptyGridDescription = "";
			storageWhiteListGrd_.EnableSelection = true;
			storageWhiteListGrd_.Location = new Point(10, 309);
			storageWhiteListGrd_.MaxVisibleRows = 10;
			pnlMainLayout_.SetMinimumSize(storageWhiteListGrd_, new Size(578, 100));
			storageWhiteListGrd_.MinimumSize = new Size(578, 55);
			storageWhiteListGrd_.Name = "_storageWhiteListGrd";
			pnlMainLayout_.SetPreferredSize(storageWhiteListGrd_, new Size(578, 100));
			storageWhiteListGrd_.ShowHeaders = true;
			storageWhiteListGrd_.Size = new Size(578, 100);
			storageWhiteListGrd_.TabIndex = 14;
			// 
			// storageSettingsExtendedGrd_
			// 
			storageSettingsExtendedGrd_.AllowColumnResize = true;
			pnlMainLayout_.SetConstraints(storageSettingsExtendedGrd_, new GridBagConstraints(0, 3, 1, 1, 0, 0, AnchorTypes.NorthWest, FillType.Horizontal, new Insets(10, 0, 10, 10), 0, 0, false));
			storageSettingsExtendedGrd_.EmptyGridDescription = "";
			storageSettingsExtendedGrd_.EnableSelection = true;
			storageSettingsExtendedGrd_.Location = new Point(10, 169);
			storageSettingsExtendedGrd_.MaxVisibleRows = -1;
			pnlMainLayout_.SetMinimumSize(storageSettingsExtendedGrd_, new Size(578, 100));
			storageSettingsExtendedGrd_.Name = "_storageSettingsExtendedGrd";
			pnlMainLayout_.SetPreferredSize(storageSettingsExtendedGrd_, new Size(578, 100));
			storageSettingsExtendedGrd_.ShowHeaders = true;
			storageSettingsExtendedGrd_.Size = new Size(578, 100);
			storageSettingsExtendedGrd_.TabIndex = 12;
			// 
			// storageExtendedGrd_
			// 
			storageExtendedGrd_.AllowColumnResize = true;
			pnlMainLayout_.SetConstraints(storageExtendedGrd_, new GridBagConstraints(0, 2, 1, 1, 0, 0, AnchorTypes.NorthWest, FillType.Horizontal, new Insets(10, 0, 10, 10), 0, 0, false));
			storageExtendedGrd_.EmptyGridDescription = "";
			storageExtendedGrd_.EnableSelection = true;
			storageExtendedGrd_.Location = new Point(10, 59);
			storageExtendedGrd_.MaxVisibleRows = -1;
			pnlMainLayout_.SetMinimumSize(storageExtendedGrd_, new Size(578, 100));
			storageExtendedGrd_.Name = "_storageExtendedGrd";
			pnlMainLayout_.SetPreferredSize(storageExtendedGrd_, new Size(578, 100));
			storageExtendedGrd_.ShowHeaders = true;
			storageExtendedGrd_.Size = new Size(578, 100);
			storageExtendedGrd_.TabIndex = 3;
			// 
			// StorageAndMediaEncryptionTab
			// 
			AutoScaleMode = AutoScaleMode.None;
			AutoScroll = true;
			Controls.Add(pnlMain_);
			Name = "StorageAndMediaEncryptionTab";
			Size = new Size(617, 678);
			pnlMain_.ResumeLayout(false);
			pnlWhiteListButtons_.ResumeLayout(false);
			((ISupportInitialize)pnlMainLayout_).EndInit();
			((ISupportInitialize)pnlWhiteListLayout).EndInit();
			ResumeLayout(false);
		}
	}
}
