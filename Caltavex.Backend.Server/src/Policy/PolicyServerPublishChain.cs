using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Policy
{
	/// <summary>
	/// encapsulate publishing policies Chain servers
	/// </summary>
	public class PolicyServerPublishChain:IPolicyServerPublishChain
	{
		/// <summary>
		/// Tracer for the object.
		/// </summary>
		private Tracer _tracer;

		/// <summary>
		/// Supplies the ordered list of sinks for each policy and publish type.
		/// </summary>
		private IPublishChainProvider _chainProvider;
		private IPolicyDataSource _policyDataSource;
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="tracer"></param>
		/// <param name="chainProvider"></param>
		/// <param name="policyDataSource"></param>
		public PolicyServerPublishChain(Tracer tracer, IPublishChainProvider chainProvider,IPolicyDataSource policyDataSource)
		{
			ArgumentGuard.NotNull(chainProvider, "chainProvider");
			ArgumentGuard.NotNull(tracer, "tracer");
			ArgumentGuard.NotNull(policyDataSource, "policyDataSource");
			_tracer = tracer;
			_chainProvider = chainProvider;
			_policyDataSource = policyDataSource;
		}
	
		/// <summary>
		/// Publish master policy that was just sent from BL
		/// This is an entry point we can extend to automatic mechanism.
		/// </summary>
		/// <param name="clientVersion">client that should get the publish (Enc/Cdc/NonEncCdc/LS1.2)</param>
		/// <param name="policy">the master policy to publish(whole policy definition)</param>
		/// <param name="type">what files user is trying to publish(policy/sid/both)</param>
		/// <param name="machine">user or machine policy</param>
		/// <param name="config">configuration to be passes in the chain</param>
		/// <returns>structure containing each policy file</returns>
		public PublishedPolicy Publish(AgentVersion clientVersion, DlpPolicy policy, PolicyPublishTypes type,
			bool machine, IConfiguration config)
		{
			// Publishes a policy object supplied by the caller, skipping the database fetch.
			return _PrivatePublish(clientVersion, policy, type, machine, config);
		}

		/// <summary>
		/// Publish a policy, given a policy taht is about to be published
		/// This method asusumes the policy is Master  (!policy.Temporary)
		/// due to the BL_function that is supposed to call. and not sa if this method was exposed to  
		/// client Thus= should not be. 
		/// </summary>
		/// <returns></returns>
		public PublishedPolicy Publish(AgentVersion clientVersion, object policyId, PolicyPublishTypes type,
			bool machine, IConfiguration config)
		{
			// The policy is loaded fresh from the data source, so unsaved changes are not
			// published.
			DlpPolicy masterPolicy = GetPolicyToPublish(policyId);
			return _PrivatePublish(clientVersion, masterPolicy, type, machine, config);
		}

		/// <summary>
		/// fetch teh policy to be publish , from the DB,with all sids DB to policy representation.
		/// </summary>
		/// <param name="policyId">the policty to be published</param>
		/// <returns></returns>
		public DlpPolicy GetPolicyToPublish(object policyId)
		{
			// Passes false and true to GetPolicy; which options these select is defined there.
			return _policyDataSource.GetPolicy(policyId, false, true);
		}


		/// <summary>
		/// the actual publish method
		/// </summary>
		/// <param name="clientVersion"></param>
		/// <param name="master"></param>
		/// <param name="type"></param>
		/// <param name="machine"></param>
		/// <param name="config"></param>
		/// <returns></returns>
		private PublishedPolicy _PrivatePublish(AgentVersion clientVersion, DlpPolicy master,PolicyPublishTypes type,
		                                        bool machine, IConfiguration config)
		{
			// Any entry here turns the whole result into null, even when the failing sink was
			// optional.
			IDictionary failures=new Hashtable();//to know if any pulbishing failed.
			Dictionary<PolicyTypes, PublishedPolicy> dicPublishedPolicies = new Dictionary<PolicyTypes, PublishedPolicy>();
			
			// get policy type from agent version and machine / user policy
			PolicyTypes policyType = _GetPolicyType(machine, clientVersion); 
			
			// Only the entry for this policy type is seeded. Sinks may add or fill other entries,
			// but only this one is returned.
			PublishedPolicy publishedPolicy = new PublishedPolicy(master);
			dicPublishedPolicies[policyType] = publishedPolicy;
			
			// One shared configuration wraps the caller's config, so a setting one sink writes is
			// seen by the sinks after it.
			ReadWriteMemoryConfiguration concurencyConfig = new ReadWriteMemoryConfiguration(config);

			IList<IPublishSink> publishSinks = _chainProvider.GetPublishChain(master, type);
			foreach (IPublishSink publishSink in publishSinks)
			{
				try
				{
					// Each sink gets its own new update configuration, which is disposed when the
					// sink returns. Nothing written to it outlives that call.
					using (IConfiguration updateConfig = new ReadWriteMemoryConfiguration())
					{
					publishSink.Publish(concurencyConfig, master, dicPublishedPolicies, CultureInfo.CurrentCulture ,updateConfig);
				}
				}
				catch (Exception e)
				{
					_tracer.Warning(e, "{0} sink {1} failed", publishSink.IsMandatory ? "Mandatory publish" : "Publish", publishSink.Name);
					failures[publishSink.Name] = e.Message;
					// A mandatory failure stops the chain. An optional failure is recorded and the
					// remaining sinks still run.
					if (publishSink.IsMandatory)
					{
						break;
					}
				}
			}
			// Returns null rather than a partly published policy; callers must treat null as a
			// failure.
			if (failures.Count > 0)
			{
				return null;
			}
			return dicPublishedPolicies[policyType];
		}

		
		/// <summary>
		/// Gets currnet policy type to publish.
		/// </summary>
		/// <param name="machine">True if machine policy</param>
		/// <param name="clientVersion">Client agent version Encrypted or CD/NonEnc CD</param>
		/// <returns>The calculated policy type flags combined.</returns>
		private PolicyTypes _GetPolicyType(bool machine, AgentVersion clientVersion)
		{
			// The machine/user flag is combined with one platform flag, e.g. Machine | Windows.
			PolicyTypes policyType = machine ? PolicyTypes.Machine : PolicyTypes.User;
			switch (clientVersion)
			{
				case AgentVersion.Windows:
					return policyType | PolicyTypes.Windows;
				case AgentVersion.Linux:
					return policyType | PolicyTypes.Linux;
				case AgentVersion.Mac:
					return policyType | PolicyTypes.Mac;
				case AgentVersion.Encrypted:
					return policyType | PolicyTypes.Encrypted;
				case AgentVersion.EncryptedLinux:
					return policyType | PolicyTypes.EncryptedLinux;
				case AgentVersion.EncryptedCDROMLinux:
					return policyType | PolicyTypes.EncryptedCdromLinux;
				case AgentVersion.EncryptedWindows:
					return policyType | PolicyTypes.EncryptedWindows;
                 case AgentVersion.EncryptedCDROMWindows:
					return policyType | PolicyTypes.EncryptedCdromWindows;
				case AgentVersion.EncryptedMac:
					return policyType | PolicyTypes.EncryptedMac;
                 case AgentVersion.EncryptedCDROMMac:
					return policyType | PolicyTypes.EncryptedCdromMac;
				// An unlisted agent version gets only the machine/user flag, with no platform bit.
				default:
					return policyType;
			}
		}
	}
}
