/*
 * Keeps one background discovery scan in step with the discovery policy found in the policy
 * repository, and keeps the scan status and policy details in a data repository so they survive
 * restarts. ProcessPolicies, which the constructor also runs, compares the current policy's id and
 * rescan revision with the stored values. A new or changed policy restarts the scan. A missing
 * policy stops the scan and clears the stored details. An unchanged policy resumes a scan whose
 * stored status is still Scanning. The scan runs on a low-priority background thread, and
 * ProcessPolicies, ProcessWMICommand, Dispose and the thread's completion step all change state
 * under policyProcessingLock_; events go out when a scan starts, stops or completes.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Caltavex.Backend.Agent.Controller.AgentMain;
using Caltavex.Backend.Agent.Controller.Incident;
using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Backend.Agent.Controller.Policy.Connectors;

using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.DataInspector;
using Caltavex.Common.Events;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

using Caltavex.Utils;
using Caltavex.Utils.Trace;
using Caltavex.Common;

namespace Caltavex.Backend.Agent.Controller.Connector.Discoverer
{


	public partial class DiscoveryConnector :  IPolicyConnector
	{
		#region components

		IReadOnlyPolicyDataSource					repository_;
		/// <summary>
		/// Key/value store addressed by DataRepositoryKeys names; it holds STATUS, the policy
		/// name/id/revision, the rescan revision, the log limit and the scan percentage.
		/// </summary>
		IDataRepository								dataStorage_;
		Tracer										tracer_;
		IInspectionPlugin							inspectionPlugin_;
		EventDispatcher					            eventDispatcher_;
			
		#endregion

		#region fields
		
		/// <summary>
		/// Makes policy processing, rescan commands, disposal and the scan thread's final status
		/// write run one at a time, so the stored STATUS and the thread fields change from one path
		/// at a time.
		/// </summary>
		private object												policyProcessingLock_ = new object();
		private Thread												runThread_;
		/// <summary>
		/// True from StartScanThread_ until StopScanThread_ or the scan thread's finally block
		/// clears it; StartScanThread_ refuses to start while it is set.
		/// </summary>
		private bool												isRunning_;

		/// <summary>
		/// Stored by member name and read back with Enum.Parse, so renaming a member makes an
		/// already stored STATUS unparsable.
		/// </summary>
		private enum ScanState { NoPolicy, Scanning, Complete };

		private bool												disposed_ = false;
		
		#endregion
		#region c'tor
		
		public DiscoveryConnector(Tracer tracer, IReadOnlyPolicyDataSource repository, IDataRepository dataStorage, EventDispatcher dispatcher, IInspectionPlugin inspectionPlugin) 
		{
			tracer_ = tracer.Clone(GetType().Name);
			repository_ = repository;
			dataStorage_ = dataStorage;
			eventDispatcher_ = dispatcher;
			inspectionPlugin_ = inspectionPlugin;

			// Running here lets a stored Scanning state resume at startup; ProcessPolicies catches
			// and logs errors, so they do not escape the constructor.
			ProcessPolicies();
		}
		
		#endregion
		#region public methods

		/// <summary>
		/// Returns false when processing threw (for example on duplicate policies or a malformed
		/// stored value) and true otherwise; the lock keeps it from interleaving with
		/// ProcessWMICommand or Dispose.
		/// </summary>
		public bool ProcessPolicies()
		{
			lock (policyProcessingLock_)
			{
				try
				{
					ProcessPolicies_();
				}
				catch (Exception ex)
				{
					tracer_.Error(ex);
					return false;
				}
			}

			return true;
			
		}


		private DlpPolicy GetPolicy_()
		{
			// No match returns null and means "no policy"; more than one throws, which
			// ProcessPolicies turns into false.
			IList<DlpPolicy> policies = repository_.GetPolicies(StorageType.LocalMachine, "$$$discovery");
			if (policies.Count == 0)
			{
				return null;
			}
			if (policies.Count > 1)
			{
				throw new Exception("More than one Discovery policy applied");
			}

			return policies[0];
		}

		private void ProcessPolicies_()
		{
			tracer_.Info("ProcessPolicies started");

			DlpPolicy policy = GetPolicy_();
			// Read before any change, so StopScan_ can tell from the stored status whether a
			// thread was meant to be running.
			ScanState scanState = GetScanState_();

			if (policy == null)
			{
				// no policy
				tracer_.Info("no discovery policy");
				StopScan_(scanState);

				// Clears the details only on the first call after a policy disappears; storing
				// NoPolicy makes later calls skip this.
				if (ScanState.NoPolicy != scanState)
				{
					DeleteScanDetails_();
					StoreScanState_(ScanState.NoPolicy);
				}
			}
			else
			{
				// policy present
				DiscoveryPolicySettings settings = GetSettings_(policy);
				String storedPolicyId = dataStorage_.GetData(DataRepositoryKeys.POLICY_ID.ToString(), false);
				string storedRescanRevision = dataStorage_.GetData(DataRepositoryKeys.RESCAN_REVISION.ToString(), false);
				
				// A scan restarts if either stored value is missing, the id differs, or the rescan
				// revision differs; a change in Revision alone does not restart it. Example:
				// stored id matches, stored rescan "3", settings give 4, so a new scan starts. A
				// non-numeric stored revision makes uint.Parse throw.
				bool isNewPolicy = (storedPolicyId == null || policy.Id.ToString() != storedPolicyId || storedRescanRevision == null || settings.RescanRevision != uint.Parse(storedRescanRevision));
				if (isNewPolicy)
				{
					StartScan_(scanState, policy);
				}
				else
				{
					// policy is stored, make sure crawler is running if required
					if (!isRunning_ && scanState == ScanState.Scanning)
					{
						tracer_.Info("resuming scan");
						StartScanThread_();
					}
				}
			}

			
			tracer_.Info("ProcessPolicies complete");
		}


		private void StartScan_(ScanState scanState, DlpPolicy policy)
		{
			// Stopping before the new details are stored makes the DISCOVERY_STOPPED event carry
			// the old policy, because SendLog_ reads the details from storage.
			StopScan_(scanState);

			tracer_.Info("starting new scan");

			// A null policy comes from the rescan command; the stored details are kept and the
			// started event reports them.
			if (policy != null)
			{
				StoreScanDetails_(policy);
			}
			SendLog_(Event.Ids.DISCOVERY_STARTED);

			ResetScanProgress_();

			StartScanThread_();
		}

		private void StopScan_(ScanState scanState)
		{
			if (scanState == ScanState.Scanning)
			{
				StopScanThread_();
				SendLog_(Event.Ids.DISCOVERY_STOPPED);
			}
		}
		
		private void StartScanThread_()
		{
			if (isRunning_)
			{
				throw new Exception("Attempt to run scan while a previous scan is still running");
			}
			runThread_ = new Thread(new ThreadStart(ScanThreadFunc_));
			runThread_.Name = "DiscoveryCrawlerRunThread";
			runThread_.IsBackground = true;
			// Lowest managed priority; ScanThreadFunc_ also tries to lower the scheduler priority.
			runThread_.Priority = ThreadPriority.Lowest;
			runThread_.Start();

			// Scanning is stored only after the thread starts, so a failed start leaves the
			// previous status.
			StoreScanState_(ScanState.Scanning);
			isRunning_ = true;
		}


		private void StopScanThread_()
		{
			if (isRunning_)
			{
				tracer_.Info("Stopping current scan");
				// Abort raises ThreadAbortException inside ScanThreadFunc_, which catches it; Join
				// waits until the thread has exited before the fields reset.
				runThread_.Abort();
				runThread_.Join();
				runThread_ = null;

				isRunning_ = false;
			}
		}
		

		private void ScanThreadFunc_()
		{
			try
			{
				// A failure here is only logged; the scan still runs.
				SchedulerUtils.SetCurrentThreadPriority(SchedulerPriority.PRIO_UNKNOWN, SchedulerIOPriority.SCHED_IOPRIO_UNKNOWN);
			}
			catch(Exception ex)
			{
				tracer_.Warning(ex,"Could not set discoverer thread to low priority. Scan will continue with default priority.");
			}

			try
			{
				FileDiscoveryManager manager = new FileDiscoveryManager(tracer_, inspectionPlugin_);
				manager.Scan();
				// Taken so that the completion event and the Complete status do not interleave
				// with a concurrent ProcessPolicies or rescan.
				lock (policyProcessingLock_)
				{
					SendLog_(Event.Ids.DISCOVERY_COMPLETE);
					StoreScanState_(ScanState.Complete);
				}
			}
			catch (ThreadAbortException)
			{
				// An aborted scan writes no status; the code that stopped it decides the next
				// state.
				tracer_.Info("Scan stopped, exiting scan thread");
			}
			catch (Exception ex)
			{
				tracer_.Error(ex);
			}
			finally
			{
				// Cleared on every exit path, so a later StartScanThread_ is not refused.
				isRunning_ = false;
			}
		}

		/// <summary>
		/// Stores the name, id, revision, rescan revision and log limit of the discovery policy
		/// so that the scan can be tracked across agent restarts.
		/// </summary>
		/// <param name="policy"></param>
		private void StoreScanDetails_(DlpPolicy policy)
		{

			DiscoveryPolicySettings policySettings = GetSettings_(policy);

			dataStorage_.StoreData(DataRepositoryKeys.POLICY_NAME.ToString(), policy.Name, true);
			dataStorage_.StoreData(DataRepositoryKeys.POLICY_ID.ToString(), policy.Id.ToString(), true);
			dataStorage_.StoreData(DataRepositoryKeys.POLICY_REVISION.ToString(), policy.Revision.ToString(), true);
			dataStorage_.StoreData(DataRepositoryKeys.RESCAN_REVISION.ToString(), policySettings.RescanRevision.ToString(), true);
			
			// -1 is stored as the log limit when logs are not limited.
			if(policySettings.IsToLimitLogs)
                dataStorage_.StoreData(DataRepositoryKeys.LOG_LIMIT.ToString(), policySettings.LogLimit.ToString(), true);
            else
                dataStorage_.StoreData(DataRepositoryKeys.LOG_LIMIT.ToString(), (-1).ToString(), true);
		}



		private void DeleteScanDetails_()
		{
			dataStorage_.DeleteData(DataRepositoryKeys.POLICY_NAME.ToString());
			dataStorage_.DeleteData(DataRepositoryKeys.POLICY_ID.ToString());
			dataStorage_.DeleteData(DataRepositoryKeys.POLICY_REVISION.ToString());
			dataStorage_.DeleteData(DataRepositoryKeys.RESCAN_REVISION.ToString());
			dataStorage_.DeleteData(DataRepositoryKeys.LOG_LIMIT.ToString());
			// SCAN_PERCENTAGE is removed too, although StoreScanDetails_ does not write it;
			// ResetScanProgress_ does.
			dataStorage_.DeleteData(DataRepositoryKeys.SCAN_PERCENTAGE.ToString());
		}


		private ScanState GetScanState_()
		{
			String data = dataStorage_.GetData(DataRepositoryKeys.STATUS.ToString(), false);
			// A missing STATUS counts as NoPolicy.
			ScanState scanState = data == null ? ScanState.NoPolicy : (ScanState)Enum.Parse(typeof(ScanState), data);
			tracer_.Info("got scanState: " + scanState);
			return scanState;
		}

		private void StoreScanState_(ScanState scanState)
		{
			dataStorage_.StoreData(DataRepositoryKeys.STATUS.ToString(), scanState.ToString(), true);
		}

		private void ResetScanProgress_()
		{
			AgentUtils.SetCurrentDiscoveryFileScanned(String.Empty);
			dataStorage_.StoreData(DataRepositoryKeys.SCAN_PERCENTAGE.ToString(), 0.ToString(), true);
		}




		private void SendLog_(Event.Ids id)
		{
			Event discoveryLogEvent = new Event(id, Event.Scopes.POLICIES);

			discoveryLogEvent[Event.Attributes.PolicyName] = dataStorage_.GetData(DataRepositoryKeys.POLICY_NAME.ToString(), false);
			discoveryLogEvent[Event.Attributes.PolicyId] = dataStorage_.GetData(DataRepositoryKeys.POLICY_ID.ToString(), false);
			discoveryLogEvent[Event.Attributes.PolicyRevision] = dataStorage_.GetData(DataRepositoryKeys.POLICY_REVISION.ToString(), false);
			// Details carries the stored rescan revision; any missing value is read as whatever
			// GetData returns for an absent key.
			discoveryLogEvent[Event.Attributes.Details] = dataStorage_.GetData(DataRepositoryKeys.RESCAN_REVISION.ToString(), false);

			eventDispatcher_.Dispatch(discoveryLogEvent);
		}


		private void SendTamperingEvent_(Event.SubIds subId, String details)
		{
			// Builds an AGENT_TAMPERING event whose code is the sub-id name and dispatches it.
			Event tamperingEvent = new Event(Event.Ids.AGENT_TAMPERING, Event.Scopes.TAMPERING);
			tamperingEvent[Event.Attributes.TamperingCode] = subId.ToString();
			tamperingEvent[Event.Attributes.Details] = details;

			eventDispatcher_.Dispatch(tamperingEvent);
		}




		#endregion


		/// <summary>
		/// Implements the Dispose method for the Inherits interface.
		/// </summary>
		public void Dispose()
		{
			// Call the function to the Dispose
			Dispose(true);
			// tell to GC not to call finializer of this class
			// because we have already cleenup our resurces
			GC.SuppressFinalize(this);
		}
		
		/// <summary>
		/// Stops a running scan thread.
		/// </summary>
		/// <param name="disposing">T if we are disposing explicitly, F if disposing via the GC</param>
		private void Dispose(bool disposing)
		{
			// if disposing means that our function was call and not system's GC function
			// Prevent two disposes
			if (!this.disposed_)
			{
				// Only an explicit Dispose stops the scan thread; disposed_ is set either way, so
				// a second call does nothing.
				if (disposing == true)
				{
					lock(policyProcessingLock_)
					{
						StopScanThread_();
				}
				}
			}			
			disposed_ = true;		
		}


		public void ProcessWMICommand(int command)
		{
			// The raw integer is cast to the enum; any value other than the rescan command is
			// ignored.
			ClientConstants.ServerControlCommands cmd = (ClientConstants.ServerControlCommands)command;
			switch (cmd)
			{
				case ClientConstants.ServerControlCommands.SERVER_CONTROL_CMD_START_RESCAN_DISCOVERER_POLICY:
				{
					lock(policyProcessingLock_)
					{
						ScanState scanState = GetScanState_();
						// A rescan is honoured only after a policy was applied (Scanning or
						// Complete); a running scan is stopped first, and the null policy keeps
						// the stored details.
						if (scanState != ScanState.NoPolicy)
						{
							StartScan_(scanState, null);
						}
					}
				}
					break;
				default:
					break;
			}
		}


	} // class
    

}// ns
