/*
 * Makes a column manager row build CheckedColumnManagerCell cells by overriding CreateCell, so
 * each column header can show a checkbox.
 */
using Xceed.Grid;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	class CheckedColumnManagerRow : ColumnManagerRow
	{
		public CheckedColumnManagerRow():
		    base()
		{
		}

		public CheckedColumnManagerRow( RowSelector selector ):
			base(selector)
		{
		}

		protected override Cell CreateCell( Column parentColumn )
		{
			return new CheckedColumnManagerCell( parentColumn );
		}
	}
}
