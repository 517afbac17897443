namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>The links of the classifying users activity layout.</summary>
    internal enum ReportLayoutHTMLItems
    {
        /// <summary>A user's logs (the layout's only link).</summary>
        ViewLogLink = IdentifiersCodes.HLINK1
    }

    /// <summary>The links of the users extracted report's rows.</summary>
    internal enum ReportRows
    {
        /// <summary>A user's inspection logs.</summary>
        UserLink = IdentifiersCodes.HLINK1
    }

    /// <summary>The links of the device inventory report.</summary>
    internal static class ReportLayoutString
    {
        /// <summary>The kinds of link of a device row.</summary>
        public enum Keys
        {
            /// <summary>Copies the device (its XML) for use in a policy.</summary>
            Copy = IdentifiersCodes.HLINK1,
            /// <summary>The device's logs.</summary>
            QueryGenerator = IdentifiersCodes.HLINK2
        }
    }

    /// <summary>The links of the users' incidents (users watch) report.</summary>
    internal enum TablesLinksIdentifiers
    {
        /// <summary>A user's logs, in the users table.</summary>
        Logs = IdentifiersCodes.HLINK1,
        /// <summary>Expands or collapses the users table.</summary>
        Users = IdentifiersCodes.HLINK3
    }
}
