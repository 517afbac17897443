/*
 * Receives event batches through Process, queues those of the generic type on a background task
 * handler, and on that handler's thread localizes each event and sends it, with each configured
 * event action, to one composite dispatcher. Init must run before Process: it reads key names from
 * XML attributes, looks up the action list, localizer, names and impersonator in the config
 * dictionary, starts the task handler, and builds the event log, email, SNMP, executable and
 * syslog dispatchers into that composite. The action list is locked only long enough to copy it
 * for each event, and a failing action is traced without stopping the others.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Common.Events;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Tasks;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Events.Actions
{
	public class ServerAlertActionDispatcher : IListProcessor
	{
		/// <summary>
		/// Comes from the config dictionary and is also the lock object; dispatch code copies it
		/// under that lock instead of iterating it directly.
		/// </summary>
		private IList eventActions_;
		private IEventActionDispatcher eventActionDispatcher_;
		private EventLocalizer eventLocalizer_;
		private TasksHandler tasksHandler_;
		private string productName_;
		private string companyName_;

		private readonly Tracer tracer_ = TracerFactory.GetTracer( typeof( ServerAlertActionDispatcher ) );

		public void DispatchTestAction( EventAction eventAction )
		{
			// Goes straight to the composite dispatcher with event id 0, bypassing the task queue,
			// so it runs on the caller's thread.
			eventActionDispatcher_.Test( eventAction, 0 );
		} //DispatchTestAction

		public bool Process( IList events, object info )
		{
			//ignore empties
			if( events.Count == 0 )
			{
				// Every path returns true; an empty batch simply queues nothing.
				return true;
			}

			// A direct cast, so an info object that is not an EventProcessingContext throws
			// InvalidCastException.
			EventProcessingContext eventProcessingContext = (EventProcessingContext) info;

			//ignore non generic event actions
			if( eventProcessingContext.Type != Event.Types.Generic )
			{
				return true;
			}

			// The batch list reference is stored in the task info as is; the handler later passes
			// it to the DispatchEventActions_ overload that takes a task.
			tasksHandler_.AddTask( eventProcessingContext.Type.ToString(), null, new DispatchTaskInfo( eventProcessingContext.Source, events ) );

			return true;
		} //Process

		public void Init( XmlElement initElement, IDictionary<string, object> config )
		{
			// These attributes hold key names into config, not the values themselves.
			string eventActionsKey = XmlUtils.GetAttributeValue( initElement, InitAttributes.EventActionsKey, true );
			string eventLocalizerKey = XmlUtils.GetAttributeValue( initElement, InitAttributes.EventLocalizerKey, true );
			string companyNameKey = XmlUtils.GetAttributeValue( initElement, InitAttributes.CompanyNameKey, true );
			string productNameKey = XmlUtils.GetAttributeValue( initElement, InitAttributes.ProductNameKey, true );
			string impersonatorKey = XmlUtils.GetAttributeValue( initElement, InitAttributes.ImpersonatorKey, true );

			eventActions_ = (IList) config[ eventActionsKey ];
			eventLocalizer_ = (EventLocalizer) config[ eventLocalizerKey ];
			companyName_ = ( string )config[ companyNameKey ];
			productName_ = ( string )config[ productNameKey ];
			WindowsUserImpersonator impersonator = (WindowsUserImpersonator) config[ impersonatorKey ];

			//
			//tasks
			//
			tasksHandler_ = new TasksHandler( DispatchEventActions_, true, 10, 1000, 0.9f );
			tasksHandler_.Start( false );

			//create actual dispatchers
			//event log
			string eventLogName = XmlUtils.GetAttributeValue( initElement, InitAttributes.EventLogName, true );
			// bool.Parse accepts only "true" or "false", ignoring case, and throws FormatException
			// otherwise.
			bool eventLogShowMultiLineMessages = bool.Parse( XmlUtils.GetAttributeValue( initElement, InitAttributes.EventLogShowMultiLineMessages, true ) );
			EventEventLogDispatcher eventEventLogDispatcher = new EventEventLogDispatcher( impersonator, eventLocalizer_, eventLogName, companyName_, eventLogShowMultiLineMessages );

			//email
			int emailSendTimeout = int.Parse( XmlUtils.GetAttributeValue( initElement, InitAttributes.EmailSendTimeout, true ) );
			EventEmailDispatcher eventEmailDispatcher = new EventEmailDispatcher( impersonator, eventLocalizer_, emailSendTimeout );

			//snmp
			string snmpMessageOid = XmlUtils.GetAttributeValue( initElement, InitAttributes.SnmpMessageOid, true );
			string snmpEnterpriseOid = XmlUtils.GetAttributeValue( initElement, InitAttributes.SnmpEnterpriseOid, true );
			EventSnmpTrapDispatcher snmpDispatcher = new EventSnmpTrapDispatcher( eventLocalizer_, snmpEnterpriseOid, snmpMessageOid );

			//exe actions
			EventExeDispatcher exeDispatcher = new EventExeDispatcher( impersonator, eventLocalizer_ );
			
			//set product names
			eventEventLogDispatcher.ProductName = eventEmailDispatcher.ProductName = snmpDispatcher.ProductName = exeDispatcher.ProductName = productName_;

			//syslog
			EventSyslogDispatcher.Facility syslogFacility = (EventSyslogDispatcher.Facility) int.Parse( XmlUtils.GetAttributeValue( initElement, InitAttributes.SyslogFacility, true ) );
			EventSyslogDispatcher.Level syslogLevel = (EventSyslogDispatcher.Level) int.Parse( XmlUtils.GetAttributeValue( initElement, InitAttributes.SyslogLevel, true ) );
			EventSyslogDispatcher syslogDispatcher = new EventSyslogDispatcher( eventLocalizer_, syslogFacility, syslogLevel );

			//now include dispatchers that operate on the same thread
			CompositeEventActionDispatcher compositeDispatcher = new CompositeEventActionDispatcher();
			compositeDispatcher.AddDispatcher( eventEventLogDispatcher );
			compositeDispatcher.AddDispatcher( eventEmailDispatcher );
			compositeDispatcher.AddDispatcher( snmpDispatcher );
			compositeDispatcher.AddDispatcher( exeDispatcher );
			compositeDispatcher.AddDispatcher( syslogDispatcher );
			eventActionDispatcher_ = compositeDispatcher;
		} //Init

		/// <summary>
		/// Reports success every time, because failures are caught and traced per action in the
		/// other overload.
		/// </summary>
		private void DispatchEventActions_( int id, ITask task, object taskInfo, out bool succeed, out string description, out string details )
		{
			//no eventual status and no details
			description = null;
			succeed = true;
			details = string.Empty;

			DispatchTaskInfo dti = (DispatchTaskInfo) taskInfo;
			IList events = dti.Events;

			//iterate over events (localizing, and for each event - create a snapshot of the event actions (to release the lock on the list
			//asap) and process event actions
			foreach( Event ev in events )
			{
				// The localized copy carries the formatted text and date, while the original event
				// is still passed on for its id.
				Event localizedEvent = eventLocalizer_.Localize( ev );
				localizedEvent = eventLocalizer_.FormatDateTime( localizedEvent );
			
				IList eventActions;
				// The copy lets dispatching run without holding the lock; an action added by
				// another thread mid-batch is only seen from the next event on.
				lock( eventActions = eventActions_ )
				{
					eventActions = new ArrayList( eventActions_ );
				}
				DispatchEventActions_( eventActions, dti.EventSource, ev, localizedEvent );
			}
		} //DispatchEventActions_

		private void DispatchEventActions_( IEnumerable eventActions, EventSource eventSource, Event ev, Event localizedEvent )
		{
			foreach( EventAction eventAction in eventActions )
			{
				try
				{
					//dispatch id - always use the generic event id
					ushort dispatchedEventId = EventUtils.GetDispatchedEventId( ev.Id );

					//dispatch the event
					eventActionDispatcher_.Dispatch( eventAction, dispatchedEventId, localizedEvent, ev, eventSource );
				}
				catch( Exception e )
				{
					// With three actions where the second throws, the first and third are still
					// dispatched and only a warning is traced.
					tracer_.Warning( e, "Failed to dispatch server event action '{0}' for a '{1}' event", eventAction.Name, ev.Id );
				}
			}
		} //DispatchEventActions_

		/// <summary>
		/// Carries a batch and its source through the task queue; both fields are readonly.
		/// </summary>
		private class DispatchTaskInfo
		{
			public readonly EventSource EventSource;
			public readonly IList Events;

			public DispatchTaskInfo( EventSource eventSource, IList events )
			{
				EventSource = eventSource;
				Events = events;
			}
		} //DispatchTaskInfo

		/// <summary>
		/// Attribute names read from the init element; the first five name config keys, the rest
		/// hold dispatcher settings.
		/// </summary>
		private static class InitAttributes
		{
			public const string EventActionsKey = "eventActionsKey";
			public const string EventLocalizerKey = "eventLocalizerKey";
			public const string ProductNameKey = "productNameKey";
			public const string CompanyNameKey = "companyNameKey";
			public const string ImpersonatorKey = "impersonatorKey";
			public const string EventLogName = "eventLogName";
			public const string EventLogShowMultiLineMessages = "eventLogShowMultiLineMessages";
			public const string EmailSendTimeout = "emailSendTimeout";
			public const string SnmpMessageOid = "snmpMessageOid";
			public const string SnmpEnterpriseOid = "snmpEnterpriseOid";
			public const string SyslogFacility = "syslogFacility";
			public const string SyslogLevel = "syslogLevel";
		} //InitAttributes
	} //ServerAlertActionDispatcher
} //Caltavex.Backend.Server.Events.Actions
