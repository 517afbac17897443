using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Caltavex.Common.InspectorEntities;
using Caltavex.Utils;
using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// How the data is searched for a token predicate: the search type, the search provider with
    /// its arguments ("Name=Value;Name=Value;"), the dictionaries (definitions whose items are the
    /// keywords or patterns) and an optional verifier of the found text. The dictionaries are
    /// stored as the item's children "0", "1", ..., the verifier as "verifier".
    /// </summary>
    [Serializable]
    public class TokenizationRule : BaseRule
    {
        /// <summary>The search argument counting repeated matches.</summary>
        public const string CountRepeatsArg = "CountRepeats";
        /// <summary>The "yes" value of a search argument.</summary>
        public const string SearchArgsYes = "Y";
        /// <summary>The id of the regular-expression search provider.</summary>
        public const int RegexSearchProvider = (int)SearchProvidersIds.Pattern;

        private const string XML_TAG = "tokenRule";
        private const string ATTR_SEARCH_TYPE = "searchType";
        private const string ATTR_PROVIDER_ID = "providerId";
        private const string ATTR_PROVIDER_ARGS = "providerArgs";
        private const string CHILD_VERIFIER = "verifier";

        /// <summary>
        /// The kinds of search. Several names stand for one kind.
        /// </summary>
        public enum SearchTypes
        {
            /// <summary>Keywords of a dictionary.</summary>
            KeywordsSearch = 0,
            Keywords = KeywordsSearch,
            SearchByDictionary = KeywordsSearch,

            /// <summary>Regular-expression patterns.</summary>
            PatternSearch = 1,
            Regex = PatternSearch,
            Pattern = PatternSearch,
            SearchByPattern = PatternSearch,

            /// <summary>Document fingerprints.</summary>
            FingerprintsSearch = 2,
            Fingerprints = FingerprintsSearch,
            NonHierarchicalSearch = FingerprintsSearch,

            /// <summary>Keywords of one dictionary near keywords of another.</summary>
            AdjacentKeywordsSearch = 3,
            AdjacentKeywords = AdjacentKeywordsSearch,
            Adjacency = AdjacentKeywordsSearch,

            /// <summary>Numeric patterns.</summary>
            NumericPatternSearch = 4,
            NoPattern = NumericPatternSearch,
            Numeric = NumericPatternSearch
        }

        /// <summary>
        /// A verifier of found text: the type implementing it, its assembly and its arguments,
        /// read from a verifier item whose value is
        /// &lt;verifier type="" assembly="" displayNameKey=""&gt;&lt;arg name="" value=""/&gt;...&lt;/verifier&gt;.
        /// </summary>
        [Serializable]
        public class TokenVerifier
        {
            private readonly DefItem item_;
            private readonly string type_;
            private readonly string assembly_;
            private readonly string displayNameKey_;
            private readonly Dictionary<string, string> args_ = new Dictionary<string, string>();

            /// <summary>Reads the verifier from its item.</summary>
            public TokenVerifier(DefItem item)
            {
                ArgumentGuard.NotNull(item, "item");
                item_ = item;
                XmlElement root = XmlUtils.LoadXml(item.Value).DocumentElement;
                type_ = XmlUtils.GetAttributeValue(root, "type", true);
                assembly_ = XmlUtils.GetAttributeValue(root, "assembly");
                displayNameKey_ = XmlUtils.GetAttributeValue(root, "displayNameKey", item.Name);
                foreach (XmlNode node in root.SelectNodes("arg"))
                {
                    args_[XmlUtils.GetAttributeValue((XmlElement)node, "name", true)] = XmlUtils.GetAttributeValue((XmlElement)node, "value", string.Empty);
                }
            }

            /// <summary>The full name of the verifier type.</summary>
            public string Type
            {
                get { return type_; }
            }

            /// <summary>The assembly of the verifier type (null: the calling one).</summary>
            public string Assembly
            {
                get { return assembly_; }
            }

            /// <summary>The resource key of the verifier's display name.</summary>
            public string DisplayNameKey
            {
                get { return displayNameKey_; }
            }

            /// <summary>The verifier's constructor arguments by name.</summary>
            public IDictionary<string, string> GetVerifierArgs()
            {
                return new Dictionary<string, string>(args_);
            }

            internal DefItem Item
            {
                get { return item_; }
            }
        }

        private SearchTypes searchType_;
        private int searchProviderId_;
        private string searchProviderArgs_;
        private List<PolicyDefinition> dictionaries_ = new List<PolicyDefinition>();
        private TokenVerifier verifier_;

        /// <summary>Reads the rule from its item.</summary>
        public TokenizationRule(DefItem item)
            : base(item)
        {
        }

        /// <summary>Creates a new rule in a new item of the definition.</summary>
        public TokenizationRule(PolicyDefinition def)
            : base(def)
        {
        }

        /// <summary>Copies a rule.</summary>
        protected TokenizationRule(TokenizationRule copyObject, bool keepId)
            : base(copyObject, keepId)
        {
        }

        /// <inheritdoc/>
        public override object Clone(bool keepId)
        {
            return new TokenizationRule(this, keepId);
        }

        /// <inheritdoc/>
        public override RuleTypes Type
        {
            get { return RuleTypes.Tokenization; }
        }

        /// <summary>The kind of search.</summary>
        public SearchTypes SearchType
        {
            get { return searchType_; }
            set { searchType_ = value; ToDefItem(); }
        }

        /// <summary>The id of the search provider.</summary>
        public int SearchProviderId
        {
            get { return searchProviderId_; }
            set { searchProviderId_ = value; ToDefItem(); }
        }

        /// <summary>The search provider's arguments, "Name=Value;Name=Value;".</summary>
        public string SearchProviderArgs
        {
            get { return searchProviderArgs_; }
            set { searchProviderArgs_ = value ?? string.Empty; ToDefItem(); }
        }

        /// <summary>The verifier of found text, or null.</summary>
        public TokenVerifier TokenVerifer
        {
            get { return verifier_; }
            set { verifier_ = value; ToDefItem(); }
        }

        /// <summary>The number of dictionaries.</summary>
        public int DictionaryCount
        {
            get { return dictionaries_.Count; }
        }

        /// <summary>Returns the dictionary at the index, or null past the last one.</summary>
        public PolicyDefinition GetDictionary(int index)
        {
            return index >= 0 && index < dictionaries_.Count ? dictionaries_[index] : null;
        }

        /// <summary>Appends a dictionary.</summary>
        public void AddDictionary(PolicyDefinition dictionary)
        {
            ArgumentGuard.NotNull(dictionary, "dictionary");
            dictionaries_.Add(dictionary);
            ToDefItem();
        }

        /// <summary>Removes every dictionary.</summary>
        public void ClearDictionaries()
        {
            dictionaries_.Clear();
            ToDefItem();
        }

        /// <inheritdoc/>
        protected override string RuleXmlTag
        {
            get { return XML_TAG; }
        }

        /// <inheritdoc/>
        protected override int Version_
        {
            get { return 1; }
        }

        /// <inheritdoc/>
        protected override void InitDefaults_()
        {
            searchType_ = SearchTypes.KeywordsSearch;
            searchProviderId_ = 0;
            searchProviderArgs_ = string.Empty;
        }

        /// <inheritdoc/>
        protected override void InitFromXml_(XmlDocument baseXml)
        {
            searchType_ = GetEnumAttribute_(baseXml, ATTR_SEARCH_TYPE, SearchTypes.KeywordsSearch);
            searchProviderId_ = Convert.ToInt32(XmlUtils.GetAttributeValue(baseXml.DocumentElement, ATTR_PROVIDER_ID, "0"), CultureInfo.InvariantCulture);
            searchProviderArgs_ = XmlUtils.GetAttributeValue(baseXml.DocumentElement, ATTR_PROVIDER_ARGS, string.Empty);
        }

        /// <inheritdoc/>
        protected override void WriteToXml_(XmlDocument baseXml)
        {
            SetEnumAttribute_(baseXml, ATTR_SEARCH_TYPE, searchType_);
            XmlUtils.SetAttributeValue(baseXml.DocumentElement, ATTR_PROVIDER_ID, searchProviderId_.ToString(CultureInfo.InvariantCulture), false);
            XmlUtils.SetAttributeValue(baseXml.DocumentElement, ATTR_PROVIDER_ARGS, searchProviderArgs_, false);
        }

        /// <inheritdoc/>
        protected override void FillChildrenFromDefItem_()
        {
            dictionaries_ = new List<PolicyDefinition>();
            IDefItemNode node;
            for (int i = 0; defItem_.Children.TryGetValue(i.ToString(CultureInfo.InvariantCulture), out node); i++)
            {
                dictionaries_.Add((PolicyDefinition)node);
            }
            DefItem verifier = GetChildItem_(CHILD_VERIFIER);
            verifier_ = verifier == null ? null : new TokenVerifier(verifier);
        }

        /// <inheritdoc/>
        protected override void CommitToDefItem_()
        {
            defItem_.Children.Clear();
            for (int i = 0; i < dictionaries_.Count; i++)
            {
                defItem_.Children[i.ToString(CultureInfo.InvariantCulture)] = dictionaries_[i];
            }
            if (verifier_ != null)
            {
                defItem_.Children[CHILD_VERIFIER] = verifier_.Item;
            }
            base.CommitToDefItem_();
        }
    }
}
