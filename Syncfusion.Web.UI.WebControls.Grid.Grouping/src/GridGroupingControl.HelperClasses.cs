#region Using directives

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Syncfusion.Grouping;
using Syncfusion.Web.UI.HTML;
using Syncfusion.Web.UI.WebControls.Tools.Common;

#endregion

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	#region GridGroupingControl
	/// <summary>
	/// Grid Grouping Control
	/// </summary>
	public partial class GridGroupingControl : CallbackDataBoundControl,
		IAutoFormat, IImagePropertiesOwner, IPropertiesCollectionOwner, IOptionsOwner, IPostBackEventHandler, ICustomTypeDescriptor, ITableEventsTarget
	{
		/// <summary>
		/// Writes edited, added and deleted DataRowView records back through a DataSourceView. It
		/// raises the control's before and after events around each operation and passes the event
		/// args' collections to the data source.
		/// </summary>
		private class UpdateHelper : IRecordUpdateHelper
		{
			#region Data Members declaration
			private GridGroupingControl ggc;
			private System.Collections.Specialized.IOrderedDictionary updateKeys;
			private System.Collections.Specialized.IOrderedDictionary updateNewValues;
			private System.Collections.Specialized.IOrderedDictionary updateOldValues;
			private int			deletedRowIndex;
			private System.Collections.Specialized.IOrderedDictionary deleteKeys;
			private System.Collections.Specialized.IOrderedDictionary deleteValues;
			private System.Collections.Specialized.IOrderedDictionary addedValues;
			private bool addSuccessful;
			#endregion

			#region Constructors
			/// <summary>
			/// Initializes a new instance of the UpdateHelper class.
			/// </summary>
			/// <param name="ggc">Parent Control</param>
			public UpdateHelper(GridGroupingControl ggc)
			{
				this.ggc = ggc;
			}
			#endregion

			#region Interface Implementation
			private string tName
			{
				get
				{
					// The table descriptor must be a SourceListDescriptor. Its Name is the key
					// used in SourceListSet.
					return ((SourceListDescriptor)ggc.CurrentTable.TableDescriptor).Name;
				}
			}

			public bool CanSaveRecord(object item)
			{
				// Saving needs a DataRowView, and the control must either be bound by DataSourceID
				// or have the current table mapped in the source list.
				return (ggc.IsBoundUsingDataSourceID || ggc.SourceListSet.Contains(tName)) && item is DataRowView;
			}

			public void SaveRecord(object item, Syncfusion.Grouping.Table table)
			{
				if (item is DataRowView)
				{
					DataRowView obj = item as DataRowView;
					if (obj.IsEdit)
					{
						// Updates use the data source mapped to the current table and fall back to
						// the control's own source. Add and Delete always use ggc.GetData().
						DataSourceView dsv = GetDSV();
						if (dsv == null)
							throw new HttpException("GridGroupingControl returned invalid value in GetData method.");
						// The index is the row's position in the underlying DataTable, not in the
						// DataView.
						GridDataSourceControlRowUpdateEventArgs ua = new GridDataSourceControlRowUpdateEventArgs(obj.DataView.Table.Rows.IndexOf(obj.Row));

						// check pk columns
						GridTable gt = table as GridTable;
						// Primary key columns are left out of NewValues and OldValues and are sent
						// only as Keys. OldValues take the row's Original version, so they hold
						// the values from before the edit.
						foreach (System.Data.DataColumn col in obj.DataView.Table.Columns)
						{
							if (!gt.TableDescriptor.PrimaryKeyColumns.Contains(col.ColumnName))
							{
								ua.NewValues.Add(col.ColumnName, obj[col.ColumnName]);
								ua.OldValues.Add(col.ColumnName, obj.Row[col.ColumnName, DataRowVersion.Original]); 
							}
						}

						foreach (SortColumnDescriptor sc in table.TableDescriptor.PrimaryKeyColumns)
						{
							// Key values come from the row's current version.
							ua.Keys.Add(sc.Name, obj.Row[sc.Name]);
						}

						ggc.OnDataSourceControlRowUpdating(ua);
						if (!ua.Cancel)
						{
							// These fields must be set before Update is called, because
							// HandleSaveCallback reads them and then clears them.
							updateKeys = ua.Keys;
							updateOldValues = ua.OldValues;
							updateNewValues = ua.NewValues;

							// Whatever the data source operation does to RequiresDataBinding is
							// undone afterwards, so the write-back alone does not change whether
							// the control rebinds.
							bool rrdb = ggc.RequiresDataBinding;
							dsv.Update(ua.Keys, ua.NewValues, ua.OldValues,
								new DataSourceViewOperationCallback(HandleSaveCallback));
							// The row's edit is committed locally as soon as Update has been
							// called.
							obj.Row.AcceptChanges();
							ggc.RequiresDataBinding = rrdb;
						}
						else
						{
							// A cancelled update restores the row's original values.
							obj.Row.RejectChanges();
						}

					}
				}
			}

			/// <summary>
			/// Handles the callback of the update operation.
			/// </summary>
			/// <param name="affectedRows">Number of affected rows.</param>
			/// <param name="ex">Exception raised by the operation, if any.</param>
			/// <returns>False when an unhandled exception occurred.</returns>
			bool HandleSaveCallback(int affectedRows, Exception ex)
			{
				GridDataSourceControlRowUpdatedEventArgs ua = new GridDataSourceControlRowUpdatedEventArgs(affectedRows, ex);
				ua.SetKeys(updateKeys);
				ua.SetOldValues(updateOldValues);
				ua.SetNewValues(updateNewValues);

				ggc.OnDataSourceControlRowUpdated(ua);

				updateKeys = null;
				updateOldValues = null;
				updateNewValues = null;

				// Returning false reports the exception to the data source view as unhandled.
				// Returning true covers both success and an exception a handler has marked as
				// handled.
				if (ex != null && !ua.ExceptionHandled)
				{
					return false;
				}
				return true;
			}

			public void AddRecord(object item, Syncfusion.Grouping.Table table)
			{
				if (item is DataRowView)
				{
					DataRowView obj = item as DataRowView;
					if (obj.IsNew)
					{
						DataSourceView dsv = ggc.GetData();
						if (dsv == null)
							throw new HttpException("GridGroupingControl returned invalid value in GetData method.");
						GridDataSourceControlRowAddingEventArgs ai = new GridDataSourceControlRowAddingEventArgs();

						foreach (System.Data.DataColumn col in obj.DataView.Table.Columns)
						{
							ai.NewValues.Add(col.ColumnName, obj[col.ColumnName]);
						}
						ggc.OnDataSourceControlRowAdding(ai);
						// Reset before the insert so that a cancelled add, or an insert whose
						// callback reports an unhandled exception, leaves it false and the row is
						// rejected.
						addSuccessful = false;
						if (!ai.Cancel)
						{
							addedValues = ai.NewValues;

							bool rrdb = ggc.RequiresDataBinding;
							dsv.Insert(ai.NewValues, new DataSourceViewOperationCallback(HandleAddCallback));
							ggc.RequiresDataBinding = rrdb;
						}
						// This relies on HandleAddCallback having run before Insert returned.
						// Otherwise addSuccessful is still false and the new row is rolled back.
						if (!addSuccessful)
						{
							obj.Row.RejectChanges();
						}
						else
						{
							obj.EndEdit();
						}
						// Cleared again so the next AddRecord call never sees a stale success
						// flag.
						addSuccessful = false;
					}
				}
			}

			private bool HandleAddCallback(int affectedRows, Exception ex)
			{
				GridDataSourceControlRowAddedEventArgs ai = new GridDataSourceControlRowAddedEventArgs(affectedRows, ex);
				ai.SetNewValues(addedValues);

				ggc.OnDataSourceControlRowAdded(ai);
				addedValues = null;

				if (ex != null && !ai.ExceptionHandled)
				{
					return false;
				}
				// Only reached when there was no exception or it was handled.
				addSuccessful = true;
				return true;
			}

			public bool DeleteRecord(object item, Syncfusion.Grouping.Table table)
			{
				if (item is DataRowView)
				{
					DataRowView obj = item as DataRowView;
					DataSourceView dsv = ggc.GetData();
					if (dsv == null)
						throw new HttpException("GridGroupingControl returned invalid value in GetData method.");
					int rowIdx = obj.Row.Table.Rows.IndexOf(obj.Row);
					GridDataSourceControlRowDeleteEventArgs rd = new GridDataSourceControlRowDeleteEventArgs(rowIdx);
					foreach (SortColumnDescriptor sc in table.TableDescriptor.PrimaryKeyColumns)
					{
						rd.Keys.Add(sc.Name, obj.Row[sc.Name]);
					}

					string columnName;

					// Without primary keys, all original values are used to identify the row.
					bool hasKeys = rd.Keys.Count > 0;

					foreach (System.Data.DataColumn col in obj.DataView.Table.Columns)
					{
						columnName = col.ColumnName;
						if (!hasKeys || !rd.Keys.Contains(columnName))
						{
							rd.Values.Add(columnName, obj.Row[columnName, DataRowVersion.Original]);
						}
					}
					ggc.OnDataSourceControlRowDeleting(rd);
					if (!rd.Cancel)
					{
						// HandleDeleteCallback sets this to -1 only when the delete succeeded or
						// its exception was handled. Any other value after the call makes
						// DeleteRecord return false.
						deletedRowIndex = rowIdx;
						deleteKeys = rd.Keys;
						deleteValues = rd.Values;

						bool rrdb = ggc.RequiresDataBinding;
						if (hasKeys)
						{
							dsv.Delete(rd.Keys, rd.Values,
								new DataSourceViewOperationCallback(HandleDeleteCallback));
						}
						else
						{
							// With no primary key columns, the full set of original values is
							// passed both as keys and as old values to identify the row.
							dsv.Delete(rd.Values, rd.Values,
								new DataSourceViewOperationCallback(HandleDeleteCallback));
						}
						ggc.RequiresDataBinding = rrdb;
						if (deletedRowIndex != -1)
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
				// Returns true when the item is not a DataRowView or the delete went through. It
				// returns false when the delete was cancelled or failed.
				return true;
			}

			private bool HandleDeleteCallback(int affectedRows, Exception ex)
			{
				GridDataSourceControlRowDeletedEventArgs rd
					= new GridDataSourceControlRowDeletedEventArgs(affectedRows, ex);
				rd.SetKeys(deleteKeys);
				rd.SetValues(deleteValues);

				ggc.OnDataSourceControlRowDeleted(rd);

				deleteKeys = null;
				deleteValues = null;

				if (ex != null && !rd.ExceptionHandled)
				{
					return false;
				}
				deletedRowIndex = -1;
				return true;
			}

			/// <summary>
			/// Prefers the data source mapped to the current table's name and falls back to the
			/// control's default source.
			/// </summary>
			private DataSourceView GetDSV()
			{
				DataSourceView dsv = ggc.SourceListSet.GetDSV(tName);
				if (dsv != null)
					return dsv;
				return ggc.GetData();
			}
			#endregion
		}

		/// <summary>
		/// Before Grid Render delegate
		/// </summary>
		public delegate void BeforeRenderEventHandler(object sender, EventArgs e);
	}
	#endregion

	#region GridColumnInfo
	/// <summary>
	/// Helper class to store necessary properties of the strange Tab based column
	/// collection strings.
	/// </summary>
	internal class GridColumnInfo
	{
		/// <summary>
		/// between 0 and n (applies to all columns: Record fields and Summary grouping columns)
		/// </summary>
		public int index;
		/// <summary>
		/// Type of the column.
		/// </summary>
		public string colType;
		/// <summary>
		/// Name of a record field or a column which show a symbol in symbol column. The symbol must start with a space!
		/// </summary>
		public string Name = string.Empty;

		/// <summary>
		/// Constructs a new  GridColumnInfo helper object.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="colType"></param>
		public GridColumnInfo(int index, string colType)
		{
			this.index = index;
			this.colType = colType;
		}

		/// <summary>
		/// Constructs a new  GridColumnInfo helper object.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="colType"></param>
		/// <param name="name"></param>
		public GridColumnInfo(int index, string colType, string name)
			: this(index, colType)
		{
			this.Name = name;
		}


		/// <summary>
		/// Returns the index and the column type.
		/// </summary>
		public override string ToString()
		{
			// For example, index 2 with colType "T" gives "2+T".
			return index.ToString() + "+" + colType;
		}
	}

	#endregion

	/// <summary>
	/// Source List implementation
	/// </summary>
	/// <remarks>
	/// Since there may be more than one table within a GridGroupingControl, the control can be bound
	/// to an array of data source controls, each mapped to a table in the GridGroupingControl. This is
	/// done through the Source List which is a Dictionary of Tables->DataSource controls. When binding
	/// with the SourceListDataSource, the SourceControl MUST be a DataSourceControl and the key value
	/// must be the same as the Table Name. When binding with DataSourceID, when binding the Tables, 
	/// GridGroupingControl attempts to find the control which will fill it with data.
	/// </remarks>
	public class SourceListDataSource
		:System.Collections.IDictionary, System.Collections.ICollection, System.Collections.IEnumerable
	{
		private System.Collections.Hashtable m_TableSource=new System.Collections.Hashtable();
		private GridGroupingControl m_ggc;
		private System.Collections.IList m_list;
		/// <summary>
		/// Table name to data source control id map.
		/// </summary>
		internal System.Collections.Hashtable TableSource
		{
			get
			{
				return(m_TableSource);
			}
			set
			{
				m_TableSource=value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the SourceListDataSource class.
		/// </summary>
		/// <param name="ggc">Parent Control</param>
		public SourceListDataSource(GridGroupingControl ggc)
		{
			if(ggc==null)
				throw new System.ArgumentNullException("Can't set null value to ggc property.");
			m_ggc=ggc;
		}

		/// <summary>
		/// Maps a table to a data source control.
		/// </summary>
		/// <param name="name">Table name.</param>
		/// <param name="source">Id of the data source control.</param>
		public void Add(string name,string source)
		{
			// The source argument is a control id looked up on the page, not a data source object.
			Control c =m_ggc.Page.FindControl(source);
			if (c == null)
			{
				throw new Exception("DataSource not found.");
			}
			if (c is IDataSource)
			{
				IDataSource objDS = c as IDataSource;
				DataSourceView dsv = objDS.GetView("DefaultView");
				// The select callback fills m_list. A DataView is used as it is, and any other
				// result is wrapped in a CollectionWrapper.
				dsv.Select(DataSourceSelectArguments.Empty,new DataSourceViewSelectCallback(DSVSelect));
				if(m_list!=null)
				{
					this.m_ggc.Engine.SourceListSet.Add(name,m_list);
					// Hashtable.Add throws if the table name is already mapped.
					m_TableSource.Add(name,source);
				}
				else
					throw new ArgumentException("Error creating IList source from DataSource.");

			}
			else
				throw new ArgumentException("The source control don't implement IDataSource.");

		}

		/// <summary>
		/// Gets the data source view mapped to a table.
		/// </summary>
		/// <param name="name">Table name.</param>
		/// <returns>The data source view, or null when the table is not mapped.</returns>
		public DataSourceView GetDSV(string name)
		{
			DataSourceView dsv=null;
			if(this.m_ggc.SourceListSet.Contains(name))
			{
				// The control id is read from the control's SourceListSet. An id that is not found
				// on the page throws, while a control that is not an IDataSource gives null.
				Control ds =m_ggc.Page.FindControl((string)m_ggc.SourceListSet[name]);

				if (ds == null)
				{
					throw new Exception("DataSource not found.");
				}
				if (ds is IDataSource)
				{
					IDataSource objDS = ds as IDataSource;
					dsv = objDS.GetView("DefaultView");
				}
			}
			return dsv;
		}

		private void DSVSelect(System.Collections.IEnumerable coll)
		{
			// DataView is kept as-is because it already supports indexed access.
			if(coll is System.Data.DataView)
				m_list=coll as System.Data.DataView;
			else
				m_list=new CollectionWrapper(coll as System.Collections.ICollection);//Not an accurately implemented or in accurately managed object(no indexed Getvalue).So,wrapping the current object.                    
		}

		#region IDictionary Members

		public void Add(object key, object value)
		{
			// A null key or value is ignored without error. Otherwise both are converted to
			// strings and handled as a table name and a control id.
			if(key!=null && value!=null)
			{
				this.Add(key.ToString(),value.ToString());
			}
		}

		public void Clear()
		{
			m_TableSource.Clear();
		}

		public bool Contains(object key)
		{
			return m_TableSource.Contains(key);
		}

		System.Collections.IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator()
		{
			return m_TableSource.GetEnumerator();
		}

		public bool IsFixedSize
		{
			get
			{
				return false;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public System.Collections.ICollection Keys
		{
			get
			{
				return m_TableSource.Keys;
			}
		}

		public void Remove(object key)
		{
			m_TableSource.Remove(key);
		}

		public System.Collections.ICollection Values
		{
			get
			{
				return m_TableSource.Values;
			}
		}

		public object this[object key]
		{
			get
			{
				return m_TableSource[key];
			}
			set
			{
				// Assigning through the indexer adds rather than replaces, so setting a key that
				// already exists throws.
				m_TableSource.Add(key, value);
			}
		}

		#endregion

		#region ICollection Members

		public void CopyTo(Array array, int index)
		{
			m_TableSource.CopyTo(array, index);
		}

		public int Count
		{
			get
			{
				return m_TableSource.Count;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				return m_TableSource.IsSynchronized;
			}
		}

		public object SyncRoot
		{
			get
			{
				return m_TableSource.SyncRoot;
			}
		}

		#endregion

		#region IEnumerable Members

		public System.Collections.IEnumerator GetEnumerator()
		{
			return m_TableSource.GetEnumerator();
		}
		#endregion

	}
	#region GridRowEditUpdateLink
	/// <summary>
	/// GridRowEditUpdateLink is a class which provides functionality for in-cell updating and
	/// editing of the GridGroupingControl. When this control is a child control of the
	/// ItemTemplate, edit update functionality is switched on. Adding LinkButtons control
	/// maybe replaced by the EditButton, UpdateButton and other such properties of the
	/// control. However, is the ItemTemplate meant for a column descriptor. See
	/// GridColumnDescriptor.ItemTemplate property. This control must be placed within the &lt;ItemTemplate&gt;
	/// block.
	/// </summary>
	[
	ToolboxData("<{0}:GridRowEditUpdateLink runat=server></{0}:GridRowEditUpdateLink>"),
	ToolboxBitmap(typeof(GridRowEditUpdateLink), "ToolboxIcons.GridRowEditUpdateLink.bmp")
	]
	public class GridRowEditUpdateLink : System.Web.UI.WebControls.WebControl
	{
		#region Enum
		enum CommandLinkType
		{
			NewRecord, Insert, Delete, Edit, Update, Cancel
		};
		#endregion

		#region Local variables
		private const string c_sEditRecordClientFunction = "EditRecord( this )";
		private const string c_sDeleteRecordClientFunction = "DeleteRecord( this )";
		private const string c_sUpdateRecordClientFunction = "UpdateRecord( this )";
		private const string c_sCancelEditClientFunction = "CancelEdit( this )";
		private const string c_sLinkButtonsSeparator = "&nbsp;";

		private bool m_bShowEditLink = true;
		private bool m_bShowDeleteLink = true;

		private string m_sEditLinkText = "Edit";
		private string m_sDeleteLinkText = "Delete";
		private string m_sInsertLinkText = "Insert";
		private string m_sNewRecordLinkText = "New";
		private string m_sUpdateLinkText = "Update";
		private string m_sCancelLinkText = "Cancel";

		private string m_sEditImageUrl = string.Empty;
		private string m_sDeleteImageUrl = string.Empty;
		private string m_sInsertImageUrl = string.Empty;
		private string m_sNewRecordImageUrl = string.Empty;
		private string m_sUpdateImageUrl = string.Empty;
		private string m_sCancelImageUrl = string.Empty;

		private string m_sLinkButtonCssClass = string.Empty;
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets whether to show Edit link button.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(true)]
		[Browsable(true)]
		[Description("Specify whether to show Edit link button.")]
		public bool ShowEditLink
		{
			get{return(m_bShowEditLink);}
			set{m_bShowEditLink = value;}
		}

		/// <summary>
		/// Gets or sets whether to show Delete link button.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(true)]
		[Browsable(true)]
		[Description("Specify whether to show Delete link button.")]
		public bool ShowDeleteLink
		{
			get{return(m_bShowDeleteLink);}
			set{m_bShowDeleteLink = value;}
		}

		/// <summary>
		/// Gets or sets Edit link button text.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue("Edit")]
		[Browsable(true)]
		[Description("Specify text to display on Edit link button.")]
		public string EditLinkText
		{
			get{return(m_sEditLinkText);}
			set{m_sEditLinkText = value;}
		}

		/// <summary>
		/// Gets or sets Delete link button text.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue("Delete")]
		[Browsable(true)]
		[Description("Specify text to display on Delete link button.")]
		public string DeleteLinkText
		{
			get{return(m_sDeleteLinkText);}
			set{m_sDeleteLinkText = value;}
		}

		/// <summary>
		/// Gets or sets Insert link button text.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue("Insert")]
		[Browsable(true)]
		[Description("Specify text to display on Insert link button.")]
		public string InsertLinkText
		{
			get{return(m_sInsertLinkText);}
			set{m_sInsertLinkText = value;}
		}

		/// <summary>
		/// Gets or sets New link button text.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue("New")]
		[Browsable(true)]
		[Description("Specify text to display on New link button.")]
		public string NewRecordLinkText
		{
			get{return(m_sNewRecordLinkText);}
			set{m_sNewRecordLinkText = value;}
		}


		/// <summary>
		/// Gets or sets Update link button text.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue("Update")]
		[Browsable(true)]
		[Description("Specify text to display on Update link button.")]
		public string UpdateLinkText
		{
			get{return(m_sUpdateLinkText);}
			set{m_sUpdateLinkText = value;}
		}


		/// <summary>
		/// Gets or sets Cancel link button text.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue("Cancel")]
		[Browsable(true)]
		[Description("Specify text to display on Cancel link button.")]
		public string CancelLinkText
		{
			get{return(m_sCancelLinkText);}
			set{m_sCancelLinkText = value;}
		}


		/// <summary>
		/// Gets or sets Edit Image Url.
		/// </summary>
		[Category("Appearance")]
		[UrlProperty]
		[Description("Specifies image Url for Edit link button.")]
		public string EditImageUrl
		{
			get{return(m_sEditImageUrl);}
			set{m_sEditImageUrl = value;}
		}


		/// <summary>
		/// Gets or sets Delete Image Url.
		/// </summary>
		[Category("Appearance")]
		[UrlProperty]
		[Description("Specifies image Url for Delete link button.")]
		public string DeleteImageUrl
		{
			get{return(m_sDeleteImageUrl);}
			set{m_sDeleteImageUrl = value;}
		}

		/// <summary>
		/// Gets or sets Insert Image Url.
		/// </summary>
		[Category("Appearance")]
		[UrlProperty]
		[Description("Specifies image Url for Insert link button.")]
		public string InsertImageUrl
		{
			get{return(m_sInsertImageUrl);}
			set{m_sInsertImageUrl = value;}
		}

		/// <summary>
		/// Gets or sets New Image Url.
		/// </summary>
		[Category("Appearance")]
		[UrlProperty]
		[Description("Specifies image Url for New link button.")]
		public string NewRecordImageUrl
		{
			get{return(m_sNewRecordImageUrl);}
			set{m_sNewRecordImageUrl = value;}
		}


		/// <summary>
		/// Gets or sets Update Image Url.
		/// </summary>
		[Category("Appearance")]
		[UrlProperty]
		[Description("Specifies image Url for Update link button.")]
		public string UpdateImageUrl
		{
			get{return(m_sUpdateImageUrl);}
			set{m_sUpdateImageUrl = value;}
		}


		/// <summary>
		/// Gets or sets Cancel Image Url.
		/// </summary>
		[Category("Appearance")]
		[UrlProperty]
		[Description("Specifies image Url for Cancel link button.")]
		public string CancelImageUrl
		{
			get{return(m_sCancelImageUrl);}
			set{m_sCancelImageUrl = value;}
		}

		/// <summary>
		/// Specify CSS class for link buttons.
		/// </summary>
		public string LinkButtonCssClass
		{
			set{m_sLinkButtonCssClass = value;}
			get{return(m_sLinkButtonCssClass);}
		}
		#endregion
		/// <summary>
		/// Add separator
		/// </summary>
		private void AddSeparator()
		{
			this.Controls.Add(new LiteralControl(c_sLinkButtonsSeparator));
		}

		private void CreateLinkByType(CommandLinkType ltType, string sClientObjectId)
		{
			string sLinkText = string.Empty;
			string sLinkCommand = string.Empty;
			string sLinkImageUrl = string.Empty;

			switch(ltType)
			{
				case CommandLinkType.Edit : 
					sLinkText = this.EditLinkText;
					sLinkCommand = c_sEditRecordClientFunction;
					sLinkImageUrl = EditImageUrl;
					break;
				case CommandLinkType.Delete : 
					sLinkText = this.DeleteLinkText;
					sLinkCommand = c_sDeleteRecordClientFunction;
					sLinkImageUrl = DeleteImageUrl;
					break;
				case CommandLinkType.Cancel : 
					sLinkText = this.CancelLinkText;
					sLinkCommand = c_sCancelEditClientFunction;
					sLinkImageUrl = CancelImageUrl;
					break;
				case CommandLinkType.Insert : 
					sLinkText = this.InsertLinkText;
					// Insert and Update both call the same client function, and only the text and
					// image differ.
					sLinkCommand = c_sUpdateRecordClientFunction;
					sLinkImageUrl = InsertImageUrl;
					break;
				case CommandLinkType.Update : 
					sLinkText = this.UpdateLinkText;
					sLinkCommand = c_sUpdateRecordClientFunction;
					sLinkImageUrl = UpdateImageUrl;
					break;
				case CommandLinkType.NewRecord : 
					sLinkText = this.NewRecordLinkText;
					// New calls the client edit function.
					sLinkCommand = c_sEditRecordClientFunction;
					sLinkImageUrl = this.NewRecordImageUrl;
					break;
			}

			this.CreateLinkButton(
				sClientObjectId, 
				sLinkText, 
				sLinkCommand, 
				sLinkImageUrl);

		}

		private void CreateLinkButton(string sClientObjectId, string sLinkText, string sLinkCommand, string sLinkImageUrl)
		{
			HtmlAnchor a = new HtmlAnchor();
			// A non-empty image url replaces the text, and the text is then not rendered.
			if(sLinkImageUrl == string.Empty)
			{
				a.InnerText = sLinkText;
			}
			else
			{
				HtmlImage image = new HtmlImage();
				image.Src = sLinkImageUrl;
				a.Controls.Add(image);
				image.Style.Add(System.Web.UI.HtmlTextWriterStyle.BorderStyle, "none");
			}

			// An empty css class leaves the anchor without a class.
			if(LinkButtonCssClass != string.Empty)
			{
				HtmlGenericControlEx.SetClassName(a, LinkButtonCssClass);
			}

			// For example, client object id "g1" with the Edit command gives
			// "javascript:g1.EditRecord( this );".
			a.HRef = string.Format("javascript:{0}.{1};", sClientObjectId, sLinkCommand);
			this.Controls.Add(a);
		}


		/// <summary>
		/// Ensures the link buttons are created on initialization.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// The links are built during Init, so the control must already be inside a
			// GridCellTemplated by then.
			this.EnsureChildControls();
		}

		protected override void CreateChildControls()
		{
			base.CreateChildControls();

			// Search for Cell Info parent control...
			Control cCurrentControl = this;
			// The match is on the exact type, so a class derived from GridCellTemplated is passed
			// over and the search continues to the page root.
			while(cCurrentControl != null && cCurrentControl.GetType() != typeof(GridCellTemplated))
			{
				cCurrentControl = cCurrentControl.Parent;
			}

			if(cCurrentControl == null)
			{
				throw(new Exception("GridRowEditUpdateLink control should be inside ItemTemplate of GridColumnDescriptor."));
			}

			// Found Cell info
			GridCellTemplated gci = cCurrentControl as GridCellTemplated;

			GridGroupingControl ggc = gci.GridControl;

			// disable sort and group by controls...
			gci.ColumnDescriptor.ReadOnly = true;
			gci.ColumnDescriptor.AllowGroupByColumn = false;

			// While the grid is editing, the current row gets Update (or Insert on the add-new
			// row) followed by Cancel. Other rows get Edit and Delete, and the add-new row gets
			// New.
			if(ggc.IsEditing && gci.CurrentRow)
			{
				if (!gci.IsAddNewRecordRow)
					// Define Update command...
					this.CreateLinkByType(CommandLinkType.Update, gci.ClientObjectId);
				else
					// Define Insert command...
					this.CreateLinkByType(CommandLinkType.Insert, gci.ClientObjectId);
				
				AddSeparator();
				this.CreateLinkByType(CommandLinkType.Cancel, gci.ClientObjectId);
				AddSeparator();
			}
			else
			{
				if(!gci.IsAddNewRecordRow)
				{
					if(this.ShowEditLink)
					{
						this.CreateLinkByType(CommandLinkType.Edit, gci.ClientObjectId);							
					}
					AddSeparator();

					if(this.ShowDeleteLink)
					{
						this.CreateLinkByType(CommandLinkType.Delete, gci.ClientObjectId);
						AddSeparator();
					}
				}
				else
				{
					this.CreateLinkByType(CommandLinkType.NewRecord, gci.ClientObjectId);
					AddSeparator();
				}
			}
		}

	}
	#endregion
}
