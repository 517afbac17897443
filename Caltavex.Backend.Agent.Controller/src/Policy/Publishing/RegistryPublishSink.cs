using System;
using System.Collections.Generic;
using System.Globalization;

using Microsoft.Win32;

using Caltavex.Backend.Agent.Controller.AgentMain;
using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.Policy.Publishing
{
	/// <summary>
	/// The last sink of the agent's protector chain: writes each published policy (its payload in
	/// chunks, its size and its signature) where the port and device controller reads it,
	/// HKLM\&lt;agent policies key&gt;\VerLatest\&lt;Machine or the user's SID&gt;\&lt;policy id&gt;.
	/// </summary>
	public class RegistryPublishSink : IPublishSink
	{
		private const string POLICY_SIZE_ = "PolicySize";
		private const string POLICY_ = "Policy";
		private const string SIGNATURE_ = "Signature";

		private readonly Tracer tracer_;

		/// <summary>
		/// Creates the sink.
		/// </summary>
		public RegistryPublishSink(Tracer tracer)
		{
			tracer_ = tracer.Clone("RegistryPublishSink");
		}

		/// <inheritdoc/>
		public string Name
		{
			get { return typeof(RegistryPublishSink).Name; }
		}

		/// <inheritdoc/>
		public bool IsMandatory
		{
			get { return true; }
		}

		/// <summary>
		/// Writes every published policy under its key, replacing what was there.
		/// </summary>
		public void Publish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, CultureInfo targetCulture, IConfiguration persist)
		{
			foreach (KeyValuePair<PolicyTypes, PublishedPolicy> policy in policies)
			{
				string keyName = KeyName_(config, policy.Key, master);
				tracer_.Info("Writing policy {0} to {1}", master.Name, keyName);
				Registry.LocalMachine.DeleteSubKeyTree(keyName, false);
				using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyName))
				{
					byte[] payload = policy.Value.Payload;
					key.SetValue(POLICY_SIZE_, payload.Length, RegistryValueKind.DWord);
					for (int i = 0; i * ClientConstants.POLICY_CHUNK_SIZE < payload.Length; i++)
					{
						byte[] chunk = new byte[Math.Min(ClientConstants.POLICY_CHUNK_SIZE, payload.Length - i * ClientConstants.POLICY_CHUNK_SIZE)];
						Array.Copy(payload, i * ClientConstants.POLICY_CHUNK_SIZE, chunk, 0, chunk.Length);
						key.SetValue(POLICY_ + (i + 1), chunk, RegistryValueKind.Binary);
					}
					key.SetValue(SIGNATURE_, policy.Value.Signature ?? new byte[0], RegistryValueKind.Binary);
				}
			}
		}

		/// <summary>
		/// Removes the policies' keys.
		/// </summary>
		public void Unpublish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, IConfiguration persist)
		{
			foreach (PolicyTypes type in policies.Keys)
			{
				Registry.LocalMachine.DeleteSubKeyTree(KeyName_(config, type, master), false);
			}
		}

		/// <summary>
		/// Nothing to release.
		/// </summary>
		public void Dispose()
		{
		}

		private static string KeyName_(IConfiguration config, PolicyTypes type, DlpPolicy master)
		{
			string owner = type == PolicyTypes.User ? Convert.ToString(config["UserId"]) : PublishConstants.RegistryKeys.MachinePoliciesSubKeyName;
			return AgentUtils.GetPortAndDevicePoliciesRegKey() + PublishConstants.RegistryKeys.VerLatest + @"\" + owner + @"\" + master.Id;
		}
	}
}
