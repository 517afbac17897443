namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	using System;
	using System.Xml.Serialization;
	using System.Text;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing.Design;
	using System.ComponentModel.Design;
	using System.Security;
	using System.Security.Permissions;

	using System.Web;
	using System.Web.UI;
	using System.Web.UI.Design;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Syncfusion.Web.UI.WebControls.Tools.Common; 
	using Syncfusion.Windows.Forms.Grid;
	using Syncfusion.Grouping;
	using Syncfusion.Grid.Helper;
	using System.ComponentModel.Design.Serialization;
	using Syncfusion.Windows.Forms.Grid.Grouping;
	using Syncfusion.Web.UI.WebControls.Grid.Grouping.Design;
	using Syncfusion.Compression;

	#region GridGroupingControl

	/// <summary>
	/// <para>The GridGroupingControl extends the CallbackDataBoundControl class. 
	/// It handles hierarchical data represented in the same dataset in two or multiple tables or in a data view.
	/// Apart from this, it supports columns grouping and summary calculation.</para>
	/// <para>The GridGroupingControl passes the GridModel property a HierarchicalBinding or a DataTableBinding object to create Adding, Editing and Filtering schemes.
	/// For more details about the characteristics of the HierarchicalBinding and DataTableBinding objects see the corresponding help topics.</para>
	/// <para>The GridGroupingControl, depending on the end-users’ actions, draws rows, headers and footers of the tables, 
	/// acting as a table viewer and customizes the look and feel of the grid according to the control appearance.</para>
	/// You can instantiate the GridGroupingControl (in code) using the following Code Snippet to render grid.
	/// <code>  GridGroupingControl grid1 = new GridGroupingControl();
	/// Syncfusion.Grouping.GridModel model = new Syncfusion.Grouping.GridModel ();
	/// model.Provider.Add(new DataTableBinding("myDataTable1"));
	/// grid1.GridModel = model;
	/// </code>
	/// </summary>
	public partial class GridGroupingControl : CallbackDataBoundControl, IAutoFormat, IImagePropertiesOwner, IPropertiesCollectionOwner, IOptionsOwner, IPostBackEventHandler, ICustomTypeDescriptor, ITableEventsTarget	
	{
		#region JavaScript support 		
		
		/// <summary>
		/// Writes two client-script statements per column. The first records the column's display
		/// position (colIndex) and name. The second records the descriptor's own index followed by
		/// flags. Flags are written as the literals "true"/"false" rather than bool.ToString(),
		/// which gives "True"/"False" and is not a script boolean. The argument order must match
		/// the client-side GridColumnInfo constructor.
		/// </summary>
		void AddColumnInfoScript(StringBuilder stb, int colIndex, GridColumnDescriptor col, GridTableDescriptor td)							
		{
			stb.Append("__gridTable.visibleColumns.push(new GridColumn(" + colIndex + ",\"DataCol\", \"" + col.Name + "\" ));\n");
			stb.Append("__gridTable.columnsInfo.push(new GridColumnInfo(" + col.index + "," + 25 + ",");			
			// Sorting is offered only when both the table options and the column itself allow it.
			stb.Append((td.TableOptions.AllowSortColumns && col.AllowSort ? "true" : "false") + ",");
			stb.Append((td.TableOptions.AllowDragColumns ? "true" : "false") + ",");
			stb.Append((col.AllowGroupByColumn ? "true" : "false") + ",");
			stb.Append((td.TableOptions.AllowDragColumns ? "true" : "false") + ",");
			stb.Append((td.AllowColumnResize ? "true" : "false"));			
			stb.Append("));\n");

			
		}
		#endregion

		#region Styles

		/// <summary>
		/// Emits one style block holding a class rule for each button or header kind. Nothing is
		/// written when UseAutoFormat is on. Each rule is preceded by an empty line so every class
		/// starts on its own line in the page source.
		/// </summary>
		private void RenderStyles(HtmlTextWriter writer)
		{
			if (this.UseAutoFormat == false)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Type, "text/css");
				writer.RenderBeginTag(HtmlTextWriterTag.Style);

				writer.WriteLineNoTabs(""); 
				writer.Write("." + GetColumnHeaderStyleName() + "{" + GetStyleHtml(GetColumnHeaderStyleAttributes()) + "}");
				// The dragging-header rule is written only for a hot-tracking, non-flat grid.
				if (this.FlatStyle == false && this.HotTrack)
				{
					writer.WriteLineNoTabs(""); 
					writer.Write("." + GetDraggingHeaderStyleName() + "{" + GetStyleHtml(GetDraggingHeaderStyleAttributes()) + "}");
				}
				writer.WriteLineNoTabs(""); 
				writer.Write("." + GetExpandButtonStyleName() + "{" + GetStyleHtml(GetExpandButtonStyleAttributes()) + "}");
				// The grouping-button and bar-button rules are written only when the grid can show
				// those buttons.
				if (this.ShowHeaderGroupingIndicators)
				{
					writer.WriteLineNoTabs(""); 
					writer.Write("." + GetGroupingButtonStyleName() + "{" + GetStyleHtml(GetGroupingButtonStyleAttributes()) + "}");
				}
				if (this.ButtonBars.Count > 0)
				{
					writer.WriteLineNoTabs(""); 
					writer.Write("." + GetBarButtonStyleName() + "{" + GetStyleHtml(GetBarButtonStyleAttributes()) + "}");
				}
				writer.RenderEndTag();					
				writer.WriteLineNoTabs("");  
			}
		}
		internal Hashtable GetBarButtonStyleAttributes()
		{
			Hashtable attributes = new Hashtable();
			attributes.Add("cursor", "default");
			attributes.Add("overflow", "hidden");
			attributes.Add("text-align", "center");
			attributes.Add("vertical-align", "middle");
			AddBtnBordersAttributes(attributes, this.BarButtonBorderColor);
			return attributes;
		}

		/// <summary>
		/// In flat or hot-track mode with explicit header borders, the left border's style and
		/// color apply to every edge. The width shorthand runs top, right, bottom, left, so only
		/// the top and left edges get a 1px line.
		/// </summary>
		internal Hashtable GetColumnHeaderStyleAttributes()
		{
			Hashtable attributes = new Hashtable();
			if (this.FlatStyle || this.HotTrack)
			{
				if (this.Appearance.ColumnHeaderCell.HasBorders)
				{
					GridBordersInfo borders = this.Appearance.ColumnHeaderCell.Borders;
					string lineStyle = borders.Left.Style.ToString();
					attributes.Add("border-style", lineStyle);
					attributes.Add("border-width", "1px 0px 0px 1px");
					attributes.Add("border-color", ColorTranslator.ToHtml(borders.Left.Color));
				}
				else
				{
					// Without explicit borders, a flat or hot-tracking header gets only a 1px left
					// separator in the system's dark control color.
					attributes.Add("border-left-style", "solid");
					attributes.Add("border-left-width", "1px");
					attributes.Add("border-left-color", ColorTranslator.ToHtml(SystemColors.ControlDark));
				}
			}
			else
			{
				// This branch runs only when FlatStyle and HotTrack are both false.
				// AddBtnBordersAttributes therefore always adds the bright/dark bevel here.
				AddBtnBordersAttributes(attributes, Color.Empty);
			}
			return attributes;
		}

		internal Hashtable GetExpandButtonStyleAttributes()
		{
			Hashtable attributes = new Hashtable();
			// In flat mode the expand button gets a border only when ExpandButtonBorderColor is
			// set.
			AddBtnBordersAttributes(attributes, this.ExpandButtonBorderColor);
			attributes.Add("text-align", "center");
			attributes.Add("vertical-align", "middle");
			attributes.Add("background-color", ColorTranslator.ToHtml(this.ExpandButtonBackColor));
			return attributes;
		}

		internal Hashtable GetGroupingButtonStyleAttributes()
		{
			Hashtable attributes = new Hashtable();
			// In flat mode, passing Color.Empty would add nothing, so the border call is skipped
			// entirely.
			if (FlatStyle == false)
			{
				AddBtnBordersAttributes(attributes, Color.Empty);
			}
			attributes.Add("text-align", "center");
			attributes.Add("vertical-align", "middle");
			return attributes;
		}

		/// <summary>
		/// Always a bevel with bright top/left and dark right/bottom, whatever the flat setting.
		/// RenderStyles emits it only for a non-flat, hot-tracking grid.
		/// </summary>
		internal Hashtable GetDraggingHeaderStyleAttributes()
		{
			Hashtable attributes = new Hashtable();
			attributes.Add("border-style", "solid");
			attributes.Add("border-width", "1");
			attributes.Add("border-left-color", ColorTranslator.ToHtml(brightBtnBorder));
			attributes.Add("border-top-color", ColorTranslator.ToHtml(brightBtnBorder));
			attributes.Add("border-right-color", ColorTranslator.ToHtml(darkBtnBorder));
			attributes.Add("border-bottom-color", ColorTranslator.ToHtml(darkBtnBorder));
			attributes.Add("cursor", "default");
			return attributes;
		}

		internal string GetColumnHeaderStyleName()
		{
			// Class names share a prefix built from UniqueID, so each grid instance gets its own
			// set of names. The two-letter suffix (CH, DH, EB, GB, BB) tells the five rules apart.
			return Utils.StripUnderline(Utils.StripColon(this.UniqueID)) + "CH";
		}

		internal string GetDraggingHeaderStyleName()
		{
			return Utils.StripUnderline(Utils.StripColon(this.UniqueID)) + "DH";
		}

		internal string GetExpandButtonStyleName()
		{
			return Utils.StripUnderline(Utils.StripColon(this.UniqueID)) + "EB";
		}

		internal string GetGroupingButtonStyleName()
		{
			return Utils.StripUnderline(Utils.StripColon(this.UniqueID)) + "GB";
		}

		internal string GetBarButtonStyleName()
		{
			return Utils.StripUnderline(Utils.StripColon(this.UniqueID)) + "BB";
		}

		/// <summary>
		/// Adds border CSS for a button into a Hashtable. Hashtable.Add throws on a duplicate key,
		/// so callers must not add any of these border keys themselves. Flat style with Color.Empty
		/// adds nothing. Non-flat without hot tracking gives a bevel: bright left/top and dark
		/// right/bottom. Otherwise it gives a solid border, colored only when a color is given.
		/// </summary>
		private void AddBtnBordersAttributes(Hashtable attributes, Color borderColor)
		{
			if (FlatStyle == false || borderColor != Color.Empty)
			{
				if (FlatStyle == false && this.HotTrack == false)
				{
					// Each edge uses the shorthand "color width style", for example "#FFFFFF 1px
					// solid".
					attributes.Add("border-left", ColorTranslator.ToHtml(brightBtnBorder) + " 1px solid");
					attributes.Add("border-top", ColorTranslator.ToHtml(brightBtnBorder) + " 1px solid");
					attributes.Add("border-right", ColorTranslator.ToHtml(darkBtnBorder) + " 1px solid");
					attributes.Add("border-bottom", ColorTranslator.ToHtml(darkBtnBorder) + " 1px solid");
				}
				else
				{
					attributes.Add("border-style", "solid");
					attributes.Add("border-width", "1");
					if (borderColor != Color.Empty)
					{
						attributes.Add("border-color", ColorTranslator.ToHtml(borderColor));
					}
				}
			}
		}

		/// <summary>
		/// Same decision as AddBtnBordersAttributes, but written onto a control's inline style.
		/// Here border-style and border-width are set in every branch that draws a border, and only
		/// the edge colors differ.
		/// </summary>
		private void AddBtnBorderStyles(WebControl btn, Color borderColor)
		{
			if (FlatStyle == false || borderColor != Color.Empty)
			{
				btn.Style.Add("border-style", "solid");
				btn.Style.Add("border-width", "1");
				if (FlatStyle == false && this.HotTrack == false)
				{
					btn.Style.Add("border-left-color", ColorTranslator.ToHtml(brightBtnBorder));
					btn.Style.Add("border-top-color", ColorTranslator.ToHtml(brightBtnBorder));
					btn.Style.Add("border-right-color", ColorTranslator.ToHtml(darkBtnBorder));
					btn.Style.Add("border-bottom-color", ColorTranslator.ToHtml(darkBtnBorder));
				}
				else
				{
					if (borderColor != Color.Empty)
					{
						btn.Style.Add("border-color", ColorTranslator.ToHtml(borderColor));
					}
				}
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Gets or sets the target to which the table events are forwarded.
		/// </summary>
		[XmlIgnore()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ITableEventsTarget ForwardTableEvents
		{
			// Holds at most one forward target. Setting null stops forwarding; the control's own
			// events are still raised.
			get
			{
				return tableEventsTarget;
			}
			set
			{
				tableEventsTarget = value;
			}
		}

		/// <summary>
		/// Occurs when a new group is added in a table after the table was categorized and when a record is changed.
		/// </summary>
		[Category("Table")]
		[Description("Occurs when a new group is added in a table after the table was categorized and when a record is changed.")]
		public event GroupEventHandler GroupAdded;
		/// <summary>
		/// Overriding this without calling the base suppresses the public GroupAdded event. The
		/// forward target is unaffected because forwarding happens in the interface method.
		/// </summary>
		protected virtual void OnGroupAdded(GroupEventArgs e)
		{
			if (GroupAdded != null) GroupAdded(this, e);
		}		

		/// <summary>
		/// Every ITableEventsTarget method here follows one order: the forward target first, then
		/// this control's own event. Handlers on the forward target therefore see the event, and
		/// any changes made to its arguments, before handlers on this control. If the forward
		/// target throws, the local event is not raised.
		/// </summary>
		void ITableEventsTarget.OnGroupAdded(GroupEventArgs e)
		{
			if (tableEventsTarget != null)
				tableEventsTarget.OnGroupAdded(e);

			OnGroupAdded(e);
		}
		/// <summary>
		/// Occurs when a group is removed from a table after the table was categorized and when a record is changed.
		/// </summary>
		[Category("Table")]
		[Description("Occurs when a group is removed from a table after the table was categorized and when a record is changed.")]
		public event GroupEventHandler GroupRemoving;
		protected virtual void OnGroupRemoving(GroupEventArgs e)
		{
            if (GroupRemoving != null) GroupRemoving(this, e);
		}

		void ITableEventsTarget.OnGroupRemoving(GroupEventArgs e)
		{
			if (tableEventsTarget != null)
				tableEventsTarget.OnGroupRemoving(e);

			OnGroupRemoving(e);
		}
		/// <summary>
		/// Occurs when the CurrentRecordManager.Reset method of the CurrentRecordManager is called.
		/// </summary>
		[Category("Table")]
		[Description("Occurs when the CurrentRecordManager.Reset method of the CurrentRecordManager is called.")]
		public event TableEventHandler CurrentRecordManagerReset;
		protected virtual void OnCurrentRecordManagerReset(TableEventArgs e)
		{
            if (CurrentRecordManagerReset != null) CurrentRecordManagerReset(this, e);
		}

		void ITableEventsTarget.OnCurrentRecordManagerReset(TableEventArgs e)
		{
			if (tableEventsTarget != null)
				tableEventsTarget.OnCurrentRecordManagerReset(e);

			OnCurrentRecordManagerReset(e);
		}
		/// <summary>
		/// Occurs before a group is collapsed.
		/// </summary>
		[Category("Table")]
		[Description("Occurs before a group is collapsed.")]
		public event GroupEventHandler GroupCollapsing;
		protected virtual void OnGroupCollapsing(GroupEventArgs e)
		{
            if (GroupCollapsing != null) GroupCollapsing(this, e);
		}

		void ITableEventsTarget.OnGroupCollapsing(GroupEventArgs e)
		{
			if (tableEventsTarget != null)
				tableEventsTarget.OnGroupCollapsing(e);

			OnGroupCollapsing(e);
		}				
		
		/// <summary>
		/// Occurs after the DisplayElementChangedEvent event is sent.
		/// </summary>
		[Browsable(false)]
		public event DisplayElementChangedEventHandler DisplayElementChanged;
		protected virtual void OnDisplayElementChanged(DisplayElementChangedEventArgs e)
		{
            if (DisplayElementChanged != null) DisplayElementChanged(this, e);
		}

		void ITableEventsTarget.OnDisplayElementChanged(DisplayElementChangedEventArgs e)
		{
			if (tableEventsTarget != null)
				tableEventsTarget.OnDisplayElementChanged(e);

			OnDisplayElementChanged(e);
		}

		/// <summary>
		/// Occurs after the Table processes the IBindingList.ListChanged event.
		/// </summary>
		[Category("Table")]
		[Description("Occurs after the Table processes the IBindingList.ListChanged event.")]
		public event TableListChangedEventHandler SourceListListChangedCompleted;
		protected virtual void OnSourceListListChangedCompleted(TableListChangedEventArgs e)
		{
            if (SourceListListChangedCompleted != null) SourceListListChangedCompleted(this, e);
		}

		void ITableEventsTarget.OnSourceListListChangedCompleted(TableListChangedEventArgs e)
		{
			if (tableEventsTarget != null)
				tableEventsTarget.OnSourceListListChangedCompleted(e);

			OnSourceListListChangedCompleted(e);
		}

		/// <summary>
		/// Occurs when new records were selected by the user.
		/// </summary>
		[Category("User Action")]
		[Description("Occurs when new records were selected by the user.")]
		public event SelectedRecordsChangedEventHandler SelectedRecordsChanged;
		protected virtual void OnSelectedRecordsChanged(SelectedRecordsChangedEventArgs e)
		{	
            if (SelectedRecordsChanged != null) SelectedRecordsChanged(this, e);
		}

		void ITableEventsTarget.OnSelectedRecordsChanged(SelectedRecordsChangedEventArgs e)
		{
			if (tableEventsTarget != null)
				tableEventsTarget.OnSelectedRecordsChanged(e);

			OnSelectedRecordsChanged(e);
		}

		/// <summary>
		/// Occurs before the record keeper values are changed.
		/// </summary>
		[Category("Table")]
		public event RecordChangedEventHandler SourceListRecordChanging;
		protected virtual void OnSourceListRecordChanging(RecordChangedEventArgs e)
		{
			if (SourceListRecordChanging != null) SourceListRecordChanging(this, e);
		}

		void ITableEventsTarget.OnSourceListRecordChanging(RecordChangedEventArgs e)
		{
			if (tableEventsTarget != null)
				tableEventsTarget.OnSourceListRecordChanging(e);

			OnSourceListRecordChanging(e);
		}

		/// <summary>
		/// Occurs before a record with nested tables is expanded.
		/// </summary>
		[Category("Table")]
		[Description("Occurs before a record with nested tables is expanded.")]
		public event RecordEventHandler RecordExpanding;
		protected virtual void OnRecordExpanding(RecordEventArgs e)
		{
			if (RecordExpanding != null) RecordExpanding(this, e);
		}

		void ITableEventsTarget.OnRecordExpanding(RecordEventArgs e)
		{
			if (tableEventsTarget != null)
				tableEventsTarget.OnRecordExpanding(e);

			OnRecordExpanding(e);
		}

		/// <summary>
		/// Occurs when a record in the underlying datasource is added, removed, or changed and the table was updated.
		/// </summary>
		[Category("Table")]
		[Description("Occurs when a record in the underlying datasource is added, removed, or changed and the table was updated.")]
		public event RecordChangedEventHandler SourceListRecordChanged;
		protected virtual void OnSourceListRecordChanged(RecordChangedEventArgs e)
		{	
			if (SourceListRecordChanged != null) SourceListRecordChanged(this, e);
		}

		void ITableEventsTarget.OnSourceListRecordChanged(RecordChangedEventArgs e)
		{
			if (tableEventsTarget != null)
				tableEventsTarget.OnSourceListRecordChanged(e);

			OnSourceListRecordChanged(e);
		}

		/// <summary>
		/// Occurs after a group was expanded.
		/// </summary>
		[Category("Table")]
		[Description("Occurs after a group was expanded.")]
		public event GroupEventHandler GroupExpanded;
		protected virtual void OnGroupExpanded(GroupEventArgs e)
		{
			if (GroupExpanded != null) GroupExpanded(this, e);
		}

		void ITableEventsTarget.OnGroupExpanded(GroupEventArgs e)
		{
			if (tableEventsTarget != null)
				tableEventsTarget.OnGroupExpanded(e);

			OnGroupExpanded(e);
		}

		/// <summary>
		/// Occurs after the datasource was replaced.
		/// </summary>
		[Category("Table")]
		[Description("Occurs after the datasource was replaced.")]
		public event TableEventHandler TableSourceListChanged;
		protected virtual void OnTableSourceListChanged(TableEventArgs e)
		{
			if (TableSourceListChanged != null) TableSourceListChanged(this, e);
		}

		void ITableEventsTarget.OnTableSourceListChanged(TableEventArgs e)
		{
			if (tableEventsTarget != null)
				tableEventsTarget.OnTableSourceListChanged(e);

			OnTableSourceListChanged(e);
		}

		/// <summary>
		/// Occurs after the DisplayElementChangingEvent event is sent.
		/// </summary>
		[Browsable(false)]
		public event DisplayElementChangingEventHandler DisplayElementChanging;
		protected virtual void OnDisplayElementChanging(DisplayElementChangingEventArgs e)
		{
			if (DisplayElementChanging != null) DisplayElementChanging(this, e);
		}

		void ITableEventsTarget.OnDisplayElementChanging(DisplayElementChangingEventArgs e)
		{
			if (tableEventsTarget != null)
				tableEventsTarget.OnDisplayElementChanging(e);

			OnDisplayElementChanging(e);
		}

		/// <summary>
		/// Occurs after records are categorized after a table was marked dirty.
		/// </summary>
		[Category("Table")]
		[Description("Occurs after records are categorized after a table was marked dirty.")]
		public event TableEventHandler CategorizedRecords;
		protected virtual void OnCategorizedRecords(TableEventArgs e)
		{
			if (CategorizedRecords != null) CategorizedRecords(this, e);
		}

		void ITableEventsTarget.OnCategorizedRecords(TableEventArgs e)
		{
			if (tableEventsTarget != null)
				tableEventsTarget.OnCategorizedRecords(e);

			OnCategorizedRecords(e);
		}

		/// <summary>
		/// Occurs before and after the status of the current record is changed.
		/// </summary>
		[Category("Table")]
		[Description("Occurs before and after the status of the current record is changed.")]
		public event CurrentRecordContextChangeEventHandler CurrentRecordContextChange;
		protected virtual void OnCurrentRecordContextChange(CurrentRecordContextChangeEventArgs e)
		{
            if (CurrentRecordContextChange != null) CurrentRecordContextChange(this, e);
		}

        /// <summary>
        /// Cancels an update of the current record when the last record update was unsuccessful; otherwise forwards and raises the CurrentRecordContextChange event.
        /// </summary>
        /// <param name="e">The event data.</param>
		void ITableEventsTarget.OnCurrentRecordContextChange(CurrentRecordContextChangeEventArgs e)
		{
			// When the last record update failed, an Update action is cancelled before any
			// listener runs. Neither the forward target nor CurrentRecordContextChange handlers
			// see it. Other actions pass through as usual.
			if (e.Action == CurrentRecordAction.Update && recordUpdateUnsuccessful)
			{
				e.Cancel = true;
				// Returning here keeps listeners from acting on an update that has already been
				// cancelled.
				return;
			}

            // Reached only for non-Update actions, or for an Update after a successful record
            // update.
            if (tableEventsTarget != null)            
                tableEventsTarget.OnCurrentRecordContextChange(e);

            OnCurrentRecordContextChange(e);
		}

		/// <summary>
		/// Occurs after a record with nested tables is collapsed.
		/// </summary>
		[Category("Table")]
		[Description("Occurs after a record with nested tables is collapsed.")]
		public event RecordEventHandler RecordCollapsed;
		protected virtual void OnRecordCollapsed(RecordEventArgs e)
		{	
			if (RecordCollapsed != null) RecordCollapsed(this, e);
		}

		void ITableEventsTarget.OnRecordCollapsed(RecordEventArgs e)
		{
			if (tableEventsTarget != null)
				tableEventsTarget.OnRecordCollapsed(e);

			OnRecordCollapsed(e);
		}

		/// <summary>
		/// Occurs after the RecordValueChangedEvent event is sent.
		/// </summary>
		[Browsable(false)]
		public event RecordValueChangedEventHandler RecordValueChanged;
		protected virtual void OnRecordValueChanged(RecordValueChangedEventArgs e)
		{
            if (RecordValueChanged != null) RecordValueChanged(this, e);
		}

		void ITableEventsTarget.OnRecordValueChanged(RecordValueChangedEventArgs e)
		{
			if (tableEventsTarget != null)
				tableEventsTarget.OnRecordValueChanged(e);

			OnRecordValueChanged(e);
		}

		/// <summary>
		/// Occurs after a record is deleted.
		/// </summary>
		[Category("Table")]
		[Description("Occurs after a record is deleted.")]
		public event RecordEventHandler RecordDeleted;
		protected virtual void OnRecordDeleted(RecordEventArgs e)
		{	
			if (RecordDeleted != null) RecordDeleted(this, e);
		}

		void ITableEventsTarget.OnRecordDeleted(RecordEventArgs e)
		{
			if (tableEventsTarget != null)
				tableEventsTarget.OnRecordDeleted(e);

			OnRecordDeleted(e);
		}      
		/// <summary>
		/// Occurs when the Table.InvalidateSummariesTopDown of a Table is called.
		/// </summary>
		[Category("Table")]
		[Description("Occurs when the Table.InvalidateSummariesTopDown of a Table is called.")]
		public event TableEventHandler InvalidatingSummaries;
		protected virtual void OnInvalidatingSummaries(TableEventArgs e)
		{
			if (InvalidatingSummaries != null) InvalidatingSummaries(this, e);
		}

		void ITableEventsTarget.OnInvalidatingSummaries(TableEventArgs e)
		{
			if (tableEventsTarget != null)
				tableEventsTarget.OnInvalidatingSummaries(e);

			OnInvalidatingSummaries(e);
		}

		/// <summary>
		/// Occurs when a RecordFieldCell cell's value is changed and before Record.SetValue is called.
		/// </summary>
		[Category("Table")]
		[Description("Occurs when a RecordFieldCell cell's value is changed and before Record.SetValue is called.")]
		public event RecordValueChangingEventHandler RecordValueChanging;		

		#endregion
	}

	#endregion
}
