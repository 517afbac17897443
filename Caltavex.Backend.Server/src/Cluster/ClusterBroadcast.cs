/*
 * Get-only record of one cluster broadcast row: a sequence number, the node that produced it, a
 * message name and its serialized argument. ClusterBroadcastSamplerTask reads arrays of these from
 * IClusterBroadcastDataSource, skips rows from its own node and replays the rest locally.
 */
namespace Caltavex.Backend.Server.Cluster
{
	/// <summary>
	/// Contains all details required to broadcast a message
	/// </summary>
	public class ClusterBroadcast
	{
		#region Private members
		private ulong _sequenceID;
		private string _sourceNode;
		private string _message;
		private byte[] _argument;
		#endregion

		#region Constructor and public members
		/// <summary>
		/// Constructs the message
		/// </summary>
		/// <param name="sequenceID">Message ID</param>
		/// <param name="sourceNode">Node where the message was generated</param>
		/// <param name="message">Messge name</param>
		/// <param name="argument">Serialized arguemnt</param>
		public ClusterBroadcast(ulong sequenceID, string sourceNode, string message, byte[] argument)
		{
			_sequenceID = sequenceID;
			_sourceNode = sourceNode;
			_message = message;
			// The array is stored by reference and Argument returns that same array, so changes a
			// caller makes to it show through this object.
			_argument = argument;
		}

		/// <summary>
		/// Message ID
		/// </summary>
		public ulong SequenceID { get { return _sequenceID; } }

		/// <summary>
		/// Node where the message was generated
		/// </summary>
		public string SourceNode { get { return _sourceNode; } }

		/// <summary>
		/// Message name
		/// </summary>
		public string Message { get { return _message; } }

		/// <summary>
		/// Serialized message argument
		/// </summary>
		public byte[] Argument { get { return _argument; } }
		#endregion
	}
}
