namespace Caltavex.Common.Reporting
{
    /// <summary>The formats a report is exported in; the numbers are those of the report layouts' export formats.</summary>
    public enum ReportExportFormats
    {
        PDF = 0,
        Excel = 1,
        JPEG = 2,
        RTF = 3,
        MHT = 4,
        CSV = 5
    }
}
