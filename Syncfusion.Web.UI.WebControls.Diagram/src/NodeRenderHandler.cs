/*
 * Serves PNG images of a single node, or of the page background, for a diagram view kept in
 * application state under a document ID. Each request reads the nName, dID and SelectionHandlers
 * parameters and fetches the view through DiagramStateManager. It then sizes a bitmap with
 * DiagramUtils, scales the Graphics by the view's magnification, and draws either the background
 * or the node with optional selection handles. All of this runs under one static lock, so requests
 * are rendered one at a time.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Web;
using Syncfusion.Windows.Forms.Diagram;

namespace Syncfusion.Web.UI.WebControls.Diagram
{
	/// <summary>
	/// Handler of requests for image node or model image
	/// </summary>
	public class NodeRenderHandler : System.Web.IHttpHandler
	{
		#region ProcessRequest
		/// <summary>
		/// Enables processing node or model image
		/// asynchronously.
		/// </summary>
		/// <param name="context">
		/// An <see cref="HttpContext"/> object that provides
		/// references to the intrinsic server objects 
		/// (for example, Request, Response, Session, and Server) used to
		/// service HTTP requests
		/// 
		/// image node or model for which to read and write
		/// information.
		/// </param>
		public void ProcessRequest(HttpContext context)
		{
			// m_sync is static, so this lock serializes rendering across every handler instance,
			// including the temporary change to node.DrawPorts below.
			lock(m_sync)
			{
				context.Response.ContentType = "image/png";

				string nodeName = context.Request.Params["nName"] != null ? context.Request.Params["nName"] : "";
				nodeName = HttpUtility.UrlDecode(nodeName);
				string documentID= context.Request.Params["dID"] != null ? context.Request.Params["dID"] : "";
				// A missing flag means handles are drawn. Any value other than true or false makes
				// bool.Parse throw.
				string strSelectionHandlers = context.Request.Params["SelectionHandlers"] != null ? context.Request.Params["SelectionHandlers"] : "true";
				bool bSelectionHandlers = bool.Parse(strSelectionHandlers);

				// read state from datasource
				View view = DiagramStateManager.LoadDiagramViewFromState(context, documentID);

				// When no view is stored, nothing is written and the response carries only its
				// content type.
				if( view != null)
				{
					Model model  = view.Model;
					RectangleF rectDocument = Rectangle.Empty;
					
					float fMagnification = view.Magnification;

					Bitmap bmpPaper;
					Graphics grPaper;

					// background request
					if( "BackGround" == nodeName)
					{
						SizeF docSize = DiagramUtils.GetBitmapBackgroundSize(model, fMagnification);

						float width = MeasureUnitsConverter.Convert(model.Bounds.Width, model.MeasurementUnits, MeasureUnits.Inch) * fMagnification / 100;
						float height = MeasureUnitsConverter.Convert(model.Bounds.Height, model.MeasurementUnits, MeasureUnits.Inch) * fMagnification / 100;
						
						int nWidth = (int)docSize.Width;
						int nHeight = (int)docSize.Height;
						// This line width is truncated, in the line style's own unit, and added on
						// top of a size that GetBitmapBackgroundSize already widened by the model
						// line width.
						int nLineWidth = (int)(MeasureUnitsConverter.ConvertX(model.LineStyle.LineWidth, model.LineStyle.MeasureUnit, MeasureUnits.Inch)* fMagnification /100);
						nWidth += nLineWidth;
						nHeight += nLineWidth;

						bmpPaper = new Bitmap (nWidth , nHeight );
						grPaper = Graphics.FromImage(bmpPaper);
						grPaper.Clear(view.BackgroundColor);
						grPaper.PageUnit = GraphicsUnit.Pixel;
						grPaper.SmoothingMode = model.RenderingStyle.SmoothingMode;
						// With PageScale set to magnification/100, drawing coordinates are given
						// in unscaled units.
						grPaper.PageScale = fMagnification / 100 ;

						// This undoes the magnification so that PageScale can reapply it. At 150,
						// a width of 3 becomes 4.5, and rectDocument gets back 3.
						rectDocument.Width = width * 100/fMagnification ;
						rectDocument.Height = height * 100/fMagnification ;

						DrawDocumentBackground(model, grPaper, rectDocument);
					}
					else
					{
						Node node = model.Nodes[nodeName];
			
						int nWidth = DiagramUtils.GetBitmapNodeSize(node, fMagnification).Width;
						int nHeight = DiagramUtils.GetBitmapNodeSize(node, fMagnification).Height;

						bmpPaper = new Bitmap (nWidth, nHeight);
			
						grPaper = Graphics.FromImage(bmpPaper);			
						grPaper.PageUnit = GraphicsUnit.Pixel;
						grPaper.SmoothingMode = model.RenderingStyle.SmoothingMode;
						grPaper.PageScale = view.Magnification / 100 ;

						SizeF sizeOffset = DiagramUtils.GetBitmapNodeOffset(model, node, fMagnification);
						// Moves the node's RefreshRect top-left to the bitmap origin plus half the
						// margin, so the node and its handles fit the size from GetBitmapNodeSize.
						grPaper.TranslateTransform(sizeOffset.Width, sizeOffset.Height);

						bool bDrawPorts = node.DrawPorts;
						// Ports are hidden only for this draw, and the node's own setting is
						// restored afterwards because the node belongs to the stored view.
						node.DrawPorts = false;
						node.Draw(grPaper);
						node.DrawPorts = bDrawPorts;

						// Handles are drawn only when the node is selected in the stored view and
						// the request has not turned them off.
						if (view.SelectionList.Contains( node ))
						{
							if( bSelectionHandlers )
							{
								DrawSelectionHandlers(node, grPaper);
							}
						}

					}

					System.IO.MemoryStream memStream = new System.IO.MemoryStream();
					bmpPaper.Save(memStream, ImageFormat.Png);
					memStream.Position = 0;
			
					context.Response.OutputStream.Write(memStream.ToArray(), 0, (int)memStream.Length);
			
					bmpPaper.Dispose();
					grPaper.Dispose();
					memStream.Close();

				}
			}
		}

		/// <summary>
		/// Return flag indicating whether this is reusable or not
		/// </summary>
		public bool IsReusable
		{
			// The handler keeps no per-request fields, so one instance can be reused, while the
			// static lock still orders the calls.
			get { return true; }
		}
		#endregion

		#region Private Methods
		private void DrawDocumentBackground(Model model, Graphics gfx, RectangleF rectDocument)
		{
			ShadowStyle ShadowStyle = model.ShadowStyle;
			
			// The shadow is drawn first, under a saved state, so its offset does not move the
			// background and outline that are painted over it.
			if (ShadowStyle.Visible)
			{
				using (Brush brush = ShadowStyle.CreateBrush(gfx, rectDocument))
				{
					// draw shadow
					System.Drawing.Drawing2D.GraphicsState TempState = gfx.Save();
					float x = MeasureUnitsConverter.ToPixelX( ShadowStyle.OffsetX, ShadowStyle.MeasureUnit );
					float y = MeasureUnitsConverter.ToPixelY( ShadowStyle.OffsetY, ShadowStyle.MeasureUnit );
					gfx.TranslateTransform(x, y,MatrixOrder.Append);
					gfx.FillRectangle( brush, rectDocument);
					gfx.Restore( TempState );
				}
			}

			// fill background
			using (Brush brush = model.BackgroundStyle.CreateBrush(gfx, rectDocument))
			{
				gfx.FillRectangle( brush, Geometry.ConvertRectangle( rectDocument ) );
			}
			// draw background outline
			using (Pen pen = model.LineStyle.CreatePen())
			{
				// widen background to draw outline at the right/bottom border
				gfx.TranslateTransform( pen.Width/2, pen.Width/2  ,MatrixOrder.Append);
				gfx.DrawRectangle(pen, Geometry.ConvertRectangle(rectDocument));
			}
		}

		private void DrawSelectionHandlers(Node node, Graphics gfx)
		{
			System.Drawing.Drawing2D.GraphicsState OldState = gfx.Save();

			// Nodes implementing IEndPointContainer get end points drawn before their outline.
			// Other nodes get the outline first, with resize handles drawn over it.
			if( node is IEndPointContainer )
			{
				HandleRenderer.DrawEndPoints( gfx,  node);
				HandleRenderer.OutlineBoundingRectangle( gfx, node);
			}
			else
			{
				HandleRenderer.OutlineBoundingRectangle( gfx, node);
				HandleRenderer.DrawSelectionHandles( gfx,  node);
			}
			
			// Restoring the state returns the caller's transform unchanged for anything drawn
			// afterwards.
			gfx.Restore(OldState);
		}
		#endregion
		
		#region Fields
		
		/// <summary>
		/// Because this object is static, one lock is shared by all instances and all documents.
		/// </summary>
		private static object m_sync = new Object();
		
		#endregion
	}
}
