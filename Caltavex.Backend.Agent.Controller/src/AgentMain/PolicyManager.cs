using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using Caltavex.Backend.Agent.Controller.AgentMain.Plugins;
using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Backend.Agent.Controller.Policy.Connectors;
using Caltavex.Backend.Agent.Controller.Policy.Repository;
using Caltavex.Common.DataInspector;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.AgentMain
{
	/// <summary>
	/// Keeps the logged-in user's policies current: a timer triggers updates, a user change aborts
	/// running updates and reapplies the policies, and connectors are called after each completed
	/// update.
	/// </summary>
	public class PolicyManager
	{
		public const string ClusterIdentifierKey = "clusterIdentifier";
		/// <summary>
		/// Configured check intervals are clamped into the range from this minimum to MAX_TIME_SPAN
		/// before the timer is armed.
		/// </summary>
		private static readonly TimeSpan MINIMUM_TIME_SPAN = TimeSpan.FromMinutes(5d);
		/// <summary>
		/// 42949672940000 ticks is 4294967294 milliseconds, about 49.7 days.
		/// </summary>
		private static readonly TimeSpan MAX_TIME_SPAN = new TimeSpan(42949672940000L);
		/// <summary>
		/// Guards sessions_ and the user switch, so an abort on user change cannot interleave with
		/// registering or removing a session.
		/// </summary>
		private readonly object lock_ = new object();
		private readonly ICollection<IPolicyConnector> connectors_;
		private readonly Tracer tracer_;
		private readonly DLPPolicyDataSourceDB policyDataSource_;
		private IPolicyUpdater policyUpdater_;
		private readonly IConfiguration config_;
		/// <summary>
		/// Update sessions that are still running, keyed by SessionId; used to abort them when the
		/// user changes.
		/// </summary>
		private readonly Dictionary<string, PolicyUpdaterSessionContext> sessions_;
		private readonly Timer timer_;

		/// <summary>
		/// A ctor
		/// </summary>
		/// <param name="policyDataSource">A data source for the Policies</param>
		/// <param name="config">The agent's configuration</param>
		/// <param name="tracer">A Tracer</param>
		public PolicyManager( DLPPolicyDataSourceDB policyDataSource, IConfiguration config, Tracer tracer )
		{
			this.tracer_ = tracer;

			this.policyDataSource_ = policyDataSource;

			this.config_ = config;

			this.connectors_ = new List<IPolicyConnector>();

			this.sessions_ = new Dictionary<string, PolicyUpdaterSessionContext>();
			// Created without a schedule; ApplyConfiguration_ arms it right after.
			this.timer_ = new Timer( new TimerCallback( this.timer_CallBack_ ) );
			this.ApplyConfiguration_();
			// The schedule is recomputed whenever the configuration changes, so a new interval
			// takes effect without a restart.
			this.config_.OnConfigurationChange += this.ApplyConfiguration_;
		}

		/// <summary>
		/// Initializes the online update mode
		/// </summary>
		/// <param name="updater">A PolicyUpdater that handles all the update details</param>
		public void InitOnlineMode( IPolicyUpdater updater )
		{
			this.policyUpdater_ = updater;
			// Until this is called, BeginUpdatePolicy only logs a warning and the timer ticks do
			// nothing.
			this.policyUpdater_.UpdateCompleted += this.UpdateCompleted_;
			this.policyUpdater_.UpdateFailed += this.FireUpdateFailedEvent_;
		}

		/// <summary>
		/// Events always notifies the Current policies (when zero updatedBodies, there are no new policies (but can be old ones))
		/// </summary>
		public event NewPoliciesArrivedHandler OnNewPoliciesArrived;
		public event PolicyAppliedHandler OnPolicyApplied;
		public event PolicyUpdateFailedHandler OnPolicyUpdateFailed;

		/// <summary>
		/// Starts an asyncronous operation to get the policies (the operation notifies progress through events)
		/// </summary>
		public void BeginUpdatePolicy()
		{
			this.tracer_.Info( "BeginUpdatePolicy called" );

			// No updater - exit
			if ( this.policyUpdater_ == null )
			{
				this.tracer_.Warning( "BeginUpdatePolicy did not perform any action because no Policy Updater was provided" );
				return;
			}

			lock ( this.lock_ )
			{
				// Starts the asynchronous update
				PolicyUpdaterSessionContext sessionContext = this.policyUpdater_.BeginUpdatePolicy( this.config_["UserName"] as string, this.config_["UserId"] as string, this.config_["UserToken"] as string );
				// Add throws if the updater returns a SessionId that is already registered.
				this.sessions_.Add( sessionContext.SessionId, sessionContext );
			}
		}

		public ICollection<IPolicyConnector> Connectors
		{
			get { return this.connectors_; }
		}

		public DateTime? LastPolicyUpdate
		{
			get
			{
				// A missing or unparsable value is logged as an error and gives null, not an
				// exception.
				string lastUpdate = this.policyDataSource_.GetData( PolicyUpdater.LastPolicyUpdateStoreKey, false );
				DateTime time;
				if ( !DateTime.TryParse( lastUpdate, out time ) )
				{
					this.tracer_.Error( "Error parsing last policy update time='{0}'", lastUpdate );
					return null;
				}
				return time;
			}
		}

		/// <summary>
		/// Updates the current user configuration in the policy data source.
		/// </summary>
		/// <param name="currentUserName">The current logged in user, is null or empty when there's no logged in user.</param>
		/// <param name="currentUserSid">The current logged in user's SID. Must not be null or empty if currentUserName isn't. 
		/// Can be null or empty if currentUserName is.
		/// </param>
		public void SetCurrentUser( string currentUserName, string currentUserSid )
		{
			this.tracer_.Info( "Applying user {0} with ID {1}", currentUserName, currentUserSid );

			// Performs first check to see if the user has changed with no lock - for performance reasons 
			bool userChanged;
			// The unlocked check can see stale values; the check under the lock below decides.
			this.CheckUserChange_( currentUserName, currentUserSid, out userChanged );
			if ( !userChanged )
			{
				return;
			}

			lock ( this.lock_ )
			{
				// Preforms a second check to see if the user has changed under lock - for protecting rare changes during the first time check
				this.CheckUserChange_( currentUserName, currentUserSid, out userChanged );
				if ( !userChanged )
				{
					return;
				}

				// The user has changed - abort any current update
				foreach ( PolicyUpdaterSessionContext context in this.sessions_.Values )
				{
					// Assumes InitOnlineMode has already set the updater whenever a session
					// exists; sessions are only added once it is set.
					this.policyUpdater_.Abort( context );
				}
				// Completion callbacks of aborted sessions then find nothing to remove, so Remove
				// does nothing.
				this.sessions_.Clear();

				// Apply the current user to the data source
				this.policyDataSource_.SetCurrentUser( currentUserSid, currentUserName );

				// Keep the user in the config
				this.config_.AcquireModificationLock();
				this.config_["UserName"] = currentUserName;
				this.config_["UserId"] = currentUserSid;
				this.config_.ReleaseModificationLock();
			}

			// The user has changed - apply the policies
			this.CallPolicyConnectors_();


			// Trigger a policy update
			if ( !string.IsNullOrEmpty( currentUserName ) )
			{
				this.BeginUpdatePolicy();
			}
		}

		/// <summary>
		/// Checks if the user details differ from the current configuration.
		/// </summary>
		/// <param name="currentUserName">User name of the user we want to check.</param>
		/// <param name="currentUserSid">User sid of the user we want to check.</param>
		/// <param name="userChanged">True if the user has changed, false otherwise</param>
		private void CheckUserChange_( string currentUserName, string currentUserSid, out bool userChanged )
		{
			userChanged = false;
			string userId = Convert.ToString( this.config_["UserId"] );
			// Both ID and name are compared with culture-sensitive, case-sensitive ordering; a
			// null and an empty value count as different.
			userChanged |= ( String.Compare( userId, currentUserSid ) != 0 );
			userId = Convert.ToString( this.config_["UserName"] );
			userChanged |= ( String.Compare( userId, currentUserName ) != 0 );

			if ( !userChanged )
			{
				this.tracer_.Info( "User details are the same - no action is taken." );
			}
		}

		/// <summary>
		/// Calls all attached policy connectors.
		/// </summary>
		/// <returns>
		/// true is all connectors succeeded, false if at least one failed.
		/// </returns>
		private bool CallPolicyConnectors_()
		{
			this.tracer_.Info( "Calling all IPolicyConnectors" );

			// Call all attached policy connectors.
			bool successOnConnectors = true;
			foreach ( IPolicyConnector connector in this.connectors_ )
			{
				// Every connector runs even after one fails; the result is false if any of them
				// failed.
				successOnConnectors &= connector.ProcessPolicies();
			}

			// If all connectors succeeded - fire success event. If at least one failed - fire failure event.
			if ( successOnConnectors )
			{
				this.FirePolicyAppliedEvent_();
			}
			else
			{
				this.FireUpdateFailedEvent_();
			}

			return successOnConnectors;
		}

		private void FirePolicyAppliedEvent_()
		{
			if ( this.OnPolicyApplied != null )
			{
				this.tracer_.Info( "Firing OnPolicyApplied event" );
				this.OnPolicyApplied();
			}
		}

		private void FireNewPoliciesArrivedEvent_( ICollection<string> updatedBodies )
		{
			if ( this.OnNewPoliciesArrived != null )
			{
				this.tracer_.Info( "Firing OnNewPoliciesArrived event" );
				this.OnNewPoliciesArrived( updatedBodies );
			}
		}

		private void FireUpdateFailedEvent_()
		{
			if ( this.OnPolicyUpdateFailed != null )
			{
				this.tracer_.Info( "Firing OnPolicyUpdateFailed event" );
				this.OnPolicyUpdateFailed();
			}
		}

		/// <summary>
		/// Called when a policy update has finished.
		/// Calls all attached policy connectors, but fires the OnNewPoliciesArrive event only if all connectors succeeded.
		/// </summary>
		private void UpdateCompleted_( PolicyUpdaterSessionContext sessionContext, ICollection<string> updatedBodies )
		{
			// The session is dropped before connectors run, so a user change during that work does
			// not abort a finished session.
			lock ( this.lock_ )
			{
				this.sessions_.Remove( sessionContext.SessionId );
			}

			// Call all attached policy connectors.
			if ( this.CallPolicyConnectors_() )
			{
				// Now notify on all new policies
				this.FireNewPoliciesArrivedEvent_( updatedBodies );
			}
		}

		private void timer_CallBack_( object obj )
		{
			this.tracer_.Info( "Beginning scheduled policy update" );
			this.BeginUpdatePolicy();
		}

		/// <summary>
		/// Applies configuration changes
		/// </summary>
		private void ApplyConfiguration_()
		{
			if ( this.config_.HasItem( SettingsPolicyProperties.PolicyProperties.CheckInterval.ToString() ) )
			{
				// The configured value is read as a tick count and must be stored as a long,
				// otherwise the cast throws.
				TimeSpan dueInterval = new TimeSpan( (long)this.config_[SettingsPolicyProperties.PolicyProperties.CheckInterval.ToString()] );

				// Check range is not beyond the allowed boundaries
				if ( TimeSpan.Compare( MINIMUM_TIME_SPAN, dueInterval ) > 0 )
				{
					dueInterval = MINIMUM_TIME_SPAN;
					this.tracer_.Warning( "Policy refresh interval {0} is too short - applying the minimal interval", dueInterval.ToString() );
				}
				else if ( TimeSpan.Compare( dueInterval, MAX_TIME_SPAN ) > 0 )
				{
					dueInterval = MAX_TIME_SPAN;
					this.tracer_.Warning( "Policy refresh interval {0} is too long - applying the maximal interval", dueInterval.ToString() );
				}

				// Due time and period are the same, so the first refresh comes one full interval
				// after the change.
				this.timer_.Change( dueInterval, dueInterval );
			}
			else
			{
				// With no interval configured, scheduled updates stop; explicit calls still work.
				this.timer_.Change( -1, -1 );
			}
		}
	}

}
