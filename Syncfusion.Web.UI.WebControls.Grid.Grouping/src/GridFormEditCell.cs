using System.Web.UI;
using System.Web.UI.WebControls;

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	/// <summary>
	/// The column edit cell for the GridGroupingControl
	/// </summary>
	public class GridFormEditCell : TableCell, INamingContainer
	{
		private Syncfusion.Grouping.Record curRecord;

		#region public

		/// <summary>
		/// Initializes a new instance of the <see cref="GridFormEditCell"/> class for the given record.
		/// </summary>
		public GridFormEditCell(Syncfusion.Grouping.Record curRecord)
		{
			this.curRecord = curRecord;
			// The fixed ID makes this cell a naming container with a stable prefix for the editors
			// inside it. Only one such cell can sit under the same naming parent without duplicate
			// ids.
			this.ID = "FrmEdCell";
		}

		/// <summary>
		/// Gets the GridRecord being edited by this cell
		/// </summary>
		public Syncfusion.Grouping.Record CurrentRecord
		{
			get { return curRecord; }
		}

		/// <summary>
		/// Gets the GridRecord being edited by this cell
		/// </summary>
		public GridRecord CurrentEditRecord
		{
			// This is null when the record is not a GridRecord, for example an add-new record.
			get { return curRecord as GridRecord; }
		}

		/// <summary>
		/// Gets the GridAddNewRecord being edited by this cell
		/// </summary>
		public GridAddNewRecord CurrentAddNewRecord
		{
			get
			{
				// This is null unless the record being edited is an add-new record.
				return curRecord as GridAddNewRecord;
			}
		}


		#endregion
	}
}
