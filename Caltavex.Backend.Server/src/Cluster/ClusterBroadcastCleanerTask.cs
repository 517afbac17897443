/*
 * Runs as a scheduled job that deletes used cluster broadcast messages. Init resolves a tracer and
 * two data sources from the shared config dictionary, using keys read from attributes of the init
 * element. Execute then asks the node data source for the minimum broadcast ID and has the
 * broadcast data source delete used messages against that ID. Init must run before Execute, since
 * Execute uses those fields without checks.
 */
using System;
using System.Collections.Generic;

using Caltavex.Utils.Scheduler;
using Caltavex.Common.Cluster;
using Caltavex.Utils.Xml;
using System.Xml;

namespace Caltavex.Backend.Server.Cluster
{	
	/// <summary>
	/// A scheduled task built as a class in order to support predicted state.
	/// </summary>
	public class ClusterBroadcastCleanerTask : IInitializableScheduledTask
	{
		/// <summary>
		/// Init uses the member names, through ToString, as the XML attribute names; the numeric
		/// values are never used.
		/// </summary>
		enum ClusterBroadcastTaskInitAttributes
		{
			clusterBroadcastTracer = 0,		// IScheduledTask
			clusterBroadcastDataSource = 1,
			clusterNodesDataSource = 2
		};

		private Utils.Trace.Tracer tracer_;
		private IClusterBroadcastDataSource dataSource_;
		private IClusterNodeDataSource nodesDataSource_;
		private string name_; 

		#region IScheduledTask Members
		public string Name
		{
			get { return name_; }
		}

		public void Init(string friendlyName, XmlElement initElement, IDictionary<string, object> config)
		{
			try
			{
				// Each attribute value is a key into config; a missing key or an object of the
				// wrong type throws and aborts Init.
				string tracerAttr       = XmlUtils.GetAttributeValue(initElement, ClusterBroadcastTaskInitAttributes.clusterBroadcastTracer.ToString(), true);
				string nodesDataSource  = XmlUtils.GetAttributeValue(initElement, ClusterBroadcastTaskInitAttributes.clusterBroadcastDataSource.ToString(), true);
				string blobsDataSource  = XmlUtils.GetAttributeValue(initElement, ClusterBroadcastTaskInitAttributes.clusterNodesDataSource.ToString(), true);

				tracer_         = (Utils.Trace.Tracer)                 config[tracerAttr];
				dataSource_     = (IClusterBroadcastDataSource)        config[nodesDataSource];
				nodesDataSource_= (IClusterNodeDataSource)         config[blobsDataSource];
				name_           = friendlyName;
			}
			catch (Exception error)
			{				
				// tracer_ is still null if the failure happened before it was assigned, and then
				// the error is rethrown without being traced.
				if (tracer_ != null)
				{
					tracer_.Error(error, error.Message);
				}
				throw;
			}
		}
		#endregion

		#region IScheduler Members
		/// <summary>
		/// Main execution method for ClusterBroadcastCleanerTask
		/// </summary>
		/// <param name="scheduled">Started by scheduler (true) or manually (false)</param>
		/// <param name="oldState">The state provided by the previous execution.</param>
		/// <param name="newState">The state to be used by the next execution</param>
		public void Execute(bool scheduled, object oldState, out object newState)
		{
			// State is passed through unchanged, because the task keeps none of its own.
			newState = oldState;

			try
			{
				DateTime start = DateTime.Now;

				try
				{
					UInt64 minimumNodeEventId = nodesDataSource_.GetMinimumBroadcastID();
					int recordsDeleted = dataSource_.DeleteUsedMessages(minimumNodeEventId);

					tracer_.Info("ClusterBroadcastCleanerTask - Deleted {0} messages from db", recordsDeleted.ToString());
				}
				finally
				{
					// This is logged in finally, so the elapsed time is reported even when the
					// deletion fails.
					tracer_.Info("ClusterBroadcastCleanerTask completed after {0}", (DateTime.Now - start).ToString());
				}
			}
			catch (Exception error)
			{
				// Errors are traced and swallowed, so the scheduler never sees a failed run.
				tracer_.Error(error, "Error during execution of ClusterBroadcastCleanerTask");
			}
		}
		#endregion
	}
}
