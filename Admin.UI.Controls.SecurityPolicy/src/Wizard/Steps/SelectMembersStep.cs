using System;
using System.Drawing;
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using Caltavex.Common.Policy;
using Caltavex.Utils.Config;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.UI.Wizard;
using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls;

using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Steps
{
	/// <summary>
	/// Summary description for SelectMembersStep.
	/// </summary>
	public class SelectMembersStep : BaseAddMembersStep
	{
		#region Inner classes ===================================================

		/// <summary>
		/// Contains the strings for the configuration item identification.
		/// </summary>
		public abstract class ConfigItems
		{
			/// <summary>
			/// The file steps write this key and the two column-list keys. A subclass's
			/// UpdateConfig writes the NEW_MEMBERS keys for the steps that follow.
			/// </summary>
			public const string MEMBERS_DATA_SET			= "members";
			
			public const string NEW_MEMBERS_DATA_SET		= "newMembers";
			public const string NEW_MEMBERS_HIDDEN_COLUMNS_STRING_ARR = "newMembersHiddenColumns";
			public const string NEW_MEMBERS_READ_ONLY_COLUMNS_STRING_ARR = "newMembersReadOnlyColumns";
        
			public const string HIDDEN_COLUMNS_STRING_ARR	= "hiddenColumns";
			public const string READ_ONLY_COLUMNS_STRING_ARR = "readOnlyColumns";
		}

		#endregion // Inner classes ===================

		#region Consts and Statics ==============================================
		/// <summary>
		/// Summary description for name.
		/// </summary>
		private const string DEFAULT_NAME = "SelectMembersStep";

		/// <summary>
		/// This matches the six keys declared in ConfigItems.
		/// </summary>
		private const int INITIAL_CONFIG_CAPACITY = 6;

		public const int BOTTOM_INSET = 5;
		private const string _TITLE_FORMAT = "{0}TableTitle";
		/// <summary>
		/// This selects rows the user ticked that are not already in the group. It is shared by
		/// CanLeave and the media step's UpdateConfig.
		/// </summary>
		protected const string CAN_LEAVE_FILTER_EXPRESSION = "IsSelected = true and AlreadyInGroup = false";

		#endregion // Statics =============================

		#region Members =========================================================

		private SelectMembersControl _selectMembersControl;

		protected string _errText = string.Empty;
		protected string _errCaption = string.Empty;
		protected string _description = string.Empty;
		protected string _helpKey = string.Empty;

		protected SecurityPolicyFormatter _uiPolicy;
		protected CustomGroup _group = null;

		protected ResourceManager _resourceManager = null;
		
		private GridBagLayout _mainGridBagLayout;
		private System.ComponentModel.IContainer components;

		#endregion // Members =========================

		#region Contructors =====================================================

		public SelectMembersStep()
		{
			// The configuration exists before InitializeComponent, so it is never null while the
			// control is built.
			_config = new ReadWriteMemoryConfiguration(INITIAL_CONFIG_CAPACITY);
			InitializeComponent();
            
			StepName = DEFAULT_NAME;
		}

		#endregion // Contructors =======================

		#region Component Designer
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
	
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._mainGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).BeginInit();
			this._mainGridBagLayout.ContainerControl = this;
			// SelectMembersStep
			this.Name = DEFAULT_NAME;
			this.Size = new System.Drawing.Size(1000, 325);
			((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).EndInit();

		}
		#endregion // Component Designer

		#region Methods =========================================================

		#region Protected Internal

		/// <summary>
		/// These three properties are valid only after a file step has stored the items. They are
		/// read when the grid is built in OnEnter.
		/// </summary>
		protected string[] HiddenColumns
		{
			get
			{
				return (string[]) StepConfiguration[ConfigItems.HIDDEN_COLUMNS_STRING_ARR];
			}
		}

		protected string[] ReadOnlyColumns
		{
			get
			{
				return (string[]) StepConfiguration[ConfigItems.READ_ONLY_COLUMNS_STRING_ARR];
			}
		}

		protected DataSet DataSet
		{
			get
			{
				return (DataSet) StepConfiguration[ConfigItems.MEMBERS_DATA_SET];
			}
		}

		#endregion // Protected Internal

		#region Protected

		/// <summary>
		/// GridBagLayout does not rearrange on its own when the step is resized, so the layout is
		/// run again here.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			_mainGridBagLayout.LayoutContainer();
		}

		/// <summary>
		/// Each call replaces any earlier grid control with a new one. The column lists name
		/// columns of the table bound here.
		/// </summary>
		private void _AddGroup(DataTable table)
		{
			if (null != _selectMembersControl)
			{
				_selectMembersControl.SelectionChanged -= new EventHandler(selectMembersControl_SelectionChanged);
				Controls.Remove(_selectMembersControl);
				_selectMembersControl.Dispose();
			}
			_selectMembersControl = CreateSelectMembersControl();
			_selectMembersControl.Init();
			_selectMembersControl.DataSource = table;
			_selectMembersControl.Localize(_resourceManager);
			_selectMembersControl.SetHiddenColumns(HiddenColumns);
			_selectMembersControl.SetReadOnlyColumns(ReadOnlyColumns);
			_selectMembersControl.BackColor = this.BackColor;
			
			_selectMembersControl.SelectionChanged += new EventHandler(selectMembersControl_SelectionChanged);

			GridBagConstraints constraints = new GridBagConstraints();
			constraints.GridPosX	= 0;
			constraints.GridPosY	= 0;
			constraints.WeightX		= 1.0;
			constraints.WeightY		= 1.0;
			// This leaves a 5-pixel gap below the grid.
			constraints.Insets		= new Insets( 0, 0, 0, BOTTOM_INSET );
			constraints.Anchor		= AnchorTypes.North;
			constraints.Fill		= FillType.Both;
			this._mainGridBagLayout.SetConstraints( _selectMembersControl, constraints );
			Controls.Add(_selectMembersControl);
			
			_mainGridBagLayout.LayoutContainer();
		}

		/// <summary>
		/// This is the factory point that subclasses override. The media step returns its own
		/// control.
		/// </summary>
		protected virtual SelectMembersControl CreateSelectMembersControl()
		{
			return new SelectMembersControl();
		}

		/// <summary>
		/// Called after the next button is pressed and this step
		/// is allowed to leave, to update the config with the appropriate 
		/// data as per this step.
		/// </summary>
		protected virtual void UpdateConfig()
		{
		}

		#endregion // Protected
		
		#region Public

		/// <summary>
		/// Resets the state of this step.
		/// </summary>
		public override void Reset()
		{
			Tracer.Info("Reseting step {0}.", StepName);

			// The controls are copied out before disposing. Disposing a control removes it from
			// its parent's Controls, so looping over the live collection would skip items.
			SuspendLayout();
			Control[] controls = new Control[Controls.Count];
			Controls.CopyTo(controls, 0);
			Controls.Clear();
			for (int i = 0 ; i < controls.Length ; i++)
			{
				controls[i].Dispose();
			}
			ResumeLayout(true);

			// All stored items are dropped. The next file step must write them again before
			// OnEnter reads DataSet.
			_config = new ReadWriteMemoryConfiguration();
		}

		/// <summary>
		/// Gets the control of this step.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Control StepControl
		{
			get
			{
				return this;
			}
			set
			{
				throw new NotSupportedException("This step control is read only.");
			}
		}

		/// <summary>
		/// Caches the resource manager.
		/// </summary>
		/// <param name="resourceManager">The resource manager.</param>
		public override void Localize(ResourceManager resourceManager)
		{
			if (null == resourceManager)
			{
				throw new ArgumentNullException("resourceManager");
			}
			_resourceManager = resourceManager;
		}

		/// <summary>
		/// Called when this step is entered.
		/// </summary>
		public override bool OnEnter(WizardButtons button)
		{
			// Only the first table is shown in the grid.
			_AddGroup(DataSet.Tables[0]);
			return true;
		}

		/// <summary>
		/// Called when this step is left.
		/// </summary>
		public override bool OnLeave(WizardButtons button)
		{
			if (WizardButtons.Next == button)
			{
				UpdateConfig();
			}
			return true;
		}

		/// <summary>
		/// Called when the back/next buttons are pressed and the next step is about to
		/// be reached. So all the steps preceeding this step are called in turn to 
		/// make sure it is OK to proceed.
		/// </summary>
		public override bool CanLeave(WizardButtons button)
		{
			// Next is allowed only when at least one table has a ticked row that is not already in
			// the group. If every ticked row is already a member, this returns false.
			if (WizardButtons.Next == button)
			{
				// Check if ok to leave the step:
				foreach (DataTable table in DataSet.Tables)
				{
					if ( 0 < table.Select(CAN_LEAVE_FILTER_EXPRESSION).Length)
					{
						return true;
					}
				}

				return false;
			}

			// Other cases - return true:
			return true;
		}

		#region Events
		/// <summary>
		/// Called when the control's selection is changed.
		/// </summary>
		private void selectMembersControl_SelectionChanged(object sender, EventArgs e)
		{
			// The Next button follows the control's own selection check, which is separate from
			// the filter CanLeave uses.
			bool enabled = _selectMembersControl.HasSelectedMembers();
			ButtonStateChangedArgs args = new ButtonStateChangedArgs(WizardButtons.Next, enabled, true);
			
			OnButtonStateChanged(this, args);	
		}
		#endregion // Events


		#endregion // Public

		/// <summary>
		/// Shows the message box.
		/// </summary>
		/// <param name="buttons">The buttons.</param>
		/// <param name="icon">The icon.</param>
		/// <returns></returns>
		protected DialogResult ShowMessageBox(MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			// The text and caption come from _errText and _errCaption, which subclasses fill in
			// Localize.
			return MessageBox.Show(_errText,_errCaption,buttons,icon); 
		}

		#endregion // Methods =====================

		#region Properties ======================================================

		/// <summary>
		/// Sets the current policy manager which is used to track existing groups.
		/// </summary>
		public SecurityPolicyFormatter UIPolicy
		{
			set
			{
				if (null == value)
				{
					throw new ArgumentNullException("value");
				}
				_uiPolicy = value;
			}
			get
			{
				return _uiPolicy;
			}
		}

		/// <summary>
		/// Sets the group which is to be filled.
		/// </summary>
		public CustomGroup Group
		{
			set
			{
				if (null == value)
				{
					Tracer.Error("SelectMembersStep: It is invalid to set the group to null.");
					throw new ArgumentNullException("value");
				}
				Tracer.Info("SelectMembersStep: Setting a new group whose name is {0}",
					value.Name);

				_group = value;
			}
			get
			{
				return _group;
			}
		}


		/// <summary>
		/// Gets this step's description.
		/// </summary>
		public override string Description
		{
			get
			{
				return _description;
			}
		}

		/// <summary>
		/// Returns the current help topic.
		/// </summary>
		public override string HelpTopic
		{
			get
			{
				return _helpKey;
			}
		}

		#endregion // Properties ===================
	}
}
