namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// How the matches of a context predicate's values combine. Several names stand for one
    /// operator.
    /// </summary>
    public enum ConditionalOperators
    {
        /// <summary>At least one value matches.</summary>
        Or = 0,
        AnyOf = Or,
        Equals = Or,
        Equal = Or,
        EqualNoCase = Or,
        Contains = Or,

        /// <summary>Every value matches.</summary>
        And = 1,

        /// <summary>No value matches.</summary>
        None = 2
    }
}
