/*
 * Edits a StorageSizeFilter through a show-all/show-specific radio pair, minimum and maximum
 * up-down boxes, and a units drop-down. The constructor builds the controls. Initialize must run
 * next: it attaches the filter, sets localized text and copies the filter's state into the
 * controls. After that, each change handler writes its value into the shared _filter and calls
 * _FireStateChanged. IsValid checks the min/max pair and sets _errorMessage.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Caltavex.Common.Events;
using Caltavex.Common.Queries;
using Caltavex.Utils;
using Caltavex.UI.Common.Controls.Layout;
using Syncfusion.Windows.Forms.Tools;
using System;
using System.Collections.Generic;
using Caltavex.Utils.Resources;
using Xceed.Editors;


namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.QueryFilters
{
    public class StorageSizeFilterControl : BaseQueryFilterControl
    {
        /// <summary>
        /// Owns gridBagLayout_, which is created with it, so Dispose releases the layout through
        /// this container.
        /// </summary>
        private IContainer components_ = null;
        private GridBagLayout gridBagLayout_;
        private LayoutUpDownBox udMinSize_;
        private LayoutLabel lblSeparator_;
        private LayoutUpDownBox udMaxSize_;
        private LayoutComboBox cbUnits_;
        private WinButton dropDownButton1_;
        private LayoutRadioButton radioShowSpecific_;
        private LayoutRadioButton radioShowAll_;
        /// <summary>
        /// Has column weight 1 and fill Both, so it takes up spare space; Init_ sets its minimum
        /// and preferred size to zero so it does not enlarge MinimumSize.
        /// </summary>
        private Panel pnlRightPlaceholder_;

        public StorageSizeFilterControl()
        {
            InitializeComponent();
            Init_();
        }

        /// <summary>
        /// Every argument is checked before anything is stored, so the 'as' casts in the handlers
        /// below yield a StorageSizeFilter once this has run.
        /// </summary>
        public override void Initialize(IQueryFilter filter, EventLocalizer eventLocalizer, System.Resources.ResourceManager resourceManager)
        {
            if(filter == null)
            {
                throw new System.ArgumentNullException("filter");
            }
            if((filter is StorageSizeFilter) == false)
            {
                throw new System.ArgumentException("Wrong filter type");
            }
            if(eventLocalizer == null)
            {
                throw new System.ArgumentNullException("eventLocalizer");
            }
            if(resourceManager == null)
            {
                throw new System.ArgumentNullException("resourceManager");
            }
            _filter = filter;
            _eventLocalizer = eventLocalizer;
            _resourceManager = resourceManager;

            Localize_();
            LoadFilterValues_();
        }

        /// <summary>
        /// A disabled filter is always valid, and so is a maximum of Int64.MaxValue. Otherwise the
        /// maximum must not be below the minimum. For example, min 10 and max 5 gives false with
        /// the InvalidMaxValue text, while min 5 and max 5 is valid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                bool bResult = false;
                if(_filter.Enabled == false)
                {
                    _errorMessage = System.String.Empty;
                    bResult = true;
                }
                //unlimited
                else if(udMaxSize_.Value == System.Int64.MaxValue)
                {
                    _errorMessage = System.String.Empty;
                    bResult = true;
                }
                else if(udMaxSize_.Value < udMinSize_.Value)
                {
                    _errorMessage = LocalizationUtils.GetString(_resourceManager, Strings.StorageSizeFilterControl_InvalidMaxValue);
                    bResult = false;
                }
                else
                {
                    _errorMessage = System.String.Empty;
                    bResult = true;
                }
                return bResult;
            }
        }

        /// <summary>
        /// Adds the grid bag's minimum layout size, its margins and radioShowAll_'s size. For
        /// example, a 235x83 layout, zero margins and a 108x17 radio give 343x100.
        /// </summary>
        public override Size MinimumSize
        {
            get
            {
                System.Drawing.Size gbsMinimum = gridBagLayout_.MinimumLayoutSize();
                int nWidth = gbsMinimum.Width + gridBagLayout_.HorzFarMargin + gridBagLayout_.HorzNearMargin + radioShowAll_.Size.Width;
                gbsMinimum = gridBagLayout_.MinimumLayoutSize();
                int nHeight = gbsMinimum.Height + gridBagLayout_.TopMargin + gridBagLayout_.BottomMargin + radioShowAll_.Size.Height;
                return new System.Drawing.Size(nWidth, nHeight);
            }
        }

        /// <summary>
        /// Same sum as MinimumSize, built from the preferred layout size.
        /// </summary>
        public override Size PreferredSize
        {
            get
            {
                System.Drawing.Size gbsPreferred = gridBagLayout_.PreferredLayoutSize();
                int nWidth = gbsPreferred.Width + gridBagLayout_.HorzFarMargin + gridBagLayout_.HorzNearMargin + radioShowAll_.Size.Width;
                gbsPreferred = gridBagLayout_.PreferredLayoutSize();
                int nHeight = gbsPreferred.Height + gridBagLayout_.TopMargin + gridBagLayout_.BottomMargin + radioShowAll_.Size.Height;
                return new System.Drawing.Size(nWidth, nHeight);
            }
        }

        protected override void Dispose(bool disposing)
        {
            //
            // Clean up any resources being used.
            //
            if (disposing && components_ != null)
            {
                components_.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Rows 0 and 1 hold the radios across five columns; row 2 holds min box, separator, max
        /// box and units combo in columns 1 to 4. The units combo has a display column 'Value' and
        /// an int 'Tag' column. Value and unit handlers are wired here, the radio handlers only in
        /// LoadFilterValues_.
        /// </summary>
        private void InitializeComponent()
        {
            this.components_ = new System.ComponentModel.Container();
            this.gridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components_);
            this.udMinSize_ = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
            this.lblSeparator_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.udMaxSize_ = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
            this.cbUnits_ = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.dropDownButton1_ = new Xceed.Editors.WinButton();
            this.pnlRightPlaceholder_ = new System.Windows.Forms.Panel();
            this.radioShowSpecific_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.radioShowAll_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbUnits_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbUnits_.DropDownControl)).BeginInit();
            this.cbUnits_.SuspendLayout();
            this.SuspendLayout();
            //
            // gridBagLayout_
            //
            this.gridBagLayout_.ContainerControl = this;
            //
            // udMinSize_
            //
            this.udMinSize_.AutoSize = true;
            this.udMinSize_.BackColor = System.Drawing.Color.White;
            this.gridBagLayout_.SetConstraints(this.udMinSize_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 0, 0), 0, 0, false));
            this.udMinSize_.EnableUnlimited = false;
            this.udMinSize_.Location = new System.Drawing.Point(15, 44);
            this.udMinSize_.Max = ((long)(9999999));
            this.udMinSize_.Min = ((long)(0));
            this.udMinSize_.Name = "udMinSize";
            this.udMinSize_.Size = new System.Drawing.Size(73, 19);
            this.udMinSize_.TabIndex = 1;
            this.udMinSize_.UnlimitedText = "";
            this.udMinSize_.Value = ((long)(0));
            this.udMinSize_.OnValueChange += new System.EventHandler(this.udMinSize_OnValueChange_);
            //
            // lblSeparator_
            //
            this.lblSeparator_.AutoSize = true;
            this.gridBagLayout_.SetConstraints(this.lblSeparator_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this.lblSeparator_.Location = new System.Drawing.Point(93, 47);
            this.lblSeparator_.Name = "lblSeparator";
            this.lblSeparator_.Size = new System.Drawing.Size(13, 13);
            this.lblSeparator_.TabIndex = 1;
            this.lblSeparator_.Text = "--";
            this.lblSeparator_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // udMaxSize_
            //
            this.udMaxSize_.AutoSize = true;
            this.udMaxSize_.BackColor = System.Drawing.Color.White;
            this.gridBagLayout_.SetConstraints(this.udMaxSize_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this.udMaxSize_.EnableUnlimited = true;
            this.udMaxSize_.Location = new System.Drawing.Point(111, 44);
            this.udMaxSize_.Max = ((long)(9999999));
            this.udMaxSize_.Min = ((long)(0));
            this.gridBagLayout_.SetMinimumSize(this.udMaxSize_, new System.Drawing.Size(73, 19));
            this.udMaxSize_.Name = "udMaxSize";
            this.gridBagLayout_.SetPreferredSize(this.udMaxSize_, new System.Drawing.Size(73, 19));
            this.udMaxSize_.Size = new System.Drawing.Size(73, 19);
            this.udMaxSize_.TabIndex = 2;
            this.udMaxSize_.UnlimitedText = "unlimited";
            this.udMaxSize_.Value = ((long)(0));
            this.udMaxSize_.OnValueChange += new System.EventHandler(this.udMaxSize_OnValueChange_);
            //
            // cbUnits_
            //
            this.cbUnits_.AllowFreeText = false;
            this.cbUnits_.AutoSize = true;
            this.cbUnits_.AutosizeColumn = 0;
            this.cbUnits_.BackColor = System.Drawing.Color.White;
            this.cbUnits_.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Value", typeof(string), 98, -1, Xceed.Editors.ColumnSortDirection.None, true),
            new Xceed.Editors.ColumnInfo("Tag", typeof(int), 100, -1, Xceed.Editors.ColumnSortDirection.None, true)});
            this.cbUnits_.ColumnWidthAdjustment = Xceed.Editors.ColumnWidthAdjustment.AutosizeColumn;
            this.gridBagLayout_.SetConstraints(this.cbUnits_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this.cbUnits_.Controls.Add(this.dropDownButton1_);
            this.cbUnits_.DisplayFormat = "%Value%";
            this.cbUnits_.DropDownButton = this.dropDownButton1_;
            this.cbUnits_.DropDownControl.TabIndex = 0;
            this.cbUnits_.DropDownDirection = Xceed.Editors.DropDownDirection.DownTarget;
            this.cbUnits_.DropDownResizable = false;
            this.cbUnits_.Location = new System.Drawing.Point(189, 44);
            this.gridBagLayout_.SetMinimumSize(this.cbUnits_, new System.Drawing.Size(46, 19));
            this.cbUnits_.Name = "cbUnits";
            this.gridBagLayout_.SetPreferredSize(this.cbUnits_, new System.Drawing.Size(46, 19));
            this.cbUnits_.Size = new System.Drawing.Size(46, 19);
            this.cbUnits_.TabIndex = 3;
            this.cbUnits_.TextBoxArea.BackColor = System.Drawing.SystemColors.Window;
            this.cbUnits_.TextBoxArea.HideCaret = true;
            this.cbUnits_.TextBoxArea.Name = "";
            this.cbUnits_.TextBoxArea.ReadOnly = true;
            this.cbUnits_.TextBoxArea.TabIndex = 0;
            this.cbUnits_.UIStyle = Xceed.UI.UIStyle.Office2007;
            this.cbUnits_.SelectedItemChanged += new System.EventHandler(this.cbUnits_SelectedItemChanged_);
            //
            // dropDownButton1_
            //
            this.dropDownButton1_.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton1_.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.ThemedRenderer, Xceed.Editors.ButtonImageType.DropDownTab);
            this.dropDownButton1_.CanSelect = false;
            this.dropDownButton1_.CausesValidation = false;
            this.dropDownButton1_.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton1_.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton1_.Location = new System.Drawing.Point(28, 0);
            this.dropDownButton1_.Name = "dropDownButton1";
            this.dropDownButton1_.Size = new System.Drawing.Size(16, 17);
            this.dropDownButton1_.TabIndex = 1;
            //
            // pnlRightPlaceholder_
            //
            this.gridBagLayout_.SetConstraints(this.pnlRightPlaceholder_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(5, 3, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlRightPlaceholder_.Location = new System.Drawing.Point(235, 63);
            this.gridBagLayout_.SetMinimumSize(this.pnlRightPlaceholder_, new System.Drawing.Size(0, 20));
            this.pnlRightPlaceholder_.Name = "pnlRightPlaceholder";
            this.gridBagLayout_.SetPreferredSize(this.pnlRightPlaceholder_, new System.Drawing.Size(0, 20));
            this.pnlRightPlaceholder_.Size = new System.Drawing.Size(99, 20);
            this.pnlRightPlaceholder_.TabIndex = 4;
            //
            // radioShowSpecific_
            //
            this.radioShowSpecific_.AutoSize = true;
            this.gridBagLayout_.SetConstraints(this.radioShowSpecific_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 5, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.radioShowSpecific_.Location = new System.Drawing.Point(0, 22);
            this.radioShowSpecific_.Name = "_radioShowSpecific";
            this.radioShowSpecific_.Size = new System.Drawing.Size(137, 17);
            this.radioShowSpecific_.TabIndex = 6;
            this.radioShowSpecific_.TabStop = true;
            this.radioShowSpecific_.Text = "_radioShowSpecific";
            this.radioShowSpecific_.UseVisualStyleBackColor = true;
            //
            // radioShowAll_
            //
            this.radioShowAll_.AutoSize = true;
            this.gridBagLayout_.SetConstraints(this.radioShowAll_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 5, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.radioShowAll_.Location = new System.Drawing.Point(0, 0);
            this.radioShowAll_.Name = "_radioShowAll";
            this.radioShowAll_.Size = new System.Drawing.Size(108, 17);
            this.radioShowAll_.TabIndex = 5;
            this.radioShowAll_.TabStop = true;
            this.radioShowAll_.Text = "_radioShowAll";
            this.radioShowAll_.UseVisualStyleBackColor = true;
            //
            // StorageSizeFilterControl
            //
            this.Controls.Add(this.radioShowSpecific_);
            this.Controls.Add(this.radioShowAll_);
            this.Controls.Add(this.cbUnits_);
            this.Controls.Add(this.pnlRightPlaceholder_);
            this.Controls.Add(this.udMinSize_);
            this.Controls.Add(this.lblSeparator_);
            this.Controls.Add(this.udMaxSize_);
            this.Name = "StorageSizeFilterControl";
            this.Size = new System.Drawing.Size(334, 83);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbUnits_.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbUnits_)).EndInit();
            this.cbUnits_.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The radio handlers are not attached yet, so checking radioShowAll_ as the default does
        /// not touch _filter. The layout pass comes before reading MinimumSize for the initial
        /// size.
        /// </summary>
        private void Init_()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            UpdateStyles();
            gridBagLayout_.SetMinimumSize(pnlRightPlaceholder_, new Size(0, 0));
            gridBagLayout_.SetPreferredSize(pnlRightPlaceholder_, new Size(0, 0));
            radioShowAll_.Checked = true;
            this.PerformLayout();
            this.Size = this.MinimumSize;
        }

        /// <summary>
        /// Both radio handlers read only radioShowAll_, so whichever fires, the filter is enabled
        /// exactly when the specific option is checked.
        /// </summary>
        private void radioShowAll_CheckedChanged_(object sender, EventArgs e)
        {
            if(_filter != null)
            {
                StorageSizeFilter sizeFilter = _filter as StorageSizeFilter;
                sizeFilter.Enabled = !radioShowAll_.Checked;
            }
            UpdateControls_();
            _FireStateChanged();
        }

        private void radioShowSpecific_CheckedChanged_(object sender, EventArgs e)
        {
            if(_filter != null)
            {
                StorageSizeFilter sizeFilter = _filter as StorageSizeFilter;
                sizeFilter.Enabled = !radioShowAll_.Checked;
            }
            UpdateControls_();
            _FireStateChanged();
        }

        private void UpdateControls_()
        {
            udMaxSize_.Enabled = radioShowSpecific_.Checked;
            udMinSize_.Enabled = radioShowSpecific_.Checked;
            cbUnits_.Enabled = radioShowSpecific_.Checked;
            lblSeparator_.Enabled = radioShowSpecific_.Checked;
        }

        /// <summary>
        /// The matching radio is checked before the radio handlers are hooked, so loading does not
        /// write Enabled back.
        /// </summary>
        private void LoadFilterValues_()
        {
            StorageSizeFilter sizeFilter = _filter as StorageSizeFilter;
            if(sizeFilter.Enabled == false)
            {
                radioShowAll_.Checked = true;
            }
            else
            {
                radioShowSpecific_.Checked = true;
            }
            UpdateControls_();

            this.udMinSize_.Value = sizeFilter.MinValue;
            this.udMaxSize_.Value = sizeFilter.MaxValue;

            // When ShowUnits is null, every value defined in StorageSizeUnits is offered.
            List<StorageSizeUnits> sizeUnits = new List<StorageSizeUnits>();
            if(sizeFilter.ShowUnits != null)
            {
                foreach(StorageSizeUnits shownUnit in sizeFilter.ShowUnits)
                {
                    sizeUnits.Add(shownUnit);
                }
            }
            else
            {
                System.Array arrSizeUnits = System.Enum.GetValues(typeof(StorageSizeUnits));
                foreach(StorageSizeUnits size in arrSizeUnits)
                {
                    sizeUnits.Add(size);
                }
            }

            foreach(StorageSizeUnits size in sizeUnits)
            {
                // The unit is stored as an int in column 1, which the matching loop below and
                // cbUnits_SelectedItemChanged_ read back.
                cbUnits_.Items.Add(_eventLocalizer.ToString(size), (int)size);
            }
            foreach(Xceed.Editors.ComboBoxItem cbItem in cbUnits_.Items)
            {
                if(cbItem.Values[1].Equals((int)sizeFilter.Units) == true)
                {
                    cbUnits_.SelectedItem = cbItem;
                    break;
                }
            }
            // If the filter's unit is not listed, the first item is chosen; with no items nothing
            // is selected.
            if((cbUnits_.Items.Count > 0) && (cbUnits_.SelectedItem == null))
            {
                cbUnits_.SelectedItem = cbUnits_.Items[0];
            }

            radioShowAll_.CheckedChanged += new EventHandler(radioShowAll_CheckedChanged_);
            radioShowSpecific_.CheckedChanged += new EventHandler(radioShowSpecific_CheckedChanged_);
        }

        /// <summary>
        /// Unit names come from _eventLocalizer instead of _resourceManager.
        /// </summary>
        private void Localize_()
        {
            udMaxSize_.UnlimitedText = LocalizationUtils.GetString(_resourceManager, Strings.StorageSizeFilterControl_Unlimited);
            radioShowAll_.Text = LocalizationUtils.GetString(_resourceManager, "Filter_RadioShowAll");
            radioShowSpecific_.Text = LocalizationUtils.GetString(_resourceManager, "Filter_RadioShowSpecific");
        }



        /// <summary>
        /// No range check here; IsValid reports a maximum below the minimum.
        /// </summary>
        private void udMinSize_OnValueChange_(object sender, EventArgs e)
        {
            StorageSizeFilter sizeFilter = _filter as StorageSizeFilter;
            sizeFilter.MinValue = udMinSize_.Value;
            _FireStateChanged();
        }

        private void udMaxSize_OnValueChange_(object sender, EventArgs e)
        {
            StorageSizeFilter sizeFilter = _filter as StorageSizeFilter;
            sizeFilter.MaxValue = udMaxSize_.Value;
            _FireStateChanged();
        }

        /// <summary>
        /// A null selection leaves the filter's last unit unchanged.
        /// </summary>
        private void cbUnits_SelectedItemChanged_(object sender, EventArgs e)
        {
            StorageSizeFilter sizeFilter = _filter as StorageSizeFilter;

            if(cbUnits_.SelectedItem == null)
            {
                return;
            }
            sizeFilter.Units = (StorageSizeUnits)(int)cbUnits_.SelectedItem.Values[1];
            _FireStateChanged();
        }



        private abstract class Strings
        {
            public const string StorageSizeFilterControl_Unlimited = "StorageSizeFilterControl_Unlimited";
            public const string StorageSizeFilterControl_InvalidMaxValue = "StorageSizeFilterControl_InvalidMaxValue";
        }
    }
}
