using System;

using Caltavex.Utils;

namespace Caltavex.Backend.Server.Cluster
{
	/// <summary>
	/// Columns in the ClusterBroadcast table 
	/// </summary>
	public enum ClusterBroadcastTableColumns
	{
		/// <summary>
		/// Broadcast ID (serial)
		/// </summary>
		SequenceID = 0, 

		/// SourceNode
		ServerNode, 

		/// Message
		Message,
		
		/// Message Argument
		Argument
	}

	/// <summary>
	/// Data access interface for ClusterBroadcast table
	/// </summary>
	public interface IClusterBroadcastDataSource : IDisposable
	{
		/// <summary>
		/// Retrieves all broadcast messages that have a greater sequence id than requested
		/// </summary>
		/// <param name="lastSequenceID"></param>
		/// <returns>a collection of broadcast messages</returns>
		ClusterBroadcast[] GetUnsentBroadcasts(ulong lastSequenceID);

		/// <summary>
		/// Retrieves the last broadcast message ID
		/// </summary>
		/// <returns>Last broadcast message ID</returns>
		ulong GetMaxBroadcastID();

		/// <summary>
		/// Registers a publish data updated broadcast in DB for other cluster nodes to find out about it
		/// </summary>
		/// <param name="message">A message for network broadcast</param>
		/// <param name="argument">Serialized argument</param>
		void RegisterClusterBroadcast(String message, Object argument);

		/// <summary>
		/// Deletes broadcast message that have lower sequenceID than 
		/// requested and were already consumed
		/// </summary>
		/// <param name="minSequenceID">Minimum sequenceID that will not be deleted</param>
		/// <returns>Number of deleted rows</returns>
		int DeleteUsedMessages(ulong minSequenceID);
	}
}
