using System;
using System.ServiceProcess;
using Microsoft.Win32;

namespace Caltavex.Utils.WinOS
{
    /// <summary>
    /// Windows services: existence, state, start and stop, and their registry settings. Where the
    /// machine has no service control manager, the services installed in the registry run under
    /// Mono's service host (MonoServiceHost).
    /// </summary>
    public static class ServiceUtils
    {
        private const string SERVICES_KEY_ = @"SYSTEM\CurrentControlSet\Services\";
        private static readonly TimeSpan WAIT_ = TimeSpan.FromSeconds(60);

        /// <summary>
        /// True when a service of that name is installed.
        /// </summary>
        public static bool IsServiceExist(string serviceName)
        {
            try
            {
                foreach (ServiceController service in ServiceController.GetServices())
                {
                    using (service)
                    {
                        if (string.Equals(service.ServiceName, serviceName, StringComparison.OrdinalIgnoreCase)) return true;
                    }
                }
            }
            catch (Exception e) when (e is InvalidOperationException || e is PlatformNotSupportedException || e is NotImplementedException)
            {
                return !(e is InvalidOperationException) && MonoServiceHost.ImagePath(serviceName) != null;
            }
            return false;
        }

        /// <summary>
        /// Starts the service and waits until it runs; false when it is missing or did not start.
        /// </summary>
        public static bool StartService(string serviceName)
        {
            return ChangeState_(serviceName, ServiceControllerStatus.Running);
        }

        /// <summary>
        /// Stops the service and waits until it stopped; false when it is missing or did not stop.
        /// </summary>
        public static bool StopService(string serviceName)
        {
            return ChangeState_(serviceName, ServiceControllerStatus.Stopped);
        }

        /// <summary>
        /// The state of the service; false when it is missing.
        /// </summary>
        public static bool GetServiceStatus(string serviceName, out ServiceControllerStatus status)
        {
            status = ServiceControllerStatus.Stopped;
            if (!IsServiceExist(serviceName)) return false;
            using (ServiceController service = new ServiceController(serviceName))
            {
                try
                {
                    status = service.Status;
                }
                catch (NotImplementedException)
                {
                    status = MonoServiceHost.Status(serviceName);
                }
                return true;
            }
        }

        /// <summary>
        /// The service's executable path, account and start mode ("Automatic", "Manual" or
        /// "Disabled"), read from its registry settings; null where a setting is missing.
        /// </summary>
        public static void GetServiceInformation(string serviceName, out string path, out string startName, out string startMode)
        {
            path = startName = startMode = null;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SERVICES_KEY_ + serviceName))
            {
                if (key == null) return;
                path = key.GetValue("ImagePath") as string;
                startName = key.GetValue("ObjectName") as string;
                object start = key.GetValue("Start");
                if (start is int)
                {
                    int mode = (int)start;
                    startMode = mode == 2 ? "Automatic" : mode == 3 ? "Manual" : mode == 4 ? "Disabled" : mode.ToString();
                }
            }
        }

        /// <summary>
        /// Sets the description shown for the service.
        /// </summary>
        public static void SetServiceDescription(string serviceName, string description)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SERVICES_KEY_ + serviceName))
            {
                key.SetValue("Description", description);
            }
        }

        private static bool ChangeState_(string serviceName, ServiceControllerStatus wanted)
        {
            if (!IsServiceExist(serviceName)) return false;
            try
            {
                using (ServiceController service = new ServiceController(serviceName))
                {
                    if (service.Status == wanted) return true;
                    if (wanted == ServiceControllerStatus.Running) service.Start();
                    else service.Stop();
                    service.WaitForStatus(wanted, WAIT_);
                    return true;
                }
            }
            catch (Exception e) when (e is InvalidOperationException || e is System.ServiceProcess.TimeoutException)
            {
                return false;
            }
            catch (NotImplementedException)
            {
                return MonoServiceHost.ChangeState(serviceName, wanted, WAIT_);
            }
        }
    }
}
