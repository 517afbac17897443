// Stand-in for WiX DTF (Microsoft.Deployment.WindowsInstaller): the installer session of a custom
// action. Without Windows Installer its log lines go to the trace listeners.
using System.Diagnostics;

namespace Microsoft.Deployment.WindowsInstaller
{
    /// <summary>A running installation a custom action works in.</summary>
    public class Session
    {
        /// <summary>Writes a line to the installation log.</summary>
        public void Log(string msg)
        {
            Trace.WriteLine(msg);
        }

        /// <summary>Writes a formatted line to the installation log.</summary>
        public void Log(string format, params object[] args)
        {
            Trace.WriteLine(string.Format(format, args));
        }
    }
}
