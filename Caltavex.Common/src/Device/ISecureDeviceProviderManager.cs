using System;
using Caltavex.Utils.Config;

namespace Caltavex.Common.Device
{
    /// <summary>
    /// Sets up the secure device provider the server works with.
    /// </summary>
    public interface ISecureDeviceProviderManager : IDisposable
    {
        /// <summary>Creates the provider of the configuration; returns false when it failed.</summary>
        bool CreateProvider(IConfiguration providerConfig);

        /// <summary>Returns the configuration of the current provider as text.</summary>
        string GetProviderConfigurationAsString();

        /// <summary>The id of the current provider.</summary>
        string ProviderUniqueId { get; }

        /// <summary>Removes the current provider; returns false when there was none.</summary>
        bool RemoveExistingProvider();
    }
}
