// Stand-in for DevExpress.XtraPrinting: the enumerations the report layouts set.
using System;

namespace DevExpress.XtraPrinting
{
    /// <summary>Where a control's text sits inside its bounds.</summary>
    public enum TextAlignment
    {
        TopCenter,
        MiddleLeft,
        MiddleCenter
    }

    /// <summary>Which sides of a control get a border.</summary>
    [Flags]
    public enum BorderSide
    {
        Left = 1,
        Top = 2,
        Right = 4,
        Bottom = 8,
        All = Left | Top | Right | Bottom
    }

    /// <summary>The text encoding of a CSV export.</summary>
    public enum EncodingType
    {
        UTF8,
        Unicode
    }

    /// <summary>How an HTML or MHT export is split.</summary>
    public enum HtmlExportMode
    {
        SingleFile
    }

    /// <summary>How an image export is split.</summary>
    public enum ImageExportMode
    {
        SingleFile,
        SingleFilePageByPage,
        SingleFilePageSpecified
    }

    /// <summary>How an RTF export is split.</summary>
    public enum RtfExportMode
    {
        SingleFilePageByPage
    }

    /// <summary>JPEG quality of images written into a PDF export.</summary>
    public enum PdfJpegImageQuality
    {
        Highest
    }

    /// <summary>How a watermark image is fitted to the page.</summary>
    public enum ImageViewMode
    {
        Clip
    }

    /// <summary>How a picture is fitted to its box.</summary>
    public enum ImageSizeMode
    {
        StretchImage
    }
}
