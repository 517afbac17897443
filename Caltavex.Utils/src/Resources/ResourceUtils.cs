using System.IO;
using System.Reflection;

using Caltavex.Utils.Exceptions;

namespace Caltavex.Utils.Resources
{
    /// <summary>
    /// Access to embedded resources.
    /// </summary>
    public static class ResourceUtils
    {
        /// <summary>
        /// Opens an embedded resource of the assembly by its manifest name; throws
        /// Errors.ResourceNotFound when there is none.
        /// </summary>
        public static Stream GetResourceStream(Assembly assembly, string name)
        {
            Stream stream = assembly.GetManifestResourceStream(name);
            if (stream == null)
            {
                throw new SOperationAbortedException(Errors.ResourceNotFound,
                    "Resource '{0}' was not found in {1}", name, assembly.GetName().Name);
            }
            return stream;
        }
    }
}
