/*
 * Holds one configuration and event reader, both checked for null at construction, and builds a
 * new EventReaderClient from them on each CreateEventReaderClient call, so every client gets its
 * own page cache and cursor while sharing the reader.
 */
using System;
using Caltavex.Common.Events;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Config;

namespace Caltavex.Backend.Console.Events
{
	public class EventReaderClientFactory:IEventReaderClientFactory
	{
		#region C'TOR + Vars
		public EventReaderClientFactory(IConfiguration config,IEventReader reader)
		{
			if (config==null)
				throw new SOperationAbortedException(Errors.InvalidArgument);
			
			if (reader==null)
				throw new SOperationAbortedException(Errors.InvalidArgument);

			_config=config;
			_reader=reader;
		}
		#endregion

		#region IEventReaderClientFactory Members
		public IEventReaderClient CreateEventReaderClient()
		{			
			return new EventReaderClient(_config,_reader);
		}

		public IEventReader EventReader
		{
			get
			{
				return _reader;
			}
		}
		#endregion

		#region Vars
		private IConfiguration _config;
		private IEventReader _reader;
		#endregion 
	}
}
