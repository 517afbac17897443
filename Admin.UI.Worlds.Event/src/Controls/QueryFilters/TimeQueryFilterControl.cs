/*
 * Edits a TimeFilter through a WinForms panel with two exclusive modes: a recent span given as a
 * count and a unit, or an absolute range with a start and an optional end, plus an optional daily
 * time-of-day window. The constructor builds the designer controls, and _Init then fixes the sizes
 * of the three nested grid-bag panels. Initialize checks its arguments, localizes texts and
 * creates the unit items, loads the filter into the controls, and only then attaches the change
 * handlers. From then on each handler writes its control's value straight into the shared _filter,
 * converting local times to UTC, and calls _FireStateChanged; the mode, checkbox and unit handlers
 * also call _EnableChildControls to disable inputs that do not apply. IsValid checks the range
 * order against the controls and leaves its message in _errorMessage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using Caltavex.UI.Common.Controls.XP;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Common.Events;
using Caltavex.Common.Queries;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.QueryFilters
{
    /// <summary>
    /// Holds no separate copy of the filter's values: the controls and _filter are kept in step
    /// only by the handlers attached in Initialize.
    /// </summary>
    public class TimeQueryFilterControl : BaseQueryFilterControl
    {
        /// <summary>
        /// These are resource keys looked up through LocalizationUtils. Each must match an entry in
        /// the supplied ResourceManager.
        /// </summary>
        private abstract class Strings
        {
            public const string TimeSelectorControl_radioRecent = "TimeSelectorControl_radioRecent";
            public const string TimeSelectorControl_chkRecentTime = "TimeSelectorControl_chkRecentTime";
            public const string TimeSelectorControl_lblAnd = "TimeSelectorControl_lblAnd";
            public const string TimeSelectorControl_radioRange = "TimeSelectorControl_radioRange";
            public const string TimeSelectorControl_lblAt = "TimeSelectorControl_lblAt";
            public const string TimeSelectorControl_chkRangeTo = "TimeSelectorControl_chkRangeTo";
            public const string TimeSelectorControl_lblAt1 = "TimeSelectorControl_lblAt1";
            public const string TimeSelectorControl_DatePicker_Today = "TimeSelectorControl_DatePicker_Today";
            public const string TimeSelectorControl_DatePicker_None = "TimeSelectorControl_DatePicker_None";
            /// <summary>
            /// Only IsValid uses this key, for the message shown when the range start falls after
            /// its end.
            /// </summary>
            public const string TimeSelectorControl_InvalidDateRange = "TimeSelectorControl_InvalidDateRange";
        }

        private XpRadioButton radioRecent;
        private XpRadioButton radioRange;
        private System.Windows.Forms.Panel pnlPlaceholderRange;
        private System.Windows.Forms.Panel pnlTopPlaceholder;
        private System.Windows.Forms.Panel pnlBottomPlaceHolder;
        private System.Windows.Forms.Panel pnlSeparator;
        private System.Windows.Forms.Panel panelRecent;
        private System.Windows.Forms.Panel panelRange;
        private System.Windows.Forms.Panel panelBetween;
        private System.Windows.Forms.Panel pnlPlaceholderRecent;
        private System.Windows.Forms.Panel pnlPlaceholderBetween;
        private Xceed.Editors.WinButton dropDownButton2;
        private Xceed.Editors.WinButton winButton1;
        private Xceed.Editors.WinButton dropDownButton1;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutRecent;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutRange;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutBetween;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
        /// <summary>
        /// These four items are created in _Localize, not in InitializeComponent, so they stay null
        /// until Initialize runs. Each keeps its TimeFilter.Units value as an int in the combo's
        /// Tag column, which both the unit handler and _EnableChildControls read.
        /// </summary>
        private Xceed.Editors.ComboBoxItem _cbItemHour;
        private Xceed.Editors.ComboBoxItem _cbItemDay;
        private Xceed.Editors.ComboBoxItem _cbItemWeek;
        private Xceed.Editors.ComboBoxItem _cbItemMonth;
        private LayoutLabel lblAt;
        private LayoutLabel lblAt1;
        private LayoutLabel lblAnd;
        private LayoutCheckBox chkBetweenTime;
        private LayoutCheckBox chkRangeTo;
        /// <summary>
        /// Only the TimeOfDay of this control's value goes into the range start. The date comes
        /// from dpRangeFrom.
        /// </summary>
        private LayoutTimeControl timeRangeFrom;
        private LayoutTimeControl timeRangeTo;
        private LayoutTimeControl timeBetweenFrom;
        private LayoutTimeControl timeBetweenTo;
        /// <summary>
        /// Only the Date part of this picker's value is used. The handlers add the time of day from
        /// timeRangeFrom.
        /// </summary>
        private LayoutDatePicker dpRangeFrom;
        private LayoutDatePicker dpRangeTo;
        private LayoutComboBox cmbRecentUnits;
        private LayoutUpDownBox udRecentValue;
        /// <summary>
        /// Owns the four grid-bag layouts, which InitializeComponent creates with it, and is
        /// disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// InitializeComponent must come first because _Init reads the layouts and panels it
        /// creates. No change handlers are attached here, so the control writes nothing to a filter
        /// until Initialize supplies one.
        /// </summary>
        public TimeQueryFilterControl()
        {
            InitializeComponent();
            _Init();
        }

        /// <summary>
        /// Only the range order is ever rejected: Recent mode, an unchecked range end and the daily
        /// window always pass. The check reads the controls, not the filter, and joins each
        /// picker's date with its time control's time of day. A start of 15:14 against an end of
        /// 15:00 on the same day fails, while equal values pass. Every read overwrites
        /// _errorMessage.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // A disabled filter is always valid and clears any earlier message.
                bool bValid = false;

                if (!_filter.Enabled)
                {
                    _errorMessage = String.Empty;
                    bValid = true;
                }
                //check that time range fulfills "from<=to" (if ToCheck is checked)
                else if (radioRange.Checked &&
                    chkRangeTo.Checked &&
                    (dpRangeFrom.Value.Date + timeRangeFrom.Value.TimeOfDay) > (dpRangeTo.Value.Date + timeRangeTo.Value.TimeOfDay))
                {
                    _errorMessage = LocalizationUtils.GetString(_resourceManager, Strings.TimeSelectorControl_InvalidDateRange);
                    bValid = false;
                }
                else
                {
                    _errorMessage = String.Empty;
                    bValid = true;
                }

                return bValid;
            }
        }

        public override void Initialize(IQueryFilter filter, EventLocalizer eventLocalizer, ResourceManager resourceManager)
        {
            // All three arguments are checked before any field is assigned, so a call that throws
            // leaves the control's fields as they were.
            if (filter == null)
            {
                // Only a TimeFilter is accepted. Every handler casts _filter to TimeFilter without
                // checking.
                throw new ArgumentNullException("filter");
            }
            else if (!(filter is TimeFilter))
            {
                // A subclass of TimeFilter also passes the is check above.
                throw new ArgumentException("Wrong filter type");
            }

            if (eventLocalizer == null)
            {
                throw new ArgumentNullException("eventLocalizer");
            }

            if (resourceManager == null)
            {
                throw new ArgumentNullException("resourceManager");
            }

            // Every handler and IsValid read these fields; within this class they are assigned
            // only here.
            _filter = filter;
            _eventLocalizer = eventLocalizer;
            // _resourceManager must be set before _Localize, which reads this field rather than
            // its parameter when building the unit items.
            _resourceManager = resourceManager;

            _Localize(resourceManager);

            _LoadFilterValues();

            // Handlers are attached only after _LoadFilterValues, so filling the controls from the
            // filter neither writes back into it nor raises state-changed events. Attaching them
            // earlier would make each loaded value re-save itself.
            radioRecent.CheckedChanged += new EventHandler(radioRecent_CheckedChanged);
            radioRange.CheckedChanged += new EventHandler(radioRange_CheckedChanged);

            chkBetweenTime.CheckedChanged += new EventHandler(chkBetweenTime_CheckedChanged);
            udRecentValue.OnValueChange += new EventHandler(udRecentValue_OnValueChange);
            timeRangeFrom.OnValueChanged += new LayoutTimeControl.ValueChangedEventHandler(timeRangeFrom_OnValueChanged);
            dpRangeFrom.ValueChanged += new EventHandler(dpRangeFrom_ValueChanged);
            chkRangeTo.CheckedChanged += new EventHandler(chkRangeTo_CheckedChanged);
            dpRangeTo.ValueChanged += new EventHandler(dpRangeTo_ValueChanged);
            timeRangeTo.OnValueChanged += new LayoutTimeControl.ValueChangedEventHandler(timeRangeTo_OnValueChanged);
            timeBetweenFrom.OnValueChanged += new LayoutTimeControl.ValueChangedEventHandler(timeBetweenFrom_OnValueChanged);
            timeBetweenTo.OnValueChanged += new LayoutTimeControl.ValueChangedEventHandler(timeBetweenTo_OnValueChanged);
            cmbRecentUnits.SelectedItemChanged += new EventHandler(cmbRecentUnits_SelectedItemChanged);

            // Runs last because no handler fired while the values were loaded. This is the first
            // point at which the enabled states match the loaded mode and checkboxes.
            _EnableChildControls();
        }

        /// <summary>
        /// _Localize reads this and shrinks the control to it. For a layout minimum of 400 by 200
        /// with margins of 5 on every side, the result is 410 by 210.
        /// </summary>
        public override System.Drawing.Size MinimumSize
        {
            get
            {
                // The layout minimum plus the margins on both sides gives the control's minimum
                // size.
                int iWidth = gridBagLayout.MinimumLayoutSize().Width + gridBagLayout.HorzFarMargin + gridBagLayout.HorzNearMargin;
                int iHeight = gridBagLayout.MinimumLayoutSize().Height + gridBagLayout.TopMargin + gridBagLayout.BottomMargin;
                return new System.Drawing.Size(iWidth, iHeight);
            }
        }

        /// <summary>
        /// Same sum as MinimumSize, but taken from the layout's preferred size instead of its
        /// minimum.
        /// </summary>
        public override System.Drawing.Size PreferredSize
        {
            get
            {
                int iWidth = gridBagLayout.PreferredLayoutSize().Width + gridBagLayout.HorzFarMargin + gridBagLayout.HorzNearMargin;
                int iHeight = gridBagLayout.PreferredLayoutSize().Height + gridBagLayout.TopMargin + gridBagLayout.BottomMargin;
                return new System.Drawing.Size(iWidth, iHeight);
            }
        }

        /// <summary>
        /// components holds the grid-bag layouts. The child controls themselves are disposed by the
        /// base Control.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Places the outer grid cells: the top and bottom placeholders in rows 1 and 10, the two
        /// radio buttons in rows 2 and 3 beside the recent and range panels, the separator spanning
        /// row 5, and the daily window checkbox and panel in row 6. Each of the three panels gets
        /// its own grid-bag layout. _Init replaces the placeholder and panel sizes set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.pnlTopPlaceholder = new System.Windows.Forms.Panel();
            this.pnlBottomPlaceHolder = new System.Windows.Forms.Panel();
            this.radioRecent = new Caltavex.UI.Common.Controls.XP.XpRadioButton();
            this.radioRange = new Caltavex.UI.Common.Controls.XP.XpRadioButton();
            this.pnlSeparator = new System.Windows.Forms.Panel();
            this.chkBetweenTime = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this.panelRecent = new System.Windows.Forms.Panel();
            this.pnlPlaceholderRecent = new System.Windows.Forms.Panel();
            this.cmbRecentUnits = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.dropDownButton1 = new Xceed.Editors.WinButton();
            this.udRecentValue = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
            this.panelRange = new System.Windows.Forms.Panel();
            this.timeRangeFrom = new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl();
            this.dpRangeFrom = new Caltavex.UI.Common.Controls.Layout.LayoutDatePicker();
            this.dropDownButton2 = new Xceed.Editors.WinButton();
            this.lblAt = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.chkRangeTo = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this.dpRangeTo = new Caltavex.UI.Common.Controls.Layout.LayoutDatePicker();
            this.winButton1 = new Xceed.Editors.WinButton();
            this.lblAt1 = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.timeRangeTo = new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl();
            this.pnlPlaceholderRange = new System.Windows.Forms.Panel();
            this.panelBetween = new System.Windows.Forms.Panel();
            this.pnlPlaceholderBetween = new System.Windows.Forms.Panel();
            this.timeBetweenFrom = new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl();
            this.lblAnd = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.timeBetweenTo = new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl();
            this.gridBagLayoutRecent = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gridBagLayoutRange = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gridBagLayoutBetween = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
            this.panelRecent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbRecentUnits)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbRecentUnits.DropDownControl)).BeginInit();
            this.cmbRecentUnits.SuspendLayout();
            this.panelRange.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dpRangeFrom)).BeginInit();
            this.dpRangeFrom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dpRangeTo)).BeginInit();
            this.dpRangeTo.SuspendLayout();
            this.panelBetween.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutRecent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutRange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutBetween)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayout
            // 
            this.gridBagLayout.ContainerControl = this;
            // 
            // pnlTopPlaceholder
            // 
            this.gridBagLayout.SetConstraints(this.pnlTopPlaceholder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlTopPlaceholder.Location = new System.Drawing.Point(0, 0);
            this.gridBagLayout.SetMinimumSize(this.pnlTopPlaceholder, new System.Drawing.Size(0, 0));
            this.pnlTopPlaceholder.Name = "pnlTopPlaceholder";
            this.gridBagLayout.SetPreferredSize(this.pnlTopPlaceholder, new System.Drawing.Size(0, 0));
            this.pnlTopPlaceholder.Size = new System.Drawing.Size(131, 10);
            this.pnlTopPlaceholder.TabIndex = 1;
            // 
            // pnlBottomPlaceHolder
            // 
            this.gridBagLayout.SetConstraints(this.pnlBottomPlaceHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 10, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlBottomPlaceHolder.Location = new System.Drawing.Point(0, 209);
            this.gridBagLayout.SetMinimumSize(this.pnlBottomPlaceHolder, new System.Drawing.Size(0, 0));
            this.pnlBottomPlaceHolder.Name = "pnlBottomPlaceHolder";
            this.gridBagLayout.SetPreferredSize(this.pnlBottomPlaceHolder, new System.Drawing.Size(0, 0));
            this.pnlBottomPlaceHolder.Size = new System.Drawing.Size(131, 10);
            this.pnlBottomPlaceHolder.TabIndex = 24;
            // 
            // radioRecent
            // 
            this.radioRecent.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.radioRecent, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 10), 0, 0, false));
            this.radioRecent.Location = new System.Drawing.Point(0, 13);
            this.radioRecent.Name = "radioRecent";
            this.radioRecent.Size = new System.Drawing.Size(83, 17);
            this.radioRecent.TabIndex = 2;
            this.radioRecent.Text = "radioRecent";
            // 
            // radioRange
            // 
            this.radioRange.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.radioRange, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
            this.radioRange.Location = new System.Drawing.Point(0, 44);
            this.radioRange.Name = "radioRange";
            this.radioRange.Size = new System.Drawing.Size(80, 17);
            this.radioRange.TabIndex = 7;
            this.radioRange.Text = "radioRange";
            // 
            // pnlSeparator
            // 
            this.pnlSeparator.BackColor = System.Drawing.Color.Black;
            this.gridBagLayout.SetConstraints(this.pnlSeparator, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 9, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 20, 0, 20), 0, 0, false));
            this.pnlSeparator.Location = new System.Drawing.Point(0, 144);
            this.gridBagLayout.SetMinimumSize(this.pnlSeparator, new System.Drawing.Size(0, 1));
            this.pnlSeparator.Name = "pnlSeparator";
            this.gridBagLayout.SetPreferredSize(this.pnlSeparator, new System.Drawing.Size(0, 1));
            this.pnlSeparator.Size = new System.Drawing.Size(365, 1);
            this.pnlSeparator.TabIndex = 17;
            // 
            // chkBetweenTime
            // 
            this.chkBetweenTime.AutoSize = true;
            this.chkBetweenTime.Checked = false;
            this.chkBetweenTime.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.gridBagLayout.SetConstraints(this.chkBetweenTime, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 20), 0, 0, false));
            this.chkBetweenTime.HGap = 6;
            this.chkBetweenTime.Location = new System.Drawing.Point(0, 167);
            this.chkBetweenTime.Name = "chkBetweenTime";
            this.chkBetweenTime.PreferredSize = new System.Drawing.Size(121, 19);
            this.chkBetweenTime.Size = new System.Drawing.Size(121, 19);
            this.chkBetweenTime.TabIndex = 18;
            this.chkBetweenTime.Text = "chkBetweenTime";
            this.chkBetweenTime.UIStyle = Xceed.UI.UIStyle.System;
            // 
            // panelRecent
            // 
            this.gridBagLayout.SetConstraints(this.panelRecent, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.panelRecent.Controls.Add(this.pnlPlaceholderRecent);
            this.panelRecent.Controls.Add(this.cmbRecentUnits);
            this.panelRecent.Controls.Add(this.udRecentValue);
            this.panelRecent.Location = new System.Drawing.Point(131, 10);
            this.gridBagLayout.SetMinimumSize(this.panelRecent, new System.Drawing.Size(542, 24));
            this.panelRecent.Name = "panelRecent";
            this.gridBagLayout.SetPreferredSize(this.panelRecent, new System.Drawing.Size(542, 24));
            this.panelRecent.Size = new System.Drawing.Size(234, 24);
            this.panelRecent.TabIndex = 3;
            // 
            // pnlPlaceholderRecent
            // 
            this.gridBagLayoutRecent.SetConstraints(this.pnlPlaceholderRecent, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlPlaceholderRecent.Location = new System.Drawing.Point(174, 1);
            this.gridBagLayoutRecent.SetMinimumSize(this.pnlPlaceholderRecent, new System.Drawing.Size(363, 21));
            this.pnlPlaceholderRecent.Name = "pnlPlaceholderRecent";
            this.gridBagLayoutRecent.SetPreferredSize(this.pnlPlaceholderRecent, new System.Drawing.Size(363, 21));
            this.pnlPlaceholderRecent.Size = new System.Drawing.Size(60, 21);
            this.pnlPlaceholderRecent.TabIndex = 6;
            // 
            // cmbRecentUnits
            // 
            this.cmbRecentUnits.AllowFreeText = false;
            this.cmbRecentUnits.AutoSize = true;
            this.cmbRecentUnits.AutosizeColumn = 0;
            this.cmbRecentUnits.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
                new Xceed.Editors.ColumnInfo("Value", typeof(string), 98, -1, Xceed.Editors.ColumnSortDirection.None, true),
                new Xceed.Editors.ColumnInfo("Tag", typeof(int), 100, -1, Xceed.Editors.ColumnSortDirection.None, true)});
            this.gridBagLayoutRecent.SetConstraints(this.cmbRecentUnits, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.cmbRecentUnits.Controls.Add(this.dropDownButton1);
            this.cmbRecentUnits.DisplayFormat = "%Value%";
            this.cmbRecentUnits.DropDownButton = this.dropDownButton1;
            this.cmbRecentUnits.DropDownControl.TabIndex = 0;
            this.cmbRecentUnits.DropDownDirection = Xceed.Editors.DropDownDirection.Down;
            this.cmbRecentUnits.DropDownResizable = false;
            this.cmbRecentUnits.Location = new System.Drawing.Point(78, 1);
            this.cmbRecentUnits.Name = "cmbRecentUnits";
            this.cmbRecentUnits.Size = new System.Drawing.Size(96, 20);
            this.cmbRecentUnits.TabIndex = 5;
            this.cmbRecentUnits.TextBoxArea.BackColor = System.Drawing.SystemColors.Window;
            this.cmbRecentUnits.TextBoxArea.HideCaret = true;
            this.cmbRecentUnits.TextBoxArea.Name = "";
            this.cmbRecentUnits.TextBoxArea.ReadOnly = true;
            this.cmbRecentUnits.TextBoxArea.TabIndex = 0;
            this.cmbRecentUnits.UIStyle = Xceed.UI.UIStyle.System;
            // 
            // dropDownButton1
            // 
            this.dropDownButton1.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Combo, Xceed.Editors.ButtonImageType.ScrollDown);
            this.dropDownButton1.CanSelect = false;
            this.dropDownButton1.CausesValidation = false;
            this.dropDownButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton1.Location = new System.Drawing.Point(78, 0);
            this.dropDownButton1.Name = "dropDownButton1";
            this.dropDownButton1.Size = new System.Drawing.Size(16, 18);
            this.dropDownButton1.TabIndex = 1;
            // 
            // udRecentValue
            // 
            this.udRecentValue.AutoSize = true;
            this.udRecentValue.BackColor = System.Drawing.Color.White;
            this.gridBagLayoutRecent.SetConstraints(this.udRecentValue, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.udRecentValue.EnableUnlimited = false;
            this.udRecentValue.Location = new System.Drawing.Point(0, 2);
            this.udRecentValue.Max = 9999999L;
            this.udRecentValue.Min = 1L;
            this.udRecentValue.Name = "udRecentValue";
            this.udRecentValue.Size = new System.Drawing.Size(73, 19);
            this.udRecentValue.TabIndex = 4;
            this.udRecentValue.UnlimitedText = "unlimited";
            this.udRecentValue.Value = 1L;
            // 
            // panelRange
            // 
            this.gridBagLayout.SetConstraints(this.panelRange, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panelRange.Controls.Add(this.timeRangeFrom);
            this.panelRange.Controls.Add(this.dpRangeFrom);
            this.panelRange.Controls.Add(this.lblAt);
            this.panelRange.Controls.Add(this.chkRangeTo);
            this.panelRange.Controls.Add(this.dpRangeTo);
            this.panelRange.Controls.Add(this.lblAt1);
            this.panelRange.Controls.Add(this.timeRangeTo);
            this.panelRange.Controls.Add(this.pnlPlaceholderRange);
            this.panelRange.Location = new System.Drawing.Point(131, 44);
            this.gridBagLayout.SetMinimumSize(this.panelRange, new System.Drawing.Size(421, 80));
            this.panelRange.Name = "panelRange";
            this.gridBagLayout.SetPreferredSize(this.panelRange, new System.Drawing.Size(421, 80));
            this.panelRange.Size = new System.Drawing.Size(234, 80);
            this.panelRange.TabIndex = 8;
            // 
            // timeRangeFrom
            // 
            this.timeRangeFrom.AutoSize = true;
            this.timeRangeFrom.BackColor = System.Drawing.Color.White;
            this.gridBagLayoutRange.SetConstraints(this.timeRangeFrom, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.timeRangeFrom.Location = new System.Drawing.Point(125, 4);
            this.timeRangeFrom.Name = "timeRangeFrom";
            this.timeRangeFrom.ShowSeconds = false;
            this.timeRangeFrom.Size = new System.Drawing.Size(63, 19);
            this.timeRangeFrom.TabIndex = 11;
            this.timeRangeFrom.Value = new System.DateTime(2006, 1, 13, 15, 14, 16, 906);
            // 
            // dpRangeFrom
            // 
            this.dpRangeFrom.AutoSize = true;
            this.dpRangeFrom.BackColor = System.Drawing.Color.White;
            this.gridBagLayoutRange.SetConstraints(this.dpRangeFrom, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.dpRangeFrom.Controls.Add(this.dropDownButton2);
            this.dpRangeFrom.DisplayFormatSpecifier = "d";
            this.dpRangeFrom.DropDownButton = this.dropDownButton2;
            this.dpRangeFrom.DropDownControl.Controls.Add(this.dpRangeFrom.DropDownControl.MonthHeader.PreviousButton);
            this.dpRangeFrom.DropDownControl.Controls.Add(this.dpRangeFrom.DropDownControl.MonthHeader.NextButton);
            this.dpRangeFrom.DropDownControl.Controls.Add(this.dpRangeFrom.DropDownControl.MonthHeader.TitleButton);
            this.dpRangeFrom.DropDownControl.CurrentDate = new System.DateTime(2006, 1, 13, 0, 0, 0, 0);
            this.dpRangeFrom.DropDownControl.FirstMonth = new System.DateTime(2006, 1, 1, 0, 0, 0, 0);
            this.dpRangeFrom.DropDownControl.Margins = new Xceed.Editors.Margins(1, 1, 1, 17);
            this.dpRangeFrom.DropDownControl.MonthHeader.Height = 17;
            this.dpRangeFrom.DropDownControl.SelectedDate = new System.DateTime(2006, 1, 13, 0, 0, 0, 0);
            this.dpRangeFrom.DropDownControl.TabIndex = 0;
            this.dpRangeFrom.DropDownControl.WeekDaysHeader.DayNames = new string[] {
                "Mon",
                "Tue",
                "Wed",
                "Thu",
                "Fri",
                "Sat",
                "Sun"};
            this.dpRangeFrom.DropDownControl.WeekDaysHeader.FirstDayOfWeek = System.DayOfWeek.Sunday;
            this.dpRangeFrom.DropDownControl.WeekDaysHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.dpRangeFrom.EditFormatSpecifier = "d";
            this.dpRangeFrom.LimitWidth = true;
            this.dpRangeFrom.Location = new System.Drawing.Point(0, 4);
            this.dpRangeFrom.Name = "dpRangeFrom";
            this.dpRangeFrom.Size = new System.Drawing.Size(82, 19);
            this.dpRangeFrom.TabIndex = 9;
            this.dpRangeFrom.TextBoxArea.Name = "";
            this.dpRangeFrom.TextBoxArea.TabIndex = 0;
            this.dpRangeFrom.TextBoxArea.Validating += new System.ComponentModel.CancelEventHandler(this.dpRangeFrom_TextBoxArea_Validating);
            this.dpRangeFrom.UIStyle = Xceed.UI.UIStyle.System;
            this.dpRangeFrom.Value = new System.DateTime(2006, 1, 13, 0, 0, 0, 0);
            this.dpRangeFrom.Validating += new System.ComponentModel.CancelEventHandler(this.dpRangeFrom_TextBoxArea_Validating);
            // 
            // dropDownButton2
            // 
            this.dropDownButton2.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton2.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Combo, Xceed.Editors.ButtonImageType.ScrollDown);
            this.dropDownButton2.CanSelect = false;
            this.dropDownButton2.CausesValidation = false;
            this.dropDownButton2.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton2.Location = new System.Drawing.Point(64, 0);
            this.dropDownButton2.Name = "dropDownButton2";
            this.dropDownButton2.Size = new System.Drawing.Size(16, 17);
            this.dropDownButton2.TabIndex = 1;
            // 
            // lblAt
            // 
            this.lblAt.AutoSize = true;
            this.gridBagLayoutRange.SetConstraints(this.lblAt, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.lblAt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblAt.Location = new System.Drawing.Point(90, 7);
            this.lblAt.Name = "lblAt";
            this.lblAt.Size = new System.Drawing.Size(27, 13);
            this.lblAt.TabIndex = 10;
            this.lblAt.Text = "lblAt";
            this.lblAt.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // chkRangeTo
            // 
            this.chkRangeTo.AutoSize = true;
            this.chkRangeTo.Checked = false;
            this.chkRangeTo.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.gridBagLayoutRange.SetConstraints(this.chkRangeTo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 5), 0, 0, false));
            this.chkRangeTo.HGap = 6;
            this.chkRangeTo.Location = new System.Drawing.Point(0, 33);
            this.chkRangeTo.Name = "chkRangeTo";
            this.chkRangeTo.PreferredSize = new System.Drawing.Size(98, 19);
            this.chkRangeTo.Size = new System.Drawing.Size(98, 19);
            this.chkRangeTo.TabIndex = 12;
            this.chkRangeTo.Text = "chkRangeTo";
            this.chkRangeTo.UIStyle = Xceed.UI.UIStyle.System;
            // 
            // dpRangeTo
            // 
            this.dpRangeTo.AutoSize = true;
            this.dpRangeTo.BackColor = System.Drawing.Color.White;
            this.gridBagLayoutRange.SetConstraints(this.dpRangeTo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.dpRangeTo.Controls.Add(this.winButton1);
            this.dpRangeTo.DisplayFormatSpecifier = "d";
            this.dpRangeTo.DropDownButton = this.winButton1;
            this.dpRangeTo.DropDownControl.Controls.Add(this.dpRangeTo.DropDownControl.MonthHeader.PreviousButton);
            this.dpRangeTo.DropDownControl.Controls.Add(this.dpRangeTo.DropDownControl.MonthHeader.NextButton);
            this.dpRangeTo.DropDownControl.Controls.Add(this.dpRangeTo.DropDownControl.MonthHeader.TitleButton);
            this.dpRangeTo.DropDownControl.CurrentDate = new System.DateTime(2006, 1, 13, 0, 0, 0, 0);
            this.dpRangeTo.DropDownControl.FirstMonth = new System.DateTime(2006, 1, 1, 0, 0, 0, 0);
            this.dpRangeTo.DropDownControl.Margins = new Xceed.Editors.Margins(1, 1, 1, 17);
            this.dpRangeTo.DropDownControl.MonthHeader.Height = 17;
            this.dpRangeTo.DropDownControl.SelectedDate = new System.DateTime(2006, 1, 13, 0, 0, 0, 0);
            this.dpRangeTo.DropDownControl.TabIndex = 0;
            this.dpRangeTo.DropDownControl.WeekDaysHeader.DayNames = new string[] {
                "Mon",
                "Tue",
                "Wed",
                "Thu",
                "Fri",
                "Sat",
                "Sun"};
            this.dpRangeTo.DropDownControl.WeekDaysHeader.FirstDayOfWeek = System.DayOfWeek.Sunday;
            this.dpRangeTo.DropDownControl.WeekDaysHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.dpRangeTo.EditFormatSpecifier = "d";
            this.dpRangeTo.LimitWidth = true;
            this.dpRangeTo.Location = new System.Drawing.Point(0, 57);
            this.dpRangeTo.Name = "dpRangeTo";
            this.dpRangeTo.Size = new System.Drawing.Size(82, 19);
            this.dpRangeTo.TabIndex = 13;
            this.dpRangeTo.TextBoxArea.Name = "";
            this.dpRangeTo.TextBoxArea.TabIndex = 0;
            this.dpRangeTo.TextBoxArea.Validating += new System.ComponentModel.CancelEventHandler(this.dpRangeTo_TextBoxArea_Validating);
            this.dpRangeTo.UIStyle = Xceed.UI.UIStyle.System;
            this.dpRangeTo.Value = new System.DateTime(2006, 1, 13, 0, 0, 0, 0);
            this.dpRangeTo.Validating += new System.ComponentModel.CancelEventHandler(this.dpRangeTo_TextBoxArea_Validating);
            // 
            // winButton1
            // 
            this.winButton1.BackColor = System.Drawing.SystemColors.Control;
            this.winButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Combo, Xceed.Editors.ButtonImageType.ScrollDown);
            this.winButton1.CanSelect = false;
            this.winButton1.CausesValidation = false;
            this.winButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.winButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.winButton1.Location = new System.Drawing.Point(64, 0);
            this.winButton1.Name = "winButton1";
            this.winButton1.Size = new System.Drawing.Size(16, 17);
            this.winButton1.TabIndex = 1;
            // 
            // lblAt1
            // 
            this.lblAt1.AutoSize = true;
            this.gridBagLayoutRange.SetConstraints(this.lblAt1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.lblAt1.Location = new System.Drawing.Point(87, 60);
            this.lblAt1.Name = "lblAt1";
            this.lblAt1.Size = new System.Drawing.Size(33, 13);
            this.lblAt1.TabIndex = 14;
            this.lblAt1.Text = "lblAt1";
            this.lblAt1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // timeRangeTo
            // 
            this.timeRangeTo.AutoSize = true;
            this.timeRangeTo.BackColor = System.Drawing.Color.White;
            this.gridBagLayoutRange.SetConstraints(this.timeRangeTo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.timeRangeTo.Location = new System.Drawing.Point(125, 57);
            this.timeRangeTo.Name = "timeRangeTo";
            this.timeRangeTo.ShowSeconds = false;
            this.timeRangeTo.Size = new System.Drawing.Size(63, 19);
            this.timeRangeTo.TabIndex = 15;
            this.timeRangeTo.Value = new System.DateTime(2006, 1, 13, 15, 14, 16, 906);
            // 
            // pnlPlaceholderRange
            // 
            this.gridBagLayoutRange.SetConstraints(this.pnlPlaceholderRange, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(7, 0, 1, 3, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlPlaceholderRange.Location = new System.Drawing.Point(188, 4);
            this.gridBagLayoutRange.SetMinimumSize(this.pnlPlaceholderRange, new System.Drawing.Size(44, 16));
            this.pnlPlaceholderRange.Name = "pnlPlaceholderRange";
            this.gridBagLayoutRange.SetPreferredSize(this.pnlPlaceholderRange, new System.Drawing.Size(44, 16));
            this.pnlPlaceholderRange.Size = new System.Drawing.Size(46, 72);
            this.pnlPlaceholderRange.TabIndex = 16;
            // 
            // panelBetween
            // 
            this.gridBagLayout.SetConstraints(this.panelBetween, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 6, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 20), 0, 0, false));
            this.panelBetween.Controls.Add(this.pnlPlaceholderBetween);
            this.panelBetween.Controls.Add(this.timeBetweenFrom);
            this.panelBetween.Controls.Add(this.lblAnd);
            this.panelBetween.Controls.Add(this.timeBetweenTo);
            this.panelBetween.Location = new System.Drawing.Point(131, 165);
            this.gridBagLayout.SetMinimumSize(this.panelBetween, new System.Drawing.Size(542, 24));
            this.panelBetween.Name = "panelBetween";
            this.gridBagLayout.SetPreferredSize(this.panelBetween, new System.Drawing.Size(542, 24));
            this.panelBetween.Size = new System.Drawing.Size(234, 24);
            this.panelBetween.TabIndex = 19;
            // 
            // pnlPlaceholderBetween
            // 
            this.gridBagLayoutBetween.SetConstraints(this.pnlPlaceholderBetween, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlPlaceholderBetween.Location = new System.Drawing.Point(172, 1);
            this.gridBagLayoutBetween.SetMinimumSize(this.pnlPlaceholderBetween, new System.Drawing.Size(365, 21));
            this.pnlPlaceholderBetween.Name = "pnlPlaceholderBetween";
            this.gridBagLayoutBetween.SetPreferredSize(this.pnlPlaceholderBetween, new System.Drawing.Size(365, 21));
            this.pnlPlaceholderBetween.Size = new System.Drawing.Size(62, 21);
            this.pnlPlaceholderBetween.TabIndex = 23;
            // 
            // timeBetweenFrom
            // 
            this.timeBetweenFrom.AutoSize = true;
            this.timeBetweenFrom.BackColor = System.Drawing.Color.White;
            this.gridBagLayoutBetween.SetConstraints(this.timeBetweenFrom, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.timeBetweenFrom.Location = new System.Drawing.Point(0, 2);
            this.timeBetweenFrom.Name = "timeBetweenFrom";
            this.timeBetweenFrom.ShowSeconds = false;
            this.timeBetweenFrom.Size = new System.Drawing.Size(63, 19);
            this.timeBetweenFrom.TabIndex = 20;
            this.timeBetweenFrom.Value = new System.DateTime(2006, 1, 13, 15, 14, 16, 906);
            // 
            // lblAnd
            // 
            this.lblAnd.AutoSize = true;
            this.gridBagLayoutBetween.SetConstraints(this.lblAnd, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.lblAnd.Location = new System.Drawing.Point(68, 5);
            this.lblAnd.Name = "lblAnd";
            this.lblAnd.Size = new System.Drawing.Size(36, 13);
            this.lblAnd.TabIndex = 21;
            this.lblAnd.Text = "lblAnd";
            this.lblAnd.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // timeBetweenTo
            // 
            this.timeBetweenTo.AutoSize = true;
            this.timeBetweenTo.BackColor = System.Drawing.Color.White;
            this.gridBagLayoutBetween.SetConstraints(this.timeBetweenTo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.timeBetweenTo.Location = new System.Drawing.Point(109, 2);
            this.timeBetweenTo.Name = "timeBetweenTo";
            this.timeBetweenTo.ShowSeconds = false;
            this.timeBetweenTo.Size = new System.Drawing.Size(63, 19);
            this.timeBetweenTo.TabIndex = 22;
            this.timeBetweenTo.Value = new System.DateTime(2006, 1, 13, 15, 14, 16, 906);
            // 
            // gridBagLayoutRecent
            // 
            this.gridBagLayoutRecent.ContainerControl = this.panelRecent;
            // 
            // gridBagLayoutRange
            // 
            this.gridBagLayoutRange.ContainerControl = this.panelRange;
            // 
            // gridBagLayoutBetween
            // 
            this.gridBagLayoutBetween.ContainerControl = this.panelBetween;
            // 
            // TimeQueryFilterControl
            // 
            this.Controls.Add(this.panelBetween);
            this.Controls.Add(this.panelRange);
            this.Controls.Add(this.panelRecent);
            this.Controls.Add(this.pnlSeparator);
            this.Controls.Add(this.chkBetweenTime);
            this.Controls.Add(this.pnlTopPlaceholder);
            this.Controls.Add(this.radioRecent);
            this.Controls.Add(this.radioRange);
            this.Controls.Add(this.pnlBottomPlaceHolder);
            this.Name = "TimeQueryFilterControl";
            this.Size = new System.Drawing.Size(365, 219);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
            this.panelRecent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cmbRecentUnits.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbRecentUnits)).EndInit();
            this.cmbRecentUnits.ResumeLayout(false);
            this.panelRange.ResumeLayout(false);
            this.panelRange.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dpRangeFrom)).EndInit();
            this.dpRangeFrom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dpRangeTo)).EndInit();
            this.dpRangeTo.ResumeLayout(false);
            this.panelBetween.ResumeLayout(false);
            this.panelBetween.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutRecent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutRange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutBetween)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Copies every filter field into its control. It must run while the change handlers are
        /// detached, as Initialize arranges; otherwise each assignment would write back into the
        /// filter and raise a state change.
        /// </summary>
        private void _LoadFilterValues()
        {
            // Initialize has rejected any other filter type, so this cast does not yield null.
            TimeFilter timeFilter = _filter as TimeFilter;

            // With any other modifier, neither radio button is set here.
            if (timeFilter.Modifier == TimeFilter.Modifiers.Range)
            {
                radioRange.Checked = true;
            }
            else if (timeFilter.Modifier == TimeFilter.Modifiers.Recent)
            {
                radioRecent.Checked = true;
            }

            // Both checkboxes are loaded even when their section will be disabled, so a setting
            // that does not apply in the current mode is kept for a later mode switch.
            chkBetweenTime.Checked = timeFilter.UseBetweenSection;
            chkRangeTo.Checked = timeFilter.UseRangeToSection;
            // The filter holds UTC times and the controls show local time. The event handlers
            // convert back with ToUniversalTime.
            timeBetweenFrom.Value = timeFilter.BetweenFromTime.ToLocalTime();
            timeBetweenTo.Value = timeFilter.BetweenToTime.ToLocalTime();
            // The same instant feeds both controls. The date picker shows its date and the time
            // control its time of day.
            dpRangeFrom.Value = timeFilter.RangeFromTime.ToLocalTime();
            timeRangeFrom.Value = timeFilter.RangeFromTime.ToLocalTime();
            dpRangeTo.Value = timeFilter.RangeToTime.ToLocalTime();
            timeRangeTo.Value = timeFilter.RangeToTime.ToLocalTime();

            // A unit outside the four known ones falls to the default branch and leaves in place
            // the Hour selection made by _Localize.
            switch (timeFilter.RecentValueUnits)
            {
                case TimeFilter.Units.Day:
                    cmbRecentUnits.SelectedItem = _cbItemDay;
                    break;
                case TimeFilter.Units.Hour:
                    cmbRecentUnits.SelectedItem = _cbItemHour;
                    break;
                case TimeFilter.Units.Month:
                    cmbRecentUnits.SelectedItem = _cbItemMonth;
                    break;
                case TimeFilter.Units.Week:
                    cmbRecentUnits.SelectedItem = _cbItemWeek;
                    break;
                default:
                    break;
            }

            // The designer limits this box to 1 through 9999999.
            udRecentValue.Value = (long)timeFilter.RecentValue;
        }

        /// <summary>
        /// Sets each label from the resource keys in Strings, then builds and appends the four unit
        /// items. Items are appended without clearing the combo first, so it holds exactly four
        /// only after a single call.
        /// </summary>
        private void _Localize(ResourceManager manager)
        {
            radioRecent.Text = LocalizationUtils.GetString(manager, Strings.TimeSelectorControl_radioRecent);
            chkBetweenTime.Text = LocalizationUtils.GetString(manager, Strings.TimeSelectorControl_chkRecentTime);
            this.lblAnd.Text = LocalizationUtils.GetString(manager, Strings.TimeSelectorControl_lblAnd);

            radioRange.Text = LocalizationUtils.GetString(manager, Strings.TimeSelectorControl_radioRange);
            lblAt.Text = LocalizationUtils.GetString(manager, Strings.TimeSelectorControl_lblAt);
            chkRangeTo.Text = LocalizationUtils.GetString(manager, Strings.TimeSelectorControl_chkRangeTo);
            lblAt1.Text = LocalizationUtils.GetString(manager, Strings.TimeSelectorControl_lblAt1);

            // Both pickers use the same two keys for the Today and None buttons of their drop-down
            // calendars.
            dpRangeFrom.DropDownControl.TodayButton.Text = LocalizationUtils.GetString(manager, Strings.TimeSelectorControl_DatePicker_Today);
            dpRangeFrom.DropDownControl.NoneButton.Text = LocalizationUtils.GetString(manager, Strings.TimeSelectorControl_DatePicker_None);
            dpRangeTo.DropDownControl.TodayButton.Text = LocalizationUtils.GetString(manager, Strings.TimeSelectorControl_DatePicker_Today);
            dpRangeTo.DropDownControl.NoneButton.Text = LocalizationUtils.GetString(manager, Strings.TimeSelectorControl_DatePicker_None);

            // The combo items are created here, so _Localize must run before _LoadFilterValues and
            // _EnableChildControls, which compare against them.
            this._cbItemHour = new Xceed.Editors.ComboBoxItem(
                LocalizationUtils.GetString<TimeFilter.Units>(_resourceManager, TimeFilter.Units.Hour),
                (int)TimeFilter.Units.Hour);
            this._cbItemDay = new Xceed.Editors.ComboBoxItem(
                LocalizationUtils.GetString<TimeFilter.Units>(_resourceManager, TimeFilter.Units.Day),
                (int)TimeFilter.Units.Day);
            this._cbItemWeek = new Xceed.Editors.ComboBoxItem(
                LocalizationUtils.GetString<TimeFilter.Units>(_resourceManager, TimeFilter.Units.Week),
                (int)TimeFilter.Units.Week);
            this._cbItemMonth = new Xceed.Editors.ComboBoxItem(
                LocalizationUtils.GetString<TimeFilter.Units>(_resourceManager, TimeFilter.Units.Month),
                (int)TimeFilter.Units.Month);

            // The combo takes the shared NormalFont instead of the font it had from the designer.
            cmbRecentUnits.Font = LocalizationUtils.NormalFont;
            cmbRecentUnits.Items.Add(this._cbItemHour);
            cmbRecentUnits.Items.Add(this._cbItemDay);
            cmbRecentUnits.Items.Add(this._cbItemWeek);
            cmbRecentUnits.Items.Add(this._cbItemMonth);

            // Hour is the default unit. _LoadFilterValues replaces it only when the filter holds
            // one of the four known units.
            cmbRecentUnits.SelectedItem = _cbItemHour;

            // Layout is redone after the texts change and before MinimumSize is read below.
            PerformLayout();
            // The control shrinks to the layout minimum so the localized label widths decide its
            // size.
            this.Size = this.MinimumSize;
        }

        /// <summary>
        /// Runs from the constructor, before _Localize has replaced any text. The inner panel sizes
        /// computed here therefore come from the designer texts, and nothing later recomputes them.
        /// </summary>
        private void _Init()
        {
            // UserPaint together with AllPaintingInWmPaint and DoubleBuffer draws through an
            // off-screen buffer to reduce flicker. UpdateStyles applies the new flags to the
            // existing window.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.UpdateStyles();

            // The designer gives the placeholders non-zero sizes, such as 363 by 21 in the recent
            // panel. Zeroing them makes each inner layout's minimum reflect only the real inputs.
            gridBagLayout.SetMinimumSize(pnlTopPlaceholder, new Size(0, 0));
            gridBagLayout.SetPreferredSize(pnlTopPlaceholder, new Size(0, 0));
            gridBagLayout.SetMinimumSize(pnlBottomPlaceHolder, new Size(0, 0));
            gridBagLayout.SetPreferredSize(pnlBottomPlaceHolder, new Size(0, 0));

            gridBagLayoutRange.SetMinimumSize(pnlPlaceholderRange, new Size(0, 0));
            gridBagLayoutRange.SetPreferredSize(pnlPlaceholderRange, new Size(0, 0));

            gridBagLayoutRecent.SetMinimumSize(pnlPlaceholderRecent, new Size(0, 0));
            gridBagLayoutRecent.SetPreferredSize(pnlPlaceholderRecent, new Size(0, 0));

            gridBagLayoutBetween.SetMinimumSize(pnlPlaceholderBetween, new Size(0, 0));
            gridBagLayoutBetween.SetPreferredSize(pnlPlaceholderBetween, new Size(0, 0));

            // The separator keeps a fixed height of one pixel and no minimum width. Its horizontal
            // fill stretches it across the nine columns it spans.
            gridBagLayout.SetMinimumSize(pnlSeparator, new Size(0, 1));
            gridBagLayout.SetPreferredSize(pnlSeparator, new Size(0, 1));

            int iWidth;
            int iHeight;

            // Each inner panel is sized to its own layout minimum plus margins. That size becomes
            // its minimum and preferred size in the outer layout, so the outer layout reserves
            // exactly that space.
            iWidth = gridBagLayoutRange.MinimumLayoutSize().Width + gridBagLayoutRange.HorzFarMargin + gridBagLayoutRange.HorzNearMargin;
            iHeight = gridBagLayoutRange.MinimumLayoutSize().Height + gridBagLayoutRange.TopMargin + gridBagLayoutRange.BottomMargin;
            Syncfusion.Windows.Forms.Tools.GridBagConstraints constraints = gridBagLayout.GetConstraints(panelRange);
            // it's possible the constraint's x,y values are out of sync, so mark them as "empty"
            constraints.IsEmpty = true;
            gridBagLayout.SetConstraints(panelRange, constraints);
            // Worked example: an inner minimum of 232 by 76 with margins of 2 on every side gives
            // a panel of 236 by 80, which then becomes both its minimum and its preferred size in
            // the outer layout.
            panelRange.Size = new Size(iWidth, iHeight);
            gridBagLayout.SetMinimumSize(panelRange, panelRange.Size);
            gridBagLayout.SetPreferredSize(panelRange, panelRange.Size);
            // The constraints are restored after resizing so the panel keeps its grid cell in the
            // outer layout.
            constraints.IsEmpty = false;
            gridBagLayout.SetConstraints(panelRange, constraints);

            // Same steps for the recent panel: measure, clear constraints, size, set min and
            // preferred, restore constraints.
            iWidth = gridBagLayoutRecent.MinimumLayoutSize().Width + gridBagLayoutRecent.HorzFarMargin + gridBagLayoutRecent.HorzNearMargin;
            iHeight = gridBagLayoutRecent.MinimumLayoutSize().Height + gridBagLayoutRecent.TopMargin + gridBagLayoutRecent.BottomMargin;
            constraints = gridBagLayout.GetConstraints(panelRecent);
            constraints.IsEmpty = true;
            gridBagLayout.SetConstraints(panelRecent, constraints);
            panelRecent.Size = new Size(iWidth, iHeight);
            gridBagLayout.SetMinimumSize(panelRecent, panelRecent.Size);
            gridBagLayout.SetPreferredSize(panelRecent, panelRecent.Size);
            constraints.IsEmpty = false;
            gridBagLayout.SetConstraints(panelRecent, constraints);

            // Same steps for the daily window panel.
            iWidth = gridBagLayoutBetween.MinimumLayoutSize().Width + gridBagLayoutBetween.HorzFarMargin + gridBagLayoutBetween.HorzNearMargin;
            iHeight = gridBagLayoutBetween.MinimumLayoutSize().Height + gridBagLayoutBetween.TopMargin + gridBagLayoutBetween.BottomMargin;
            constraints = gridBagLayout.GetConstraints(panelBetween);
            constraints.IsEmpty = true;
            gridBagLayout.SetConstraints(panelBetween, constraints);
            panelBetween.Size = new Size(iWidth, iHeight);
            gridBagLayout.SetMinimumSize(panelBetween, panelBetween.Size);
            gridBagLayout.SetPreferredSize(panelBetween, panelBetween.Size);
            constraints.IsEmpty = false;
            gridBagLayout.SetConstraints(panelBetween, constraints);
        }

        /// <summary>
        /// Only reads the radios, the two checkboxes and the unit combo, and never writes to the
        /// filter. In Recent mode with hours selected, the daily checkbox and its times are
        /// disabled even if checked. In Range mode with the end unchecked, only the start inputs
        /// are enabled. If neither radio is checked, every recent and range input is disabled.
        /// </summary>
        private void _EnableChildControls()
        {
            bool bHourValueSelected = false;

            // A null selection counts as "not hour", which leaves the daily window checkbox
            // enabled.
            if (cmbRecentUnits.SelectedItem != null)
            {
                // Values[1] is the Tag column, holding the unit as an int.
                bHourValueSelected =
                    (cmbRecentUnits.SelectedItem.Values[1].Equals(_cbItemHour.Values[1]));
            }

            //Recent part
            udRecentValue.Enabled = radioRecent.Checked;
            cmbRecentUnits.Enabled = radioRecent.Checked;
            // The daily window is offered in Range mode, or in Recent mode with any unit except
            // hours. Disabling the checkbox does not clear its Checked state or UseBetweenSection.
            chkBetweenTime.Enabled = radioRange.Checked || (!bHourValueSelected);
            // The time inputs follow the checkbox only while the checkbox itself is enabled.
            timeBetweenFrom.Enabled = chkBetweenTime.Enabled && chkBetweenTime.Checked;
            timeBetweenTo.Enabled = chkBetweenTime.Enabled && chkBetweenTime.Checked;
            lblAnd.Enabled = chkBetweenTime.Enabled && chkBetweenTime.Checked;

            //Range part
            dpRangeFrom.Enabled = radioRange.Checked;
            lblAt.Enabled = radioRange.Checked;
            timeRangeFrom.Enabled = radioRange.Checked;
            chkRangeTo.Enabled = radioRange.Checked;
            // The end date and time are editable only when a range end is requested.
            dpRangeTo.Enabled = radioRange.Checked && chkRangeTo.Checked;
            lblAt1.Enabled = radioRange.Checked && chkRangeTo.Checked;
            timeRangeTo.Enabled = radioRange.Checked && chkRangeTo.Checked;
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// Assigns Recent without reading radioRecent.Checked, so it also runs when this button is
        /// being cleared. The Modifier left in the filter is the one set by whichever radio handler
        /// runs last.
        /// </summary>
        private void radioRecent_CheckedChanged(object sender, EventArgs e)
        {
            TimeFilter timeFilter = _filter as TimeFilter;

            timeFilter.Modifier = TimeFilter.Modifiers.Recent;

            _EnableChildControls();

            _FireStateChanged();
        }

        /// <summary>
        /// Mirror of radioRecent_CheckedChanged, assigning Range instead.
        /// </summary>
        private void radioRange_CheckedChanged(object sender, EventArgs e)
        {
            TimeFilter timeFilter = _filter as TimeFilter;

            timeFilter.Modifier = TimeFilter.Modifiers.Range;

            _EnableChildControls();

            _FireStateChanged();
        }

        /// <summary>
        /// Enabled states are refreshed here so that the two window times and the And label follow
        /// the new checked state.
        /// </summary>
        private void chkBetweenTime_CheckedChanged(object sender, EventArgs e)
        {
            TimeFilter timeFilter = _filter as TimeFilter;

            timeFilter.UseBetweenSection = chkBetweenTime.Checked;

            _EnableChildControls();

            _FireStateChanged();
        }

        /// <summary>
        /// Same pattern for the range end: UseRangeToSection follows the checkbox, and the end date
        /// and time become editable or not.
        /// </summary>
        private void chkRangeTo_CheckedChanged(object sender, EventArgs e)
        {
            TimeFilter timeFilter = _filter as TimeFilter;

            timeFilter.UseRangeToSection = chkRangeTo.Checked;

            _EnableChildControls();

            _FireStateChanged();
        }

        /// <summary>
        /// Does not call _EnableChildControls, because the count affects no enabled state.
        /// </summary>
        private void udRecentValue_OnValueChange(object sender, EventArgs e)
        {
            TimeFilter timeFilter = _filter as TimeFilter;

            // The value is copied into the filter directly. The box's own Min and Max bound it.
            timeFilter.RecentValue = udRecentValue.Value;

            _FireStateChanged();
        }

        /// <summary>
        /// ToUniversalTime treats the control's value as local, so in a zone at UTC+2 a chosen
        /// 15:14 is stored as 13:14. The whole DateTime is stored, including whatever date part the
        /// control holds.
        /// </summary>
        private void timeBetweenFrom_OnValueChanged(object sender, EventArgs e)
        {
            TimeFilter timeFilter = _filter as TimeFilter;

            // Stored as UTC, the reverse of the ToLocalTime in _LoadFilterValues.
            timeFilter.BetweenFromTime = timeBetweenFrom.Value.ToUniversalTime();

            _FireStateChanged();
        }

        /// <summary>
        /// Mirror of timeBetweenFrom_OnValueChanged for the end of the daily window.
        /// </summary>
        private void timeBetweenTo_OnValueChanged(object sender, EventArgs e)
        {
            TimeFilter timeFilter = _filter as TimeFilter;

            timeFilter.BetweenToTime = timeBetweenTo.Value.ToUniversalTime();

            _FireStateChanged();
        }

        private void dpRangeFrom_ValueChanged(object sender, EventArgs e)
        {
            TimeFilter timeFilter = _filter as TimeFilter;

            // The date comes from the picker and the time of day from the time control. For
            // example, 13 Jan plus 15:14 gives local 13 Jan 15:14, which is then stored as UTC.
            // The date and time handlers both recompute the whole value, so a change to either
            // keeps it consistent.
            timeFilter.RangeFromTime = (dpRangeFrom.Value.Date + timeRangeFrom.Value.TimeOfDay).ToUniversalTime();

            _FireStateChanged();
        }

        private void timeRangeFrom_OnValueChanged(object sender, EventArgs e)
        {
            TimeFilter timeFilter = _filter as TimeFilter;

            // Same combination as in dpRangeFrom_ValueChanged, so the stored start does not depend
            // on which part changed.
            timeFilter.RangeFromTime = (dpRangeFrom.Value.Date + timeRangeFrom.Value.TimeOfDay).ToUniversalTime();

            _FireStateChanged();
        }

        private void dpRangeTo_ValueChanged(object sender, EventArgs e)
        {
            TimeFilter timeFilter = _filter as TimeFilter;

            // Built the same way as the range start, from dpRangeTo's date and timeRangeTo's time
            // of day.
            timeFilter.RangeToTime = (dpRangeTo.Value.Date + timeRangeTo.Value.TimeOfDay).ToUniversalTime();

            _FireStateChanged();
        }

        /// <summary>
        /// Same combination as dpRangeTo_ValueChanged, so editing either half of the end rebuilds
        /// the whole stored value.
        /// </summary>
        private void timeRangeTo_OnValueChanged(object sender, EventArgs e)
        {
            TimeFilter timeFilter = _filter as TimeFilter;

            timeFilter.RangeToTime = (dpRangeTo.Value.Date + timeRangeTo.Value.TimeOfDay).ToUniversalTime();

            _FireStateChanged();
        }

        /// <summary>
        /// Unlike the other handlers, this one reports the state change before refreshing the
        /// enabled states.
        /// </summary>
        private void cmbRecentUnits_SelectedItemChanged(object sender, EventArgs e)
        {
            TimeFilter timeFilter = _filter as TimeFilter;

            // The Tag column holds the unit's int value, which maps back to TimeFilter.Units.
            timeFilter.RecentValueUnits = (TimeFilter.Units)Enum.ToObject(typeof(TimeFilter.Units), cmbRecentUnits.SelectedItem.Values[1]);

            _FireStateChanged();
            // Re-evaluated after a unit change because choosing hours disables the daily window in
            // Recent mode.
            _EnableChildControls();
        }

        private void dpRangeFrom_TextBoxArea_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //another validation to make sure that user can't exit the box if the text is wrong
            try
            {
                // Convert.ToDateTime parses with the current culture. Any text it rejects,
                // including empty text, cancels validation and keeps focus in the box.
                Convert.ToDateTime(dpRangeFrom.TextBoxArea.Text);
            }
            catch
            {
                // This is wired to both the text area and the picker's own Validating event.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Same check as dpRangeFrom_TextBoxArea_Validating, applied to the end picker, and
        /// likewise wired to both its text area and the picker itself. The parsed value is
        /// discarded; only whether parsing throws matters.
        /// </summary>
        private void dpRangeTo_TextBoxArea_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //another validation to make sure that user can't exit the box if the text is wrong
            try
            {
                Convert.ToDateTime(dpRangeTo.TextBoxArea.Text);
            }
            catch
            {
                e.Cancel = true;
            }
        }

        #endregion
    }
}
