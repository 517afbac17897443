/*
 * Evaluates a classification rule's predicate tree, short-circuiting and testing sibling
 * predicates in order of estimated cost. The constructor walks the whole tree once. It gives each
 * leaf a fixed cost and each complex predicate the sum of its children, registers every predicate
 * id in the caller's result dictionary, and groups token predicates by search type. RunEvaluation
 * then recurses through complex predicates and delegates token and context leaves to the caller's
 * callback. It caches every result under a "Type-Id" key in the shared dictionary and appends one
 * trace per complex predicate it decides. Because the cache is keyed by id, predicates sharing an
 * id are evaluated only once.
 */
using System;
using System.Collections.Generic;

using Caltavex.Common.Events.Inspector;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Backend.Agent.Controller.Classifier
{
    public class ClassificationTreeWalker
    {
        #region Nested Types

        /// <summary>
        /// Relative cost estimates used only to order siblings; a lower cost is evaluated first.
        /// </summary>
        private enum Costs_
		{
			ContextPredicateCost = 1,
			NumericPatternRuleCost=1000,
			KeywordsRuleCost = 1500,
			PatternRuleCost = 2000,
			AdjacentKeywordsRuleCost = 3000,
			FingerprintsRuleCost = 7000
		}

        /// <summary>
        /// Supplied by the caller to decide leaf predicates; only token and context predicates are
        /// passed to it.
        /// </summary>
        public delegate Boolean ClassifyPredicateHandler(BasePredicate pred);

        #endregion

        private const string PREDICATE_ID_FORMAT = "{0}-{1}";

        // Output:
        private IList<BasePredicateTrace> predTraces_;
        private ClassificationTreeWalker.ClassifyPredicateHandler callback_;

        private Caltavex.Common.Policy.Inspector.ClassificationRule classification_;
        // Data structures:
        private Dictionary<String, Int32> predIdtoCost_;
        /// <summary>
        /// Shared with the caller; null means not yet evaluated. Keys are added during
        /// construction, so every predicate in the tree has an entry before RunEvaluation.
        /// </summary>
        private IDictionary<String, bool?> predIdtoResult_;
        private Dictionary<TokenizationRule.SearchTypes, List<TokenPredicate>> searchTypeToTokenPreds_;


        public ClassificationTreeWalker(Caltavex.Common.Policy.Inspector.ClassificationRule classification,
                                        IDictionary<String, bool?> predIdtoResult,
                                        IList<BasePredicateTrace> predTraces,
                                        ClassificationTreeWalker.ClassifyPredicateHandler callback)
        {
            callback_ = callback;
            classification_ = classification;
            predIdtoResult_ = predIdtoResult;
            predTraces_ = predTraces;
            // Init_ must run first because the cost walk adds to predIdtoCost_ and to the
            // per-search-type lists that Init_ creates.
            Init_();
            CalcPathCosts_(classification);
        }


        public Boolean RunEvaluation()
        {
            return EvaluateComplexPredicate_(classification_.Predicate);
        }
        public IList<TokenPredicate> GetAllTokenPredicatesOfType(TokenizationRule.SearchTypes searchType)
        {
            // Init_ creates a list for every SearchTypes value, so a defined search type with no
            // predicates returns an empty list.
            return searchTypeToTokenPreds_[searchType];
        }


        public static String CalcPredicateId(BasePredicate pred)
        {
            return CalcPredicateId(pred.Type, pred.Id);
        }

        public static String CalcPredicateId(PredicateTypes predType, Object predId)
        {
            // For example, a ComplexPredicate with Id 3 yields "ComplexPredicate-3".
            return String.Format(PREDICATE_ID_FORMAT, predType.ToString(), predId);
        }

        #region Private Helper Functions

        private void Init_()
        {
            predIdtoCost_ = new Dictionary<String, Int32>();
            searchTypeToTokenPreds_ = new Dictionary<TokenizationRule.SearchTypes, List<TokenPredicate>>();

            foreach (TokenizationRule.SearchTypes searchType in Enum.GetValues(typeof(TokenizationRule.SearchTypes)))
            {
                searchTypeToTokenPreds_[searchType] = new List<TokenPredicate>();
            }
        }


        private bool EvaluateComplexPredicate_(ComplexPredicate complexPredicate)
        {
            String predId = CalcPredicateId(complexPredicate);
            // A cached result, possibly filled by an earlier evaluation or by the caller, is
            // returned with no trace added.
            if (predIdtoResult_[predId] != null)
            {
                return predIdtoResult_[predId].Value;
            }

            // A complex predicate with no children is false whatever its operator, so an empty AND
            // is false too.
            if (complexPredicate.Children.Count == 0)
            {
                AddToPredTraces_(complexPredicate, false);
                return (predIdtoResult_[predId] = false).Value;
            }

            List<BasePredicate> sortedPredicateList = SortChildPredsByCost_(complexPredicate.Children);

            foreach (BasePredicate pred in sortedPredicateList)
            {
                bool evalPredResult = EvaluatePredicate_(pred);

                // NOT decides on the first, cheapest child alone and ignores any others.
                if (complexPredicate.Operator == PredicateOps.NOT)
                {
                    AddToPredTraces_(complexPredicate, !evalPredResult);
                    return (predIdtoResult_[predId] = !evalPredResult).Value;
                }
                else if (complexPredicate.Operator == PredicateOps.OR)
                {
                    // OR stops at the first true child, so costlier children after it are never
                    // evaluated.
                    if (evalPredResult)
                    {
                        AddToPredTraces_(complexPredicate, true);
                        return (predIdtoResult_[predId] = true).Value;
                    }
                }
                else if (complexPredicate.Operator == PredicateOps.AND)
                {
                    // AND stops at the first false child.
                    if (!evalPredResult)
                    {
                        AddToPredTraces_(complexPredicate, false);
                        return (predIdtoResult_[predId] = false).Value;
                    }
                }
            }

            //If no test failed, AND returns true, and OR returns false
            bool result = (complexPredicate.Operator == PredicateOps.AND);
            AddToPredTraces_(complexPredicate, result);
            return (predIdtoResult_[predId] = result).Value;
        }

        private void AddToPredTraces_(ComplexPredicate complexPredicate, bool result)
        {
            BasePredicateTrace predTrace = PredicateTraceFactory.GetPredicateTrace(complexPredicate);
            predTrace.EvaluationResult = result;
            predTraces_.Add(predTrace);
        }

        private List<BasePredicate> SortChildPredsByCost_(ICollection<BasePredicate> preds)
        {
            // Insertion sort that moves past equal costs, so ties keep their original order. For
            // example, costs 1500, 1, 1500 order as the context predicate, then the two keyword
            // predicates in input order.
            List<KeyValuePair<Int32, BasePredicate>> costToPredPairList = new List<KeyValuePair<Int32, BasePredicate>>(preds.Count);

            foreach (BasePredicate pred in preds)
            {
                // Every child has a cost entry because the constructor computed costs for the
                // whole tree.
                Int32 currCost = predIdtoCost_[CalcPredicateId(pred)];

                int index = 0;
                for (; index < costToPredPairList.Count; ++index)
                {
                    if (currCost < costToPredPairList[index].Key)
                    {
                        break;
                    }
                }
                costToPredPairList.Insert(index, new KeyValuePair<Int32, BasePredicate>(currCost, pred));
            }

            List<BasePredicate> sortedPredList = new List<BasePredicate>(costToPredPairList.Count);
            foreach (KeyValuePair<Int32, BasePredicate> pair in costToPredPairList)
            {
                sortedPredList.Add(pair.Value);
            }
            return sortedPredList;
        }

        private Boolean EvaluatePredicate_(BasePredicate pred)
        {
            String predId = CalcPredicateId(pred);
            if (predIdtoResult_[predId] != null)
            {
                return predIdtoResult_[predId].Value;
            }

            switch (pred.Type)
            {
                case PredicateTypes.TokenPredicate:
                case PredicateTypes.ContextPredicate:
                    // Leaf results from the callback are cached, so the callback runs at most once
                    // per predicate id.
                    return (predIdtoResult_[predId] = callback_(pred)).Value;
                case PredicateTypes.ComplexPredicate:
                    return (predIdtoResult_[predId] = EvaluateComplexPredicate_((ComplexPredicate)pred)).Value;
                default:
                    // Only the three predicate kinds above can be evaluated.
                    throw new ArgumentException("Classification contains invalid predicate types");
            }
        }

        // Traverses pred in order to calculate the Cost to return it's predicate evaluation.
        // The cost is used for an estimation only.
        //
        private void CalcPathCosts_(ClassificationRule classification)
        {
            CalcPredicateCost_(classification.Predicate);
        }

        /// <summary>
        /// Post-order walk: children are costed and registered before their parent.
        /// </summary>
        private Int32 CalcPredicateCost_(BasePredicate pred)
        {
            Int32 predCost;

            switch (pred.Type)
            {
                case PredicateTypes.TokenPredicate:
                    predCost = CalcTokenPredicateCost_((TokenPredicate)pred);
                    break;
                case PredicateTypes.ContextPredicate:
                    predCost = CalcContextPredicateCost_((ContextPredicate)pred);
                    break;
                case PredicateTypes.ComplexPredicate:
                    predCost = CalcComplexPredicateCost_((ComplexPredicate)pred);
                    break;
                default:
                    throw new ArgumentException("pred is of invalid type " + pred.Type.ToString());
            }
            string predId = CalcPredicateId(pred);
            // An existing entry is kept, so results the caller placed in the dictionary beforehand
            // are treated as already known.
            if (!predIdtoResult_.ContainsKey(predId))
            {
                predIdtoResult_.Add(predId, null);
            }
            // Dictionary.Add throws on a repeated key, so predicate ids must be unique within one
            // tree.
            predIdtoCost_.Add(predId, predCost);
            return predCost;
        }

        private Int32 CalcComplexPredicateCost_(ComplexPredicate pred)
        {
            // For example, an AND over a keyword predicate (1500) and a context predicate (1)
            // costs 1501.
            Int32 totalPathLength = 0;
            foreach (BasePredicate child in pred.Children)
            {
                totalPathLength += CalcPredicateCost_(child);
            }
            return totalPathLength;
        }

        private Int32 CalcTokenPredicateCost_(TokenPredicate pred)
        {
            Costs_ rulePathLength;
            switch (pred.TokenRule.SearchType)
            {
                case TokenizationRule.SearchTypes.KeywordsSearch:
                    rulePathLength = Costs_.KeywordsRuleCost;
                    break;
                case TokenizationRule.SearchTypes.PatternSearch:
                    rulePathLength = Costs_.PatternRuleCost;
                    break;
                case TokenizationRule.SearchTypes.FingerprintsSearch:
                    rulePathLength = Costs_.FingerprintsRuleCost;
                    break;
                case TokenizationRule.SearchTypes.AdjacentKeywordsSearch:
                    rulePathLength = Costs_.AdjacentKeywordsRuleCost;
                    break;
                case TokenizationRule.SearchTypes.NumericPatternSearch:
                    rulePathLength = Costs_.NumericPatternRuleCost;
                    break;
                default:
                    throw new ArgumentException("Invalid search type for Tokenization Rule " + pred.TokenRule.SearchType.ToString());
            }
            // Costing also records the predicate under its search type for
            // GetAllTokenPredicatesOfType.
            searchTypeToTokenPreds_[pred.TokenRule.SearchType].Add(pred);
            return (Int32)rulePathLength;
        }

        private Int32 CalcContextPredicateCost_(ContextPredicate pred)
        {
            return (Int32)Costs_.ContextPredicateCost;
        }

        #endregion
    }
}
