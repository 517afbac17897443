/*
 * Turns raw broadcast notifications into cache-invalidation broadcasts and snapshot increments.
 * The constructor caches four values from the database configuration, registers the message names
 * of interest and installs ConvertToPolicyMessages_ as the handler. Each incoming message is
 * matched by name and may trigger one or more invalidate broadcasts back through the same
 * broadcaster, and it may raise IncrementSnapshot once. For dbConfigUpdated,
 * HandleDBConfigUpdated_ compares the cached values with the live configuration and refreshes the
 * cache, so each comparison sees the values kept from the previous update.
 */
using System;

using Caltavex.Utils;
using Caltavex.Utils.Broadcast;
using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Config;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Exceptions;
using Caltavex.Common.Domain;

namespace Caltavex
{
	/// <summary>
	/// This class receives broadcast messages and converts them into policy related
	/// messages (such for example as invalidatePoliciesAssociations).
	/// </summary>
	public class PolicyBroadcastMessagesConverter
	{
		// members
		Tracer tracer_;

		Caltavex.Utils.Config.IConfiguration dbConfig_;

		/// <summary>
		/// Cached copies of configuration values, compared with dbConfig_ on each dbConfigUpdated
		/// to detect what changed.
		/// </summary>
		bool contentInspectionEnabled_;
		string passwordRestrictions_;

		string fileShadowingConfigXml_;

		string directoryProviderConfig_;

		MessageBroadcastHandler broadcastHandler_;

		/// <summary>
		/// Raised at most once per handled message, with EventArgs.Empty, and only when the message
		/// called for a new snapshot.
		/// </summary>
		public event EventHandler IncrementSnapshot;

		public PolicyBroadcastMessagesConverter(Tracer tracer,
			MessageBroadcasterClient broadcastClient, Caltavex.Utils.Config.IConfiguration dbConfig)
		{
			this.tracer_ = tracer;
			this.dbConfig_ = dbConfig;
			// The bool cast throws when the value is null or not a bool; the string casts below
			// accept null.
			this.contentInspectionEnabled_ = (bool)this.dbConfig_["contentInspectionEnabled"];
			this.passwordRestrictions_ = (string)this.dbConfig_["clientPasswordRestrictions"];
			this.fileShadowingConfigXml_ = (string)this.dbConfig_["fileShadowingConfigXml"];
			this.directoryProviderConfig_ = (string)this.dbConfig_["directoryProviderConfig"];

			// dbConfigUpdated and licenseChanged are handled in the switch below but are not among
			// the names registered here.
			broadcastClient.Register("policyCreated");
			broadcastClient.Register("policyChanged");
			broadcastClient.Register("policyDeleted");
			broadcastClient.Register("definitionContentsChanged");
			broadcastClient.Register("globalPolicyChanged");
			broadcastClient.Register("domainSyncDone");
			broadcastClient.Register("clusterNodesUpdated");
			broadcastClient.Register("internalIdChanged");
			broadcastClient.Register("seatLicenseFreed");

			this.broadcastHandler_ = new MessageBroadcastHandler(this.ConvertToPolicyMessages_);
			broadcastClient.AddMessageBroadcastHandler(this.broadcastHandler_, true);
		}

		/// <summary>
		/// Only these three values decide a full invalidation; file shadowing is checked separately
		/// in HandleDBConfigUpdated_. The string comparisons are by value.
		/// </summary>
		private bool DidRelevantFieldsChanged_()
		{
			// Assumption: dbConfig_ and dbConfig_ are never null
			return (this.contentInspectionEnabled_ != (bool)this.dbConfig_["contentInspectionEnabled"] ||
				this.directoryProviderConfig_ != (string)this.dbConfig_["directoryProviderConfig"] ||
				this.passwordRestrictions_ != (string)this.dbConfig_["clientPasswordRestrictions"]);
		}

