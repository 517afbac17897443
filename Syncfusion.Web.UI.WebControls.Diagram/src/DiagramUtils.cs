/*
 * Turns the sizes and positions of a diagram's page and nodes into bitmap sizes and drawing
 * offsets, so that each node or the page can be drawn as its own image. Lengths are converted to
 * inches and multiplied by magnification/100. A node image gets a margin equal to the larger of
 * its scaled line width and RESIZE_HANDLE_SIZE + 1. GetBitmapNodeOffset shifts drawing by the
 * node's negated top-left plus half that margin, so the drawing lands inside the extent from
 * GetBitmapNodeSize.
 */
using System;
using System.Drawing;
using System.Web;
using Syncfusion.Windows.Forms.Diagram;

namespace Syncfusion.Web.UI.WebControls.Diagram
{
	/// <summary>
	/// Common for diagram control utilities.
	/// </summary>
	public static class DiagramUtils 
	{
		#region Methods
		
		/// <summary>
		/// Get node size in pixels.
		/// </summary>
		public static Size GetBitmapNodeSize( Node node, float fMagnification)
		{
			// The line width is scaled and rounded half-up, then compared below with the handle
			// size to choose the margin.
			int nLineWidth = NRound(MeasureUnitsConverter.ConvertX(node.LineStyle.LineWidth, node.MeasurementUnit, MeasureUnits.Inch) * fMagnification/ 100);
			int nResizeHandleSize = CommonUsedValues.RESIZE_HANDLE_SIZE + 1;

			double width = (MeasureUnitsConverter.ConvertX(node.RefreshRect.Width, node.MeasurementUnit, MeasureUnits.Inch) * fMagnification / 100);
			double height = (MeasureUnitsConverter.ConvertY(node.RefreshRect.Height, node.MeasurementUnit, MeasureUnits.Inch) * fMagnification / 100);
			
			Size size = new Size( NRound(width), NRound(height));

			// The margin is whichever of the two is larger, and a tie uses the handle size. The
			// margin is added once to the width and once to the height.
			if (nResizeHandleSize >= nLineWidth)
			{
				size.Width += nResizeHandleSize;
				size.Height += nResizeHandleSize;
			}
			else
			{
				size.Width += nLineWidth;
				size.Height += nLineWidth;
			}
			return size;
		}

		/// <summary>
		/// Return node position in bitmap coordinates.
		/// </summary>
		public static SizeF GetBitmapNodePosition( Model model, Node node, float fMagnification)
		{
			SizeF sizePosition = GetBitmapNodeOffset(model, node, fMagnification);
			sizePosition.Width = -sizePosition.Width;
			sizePosition.Height = -sizePosition.Height;
			return sizePosition;
		}

		public static Size GetBitmapBackgroundSize( Model model, float fMagnification)
		{
			int nLineWidth = NRound(MeasureUnitsConverter.Convert(model.LineStyle.LineWidth, 
				model.MeasurementUnits, MeasureUnits.Inch)* fMagnification/ 100);
			float width, height;
			width = MeasureUnitsConverter.Convert(model.Bounds.Width, model.MeasurementUnits, MeasureUnits.Inch) * fMagnification/ 100;
			height = MeasureUnitsConverter.Convert(model.Bounds.Height, model.MeasurementUnits, MeasureUnits.Inch) * fMagnification/ 100;

			width += nLineWidth;
			height += nLineWidth;
			// These values are truncated rather than rounded, unlike node sizes, so 10.9 becomes
			// 10.
			return new Size((int)width, (int)height);
		}

		public static SizeF GetNodeOffset(Model model, Node node)
		{
			if( node == null )
				throw new ArgumentNullException( "node" );

			float fX, fY;
			// The node's RefreshRect is converted using the model's measurement units, not
			// node.MeasurementUnit as the size methods use.
			fX = MeasureUnitsConverter.Convert(node.RefreshRect.Left, 
				model.MeasurementUnits, MeasureUnits.Inch);
			fY = MeasureUnitsConverter.Convert(node.RefreshRect.Top, 
				model.MeasurementUnits, MeasureUnits.Inch);
			return new SizeF(fX, fY);
		}

		public static SizeF GetBitmapNodeOffset( Model model, Node node, float fMagnification)
		{
			int nLineWidth = NRound(MeasureUnitsConverter.ConvertX(node.LineStyle.LineWidth, node.MeasurementUnit, MeasureUnits.Inch) * fMagnification / 100);
			int nResizeHandleSize = CommonUsedValues.RESIZE_HANDLE_SIZE + 1;

			SizeF sizeOffset = GetNodeOffset(model, node);

			// The two conditions are complementary, so exactly one branch runs. The handle margin
			// is divided by the scale that PageScale applies later. At magnification 200 it shifts
			// by nResizeHandleSize/4 units, which draws as half the handle in pixels.
			if (nResizeHandleSize >= nLineWidth)
			{
				sizeOffset.Width  = -sizeOffset.Width  + nResizeHandleSize/(fMagnification/100)/ 2;
				sizeOffset.Height = -sizeOffset.Height + nResizeHandleSize/(fMagnification/100)/ 2;
			}
			if (nResizeHandleSize < nLineWidth)
			{
				// This branch adds half of the unconverted line width, in the node's own units.
				sizeOffset.Width  = -sizeOffset.Width  + node.LineStyle.LineWidth / 2;
				sizeOffset.Height = -sizeOffset.Height + node.LineStyle.LineWidth / 2;
			}
			return sizeOffset;
		}
		
		public static  int NRound(double dVal)
		{
			int nINT = 0, nINT2 = 0 ;
			// The value is truncated toward zero, and one is added when the fraction is at least
			// 0.5. So 2.5 gives 3 and 2.49 gives 2. A negative such as -2.7 stays -2, because its
			// fraction is negative.
			nINT = (int)dVal;
			nINT2 = (int)dVal;
			if((dVal - nINT2) >= 0.5)
			{
				nINT++;
			}
			return nINT;
		}

		public static int NRoundToMax(double dVal )
		{
			int nINT = 0;
			// The result is always one above the truncated value, so 3.2 and 3.0 both give 4.
			nINT = (int)dVal;
			nINT++;
			return nINT;
		}
				
		public static bool IsModelContainsNode( Model model, Node node)
		{
			bool bRet = false;
			RectangleF rectModel = RectangleF.Empty;
			rectModel.Size = MeasureUnitsConverter.ToPixels(model.Size, model.MeasurementUnits);
			RectangleF rectNode = MeasureUnitsConverter.ToPixels(node.BoundingRectangle, node.MeasurementUnit);
			// The model rectangle starts at the origin. The result is true only when the node's
			// pixel bounds lie within it, because any part above or left of the origin, or past
			// the model size, makes the union larger.
			if(RectangleF.Union(rectModel, rectNode) == rectModel)
			{
				bRet = true;
			}
			return bRet;
		}
		#endregion
	}
}
