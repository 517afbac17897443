/*
 * Edits an enumeration-based query filter through two radio buttons and a grid of one checkbox per
 * enum value. Initialize checks and stores the filter, localizer and resources, localizes the
 * radio text and then loads the filter's values. Loading sets the radio state from the filter's
 * Enabled flag, picks the enum values to show (all of them, only Include, or all but Exclude),
 * adds a checkbox for each, and only then attaches the radio handlers and sizes the panel.
 * Toggling a checkbox adds or removes its Int64 value in the filter's Values; toggling a radio
 * sets the filter's Enabled flag and enables or disables the checkbox panel. Both kinds of change
 * call _FireStateChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using Xceed.Grid;
using Xceed.UI;
using Xceed.Editors;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms;

using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;
using Caltavex.Common.Events;
using Caltavex.Common.Queries;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.QueryFilters
{
    /// <summary>
    /// Class that represents a filter that is based on an enumeration.
    /// </summary>
    public class EnumerationQueryFilterControl : BaseQueryFilterControl
    {
        #region Constants

        /// <summary>
        /// These four values are passed to the Insets of every checkbox that _AddCheckBox places in
        /// the center grid.
        /// </summary>
        private const Int32 DEFAULT_CHECKBOX_LEFT_MARGIN = 5;
        private const Int32 DEFAULT_CHECKBOX_RIGHT_MARGIN = 10;
        private const Int32 DEFAULT_CHECKBOX_TOP_MARGIN = 5;
        private const Int32 DEFAULT_CHECKBOX_BOTTOM_MARGIN = 0;

        #endregion

        #region Fields

        /// <summary>
        /// Lays out the checkboxes and the two placeholder panels inside _centerPanel. The
        /// placeholders are moved as checkboxes are added, so the grid stays packed toward the top
        /// left.
        /// </summary>
        private GridBagLayout _centerGridBagLayout;
        private System.ComponentModel.IContainer components;
        private LayoutPanel _centerPanel;
        private System.Windows.Forms.Panel _bottomPlaceHolderPanel;
        private System.Windows.Forms.Panel _rightPlaceHolderPanel;
        /// <summary>
        /// Lays out the two radio buttons (rows 0 and 1) and _centerPanel (row 2) inside the
        /// control itself. MinimumSize and PreferredSize are computed from it.
        /// </summary>
        private GridBagLayout _mainGridBagLayout;
        private LayoutRadioButton _radioShowSpecific;
        private LayoutRadioButton _radioShowAll;
        /// <summary>
        /// Holds every checkbox added, in the order it was added. IsValid searches it for a checked
        /// and enabled box.
        /// </summary>
        private List<LayoutCheckBox> _checkboxes;

        /// <summary>
        /// Row of the last checkbox placed. It starts at -1 so that the first increment in
        /// _GetGridXPos yields row 0.
        /// </summary>
        private Int32 _lastRowIndex = -1;
        /// <summary>
        /// Column of the last checkbox placed. It grows only when a column reaches MaxRows.
        /// </summary>
        private Int32 _lastColumnIndex = 0;
        /// <summary>
        /// Rows allowed per column. The default of -1 means no limit, so every checkbox goes into
        /// column 0.
        /// </summary>
        private Int32 _rows = -1;

		#endregion

		#region String IDs

		private static class Strings
		{
			/// <summary>
			/// Resource key for the message that IsValid stores when the filter is enabled but no
			/// enabled checkbox is checked.
			/// </summary>
			public const string EnumerationQueryFilterControl_NoSelection = "EnumerationQueryFilterControl_NoSelection";
		}

		#endregion

		#region Construction

		/// <summary>
        /// Constructs an EnumerationQueryFilterControl.
        /// </summary>
        public EnumerationQueryFilterControl()
        {
            // Creates the child controls first, because _Init sets _radioShowAll.Checked and
            // computes MinimumSize from the main layout.
            InitializeComponent();
            _Init();          
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes the control based on a filter.
        /// </summary>
        /// <param name="filter">IQueryFilter to load the control with.</param>
        /// <param name="eventLocalizer">ILocalizer to use for showing the type values.</param>
        /// <param name="resourceManager">ResourceManager to use for localizing the controls.</param>
        /// <exception cref="ArgumentException">If filter is not an EnumerationFilter.</exception>
        public override void Initialize(Caltavex.Common.Queries.IQueryFilter filter, 
                            EventLocalizer eventLocalizer, 
                            ResourceManager resourceManager)
        {
            #region Input Validation

            // An ArgumentNullException is thrown for a null filter and an ArgumentException for
            // any filter that is not an EnumerationFilter. Later methods therefore cast _filter
            // without checking.
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }
            else if (filter as EnumerationFilter == null)
            {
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

            #endregion

            // These stored values are read by _Localize, _LoadFilterValues, IsValid and the event
            // handlers.
            _filter = filter;
            _eventLocalizer = eventLocalizer;
            _resourceManager = resourceManager;

            _Localize();
            // Each call appends one checkbox per shown enum value to the grid and to _checkboxes.
            _LoadFilterValues();
        }

        /// <summary>
        /// Sets/Gets the maximum number of rows a column can have.
        /// </summary>
        public Int32 MaxRows
        {
            // Returns -1 unless a limit was set.
            get
            {
                return _rows;
            }
            set
            {
                // Only _GetGridXPos reads this value, when a checkbox is placed. It must therefore
                // be set before Initialize to affect the layout. A value of 0 gives each checkbox
                // its own column, starting at column 1.
                _rows = value;
            }
        }

        #endregion

        #region BaseQueryFilterControl Members

        /// <summary>
        /// Gets a value indicating whether the control is valid or not.
        /// </summary>
        public override bool IsValid
        {
            get 
            {
                // Reading this property also sets _errorMessage as a side effect. The message is
                // cleared when the result is true and set from resources when it is false.
                Boolean retVal = false;
                // With "show all" chosen, the filter is disabled and applies no restriction, so no
                // checkbox is needed.
                if (!_filter.Enabled)
                {
                    _errorMessage = String.Empty;
                    retVal = true;
                }
                else
                {
                    foreach (LayoutCheckBox checkBox in _checkboxes)
                    {
                        if (checkBox.Checked)
                        {
                            // A checkbox counts only if it is also enabled. Disabling _centerPanel
                            // makes its children report Enabled as false.
                            if (checkBox.Enabled)
                            {
                                _errorMessage = String.Empty;
                                retVal = true;
                            }
                        }
                    }
                }
                // A result of false here means the filter is enabled but every checkbox is
                // unchecked or disabled.
                if (retVal == false)
                {
                    _errorMessage = LocalizationUtils.GetString(_resourceManager, Strings.EnumerationQueryFilterControl_NoSelection);
                }

                return retVal;
            }
        }

        /// <summary>
        /// Gets the minimum size of the control.
        /// </summary>
        public override Size MinimumSize
        {
            get
            {
                // The layout manager's minimum size plus its near, far, top and bottom margins.
                // _Init and _LoadFilterValues resize the control to this value.
                Int32 width = 0;
                Int32 height = 0;

                // Compute layout size for layout manager, padding is for borders.
                width = _mainGridBagLayout.MinimumLayoutSize().Width
                            + _mainGridBagLayout.HorzFarMargin
                            + _mainGridBagLayout.HorzNearMargin;

                height = _mainGridBagLayout.MinimumLayoutSize().Height
                            + _mainGridBagLayout.TopMargin
                            + _mainGridBagLayout.BottomMargin;

                return new Size(width, height);
            }
        }

        /// <summary>
        /// Gets the preferred size of the control.
        /// </summary>
        public override Size PreferredSize
        {
            get
            {
                // Same sum as MinimumSize, but it uses the layout's preferred size.
                Int32 width = 0;
                Int32 height = 0;

                // Compute layout size for layout manager, padding is for borders.
                width = _mainGridBagLayout.PreferredLayoutSize().Width
                            + _mainGridBagLayout.HorzFarMargin
                            + _mainGridBagLayout.HorzNearMargin;

                height = _mainGridBagLayout.PreferredLayoutSize().Height
                            + _mainGridBagLayout.TopMargin
                            + _mainGridBagLayout.BottomMargin;

                return new Size(width, height);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Localizes all the controls in the filter.
        /// </summary>
        private void _Localize()
        {
            // These resource keys are shared filter strings and are not part of the Strings class.
            _radioShowAll.Text = LocalizationUtils.GetString(_resourceManager, "Filter_RadioShowAll");
            _radioShowSpecific.Text = LocalizationUtils.GetString(_resourceManager, "Filter_RadioShowSpecific");
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if the control is being disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // The container also owns both GridBagLayout instances created in InitializeComponent,
            // so they are disposed here too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the control.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._centerGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._centerPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._bottomPlaceHolderPanel = new System.Windows.Forms.Panel();
            this._rightPlaceHolderPanel = new System.Windows.Forms.Panel();
            this._mainGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._radioShowAll = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this._radioShowSpecific = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            ((System.ComponentModel.ISupportInitialize)(this._centerGridBagLayout)).BeginInit();
            this._centerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // _centerPanel
            // 
            this._centerGridBagLayout.ContainerControl = this._centerPanel;
            this._mainGridBagLayout.SetConstraints(this._centerPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Fill, new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 0, 0), 0, 0, false));
            this._centerPanel.Controls.Add(this._bottomPlaceHolderPanel);
            this._centerPanel.Controls.Add(this._rightPlaceHolderPanel);
            this._centerPanel.Location = new System.Drawing.Point(15, 44);
            this._mainGridBagLayout.SetMinimumSize(this._centerPanel, new System.Drawing.Size(292, 182));
            this._centerPanel.Name = "_centerPanel";
            this._centerPanel.PreferredSize = new System.Drawing.Size(292, 182);
            this._mainGridBagLayout.SetPreferredSize(this._centerPanel, new System.Drawing.Size(292, 182));
            this._centerPanel.Size = new System.Drawing.Size(292, 182);
            this._centerPanel.TabIndex = 2;
            // 
            // _bottomPlaceHolderPanel
            // 
            this._centerGridBagLayout.SetConstraints(this._bottomPlaceHolderPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 100, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._bottomPlaceHolderPanel.Location = new System.Drawing.Point(0, 0);
            this._centerGridBagLayout.SetMinimumSize(this._bottomPlaceHolderPanel, new System.Drawing.Size(0, 0));
            this._bottomPlaceHolderPanel.Name = "_bottomPlaceHolderPanel";
            this._centerGridBagLayout.SetPreferredSize(this._bottomPlaceHolderPanel, new System.Drawing.Size(0, 0));
            this._bottomPlaceHolderPanel.Size = new System.Drawing.Size(0, 0);
            this._bottomPlaceHolderPanel.TabIndex = 3;
            // 
            // _rightPlaceHolderPanel
            // 
            this._centerGridBagLayout.SetConstraints(this._rightPlaceHolderPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(100, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._rightPlaceHolderPanel.Location = new System.Drawing.Point(0, 0);
            this._centerGridBagLayout.SetMinimumSize(this._rightPlaceHolderPanel, new System.Drawing.Size(0, 0));
            this._rightPlaceHolderPanel.Name = "_rightPlaceHolderPanel";
            this._centerGridBagLayout.SetPreferredSize(this._rightPlaceHolderPanel, new System.Drawing.Size(0, 0));
            this._rightPlaceHolderPanel.Size = new System.Drawing.Size(0, 0);
            this._rightPlaceHolderPanel.TabIndex = 2;
            // 
            // _radioShowAll
            // 
            this._mainGridBagLayout.ContainerControl = this;
            this._radioShowAll.AutoSize = true;
            this._mainGridBagLayout.SetConstraints(this._radioShowAll, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._radioShowAll.Location = new System.Drawing.Point(0, 0);
            this._radioShowAll.Name = "_radioShowAll";
            this._radioShowAll.Size = new System.Drawing.Size(108, 17);
            this._radioShowAll.TabIndex = 3;
            this._radioShowAll.TabStop = true;
            this._radioShowAll.Text = "_radioShowAll";
            this._radioShowAll.UseVisualStyleBackColor = true;
            // 
            // _radioShowSpecific
            // 
            this._radioShowSpecific.AutoSize = true;
            this._mainGridBagLayout.SetConstraints(this._radioShowSpecific, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._radioShowSpecific.Location = new System.Drawing.Point(0, 22);
            this._radioShowSpecific.Name = "_radioShowSpecific";
            this._radioShowSpecific.Size = new System.Drawing.Size(137, 17);
            this._radioShowSpecific.TabIndex = 4;
            this._radioShowSpecific.TabStop = true;
            this._radioShowSpecific.Text = "_radioShowSpecific";
            this._radioShowSpecific.UseVisualStyleBackColor = true;
            // 
            // EnumerationQueryFilterControl
            // 
            this.Controls.Add(this._radioShowSpecific);
            this.Controls.Add(this._radioShowAll);
            this.Controls.Add(this._centerPanel);
            this.Name = "EnumerationQueryFilterControl";
            this.Size = new System.Drawing.Size(307, 226);
            ((System.ComponentModel.ISupportInitialize)(this._centerGridBagLayout)).EndInit();
            this._centerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Initializes the control.
        /// </summary>
        private void _Init()
        {

            // Turns on double-buffered painting for the control.
            SetStyle(ControlStyles.UserPaint |
                    ControlStyles.AllPaintingInWmPaint |
                    ControlStyles.DoubleBuffer, true);
            UpdateStyles();
			
			// Created here so that it exists before any _AddCheckBox call and before IsValid can
			// be read.
			_checkboxes = new List<LayoutCheckBox>();
            // Set before the radio handlers are attached in _LoadFilterValues, so it does not
            // touch the not-yet-set _filter or raise a state change.
            _radioShowAll.Checked = true;

            PerformLayout();
            // At this point the center panel still has its designer size of 292 by 182.
            Size = MinimumSize;
  
        }

        /// <summary>
        /// Event for when a checkbox's checked state is changed.
        /// </summary>
        /// <param name="sender">The control that sent the event.</param>
        /// <param name="e">Arguments to the event.</param>
        private void _CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Tag always holds a boxed Int64 from _LoadFilterValues, which the unboxing casts
            // below require.
            LayoutCheckBox checkBox = (LayoutCheckBox)sender;
            EnumerationFilter enumFilter = _filter as EnumerationFilter;

            if (checkBox.Checked)
            {
                // Keeps the filter's Values in step with the box. For example, checking the box
                // tagged 4 adds 4, and unchecking it removes 4.
                enumFilter.Values.Add((Int64)checkBox.Tag);
            }
            else
            {
                enumFilter.Values.Remove((Int64)checkBox.Tag);
            }
            // Listeners are notified after the filter has already been updated.
            _FireStateChanged();
        }

        /// <summary>
        /// Gets the x position the control should be placed in in the grid.
        /// </summary>
        /// <returns>
        /// The x position the control should be placed in in the grid.
        /// </returns>
        private Int32 _GetGridXPos()
        {
            // If we limited the number of controls per column
            if (_rows == -1 || _rows > (_lastRowIndex + 1))
            {
                // The column has room, so the next row is used. For example, with MaxRows 3 the
                // rows go 0, 1, 2 in column 0.
                _lastRowIndex++;
            }
            else
            {
                // The column is full: move to the next column and restart at row 0. With MaxRows
                // 3, the fourth checkbox lands at column 1, row 0.
                _lastColumnIndex++;
                _lastRowIndex = 0;
            }

            // Moves the right placeholder one column past the last used column. Its horizontal
            // weight of 1 takes up the extra width, which keeps the checkboxes packed to the left.
            _centerGridBagLayout.SetConstraints(_rightPlaceHolderPanel,
                                                new GridBagConstraints(_lastColumnIndex + 1,
                                                                        0,
                                                                        1,
                                                                        1,
                                                                        1.0f,
                                                                        0.0f,
                                                                        AnchorTypes.Center,
                                                                        FillType.Horizontal,
                                                                        new Insets(0, 0, 0, 0),
                                                                        0,
                                                                        0,
                                                                        false));

            // Moves the bottom placeholder below every checkbox row, at row Max(MaxRows, last row
            // + 2). Its vertical weight of 1 takes up the extra height. For example, with no limit
            // and three checkboxes it goes to row 4.
            _centerGridBagLayout.SetConstraints(_bottomPlaceHolderPanel,
                                                new GridBagConstraints(0,
                                                                        (Int32)Math.Max(_rows, (_lastRowIndex + 2)),
                                                                        1,
                                                                        1,
                                                                        0.0f,
                                                                        1.0f,
                                                                        AnchorTypes.Center,
                                                                        FillType.Vertical,
                                                                        new Insets(0, 0, 0, 0),
                                                                        0,
                                                                        0,
                                                                        false));

            // Only the column is returned. The row is left in _lastRowIndex for the caller to
            // read.
            return _lastColumnIndex;
        }

        /// <summary>
        /// Adds a checkbox to the control.
        /// </summary>
        /// <param name="text">Text to show in control.</param>
        /// <param name="tag">Value to associate with control.</param>
        /// <param name="isChecked">Indicate whether to check control.</param>
        private void _AddCheckBox(String text, Object tag, bool isChecked)
        {
			LayoutCheckBox checkBox = null;
			
			checkBox = new LayoutCheckBox();
				
			checkBox.Text = text;
		    checkBox.Tag = tag;
		    // Set before the CheckedChanged handler is attached, so loading a checked box does not
		    // add its value to the filter a second time.
		    checkBox.Checked = isChecked;
			checkBox.AutoSize = true;
			checkBox.UIStyle = UIStyle.Office2007Blue; 

            checkBox.CheckedChanged += new EventHandler(_CheckBox_CheckedChanged);

			_centerPanel.Controls.Add(checkBox);
			// C# evaluates arguments left to right, so _GetGridXPos runs first and updates
			// _lastRowIndex before the next argument reads it.
			_centerGridBagLayout.SetConstraints(checkBox,
												new GridBagConstraints(_GetGridXPos(),
																		_lastRowIndex,
																		1,
																		1,
																		0.0f,
																		0.0f,
																		AnchorTypes.Left,
																		FillType.None,
																		new Insets(DEFAULT_CHECKBOX_TOP_MARGIN,
																					DEFAULT_CHECKBOX_LEFT_MARGIN,
																					DEFAULT_CHECKBOX_RIGHT_MARGIN,
																					DEFAULT_CHECKBOX_BOTTOM_MARGIN),
																		0,
																		0,
																		false));
			// Registers the box for IsValid.
			_checkboxes.Add(checkBox);
        }

        /// <summary>
        /// Event invoked when the show all radio checked state changes.
        /// </summary>
        /// <param name="sender">The control that invoked the event.</param>
        /// <param name="e">Parameters for event.</param>
        private void _radioShowAll_CheckedChanged(object sender, EventArgs e)
        {
            // Guards against the event firing before Initialize has stored a filter.
            if (_filter != null)
            {
                EnumerationFilter enumerationFilter = _filter as EnumerationFilter;
                // The filter is enabled exactly when "show all" is not checked, that is, when
                // specific values are chosen.
                enumerationFilter.Enabled = !_radioShowAll.Checked;
            }
            _UpdateControls();

            _FireStateChanged();
        }

        /// <summary>
        /// Event invoked when the show specific radio checked state changes.
        /// </summary>
        /// <param name="sender">The control that invoked the event.</param>
        /// <param name="e">Parameters for event.</param>
        private void _radioShowSpecific_CheckedChanged(object sender, EventArgs e)
        {
            if (_filter != null)
            {
                EnumerationFilter enumerationFilter = _filter as EnumerationFilter;
                // Uses the same rule as the "show all" handler, so both handlers leave the filter
                // in the same state.
                enumerationFilter.Enabled = !_radioShowAll.Checked;
            }
            _UpdateControls();

            _FireStateChanged();
        }

        /// <summary>
        /// Updates the state of controls based on the radio button selection.
        /// </summary>
        private void _UpdateControls()
        {
            // Disabling the panel disables all of its checkboxes at once.
            _centerPanel.Enabled = _radioShowSpecific.Checked;
        }

        /// <summary>
        /// Loads the values from the filter.
        /// </summary>
        private void _LoadFilterValues()
        {
            // Initialize has already ensured that this cast succeeds.
            EnumerationFilter filter = _filter as EnumerationFilter;
            List<System.Enum> enumValues = new List<Enum>();

            // Layout is paused while checkboxes are added. ResumeLayout at the end restarts it.
            SuspendLayout();

            // Set radio buttons
            if (filter.Enabled == false)
            {
                // The radio handlers are not attached yet, so this only reflects the filter's
                // state and does not write it back or raise a change.
                _radioShowAll.Checked = true;
            }
            else
            {
                _radioShowSpecific.Checked = true;
            }

            _UpdateControls();

			Array values;
			
			
			//  build the list of enum values to construct the filter by.
			if  (filter.Include == null && filter.Exclude == null)
			{
				//  Neither collections are specified, show all values.
				values = Enum.GetValues(filter.ColumnType);
				
				// With neither Include nor Exclude set, every value of the enum type is shown, in
				// the order Enum.GetValues returns them.
				foreach (Enum enumVal in values)
				{
					enumValues.Add(enumVal);
				}
			}
			else if (filter.Include != null)
			{
				//  Include collection is set, show only those values.
				foreach (Int64 val in filter.Include)
				{
					// Include takes precedence when both collections are set. Values are shown in
					// Include's order and are converted with Enum.ToObject, which also accepts
					// numbers that are not named members.
					enumValues.Add((Enum)Enum.ToObject(filter.ColumnType, val));
				}
			}
			else if (filter.Exclude != null)
			{
				//  Exclude collection is set, show all those values not in collection.
				Array val;
				
				val = Enum.GetValues(filter.ColumnType);
				
				foreach (Enum enumVal in val)
				{
					// Enum values are compared to Exclude as Int64.
					if (filter.Exclude.Contains(Convert.ToInt64(enumVal)) == false)
					{
						enumValues.Add(enumVal);
					}
				}
			}
            
          
			foreach (Enum enumVal in enumValues)
            {
	            // A box starts checked when its Int64 value is already in the filter's Values.
	            Boolean isChecked = filter.Values.Contains(Convert.ToInt64(enumVal));

                // The localizer supplies the displayed text. The Int64 tag is what
                // _CheckBox_CheckedChanged later adds to or removes from Values.
                _AddCheckBox(_eventLocalizer.ToString(enumVal), Convert.ToInt64(enumVal), isChecked);
            }

            // The radio handlers are attached only after the loading above, so they respond only
            // to later user changes.
            _radioShowAll.CheckedChanged += new EventHandler(_radioShowAll_CheckedChanged);
            _radioShowSpecific.CheckedChanged += new EventHandler(_radioShowSpecific_CheckedChanged);

            // Set the min, prefeered size of the panel
            Int32 width = 0;
            // The center panel's size is derived from its grid layout plus that layout's margins,
            // now that all checkboxes are placed.
            Int32 height = 0;

            // Compute layout size for layout manager, padding is for borders.
            width = _centerGridBagLayout.MinimumLayoutSize().Width
                        + _centerGridBagLayout.HorzFarMargin
                        + _centerGridBagLayout.HorzNearMargin;

            height = _centerGridBagLayout.MinimumLayoutSize().Height
                        + _centerGridBagLayout.TopMargin
                        + _centerGridBagLayout.BottomMargin;


            // Feeding this size into the panel lets the main layout reserve room for every
            // checkbox when MinimumSize is computed below.
            _centerPanel.MinimumSize = new Size(width, height);
            _centerPanel.PreferredSize = new Size(width, height);

            // The control is resized again, now including the filled checkbox grid.
            Size = MinimumSize;
            ResumeLayout();
        }
        #endregion
    }
}
