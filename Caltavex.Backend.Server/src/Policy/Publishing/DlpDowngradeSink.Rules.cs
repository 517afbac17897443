using System.Collections.Generic;

using Caltavex.Backend.Server.Policy.Legacy;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Backend.Server.Policy.Publishing
{
	public partial class DlpDowngradeSink
	{
		/// <summary>
		/// Weights the Wi-Fi rules of the protector body that carry a whitelist of networks (one
		/// per custom Wi-Fi group) 1, 2, 3... in their order, as the policy upgrade weights the
		/// whitelist rules it generates; the built-in access point and peer-to-peer rules keep 0.
		/// </summary>
		private static void AddWifiRuleWeights_(BasePolicyBody protectorBody)
		{
			PolicyDefinition secRulesDef = FindInlineDef_(protectorBody, LegacyDefinitionPrefixes.SecurityRules, true);
			if (secRulesDef == null)
			{
				return;
			}

			int weight = 0;
			foreach (DefItem refItem in secRulesDef.ModificationsDescriptor.AddedItems)
			{
				DefItem ruleItem = new DefItemRef(refItem).TargetItem;
				if (ruleItem == null)
				{
					continue;
				}
				DataSecurityRule rule = new DataSecurityRule(ruleItem);
				object customChannel;
				if (DlpPolicyUtils.GetSecurityRuleChannel(rule, out customChannel) == Channels.Wifi && HasWhitelist_(rule))
				{
					rule.Weight = ++weight;
				}
			}
		}

		private static bool HasWhitelist_(DataSecurityRule rule)
		{
			foreach (BasePredicate child in rule.Predicate.Children)
			{
				if (DlpPolicyUtils.GetPredicateTag(child) == PredicateTagValues.WhiteList)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Fingerprint and adjacent-keyword rules, which search by dictionaries of their own, are
		/// not supported by release 3.4.3 (Version_4, the classification step no context check
		/// covers); numeric rules are rewritten as patterns by the 3.4.4 step instead. Each
		/// dictionary the rule searches by is recorded by name: it stays referenced while any
		/// supported rule uses it.
		/// </summary>
		private static bool CheckTokenRuleSupported_(BasePredicate childPred, IDictionary<string, bool> detectedDictionaries, PolicyTypes policyType)
		{
			TokenizationRule tokenRule = ((TokenPredicate)childPred).TokenRule;
			if (tokenRule == null)
			{
				return true;
			}

			bool supported = policyType != PolicyTypes.Version_4 ||
				(tokenRule.SearchType != TokenizationRule.SearchTypes.FingerprintsSearch &&
				 tokenRule.SearchType != TokenizationRule.SearchTypes.AdjacentKeywordsSearch);

			for (int i = 0; i < tokenRule.DictionaryCount; i++)
			{
				string dictionaryName = tokenRule.GetDictionary(i).Name;
				bool keptByOtherRule;
				detectedDictionaries[dictionaryName] = supported ||
					(detectedDictionaries.TryGetValue(dictionaryName, out keptByOtherRule) && keptByOtherRule);
			}
			return supported;
		}
	}
}
