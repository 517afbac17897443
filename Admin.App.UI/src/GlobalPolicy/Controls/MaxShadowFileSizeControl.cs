/*
 * Edits a size limit as a number plus a KB or MB unit, laid out in one grid-bag row as a label, an
 * up-down box and a unit combo box, and raises FileSizeChanged when the user changes either
 * editor. The fields fileSize_ and fileSizeUnits_ are written both by the public property setters
 * and by the shared change handler; the setters update the editors without raising the event.
 * Localize rebuilds the combo items with resource strings and reselects the stored unit. The
 * static GetLocalizedGlobalDescription builds the same kind of text from a size and unit without
 * needing an instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using Caltavex.UI.Common.Controls.Layout;
using static Caltavex.Common.Policy.SettingsPolicyProperties;

using Xceed.Editors;



namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls
{
	public class MaxShadowFileSizeControl : UserControl, Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation
	{
		/// <summary>
		/// Pixels added below the item rows when SetDropDownSize_ sizes the drop-down.
		/// </summary>
		private const int EXTRA_HEIGHT_ = 5;
		/// <summary>
		/// Resource keys passed to LocalizationUtils.GetString, not display text.
		/// </summary>
		private abstract class Strings
		{
			public const string MAX_SHADOW_SIZE_DESC = "SettingPolicyEditorForm_Tabs_GeneralTab_MaxShadowSizeDescription";
			public const string FILE_SIZE_KB = "FileSize_KB";
			public const string FILE_SIZE_MB = "FileSize_MB";
		}
		/// <summary>
		/// The current combo items; FileSizeUnits selects them and FileSizeChanged_ compares
		/// against the KB item, so they must be replaced whenever the combo's items are rebuilt.
		/// </summary>
		private ComboBoxItem maxFileSizeKB_;
		private ComboBoxItem maxFileSizeMB_;
		/// <summary>
		/// Mirrors the up-down value; written by the FileSize setter and by FileSizeChanged_.
		/// </summary>
		private long fileSize_;
		private SizeUnit fileSizeUnits_ = SizeUnit.SIZE_UNIT_KB;
		/// <summary>
		/// Backing delegate for the custom FileSizeChanged accessors; null while nobody subscribes.
		/// </summary>
		private EventHandler fileSizeChanged_;
		private System.ComponentModel.IContainer components;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gblMain_;
		private LayoutComboBox comboFileSizeUnits_;
		private WinButton comboFileSizeUnitsButton_;
		private LayoutUpDownBox upDownFileSizeValue_;
		private LayoutLabel lblMaxShadowedFileDesc_;
		private LayoutPanel layoutPanel1;

		public MaxShadowFileSizeControl()
		{
			InitializeComponent();
			// Items are added before the handlers are attached, so the initial fill raises no
			// FileSizeChanged.
			FillComboBox_();

			this.upDownFileSizeValue_.OnValueChange += new EventHandler(FileSizeChanged_);
			this.comboFileSizeUnits_.SelectedItemChanged += new EventHandler(FileSizeChanged_);
		}
		/// <summary>
		/// The combo is rebuilt first, so the stored unit is reselected among the localized items
		/// before the label text changes.
		/// </summary>
		public void Localize(System.Resources.ResourceManager resourceManager)
		{
			LocalizeComboBox_(resourceManager);
			lblMaxShadowedFileDesc_.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, MaxShadowFileSizeControl.Strings.MAX_SHADOW_SIZE_DESC);
		}
		/// <summary>
		/// Only KB and MB are supported; GB, TB and unknown units throw. The result is the
		/// description, the size and the unit name joined by spaces.
		/// </summary>
		static public string GetLocalizedGlobalDescription(System.Resources.ResourceManager resourceManager, long fileSize, SizeUnit fileSizeUnits)
		{
			string stringId;
			switch (fileSizeUnits)
			{
				case (SizeUnit.SIZE_UNIT_KB):
					stringId = Strings.FILE_SIZE_KB;
					break;
				case (SizeUnit.SIZE_UNIT_MB):
					stringId = Strings.FILE_SIZE_MB;
					break;
				case (SizeUnit.SIZE_UNIT_GB):
				case (SizeUnit.SIZE_UNIT_TB):
					throw new Exception("unsupported file size units");
				default:
					throw new Exception("unsupported file size units");
			}
			// For example, size 500 with KB gives the description text, a space, 500, a space, and
			// the localized KB text.
			return Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, MaxShadowFileSizeControl.Strings.MAX_SHADOW_SIZE_DESC) + " " + fileSize + " " + Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, stringId);
		}
		public long FileSize
		{
			get { return fileSize_; }
			set
			{
				fileSize_ = value;
				// The handler is detached while the editor is set, so assigning FileSize from code
				// never raises FileSizeChanged. A fresh delegate removes the attached one because
				// delegates compare by target and method.
				this.upDownFileSizeValue_.OnValueChange -= new EventHandler(FileSizeChanged_);
				this.upDownFileSizeValue_.Value = value;
				this.upDownFileSizeValue_.OnValueChange += new EventHandler(FileSizeChanged_);
			}
		}
		public SizeUnit FileSizeUnits
		{
			get { return fileSizeUnits_; }
			set
			{
				fileSizeUnits_ = value;
				// Detached for the same reason as in FileSize. Any unit other than KB, including
				// GB and TB, selects the MB item.
				comboFileSizeUnits_.SelectedItemChanged -= new EventHandler(FileSizeChanged_);
				if (SizeUnit.SIZE_UNIT_KB == value)
				{
					comboFileSizeUnits_.SelectedItem = maxFileSizeKB_;
				}
				else
				{
					comboFileSizeUnits_.SelectedItem = maxFileSizeMB_;
				}
				comboFileSizeUnits_.SelectedItemChanged += new EventHandler(FileSizeChanged_);
			}
		}
		/// <summary>
		/// Declared with new, so it hides Control.MinimumSize only when accessed through this type;
		/// a base-typed reference still gets the inherited property.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		public new Size MinimumSize
		{
			get
			{
				// Computed by the grid-bag layout from its child controls rather than stored.
				return this.gblMain_.MinimumLayoutSize();
			}
		}

		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.Browsable(true)]
		public new Size PreferredSize
		{
			get
			{
				// Like MinimumSize, this hides the base property and is derived from the layout.
				return this.gblMain_.PreferredLayoutSize();
			}
		}

		private static void SetDropDownSize_(LayoutComboBox comboBox, WinButton dropDownButton)
		{
			Size comboBoxDropDownSize = new Size();
			// One row per item plus a small margin, e.g. 2 items of height 16 give 2 * 16 + 5 =
			// 37. The width adds the button, e.g. 89 + 16 = 105.
			comboBoxDropDownSize.Height = (comboBox.Items.Count * comboBox.ItemHeight) + EXTRA_HEIGHT_;
			comboBoxDropDownSize.Width = comboBox.Width + dropDownButton.Width;
			comboBox.DropDownControl.Size = comboBoxDropDownSize;
		}
		private void FillComboBox_()
		{
			// Plain "KB" and "MB" texts are placeholders until Localize replaces these items with
			// resource strings.
			maxFileSizeKB_ = new ComboBoxItem(new Object[] { "KB" });
			comboFileSizeUnits_.Items.Add(maxFileSizeKB_);

			maxFileSizeMB_ = new ComboBoxItem(new Object[] { "MB" });
			comboFileSizeUnits_.Items.Add(maxFileSizeMB_);

			SetDropDownSize_(comboFileSizeUnits_, comboFileSizeUnitsButton_);
		}
		private void LocalizeComboBox_(System.Resources.ResourceManager resourceManager)
		{
			comboFileSizeUnits_.Items.Clear();
			String maxFileSizeKB = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, Strings.FILE_SIZE_KB);
			maxFileSizeKB_ = new ComboBoxItem(new Object[] { maxFileSizeKB });
			comboFileSizeUnits_.Items.Add(maxFileSizeKB_);
			String maxFileSizeMB = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceManager, Strings.FILE_SIZE_MB);
			maxFileSizeMB_ = new ComboBoxItem(new Object[] { maxFileSizeMB });
			comboFileSizeUnits_.Items.Add(maxFileSizeMB_);

			SetDropDownSize_(comboFileSizeUnits_, comboFileSizeUnitsButton_);

			// Items.Clear replaced the item objects; reassigning the stored unit reselects the
			// matching new item without raising FileSizeChanged.
			FileSizeUnits = FileSizeUnits;
		}

		private void FileSizeChanged_(object sender, EventArgs e)
		{
			// The value is stored before the selection check, so with no unit selected the size
			// still updates, but the units keep their last value and no event is raised.
			fileSize_ = upDownFileSizeValue_.Value;
			if ((this.comboFileSizeUnits_.SelectedItem == null) ||
				(this.comboFileSizeUnits_.SelectedItem.ValueCount == 0))
			{
				return;
			}

			// Any selection other than the KB item counts as MB.
			if ((this.comboFileSizeUnits_.SelectedItem.Values[0] == this.maxFileSizeKB_.Values[0]))
			{
				fileSizeUnits_ = Caltavex.Common.Policy.SettingsPolicyProperties.SizeUnit.SIZE_UNIT_KB;
			}
			else
			{
				fileSizeUnits_ = Caltavex.Common.Policy.SettingsPolicyProperties.SizeUnit.SIZE_UNIT_MB;
			}

			// With no subscribers nothing is raised; subscribers get this control as sender and
			// the editor's own EventArgs.
			if (fileSizeChanged_ != null)
			{
				fileSizeChanged_(this, e);
			}
		}


		/// <summary>
		/// Explicit accessors route subscriptions into fileSizeChanged_, which FileSizeChanged_
		/// invokes.
		/// </summary>
		public event EventHandler FileSizeChanged
		{
			add
			{
				fileSizeChanged_ += value;
			}
			remove
			{
				fileSizeChanged_ -= value;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// components owns gblMain_, which was created with it, so disposing it releases the
			// layout; child controls are disposed by the base class.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Grid-bag columns 0 to 3 hold the label, the up-down box with 5-pixel side insets, the
		/// unit combo, and a 1 by 1 spacer panel whose horizontal weight of 1 takes all extra width
		/// so the editors stay packed to the left. The up-down box accepts 1 to 9999999 and starts
		/// at 1; the combo has a read-only text area and no free text, so only its list items can
		/// be chosen.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gblMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.comboFileSizeUnits_ = new LayoutComboBox();
			this.comboFileSizeUnitsButton_ = new Xceed.Editors.WinButton();
			this.upDownFileSizeValue_ = new LayoutUpDownBox();
			this.lblMaxShadowedFileDesc_ = new LayoutLabel();
			this.layoutPanel1 = new LayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.gblMain_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboFileSizeUnits_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboFileSizeUnits_.DropDownControl)).BeginInit();
			this.comboFileSizeUnits_.SuspendLayout();
			this.SuspendLayout();
			// 
			// gblMain_
			// 
			this.gblMain_.ContainerControl = this;
			// 
			// comboFileSizeUnits_
			// 
			this.comboFileSizeUnits_.AllowFreeText = false;
			this.comboFileSizeUnits_.AutosizeColumn = 0;
			this.comboFileSizeUnits_.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
				new Xceed.Editors.ColumnInfo("Column1", typeof(string), 100, -1, Xceed.Editors.ColumnSortDirection.None, true)});
			this.gblMain_.SetConstraints(this.comboFileSizeUnits_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.comboFileSizeUnits_.Controls.Add(this.comboFileSizeUnitsButton_);
			this.comboFileSizeUnits_.DropDownButton = this.comboFileSizeUnitsButton_;
			this.comboFileSizeUnits_.DropDownControl.TabIndex = 0;
			this.comboFileSizeUnits_.DropDownResizable = false;
			this.comboFileSizeUnits_.Location = new System.Drawing.Point(212, 9);
			this.comboFileSizeUnits_.Name = "_comboFileSizeUnits";
			this.comboFileSizeUnits_.Size = new System.Drawing.Size(89, 20);
			this.comboFileSizeUnits_.TabIndex = 28;
			this.comboFileSizeUnits_.TextBoxArea.HideCaret = true;
			this.comboFileSizeUnits_.TextBoxArea.Name = "";
			this.comboFileSizeUnits_.TextBoxArea.ReadOnly = true;
			this.comboFileSizeUnits_.TextBoxArea.TabIndex = 0;
			this.comboFileSizeUnits_.UIStyle = Xceed.UI.UIStyle.System;
			// 
			// comboFileSizeUnitsButton_
			// 
			this.comboFileSizeUnitsButton_.BackColor = System.Drawing.SystemColors.Control;
			this.comboFileSizeUnitsButton_.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Combo, Xceed.Editors.ButtonImageType.ScrollDown);
			this.comboFileSizeUnitsButton_.CanSelect = false;
			this.comboFileSizeUnitsButton_.CausesValidation = false;
			this.comboFileSizeUnitsButton_.Dock = System.Windows.Forms.DockStyle.Right;
			this.comboFileSizeUnitsButton_.ForeColor = System.Drawing.SystemColors.ControlText;
			this.comboFileSizeUnitsButton_.Location = new System.Drawing.Point(71, 0);
			this.comboFileSizeUnitsButton_.Name = "_comboFileSizeUnitsButton";
			this.comboFileSizeUnitsButton_.Size = new System.Drawing.Size(16, 18);
			this.comboFileSizeUnitsButton_.TabIndex = 1;
			// 
			// upDownFileSizeValue_
			// 
			this.upDownFileSizeValue_.BackColor = System.Drawing.Color.White;
			this.gblMain_.SetConstraints(this.upDownFileSizeValue_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
			this.upDownFileSizeValue_.EnableUnlimited = false;
			this.upDownFileSizeValue_.Location = new System.Drawing.Point(140, 9);
			this.upDownFileSizeValue_.Max = ((long)(9999999));
			this.upDownFileSizeValue_.Min = ((long)(1));
			this.upDownFileSizeValue_.Name = "_upDownFileSizeValue";
			this.upDownFileSizeValue_.Size = new System.Drawing.Size(67, 20);
			this.upDownFileSizeValue_.TabIndex = 27;
			this.upDownFileSizeValue_.UnlimitedText = "unlimited";
			this.upDownFileSizeValue_.Value = ((long)(1));
			// 
			// lblMaxShadowedFileDesc_
			// 
			this.lblMaxShadowedFileDesc_.AutoSize = true;
			this.gblMain_.SetConstraints(this.lblMaxShadowedFileDesc_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.lblMaxShadowedFileDesc_.Location = new System.Drawing.Point(0, 12);
			this.lblMaxShadowedFileDesc_.Name = "_lblMaxShadowedFileDesc";
			this.lblMaxShadowedFileDesc_.Size = new System.Drawing.Size(135, 13);
			this.lblMaxShadowedFileDesc_.TabIndex = 26;
			this.lblMaxShadowedFileDesc_.Text = "_lblMaxShadowedFileDesc";
			// 
			// layoutPanel1
			// 
			this.gblMain_.SetConstraints(this.layoutPanel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.layoutPanel1.Location = new System.Drawing.Point(354, 18);
			this.layoutPanel1.Name = "layoutPanel1";
			this.layoutPanel1.PreferredSize = new System.Drawing.Size(1, 1);
			this.layoutPanel1.Size = new System.Drawing.Size(1, 1);
			this.layoutPanel1.TabIndex = 29;
			// 
			// MaxShadowFileSizeControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.layoutPanel1);
			this.Controls.Add(this.comboFileSizeUnits_);
			this.Controls.Add(this.upDownFileSizeValue_);
			this.Controls.Add(this.lblMaxShadowedFileDesc_);
			this.Name = "MaxShadowFileSizeControl";
			this.Size = new System.Drawing.Size(408, 38);
			((System.ComponentModel.ISupportInitialize)(this.gblMain_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboFileSizeUnits_.DropDownControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboFileSizeUnits_)).EndInit();
			this.comboFileSizeUnits_.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
