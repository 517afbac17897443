/*
 * Combines read-only policy access and key-value data storage with per-channel queries that decide
 * whether a channel is allowed and which processing steps it needs.
 */
using System.Collections.Generic;
using Caltavex.Backend.Agent.Controller.Policy.Repository.PolicyUpdaterProviders;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Backend.Agent.Controller.Classifier.SearchProviders;
using System;
using Caltavex.Common.Policy;

namespace Caltavex.Backend.Agent.Controller.Policy
{
	/// <summary>
	/// IDisposable arrives both directly and through IDataRepository; implementers still provide a
	/// single Dispose.
	/// </summary>
	public interface IDataCentricPolicyRepository : 
		IReadOnlyPolicyDataSource, 
		IDataRepository, 
		IDisposable
	{
		bool InspectorUserPoliciesExist { get; }
		bool DiscoveryUserPoliciesExist { get; }		
		
		TokenDictionary GetDictionary(object dictionaryId, long tokenRuleId);
        bool AllAllowed();
		bool ChannelAllowed(Channels channel, object secondaryId);
		bool ChannelRequiresMonitoring(Channels channel);
		bool ChannelRequiresMonitoring(Channels channel, object secondaryId);
		bool ChannelRequiresFilePropertiesExtraction(Channels channel, object secondaryId);
		bool ChannelRequiresDataStamping(Channels channel, object secondaryId);
		bool ChannelRequiresEndUserMessages(Channels channel, object secondaryId);
		bool ChannelRequiresTokenization(Channels channel, object secondaryId);
		/// <summary>
		/// Returns, for one channel, each classification rule mapped to its list of data security
		/// rules.
		/// </summary>
		IDictionary<ClassificationRule, IList<AgentDataSecurityRule>> GetAllDataSecurityRulesForChannel(Channels channel, object secondaryId);
	}
}
