/*
 * Edits a refresh interval as a whole number plus a unit of hours, minutes or seconds, kept as a
 * TimeSpan clamped to [5 min, 1193 h]. Values set in code go through the setter, which clamps
 * them, picks the coarsest exact unit and rewrites both boxes with their handlers detached. Edits
 * in the panel go through RefreshIntervalChanged_, which rebuilds the span from the number and the
 * selected unit, clamps it, rewrites the number in the same unit and then raises
 * PolicyRefreshIntervalChanged. Localize must run to swap the placeholder unit items for localized
 * ones and to show the value. The static helper turns a span into the same text outside the panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls.Layout;
using Xceed.Editors;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls 
{
    public class PolicyRefreshIntervalControl : UserControl, IProvideLayoutInformation
    {
        /// <summary>
        /// Resource keys read through LocalizationUtils. The three unit keys serve both the unit
        /// list items and the static description text.
        /// </summary>
        private static class Strings 
        {
            public const string TIME_UNITS_SECONDS = "TimeUnits_Seconds";
            public const string TIME_UNITS_MINUTES = "TimeUnits_Minutes";
            public const string TIME_UNITS_HOURS = "TimeUnits_Hours";

            public const string POLICY_REFRESH_INTERVAL_DESC = 
                "SettingPolicyEditorForm_Tabs_GeneralTab_ClientRefreshIntervalDescription";

            public const string POLICY_REFRESH_INTERVAL_TEXT = 
                "SettingPolicyEditorForm_Tabs_GeneralTab_ClientRefreshIntervalText";
        }

        /// <summary>
        /// Pixels added below the last item so the drop-down shows every unit.
        /// </summary>
        private const int EXTRA_HEIGHT = 5;

        /// <summary>
        /// 5 minutes is 300 seconds, the box minimum for seconds.
        /// </summary>
        private static readonly TimeSpan MIN_TIME_SPAN = new TimeSpan(0, 5, 0);
        /// <summary>
        /// 1193 h is 71580 minutes or 4294800 seconds, which become the box maxima for each unit.
        /// </summary>
        private static readonly TimeSpan MAX_TIME_SPAN = new TimeSpan(1193, 0, 0);

        /// <summary>
        /// These fields are the only way a unit is recognised, and LocalizeComboBox_ replaces them
        /// with new items each time it rebuilds the list.
        /// </summary>
        private Xceed.Editors.ComboBoxItem policyRefreshIntervalSeconds_;
        private Xceed.Editors.ComboBoxItem policyRefreshIntervalMinutes_;
        private Xceed.Editors.ComboBoxItem policyRefreshIntervalHours_;

        /// <summary>
        /// Not shown in the box until the setter or Localize runs.
        /// </summary>
        private TimeSpan policyRefreshInterval_ = new TimeSpan(1, 0, 0);



        /// <summary>
        /// InitializeComponent already attaches the number box handler, and SelectedItemChanged is
        /// attached here, so each event has one subscription. UpdateIntervalInUI_ depends on this
        /// when it detaches and reattaches both handlers.
        /// </summary>
        public PolicyRefreshIntervalControl()
        {
            InitializeComponent();
            
            FillComboBox_();

            comboPolicyRefreshUnits_.SelectedItemChanged += RefreshIntervalChanged_;            
        }

        public void Localize(ResourceManager resourceManager)
        {
            lblPolicyRefreshIntervalDesc_.Text = 
                LocalizationUtils.GetString(resourceManager, Strings.POLICY_REFRESH_INTERVAL_DESC);
            
            lblCheckForUpdate_.Text =
                LocalizationUtils.GetString(resourceManager, Strings.POLICY_REFRESH_INTERVAL_TEXT);

            LocalizeComboBox_(resourceManager);
        }

        /// <summary>
        /// Uses the same unit rule as the panel; milliseconds are ignored. Example: 1 day 2 h gives
        /// the label text, then 26, then the hours text. A zero span reports 0 hours.
        /// </summary>
        public static string GetLocalizedGlobalDescription(ResourceManager resourceManager, TimeSpan policyRefreshInterval) 
        {
            long refreshInterval;
            string refreshIntervalLocalizationResourceKey;
            // The span is not clamped here. Example: 90 s has Seconds 30 and Minutes 1, so the
            // result is 30 + 60 * 1 = 90 with the seconds text.
            if (policyRefreshInterval.Seconds != 0) 
            {
                refreshInterval = policyRefreshInterval.Seconds + 60 * (policyRefreshInterval.Minutes + 60 * (policyRefreshInterval.Hours + 24 * policyRefreshInterval.Days));
                refreshIntervalLocalizationResourceKey = Strings.TIME_UNITS_SECONDS;
            } else if (policyRefreshInterval.Minutes != 0) 
            {
                refreshInterval = policyRefreshInterval.Minutes + 60 * ( policyRefreshInterval.Hours + 24 * policyRefreshInterval.Days);
                refreshIntervalLocalizationResourceKey = Strings.TIME_UNITS_MINUTES;
            } else 
            {
                refreshInterval = policyRefreshInterval.Hours + 24 * policyRefreshInterval.Days;
                refreshIntervalLocalizationResourceKey = Strings.TIME_UNITS_HOURS;
            }

            return LocalizationUtils.GetString(resourceManager, Strings.POLICY_REFRESH_INTERVAL_TEXT) + " " + refreshInterval + " " + LocalizationUtils.GetString(resourceManager, refreshIntervalLocalizationResourceKey);
        }

        public TimeSpan PolicyRefreshInterval
        {
            get
            {
                return policyRefreshInterval_;
            }

            // Both paths that write the field clamp the value, and the initial 1 h is already in
            // range, so the getter always returns a value in [5 min, 1193 h].
            set
            {
                // Passing true lets the displayed unit follow the new value, so a value set in
                // code can switch the unit the user chose.
                policyRefreshInterval_ = AdjustIntervalValue_(value);
                UpdateIntervalInUI_(true);
            }
        }

        /// <summary>
        /// Raised only for edits made in the panel, never by the setter.
        /// </summary>
        private EventHandler policyRefreshIntervalChanged_;
        /// <summary>
        /// Handlers are stored in a private delegate, which RefreshIntervalChanged_ checks for null
        /// before it invokes it.
        /// </summary>
        public event EventHandler PolicyRefreshIntervalChanged
        {
            add { policyRefreshIntervalChanged_ += value; }
            remove { policyRefreshIntervalChanged_ -= value; }
        }

        /// <summary>
        /// Hides the base property; the value always comes from the grid-bag layout and cannot be
        /// set.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public new Size MinimumSize
        {
            get
            {
                return gblMain_.MinimumLayoutSize();
            }
        }

        /// <summary>
        /// Like MinimumSize, this hides the base property with the grid-bag layout's preferred
        /// size. It applies only when the control is referenced through this type.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public new Size PreferredSize
        {
            get
            {
                return gblMain_.PreferredLayoutSize();
            }
        }

        /// <summary>
        /// The width is the combo box width plus the drop-down button width. The height grows with
        /// Items.Count, so this is called again after every rebuild of the list.
        /// </summary>
        private static void SetDropDownSize_( LayoutComboBox comboBox, WinButton dropDownButton)
        {
            Size dropDownControlSize = new Size();
            // Example: 3 items of height 16 give 3 * 16 + 5 = 53 pixels.
            dropDownControlSize.Height = comboBox.Items.Count * comboBox.ItemHeight + EXTRA_HEIGHT;
            dropDownControlSize.Width = comboBox.Width + dropDownButton.Width;

            comboBox.DropDownControl.Size = dropDownControlSize;
        }

        private void RefreshIntervalChanged_(object sender, EventArgs e)
        {
            // The typed number is read before any bound changes, so the interval is built from
            // what the user entered. The number keeps its unit-free value when the unit changes: 2
            // with hours switched to minutes becomes 2 minutes, is clamped to 5 minutes, and the
            // box then shows 5.
            int texIntervalValue = (int)upDownPolicyRefreshTime_.Value;

            // A cleared or empty selection leaves the interval and the event untouched.
            if ((comboPolicyRefreshUnits_.SelectedItem == null) || (comboPolicyRefreshUnits_.SelectedItem.ValueCount == 0)) return;

            // Items are matched through the current item fields, so those fields must always be
            // the items now in the list.
            if (comboPolicyRefreshUnits_.SelectedItem.Values[0] == policyRefreshIntervalHours_.Values[0])
            {
                policyRefreshInterval_ = AdjustIntervalValue_(new TimeSpan(texIntervalValue, 0, 0));
            }
            else if (comboPolicyRefreshUnits_.SelectedItem.Values[0] == policyRefreshIntervalMinutes_.Values[0])
            {
                policyRefreshInterval_ = AdjustIntervalValue_(new TimeSpan(0, texIntervalValue, 0));
            }
            else
            {
                // Any selection that is neither the hours item nor the minutes item is treated as
                // seconds.
                policyRefreshInterval_ = AdjustIntervalValue_(new TimeSpan(0, 0, texIntervalValue));
            }

            // Passing false keeps the user's unit and rewrites only the bounds and the number.
            // Example: 100 in seconds is clamped to 300 s, and the box then shows 300.
            UpdateIntervalInUI_(false);

            // The event is raised on every run that gets past the early return, including runs
            // where clamping leaves the value unchanged.
            if (policyRefreshIntervalChanged_ != null)
            {
                policyRefreshIntervalChanged_( this, e );
            }
        }

        /// <summary>
        /// Handlers are detached while the UI is rewritten, so programmatic changes never re-enter
        /// RefreshIntervalChanged_ or raise PolicyRefreshIntervalChanged.
        /// </summary>
        private void UpdateIntervalInUI_(bool allowUnitChange)
        {
            comboPolicyRefreshUnits_.SelectedItemChanged -= RefreshIntervalChanged_;
            upDownPolicyRefreshTime_.OnValueChange -= RefreshIntervalChanged_;

            // Picks the coarsest unit that shows the interval exactly: 2 h gives hours 2, 90 min
            // gives minutes 90, 1 h 0 min 30 s gives seconds 3630.
            if (allowUnitChange)
            {
                if (policyRefreshInterval_.Seconds != 0)
                {
                    comboPolicyRefreshUnits_.SelectedItem = policyRefreshIntervalSeconds_;
                }
                else if (policyRefreshInterval_.Minutes != 0)
                {
                    comboPolicyRefreshUnits_.SelectedItem = policyRefreshIntervalMinutes_;
                }
                else
                {
                    comboPolicyRefreshUnits_.SelectedItem = policyRefreshIntervalHours_;
                }
            }

            // SelectedItem is non-null here: the setter path selects an item first, and the other
            // caller returns early on a null selection. The box is reset to the designer's range
            // before the chosen unit's range is applied.
            upDownPolicyRefreshTime_.Min = 1;
            upDownPolicyRefreshTime_.Max = 9999999;
            if (comboPolicyRefreshUnits_.SelectedItem.Values[0] == policyRefreshIntervalHours_.Values[0])
            {
                // Five minutes is under one hour, so the hours floor is 1, not 0.
                upDownPolicyRefreshTime_.Min = (long)Math.Max(MIN_TIME_SPAN.TotalHours, 1);
                upDownPolicyRefreshTime_.Max = (long)MAX_TIME_SPAN.TotalHours;
                // No minutes or seconds are lost here. A unit picked by the branch above leaves no
                // finer remainder, and a unit kept from the handler was the one used to build the
                // span. Example: 2 days 3 h shows 3 + 24 * 2 = 51.
                upDownPolicyRefreshTime_.Value = (policyRefreshInterval_.Hours + 24 * policyRefreshInterval_.Days);
            }
            else if (comboPolicyRefreshUnits_.SelectedItem.Values[0] == policyRefreshIntervalMinutes_.Values[0])
            {
                // Math.Max(5, 1) gives a floor of 5 minutes, and the ceiling is 1193 * 60 = 71580.
                upDownPolicyRefreshTime_.Min = (long)Math.Max(MIN_TIME_SPAN.TotalMinutes, 1);
                upDownPolicyRefreshTime_.Max = (long)MAX_TIME_SPAN.TotalMinutes;
                upDownPolicyRefreshTime_.Value = (policyRefreshInterval_.Minutes + 60 * (policyRefreshInterval_.Hours + 24 * policyRefreshInterval_.Days));
            }
            else
            {
                // TotalSeconds is whole for both bounds, so the cast drops nothing: 300 and
                // 4294800.
                upDownPolicyRefreshTime_.Min = (long)MIN_TIME_SPAN.TotalSeconds;
                upDownPolicyRefreshTime_.Max = (long)MAX_TIME_SPAN.TotalSeconds;
                upDownPolicyRefreshTime_.Value = (policyRefreshInterval_.Seconds + 60 * (policyRefreshInterval_.Minutes + 60 * (policyRefreshInterval_.Hours + 24 * policyRefreshInterval_.Days)));
            }


            // Reattached only after the bounds and value are written, so the writes above raise
            // nothing.
            comboPolicyRefreshUnits_.SelectedItemChanged += RefreshIntervalChanged_;
            upDownPolicyRefreshTime_.OnValueChange += RefreshIntervalChanged_;
        }

        /// <summary>
        /// English placeholder items until Localize replaces them; the list order here is hours
        /// first, while localized items are seconds first.
        /// </summary>
        private void FillComboBox_()
        {
            policyRefreshIntervalHours_ = new Xceed.Editors.ComboBoxItem("hours");
            comboPolicyRefreshUnits_.Items.Add(policyRefreshIntervalHours_);

            policyRefreshIntervalMinutes_ = new Xceed.Editors.ComboBoxItem("minutes");
            comboPolicyRefreshUnits_.Items.Add(policyRefreshIntervalMinutes_);

            policyRefreshIntervalSeconds_ = new Xceed.Editors.ComboBoxItem("seconds");
            comboPolicyRefreshUnits_.Items.Add(policyRefreshIntervalSeconds_);

            // Sized for the three items just added.
            SetDropDownSize_(comboPolicyRefreshUnits_, comboPolicyRefreshUnitsButton_);
        }

        private void LocalizeComboBox_(ResourceManager resourceManager)
        {
            // The old items, and the selection on them, are discarded. The unit fields are
            // reassigned below so that the comparisons in both handlers match the new items.
            comboPolicyRefreshUnits_.Items.Clear();

            String secondsString = LocalizationUtils.GetString(resourceManager, Strings.TIME_UNITS_SECONDS);
            policyRefreshIntervalSeconds_ = new Xceed.Editors.ComboBoxItem(secondsString);
            comboPolicyRefreshUnits_.Items.Add(policyRefreshIntervalSeconds_);

            String minutesString = LocalizationUtils.GetString(resourceManager, Strings.TIME_UNITS_MINUTES);
            policyRefreshIntervalMinutes_ = new Xceed.Editors.ComboBoxItem(minutesString);
            comboPolicyRefreshUnits_.Items.Add(policyRefreshIntervalMinutes_);

            String hoursString = LocalizationUtils.GetString(resourceManager, Strings.TIME_UNITS_HOURS);
            policyRefreshIntervalHours_ = new Xceed.Editors.ComboBoxItem(hoursString);
            comboPolicyRefreshUnits_.Items.Add(policyRefreshIntervalHours_);

            SetDropDownSize_(comboPolicyRefreshUnits_, comboPolicyRefreshUnitsButton_);

            // Items.Clear dropped the selection, so the setter is re-run to clamp the value and
            // reselect a unit among the new items.
            PolicyRefreshInterval = PolicyRefreshInterval;
        }

        /// <summary>
        /// Both bounds are inclusive; anything outside [5 min, 1193 h] is replaced by the nearer
        /// bound.
        /// </summary>
        private static TimeSpan AdjustIntervalValue_(TimeSpan interval)
        {
            // Example: 2 min becomes 5 min, 2000 h becomes 1193 h, and 90 min is kept.
            return (interval > MAX_TIME_SPAN) ? MAX_TIME_SPAN : 
                ((interval < MIN_TIME_SPAN) ? MIN_TIME_SPAN : interval);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    // components owns gblMain_, which was created with it in InitializeComponent.
                    // Child controls are disposed by the base Control.Dispose.
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Grid-bag cells: row 0 holds the description across four columns. Row 1 holds the label,
        /// the number box, the unit combo box and a 1x1 panel. That panel alone has horizontal
        /// weight 1, so it takes any extra width and keeps the other controls packed to the left.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gblMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.comboPolicyRefreshUnits_ = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.comboPolicyRefreshUnitsButton_ = new Xceed.Editors.WinButton();
            this.upDownPolicyRefreshTime_ = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
            this.lblCheckForUpdate_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblPolicyRefreshIntervalDesc_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.layoutPanel1 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboPolicyRefreshUnits_)).BeginInit();
            this.comboPolicyRefreshUnits_.SuspendLayout();
            this.SuspendLayout();
            // 
            // gblMain_
            // 
            this.gblMain_.ContainerControl = this;
            // 
            // comboPolicyRefreshUnits_
            // 
            this.comboPolicyRefreshUnits_.AllowFreeText = false;
            this.comboPolicyRefreshUnits_.AutosizeColumn = 0;
            this.comboPolicyRefreshUnits_.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Column1", typeof(string), 100, -1, Xceed.Editors.ColumnSortDirection.None, true)});
            this.gblMain_.SetConstraints(this.comboPolicyRefreshUnits_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.comboPolicyRefreshUnits_.Controls.Add(this.comboPolicyRefreshUnitsButton_);
            this.comboPolicyRefreshUnits_.DropDownButton = this.comboPolicyRefreshUnitsButton_;
            this.comboPolicyRefreshUnits_.DropDownControl.TabIndex = 0;
            this.comboPolicyRefreshUnits_.DropDownResizable = false;
            this.comboPolicyRefreshUnits_.Font = Caltavex.Utils.Resources.LocalizationUtils.NormalFont;
            this.comboPolicyRefreshUnits_.Location = new System.Drawing.Point(195, 32);
            this.comboPolicyRefreshUnits_.Name = "comboPolicyRefreshUnits_";
            this.comboPolicyRefreshUnits_.Size = new System.Drawing.Size(80, 20);
            this.comboPolicyRefreshUnits_.TabIndex = 44;
            this.comboPolicyRefreshUnits_.TextBoxArea.HideCaret = true;
            this.comboPolicyRefreshUnits_.TextBoxArea.Name = "";
            this.comboPolicyRefreshUnits_.TextBoxArea.ReadOnly = true;
            this.comboPolicyRefreshUnits_.TextBoxArea.TabIndex = 0;
            this.comboPolicyRefreshUnits_.UIStyle = Xceed.UI.UIStyle.ExplorerBar;
            // 
            // comboPolicyRefreshUnitsButton_
            // 
            this.comboPolicyRefreshUnitsButton_.BackColor = System.Drawing.SystemColors.Control;
            this.comboPolicyRefreshUnitsButton_.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.ExplorerBar, Xceed.Editors.ButtonImageType.Drop);
            this.comboPolicyRefreshUnitsButton_.CanSelect = false;
            this.comboPolicyRefreshUnitsButton_.CausesValidation = false;
            this.comboPolicyRefreshUnitsButton_.Dock = System.Windows.Forms.DockStyle.Right;
            this.comboPolicyRefreshUnitsButton_.ForeColor = System.Drawing.SystemColors.ControlText;
            this.comboPolicyRefreshUnitsButton_.Location = new System.Drawing.Point(61, 0);
            this.comboPolicyRefreshUnitsButton_.Name = "comboPolicyRefreshUnitsButton_";
            this.comboPolicyRefreshUnitsButton_.Size = new System.Drawing.Size(17, 18);
            this.comboPolicyRefreshUnitsButton_.TabIndex = 1;
            // 
            // upDownPolicyRefreshTime_
            // 
            this.upDownPolicyRefreshTime_.BackColor = System.Drawing.Color.White;
            this.gblMain_.SetConstraints(this.upDownPolicyRefreshTime_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
            this.upDownPolicyRefreshTime_.EnableUnlimited = false;
            this.upDownPolicyRefreshTime_.Location = new System.Drawing.Point(109, 32);
            this.upDownPolicyRefreshTime_.Max = ((long)(9999999));
            this.upDownPolicyRefreshTime_.Min = ((long)(1));
            this.upDownPolicyRefreshTime_.Name = "upDownPolicyRefreshTime_";
            this.upDownPolicyRefreshTime_.Size = new System.Drawing.Size(81, 20);
            this.upDownPolicyRefreshTime_.TabIndex = 43;
            this.upDownPolicyRefreshTime_.UnlimitedText = "unlimited";
            this.upDownPolicyRefreshTime_.Value = ((long)(1));
            this.upDownPolicyRefreshTime_.OnValueChange += new System.EventHandler(this.RefreshIntervalChanged_);
            // 
            // lblCheckForUpdate_
            // 
            this.lblCheckForUpdate_.AutoSize = true;
            this.gblMain_.SetConstraints(this.lblCheckForUpdate_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblCheckForUpdate_.Location = new System.Drawing.Point(0, 35);
            this.lblCheckForUpdate_.Name = "lblCheckForUpdate_";
            this.lblCheckForUpdate_.Size = new System.Drawing.Size(104, 13);
            this.lblCheckForUpdate_.TabIndex = 42;
            this.lblCheckForUpdate_.Text = "_lblCheckForUpdate";
            // 
            // lblPolicyRefreshIntervalDesc_
            // 
            this.lblPolicyRefreshIntervalDesc_.AutoSize = true;
            this.gblMain_.SetConstraints(this.lblPolicyRefreshIntervalDesc_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.lblPolicyRefreshIntervalDesc_.Location = new System.Drawing.Point(0, 14);
            this.lblPolicyRefreshIntervalDesc_.Name = "lblPolicyRefreshIntervalDesc_";
            this.lblPolicyRefreshIntervalDesc_.Size = new System.Drawing.Size(148, 13);
            this.lblPolicyRefreshIntervalDesc_.TabIndex = 41;
            this.lblPolicyRefreshIntervalDesc_.Text = "_lblPolicyRefreshIntervalDesc";
            // 
            // layoutPanel1
            // 
            this.gblMain_.SetConstraints(this.layoutPanel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutPanel1.Location = new System.Drawing.Point(346, 41);
            this.layoutPanel1.Name = "layoutPanel1";
            this.layoutPanel1.PreferredSize = new System.Drawing.Size(1, 1);
            this.layoutPanel1.Size = new System.Drawing.Size(1, 1);
            this.layoutPanel1.TabIndex = 45;
            // 
            // PolicyRefreshIntervalControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutPanel1);
            this.Controls.Add(this.comboPolicyRefreshUnits_);
            this.Controls.Add(this.upDownPolicyRefreshTime_);
            this.Controls.Add(this.lblCheckForUpdate_);
            this.Controls.Add(this.lblPolicyRefreshIntervalDesc_);
            this.Name = "PolicyRefreshIntervalControl";
            this.Size = new System.Drawing.Size(428, 67);
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboPolicyRefreshUnits_)).EndInit();
            this.comboPolicyRefreshUnits_.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;

        

        /// <summary>
        /// Holds the number in the selected unit. Its Min and Max are rewritten for each unit in
        /// UpdateIntervalInUI_.
        /// </summary>
        private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox upDownPolicyRefreshTime_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblCheckForUpdate_;
        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblPolicyRefreshIntervalDesc_;
        /// <summary>
        /// Read-only unit list with no free text, so a selection is always one of the three unit
        /// items or none.
        /// </summary>
        private Caltavex.UI.Common.Controls.Layout.LayoutComboBox comboPolicyRefreshUnits_;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel layoutPanel1;
        private Xceed.Editors.WinButton comboPolicyRefreshUnitsButton_;
        /// <summary>
        /// Lays out the child controls and supplies the MinimumSize and PreferredSize values.
        /// </summary>
        private GridBagLayout gblMain_;


        
    }
}
