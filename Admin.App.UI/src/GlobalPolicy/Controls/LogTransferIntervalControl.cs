/*
 * A user control for choosing whether logs are sent at once or at an interval given as a count and
 * a unit (minutes, hours or days). The chosen interval lives in a TimeSpan field. Assigning
 * LogTransferInterval writes it into the up-down box and unit combo. Edits in either of those
 * rebuild the TimeSpan and raise IntervalChanged. Localize replaces the unit items and then
 * reapplies the stored interval. The static GetLocalizedGlobalDescription uses the same unit
 * choice to build a display string without needing an instance.
 */
using System; // System.TimeSpan
using System.ComponentModel; // Component, IContainer

using System.Drawing; // Size

using System.Resources; // ResourceManager

using System.Windows.Forms; // Not Namespace Specific
using Caltavex.UI.Common.Controls.Layout; // All
using Caltavex.Utils.Resources; // LocalizationUtils
using Syncfusion.Windows.Forms.Tools;
using Xceed.Editors; // ComboBox, ComboBoxItem

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls {
	public class LogTransferIntervalControl : UserControl, IProvideLayoutInformation {
		/// <summary>
		/// Padding in pixels added by SetDropDownSize_ to the item rows, so the drop-down list
		/// shows every unit without scrolling.
		/// </summary>
		private const int EXTRA_HEIGHT_ = 5;

		/// <summary>
		/// Defaults to one hour. The constructor does not push this value into the child controls;
		/// that only happens when LogTransferInterval is assigned.
		/// </summary>
		private TimeSpan logTransferInterval_ = new TimeSpan(1, 0, 0);

		/// <summary>
		/// The three unit items are matched by their first value in TransferIntervalChanged_ to
		/// tell which unit is selected. LocalizeComboBox_ replaces them, so these fields must
		/// always point at the items currently in the combo.
		/// </summary>
		private ComboBoxItem logIntervalMinutes_;
		private ComboBoxItem logIntervalHours_;
		private ComboBoxItem logIntervalDays_;

		#region Events

		public event EventHandler CheckedChanged;

		public event EventHandler IntervalChanged;

		#endregion


		#region Constructor

		public LogTransferIntervalControl() {
			InitializeComponent();

			// autosize the combobox
			comboBoxTransferIntervalUnits_.AutoSize = true;

			// fill the time units in the combo box
			FillComboBox_();

			// hook to events
			radioSendLogsImmediately_.CheckedChanged += radioSendLogsImmediately_CheckedChanged_;

			// Both inputs share one handler, so a change in either one recomputes the whole
			// interval from the current count and unit together.
			comboBoxTransferIntervalUnits_.SelectedItemChanged += TransferIntervalChanged_;
			upDownTrasferIntervalValue_.OnValueChange += TransferIntervalChanged_;
		}

		#endregion
		#region Public methods

		public void Localize(ResourceManager resourceManager) {
			radioSendLogsEvery_.Text =
				LocalizationUtils.GetString(resourceManager, Strings.RB_SEND_LOGS_EVERY);

			radioSendLogsImmediately_.Text =
				LocalizationUtils.GetString(resourceManager, Strings.RB_SEND_LOGS_IMMEDIATELY);

			LocalizeComboBox_(resourceManager);
		}

		/// <summary>
		/// Returns the "immediately" text, or the "every" text followed by the count and the unit
		/// name.
		/// </summary>
		public static string GetLocalizedGlobalDescription(ResourceManager resourceManager, bool sendLogsImmediately, TimeSpan logTransferInterval) {
			if(sendLogsImmediately)
				return LocalizationUtils.GetString(resourceManager, Strings.RB_SEND_LOGS_IMMEDIATELY);

			// Picks the smallest unit with a nonzero part and expresses the whole interval in it;
			// seconds are not counted. For example, 1 day 2 hours 30 minutes takes the minutes
			// branch: 30 + 60 * (2 + 24 * 1) = 1590 minutes. 2 hours with no minutes gives "2"
			// hours, and TimeSpan.Zero falls through to 0 days.
			long value;
			string units;

			// get the resource string of the correct unit
			if(logTransferInterval.Minutes != 0) {
				units = Strings.TIME_UNITS_MINUTES;
				value = logTransferInterval.Minutes +
					(60 * (logTransferInterval.Hours +
					24 * logTransferInterval.Days));
			}
			else if(logTransferInterval.Hours != 0) {
				units = Strings.TIME_UNITS_HOURS;
				value = logTransferInterval.Hours + 24 * logTransferInterval.Days;
			}
			else {
				units = Strings.TIME_UNITS_DAYS;
				value = logTransferInterval.Days;
			}

			// create a localized string like "send logs every 2 hours" or "send logs every 3 days"
			return LocalizationUtils.GetString(resourceManager, Strings.RB_SEND_LOGS_EVERY) + " " +
				value + " " + LocalizationUtils.GetString(resourceManager, units);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Reports the size computed by the grid-bag layout of the child controls rather than a
		/// stored value; it has no setter.
		/// </summary>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Size MinimumSize {
			get {
				return gblMain_.MinimumLayoutSize();
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Size PreferredSize {
			get {
				return gblMain_.PreferredLayoutSize();
			}
		}

		public bool SendLogsImmediately {
			get {
				return radioSendLogsImmediately_.Checked;
			}
			set {
				// Sets both radio buttons explicitly instead of relying on grouping, so the pair
				// stays consistent when the value is assigned from code.
				radioSendLogsImmediately_.Checked = value;
				radioSendLogsEvery_.Checked = !value;

				// Repeats the enabling done in radioSendLogsImmediately_CheckedChanged_, because
				// no CheckedChanged event fires if the value is unchanged.
				upDownTrasferIntervalValue_.Enabled = radioSendLogsEvery_.Checked;
				comboBoxTransferIntervalUnits_.Enabled = radioSendLogsEvery_.Checked;
			}
		}

		public TimeSpan LogTransferInterval {
			get {
				return logTransferInterval_;
			}
			set {
				// The handlers are detached next because setting SelectedItem before Value would
				// run TransferIntervalChanged_ with the new unit but the old count. That would
				// overwrite logTransferInterval_ and raise IntervalChanged for a value nobody
				// entered.
				logTransferInterval_ = value;

				// unhook events while updating
				comboBoxTransferIntervalUnits_.SelectedItemChanged -= TransferIntervalChanged_;
				upDownTrasferIntervalValue_.OnValueChange -= TransferIntervalChanged_;

				// Uses the same unit choice as GetLocalizedGlobalDescription. For example, 90
				// minutes has Hours = 1 and Minutes = 30, so it selects minutes and shows 30 + 60
				// * 1 = 90.
				if(logTransferInterval_.Minutes != 0) {
					comboBoxTransferIntervalUnits_.SelectedItem = logIntervalMinutes_;
					upDownTrasferIntervalValue_.Value = logTransferInterval_.Minutes +
						(60 * (logTransferInterval_.Hours +
						24 * logTransferInterval_.Days));
				}
				else if(logTransferInterval_.Hours != 0) {
					comboBoxTransferIntervalUnits_.SelectedItem = logIntervalHours_;
					upDownTrasferIntervalValue_.Value = logTransferInterval_.Hours + 24 * logTransferInterval_.Days;
				}
				else {
					comboBoxTransferIntervalUnits_.SelectedItem = logIntervalDays_;
					upDownTrasferIntervalValue_.Value = logTransferInterval_.Days;
				}

				// re-hook events after updating
				comboBoxTransferIntervalUnits_.SelectedItemChanged += TransferIntervalChanged_;
				upDownTrasferIntervalValue_.OnValueChange += TransferIntervalChanged_;
			}
		}

		#endregion
		#region Private methods

		/// <summary>
		/// The height is the item count times the item height plus EXTRA_HEIGHT_; for three items
		/// of height h it is 3h + 5. The width is the combo plus its drop-down button.
		/// </summary>
		private static void SetDropDownSize_(LayoutComboBox comboBox, WinButton dropDownButton) {
			Size newSize = new Size();

			newSize.Height = (comboBox.Items.Count * comboBox.ItemHeight) + EXTRA_HEIGHT_;
			newSize.Width = comboBox.Width + dropDownButton.Width;

			comboBox.DropDownControl.Size = newSize;
		}

		/// <summary>
		/// Only the "immediately" button is hooked. The two radio buttons toggle together, so its
		/// event covers both, and the state of the other button decides whether the interval inputs
		/// are enabled.
		/// </summary>
		private void radioSendLogsImmediately_CheckedChanged_(object sender, EventArgs e) {
			upDownTrasferIntervalValue_.Enabled = radioSendLogsEvery_.Checked;
			comboBoxTransferIntervalUnits_.Enabled = radioSendLogsEvery_.Checked;

			if(CheckedChanged != null) {
				CheckedChanged(this, e);
			}
		}

		/// <summary>
		/// The designer limits the up-down box to 1..9999999, so the cast to int fits. The handler
		/// returns early when no item is selected or the item carries no value.
		/// </summary>
		private void TransferIntervalChanged_(object sender, EventArgs e) {
			int value = (int)upDownTrasferIntervalValue_.Value;

			if(comboBoxTransferIntervalUnits_.SelectedItem == null ||
				comboBoxTransferIntervalUnits_.SelectedItem.ValueCount == 0) {
				return;
			}

			// update the representation object
			if(comboBoxTransferIntervalUnits_.SelectedItem.Values[0] == logIntervalDays_.Values[0]) {
				logTransferInterval_ = new TimeSpan(value, 0, 0, 0);
			}
			else if(comboBoxTransferIntervalUnits_.SelectedItem.Values[0] == logIntervalHours_.Values[0]) {
				logTransferInterval_ = new TimeSpan(0, value, 0, 0);
			}
			else {
				logTransferInterval_ = new TimeSpan(0, 0, value, 0);
			}

			if(IntervalChanged != null) {
				IntervalChanged(this, e);
			}
		}

		/// <summary>
		/// Adds placeholder unit names so the combo is usable before Localize runs;
		/// LocalizeComboBox_ discards these items.
		/// </summary>
		private void FillComboBox_() {
			logIntervalMinutes_ = new ComboBoxItem("minutes");
			comboBoxTransferIntervalUnits_.Items.Add(logIntervalMinutes_);
			logIntervalHours_ = new ComboBoxItem("hours");
			comboBoxTransferIntervalUnits_.Items.Add(logIntervalHours_);
			logIntervalDays_ = new ComboBoxItem("days");
			comboBoxTransferIntervalUnits_.Items.Add(logIntervalDays_);

			SetDropDownSize_(comboBoxTransferIntervalUnits_, comboBoxTransferIntervalUnitsButton_);
		}

		/// <summary>
		/// Clears the combo and creates new item objects, which makes the previous SelectedItem and
		/// the old field references stale. The self-assignment at the end reselects the matching
		/// new item and restores the count, with the change handlers detached.
		/// </summary>
		private void LocalizeComboBox_(ResourceManager resourceManager) {
			comboBoxTransferIntervalUnits_.Items.Clear();

			string units_minuts = LocalizationUtils.GetString(resourceManager, Strings.TIME_UNITS_MINUTES);
			logIntervalMinutes_ = new ComboBoxItem(units_minuts);
			comboBoxTransferIntervalUnits_.Items.Add(logIntervalMinutes_);

			string units_hours = LocalizationUtils.GetString(resourceManager, Strings.TIME_UNITS_HOURS);
			logIntervalHours_ = new ComboBoxItem(units_hours);
			comboBoxTransferIntervalUnits_.Items.Add(logIntervalHours_);

			string units_days = LocalizationUtils.GetString(resourceManager, Strings.TIME_UNITS_DAYS);
			logIntervalDays_ = new ComboBoxItem(units_days);
			comboBoxTransferIntervalUnits_.Items.Add(logIntervalDays_);

			SetDropDownSize_(comboBoxTransferIntervalUnits_, comboBoxTransferIntervalUnitsButton_);

			// required to update according to restored values, after culture change (by export or import)
			LogTransferInterval = LogTransferInterval;
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gblMain_;
		private LayoutRadioButton radioSendLogsEvery_;
		private LayoutUpDownBox upDownTrasferIntervalValue_;
		private LayoutComboBox comboBoxTransferIntervalUnits_;
		private WinButton comboBoxTransferIntervalUnitsButton_;
		private LayoutRadioButton radioSendLogsImmediately_;
		private LayoutPanel horizPanel_;
		private LayoutPanel vertPanel_;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.gblMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.radioSendLogsEvery_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.upDownTrasferIntervalValue_ = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
			this.comboBoxTransferIntervalUnits_ = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
			this.comboBoxTransferIntervalUnitsButton_ = new Xceed.Editors.WinButton();
			this.radioSendLogsImmediately_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.horizPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.vertPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.gblMain_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxTransferIntervalUnits_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxTransferIntervalUnits_.DropDownControl)).BeginInit();
			this.comboBoxTransferIntervalUnits_.SuspendLayout();
			this.SuspendLayout();
			// 
			// gblMain_
			// 
			this.gblMain_.ContainerControl = this;

			this.radioSendLogsEvery_.AutoSize = true;
			this.gblMain_.SetConstraints(this.radioSendLogsEvery_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 5, 0), 0, 0, false));
			this.radioSendLogsEvery_.Location = new System.Drawing.Point(0, 6);
			((Syncfusion.Windows.Forms.Tools.LayoutManager)this.gblMain_).SetMinimumSize(this.radioSendLogsEvery_, new System.Drawing.Size(149, 17));
			this.radioSendLogsEvery_.Name = "_radioSendLogsEvery";
			((Syncfusion.Windows.Forms.Tools.LayoutManager)this.gblMain_).SetPreferredSize(this.radioSendLogsEvery_, new System.Drawing.Size(149, 17));
			this.radioSendLogsEvery_.Size = new System.Drawing.Size(149, 17);
			this.radioSendLogsEvery_.TabIndex = 8;
			this.radioSendLogsEvery_.TabStop = true;
			this.radioSendLogsEvery_.Text = "_radioSendLogsEvery";
			this.radioSendLogsEvery_.UseVisualStyleBackColor = true;
			// 
			// upDownTrasferIntervalValue_
			// 
			this.upDownTrasferIntervalValue_.BackColor = System.Drawing.Color.White;
			this.gblMain_.SetConstraints(this.upDownTrasferIntervalValue_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 5, 0), 0, 0, false));
			this.upDownTrasferIntervalValue_.EnableUnlimited = false;
			this.upDownTrasferIntervalValue_.Location = new System.Drawing.Point(154, 5);
			this.upDownTrasferIntervalValue_.Max = ((long)(9999999));
			this.upDownTrasferIntervalValue_.Min = 1;
			this.upDownTrasferIntervalValue_.Name = "_upDownTrasferIntervalValue";
			this.upDownTrasferIntervalValue_.Size = new System.Drawing.Size(81, 20);
			this.upDownTrasferIntervalValue_.TabIndex = 9;
			this.upDownTrasferIntervalValue_.UnlimitedText = "unlimited";
			this.upDownTrasferIntervalValue_.Value = ((long)(1));
			// 
			// comboBoxTransferIntervalUnits_
			// 
			this.comboBoxTransferIntervalUnits_.AllowFreeText = false;
			this.comboBoxTransferIntervalUnits_.AutosizeColumn = 0;
			this.comboBoxTransferIntervalUnits_.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Column1", typeof(string), 100, -1, Xceed.Editors.ColumnSortDirection.None, true)});

			this.gblMain_.SetConstraints(this.comboBoxTransferIntervalUnits_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
			this.comboBoxTransferIntervalUnits_.Controls.Add(this.comboBoxTransferIntervalUnitsButton_);
			this.comboBoxTransferIntervalUnits_.DropDownButton = this.comboBoxTransferIntervalUnitsButton_;
			this.comboBoxTransferIntervalUnits_.DropDownControl.TabIndex = 0;
			this.comboBoxTransferIntervalUnits_.DropDownResizable = false;
			this.comboBoxTransferIntervalUnits_.Font = global::Caltavex.Utils.Resources.LocalizationUtils.NormalFont;
			this.comboBoxTransferIntervalUnits_.Location = new System.Drawing.Point(240, 5);
			this.comboBoxTransferIntervalUnits_.Name = "_comboBoxTransferIntervalUnits";
			this.comboBoxTransferIntervalUnits_.Size = new System.Drawing.Size(74, 20);
			this.comboBoxTransferIntervalUnits_.TabIndex = 10;
			this.comboBoxTransferIntervalUnits_.TextBoxArea.HideCaret = true;
			this.comboBoxTransferIntervalUnits_.TextBoxArea.Name = "";
			this.comboBoxTransferIntervalUnits_.TextBoxArea.ReadOnly = true;
			this.comboBoxTransferIntervalUnits_.TextBoxArea.TabIndex = 0;
			this.comboBoxTransferIntervalUnits_.UIStyle = Xceed.UI.UIStyle.Office2007;
            
			// 
			// comboBoxTransferIntervalUnitsButton_
			// 
			this.comboBoxTransferIntervalUnitsButton_.BackColor = System.Drawing.SystemColors.Control;
			this.comboBoxTransferIntervalUnitsButton_.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Office2007, Xceed.Editors.ButtonImageType.ResizableDropDownButton);
			this.comboBoxTransferIntervalUnitsButton_.CanSelect = false;
			this.comboBoxTransferIntervalUnitsButton_.CausesValidation = false;
			this.comboBoxTransferIntervalUnitsButton_.Dock = System.Windows.Forms.DockStyle.Right;
			this.comboBoxTransferIntervalUnitsButton_.ForeColor = System.Drawing.SystemColors.ControlText;
			this.comboBoxTransferIntervalUnitsButton_.Location = new System.Drawing.Point(56, 0);
			this.comboBoxTransferIntervalUnitsButton_.Name = "_comboBoxTransferIntervalUnitsButton";
			this.comboBoxTransferIntervalUnitsButton_.Size = new System.Drawing.Size(16, 18);
			this.comboBoxTransferIntervalUnitsButton_.TabIndex = 1;
			// 
			// radioSendLogsImmediately_
			// 
			this.radioSendLogsImmediately_.AutoSize = true;
			this.gblMain_.SetConstraints(this.radioSendLogsImmediately_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.radioSendLogsImmediately_.Location = new System.Drawing.Point(0, 25);
			((Syncfusion.Windows.Forms.Tools.LayoutManager)this.gblMain_).SetMinimumSize(this.radioSendLogsImmediately_, new System.Drawing.Size(182, 25));
			this.radioSendLogsImmediately_.Name = "_radioSendLogsImmediately";
			((Syncfusion.Windows.Forms.Tools.LayoutManager)this.gblMain_).SetPreferredSize(this.radioSendLogsImmediately_, new System.Drawing.Size(182, 25));
			this.radioSendLogsImmediately_.Size = new System.Drawing.Size(182, 25);
			this.radioSendLogsImmediately_.TabIndex = 11;
			this.radioSendLogsImmediately_.TabStop = true;
			this.radioSendLogsImmediately_.Text = "_radioSendLogsImmediately";
			this.radioSendLogsImmediately_.UseVisualStyleBackColor = true;
			// 
			// horizPanel_
			// 
			this.gblMain_.SetConstraints(this.horizPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 2, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.horizPanel_.Location = new System.Drawing.Point(342, 20);
			this.horizPanel_.Name = "_horizPanel";
			this.horizPanel_.PreferredSize = new System.Drawing.Size(10, 10);
			this.horizPanel_.Size = new System.Drawing.Size(10, 10);
			this.horizPanel_.TabIndex = 12;
			// 
			// vertPanel_
			// 
			this.gblMain_.SetConstraints(this.vertPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.South, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.vertPanel_.Location = new System.Drawing.Point(0, 0);
			this.vertPanel_.Name = "_vertPanel";
			this.vertPanel_.PreferredSize = new System.Drawing.Size(0, 0);
			this.vertPanel_.Size = new System.Drawing.Size(0, 0);
			this.vertPanel_.TabIndex = 13;
			// 
			// LogTransferIntervalControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.vertPanel_);
			this.Controls.Add(this.horizPanel_);
			this.Controls.Add(this.radioSendLogsEvery_);
			this.Controls.Add(this.upDownTrasferIntervalValue_);
			this.Controls.Add(this.comboBoxTransferIntervalUnits_);
			this.Controls.Add(this.radioSendLogsImmediately_);
			this.Name = "LogTransferIntervalControl";
			this.Size = new System.Drawing.Size(380, 50);
			((System.ComponentModel.ISupportInitialize)(this.gblMain_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxTransferIntervalUnits_.DropDownControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxTransferIntervalUnits_)).EndInit();
			this.comboBoxTransferIntervalUnits_.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Strings

		/// <summary>
		/// Resource keys resolved through LocalizationUtils. The three unit keys are shared by the
		/// combo items and by GetLocalizedGlobalDescription.
		/// </summary>
		private abstract class Strings {
			public const string RB_SEND_LOGS_EVERY = "SettingPolicyEditorForm_Tabs_GeneralTab_rbSendLogsEvery";
			public const string RB_SEND_LOGS_IMMEDIATELY = "SettingPolicyEditorForm_Tabs_GeneralTab_rbSendLogsImmediately";

			public const string TIME_UNITS_MINUTES = "TimeUnits_Minutes";
			public const string TIME_UNITS_HOURS = "TimeUnits_Hours";
			public const string TIME_UNITS_DAYS = "TimeUnits_Days";
		}

		#endregion
	}
}
