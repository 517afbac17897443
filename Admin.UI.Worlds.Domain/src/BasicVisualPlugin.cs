/*
 * Provides the shared base for visual plugins that define domain-grid columns and property-grid
 * items. The constructor opens the string resources, localizes the policy type names, and loads
 * the policy-type and serving-status image lists from the ClientWorld resources, so all of these
 * are ready before a derived constructor runs. Derived classes register column titles in
 * MainGridColumns through AddMainGridColumn_ and then build grid columns with the AddColumn_
 * overloads; the overloads that take only a name look their titles up in that dictionary. The date
 * and time-span helpers turn raw values into localized display text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Utils.Platform;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Protector.Admin.UI.Worlds.Domain;
using Caltavex.UI.Common.Controls.Gridable;
using Caltavex.Common;
using Xceed.Grid;
using Xceed.Grid.Editors;
using Xceed.Grid.Viewers;

namespace Caltavex
{
	/// <summary>
	/// Subclasses must supply the main-grid column set and the info-grid items; by default the
	/// other interface members return no tab descriptor and make no value adjustments.
	/// </summary>
	public abstract class BasicVisualPlugin : IVisualPlugin, IDisposable
	{
		protected const int GRID_DATE_AND_INSET_WIDTH = 120;

		protected readonly GridableImageList policyGridImages_;
		protected readonly ImageList policyTypeImages_;
		protected readonly ImageList servingImages_;
		protected readonly ResourceManager resourceManager_;
		
		protected readonly PolicyTypesInStrings policyTypes_;
		
		protected readonly DomainGrid.IsServedWithFeature isServedCallback_;


		protected BasicVisualPlugin(DomainGrid.IsServedWithFeature isServedCallback)
		{
			MainGridColumns = new Dictionary<string, string>();
			resourceManager_ = LocalizationUtils.OpenResource("Admin.UI.Worlds.Domain.Strings");
			isServedCallback_ = isServedCallback;
			policyTypes_ = new PolicyTypesInStrings();
			policyTypes_.Localize(resourceManager_);

			// policy type images init
			policyTypeImages_ = new ImageList();
			// One resource manager for ClientWorld supplies both image streams below, so these
			// image lists depend on resources stored for that type.
			ComponentResourceManager res = new ComponentResourceManager(typeof(ClientWorld));
			policyTypeImages_.ImageStream = (ImageListStreamer)res.GetObject("policyTypeImages_.ImageStream");
			policyTypeImages_.TransparentColor = System.Drawing.Color.Transparent;
			policyTypeImages_.Images.SetKeyName(0, "");
			policyTypeImages_.Images.SetKeyName(1, "");
			policyTypeImages_.Images.SetKeyName(2, "");

			// policy type string\images
			policyGridImages_ = new GridableImageList(true);
			// Three strings are added in External, Internal, Remote order, one for each of the
			// three policy image keys set above.
			policyGridImages_.Images = policyTypeImages_;
			policyGridImages_.Strings = new System.Collections.ArrayList(3);
			policyGridImages_.Strings.Add(policyTypes_.PolicyTypesToString(DisplayPolicyType.External));
			policyGridImages_.Strings.Add(policyTypes_.PolicyTypesToString(DisplayPolicyType.Internal));
			policyGridImages_.Strings.Add(policyTypes_.PolicyTypesToString(DisplayPolicyType.Remote));

			// serving images init
			servingImages_ = new ImageList();
			servingImages_.ImageStream = (ImageListStreamer)res.GetObject("servingImages_.ImageStream");
			servingImages_.TransparentColor = System.Drawing.Color.Transparent;
			servingImages_.Images.SetKeyName(0, "");
			servingImages_.Images.SetKeyName(1, "");
			servingImages_.Images.SetKeyName(2, "");
			servingImages_.Images.SetKeyName(3, "");
			servingImages_.Images.SetKeyName(4, "");
			servingImages_.Images.SetKeyName(5, "");
		}


		#region IVisualPlugin Members

		public Dictionary<string, string> MainGridColumns { get; private set; }

		public abstract void AddMainGridColumns(GridControl grid, ColumnsConfig config);

		public abstract void AddInfoGridItems(ItemPropertiesGrid grid, string component, DataRow row);

		public virtual void Dispose()
		{}

		public virtual DomainWorldTabDescriptor GetTabDescriptor()
		{
			return null;
		}

		// Derived classes should override this
		public virtual void AdjustValues(GridControl grid)
		{}

		#endregion IVisualPlugin Members


		#region Helper Methods

		/// <summary>
		/// Returns "-" for DateTime.MinValue; otherwise converts to local time and joins the short
		/// date with the long time pattern "T".
		/// </summary>
		protected string DateTimeStringFormat_(DateTime date)
		{
			if (date.Equals(DateTime.MinValue))
				return "-";

			return string.Format("{0} {1}", date.ToLocalTime().ToShortDateString(), date.ToLocalTime().ToString("T"));
		}

		/// <summary>
		/// Picks the single largest whole unit and drops the rest. For example, 20 days gives the
		/// plural week string with 2, 13 days gives the singular week string, 3 hours 45 minutes
		/// gives the plural hour string with 3, and a zero span falls through to the plural minute
		/// string with 0. TimeSpan.MinValue yields "-".
		/// </summary>
		protected string TimeSpanStringFormat_(TimeSpan time)
		{
			if (time.Equals(TimeSpan.MinValue))
				return "-";

			int weeks;
			if (time.Days >= 7)
			{
				weeks = (time.Days / 7);

				if (1 == weeks)
					return LocalizationUtils.GetString(this.resourceManager_, TimeSpanStrings.WEEK);
				return LocalizationUtils.GetString(this.resourceManager_, TimeSpanStrings.WEEKS, weeks);
			}
			
			int days;
			if (time.Days >= 1)
			{
				days = time.Days;

				if (1 == days)
					return LocalizationUtils.GetString(this.resourceManager_, TimeSpanStrings.DAY);
				return LocalizationUtils.GetString(this.resourceManager_, TimeSpanStrings.DAYS, days);
			}

			int hours;
			if (time.Hours >= 1)
			{
				hours = time.Hours;

				if (1 == hours)
					return LocalizationUtils.GetString(this.resourceManager_, TimeSpanStrings.HOUR);
				return LocalizationUtils.GetString(this.resourceManager_, TimeSpanStrings.HOURS, hours);
			}

			int minutes = time.Minutes;
			if (1 == minutes)
				return LocalizationUtils.GetString(this.resourceManager_, TimeSpanStrings.MINUTE);
			return LocalizationUtils.GetString(this.resourceManager_, TimeSpanStrings.MINUTES, minutes);
		}

		/// <summary>
		/// Looks the title up in MainGridColumns, so the name must first be registered through
		/// AddMainGridColumn_, or the dictionary indexer throws.
		/// </summary>
		protected Column AddColumn_(GridControl grid, ColumnsConfig config, string columnName, System.Type columnType, object cellViewer, object cellEditor , IFormatProvider formatProvider)
		{
			return AddColumn_(grid, config, columnName, this.MainGridColumns[columnName], columnType, cellViewer, cellEditor, formatProvider);
		}

		/// <summary>
		/// Sizes the column to fit its title: the title is measured in the bold normal font,
		/// rounded up, and padded by 15 pixels.
		/// </summary>
		protected Column AddColumn_(GridControl grid, ColumnsConfig config, string columnName, string columnTitle, System.Type columnType, object cellViewer, object cellEditor, IFormatProvider formatProvider)
		{
			float titleWidth;
			using (Graphics g = grid.CreateGraphics())
			{
				titleWidth = (float)Math.Ceiling(g.MeasureString(columnTitle, new Font(LocalizationUtils.NormalFont, System.Drawing.FontStyle.Bold)).Width);
			}

			return AddColumn_(grid, config, columnName, columnTitle, columnType, cellViewer, cellEditor, formatProvider, (int)titleWidth + 15);
		}

		protected Column AddColumn_(GridControl grid, ColumnsConfig config, string columnName, System.Type columnType, object cellViewer, object cellEditor, IFormatProvider formatProvider, int width)
		{
			return AddColumn_(grid, config, columnName, this.MainGridColumns[columnName], columnType, cellViewer, cellEditor, formatProvider, width);
		}

		/// <summary>
		/// Reuses an existing column with the same name instead of adding a duplicate, so calling
		/// this again for the same grid only reconfigures that column.
		/// </summary>
		protected Column AddColumn_(GridControl grid, ColumnsConfig config, string columnName, string columnTitle, System.Type columnType, object cellViewer, object cellEditor, IFormatProvider formatProvider, int width)
		{
			bool newColumn = false;
			Column column = grid.Columns[columnName];
			if (column == null)
			{
				column = new Column(columnName, columnType);
				newColumn = true;
			}

			// A column is visible only when the config lists its field, and it is then placed at
			// the configured order; otherwise it is hidden but still kept in the grid.
			ColumnConfig columnConfig = config.GetColumn(column.FieldName);
			if (columnConfig != null)
			{
				column.Visible = true;
				column.VisibleIndex = columnConfig.Order;
			}
			else
			{
				column.Visible = false;
			}

			column.Title = columnTitle;

			// A CellViewerManager goes to its own property; any other viewer object is assigned as
			// an ICellViewer, and null leaves the column's viewer unchanged.
			if (cellViewer != null)
			{
				if (cellViewer is Xceed.Grid.Viewers.CellViewerManager)
					column.CellViewerManager = (cellViewer as CellViewerManager);
				else
					column.CellViewer = (cellViewer as ICellViewer);
			}
			if (cellEditor != null)
				column.CellEditor = (ICellEditor)cellEditor;
			if (formatProvider != null)
				column.FormatProvider = formatProvider;
			// A width of -1 keeps the column's current width.
			if (width != -1)
				column.Width = width;

			// A new column is added only after all of its properties are set.
			if (newColumn)
				grid.Columns.Add(column);

			return column;
		}

		virtual protected string GetColumnLoc_(string column)
		{
			return LocalizationUtils.GetString(resourceManager_, "ClientWorld_mainGrid_Columns_" + column);
		}

		/// <summary>
		/// Dictionary.Add throws on a repeated name, so each column name can be registered only
		/// once per plugin instance.
		/// </summary>
		virtual protected void AddMainGridColumn_(string column)
		{
			MainGridColumns.Add(column, GetColumnLoc_(column));
		}

		protected static bool IsNullOrEmpty_(CellRow row, string columnName)
		{
			object val = row.Cells[columnName].Value;

			// Treats null, DBNull, and any value whose text is empty as empty.
			return val == null || val is DBNull || val.ToString() == string.Empty;
		}

		/// <summary>
		/// Builds the manifest resource name from ClientWorld's namespace, then ".Images.", then
		/// the file name.
		/// </summary>
		protected static Image GetResourceImage_(string imageName)
		{
			return Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().
				GetManifestResourceStream(typeof(ClientWorld).Namespace + ".Images." + imageName));
		}

		/// <summary>
		/// A type of -1 means there is no effective policy and returns null; any other value is
		/// used directly as an index into the policy type images.
		/// </summary>
		protected Image SetEffectivePolicyInfo_(DisplayPolicyType type)
		{
			if ((DisplayPolicyType)(-1) != type)
			{
				return this.policyTypeImages_.Images[(int)type];
			}
			else
			{
				return null;
			}
		}
		#endregion Helper Methods


		#region String consts

		/// <summary>
		/// Resource keys for the time-span texts; the plural forms take the count as a format
		/// argument.
		/// </summary>
		private static class TimeSpanStrings
		{
			public const string WEEKS = "TimeSpans_Weeks";
			public const string WEEK = "TimeSpans_Week";
			public const string DAYS = "TimeSpans_Days";
			public const string DAY = "TimeSpans_Day";
			public const string HOURS = "TimeSpans_Hours";
			public const string HOUR = "TimeSpans_Hour";
			public const string MINUTES = "TimeSpans_Minutes";
			public const string MINUTE = "TimeSpans_Minute";
		}

		#endregion String consts
	}
}
