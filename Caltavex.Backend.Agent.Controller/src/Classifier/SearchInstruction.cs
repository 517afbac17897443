/*
 * Builds a search setup from a token predicate's tokenization rule. The constructor parses the
 * rule's provider argument text into name/value pairs, collects the ids of the rule's dictionaries
 * and records the rule id. When the rule names a verifier, it creates one through
 * PatternVerifierFactory. Case sensitivity is derived once, at construction, so later changes
 * through the TokenPred or Verifier setters do not recompute the other fields.
 */
using Caltavex.Common.Policy.Inspector;
using Caltavex.Backend.Agent.Controller.Classifier.Verifiers;

namespace Caltavex.Backend.Agent.Controller.Classifier {
public class SearchInstruction {

    private TokenPredicate TokenPred_;
    private System.Collections.Generic.IDictionary<string, string> SearchArgument_;
    private string searchArgs_;

    private System.Collections.Generic.List<object> dictionaryIds_;
    private object ruleId_;
    private IPatternVerifier verifier_;
    private bool caseSensitive_;

    public SearchInstruction(TokenPredicate pred) {

        SearchArgument_ = new System.Collections.Generic.Dictionary<string, string>();
        TokenPred_ = pred;
        searchArgs_ = pred.TokenRule.SearchProviderArgs;
        SearchArgument_ = ConvertArgsToDictionary_(searchArgs_);

        dictionaryIds_ = new System.Collections.Generic.List<object>();

        // Dictionaries are fetched by increasing index until GetDictionary returns null, so the
        // ids keep the rule's order and a rule with no dictionaries leaves the list empty.
        int i = 0;
        while (true) {
            PolicyDefinition dictionaryName = pred.TokenRule.GetDictionary(i);
            if (dictionaryName == null)
                break;

            dictionaryIds_.Add(dictionaryName.Id);
            i++;
        }
        ruleId_ = pred.TokenRule.Id;
        // Verifier stays null when the rule names no verifier.
        if (pred.TokenRule.TokenVerifer != null) {
            this.verifier_ = CreateVerifier_(pred.TokenRule);
        }

        // Only the exact value "Y" under this exact key turns case sensitivity on; "y", "Yes" or a
        // missing key leave it false.
        if (SearchArgument_.ContainsKey("CaseSensetive") && SearchArgument_["CaseSensetive"] == "Y") {
            this.caseSensitive_ = true;
        }
    }

    public System.Collections.Generic.IDictionary<string, string> SearchArgument {
        get { return SearchArgument_; }
    }

    public string SearchArgsText {
        get { return searchArgs_; }
    }

    public System.Collections.Generic.IList<object> DictionaryIds {
        get { return dictionaryIds_; }
    }

    public TokenPredicate TokenPred {
        get {
            return TokenPred_;
        }
        set { TokenPred_ = value; }
    }

    public object RuleId {
        get { return ruleId_; }
    }

    public IPatternVerifier Verifier {
        get { return verifier_; }
        set { verifier_ = value; }
    }

    public bool CaseSensitive {
        get { return caseSensitive_; }
    }

    #region Helpers
    /// <summary>
    /// Search arguments string should be in the form: "Name=Value;Name=Value;"
    /// </summary>
    private static System.Collections.Generic.IDictionary<string, string> ConvertArgsToDictionary_(string Args) {
        // Any failure while parsing discards everything and returns an empty dictionary rather
        // than a partial one, for example a piece without exactly one '=', a repeated name, or
        // null input.
        System.Collections.Generic.IDictionary<string, string> _Args = new System.Collections.Generic.Dictionary<string, string>();
        try {
            string[] argsArray = Args.Split(new char[] { ';' });
            if (argsArray != null && argsArray.Length > 0 && argsArray[0] != System.String.Empty) {
                foreach (string arg in argsArray) {
                    // Empty pieces come from a trailing ';' or doubled separators, e.g.
                    // "A=1;;B=2;" gives two entries.
                    if (arg.Length == 0)
                        continue;
                    string[] nameValueArray = arg.Split(new char[] { '=' });
                    if (nameValueArray.Length != 2)
                        throw new System.FormatException("Bad search provider arguments");
                    _Args.Add(nameValueArray[0], nameValueArray[1]);
                }
            }
        } catch (System.Exception) {
            _Args = new System.Collections.Generic.Dictionary<string, string>();
        }
        return _Args;
    }

    private IPatternVerifier CreateVerifier_(TokenizationRule tr) {
        return PatternVerifierFactory.GetVerifier(tr.TokenVerifer);
    }

    #endregion
}
}
