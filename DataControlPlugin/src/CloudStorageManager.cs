/*
 * Watches for events that may change which cloud storage clients are present. On a background
 * thread it rebuilds a CloudStorageInfo from five per-client managers and stores it in the service
 * configuration. The constructor wires manager Changed events, user profile arrival, the first run
 * of a matching installed application and policy updates to one AutoResetEvent, so a burst of
 * triggers folds into one pending update. StartMonitoring creates the worker thread and
 * StopMonitoring joins it; the worker skips its work while policyEnabled_, which only policy
 * updates set, is false. After storing the result, the worker asks the policy updater to force an
 * update.
 */
using System.Collections.Generic;
using System.Threading;

using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Config;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Users;

namespace Caltavex
{
	public class CloudStorageManager
	{		
		/// <summary>
		/// This event would occur in the following scenarios:
		/// * User profile has been changed/added
		/// * A relevant application is installed.
		/// * A relevant policy (one covering a user in the machine?)
		/// </summary>
		private readonly AutoResetEvent updateRequired_ = new AutoResetEvent( false );
		/// <summary>
		/// Signalled by StopMonitoring. It is the first handle in the worker's wait array, and
		/// WaitAny reports the lowest signalled index, so a stop wins when both events are set.
		/// </summary>
		private readonly AutoResetEvent stopMonitoring_	= new AutoResetEvent( false );

		/// <summary>
		/// Starts false, so no update runs until a policy update reports that the Cloud channel
		/// needs monitoring. The policy handler writes it and the worker reads it.
		/// </summary>
		private bool policyEnabled_ = false;
		private Thread updateThread_;
		private readonly List<BaseCSManager> managers_;
		private readonly IConfiguration serviceConfig_;

		private static readonly Tracer TRACER = TracerFactory.GetTracer(typeof(CloudStorageManager));

		#region Constructor/Destructor

		/// <summary>
		/// All three event sources are fetched through DIUtils during construction, so they must be
		/// resolvable at that point.
		/// </summary>
		public CloudStorageManager(IConfiguration serviceConfig)
		{
			serviceConfig_ = serviceConfig;

			// Create managers
			managers_ = new List<BaseCSManager>
				            {
				            	new DropboxCSManager(),
								new GoogleDriveCSManager(),
								new SkyDriveCSManager(),
					            new Box3CSManager(),
								new Box4CSManager()
				            };

			foreach (BaseCSManager manager in managers_)
			{
				// Trigger for the manager
				manager.Changed += ( c, e ) => updateRequired_.Set();
			}
			
			// Register to various event sources...

			// PolicyUpdated events - fired when new policy arrives.
			IReadOnlyPolicyRepository policyRepository = DIUtils.GetComponent<IReadOnlyPolicyRepository>();
			policyRepository.PolicyUpdated += OnPolicyUpdated_;

			// UserProfile events - fired when a new user profile is detected
			IUserProfileListener userListener = DIUtils.GetComponent<IUserProfileListener>();
			userListener.UserProfileReady += c => updateRequired_.Set();

			// Application install event - fired when application is installed
			IApplicationResolver appsResolver = DIUtils.GetComponent<IApplicationResolver>();
			appsResolver.FirstExecutionOfApplication += OnResolverFirstApplicationExecution_;

		}

		#endregion

		#region Public Methods

		/// <summary>
		/// A second call while a thread exists returns without effect. Any leftover stop signal is
		/// cleared before the new thread starts.
		/// </summary>
		public void StartMonitoring()
		{
			// all set ?
			if ( updateThread_ != null )
			{
				return;
			}

			stopMonitoring_.Reset();
			updateThread_ = new Thread( UpdateThreadProc_ );
			// A background thread does not keep the process alive if StopMonitoring is never
			// called.
			updateThread_.IsBackground = true;
			updateThread_.Name = "Cloud Storage Monitor";


			updateThread_.Start();
		}

