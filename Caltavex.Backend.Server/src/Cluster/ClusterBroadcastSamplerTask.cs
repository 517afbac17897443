/*
 * Replays onto this process's message broadcaster the broadcasts that other cluster nodes wrote to
 * the shared broadcast table. Init resolves the tracer, the data sources, the broadcaster and this
 * node's name from the config dictionary. It seeds sequenceId_ with the table's current maximum,
 * so rows already present at startup are never replayed. Each Execute fetches the rows after
 * sequenceId_, deserializes and rebroadcasts the ones from other nodes, then stores the highest ID
 * reached before any send failure in sequenceId_ and, through UpdateLastBroadcastID, against this
 * node.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;
using System.Runtime.Serialization.Formatters.Binary;

using Caltavex.Utils.Trace;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Scheduler;

namespace Caltavex.Backend.Server.Cluster
{
	/// <summary>
	/// Broadcasts (over each node) unhandled messages coming from other nodes of the cluster.
	/// </summary>
	public class ClusterBroadcastSamplerTask : IScheduledTask
	{
		#region Constants and Const members
		private const TraceLevels DEFAULT_TRACE_LEVEL = TraceLevels.PopupMessage;
		/// <summary>
		/// The prefix of the default friendly name
		/// </summary>
		public const string ClusterBroadcastSamplerTaskNamePrefix = "ClusterBroadcastSamplerTask";

		/// <summary>
		/// The source name the sampler's messages are broadcast under in this process, so the
		/// local service knows them as come from the other nodes.
		/// </summary>
		public static readonly string InstanceID = string.Format("{0}[{1}]", ClusterBroadcastSamplerTaskNamePrefix,
			System.Diagnostics.Process.GetCurrentProcess().Id);
		#endregion

		#region Helper members

		// Helper enum to convert a string to an element of type InitAttributes 
		private enum ClusterBroadcastTaskInitAttributes
		{
			/// <summary>
			/// Each member's name, via ToString(), is the literal XML attribute name read in Init,
			/// so renaming a member changes the attribute the configuration must supply.
			/// </summary>
			clusterBroadcastTracer,
			clusterBroadcastDataSource,
			serverName,
			clientBroadcaster,
			clusterNodesDataSource,
			traceLevel
		}
		#endregion

		#region Private members
		private TraceLevels traceLevel_;
		private Tracer tracer_;
		private IClusterBroadcastDataSource dataSource_;
		private IClusterNodeDataSource nodesDataSource_;
		private IMessageBroadcaster messageBroadcaster_;
		private string serverNode_;
		private ulong sequenceId_;
		#endregion

		#region IScheduledTask Members
		/// <summary>
		/// Initializes the task from XML
		/// </summary>
		public void Init(System.String friendlyName,	System.Xml.XmlElement initElement, System.Collections.IDictionary config)
		{
			try
			{
				string clusterBroadcastTracerName;
				string clusterBroadcastDataSourceName;
				string serverNameName;
				string clientBroadcasterName;
				string nodesDataSourceName;
				string traceLevelName;

				// Retrieve init parameters
				clusterBroadcastTracerName = XmlUtils.GetAttributeValue(initElement,
					ClusterBroadcastTaskInitAttributes.clusterBroadcastTracer.ToString(), true);
				clusterBroadcastDataSourceName = XmlUtils.GetAttributeValue(initElement,
					ClusterBroadcastTaskInitAttributes.clusterBroadcastDataSource.ToString(), true);
				serverNameName = XmlUtils.GetAttributeValue(initElement,
					ClusterBroadcastTaskInitAttributes.serverName.ToString(), true);
				clientBroadcasterName = XmlUtils.GetAttributeValue(initElement,
					ClusterBroadcastTaskInitAttributes.clientBroadcaster.ToString(), true);
				nodesDataSourceName = XmlUtils.GetAttributeValue(initElement,
					ClusterBroadcastTaskInitAttributes.clusterNodesDataSource.ToString(), true);

				traceLevelName = XmlUtils.GetAttributeValue(initElement,
					ClusterBroadcastTaskInitAttributes.traceLevel.ToString(), false);
				// A missing or empty traceLevel falls back to PopupMessage; any other text must
				// match a TraceLevels name or Enum.Parse throws and Init fails.
				if ((traceLevelName == null) || (traceLevelName.Length == 0))
				{
					traceLevelName = DEFAULT_TRACE_LEVEL.ToString();
				}
				traceLevel_ = (TraceLevels)System.Enum.Parse(typeof(TraceLevels), traceLevelName);

				// Resolve references among them
				tracer_ = (Tracer)config[clusterBroadcastTracerName];
				dataSource_ = (IClusterBroadcastDataSource)config[clusterBroadcastDataSourceName];
				nodesDataSource_ = (IClusterNodeDataSource)config[nodesDataSourceName];
				messageBroadcaster_ = (IMessageBroadcaster)config[clientBroadcasterName];
				serverNode_ = (string)config[serverNameName];

				sequenceId_ = dataSource_.GetMaxBroadcastID();
			}
			catch (Exception exc)
			{
				// tracer_ is still null when the failure happens before it is assigned, so those
				// errors are rethrown without being traced.
				if (tracer_ != null)
					tracer_.Error(exc, exc.Message);
				throw;
			}
		}

		/// <summary>
		/// Executes the task
		/// </summary>
		public void Execute(System.Boolean scheduled,
			System.Object oldState,
			out System.Object newState)
		{
			ulong newSequenceId = 0;
			bool allBroadcasted = true;
			newState = oldState;
			
			try
			{
				ClusterBroadcast[] broadcasts = dataSource_.GetUnsentBroadcasts(sequenceId_);

				foreach (ClusterBroadcast broadcast in broadcasts)
				{
					if (serverNode_ != broadcast.SourceNode) // don't broadcast my own messages
					{
						Object message = null;
						bool readable = true;
						try
						{
							message = GetObjectFromByteArray_(broadcast.Argument);
						}
						catch (Exception exc)
						{
							// An unreadable argument is traced and skipped without clearing
							// allBroadcasted, so its ID still advances and the row is not tried
							// again.
							readable = false;
							tracer_.Error(exc, "ClusterBroadcastSamplerTask - Failed reading argument of message '" + 
								broadcast.Message + "'");
						}
						if (readable)
						{
							bool ret = messageBroadcaster_.BroadcastMessage(broadcast.Message, message);
							// Once any send fails, allBroadcasted stays false for the rest of the
							// batch and newSequenceId stops moving; later rows are still sent but
							// are fetched again next run. Example: rows 5, 6, 7 with 6 failing
							// leave newSequenceId at 5, so 6 and 7 come back.
							allBroadcasted &= ret;
							if (!ret)
							{
								tracer_.Warning("ClusterBroadcastSamplerTask - Failed sending message '{0}'", 
									broadcast.Message);
							}
						}
					}
					// Rows from this node advance the ID too, because this check sits outside the
					// source-node test.
					if (allBroadcasted)
						if (newSequenceId < broadcast.SequenceID)
							newSequenceId = broadcast.SequenceID;
				}
				// Zero means nothing advanced (an empty batch, or the first row failed), so
				// neither the stored node position nor sequenceId_ changes.
				if (newSequenceId != 0)
				{
					nodesDataSource_.UpdateLastBroadcastID(serverNode_, newSequenceId);
					sequenceId_ = newSequenceId;
				}
			}
			catch(Exception exc)
			{
				// Exceptions are traced and swallowed so the scheduler keeps running; sequenceId_
				// only moves after UpdateLastBroadcastID returns, so a failed batch is fetched
				// again.
				this.tracer_.Error(exc, "Error during execution of ClusterBroadcastSamplerTask");
			}
		}

		//Receives a byte array and returns its corresponding object.
		private static object GetObjectFromByteArray_(byte[] serObject)
		{
			// An empty argument stands for a null message object; a null array throws here and the
			// caller treats the row as unreadable.
			if (serObject.Length == 0)
				return null;
			
			MemoryStream serStream = new MemoryStream(serObject);

			BinaryFormatter binFormatter = new BinaryFormatter();
			return binFormatter.Deserialize(serStream);		
		}
		#endregion
	}
}
