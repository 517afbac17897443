using System;
using System.Security.Cryptography;
using Caltavex.Common.Cluster;

namespace Caltavex.Common.Device
{
    /// <summary>
    /// An outside system managing secure devices that the server works with.
    /// </summary>
    public interface ISecureDeviceProvider
    {
        /// <summary>The id of the provider.</summary>
        Guid Id { get; }

        /// <summary>Introduces the management server and its events key to the provider.</summary>
        void Handshake(ManagementClusterNode server, RSAParameters eventsPublicKey);

        /// <summary>Passes a change of a device to the provider and returns its result.</summary>
        SecureDevice UpdateDevice(SecureDevice device);

        /// <summary>Ends the work with the provider.</summary>
        void Disconnect();
    }
}
