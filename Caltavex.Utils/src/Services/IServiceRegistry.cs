namespace Caltavex.Utils.Services
{
    /// <summary>
    /// A set of services looked up by name (the console's and server's "commonServiceRegistry"
    /// hands out "PolicyManager", "SettingsManager", "LicensingInfo" and the like).
    /// </summary>
    public interface IServiceRegistry
    {
        /// <summary>
        /// Registers a service under the name its type carries (see <see cref="ServiceAttribute.GetServiceName"/>).
        /// </summary>
        void RegisterService(object service);

        /// <summary>
        /// Registers a service under the service name of <typeparamref name="T"/>.
        /// </summary>
        void RegisterService<T>(T service);

        /// <summary>
        /// Returns the service registered under the service name of <typeparamref name="T"/>.
        /// </summary>
        T GetService<T>();

        /// <summary>
        /// Returns the service registered under <paramref name="name"/>.
        /// </summary>
        T GetService<T>(string name);
    }
}
