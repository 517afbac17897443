namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>
    /// Where a logo goes on a report. The value is the key of the logo in a layout's logo table.
    /// </summary>
    public enum LogoTypes
    {
        /// <summary>The logo in the report's top margin.</summary>
        Top,
        /// <summary>The logo at the bottom right of each page, behind the text.</summary>
        Bottom,
        /// <summary>Another name of Bottom.</summary>
        BottomLogo = Bottom
    }
}
