/*
 * Modal form for editing a domain partition's name and the containers it covers, which the user
 * picks in a checkable domain tree. The constructor keeps the caller's two container lists,
 * records how many entries each held, and Init localizes the text and loads the tree with the
 * current containers checked. When the dialog closes with OK, the Closing handler checks the name,
 * the selection and, for a new partition, name uniqueness, and cancels the close on the first
 * failure. On success it rewrites the caller's lists in place from the tree's checked paths.
 * AllowedContainers and AllowedContainersParents then return arrays of the result, or null in the
 * special cases the handler sets.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Config;
using Caltavex.Common.Domain;
using Caltavex.Utils.Resources;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.Common.Login;
using System.Collections.Generic;
using AdminControls = Caltavex.Protector.Admin.App.UI.Controls;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
	/// <summary>
	/// Dialog for editing the name and containers of a domain partition.
	/// </summary>
	public class DomainPartitionPropertiesDialog : Form
	{
		/// <summary>
		/// Opened in the constructor from "Admin.App.UI.Strings"; every key in Strings is looked up
		/// in this resource set.
		/// </summary>
		private global::System.Resources.ResourceManager _resourceManager;
		private IConfiguration _configuration;
		/// <summary>
		/// This is the caller's list object, not a copy, so a valid OK empties and refills the same
		/// list the caller passed in. The Closing handler may also replace this field with null.
		/// </summary>
		private List<uint> _allowedContainers;
		/// <summary>
		/// Also the caller's own list, edited in place on OK; set to null when nothing in the tree
		/// is checked.
		/// </summary>
		private List<uint> _allowedContainersParents;
		private ISettingsManager _settingsManager;
		private IDomainManager _domainManager;
		private DomainTreeLogic _treeLogic;

		/// <summary>
		/// Strings used in this class.
		/// </summary>
		private class Strings
		{
			public const string DomainPartitionPropertiesDialog_Title				= "DomainPartitionPropertiesDialog_Title";
			public const string DomainPartitionPropertiesDialog_lblDomainPartitionName	= "DomainPartitionPropertiesDialog_lblDomainPartitionName";
			public const string DomainPartitionPropertiesDialog_btnOK				= "DomainPartitionPropertiesDialog_btnOK";
			public const string DomainPartitionPropertiesDialog_btnCancel				= "DomainPartitionPropertiesDialog_btnCancel";
			/// <summary>
			/// This message is fetched with the trimmed name as an extra argument, so its resource
			/// text can place that name.
			/// </summary>
			public const string DomainPartitionPropertiesDialog_DomainPartitionAlreadyExists = "DomainPartitionPropertiesDialog_DomainPartitionAlreadyExists";
			public const string DomainPartitionPropertiesDialog_DomainPartitionNameNotDefined = "DomainPartitionPropertiesDialog_DomainPartitionNameNotDefined";
			public const string DomainPartitionPropertiesDialog_DomainPartitionContainersNotDefined = "DomainPartitionPropertiesDialog_DomainPartitionContainersNotDefined";
			public const string DomainPartitionPropertiesDialog_DomainPartitionAlreadyExists_Caption = "DomainPartitionPropertiesDialog_DomainPartitionAlreadyExists_Caption";
			public const string DomainPartitionPropertiesDialog_DomainPartitionNameNotDefined_Caption = "DomainPartitionPropertiesDialog_DomainPartitionNameNotDefined_Caption";
			public const string DomainPartitionPropertiesDialog_DomainPartitionContainersNotDefined_Caption = "DomainPartitionPropertiesDialog_DomainPartitionContainersNotDefined_Caption";
		}

		#region *** Constructor ***

		/// <summary>
		/// newDomainPartition turns on the duplicate-name check at close. allowedContainersParents
		/// has no null check of its own, but it must be non-null because AddRange copies it a few
		/// lines below.
		/// </summary>
		public DomainPartitionPropertiesDialog(ISettingsManager settingManager, IConfiguration configuration, List<uint> allowedContainers, List<uint> allowedContainersParents, bool newDomainPartition, IDomainManager domainManager, DomainTreeLogic treeLogic)
		{
			if (settingManager == null)
			{
				throw new ArgumentNullException("settingManager");
			}

			if (configuration == null)
			{
				throw new ArgumentNullException("configuration");
			}

			if (allowedContainers == null)
			{
				throw new ArgumentNullException("allowedContainers");
			}

			_configuration = configuration;
			_settingsManager = settingManager;

			_resourceManager = LocalizationUtils.OpenResource("Admin.App.UI.Strings");

			_allowedContainers = allowedContainers;
			_allowedContainersParents = allowedContainersParents;
			_treeLogic = treeLogic;
			_domainManager = domainManager;
			// The copies record how many entries each list held at construction; on OK exactly
			// that many entries are removed from the end of each list.
			_allowedContainersCopy = new List<uint>();
			_allowedContainersParentsCopy = new List<uint>();
			_allowedContainersParentsCopy.AddRange(allowedContainersParents);
			_allowedContainersCopy.AddRange(allowedContainers);
			_newDomainPartition = newDomainPartition;

			#region *** Required for Windows Form Designer support ***

			// Must run before Init and the two lines below, because they use the controls it
			// creates.
			InitializeComponent();

			trvContainers.ShowParentChildRelationships = false;//NO paret-child relationships in dialog
			Font = LocalizationUtils.NormalFont;//For languages (Arabic for example) Windows normal font is replaced

			#endregion

			Init();
		}

		#endregion

		#region *** Dispose ***

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

			}

			base.Dispose(disposing);
		}

		#endregion

		#region *** Properties ***

		/// <summary>
		/// Only the Count of these copies is used later; their contents are not read again.
		/// </summary>
		private List<uint> _allowedContainersCopy;
		private List<uint> _allowedContainersParentsCopy;
		/// <summary>
		/// Builds a new array on each call, or returns null when the Closing handler found every
		/// selectable container fully checked.
		/// </summary>
		public uint[] AllowedContainers
		{
			get
			{
				if (_allowedContainers == null)
				{
					return null;
				}

				return _allowedContainers.ToArray();
			}
		}

		/// <summary>
		/// Returns null when nothing in the tree was checked at the last valid OK.
		/// </summary>
		public uint[] AllowedContainersParents
		{
			get
			{
				if (_allowedContainersParents == null)
				{
					return null;
				}

				return _allowedContainersParents.ToArray();
			}
		}

		/// <summary>
		/// The getter trims whitespace but the setter stores the value as given, so a value read
		/// back can differ from the one set.
		/// </summary>
		public string DomainPartitionName
		{
			get
			{
				return txtDomainPartitionName.TextBoxArea.Text.Trim();
			}

			set
			{
				txtDomainPartitionName.TextBoxArea.Text = value;
			}
		}

		private string _guid;
		public string DomainPartitionGuid
		{
			get
			{
				return _guid;
			}

			set
			{
				_guid = value;
			}
		}

		public bool ReadOnlyName
		{
			get
			{
				return txtDomainPartitionName.TextBoxArea.ReadOnly;
			}

			set
			{
				txtDomainPartitionName.TextBoxArea.ReadOnly = value;
			}
		}

		/// <summary>
		/// Always reports true; the setter discards its value.
		/// </summary>
		public bool ReadOnlyRights
		{
			get
			{
				return true;// always read only
			}
			set
			{
			}
		}
		#endregion

		#region *** Private methdods ***

		private void Init()
		{
			// text
			Text											= LocalizationUtils.GetString(_resourceManager, Strings.DomainPartitionPropertiesDialog_Title);
			lblDomainPartitionName.Text					= LocalizationUtils.GetString(_resourceManager, Strings.DomainPartitionPropertiesDialog_lblDomainPartitionName);
			btnOK.Text									= LocalizationUtils.GetString(_resourceManager, Strings.DomainPartitionPropertiesDialog_btnOK);
			btnCancel.Text								= LocalizationUtils.GetString(_resourceManager, Strings.DomainPartitionPropertiesDialog_btnCancel);

			// button widths
			int maxWidth								= System.Math.Max(btnOK.Width, btnCancel.Width);

			btnOK.AutoSize								= false; // to allow our width setting to work. fix for localization
			btnCancel.AutoSize							= false;

			btnOK.Width = maxWidth;
			btnCancel.Width = maxWidth;

			// general
			Icon										= ControlUtils.CompanyIcon;
			
			// The tree gets its logic before RefreshTree loads it, and the saved containers are
			// checked only after that refresh.
			trvContainers.DomainLogic = _treeLogic;
			trvContainers.ShowCheckBox = true;
			// An aborted tree operation becomes an exception thrown from
			// trvContainers_OperationAborted.
			trvContainers.OperationAborted += new OperationAbortedEventHandler(trvContainers_OperationAborted);
			trvContainers.RefreshTree();
			trvContainers.CheckedPaths = _allowedContainers.ToArray();

			// help
			_hlpPictureBox.HelpTopic					= AdminControls.HelpTopics.CommonAppControls.Administration.DomainPartitioningProperties;
						
		}

		/// <summary>
		/// Runs on every close, but only an OK result is validated. The checks run in order: empty
		/// name, no fully checked path, then duplicate name for a new partition. The first failure
		/// shows an error and sets e.Cancel, which keeps the dialog open.
		/// </summary>
		private void DomainPartitionPropertiesDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				// update here all attributes
				bool valid = true;

				if (txtDomainPartitionName.TextBoxArea.Text.Trim().Length == 0)
				{
					MessageBoxUtils.ShowError(LocalizationUtils.GetString(_resourceManager, Strings.DomainPartitionPropertiesDialog_DomainPartitionNameNotDefined),
						LocalizationUtils.GetString(_resourceManager, Strings.DomainPartitionPropertiesDialog_DomainPartitionNameNotDefined_Caption));
					e.Cancel = true;
					valid = false;
				}
				else if (trvContainers.FullyCheckedPaths.Length == 0)
				{
					MessageBoxUtils.ShowError(LocalizationUtils.GetString(_resourceManager, Strings.DomainPartitionPropertiesDialog_DomainPartitionContainersNotDefined),
						LocalizationUtils.GetString(_resourceManager, Strings.DomainPartitionPropertiesDialog_DomainPartitionContainersNotDefined_Caption));
					e.Cancel = true;
					valid = false;
				}
				// check that Domain partition doesn't exist
				else if (_newDomainPartition)
				{
					if (valid)
					{
						// ArrayList.Contains compares with string equality, so the match is exact
						// and case-sensitive on the trimmed text: with "Sales" already present, "
						// Sales " is rejected but "sales" is accepted.
						DomainPartitionsManager dpm = (DomainPartitionsManager)_configuration["domainPartitionsManager"];
						ArrayList names = new ArrayList((ICollection)dpm.DomainPartitionsNames);

						if (names.Contains(txtDomainPartitionName.TextBoxArea.Text.Trim()))
						{
							MessageBoxUtils.ShowError(LocalizationUtils.GetString(_resourceManager, Strings.DomainPartitionPropertiesDialog_DomainPartitionAlreadyExists, txtDomainPartitionName.TextBoxArea.Text.Trim()),
								LocalizationUtils.GetString(_resourceManager, Strings.DomainPartitionPropertiesDialog_DomainPartitionAlreadyExists_Caption));
							e.Cancel = true;
							valid = false;
						}
					}
				}

				if (valid)
				{
					// Removes the trailing N entries, where N is the count at construction. If the
					// list has not changed since then, this empties it: 3 entries and a copy of 3
					// give RemoveRange(0, 3).
					_allowedContainers.RemoveRange(_allowedContainers.Count - _allowedContainersCopy.Count, _allowedContainersCopy.Count);
					_allowedContainersParents.RemoveRange(_allowedContainersParents.Count - _allowedContainersParentsCopy.Count, _allowedContainersParentsCopy.Count);
					uint[] fullyCheckedPaths = trvContainers.FullyCheckedPaths;
					// AllCheckedPaths refills the parents list and FullyCheckedPaths refills the
					// containers list.
					uint[] allCheckedPaths = trvContainers.AllCheckedPaths;

					// With nothing checked, the field becomes null, and the caller's list stays
					// empty after the removal above.
					if (allCheckedPaths.Length == 0)
					{
						_allowedContainersParents = null;
					}
					else
					{
						_allowedContainersParents.AddRange(allCheckedPaths);
					}

					// Fix to 24075
					if (trvContainers.Count - 1 == fullyCheckedPaths.Length)
					{
						_allowedContainers = null;
						return;
					}
					
					// end fix to 24075
					{
						_allowedContainers.AddRange(fullyCheckedPaths);
					}
				}
			}//if
		}

		private void _cellEditor_QueryEditorBounds(object sender, Xceed.Grid.Editors.QueryEditorBoundsEventArgs e)
		{
			// Centers a 13-pixel-wide area inside the bounds: Left 100 and Width 40 give newX =
			// 100 + 27/2 = 113 by integer division. Y and size stay unchanged.
			int newX = e.Bounds.Left + (e.Bounds.Size.Width - 13)/2;
			e.Bounds = new Rectangle(new Point(newX, e.Bounds.Location.Y), e.Bounds.Size);
		}

		private void trvContainers_OperationAborted(object sender, OperationAbortedEventArgs e)
		{
			// Thrown from inside the tree's event, carrying
			// Errors.FMCancelSelectingDirectoryObject.
			throw new SOperationAbortedException(Errors.FMCancelSelectingDirectoryObject);
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{ 
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DomainPartitionPropertiesDialog));
			this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.lblDomainPartitionName = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.txtDomainPartitionName = new Xceed.Editors.WinTextBox();
			this.btnOK = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.btnCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.trvContainers = new Caltavex.Protector.Admin.UI.Controls.Domain.DomainTree();
			this._hlpPictureBox = new Caltavex.UI.Common.Controls.Basic.HelpButton();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtDomainPartitionName)).BeginInit();
			this.SuspendLayout();
			// 
			// gridBagLayout
			// 
			this.gridBagLayout.BottomMargin = 15;
			this.gridBagLayout.ContainerControl = this;
			this.gridBagLayout.HorzFarMargin = 15;
			this.gridBagLayout.HorzNearMargin = 15;
			this.gridBagLayout.TopMargin = 15;
			// lblDomainPartitionName
			// 
			this.lblDomainPartitionName.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.lblDomainPartitionName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0,0,1,1,0,0,Syncfusion.Windows.Forms.Tools.AnchorTypes.Top | Syncfusion.Windows.Forms.Tools.AnchorTypes.Right,Syncfusion.Windows.Forms.Tools.FillType.None,new Syncfusion.Windows.Forms.Tools.Insets(0,0,5,5),0,0,false));
			this.lblDomainPartitionName.Location = new System.Drawing.Point(15, 15);
			this.lblDomainPartitionName.Name = "lblDomainPartitionName";
			this.lblDomainPartitionName.Size = new System.Drawing.Size(119, 13);
			this.lblDomainPartitionName.TabIndex = 0;
			this.lblDomainPartitionName.Text = "lblDomainPartitionName";
			// 
			// txtDomainPartitionName
			// 
			this.gridBagLayout.SetConstraints(this.txtDomainPartitionName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1,0,4,1,1,0,Syncfusion.Windows.Forms.Tools.AnchorTypes.Left,Syncfusion.Windows.Forms.Tools.FillType.Horizontal,new Syncfusion.Windows.Forms.Tools.Insets(0,0,0,10),0,0,false));
			this.txtDomainPartitionName.DropDownButton = null;
			this.txtDomainPartitionName.Location = new System.Drawing.Point(139, 9);
			this.gridBagLayout.SetMinimumSize(this.txtDomainPartitionName, new System.Drawing.Size(216, 20));
			this.txtDomainPartitionName.Name = "txtDomainPartitionName";
			this.gridBagLayout.SetPreferredSize(this.txtDomainPartitionName, new System.Drawing.Size(216, 20));
			this.txtDomainPartitionName.Size = new System.Drawing.Size(206, 20);
			this.txtDomainPartitionName.TabIndex = 1;
			this.txtDomainPartitionName.TextBoxArea.Name = "";
			this.txtDomainPartitionName.TextBoxArea.TabIndex = 0;
			this.txtDomainPartitionName.UIStyle = Xceed.UI.UIStyle.OfficeXP;
			// 
			// btnOK
			// 
			this.btnOK.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.btnOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3,3,1,1,0,0,Syncfusion.Windows.Forms.Tools.AnchorTypes.Left,Syncfusion.Windows.Forms.Tools.FillType.None,new Syncfusion.Windows.Forms.Tools.Insets(0,0,5,0),0,0,false));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.HGap = 15;
			this.btnOK.Location = new System.Drawing.Point(184, 437);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(68, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "btnOK";
			this.btnOK.UIStyle = Xceed.UI.UIStyle.OfficeXP;
			// 
			// btnCancel
			// 
			this.btnCancel.AutoSize = true;
			this.gridBagLayout.SetConstraints(this.btnCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4,3,1,1,0,0,Syncfusion.Windows.Forms.Tools.AnchorTypes.Left,Syncfusion.Windows.Forms.Tools.FillType.None,new Syncfusion.Windows.Forms.Tools.Insets(0,0,0,0),0,0,false));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.HGap = 15;
			this.btnCancel.Location = new System.Drawing.Point(257, 437);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "btnCancel";
			this.btnCancel.UIStyle = Xceed.UI.UIStyle.OfficeXP;
			// 
			// panel1
			// 
			this.gridBagLayout.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1,3,2,1,1,0,Syncfusion.Windows.Forms.Tools.AnchorTypes.None,Syncfusion.Windows.Forms.Tools.FillType.Horizontal,new Syncfusion.Windows.Forms.Tools.Insets(0,0,0,0),0,0,false));
			this.panel1.Location = new System.Drawing.Point(139, 445);
			this.gridBagLayout.SetMinimumSize(this.panel1, new System.Drawing.Size(40, 8));
			this.panel1.Name = "panel1";
			this.gridBagLayout.SetPreferredSize(this.panel1, new System.Drawing.Size(40, 8));
			this.panel1.Size = new System.Drawing.Size(45, 8);
			this.panel1.TabIndex = 4;
			// 
			// trvContainers
			// 
			this.trvContainers.AllowMultiSelection = true;
			this.trvContainers.BackColor = System.Drawing.SystemColors.Window;
			this.trvContainers.CheckedPaths = new uint[0];
			this.gridBagLayout.SetConstraints(this.trvContainers, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0,2,5,1,0,0,Syncfusion.Windows.Forms.Tools.AnchorTypes.None,Syncfusion.Windows.Forms.Tools.FillType.Horizontal,new Syncfusion.Windows.Forms.Tools.Insets(0,0,0,5),0,0,false));
			this.trvContainers.Filter = ((Caltavex.Common.Domain.DirectoryObject.ObjectType)(((((Caltavex.Common.Domain.DirectoryObject.ObjectType.Domain | Caltavex.Common.Domain.DirectoryObject.ObjectType.Configuration)
						| Caltavex.Common.Domain.DirectoryObject.ObjectType.DomainPartition)
						| Caltavex.Common.Domain.DirectoryObject.ObjectType.OU)
						| Caltavex.Common.Domain.DirectoryObject.ObjectType.Container)));
			this.trvContainers.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(19)), ((System.Byte)(19)), ((System.Byte)(19)));
			this.trvContainers.Location = new System.Drawing.Point(15, 39);
			this.trvContainers.Name = "trvContainers";
			this.trvContainers.OrganizationName = "My Company";
			this.trvContainers.ShouldFilter = true;
			this.trvContainers.ShowCheckBox = false;
			this.trvContainers.ShowOnlyNotInDomain = false;
			this.trvContainers.Size = new System.Drawing.Size(330, 392);
			this.trvContainers.TabIndex = 0;
			// 
			// _hlpPictureBox
			// 
			this.gridBagLayout.SetConstraints(this._hlpPictureBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0,3,1,1,0,0,Syncfusion.Windows.Forms.Tools.AnchorTypes.Top | Syncfusion.Windows.Forms.Tools.AnchorTypes.Right,Syncfusion.Windows.Forms.Tools.FillType.None,new Syncfusion.Windows.Forms.Tools.Insets(0,0,20,0),0,0,false));
			this._hlpPictureBox.Disable = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Disable")));
			this._hlpPictureBox.Location = new System.Drawing.Point(15, 436);
			this._hlpPictureBox.MouseOver = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.MouseOver")));
			this._hlpPictureBox.Name = "_hlpPictureBox";
			this._hlpPictureBox.Normal = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Normal")));
			this._hlpPictureBox.Pressed = false;
			this._hlpPictureBox.Selected = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Selected")));
			this._hlpPictureBox.Size = new System.Drawing.Size(26, 26);
			this._hlpPictureBox.TabIndex = 6;
			this._hlpPictureBox.TabStop = false;
			// 
			// DomainPartitionPropertiesDialog
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(410, 470);
			this.Controls.Add(this._hlpPictureBox);
			this.Controls.Add(this.trvContainers);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lblDomainPartitionName);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.txtDomainPartitionName);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(368, 246);
			this.Name = "DomainPartitionPropertiesDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DomainPartitionPropertiesDialog";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.DomainPartitionPropertiesDialog_Closing);
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtDomainPartitionName)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		private System.ComponentModel.IContainer components;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblDomainPartitionName;
		private Xceed.Editors.WinTextBox txtDomainPartitionName;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnOK;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnCancel;
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// The designer turns checkboxes off; Init turns them on and hides parent-child
		/// relationships for this dialog.
		/// </summary>
		private Caltavex.Protector.Admin.UI.Controls.Domain.DomainTree trvContainers;
		private Caltavex.UI.Common.Controls.Basic.HelpButton _hlpPictureBox;
		/// <summary>
		/// Set in the constructor and read only by the Closing handler to enable the duplicate-name
		/// check.
		/// </summary>
		private bool _newDomainPartition;
	}
}
