using System;

namespace Caltavex.Utils.Services
{
    /// <summary>
    /// Names the service a class, interface or delegate stands for in an <see cref="IServiceRegistry"/>:
    /// a registry registers an object under the name its type carries, so callers look it up by that
    /// name (a class marked <c>[Service("PolicyManager")]</c> is found as "PolicyManager").
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Delegate, Inherited = true, AllowMultiple = false)]
    public sealed class ServiceAttribute : Attribute
    {
        private readonly string name_;

        /// <summary>
        /// Marks a type as the service of the given name.
        /// </summary>
        public ServiceAttribute(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            name_ = name;
        }

        /// <summary>
        /// The name the service is registered and looked up under.
        /// </summary>
        public string Name
        {
            get { return name_; }
        }

        /// <summary>
        /// The service name of a type: the name of its own <see cref="ServiceAttribute"/>, else that
        /// of the first interface carrying one, else the type name (an interface name loses its
        /// leading 'I', so ILicensingInfo is "LicensingInfo").
        /// </summary>
        public static string GetServiceName(Type type)
        {
            if (type == null) throw new ArgumentNullException("type");
            ServiceAttribute attribute = (ServiceAttribute)GetCustomAttribute(type, typeof(ServiceAttribute));
            if (attribute == null)
            {
                foreach (Type itf in type.GetInterfaces())
                {
                    attribute = (ServiceAttribute)GetCustomAttribute(itf, typeof(ServiceAttribute));
                    if (attribute != null) break;
                }
            }
            if (attribute != null) return attribute.Name;
            string name = type.Name;
            if (type.IsInterface && name.Length > 1 && name[0] == 'I' && char.IsUpper(name[1])) name = name.Substring(1);
            return name;
        }
    }
}
