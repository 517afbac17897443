using System;
using System.Drawing;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

// Xceed
using Xceed.Grid;

// Caltavex
using Caltavex.Utils.UI;
using Caltavex.Utils.UI.Wizard;
using Caltavex.Utils.Resources;

using Caltavex.UI.Common.Utils;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Steps
{
	/// <summary>
	/// A generic ISummaryStep implementation - not really intended for direct use
	/// </summary>
	public class SummaryStep : BaseAddMembersStep
	{
		#region Localizable strings
		/// <summary>
		/// Keys shared between the select steps, which write them, and the summary steps, which
		/// read them.
		/// </summary>
		public abstract class ConfigItems
		{
			public const string NEW_MEMBERS_DATA_SET          = "newMembers";
			public const string HIDDEN_COLUMNS_STRING_ARR     = "newMembersHiddenColumns";
			public const string READ_ONLY_COLUMNS_STRING_ARR  = "newMembersReadOnlyColumns";
			protected ConfigItems() {}
		}
		#endregion

		#region Members
		protected string    _helpKey      = string.Empty;
		protected string    _description  = string.Empty;

		protected ResourceManager _resourceManager;

		// Our controls
		protected Xceed.Grid.GridControl	_summaryGrid;

		public const string DEFAULT_NAME		= "SummaryStep";
		#endregion 

		#region .Ctor
		
		/// <summary>
		/// Default constructor
		/// </summary>
		public SummaryStep()
		{
			InitializeComponent();
			StepName		= DEFAULT_NAME;
			_SetupGrid();
		}

		#endregion
		
		#region ISummaryStep Implementation
		/// <summary>
		/// The resource identifier of the help file for this step
		/// </summary>
		public override string HelpTopic
		{
			get { return _helpKey; }
		}

		/// <summary>
		/// The description that is to be viewed by the use
		/// </summary>
		public override string Description
		{
			get	{ return _description; }
		}

		public override void Reset ()
		{
			Tracer.Info("Reseting step {0}.", StepName);
		}
		#endregion
        
		#region IWizardStep Implementation
        
		#region IWizardStep Members

		/// <summary>
		/// Read only proeprty the defines the control type
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Control StepControl 
		{
			get
			{ 
				// The step is itself the control shown by the wizard.
				return this; 
			}
			set
			{ 
				throw new InvalidOperationException("This property is read only"); 
			}
		}

		/// <summary>
		/// Set the ResourceManager used for localized strings
		/// </summary>
		/// <param name="resourceManager">Manager to do description and button text localization for the step</param>
		public override void Localize(ResourceManager resourceManager)
		{
            // A null manager is rejected here, because _LocalizeGrid later needs it for column
            // titles.
            if (resourceManager == null)
			{
				throw new ArgumentNullException("resourceManager");
			}

			this._resourceManager = resourceManager;
		}


		/// <summary>
		/// Called when <see cref="Caltavex.Utils.UI.Wizard.IWizardStep"/> is about to be entered.
		/// </summary>
		/// <param name="button">
		/// Which <see cref="Caltavex.Utils.UI.Wizard.WizardButtons"/> was used to exit the 
		/// previous step (or Finish if >= Load). </param>
		/// <returns>True to allow enter, false to not enter and try to move to the next step</returns>
		public override bool OnEnter(WizardButtons button)
		{
			// Show data
			switch (button)
			{
			case WizardButtons.Next:
				// Only the first table of the configured data set is shown.
				this._summaryGrid.DataSource = DataSet.Tables[0];
				_LocalizeGrid();
				// Hidden and read-only columns are applied after binding, since the columns exist
				// only once DataSource is set; a name missing from the grid would fail here.
				_SetHiddenColumns();
				_SetReadOnlyColumns();

				return true;
			default:
				// Entering by any button other than Next is refused.
				return false;
			}
		}


		/// <summary>
		/// Called when <see cref="Caltavex.Utils.UI.Wizard.IWizardStep"/> is about to exit.
		/// </summary>
		/// <param name="button">Wizard button that triggered the leave</param>
		/// <returns>True to exit.</returns>
		public override bool OnLeave(WizardButtons button)
		{
			switch( button )
			{
			case WizardButtons.Back: 
				return true;
			}
			// The summary can only be left with Back; any other button is refused here.
			return false;
		}
		#endregion
		#endregion

		private void _LocalizeGrid()
		{
			foreach(Column column in _summaryGrid.Columns)
			{
				if(column.Visible)
				{
					// Each visible column's title comes from the resources, using its field name
					// as the key.
					column.Title = LocalizationUtils.GetString(_resourceManager, column.FieldName);
				}
			}
		}

		private void _summaryGrid_Resize(object sender, System.EventArgs e)
		{
			int visibleColumns = 0;
			foreach (Column column in _summaryGrid.Columns)
			{
				if (column.Visible)
				{
					visibleColumns++;
				}
			}

			// This guard prevents a division by zero when every column is hidden.
			if (visibleColumns == 0)
			{
				return;
			}

			// The visible columns share the width equally, less 2 pixels; for example, a width of
			// 1002 with 5 visible columns gives 200 each.
			int columnWidths = (this._summaryGrid.ClientSize.Width - 2) / visibleColumns;
			foreach (Column column in _summaryGrid.Columns)
			{
				if (column.Visible)
				{
					column.Width = columnWidths;
				}
			}
		}

		private void _summaryGrid_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Any click clears the selection, so a row becomes selected only through a cell
			// handler.
			_summaryGrid.SelectedRows.Clear();
		}

		#region Configuration functions
		/// <summary>
		/// The set configuration method for the non customized view part of the panel
		/// </summary>
		private void _SetupGrid()
		{	
			// Setup basic look	
			ControlUtils.SetGridStyle(_summaryGrid);

			// Any special settings
			columnManagerRow1.AllowColumnReorder = false;
			// Single selection keeps the edit actions working on exactly one row.
			this._summaryGrid.SelectionMode = SelectionMode.One;

			// Bind events
			this._summaryGrid.Resize += new System.EventHandler(this._summaryGrid_Resize);
			this._summaryGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this._summaryGrid_MouseDown);
		}

		private void _SetHiddenColumns()
		{
			string[] hiddenColumns = (string[])StepConfiguration[ConfigItems.HIDDEN_COLUMNS_STRING_ARR];	
			foreach (string hiddenFieldName in hiddenColumns)
			{
				_summaryGrid.Columns[hiddenFieldName].Visible = false;
			}
		}
		private void _SetReadOnlyColumns()
		{
			string[] readOnlyColumns = (string[])StepConfiguration[ConfigItems.READ_ONLY_COLUMNS_STRING_ARR];	
			foreach (string readOnlyColumn in readOnlyColumns)
			{
				_summaryGrid.Columns[readOnlyColumn].ReadOnly = true;
			}
		}

		#endregion

		protected DataSet DataSet 
		{
			get
			{
				// This is null until a select step has written the configuration.
				return (DataSet)StepConfiguration[ConfigItems.NEW_MEMBERS_DATA_SET];
			}
		}

		#region Windows Forms Designer generated code

		private void InitializeComponent()
		{
			this._summaryGrid = new Xceed.Grid.GridControl();
			this.dataRowTemplate1 = new Xceed.Grid.DataRow();
			this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
			((System.ComponentModel.ISupportInitialize)(this._summaryGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
			this.SuspendLayout();
			// 
			// _summaryGrid
			// 
			this._summaryGrid.DataRowTemplate = this.dataRowTemplate1;
			this._summaryGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._summaryGrid.FixedHeaderRows.AddRange(new Xceed.Grid.Row[] {
																				this.columnManagerRow1});
			this._summaryGrid.Location = new System.Drawing.Point(0, 0);
			this._summaryGrid.Name = "_summaryGrid";
			this._summaryGrid.Size = new System.Drawing.Size(1000, 350);
			this._summaryGrid.TabIndex = 0;
			// 
			// SummaryStep
			// 
			this.Controls.Add(this._summaryGrid);
			this.Name = "SummaryStep";
			this.Size = new System.Drawing.Size(1000, 325);
			((System.ComponentModel.ISupportInitialize)(this._summaryGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private Xceed.Grid.ColumnManagerRow columnManagerRow1;
		private Xceed.Grid.DataRow dataRowTemplate1;

	}
}
