/*
 * Opens an assembly-embedded resource by file name, prefixed with the Resource class namespace;
 * the call returns null when no such resource exists.
 */
using System.IO;
using System.Reflection;

namespace Caltavex.Backend.Agent.Controller.Resources
{
    internal class Resource
    {
        private static Resource _instance = new Resource();

        private Resource()
        {
        }

        public static Stream GetResourceStream(string fileName)
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(_instance.GetType().Namespace + "." + fileName);
        }
    }
}
