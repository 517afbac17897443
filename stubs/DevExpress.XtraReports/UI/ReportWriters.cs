// Stand-in for DevExpress.XtraReports (namespace DevExpress.XtraReports.UI): the printed document
// (rows of bricks) and the writers of its export formats.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    /// <summary>One control as printed: its brick, place (hundredths of an inch) and appearance.</summary>
    internal sealed class PrintedItem
    {
        public XRControl Control;
        public Brick Brick;
        public Image Image;
        public int X;
        public int Width;
        public int Height;
        public Color BackColor;
        public Color ForeColor;
        public Color BorderColor;
        public BorderSide Borders;
        public Font Font;
        public TextAlignment Alignment;

        /// <summary>Snapshots the control's appearance for a data row of the given index.</summary>
        public static PrintedItem Of(XRControl control, int row, string text, int x, int width)
        {
            return new PrintedItem
            {
                Control = control,
                Brick = new Brick { Text = text },
                X = x,
                Width = width,
                Height = 20,
                BackColor = (Color)(control.Effective_("BackColor", row) ?? Color.Empty),
                ForeColor = (Color)(control.Effective_("ForeColor", row) ?? Color.Black),
                BorderColor = (Color)(control.Effective_("BorderColor", row) ?? Color.Black),
                Borders = (BorderSide)(control.Effective_("Borders", row) ?? (BorderSide)0),
                Font = (Font)control.Effective_("Font", row) ?? control.Font,
                Alignment = (TextAlignment)(control.Effective_("TextAlignment", row) ?? TextAlignment.MiddleLeft)
            };
        }
    }

    /// <summary>A printed line of the document: items side by side, or a horizontal rule.</summary>
    internal sealed class PrintedRow
    {
        public readonly List<PrintedItem> Items = new List<PrintedItem>();
        public bool IsLine;
        public int X;
        public int Width;
    }

    /// <summary>A printed row with the wrapped text lines of each item and its height.</summary>
    internal sealed class LaidOutRow
    {
        public PrintedRow Row;
        public readonly List<List<string>> Lines = new List<List<string>>();
        public int Height;
    }

    /// <summary>Writes a printed document in the export formats.</summary>
    internal static class ReportWriters
    {
        /// <summary>Splits text into lines that fit a width (hundredths of an inch) at a font size.</summary>
        public static List<string> Wrap(string text, int width, float points)
        {
            int max = Math.Max(1, (int)(width / (points * 0.7F)));
            List<string> lines = new List<string>();
            foreach (string paragraph in (text ?? string.Empty).Replace("\r\n", "\n").Split('\n'))
            {
                string rest = paragraph;
                while (rest.Length > max)
                {
                    int cut = rest.LastIndexOf(' ', max);
                    cut = cut <= 0 ? max : cut;
                    lines.Add(rest.Substring(0, cut));
                    rest = rest.Substring(cut).TrimStart();
                }
                lines.Add(rest);
            }
            return lines;
        }

        private static int Px_(int hundredths)
        {
            return hundredths * 96 / 100;
        }

        /// <summary>An HTML page of one table per printed row; raises HtmlItemCreated per cell if asked.</summary>
        public static string Html(List<PrintedRow> document, string title, int pageWidth, int border, bool raiseEvents)
        {
            StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
            HtmlTextWriter writer = new HtmlTextWriter(text);
            writer.Write("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"/><title>{0}</title></head><body>", HttpUtility.HtmlEncode(title));
            writer.Write("<div style=\"width:{0}px;border:{1}px solid #a0a0a0\">", Px_(pageWidth), border);
            foreach (PrintedRow row in document)
            {
                if (row.IsLine)
                {
                    writer.Write("<hr style=\"margin-left:{0}px;width:{1}px\"/>", Px_(row.X), Px_(row.Width));
                    continue;
                }
                HtmlTable table = new HtmlTable { CellPadding = 0, CellSpacing = 0 };
                table.Style["border-collapse"] = "collapse";
                HtmlTableRow tableRow = new HtmlTableRow();
                table.Rows.Add(tableRow);
                int x = 0;
                foreach (PrintedItem item in row.Items)
                {
                    if (item.X > x)
                    {
                        HtmlTableCell gap = new HtmlTableCell();
                        gap.Style["width"] = Px_(item.X - x) + "px";
                        tableRow.Cells.Add(gap);
                    }
                    HtmlTableCell cell = Cell_(item);
                    tableRow.Cells.Add(cell);
                    if (raiseEvents)
                    {
                        item.Control.RaiseHtmlItemCreated_(new HtmlEventArgs(item.Brick, cell));
                    }
                    x = item.X + item.Width;
                }
                table.RenderControl(writer);
            }
            writer.Write("</div></body></html>");
            return text.ToString();
        }

        private static HtmlTableCell Cell_(PrintedItem item)
        {
            HtmlTableCell cell = new HtmlTableCell();
            cell.Style["width"] = Px_(item.Width) + "px";
            cell.Style["height"] = Px_(item.Height) + "px";
            cell.Style["font-family"] = item.Font.OriginalFontName ?? item.Font.Name;
            cell.Style["font-size"] = item.Font.SizeInPoints.ToString(CultureInfo.InvariantCulture) + "pt";
            cell.Style["font-weight"] = item.Font.Bold ? "bold" : "normal";
            cell.Style["color"] = item.ForeColor.A == 0 ? "transparent" : ColorTranslator.ToHtml(item.ForeColor);
            if (item.BackColor.A != 0)
            {
                cell.Style["background-color"] = ColorTranslator.ToHtml(item.BackColor);
            }
            cell.Style["text-align"] = item.Alignment == TextAlignment.MiddleLeft ? "left" : "center";
            cell.Style["vertical-align"] = item.Alignment == TextAlignment.TopCenter ? "top" : "middle";
            foreach (BorderSide side in new[] { BorderSide.Left, BorderSide.Top, BorderSide.Right, BorderSide.Bottom })
            {
                if ((item.Borders & side) != 0)
                {
                    cell.Style["border-" + side.ToString().ToLowerInvariant()] = "1px solid " +
                        (item.BorderColor.A == 0 ? "transparent" : ColorTranslator.ToHtml(item.BorderColor));
                }
            }
            if (item.Image != null)
            {
                using (MemoryStream png = new MemoryStream())
                {
                    item.Image.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                    cell.Controls.Add(new LiteralControl("<img src=\"data:image/png;base64," + Convert.ToBase64String(png.ToArray()) + "\"/>"));
                }
            }
            else
            {
                cell.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(item.Brick.Text ?? string.Empty).Replace("\r\n", "\n").Replace("\n", "<br/>")));
            }
            return cell;
        }

        /// <summary>A PDF of the rows' text (Helvetica), paginated; sizes in hundredths of an inch.</summary>
        public static byte[] Pdf(List<LaidOutRow> rows, Size page, int left, int top, int bottom)
        {
            List<StringBuilder> pages = new List<StringBuilder> { new StringBuilder() };
            float y = page.Height - top;
            foreach (LaidOutRow row in rows)
            {
                if (y - row.Height < bottom && pages[pages.Count - 1].Length > 0)
                {
                    pages.Add(new StringBuilder());
                    y = page.Height - top;
                }
                StringBuilder content = pages[pages.Count - 1];
                if (row.Row.IsLine)
                {
                    content.AppendFormat(CultureInfo.InvariantCulture, "{0:0.##} {1:0.##} m {2:0.##} {1:0.##} l S\n",
                        (left + row.Row.X) * 0.72F, (y - 5) * 0.72F, (left + row.Row.X + row.Row.Width) * 0.72F);
                }
                foreach (PrintedItem item in row.Row.Items.Where(i => i.BackColor.A != 0))
                {
                    content.AppendFormat(CultureInfo.InvariantCulture, "{0:0.###} {1:0.###} {2:0.###} rg {3:0.##} {4:0.##} {5:0.##} {6:0.##} re f\n",
                        item.BackColor.R / 255F, item.BackColor.G / 255F, item.BackColor.B / 255F,
                        (left + item.X) * 0.72F, (y - row.Height) * 0.72F, item.Width * 0.72F, row.Height * 0.72F);
                }
                for (int i = 0; i < row.Row.Items.Count; i++)
                {
                    PrintedItem item = row.Row.Items[i];
                    float size = item.Font.SizeInPoints;
                    float lineY = y * 0.72F - size;
                    foreach (string line in row.Lines[i])
                    {
                        float textWidth = line.Length * size * 0.5F;
                        float x = item.Alignment == TextAlignment.MiddleLeft ? (left + item.X) * 0.72F + 2 : (left + item.X + item.Width / 2F) * 0.72F - textWidth / 2;
                        content.AppendFormat(CultureInfo.InvariantCulture, "BT /{0} {1:0.##} Tf {2:0.###} {3:0.###} {4:0.###} rg {5:0.##} {6:0.##} Td ({7}) Tj ET\n",
                            item.Font.Bold ? "F2" : "F1", size, item.ForeColor.R / 255F, item.ForeColor.G / 255F, item.ForeColor.B / 255F,
                            x, lineY, PdfText_(line));
                        lineY -= size * 1.25F;
                    }
                }
                y -= row.Height;
            }
            MemoryStream pdf = new MemoryStream();
            List<long> offsets = new List<long>();
            Action<string> obj = body =>
            {
                offsets.Add(pdf.Position);
                Write_(pdf, offsets.Count + " 0 obj\n" + body + "\nendobj\n");
            };
            Write_(pdf, "%PDF-1.4\n");
            string kids = string.Join(" ", pages.Select((p, i) => (5 + 2 * i) + " 0 R"));
            obj("<< /Type /Catalog /Pages 2 0 R >>");
            obj("<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>");
            obj("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            obj("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica-Bold /Encoding /WinAnsiEncoding >>");
            for (int i = 0; i < pages.Count; i++)
            {
                obj(string.Format(CultureInfo.InvariantCulture,
                    "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0:0.##} {1:0.##}] /Resources << /Font << /F1 3 0 R /F2 4 0 R >> >> /Contents {2} 0 R >>",
                    page.Width * 0.72F, page.Height * 0.72F, 6 + 2 * i));
                string stream = pages[i].ToString();
                obj("<< /Length " + stream.Length + " >>\nstream\n" + stream + "endstream");
            }
            long xref = pdf.Position;
            StringBuilder tail = new StringBuilder("xref\n0 " + (offsets.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long offset in offsets)
            {
                tail.Append(offset.ToString("0000000000") + " 00000 n \n");
            }
            tail.Append("trailer\n<< /Size " + (offsets.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            Write_(pdf, tail.ToString());
            return pdf.ToArray();
        }

        /// <summary>A PDF string literal of WinAnsi characters; others become '?'.</summary>
        private static string PdfText_(string text)
        {
            StringBuilder result = new StringBuilder();
            foreach (char c in text)
            {
                result.Append(c == '(' || c == ')' || c == '\\' ? "\\" + c : c < 256 ? c.ToString() : "?");
            }
            return result.ToString();
        }

        /// <summary>Writes text whose characters are all below 256, one byte each.</summary>
        private static void Write_(Stream stream, string text)
        {
            byte[] bytes = text.Select(c => (byte)c).ToArray();
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>RTF of one paragraph per row, items separated by tabs.</summary>
        public static string Rtf(List<PrintedRow> document)
        {
            StringBuilder rtf = new StringBuilder("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Arial;}}\\fs20\n");
            foreach (PrintedRow row in document)
            {
                foreach (char c in string.Join("\t", Texts_(row)))
                {
                    rtf.Append(c == '\\' || c == '{' || c == '}' ? "\\" + c : c == '\t' ? "\\tab " : c == '\n' ? "\\line " : c > 127 ? "\\u" + (short)c + "?" : c.ToString());
                }
                rtf.Append("\\par\n");
            }
            return rtf.Append('}').ToString();
        }

        /// <summary>CSV of one line per row with text.</summary>
        public static string Csv(List<PrintedRow> document)
        {
            StringBuilder csv = new StringBuilder();
            foreach (PrintedRow row in document.Where(r => !r.IsLine && r.Items.Any(i => i.Image == null)))
            {
                csv.AppendLine(string.Join(",", Texts_(row).Select(t => t.IndexOfAny(new[] { ',', '"', '\n', '\r' }) < 0 ? t : "\"" + t.Replace("\"", "\"\"") + "\"")));
            }
            return csv.ToString();
        }

        private static IEnumerable<string> Texts_(PrintedRow row)
        {
            return row.Items.Where(i => i.Image == null).Select(i => i.ForeColor.A == 0 ? string.Empty : (i.Brick.Text ?? string.Empty).Replace("\r\n", "\n"));
        }

        /// <summary>A MIME web archive holding the HTML page.</summary>
        public static string Mht(string html)
        {
            const string boundary = "----=_NextPart_Report";
            return "MIME-Version: 1.0\r\nContent-Type: multipart/related; boundary=\"" + boundary + "\"; type=\"text/html\"\r\n\r\n--" + boundary +
                "\r\nContent-Type: text/html; charset=\"utf-8\"\r\nContent-Transfer-Encoding: base64\r\nContent-Location: report.htm\r\n\r\n" +
                Convert.ToBase64String(Encoding.UTF8.GetBytes(html), Base64FormattingOptions.InsertLineBreaks) + "\r\n--" + boundary + "--\r\n";
        }

        /// <summary>A white page image with the rows' text drawn at 96 dots per inch.</summary>
        public static Bitmap Image(List<LaidOutRow> rows, int pageWidth, int left, int top, int bottom)
        {
            Bitmap bitmap = new Bitmap(Math.Max(1, Px_(pageWidth)), Math.Max(1, Px_(top + bottom + rows.Sum(r => r.Height))));
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                int y = top;
                foreach (LaidOutRow row in rows)
                {
                    if (row.Row.IsLine)
                    {
                        graphics.DrawLine(Pens.Gray, Px_(left + row.Row.X), Px_(y + 5), Px_(left + row.Row.X + row.Row.Width), Px_(y + 5));
                    }
                    for (int i = 0; i < row.Row.Items.Count; i++)
                    {
                        PrintedItem item = row.Row.Items[i];
                        RectangleF bounds = new RectangleF(Px_(left + item.X), Px_(y), Px_(item.Width), Px_(row.Height));
                        if (item.BackColor.A != 0)
                        {
                            using (Brush back = new SolidBrush(item.BackColor))
                            {
                                graphics.FillRectangle(back, bounds);
                            }
                        }
                        using (Brush brush = new SolidBrush(item.ForeColor))
                        using (StringFormat format = new StringFormat { Alignment = item.Alignment == TextAlignment.MiddleLeft ? StringAlignment.Near : StringAlignment.Center })
                        {
                            graphics.DrawString(string.Join("\n", row.Lines[i]), item.Font, brush, bounds, format);
                        }
                    }
                    y += row.Height;
                }
            }
            return bitmap;
        }
    }
}
