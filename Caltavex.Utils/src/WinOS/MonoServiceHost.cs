// Runs Windows services where the machine has no service control manager (Mono on Linux,
// whose ServiceController is not implemented): a service installed under the registry's
// SYSTEM\CurrentControlSet\Services\<name> (its ImagePath, where the service manager keeps it)
// runs under Mono's service host, mono-service, which keeps the service's process ID in its lock
// file, <temp>/<name>.lock, while it runs, and stops the service on SIGTERM.
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using Microsoft.Win32;

namespace Caltavex.Utils.WinOS
{
    internal static class MonoServiceHost
    {
        private const string SERVICES_KEY_ = @"SYSTEM\CurrentControlSet\Services\";

        /// <summary>The service's executable, null when the service is not installed.</summary>
        public static string ImagePath(string serviceName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SERVICES_KEY_ + serviceName))
            {
                string path = key == null ? null : key.GetValue("ImagePath") as string;
                return string.IsNullOrEmpty(path) ? null : path.Trim('"');
            }
        }

        /// <summary>Running while the host's lock file names a live process, else stopped.</summary>
        public static ServiceControllerStatus Status(string serviceName)
        {
            return HostProcess_(serviceName) != null ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
        }

        /// <summary>Starts or stops the service and waits for the state; false when it did not get there in time.</summary>
        public static bool ChangeState(string serviceName, ServiceControllerStatus wanted, TimeSpan wait)
        {
            if (Status(serviceName) == wanted) return true;
            if (wanted == ServiceControllerStatus.Running)
            {
                string path = ImagePath(serviceName);
                // A lock file left by a host that ended without stopping keeps the next from starting.
                File.Delete(LockFile_(serviceName));
                Process.Start(new ProcessStartInfo("mono-service", string.Format("-l:\"{0}\" -d:\"{1}\" -n:{2} \"{3}\"",
                    LockFile_(serviceName), Path.GetDirectoryName(path), serviceName, path)) { UseShellExecute = false }).WaitForExit();
            }
            else
            {
                Process.Start(new ProcessStartInfo("kill", HostProcess_(serviceName).Id.ToString()) { UseShellExecute = false }).WaitForExit();
            }
            for (DateTime end = DateTime.Now + wait; DateTime.Now < end; Thread.Sleep(500))
            {
                if (Status(serviceName) == wanted) return true;
            }
            return false;
        }

        private static string LockFile_(string serviceName)
        {
            return Path.Combine(Path.GetTempPath(), serviceName + ".lock");
        }

        private static Process HostProcess_(string serviceName)
        {
            try
            {
                Process process = Process.GetProcessById(int.Parse(File.ReadAllText(LockFile_(serviceName)).Trim()));
                return process.HasExited ? null : process;
            }
            catch (Exception e) when (e is IOException || e is FormatException || e is ArgumentException || e is InvalidOperationException)
            {
                return null;
            }
        }
    }
}
