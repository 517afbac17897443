using System.IO;
using Caltavex.Utils.Trace;

namespace Caltavex.Common.Agent.Plugins
{
    /// <summary>
    /// Signals when a file is removed.
    /// </summary>
    public class FileExistsMonitor : BaseOSMonitor
    {
        private readonly string path_;

        /// <summary>
        /// Creates the monitor of the file <paramref name="path"/>.
        /// </summary>
        public FileExistsMonitor(Tracer tracer, string applicationName, string path)
            : base(tracer, applicationName)
        {
            path_ = path;
        }

        /// <inheritdoc/>
        protected override bool IsIntact_()
        {
            return File.Exists(path_);
        }
    }
}
