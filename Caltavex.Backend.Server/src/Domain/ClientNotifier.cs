/*
 * Distributes one notification to a list of hosts as parallel tasks, each task running every
 * configured host visitor against its host. BeginNotificationDistribution sets a running flag
 * under a lock, queues one task per host and starts the task handler. Complete or Abort stop it,
 * and a state-change handler also clears the flag when the handler finishes on its own. Only one
 * distribution may run at a time, and progress is read straight from the task handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Management;
using System.Text;
using Caltavex.Utils;
using Caltavex.Utils.Tasks;
using Caltavex.Utils.Trace;
using Caltavex.Common.Domain;

namespace Caltavex.Backend.Server.Domain
{	
	public class ClientNotifier : MarshalByRefObject, IClientNotification
	{
		#region Members
		/// <summary>
		/// Thread limit passed to the task handler.
		/// </summary>
		private const int MAX_SIMULTANEOUSLY_THREADS = 10;

		/// <summary>
		/// Created on the first Begin call and reused afterwards, so its host-count argument
		/// reflects only the first list.
		/// </summary>
		private TasksHandler _taskHandler;
		private IList _hosts;
		private bool _working;
		private Tracer _tracer;
		/// <summary>
		/// Message the visitors receive; it may differ from the requested one, see
		/// BeginNotificationDistribution.
		/// </summary>
		private ClientNotifications _message;
        private IList<IHostVisitorCreator> hostVisitorCreators_;

		#endregion

		public ClientNotifier(Tracer tracer, IList<IHostVisitorCreator> hostVisitorCreators)
		{
			// At least one visitor creator is required, since each task runs all of them.
			ArgumentGuard.NotNullOrEmpty(hostVisitorCreators, "hostVisitorCreators");

			_tracer = tracer;
			hostVisitorCreators_ = hostVisitorCreators;
		}

		#region IClientNotification Members

		public void BeginNotificationDistribution(ClientNotifications message, IList hosts)
		{
			_tracer.Info(">> BeginNotificationDistribution. message:{0}", message.ToString());
			// Checking and setting _working in one locked step keeps two concurrent calls from
			// both starting.
			lock(this)
			{
				if(!_working)
				{
					_working = true;
				}
				else
				{
					_tracer.Error("Notification distribution is already running");
					throw new InvalidOperationException("Notification distribution is already running");
				}
			}

			_hosts = hosts;

		    ClientNotifications message2 = message;
            // UpdateGPO requests are sent to hosts as SetPolicyServer, while task names still show
            // the requested message.
            if (message2 == ClientNotifications.UpdateGPO)
		    {
		        _message = ClientNotifications.SetPolicyServer;
		    }
		    else
		    {
		        _message =  message;
		    }

		    //For the async operations
			if(_taskHandler == null)
			{
                TasksHandler.TaskHandler taskHandler =  new TasksHandler.TaskHandler(_OnTask);
                _taskHandler = new TasksHandler(taskHandler, true, MAX_SIMULTANEOUSLY_THREADS, hosts.Count, 0.8f);
				_taskHandler.OnStateChange += new TasksHandlerStateChangeHandler(_taskHandler_OnStateChange);
			}
			
			foreach(IHost host in _hosts)
			{
				// Each host becomes one task keyed by its host name, with the host itself as the
				// task data that _OnTask reads.
				_taskHandler.AddTask(host.HostName, message.ToString(), host);
			}
			_taskHandler.Start();
			_tracer.Info("<< BeginNotificationDistribution");
		}

		public void CompleteNotificationDistribution()
		{
			lock(this)
			{
				if(_working)
				{
					_tracer.Info("Stoping notification");
					_taskHandler.Stop(true);
					_tracer.Info("Notification stopped");
					_working = false;
				}
			}
		}

		public void AbortNotificationDistribution()
		{
			lock(this)
			{
				if(_working)
				{
					_tracer.Info("Aborting notification");
					// Unlike Complete, queued tasks are cleared before the handler is stopped.
					_taskHandler.ClearAllTasks();
					_taskHandler.Stop(false);
					_tracer.Info("Notification Aborted");
					_working = false;
				}
			}
		}

		public IList GetHostDistributionList()
		{
			lock(this)
			{
				if(!_working)
				{
					_tracer.Error("Notifier was not initiated");
					throw new InvalidOperationException("Notifier was not initiated");
				}
			}
			// Returned after leaving the lock; this is the list reference passed to the last Begin
			// call.
			return _hosts;
		}

		public IProgressSampler GetProgress()
		{
			// Null until the first Begin call creates the handler.
			return _taskHandler;
		}

		public bool IsDistributingNotification()
		{
			return _working;
		}

		#endregion

        /// <summary>
        /// Every visitor creator runs, even after one fails. The task fails if any visit fails, and
        /// the visitors' non-empty errors are joined with commas. Example: errors A and B build 'A,
        /// B, ', and trimming two characters leaves 'A, B'.
        /// </summary>
        private void _OnTask(int id, ITask task, object taskInfo, out bool succeeded, out string description, out string details)
        {
            succeeded = true;
            description = _message.ToString();
            details = string.Empty;

            IHost host = taskInfo as IHost;
		    StringBuilder errors = new StringBuilder();
		    IHostVisitor visitor;
            foreach (IHostVisitorCreator creator in hostVisitorCreators_)
            {
                visitor = creator.Create(_message);
                if (!host.Visit(visitor))
                {
                    succeeded = false;
                    if (!String.IsNullOrEmpty(visitor.Error))
                    {
                        errors.AppendFormat("{0}, ", visitor.Error);
                    }
                }
            }
            if (errors.Length > 0)
            {
                errors.Length -= 2;
            }

            details = errors.ToString();
        }

		private void _taskHandler_OnStateChange(object taskHandler, TasksHandlerStateChangedEventArgs eventArgs)
		{
			lock(this)
			{
				_tracer.Info("Status changed- old status:{0}. new status:{1}", eventArgs.OldState, eventArgs.NewState);
				if(eventArgs.NewState == TasksHandlerStatus.Done || eventArgs.NewState == TasksHandlerStatus.Stopped || eventArgs.NewState == TasksHandlerStatus.Aborted)
				{
					// _working is also reset when the handler is done, stops or aborts by itself, so
					// IsDistributingNotification turns false and the next distribution can begin
					// without a Complete call.
					_working = false;
				}
			}
		}
	}
}
