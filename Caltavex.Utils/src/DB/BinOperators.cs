namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Operators of <see cref="IQueryBuilder.BinaryPred"/>. Callers name them several ways;
    /// every other name stands for one of the first members.
    /// </summary>
    public enum BinOperators
    {
        And,
        Or,
        Equals,
        NotEquals,
        GreaterThan,
        GreaterOrEqual,
        LessThan,
        LessOrEqual,
        Like,
        NotLike,
        /// <summary>NOT LIKE, letter case ignored.</summary>
        CaseInsNotLike,
        In,
        NotIn,

        AND = And, and = And, OpAND = And, OperAnd = And, eLogicalAND = And, LogicOperatorAnd = And,
        LogicalAnd = And, BinaryAnd = And, BINARY_OP_AND = And,
        OR = Or, OpOR = Or, OperOr = Or, LogicalOr = Or, BINARY_OP_OR = Or,
        Equal = Equals, Eq = Equals, EQ = Equals, EQUAL = Equals, EQUALS = Equals, EQUALTS = Equals,
        OpEQUALS = Equals, OperEq = Equals, EqualsTo = Equals, equ = Equals, OP_COMP_EQUALS = Equals,
        NotEqual = NotEquals, NOT_EQUAL = NotEquals, NE = NotEquals, NotEq = NotEquals, NEQ = NotEquals,
        Greater = GreaterThan, GT = GreaterThan,
        GreaterThanOrEqual = GreaterOrEqual,
        Lt = LessThan, LESS = LessThan,
        LesserOrEqual = LessOrEqual, LessEqualThan = LessOrEqual, LessThanOrEquals = LessOrEqual,
        LessThanOrEqualsTo = LessOrEqual,
        OpNOTLIKE = NotLike,
        IN = In, OpIN = In, OperIn = In, eIn = In, InSet = In, SetIn = In, BinarySetIn = In,
        OP_COMP_IN = In, Contained = In, SUBSET = In,
    }
}
