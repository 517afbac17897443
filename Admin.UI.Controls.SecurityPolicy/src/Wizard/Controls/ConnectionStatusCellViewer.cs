/*
 * Draws a boolean cell as one of two icons, connected or disconnected, centered in the cell. The
 * static constructor loads both images once, and every viewer shares them. Each ICellViewer method
 * converts the cell value with Convert.ToBoolean, picks the image through _ToImage, and then
 * reports that image's size or paints it. A null value yields zero size and no drawing.
 */
using System;
using System.Reflection;

using Xceed.Grid;

using Caltavex.UI.Common.Utils;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	public class ConnectionStatusCellViewer: ICellViewer
	{
		#region Ctor
		static ConnectionStatusCellViewer()
		{
			// Images are read from this assembly's embedded resources, named from the
			// AssemblyCommons namespace plus ".Images." and the file name.
			Assembly asm = Assembly.GetExecutingAssembly();

			string prefix = typeof (AssemblyCommons).Namespace;

			_img_Connected = ControlUtils.GetImageFromResource(asm, prefix,".Images.", "Connected.gif");
			_img_Disconnected = ControlUtils.GetImageFromResource(asm, prefix,".Images.", "DisConnected.gif");
		}

		private static readonly System.Drawing.Image _img_Connected;

		private static readonly System.Drawing.Image _img_Disconnected;
		#endregion

		#region ICellViewer Members
		public int GetFittedHeight( Cell cell, AutoHeightMode mode )
		{
			//check for null
			if(cell.Value == null)
				return 0;
			
			//Height of elements - icons
			bool connected = Convert.ToBoolean(cell.Value);
			System.Drawing.Image img = _ToImage(connected);

			return img.Height;
		}

		public int GetFittedWidth( Cell cell )
		{
			//check for null
			if(cell.Value == null)
				return 0;
			
			//Width of elements - icons
			bool connected = Convert.ToBoolean(cell.Value);
			System.Drawing.Image img = _ToImage(connected);
			
			return img.Width;
		}

		public bool PaintCellValue( Xceed.Grid.GridPaintEventArgs e, Cell cell )
		{
			if (cell.Value == null)
				return true;
			
			int startX	= 0;
			int startY	= 0;

			//Start paint elements
			bool connected = Convert.ToBoolean(cell.Value);
			System.Drawing.Image img = _ToImage(connected);

			if (img != null)
			{
				System.Drawing.Rectangle rTmp = e.ClientRectangle;
				// Offsets come from the client rectangle's size alone, not its position: a
				// 20-pixel-wide cell and a 16-pixel icon give startX = 2.
				startY = (rTmp.Height - img.Height)/2;
				startX = (e.ClientRectangle.Width - img.Width)/2;
				
				e.Graphics.DrawImage(img,startX,startY);
			}
            
			return true;
		}
		#endregion

		private System.Drawing.Image _ToImage(bool connected)
		{
			if (connected == true)
				return _img_Connected;

			return _img_Disconnected;				
		}
	}
}
