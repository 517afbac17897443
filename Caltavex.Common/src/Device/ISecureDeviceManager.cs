using System;
using System.Collections.Generic;

namespace Caltavex.Common.Device
{
    /// <summary>
    /// The server's service of secure devices.
    /// </summary>
    public interface ISecureDeviceManager : IDisposable
    {
        /// <summary>Returns the devices of the users under the directory objects <paramref name="dnPks"/>.</summary>
        List<SecureDevice> GetDevicesByPaths(uint[] dnPks);

        /// <summary>Returns the devices of the user <paramref name="userName"/>.</summary>
        List<SecureDevice> GetDevicesByUser(string userName);

        /// <summary>Stores a change of a device and returns the device as stored.</summary>
        SecureDevice UpdateDevice(SecureDevice device);
    }
}
