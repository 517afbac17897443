/*
 * Installs an application plugin, then watches for tampering with it and raises PluginTampered
 * when a watched item changes. A subclass supplies the application-specific install, uninstall and
 * monitor creation; this base class decides when to run them. StartMonitoring installs the plugin
 * if the application exists but the plugin marker is missing, then builds and starts the monitors.
 * It also listens for the resolver's FirstApplicationExecution, so an application installed later
 * gets the plugin and fresh monitors. A registry value named after Application marks the plugin as
 * installed. Signals arriving within five seconds of the last event are dropped, and those
 * monitors are restarted by a one-shot timer thirty minutes later.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Win32;

using Caltavex.Utils.Trace;
using Caltavex.Utils.Users;
using Caltavex.Utils.WinOS;

using Caltavex.Backend.Agent.Controller.ApplicationManagement.ApplcationResolver;
using Caltavex.Common.Agent.Plugins;
using Caltavex.Utils;
using Caltavex.ApplicationManagement;

namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins
{
    /// <summary>
    /// Implements plugin tamper monitoring and install/uninstall mechanism
    /// </summary>
    public abstract class BasePluginHandler
    {
        #region Statics

        /// <summary>
        /// Used as the name in trace messages and as the registry value name under the plugin
        /// manager key, whose presence IsPluginInstalled treats as the plugin's installed state.
        /// </summary>
        public abstract string Application { get; }

        /// <summary>
        /// Only when this returns Success is the config string written to the registry marker; a
        /// null or empty config would remove the marker instead of setting it.
        /// </summary>
        protected abstract InstallResults Install_(out string config);
        protected abstract void Uninstall_();
        /// <summary>
        /// Must fill monitors_; it is called under lock_ from StartMonitoring and
        /// RefreshMonitoring, and StartAllMonitors_ runs right after it.
        /// </summary>
        protected abstract void CreateMonitors_();
        protected abstract void UpdateApplicationProperties_(Product properties);
        /// <summary>
        /// Used twice: as the MSI lookup name in IsApplicationInstalled, and as a case-insensitive
        /// prefix matched against product names reported by the resolver.
        /// </summary>
        protected abstract string ApplicationMsiName_ { get; }
        #endregion



        
        #region Definitions
        /// <summary>
        /// Anti-flood window: a tamper signal arriving less than 5 seconds after the last raised
        /// event is not forwarded.
        /// </summary>
        private static readonly TimeSpan MINIMUM_TIME_BETWEEN_EVENTS = new TimeSpan(0, 0, 5);
        /// <summary>
        /// How long dropped monitors wait (30 minutes) before MonitorRefreshTimeoutHandler_ starts
        /// them again.
        /// </summary>
        private static readonly TimeSpan MONITOR_REFRESH_TIMEOUT = new TimeSpan(0, 30, 0);

        // Delegate and event for plugin tamper notification
        public delegate void PluginTamperedEventHandler(BasePluginHandler sender);
        #endregion




        #region Fields

        // Threads synchronization
        protected readonly object lock_ = new object();

        // Anti flood policy
        protected DateTime lastEventDateTime_ = DateTime.MinValue;

        // Members
        protected bool running_;
        protected List<BaseOSMonitor> monitors_ = new List<BaseOSMonitor>();
        /// <summary>
        /// Monitors whose signal was dropped by the flood check and that are waiting for the
        /// refresh timer; cleared whenever all monitors are started or stopped, or the timer fires.
        /// </summary>
        private  List<BaseOSMonitor> monitorsToRefresh_ = new List<BaseOSMonitor>();
        protected Tracer tracer_;
        protected ApplicationResolver resolver_;
        /// <summary>
        /// Created with no due time, so it stays idle until MonitorSignalled_ arms it as a
        /// one-shot.
        /// </summary>
        private readonly Timer monitorRefreshTimer_;
        /// <summary>
        /// Consulted by StartMonitoring before anything is installed or monitored; a false result
        /// leaves running_ unset so a later call can try again.
        /// </summary>
        protected PluginInstallManager.CanInstallDelegate canInstallMethod_;
        /// <summary>
        /// Set by InitX86Location_ when a 32-bit application runs on a 64-bit OS; nothing in this
        /// class resets it to false.
        /// </summary>
        protected bool isX86Location_;

        #endregion




        #region Initialization
        protected BasePluginHandler(Tracer tracer, ApplicationResolver resolver, PluginInstallManager.CanInstallDelegate canInstallMethod)
        {
            tracer_ = tracer;
            resolver_ = resolver;
            canInstallMethod_ = canInstallMethod;
            isX86Location_ = false;

            monitorRefreshTimer_ = new Timer(MonitorRefreshTimeoutHandler_);
        }
        #endregion

        public event PluginTamperedEventHandler PluginTampered;

        public InstallResults Install()
        {
            string config;
            InstallResults res;
            lock (lock_)
            {
                tracer_.Info("Installing plugin for application {0}", Application);
                res = Install_(out config);
                // A failed install saves no marker, so IsPluginInstalled stays false and the next
                // StartMonitoring tries Install again.
                if (res == InstallResults.Success)
                    SavePluginInstallConfig_(config);
            }
            return res;
        }

        public void Uninstall()
        {
            lock (lock_)
            {
                try
                {
                    tracer_.Info("Uninstalling plugin for application {0}", Application);
                    Uninstall_();
                    // Passing null deletes the marker value, so IsPluginInstalled reports false
                    // afterwards.
                    SavePluginInstallConfig_(null);
                }
                catch (Exception e)
                {
                    // Errors are logged and swallowed; if Uninstall_ throws, the marker is left in
                    // place.
                    tracer_.Error(e, "Failed uninstall of plugin for application {0}", Application);
                }
            }
        }

        /// <summary>
        /// Returns true when the resolver finds an MSI named ApplicationMsiName_, and as a side
        /// effect updates isX86Location_ from that product's bitness.
        /// </summary>
        public bool IsApplicationInstalled()
        {
            Product info = resolver_.GetMsiOfInstalledApplication(ApplicationMsiName_, null, null);
            if (null != info)
            {
                // Set the property to indicate the location used for the monitors. in 32 bit on a 64 bit machine we get dll locations from Sysnative.
                InitX86Location_(info);
                return true;
            }

            return false;
        }

        public bool IsPluginInstalled()
        {
            try
            {
                string regKey = AgentUtils.GetPluginManagerRegKey();
                using (RegistryKey pluginManagerKey = Registry.LocalMachine.OpenSubKey(regKey))
                {
                    if (null == pluginManagerKey)
                        return false;

                    // Only the presence of the value is checked; its content, such as the config
                    // saved at install time, is ignored.
                    return null != pluginManagerKey.GetValue(Application, null);
                }
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to get install state of {0}", GetType().Name);
                return false;
            }
        }

        public virtual void StartMonitoring()
        {
            try
            {
                if (running_)
                    return;

                // The delegate receives this handler and can veto both installation and
                // monitoring.
                if (!canInstallMethod_(this))
                {
                    return;
                }

                // Install the plugin if needed and monitor it
                if (IsApplicationInstalled())
                {
                    lock (lock_)
                    {
                        // lock_ is re-entrant for the same thread, so Install can take it again
                        // while this block holds it.
                        if (!IsPluginInstalled())
                            Install();

                        CreateMonitors_();
                        StartAllMonitors_();
                    }
                }
                else
                {
                    tracer_.Info("Application {0} is not installed - skipping tamper monitoring", Application);
                }
                
                // Subscribed even when the application is missing, so a later install is noticed
                // and triggers plugin installation.
                resolver_.FirstApplicationExecution += OnResolverFirstApplicationExecution_;
                // Set even when the application was not found, which stops repeated calls from
                // subscribing to the resolver twice.
                running_ = true;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Error starting plugin monitor {0}, continuing", Application);
            }
        }

        public virtual void StopMonitoring()
        {
            try
            {
                if (!running_)
                    return;

                lock (lock_)
                {
                    tracer_.Info("Stop monitoring for {0}", GetType().Name);

                    // Unsubscribing under the lock keeps a concurrent first-execution callback
                    // from installing while monitors are torn down.
                    resolver_.FirstApplicationExecution -= OnResolverFirstApplicationExecution_;

                    running_ = false;

                    StopAllMonitors_();
                }
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Error stopping plugin monitor {0}, continuing", Application);
            }
        }

        /// <summary>
        /// Rebuilds every monitor from scratch. Stopping first matters because CreateMonitors_ may
        /// replace the contents of monitors_, and stopping afterwards would miss the old instances.
        /// </summary>
        public void RefreshMonitoring()
        {
            lock (lock_)
            {
                try
                {
                    tracer_.Info("Refresh monitoring for {0}", GetType().Name);

                    // Stop the monitors
                    StopAllMonitors_();

                    // Recreate new monitors
                    CreateMonitors_();

                    // Start the monitors
                    StartAllMonitors_();
                }
                catch (Exception e)
                {
                    tracer_.Error(e, "Error while refreshing plugin tamper monitoring");
                }
            }
        }

        /// <summary>
        /// Does nothing by default; subclasses override it to add monitors for a newly seen user.
        /// </summary>
        public virtual void SetCurrentUserProfile(UserProfile userProfile)
        {
            
        }

        #region Protected Methods

        /// <summary>
        /// Initializes the x86 location flag, so the monitor would check the x86 location.
        /// </summary>
        /// <param name="properties">The application properties.</param>
        protected void InitX86Location_(Product properties)
        {
            // If the OS is 64, and the app is 32 we should change to monitor the Sysnative folder.
            if (WinEnvUtils.Is64BitOperatingSystem() && !properties.Is64Bit)
            {
                // The flag is only ever raised here, never cleared.
                isX86Location_ = true;
                tracer_.Info("OS is 64 bit; App is 32 bit");
            }
        }
        #endregion

        #region Helper Methods
        private void StartAllMonitors_()
        {
            // Start tampering monitoring
            tracer_.Info("Start all monitors for {0}", GetType().Name);

            // Clear tampered monitors
            monitorsToRefresh_.Clear();

            // Each monitor is started on its own; one that throws is logged by StartMonitor_ and
            // does not stop the rest.
            foreach (BaseOSMonitor monitor in monitors_)
            {
                StartMonitor_(monitor);
            }
        }

        protected void StartMonitor_(BaseOSMonitor monitor)
        {
            try
            {
                // The handler is attached before Start so a signal raised during startup is not
                // lost.
                monitor.Signalled += MonitorSignalled_;
                monitor.Start();
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Error starting monitor of {0}", GetType().Name);
            }
        }

        private void StopAllMonitors_()
        {
            tracer_.Info("Stop all monitors for {0}", GetType().Name);

            // Clear tampered monitors
            monitorsToRefresh_.Clear();

            foreach (BaseOSMonitor monitor in monitors_)
            {
                try
                {
                    monitor.Stop();
                }
                catch (Exception e)
                {
                    // If there was a problem stopping a plugin monitor then skip to the next one allowing us to stop all monitors.
                    tracer_.Error(e, "Error while stopping plugin tampering monitor");
                }
            }
        }

        /// <summary>
        /// Raised by the resolver when an application runs for the first time, which is treated as
        /// a new installation.
        /// </summary>
        private void OnResolverFirstApplicationExecution_(Product properties)
        {
            tracer_.Info("{0} FirstApplicationExecution: {1}", GetType().Name, properties.Name);

            // Example: with ApplicationMsiName_ "Microsoft Office " a product name beginning
            // "microsoft office " matches regardless of case, while "Microsoft Office" without the
            // trailing space does not.
            if (properties.Name.StartsWith(ApplicationMsiName_, StringComparison.InvariantCultureIgnoreCase))
            {
                tracer_.Info("Supported application '{0}' has been installed to '{1}'", properties.Name, properties.InstallLocation);

                lock (lock_)
                {
                    try
                    {
                        tracer_.Info("Application '{0}' has been installed to '{1}', installing plugin", properties.Name, properties.InstallLocation);

                        // update the application properties
                        UpdateApplicationProperties_(properties);

                        // install the plugin.
                        Install();
                    }
                    catch (Exception ex)
                    {
                        tracer_.Error(ex, "Error while installing application plugin");
                        // On failure no refresh is started; otherwise monitors are rebuilt on a
                        // new foreground thread, which takes lock_ itself in RefreshMonitoring, so
                        // this callback returns without waiting.
                        return;
                    }
                }

                // Spawn a thread to refresh monitoring
                new Thread(RefreshMonitoring) { IsBackground = false }.Start();
            }
            else
            {
                tracer_.Info("Application is unsupported by {0}", GetType().Name);
            }
        }

        /// <summary>
        /// Runs on whatever thread the monitor signals from; lock_ serialises it with start, stop
        /// and refresh.
        /// </summary>
        private void MonitorSignalled_(BaseOSMonitor sender, EventArgs e)
        {
            lock (lock_)
            {
                if (!ShouldSignal_(sender.ApplicationName))
                {
                    // Save this monitor to refresh it later
                    monitorsToRefresh_.Add(sender);

                    // Start timer to refresh monitor
                    if (monitorsToRefresh_.Count == 1)
                        monitorRefreshTimer_.Change((int)MONITOR_REFRESH_TIMEOUT.TotalMilliseconds, System.Threading.Timeout.Infinite);

                    // Only the first dropped monitor arms the timer, so one timeout serves every
                    // monitor dropped during that period instead of pushing the deadline back each
                    // time.
                    return;
                }

                // Recorded before the event is raised, so a signal arriving while subscribers are
                // still running is measured against this moment.
                lastEventDateTime_ = DateTime.Now;

                if (PluginTampered != null)
                    PluginTampered(this);
            }
        }

        /// <summary>
        /// Example: last event at 10:00:00 and a signal at 10:00:03 gives 3 s &lt; 5 s, so it is
        /// dropped; one at 10:00:06 passes. lastEventDateTime_ starts at DateTime.MinValue, so the
        /// first signal always passes.
        /// </summary>
        private bool ShouldSignal_(string appName)
        {
            // Handle flooding
            if (DateTime.Now.Subtract(lastEventDateTime_) < MINIMUM_TIME_BETWEEN_EVENTS)
            {
                tracer_.Info("Ignoring tampering signal for {0} because another event was recently sent", appName);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Timer callback on a thread-pool thread. Each waiting monitor that is still in monitors_
        /// is started on its own foreground thread; its Signalled handler is still attached, so no
        /// new subscription is made.
        /// </summary>
        private void MonitorRefreshTimeoutHandler_(object state)
        {
            lock (lock_)
            {
                tracer_.Info("Restarting ignored plugin tampering monitors...");

                // Pick out some of the monitors
                foreach (BaseOSMonitor monitor in monitorsToRefresh_)
                {
                    // Verify the monitor is still running
                    if (monitors_.Contains(monitor))
                        new Thread((object monitorObj) => { try { ((BaseOSMonitor)monitorObj).Start(); } catch (Exception e) { tracer_.Error(e, "Error while refreshing plugin tampering monitor"); } }) { IsBackground = false }.Start(monitor);
                }

                // finished with the ignored monitors - clear 
                monitorsToRefresh_.Clear();
            }
        }

        private void SavePluginInstallConfig_(string config)
        {
            string regKey = AgentUtils.GetPluginManagerRegKey();
            try
            {
                using (RegistryKey pluginManagerKey = Registry.LocalMachine.CreateSubKey(regKey))
                {
                    // Turned into an exception so the catch below logs the failure in the same way
                    // as any other registry error.
                    if(null == pluginManagerKey)
                        throw new NullReferenceException("Failed to create/open registry key");
                    // DeleteValue with false does not throw when the value is already absent, so
                    // saving null twice is harmless.
                    if (string.IsNullOrEmpty(config))
                        pluginManagerKey.DeleteValue(Application, false);
                    else
                        pluginManagerKey.SetValue(Application, config, RegistryValueKind.String);
                }
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to update install config of {0} to {1}", Application, regKey);
            }
        }


        #endregion
    }
}
