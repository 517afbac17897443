namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Operators of <see cref="IQueryBuilder.UnaryPred"/>. Callers name them several ways;
    /// every other name stands for one of the first members.
    /// </summary>
    public enum UnOperators
    {
        Not,
        IsNull,
        IsNotNull,
        /// <summary>The operand in parentheses.</summary>
        Parenthesis,
        /// <summary>The operand in lower case.</summary>
        Lower,
        /// <summary>The operand as it is: names are always quoted in the provider's way.</summary>
        MSSQLEscapeId,

        NOT = Not, OP_LOGIC_NOT = Not,
        ISNULL = IsNull, IS_NULL = IsNull, OperIsNull = IsNull,
        NotNull = IsNotNull, UNARY_OP_IS_NOT_NULL = IsNotNull, OP_IS_NOT_NULL = IsNotNull,
        PARENS = Parenthesis, Paren = Parenthesis,
        UNARY_OP_LOWER = Lower,
    }
}
