using System;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex
{
	/// <summary>
	/// The names of the messages the management server broadcasts to and receives from the other
	/// server processes, and their arguments.
	/// </summary>
	public static class BroadcastMessages
	{
		public const string DB_CONFIG_UPDATED = ManagementServerConstants.BroadcastMessageDBConfigUpdated;
		public const string DB_ADMIN_CONFIG_UPDATED = ManagementServerConstants.BroadcastMessageDBAdminConfigUpdated;
		public const string LICENSE_CHANGED = ManagementServerConstants.BroadcastMessageLicenseChanged;
		public const string SEAT_LICENSE_FREED = ManagementServerConstants.BroadcastMessageSeatLicenseFreed;
		public const string SERVED_CLIENTS_FLUSHED = ManagementServerConstants.BroadcastMessageClientsUnserved;
		public const string DOMAIN_SYNC_DONE = ManagementServerConstants.BroadcastMessageDomainSyncDone;
		public const string POLICY_CHANGED = ManagementServerConstants.BroadcastMessagePolicyChanged;
		public const string POLICY_DELETED = ManagementServerConstants.BroadcastMessagePolicyDeleted;
		public const string POLICY_CREATED = ManagementServerConstants.BroadcastMessagePolicyCreated;
		public const string DEFINITION_CONTENTS_CHANGED = ManagementServerConstants.BroadcastMessageDefinitionContentsChanged;
		public const string GLOBAL_POLICY_CHANGED = ManagementServerConstants.BroadcastMessageGlobalPolicyChanged;
		public const string REGISTERED_CLIENTS_FLUSHED = "registeredClientsFlushed";
		public const string CLUSTER_NODES_UPDATED = "clusterNodesUpdated";
		public const string REMOVE_PRINCIPAL_ACCESS_RIGHT = "removePrincipalAccessRight";
		public const string CLIENT_AUTHENT_STATUS_CHANGED = "authenticationStatusChanged";

		/// <summary>
		/// The argument of CLIENT_AUTHENT_STATUS_CHANGED: the client and user whose authentication
		/// status changed.
		/// </summary>
		[Serializable]
		public class AuthenticationArgs
		{
			public AuthenticationArgs(string clientId, string userName)
			{
				ClientId = clientId;
				UserName = userName;
			}

			/// <summary>The client's id.</summary>
			public string ClientId { get; private set; }

			/// <summary>The user's name.</summary>
			public string UserName { get; private set; }
		}
	}
}
