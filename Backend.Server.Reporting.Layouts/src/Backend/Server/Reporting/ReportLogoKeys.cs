namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>Keys of the logos in a layout's logo table.</summary>
    public static class ReportLogoKeys
    {
        /// <summary>The main logo, shown at the top of the report.</summary>
        public const int MAIN_LOGO = (int)LogoTypes.Top;
    }
}
