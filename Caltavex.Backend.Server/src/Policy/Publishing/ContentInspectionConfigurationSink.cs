/*
 * Rewrites the protector body of every published policy. For each policy it gets the body
 * formatter and sets the hard-disk storage activity to the FirstLayer file-type control action. It
 * sets security action None for the other file type group and for each built-in group, under both
 * the true and false flags, then stores the formatted result back in the policy.
 */
using System;
using System.Collections.Generic;

using Caltavex.Common;
using Caltavex.Common.Cluster;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Utils.Config;
using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Xml;
using System.Globalization;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Policy.Publishing
{
	/// <summary>
	/// Encompasses machine-side configuration parameters that are passed to agents.
	/// </summary>
	public class ContentInspectionConfigurationSink : IPublishSink, IDisposable
	{
		public void Dispose()
		{
		}

		/// <summary>
		/// Returns the runtime type name, so a subclass reports its own name.
		/// </summary>
		public string Name { get { return GetType().Name; } }

		public bool IsMandatory { get { return true; } }

		#region Publish / Unpublish

		public void Publish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, 
			CultureInfo targetCulture, IConfiguration persist)
		{
			foreach (var policy in policies)
			{
				// Only the Policy of each entry is used; the dictionary keys play no part.
				_ConfigurePolicy(config, policy.Value.Policy);
			}
		}

		public void Unpublish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, 
			IConfiguration persist)
		{
		}

		private void _ConfigurePolicy(IConfiguration config, DlpPolicy policy)
		{
			SecurityPolicyFormatter formatter = PublishSinkUtils.GetPolicyBody(policy);

			formatter.SetFileTypeControlActionOfStorageDevicesActivity(BuiltinStorageDeviceGroups.Hard_Disk, FileTypeControlActions.FirstLayer);
			formatter.SetSecurityOfOtherFileTypeGroup(true, SecurityActions.None); /* Ignore, safw32 behaviour */
			formatter.SetSecurityOfOtherFileTypeGroup(false, SecurityActions.None);

			foreach (RawBuiltinFileTypeGroups fileTypeGroup in Enum.GetValues(typeof(RawBuiltinFileTypeGroups)))
			{
				switch (fileTypeGroup)
				{
					/* Ignoring these: */
						
					case RawBuiltinFileTypeGroups.Default:
					// These two members are skipped, so their settings are left as they are.
					case RawBuiltinFileTypeGroups.Arbitrary_Type_Files:
						break;

					default:
						formatter.SetSecurityOfBuiltInFileTypeGroup(fileTypeGroup, true, SecurityActions.None);
						formatter.SetSecurityOfBuiltInFileTypeGroup(fileTypeGroup, false, SecurityActions.None);
						break;
				}
			}
			
			// Stored under the "$$$protector" key, tagged with ProtectorPolicyBody.Version.
			policy.SetBody("$$$protector", new ProtectorPolicyBody(formatter.ToString()), ProtectorPolicyBody.Version);
		}

		#endregion Publish / Unpublish
	}
}
