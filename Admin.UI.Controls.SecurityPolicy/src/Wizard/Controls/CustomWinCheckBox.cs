using System.Windows.Forms;

using Xceed.Grid;
using Xceed.Editors;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	/// <summary>
	/// In order to mimic the behavior of the ColumnManagerCheckbox in the ColumnManager,
	/// we have created this checkbox. It needs to paint itself using the new
	/// PaintMe method instead of OnPaint so that developers can easily isolate
	/// the modifications they make.
	/// </summary>
	class CustomWinCheckBox : WinCheckBox
	{
		/// <summary>
		/// Paints the checkbox into a grid cell instead of its own window, centred in the cell. For
		/// example, a 100-pixel-wide cell and a 14-pixel box give a shift of 43.
		/// </summary>
		public void PaintMe( GridPaintEventArgs pe )
		{
			PaintEventArgs e = new PaintEventArgs(pe.Graphics, pe.DisplayRectangle);
			
			// Shifts the graphics origin so that OnPaint, which draws at 0,0, lands in the centre
			// of the cell.
			e.Graphics.TranslateTransform( ( pe.DisplayRectangle.Width - this.Width ) / 2, ( pe.DisplayRectangle.Height - this.Height ) / 2 );

			this.OnPaint( e );
		}
	}
}
