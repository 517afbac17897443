/*
 * Names the file formats a report layout can be exported to.
 */
namespace Caltavex.Backend.Server.Reporting
{
  public enum ReportLayoutExportFormats
  {
    /// <summary>
    /// Value 0, so an unset field of this type means PDF.
    /// </summary>
    PDF,
    XLS,
    JPEG,
    RTF,
    MHT,
    CSV,
  }
}
