namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// The kinds of entries of a mail destination group.
    /// </summary>
    public enum MailDestinationTypes
    {
        /// <summary>An e-mail address.</summary>
        EmailAddress,
        /// <summary>A mail domain.</summary>
        SupportedDomains,
        /// <summary>A non-SMTP address pattern.</summary>
        NonSMTP,
        /// <summary>A regular expression.</summary>
        RegularExpression,
    }
}
