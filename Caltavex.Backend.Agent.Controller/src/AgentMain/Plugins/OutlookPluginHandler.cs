/*
 * Outlook version of the plugin handler: installs and uninstalls the Outlook add-in through
 * OutlookPluginInstaller and defines what counts as tampering. CreateMonitors_ rebuilds the
 * monitor list with file-existence checks for the plugin DLLs, HKLM registry checks for the COM
 * class, type library and Outlook add-in registration (64-bit and Wow6432Node sets on a 64-bit
 * process), and, for each user hive currently under HKEY_USERS, checks that no per-user add-in key
 * exists. userMonitors_ records which SIDs already have per-user monitors, so
 * SetCurrentUserProfile adds monitors only for users not yet covered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

using Caltavex.Utils.Trace;
using Caltavex.Utils.Users;
using Caltavex.Utils.WinOS;

using Caltavex.Backend.Agent.Controller.ApplicationManagement.ApplcationResolver;
using Caltavex.Common.Agent.Plugins;

namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins
{
    /// <summary>
    /// Monitors Outlook for relevent plugin related events
    /// </summary>
    public class OutlookPluginHandler : BasePluginHandler
    {
        #region Constants
        /// <summary>
        /// 32-bit and 64-bit plugin DLL file names, watched as files and expected as paths in the
        /// COM registration values.
        /// </summary>
        private const string DLL32_NAME = "OutlookSDPPlugin.dll";
        private const string DLL64_NAME = "OutlookSDPPlugin64.dll";

        /// <summary>
        /// Class and type-library identifiers placed into the watched HKLM key paths and expected
        /// values.
        /// </summary>
        private const string PLUGIN_CLSID = "{F7A9E3A1-9D13-4D56-933D-5E5D798CB042}";
        private const string PLUGIN_TYPELIB_ID = "{BE895505-BEB0-4CF5-AD15-5A5484ECD336}";
        #endregion


        #region Statics
        public override string Application { get { return "Outlook"; } }
        #endregion



        #region Fields

        // Will hold a monitor to each user key created.
        private readonly Dictionary<string, List<BaseOSMonitor>> userMonitors_;

        #endregion



        #region Initialization
        public OutlookPluginHandler(Tracer tracer, ApplicationResolver resolver, PluginInstallManager.CanInstallDelegate canInstallMethod) : 
            base(tracer, resolver, canInstallMethod)
        {
            // Keyed by user SID. It is cleared on each CreateMonitors_ and repopulated from the
            // user profiles then present.
            userMonitors_= new Dictionary<string, List<BaseOSMonitor>>(); 
        }

        #endregion

        /// <summary>
        /// Called when a user profile becomes current. A SID that already has monitors gets none,
        /// because CreateUserRegistryMonitors_ returns null for it.
        /// </summary>
        public override void SetCurrentUserProfile(UserProfile userProfile)
        {
            try
            {
                // Update the registry monitors.
                List<BaseOSMonitor> monitors;
                lock (lock_)
                {
                    // The new monitors are also appended to monitors_, so StopAllMonitors_ stops
                    // them and a later rebuild replaces them.
                    monitors = CreateUserRegistryMonitors_(userProfile.SID, ProcessUtils.Is64BitProcess()); 
                }
                // Start the monitors - need to be outside the lock because the RegValueObserver calls existing monitor reg values during init.
                if (running_ && monitors != null)
                    monitors.ForEach(StartMonitor_);
                
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Error handling current user profile for {0}", userProfile.SID);
            }
            
        }

        #region BasePluginHandler Members
        /// <summary>
        /// Matched as a prefix, so any product whose name starts with "Microsoft Office " counts as
        /// the Outlook host.
        /// </summary>
        protected override string ApplicationMsiName_ { get { return "Microsoft Office "; } }

        protected override InstallResults Install_(out string config)
        {
            // Constant marker text; it is written to the registry only if the installer reports
            // Success.
            config = "installed";
            return OutlookPluginInstaller.Install();
        }

        protected override void Uninstall_()
        {
            OutlookPluginInstaller.Uninstall();
        }

        protected override void UpdateApplicationProperties_(Caltavex.ApplicationManagement.Product properties)
        {
            InitX86Location_(properties);
        }

        protected override void CreateMonitors_()
        {
            // Both lists are emptied first, so each rebuild starts from nothing and every user SID
            // gets its monitors again.
            monitors_.Clear();
            userMonitors_.Clear();

            // The process bitness, not the OS bitness, chooses between one and two registry sets
            // and how many monitors each user gets.
            bool is64Bit = ProcessUtils.Is64BitProcess();
            tracer_.Info("Recreating monitors for Outlook Plugin, 64bit={0}", is64Bit);

            // Create registry monitors for the users
            UserProfile[] profiles = UserUtils.GetUserProfiles();
            RegistryKey userRoot;
            foreach (UserProfile userProfile in profiles)
            {
                /*
                ************************************************************
                    * For each user whose HKEY_USERS root exists, monitor that these keys do not exist:
                    * HKEY_USERS\<SID>\SOFTWARE\Microsoft\Office\Outlook\Addins\OutlookSDPPlugin.Connect
                    * if is64bit also HKEY_USERS\<SID>\SOFTWARE\Microsoft\Office\Outlook\Addins\OutlookSDPPlugin64.Connect
                    * and HKEY_USERS\<SID>\SOFTWARE\Wow6432Node\Microsoft\Office\Outlook\Addins\OutlookSDPPlugin.Connect
                 ************************************************************* 
                */
                userRoot = Registry.Users.OpenSubKey(userProfile.SID);
                try
                {
                    // The hive is opened only to check that it is present, and it is disposed in
                    // the finally block; users whose root is absent are skipped until
                    // SetCurrentUserProfile adds them.
                    if (userRoot != null)    
                        CreateUserRegistryMonitors_(userProfile.SID, is64Bit);   
                }
                finally
                {
                    if (userRoot != null)
                        userRoot.Dispose();
                } 
            }


            // HKLM
            string HKLM_HEADER = "HKEY_LOCAL_MACHINE\\SOFTWARE\\";

            // see if the plugin dll exists in same folder as the Controller
            string agentMainDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // This path feeds the 32-bit registry monitors; on a 64-bit process it is passed
            // through ChangeToX86Location further down.
            string dllPath = Path.Combine(agentMainDir, DLL32_NAME);

            // Keep in mind this is an x64 process so the 32 bit dll location
            // needs to be changed to the x86 location.
            string executingDirLocation = is64Bit ? PluginsUtils.ChangeToX86Location(agentMainDir) : agentMainDir;
            // The 32-bit DLL is always watched, whatever the process bitness.
            monitors_.Add(new FileExistsMonitor(tracer_, Application, Path.Combine(executingDirLocation, DLL32_NAME)));

            // see if the plugin registry keys exist
            if (is64Bit)
            {
                monitors_.Add(new FileExistsMonitor(tracer_, Application, Path.Combine(agentMainDir, DLL64_NAME)));
                   
                // Native-view set for the 64-bit plugin, expecting the 64-bit DLL path in the
                // InprocServer32 and win64 type-library values.
                CreateRegistryMonitors_(HKLM_HEADER, Path.Combine(agentMainDir, DLL64_NAME), "OutlookSDPPlugin64", "win64");

                // 32bit registry prefix on a 64bit OS
                HKLM_HEADER += "Wow6432Node\\";
                // From here both the key prefix and the expected DLL path refer to the 32-bit set
                // used by the call below.
                dllPath = PluginsUtils.ChangeToX86Location(dllPath);
            }

            // HKLM
            CreateRegistryMonitors_(HKLM_HEADER, dllPath, "OutlookSDPPlugin", "win32");
                     
        }

        /// <summary>
        /// Adds 14 monitors per call, each checking that a key, or a value in it, exists with the
        /// given content. keyPrefix must end in a backslash, since names are appended to it
        /// directly.
        /// </summary>
        private void CreateRegistryMonitors_(string keyPrefix, string dllPath, string pluginName, string typeLibOS)
        {
            string classesKeyPrefix = keyPrefix + @"Classes\";

            monitors_.Add(new RegistryKeyValueExistsMonitor(tracer_, Application, string.Format(@"{0}CLSID\{1}", classesKeyPrefix, PLUGIN_CLSID), null, "Connect Class"));
            // DLL path values are compared case-insensitively; the other expected strings use the
            // monitor's default comparison.
            monitors_.Add(new RegistryKeyValueExistsMonitor(tracer_, Application, string.Format(@"{0}CLSID\{1}\InprocServer32", classesKeyPrefix, PLUGIN_CLSID), null, dllPath, RegistryKeyValueMonitor.StringComparisonIgnoreCase));
            monitors_.Add(new RegistryKeyValueExistsMonitor(tracer_, Application, string.Format(@"{0}CLSID\{1}\InprocServer32", classesKeyPrefix, PLUGIN_CLSID), "ThreadingModel", "Apartment"));
            monitors_.Add(new RegistryKeyValueExistsMonitor(tracer_, Application, string.Format(@"{0}CLSID\{1}\ProgID", classesKeyPrefix, PLUGIN_CLSID), null, string.Format("{0}.Connect", pluginName)));
            monitors_.Add(new RegistryKeyValueExistsMonitor(tracer_, Application, string.Format(@"{0}CLSID\{1}\Programmable", classesKeyPrefix, PLUGIN_CLSID), null, null));
            monitors_.Add(new RegistryKeyValueExistsMonitor(tracer_, Application, string.Format(@"{0}CLSID\{1}\TypeLib", classesKeyPrefix, PLUGIN_CLSID), null, PLUGIN_TYPELIB_ID));

            string typeLibKey = string.Format(@"{0}TypeLib\{1}\1.0", classesKeyPrefix, PLUGIN_TYPELIB_ID);
            monitors_.Add(new RegistryKeyValueExistsMonitor(tracer_, Application, typeLibKey, null, "OutlookSDPPlugin 1.0 Type Library"));
            // Example: on the 64-bit call this watches ...\TypeLib\<typelib id>\1.0\0\win64 for
            // the 64-bit DLL path.
            monitors_.Add(new RegistryKeyValueExistsMonitor(tracer_, Application, string.Format(@"{0}\0\{1}", typeLibKey, typeLibOS), null, dllPath, RegistryKeyValueMonitor.StringComparisonIgnoreCase));
            monitors_.Add(new RegistryKeyValueExistsMonitor(tracer_, Application, typeLibKey + @"\FLAGS", null, "0"));

            // HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Office\Outlook\Addins\OutlookSDPPlugin.Connect
            string officeAddinKey = string.Format(@"{0}Microsoft\Office\Outlook\Addins\{1}.Connect", keyPrefix, pluginName);
            monitors_.Add(new RegistryKeyValueExistsMonitor(tracer_, Application, officeAddinKey, "Description", pluginName));
            monitors_.Add(new RegistryKeyValueExistsMonitor(tracer_, Application, officeAddinKey, "FriendlyName", pluginName));
            // LoadBehavior is expected as the integer 3, not as a string.
            monitors_.Add(new RegistryKeyValueExistsMonitor(tracer_, Application, officeAddinKey, "LoadBehavior", 3));

            // HKEY_LOCAL_MACHINE\SOFTWARE\Classes\OutlookSDPPlugin.Connect
            keyPrefix = string.Format(@"HKEY_LOCAL_MACHINE\SOFTWARE\Classes\{0}.Connect", pluginName);
            // Unlike the keys above, these two always sit under
            // HKEY_LOCAL_MACHINE\SOFTWARE\Classes, even when keyPrefix includes Wow6432Node.
            monitors_.Add(new RegistryKeyValueExistsMonitor(tracer_, Application, keyPrefix, null, "Connect Class"));
            monitors_.Add(new RegistryKeyValueExistsMonitor(tracer_, Application, keyPrefix + @"\CLSID", null, PLUGIN_CLSID));
        }

        private List<BaseOSMonitor> CreateUserRegistryMonitors_(string sid, bool is64BitProcess)
        {
            // null tells SetCurrentUserProfile there is nothing new to start; CreateMonitors_
            // ignores the return value.
            if (userMonitors_.ContainsKey(sid))
                return null;

            List<BaseOSMonitor> monitors = new List<BaseOSMonitor>();
            if (is64BitProcess)
            {
                monitors.Add(CreateUserRegistryMonitor_(sid, @"SOFTWARE\Microsoft\Office\Outlook\Addins\{0}.Connect", "OutlookSDPPlugin64"));
                monitors.Add(CreateUserRegistryMonitor_(sid, @"SOFTWARE\Wow6432Node\Microsoft\Office\Outlook\Addins\{0}.Connect", "OutlookSDPPlugin"));

            }
            // A 64-bit process gets three monitors per user: the 64-bit add-in key, the
            // Wow6432Node 32-bit key and the native 32-bit key; a 32-bit process gets only this
            // one.
            monitors.Add(CreateUserRegistryMonitor_(sid, @"SOFTWARE\Microsoft\Office\Outlook\Addins\{0}.Connect", "OutlookSDPPlugin"));

            userMonitors_.Add(sid, monitors);
            monitors_.AddRange(monitors);

            return monitors;
        }

        /// <summary>
        /// regKey is a format string with {0} for the plugin name. Example: sid S and
        /// "OutlookSDPPlugin64" give
        /// HKEY_USERS\S\SOFTWARE\Microsoft\Office\Outlook\Addins\OutlookSDPPlugin64.Connect.
        /// </summary>
        private BaseOSMonitor CreateUserRegistryMonitor_(string sid, string regKey, string pluginName)
        {
            //  HKEY_USERS\<SID>\<add-in key>
            regKey = string.Format(@"HKEY_USERS\{0}\{1}", sid, string.Format(regKey, pluginName));
            tracer_.Info("Adding monitor for: {0}", regKey);
            // A monitor that reports when this key appears, matching the rule that per-user add-in
            // keys must not exist.
            return new RegistryKeyValueDoesNotExistMonitor(tracer_, Application, regKey);
        }

        #endregion
    }
}
