using System;
using System.Collections;
using System.Runtime.Remoting.Messaging;
using Caltavex.Common.Domain;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Tasks;

namespace Caltavex
{
    /// <summary>
    /// This class is a client-side proxy for the server class that implements the IClientNotification interface.
    /// It is used to localy override the .Net NAT limitation (i.e. the returned IP address cannot be directly
    /// got from HttpContext.Current.Request.UserHostAddress). 
    /// </summary>
    class ClientNotificationProxy : MarshalByRefObject, IClientNotification
    {
        private IClientNotification _clientNotification;
        private string _observedServerAddress;

        #region Constructors
            public ClientNotificationProxy(IClientNotification clientNotification, string observedServerAddress)
            {
            _clientNotification = clientNotification;
            _observedServerAddress = observedServerAddress;

            // Stores the caller's observed address in the call context so it goes along with
            // remoting calls from this thread.
            CallContext.SetData("observedIp", _observedServerAddress);
            }
        #endregion Constructors

        #region Public Methods

        public void AbortNotificationDistribution()
        {
            _clientNotification.AbortNotificationDistribution();
            return;
        }

        public bool IsDistributingNotification()
        {
            return _clientNotification.IsDistributingNotification();
        }

        public IList GetHostDistributionList()
        {
            return _clientNotification.GetHostDistributionList();
        }

        public void CompleteNotificationDistribution()
        {
            _clientNotification.CompleteNotificationDistribution();
        }

        public void BeginNotificationDistribution(ClientNotifications message, IList hosts)
        {
            _clientNotification.BeginNotificationDistribution(message, hosts);
        }

        /// <summary>
        /// This is the only method that has something special in it. Because every call to the server overrides
        /// the last IP of the server that was called, then every progress logically triggered by the client has to go through the
        /// servlet and override it. It means that we must replace the IP with the saved one before each call to the server.
        /// Before returning the object, we wrap it with a proxy to ensure that all calls are handled before - and not only the
        /// first one.
        /// </summary>
        public IProgressSampler GetProgress()
        {
            // The observed address is set again before each call, because every server call
            // overwrites it.
            CallContext.SetData("observedIp", _observedServerAddress);
            IProgressSampler progressSampler = _clientNotification.GetProgress();
            if (progressSampler == null)
            {
                return null;
            }
            // Wrapped so the sampler is again returned as a MarshalByRefObject from this side.
            return new ProgressSamplerProxy(progressSampler, _observedServerAddress);
        }

        #endregion Public Methods

        #region Private Classes
        class ProgressSamplerProxy : MarshalByRefObject, IProgressSampler
            {
                private IProgressSampler _progressSampler;
                private string _observedServerAddress;

                public ProgressSamplerProxy(IProgressSampler progressSampler)
                {
                    _progressSampler = progressSampler;
                }

                public ProgressSamplerProxy(IProgressSampler progressSampler, string observedServerAddress)
                    : this(progressSampler)
                {
                    _observedServerAddress = observedServerAddress;
                }

                private void SetObservedAddress()
                {
                    CallContext.SetData("observedIp", _observedServerAddress);
                }

                /// <summary>
                /// Subscribing to or unsubscribing from this event always throws.
                /// </summary>
                public event TasksHandlerStateChangeHandler OnStateChange
                {
                    add { throw new NotImplementedException("ProgressSamplerProxy does not support the OnStateChange event"); }
                    remove { throw new NotImplementedException("ProgressSamplerProxy does not support the OnStateChange event"); }
                }

            public void GetStatistics(out TimeSpan time, out int total, out int pending, out int handled, out int completed, out int succeeded, out int failed)
            {
                SetObservedAddress();
                _progressSampler.GetStatistics(out time, out total, out pending, out handled, out completed, out succeeded, out failed);
            }
            public TasksHandlerStatus HandlerState
            {
                get
                {
                    SetObservedAddress();
                    return _progressSampler.HandlerState;
                }
            }
            public System.Data.DataTable GetAllTaskAsTable()
            {
                SetObservedAddress();
                return _progressSampler.GetAllTaskAsTable();
            }
            public IList SampleHandled()
            {
                SetObservedAddress();
                return _progressSampler.SampleHandled();
            }
            public void ClearOldTasks()
            {
                SetObservedAddress();
                _progressSampler.ClearOldTasks();
            }
            public IList GetFailed()
            {
                SetObservedAddress();
                return _progressSampler.GetFailed();
            }
            public IList SamplePending()
            {
                SetObservedAddress();
                return _progressSampler.SamplePending();
            }
            public IList SampleSucceeded()
            {
                SetObservedAddress();
                return _progressSampler.SampleSucceeded();
            }
            public IList GetSucceeded()
            {
                SetObservedAddress();
                return _progressSampler.GetSucceeded();
            }
            public IList SampleFailed()
            {
                SetObservedAddress();
                return _progressSampler.SampleFailed();
            }


        }
        #endregion Private Classes
    }
}
