/*
 * Edits one role in a modal dialog: its name, its user group, an optional domain partition, and a
 * grid of allow checkboxes for each resource and right. The constructor stores its collaborators
 * and builds working copies of the passed AccessRights and of the configured
 * DomainPartitionsManager, then lays out the controls and calls Init to fill the grid and the
 * partition combo. While the user edits, each checkbox change is mirrored into the working rights,
 * and a shared editor handler keeps each read right consistent with its dependent rights. When the
 * dialog closes with OK, the name, the group and, for a new role, name uniqueness are checked;
 * only if all of these pass are the rights copied back into the caller's object and the partition
 * manager stored in configuration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common.Domain;
using Caltavex.Common.Login;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.XP;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Protector.Admin.App.UI.Controls;
using Xceed.Grid;
using Xceed.Grid.Editors;
using Xceed.UI;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
    /// <summary>
    /// Callers construct the dialog and then set RoleName, UserGroup and the read-only flags before
    /// showing it. They read the results back from the same properties and from the AccessRights
    /// object they passed in.
    /// </summary>
    public class RolePropertiesDialog : Form
    {
        #region Private Fields

        /// <summary>
        /// Resource strings
        /// </summary>
        private class Strings
        {
            /// <summary>
            /// Each constant's value equals its own name and is used as a key into resourceManager_
            /// through LocalizationUtils.GetString.
            /// </summary>
            public const string RolePropertiesDialog_Title = "RolePropertiesDialog_Title";
            public const string RolePropertiesDialog_lblRoleName = "RolePropertiesDialog_lblRoleName";
            public const string RolePropertiesDialog_lblUserGroup = "RolePropertiesDialog_lblUserGroup";
            public const string RolePropertiesDialog_btnChange = "RolePropertiesDialog_btnChange";
            public const string RolePropertiesDialog_btnOK = "RolePropertiesDialog_btnOK";
            public const string RolePropertiesDialog_btnCancel = "RolePropertiesDialog_btnCancel";
            public const string RolePropertiesDialog_lblDomainPartition = "RolePropertiesDialog_lblDomainPartition";
            public const string RolePropertiesDialog_btnEditDomainPartition = "RolePropertiesDialog_btnEditDomainPartition";
            public const string RolePropertiesDialog_btnNewDomainPartition = "RolePropertiesDialog_btnNewDomainPartition";
            public const string RolePropertiesDialog_gridPermissions_Permissions = "RolePropertiesDialog_gridPermissions_Permissions";
            public const string RolePropertiesDialog_gridPermissions_Allow = "RolePropertiesDialog_gridPermissions_Allow";
            public const string RolePropertiesDialog_Resource_Policies = "RolePropertiesDialog_Resource_Policies";
            public const string RolePropertiesDialog_Resource_Logs = "RolePropertiesDialog_Resource_Logs";
            public const string RolePropertiesDialog_Resource_Clients = "RolePropertiesDialog_Resource_Clients";
            public const string RolePropertiesDialog_Resource_GlobalPolicy = "RolePropertiesDialog_Resource_GlobalPolicy";
            public const string RolePropertiesDialog_Resource_Administration = "RolePropertiesDialog_Resource_Administration";
            public const string RolePropertiesDialog_Permission_Read = "RolePropertiesDialog_Permission_Read";
            public const string RolePropertiesDialog_Permission_Administrate = "RolePropertiesDialog_Permission_Administrate";
            public const string RolePropertiesDialog_Resource_DomainPartitions = "RolePropertiesDialog_Resource_DomainPartitions";
            public const string RolePropertiesDialog_Permission_Write = "RolePropertiesDialog_Permission_Write";
            public const string RolePropertiesDialog_Permission_WriteQueries = "RolePropertiesDialog_Permission_WriteQueries";
            public const string RolePropertiesDialog_Permission_GrantSuspendPasswords = "RolePropertiesDialog_Permission_GrantSuspendPasswords";
            public const string RolePropertiesDialog_Permission_GrantHDEKeys = "RolePropertiesDialog_Permission_GrantHDEKeys";
            public const string RolePropertiesDialog_Permission_ViewShadowFiles = "RolePropertiesDialog_Permission_ViewShadowFiles";
            public const string RolePropertiesDialog_Permission_ViewUserInformation = "RolePropertiesDialog_Permission_ViewUserInformation";
            /// <summary>
            /// Shown as the user group label text when the group is an empty string.
            /// </summary>
            public const string RolePropertiesDialog_RoleNameNotDefined = "RolePropertiesDialog_RoleNameNotDefined";
            public const string RolePropertiesDialog_UserGroupNotDefined = "RolePropertiesDialog_UserGroupNotDefined";
            public const string RolePropertiesDialog_RoleNameNotDefined_Caption = "RolePropertiesDialog_RoleNameNotDefined_Caption";
            /// <summary>
            /// Yes/No warning shown on OK when no user group is set; answering Yes still saves the
            /// role.
            /// </summary>
            public const string RolePropertiesDialog_UserGroupNotDefinedWarning = "RolePropertiesDialog_UserGroupNotDefinedWarning";
            public const string RolePropertiesDialog_UserGroupNotDefinedWarning_Caption = "RolePropertiesDialog_UserGroupNotDefinedWarning_Caption";
            /// <summary>
            /// Formatted with the trimmed role name as its argument when a new role's name is
            /// already taken.
            /// </summary>
            public const string RolePropertiesDialog_RoleAlreadyExists = "RolePropertiesDialog_RoleAlreadyExists";
            public const string RolePropertiesDialog_RoleAlreadyExists_Caption = "RolePropertiesDialog_RoleAlreadyExists_Caption";

            /// <summary>
            /// Used when the Edit button is pressed while a built-in partition is selected; the
            /// partition's name is the format argument.
            /// </summary>
            public const string DefineDomainPartitionsDialog_EditBuiltin = "DefineDomainPartitionsDialog_EditBuiltin";
            public const string DefineDomainPartitionsDialog_Title = "DefineDomainPartitionsDialog_Title";
        }

        /// <summary>
        /// Subtracted from the permission column so that both columns and the vertical scroll bar
        /// fit in the grid's client width.
        /// </summary>
        private const int					GRID_SCROLL_BAR_WIDTH = 25;
        /// <summary>
        /// Form width set at the start of Init, replacing the width that InitializeComponent
        /// assigned.
        /// </summary>
        private const int					STARTING_WIDTH = 600;

        private const string                HELP_LINK_ID = "406";
        private const string                CHANGE_GROUP_HELP_LINK_ID = "404";

        private ResourceManager				resourceManager_ = null;
        private IConfiguration				configuration_ = null;
        private Column						columnPermission_ = null;
        private Column						columnAllow_ = null;
        /// <summary>
        /// The caller's rights object; it is written only through SetRights when the dialog is
        /// accepted and validation passes.
        /// </summary>
        private AccessRights				accessRights_ = null;
        /// <summary>
        /// Working set of rights; the grid and the administration handlers change only this object
        /// until the dialog is accepted.
        /// </summary>
        private AccessRights				accessRightsCopy_ = null;
        private ISettingsManager            settingsManager_ = null;
        private ILogin                      login_ = null; // Login of admin
        /// <summary>
        /// Last value assigned through the RoleName setter, left untrimmed, so callers can tell
        /// whether the user renamed the role.
        /// </summary>
        private string						previousRoleName_ = null;
        /// <summary>
        /// A single checkbox editor shared by every allow cell; its CheckedChanged event identifies
        /// the edited row through the grid's current cell.
        /// </summary>
        private CellEditorManager			cellEditor_ = null;
        /// <summary>
        /// Allow cells kept by reference so that cellEditor_CheckedChanged_ can recognise which
        /// permission changed and update the cells that depend on it.
        /// </summary>
        private Cell						cellPolicyRead_ = null;
        private Cell						cellPolicyWrite_ = null;
        private Cell						cellLogRead_ = null;
        private Cell						cellLogWrite_ = null;
        private Cell						cellLogShadow_ = null;
        private Cell						cellViewUserInformation_ = null;
        private Cell						cellClientsRead_ = null;
        private Cell						cellClientsWrite_ = null;
        /// <summary>
        /// Stays null when HD encryption is disabled, because that row is never added.
        /// </summary>
        private Cell						cellClientsGrantHDEKeys_ = null;
        private Cell						cellGlobalPolicyRead_ = null;
        private Cell						cellGlobalPolicyWrite_ = null;
        private Cell						cellAdministrationRead_ = null;
        private Cell						cellAdministrationWrite_ = null;
        /// <summary>
        /// Closing validation reads this field's Length, so callers set UserGroup (an empty string
        /// is allowed) before the dialog can be accepted.
        /// </summary>
        private string                      userGroup_;
        /// <summary>
        /// GUID string of the selected partition; SelectGuid_ and the combo's SelectedIndexChanged
        /// handler keep it in step with the combo.
        /// </summary>
        private string                      domainPartition_;
        /// <summary>
        /// When false, the partition controls stay hidden, the combo is not filled, RoleName does
        /// not look up a partition, and the manager is not written back on OK.
        /// </summary>
        private bool                        useDomainPartitions_;
        /// <summary>
        /// Working manager; partitions added or edited here change this object, and it is stored in
        /// configuration only on a successful OK.
        /// </summary>
        private DomainPartitionsManager     manager_;
        /// <summary>
        /// Data source of the partition combo, with a guid column followed by a name column; new
        /// partitions are appended as rows.
        /// </summary>
        private DataTable                   dtAllPartitions_;
        /// <summary>
        /// Turns on the duplicate-name check at close and stops RoleName from looking up an
        /// existing partition.
        /// </summary>
        private bool                        newRole_;
        private DomainTreeLogic             treeLogic_;
        private IDomainManager              domainManager_;
        /// <summary>
        /// Decides whether the HD encryption keys row is added and whether the clients read handler
        /// touches that row.
        /// </summary>
        private bool hdEncryptionEnabled_;

        #endregion Private Fields

        #region Public Methods

        /// <summary>
        /// All fields are assigned before InitializeComponent and Init, because Init reads the
        /// working rights, the manager, the HD flag and login_ while it builds the grid and the
        /// partition controls.
        /// </summary>
        public RolePropertiesDialog(ISettingsManager settingManager, IConfiguration configuration, AccessRights accessRights, 
            bool newRole, bool useDomainPartitions, IDomainManager domainManager, DomainTreeLogic treeLogic, bool hdEncryptionEnabled, ILogin login)
        {
            // The settings manager, configuration and access rights are checked here; the other
            // reference arguments are stored as they are.
            if (null == settingManager)
            {
                throw new System.ArgumentNullException("settingManager");
            }

            if (null == configuration)
            {
                throw new System.ArgumentNullException("configuration");
            }

            if (null == accessRights)
            {
                throw new System.ArgumentNullException("accessRights");
            }
            
            // Get the logged in login
            this.login_ = login;

            // Get configuration
            this.configuration_ = configuration;

            this.settingsManager_ = settingManager;

            // Get string resource
            this.resourceManager_ = LocalizationUtils.OpenResource("Admin.App.UI.Strings");

            this.accessRights_ = accessRights;

            this.useDomainPartitions_ = useDomainPartitions;

            // The cast throws InvalidCastException if the configuration entry holds some other
            // type.
            DomainPartitionsManager manager = (DomainPartitionsManager)configuration_["domainPartitionsManager"];

            // The dialog works on a manager built from the configured manager's string form. The
            // configured entry is replaced by this one only when the dialog is accepted.
            this.manager_ = new DomainPartitionsManager(manager.ToString());
            
            this.domainManager_ = domainManager;

            this.treeLogic_ = treeLogic;

            this.hdEncryptionEnabled_ = hdEncryptionEnabled;
            // The working copy takes the caller's current rights through SetRights, so cancelling
            // leaves the caller's object untouched.
            this.accessRightsCopy_ = new AccessRights();
            this.accessRightsCopy_.SetRights(accessRights);

            this.newRole_ = newRole;

            // The designer controls must exist before Init assigns their text and adds grid
            // columns.
            InitializeComponent();

            this.Font = LocalizationUtils.NormalFont;

            Init();
        }

        /// <summary>
        /// Working partition manager, including partitions created or edited in this dialog,
        /// whether or not the dialog is accepted.
        /// </summary>
        public DomainPartitionsManager DomainPartitionsManager
        {
            get
            {
                return this.manager_;
            }
        }
        /// <summary>
        /// Gets previous role name
        /// </summary>
        public string PreviousRoleName
        {
            get
            {
                return this.previousRoleName_;
            }
        }

        /// <summary>
        /// Gets or sets role name in edit box
        /// </summary>
        public string RoleName
        {
            get
            {
                // The getter trims but the setter does not, so reading RoleName right after
                // setting " Ops " returns "Ops" while PreviousRoleName keeps " Ops ".
                return this.txtRoleName.TextBoxArea.Text.Trim();
            }
            // Setting the name of an existing role, when partitions are in use, also selects that
            // role's stored partition; the combo has already been filled by Init in the
            // constructor.
            set
            {
                this.txtRoleName.TextBoxArea.Text = value;
                this.previousRoleName_ = value;

                if (this.useDomainPartitions_ && !this.newRole_)
                {
                    this.SelectGuid_();
                }
            }
        }

        /// <summary>
        /// The setter changes only the stored GUID and does not move the combo selection.
        /// </summary>
        public string DomainPartition
        {
            get
            {
                return this.domainPartition_;
            }
            set
            {
                this.domainPartition_ = value;
            }
        }

        /// <summary>
        /// Gets or sets user group
        /// </summary>
        public string UserGroup
        {
            get
            {
                return this.userGroup_;
            }
            // Also refreshes the group label; SetUserGroupText reads Length, so a null value
            // throws here.
            set
            {
                this.userGroup_ = value;
                this.SetUserGroupText(this.userGroup_);
            }
        }

        /// <summary>
        /// Gets or sets read-only flag on role name edit box
        /// </summary>
        public bool ReadOnlyName
        {
            get
            {
                return this.txtRoleName.TextBoxArea.ReadOnly;
            }
            set
            {
                this.txtRoleName.TextBoxArea.ReadOnly = value;
            }
        }

        /// <summary>
        /// Gets or sets read-only flag on permissions grid
        /// </summary>
        public bool ReadOnlyRights
        {
            get
            {
                return this.gridPermissions.ReadOnly;
            }
            set
            {
                // When read-only, the grid stops the user from toggling the checkboxes, so the
                // working rights keep their initial values.
                this.gridPermissions.ReadOnly = value;
            }
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Releases resources when form is closed
        /// </summary>
        /// <param name="disposing">Release only resources explicitly added</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container, which owns gridBagLayout, before the base form
            // disposes its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Auto-Generated Code

        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
        private LayoutLabel lblRoleName;
        private Xceed.Editors.WinTextBox txtRoleName;
        private LayoutLabel lblUserGroup;
        private LayoutLabel lblUserGroupText;
        private LayoutXPButton btnChange;
        private ColumnManagerRow columnManagerRow1;
        private LayoutXPButton btnOK;
        private LayoutXPButton btnCancel;
        private System.Windows.Forms.Panel panel1;
        private Xceed.Grid.GridControl gridPermissions;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Help button; Init assigns its help topic.
        /// </summary>
        private HelpButton hlpPictureBox_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblDomainPartition;
        private Caltavex.UI.Common.Controls.XP.XpComboBox cmbDomainPartitions;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnEditPartition;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnEditDomainPartition;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnNewDomainPartition;

        /// <summary>
        /// Initializes form components
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RolePropertiesDialog));
            this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.lblRoleName = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.txtRoleName = new Xceed.Editors.WinTextBox();
            this.lblUserGroup = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblUserGroupText = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.btnChange = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.gridPermissions = new Xceed.Grid.GridControl();
            this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
            this.btnOK = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.hlpPictureBox_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.lblDomainPartition = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.cmbDomainPartitions = new Caltavex.UI.Common.Controls.XP.XpComboBox();
            this.btnEditPartition = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnEditDomainPartition = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnNewDomainPartition = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRoleName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridPermissions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayout
            // 
            this.gridBagLayout.BottomMargin = 15;
            this.gridBagLayout.ContainerControl = this;
            this.gridBagLayout.HorzFarMargin = 15;
            this.gridBagLayout.HorzNearMargin = 15;
            this.gridBagLayout.TopMargin = 15;
            // 
            // lblRoleName
            // 
            this.lblRoleName.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.lblRoleName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this.lblRoleName.Location = new System.Drawing.Point(-9, 18);
            this.lblRoleName.Name = "lblRoleName";
            this.lblRoleName.Size = new System.Drawing.Size(67, 13);
            this.lblRoleName.TabIndex = 0;
            this.lblRoleName.Text = "lblRoleName";
            // 
            // txtRoleName
            // 
            this.gridBagLayout.SetConstraints(this.txtRoleName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 4, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.txtRoleName.DropDownButton = null;
            this.txtRoleName.Location = new System.Drawing.Point(87, 15);
            this.gridBagLayout.SetMinimumSize(this.txtRoleName, new System.Drawing.Size(216, 20));
            this.txtRoleName.Name = "txtRoleName";
            this.gridBagLayout.SetPreferredSize(this.txtRoleName, new System.Drawing.Size(216, 20));
            this.txtRoleName.Size = new System.Drawing.Size(434, 20);
            this.txtRoleName.TabIndex = 0;
            this.txtRoleName.TextBoxArea.Name = "";
            this.txtRoleName.TextBoxArea.TabIndex = 0;
            this.txtRoleName.UIStyle = Xceed.UI.UIStyle.Standard;
            // 
            // lblUserGroup
            // 
            this.lblUserGroup.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.lblUserGroup, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 10), 0, 0, false));
            this.lblUserGroup.Location = new System.Drawing.Point(-9, 45);
            this.lblUserGroup.Name = "lblUserGroup";
            this.lblUserGroup.Size = new System.Drawing.Size(68, 13);
            this.lblUserGroup.TabIndex = 0;
            this.lblUserGroup.Text = "lblUserGroup";
            // 
            // lblUserGroupText
            // 
            this.lblUserGroupText.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.lblUserGroupText, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 3, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 10), 0, 0, false));
            this.lblUserGroupText.Location = new System.Drawing.Point(87, 45);
            this.gridBagLayout.SetMinimumSize(this.lblUserGroupText, new System.Drawing.Size(89, 13));
            this.lblUserGroupText.Name = "lblUserGroupText";
            this.gridBagLayout.SetPreferredSize(this.lblUserGroupText, new System.Drawing.Size(89, 13));
            this.lblUserGroupText.Size = new System.Drawing.Size(89, 13);
            this.lblUserGroupText.TabIndex = 0;
            this.lblUserGroupText.Text = "lblUserGroupText";
            // 
            // btnChange
            // 
            this.gridBagLayout.SetConstraints(this.btnChange, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.btnChange.HGap = 15;
            this.btnChange.Location = new System.Drawing.Point(429, 40);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new System.Drawing.Size(92, 23);
            this.btnChange.TabIndex = 1;
            this.btnChange.Text = "btnChange";
            this.btnChange.UIStyle = Xceed.UI.UIStyle.Standard;
            this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
            // 
            // gridPermissions
            // 
            this.gridBagLayout.SetConstraints(this.gridPermissions, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 5, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.gridPermissions.FixedHeaderRows.Add(this.columnManagerRow1);
            this.gridPermissions.GridLineColor = System.Drawing.Color.Transparent;
            this.gridPermissions.Location = new System.Drawing.Point(-9, 106);
            this.gridBagLayout.SetMinimumSize(this.gridPermissions, new System.Drawing.Size(296, 250));
            this.gridPermissions.Name = "gridPermissions";
            this.gridBagLayout.SetPreferredSize(this.gridPermissions, new System.Drawing.Size(296, 250));
            this.gridPermissions.RowSelectorPane.Visible = false;
            this.gridPermissions.ScrollBars = Xceed.Grid.GridScrollBars.Vertical;
            this.gridPermissions.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.gridPermissions.ShowFocusRectangle = false;
            this.gridPermissions.ShowTreeLines = false;
            this.gridPermissions.SingleClickEdit = true;
            this.gridPermissions.Size = new System.Drawing.Size(530, 360);
            this.gridPermissions.TabIndex = 5;
            this.gridPermissions.Resize += new System.EventHandler(this.gridPermissions_Resize);
            // 
            // btnOK
            // 
            this.gridBagLayout.SetConstraints(this.btnOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.HGap = 15;
            this.btnOK.Location = new System.Drawing.Point(320, 477);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(68, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "btnOK";
            this.btnOK.UIStyle = Xceed.UI.UIStyle.Standard;
            // 
            // btnCancel
            // 
            this.gridBagLayout.SetConstraints(this.btnCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.HGap = 15;
            this.btnCancel.Location = new System.Drawing.Point(433, 477);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "btnCancel";
            this.btnCancel.UIStyle = Xceed.UI.UIStyle.Standard;
            // 
            // panel1
            // 
            this.gridBagLayout.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 2, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel1.Location = new System.Drawing.Point(87, 485);
            this.gridBagLayout.SetMinimumSize(this.panel1, new System.Drawing.Size(40, 8));
            this.panel1.Name = "panel1";
            this.gridBagLayout.SetPreferredSize(this.panel1, new System.Drawing.Size(40, 8));
            this.panel1.Size = new System.Drawing.Size(180, 8);
            this.panel1.TabIndex = 4;
            // 
            // hlpPictureBox_
            // 
            this.gridBagLayout.SetConstraints(this.hlpPictureBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 20, 0), 0, 0, false));
            this.hlpPictureBox_.Disable = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Disable")));
            this.hlpPictureBox_.Location = new System.Drawing.Point(-9, 476);
            this.hlpPictureBox_.MouseOver = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.MouseOver")));
            this.hlpPictureBox_.Name = "_hlpPictureBox";
            this.hlpPictureBox_.Normal = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Normal")));
            this.hlpPictureBox_.Pressed = false;
            this.hlpPictureBox_.Selected = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Selected")));
            this.hlpPictureBox_.Size = new System.Drawing.Size(26, 26);
            this.hlpPictureBox_.TabIndex = 8;
            this.hlpPictureBox_.TabStop = false;
            // 
            // lblDomainPartition
            // 
            this.lblDomainPartition.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.lblDomainPartition, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 10), 0, 0, false));
            this.lblDomainPartition.Location = new System.Drawing.Point(-9, 78);
            this.lblDomainPartition.Name = "lblDomainPartition";
            this.lblDomainPartition.Size = new System.Drawing.Size(91, 13);
            this.lblDomainPartition.TabIndex = 6;
            this.lblDomainPartition.Text = "lblDomainPartition";
            // 
            // cmbDomainPartitions
            // 
            this.gridBagLayout.SetConstraints(this.cmbDomainPartitions, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.cmbDomainPartitions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDomainPartitions.Location = new System.Drawing.Point(87, 74);
            this.cmbDomainPartitions.Name = "cmbDomainPartitions";
            this.gridBagLayout.SetPreferredSize(this.cmbDomainPartitions, new System.Drawing.Size(180, 21));
            this.cmbDomainPartitions.Size = new System.Drawing.Size(180, 21);
            this.cmbDomainPartitions.TabIndex = 2;
            this.cmbDomainPartitions.SelectedIndexChanged += new System.EventHandler(this.cmbDomainPartitions_SelectedIndexChanged);
            // 
            // btnEditPartition
            // 
            this.gridBagLayout.SetConstraints(this.btnEditPartition, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.btnEditPartition.HGap = 15;
            this.btnEditPartition.Location = new System.Drawing.Point(0, 0);
            this.btnEditPartition.Name = "btnEditPartition";
            this.btnEditPartition.Size = new System.Drawing.Size(116, 0);
            this.btnEditPartition.TabIndex = 8;
            this.btnEditPartition.Text = "btnEditPartition";
            this.btnEditPartition.UIStyle = Xceed.UI.UIStyle.Standard;
            // 
            // btnEditDomainPartition
            // 
            this.gridBagLayout.SetConstraints(this.btnEditDomainPartition, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 10), 0, 0, false));
            this.btnEditDomainPartition.HGap = 15;
            this.btnEditDomainPartition.Location = new System.Drawing.Point(277, 73);
            this.btnEditDomainPartition.Name = "btnEditDomainPartition";
            this.btnEditDomainPartition.Size = new System.Drawing.Size(116, 23);
            this.btnEditDomainPartition.TabIndex = 3;
            this.btnEditDomainPartition.Text = "btnEditPartition";
            this.btnEditDomainPartition.UIStyle = Xceed.UI.UIStyle.Standard;
            this.btnEditDomainPartition.Click += new System.EventHandler(this.btnEditDomainPartition_Click);
            // 
            // btnNewDomainPartition
            // 
            this.gridBagLayout.SetConstraints(this.btnNewDomainPartition, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 10), 0, 0, false));
            this.btnNewDomainPartition.HGap = 15;
            this.btnNewDomainPartition.Location = new System.Drawing.Point(403, 73);
            this.btnNewDomainPartition.Name = "btnNewDomainPartition";
            this.btnNewDomainPartition.Size = new System.Drawing.Size(118, 23);
            this.btnNewDomainPartition.TabIndex = 4;
            this.btnNewDomainPartition.Text = "btnNewPartition";
            this.btnNewDomainPartition.UIStyle = Xceed.UI.UIStyle.Standard;
            this.btnNewDomainPartition.Click += new System.EventHandler(this.btnNewDomainPartition_Click);
            // 
            // RolePropertiesDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(644, 517);
            this.Controls.Add(this.btnNewDomainPartition);
            this.Controls.Add(this.btnEditDomainPartition);
            this.Controls.Add(this.btnEditPartition);
            this.Controls.Add(this.lblDomainPartition);
            this.Controls.Add(this.btnChange);
            this.Controls.Add(this.lblRoleName);
            this.Controls.Add(this.lblUserGroup);
            this.Controls.Add(this.lblUserGroupText);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.cmbDomainPartitions);
            this.Controls.Add(this.hlpPictureBox_);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.gridPermissions);
            this.Controls.Add(this.txtRoleName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(650, 246);
            this.Name = "RolePropertiesDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "RolePropertiesDialog";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.RolePropertiesDialog_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRoleName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridPermissions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes form
        /// </summary>
        private void Init()
        {
            // Set starting width
            this.Width = STARTING_WIDTH;

            // set form title
            this.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_Title);

            // Initialize labels & buttons
            this.lblRoleName.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_lblRoleName);
            // Labels and buttons get localized text here, replacing the designer placeholder text.
            this.lblUserGroup.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_lblUserGroup);
            this.btnChange.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_btnChange);
            this.btnOK.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_btnOK);
            this.btnCancel.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_btnCancel);
            this.lblDomainPartition.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_lblDomainPartition);
            this.btnEditDomainPartition.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_btnEditDomainPartition);
            this.btnNewDomainPartition.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_btnNewDomainPartition);

            // The shared checkbox editor below is given the same XP style.
            this.gridPermissions.UIStyle = UIStyle.WindowsXP;

            // add columns
            this.columnPermission_ = new Column(
                LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_gridPermissions_Permissions),
                typeof(string));
            // The permission column is read-only and unsortable, so the category rows and their
            // permissions keep the order in which Init adds them.
            this.columnPermission_.CanBeSorted = false;
            this.columnPermission_.ReadOnly = true;
            this.gridPermissions.Columns.Add(this.columnPermission_);
            // Bool column whose cells hold each permission's allowed state, starting from the
            // working rights.
            this.columnAllow_ = new Column(
                LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_gridPermissions_Allow),
                typeof(bool));
            // Sorting is disabled here too, because the relations handler depends on rows staying
            // grouped under their categories.
            this.columnAllow_.CanBeSorted = false;
            this.gridPermissions.Columns.Add(this.columnAllow_);
            Xceed.Editors.WinCheckBox wcb = new Xceed.Editors.WinCheckBox();
            wcb.UIStyle = UIStyle.WindowsXP;
            // CheckedChanged fires as the user toggles the editor; cellEditor_CheckedChanged_ uses
            // it to adjust the related rights at once.
            wcb.CheckedChanged += new EventHandler(cellEditor_CheckedChanged_);
            // Binds the editor's Checked property to the cell value for every cell in the allow
            // column.
            this.cellEditor_ = new Xceed.Grid.Editors.CellEditorManager(wcb, "Checked", true,true);
            // Re-centres the checkbox inside the cell each time editing starts.
            this.cellEditor_.QueryEditorBounds += new Xceed.Grid.Editors.QueryEditorBoundsEventHandler(cellEditor_QueryEditorBounds_);
            this.columnAllow_.CellEditorManager = this.cellEditor_;
            this.columnAllow_.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Center;
            this.columnAllow_.VerticalAlignment = Xceed.Grid.VerticalAlignment.Center;

            // Unify button widths
            int maxButtonWidth = System.Math.Max(
                this.btnChange.Width,
                System.Math.Max(
                this.btnOK.Width,
                this.btnCancel.Width));
            // The widest of the three buttons is measured after localization; AutoSize is turned
            // off before the common width is assigned so the buttons keep that width.
            this.btnChange.AutoSize = false;
            this.btnOK.AutoSize = false;
            this.btnCancel.AutoSize = false;
            this.btnChange.Width = maxButtonWidth;
            this.btnOK.Width = maxButtonWidth;
            this.btnCancel.Width = maxButtonWidth;

            // Add permissions
            AddCategory(
                LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_Resource_Policies));
            // Each AddPermission call returns its allow cell, which is kept for the relations
            // handler; the resource strings and Rights values are the keys checked in the working
            // rights.
            this.cellPolicyRead_ = 
                AddPermission(
                LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_Permission_Read),
                "policies", 
                AccessRights.Rights.Read);
            this.cellPolicyWrite_ = 
                AddPermission(
                LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_Permission_Write),
                "policies", 
                AccessRights.Rights.Write);
            AddCategory(
                LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_Resource_Logs));
            this.cellLogRead_ = 
                AddPermission(
                LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_Permission_Read),
                "logs", 
                AccessRights.Rights.Read);
            // Logs write is labelled as writing queries, but it is stored as the plain Write right
            // on "logs".
            this.cellLogWrite_ = 
                AddPermission(
                LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_Permission_WriteQueries),
                "logs", 
                AccessRights.Rights.Write);
            // View shadow files and view user information are separate rights under "logs", and
            // each of them requires logs read.
            this.cellLogShadow_ =
                AddPermission(
                LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_Permission_ViewShadowFiles),
                "logs",
                AccessRights.Rights.ViewShadow);
			this.cellViewUserInformation_ =
                AddPermission(
				LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_Permission_ViewUserInformation),
				"logs",
                AccessRights.Rights.ViewUserInformation);
            AddCategory(
                LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_Resource_Clients));
            this.cellClientsRead_ = 
                AddPermission(
                LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_Permission_Read),
                "clients", 
                AccessRights.Rights.Read);
            // Clients write is labelled as granting and suspending passwords, and it is stored as
            // the Write right on "clients".
            this.cellClientsWrite_ = 
                AddPermission(
                LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_Permission_GrantSuspendPasswords),
                "clients", 
                AccessRights.Rights.Write);
            // The HD keys row exists only when HD encryption is enabled; every use of
            // cellClientsGrantHDEKeys_ must allow for it being null.
            if(this.hdEncryptionEnabled_)
            {
                this.cellClientsGrantHDEKeys_ =
                    AddPermission(
                    LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_Permission_GrantHDEKeys),
                    "clients",
                    AccessRights.Rights.GrantHDEKeys);
            }
            AddCategory(
                LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_Resource_GlobalPolicy));
            this.cellGlobalPolicyRead_ = 
                AddPermission(
                LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_Permission_Read),
                "globalPolicy", 
                AccessRights.Rights.Read);
            this.cellGlobalPolicyWrite_ = 
                AddPermission(
                LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_Permission_Write),
                "globalPolicy", 
                AccessRights.Rights.Write);
            // Administration rights also drive the "domianPartitions" rights in
            // cellEditor_CheckedChanged_; that resource has no row of its own.
            AddCategory(
                LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_Resource_Administration));

            this.cellAdministrationRead_ =
                AddPermission(
                LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_Permission_Read),
                "administration",
                AccessRights.Rights.Read);

            this.cellAdministrationWrite_ =
                AddPermission(
                LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_Permission_Write),
                "administration",
                AccessRights.Rights.Write);

            // Set header style
            Xceed.Grid.StyleSheet styleSheet = new Xceed.Grid.StyleSheet();
            // The style sheet applies to the header row only, giving it the shared grid colours
            // and a bold, left-aligned font.
            styleSheet.ColumnManagerRow.BackColor = ControlUtils.GridColumnManagerBackColor;
            styleSheet.ColumnManagerRow.ForeColor = ControlUtils.GridColumnManagerForeColor;
            styleSheet.ColumnManagerRow.Font = new Font(this.gridPermissions.Font, FontStyle.Bold);
            styleSheet.ColumnManagerRow.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Left;
            this.gridPermissions.ApplyStyleSheet(styleSheet);

            this.gridPermissions.FixedColumnSplitter.Visible = false;
			this.gridPermissions.GridLineColor = Color.Transparent;

            // Set icon
            this.Icon = ControlUtils.CompanyIcon;

            // The combo is filled before visibility is set; with partitions off, the combo stays
            // empty and all partition controls are hidden.
            FillPartitionsCombo_(this.manager_);
            this.SetPartitionsVisibility_();

            // Sets the first column widths now that the grid exists; later size changes go through
            // gridPermissions_Resize.
            this.UpdateColumnsWidth();

            // Checks whether the logged-in admin's principal has Write on "domianPartitions".
            // Without it, the partition combo and both partition buttons are disabled, so the
            // partition cannot be changed even when partitions are in use.
            if (!LoginUtils.ValidateAccessRights(TracerFactory.GetTracer(typeof(RolePropertiesDialog)), login_.GetLoggedInPrincipal() as PrivilegedPrincipal, "domianPartitions", Caltavex.Common.Login.AccessRights.Rights.Write, false))
            {
                // Disable edit partitions for this user
                this.btnEditDomainPartition.Enabled = false;
                this.btnNewDomainPartition.Enabled = false;
                this.cmbDomainPartitions.Enabled = false;
            }

            // Help topic for the role properties page.
            hlpPictureBox_.HelpTopic = Caltavex.Protector.Admin.App.UI.Controls.HelpTopics.CommonAppControls.Administration.RoleProperties;
        }

        private void SelectGuid_()
        {
            // Looks up the role's stored partition by the name exactly as it was set, without
            // trimming.
            RoleManager roleManager = (RoleManager)configuration_["userRoleManager"];
            string currentRole = roleManager.GetRoleProperty(this.txtRoleName.TextBoxArea.Text, "domainPartition");
            // A role with no stored partition gets a fixed GUID literal. Assigning SelectedValue
            // fires SelectedIndexChanged, which also updates domainPartition_.
            this.cmbDomainPartitions.SelectedValue = string.IsNullOrEmpty(currentRole) ? "97b8c7f8-b317-4170-ae16-7238cef7bd6b" : currentRole;
            // Reads the GUID back from the combo, so the field matches what the combo actually
            // ended up selecting.
            this.domainPartition_ = Convert.ToString(this.cmbDomainPartitions.SelectedValue);
        }

        private void SetPartitionsVisibility_()
        {
            // The four partition controls are shown or hidden together.
            this.lblDomainPartition.Visible = this.useDomainPartitions_;
            this.btnNewDomainPartition.Visible = this.useDomainPartitions_;
            this.btnEditDomainPartition.Visible = this.useDomainPartitions_;
            this.cmbDomainPartitions.Visible = this.useDomainPartitions_;
        }

        /// <summary>
        /// Builds a two-column table (guid, name) with one row for each partition GUID in the
        /// manager, then binds it to the combo. For example, two partitions give two rows, and the
        /// combo shows their names while SelectedValue yields their GUIDs.
        /// </summary>
        private void FillPartitionsCombo_(DomainPartitionsManager manager)
        {
            if (this.useDomainPartitions_)
            {
                this.dtAllPartitions_ = new DataTable();
                this.dtAllPartitions_.Columns.Add("guid", typeof(string));
                this.dtAllPartitions_.Columns.Add("name", typeof(string));

                // Items are cleared before the DataSource is assigned.
                this.cmbDomainPartitions.Items.Clear();
                string name = string.Empty;
                foreach (string guid in manager.DomainPartitionsGuids)
                {
                    name = manager.GetDomainPartitionProperty(guid, "name");
                    dtAllPartitions_.Rows.Add(new object[] { guid, name });
                }

                // DataSource is assigned before ValueMember. During binding, SelectedValue can
                // therefore be a DataRowView, and the selection handler handles that case by
                // reading the guid column.
                this.cmbDomainPartitions.DataSource = this.dtAllPartitions_;
                this.cmbDomainPartitions.ValueMember = "guid";
                this.cmbDomainPartitions.DisplayMember = "name";
            }
        }


        /// <summary>
        /// Updates columns width
        /// </summary>
        private void UpdateColumnsWidth()
        {
            // Splits the client width evenly. For example, width 530 gives 265 to the allow column
            // and 265 - 25 = 240 to the permission column, leaving room for the vertical scroll
            // bar.
            int halfWidth = (this.gridPermissions.ClientSize.Width / 2);
            if (halfWidth < 0)
            {
                halfWidth = 0;
            }
            this.columnAllow_.Width = halfWidth;
            this.columnPermission_.Width = halfWidth - GRID_SCROLL_BAR_WIDTH;
        }

        /// <summary>
        /// Adds group category
        /// </summary>
        /// <param name="category">Category</param>
        private void AddCategory(string category)
        {
            // add blank row unless its the first row
            if (this.gridPermissions.DataRows.Count > 0)
            {
                // A spacer row 10 pixels high separates categories; its allow cell is hidden, so
                // there is no checkbox to click.
                Xceed.Grid.DataRow blank = this.gridPermissions.DataRows.AddNew();
                blank.Height = 10;
                blank.Cells[this.columnPermission_.FieldName].Value = String.Empty;
                blank.Cells[this.columnAllow_.FieldName].Visible = false;
            }

            // add category
            Xceed.Grid.DataRow row = this.gridPermissions.DataRows.AddNew();

            // Category rows get a bold label, a hidden allow cell and no Tag or ValueChanged
            // handler, so they never affect the rights.
            row.BeginEdit();
            row.Cells[this.columnPermission_.FieldName].Value = category;
            row.Cells[this.columnPermission_.FieldName].Font = new Font(
                this.gridPermissions.Font, FontStyle.Bold);
            row.Cells[this.columnAllow_.FieldName].Visible = false;
            // The row height is the font height plus 5, the same as permission rows.
            row.Height = row.Font.Height + 5;
            row.VerticalAlignment = Xceed.Grid.VerticalAlignment.Center;
            row.EndEdit();
        }

        /// <summary>
        /// Adds permission
        /// </summary>
        /// <param name="permission">Permission</param>
        /// <param name="resource">Resource key in access rights</param>
        /// <param name="rights">Rights</param>
        /// <returns></returns>
        private Cell AddPermission(string permission, string resource, AccessRights.Rights rights)
        {
            Xceed.Grid.DataRow row = this.gridPermissions.DataRows.AddNew();
            row.BeginEdit();
            // Two leading spaces indent permissions under their category label.
            row.Cells[this.columnPermission_.FieldName].Value = "  " + permission;
            // The initial checked state comes from the working rights, so the grid opens showing
            // the role's current permissions.
            row.Cells[this.columnAllow_.FieldName].Value = 
                accessRightsCopy_.HasRights(resource, rights);
            // The Tag carries the resource key and right, which RolePropertiesDialog_ValueChanged
            // needs to update the working rights.
            row.Cells[this.columnAllow_.FieldName].Tag = 
                new object[] { resource, rights };
            // The handler is attached after the initial value is assigned, so filling the grid
            // does not trigger a rights update.
            row.Cells[this.columnAllow_.FieldName].ValueChanged +=
                new EventHandler(RolePropertiesDialog_ValueChanged);
            row.Height = row.Font.Height + 5;
            row.EndEdit();

            // Returns the allow cell so that Init can keep it for the relations handler.
            return row.Cells[this.columnAllow_.FieldName];
        }

        /// <summary>
        /// Handles grid resize event
        /// </summary>
        private void gridPermissions_Resize(object sender, EventArgs e)
        {
            this.UpdateColumnsWidth();
        }

        /// <summary>
        /// Hadles permission change
        /// </summary>
        private void RolePropertiesDialog_ValueChanged(object sender, EventArgs e)
        {
            // Only allow cells of permission rows carry this handler, so the bool value and the
            // two-element Tag are always present here.
            Cell cell = (Cell)sender;
            bool isChecked = (bool)cell.Value;
            string resource = (string)((object[])cell.Tag)[0];
            AccessRights.Rights rights = (AccessRights.Rights)((object[])cell.Tag)[1];

            // Mirrors the cell into the working rights. Dependent cells that
            // cellEditor_CheckedChanged_ changes through their Value reach this handler in the
            // same way.
            if (isChecked)
            {
                this.accessRightsCopy_.AddRights(resource, rights);
            }
            else
            {
                this.accessRightsCopy_.RemoveRights(resource, rights);
            }
        }

        /// <summary>
        /// Handles cell checked state change. Syncronizes the relation
        /// between rights.
        /// </summary>
        private void cellEditor_CheckedChanged_(object sender, System.EventArgs e)
        {
            // channel check boxes events to single handler
            Xceed.Editors.WinCheckBox checkbox = sender as Xceed.Editors.WinCheckBox;
            // The editor is shared by all rows, so the grid's current cell identifies which
            // permission is being toggled.
            Cell cell = this.gridPermissions.CurrentCell;
            // Uses the editor's own Checked state, since the cell may not hold the new value yet
            // while the editor is active.
            bool isChecked = checkbox.Checked;
            // The same rule holds in every category: unchecking read clears the rights that depend
            // on it, and checking a dependent right checks read. For example, unchecking Logs read
            // clears write queries, shadow files and user information, and checking shadow files
            // checks Logs read.
            if (cell == cellPolicyRead_)
            {
                // cancel write right when read is unchecked
                cellPolicyWrite_.Value = isChecked ? cellPolicyWrite_.Value : false;
            }
            else if (cell == cellPolicyWrite_)
            {
                // checked read when write is checked
                cellPolicyRead_.Value = isChecked ? true : cellPolicyRead_.Value;
            }
            else if (cell == cellLogRead_)
            {
                // cancel write right when read is unchecked
                cellLogWrite_.Value = isChecked ? cellLogWrite_.Value : false;
                // Shadow files and user information depend on logs read in the same way write
                // queries does.
                cellLogShadow_.Value = isChecked ? cellLogShadow_.Value : false;
                cellViewUserInformation_.Value = isChecked ? cellViewUserInformation_.Value : false;
            }
            else if (cell == cellLogWrite_)
            {
                // checked read when write is checked
                cellLogRead_.Value = isChecked ? true : cellLogRead_.Value;
            }
            else if (cell == cellLogShadow_)
            {
                // checked read when write is checked
                cellLogRead_.Value = isChecked ? true : cellLogRead_.Value;
            }
			else if (cell == cellViewUserInformation_)
			{
				// Checked read when write is checked
				cellLogRead_.Value = isChecked ? true : cellLogRead_.Value;
			}
            else if (cell == cellClientsRead_)
            {
                // cancel write right when read is unchecked
                cellClientsWrite_.Value = isChecked ? cellClientsWrite_.Value : false;

                // Guarded because the HD keys cell is null when HD encryption is disabled.
                if (this.hdEncryptionEnabled_)
                {
                    // cancel HD encryption keys right when read is unchecked
                    cellClientsGrantHDEKeys_.Value = isChecked ? cellClientsGrantHDEKeys_.Value : false;
                }
            }
            else if (cell == cellClientsWrite_)
            {
                // checked read when write is checked
                cellClientsRead_.Value = isChecked ? true : cellClientsRead_.Value;
            }
            else if (cell == cellClientsGrantHDEKeys_)
            {
                // checked read when hd encryption keys right is checked
                cellClientsRead_.Value = isChecked ? true : cellClientsRead_.Value;
            }
            else if (cell == cellGlobalPolicyRead_)
            {
                // cancel write right when read is unchecked
                cellGlobalPolicyWrite_.Value = isChecked ? cellGlobalPolicyWrite_.Value : false;
            }
            else if (cell == cellGlobalPolicyWrite_)
            {
                // checked read when write is checked
                cellGlobalPolicyRead_.Value = isChecked ? true : cellGlobalPolicyRead_.Value;
            }
            else if (cell == cellAdministrationRead_)
            {
                // cancel write right when read is unchecked
                cellAdministrationWrite_.Value = isChecked ? cellAdministrationWrite_.Value : false;

                // Administration read also adds Read on "domianPartitions", and unchecking it
                // removes both Write and Read there. These changes go straight to the working
                // rights because no grid row exists for that resource.
                if (isChecked)
                {
                    this.accessRightsCopy_.AddRights("domianPartitions",
                                                     AccessRights.Rights.Read);
                }
                else
                {
                    this.accessRightsCopy_.RemoveRights("domianPartitions",
                                                        Caltavex.Common.Login.AccessRights.Rights.Write);
                    this.accessRightsCopy_.RemoveRights("domianPartitions",
                                                        AccessRights.Rights.Read);
                }
            }
            else if (cell == cellAdministrationWrite_)
            {
                // checked read when write is checked
                cellAdministrationRead_.Value = isChecked ? true : cellAdministrationRead_.Value;

                // Checking administration write adds both Write and Read on "domianPartitions".
                // Unchecking it removes both, Read included, even while administration read stays
                // checked.
                if (isChecked)
                {
                    this.accessRightsCopy_.AddRights("domianPartitions",
                                                     Caltavex.Common.Login.AccessRights.Rights.Write);
                    this.accessRightsCopy_.AddRights("domianPartitions",
                                                     AccessRights.Rights.Read);
                }
                else
                {
                    this.accessRightsCopy_.RemoveRights("domianPartitions",
                                                        Caltavex.Common.Login.AccessRights.Rights.Write);
                    this.accessRightsCopy_.RemoveRights("domianPartitions",
                                                        AccessRights.Rights.Read);
                }
            }
        }

        /// <summary>
        /// Handles closing event to save data
        /// </summary>
        private void RolePropertiesDialog_Closing(object sender, CancelEventArgs e)
        {
            // Validation and saving run only for OK; Cancel or closing the window leaves the
            // caller's rights and the configuration unchanged.
            if (this.DialogResult == DialogResult.OK)
            {
                bool verified = true;

                // Verify role name not empty
                if (this.txtRoleName.TextBoxArea.Text.Trim().Length == 0)
                {
                    // An empty or whitespace-only name shows an error, and setting e.Cancel keeps
                    // the dialog open.
                    MessageBoxUtils.ShowError(
                        LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_RoleNameNotDefined),
                        LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_RoleNameNotDefined_Caption));
                    // cancel close
                    e.Cancel = true;
                    verified = false;
                }
                
                // Verify user group not empty
                else if (this.UserGroup.Length == 0)
                {
                    // show warning
                    System.Windows.Forms.DialogResult res = 
                        MessageBoxUtils.ShowWarning(
                        LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_UserGroupNotDefinedWarning),
                        LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_UserGroupNotDefinedWarning_Caption),
                        MessageBoxButtons.YesNo);

                    // Answering No to the empty-group warning keeps the dialog open; Yes continues
                    // with an empty group.
                    if (res == DialogResult.No)
                    {
                        e.Cancel = true;
                        verified = false;
                    }
                }

                if (verified && this.newRole_)
                {
                    RoleManager roleManager = (RoleManager) configuration_["userRoleManager"];
                    // The duplicate check uses the role manager's current names and runs only for
                    // new roles. ArrayList.Contains compares strings exactly, so "Auditors" is
                    // accepted when only "auditors" exists.
                    ArrayList names = new ArrayList(roleManager.RoleNames);
                    if (names.Contains(this.txtRoleName.TextBoxArea.Text.Trim()))
                    {
                        MessageBoxUtils.ShowError(
                            LocalizationUtils.GetString(
                              this.resourceManager_,
                              Strings.RolePropertiesDialog_RoleAlreadyExists,
                              this.txtRoleName.TextBoxArea.Text.Trim()),
                            LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_RoleAlreadyExists_Caption));
                        e.Cancel = true;
                        verified = false;
                    }
                }

                // Save data always on exit
                if (verified)
                {
                    // Copies the working rights into the caller's object only after every check
                    // above has passed.
                    this.accessRights_.SetRights(accessRightsCopy_);
                    if (this.useDomainPartitions_)
                    {
                        // Stores the working partition manager in configuration while holding the
                        // configuration's modification lock.
                        this.configuration_.AcquireModificationLock();
                        this.configuration_["domainPartitionsManager"] = this.manager_;
                        this.configuration_.ReleaseModificationLock();
                    }
                }
            }
        }

        /// <summary>
        /// Sets user group text
        /// </summary>
        /// <param name="userGroup">User group</param>
        private void SetUserGroupText(string userGroup)
        {
            // An empty group shows the localized not-defined text instead of a blank label.
            this.lblUserGroupText.Text = 
                userGroup.Length == 0 ? 
                LocalizationUtils.GetString(this.resourceManager_, Strings.RolePropertiesDialog_UserGroupNotDefined) :
                userGroup;
        }		

        /// <summary>
        /// Handles user group change
        /// </summary>
        private void btnChange_Click(object sender, EventArgs e)
        {
            // Tells ChangeGroupDialog whether the logged-in user belongs to the role's current
            // group.
            bool userInUserGroup = this.settingsManager_.LoggedInUserInGroup(this.userGroup_);
            ChangeGroupDialog changeGroupDialog = 
                new ChangeGroupDialog(this.settingsManager_, this.configuration_, true, userInUserGroup);
                
            changeGroupDialog.BackColor = this.BackColor;
            changeGroupDialog.Font = this.Font;

            changeGroupDialog.SelectedGroup = this.userGroup_;

            if (changeGroupDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Assigns through the property so the group label is refreshed as well.
                this.UserGroup = changeGroupDialog.SelectedGroup;
            }
        }

        private void cellEditor_QueryEditorBounds_(object sender, Xceed.Grid.Editors.QueryEditorBoundsEventArgs e)
        {
            // align the editor to the center of the cell upon edit activation
            int x;
            // Moves the editor's left edge right by half of the cell width minus 13 while keeping
            // its size. For example, bounds starting at 100 with width 53 give x = 100 + (53 - 13)
            // / 2 = 120.
            x = e.Bounds.Left + (e.Bounds.Size.Width - 13)/2;
            e.Bounds = new Rectangle(new Point(x, e.Bounds.Location.Y), e.Bounds.Size);
        }

        private void cmbDomainPartitions_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Before ValueMember is set during binding, SelectedValue is the whole row; column
                // 0 of that row is the guid.
                if (this.cmbDomainPartitions.SelectedValue is DataRowView)
                {
                    DataRowView rowSelected = (DataRowView)this.cmbDomainPartitions.SelectedValue;
                    this.domainPartition_ = rowSelected[0].ToString();
                }
                else
                {
                    this.domainPartition_ = Convert.ToString(this.cmbDomainPartitions.SelectedValue);
                }
            }
            catch
            {

            }
        }

        private void btnEditDomainPartition_Click(object sender, System.EventArgs e)
        {
            if (useDomainPartitions_)
            {
                // Built-in partitions cannot be edited here; the user gets an information message
                // naming the partition, and no dialog opens.
                if (manager_.IsBuiltin(domainPartition_))
                {
                    string msg = LocalizationUtils.GetString(this.resourceManager_, Strings.DefineDomainPartitionsDialog_EditBuiltin, this.manager_.GetDomainPartitionProperty(domainPartition_, "name"));
                    string title = LocalizationUtils.GetString(this.resourceManager_, Strings.DefineDomainPartitionsDialog_Title);
                    MessageBoxUtils.ShowInformation(msg, title);
					return;
				}

				try
				{
					
					// Loads the partition's current containers so the properties dialog opens
					// showing them.
					List<uint> allowedContainers =
						manager_.AllowedContainers(this.domainPartition_);
					List<uint> allowedContainersParents = new List<uint>();

					DomainPartitionPropertiesDialog domainPartitionDialog = 
						new DomainPartitionPropertiesDialog(
						this.settingsManager_,
						this.configuration_, 
						allowedContainers, 
						allowedContainersParents,
						false,
						this.domainManager_,
						this.treeLogic_);

					domainPartitionDialog.BackColor = this.BackColor;
					domainPartitionDialog.Font = this.Font;
					domainPartitionDialog.ReadOnlyName = true;
					domainPartitionDialog.DomainPartitionName =
						manager_.GetDomainPartitionProperty(domainPartition_, "name");
					domainPartitionDialog.DomainPartitionGuid = this.domainPartition_;
					domainPartitionDialog.ReadOnlyRights = manager_.IsBuiltin(domainPartitionDialog.DomainPartitionGuid);
					
					
					// On OK, the working manager's containers for this partition are replaced with
					// the dialog's lists; configuration changes only if the role dialog itself is
					// accepted.
					if (domainPartitionDialog.ShowDialog(this) == DialogResult.OK)
					{
						manager_.ResetContainers(
							domainPartitionDialog.DomainPartitionGuid,
							domainPartitionDialog.AllowedContainers,
							domainPartitionDialog.AllowedContainersParents);
					}
				}
				catch(SOperationAbortedException oae)
				{
					// An access-denied abort is shown as information and leaves the manager
					// unchanged; any other abort is rethrown.
					if (oae.Error == Errors.ErrAccessDenied)
					{
						string msg = LocalizationUtils.GetString(this.resourceManager_, "ERROR_OAE_TEXT_AccessDenied");
						string title = LocalizationUtils.GetString(this.resourceManager_, "ERROR_OAE_TITLE_AccessDenied");
						MessageBoxUtils.ShowInformation(msg, title);
						return;
					}

					throw;
				}
            }
        }

        private void btnNewDomainPartition_Click(object sender, System.EventArgs e)
		{
            if (useDomainPartitions_)
			{
				try
				{
					// A new partition starts with no containers, and these same lists are handed
					// to the properties dialog.
					List<uint> allowedContainers = new List<uint>();
					List<uint> allowedContainersParents = new List<uint>();

					DomainPartitionPropertiesDialog domainPartitionDialog = 
						new DomainPartitionPropertiesDialog(
						this.settingsManager_,
						this.configuration_, 
						allowedContainers, 
						allowedContainersParents,
						true,
						this.domainManager_,
						this.treeLogic_);

					domainPartitionDialog.BackColor = this.BackColor;
					domainPartitionDialog.Font = this.Font;
					domainPartitionDialog.ReadOnlyName = false;
					domainPartitionDialog.ReadOnlyRights = false;

					if (domainPartitionDialog.ShowDialog(this) == DialogResult.OK)
					{
						// The manager assigns the new partition's GUID; its containers are then
						// set from the local lists that were handed to the dialog.
						string guid = manager_.AddDomainPartition(
							domainPartitionDialog.DomainPartitionName);

						manager_.ResetContainers(
							guid,
							allowedContainers.ToArray(),
							allowedContainersParents.ToArray());

						// Adding the row to the bound table makes the new partition appear in the
						// combo, and selecting it updates domainPartition_ through
						// SelectedIndexChanged.
						AddDomainPartition(guid, domainPartitionDialog.DomainPartitionName);
						this.cmbDomainPartitions.SelectedValue = guid;
					}
				}
				catch(SOperationAbortedException oae)
				{
					// An access-denied abort is reported the same way as in the edit handler;
					// other errors are rethrown.
					if (oae.Error == Errors.ErrAccessDenied)
					{
						string msg = LocalizationUtils.GetString(this.resourceManager_, "ERROR_OAE_TEXT_AccessDenied");
						string title = LocalizationUtils.GetString(this.resourceManager_, "ERROR_OAE_TITLE_AccessDenied");
						MessageBoxUtils.ShowInformation(msg, title);
						return;
					}

					throw;
				}
			}
        }

        /// <summary>
        /// Appends a (guid, name) row in the same column order that FillPartitionsCombo_ set up.
        /// </summary>
        private void AddDomainPartition(string guid, string partitionName)
        {
            dtAllPartitions_.Rows.Add(new object[] { guid, partitionName });
        }
        #endregion Private Methods
    }
}
