/*
 * Draws a port icon centred in an Xceed grid cell and reports that icon's size so the grid can fit
 * the cell to it. Each method turns the cell value's string form into a Ports value with
 * Enum.Parse. It then maps that value through _ToImage to one of four images that the static
 * constructor loads once and all instances share. A null value, or a port with no image, gives
 * zero sizes and draws nothing.
 */
using System;
using Caltavex.UI.Common.Utils;
using Caltavex.Common.Policy;

using Xceed.Grid;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls	{
	using Drawing = System.Drawing;

	/// <summary>
	/// Cell viewer that shows the image of a port.
	/// </summary>
	public class PortCellViewer : ICellViewer {
		private static readonly Drawing.Image _img_usb;
		private static readonly Drawing.Image _img_pcmcia;
		private static readonly Drawing.Image _img_firewire;
		private static readonly Drawing.Image _img_wifi;


		/// <summary>
		/// Runs once per type, before first use, so every viewer shares the same four images. Each
		/// resource name is built from the AssemblyCommons namespace, the ".Images.Ports." folder
		/// and the file name.
		/// </summary>
		static PortCellViewer() {
			System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			string wizardNamespace = typeof(AssemblyCommons).Namespace;
			_img_usb = ControlUtils.GetImageFromResource(myAssembly, wizardNamespace, ".Images.Ports.", "USB.gif");
			_img_pcmcia = ControlUtils.GetImageFromResource(myAssembly, wizardNamespace, ".Images.Ports.", "PCMCIA.gif");
			_img_firewire = ControlUtils.GetImageFromResource(myAssembly, wizardNamespace, ".Images.Ports.", "FireWire.gif");
			_img_wifi = ControlUtils.GetImageFromResource(myAssembly, wizardNamespace, ".Images.Ports.", "WiFi.gif");
		}


		public int GetFittedHeight(Cell cell, AutoHeightMode mode) {
			if (cell.Value == null)	{
				return 0;
			}

			// Enum.Parse is case-sensitive and throws ArgumentException when the text names no
			// Ports member, so the cell must hold a member name or a numeric string.
			Ports port =(Ports)Enum.Parse(typeof(Ports), cell.Value.ToString());
			Drawing.Image img = _ToImage(port);
			if (img == null) {
				return 0;
			}
			return img.Height;
		}


		public int GetFittedWidth(Cell cell) {
			if (cell.Value == null)	{
				return 0;
			}

			Ports port =(Ports)Enum.Parse(typeof(Ports), cell.Value.ToString());
			Drawing.Image img = _ToImage(port);
			if (img == null) {
				return 0;
			}
			return img.Width;
		}


		public bool PaintCellValue(GridPaintEventArgs e, Cell cell)	{
			if (cell.Value == null)	{
				return true;
			}

			Ports port =(Ports)Enum.Parse(typeof(Ports), cell.Value.ToString());
			Drawing.Image img = _ToImage(port);
			int x = 0, y = 0;
			if (img != null) {
				// The icon is centred by halving the spare space with integer division: a
				// 40-pixel-high cell and a 16-pixel icon give y = 12. An icon larger than the cell
				// gives a negative offset.
				y = (((Drawing.Rectangle)e.ClientRectangle).Height - img.Height)/2;
				x = (e.ClientRectangle.Width - img.Width)/2;
				e.Graphics.DrawImage(img, x, y);
			}
			return true;
		}


		/// <summary>
		/// Any Ports value other than these four yields null, which the callers treat as zero size
		/// and nothing to draw.
		/// </summary>
		private Drawing.Image _ToImage(Ports port) {
			Drawing.Image img = null;
			switch (port) {
				case Ports.USB:
					img = _img_usb;
					break;

				case Ports.PCMCIA:
					img = _img_pcmcia;
					break;

				case Ports.FireWire:
					img = _img_firewire;
					break;

				case Ports.WiFi:
					img = _img_wifi;
					break;
			}

			return img;
		}
	}
}
