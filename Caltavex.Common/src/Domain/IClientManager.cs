using System;

namespace Caltavex.Common.Domain
{
    /// <summary>Keeps what the server knows of its clients up to date.</summary>
    public interface IClientManager : IDisposable
    {
        /// <summary>Raised after a client's agent was uninstalled.</summary>
        event ClientUninstalled ClientUninstalled;

        /// <summary>Stores the sequence number of a client's last event and returns the one stored before.</summary>
        uint GetAndSetLastSequenceNumber(string clientId, uint sequenceNumber, uint expectedSequenceNumber);

        /// <summary>Writes the information given of a client.</summary>
        void UpdateClient(ClientInformation client);

        /// <summary>One stored item (column) of a client.</summary>
        object GetClientInformation(string columnName, string clientId);

        /// <summary>Marks the client's agent as uninstalled.</summary>
        void UninstallClient(string clientId);
    }
}
