namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The marks a predicate's <see cref="BasePredicate.Tag"/> holds to tell its role.
    /// </summary>
    public enum PredicateTagValues
    {
        Query,
        Sim,
        WhiteList,
        Blacklist,
        EmailAttachmentType,
        AttachmentTypeWhitelist,

        /// <summary>No role (the predicate has no tag or another one).</summary>
        None = -1
    }
}
