/*
 * Wraps a time filter editor with two radio buttons that choose between showing all results and
 * applying the time filter. Initialize checks its arguments, stores them in base-class fields,
 * passes the same filter to the inner control, sets the radio labels, then loads the filter state
 * and attaches handlers. Radio changes write the filter's Enabled flag and enable or disable the
 * inner editor. Both radio changes and inner-editor state changes are passed on through
 * _FireStateChanged, and validity comes from the inner editor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;
using Caltavex.Common.Queries;
using Caltavex.Common.Events;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.QueryFilters
{
	/// <summary>
	/// This control is used to contain a time filter control.
	/// The control is equipped with two radio buttons which 
	/// indicates weither to apply the time filter or not.
	/// </summary>
	public class ExtendedTimeQueryFilterControl : BaseQueryFilterControl
	{
		private System.ComponentModel.IContainer components;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout controlLayoutMgr;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton radioShowAll;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton radioShowSpecific;
		/// <summary>
		/// Shares the same TimeFilter instance as this control, so edits made in it and the Enabled
		/// flag set here act on one object.
		/// </summary>
		private Caltavex.Protector.Admin.UI.Worlds.Events.Controls.QueryFilters.TimeQueryFilterControl innerQueryControl;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ExtendedTimeQueryFilterControl()
		{
			// Double buffering with all painting in WM_PAINT reduces flicker when the nested
			// controls redraw.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			UpdateStyles();
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		#region IQueryFilterControl Members

		/// <summary>
		/// Returns true if the time filter state is valid.
		/// </summary>
		public override bool IsValid 
		{
			get 
			{
				bool result = innerQueryControl.IsValid;
				// _errorMessage is refreshed only inside this getter, so it holds the inner
				// editor's message from the last time IsValid was read.
				_errorMessage = innerQueryControl.ErrorMessage;
				return result;
			}
		}

		/// <summary>
		/// Initializes the time filter with the value it should start from.
		/// </summary>
		/// <param name="filter"></param>
		/// <param name="eventLocalizer"></param>
		/// <param name="resourceManager"></param>
		public override void Initialize(IQueryFilter filter, EventLocalizer eventLocalizer
			, System.Resources.ResourceManager resourceManager)
		{
			if(filter == null)
				throw new ArgumentNullException("filter");
			// RealFilter casts with "as", so any other filter type would make it null; rejecting
			// it here keeps RealFilter non-null afterwards.
			if(! (filter is TimeFilter))
				throw new ArgumentException("Wrong filter type");
			if(eventLocalizer == null)
				throw new ArgumentNullException("eventLocalizer");
			if(resourceManager == null)
				throw new ArgumentNullException("resourceManager");

			_filter = filter;
			_eventLocalizer = eventLocalizer;
			_resourceManager = resourceManager;

			innerQueryControl.Initialize(filter, eventLocalizer, resourceManager);
			Localize();
			LoadFilterValues();
		}

		#endregion
		#region Overrides

		/// <summary>
		/// Size & shape.
		/// </summary>
		public override Size MinimumSize
		{
			// Size comes from the grid-bag layout's computed minimum for the radios and inner
			// editor, not from the base control.
			get {return LayoutUtils.GetMinimumLayoutSize(controlLayoutMgr);}
		}

		/// <summary>
		/// Size & shape.
		/// </summary>
		public override Size PreferredSize
		{
			get {return LayoutUtils.GetPreferredLayoutSize(controlLayoutMgr);}
		}

		#endregion
		#region Private Methods

		/// <summary>
		/// Loads the filter value into the GUI controls, and adds event listeners.
		/// </summary>
		private void LoadFilterValues()
		{
			// A mandatory filter cannot be switched off, so both radios are locked with the
			// specific option selected.
			if(RealFilter.Mandatory)
			{
				radioShowSpecific.Enabled = radioShowAll.Enabled = false;
				radioShowSpecific.Checked = true;
			}
			else
			{
				radioShowSpecific.Checked = RealFilter.Enabled;
				// For example, Enabled false leaves ShowSpecific unchecked, ShowAll checked and
				// the inner editor disabled.
				radioShowAll.Checked = ! radioShowSpecific.Checked;
			}
			// Handlers are attached only after the initial Checked values are set, so loading
			// neither writes back to the filter nor raises a state change.
			innerQueryControl.Enabled = radioShowSpecific.Checked;
			// Add event listeners
			radioShowAll.CheckedChanged += new EventHandler(radio_CheckedChanged);
			radioShowSpecific.CheckedChanged += new EventHandler(radio_CheckedChanged);
			innerQueryControl.StateChanged +=
				delegate(object param0, EventArgs param1) { _FireStateChanged(); };
		}

		/// <summary>
		/// Handles the radio buttons event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void radio_CheckedChanged(object sender, EventArgs e)
		{
			// Reads radioShowSpecific rather than the sender, so the result is the same whichever
			// radio raised the event.
			RealFilter.Enabled = radioShowSpecific.Checked;
			innerQueryControl.Enabled = radioShowSpecific.Checked;
			_FireStateChanged();
		}

		/// <summary>
		/// Localizes the controls.
		/// </summary>
		private void Localize()
		{
			// Labels
			radioShowAll.Text = LocalizationUtils.GetString(_resourceManager, "Filter_RadioShowAll");
			radioShowSpecific.Text = LocalizationUtils.GetString(_resourceManager, "Filter_RadioShowSpecific");
		}

		#endregion
		#region Properties

		/// <summary>
		/// A typed version of the _filter field.
		/// </summary>
		private Caltavex.Common.Queries.TimeFilter RealFilter
		{
			get {return _filter as Caltavex.Common.Queries.TimeFilter;}
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.controlLayoutMgr = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.radioShowAll = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.radioShowSpecific = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.innerQueryControl = new Caltavex.Protector.Admin.UI.Worlds.Events.Controls.QueryFilters.TimeQueryFilterControl();
			this.controlLayoutMgr.BeginInit();
			this.SuspendLayout();
			// 
			// controlLayoutMgr
			// 
			this.controlLayoutMgr.ContainerControl = this;
			// 
			// radioShowAll
			// 
			this.radioShowAll.AutoSize = true;
			this.controlLayoutMgr.SetConstraints(this.radioShowAll, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.radioShowAll.Location = new System.Drawing.Point(0, 0);
			this.controlLayoutMgr.SetMinimumSize(this.radioShowAll, new System.Drawing.Size(108, 17));
			this.radioShowAll.Name = "radioShowAll";
			this.controlLayoutMgr.SetPreferredSize(this.radioShowAll, new System.Drawing.Size(108, 17));
			this.radioShowAll.Size = new System.Drawing.Size(108, 17);
			this.radioShowAll.TabIndex = 0;
			this.radioShowAll.TabStop = true;
			this.radioShowAll.Text = "_radioShowAll";
			this.radioShowAll.UseVisualStyleBackColor = true;
			// 
			// radioShowSpecific
			// 
			this.radioShowSpecific.AutoSize = true;
			this.controlLayoutMgr.SetConstraints(this.radioShowSpecific, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
			this.radioShowSpecific.Location = new System.Drawing.Point(0, 22);
			this.controlLayoutMgr.SetMinimumSize(this.radioShowSpecific, new System.Drawing.Size(137, 17));
			this.radioShowSpecific.Name = "radioShowSpecific";
			this.controlLayoutMgr.SetPreferredSize(this.radioShowSpecific, new System.Drawing.Size(137, 17));
			this.radioShowSpecific.Size = new System.Drawing.Size(137, 17);
			this.radioShowSpecific.TabIndex = 1;
			this.radioShowSpecific.TabStop = true;
			this.radioShowSpecific.Text = "_radioShowSpecific";
			this.radioShowSpecific.UseVisualStyleBackColor = true;
			// 
			// innerQueryControl
			// 
			this.controlLayoutMgr.SetConstraints(this.innerQueryControl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 0, 0), 0, 0, false));
			this.innerQueryControl.Location = new System.Drawing.Point(15, 44);
			this.controlLayoutMgr.SetMinimumSize(this.innerQueryControl, new System.Drawing.Size(319, 182));
			this.innerQueryControl.Name = "innerQueryControl";
			this.controlLayoutMgr.SetPreferredSize(this.innerQueryControl, new System.Drawing.Size(319, 182));
			this.innerQueryControl.Size = new System.Drawing.Size(329, 226);
			this.innerQueryControl.TabIndex = 2;
			// 
			// ExtendedTimeQueryFilterControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.innerQueryControl);
			this.Controls.Add(this.radioShowSpecific);
			this.Controls.Add(this.radioShowAll);
			this.Name = "ExtendedTimeQueryFilterControl";
			this.Size = new System.Drawing.Size(344, 270);
			this.controlLayoutMgr.EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
