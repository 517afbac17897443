namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>
    /// Asks the report's host for the link of an item while the HTML is generated. content is the
    /// item's value, identifier tells which item it is (an IdentifiersCodes value, or the host's own
    /// code). The host fills the hidden control's ID and the main link, and returns the hidden
    /// control's value; an empty main link leaves the item as it is.
    /// </summary>
    public delegate string LayoutHtmlEventHandler(string content, long identifier, ref string hiddenControlID, ref string mainControlLink);
}
