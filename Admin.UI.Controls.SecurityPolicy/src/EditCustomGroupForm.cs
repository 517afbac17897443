/*
 * Lets the user create or edit one custom policy group (device models, distinct devices, Wi-Fi
 * links or media) as rows of a grid. The caller constructs the form, calls one of the Initialize
 * overloads, and shows it. Load then builds the columns and rows from _editedGroup, a working
 * group object kept apart from _originalGroup. Rows are added through the add wizard (handed to
 * the container through AddDevicesClick and returned through WizardFinished), through a manual
 * property dialog, or by pasting clipboard XML. Cut and delete go through a confirmation box, and
 * in-grid edits of description or notes write back through EditLeft. _devices maps each member to
 * its row. On any close, Closing raises EditCustomGroupFinished, which carries either the original
 * or the edited group and can veto the close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Reflection;
using Xceed.Grid;
using Xceed.Grid.Collections;
using Xceed.UI;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Editors;

using Caltavex.Common.Policy;
using Caltavex.Common.Device;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.Gridable;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.SecurityPolicy.Utils;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Exceptions;
using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Logic;
using Qios.DevSuite.Components;
using Caltavex.Utils.Xml;
using Caltavex.Common;

using GroupTypes = Caltavex.Common.Policy.CustomGroup.GroupTypes;
using Member = Caltavex.Common.Policy.CustomGroup.Member;
using RestrictedPort = Caltavex.Common.Device.PortId.RestrictedPort;
using GridColumns = Caltavex.UI.Common.Controls.SecurityPolicy.Utils.Enums.GridColumns;
using GridColumnsWiFi = Caltavex.UI.Common.Controls.SecurityPolicy.Utils.Enums.GridColumnsWiFi;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
	/// <summary>
	/// Form that holds two group objects. This class never changes _originalGroup after Initialize.
	/// _editedGroup is changed by every add, delete, paste and edit. The DialogResult at close
	/// decides which of the two the finish event carries.
	/// </summary>
	public class EditCustomGroupForm : Form
	{
		/// <summary>
		/// Signature of the finish event: it gets the dialog result, the new-group flag, the
		/// original name and the group the listener should keep.
		/// </summary>
		public delegate void EditCustomGroupFinishedEventHandler(object sender, EditGroupFormFinishedEventArgs e);
		/// <summary>
		/// Signature of the event raised when the add-members wizard should be shown; its args
		/// carry the prepared wizard logic.
		/// </summary>
		public delegate void EditGroupFormAddDevicesClickEventHandler(object sender, EditGroupFormAddDevicesClickEventArgs e);

		#region Constants

		/// <summary>
		/// Prefix joined to a GridColumns or GridColumnsWiFi enum name to form the resource key of
		/// a column caption, for example GRID_COLUMN_ plus PORT.
		/// </summary>
		private const string GRID_COLUMN = "GRID_COLUMN_";

		/// <summary>
		/// Column counts used only to compute an average column width in _ResizeDevicesGridColumns:
		/// 5 is used for DEVIECE_GROUP and 6 for the other device type, and each count is then
		/// increased by 2.
		/// </summary>
		private const int NUM_DEVICE_MODELS_COLUMNS = 5;
		public const int NUM_DISTINCT_DEVICE_COLUMNS = 6;
		/// <summary>
		/// Used as NUM_WIFI_COLUMNS + 1 = 7 when _ResizeWiFiGridColumns divides the grid width.
		/// </summary>
		public const int NUM_WIFI_COLUMNS = 6;

		/// <summary>
		/// Minimum width of the port column. It is also subtracted from the grid width before the
		/// device columns are shared out.
		/// </summary>
		public const int PORT_COLUMN_WIDTH = 30;	//static (the image size)

		/// <summary>
		/// Written into the Type attribute of the root element that _ContextMenuCopy places on the
		/// clipboard.
		/// </summary>
		public const string EDIT_GROUP = "EditGroup";

		/// <summary>
		/// Compared with the version string read from the clipboard. Mixed content is accepted by
		/// every group type in _IsPasteAllowed, and _DoPaste then pastes it with warnings
		/// suppressed.
		/// </summary>
		private static readonly string MIXED_GROUP_TYPE = GroupTypes.MIXED_GROUP.ToString();

		#endregion

		#region Re-localize
		// ************************************************
		// Define Strings that used in the code ( Re-localize )
		// ************************************************
		abstract class Strings
		{
			/// <summary>
			/// Each constant here is a resource key, not display text. LocalizationUtils.GetString
			/// looks the key up, adding format arguments where the text has placeholders, such as a
			/// count or a group name.
			/// </summary>
			public const string PasteMixedGroupInDeviceModelsText = "PasteMixedGroupInDeviceModelsText";
			public const string PasteMixedGroupInDeviceModelsTitle = "PasteMixedGroupInDeviceModelsTitle";

			public const string PasteMixedGroupInDistinctDevicesText = "PasteMixedGroupInDistinctDevicesText";
			public const string PasteMixedGroupInDistinctDevicesTitle = "PasteMixedGroupInDistinctDevicesTitle";

			public const string PasteMixedGroupInMediaText = "PasteMixedGroupInMediaText";
			public const string PasteMixedGroupInMediaTitle = "PasteMixedGroupInMediaTitle";

			public const string PasteMixedGroupInWifiText = "PasteMixedGroupInWifiText";
			public const string PasteMixedGroupInWifiTitle = "PasteMixedGroupInWifiTitle";

			/// <summary>
			/// Shown by _ShowDuplicateGroupNameWarning when the typed name matches a built-in
			/// category name; the name is passed as a format argument.
			/// </summary>
			public const string DuplicateGroupNameText = "DuplicateGroupNameText";
			public const string DuplicateGroupNameCaption = "DuplicateGroupNameCaption";

			public const string NothingToPasteText = "NothingToPasteText";
			public const string NothingToPasteCaption = "NothingToPasteCaption";

			/// <summary>
			/// Keys that _DoPaste uses (as literals) to list members that failed validation.
			/// </summary>
			public const string NotPastedDevicesText = "NotPastedDevicesText";
			public const string NotPastedDevicesCaption = "NotPastedDevicesCaption";

			/// <summary>
			/// Row format for a media member in the list box; it takes the short fingerprint as its
			/// one argument.
			/// </summary>
			public const string MediaFormat = "MediaFormat";

			/// <summary>
			/// The model format takes vendor and model, the distinct format adds the serial number,
			/// and the Wi-Fi format takes network name, MAC, authentication and encryption.
			/// </summary>
			public const string ModelFormat = "ModelFormat";
			public const string DistinctFormat = "DistinctFormat";
			public const string WifiLinkFormat = "WifiLinkFormat";

			public const string OK = "OK";
			/// <summary>
			/// Text put in place of an empty Wi-Fi field by _FormatWifiData.
			/// </summary>
			public const string NA = "NA";

			/// <summary>
			/// Shown by _OK_Click when the policy manager rejects the name through IsValidDefName.
			/// </summary>
			public const string InvalidNameText = "InvalidNameText";
			public const string InvalidNameCaption = "InvalidNameCaption";
		}
		#endregion

		/// <summary>
		/// Wraps a name so its EqualsIgnoreCase method can be passed as a delegate to the
		/// PolicyMappings built-in-name checks.
		/// </summary>
		private class IgnoreCasePredicate
		{
			private string _name;

			public IgnoreCasePredicate(string name)
			{
				_name = name;
			}

			public bool EqualsIgnoreCase(string s)
			{
				// String.Compare with ignoreCase true returns 0 for a case-insensitive match, so
				// "USB" matches "usb". A null sorts before any string, and two nulls compare
				// equal.
				return String.Compare(_name, s, true) == 0;
			}
		}

		#region variables

		#region LayoutPanels

		//layout panels
		private LayoutPanel layoutPanel4;
		private LayoutPanel layoutPanel5;
		private Syncfusion.Windows.Forms.Tools.BorderLayout border_UserControl;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_BottomPanel;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_HighButtons;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_LowButtons;

		#endregion

		private System.ComponentModel.IContainer components;
		private ColumnManagerRow			_columnManagerGridPolicies;		
		private Group						group1;

		//panels
		private LayoutPanel					_bottomPanel;
		private LayoutPanel					_highButtonsPanel;
		private LayoutPanel					_lowButtonsPanel;
		private LayoutPanel					_topPanel;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_TopPanel;
		private LayoutPanel					_centerPanel;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_CenterPanel;

		// buttons
		private LayoutXPButton				_buttonDeleteSelected;
		private LayoutXPButton				_buttonAddDevices;
		private LayoutXPButton				_buttonCancel;
		private LayoutXPButton				_buttonOK;
		
		private LayoutXPButton				_buttonAddDevicesManually;

		// labels
		private LayoutLabel					_labelName;
		private LayoutLabel					_labelDescription;
		private LayoutLabel					_labelGroupMembers;

		//TextBoxs
		private WinTextBox					_textBoxName;
		private WinTextBox					_textBoxDescription;

		// grids
		private ColumnManagerRow			columnManagerRow1;
		private DataRow						dataRowTemplate1;
		private GridControl					_grid;
		private HelpButton					_buttonHelp;
		
		/// <summary>
		/// Wizard state supplied by the caller. _AddDevicesWizard_Click resets it and loads the
		/// current policy, formatter, manager and group into it before every run.
		/// </summary>
		private IAddMembersLogic			_wizardLogic; 

		private System.Resources.ResourceManager _resourceManager;
		
		private SecurityPolicyFormatter		_UIPolicyFormatter;
		private IPolicyManager				_policyManager;

		/// <summary>
		/// Policy panel the group belongs to. It selects the built-in name check, the group lookup,
		/// the deletion texts, the paste validation rules and the IsStorage flag.
		/// </summary>
		private SecurityPolicyPanels		_activePanel;

		private LayoutPanel layoutPanel1;
		private LayoutPanel layoutPanel2;

		/// <summary>
		/// Group type fixed by Initialize. It drives the column layout, how rows are built, the
		/// title, the button captions, the image and the paste rules.
		/// </summary>
		private GroupTypes _membershipType;
		private CustomGroup _editedGroup;
		private CustomGroup _originalGroup;
		/// <summary>
		/// True after the first Initialize overload. It decides whether _InitGrid fills rows,
		/// whether OK always checks that the name is unique, and it is reported in the finish
		/// event.
		/// </summary>
		private bool						_isNewGroupForm;

		private ImageList _portsImageList;

		/// <summary>
		/// Created on the first right-click by _DisplayContextMenu and reused afterwards.
		/// </summary>
		private QContextMenu _contextMenu;

		/// <summary>
		/// Maps each Member to its DataRow. _AddNewRowToGrid adds no row for a member that is
		/// already a key, so this map keeps the grid to one row per member. Deletes and edits must
		/// remove and restore entries together with _editedGroup.
		/// </summary>
		private Hashtable _devices;

		/// <summary>
		/// Resource key suffix for the title, chosen from the group type on the first _SetFormTitle
		/// call and cached afterwards.
		/// </summary>
		private string						_formTitleKey;

		/// <summary>
		/// Shared validator. SetCommonParams is called on it before each validation, so it always
		/// sees the current panel, type and formatter.
		/// </summary>
		private AddMembersValidator			_addMembersValidator;
		/// <summary>
		/// Member removed from _editedGroup and _devices while its property dialog is open, and
		/// null when no edit is running. The dialog's OK or Cancel handler puts it (or its
		/// replacement) back and clears it.
		/// </summary>
		private Member						_currentEditedMember;
		/// <summary>
		/// Attribute snapshot taken when editing starts, or null for a manual add. It is used to
		/// spot an unchanged edit and to restore values on cancel.
		/// </summary>
		private Member						_editedMemberCopy;
		/// <summary>
		/// Row whose member is being edited. _ContextMenuEdit sets it before opening the modal
		/// dialog and clears it after the dialog returns, so the OK handler can tell an edit from a
		/// new entry.
		/// </summary>
		private DataRow						_currentEditedRow;
		private bool						_isAddingNewGroup;

		/// <summary>
		/// Policy name handed to the wizard logic on each run.
		/// </summary>
		private string _policyName;

		#region GroupContextMenuItems
		private QMenuItem _mi_AddDevicesWizard;
		private QMenuItem _mi_AddDevicesManually;
		private QMenuItem _mi_AddMedia;
		private QMenuItem _mi_Edit;
		private QMenuItem _mi_Cut;
		private QMenuItem _mi_Copy;
		private QMenuItem _mi_Paste;
		private QMenuItem _mi_Delete;
		#endregion

		private PictureBox _pictureBoxDeviceName;

		private ImageList _typeEnabledImageList;

		/// <summary>
		/// Widths measured from the localized column captions. They are measured only while
		/// _widthPort is 0, then reused on every resize, and some of them are widened in place.
		/// </summary>
		private int _widthPort;
		private int _widthDescription;
		private int _widthDeviceInfo;
		private int _widthVendor;
		private int _widthModel;
		private int _widthDistinctID;
		private int _widthNotes;

		/// <summary>
		/// Wi-Fi caption widths, measured once while _widthNetworkName is 0. _widthNotes is shared
		/// with the device layout.
		/// </summary>
		private int _widthNetworkName;
		private int _widthMacAddress;
		private int _widthAuth;
		private int _widthDataEnc;

		private LayoutXPButton _pasteButton;

		/// <summary>
		/// Values are positions in _portsImageList. The port column stores the int value and
		/// GridableImageList draws that image. FreeTextDevice is 8, the entry keyed
		/// FreeTextDevice.gif.
		/// </summary>
		internal enum PortImageIndexes
		{
			USB = 0,
			FireWire,
			PCMCIA,
			Serial,
			Parallel,
			WiFi,
			IrDA,
			Bluetooth,
			FreeTextDevice
		}

		private enum GroupContextMenuItems
		{
			ADD_DEVICES_WIZARD = 0,
			ADD_DEVICE_MANUALLY,
			SEPARATOR1,
			EDIT,
			SEPARATOR2,
			CUT,
			COPY,
			PASTE,
			SEPARATOR3,
			DELETE
		}

		#endregion
    	
		#region dispose and initialize
		/// <summary>
		/// Disposing components also disposes the layouts and image lists, and the context menu
		/// once it exists, because all of them were created with this container.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region InitializeComponent
		/// <summary>
		/// Layout built by the designer: a border layout with the name and description fields on
		/// top, the member grid in the center, and two button rows at the bottom.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditCustomGroupForm));
			this.border_UserControl = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this._bottomPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._lowButtonsPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.layoutPanel2 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._buttonHelp = new Caltavex.UI.Common.Controls.Basic.HelpButton();
			this._buttonCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this._buttonOK = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this._highButtonsPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._pasteButton = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.layoutPanel5 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.layoutPanel4 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._buttonAddDevicesManually = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this._buttonAddDevices = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this._buttonDeleteSelected = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this._topPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.layoutPanel1 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._textBoxDescription = new Xceed.Editors.WinTextBox();
			this._textBoxName = new Xceed.Editors.WinTextBox();
			this._labelDescription = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this._labelName = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this._pictureBoxDeviceName = new System.Windows.Forms.PictureBox();
			this._centerPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this._grid = new Xceed.Grid.GridControl();
			this.dataRowTemplate1 = new Xceed.Grid.DataRow();
			this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
			this._labelGroupMembers = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this._columnManagerGridPolicies = new Xceed.Grid.ColumnManagerRow();
			this.group1 = new Xceed.Grid.Group();
			this.GBL_BottomPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.GBL_HighButtons = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.GBL_LowButtons = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.GBL_TopPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.GBL_CenterPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._portsImageList = new System.Windows.Forms.ImageList(this.components);
			this._typeEnabledImageList = new System.Windows.Forms.ImageList(this.components);
			((System.ComponentModel.ISupportInitialize)(this.border_UserControl)).BeginInit();
			this._bottomPanel.SuspendLayout();
			this._lowButtonsPanel.SuspendLayout();
			this._highButtonsPanel.SuspendLayout();
			this._topPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._textBoxDescription)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._textBoxName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._pictureBoxDeviceName)).BeginInit();
			this._centerPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._columnManagerGridPolicies)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_BottomPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_HighButtons)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_LowButtons)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_TopPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_CenterPanel)).BeginInit();
			this.SuspendLayout();
			// 
			// border_UserControl
			// 
			this.border_UserControl.ContainerControl = this;
			this.border_UserControl.HGap = 0;
			this.border_UserControl.VGap = 0;
			// 
			// _bottomPanel
			// 
			this._bottomPanel.Controls.Add(this._lowButtonsPanel);
			this._bottomPanel.Controls.Add(this._highButtonsPanel);
			this._bottomPanel.Location = new System.Drawing.Point(0, 421);
			this._bottomPanel.Name = "_bottomPanel";
			this.border_UserControl.SetPosition(this._bottomPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
			this._bottomPanel.PreferredSize = new System.Drawing.Size(742, 88);
			this._bottomPanel.Size = new System.Drawing.Size(742, 88);
			this._bottomPanel.TabIndex = 2;
			// 
			// _lowButtonsPanel
			// 
			this.GBL_BottomPanel.SetConstraints(this._lowButtonsPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._lowButtonsPanel.Controls.Add(this.layoutPanel2);
			this._lowButtonsPanel.Controls.Add(this._buttonHelp);
			this._lowButtonsPanel.Controls.Add(this._buttonCancel);
			this._lowButtonsPanel.Controls.Add(this._buttonOK);
			this._lowButtonsPanel.Location = new System.Drawing.Point(0, 56);
			this.GBL_BottomPanel.SetMinimumSize(this._lowButtonsPanel, new System.Drawing.Size(742, 33));
			this._lowButtonsPanel.Name = "_lowButtonsPanel";
			this._lowButtonsPanel.PreferredSize = new System.Drawing.Size(742, 33);
			this.GBL_BottomPanel.SetPreferredSize(this._lowButtonsPanel, new System.Drawing.Size(742, 33));
			this._lowButtonsPanel.Size = new System.Drawing.Size(742, 33);
			this._lowButtonsPanel.TabIndex = 1;
			// 
			// layoutPanel2
			// 
			this.GBL_LowButtons.SetConstraints(this.layoutPanel2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.layoutPanel2.Location = new System.Drawing.Point(28, 16);
			this.GBL_LowButtons.SetMinimumSize(this.layoutPanel2, new System.Drawing.Size(577, 1));
			this.layoutPanel2.Name = "layoutPanel2";
			this.GBL_LowButtons.SetPreferredSize(this.layoutPanel2, new System.Drawing.Size(577, 1));
			this.layoutPanel2.PreferredSize = new System.Drawing.Size(577, 1);
			this.layoutPanel2.Size = new System.Drawing.Size(577, 1);
			this.layoutPanel2.TabIndex = 20;
			// 
			// _buttonHelp
			// 
			this.GBL_LowButtons.SetConstraints(this._buttonHelp, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._buttonHelp.Disable = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Disable")));
			this._buttonHelp.Location = new System.Drawing.Point(5, 5);
			this._buttonHelp.MouseOver = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.MouseOver")));
			this._buttonHelp.Name = "_buttonHelp";
			this._buttonHelp.Normal = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Normal")));
			this._buttonHelp.Pressed = false;
			this._buttonHelp.Selected = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Selected")));
			this._buttonHelp.Size = new System.Drawing.Size(23, 23);
			this._buttonHelp.TabIndex = 2;
			this._buttonHelp.TabStop = false;
			// 
			// _buttonCancel
			// 
			this._buttonCancel.AutoSize = true;
			this.GBL_LowButtons.SetConstraints(this._buttonCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
			this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._buttonCancel.HGap = 15;
			this._buttonCancel.Location = new System.Drawing.Point(665, 5);
			this._buttonCancel.Name = "_buttonCancel";
			this._buttonCancel.Size = new System.Drawing.Size(72, 23);
			this._buttonCancel.TabIndex = 1;
			this._buttonCancel.Text = "Cancel";
			this._buttonCancel.UIStyle = Xceed.UI.UIStyle.MicrosoftOffice2003;
			this._buttonCancel.Click += new System.EventHandler(this._Cancel_Click);
			// 
			// _buttonOK
			// 
			this._buttonOK.AutoSize = true;
			this.GBL_LowButtons.SetConstraints(this._buttonOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._buttonOK.HGap = 15;
			this._buttonOK.Location = new System.Drawing.Point(605, 5);
			this._buttonOK.Name = "_buttonOK";
			this._buttonOK.Size = new System.Drawing.Size(50, 23);
			this._buttonOK.TabIndex = 0;
			this._buttonOK.Text = "OK";
			this._buttonOK.UIStyle = Xceed.UI.UIStyle.MicrosoftOffice2003;
			this._buttonOK.Click += new System.EventHandler(this._OK_Click);
			// 
			// _highButtonsPanel
			// 
			this.GBL_BottomPanel.SetConstraints(this._highButtonsPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._highButtonsPanel.Controls.Add(this._pasteButton);
			this._highButtonsPanel.Controls.Add(this.layoutPanel5);
			this._highButtonsPanel.Controls.Add(this.layoutPanel4);
			this._highButtonsPanel.Controls.Add(this._buttonAddDevicesManually);
			this._highButtonsPanel.Controls.Add(this._buttonAddDevices);
			this._highButtonsPanel.Controls.Add(this._buttonDeleteSelected);
			this._highButtonsPanel.Location = new System.Drawing.Point(0, 0);
			this.GBL_BottomPanel.SetMinimumSize(this._highButtonsPanel, new System.Drawing.Size(742, 56));
			this._highButtonsPanel.Name = "_highButtonsPanel";
			this._highButtonsPanel.PreferredSize = new System.Drawing.Size(742, 56);
			this.GBL_BottomPanel.SetPreferredSize(this._highButtonsPanel, new System.Drawing.Size(742, 56));
			this._highButtonsPanel.Size = new System.Drawing.Size(742, 56);
			this._highButtonsPanel.TabIndex = 0;
			// 
			// _pasteButton
			// 
			this._pasteButton.AutoSize = true;
			this.GBL_HighButtons.SetConstraints(this._pasteButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 5, 0, 0), 0, 0, false));
			this._pasteButton.HGap = 15;
			this._pasteButton.Location = new System.Drawing.Point(441, 5);
			this._pasteButton.Name = "_pasteButton";
			this._pasteButton.Size = new System.Drawing.Size(65, 23);
			this._pasteButton.TabIndex = 7;
			this._pasteButton.Text = "Paste";
			this._pasteButton.UIStyle = Xceed.UI.UIStyle.MicrosoftOffice2003;
			this._pasteButton.Click += new System.EventHandler(this._pasteButton_Click);
			// 
			// layoutPanel5
			// 
			this.GBL_HighButtons.SetConstraints(this.layoutPanel5, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.layoutPanel5.Location = new System.Drawing.Point(506, 13);
			this.GBL_HighButtons.SetMinimumSize(this.layoutPanel5, new System.Drawing.Size(231, 1));
			this.layoutPanel5.Name = "layoutPanel5";
			this.GBL_HighButtons.SetPreferredSize(this.layoutPanel5, new System.Drawing.Size(231, 1));
			this.layoutPanel5.PreferredSize = new System.Drawing.Size(231, 1);
			this.layoutPanel5.Size = new System.Drawing.Size(231, 1);
			this.layoutPanel5.TabIndex = 6;
			// 
			// layoutPanel4
			// 
			this.GBL_HighButtons.SetConstraints(this.layoutPanel4, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 5, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.layoutPanel4.Location = new System.Drawing.Point(5, 28);
			this.GBL_HighButtons.SetMinimumSize(this.layoutPanel4, new System.Drawing.Size(732, 28));
			this.layoutPanel4.Name = "layoutPanel4";
			this.GBL_HighButtons.SetPreferredSize(this.layoutPanel4, new System.Drawing.Size(732, 28));
			this.layoutPanel4.PreferredSize = new System.Drawing.Size(732, 28);
			this.layoutPanel4.Size = new System.Drawing.Size(732, 28);
			this.layoutPanel4.TabIndex = 3;
			// 
			// _buttonAddDevicesManually
			// 
			this._buttonAddDevicesManually.AutoSize = true;
			this.GBL_HighButtons.SetConstraints(this._buttonAddDevicesManually, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 5, 0, 0), 0, 0, false));
			this._buttonAddDevicesManually.HGap = 15;
			this._buttonAddDevicesManually.Location = new System.Drawing.Point(262, 5);
			this._buttonAddDevicesManually.Name = "_buttonAddDevicesManually";
			this._buttonAddDevicesManually.Size = new System.Drawing.Size(169, 23);
			this._buttonAddDevicesManually.TabIndex = 2;
			this._buttonAddDevicesManually.Text = "Add Device(s) Manually...";
			this._buttonAddDevicesManually.UIStyle = Xceed.UI.UIStyle.MicrosoftOffice2003;
			this._buttonAddDevicesManually.Click += new System.EventHandler(this._AddDeviceManually_Click);
			// 
			// _buttonAddDevices
			// 
			this._buttonAddDevices.AutoSize = true;
			this.GBL_HighButtons.SetConstraints(this._buttonAddDevices, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 5, 0, 0), 0, 0, false));
			this._buttonAddDevices.HGap = 15;
			this._buttonAddDevices.Location = new System.Drawing.Point(133, 5);
			this._buttonAddDevices.Name = "_buttonAddDevices";
			this._buttonAddDevices.Size = new System.Drawing.Size(119, 23);
			this._buttonAddDevices.TabIndex = 1;
			this._buttonAddDevices.Text = "Add Device(s)...";
			this._buttonAddDevices.UIStyle = Xceed.UI.UIStyle.MicrosoftOffice2003;
			this._buttonAddDevices.Click += new System.EventHandler(this._AddDevicesWizard_Click);
			// 
			// _buttonDeleteSelected
			// 
			this._buttonDeleteSelected.AutoSize = true;
			this.GBL_HighButtons.SetConstraints(this._buttonDeleteSelected, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
			this._buttonDeleteSelected.Enabled = false;
			this._buttonDeleteSelected.HGap = 15;
			this._buttonDeleteSelected.Location = new System.Drawing.Point(5, 5);
			this._buttonDeleteSelected.Name = "_buttonDeleteSelected";
			this._buttonDeleteSelected.Size = new System.Drawing.Size(118, 23);
			this._buttonDeleteSelected.TabIndex = 0;
			this._buttonDeleteSelected.Text = "Delete Selected";
			this._buttonDeleteSelected.UIStyle = Xceed.UI.UIStyle.MicrosoftOffice2003;
			this._buttonDeleteSelected.Click += new System.EventHandler(this._DeleteSelected_Click);
			// 
			// _topPanel
			// 
			this._topPanel.Controls.Add(this.layoutPanel1);
			this._topPanel.Controls.Add(this._textBoxDescription);
			this._topPanel.Controls.Add(this._textBoxName);
			this._topPanel.Controls.Add(this._labelDescription);
			this._topPanel.Controls.Add(this._labelName);
			this._topPanel.Controls.Add(this._pictureBoxDeviceName);
			this._topPanel.Location = new System.Drawing.Point(0, 0);
			this._topPanel.Name = "_topPanel";
			this.border_UserControl.SetPosition(this._topPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
			this._topPanel.PreferredSize = new System.Drawing.Size(742, 120);
			this._topPanel.Size = new System.Drawing.Size(742, 120);
			this._topPanel.TabIndex = 0;
			// 
			// layoutPanel1
			// 
			this.GBL_TopPanel.SetConstraints(this.layoutPanel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 3, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.layoutPanel1.Location = new System.Drawing.Point(337, 59);
			this.GBL_TopPanel.SetMinimumSize(this.layoutPanel1, new System.Drawing.Size(405, 1));
			this.layoutPanel1.Name = "layoutPanel1";
			this.GBL_TopPanel.SetPreferredSize(this.layoutPanel1, new System.Drawing.Size(405, 1));
			this.layoutPanel1.PreferredSize = new System.Drawing.Size(405, 1);
			this.layoutPanel1.Size = new System.Drawing.Size(405, 1);
			this.layoutPanel1.TabIndex = 19;
			// 
			// _textBoxDescription
			// 
			this.GBL_TopPanel.SetConstraints(this._textBoxDescription, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._textBoxDescription.DropDownButton = null;
			this._textBoxDescription.Location = new System.Drawing.Point(109, 45);
			this._textBoxDescription.Name = "_textBoxDescription";
			this._textBoxDescription.Size = new System.Drawing.Size(228, 56);
			this._textBoxDescription.TabIndex = 3;
			this._textBoxDescription.TabStop = true;
			this._textBoxDescription.TextBoxArea.AcceptsReturn = true;
			this._textBoxDescription.TextBoxArea.MaxLength = 256;
			this._textBoxDescription.TextBoxArea.Multiline = true;
			this._textBoxDescription.TextBoxArea.Name = "";
			this._textBoxDescription.TextBoxArea.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this._textBoxDescription.TextBoxArea.TabIndex = 0;
			this._textBoxDescription.UIStyle = Xceed.UI.UIStyle.MicrosoftOffice2003;
			// 
			// _textBoxName
			// 
			this.GBL_TopPanel.SetConstraints(this._textBoxName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this._textBoxName.DropDownButton = null;
			this._textBoxName.Location = new System.Drawing.Point(109, 19);
			this._textBoxName.Name = "_textBoxName";
			this._textBoxName.Size = new System.Drawing.Size(228, 21);
			this._textBoxName.TabIndex = 1;
			this._textBoxName.TabStop = true;
			this._textBoxName.TextBoxArea.Name = "";
			this._textBoxName.TextBoxArea.SelectOnFocus = true;
			this._textBoxName.TextBoxArea.TabIndex = 0;
			this._textBoxName.UIStyle = Xceed.UI.UIStyle.MicrosoftOffice2003;
			// 
			// _labelDescription
			// 
			this.GBL_TopPanel.SetConstraints(this._labelDescription, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this._labelDescription.AutoSize = true;
			this._labelDescription.Location = new System.Drawing.Point(41, 45);
			this._labelDescription.Name = "_labelDescription";
			this._labelDescription.Size = new System.Drawing.Size(63, 13);
			this._labelDescription.TabIndex = 2;
			this._labelDescription.Text = "Description:";
			// 
			// _labelName
			// 
			this.GBL_TopPanel.SetConstraints(this._labelName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this._labelName.AutoSize = true;
			this._labelName.Location = new System.Drawing.Point(41, 19);
			this._labelName.Name = "_labelName";
			this._labelName.Size = new System.Drawing.Size(38, 13);
			this._labelName.TabIndex = 0;
			this._labelName.Text = "Name:";
			// 
			// _pictureBoxDeviceName
			// 
			this.GBL_TopPanel.SetConstraints(this._pictureBoxDeviceName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 10, 0), 0, 0, false));
			this._pictureBoxDeviceName.Location = new System.Drawing.Point(15, 19);
			this._pictureBoxDeviceName.Name = "_pictureBoxDeviceName";
			this._pictureBoxDeviceName.Size = new System.Drawing.Size(16, 16);
			this._pictureBoxDeviceName.TabIndex = 1;
			this._pictureBoxDeviceName.TabStop = false;
			// 
			// _centerPanel
			// 
			this._centerPanel.Controls.Add(this._grid);
			this._centerPanel.Controls.Add(this._labelGroupMembers);
			this._centerPanel.Location = new System.Drawing.Point(0, 120);
			this._centerPanel.Name = "_centerPanel";
			this.border_UserControl.SetPosition(this._centerPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this._centerPanel.PreferredSize = new System.Drawing.Size(742, 301);
			this._centerPanel.Size = new System.Drawing.Size(742, 301);
			this._centerPanel.TabIndex = 1;
			// 
			// _grid
			// 
			this._grid.AllowCellNavigation = false;
			this.GBL_CenterPanel.SetConstraints(this._grid, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 3, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._grid.DataRowTemplate = this.dataRowTemplate1;
			this._grid.FixedHeaderRows.Add(this.columnManagerRow1);
			this._grid.Location = new System.Drawing.Point(0, 13);
			this.GBL_CenterPanel.SetMinimumSize(this._grid, new System.Drawing.Size(466, 100));
			this._grid.Name = "_grid";
			this.GBL_CenterPanel.SetPreferredSize(this._grid, new System.Drawing.Size(466, 100));
			this._grid.ReadOnly = true;
			this._grid.RowSelectorPane.Visible = false;
			this._grid.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			this._grid.Size = new System.Drawing.Size(742, 288);
			this._grid.TabIndex = 1;
			this._grid.UIStyle = Xceed.UI.UIStyle.Microsoft7;
			this._grid.Click += new System.EventHandler(this._Grid_MouseDown);
			// 
			// _labelGroupMembers
			// 
			this.GBL_CenterPanel.SetConstraints(this._labelGroupMembers, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
			this._labelGroupMembers.AutoSize = true;
			this._labelGroupMembers.Location = new System.Drawing.Point(10, 0);
			this._labelGroupMembers.Name = "_labelGroupMembers";
			this._labelGroupMembers.Size = new System.Drawing.Size(85, 13);
			this._labelGroupMembers.TabIndex = 0;
			this._labelGroupMembers.Text = "Group Members:";
			// 
			// GBL_BottomPanel
			// 
			this.GBL_BottomPanel.ContainerControl = this._bottomPanel;
			// 
			// GBL_HighButtons
			// 
			this.GBL_HighButtons.ContainerControl = this._highButtonsPanel;
			this.GBL_HighButtons.HorzFarMargin = 5;
			this.GBL_HighButtons.HorzNearMargin = 5;
			// 
			// GBL_LowButtons
			// 
			this.GBL_LowButtons.ContainerControl = this._lowButtonsPanel;
			this.GBL_LowButtons.HorzFarMargin = 5;
			this.GBL_LowButtons.HorzNearMargin = 5;
			// 
			// GBL_TopPanel
			// 
			this.GBL_TopPanel.ContainerControl = this._topPanel;
			// 
			// GBL_CenterPanel
			// 
			this.GBL_CenterPanel.ContainerControl = this._centerPanel;
			// 
			// _portsImageList
			// 
			this._portsImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_portsImageList.ImageStream")));
			this._portsImageList.TransparentColor = System.Drawing.Color.Transparent;
			this._portsImageList.Images.SetKeyName(0, "");
			this._portsImageList.Images.SetKeyName(1, "");
			this._portsImageList.Images.SetKeyName(2, "");
			this._portsImageList.Images.SetKeyName(3, "");
			this._portsImageList.Images.SetKeyName(4, "");
			this._portsImageList.Images.SetKeyName(5, "");
			this._portsImageList.Images.SetKeyName(6, "");
			this._portsImageList.Images.SetKeyName(7, "");
			this._portsImageList.Images.SetKeyName(8, "FreeTextDevice.gif");
			// 
			// _typeEnabledImageList
			// 
			this._typeEnabledImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this._typeEnabledImageList.ImageSize = new System.Drawing.Size(16, 16);
			this._typeEnabledImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// EditCustomGroupForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
			this.CancelButton = this._buttonCancel;
			this.ClientSize = new System.Drawing.Size(742, 509);
			this.Controls.Add(this._centerPanel);
			this.Controls.Add(this._topPanel);
			this.Controls.Add(this._bottomPanel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(750, 536);
			this.Name = "EditCustomGroupForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit Group - {0} ({1})";
			this.Load += new System.EventHandler(this._Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this._Closing);
			this.Resize += new System.EventHandler(this._ResizeGridColumns);
			((System.ComponentModel.ISupportInitialize)(this.border_UserControl)).EndInit();
			this._bottomPanel.ResumeLayout(false);
			this._lowButtonsPanel.ResumeLayout(false);
			this._highButtonsPanel.ResumeLayout(false);
			this._topPanel.ResumeLayout(false);
			this._topPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._textBoxDescription)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._textBoxName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._pictureBoxDeviceName)).EndInit();
			this._centerPanel.ResumeLayout(false);
			this._centerPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._columnManagerGridPolicies)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_BottomPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_HighButtons)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_LowButtons)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_TopPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_CenterPanel)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Runs on every close. A Cancel result sends _originalGroup; any other result sends the
		/// edited group. The original name goes along separately so a listener can find the group
		/// even after a rename. The listener's Cancel flag is copied back, which keeps the form
		/// open.
		/// </summary>
		private void _Closing(object sender, CancelEventArgs e)
		{
			EditGroupFormFinishedEventArgs eventArgs = new EditGroupFormFinishedEventArgs(DialogResult, _isNewGroupForm, _originalGroup.Name, (DialogResult == DialogResult.Cancel) ? _originalGroup : _editedGroup);
			_EditCustomGroupFinished(this, eventArgs);
			e.Cancel = eventArgs.Cancel;
		}

		/// <summary>
		/// Resource set opened in the constructor; every localized string on this form comes from
		/// it.
		/// </summary>
		public ResourceManager ResourceManager
		{
			get { return _resourceManager; }
		}

		/// <summary>
		/// Set by both Initialize overloads; the setter lets the caller override the flag
		/// afterwards.
		/// </summary>
		public bool IsNewGroup
		{
			set { _isNewGroupForm = value; }
			get { return _isNewGroupForm; }
		}
		#endregion

		#region events
		/// <summary>
		/// Raised from _Closing for every close attempt, before the close is allowed or vetoed.
		/// </summary>
		public event EditCustomGroupFinishedEventHandler EditCustomGroupFinished;

		/// <summary>
		/// Raised by _AddDevicesWizard_Click after the form has disabled its own controls.
		/// </summary>
		public event EditGroupFormAddDevicesClickEventHandler AddDevicesClick;

		/// <summary>
		/// Raised each time an in-grid description or notes edit is committed, whether or not the
		/// text actually changed.
		/// </summary>
		public event EventHandler DescriptionOrNotesChanged;

		public event EventHandler NewCustomGroupDeleted;
		#endregion

		/// <summary>
		/// Builds the controls and the long-lived helpers only. The group arrives later through
		/// Initialize, which must run before the form loads, because _Load reads _editedGroup.
		/// </summary>
		public EditCustomGroupForm(SecurityPolicyPanels activePanel,
		    IPolicyManager policyManager,
			bool isAddingNewGroup, IAddMembersLogic logic, string policyName)
		{
			InitializeComponent();

			Icon = ControlUtils.CompanyIcon;

			// Applies the shared flicker-reduction settings to this form.
			ControlUtils.ReduceFlickering(this);

			_devices = new Hashtable();

			_activePanel = activePanel;

			// The resource base name is the executing assembly's name plus ".Strings".
			_resourceManager = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
			_policyManager = policyManager;

			// Only the menu items are created here. The menu itself is built on the first
			// right-click, once _membershipType is known.
			_CreateContextMenuItems();

			_addMembersValidator = new AddMembersValidator();

			ActiveControl = _textBoxName;

			_isAddingNewGroup = isAddingNewGroup;

			_wizardLogic = logic;

			_policyName = policyName;
			
			// Links the help button to the device-group topic.
			_buttonHelp.HelpTopic = HelpTopics.ProtectorPolicy.EditDeviceGroup;
		}

		/// <summary>
		/// Prepares a new, empty group of the given type; IsNewGroup becomes true.
		/// </summary>
		public void Initialize(SecurityPolicyFormatter uiPolicyFormatter, GroupTypes groupType)
		{
			_isNewGroupForm = true;
			_UIPolicyFormatter = uiPolicyFormatter;
			_textBoxName.TextBoxArea.Text = String.Empty;
			_textBoxDescription.TextBoxArea.Text = String.Empty;
			_membershipType = groupType;
			// Two separate empty groups are created, so changes made to _editedGroup are never
			// seen in _originalGroup.
			_originalGroup = new CustomGroup(String.Empty, _membershipType);
			_originalGroup.Description = String.Empty;
			_editedGroup = new CustomGroup(String.Empty, _membershipType);
			_editedGroup.Description = String.Empty;

			// Controls start enabled, and the manual-add button is hidden for media groups.
			EnableDisableControls(true);
			ShowHideControls();
			_LoadDeviceNameImage();
		}

		/// <summary>
		/// Prepares editing of an existing group; IsNewGroup becomes false.
		/// </summary>
		public void Initialize(SecurityPolicyFormatter uiPolicyFormatter, CustomGroup group)
		{
			_isNewGroupForm = false;
			_UIPolicyFormatter = uiPolicyFormatter;
			_textBoxName.TextBoxArea.Text = group.Name;
			_textBoxDescription.TextBoxArea.Text = group.Description;
			_originalGroup = group;
			_membershipType = group.Type;

			// The edited group is rebuilt from the original's XML instead of sharing its
			// reference, so the form works on its own group object.
			_editedGroup = new CustomGroup(_originalGroup.ToXml(new XmlDocument()));

			EnableDisableControls(true);
			ShowHideControls();

			_LoadDeviceNameImage();
		}

		//used by the containing form to pass results of the wizard dialog
		public void WizardFinished(bool canceled, Caltavex.Common.Policy.CustomGroup newGroup)
		{
			// Re-enables the controls that _AddDevicesWizard_Click disabled before the wizard ran.
			EnableDisableControls(true);
			ShowHideControls();

			if (!canceled)
			{
				// A finished wizard replaces the grid contents and _editedGroup with its group; a
				// cancelled one leaves the previous members untouched.
				_ReplaceGroup(newGroup);
			}

			Focus();
		}

		#region protected methods

		/// <summary>
		/// Public so the container can lock the form while the wizard is open. Delete Selected
		/// stays disabled when no row is selected, even when enabled is true.
		/// </summary>
		public void EnableDisableControls(bool enabled)
		{
			_textBoxName.Enabled = enabled;
			_textBoxDescription.Enabled = enabled;
			_buttonAddDevices.Enabled = enabled;
			_buttonAddDevicesManually.Enabled = enabled;

			_buttonDeleteSelected.Enabled = enabled && (_grid.SelectedRows.Count > 0);
			_buttonOK.Enabled = enabled;
			_buttonCancel.Enabled = enabled;
		}

		/// <summary>
		/// Manual entry has no media dialog (see _GetManuallyAddedMember), so its button is hidden
		/// for media groups.
		/// </summary>
		public void ShowHideControls()
		{
			//useful when disabling edit on the fly
			_buttonAddDevicesManually.Visible = _membershipType != GroupTypes.MEDIA_GROUP;
		}

		#endregion

		#region private methods

		#region device type methods
		/// <summary>
		/// Reads the port attribute and first looks for an exact, case-sensitive Ports name.
		/// Failing that, it maps RestrictedPort names: FireWirePort to FIREWIRE, either PCMCIA port
		/// to PCMCIA, UsbPort to USB, and any other defined RestrictedPort to WIFI. A name found in
		/// neither enum throws ArgumentOutOfRangeException, and a missing attribute makes
		/// Enum.IsDefined throw on null.
		/// </summary>
		private static Ports _GetDevicePort(Member device)
		{
			string port = device.GetAttribute("port");

			if (!Enum.IsDefined(typeof(Ports), port))
			{
				if (!Enum.IsDefined(typeof(RestrictedPort), port))
				{
					throw new ArgumentOutOfRangeException("device");
				}
				RestrictedPort restrictedPort = (RestrictedPort)Enum.Parse(typeof(RestrictedPort), port);
				switch (restrictedPort)
				{
					case RestrictedPort.FireWirePort:
						return Ports.FIREWIRE;
					case RestrictedPort.Pcmcia16Port:
					case RestrictedPort.Pcmcia32Port:
						return Ports.PCMCIA;
					case RestrictedPort.UsbPort:
						return Ports.USB;
					default:
						return Ports.WIFI;
				}
			}
			else
			{
				// The name is already known to match exactly here, so the case-insensitive parse
				// finds the same value.
				return (Ports)Enum.Parse(typeof(Ports), device.GetAttribute("port"), true);
			}
		}

		/// <summary>
		/// Turns the member's port into an index into _portsImageList. A port value with no case
		/// here throws.
		/// </summary>
		private PortImageIndexes _GetPortImageIndex(Member device)
		{
			Ports port = _GetDevicePort(device);
			switch (port)
			{
				case Ports.USB:
					return PortImageIndexes.USB;
				case Ports.FIREWIRE:
					return PortImageIndexes.FireWire;
				case Ports.PCMCIA:
					return PortImageIndexes.PCMCIA;
				case Ports.SERIAL:
					return PortImageIndexes.Serial;
				case Ports.PARALLEL:
					return PortImageIndexes.Parallel;
				case Ports.IRDA:
					return PortImageIndexes.IrDA;
				case Ports.BLUETOOTH:
					return PortImageIndexes.Bluetooth;
				case Ports.WIFI:
					return PortImageIndexes.WiFi;
				default:
					throw new Exception("Invalid value for attribute PORT");
			}
		}

		#endregion

		#region grid setup methods

		/// <summary>
		/// Called from _Load. Columns are built for every group, but rows are filled only for an
		/// existing group; a new group starts empty until members are added.
		/// </summary>
		private void _InitGrid()
		{
			ControlUtils.SetGridStyle(_grid);

			_InitGridColumns();
			// Keeps the Delete Selected button in step with the selection.
			_grid.SelectedRowsChanged += _EnableDisable_ButtonDelete;

			if (!_isNewGroupForm)
			{
				_FillGrid();
			}
		}

		/// <summary>
		/// Columns are appended in call order, so the cell indices used by the row builders depend
		/// on the order of the calls to this method.
		/// </summary>
		private void _AddColumnToGrid(string key, Type type)
		{
			string caption = LocalizationUtils.GetString(_resourceManager, GRID_COLUMN + key);
			Column newColumn = new Column(caption, type);
			_grid.Columns.Add(newColumn);
		}

		/// <summary>
		/// Picks the column set for the group type. A type with no case here gets no columns, and
		/// the null-argument resize call then does nothing.
		/// </summary>
		private void _InitGridColumns()
		{
			switch(_membershipType)
			{
				case GroupTypes.DEVIECE_GROUP:
				case GroupTypes.DEVICE_MODELS_GROUP:
					_InitDevicesGridColumns();
					break;

				case GroupTypes.WIFI_GROUP:
					_InitWiFiGridColumns();
					break;

				case GroupTypes.MEDIA_GROUP:
					_InitMediaGridColumns();
					break;
			}
			_ResizeGridColumns(null, null);
		}

		private void _InitMediaGridColumns()
		{
			MediaGroupGridProperties.AddColumns(_resourceManager, _grid);
			MediaGroupGridProperties.ResizeColumns(_grid);
		}

		/// <summary>
		/// Builds the device columns at fixed indices: 0 port, 1 description, 2 device info, 3
		/// vendor, 4 model, then 5 distinct ID and 6 notes for DEVICE_MODELS_GROUP, or 5 notes for
		/// DEVIECE_GROUP. The row builders, _SetReadOnly and _EditCustomGroupForm_EditLeft all use
		/// these indices.
		/// </summary>
		private void _InitDevicesGridColumns()
		{
			// Port
			_AddColumnToGrid(GridColumns.PORT.ToString(), typeof(int));

			GridableImageList gridableImageList = new GridableImageList(false);
			gridableImageList.Images = _portsImageList;
			// Column 0 holds an int image index, which this viewer draws as the matching port
			// image.
			_grid.Columns[0].CellViewer = gridableImageList;

			// Description
			_AddColumnToGrid(GridColumns.DESCRIPTION.ToString(), typeof(string));

			// Device Info
			_AddColumnToGrid(GridColumns.DEVICE_INFORMATION.ToString(), typeof(string));

			// Vendor
			_AddColumnToGrid(GridColumns.VENDOR.ToString(), typeof(string));

			// Model
			_AddColumnToGrid(GridColumns.MODEL.ToString(), typeof(string));

			if (_membershipType == GroupTypes.DEVICE_MODELS_GROUP)
			{
				// Distinct ID
				_AddColumnToGrid(GridColumns.DISTINCT_ID.ToString(), typeof(string));
			}
			// Notes
			_AddColumnToGrid(GridColumns.Notes.ToString(), typeof(string));
		}

		/// <summary>
		/// Builds the Wi-Fi columns at indices 0 network name, 1 MAC, 2 authentication, 3
		/// encryption and 4 notes, matching _AddNewWiFiRowToGrid and the Wi-Fi resize.
		/// </summary>
		private void _InitWiFiGridColumns()
		{
			// Network Name
			_AddColumnToGrid(GridColumnsWiFi.NETWORK_NAME.ToString(), typeof(string));

			// MAC Address
			_AddColumnToGrid(GridColumnsWiFi.MAC_ADDRESS.ToString(), typeof(string));			

			// Authentication
			_AddColumnToGrid(GridColumnsWiFi.AUTH.ToString(), typeof(string));

			// Data Encryption
			_AddColumnToGrid(GridColumnsWiFi.DATA_ENCRYPTION.ToString(), typeof(string));

			// Notes
			_AddColumnToGrid(GridColumnsWiFi.Notes.ToString(), typeof(string));
		}

		/// <summary>
		/// Loads the rows of an existing group. Each member is marked as not new in the group and
		/// as editable before its row is built; pasted members are instead marked NewInGroup True
		/// by _PasteGroup.
		/// </summary>
		private void _FillGrid()
		{
			for (int i = 0; i < _editedGroup.Size; i++)
			{
				Member device = _editedGroup.GetMember(i);
				device.SetAttribute("NewInGroup", Boolean.FalseString);                                            //used for sync devices
				device.SetAttribute("EnableEditDescriptionAndNotes", Boolean.TrueString);
				_AddNewRowToGrid(device);
			}
			//select 1-st row when edit form opens
			if (_editedGroup.Size > 0)
			{
				((DataRow)_grid.DataRows[0]).IsSelected = true;
			}
		}

		/// <summary>
		/// Returns null and adds nothing when the member is null or already has a row. Every row
		/// that is added gets the Enter and Delete keyboard handler, and the title is refreshed so
		/// it shows the new member count.
		/// </summary>
		private DataRow _AddNewRowToGrid(Member member)
		{
			if (member == null || _devices.ContainsKey(member))
			{
				return null;
			}

			DataRow row = null;

			switch (_membershipType)
			{
				case GroupTypes.DEVICE_MODELS_GROUP:
				case GroupTypes.DEVIECE_GROUP:
					// Free-text members are shown with the free-text image and their id in place
					// of a description.
					if (PortId.IsFreeTextMember(member))
					{
						row = _AddFreeTextMemberToGrid(member);
					}
					else
					{
                        row = _AddNewDeviceRowToGrid(member);
					}
					break;

				case GroupTypes.WIFI_GROUP:

					row = _AddNewWiFiRowToGrid(member);
					break;
				case GroupTypes.MEDIA_GROUP:
					row = _AddNewMediaRowToGrid(member);
					break;
			}

			row.KeyDown += new KeyEventHandler(newRow_KeyDown);
			_SetFormTitle(null, null);
			return row;
		}

		/// <summary>
		/// Builds a row for a free-text member. Cell 1 shows deviceId in DEVIECE_GROUP and
		/// deviceInstanceId in DEVICE_MODELS_GROUP, the same attributes that
		/// _SetFreeTextInCorrectAttribute fills when pasting.
		/// </summary>
		private DataRow _AddFreeTextMemberToGrid(Member device)
		{
			DataRow row = _grid.DataRows.AddNew();
			PortImageIndexes img = PortImageIndexes.FreeTextDevice;
			row.Cells[0].Value = (int)img;

			string id = _membershipType == GroupTypes.DEVIECE_GROUP ?
				device.GetAttribute("deviceId") : device.GetAttribute("deviceInstanceId");

			row.Cells[1].Value = id;
			row.Cells[1].ReadOnly = false;
			row.Cells[1].EditLeft += new EditLeftEventHandler(_EditCustomGroupForm_EditLeft);

			string deviceInfo = device.GetAttribute("deviceInfo");
			row.Cells[2].Value = deviceInfo;
			row.Cells[2].ReadOnly = true;

			string vendor = device.GetAttribute("vendor");
			row.Cells[3].Value = vendor;
			row.Cells[3].ReadOnly = true;

			string model = device.GetAttribute("model");
			row.Cells[4].Value = model;
			row.Cells[4].ReadOnly = true;

			string notes = device.GetAttribute("notes");
			string distinctID = null;

			// distinctID stays null unless the group is DEVICE_MODELS_GROUP and the member has a
			// serialNumber. A non-null value moves the notes to cell 6.
			if (_membershipType == GroupTypes.DEVICE_MODELS_GROUP)
			{
				distinctID = device.GetAttribute("serialNumber");
			}
			if (distinctID != null)
			{
				row.Cells[5].Value = distinctID;
				row.Cells[5].ReadOnly = true;

				row.Cells[6].Value = notes;
				row.Cells[6].ReadOnly = false;
				row.Cells[6].EditLeft += new EditLeftEventHandler(_EditCustomGroupForm_EditLeft);
			}
			else
			{
				row.Cells[5].Value = notes;
				row.Cells[5].ReadOnly = false;
				row.Cells[5].EditLeft += new EditLeftEventHandler(_EditCustomGroupForm_EditLeft);
			}

			// The Tag links the row back to its member; delete, copy, edit and the EditLeft
			// write-back all read it.
			row.Tag = device;
			_devices.Add(device, row);

			//dynamically add events to all cells (including the notes)
			foreach (DataCell dc in row.Cells)
			{
				//Click is raised if flicked with the mouse once
				dc.Click += _RowPolicies_MouseDown;
				// Every cell gets the same handlers, so a right-click anywhere on the row opens
				// the context menu and a double-click opens the edit dialog.
				dc.DoubleClick += _RowPolicies_DoubleClick;
			}

			// Runs after the per-cell flags above, so the flags it sets are the ones that remain.
			_SetReadOnly(row, distinctID);

			// Commits the row that DataRows.AddNew started.
			row.EndEdit();
			return row;
		}

		/// <summary>
		/// Static helper for the media grid. AddColumns stores the localized captions in static
		/// fields, and cells are later found by those captions. AddColumns must therefore run
		/// before ResizeColumns, AddMember or _EditMedia, and the values are shared by every form
		/// instance.
		/// </summary>
		private abstract class MediaGroupGridProperties
		{
			public static string LocalizedVolumeName;
			public static string LocalizedFingerprint;
			public static string LocalizedSize;
			public static string LocalizedTime;
			public static string LocalizedType;
			public static string LocalizedNotes;
			public static string LocalizedCdDvdMediaBuiltingDeviceGroup;

			public static readonly Type StringType = typeof(string);

			/// <summary>
			/// Creates six columns in the order volume name, type, fingerprint, size, time and
			/// notes, and records each caption.
			/// </summary>
			public static void AddColumns(ResourceManager resources, GridControl grid)
			{
				// Volume Name
				LocalizedVolumeName = LocalizationUtils.GetString(resources, "VolumeName");
				Column newColumn = new Column(LocalizedVolumeName, StringType);
				grid.Columns.Add(newColumn);

				// Media Type
				LocalizedType = LocalizationUtils.GetString(resources, "MediumType");
				newColumn = new Column(LocalizedType, StringType);
				grid.Columns.Add(newColumn);

				// Short Fingerprint
				LocalizedFingerprint = LocalizationUtils.GetString(resources, "ShortFingerprint");
				newColumn = new Column(LocalizedFingerprint, StringType);
				grid.Columns.Add(newColumn);

				// Size
				LocalizedSize = LocalizationUtils.GetString(resources, "Size");
				newColumn = new Column(LocalizedSize, StringType);
				grid.Columns.Add(newColumn);

				// Time
				LocalizedTime = LocalizationUtils.GetString(resources, "ScanTime");
				newColumn = new Column(LocalizedTime, StringType);
				grid.Columns.Add(newColumn);

				// Notes
				LocalizedNotes = LocalizationUtils.GetString(resources, "Notes");
				newColumn = new Column(LocalizedNotes, StringType);
				grid.Columns.Add(newColumn);


                //Cd/Dvd Media BuiltingDeviceGroup Localization
                LocalizedCdDvdMediaBuiltingDeviceGroup = LocalizationUtils.GetString(resources, "LocalizedCdDvdMediaBuiltingDeviceGroup");
                
			}

			/// <summary>
			/// If the grid is narrower than the total width of the captions, each column gets just
			/// its caption width. Otherwise the width is split into six equal parts.
			/// </summary>
			public static void ResizeColumns(GridControl grid)
			{
				// Resize all the columns according to width
				int width = grid.ClientRectangle.Width;
				using (Graphics g = grid.CreateGraphics())
				{
					int widthVolume = (int)ControlUtils.MeasureDisplayStringWidth(g, LocalizedVolumeName, grid.Font).Width;
					int widthType = (int)ControlUtils.MeasureDisplayStringWidth(g, LocalizedType, grid.Font).Width;
					int widthFingerprint = (int)ControlUtils.MeasureDisplayStringWidth(g, LocalizedFingerprint, grid.Font).Width;
					int widthSize = (int)ControlUtils.MeasureDisplayStringWidth(g, LocalizedSize, grid.Font).Width;
					int widthTime = (int)ControlUtils.MeasureDisplayStringWidth(g, LocalizedTime, grid.Font).Width;
					int widthNotes = (int)ControlUtils.MeasureDisplayStringWidth(g, LocalizedNotes, grid.Font).Width;
					int total = widthVolume + widthType + widthFingerprint + widthSize + widthTime + widthNotes;
					if (width < total)
					{
						grid.Columns[LocalizedVolumeName].Width = widthVolume;
						grid.Columns[LocalizedType].Width = widthType;
						grid.Columns[LocalizedFingerprint].Width = widthFingerprint;
						grid.Columns[LocalizedSize].Width = widthSize;
						grid.Columns[LocalizedTime].Width = widthTime;
						grid.Columns[LocalizedNotes].Width = widthNotes;
					}
					else
					{
						// Worked example: a client width of 600 gives size 99. The five columns
						// before Notes get 99 each, and Notes gets 600 - 495 - 5 = 100.
						int size = width / 6 - 1;
						grid.Columns[LocalizedVolumeName].Width = size;
						grid.Columns[LocalizedType].Width = size;
						grid.Columns[LocalizedFingerprint].Width = size;
						grid.Columns[LocalizedSize].Width = size;
						grid.Columns[LocalizedTime].Width = size;
						grid.Columns[LocalizedNotes].Width = width - 5 * size - 5;
					}
				}
			}

			/// <summary>
			/// Fills one media row, attaches the given click handlers to each cell and tags the row
			/// with the member. It does not touch _devices; the caller adds the map entry.
			/// </summary>
			public static DataRow AddMember(Member member, GridControl grid,
				EventHandler clickHandler, EventHandler doubleClickHandler, ResourceManager resources)
			{
				DataRow row = grid.DataRows.AddNew();

				row.Cells[LocalizedVolumeName].Value = member.GetAttribute("volumeName");
				row.Cells[LocalizedVolumeName].Click += clickHandler;
				row.Cells[LocalizedVolumeName].DoubleClick += doubleClickHandler;

				string type = member.GetAttribute("type");
				// A type equal to the built-in CD/DVD group name is shown with its localized text
				// instead.
				if (type == RawBuiltinDeviceGroups.GLOBAL_CDDVD_MEDIA_BUILITIN_DEVICE_GROUP.ToString())
				{
					type = MediaGroupGridProperties.LocalizedCdDvdMediaBuiltingDeviceGroup;
				}
				row.Cells[LocalizedType].Value = type;
				row.Cells[LocalizedType].Click += clickHandler;
				row.Cells[LocalizedType].DoubleClick += doubleClickHandler;

				row.Cells[LocalizedFingerprint].Value = member.GetAttribute("shortFingerprint");
				row.Cells[LocalizedFingerprint].Click += clickHandler;
				row.Cells[LocalizedFingerprint].DoubleClick += doubleClickHandler;

                //Tag Size 
                string sizeAsString = member.GetAttribute("size");
                if (sizeAsString != "NA")
                {
                    // Int64.Parse throws on non-numeric text; sizes above 2 GB, such as a DVD's,
                    // fit. The raw attribute value is kept in the cell Tag, and for "NA" only the
                    // Tag is set.
                    long _size = Int64.Parse(sizeAsString); // in Bytes
                    // Size and unit come back from NormalizeMediumSize. The unit's name,
                    // upper-cased, is the resource key for the unit label.
                    MediumSize size = MediumSize.NormalizeMediumSize(SettingsPolicyProperties.SizeUnit.Size_KB, _size);
                    row.Cells[LocalizedSize].Value = string.Format("{0} {1}",
                        size.Size, LocalizationUtils.GetString(resources, size.Unit.ToString().ToUpper()));
                    // The Tag keeps the raw number. _EditMedia reads the Tag when Value was never
                    // set, which is the "NA" case.
                    row.Cells[LocalizedSize].Tag = _size.ToString();
                }
                else
                {
                    row.Cells[LocalizedSize].Tag = sizeAsString;
                }
				row.Cells[LocalizedSize].Click += clickHandler;
				row.Cells[LocalizedSize].DoubleClick += doubleClickHandler;

				row.Cells[LocalizedTime].Value = member.GetAttribute("time");
				row.Cells[LocalizedTime].Click += clickHandler;
				row.Cells[LocalizedTime].DoubleClick += doubleClickHandler;

				// A missing notes attribute is created empty on the member itself, so the notes
				// cell never holds null and _EditMedia can call ToString on it.
				if (member.GetAttribute("notes") == null)
				{
					member.SetAttribute("notes", String.Empty);
				}
				row.Cells[LocalizedNotes].Value = member.GetAttribute("notes");
				row.Cells[LocalizedNotes].Click += clickHandler;
				row.Cells[LocalizedNotes].DoubleClick += doubleClickHandler;


				row.Tag = member;
				row.EndEdit();
				return row;
			}
		}

		/// <summary>
		/// Double-click is wired to _ContextMenuEdit, which sends media groups to _EditMedia.
		/// </summary>
		private DataRow _AddNewMediaRowToGrid(Member member)
		{
			DataRow row = MediaGroupGridProperties.AddMember(member, _grid, new EventHandler(_RowPolicies_MouseDown),
				new EventHandler(_ContextMenuEdit), _resourceManager);
			_devices.Add(member, row);

			return row;
		}

		/// <summary>
		/// Enter opens the edit dialog for the selected row. Delete sends _mi_Delete as the sender,
		/// so _DeleteSelected_Click treats it as a delete rather than a cut. Apps is handled but
		/// does nothing.
		/// </summary>
		private void newRow_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyData)
			{
				case Keys.Return:
					_ContextMenuEdit(null, null);
					break;

				case Keys.Delete:
					_DeleteSelected_Click(_mi_Delete, null);
					break;

				case Keys.Apps:
					break;
			}
		}

		/// <summary>
		/// Builds a Wi-Fi row. Authentication and encryption are shown localized, and unknown
		/// values become empty. Only the notes cell stays writable, and its edits are committed
		/// through EditLeft.
		/// </summary>
		private DataRow _AddNewWiFiRowToGrid(Member wifiNetwork)
		{
			string networkName = wifiNetwork.GetAttribute("ssid");
			string macAddress = wifiNetwork.GetAttribute("mac");
			string authentication = wifiNetwork.GetAttribute("auth");
			string dataEncryption = wifiNetwork.GetAttribute("encrypt");
			string notes = wifiNetwork.GetAttribute("notes");

            DataRow row = _grid.DataRows.AddNew();

            row.Cells[0].Value = networkName;
            row.Cells[1].Value = macAddress;
            row.Cells[2].Value = _LocalizeAuthentication(authentication);
            row.Cells[3].Value = _LocalizeDataEncryption(dataEncryption);
            row.Cells[4].Value = notes;
            row.Cells[4].EditLeft += new EditLeftEventHandler(_EditCustomGroupForm_EditLeft);

            row.Tag = wifiNetwork;
            _devices.Add(wifiNetwork, row);

            //dynamically add events to all cells (including the notes)
            foreach (DataCell dc in row.Cells)
            {
                dc.ReadOnly = true;

                //Click is raised if flicked with the mouse once
                dc.Click += _RowPolicies_MouseDown;
                dc.DoubleClick += _RowPolicies_DoubleClick;
            }

            // Re-opens notes after the loop above marked every cell read-only.
            row.Cells[4].ReadOnly = false;

            row.EndEdit();
            return row;
		}

		/// <summary>
		/// Builds a row for a member that is not free text. The image comes from its port, and its
		/// description sits in cell 1.
		/// </summary>
		private DataRow _AddNewDeviceRowToGrid(Member device)
		{
			DataRow row = _grid.DataRows.AddNew();
			PortImageIndexes img = _GetPortImageIndex(device);
			row.Cells[0].Value = (int)img;

            string description = device.GetAttribute("description");
            row.Cells[1].Value = description;
            row.Cells[1].ReadOnly = false;
            row.Cells[1].EditLeft += new EditLeftEventHandler(_EditCustomGroupForm_EditLeft);
            
            string deviceInfo = device.GetAttribute("deviceInfo");
			row.Cells[2].Value = deviceInfo;
			row.Cells[2].ReadOnly = true;

			string vendor = device.GetAttribute("vendor");
			row.Cells[3].Value = vendor;
			row.Cells[3].ReadOnly = true;

			string model = device.GetAttribute("model");
			row.Cells[4].Value = model;
			row.Cells[4].ReadOnly = true;

            string notes = device.GetAttribute("notes");
            string distinctID = null;

			if (_membershipType == GroupTypes.DEVICE_MODELS_GROUP)
			{
				distinctID = device.GetAttribute("serialNumber");
			}
			if (distinctID != null)
			{
				row.Cells[5].Value = distinctID;
				row.Cells[5].ReadOnly = true;

                row.Cells[6].Value = notes;
                row.Cells[6].ReadOnly = false;
				row.Cells[6].EditLeft += new EditLeftEventHandler(_EditCustomGroupForm_EditLeft);
			}
			else
			{
				row.Cells[5].Value = notes;
				row.Cells[5].ReadOnly = false;
				row.Cells[5].EditLeft += new EditLeftEventHandler(_EditCustomGroupForm_EditLeft);
			}

			row.Tag = device;
			_devices.Add(device, row);

			//dynamically add events to all cells (including the notes)
			foreach (DataCell dc in row.Cells)
			{
				//Click is raised if flicked with the mouse once
				dc.Click += _RowPolicies_MouseDown;
				dc.DoubleClick += _RowPolicies_DoubleClick;
			}

			_SetReadOnly(row, distinctID);

			row.EndEdit();
			return row;
		}

		/// <summary>
		/// Sets the read-only flag of every cell. When distinctID is null, cells 1 and 5 become
		/// read-only; otherwise cells 1 and 6 do. All other cells are cleared to writable.
		/// </summary>
		private void _SetReadOnly(DataRow row, string distinctID)
		{
			for (int i = 0; i < row.Cells.Count; i++)
			{
				if (distinctID == null)
				{
					switch (i)
					{
						case 1:
						case 5:
							row.Cells[i].ReadOnly = true;
							break;

						default:
							row.Cells[i].ReadOnly = false;
							break;
					}
				}
				else
				{
					switch (i)
					{
						case 1:
						case 6:
							row.Cells[i].ReadOnly = true;
							break;

						default:
							row.Cells[i].ReadOnly = false;
							break;
					}
				}

			}
		}

		/// <summary>
		/// Also the form's Resize handler. It does nothing until columns exist, which covers Resize
		/// events raised before _Load.
		/// </summary>
		private void _ResizeGridColumns(object sender, EventArgs e)
		{
			if (_grid.Columns.Count > 0)
			{
				switch (_membershipType)
				{
					case GroupTypes.DEVICE_MODELS_GROUP:
					case GroupTypes.DEVIECE_GROUP:
					case GroupTypes.MEDIA_GROUP:
						if (_membershipType == GroupTypes.MEDIA_GROUP)
						{
							MediaGroupGridProperties.ResizeColumns(_grid);
						}
						else
						{
							_ResizeDevicesGridColumns();
						}
						break;

					case GroupTypes.WIFI_GROUP:
						_ResizeWiFiGridColumns();
						break;
				}
			}
		}

		/// <summary>
		/// Sizes the Wi-Fi columns: the average is width / 7 - 1. For width 700 the average is 99,
		/// so the network name gets at least 198. Notes takes what is left after the other four
		/// columns and 15 pixels.
		/// </summary>
		private void _ResizeWiFiGridColumns()
		{
			int width = _grid.ClientRectangle.Width;

			const int nColumns = NUM_WIFI_COLUMNS + 1;
			int averageWithCropped = (width / nColumns) - 1;

			// Caption widths are measured only on the first call, while the network-name width is
			// still 0.
			if (_widthNetworkName == 0)
			{
				_widthNetworkName = (int)ControlUtils.MeasureDisplayStringWidth(Graphics.FromHwnd(this.Handle), LocalizationUtils.GetString(_resourceManager, GRID_COLUMN + GridColumnsWiFi.NETWORK_NAME.ToString()), this.Font).Width;

				_widthMacAddress = (int)ControlUtils.MeasureDisplayStringWidth(Graphics.FromHwnd(this.Handle), LocalizationUtils.GetString(_resourceManager, GRID_COLUMN + GridColumnsWiFi.MAC_ADDRESS.ToString()), this.Font).Width + 5;
				_widthAuth = (int)ControlUtils.MeasureDisplayStringWidth(Graphics.FromHwnd(this.Handle), LocalizationUtils.GetString(_resourceManager, GRID_COLUMN + GridColumnsWiFi.AUTH.ToString()), this.Font).Width + 5;
				_widthDataEnc = (int)ControlUtils.MeasureDisplayStringWidth(Graphics.FromHwnd(this.Handle), LocalizationUtils.GetString(_resourceManager, GRID_COLUMN + GridColumnsWiFi.DATA_ENCRYPTION.ToString()), this.Font).Width + 5;
				
				_widthNotes = (int)ControlUtils.MeasureDisplayStringWidth(Graphics.FromHwnd(this.Handle), LocalizationUtils.GetString(_resourceManager, GRID_COLUMN + GridColumnsWiFi.Notes.ToString()), this.Font).Width + 5;
			}

            //make at least double the size of an ordinary column
			_widthNetworkName = Math.Max(2 * averageWithCropped, _widthNetworkName);

            // The maximum is stored back into the field, so the network-name width never shrinks
            // on a later, narrower resize.
            int notesColumnWidth = width - (_widthNetworkName + _widthMacAddress + _widthAuth + _widthDataEnc + 15);

			_grid.Columns[0].Width = _widthNetworkName;
			_grid.Columns[1].Width = _widthMacAddress;
			_grid.Columns[2].Width = _widthAuth;
			_grid.Columns[3].Width = _widthDataEnc;
			_grid.Columns[4].Width = notesColumnWidth;
		}

		/// <summary>
		/// Sizes the device columns. The width shared out excludes PORT_COLUMN_WIDTH. For example,
		/// a client width of 742 leaves 712, and DEVIECE_GROUP uses 7 columns, which gives an
		/// average of 100 and a remainder of 2. The description then gets at least 202.
		/// </summary>
		private void _ResizeDevicesGridColumns()
		{
			int width = _grid.ClientRectangle.Width - PORT_COLUMN_WIDTH;

            int colCount = 0;

            if (_membershipType == GroupTypes.DEVIECE_GROUP)
            {
                 colCount = NUM_DEVICE_MODELS_COLUMNS;
            }
            else
            {
                colCount = NUM_DISTINCT_DEVICE_COLUMNS;
            }

            // Two are added so the description can take the width of two columns.
            colCount += 2;

			int averageWithCropped = (width / colCount) - 1;
			int remainder = averageWithCropped % colCount;

			// Caption widths are measured once, while _widthPort is still 0; most get 5 pixels of
			// padding.
			if (_widthPort == 0)
			{
				string s = LocalizationUtils.GetString(_resourceManager, GRID_COLUMN + GridColumns.PORT.ToString());
				_widthPort = (int)ControlUtils.MeasureDisplayStringWidth(Graphics.FromHwnd(this.Handle), s, this.Font).Width + 5;
				_widthDescription = (int)ControlUtils.MeasureDisplayStringWidth(Graphics.FromHwnd(this.Handle), LocalizationUtils.GetString(_resourceManager, GRID_COLUMN + GridColumns.DESCRIPTION.ToString()), this.Font).Width;
				_widthDeviceInfo = (int)ControlUtils.MeasureDisplayStringWidth(Graphics.FromHwnd(this.Handle), LocalizationUtils.GetString(_resourceManager, GRID_COLUMN + GridColumns.DEVICE_INFORMATION.ToString()), this.Font).Width + 5;
				_widthVendor = (int)ControlUtils.MeasureDisplayStringWidth(Graphics.FromHwnd(this.Handle), LocalizationUtils.GetString(_resourceManager, GRID_COLUMN + GridColumns.VENDOR.ToString()), this.Font).Width + 5;
				_widthModel = (int)ControlUtils.MeasureDisplayStringWidth(Graphics.FromHwnd(this.Handle), LocalizationUtils.GetString(_resourceManager, GRID_COLUMN + GridColumns.MODEL.ToString()), this.Font).Width + 5;
				_widthDistinctID = (int)ControlUtils.MeasureDisplayStringWidth(Graphics.FromHwnd(this.Handle), LocalizationUtils.GetString(_resourceManager, GRID_COLUMN + GridColumns.DISTINCT_ID.ToString()), this.Font).Width + 5;
				_widthNotes = (int)ControlUtils.MeasureDisplayStringWidth(Graphics.FromHwnd(this.Handle), LocalizationUtils.GetString(_resourceManager, GRID_COLUMN + GridColumns.Notes.ToString()), this.Font).Width + 5;
			}

            // Keeps the port column at least as wide as its 30-pixel image.
            _widthPort = Math.Max(PORT_COLUMN_WIDTH, _widthPort);

			_grid.Columns[0].Width = _widthPort;

            //make at least double the width of an ordinary column
			_widthDescription = Math.Max(2 * averageWithCropped + remainder, _widthDescription);

			_grid.Columns[1].Width = _widthDescription;
			_grid.Columns[2].Width = _widthDeviceInfo;
			_grid.Columns[3].Width = _widthVendor;
			_grid.Columns[4].Width = _widthModel;

			// The notes column gets what is left and is never narrower than its caption. In
			// DEVICE_MODELS_GROUP the distinct-ID column is taken out of that space first.
			int notesColumnWidth = width - (_widthPort + _widthDescription + _widthDeviceInfo + _widthVendor + _widthModel);

			switch (_membershipType)
			{
				case GroupTypes.DEVIECE_GROUP:
					_grid.Columns[5].Width = Math.Max(notesColumnWidth, _widthNotes);
					break;

				case GroupTypes.DEVICE_MODELS_GROUP:
					_grid.Columns[5].Width = _widthDistinctID;
					notesColumnWidth = notesColumnWidth - _widthDistinctID;
					_grid.Columns[6].Width = Math.Max(notesColumnWidth, _widthNotes);
					break;
			}
		}

		#region events for rows

		/// <summary>
		/// Only a right click does anything. It makes sure the clicked row is selected, then opens
		/// the menu at the click point converted to screen coordinates.
		/// </summary>
		private void _RowPolicies_MouseDown(object sender, EventArgs e)
		{
			MouseEventArgs me = (MouseEventArgs)e;
			if (me.Button == MouseButtons.Right)
			{
				DataCell cell = (DataCell)sender;
				_SetCellRowSelected(sender, me);
				// Convert to screen coordinates so we can pop up the QMenu there
				System.Drawing.Point screenCoord = cell.PointToScreen(new Point(me.X, me.Y));
				_DisplayContextMenu(screenCoord);
			}
		}

        /// <summary>
        /// Double-click on any cell opens the edit dialog for the first selected row.
        /// </summary>
        private void _RowPolicies_DoubleClick(object sender, EventArgs e)
        {
            _ContextMenuEdit(null, null);
        }

		/// <summary>
		/// A right click on the grid outside any row clears the selection. The menu then shows
		/// Edit, Cut, Copy and Delete disabled and leaves the add and paste entries available.
		/// </summary>
		private void _Grid_MouseDown(object sender, EventArgs e)
		{
			MouseEventArgs me = (MouseEventArgs)e;
			if (me.Button == MouseButtons.Right)
			{
				foreach (DataRow row in _grid.DataRows)
				{
					row.IsSelected = false;
				}


				System.Drawing.Point screenCoord = _grid.PointToScreen(new Point(me.X, me.Y));
				_DisplayContextMenu(screenCoord);
			}
		}

		/// <summary>
		/// Right-clicking a row that is already selected keeps a multi-selection. Right-clicking
		/// any other row selects only that row.
		/// </summary>
		private void _SetCellRowSelected(object sender, MouseEventArgs me)
		{
			DataCell dataCell = (DataCell)sender;
			CellRow row = dataCell.ParentRow;

            if ((me.Button == MouseButtons.Right) && !row.IsSelected)
            {
                foreach (DataRow r in _grid.DataRows)
                {
                    r.IsSelected = false;
                }
                row.IsSelected = true;
            }
		}
		#endregion events for rows

		/// <summary>
		/// Copies the edited description (cell 1) and notes (cell 5, or 6 for DEVICE_MODELS_GROUP)
		/// back into the member of the first selected row. WiFi rows copy only notes (cell 4).
		/// Null cells are stored as empty strings.
		/// </summary>
		private void _EditCustomGroupForm_EditLeft(object sender, EditLeftEventArgs e)
		{
			// The row is taken from the selection, not from the cell that raised the event.
			DataRow row = (DataRow)_grid.SelectedRows[0];
			Member device = (Member)row.Tag;

			int notesCellIndex = _membershipType == GroupTypes.WIFI_GROUP ? 4 :
				(_membershipType == GroupTypes.DEVICE_MODELS_GROUP ? 6 : 5);
			string description = (string)row.Cells[1].Value;
			string notes = (string)row.Cells[notesCellIndex].Value;
			description = (description == null) ? String.Empty : description;
			notes = (notes == null) ? String.Empty : notes;

			if (_membershipType != GroupTypes.WIFI_GROUP)
			{
				device.SetAttribute("description", description);
			}
			device.SetAttribute("notes", notes);
			row.Tag = device;

			// Listeners are notified after every commit, whether or not the text changed.
			if (DescriptionOrNotesChanged != null)
			{
				DescriptionOrNotesChanged(null, null);
			}
			return;
		}

		#endregion

		/// <summary>
		/// Sets the add-button captions for the group type. Media gets an empty manual-add caption;
		/// that button is hidden for media anyway.
		/// </summary>
		private void _LoadAddDevicesButtonsText()
		{
			string buttonAddDevicesText = null;
			string buttonAddDevicesManuallyText = null;
			switch (_membershipType)
			{
				case GroupTypes.DEVICE_MODELS_GROUP:
				case GroupTypes.DEVIECE_GROUP:
					buttonAddDevicesText = LocalizationUtils.GetString(_resourceManager, "ADD_DEVICES");
					buttonAddDevicesManuallyText = LocalizationUtils.GetString(_resourceManager, "ADD_DEVICES_MANUALLY");
					break;

				case GroupTypes.WIFI_GROUP:
					buttonAddDevicesText = LocalizationUtils.GetString(_resourceManager, "ADD_WIFI_NETWORKS");
					buttonAddDevicesManuallyText = LocalizationUtils.GetString(_resourceManager, "ADD_WIFI_NETWORKS_MANUALLY");
					break;

				case GroupTypes.MEDIA_GROUP:
					buttonAddDevicesText = LocalizationUtils.GetString(_resourceManager, "ADD_MEDIA");
					buttonAddDevicesManuallyText = String.Empty;
					break;
			}

			_buttonAddDevices.Text = buttonAddDevicesText;
			_buttonAddDevicesManually.Text = buttonAddDevicesManuallyText;
		}

		/// <summary>
		/// Shows the group-type icon, loaded from the embedded WhiteListImages resources.
		/// </summary>
		private void _LoadDeviceNameImage()
		{
			string groupImageName = String.Empty;
			switch (_membershipType)
			{
				case GroupTypes.DEVIECE_GROUP:
					groupImageName = "DeviceModelsGroup.gif";
					break;
				case GroupTypes.DEVICE_MODELS_GROUP:
					groupImageName = "DistinctDevicesGroup.gif";
					break;
				case GroupTypes.WIFI_GROUP:
					groupImageName = "WifiGroup.gif";
					break;
				case GroupTypes.MEDIA_GROUP:
					groupImageName = "MediaGroup.gif";
					break;
			}
			_pictureBoxDeviceName.Image = ControlUtils.GetImageFromResource(Assembly.GetExecutingAssembly(),
				CommonStrings.AddDeviceWizardNamespace, ".Images.WhiteListImages.", groupImageName);
		}

		#region event handlers

		/// <summary>
		/// The text boxes are filled before their TextChanged handlers are attached, so the initial
		/// fill does not write back into _editedGroup. Labels are localized after _InitGrid, so the
		/// title counts the rows just loaded.
		/// </summary>
		private void _Load(object sender, EventArgs e)
		{
			_LoadAddDevicesButtonsText();
			_textBoxName.TextBoxArea.Text = _editedGroup.Name;
			_textBoxDescription.TextBoxArea.Text = _editedGroup.Description;
			_InitGrid();
			_SetLocalizedTextInLabels();
			_textBoxName.TextBoxArea.TextChanged += new EventHandler(_GroupDetailsChanged);
			_textBoxDescription.TextBoxArea.TextChanged += new EventHandler(_GroupDetailsChanged);

			// The paste button reflects whatever is on the clipboard when the form opens.
			_pasteButton.Enabled = _IsPasteAllowed();
		}

		private void _NewCustomGroupDeleted(object sender, EventArgs e)
		{
			if (NewCustomGroupDeleted != null)
			{
				NewCustomGroupDeleted(this, e);
			}
		}
		#endregion

		/// <summary>
		/// Removes every selected member from the group, the map and the grid. The selection is
		/// copied into an ArrayList first, because removing rows changes SelectedRows while it is
		/// being walked.
		/// </summary>
		private void _DeleteSelectedDevices()
		{
			Cursor.Current = Cursors.WaitCursor;
			IList list = new ArrayList(_grid.SelectedRows);
			foreach (DataRow row in list)
			{
				Member device = (Member)row.Tag;
				_editedGroup.RemoveMember(device);
				_devices.Remove(device);
				_grid.DataRows.Remove(row);
			}

			_SetFormTitle(null, null);

			// Selecting the first remaining row raises SelectedRowsChanged, which keeps the delete
			// button enabled.
			if (_grid.DataRows.Count > 0)
			{
				((DataRow)_grid.DataRows[0]).IsSelected = true;
			}

			Cursor.Current = Cursors.Default;
		}

		private void _EditCustomGroupFinished(object sender, EditGroupFormFinishedEventArgs args)
		{
			if (EditCustomGroupFinished != null)
			{
				EditCustomGroupFinished(sender, args);
			}
		}

		/// <summary>
		/// Clears the grid and the map, then adds each member of the wizard's group. Each member is
		/// flagged as not new and editable, and IsStorage is set from the group type and panel.
		/// Only after the loop does that group become _editedGroup.
		/// </summary>
		private void _ReplaceGroup(CustomGroup newGroup)
		{
			_grid.DataRows.Clear();
			_devices.Clear();

			for (int i = 0; i < newGroup.Size; i++)
			{
				Member device = newGroup.GetMember(i);
				device.SetAttribute("IsStorage", (_IsStorage(_membershipType, _activePanel)).ToString());
				device.SetAttribute("NewInGroup", Boolean.FalseString);                                    //used for sync devices
				device.SetAttribute("EnableEditDescriptionAndNotes", Boolean.TrueString);
				_AddNewRowToGrid(device);
			}
			_editedGroup = newGroup;
		}

		/// <summary>
		/// Keeps the edited group's name and description in step with every keystroke.
		/// </summary>
		private void _GroupDetailsChanged(object sender, EventArgs e)
		{
			_editedGroup.Name = _textBoxName.TextBoxArea.Text;
			_editedGroup.Description = _textBoxDescription.TextBoxArea.Text;
		}

        private void _EnableDisable_ButtonDelete(object sender, EventArgs e)
        {
            _buttonDeleteSelected.Enabled = (_grid.SelectedRows.Count > 0);
        }
		#region UI logic

		/// <summary>
		/// Checks the name against the custom PnP, storage and Wi-Fi group names, whatever the
		/// panel; the checks short-circuit, so at most one warning appears. It then checks the
		/// current panel's built-in names without regard to case.
		/// </summary>
		private bool _IsGroupNameUnique()
		{
			if (
				   !_SearchGroupNameForUniqeness(_UIPolicyFormatter.GetCustomPnpDeviceGroupNames())
				|| !_SearchGroupNameForUniqeness(_UIPolicyFormatter.GetCustomStorageDeviceGroupNames())
				|| !_SearchGroupNameForUniqeness(_UIPolicyFormatter.GetCustomWifiLinkGroupNames())
				)
			{
				return false;
			}

			string groupName = _textBoxName.TextBoxArea.Text.Trim();

			if (_IsBuiltinGroupName(groupName))
			{
				_ShowDuplicateGroupNameWarning(groupName);

				return false;
			}

			return true;
		}

		/// <summary>
		/// Uses the panel's built-in name check with a case-insensitive predicate. Any panel not
		/// listed yields false.
		/// </summary>
		private bool _IsBuiltinGroupName(string groupName)
		{
			bool isBuiltinName = false;

			IgnoreCasePredicate predicate = new IgnoreCasePredicate(groupName);
			switch (_activePanel)
			{
				case SecurityPolicyPanels.DeviceApproval:
					isBuiltinName = PolicyMappings.IsBuiltInPnpCategoryName(groupName, predicate.EqualsIgnoreCase);
					break;
				case SecurityPolicyPanels.StorageControl:
					isBuiltinName = PolicyMappings.IsBuiltInStorageCategoryName(groupName, predicate.EqualsIgnoreCase);
					break;
				case SecurityPolicyPanels.WiFiControl:
					isBuiltinName = PolicyMappings.IsBuiltInWiFiCategoryName(groupName, predicate.EqualsIgnoreCase);
					break;
			}

			return isBuiltinName;
		}

		private void _ShowDuplicateGroupNameWarning(string groupName)
		{
			string message = LocalizationUtils.GetString(_resourceManager, Strings.DuplicateGroupNameText, groupName);
			string title = LocalizationUtils.GetString(_resourceManager, Strings.DuplicateGroupNameCaption);

			MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Compares each existing name exactly, case included, with the trimmed name box text. The
		/// fixed name literal is never reported as a duplicate. For example, "USB Keys" clashes
		/// with " USB Keys " but not with "usb keys".
		/// </summary>
		private bool _SearchGroupNameForUniqeness(string[] groupNames)
		{
			string title = LocalizationUtils.GetString(_resourceManager, "DuplicatedNameTitle");
			foreach (string groupName in groupNames)
			{
                if (groupName.Equals(_textBoxName.Text.Trim()) && groupName.Equals("__DEFAULT_POLICY_NAME__QWE") == false)
				{
					string text = LocalizationUtils.GetString(_resourceManager, "DuplicatedNameText", groupName);
					MessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Gives OK and Cancel the width of the wider localized caption, so both buttons match.
		/// </summary>
		private void _SetButtonsWidth()
		{
			string[] array = { LocalizationUtils.GetString(_resourceManager, "CANCEL"), 
					LocalizationUtils.GetString(_resourceManager, "OK")};

			int buttonWidth = LayoutXPButton.SetStringsWidthToMax(Handle, array, Font);
			LayoutXPButton[] buttonList = new LayoutXPButton[]{_buttonCancel, _buttonOK};
			foreach (LayoutXPButton bl in buttonList)
			{
				bl.AutoSize = false;
				bl.Width = buttonWidth;
			}
		}

		/// <summary>
		/// The signature matches the grid's AddingDataRow event, but it is called directly with
		/// nulls. The title uses the cached type key, the group name (or the untitled text when the
		/// name is empty) and the row count.
		/// </summary>
		private void _SetFormTitle(object sender, AddingDataRowEventArgs e)
		{
			string membersCount = null;
			if (_grid.DataRows.Count == 0)
			{
				membersCount = "0";
			}
			else
			{
				membersCount = (_grid.DataRows.Count).ToString();
			}

			if (_formTitleKey == null)
			{
				switch (_membershipType)
				{
					case GroupTypes.DEVIECE_GROUP:
						_formTitleKey = "MODELS";
						break;
					case GroupTypes.DEVICE_MODELS_GROUP:
						_formTitleKey = "DISTINCT";
						break;
					case GroupTypes.WIFI_GROUP:
						_formTitleKey = "WIFI";
						break;
					case GroupTypes.MEDIA_GROUP:
						_formTitleKey = "MEDIA";
						break;
				}
			}

			string groupName = (_editedGroup.Name == String.Empty) ?
				LocalizationUtils.GetString(_resourceManager, "UntitledStr") : _editedGroup.Name;

			this.Text = LocalizationUtils.GetString(_resourceManager, "EDIT_FORM_TITLE_" + _formTitleKey, groupName, membersCount);
		}

		/// <summary>
		/// Sets the title, widens OK and Cancel, then applies the localized captions to the buttons
		/// and labels.
		/// </summary>
		private void _SetLocalizedTextInLabels()
		{
			_SetFormTitle(null, null);
			_SetButtonsWidth();
			_buttonCancel.Text = LocalizationUtils.GetString(_resourceManager, "CANCEL");
			_buttonDeleteSelected.Text = LocalizationUtils.GetString(_resourceManager, "DELETE_SELECTED");
			_buttonOK.Text = LocalizationUtils.GetString(_resourceManager, "OK");
			_labelDescription.Text = LocalizationUtils.GetString(_resourceManager, "DESCRIPTION");
			_labelGroupMembers.Text = LocalizationUtils.GetString(_resourceManager, "GROUP_MEMBERS");
			_labelName.Text = LocalizationUtils.GetString(_resourceManager, "NAME");
			_pasteButton.Text = LocalizationUtils.GetString(_resourceManager, "PASTE");
		}

		/// <summary>
		/// Looks up a custom group by name in the list for the current panel. Any exception returns
		/// null, and a panel with no case also returns null.
		/// </summary>
		private CustomGroup _GetCustomGroup(string selectedGroupName)
		{
			CustomGroup tmpGroup = null;
			try
			{
				switch (_activePanel)
				{
					case SecurityPolicyPanels.DeviceApproval:
						tmpGroup = _UIPolicyFormatter.GetCustomPnpDeviceGroup(selectedGroupName);
						break;
					case SecurityPolicyPanels.StorageControl:
						tmpGroup = _UIPolicyFormatter.GetCustomStorageDeviceGroup(selectedGroupName);
						break;
					case SecurityPolicyPanels.WiFiControl:
						tmpGroup = _UIPolicyFormatter.GetCustomWifiLinkGroup(selectedGroupName);
						break;
				}
			}
			catch (Exception)
			{
				return null;
			}
			return tmpGroup;
		}

		#endregion

		/// <summary>
		/// base.OnLoad raises Load, so _Load has run before the normal font is applied here.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.Font = LocalizationUtils.NormalFont;
		}

		/// <summary>
		/// Closing then sends the original group in the finish event.
		/// </summary>
		private void _Cancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Chooses confirmation texts by panel and by cut or delete. Device approval and storage
		/// share the device texts, and Wi-Fi has its own. A panel not listed leaves both keys
		/// empty.
		/// </summary>
		private void _SetDeletionTextKeys(out string textKey, out string titleKey, DeletionType deletionType)
		{
			textKey = String.Empty;
			titleKey = String.Empty;
			switch (_activePanel)
			{
				case SecurityPolicyPanels.DeviceApproval:
				case SecurityPolicyPanels.StorageControl:
					switch (deletionType)
					{
						case DeletionType.Cut:
							titleKey = "CutGroupMembersValidation_Title";
							textKey = "CutDevicesValidation_Text";
							break;

						case DeletionType.Delete:
							titleKey = "DeleteGroupMembersValidation_Title";
							textKey = "DeleteDevicesValidation_Text";
							break;
					}
					break;

				case SecurityPolicyPanels.WiFiControl:
					switch (deletionType)
					{
						case DeletionType.Cut:
							titleKey = "CutGroupMembersValidation_Title";
							textKey = "CutWiFiLinksValidation_Text";
							break;

						case DeletionType.Delete:
							titleKey = "DeleteGroupMembersValidation_Title";
							textKey = "DeleteWiFiLinksValidation_Text";
							break;
					}
					break;
			}
		}

		private enum DeletionType
		{
			Delete,
			Cut
		}

		/// <summary>
		/// The Delete Selected button, and _mi_Delete from the menu or the Delete key, count as a
		/// delete; any other sender counts as a cut. Yes or OK removes the rows. When a cut is
		/// declined, the clipboard is overwritten with an empty string, so the members copied just
		/// before cannot be pasted.
		/// </summary>
		private void _DeleteSelected_Click(object sender, System.EventArgs e)
		{
			string textKey;
			string titleKey;
			DeletionType deletionType;
			if (sender.GetType() == typeof(LayoutXPButton))
			{
				deletionType = DeletionType.Delete;
			}
			else
			{
				deletionType = (sender == _mi_Delete) ? DeletionType.Delete : DeletionType.Cut;
			}
			_SetDeletionTextKeys(out textKey, out titleKey, deletionType);

			// The texts are chosen first, but nothing happens when no row is selected.
			if (_grid.SelectedRows.Count == 0)
			{
				return;
			}

			DialogResult dialogResult = DialogResult.Cancel;

			List<Member> membersToBeDeleted = new List<Member>(_grid.SelectedRows.Count);
			foreach (DataRow row in _grid.SelectedRows)
			{
				membersToBeDeleted.Add((Member)row.Tag);
			}
			dialogResult = _ShowListMessageBox(textKey, titleKey, "YES", "NO", membersToBeDeleted);

			if (dialogResult == DialogResult.OK || dialogResult == DialogResult.Yes)
			{
				_DeleteSelectedDevices();
			}
			else
			{
				if (deletionType == DeletionType.Cut)
				{
					if (dialogResult == DialogResult.Cancel || dialogResult == DialogResult.No)
					{
						Clipboard.SetDataObject(String.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Refuses to run while the name is exactly empty; a name of only spaces passes. It loads
		/// the wizard logic with the current context and group and disables the form's controls.
		/// WizardFinished re-enables them.
		/// </summary>
		private void _AddDevicesWizard_Click(object sender, System.EventArgs e)
		{
			if (_textBoxName.TextBoxArea.Text.Equals(String.Empty))
			{
				MessageBox.Show(LocalizationUtils.GetString(_resourceManager, "ENTER_GROUP_NAME_BEFORE_ADDING"));
				return;
			}

			_wizardLogic.Reset();
			_wizardLogic.PolicyName = _policyName;
            _wizardLogic.UIPolicy = _UIPolicyFormatter;
			_wizardLogic.PolicyManager = _policyManager;

			//set group to edited members
			_wizardLogic.Group = _editedGroup;
			EnableDisableControls(false);
			ShowHideControls();

			_AddDevices_Click();
		}

		private void _AddDeviceManually_Click(object sender, System.EventArgs e)
		{
			_ContextMenuAddDevicesManually(null, null);
		}

		/// <summary>
		/// Checks run in order: an empty trimmed name or the fixed name literal; the untrimmed name
		/// against IsValidDefName; then uniqueness. A new group is always checked. An existing
		/// group is checked only when its name differs from the original, case included, so
		/// renaming "Printers" to "printers" is checked but keeping "Printers" is not.
		/// </summary>
		private void _OK_Click(object sender, System.EventArgs e)
		{
			string name = _textBoxName.TextBoxArea.Text;

			string trimmedName = name.Trim();
			// if name is empty OR the default name do not allow OK
			if (trimmedName.Equals(String.Empty) || trimmedName.Equals("__DEFAULT_POLICY_NAME__QWE"))
			{
				string text = LocalizationUtils.GetString(_resourceManager, "MustEnterGroupName_Text");
				string caption = LocalizationUtils.GetString(_resourceManager, "MustEnterGroupName_Title");
				MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
            if (_policyManager.IsValidDefName(name) == false)
            {
                string message = LocalizationUtils.GetString(_resourceManager, Strings.InvalidNameText);
                string caption = LocalizationUtils.GetString(_resourceManager, Strings.InvalidNameCaption);
                MessageBox.Show(message, caption);
                return; 
            }
            if (_isNewGroupForm && !_IsGroupNameUnique())
			{
				ActiveControl = _textBoxName;
				return;
			}

			if (!_isNewGroupForm && !_originalGroup.Name.Equals(name) && !_IsGroupNameUnique())
			{
				ActiveControl = _textBoxName;
				return;
			}

			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Both branches return the description box text as it stands.
		/// </summary>
		private string _GetDescriptionText()
		{
			string descriptionInForm = null;

			if (_textBoxDescription.TextBoxArea.Text.Equals(String.Empty))
			{
				descriptionInForm = (String.Empty);
			}
			else
			{
				descriptionInForm = _textBoxDescription.TextBoxArea.Text;
			}

			return descriptionInForm;
		}



		private void _AddDevices_Click()
		{
			if (AddDevicesClick != null)
			{
				AddDevicesClick(this, new EditGroupFormAddDevicesClickEventArgs(_wizardLogic));
			}
		}

		/// <summary>
		/// Public menu entry for the add wizard; it behaves like the Add Device(s) button.
		/// </summary>
		public void _ContextMenuAddDevicesWizard(object sender, EventArgs e)
		{
			_AddDevicesWizard_Click(null, null);
		}

		/// <summary>
		/// Opens the property dialog for the group type, with null for a new entry or with the
		/// member being edited. The dialog is modal, and its OK and Cancel handlers do the work and
		/// close it. No dialog is chosen for media; those edits go through _EditMedia instead.
		/// </summary>
		private void _GetManuallyAddedMember(Member member)
		{
			ICustomGroupProperties form = null;

			switch (_membershipType)
			{
				case Caltavex.Common.Policy.CustomGroup.GroupTypes.DEVIECE_GROUP:
					form = new CustomGroupModelProperties();
					break;

				case Caltavex.Common.Policy.CustomGroup.GroupTypes.DEVICE_MODELS_GROUP:
					form = new CustomGroupDistinctProperties();
					break;

				case Caltavex.Common.Policy.CustomGroup.GroupTypes.WIFI_GROUP:
					form = new WiFiNetworkProperties();
					break;
			}

			form.Init(member);
			form.OK_Clicked += new EventHandler(custumGroupPropertiesForm_OK_Clicked);
			form.Cancel_Clicked += new EventHandler(_ContextMenu_CustumGroupPropertiesForm_Cancel_Clicked);

			(form as Form).ShowDialog();
		}

		/// <summary>
		/// Decides whether the dialog returned the same data as the snapshot. For device groups it
		/// compares the free-text flag, the free-text ids, port, description, device info, vendor,
		/// model and notes, plus the serial number in DEVICE_MODELS_GROUP. For Wi-Fi it compares
		/// SSID, MAC, authentication, encryption and notes. The snapshot side never holds null,
		/// because _ContextMenuEdit stored empty strings for missing attributes.
		/// </summary>
		private bool _WasEditedMemberNotChanged(Member member)
		{
			bool wasNotChanged = false;
			//member is the manually added member (changed or not)
			//_editedMemberCopy is the original edited member that we sent to the manually add edit dialog

			//compare notes first (common for all three types)
			string editedNotes = _editedMemberCopy.GetAttribute("notes");
			string manuallyAddedNotes = member.GetAttribute("notes");
			switch (_membershipType)
			{
				case GroupTypes.DEVIECE_GROUP:
				case GroupTypes.DEVICE_MODELS_GROUP:
					if (PortId.IsFreeTextMember(member) != PortId.IsFreeTextMember(_editedMemberCopy))
					{
						return false;
					}

					if (PortId.IsFreeTextMember(member))
					{
						string editedDeviceId = _editedMemberCopy.GetAttribute("deviceId");
						string manuallyAddedDeviceId = member.GetAttribute("deviceId");

						string editedDeviceInstanceId = _editedMemberCopy.GetAttribute("deviceInstanceId");
						string manuallyAddedDeviceInstanceId = member.GetAttribute("deviceInstanceId");

						if (!editedDeviceId.Equals(manuallyAddedDeviceId) ||
							!editedDeviceInstanceId.Equals(manuallyAddedDeviceInstanceId))
						{
							return false;
						}
					}
					string editedPort = _editedMemberCopy.GetAttribute("port");
					string manuallyAddedPort = member.GetAttribute("port");

					string editedDescription = _editedMemberCopy.GetAttribute("description");
					string manuallyAddedDescription = member.GetAttribute("description");

					string editedDeviceInfo = _editedMemberCopy.GetAttribute("deviceInfo");
					string manuallyAddedDeviceInfo = member.GetAttribute("deviceInfo");

					string editedVendor = _editedMemberCopy.GetAttribute("vendor");
					string manuallyAddedVendor = member.GetAttribute("vendor");

					string editedModel = _editedMemberCopy.GetAttribute("model");
					string manuallyAddedModel = member.GetAttribute("model");

					if (editedPort.Equals(manuallyAddedPort) &&
						editedDescription.Equals(manuallyAddedDescription) &&
						editedDeviceInfo.Equals(manuallyAddedDeviceInfo) &&
						editedVendor.Equals(manuallyAddedVendor) &&
						editedModel.Equals(manuallyAddedModel) &&
						editedNotes.Equals(manuallyAddedNotes))
					{
						if (_membershipType == GroupTypes.DEVICE_MODELS_GROUP)
						{
							string editedSerialNumber = _editedMemberCopy.GetAttribute("serialNumber");
							string manuallyAddedSerilaNumber = member.GetAttribute("serialNumber");

							if (editedSerialNumber.Equals(manuallyAddedSerilaNumber))
							{
								wasNotChanged = true;
							}

						}
						else
						{
							wasNotChanged = true;
						}
					}
					break;

				case GroupTypes.WIFI_GROUP:

					string editedNetworkName = _editedMemberCopy.GetAttribute("ssid");
					string manuallyAddedNetworkName = member.GetAttribute("ssid");

					string editedMacAddress= _editedMemberCopy.GetAttribute("mac");
					string manuallyAddedMac = member.GetAttribute("mac");

					string editedAuth = _editedMemberCopy.GetAttribute("auth");
					string manuallyAddedAuth = member.GetAttribute("auth");

					string editedEncrypt = _editedMemberCopy.GetAttribute("encrypt");
					string manuallyAddedEncrypt = member.GetAttribute("encrypt");

					if (editedNetworkName.Equals(manuallyAddedNetworkName) &&
						editedMacAddress.Equals(manuallyAddedMac) &&
						editedAuth.Equals(manuallyAddedAuth) &&
						editedEncrypt.Equals(manuallyAddedEncrypt) &&
						editedNotes.Equals(manuallyAddedNotes))
					{
						wasNotChanged = true;
					}
					break;
			}

			//if the member not changed, restore the member that was removed in
			//before editing, otherwise it will not appear in list

			if (wasNotChanged && _currentEditedMember != null)
			{
				// An unchanged edit puts back the member that _ContextMenuEdit removed, without
				// validating it again, and refreshes its row.
				_editedGroup.AddMember(_currentEditedMember);
				_UpdateMemberInGrid(_currentEditedMember);
				_currentEditedMember = null;
			}
	
			return wasNotChanged;
        }

        /// <summary>
        /// Handles OK from the property dialog. An unchanged edit just closes the dialog. Otherwise
        /// the member is validated with warnings and errors shown. If validation fails, the dialog
        /// stays open. If it passes, the member is added and either its edited row is refreshed or
        /// a new selected row is created.
        /// </summary>
        private void custumGroupPropertiesForm_OK_Clicked(object sender, EventArgs e)
		{
			ICustomGroupProperties form = (ICustomGroupProperties)sender;

			if (form == null)
			{
				return;
			}

			Member customGroupMember = form.CustomGroupMember;

			if (customGroupMember == null)
			{
				return;
			}

			customGroupMember.SetAttribute("IsStorage",
			  (_IsStorage(_editedGroup.Type, _activePanel)).ToString());

			// _editedMemberCopy is null for a manual add, so a new entry always goes through
			// validation.
			if (_editedMemberCopy != null && _WasEditedMemberNotChanged(customGroupMember))
			{
				(form as Form).Close();
				return;
			}
			
			_addMembersValidator.SetCommonParams(_activePanel,
				_membershipType, _UIPolicyFormatter);

			bool cancelIndicator;
			bool canBeAdded;

		    if (PortId.IsFreeTextMember(customGroupMember))
		    {
		        canBeAdded = _addMembersValidator.CanAddFreeTextMember(_editedGroup,
		            customGroupMember, true, true, out cancelIndicator);
            }
		    else
		    {
		        canBeAdded = _addMembersValidator.CanMemberBeAdded(_editedGroup,
                    customGroupMember, true, true, out cancelIndicator);
		    }
			
			if (canBeAdded)
			{
				_editedGroup.AddMember(customGroupMember);

				//this is the device to edit (the device was already added in _ContextMenu_EditDevice or 
				//already updated in the grid in _ContextMenu_CustumGroupPropertiesForm_Cancel_Clicked()
				if (((ReadOnlyDataRowList)_grid.DataRows).Contains(_currentEditedRow))
				{
					_UpdateMemberInGrid(customGroupMember);
				}
				else
				{
					// During a manual add, _currentEditedRow is null and is not found in the grid,
					// so the member gets a new row, which becomes the only selected one.
					DataRow newRow = _AddNewRowToGrid(customGroupMember);
					// The selection is copied first, because deselecting rows changes
					// SelectedRows.
					IList list = new ArrayList(_grid.SelectedRows);
					foreach (DataRow row in list)
					{
						row.IsSelected = false;
					}
					newRow.IsSelected = true;
				}
				(form as Form).Close();
				_currentEditedMember = null;
            }
		}

		/// <summary>
		/// Clearing the snapshot makes the OK handler treat the dialog result as a new member.
		/// </summary>
		public void _ContextMenuAddDevicesManually(object sender, EventArgs e)
		{
			if (_textBoxName.Text.Equals(String.Empty))
			{
				MessageBox.Show(LocalizationUtils.GetString(_resourceManager, "ENTER_GROUP_NAME_BEFORE_ADDING"));
				return;
			}
			_editedMemberCopy = null;
			_GetManuallyAddedMember(null);
		}

		/// <summary>
		/// Writes the attribute set for the group type, with null values stored as empty strings
		/// and a missing IsStorage stored as "False". Media groups are left untouched.
		/// </summary>
		private void _SetMemberFields(ref Member member, string notes,
			string port, string description, string deviceInfo, string vendor,
			string model, string distinctID, string ssid, string mac, string auth, string encrypt, string isStorage)
		{
			switch (_membershipType)
			{
				case Caltavex.Common.Policy.CustomGroup.GroupTypes.DEVICE_MODELS_GROUP: // two first belongs to the grid of device groups
				case Caltavex.Common.Policy.CustomGroup.GroupTypes.DEVIECE_GROUP:
					member.SetAttribute("port", (port == null) ? String.Empty : port);
					member.SetAttribute("description", (description == null) ? String.Empty : description);
					member.SetAttribute("deviceInfo", (deviceInfo == null) ? String.Empty : deviceInfo);
					member.SetAttribute("vendor", (vendor == null) ? String.Empty : vendor);
					member.SetAttribute("model", (model == null) ? String.Empty : model);
					member.SetAttribute("notes", (notes == null) ? String.Empty : notes);
					member.SetAttribute("IsStorage", (isStorage == null) ? (false).ToString() : isStorage);
					if (_membershipType == GroupTypes.DEVICE_MODELS_GROUP)
					{
						member.SetAttribute("serialNumber", (distinctID == null) ? string.Empty : distinctID);
					}
					break;

				case Caltavex.Common.Policy.CustomGroup.GroupTypes.WIFI_GROUP:
					member.SetAttribute("ssid", (ssid == null) ? String.Empty : ssid);
					member.SetAttribute("mac", (mac == null) ? String.Empty : mac);
					member.SetAttribute("auth", (auth == null) ? String.Empty : auth);
					member.SetAttribute("encrypt", (encrypt == null) ? String.Empty : encrypt);
					break;
			}
		}

		/// <summary>
		/// Writes the snapshot values back onto _currentEditedMember, so it carries the values it
		/// had when editing began.
		/// </summary>
		private void _RevertCurrentEditedMember()
		{
			string notes = _editedMemberCopy.GetAttribute("notes");
			string port = _editedMemberCopy.GetAttribute("port");
			string description = _editedMemberCopy.GetAttribute("description");
			string deviceInfo = _editedMemberCopy.GetAttribute("deviceInfo");
			string vendor = _editedMemberCopy.GetAttribute("vendor");
			string model = _editedMemberCopy.GetAttribute("model");

			string distinctID = _editedMemberCopy.GetAttribute("serialNumber");

			string ssid = _editedMemberCopy.GetAttribute("ssid");
			string mac = _editedMemberCopy.GetAttribute("mac");
			string auth = _editedMemberCopy.GetAttribute("auth");
			string encrypt = _editedMemberCopy.GetAttribute("encrypt");
			string isStorage = _editedMemberCopy.GetAttribute("IsStorage");

			_SetMemberFields(ref _currentEditedMember, notes, port, description, deviceInfo,
				vendor, model, distinctID, ssid, mac, auth, encrypt, isStorage);
		}

		/// <summary>
		/// Handles Cancel from the property dialog. For a manual add there is no member to restore,
		/// so it returns at once. For an edit, the restored member goes back into the group and the
		/// map with its old row; that row was never removed from the grid.
		/// </summary>
		private void _ContextMenu_CustumGroupPropertiesForm_Cancel_Clicked(object sender, EventArgs e)
		{
			ICustomGroupProperties form = (ICustomGroupProperties)sender;
			if (_currentEditedMember == null)
			{
				return;
			}
			_RevertCurrentEditedMember();
			_editedGroup.AddMember(_currentEditedMember);
			_devices.Add(_currentEditedMember, _currentEditedRow);
			_currentEditedMember = null;
			((Form)sender).Close();
		}

		/// <summary>
		/// Starts editing the first selected row. Media goes to the notes dialog. Members rejected
		/// by _IsEditEnabled are left alone. Otherwise it takes a snapshot, removes the member from
		/// the group and map, and opens the modal dialog; the OK or Cancel handler puts a member
		/// back. The edited row is cleared after the dialog returns.
		/// </summary>
		private void _ContextMenuEdit(object sender, EventArgs e)
		{
			if (_grid.SelectedRows.Count == 0)
			{
				return;
			}
			if (_membershipType == GroupTypes.MEDIA_GROUP)
			{
				_EditMedia();
				return;
			}
			_currentEditedRow = _grid.SelectedRows[0] as DataRow;
			_currentEditedMember = (Member)_currentEditedRow.Tag;

			if (!_IsEditEnabled(_currentEditedMember, _membershipType))
			{
				return;
			}

			string port = _currentEditedMember.GetAttribute("port");

            _editedMemberCopy = new Member();

			string deviceId = _currentEditedMember.GetAttribute("deviceId");
			string compatibleId = _currentEditedMember.GetAttribute("deviceCompatibleId");
			string instanceId = _currentEditedMember.GetAttribute("deviceInstanceId");

			string notes = _currentEditedMember.GetAttribute("notes");
			string description = _currentEditedMember.GetAttribute("description");
			string deviceInfo = _currentEditedMember.GetAttribute("deviceInfo");
			string vendor = _currentEditedMember.GetAttribute("vendor");
			string model = _currentEditedMember.GetAttribute("model");

			string serialNumberOrDistinctID = _currentEditedMember.GetAttribute("serialNumber");

			string ssid = _currentEditedMember.GetAttribute("ssid");
			string mac = _currentEditedMember.GetAttribute("mac");
			string auth = _currentEditedMember.GetAttribute("auth");
			string encrypt = _currentEditedMember.GetAttribute("encrypt");
			string type = _currentEditedMember.GetAttribute("type");
			string isStorage = _currentEditedMember.GetAttribute("IsStorage");

		    _editedMemberCopy.SetAttribute("deviceId", (deviceId == null) ? String.Empty : deviceId);
		    _editedMemberCopy.SetAttribute("deviceCompatibleId", (compatibleId == null) ? String.Empty : compatibleId);
		    _editedMemberCopy.SetAttribute("deviceInstanceId", (instanceId == null) ? String.Empty : instanceId);

		    _editedMemberCopy.SetAttribute("notes", (notes == null) ? String.Empty : notes);
		    _editedMemberCopy.SetAttribute("port", (port == null) ? String.Empty : port);
		    _editedMemberCopy.SetAttribute("description", (description == null) ? String.Empty : description);
		    _editedMemberCopy.SetAttribute("deviceInfo", (deviceInfo == null) ? String.Empty : deviceInfo);
		    _editedMemberCopy.SetAttribute("vendor", (vendor == null) ? String.Empty : vendor);
		    _editedMemberCopy.SetAttribute("model", (model == null) ? String.Empty : model);
		    _editedMemberCopy.SetAttribute("IsStorage", (isStorage == null) ? (false).ToString() : isStorage);
            // Records whether the member was free text, so _WasEditedMemberNotChanged can spot a
            // change of kind.
            _editedMemberCopy.SetAttribute("isFreeText", PortId.IsFreeTextMember(_currentEditedMember).ToString());

            // The serial number is snapshotted only for DEVICE_MODELS_GROUP, the only type that
            // compares or restores it.
            if (_membershipType == GroupTypes.DEVICE_MODELS_GROUP)
		    {
		        _editedMemberCopy.SetAttribute("serialNumber", (serialNumberOrDistinctID == null) ? String.Empty : serialNumberOrDistinctID);
		    }

		    _editedMemberCopy.SetAttribute("ssid", (ssid == null) ? String.Empty : ssid);
		    _editedMemberCopy.SetAttribute("mac", (mac == null) ? String.Empty : mac);

		    _editedMemberCopy.SetAttribute("auth", (auth == null) ? String.Empty : auth);
		    _editedMemberCopy.SetAttribute("encrypt", (encrypt == null) ? String.Empty : encrypt);
		    _editedMemberCopy.SetAttribute("type", (type == null) ? String.Empty : type);

		    _editedGroup.RemoveMember(_currentEditedMember);
			_devices.Remove(_currentEditedMember);
			_GetManuallyAddedMember(_currentEditedMember);
			_currentEditedRow = null;
		}

		/// <summary>
		/// Refreshes the selected row from a member. Media has no case here, because media edits
		/// change only notes, in _EditMedia.
		/// </summary>
		private void _UpdateMemberInGrid(Member member)
		{
			switch (_membershipType)
			{
				case GroupTypes.DEVIECE_GROUP:
				case GroupTypes.DEVICE_MODELS_GROUP:
					if (PortId.IsFreeTextMember(member))
					{
						_UpdateFreeTextDeviceRow(member);
					}
					else
					{
						_UpdateDeviceRow(member);
					}
					break;
				case GroupTypes.WIFI_GROUP:
					_UpdateWiFiRow(member);
					break;
			}
		}

		/// <summary>
		/// Rewrites the first selected row for a free-text member, with the same cell layout and
		/// read-only flags as _AddFreeTextMemberToGrid.
		/// </summary>
		private void _UpdateFreeTextDeviceRow(Member device)
		{
			if (_grid.SelectedRows.Count == 0)
			{
				return;
			}
			DataRow row = (DataRow)_grid.SelectedRows[0];
			PortImageIndexes img = PortImageIndexes.FreeTextDevice;
			row.Cells[0].Value = (int)img;

			string id = _membershipType == GroupTypes.DEVIECE_GROUP ?
				device.GetAttribute("deviceId") : device.GetAttribute("deviceInstanceId");

			row.Cells[1].Value = id;
			row.Cells[1].ReadOnly = false;
			row.Cells[1].EditLeft += new EditLeftEventHandler(_EditCustomGroupForm_EditLeft);


			string deviceInfo = device.GetAttribute("deviceInfo");
			row.Cells[2].Value = deviceInfo;
			row.Cells[2].ReadOnly = true;

			string vendor = device.GetAttribute("vendor");
			row.Cells[3].Value = vendor;
			row.Cells[3].ReadOnly = true;

			string model = device.GetAttribute("model");
			row.Cells[4].Value = model;
			row.Cells[4].ReadOnly = true;

			string notes = device.GetAttribute("notes");
			string distinctID = null;

			if (_membershipType == GroupTypes.DEVICE_MODELS_GROUP)
			{
				distinctID = device.GetAttribute("serialNumber");
			}
			if (distinctID != null)
			{
				row.Cells[5].Value = distinctID;
				row.Cells[5].ReadOnly = true;

				row.Cells[6].Value = notes;
				row.Cells[6].ReadOnly = false;
				row.Cells[6].EditLeft += new EditLeftEventHandler(_EditCustomGroupForm_EditLeft);
			}
			else
			{
				row.Cells[5].Value = notes;
				row.Cells[5].ReadOnly = false;
				row.Cells[5].EditLeft += new EditLeftEventHandler(_EditCustomGroupForm_EditLeft);
			}


			row.Tag = device;
			if (!_devices.ContainsKey(_editedMemberCopy))
			{
				_devices.Add(device, row);
			}
			row.EndEdit();
		}

		/// <summary>
		/// Rewrites the first selected Wi-Fi row and restores the map entry when it is missing.
		/// </summary>
		private void _UpdateWiFiRow(Member wifiNetwork)
		{
			DataRow row = (DataRow)_grid.SelectedRows[0];

			string networkName = wifiNetwork.GetAttribute("ssid");
			string macAddress = wifiNetwork.GetAttribute("mac");
			string authentication = wifiNetwork.GetAttribute("auth");
			string dataEncryption = wifiNetwork.GetAttribute("encrypt");
			string notes = wifiNetwork.GetAttribute("notes");

            row.Cells[0].Value = networkName;
            row.Cells[1].Value = macAddress;
            row.Cells[2].Value = _LocalizeAuthentication(authentication);
            row.Cells[3].Value = _LocalizeDataEncryption(dataEncryption);
            row.Cells[4].Value = notes;
            row.Cells[4].EditLeft += new EditLeftEventHandler(_EditCustomGroupForm_EditLeft);
            
            row.Tag = wifiNetwork;
            if (!_devices.ContainsKey(wifiNetwork))
            {
                _devices.Add(wifiNetwork, row);
            }
            row.EndEdit();
		}

		/// <summary>
		/// Maps the exact enum name to localized text. Any other value becomes empty, which
		/// _FormatWifiData shows as N/A.
		/// </summary>
		private string _LocalizeDataEncryption(string dataEncryption)
		{
            if (dataEncryption.Equals(WifiEncryptTypes.AES.ToString()))
            {
                return LocalizationUtils.GetString(_resourceManager, "AES");
            }
            else if (dataEncryption.Equals(WifiEncryptTypes.WEP.ToString()))
            {
                return LocalizationUtils.GetString(_resourceManager, "WEP");
            }
            else if (dataEncryption.Equals(WifiEncryptTypes.TKIP.ToString()))
            {
                return LocalizationUtils.GetString(_resourceManager, "TKIP");
            }
            else if (dataEncryption.Equals(WifiEncryptTypes.DISABLED.ToString()))
            {
                return LocalizationUtils.GetString(_resourceManager, "DISABLED");
            }
            else
            {
                return String.Empty;
            }
		}

		/// <summary>
		/// Maps the exact authentication enum name to localized text; any other value becomes
		/// empty.
		/// </summary>
		private string _LocalizeAuthentication(string authentication)
		{
			if (authentication.Equals(WifiAuthTypes.OPEN.ToString()))
			{
				return LocalizationUtils.GetString(_resourceManager, "OPEN");
			}
			else if (authentication.Equals(WifiAuthTypes.RADIUS_802.ToString()))
			{
                return LocalizationUtils.GetString(_resourceManager, "RADIUS_802");
			}
			else if (authentication.Equals(WifiAuthTypes.SHARED.ToString()))
			{
                return LocalizationUtils.GetString(_resourceManager, "SHARED");
			}
			else if (authentication.Equals(WifiAuthTypes.WPA.ToString()))
			{
                return LocalizationUtils.GetString(_resourceManager, "WPA");
			}
			else if (authentication.Equals(WifiAuthTypes.WPA_PSK.ToString()))
			{
                return LocalizationUtils.GetString(_resourceManager, "WPA_PSK");
			}
			else if (authentication.Equals(WifiAuthTypes.WPA2.ToString()))
			{
                return LocalizationUtils.GetString(_resourceManager, "WPA2");
			}
			else if (authentication.Equals(WifiAuthTypes.WPA2_PSK.ToString()))
			{
				return LocalizationUtils.GetString(_resourceManager, "WPA2_PSK");
			}
			else
			{
				return String.Empty;
			}
		}

		/// <summary>
		/// Rewrites the first selected row for a member that is not free text, with the same layout
		/// as _AddNewDeviceRowToGrid.
		/// </summary>
		private void _UpdateDeviceRow(Member device)
		{
			if (_grid.SelectedRows.Count == 0)
			{
				return;
			}
			DataRow row = (DataRow)_grid.SelectedRows[0];
			PortImageIndexes img = _GetPortImageIndex(device);
			row.Cells[0].Value = (int)img;

            string description = device.GetAttribute("description");
            row.Cells[1].Value = description;
            row.Cells[1].ReadOnly = false;
            row.Cells[1].EditLeft += new EditLeftEventHandler(_EditCustomGroupForm_EditLeft);


			string deviceInfo = device.GetAttribute("deviceInfo");
			row.Cells[2].Value = deviceInfo;
			row.Cells[2].ReadOnly = true;

			string vendor = device.GetAttribute("vendor");
			row.Cells[3].Value = vendor;
			row.Cells[3].ReadOnly = true;

			string model = device.GetAttribute("model");
			row.Cells[4].Value = model;
			row.Cells[4].ReadOnly = true;

            string notes = device.GetAttribute("notes");
            string distinctID = null;

			if (_membershipType == GroupTypes.DEVICE_MODELS_GROUP)
			{
				distinctID = device.GetAttribute("serialNumber");
			}
			if (distinctID != null)
			{
				row.Cells[5].Value = distinctID;
				row.Cells[5].ReadOnly = true;

                row.Cells[6].Value = notes;
                row.Cells[6].ReadOnly = false;
				row.Cells[6].EditLeft += new EditLeftEventHandler(_EditCustomGroupForm_EditLeft);
			}
			else
			{
				row.Cells[5].Value = notes;
				row.Cells[5].ReadOnly = false;
				row.Cells[5].EditLeft += new EditLeftEventHandler(_EditCustomGroupForm_EditLeft);
			}


			row.Tag = device;
			if (!_devices.ContainsKey(_editedMemberCopy))
			{
				_devices.Add(device, row);
			}
			row.EndEdit();
		}

		/// <summary>
		/// A cut is a copy followed by the confirmed delete. Passing the cut menu item as the
		/// sender selects the cut texts, and a declined cut then clears the clipboard again.
		/// </summary>
		public void _ContextMenuCut(object sender, EventArgs e)
		{
			_ContextMenuCopy(sender, e);
			_DeleteSelected_Click(sender, e);
			_pasteButton.Enabled = _IsPasteAllowed();
		}

		/// <summary>
		/// Puts a members element on the clipboard, with Type EditGroup and this group's type,
		/// holding each selected member's XML. Passing true keeps the data after the application
		/// exits. With no selection, the element is empty.
		/// </summary>
		public void _ContextMenuCopy(object sender, EventArgs e)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement selected = doc.CreateElement("members");

			XmlUtils.SetAttributeValue(selected, "Type", EDIT_GROUP, false);
			XmlUtils.SetAttributeValue(selected, "GroupType", _membershipType.ToString(), false);

			doc.AppendChild(selected);

			foreach (DataRow row in _grid.SelectedRows)
			{
				Member device = (Member)row.Tag;
				selected.AppendChild(device.ToXml(doc));
			}

			// Any clipboard exception is swallowed, so a failed copy only leaves the clipboard as
			// it was.
			try
			{
				Clipboard.SetDataObject(doc.OuterXml, true);
			}
			catch (Exception)
			{
				//do not fail if exception was thrown due to locking issue.
			}
			_pasteButton.Enabled = _IsPasteAllowed();
		}

		/// <summary>
		/// Processes pending window messages before the wait cursor is shown and the paste runs.
		/// </summary>
		public void _ContextMenuPaste(object sender, EventArgs e)
		{
			Application.DoEvents();
			Cursor.Current = Cursors.WaitCursor;
			_DoPaste();
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Moves a free-text id into the attribute the target group displays. For example, a member
		/// with only deviceInstanceId "X" pasted into DEVIECE_GROUP ends with deviceId "X" and an
		/// empty instance id. In DEVICE_MODELS_GROUP the move goes the other way. A member with
		/// neither id throws InvalidOperationException.
		/// </summary>
		private void _SetFreeTextInCorrectAttribute(Member currentMember)
		{
			if (_editedGroup.Type == GroupTypes.DEVIECE_GROUP)
			{
				string deviceId = currentMember.GetAttribute("deviceId");
				if (deviceId == null || deviceId == String.Empty)
				{
					string instanceId = currentMember.GetAttribute("deviceInstanceId");
					if (instanceId == null || instanceId == String.Empty)
					{
						throw new InvalidOperationException("Member format is not valid. An id is missing");
					}
					currentMember.SetAttribute("deviceId", instanceId);
					currentMember.SetAttribute("deviceInstanceId", String.Empty);
				}
			}
			else if (GroupTypes.DEVICE_MODELS_GROUP == _editedGroup.Type)
			{
				string instanceId = currentMember.GetAttribute("deviceInstanceId");
				if (instanceId == null || instanceId == String.Empty)
				{
					string deviceId = currentMember.GetAttribute("deviceId");
					if (deviceId == null || deviceId == String.Empty)
					{
						throw new InvalidOperationException("Member format is not valid. An id is missing");
					}
					currentMember.SetAttribute("deviceId", String.Empty);
					currentMember.SetAttribute("deviceInstanceId", deviceId);
				}
			}
		}

		/// <summary>
		/// Warning for mixed clipboard content, with the per-type text formatted around the number
		/// of members left out.
		/// </summary>
		private void _ShowMixedGroupWarning(int notAddedCounter)
		{
			string message = String.Empty;
			string title = String.Empty;

			switch (_membershipType)
			{
				case GroupTypes.MEDIA_GROUP:
					message = LocalizationUtils.GetString(_resourceManager, Strings.PasteMixedGroupInMediaText, notAddedCounter);
					title = LocalizationUtils.GetString(_resourceManager, Strings.PasteMixedGroupInMediaTitle);
					break;
				case GroupTypes.WIFI_GROUP:
					message = LocalizationUtils.GetString(_resourceManager, Strings.PasteMixedGroupInWifiText, notAddedCounter);
					title = LocalizationUtils.GetString(_resourceManager, Strings.PasteMixedGroupInWifiTitle);
					break;
				case GroupTypes.DEVICE_MODELS_GROUP:
					message = LocalizationUtils.GetString(_resourceManager, Strings.PasteMixedGroupInDistinctDevicesText, notAddedCounter);
					title = LocalizationUtils.GetString(_resourceManager, Strings.PasteMixedGroupInDistinctDevicesTitle);
					break;
				case GroupTypes.DEVIECE_GROUP:
					message = LocalizationUtils.GetString(_resourceManager, Strings.PasteMixedGroupInDeviceModelsText, notAddedCounter);
					title = LocalizationUtils.GetString(_resourceManager, Strings.PasteMixedGroupInDeviceModelsTitle);
					break;
			}

			MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// True only for the two device group types on the StorageControl panel. For example,
		/// DEVIECE_GROUP on StorageControl gives true, while MEDIA_GROUP on StorageControl and
		/// DEVIECE_GROUP on DeviceApproval give false.
		/// </summary>
		private static bool _IsStorage(GroupTypes groupType, SecurityPolicyPanels panelType)
		{
			return ((groupType == GroupTypes.DEVICE_MODELS_GROUP || groupType == GroupTypes.DEVIECE_GROUP) &&
					SecurityPolicyPanels.StorageControl == panelType);
		}

		/// <summary>
		/// Validates one pasted member by panel. DeviceApproval uses the free-text or standard
		/// check. On StorageControl, media uses the standard check, while device members must also
		/// carry IsStorage "True" (case-insensitive) before the validator is asked. Wi-Fi uses its
		/// own paste check. Any other panel rejects the member.
		/// </summary>
		private bool _ValidatePastedMember(Member condition, bool showWarning, bool showError,
            out bool messageShowed)
		{
			bool validate = false;
			messageShowed = false;

			_addMembersValidator.SetCommonParams(_activePanel, _membershipType, _UIPolicyFormatter);

			switch (_activePanel)
			{
				case SecurityPolicyPanels.DeviceApproval:
					if (PortId.IsFreeTextMember(condition))
					{
						validate = _addMembersValidator.CanAddFreeTextMember(_editedGroup,
                            condition, showWarning, showError, out messageShowed);
					}
					else
					{
						validate = _addMembersValidator.CanMemberBeAdded(_editedGroup,
                            condition, showWarning, showError, out messageShowed);
					}
					break;

				case SecurityPolicyPanels.StorageControl:
					if (_membershipType == GroupTypes.MEDIA_GROUP)
					{
						validate = _addMembersValidator.CanMemberBeAdded(_editedGroup, condition, showWarning, showError, out messageShowed);
						break;
					}
					else
					{
						string isStorage = condition.GetAttribute("IsStorage");
						validate = isStorage == null ? false : (String.Compare(isStorage, Boolean.TrueString, true) == 0);    //hidden Device
					}

					if (PortId.IsFreeTextMember(condition))
					{
						// The && short-circuit skips the validator, and any message it would show,
						// when the member is not marked as storage.
						validate = validate &&
                            _addMembersValidator.CanAddFreeTextMember(_editedGroup,
                            condition, showWarning, showError, out messageShowed);
					}
					else
					{
						validate = validate &&
							_addMembersValidator.CanMemberBeAdded(_editedGroup, condition, showWarning, showError, out messageShowed);
					}
					break;

				case SecurityPolicyPanels.WiFiControl:

					validate = _addMembersValidator.ValidatePasteWiFi(_editedGroup,
						condition, showWarning, showError, out messageShowed);
					break;
			}
			return validate;
		}

		/// <summary>
		/// Public menu entry; passes its sender on so the delete texts are chosen.
		/// </summary>
		public void _ContextMenuDelete(object sender, EventArgs e)
		{
			_DeleteSelected_Click(sender, null);
		}

		/// <summary>
		/// Builds the menu items once, each with an item name that is later used to look it up in
		/// _contextMenu.MenuItems.
		/// </summary>
		private void _CreateContextMenuItems()
		{
			_mi_AddDevicesWizard = new QMenuItem(LocalizationUtils.GetString(_resourceManager, "ADD_DEVICES_WIZARD"),
												   "_mi_AddDevicesWizard");

			_mi_AddDevicesManually = new QMenuItem(LocalizationUtils.GetString(_resourceManager, "ADD_DEVICE_MANUALLY"),
				"_mi_AddDevicesManually");


			_mi_AddMedia = new QMenuItem(LocalizationUtils.GetString(_resourceManager, "ADD_MEDIA_WIZARD"),
				"_mi_AddMedia");

			_mi_Edit = new QMenuItem(LocalizationUtils.GetString(_resourceManager, "EDIT_WITH_DOTS"),
				"_mi_Edit");

			_mi_Cut = new QMenuItem(LocalizationUtils.GetString(_resourceManager, "CUT"),
				"_mi_Cut");

			_mi_Copy = new QMenuItem(LocalizationUtils.GetString(_resourceManager, "COPY"),
				"_mi_Copy");

			_mi_Paste = new QMenuItem(LocalizationUtils.GetString(_resourceManager, "PASTE"),
				"_mi_Paste");

			_mi_Delete = new QMenuItem(LocalizationUtils.GetString(_resourceManager, "DELETE"),
				"_mi_Delete");
		}

		/// <summary>
		/// Menu order: the media add entry, or the wizard and manual entries, then a separator,
		/// Edit, a separator, Cut, Copy, Paste, a separator and Delete.
		/// </summary>
		private void _AddContextMenuItems()
		{
			if (_membershipType == GroupTypes.MEDIA_GROUP)
			{
				_contextMenu.MenuItems.Add(_mi_AddMedia);
			}
			else
			{
				_contextMenu.MenuItems.Add(_mi_AddDevicesWizard);
				_contextMenu.MenuItems.Add(_mi_AddDevicesManually);
			}

			QMenuItem separator1 = _CreateMenuSeparator();
			_contextMenu.MenuItems.Add(separator1);

			_contextMenu.MenuItems.Add(_mi_Edit);

			QMenuItem separator2 = _CreateMenuSeparator();
			_contextMenu.MenuItems.Add(separator2);

			_contextMenu.MenuItems.Add(_mi_Cut);
			_contextMenu.MenuItems.Add(_mi_Copy);
			_contextMenu.MenuItems.Add(_mi_Paste);

			QMenuItem separator3 = _CreateMenuSeparator();
			_contextMenu.MenuItems.Add(separator3);

			_contextMenu.MenuItems.Add(_mi_Delete);
		}

		/// <summary>
		/// A separator is created disabled, so it can never be activated.
		/// </summary>
		private QMenuItem _CreateMenuSeparator()
		{
			QMenuItem separator = new QMenuItem();
			separator.Enabled = false;
			separator.IsSeparator = true;
			return separator;
		}

		/// <summary>
		/// Dispatches by item identity. Cut and Delete pass their own menu item as the sender so
		/// _DeleteSelected_Click picks the right texts. Add Media goes straight to the wizard click
		/// handler.
		/// </summary>
		private void _MenuItemActivated(object sender, QMenuEventArgs e)
		{
			if (e.MenuItem == _mi_AddDevicesWizard)
			{
				_ContextMenuAddDevicesWizard(null, null);
				return;
			}
			if (e.MenuItem == _mi_AddDevicesManually)
			{
				_ContextMenuAddDevicesManually(null, null);
				return;
			}
			if (e.MenuItem == _mi_AddMedia)
			{
				_AddDevicesWizard_Click(this, EventArgs.Empty);
				return;
			}
			if (e.MenuItem == _mi_Edit)
			{
				_ContextMenuEdit(null, null);
				return;
			}
			if (e.MenuItem == _mi_Cut)
			{
				_ContextMenuCut(_mi_Cut, null);
				return;
			}
			if (e.MenuItem == _mi_Copy)
			{
				_ContextMenuCopy(null, null);
				return;
			}
			if (e.MenuItem == _mi_Paste)
			{
				_ContextMenuPaste(null, null);
				return;
			}
			if (e.MenuItem == _mi_Delete)
			{
				_ContextMenuDelete(_mi_Delete, null);
				return;
			}
		}

		/// <summary>
		/// Fills the medium dialog from the row's displayed cells; the size falls back to the raw
		/// Tag when no display value was set. On OK only the notes are written back, to both the
		/// member and the cell. The using block disposes the dialog.
		/// </summary>
		private void _EditMedia()
		{
			DataRow selectedRow = _grid.SelectedRows[0] as DataRow;
			Member member = (Member)selectedRow.Tag;

			using (Forms.MediumPropertiesForm form = new Forms.MediumPropertiesForm())
			{
				//form Localize
				form.Localize();

				form.Icon = ControlUtils.CompanyIcon;
				form.BackColor = ControlUtils.CommonBackgroundColor;

				form.VolumeName = ((CellRow)selectedRow).Cells[MediaGroupGridProperties.LocalizedVolumeName].Value.ToString();
				form.Type = ((CellRow)selectedRow).Cells[MediaGroupGridProperties.LocalizedType].Value.ToString();
				form.FingerPrint = ((CellRow)selectedRow).Cells[MediaGroupGridProperties.LocalizedFingerprint].Value.ToString();
				object sizeValue = ((CellRow)selectedRow).Cells[MediaGroupGridProperties.LocalizedSize].Value;
				form.MediaSize = (sizeValue != null) ? sizeValue.ToString() :
					Convert.ToString(((CellRow)selectedRow).Cells[MediaGroupGridProperties.LocalizedSize].Tag);
				form.Notes = ((CellRow)selectedRow).Cells[MediaGroupGridProperties.LocalizedNotes].Value.ToString();

				form.StartPosition = FormStartPosition.CenterScreen;
				form.ShowInTaskbar = false;

				if (form.ShowDialog(this) == DialogResult.OK)
				{
					member.SetAttribute("notes", form.Notes);
					((CellRow)selectedRow).Cells[MediaGroupGridProperties.LocalizedNotes].Value = form.Notes;
				}
			}
		}

		/// <summary>
		/// Builds the menu on first use under components, so it is disposed with the form. Item
		/// states are recalculated before every display.
		/// </summary>
		private void _DisplayContextMenu(System.Drawing.Point position)
		{
			if (_contextMenu == null)
			{
				_contextMenu = new QContextMenuWrapper(this.components);
				_AddContextMenuItems();

				// Connect the MenuItemActivated event to an event handler
				_contextMenu.MenuItemActivated += new QMenuEventHandler(_MenuItemActivated);
			}

			_SetMenuItemsEnableDisable();
			_contextMenu.ShowMenu(position);
		}

		/// <summary>
		/// Recomputes each item's enabled state from the current selection and clipboard.
		/// </summary>
		private void _SetMenuItemsEnableDisable()
		{
			_SetAddDevicesWizard();
			_SetAddDeviceManually();
			_SetEdit();
			_SetCut();
			_SetCopy();
			_SetPaste();
			_SetDelete();
		}

		/// <summary>
		/// The add entry for the group type is always enabled.
		/// </summary>
		private void _SetAddDevicesWizard()
		{
			if (_membershipType == GroupTypes.MEDIA_GROUP)
			{
				_contextMenu.MenuItems[_mi_AddMedia.ItemName].Enabled = true;
				return;
			}
			_contextMenu.MenuItems[_mi_AddDevicesWizard.ItemName].Enabled = true;
		}

		private void _SetAddDeviceManually()
		{
			if (_membershipType == GroupTypes.MEDIA_GROUP)
			{
				return;
			}
			_contextMenu.MenuItems[_mi_AddDevicesManually.ItemName].Enabled = true;
		}

		/// <summary>
		/// Edit is enabled only when exactly one row is selected and _IsEditEnabled accepts its
		/// member.
		/// </summary>
		private void _SetEdit()
		{
			bool state = false;

			if (_grid.SelectedRows.Count == 1)
			{
				DataRow selectedRow = (DataRow)_grid.SelectedRows[0];
				Member selectedMember = (Member)selectedRow.Tag;
				state = _IsEditEnabled(selectedMember, _membershipType);
			}

			_contextMenu.MenuItems[_mi_Edit.ItemName].Enabled = state;
		}

		/// <summary>
		/// Returns false for a null member. Every group type except DEVICE_MODELS_GROUP returns
		/// true; in that type, PCMCIA32 members cannot be edited.
		/// </summary>
		private static bool _IsEditEnabled(Member selectedMember, GroupTypes membershipType)
		{
			if (selectedMember == null)
			{
				return false;
			}

			if (membershipType != GroupTypes.DEVICE_MODELS_GROUP)
			{
				return true;
			}

			return !PortId.IsPcmcia32(selectedMember);
		}

		/// <summary>
		/// Cut, Copy and Delete need at least one selected row.
		/// </summary>
		private void _SetCut()
		{
			_contextMenu.MenuItems[_mi_Cut.ItemName].Enabled = _grid.SelectedRows.Count > 0;
		}

		private void _SetCopy()
		{
			_contextMenu.MenuItems[_mi_Copy.ItemName].Enabled = _grid.SelectedRows.Count > 0;
		}

		private void _SetPaste()
		{
			_mi_Paste.Enabled = _IsPasteAllowed();
		}

		/// <summary>
		/// Decides whether clipboard content fits this group. state starts true, so a clipboard
		/// with no string leaves paste enabled; _DoPaste warns when nothing can be read. Mixed
		/// content is always accepted by type. Otherwise the type must be compatible and the
		/// required attributes present, and storage groups need at least one member marked
		/// IsStorage. Finally at least one member and a valid local version are required, and any
		/// exception gives false.
		/// </summary>
		private bool _IsPasteAllowed()
		{
			bool state = true;
			IDataObject dataObject = Clipboard.GetDataObject();

			// Mono answers an empty clipboard with no data object (.NET with an empty one).
			if (dataObject != null && dataObject.GetDataPresent(typeof(String)))
			{
				string clipboardString = (string)dataObject.GetData(typeof(String));

				bool hasValidLocalVersion = false;
				String version = String.Empty;
				// The version string is compared below with group type names and the mixed-group
				// name.
				List<Member> clipboardMembers = WhiteListCommons.ReadGroupMembersFromClipboard(out version, out hasValidLocalVersion);
				try
				{
					switch (_membershipType)
					{
						case GroupTypes.DEVIECE_GROUP:
						case GroupTypes.DEVICE_MODELS_GROUP:
							if (version.Equals(MIXED_GROUP_TYPE))
							{
								state = true;
							}
							else
							{
								state = _IsPasteAllowed(version, _membershipType.ToString());
								if (state)
								{
									if (_membershipType == GroupTypes.DEVIECE_GROUP)
									{
										state = _addMembersValidator.VerifyModelRequiredAttributes(clipboardMembers);
									}
									else
									{
										state = _addMembersValidator.VerifyDistinctRequiredAttributes(clipboardMembers);
									}
								}

							}
							
							// On the storage panel, a device group accepts the paste only if some
							// clipboard member has IsStorage "True".
							if (_activePanel == SecurityPolicyPanels.StorageControl)
							{
								bool isHidden = false;
								for (int i = 0; i < clipboardMembers.Count; i++)
								{
									if (String.Compare(Boolean.TrueString,
										clipboardMembers[i].GetAttribute("IsStorage"), true) == 0)
									{
										isHidden = true;
										break;
									}
								}
								state = state ? isHidden : false;
							}
							break;

						case GroupTypes.WIFI_GROUP:
							if (version.Equals(MIXED_GROUP_TYPE))
							{
								state = true;
                            }
                            else if (version.Equals(GroupTypes.WIFI_GROUP.ToString()))
                            {
								state = _addMembersValidator.VerifyWifiRequiredAttributes(clipboardMembers);
							}
							else
							{
								state = false;
							}
							break;

						case GroupTypes.MEDIA_GROUP:
							if (version.Equals(MIXED_GROUP_TYPE))
							{
								state = true;
                            }
                            else if (version.Equals(GroupTypes.MEDIA_GROUP.ToString()))
                            {
								state = _addMembersValidator.VerifyMediaRequiredAttributes(clipboardMembers);
							}
							else
							{
								state = false;
							}
							break;
					}
					state = state && clipboardMembers.Count > 0;
					if (!hasValidLocalVersion || !state)
					{
						state = false;
					}
				}
				catch (Exception)
				{
					state = false;
				}
			}
			return state;
		}

		/// <summary>
		/// Content from DEVIECE_GROUP cannot go into DEVICE_MODELS_GROUP, and media or Wi-Fi
		/// content never goes into a device group. Every other pair is allowed, including
		/// DEVICE_MODELS_GROUP content into DEVIECE_GROUP.
		/// </summary>
		private bool _IsPasteAllowed(string clipboardType, string editFormType)
		{
			if (clipboardType.Equals(GroupTypes.DEVIECE_GROUP.ToString())
				&& editFormType.Equals(GroupTypes.DEVICE_MODELS_GROUP.ToString()))
			{
				return false;
			}
			if (clipboardType.Equals(GroupTypes.MEDIA_GROUP.ToString()) ||
			    clipboardType.Equals(GroupTypes.WIFI_GROUP.ToString()))
			{
				return false;
			}
			return true;
		}

		private void _SetDelete()
		{
			_contextMenu.MenuItems[_mi_Delete.ItemName].Enabled = _grid.SelectedRows.Count > 0;
		}

		/// <summary>
		/// Validates each clipboard member, with errors never shown. Warnings are off for mixed
		/// content, and for other content they are turned off after the first message. Accepted
		/// members are marked storage, new and editable, have their free-text ids moved, and are
		/// added to the group and the grid. Rejected members are returned.
		/// </summary>
		private List<Member> _PasteGroup(List<Member> clipboardDevices, bool isMixedGroup)
		{
			bool isHidden = false;
			bool messageShowed = false;
			Member currentMember = null;
			List<Member> notAddedMembers = new List<Member>();
			// the notation that we are in mixed group will help us to eliminate the error messages
			bool showWarnings = !isMixedGroup;

			for (int i = 0; i < clipboardDevices.Count; i++)
			{
				currentMember = clipboardDevices[i];

                if (_ValidatePastedMember(currentMember, showWarnings, false, 
                    out messageShowed))
				{
					if (messageShowed)
					{
						if (showWarnings)
						{
							showWarnings = false;
						}
					}
					isHidden = _IsStorage(_editedGroup.Type, _activePanel);
					currentMember.SetAttribute("IsStorage", isHidden.ToString());                           //used for sync devices
					currentMember.SetAttribute("NewInGroup", Boolean.TrueString);                         //used for sync devices
					currentMember.SetAttribute("EnableEditDescriptionAndNotes", Boolean.TrueString);

					//add try/catch around _AddNewRowToGrid so we will still add those members
					try
					{
						if (PortId.IsFreeTextMember(currentMember))
						{
							_SetFreeTextInCorrectAttribute(currentMember);
						}
						_editedGroup.AddMember(currentMember);
						_AddNewRowToGrid(currentMember);
					}
					catch (Exception ex)
					{
						// An InvalidInvocationException from the add shows a missing-attribute
						// error; other exceptions are swallowed and the loop continues with the
						// next member.
						if (ex.GetType() == typeof(InvalidInvocationException))
						{
							string title = LocalizationUtils.GetString(_resourceManager, "MissingAttributeInPastedDevice_Title");
							string text = LocalizationUtils.GetString(_resourceManager, "MissingAttributeInPastedDevice_Text", ex.Message);
							MessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}
				else
				{
                    notAddedMembers.Add(currentMember);
				}
			}
			return notAddedMembers;
		}

		/// <summary>
		/// Reads the clipboard members and warns when there are none. Otherwise it pastes them,
		/// with mixed content detected from the version, and lists any rejected members in a
		/// one-button box.
		/// </summary>
		private void _DoPaste()
		{
			bool isStorage = false;
			string version;
			List<Member> clipboardDevices = WhiteListCommons.ReadGroupMembersFromClipboard(out version, out isStorage);
			if (clipboardDevices.Count == 0)
			{
				_ShowNothingToPasteWarning();
				return;
			}

			bool isMixedGroup = version == MIXED_GROUP_TYPE;
			List<Member> notAddedMembers = _PasteGroup(clipboardDevices, isMixedGroup);

			if (notAddedMembers.Count > 0)
			{
				_ShowListMessageBox("NotPastedDevicesText", "NotPastedDevicesCaption", "OK", "", notAddedMembers);
			}
		}

		/// <summary>
		/// Builds one display line per member. Free text shows its instance id, or its device id
		/// when that is empty. Media shows its fingerprint. A WIFI port shows the Wi-Fi format.
		/// Anything else shows vendor and model, plus the serial number when there is one. An empty
		/// reject key gives a box with one button.
		/// </summary>
		private DialogResult _ShowListMessageBox(string textKey, string captionKey, string acceptButtonKey,
			string rejectButtonKey, List<Member> members)
		{
			string text = LocalizationUtils.GetString(_resourceManager, textKey);
			string caption = LocalizationUtils.GetString(_resourceManager, captionKey);
			string acceptButtonText = LocalizationUtils.GetString(_resourceManager, acceptButtonKey);
			string rejectButtonText = String.Empty == rejectButtonKey ?
				String.Empty :
				LocalizationUtils.GetString(_resourceManager, rejectButtonKey);

			List<string> list = new List<string>(members.Count);
			foreach (Member member in members)
			{
				if (PortId.IsFreeTextMember(member))
				{
					string instanceId = member.GetAttribute("deviceInstanceId");
					if (instanceId == null || String.Empty == instanceId)
					{
						instanceId = member.GetAttribute("deviceId");
					}
					list.Add(instanceId);

				}
				else
				{
					string shortFingerprint = member.GetAttribute("shortFingerprint");
					if (shortFingerprint != null && shortFingerprint != String.Empty)
					{
						list.Add(LocalizationUtils.GetString(_resourceManager, Strings.MediaFormat, shortFingerprint));
					}
					else
					{
						string port = member.GetAttribute("port");
						if (String.Compare(Ports.WIFI.ToString(), port, true) == 0)
						{
							list.Add(_FormatWifiData(member));
						}
						else
						{
							string vendor = member.GetAttribute("vendor");
							string model = member.GetAttribute("model");
							string serialNumber = member.GetAttribute("serialNumber");
							if (serialNumber == null || String.Empty == serialNumber)
							{
								list.Add(LocalizationUtils.GetString(_resourceManager, Strings.ModelFormat, vendor, model));
							}
							else
							{
								list.Add(LocalizationUtils.GetString(_resourceManager, Strings.DistinctFormat, vendor, model, serialNumber));
							}
						}
					}
				}
			}
			if (String.Empty == rejectButtonText)
			{
				return ListMessageBox.Show(caption, text, list, acceptButtonText, this.BackColor);
			}
			else
			{
				return ListMessageBox.Show(caption, text, list, acceptButtonText, rejectButtonText, this.BackColor);
			}
		}

		/// <summary>
		/// Formats a Wi-Fi member for the list box. Any empty field, including an authentication or
		/// encryption value that could not be localized, is shown as the localized N/A.
		/// </summary>
		private string _FormatWifiData(Member member)
		{
			string networkName = member.GetAttribute("ssid");
			string macAddress= member.GetAttribute("mac");
			string authentication = _LocalizeAuthentication(member.GetAttribute("auth"));
			string dataEncryption = _LocalizeDataEncryption(member.GetAttribute("encrypt"));

			string notAvailable = LocalizationUtils.GetString(_resourceManager, Strings.NA);

			networkName = (networkName == null || String.Empty == networkName) ? notAvailable : networkName;
			macAddress = (macAddress== null || String.Empty == macAddress) ? notAvailable : macAddress;
			authentication = (authentication == null || String.Empty == authentication) ? notAvailable : authentication;
			dataEncryption = (dataEncryption == null || String.Empty == dataEncryption) ? notAvailable : dataEncryption;

			return LocalizationUtils.GetString(_resourceManager, Strings.WifiLinkFormat,
				networkName, macAddress, authentication, dataEncryption);
		}

		/// <summary>
		/// Same paste sequence as the Paste menu entry.
		/// </summary>
		private void _pasteButton_Click(object sender, System.EventArgs e)
		{
			Application.DoEvents();
			Cursor.Current = Cursors.WaitCursor;
			_DoPaste();
			Cursor.Current = Cursors.Default;
		}


		/// <summary>
		/// Shown by _DoPaste when no members could be read from the clipboard.
		/// </summary>
		private void _ShowNothingToPasteWarning()
		{
			string message = LocalizationUtils.GetString(_resourceManager, Strings.NothingToPasteText);
			string title = LocalizationUtils.GetString(_resourceManager, Strings.NothingToPasteCaption);
			MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		#endregion
	}
}
