// Stand-in for DevExpress.XtraPrinting: the options of each export format.
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;

namespace DevExpress.XtraPrinting
{
    /// <summary>The options of every export format of a report.</summary>
    public class ExportOptions
    {
        /// <summary>HTML export options.</summary>
        public HtmlExportOptions Html { get; } = new HtmlExportOptions();

        /// <summary>MHT export options.</summary>
        public HtmlExportOptions Mht { get; } = new HtmlExportOptions();

        /// <summary>PDF export options.</summary>
        public PdfExportOptions Pdf { get; } = new PdfExportOptions();

        /// <summary>XLS export options.</summary>
        public XlsExportOptions Xls { get; } = new XlsExportOptions();

        /// <summary>RTF export options.</summary>
        public RtfExportOptions Rtf { get; } = new RtfExportOptions();

        /// <summary>CSV export options.</summary>
        public CsvExportOptions Csv { get; } = new CsvExportOptions();

        /// <summary>Image export options.</summary>
        public ImageExportOptions Image { get; } = new ImageExportOptions();
    }

    /// <summary>Options of the HTML and MHT exports.</summary>
    public class HtmlExportOptions
    {
        /// <summary>How the output is split.</summary>
        public HtmlExportMode ExportMode { get; set; }

        /// <summary>Width of the border drawn around the page, in pixels.</summary>
        public int PageBorderWidth { get; set; } = 1;
    }

    /// <summary>Options of the PDF export.</summary>
    public class PdfExportOptions
    {
        /// <summary>Whether page content is compressed.</summary>
        public bool Compressed { get; set; } = true;

        /// <summary>Quality of embedded images.</summary>
        public PdfJpegImageQuality ImageQuality { get; set; }
    }

    /// <summary>Options of the XLS export.</summary>
    public class XlsExportOptions
    {
        /// <summary>Whether the native binary format is written.</summary>
        public bool UseNativeFormat { get; set; }
    }

    /// <summary>Options of the RTF export.</summary>
    public class RtfExportOptions
    {
        /// <summary>How the output is split.</summary>
        public RtfExportMode ExportMode { get; set; }

        /// <summary>Whether watermarks are written.</summary>
        public bool ExportWatermarks { get; set; }
    }

    /// <summary>Options of the CSV export.</summary>
    public class CsvExportOptions
    {
        /// <summary>The text encoding; setting <see cref="EncodingType"/> sets it too.</summary>
        public Encoding Encoding { get; set; } = Encoding.UTF8;

        /// <summary>The text encoding by name.</summary>
        public EncodingType EncodingType
        {
            get { return Encoding is UnicodeEncoding ? EncodingType.Unicode : EncodingType.UTF8; }
            set { Encoding = value == EncodingType.Unicode ? Encoding.Unicode : Encoding.UTF8; }
        }
    }

    /// <summary>Options of the image export.</summary>
    public class ImageExportOptions
    {
        /// <summary>How the output is split.</summary>
        public ImageExportMode ExportMode { get; set; }

        /// <summary>The image file format.</summary>
        public ImageFormat Format { get; set; } = ImageFormat.Png;
    }

    /// <summary>An image printed behind (or over) the report's pages.</summary>
    public class Watermark
    {
        /// <summary>The image.</summary>
        public Image Image { get; set; }

        /// <summary>Where the image sits on the page.</summary>
        public ContentAlignment ImageAlign { get; set; }

        /// <summary>Whether the image is repeated over the page.</summary>
        public bool ImageTiling { get; set; }

        /// <summary>Transparency of the image, 0 to 255.</summary>
        public int ImageTransparency { get; set; }

        /// <summary>How the image is fitted.</summary>
        public ImageViewMode ImageViewMode { get; set; }

        /// <summary>Whether the image is drawn behind the content.</summary>
        public bool ShowBehind { get; set; }
    }
}
