using System;
using System.Collections.Generic;
using System.Reflection;

namespace Caltavex.Utils.Plugins
{
    /// <summary>
    /// Marks a class as a plugin, or (false) as a base of plugins that is not one itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class PluginAttribute : Attribute
    {
        /// <summary>Creates the attribute.</summary>
        public PluginAttribute(bool isPlugin)
        {
            IsPlugin = isPlugin;
        }

        /// <summary>Whether the class is a plugin.</summary>
        public bool IsPlugin { get; private set; }
    }

    /// <summary>
    /// Marks a plugin method that callers outside the process may execute by name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExecutableAttribute : Attribute
    {
    }

    /// <summary>
    /// A plugin registered under its own name.
    /// </summary>
    public interface IPlugin
    {
        /// <summary>The plugin's name.</summary>
        string Name { get; }
    }

    /// <summary>
    /// Decodes an execution request arriving from outside and encodes its result.
    /// </summary>
    public interface IInFormatter
    {
        /// <summary>
        /// Reads the request when it is in this formatter's format; false otherwise.
        /// </summary>
        bool TryRead(byte[] request, out string pluginName, out string methodName, out object[] args);

        /// <summary>Encodes the result (null for a void method) or the error of the execution.</summary>
        byte[] Write(object result, Exception error);
    }

    /// <summary>Names the plugin manager uses.</summary>
    public static class PluginManagerConsts
    {
        /// <summary>The named pipe execution requests arrive on.</summary>
        public const string PipeName = "CaltavexPluginManager";
    }

    /// <summary>
    /// Holds the process's plugins and executes their [Executable] methods by name.
    /// </summary>
    public static class PluginManager
    {
        private static readonly Dictionary<string, object> plugins_ = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<IInFormatter> formatters_ = new List<IInFormatter>();

        /// <summary>Registers a plugin under a name (replacing one of that name).</summary>
        public static void AddPlugin(object plugin, string name)
        {
            if (plugin == null) throw new ArgumentNullException("plugin");
            lock (plugins_) plugins_[name] = plugin;
        }

        /// <summary>Adds a request format.</summary>
        public static void AddFormatter(IInFormatter formatter)
        {
            if (formatter == null) throw new ArgumentNullException("formatter");
            lock (formatters_) formatters_.Add(formatter);
        }

        /// <summary>
        /// Executes the plugin's [Executable] method of that name with the arguments (converted
        /// to the parameter types) and returns its result.
        /// </summary>
        internal static object Execute(string pluginName, string methodName, object[] args)
        {
            object plugin;
            lock (plugins_)
            {
                if (!plugins_.TryGetValue(pluginName, out plugin))
                    throw new ArgumentException(string.Format("No plugin named '{0}'", pluginName), "pluginName");
            }
            args = args ?? new object[0];
            foreach (MethodInfo method in plugin.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (method.Name != methodName || parameters.Length != args.Length || !method.IsDefined(typeof(ExecutableAttribute), true)) continue;
                object[] converted = new object[args.Length];
                for (int i = 0; i < args.Length; i++)
                {
                    Type type = parameters[i].ParameterType;
                    converted[i] = args[i] == null || type.IsInstanceOfType(args[i]) ? args[i]
                        : type.IsEnum ? Enum.Parse(type, args[i].ToString()) : Convert.ChangeType(args[i], type, System.Globalization.CultureInfo.InvariantCulture);
                }
                try
                {
                    return method.Invoke(plugin, converted);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
            }
            throw new MissingMethodException(pluginName, methodName);
        }

        /// <summary>
        /// Executes a request in one of the registered formats and returns the encoded result;
        /// null when no formatter reads it.
        /// </summary>
        internal static byte[] Process(byte[] request)
        {
            IInFormatter[] formatters;
            lock (formatters_) formatters = formatters_.ToArray();
            foreach (IInFormatter formatter in formatters)
            {
                string plugin, method;
                object[] args;
                if (!formatter.TryRead(request, out plugin, out method, out args)) continue;
                try
                {
                    return formatter.Write(Execute(plugin, method, args), null);
                }
                catch (Exception e)
                {
                    return formatter.Write(null, e);
                }
            }
            return null;
        }
    }
}
