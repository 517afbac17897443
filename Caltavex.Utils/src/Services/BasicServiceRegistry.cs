using System;
using System.Collections.Generic;

namespace Caltavex.Utils.Services
{
    /// <summary>
    /// An in-memory <see cref="IServiceRegistry"/>. A name holds one service at a time: replacing a
    /// service means unregistering the old one first. Safe for use from several threads.
    /// </summary>
    public class BasicServiceRegistry : IServiceRegistry
    {
        private readonly Dictionary<string, object> services_ = new Dictionary<string, object>();

        /// <summary>
        /// Registers a service under the name its type carries.
        /// </summary>
        public void RegisterService(object service)
        {
            if (service == null) throw new ArgumentNullException("service");
            Register_(ServiceAttribute.GetServiceName(service.GetType()), service);
        }

        /// <summary>
        /// Registers a service under the service name of <typeparamref name="T"/>.
        /// </summary>
        public void RegisterService<T>(T service)
        {
            if (service == null) throw new ArgumentNullException("service");
            Register_(ServiceAttribute.GetServiceName(typeof(T)), service);
        }

        /// <summary>
        /// Removes every registration of the given service object; a null or unknown service is ignored.
        /// </summary>
        public void UnRegisterService(object service)
        {
            if (service == null) return;
            lock (services_)
            {
                List<string> names = new List<string>();
                foreach (KeyValuePair<string, object> entry in services_)
                {
                    if (ReferenceEquals(entry.Value, service)) names.Add(entry.Key);
                }
                foreach (string name in names) services_.Remove(name);
            }
        }

        /// <summary>
        /// Returns the service registered under the service name of <typeparamref name="T"/>.
        /// </summary>
        public T GetService<T>()
        {
            return GetService<T>(ServiceAttribute.GetServiceName(typeof(T)));
        }

        /// <summary>
        /// Returns the service registered under <paramref name="name"/>.
        /// </summary>
        /// <exception cref="KeyNotFoundException">No service is registered under that name.</exception>
        /// <exception cref="InvalidCastException">The service is not a <typeparamref name="T"/>.</exception>
        public T GetService<T>(string name)
        {
            if (name == null) throw new ArgumentNullException("name");
            object service;
            lock (services_)
            {
                if (!services_.TryGetValue(name, out service))
                {
                    throw new KeyNotFoundException(string.Format("No service is registered under the name '{0}'", name));
                }
            }
            return (T)service;
        }

        private void Register_(string name, object service)
        {
            lock (services_)
            {
                if (services_.ContainsKey(name))
                {
                    throw new InvalidOperationException(string.Format("A service is already registered under the name '{0}'", name));
                }
                services_.Add(name, service);
            }
        }
    }
}
