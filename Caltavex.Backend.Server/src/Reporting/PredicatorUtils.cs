/*
 * Builds the query predicates used by reports: it lists enum values with some names hidden, joins
 * several predicates under one operator, and creates single-column equality and IN conditions
 * through the query builder. Null predicates are skipped when joining, so callers can pass
 * optional conditions straight in.
 */
using System;
using System.Collections;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using System.Collections.Generic;
using Caltavex.Utils;

namespace Caltavex.Backend.Server.Reporting
{
	public class PredicatorUtils
	{

		/// <summary>
		/// Returns the boxed enum values, in Enum.GetValues order, whose names are not in hide.
		/// </summary>
		public static IList GetEnumOptions(Type enumType, IList hide)
		{
			Array arr = Enum.GetValues(enumType);
			ArrayList res = new ArrayList(arr.Length - hide.Count);
			foreach(Object o in arr){
                // Each value is matched against hide by its ToString name, so hide must hold
                // member names, not enum values or numbers.
                if (!hide.Contains(o.ToString()))
                {
                    res.Add(o);
                }
			}

			return res;
		}

        /// <summary>
        /// Folds the non-null predicates from left to right with op. For [a, null, b, c] the result
        /// is BinaryPred(op, BinaryPred(op, a, b), c). An empty list, or one holding only nulls,
        /// gives null, and a single non-null item is returned unwrapped.
        /// </summary>
        public static IPredicate CombinePredicates(
            IQueryBuilder builder, ArrayList predicates, BinOperators op)
		{
			IPredicate preds = null;
			ArrayList nonNullPreds = new ArrayList(predicates.Count);
			if (predicates.Count > 0)
			{
				for(int i = 0; i < predicates.Count; i++)
				{
					if (predicates[i] != null)
					{
						nonNullPreds.Add(predicates[i]);
					}
				}
				if (nonNullPreds.Count > 0)
				{
					preds = nonNullPreds[0] as IPredicate;
					for (int i = 1; i < nonNullPreds.Count; i++)
					{
						preds = builder.BinaryPred(
							op, preds, nonNullPreds[i] as IPredicate);
					}
				}
			}

			return preds;
		}

        /// <summary>
        /// Joins two predicates with op, allowing either side to be null. A null side yields the
        /// other side unchanged, and two nulls yield null.
        /// </summary>
        public static IPredicate CombinePredicates(
    IQueryBuilder builder, IPredicate firstPred, IPredicate secondPred, BinOperators op)
        {
            if (firstPred == null)
            {
                return secondPred;
            }

            if (secondPred == null)
            {
                return firstPred;
            }

            IPredicate preds = builder.BinaryPred(op, firstPred, secondPred);
            return preds;
        }

		/// <summary>
		/// Builds columnName = val, with the builder wrapping val as a query value.
		/// </summary>
		public static IPredicate CreateEqualsPredicate(
			IQueryBuilder builder,
			string columnName,
			object val)
		{
			IPredicate pred = null;
			pred = builder.BinaryPred(
				BinOperators.OpEQUALS,
				builder.ColumnName(columnName),
				builder.Value(val));

			return pred;
		}

		/// <summary>
		/// Builds columnName IN (values) over a literal set of values.
		/// </summary>
		public static IPredicate CreateInSetPredicate(
			IQueryBuilder builder, 
			string columnName,
			IList values)
		{
			IPredicate pred = null;
			pred = builder.BinaryPred(
				BinOperators.OpIN,
				builder.ColumnName(columnName),
				builder.Set(values));

			return pred;

		}

		/// <summary>
		/// Builds the same IN predicate, but against the rows of a sub-select instead of a literal
		/// set.
		/// </summary>
		public static IPredicate CreateInSetPredicate(
			IQueryBuilder builder, 
			string columnName,
			ISelect val)
		{
			IPredicate pred = builder.BinaryPred(
				BinOperators.OpIN,
				builder.ColumnName(columnName),
				val);
			return pred;
		}
	}
}