		/// <summary>
		/// Blocks until the worker leaves its loop, which can take as long as a running update or
		/// the 30-second retry sleep. Managers are stopped only after the thread has exited, so
		/// none is stopped in the middle of Update.
		/// </summary>
		public void StopMonitoring()
		{
			if ( updateThread_ == null )
			{
				return;
			}

			stopMonitoring_.Set();
			updateThread_.Join();
			updateThread_ = null;

			managers_.ForEach( mon => mon.Stop() );

		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Compares the installed product's name against each manager's MSIName as a
		/// case-insensitive prefix. An install that matches no manager is ignored without tracing.
		/// </summary>
		private void OnResolverFirstApplicationExecution_( Product properties )
		{
			// is that an application we are watching for ?
			var any = false;
			foreach ( BaseCSManager manager in managers_ )
			{
				if ( properties.Name.StartsWith(manager.MSIName, System.StringComparison.InvariantCultureIgnoreCase) )
				{
					any = true;
					break;
				}
			}

			if ( !any )
				return;

			TRACER.Info( "Application '{0}' has been installed to '{1}'", properties.Name, properties.InstallLocation );
			updateRequired_.Set();
		}

		/// <summary>
		/// Reads the inspection data for the configured UserName (null when that item is absent)
		/// and tests the Cloud channel. Only a change from false to true signals an update. Staying
		/// enabled signals nothing, and a change to false just makes the worker skip later updates.
		/// </summary>
		private void OnPolicyUpdated_( object sender, PolicyRequestHandler.PolicyUpdatedEventArgs e )
		{
			string userName = serviceConfig_.HasItem("UserName") ? serviceConfig_["UserName"] as string : null;

			IInspectionDataSource inspDataSource = DIUtils.GetComponent<IInspectionDataSource>();
			ProcessedInspectionData inspectionData = inspDataSource.GetInspectionData( userName, "$$$inspector" );
			bool dropboxMonitored = inspectionData.ChannelRequiresMonitoring( Channels.Cloud );

			// was policy changed to be enabled again ?
			if ( dropboxMonitored && !policyEnabled_ )
			{
				TRACER.Info( "Cloud storage policy has been re-enabled - trigger update." );
				policyEnabled_ = true;
				updateRequired_.Set();
			}

			policyEnabled_ = dropboxMonitored;
		}

		#endregion

		#region Private Methods

		private void UpdateThreadProc_()
		{
		    // Index 0 is the stop event and index 1 is the update event; the results of WaitAny
		    // below depend on this order.
		    WaitHandle[] events = {stopMonitoring_, updateRequired_};

			while (true)
			{
			    try
			    {
			        int triggeredEvent = WaitHandle.WaitAny(events);
			        if (triggeredEvent == 0)
			        {
			            break;
			        }

			        if (!policyEnabled_)
			        {
			            TRACER.Info("Cloud storage policy is disabled - skipping update.");
			            continue;
			        }

			        TRACER.Info("Updating cloud storage information");
			        // start with an empty package.
			        var info = new CloudStorageInfo();
			        List<UserProfile> profiles = UserUtils.GetUserProfiles();

			        foreach (BaseCSManager manager in managers_)
			            manager.Update(info, profiles);

			        // test if a new update event arrived in the meantime - GUI may be blocking, etc.
			        int pendingEvent = WaitHandle.WaitAny(events, 0);
			        // WaitAny with a zero timeout returns WaitHandle.WaitTimeout, 258, when
			        // nothing is signalled. Any other result means WaitAny has just consumed that
			        // auto-reset event, so it is set again. A stop then ends the loop at the next
			        // wait, and an update reruns the whole collection, discarding this result.
			        if (pendingEvent != 258)
			        {
			            TRACER.Warning("Another update is already pending - aborting current update");
			            ((AutoResetEvent) events[pendingEvent]).Set();
			            continue;
			        }

			        TRACER.Info("Updating service config with cloud storage information");

			        // The lock covers only the assignment, which replaces the whole previous
			        // CloudStorageInfo object.
			        serviceConfig_.AcquireModificationLock();
			        serviceConfig_["CloudStorageInformation"] = info;
			        serviceConfig_.ReleaseModificationLock();

			        IUnmanagedPolicyUpdater policyUpdater = DIUtils.GetComponent<IUnmanagedPolicyUpdater>();
			        // A missing updater only causes a warning; the information remains stored in
			        // configuration.
			        if (policyUpdater == null)
			        {
			            TRACER.Warning("Unable to push information via policy update!");
			        }
			        else
			        {
			            policyUpdater.ForceUpdate();
			        }
			    }
			    catch (ThreadAbortException ex)
			    {
			        // An abort ends the loop instead of retrying.
			        TRACER.Error(ex, "Cloud storage info update thread aborting!");
			        break;
			    }
			    catch (System.Exception ex)
			    {
			    	// Any other failure sets updateRequired_ again so the update is retried after
			    	// the 30000 ms sleep. A stop requested during the sleep is seen only after the
			    	// sleep ends.
			    	TRACER.Error(ex, "Error while updating cloud storage info, retry in 30s.");
			    	updateRequired_.Set();
					Thread.Sleep(30000);
			    }
			}
		}

		#endregion
	}
}
