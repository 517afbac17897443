/*
 * Forwards client sequence-number, update, information and uninstall calls to the injected data
 * source and adds an uninstall event on top. Subscribers are notified only after the data source
 * has unserved the client, and Dispose passes on to the data source.
 */
using System;
using Caltavex.Common.Domain;
using Caltavex.Utils;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;

namespace Caltavex.Backend.Server.Domain
{
	/// <summary>
	/// this class is able to get last sequence number and client details for given Client.
	/// In addition it raises an event when a Client is uninstalled.
	/// </summary>
	public class ClientManager : IClientManager, IDisposable
	{
		#region members
		/// <summary>
		/// Backing delegate for ClientUninstalled; the add and remove accessors change it under a
		/// lock on this instance.
		/// </summary>
		private ClientUninstalled _clientUninstalled;

        private Tracer tracer_;

        private IDomainManagerDataSource dataSource_;
		#endregion

		public ClientManager(Tracer tracer, IDomainManagerDataSource dataSource)
		{
			tracer_ = tracer;
			dataSource_ = dataSource;
		}


        #region IClientManager Members

        public event ClientUninstalled ClientUninstalled
        {
            add
            {
                lock (this)
                {
                    _clientUninstalled += value;
                }
            }
            remove
            {
                lock (this)
                {
                    _clientUninstalled -= value;
                }
            }
        }

        public uint GetAndSetLastSequenceNumber(string clientId, uint sequenceNumber, uint expectedSequenceNumber)
		{            
            return dataSource_.GetAndSetLastSequenceNumber(clientId, sequenceNumber, expectedSequenceNumber);
		}

        public void UpdateClient(ClientInformation client)
        {
            dataSource_.UpdateClient(client);
        }

        public object GetClientInformation(string columnName, string clientId)
        {
            return dataSource_.GetClientInformation(columnName, clientId);
        }

		public void UninstallClient(string clientId) 
		{
            dataSource_.UnserveClient(clientId);
            // The data source is called first, so if UnserveClient throws, no subscriber is
            // notified.
            if (_clientUninstalled != null)
			{
                _clientUninstalled.Invoke(clientId);
			}	
		}

		#endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the data source passed to the constructor, which this manager therefore owns.
        /// </summary>
        public void Dispose()
        {
            dataSource_.Dispose();
        }

        #endregion
    }
}
