using System;
using System.Collections.Generic;
using System.Reflection;

namespace Caltavex.Utils.DependencyInjection
{
    /// <summary>
    /// The process-wide dependency-injection container: components are registered under a key,
    /// either as ready instances or as types the container builds, filling each constructor
    /// parameter with a registered component of the parameter's type.
    /// </summary>
    public static class DIUtils
    {
        private class Registration_
        {
            public Type ServiceType;
            public Type ImplementationType;
            public ComponentLifestyle Lifestyle;
            public object Instance;
            public bool Owned;
        }

        private static readonly object lock_ = new object();
        private static Dictionary<string, Registration_> components_;

        /// <summary>
        /// Creates an empty container, closing the previous one if there was one.
        /// </summary>
        public static void InitializeContainer()
        {
            CloseContainer();
            lock (lock_)
            {
                components_ = new Dictionary<string, Registration_>();
            }
        }

        /// <summary>
        /// Drops the container and disposes the instances it built.
        /// </summary>
        public static void CloseContainer()
        {
            Dictionary<string, Registration_> components;
            lock (lock_)
            {
                components = components_;
                components_ = null;
            }
            if (components == null) return;
            foreach (Registration_ registration in components.Values)
            {
                IDisposable disposable = registration.Owned ? registration.Instance as IDisposable : null;
                if (disposable != null) disposable.Dispose();
            }
        }

        /// <summary>
        /// Registers a ready instance under <paramref name="key"/>.
        /// </summary>
        public static void AddDependencyInstance<T>(string key, T instance)
        {
            if (instance == null) throw new ArgumentNullException("instance");
            Add_(key, new Registration_ { ServiceType = typeof(T), ImplementationType = instance.GetType(), Instance = instance, Lifestyle = ComponentLifestyle.Singleton });
        }

        /// <summary>
        /// Registers <typeparamref name="T"/> under <paramref name="key"/>; the container builds it
        /// on request with the given lifestyle.
        /// </summary>
        public static void AddComponent<T>(string key, ComponentLifestyle lifestyle)
        {
            Add_(key, new Registration_ { ServiceType = typeof(T), ImplementationType = typeof(T), Lifestyle = lifestyle });
        }

        /// <summary>
        /// Returns the component registered under the name of <typeparamref name="T"/>, else the
        /// first component assignable to <typeparamref name="T"/>.
        /// </summary>
        /// <exception cref="KeyNotFoundException">No such component is registered.</exception>
        public static T GetComponent<T>()
        {
            lock (lock_)
            {
                return (T)Resolve_(typeof(T), typeof(T).Name, new List<Type>());
            }
        }

        /// <summary>
        /// Returns the component registered under <paramref name="key"/>.
        /// </summary>
        /// <exception cref="KeyNotFoundException">No component is registered under that key.</exception>
        public static T GetComponent<T>(string key)
        {
            if (key == null) throw new ArgumentNullException("key");
            lock (lock_)
            {
                Registration_ registration;
                if (!Container_.TryGetValue(key, out registration))
                {
                    throw new KeyNotFoundException(string.Format("No component is registered under the key '{0}'", key));
                }
                return (T)Instantiate_(registration, new List<Type>());
            }
        }

        private static Dictionary<string, Registration_> Container_
        {
            get
            {
                if (components_ == null) throw new InvalidOperationException("The dependency-injection container is not initialized");
                return components_;
            }
        }

        private static void Add_(string key, Registration_ registration)
        {
            if (key == null) throw new ArgumentNullException("key");
            lock (lock_)
            {
                if (Container_.ContainsKey(key))
                {
                    throw new InvalidOperationException(string.Format("A component is already registered under the key '{0}'", key));
                }
                Container_.Add(key, registration);
            }
        }

        private static object Resolve_(Type type, string key, List<Type> building)
        {
            Registration_ registration;
            if (!Container_.TryGetValue(key, out registration) || !type.IsAssignableFrom(registration.ImplementationType))
            {
                registration = null;
                foreach (Registration_ candidate in Container_.Values)
                {
                    if (type.IsAssignableFrom(candidate.ImplementationType))
                    {
                        registration = candidate;
                        break;
                    }
                }
            }
            if (registration == null)
            {
                throw new KeyNotFoundException(string.Format("No component of type '{0}' is registered", type.FullName));
            }
            return Instantiate_(registration, building);
        }

        private static object Instantiate_(Registration_ registration, List<Type> building)
        {
            if (registration.Instance != null) return registration.Instance;
            Type type = registration.ImplementationType;
            if (building.Contains(type))
            {
                throw new InvalidOperationException(string.Format("The component '{0}' depends on itself", type.FullName));
            }
            building.Add(type);
            try
            {
                // The constructor with the most parameters that the container can all fill wins.
                ConstructorInfo[] constructors = type.GetConstructors();
                Array.Sort(constructors, delegate(ConstructorInfo a, ConstructorInfo b) { return b.GetParameters().Length - a.GetParameters().Length; });
                foreach (ConstructorInfo constructor in constructors)
                {
                    ParameterInfo[] parameters = constructor.GetParameters();
                    object[] arguments = new object[parameters.Length];
                    bool resolved = true;
                    for (int i = 0; i < parameters.Length && resolved; i++)
                    {
                        try
                        {
                            arguments[i] = Resolve_(parameters[i].ParameterType, parameters[i].ParameterType.Name, building);
                        }
                        catch (KeyNotFoundException)
                        {
                            resolved = false;
                        }
                    }
                    if (!resolved) continue;
                    object instance = constructor.Invoke(arguments);
                    if (registration.Lifestyle == ComponentLifestyle.Singleton)
                    {
                        registration.Instance = instance;
                        registration.Owned = true;
                    }
                    return instance;
                }
                throw new InvalidOperationException(string.Format("No constructor of '{0}' can be filled from the container", type.FullName));
            }
            finally
            {
                building.Remove(type);
            }
        }
    }
}
