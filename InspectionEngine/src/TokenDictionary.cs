namespace Caltavex
{
    using System.Collections;
    using System.Collections.Generic;

    using Caltavex.Utils.TextExtraction;

    /// <summary>
    /// Holds one keyword and the rule and item ids a match on it is reported with.
    /// </summary>
    public class TokenPatternData : IPattern
    {
        #region Fields (5)

        private string pattern_;
        private string publicInfo_;
        private long itemId_;
        private long ruleId_;
        private long predId_;

        #endregion Fields

        #region Constructors (1)
        public TokenPatternData(string pattern, long itemId, string publicInfo, long ruleId, long predId)
        {
            pattern_ = pattern;
            itemId_ = itemId;
            publicInfo_ = publicInfo;
            ruleId_ = ruleId;
            predId_ = predId;
        }

        #endregion Constructors

        #region Properties (5)
        public string Pattern
        {
            get { return pattern_; }
        }

        public string PublicInfo
        {
            get { return publicInfo_; }
        }

        /// <summary>The weight held in PublicInfo; an empty PublicInfo counts as 0.</summary>
        public int Weight
        {
            get { return string.IsNullOrEmpty(publicInfo_) ? 0 : System.Convert.ToInt32(publicInfo_); }
        }

        public long ItemId
        {
            get { return itemId_; }
        }

        public long RuleId
        {
            get { return ruleId_; }
        }

        public long PredId
        {
            get { return predId_; }
        }

        #endregion Properties
    }

    /// <summary>
    /// Keyword set for one token rule, keyed by pattern text; case sensitivity is fixed when it is
    /// created.
    /// </summary>
    public class TokenDictionary : IEnumerable<IPattern>, IEnumerable
    {
        #region Fields (3)

        private bool caseSensitive_;
        private long dictionaryId_;
        private long tokenPredId_;
        private Dictionary<string, IPattern> dictionary_;

        #endregion Fields

        #region Constructors (1)
        /// <summary>
        /// Initialize the token dictionary
        /// </summary>
        /// <param name="dictionaryId">Associated token set ID</param>
        /// <param name="tokenPredId">Associated token predicate ID (rule ID)</param>
        /// <param name="caseSensitive">Does this dictionary save patterns in case sensitive values/</param>
        public TokenDictionary(long dictionaryId, long tokenPredId, bool caseSensitive)
        {
            dictionaryId_ = dictionaryId;
            tokenPredId_ = tokenPredId;
            caseSensitive_ = caseSensitive;

            // get the needed pattern comparer according to the case sensitivity
            System.StringComparer comparer = caseSensitive_ ? System.StringComparer.InvariantCulture : System.StringComparer.InvariantCultureIgnoreCase;
            dictionary_ = new Dictionary<string, IPattern>(comparer);
        }

        #endregion Constructors

        #region Properties (2)

        /// <summary>
        /// Gets the associated token set ID
        /// </summary>
        public long TokenPredicateId
        {
            get { return tokenPredId_; }
        }

        #endregion Properties

        #region Methods (2)

        /// <summary>
        /// Checks if the dictionary contains a given pattern
        /// </summary>
        /// <param name="pattern">Pattern to search</param>
        public bool ContainsPattern(string pattern)
        {
            return dictionary_.ContainsKey(pattern);
        }

        /// <summary>
        /// Gets the full clasified pattern information of the given pattern, if exist
        /// </summary>
        /// <param name="pattern">Pattern to get information for</param>
        /// <param name="taggedPattern">The clasified pattern information if exist, otherwise - null</param>
        /// <returns>True, if taggedPattern was found, otherwise - false</returns>
        public bool TryGetValue(string pattern, out IPattern taggedPattern)
        {
            return dictionary_.TryGetValue(pattern, out taggedPattern);
        }

        /// <summary>
        /// Adds a new pattern to the dictionary
        /// </summary>
        /// <param name="pattern"></param>
        public void Add(IPattern pattern)
        {
            // The indexer replaces any earlier pattern with an equal key, so the last pattern
            // added wins.
            dictionary_[pattern.Pattern] = pattern;
        }
        #endregion Methods

        #region IEnumerable<IPattern> Members (1)

        /// <summary>
        /// Enumerates the stored patterns; their order is that of the dictionary, not a defined
        /// sorting.
        /// </summary>
        IEnumerator<IPattern> IEnumerable<IPattern>.GetEnumerator()
        {
            foreach (IPattern pattern in dictionary_.Values)
            {
                yield return pattern;
            }

            yield break;
        }

        #endregion

        #region IEnumerable Members (2)

        /// <summary>
        /// Returns the count of the patterns inside this dictionary
        /// </summary>
        public int Count
        {
            get { return dictionary_.Count;}
        }

        /// <summary>
        /// Get an enumerator
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (IPattern pattern in dictionary_.Values)
            {
                yield return pattern;
            }

            yield break;
        }
        
        #endregion
    }
}
