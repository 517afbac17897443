namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>The parts of a report a logo is shown in, as keys of a layout's logo table.</summary>
    public static class LogoReportParts
    {
        /// <summary>The report's header.</summary>
        public const int HEADER = (int)LogoTypes.Top;
    }
}
