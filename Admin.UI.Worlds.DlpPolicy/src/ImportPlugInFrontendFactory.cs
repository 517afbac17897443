using System;
using System.Collections.Generic;
using System.Reflection;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy
{
    /// <summary>
    /// The console's import plug-in front-ends: one of each class implementing
    /// <see cref="IImportPlugInFrontend"/> in the assemblies the console has loaded.
    /// </summary>
    public class ImportPlugInFrontendFactory : IImportPlugInFrontendFactory
    {
        /// <summary>Every import plug-in front-end.</summary>
        public IEnumerable<IImportPlugInFrontend> GetAllImportPlugIns()
        {
            List<IImportPlugInFrontend> plugins = new List<IImportPlugInFrontend>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type type in types)
                {
                    if (type != null && !type.IsAbstract && typeof(IImportPlugInFrontend).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        plugins.Add((IImportPlugInFrontend)Activator.CreateInstance(type));
                    }
                }
            }
            return plugins;
        }
    }
}
