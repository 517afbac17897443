/*
 * Evaluates classification rules against one incident by walking each rule's predicate tree and
 * answering predicate questions on demand. The constructor registers per-rule state for every key
 * of the incident's merged-rule map. EvaluateClassification makes each rule's
 * ClassificationTreeWalker once, and every walker is handed the same predIdtoResult_ map and calls
 * back into EvaluatePred_. Text and context are collected lazily through the callback the first
 * time a predicate needs them. Keyword, regex and no-pattern token predicates are searched
 * together across all loaded rules, while fingerprint and adjacent-keyword predicates are searched
 * one at a time. Valid matches are grouped, weighed and appended to the trail of each rule using
 * the predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Common.Policy;
using Caltavex.Utils;
using Caltavex.Utils.Trace;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.InspectorEntities;
using Caltavex.Backend.Agent.Controller.DataInspection;
using Caltavex.Common.Events.Inspector;
using Caltavex.Backend.Agent.Controller.Classifier.SearchProviders;
using Caltavex.Backend.Agent.Controller.Classifier.Verifiers;
using Caltavex.Utils.TextExtraction;
using Caltavex.Common.Classifier;
using Inspector = Caltavex.Common.Policy.Inspector;
namespace Caltavex.Backend.Agent.Controller.Classifier
{
	public class ClassificationEvaluator
	{
		//Class that help comparing tokenPredicates
		private class TokenPredComparer_ : IEqualityComparer<TokenPredicate>
		{
			/// <summary>
			/// Equality is by Id converted to Int64, so distinct predicate instances with the same
			/// Id act as one key; two nulls are equal.
			/// </summary>
			public bool Equals(TokenPredicate x, TokenPredicate y)
			{
                if (x == null && y == null)
                    return true;

                if ((x == null) || (y == null))
                    return false;

                return Convert.ToInt64(x.Id) == Convert.ToInt64(y.Id);
			}

			/// <summary>
			/// Hashes the same Int64 Id used by Equals so the two stay consistent; a null predicate
			/// hashes as id 0.
			/// </summary>
			public int GetHashCode(TokenPredicate obj)
			{
                long id = 0L;

                if (obj != null)
                    id = Convert.ToInt64(obj.Id);

                return id.GetHashCode();
            }
		}

		/// <summary>
		/// Per-rule state: the lazily created tree walker and the Classification trail that
		/// collects predicate traces and search results.
		/// </summary>
		private class ClassificationObjects_
		{
			public ClassificationObjects_(ClassificationRule classification)
			{
				// The trail starts as Tagged with the rule's single tag, ClassifiedObjectId -1 and
				// an empty trace list; ProcessSearchResults_ and EvaluatePred_ fill it in later.
				classificationTrail_ = new Classification();
				classificationTrail_.ClassificationRuleDefEntry = classification.ToDefItem(false).Entry.ToString();
				classificationTrail_.Name = classification.Name;
				classificationTrail_.Action = Classification.TagAction.Tagged;
				classificationTrail_.Tags = new string[] {classification.Tag};
                classificationTrail_.ClassifiedObjectId = -1;
				classificationTrail_.PredicatesTrace = new List<BasePredicateTrace>();
			}

			public ClassificationTreeWalker TreeWalker
			{
				get { return treeWalker_; }
				set { treeWalker_ = value; }
			}

			public Classification ClassificationTrail
			{
				get { return classificationTrail_; }
			}

			private ClassificationTreeWalker treeWalker_;
			private Classification classificationTrail_;
		}
        
		/// <summary>
		/// The callback gets filterText from ChannelRequiresTokenization, and the context is passed
		/// by ref so the callback can replace the evaluator's context.
		/// </summary>
		public delegate
		void AdditionalInfoRequiredHandler(
			DataInspector.AgentIncidentInfo incidentInfo,
			bool filterText,
			ref Inspector.Context incidentContext
		);

		public
		ClassificationEvaluator(
			Inspector.Context incidentContext,
			DataInspector.AgentIncidentInfo incidentInfo,
			IDataCentricPolicyRepository dataSource,
			Tracer tracer,
			AdditionalInfoRequiredHandler collectAdditionalInfoCallback)
		{
			// incidentContext is not guarded, so it may start out null and be supplied later by
			// the callback.
			ArgumentGuard.NotNull(dataSource, "dataSource");
			ArgumentGuard.NotNull(tracer, "tracer");
			ArgumentGuard.NotNull(collectAdditionalInfoCallback, "collectAdditionalInfoCallback");
			ArgumentGuard.NotNull(incidentInfo, "incidentInfo");

			incidentInfo_ = incidentInfo;
			tracer_ = tracer;
			dataSource_ = dataSource;
			incidentContext_ = incidentContext;
			collectAdditionalInfoCallback_ = collectAdditionalInfoCallback;

			predIdtoResult_ = new Dictionary<string, bool?>();
			tokenPredIdSearchInstruction_ = new Dictionary<long, SearchInstruction>();

			// The comparer decides which ClassificationRule instances count as the same key for
			// every later lookup and removal.
			classifications_ = new Dictionary<ClassificationRule, ClassificationObjects_>(new DataCentricRepositoryUtilizer.ClassificationComparer());

			// Only rules registered here can be evaluated; passing any other rule to
			// EvaluateClassification or GetClassificationTrail makes the indexer throw
			// KeyNotFoundException.
			foreach (ClassificationRule cls in incidentInfo.ClassificationToMergedRule.Keys)
			{
				classifications_.Add(cls, new ClassificationObjects_(cls));
			}

			tracer_.Info("Classification Evaluator was initialized with {0} classifications", classifications_.Count);
		}

		public
		bool EvaluateClassification(ClassificationRule classification)
		{
			tracer_.Info("Evaluating classification {0}", classification.Name);

			// currentClassification_ must be set before the walker runs, because EvaluatePred_ and
			// single-predicate token searches attach their traces to it.
			currentClassification_ = classifications_[classification];

			// The walker may already exist from an earlier call or from GetUnifiedPatterns_, and
			// it is reused rather than replaced.
			if (currentClassification_.TreeWalker == null)
			{
                currentClassification_.TreeWalker = new ClassificationTreeWalker(classification, predIdtoResult_, currentClassification_.ClassificationTrail.PredicatesTrace, EvaluatePred_);
			}

			bool result = currentClassification_.TreeWalker.RunEvaluation();

			tracer_.Info("Evaluation of classification {0} returned {1}", classification.Name, result.ToString());

			return result;
		}

		/// <summary>
		/// A removed rule is skipped by later unified searches, and GetClassificationTrail for it
		/// then throws.
		/// </summary>
		public void RemoveClassification(ClassificationRule classification)
		{
			classifications_.Remove(classification);
		}

		public Classification GetClassificationTrail(ClassificationRule classification)
		{
			return classifications_[classification].ClassificationTrail;
		}
        
		/// <summary>
		/// Invoked by the walkers for each predicate they need; results are also written to the
		/// shared map under CalcPredicateId.
		/// </summary>
		private
		bool EvaluatePred_(BasePredicate pred)
		{
			switch (pred.Type)
			{
				case PredicateTypes.Token:
					// Both predicate kinds need the collected text and context, so collection
					// happens before either is evaluated.
					GetInfo_();
					bool tokenPredResult = EvaluateTokenPred_((TokenPredicate)pred);
					tracer_.Info("Evaluation of Token Predicate {0} returned {1}", pred.Name, tokenPredResult.ToString());
					return tokenPredResult;
				case PredicateTypes.Context:
					GetInfo_();

					// Context predicates do not use preprocessing, so the result is immediately available
					Common.Events.Inspector.BasePredicateTrace trace = Common.Events.Inspector.PredicateTraceFactory.GetPredicateTrace(pred);
					bool contextPredResult = ContextPredicateEvaluator.Evaluate((ContextPredicate)pred, incidentContext_, trace, dataSource_, tracer_);
					predIdtoResult_[ClassificationTreeWalker.CalcPredicateId(pred)] = contextPredResult;
					trace.EvaluationResult = contextPredResult;

					// Only a context predicate that evaluates true leaves a trace on the current
					// rule's trail.
					if (contextPredResult)
					{
						this.currentClassification_.ClassificationTrail.PredicatesTrace.Add(trace);
					}

					return contextPredResult;
				default:
					throw new ArgumentException("predicate is of invalid type");
			}
		}

		private
		void
		GetInfo_()
		{
			// gotInfo_ makes the callback run at most once per evaluator, even across rules.
			// rawInfos_ is read after the callback, so it includes what the callback added.
			if (!gotInfo_)
			{
				tracer_.Info("Extracting text and context in order to evaluate predicates");

				collectAdditionalInfoCallback_(
					incidentInfo_,
					dataSource_.ChannelRequiresTokenization(incidentInfo_.Channel, incidentInfo_.ApplicationGroups),
					ref incidentContext_);

				rawInfos_ = incidentInfo_.ListRawInfo.ToArray();

				gotInfo_ = true;
			}
		}

		private
		bool EvaluateTokenPred_(TokenPredicate tokenPredicate)
		{
			// With no raw text the predicate is false, and nothing is written to predIdtoResult_.
			if (rawInfos_.Length == 0)
			{
				return false;
			}

			IList<MatchedItem> searchResultItems = null;
			// SpNumericPattern is the default and stays in use for the NoPattern case.
			IUnifiedSearchProvider sp = new SpNumericPattern();
			IDictionary<TokenPredicate, IList<ClassificationObjects_>> predToClassifications;
			bool unifiedSearch = true;

			switch (tokenPredicate.TokenRule.SearchType)
			{
				case TokenizationRule.SearchTypes.Keywords:
					sp = new SpKeyword();
					break;

				case TokenizationRule.SearchTypes.Regex:
					sp = new SpPattern();
					break;

				case TokenizationRule.SearchTypes.NoPattern:
					break;

				case TokenizationRule.SearchTypes.Fingerprints:
					SpFingerprints spF = new SpFingerprints();
					// Fingerprint search uses only the rule's first dictionary.
					searchResultItems = spF.Search(
						rawInfos_,
						new SearchInstruction(tokenPredicate),
						dataSource_.GetDictionary(tokenPredicate.TokenRule.GetDictionary(0).Id, Convert.ToInt64(tokenPredicate.TokenRule.Id)));
					unifiedSearch = false;
					break;

				case TokenizationRule.SearchTypes.AdjacentKeywords:
					SpAdjacentKeywords spA = new SpAdjacentKeywords();
					// Adjacent-keyword search uses the rule's first and second dictionaries.
					searchResultItems =
						spA.Search(
							rawInfos_,
							new SearchInstruction(tokenPredicate),
							dataSource_.GetDictionary(tokenPredicate.TokenRule.GetDictionary(0).Id, Convert.ToInt64(tokenPredicate.TokenRule.Id)),
							dataSource_.GetDictionary(tokenPredicate.TokenRule.GetDictionary(1).Id, Convert.ToInt64(tokenPredicate.TokenRule.Id)));
					unifiedSearch = false;
					break;

				default:
					throw new ArgumentException("Could not evaluate TokenPredicate with invalid search type");

			}

			if (unifiedSearch)
			{
				tracer_.Info("Searching text");
				// Arguments are evaluated before Search runs, so GetUnifiedPatterns_ registers
				// search instructions before ValidateMatch_ needs them. The patterns are
				// enumerated lazily inside Search.
				searchResultItems = sp.Search(rawInfos_, GetUnifiedPatterns_(tokenPredicate.TokenRule.SearchType, out predToClassifications));
			}
			else
			{
				// In a single-predicate search the result is attributed only to the current rule.
				// Registering the instruction lets ValidateMatch_ and CalcWeight_ look it up.
				predToClassifications = new Dictionary<TokenPredicate, IList<ClassificationObjects_>>(new TokenPredComparer_());
				predToClassifications.Add(tokenPredicate, new ClassificationObjects_[] { currentClassification_ });
				tokenPredIdSearchInstruction_[Convert.ToInt64(tokenPredicate.Id)] = new SearchInstruction(tokenPredicate);
			}

			return ProcessSearchResults_(tokenPredicate, searchResultItems, predToClassifications);
		}

		private bool ProcessSearchResults_(TokenPredicate tokenPredicate, IList<MatchedItem> matchedItems, IDictionary<TokenPredicate, IList<ClassificationObjects_>> predToClassifications)
		{
			// Maps predicate id to data item id to SearchResult, so matches are grouped per
			// predicate and per data item.
			Dictionary<long, Dictionary<int, SearchResult>> pred2DatIt2Res = new Dictionary<long, Dictionary<int, SearchResult>>(predToClassifications.Count);

			foreach (MatchedItem matchedItem in matchedItems)
			{
				// Every pattern returned by the providers is expected to be a TokenPatternData,
				// and the cast throws otherwise.
				TokenPatternData data = (TokenPatternData)matchedItem.Pattern;

				// Rejected matches are dropped before grouping, so they add no weight and no trail
				// entries.
				if (ValidateMatch_(matchedItem, data))
				{
					Dictionary<int, SearchResult> dataItemIdToSearchResult;

					if (!pred2DatIt2Res.TryGetValue(data.PredId, out dataItemIdToSearchResult))
					{
						dataItemIdToSearchResult = new Dictionary<int, SearchResult>();
						pred2DatIt2Res.Add(data.PredId, dataItemIdToSearchResult);
					}

					SearchResult searchResult;

					if (!dataItemIdToSearchResult.TryGetValue(matchedItem.DataItemId, out searchResult))
					{
						// Creates one SearchResult per predicate and data item, labelled with a
						// definition entry built from the match's rule id.
						DefinitionEntry definitionEntry = new DefinitionEntry(1073741841L, data.RuleId, 0u);

						searchResult = new SearchResult(
							matchedItem.DataItemId,
							definitionEntry.ToString()
						);

						searchResult.SearchType = tokenPredicate.TokenRule.SearchType;

						dataItemIdToSearchResult.Add(matchedItem.DataItemId, searchResult);
					}

					searchResult.AddMatch(matchedItem);
				}
			}

			// Every predicate in the search gets a stored result, including ones not currently
			// asked about; a predicate with no valid matches is stored as false.
			foreach (TokenPredicate tokenPred in predToClassifications.Keys)
			{
				Dictionary<int, SearchResult> dataItemIdToSearchResult;

				if (!pred2DatIt2Res.TryGetValue(Convert.ToInt64(tokenPred.Id), out dataItemIdToSearchResult))
				{
                    predIdtoResult_[ClassificationTreeWalker.CalcPredicateId(tokenPred)] = false;
					continue;
				}

                // Example: lexems "ABC", "abc" and "XYZ" with weights 2, 2 and 3 give 5 when the
                // predicate is case-insensitive and 7 when it is case-sensitive. With MinWeight 5
                // the predicate is true either way.
                int weight = CalcWeight_(dataItemIdToSearchResult.Values, (long)tokenPred.Id);

                //create predicate trace
                TokenPredicateTrace predicateTrace = new TokenPredicateTrace(tokenPred);

				foreach (SearchResult searchResult in dataItemIdToSearchResult.Values)
				{
					predicateTrace.AddItemRef(new ItemRef(searchResult.DataItemId));
				}

                if (tokenPred.MinWeight <= weight)
                {
					predicateTrace.EvaluationResult = true;
                    this.predIdtoResult_[ClassificationTreeWalker.CalcPredicateId(tokenPred)] = true;

					// One shared trace object and the same results are added to every rule that
					// uses the predicate, so a single search serves them all.
					foreach (ClassificationObjects_ classification in predToClassifications[tokenPred])
					{
						classification.ClassificationTrail.SearchResult.AddRange(dataItemIdToSearchResult.Values);
						classification.ClassificationTrail.PredicatesTrace.Add(predicateTrace);
					}
                }
                else
                {
                    this.predIdtoResult_[ClassificationTreeWalker.CalcPredicateId(tokenPred)] = false;
                }
			}

			// Reads back the value the loop above has just stored for the requested predicate.
			return predIdtoResult_[ClassificationTreeWalker.CalcPredicateId(tokenPredicate)].Value;
		}

        private
        int CalcWeight_(ICollection<SearchResult> dataIdToResult, long predId)
        {
            // The predicate's case setting decides whether lexems that differ only in case count
            // as one.
            StringComparer comparer = this.IsCaseSensitive_(predId) ? System.StringComparer.InvariantCulture : System.StringComparer.InvariantCultureIgnoreCase;

            Dictionary<string, bool> uniqueStrings = new Dictionary<string, bool>(comparer);

			int weight = 0;

            bool testResult;

			foreach (SearchResult searchResult in dataIdToResult)
			{
				foreach (MatchedItem matchedItem in searchResult.MatchedItems)
				{
                    // Uniqueness spans all data items of the predicate, so a repeated lexem adds
                    // its weight only the first time it is seen.
                    if (!uniqueStrings.TryGetValue(matchedItem.Lexem, out testResult))
					{
						// This is the first time this string is encountered in this predicate
						uniqueStrings.Add(matchedItem.Lexem, true);
	                    weight += matchedItem.Weight;
					}
				}
			}

			return weight;
        }

		private 
		bool ValidateMatch_(MatchedItem matched, TokenPatternData data)
		{
			// The match's predicate must already have an instruction registered by
			// GetUnifiedPatterns_ or EvaluateTokenPred_; otherwise the indexer throws.
			SearchInstruction searchInstruction = tokenPredIdSearchInstruction_[data.PredId];

			// When an instruction has a verifier, the verifier can reject the matched text.
			if
			(
				searchInstruction.Verifier != null &&
				!TestVerifier_(searchInstruction.Verifier, matched.Lexem)
			)
				return false;

			// For case-sensitive predicates, the matched text is checked again against the first
			// dictionary with ContainsPattern, and the match is dropped if that check fails.
			if
			(
				searchInstruction.CaseSensitive &&
				!TestCase_(data.RuleId, Convert.ToInt64(searchInstruction.DictionaryIds[0]), matched.Lexem)
			)
				return false;

			return true;
		}

		private
		bool TestCase_(long ruleId, long dictionaryId, string foundText)
		{
			TokenDictionary dic = dataSource_.GetDictionary(dictionaryId, ruleId);

			return dic.ContainsPattern(foundText);
		}

		private
		bool TestVerifier_(IPatternVerifier verifier, string foundText)
		{
			return verifier.Verify(foundText);
		}

		private
		bool IsCaseSensitive_(long predId)
		{
			SearchInstruction searchInstruction = tokenPredIdSearchInstruction_[predId];
			return searchInstruction.CaseSensitive;
		}

        /// <summary>
        /// Return an enumerable of all the patterns (of a given search type) used in the loaded classifications evaluator.
        /// </summary>
        /// <returns>An enumerable of all the patterns used in the loaded classifications.</returns>
	    private
		IEnumerable<IPattern> GetUnifiedPatterns_(TokenizationRule.SearchTypes searchTypes, out IDictionary<TokenPredicate, IList<ClassificationObjects_>> predToClassifications)
		{
			// The capacity is only a sizing hint. The comparer merges predicates that share an Id.
			predToClassifications = new Dictionary<TokenPredicate, IList<ClassificationObjects_>>(2 * classifications_.Count, new TokenPredComparer_());
            // tokenPredIds ensures that each predicate's dictionary and search instruction are
            // added only once, even when several rules share the predicate.
            List<long> tokenPredIds = new List<long>();
            List<TokenDictionary> rules = new List<TokenDictionary>();
			IList<ClassificationObjects_> classifications;

            foreach (KeyValuePair<ClassificationRule, ClassificationObjects_> handler in classifications_)
			{
				// Walkers are created for every registered rule, not only the current one, so all
				// their predicates can be gathered; EvaluateClassification later reuses these
				// walkers.
				if (handler.Value.TreeWalker == null)
				{
					handler.Value.TreeWalker = new ClassificationTreeWalker(handler.Key, predIdtoResult_, handler.Value.ClassificationTrail.PredicatesTrace, EvaluatePred_);
				}

				foreach (TokenPredicate tokenPred in handler.Value.TreeWalker.GetAllTokenPredicatesOfType(searchTypes))
				{
					if (!tokenPredIds.Contains(Convert.ToInt64(tokenPred.Id)))
					{
						tokenPredIds.Add(Convert.ToInt64(tokenPred.Id));
						// Only the rule's first dictionary contributes patterns to the unified
						// search.
						rules.Add(dataSource_.GetDictionary(tokenPred.TokenRule.GetDictionary(0).Id, Convert.ToInt64(tokenPred.TokenRule.Id)));
						tokenPredIdSearchInstruction_[Convert.ToInt64(tokenPred.Id)] = new SearchInstruction(tokenPred);
					}

					if( ! predToClassifications.TryGetValue(tokenPred, out classifications))
					{
						classifications = new List<ClassificationObjects_>();
						predToClassifications.Add(tokenPred, classifications);
					}

					classifications.Add(classifications_[handler.Key]);
				}
			}

            // The returned enumerable reads the dictionaries lazily, each time it is enumerated.
            return new DictionaryUnifier_(rules);
		}

		private Dictionary<ClassificationRule, ClassificationObjects_> classifications_;
		private ClassificationObjects_ currentClassification_;
		/// <summary>
		/// Shared with every tree walker and keyed by ClassificationTreeWalker.CalcPredicateId.
		/// </summary>
		private Dictionary<string, bool?> predIdtoResult_;
		private Dictionary<long, SearchInstruction> tokenPredIdSearchInstruction_;
		private Inspector.Context incidentContext_;
		private IDataCentricPolicyRepository dataSource_;
		private Tracer tracer_;
		private DataInspector.AgentIncidentInfo incidentInfo_;
		/// <summary>
		/// Set only by GetInfo_, which EvaluatePred_ calls before any token evaluation.
		/// </summary>
		private RawInfo[] rawInfos_;
		private AdditionalInfoRequiredHandler collectAdditionalInfoCallback_;
		private bool gotInfo_;

        /// <summary>
        /// Yields the patterns of each dictionary in list order, without copying them into a new
        /// collection.
        /// </summary>
        private class DictionaryUnifier_ : IEnumerable<IPattern>
        {
            private IEnumerable<TokenDictionary> dictionaries_;

            public DictionaryUnifier_(IEnumerable<TokenDictionary> dictionaries)
            {
                dictionaries_ = dictionaries;
            }

            public IEnumerator<IPattern> GetEnumerator()
            {
                foreach (TokenDictionary dictionary in dictionaries_)
                {
                    foreach (IPattern pattern in dictionary)
                    {
                        yield return pattern;
                    }
                }
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }
        }
    }
}
