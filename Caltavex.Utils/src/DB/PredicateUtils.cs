using System.Collections;
using System.Collections.Generic;
using Caltavex.Utils.DB.Sql;

namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Makes the usual predicates.
    /// </summary>
    public static class PredicateUtils
    {
        /// <summary>
        /// The predicates joined by op (And/Or); null ones are left out, and none gives null.
        /// </summary>
        public static IPredicate CombinePredicates(IQueryBuilder builder, BinOperators op, params IPredicate[] predicates)
        {
            return CombinePredicates(builder, predicates, op);
        }

        /// <summary>
        /// The two predicates joined by op; a null one is left out.
        /// </summary>
        public static IPredicate CombinePredicates(IQueryBuilder builder, IPredicate first, IPredicate second, BinOperators op)
        {
            return CombinePredicates(builder, new IPredicate[] { first, second }, op);
        }

        /// <summary>
        /// The predicates of the list joined by op; null ones are left out, and none gives null.
        /// </summary>
        public static IPredicate CombinePredicates(IQueryBuilder builder, IEnumerable predicates, BinOperators op)
        {
            IPredicate result = null;
            foreach (IPredicate predicate in predicates)
            {
                if (predicate != null)
                {
                    result = result == null ? predicate : builder.BinaryPred(op, result, predicate);
                }
            }
            return result;
        }

        /// <summary>
        /// column = value (column IS NULL for a null value).
        /// </summary>
        public static IPredicate CreateEqualsPredicate(IQueryBuilder builder, string column, object value)
        {
            return builder.BinaryPred(BinOperators.Equals, builder.ColumnName(column), ValueOf_(builder, value));
        }

        /// <summary>
        /// column IN (values); values may be plain objects or expressions. An empty set is false.
        /// </summary>
        public static IPredicate CreateInSetPredicate(IQueryBuilder builder, string column, IEnumerable values)
        {
            ArrayList set = new ArrayList();
            foreach (object value in values)
            {
                set.Add(value);
            }
            return builder.BinaryPred(BinOperators.In, builder.ColumnName(column), builder.Set(set));
        }

        /// <summary>
        /// column IN (select).
        /// </summary>
        public static IPredicate CreateInSetPredicate(IQueryBuilder builder, string column, ISelect select)
        {
            return builder.BinaryPred(BinOperators.In, builder.ColumnName(column), select);
        }

        /// <summary>
        /// column LIKE %value%: the column contains the value (an empty value matches every row),
        /// as callers ask for the rows of a feature or a name.
        /// </summary>
        public static IPredicate CreateLikePredicate(IQueryBuilder builder, string column, string pattern)
        {
            return builder.BinaryPred(BinOperators.Like, builder.ColumnName(column), builder.Value("%" + pattern + "%"));
        }

        /// <summary>
        /// column LIKE prefix%: the column starts with the prefix.
        /// </summary>
        public static IPredicate CreateLikePredicateWithFreeSuffix(IQueryBuilder builder, string column, string prefix)
        {
            return builder.BinaryPred(BinOperators.Like, builder.ColumnName(column), builder.Value(prefix + "%"));
        }

        /// <summary>
        /// The column is LIKE any of the patterns (plain strings or values); no pattern is false.
        /// </summary>
        public static IPredicate CreateLikeArrayPredicate(IQueryBuilder builder, string column, IEnumerable patterns)
        {
            List<IPredicate> likes = new List<IPredicate>();
            foreach (object pattern in patterns)
            {
                likes.Add(builder.BinaryPred(BinOperators.Like, builder.ColumnName(column), ValueOf_(builder, pattern)));
            }
            return CombinePredicates(builder, likes, BinOperators.Or)
                ?? builder.BinaryPred(BinOperators.Equals, builder.Value(1), builder.Value(0));
        }

        /// <summary>
        /// Tests the bits of column AND mask; Not_Equals_Zero: any of the mask's bits is set.
        /// </summary>
        public static IPredicate CreateBitMaskPredicate(IQueryBuilder builder, string column, long mask, BitMaskOperators op)
        {
            return Mask_(builder, column, mask, " <> 0)");
        }

        /// <summary>
        /// Every bit of the mask is set in the column.
        /// </summary>
        public static IPredicate CreateMaskPredicate(IQueryBuilder builder, string column, ulong mask)
        {
            return Mask_(builder, column, mask, " = " + mask + ")");
        }

        private static IPredicate Mask_(IQueryBuilder builder, string column, object mask, string test)
        {
            return new Text((BaseDBProvider)builder,
                w => w.Append("((").Name(column).Append(" & ").Append(mask.ToString()).Append(")").Append(test));
        }

        private static IExpression ValueOf_(IQueryBuilder builder, object value)
        {
            return value as IExpression ?? builder.Value(value);
        }
    }
}
