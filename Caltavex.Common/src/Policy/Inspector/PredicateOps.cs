namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The operators of a <see cref="ComplexPredicate"/>. Several names stand for one operator.
    /// </summary>
    public enum PredicateOps
    {
        /// <summary>All children hold.</summary>
        AND = 0,
        And = AND,
        ComplexPredicateAnd = AND,
        ALL = AND,

        /// <summary>At least one child holds.</summary>
        OR = 1,
        Or = OR,
        ComplexPredicateOr = OR,
        ANY = OR,
        Any = OR,

        /// <summary>The (first) child does not hold.</summary>
        NOT = 2,
        Not = NOT
    }
}
