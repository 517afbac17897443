/*
 * An HTTP handler that answers a request with a PNG image of one node from a stored palette. It
 * reads PalettesID, PaletteID, NodeID, Magnification and AdvanceDraw from the request parameters.
 * It then finds the palette collection that PaletteStateManager keeps in application state under
 * the PalettesID key. After range checks, it either draws the node onto a new bitmap at the
 * requested magnification or returns the palette's matching large image. All requests, on any
 * handler instance, run one at a time under a single static lock.
 */
using System;
using System.IO;
using System.Web;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web.UI;
using Syncfusion.Windows.Forms.Diagram;


namespace Syncfusion.Web.UI.WebControls.Diagram
{
    /// <summary>
    /// Http handler that returns the bitmap the represantats the node.
    /// </summary>
    public class ThumbNodeRenderHandler : System.Web.IHttpHandler
    {
        /// <summary>
        /// Returns the bitmap the represantats the node.
        /// </summary>
        /// <param name="context">An instance of the HttpContext class.</param>
        public void ProcessRequest(HttpContext context)
        {
            // Shared palettes in application state are read and a node's DrawPorts flag is changed
            // briefly, so requests are serialized on the static lock.
            lock(m_sync)
            {//ThumbNodeRenderHandler returns an image for http request
                // The content type is set before any early return, so a rejected request ends with
                // an image content type and an empty body.
                context.Response.ContentType = "image/png";

                // A missing PalettesID becomes an empty key for the application state lookup.
                string sPalettesID = context.Request.Params["PalettesID"] ?? "";
                /*since we doing some processing here we need a syncronization mechanism*/
                                //get palette id;
                int nPaletteID = Int32.Parse((string)context.Request.Params["PaletteID"]);

                //get node id;
                int nNodeID = Int32.Parse((string)context.Request.Params["NodeID"]);

                //get zoom factor
                string sMagnification = HttpUtility.UrlDecode((string)context.Request.Params["Magnification"]);
                float fMagnification = System.Single.Parse(sMagnification);
                // NaN, infinite, zero or negative magnification ends the request without writing
                // an image.
                if(Single.IsNaN(fMagnification) || Single.IsInfinity(fMagnification) || fMagnification <= 0)
                {
                    return;
                }

                //get advance draw flag
                string sAdvanceDraw = context.Request.Params["AdvanceDraw"] ?? "false";
                // AdvanceDraw is optional and defaults to false, which selects the fixed-size
                // thumbnail.
                bool bAdvanceDraw = Boolean.Parse(sAdvanceDraw);
                
                // Returns null when nothing is stored under this key, which is treated like an
                // out-of-range palette index.
                PaletteItemCollection palettes = PaletteStateManager.LoadPalettesState(context, sPalettesID);
                if(palettes == null || nPaletteID < 0 || nPaletteID >= palettes.Count)
                {
                    return;
                }
                PaletteItem palItem = palettes[nPaletteID];
                SymbolPalette palette = palItem.Palette;
                if(palette == null || nNodeID < 0 || nNodeID >= palette.Nodes.Count)
                {
                    return;
                }
                Node node = palette.Nodes[nNodeID] as Node;
                if(node == null)
                {
                    return;
                }

                // The size check below runs even when AdvanceDraw is false. A node whose scaled
                // size is under 1 pixel, or too large to cast to int, returns no image in either
                // mode.
                float fWidth = DiagramUtils.GetBitmapNodeSize(node, fMagnification).Width;
                float fHeight = DiagramUtils.GetBitmapNodeSize(node, fMagnification).Height;
                if(Single.IsNaN(fWidth) || Single.IsNaN(fHeight) || fWidth < 1 || fHeight < 1 || fWidth > Int32.MaxValue || fHeight > Int32.MaxValue)
                {
                    return;
                }

                if(!bAdvanceDraw)
                {
                    // Without AdvanceDraw the bitmap is ImageDimension square, whatever the node's
                    // computed size.
                    fWidth = PaletteDefaults.ImageDimension;// 32;
                    fHeight = PaletteDefaults.ImageDimension;// 32;
                }

                // The node is drawn when AdvanceDraw is set, or when the palette has no large
                // images to fall back on.
                if(bAdvanceDraw || palette.LargeImageList.Images.Count == 0)
                {
                    using(Bitmap drawBitmap = new Bitmap((int)fWidth, (int)fHeight))
                    {
                        using(Graphics g = Graphics.FromImage(drawBitmap))
                        {
                            g.PageUnit = GraphicsUnit.Pixel;				
                            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;		
                            // Magnification is read as a percentage: 100 draws at 1:1, and 200
                            // doubles every coordinate.
                            g.PageScale = fMagnification/100;
                            float fLeft = node.BoundingRectangle.Left;
                            float fTop = node.BoundingRectangle.Top;
                            // Shifts the drawing so the node's bounding rectangle starts at the
                            // bitmap's top-left corner.
                            g.TranslateTransform(-fLeft, -fTop);	

                            // Ports are hidden for the thumbnail, and the node's own flag is put
                            // back afterwards because the node belongs to the shared palette.
                            bool bPrompDrawn = node.DrawPorts;
                            node.DrawPorts = false;
                            node.Draw(g);
                            node.DrawPorts = bPrompDrawn; //to avoid changing orginal palette

                            this.WriteToResponse(drawBitmap, context);
                        }
                    }
                }
                else //big images
                {
                    // The node index doubles as the image index. If the list holds fewer images
                    // than that, nothing is written.
                    int numberOfImages = palette.LargeImageList.Images.Count;
                    if( nNodeID >= 0 && numberOfImages > nNodeID)
                    {
                        using(Bitmap bmp = (Bitmap)palette.LargeImageList.Images[nNodeID])
                        {
                            this.WriteToResponse(bmp, context);
                        }
                    }
                }   
            }
        }

        /// <summary>
        /// Saves the bitmap as PNG into a memory buffer first, then writes the whole buffer to the
        /// response output stream.
        /// </summary>
        private void WriteToResponse(Bitmap bmp, HttpContext context)
        {
            // return image in the response stream
            using(MemoryStream ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Png);
                ms.Position = 0;
                context.Response.OutputStream.Write(ms.ToArray(), 0, (int)ms.Length);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the handler instance can be reused.
        /// </summary>
        public bool IsReusable
        {
            // The handler keeps no per-request instance state, and its only shared field is the
            // static lock, so one instance can serve many requests.
            get{return true;}
        }

        /// <summary>
        /// Static, so every handler instance locks the same object.
        /// </summary>
        private static object m_sync = new object();               
    }
}
