/*
 * Runs policy and definition updates on a worker thread and reports the outcome through
 * UpdateCompleted or UpdateFailed. BeginUpdatePolicy registers a new session in the shared session
 * pool and starts the thread. The thread builds a web-service provider and a registry provider and
 * hands them to UpdateRunner. UpdateRunner asks the providers in order; the first one that doesn't
 * decline has its results committed to the policy data source, unless a newer machine-level
 * request changed the pool's snapshot or signature since the run began. The session then leaves
 * the pool and the matching event fires on the worker thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;
using Caltavex.Utils.DataTunnel;
using Caltavex.Backend.Agent.Controller.Policy.Repository.PolicyUpdaterProviders;

using Caltavex.Backend.Agent.Controller.SecurityLayer;
using Caltavex.Common;

namespace Caltavex.Backend.Agent.Controller.Policy.Repository
{
	/// <summary>
	/// The PolicyUpdater is a centralized party for trying to update the policy as well as definitions, coming from multiple sources.
	/// It is also the originator of events belonging to this policy update session. All other classes and listeners register to this
	/// instance's events.
	/// </summary>
	public class PolicyUpdater : IPolicyUpdater, IDisposable
	{
        private IConfiguration config_;
        private IDataRepository dataRepository_;
        private global::PolicyWebServiceClient wsClient_;

        private IReadWritePolicyDataSource policyDataSource_;
        private DataTunnelClientManager clientManager_;


		public static readonly string LastPolicyUpdateStoreKey = "LastPolicyUpdateStoreKey";

		public PolicyUpdater(Tracer tracer, IConfiguration config, IDataRepository dataRepository, 
					DataTunnelClientManager clientManager, IReadWritePolicyDataSource policyDataSource)
		{
			tracer_ = tracer;
            config_ = config;
            dataRepository_ = dataRepository;
            clientManager_ = clientManager;
			policyDataSource_ = policyDataSource;

			ISecurityLayer securityLayer = SecurityLayerFactory.GetInstance();
			// The policy server key is opened once per updater, and its handle is shared by both
			// providers of every session.
			policyEncryptionKeyHandle_ = securityLayer.OpenKey(EncryptionKeyIndexes.PolicyServerSymmetricKey,ClientConstants.SSLEncryptionAlgorithms.Rijndael);
			sessionPool_ = PolicyUpdaterSessionPool.GetInstance();
		}

		public PolicyUpdaterSessionContext BeginUpdatePolicy(string userName, string userSID, string userAuthToken)
		{
            // The web service client is created on first use and reused across sessions; after
            // Dispose it is created again on the next call.
            if (null == wsClient_)
            {
                tracer_.Info("Initializing PolicyWebServiceClient");
                wsClient_ = new global::PolicyWebServiceClient();
            }

            PolicyUpdaterSessionContext sessionContext = new PolicyUpdaterSessionContext(userName, userSID, userAuthToken);

            //clear any previous sessions
            sessionPool_.ClearSessions();
            sessionPool_.AddSession(sessionContext.SessionId, sessionContext);

            // The work runs on a new thread, so this method returns the context at once; both
            // events are raised on that thread, not on the caller's.
            Thread updatePolicyThread = new Thread(UpdatePolicies_);
            updatePolicyThread.Name = "UpdatePoliciesThread";

            updatePolicyThread.Start(sessionContext);

			return sessionContext;
		}

		public void Abort(PolicyUpdaterSessionContext sessionContext)
		{
            // Only marks the session; the worker thread is not interrupted, and Run consults the
            // pool's ShouldAbort only after a provider has fetched data.
            sessionContext.SessionState = PolicyUpdaterSessionContext.SessionStates.Aborted;
		}

		public event PolicyUpdaterCompletedOperationEventHandler UpdateCompleted;
		public event PolicyUpdaterFailedOperationEventHandler UpdateFailed;

		public void Dispose()
		{
			if (null != wsClient_)
			{
				wsClient_.Dispose();
			}
			wsClient_ = null;
        }

        private void UpdatePolicies_(Object sessionObj)
        {
            PolicyUpdaterSessionContext sessionContext = sessionObj as PolicyUpdaterSessionContext;

            // Order matters: the web service is asked first, and the registry only if the web
            // service declines.
            IList<IPolicyUpdateProvider> providers = new List<IPolicyUpdateProvider>();

            providers.Add(new WSPolicyUpdateProvider(tracer_, config_, wsClient_, sessionContext, dataRepository_, clientManager_, 
                policyDataSource_, policyEncryptionKeyHandle_));
            providers.Add(new RegistryPolicyUpdateProvider(tracer_, config_, dataRepository_, sessionContext,
                policyDataSource_, policyEncryptionKeyHandle_));

            UpdateRunner runner = new UpdateRunner(tracer_, config_, providers, sessionContext, policyDataSource_);

            ICollection<string> updatedBodies = runner.Run();
            // The session leaves the pool before either event fires, whatever the outcome.
            sessionPool_.RemoveSession(sessionContext.SessionId);
            // A null result means failure; an empty collection still counts as completion.
            if (null != updatedBodies)
            {
                _FireUpdateCompleted(sessionContext, updatedBodies);
            }
            else
            {
                _FireUpdateFailed();
            }
        }

		private void _FireUpdateCompleted(PolicyUpdaterSessionContext sessionContext, ICollection<string> updatedBodies)
		{
			// Copying the delegate first keeps a handler that is removed on another thread,
			// between the null check and the call, from causing a NullReferenceException.
			PolicyUpdaterCompletedOperationEventHandler handler = UpdateCompleted;
			if (null != handler) 
			{
				tracer_.Info("Calling UpdateCompleted");
				handler(sessionContext, updatedBodies);
			}
		}

		private void _FireUpdateFailed()
		{
			PolicyUpdaterFailedOperationEventHandler handler = UpdateFailed;
			if (null != handler) 
			{
				handler();	
			}
		}

		/// <summary>
		/// Captures the machine and user snapshot number and signature when it is built, before any
		/// provider runs, so Run can later tell whether a newer request changed them.
		/// </summary>
		private class UpdateRunner
		{
			public UpdateRunner(Tracer tracer, IConfiguration config,IList<IPolicyUpdateProvider> providers,PolicyUpdaterSessionContext sessionContext, IReadWritePolicyDataSource policyDataSource)
			{
				tracer_ = tracer;
				config_ = config;
				providers_ = providers;
				sessionContext_ = sessionContext;
				sessionPool_ = PolicyUpdaterSessionPool.GetInstance();
				policyDataSource_ = policyDataSource;
				// All snapshot and signature lookups are keyed by the ComputerName configuration
				// value.
				computerName_ = Convert.ToString(config_["ComputerName"]);
				machineSignature_ = sessionPool_.GetSignature(computerName_, null, null);
				machineSnapshot_ = sessionPool_.GetSnapshot(computerName_, null, null);
				userSignature_ = sessionPool_.GetSignature(computerName_, sessionContext_.UserSID, sessionContext_.UserName);
				userSnapshot_ = sessionPool_.GetSnapshot(computerName_, sessionContext_.UserSID, sessionContext_.UserName);
			}

			/// <summary>
			/// Example: if the web service returns DenialAtSource, the registry is tried; if the
			/// registry returns data, the checks and the commit run and its updated bodies are
			/// returned. If the web service returns Fail, or any step throws, null is returned at
			/// once and the registry is not tried. If every provider declines, the result is null.
			/// </summary>
			public ICollection<string> Run()
			{          
				foreach (IPolicyUpdateProvider provider in providers_)
				{
					ProviderReturnValues result = ProviderReturnValues.DenialAtSource;
					try
					{
						result = provider.GetPoliciesAndDefinitions();
						if (ProviderReturnValues.Fail == result)
						{
							return null;
						}
						else if (ProviderReturnValues.DenialAtSource == result)
						{
							continue;
						}

						ICollection<string> updatedBodies = null;
						// The precedence check, the abort check and the commit sit inside one lock
						// on the pool's SyncObject, so code that takes the same lock can't change
						// the pool between the checks and the commit.
						lock (sessionPool_.SyncObject)
						{
							//Check sessions and abort conditions
							if (CheckSessionWasPreceded(provider))
							{
								return null;
							}
							else if (sessionPool_.ShouldAbort(sessionContext_.SessionId))
							{
								tracer_.Info("Policy update session was aborted after definitions were fetched and before committing all.");
								return null;
							}

							//Commit all
							updatedBodies = policyDataSource_.CommitPoliciesAndDefinitions(provider, sessionContext_.UserSID);
							PostProcess_(provider);
						}

						// Completed is set only after a commit; failed or aborted runs leave the
						// state as it was.
						sessionContext_.SessionState = PolicyUpdaterSessionContext.SessionStates.Completed;
						return updatedBodies;
					}
					catch (Exception e)
					{
						tracer_.Error(e);
						return null;
					}
				}
				return null;
			}
				
			private void PostProcess_(IPolicyUpdateProvider provider)
			{
				provider.PostProcess();
				UpdatePublishConfig_(provider);
			}
			
			/// <summary>
			/// Configuration is changed under its modification lock. PublishedServerConfiguration
			/// is overwritten only when the provider has one, while PolicyDistributionProvider
			/// always records the provider's class name.
			/// </summary>
			private void UpdatePublishConfig_(IPolicyUpdateProvider provider)
			{
				config_.AcquireModificationLock();
				if (null != provider.PublishConfig) 
				{
					config_["PublishedServerConfiguration"] = Caltavex.Utils.Config.ConfigurationUtils.WriteToString(provider.PublishConfig);	
				}
				config_["PolicyDistributionProvider"] = provider.GetType().Name;
				config_.ReleaseModificationLock();
			}

			/// <summary>
			/// A user-level mismatch is only traced and does not change the result; only a
			/// machine-level mismatch returns true, which makes Run return null without committing.
			/// </summary>
			public bool CheckSessionWasPreceded(IPolicyUpdateProvider provider)
			{
				byte[] snapshotedSignature = userSignature_;
				int snapshot = userSnapshot_;
				if (provider.UserPoliciesRecieved && !CheckRequestMostRecent_(sessionContext_.UserSID, sessionContext_.UserName,
				                                                               snapshotedSignature, snapshot))
				{
					tracer_.Warning("Another call for user {0} policy update preceded the current one. Ignoring update results and continuing with machine policies.", sessionContext_.UserName);
				}
				snapshotedSignature = machineSignature_;
				snapshot = machineSnapshot_;
				if(!CheckRequestMostRecent_(null, null, snapshotedSignature, snapshot))
				{
					tracer_.Warning("Another call for machine policy update preceded the current one. Aborting.");
					return true;
				}
				
				return false;
			}

            /// <summary>
            /// A null SID and name select the machine-level entry. Returns true only when both the
            /// snapshot number and the signature bytes still equal the pool's current values; for
            /// example, a run that captured snapshot 3 gets false once the pool reports 4.
            /// </summary>
            private bool CheckRequestMostRecent_(string userSID, string userName, byte[] currentSignature, int currentSnapshot)
			{
                bool isOfSameSnapshot = currentSnapshot == sessionPool_.GetSnapshot(computerName_, userSID, userName);
                return (isOfSameSnapshot && Caltavex.Utils.Collections.ListUtils.Equals(currentSignature, sessionPool_.GetSignature(computerName_, userSID, userName)));

			}

			private Tracer tracer_;
			private IConfiguration config_;

			private PolicyUpdaterSessionContext sessionContext_;
			private PolicyUpdaterSessionPool sessionPool_;
			private string computerName_;
			private byte[] machineSignature_;
			private int machineSnapshot_;
			private byte[] userSignature_;
			private int userSnapshot_;

			private IList<IPolicyUpdateProvider> providers_;

			private IReadWritePolicyDataSource policyDataSource_;

		}

		private Tracer tracer_;

		private int policyEncryptionKeyHandle_;
		private PolicyUpdaterSessionPool sessionPool_;


	}
}