		#region private members handling broadcast messages
		private void ConvertToPolicyMessages_(IMessageBroadcaster broadcaster,
			string sourceName, string message, object args)
		{
			bool shouldIncrementSnapshot = false;

			this.tracer_.Info("Received message {0}.", message);
			// Unrecognised message names match no case, so nothing is broadcast and no snapshot is
			// raised.
			switch (message)
			{
				case "dbConfigUpdated":
					shouldIncrementSnapshot = this.HandleDBConfigUpdated_(broadcaster);
					break;
				case "globalPolicyChanged":
					this.tracer_.Info("Global settings policy has changed.");
					shouldIncrementSnapshot = true;
					// The numeric value is sent as the message argument, in the position where the
					// policyChanged case passes its own args.
					broadcaster.BroadcastMessage("invalidateSpecificPolicyEncoding", 2147482647u);
					break;
				case "policyCreated":
					this.tracer_.Info("A new policy [{0}] has been created.", args);
					shouldIncrementSnapshot = true;
					broadcaster.BroadcastMessage("invalidatePoliciesAssociations", null);
					broadcaster.BroadcastMessage("invalidatePoliciesMetadata", null);
					break;
				case "policyDeleted":
				case "policyChanged":
					this.tracer_.Info("Policy [{0}] has been changed or deleted.", args);
					shouldIncrementSnapshot = true;
					// Example: policyChanged with args 42 sends
					// invalidateSpecificPolicyEncoding(42), then invalidatePoliciesAssociations
					// and invalidatePoliciesMetadata with null, and finally raises
					// IncrementSnapshot.
					broadcaster.BroadcastMessage("invalidateSpecificPolicyEncoding", args);
					broadcaster.BroadcastMessage("invalidatePoliciesAssociations", null);
					broadcaster.BroadcastMessage("invalidatePoliciesMetadata", null);
					break;
				case "definitionContentsChanged":
					shouldIncrementSnapshot = true;
					break;
				case "domainSyncDone":
					this.tracer_.Info("The server has finished synchronizing the domain information.");
					shouldIncrementSnapshot = true;
					break;

				case "clusterNodesUpdated":
					this.tracer_.Info("Cluster data has been updated.");
					broadcaster.BroadcastMessage("invalidateAllPoliciesEncodings", null);
					shouldIncrementSnapshot = true;
					break;

				case "internalIdChanged":
					this.tracer_.Info("Some object(s) id(s) have changed by the server internally.");
					// Only associations are invalidated; this case leaves shouldIncrementSnapshot
					// false.
					broadcaster.BroadcastMessage("invalidatePoliciesAssociations", null);
					break;

				case "seatLicenseFreed":
				case "licenseChanged":
					shouldIncrementSnapshot = true;
					break;
			}

			if (shouldIncrementSnapshot)
			{
				// The null check skips raising the event when nobody has subscribed.
				if (IncrementSnapshot != null)
				{
					IncrementSnapshot(this, EventArgs.Empty);
				}
			}
		}

		private bool HandleDBConfigUpdated_(IMessageBroadcaster broadcaster)
		{
			// Each time the code that fetches the global policy meta-data is modified, the snapshot
			// should be incremented. For performance reasons, we check here if the relevant
			// properties we cache have changed.

			bool shouldIncrementSnapshot = false;

			// Example: contentInspectionEnabled going from false to true updates all three cached
			// values, broadcasts invalidateAllPoliciesEncodings and returns true. The cached
			// file-shadowing XML is not refreshed in this branch, so a shadowing change that
			// arrives together with one of these is compared on a later dbConfigUpdated.
			if (this.DidRelevantFieldsChanged_())
			{
				this.tracer_.Info("Content inspection status was {0} and now it is {1}",
					this.contentInspectionEnabled_, this.dbConfig_["contentInspectionEnabled"]);
				this.contentInspectionEnabled_ = (bool)this.dbConfig_["contentInspectionEnabled"];

				this.tracer_.Info("Password restrictions was {0} and now it is {1}",
					this.passwordRestrictions_, this.dbConfig_["clientPasswordRestrictions"]);
				this.passwordRestrictions_ = (string)this.dbConfig_["clientPasswordRestrictions"];

				this.directoryProviderConfig_ = (string)this.dbConfig_["directoryProviderConfig"];

				shouldIncrementSnapshot = true;
				broadcaster.BroadcastMessage("invalidateAllPoliciesEncodings", null);
			}
			else if (this.fileShadowingConfigXml_ != (string)this.dbConfig_["fileShadowingConfigXml"])
			{
				FileShadowingConfiguration originalFileShadowingConfig = new FileShadowingConfiguration(this.fileShadowingConfigXml_);
				FileShadowingConfiguration newFileShadowingConfig = new FileShadowingConfiguration((string)this.dbConfig_["fileShadowingConfigXml"]);

				// Any other difference in the shadowing XML only refreshes the cache below,
				// without an invalidation or a snapshot.
				if (newFileShadowingConfig.Encryption != originalFileShadowingConfig.Encryption)
				{
					this.tracer_.Info("File shadowing encryption was changed from {0} to {1}",
						originalFileShadowingConfig.Encryption, newFileShadowingConfig.Encryption);
					shouldIncrementSnapshot = true;
					broadcaster.BroadcastMessage("invalidateAllPoliciesEncodings", null);
				}

				this.fileShadowingConfigXml_ = (string)this.dbConfig_["fileShadowingConfigXml"];
			}

			return shouldIncrementSnapshot;
		}
		#endregion
	}
}
