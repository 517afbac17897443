namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The kinds of predicates. Several names stand for one kind: the fullest name is first,
    /// the names other versions use follow it.
    /// </summary>
    public enum PredicateTypes
    {
        /// <summary>A <see cref="ComplexPredicate"/>: an operator over child predicates.</summary>
        ComplexPredicate = 0,
        Complex = ComplexPredicate,
        Compound = ComplexPredicate,
        ComplexPredicateType = ComplexPredicate,
        PT_COMPLEX = ComplexPredicate,

        /// <summary>A <see cref="ContextPredicate"/>: a test of a context parameter.</summary>
        ContextPredicate = 1,
        Context = ContextPredicate,
        BasicContext = ContextPredicate,
        PT_CONTEXT = ContextPredicate,
        FileTypeCondition = ContextPredicate,

        /// <summary>A <see cref="TokenPredicate"/>: a search of the data by a tokenization rule.</summary>
        TokenPredicate = 2,
        Token = TokenPredicate,
        Tokenization = TokenPredicate,
        PatternPredicate = TokenPredicate,
        KeywordCondition = TokenPredicate,

        /// <summary>A <see cref="TagPredicate"/>: a reference to a classification rule.</summary>
        TagPredicate = 3,
        Tag = TagPredicate,
        Filename = TagPredicate,

        /// <summary>A whitelist entry.</summary>
        WhiteList = 4
    }
}
