using System.Collections.Generic;

using Caltavex.Common.Device;

namespace Caltavex.Backend.Server.Device
{
    /// <summary>
    /// Interface to the secure devices data source
    /// </summary>
    public interface ISecureDeviceDataSource
    {
        /// <summary>
        /// Get devices by list of their paths
        /// </summary>
        /// <param name="dnPks">the DN PKs of the devices</param>
        /// <returns>the objects</returns>
        List<SecureDevice> GetDevicesByPaths(uint[] dnPks);

                /// <summary>
        /// Returns the user's devices
        /// </summary>
        /// <param name="userName">the user name</param>
        /// <returns>all user devices</returns>
        List<SecureDevice> GetDevicesByUser (string userName);

        /// <summary>
        /// Updates an existing secure device, or create a new one (for remote devices) if doesn't exist
        /// </summary>
        /// <param name="device">the device to update.</param>
        /// <returns>the updated device info</returns>
        SecureDevice UpdateDevice(SecureDevice device);
    }
}
