using System.Drawing;
using System.Windows.Forms;

using Xceed.Grid;
using Xceed.Grid.Viewers;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	/// <summary>
	/// This cell is the equivalent of the ColumnManagerCheckBox. It show a checkbox
	/// that can be checked or unchecked.
	/// </summary>
	class CheckedColumnManagerCell : ColumnManagerCell
	{
		/// <summary>
		/// Column header cell that can show a tri-state checkbox drawn through the cell viewer
		/// manager.
		/// </summary>
		public CheckedColumnManagerCell( Column parentColumn ):
			base( parentColumn )
		{
		}

		public bool Checked
		{
			get
			{
				return ( _state == CheckState.Checked );
			}
			set
			{
				// Goes through CheckState so the cell value and the repaint stay in step.
				this.CheckState = value ? CheckState.Checked : CheckState.Unchecked;
			}
		}

		public CheckState CheckState
		{
			get
			{
				return _state;
			}
			set
			{
				_state = value;

				// Update the CheckState value for the control
				// so that it is automatically set when the
				// control displays again.
				
				this.Value = this.Checked.ToString();

				this.Invalidate();
			}
		}

		public bool ShowCheckBox
		{
			get
			{
				return _showCheckBox;
			}
			set
			{
				_showCheckBox = value;

				// Setting true twice subscribes the handlers twice, and each event then runs
				// twice; setting false removes one subscription per call.
				if( _showCheckBox )
				{
					this.CellViewerManager.SettingControlValue += new CellViewerEventHandler( this.CellViewerManager_SettingControlValue );
					this.CellViewerManager.QueryControlBounds += new QueryViewerControlBoundsEventHandler( this.CellViewerManager_QueryControlBounds );
					this.CellViewerManager.Paint += new CellViewerPaintEventHandler( this.CellViewerManager_Paint );
				}
				else
				{
					this.CellViewerManager.SettingControlValue -= new CellViewerEventHandler( this.CellViewerManager_SettingControlValue );
					this.CellViewerManager.QueryControlBounds -= new QueryViewerControlBoundsEventHandler( this.CellViewerManager_QueryControlBounds );
					this.CellViewerManager.Paint -= new CellViewerPaintEventHandler( this.CellViewerManager_Paint );
				}
            
				this.Invalidate();
			}
		}

		/// <summary>
		/// Centres the checkbox. For example, a 40x20 cell and a 14x14 box give an offset of 13,3.
		/// </summary>
		private void CellViewerManager_QueryControlBounds( object sender, QueryViewerControlBoundsEventArgs e )
		{
			// Center the checkbox in the cell.
      
			int x = ( e.Bounds.Width - e.Control.Size.Width ) / 2;
			int y = ( e.Bounds.Height - e.Control.Size.Height ) / 2;

			e.Bounds = new Rectangle( new Point( x, y ), e.Control.Size );
		}

		/// <summary>
		/// Borders and background are drawn before the checkbox so the box sits on top. This needs
		/// the viewer control to be a CustomWinCheckBox; any other control makes checkbox null.
		/// </summary>
		private void CellViewerManager_Paint( object sender, CellViewerPaintEventArgs e )
		{
			CustomWinCheckBox checkbox = e.Cell.CellViewerManager.Control as CustomWinCheckBox;

			// Make sure that the borders, background and custom checkbox are displayed
			// using the ordinary behavior.

			// To make this more efficient, we could store the data in an
			// arraylist instead of creating a new grid paint event args.
			// However, the following makes the code easier to understand.

			GridPaintEventArgs pe = new GridPaintEventArgs( e.Graphics, e.ClientPosition, e.ClientRectangle, e.DisplayRectangle, e.BottomBorderWidth, e.Printing );

			this.PaintBorders( pe );
			this.PaintBackground( pe );

			checkbox.PaintMe( pe );
		}

		/// <summary>
		/// Pushes the cell's state into the shared checkbox before it is drawn.
		/// </summary>
		private void CellViewerManager_SettingControlValue( object sender, CellViewerEventArgs e )
		{
			CustomWinCheckBox checkbox = e.Cell.CellViewerManager.Control as CustomWinCheckBox;

			checkbox.CheckState = this.CheckState;
		}

		private CheckState _state;
		private bool _showCheckBox;
	}
}
