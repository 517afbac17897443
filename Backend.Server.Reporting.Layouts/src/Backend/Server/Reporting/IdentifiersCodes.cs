namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>
    /// Tells the host which of a layout's links an item is; passed as the identifier of
    /// LayoutHtmlEventHandler.
    /// </summary>
    public enum IdentifiersCodes
    {
        HLINK1,
        HLINK2,
        HLINK3
    }
}
