/*
 * Binds a two-choice vendor filter to a DelegatedFilter wrapping a TextFilter: "show all" disables
 * the outer filter, while "show specific" enables it and puts the chosen vendor's ID into the
 * inner filter's text. The constructor builds the controls and fills the vendor list from the
 * VendorMapper service. Initialize must then be called to attach the filter, localize the radio
 * texts and restore the stored selection. Only after that are the radio handlers attached, so
 * later user changes write back to the filter and raise state-change notifications.
 */
namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.QueryFilters
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Resources;
	using System.Windows.Forms;

	using Common;
	using Common.Events;
	using Common.Queries;

	using Caltavex.Backend.Console.Common;

	using Utils;
	using Utils.DependencyInjection;
	using Utils.Resources;
	using Utils.Services;

	using Xceed.Editors;


	/// <summary>
	///		VendorName query filter control.
	/// </summary>
	public class VendorNameQueryFilterControl : BaseQueryFilterControl
	{

		/// <summary>
		///		Control columns, in order.
		/// </summary>
		private enum Columns
		{ 
			/// <summary>
			///		Vendor ID (VID)
			/// </summary>
			ID, 
	
			/// <summary>
			///		Vendor name.
			/// </summary>
			Name
		}

		public VendorNameQueryFilterControl()
		{
			// Designer setup must come first because _Init sets styles, layout sizes and items on
			// the controls it creates.
			InitializeComponent();

			_Init();
		}

		#region Public Properties

		/// <summary>
		///		Gets a value that tells the caller wether the control's state is currently valid.
		/// </summary>
		public override bool IsValid
		{
			get
			{
				// No input here can be invalid, so the error text is cleared and the state is
				// always reported valid.
				_errorMessage = string.Empty;
				return true;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		///     Initializes the control.
		/// </summary>
		/// <param name="filter">
		///     An instance of <see cref="IQueryFilter"/> to bind the control to. This is the filter
		///     object that the control will update as the user interacts with it.
		/// </param>
		/// <exception cref="ArgumentNullException">
		///     <paramref name="filter"/> is a null reference.
		/// </exception>
		/// <exception cref="ArgumentException">
		///     <paramref name="filter"/> is not a <see cref="DelegatedFilter"/>, or its
		///     inner filter is not a <see cref="TextFilter"/>
		/// </exception>
		/// <exception cref="ArgumentNullException">
		///     <paramref name="eventLocalizer"/> is a null reference.
		/// </exception>
		/// <exception cref="ArgumentNullException">
		///     <paramref name="resourceManager"/> is a null reference.
		/// </exception>
		public override void Initialize(
			IQueryFilter filter,
			EventLocalizer eventLocalizer,
			ResourceManager resourceManager
			)
		{
			if (eventLocalizer == null)
			{
				throw new ArgumentNullException("eventLocalizer");
			}

			if (resourceManager == null)
			{
				throw new ArgumentNullException("resourceManager");
			}

			_delegatedFilter = filter as DelegatedFilter;

			if (_delegatedFilter == null)
			{
				throw new ArgumentException(
					"Filter has wrong type or is null. Expecting a DelegatedFilter."
					);
			}

			// The vendor ID is stored in this inner text filter, while the outer filter only
			// switches filtering on or off.
			_innerFilter = _delegatedFilter.InnerFilter as TextFilter;

			if (_innerFilter == null)
			{
				throw new ArgumentException(
					"Inner filter has wrong type or is null. Expecting a TextFilter"
					);
			}

			_filter = filter;

			_eventLocalizer = eventLocalizer;
			_resourceManager = resourceManager;

			// Localizing before loading values means the radio texts are set before the radios are
			// checked and their handlers attached.
			_Localize();

			_LoadFilterValues();
		}

		/// <summary>
		///     Gets the required minimum size to display this control.
		/// </summary>
		public override Size MinimumSize
		{
			get
			{
				// The layout's preferred size plus its margins, e.g. a preferred 200x60 with
				// margins of 5 on each side gives 210x70; PreferredSize below computes the same
				// value.
				int nWidth = gridBagLayout.PreferredLayoutSize().Width + gridBagLayout.HorzFarMargin + gridBagLayout.HorzNearMargin;
				int nHeight = gridBagLayout.PreferredLayoutSize().Height + gridBagLayout.TopMargin + gridBagLayout.BottomMargin;

				return (new Size(nWidth, nHeight));
			}
		}

		/// <summary>
		///     Gets the desired size to display this control.
		/// </summary>
		public override Size PreferredSize
		{
			get
			{
				int nWidth = gridBagLayout.PreferredLayoutSize().Width + gridBagLayout.HorzFarMargin + gridBagLayout.HorzNearMargin;
				int nHeight = gridBagLayout.PreferredLayoutSize().Height + gridBagLayout.TopMargin + gridBagLayout.BottomMargin;

				return (new Size(nWidth, nHeight));
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		///		Loads filter values into control.
		/// </summary>
		private void _LoadFilterValues()
		{
			// The first vendor is the default whenever the stored text matches no entry.
			_comboBox.SelectedIndex = 0;

			foreach (ComboBoxItem item in _comboBox.Items)
			{
				string vendorVidText = Convert.ToString(item.Values[(int)Columns.ID]);

				// The match is case-insensitive and stops at the first vendor whose ID equals the
				// filter text.
				if (string.Compare(vendorVidText, _innerFilter.Text, true) == 0)
				{
					_comboBox.SelectedItem = item;
					break;
				}
			}

			if (_filter.Enabled == false)
			{
				_radioShowAll.Checked = true;
			}
			else
			{
				_radioShowSpecific.Checked = true;
			}

			_UpdateControls();

			// Handlers are attached only after the radios reflect the filter, so restoring the
			// state neither writes back to the filter nor fires a state change.
			_radioShowAll.CheckedChanged += new EventHandler(this._radioShowAll_CheckedChanged);
			_radioShowSpecific.CheckedChanged += new EventHandler(this._radioShowSpecific_CheckedChanged);
		}

		/// <summary>
		///		Localizes all texts.
		/// </summary>
		private void _Localize()
		{
			_radioShowAll.Text = LocalizationUtils.GetString(_resourceManager, "Filter_RadioShowAll");
			_radioShowSpecific.Text = LocalizationUtils.GetString(_resourceManager, "Filter_RadioShowSpecific");
		}

		private void _Init()
		{
			// optimize drawing
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			UpdateStyles();

			// The right placeholder panel has to enforce a zero
			// size in order to bypass our gridbag layout limitations.
			gridBagLayout.SetMinimumSize(pnlRightPlaceholder, new Size(0, 0));
			// These zero sizes replace the 0x20 sizes set by the designer.
			gridBagLayout.SetPreferredSize(pnlRightPlaceholder, new Size(0, 0));

			_radioShowAll.Checked = true;

			// Filling happens before index 0 is selected so that there is an item to select.
			_FillVendorNames();

			_comboBox.SelectedIndex = 0;
			// The handler is attached after the first selection because _innerFilter is not yet
			// set before Initialize runs.
			_comboBox.SelectedIndexChanged += new EventHandler(this._comboBox_SelectedIndexChanged);

			PerformLayout();

			// PerformLayout runs first so that MinimumSize is computed from the finished layout.
			Size = MinimumSize;
		}

		private void _FillVendorNames()
		{
			IServiceRegistry serviceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
			IVendorMapper vendorMapper = serviceRegistry.GetService<IVendorMapper>("VendorMapper");
			IDictionary<string, string> vendors = vendorMapper.GetAllVendors();

			foreach (KeyValuePair<string, string> item in vendors)
			{
				// The dictionary key goes to the ID column and its value to the name column,
				// matching the Columns order.
				_comboBox.Items.Add(new object[] { item.Key, item.Value });
			}
		}

		private void _radioShowAll_CheckedChanged(Object sender, EventArgs e)
		{
			if (_filter != null)
			{
				// Filtering is on exactly when "show all" is not checked.
				_filter.Enabled = !_radioShowAll.Checked;
			}

			_UpdateControls();

			_FireStateChanged();
		}

		private void _radioShowSpecific_CheckedChanged(Object sender, EventArgs e)
		{
			if (_filter != null)
			{
				_filter.Enabled = !_radioShowAll.Checked;

				// The shown vendor becomes the filter text when specific-vendor mode is chosen.
				if (_radioShowSpecific.Checked && _comboBox.SelectedItem != null)
				{
					// Copying the shown vendor here keeps the filter text in step with the combo
					// even if the user never changes the selection.
					_innerFilter.Text = Convert.ToString(_comboBox.SelectedItem.Values[(int)Columns.ID]);
				}
			}

			_UpdateControls();

			_FireStateChanged();
		}

		private void _UpdateControls()
		{
			// The vendor list can only be edited while a specific vendor is being filtered.
			_comboBox.Enabled = _radioShowSpecific.Checked;
		}

		private void _comboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Each selection change overwrites the filter's text with the newly selected vendor's
			// ID.
			_innerFilter.Text = Convert.ToString(_comboBox.SelectedItem.Values[(int)Columns.ID]);
		}


		/// <summary>
		///     Releases the resources used by this instance.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					// The container holds the designer components, including the grid-bag layout.
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Private Fields

		/// <summary>
		/// Set by Initialize from the delegated filter's inner filter; it holds the selected vendor
		/// ID as text.
		/// </summary>
		private Caltavex.Common.Queries.TextFilter _innerFilter;
		private Caltavex.Common.Queries.DelegatedFilter _delegatedFilter;

		#endregion

		#region Component Designer

		/// <summary>
		/// The combo shows only the vendor name through DisplayFormat, while each item also keeps
		/// the VID in column 0, which is the value written to the filter.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._comboBox = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
			this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._radioShowSpecific = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this._radioShowAll = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.pnlRightPlaceholder = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this._comboBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._comboBox.DropDownControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
			this.SuspendLayout();
			// 
			// _comboBox
			// 
			this._comboBox.AllowFreeText = false;
			this._comboBox.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("VID", typeof(string), 50, -1, Xceed.Editors.ColumnSortDirection.Ascending, false),
            new Xceed.Editors.ColumnInfo("Vendor Name", typeof(string), 200, -1, Xceed.Editors.ColumnSortDirection.Descending, true)});
			gridBagLayout.SetConstraints(this._comboBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 0, 0), 0, 0, false));
			this._comboBox.Controls.Add(this._comboBox.TextBoxArea);
			this._comboBox.DisplayFormat = "%Vendor Name%";
			this._comboBox.DropDownControl.TabIndex = 0;
			this._comboBox.DropDownResizable = true;
			this._comboBox.Location = new System.Drawing.Point(15, 44);
			this._comboBox.Name = "_comboBox";
			this._comboBox.TabIndex = 0;
			this._comboBox.UIStyle = Xceed.UI.UIStyle.Office2003;
			// 
			// gridBagLayout
			// 
			this.gridBagLayout.ContainerControl = this;
			// 
			// _radioShowSpecific
			// 
			this._radioShowSpecific.AutoSize = true;
			gridBagLayout.SetConstraints(this._radioShowSpecific, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 5, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this._radioShowSpecific.Location = new System.Drawing.Point(0, 22);
			this._radioShowSpecific.Name = "_radioShowSpecific";
			this._radioShowSpecific.Size = new System.Drawing.Size(137, 17);
			this._radioShowSpecific.TabIndex = 8;
			this._radioShowSpecific.TabStop = true;
			this._radioShowSpecific.Text = "_radioShowSpecific";
			this._radioShowSpecific.UseVisualStyleBackColor = true;
			// 
			// _radioShowAll
			// 
			this._radioShowAll.AutoSize = true;
			gridBagLayout.SetConstraints(this._radioShowAll, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 5, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this._radioShowAll.Location = new System.Drawing.Point(0, 0);
			this._radioShowAll.Name = "_radioShowAll";
			this._radioShowAll.Size = new System.Drawing.Size(108, 17);
			this._radioShowAll.TabIndex = 7;
			this._radioShowAll.TabStop = true;
			this._radioShowAll.Text = "_radioShowAll";
			this._radioShowAll.UseVisualStyleBackColor = true;
			// 
			// pnlRightPlaceholder
			// 
			gridBagLayout.SetConstraints(this.pnlRightPlaceholder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(5, 3, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.pnlRightPlaceholder.Location = new System.Drawing.Point(231, 64);
			this.gridBagLayout.SetMinimumSize(this.pnlRightPlaceholder, new System.Drawing.Size(0, 20));
			this.pnlRightPlaceholder.Name = "pnlRightPlaceholder";
			this.gridBagLayout.SetPreferredSize(this.pnlRightPlaceholder, new System.Drawing.Size(0, 20));
			this.pnlRightPlaceholder.Size = new System.Drawing.Size(42, 37);
			this.pnlRightPlaceholder.TabIndex = 9;
			// 
			// VendorNameQueryFilterControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pnlRightPlaceholder);
			this.Controls.Add(this._radioShowSpecific);
			this.Controls.Add(this._radioShowAll);
			this.Controls.Add(this._comboBox);
			this.Name = "VendorNameQueryFilterControl";
			this.Size = new System.Drawing.Size(273, 101);
			((System.ComponentModel.ISupportInitialize)(this._comboBox.DropDownControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._comboBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
			this.ResumeLayout(false);

		}

		private System.ComponentModel.IContainer components;
		private Caltavex.UI.Common.Controls.Layout.LayoutComboBox _comboBox;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton _radioShowSpecific;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton _radioShowAll;
		private System.Windows.Forms.Panel pnlRightPlaceholder;
		#endregion

	}
}
