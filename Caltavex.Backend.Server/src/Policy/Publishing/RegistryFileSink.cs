using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using Caltavex.Utils;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Common.Agent;

namespace Caltavex.Backend.Server.Policy.Publishing
{
    /// <summary>
    /// RegistryFileSink is a publish sink that publishes the given encoded policy
    /// to a file containing <a href="http://en.wikipedia.org/wiki/.REG_files">.REG file content</a>
    /// and optionally run an executable that takes theses files as input,
    /// such as regedit.exe.
    ///
    /// It uses the <see cref="Caltavex.Utils.WinOS.RegistryFileWriter"/> utility:
    /// <list type="bullet">
    ///     <item>to write the files (or <see cref="FileWriter"/> if replaced).</item>
    ///     <item>to prepare the target folder (or <see cref="FolderCreator"/> if replaced).</item>
    /// </list>
    /// This publish sink also exposes a couple of delegates:
    /// <list type="bullet">
    ///     <item><see cref="FileWriter"/> to write files.</item>
    ///     <item><see cref="FileAppender"/> to append content to existing files.</item>
    ///     <item><see cref="FileDeleter"/> to delete files.</item>
    ///     <item><see cref="ExeRunner"/> to run an executable.</item>
    ///     <item><see cref="FolderCreator"/> to ensure the destination folder exists for the published policy.</item>
    /// </list>
    /// Theses delegates exist to improve testability.
    /// You may replace these default implementations
    /// (or use the default static methods <see cref="RegistryFileSink.DefaultFileWriter"/>, <see cref="RegistryFileSink.DefaultFileDeleter"/>, 
    /// <see cref="RegistryFileSink.DefaultFileAppender"/>, and <see cref="RegistryFileSink.DefaultExeRunner"/>). 
    /// </summary>
    public class RegistryFileSink : IPublishSink
    {
        /// <summary>
        /// Predefined configuration items for registry file sink.
        /// </summary>
        public static class ConfigItems
        {
            /// <value>Folder path where to write <code>.REG</code> files.</value>
            public const string PublishPolicyRegFilesTargetFolderString = "publishPolicyRegFilesTargetFolder";

            /// <value>File path of an executable to run once <code>.REG</code> files are written.</value>
            public const string PublishPolicyRegFilesExePathString = "publishPolicyRegFilesExePath";

            /// <value>Indicates whether the executable is to run.</value>
            public const string PublishPolicyRegFilesExeEnabledBoolean = "publishPolicyRegFilesExeEnabled";

            /// <value>File name format as <see cref="PolicyTypes"/> bitmaps and values.</value>
            public const string PublishPolicyRegFileNames = "publishPolicyRegFileNames";

            /// <value>Indicates whether to publish user policy sections.</value>
            public const string PublishPolicyRegPublishUserPolicyBoolean = "publishUserSection";

            /// <value>Indicates whether to publish machine policy sections.</value>
            public const string PublishPolicyRegPublishMachinePolicyBoolean = "publishMachineSection";

            /// <value>Indicates whether all keys in a section should be merged into one.</value>
            public const string AppendToRegFile = "appendToRegFile";

            /// <value>Optional registry path for user policy sections.</value>
            public const string CustomUserRegKey = "customUserRegKey";

            /// <value>Optional registry path for machine policy sections.</value>
            public const string CustomMachineRegKey = "customMachineRegKey";

            /// <value>Indicates whether a registry key should be included within <code>.REG</code> files.</value>
            public const string WriteDeleteKeyBoolean = "writeDeleteKey";

            /// <value>Registry key to include within the user policy <code>.REG</code> files.</value>
            public const string UserDeleteKey = "userDeleteKey";

            /// <value>Registry key to include within the machine policy <code>.REG</code> files.</value>
            public const string MachineDeleteKey = "machineDeleteKey";

            /// <value>Policy distance to write within the <code>.REG</code> files.</value>
            public const string PolicyDistance = "policyDistance";

			/// <summary>
			/// protector folder name
			/// </summary>
            public const string ProtectorFolderName = "ProtectorFolderName";

			/// <summary>
			/// encryptor folder name
			/// </summary>
            public const string EncryptorFolderName = "EncryptorFolderName";

			/// <summary>
			/// settings folder name
			/// </summary>
            public const string SettingsFolderName = "SettingsFolderName";

			/// <summary>
			/// Agent protector folder name
			/// </summary>
            public const string ProtectorAgentFolderName = "ProtectorAgentFolderName";
        }

        /// <summary>
        /// RegistryFileSink constructor.
        /// </summary>
        /// <param name="tracer">Tracer instance.</param>
        /// <param name="localizedErrorMessageHandler">A delegate for retrieving a localized error message from a given resource DLL resource table ID.</param>
        public RegistryFileSink(
            Tracer tracer,
            LocalizedErrorMessageHandler localizedErrorMessageHandler)
        {
            // Both are used on error and trace paths, so they are required up front rather than
            // checked when a publish fails.
            if (tracer == null)
            {
                throw new ArgumentNullException("tracer");
            }

            if (localizedErrorMessageHandler == null)
            {
                throw new ArgumentNullException("localizedErrorMessageHandler");
            }

            this.tracer_ = tracer;
            // Defaults talk to the real file system and process runner; the public properties let
            // tests swap them.
            this.fileWriter_ = new RegistrySinkFileWriter(DefaultFileWriter);
            this.fileDeleter_ = new RegistrySinkFileDeleter(DefaultFileDeleter);
            this.fileAppender_ = new RegistrySinkFileAppender(DefaultFileAppender);
            this.exeRunner_ = new RegistrySinkExeRunner(DefaultExeRunner);
            // Unlike the other delegates, FolderCreator may be set to null, in which case
            // WritePoliciesRegFile_ skips creating the folder.
            this.FolderCreator = CreateDestinationFolder_;
            this.localizedErrorMessageHandler_ = localizedErrorMessageHandler;
            // Default persist key names under which the last published user and machine file paths
            // are stored.
            this.LastUserRegFileKey = "LastUserRegFile";
            this.LastMachineRegFileKey = "LastMachineRegFile";
            this.UseNoMergeSubkey = true;
            // By default the executable is awaited with no time limit.
            this.ExeTimeout = TimeSpan.MaxValue;
        }

        #region Custom events

        /// <value>
        /// <see cref="TimeSpan"/> to use as execution timeout for executables ran by <see cref="DefaultExeRunner"/>.
        /// If not set, <see cref="ExeRunner"/> should block indefinitely, or <see cref="ExeRunner"/> may have its own default elsewhere.
        /// The value <see cref="TimeSpan.MaxValue"/> must wait indefinitely.
        /// </value>
        public TimeSpan ExeTimeout
        {
            get
            {
                return this.exeTimeout_;
            }
            set
            {
                this.exeTimeout_ = value;
            }
        }

		/// <summary>
		/// folder creator
		/// </summary>
        public RegistrySinkFolderCreator FolderCreator { get; set; }

        #endregion

		#region Static Default Delegates
        
		/// <summary>
		/// Default implementation for <see cref="RegistrySinkFileWriter"/>
		/// </summary>
		/// <param name="fileName">The file name to write content to.</param>
		/// <param name="body">Content.</param>
		public static void DefaultFileWriter(string fileName, string body)
        {
            // Overwrites any existing file.
            File.WriteAllText(fileName, body);
        }

		/// <summary>
		/// Default implementation for <see cref="RegistrySinkFileAppender"/>
		/// </summary>
		/// <param name="fileName">The file name to append content to.</param>
		/// <param name="body">Content.</param>
		public static void DefaultFileAppender(string fileName, string body)
        {
            // Creates the file if it is missing.
            File.AppendAllText(fileName, body);
        }

		/// <summary>
		/// Default implementation for <see cref="RegistrySinkFileDeleter"/>
		/// </summary>
		/// <param name="fileName">The file name to delete.</param>
		public static void DefaultFileDeleter(string fileName)
        {
            FileUtils.Delete(fileName);
        }

		/// <summary>
		/// Default implementation for <see cref="RegistrySinkExeRunner"/>
		/// </summary>
		/// <param name="exeFileName">The executable file name to run.</param>
		/// <param name="timeout">Timeout.</param>
		/// <param name="args">Arguments.</param>
		public static int DefaultExeRunner(string exeFileName, TimeSpan timeout, params string[] args)
        {
            // Errors already typed as SOperationAbortedException pass through unchanged so their
            // error code, such as InvalidExePath, reaches RunExecutable_.
            try
            {
                return ExecUtils.ExecuteFile(exeFileName, timeout, args);
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string message = String.Format("Failed to execute registry publish executable '{0}' ({1})",
                    exeFileName,
                    ex.Message);
                // Any other failure becomes ScriptExecFailure with the exe path and the original
                // message.
                throw SOperationAbortedException.WithFormat(Errors.ScriptExecFailure, message);
            }
        }

        #endregion

		/// <summary>
		/// dispose the object
		/// </summary>
		public void Dispose()
        {
        }

        /// <summary>
        /// Publish sink unique name.
        /// </summary>
        public string Name
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// IsMandatory is not relevant for RegistryFileSink.
        /// </summary>
        public bool IsMandatory { get { return false; } }

        /// <value>
        /// Indicates whether to add NoMerge subkey in order not to be overridden
        /// by security template merges from active directory.
        /// e.g. AppProtector/Encryptor\NoMerge\Template
        ///      AppProtector/Protector\NoMerge\Template
        ///      AppProtector/Settings\NoMerge\Template
        ///      Protector/Policies\NoMerge\Template
        /// </value>
        public bool UseNoMergeSubkey { get; set; }

        /// <value>
        /// Gets or sets the file key name which was last used by a successful 
        /// publish that published a user policy.
        /// Sink implementations should store this key name within the persist
        /// configuration container with the actual file path within the container.
        /// </value>
        public string LastUserRegFileKey
        {
            get { return this.lastUserRegFileKey_; }
            set
            {
                // A null key would break the persist lookups in UpdateLastFileKey_ and
                // DeleteExistingRegFiles_.
                if (value == null)
                {
                    throw new ArgumentNullException("LastUserRegFilekey");
                }

                this.lastUserRegFileKey_ = value;
            }
        }

        /// <value>
        /// Gets or sets the file key name which was last used by a successful 
        /// publish that published a machine policy.
        /// Sink implementations should store this key name within the persist
        /// configuration container with the actual file path within the container.
        /// </value>
        public string LastMachineRegFileKey
        {
            get { return this.lastMachineRegFileKey_; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("LastMachineRegFilekey");
                }

                this.lastMachineRegFileKey_ = value;
            }
        }

        /// <summary>
        /// Revokes the given encoded policy by deleting the relevant .REG files that might have been dropped
        /// within the destination path.
        /// </summary>
        /// <param name="config">All the sink configuration, as per descriptions for each item in <see cref="ConfigItems"/>.</param>
        /// <param name="master">Original <see cref="DlpPolicy"/> instance being published.</param>
        /// <param name="policies">Encoded policies keyed by type, as being published.</param>
        /// <param name="persist">Persistent container for file key names and file path mappings published within the last published policy.</param>
        public void Unpublish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, IConfiguration persist)
        {
            // With registry publishing disabled for this policy or config, unpublishing does
            // nothing and raises no error.
            if (!PublishSinkUtils.RegistryPublishingEnabled(master, config))
            {
                return; //quietly ignore
            }

            System.Collections.Generic.Dictionary<PolicyTypes, string> fileNames = config[ConfigItems.PublishPolicyRegFileNames] as System.Collections.Generic.Dictionary<PolicyTypes, string>;
            // The file name map is required once publishing is enabled; its absence is a
            // configuration error.
            if (fileNames == null)
            {
                throw new ArgumentNullException("PublishPolicyRegFileNames");
            }

            // Only policy types that have an entry in the file name map had a file, so others are
            // skipped.
            foreach (PolicyTypes type in policies.Keys)
            {
                string fileKey;

                if (fileNames.TryGetValue(type, out fileKey))
                {
                    string filePath = GetFilePath_(master, config, fileKey);

                    // A failed delete is only traced, so unpublishing goes on with the remaining
                    // files.
                    if (FileUtils.Delete(filePath))
                    {
                        this.tracer_.Info("Successfully deleted registry file '{0}'", filePath);
                    }
                    else
                    {
                        this.tracer_.Warning("Failed to delete registry file '{0}'", filePath);
                    }
                }
            }
        }

        /// <summary>
        /// Publish policy into registry file(s).
        /// This method supports sequential multi-threaded publishing within the same process.
        /// The caller should make sure only one publish process does the publishing at once.
        /// This method causes the <see cref="Environment.SpecialFolder"/> type to be initialized
		/// within the application domain, if it wasn't previously initialized.
        /// </summary>
        /// <param name="config">All the sink configuration, as per descriptions for each item in <see cref="ConfigItems"/>.</param>
		/// <param name="master">The master policy to be published.</param>
		/// <param name="policies">The encoded policies to be published</param>
		/// <param name="targetCulture">Unused.</param>
        /// <param name="persist">Persistent container for file key names and file path mappings published within the last published policy.</param>
        public void Publish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, CultureInfo targetCulture, IConfiguration persist)
        {
            if (!PublishSinkUtils.RegistryPublishingEnabled(master, config))
            {
                return; //quietly ignore
            }
            
            // Try fetch file names from configuration.
            System.Collections.Generic.Dictionary<PolicyTypes, string> fileNames = config[ConfigItems.PublishPolicyRegFileNames] as System.Collections.Generic.Dictionary<PolicyTypes, string>;
            if (fileNames == null)
            {
                throw new ArgumentNullException("PublishPolicyRegFileNames");
            }

            // Files from the previous publish are removed first, so a type that is no longer
            // published leaves no stale file behind.
            DeleteExistingRegFiles_(persist);

            List<string> publishedFilePaths = new List<string>();

            foreach (KeyValuePair<PolicyTypes, PublishedPolicy> policy in policies)
            {
                string fileKey;

                // Types missing from the file name map are not published and not passed to the
                // executable.
                if (fileNames.TryGetValue(policy.Key, out fileKey))
                {
                    string fileName = GetFilePath_(master, config, fileKey);
                    PublishPolicy_(master, policy.Value, policy.Key, config, persist, fileName);
                    // The path is added only when its user or machine section is enabled, so the
                    // executable receives only paths that were written.
                    if (IsSectionEnabled_(policy.Key, config))
                    {
                        publishedFilePaths.Add(fileName);
                    }
                }
            }

            // The executable runs once after all files are written, not once per file.
            RunExecutable_(config, master, publishedFilePaths);
        }

        private static bool IsSectionEnabled_(PolicyTypes type, IConfiguration config)
        {
            // A type with the User flag uses the user switch; every other type, including one with
            // neither flag, uses the machine switch.
            string name = ((type & PolicyTypes.User) > 0) ?
                ConfigItems.PublishPolicyRegPublishUserPolicyBoolean :
                ConfigItems.PublishPolicyRegPublishMachinePolicyBoolean;
            return config.HasItem(name) && Convert.ToBoolean(config[name]);
        }

        /// <summary>
        /// Execute the executable file with the given list of generated .REG files.
        /// </summary>
        /// <param name="config">All the sink configuration.</param>
        /// <param name="master">Original <see cref="DlpPolicy"/> instance being published.</param>
        /// <param name="publishedFilePaths">.REG file paths.</param>
        private void RunExecutable_(IConfiguration config, DlpPolicy master, List<string> publishedFilePaths)
        {
            // The item must exist as a boxed bool, or the cast throws; it is not wrapped in the
            // try below.
            if (!(bool)config[ConfigItems.PublishPolicyRegFilesExeEnabledBoolean])
            {
                return;
            }

            try
            {
                const int ExpectedExitCode = 0;

                // The executable is being given the policy name,
                // followed by all the .REG files that were generated
                // during this publish process.
                publishedFilePaths.Insert(0, master.Name);

                string exePath = (string)config[ConfigItems.PublishPolicyRegFilesExePathString];

                int exitCode = this.exeRunner_(exePath, this.exeTimeout_, publishedFilePaths.ToArray());

                // Any exit code other than 0 fails the publish, although the files stay written.
                if (exitCode != ExpectedExitCode)
                {
                    string message = String.Format(
                        "Registry publish executable '{0}' terminated with exit code {1}",
                        exePath,
                        exitCode);
                    this.tracer_.Warning(message);
                    throw SOperationAbortedException.WithFormat(Errors.ScriptExecFailure, message);
                }

                this.tracer_.Info(
                    "Successfully executed registry publish executable '{0}'",
                    exePath);
            }
            catch (SOperationAbortedException soae)
            {
                string exePath = (string)config[ConfigItems.PublishPolicyRegFilesExePathString];

                // An invalid path error is rethrown with a localized message that names the exe
                // path; other aborted errors pass through unchanged.
                if (Errors.InvalidExePath == soae.Error)
                {
                    throw new SOperationAbortedException(
                        soae.Error,
                        this.localizedErrorMessageHandler_(Errors.InvalidExePath, exePath));
                }
                else
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                this.tracer_.Warning(ex, "Failed to execute registry publish executable");
                // Unexpected exceptions, including a bad cast of the exe path, become
                // ScriptExecFailure.
                throw SOperationAbortedException.FromException(ex, Errors.ScriptExecFailure);
            }
        }

        /// <summary>
        /// Publish policy into registry file.
        /// </summary>
        /// <param name="master">Original <see cref="DlpPolicy"/> instance being published.</param>
        /// <param name="publishedPolicy">Encoded policy to be published.</param>
        /// <param name="type">Policy type being published.</param>
        /// <param name="config">All the sink configuration, as per descriptions for each item in <see cref="ConfigItems"/>.</param>
        /// <param name="persist">Sink implementations should store last user/machine file path names within the persist
        ///  container when publish process is completed.</param>
        /// <param name="fileName">File name to write to the registry publish file.</param>
        private void PublishPolicy_(DlpPolicy master, PublishedPolicy publishedPolicy, PolicyTypes type, IConfiguration config, IConfiguration persist, string fileName)
        {
            // Check if user/machine section was enabled in configuration.
            if (!IsSectionEnabled_(type, config))
            {
                return;
            }

            string key = GetRegKeyForPolicy_(master, type, config);
            bool appendToRegFile = config.HasItem(ConfigItems.AppendToRegFile) ?
                                    (bool)config[ConfigItems.AppendToRegFile] :
                                    false;
            // Without a configured distance, int.MaxValue is written as the Distance value.
            int distance = config.HasItem(ConfigItems.PolicyDistance) ?
                            (int)config[ConfigItems.PolicyDistance] :
                            int.MaxValue;

            WritePoliciesRegFile_(
                fileName,
                key,
                publishedPolicy.Payload,
                publishedPolicy.Signature,
                publishedPolicy.DefinitionsPayload,
                publishedPolicy.DefinitionsSignature,
                appendToRegFile, GetDeleteKey_(type, config),
                distance);

            // Recorded only after the file is written, so the next publish deletes only files that
            // were actually produced.
            UpdateLastFileKey_(persist, fileName, type);
        }

        /// <summary>
        /// Get the registry keys that the file needs to be written to.
        /// If there are several keys, they are concatenated with "\n".
        /// </summary>
        /// <param name="policy">Policy to read body names from.</param>
        /// <param name="type">Policy type to publish.</param>
        /// <param name="config">All the sink configuration.</param>
        /// <returns>Registry key or keys to write to separated by \n.</returns>
        private static string GetRegKeyForPolicy_(DlpPolicy policy, PolicyTypes type, IConfiguration config)
        {
            // A custom key in the configuration takes priority and skips both the body checks and
            // AdaptPath.
            string customRegKeyItemName = ((type & PolicyTypes.User) > 0) ?
                ConfigItems.CustomUserRegKey :
                ConfigItems.CustomMachineRegKey;

            if (config.HasItem(customRegKeyItemName))
            {
                return Convert.ToString(config[customRegKeyItemName]);
            }

            string key;

            // Body checks run in a fixed order, so a policy having several of these bodies gets
            // the key of the first match.
            if (policy.HasBody("$$$protector"))
            {
                if ((type & PolicyTypes.Machine) > 0)
                {
                    key = PublishConstants.DPSRegistryKeys.ProtectorMachineKey;
                }
                else
                {
                    key = PublishConstants.DPSRegistryKeys.ProtectorUserKey;
                }
            }
            else if (policy.HasBody("$$$encryptor"))
            {
                // Encryptor and agent protector policies use the machine key even when the type is
                // User.
                key = PublishConstants.DPSRegistryKeys.EncryptorMachineKey;
            }
            else if (policy.HasBody("$$$settings"))
            {
                if ((type & PolicyTypes.Machine) > 0)
                {
                    key = PublishConstants.DPSRegistryKeys.SettingsMachineKey;
                }
                else
                {
                    key = PublishConstants.DPSRegistryKeys.SettingsUserKey;
                }
            }
            else if (policy.HasBody("$$$agentprotector"))
            {
                    key = PublishConstants.DPSRegistryKeys.ProtectorAgentMachineKey;
            }
            else
            {
                throw new SOperationAbortedException(Errors.UnsupportedPolicyFileType);
            }

            // The built-in keys go through AgentEnvironmentUtils.AdaptPath; the custom key
            // returned above does not.
            return AgentEnvironmentUtils.AdaptPath(key);
        }

        /// <summary>
        /// Get (optional) extra delete keys defined within the configuration.
        /// </summary>
        /// <param name="type">Policy type.</param>
        /// <param name="config">All the sink configuration.</param>
        /// <returns>Extra delete registry key to write to the .REG files being generated,
        /// or String.Empty.</returns>
        private static string GetDeleteKey_(PolicyTypes type, IConfiguration config)
        {
            if (config.HasItem(ConfigItems.WriteDeleteKeyBoolean) &&
                Convert.ToBoolean(config[ConfigItems.WriteDeleteKeyBoolean]))
            {
                // Only used when writing is enabled; a missing user or machine delete key converts
                // to an empty string, which then writes no delete key.
                return Convert.ToString(((type & PolicyTypes.User) > 0) ?
                    config[ConfigItems.UserDeleteKey] :
                    config[ConfigItems.MachineDeleteKey]);
            }

            return String.Empty;
        }

        /// <summary>
        /// Store a policy file related key name with the actual file path within the persist container.
        /// </summary>
        /// <param name="persist">IConfiguration instance to put the value in.</param>
        /// <param name="fileName">File path to put in the value.</param>
        /// <param name="type">Policy type.</param>
        private void UpdateLastFileKey_(IConfiguration persist, string fileName, PolicyTypes type)
        {
            persist.AcquireModificationLock();
            try
            {
                // The Machine flag is tested here while the section choice tests User, so a type
                // having both flags reads the user switch but stores the machine file key.
                string fileKey = ((type & PolicyTypes.Machine) > 0) ?
                    this.LastMachineRegFileKey :
                    this.LastUserRegFileKey;

                persist[fileKey] = fileName;
            }
            finally
            {
                persist.ReleaseModificationLock();
            }
        }

        /// <summary>
        /// Delete .REG files that were previously published.
        /// </summary>
        /// <param name="config">IConfiguration instance to read the values out of.</param>
        private void DeleteExistingRegFiles_(IConfiguration config)
        {
            // Deletion is best effort; any failure is traced at Info level and publishing goes on.
            try
            {
                // The last file paths are read by the key names from the persist container
                // where UpdateLastFileKey_ stores them.
                this.fileDeleter_((string)config[LastUserRegFileKey]);
                this.fileDeleter_((string)config[LastMachineRegFileKey]);
            }
            catch (Exception e)
            {
                this.tracer_.Info(e, "Failed to delete previously published registry files");
            }
        }

        /// <summary>
        /// Ensure the given destination path is available.
        /// </summary>
        /// <param name="path">Path to create (if needed).</param>
        private static void CreateDestinationFolder_(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// Gets or sets the registry file writer delegate for testability purposes.
        /// </summary>
        /// <remarks>
        /// This delegate is required for a factory method,
        /// where each call may fail without affecting remaining successful calls.
        /// The alternative was to allow appending within one file which was found to
        /// be a bit less robust than splitting the files into different pathes and .REG files.
        /// </remarks>
        public RegistrySinkFileWriter FileWriter
        {
            get { return this.fileWriter_; }
            set
            {
                // Null delegates are rejected so the calls below never need a null check.
                ArgumentGuard.NotNull(value, "value");
                this.fileWriter_ = value;
            }
        }

        /// <summary>
        /// Gets or sets the file deleter delegate, which removes the specified file.
        /// </summary>
        public RegistrySinkFileDeleter FileDeleter
        {
            get { return this.fileDeleter_; }
            set
            {
                ArgumentGuard.NotNull(value, "value");
                this.fileDeleter_ = value;
            }
        }

        /// <summary>
        /// Gets or sets the file appender delegate, which appends a file in a destination path to the content of itself.
        /// </summary>
        public RegistrySinkFileAppender FileAppender
        {
            get { return this.fileAppender_; }
            set
            {
                ArgumentGuard.NotNull(value, "value");
                this.fileAppender_ = value;
            }
        }

        /// <summary>
        /// Gets or sets the executable runner delegate, which runs the given executable.
        /// </summary>
        public RegistrySinkExeRunner ExeRunner
        {
            get { return this.exeRunner_; }
            set
            {
                ArgumentGuard.NotNull(value, "value");
                this.exeRunner_ = value;
            }
        }

        #region Keys

        private void WritePoliciesRegFile_(string fileName, string key, byte[] payload, byte[] signature, byte[] defPayload, byte[] defSignature, bool append, string deleteKey, int distance)
        {
            try
            {
                // The folder is created first because the default writer and appender do not
                // create missing directories.
                if (this.FolderCreator != null)
                {
                    this.FolderCreator(Path.GetDirectoryName(fileName));
                }

                // The whole .REG text is built in memory, so the file is written or appended in
                // one call.
                StringWriter sw = new StringWriter();
                // The append flag is passed to the writer too, which changes how it writes the
                // content for a file that already exists.
                using (RegistryFileWriter rw = new RegistryFileWriter(sw, append))
                {
                    // The delete key comes before the policy key, so it is applied before the new
                    // values are written.
                    if (!string.IsNullOrEmpty(deleteKey))
                    {
                        rw.WriteKey(deleteKey);
                    }

                    if (key != null)
                    {
                        WritePolicy_(rw, key, payload, signature, defPayload, defSignature, distance);
                    }
                }

                if (append)
                {
                    this.fileAppender_(fileName, sw.ToString());
                }
                else
                {
                    this.fileWriter_(fileName, sw.ToString());
                }

                this.tracer_.Info("Successfully published policy to registry file '{0}'", fileName);
            }
            catch (Exception e)
            {
                // Any failure, including from folder creation or a delegate, is reported as
                // GenericInternalError naming the file.
                throw SOperationAbortedException.WithFormat(e, Errors.GenericInternalError, "Failed to publish policy as '{0}'", fileName);
            }
        }

        #endregion

        private static void WritePolicy_(RegistryFileWriter rw, string key, byte[] payload, byte[] signature, byte[] defPayload, byte[] defSignature, int distance)
        {
            rw.WriteKey(key);
            // Unlike the SCC file, sizes here are byte counts of the raw payload, and the data is
            // written as hex.
            rw.WriteDwordValue("PolicySize", payload.Length);
            rw.WriteMultiEntriesHexValue("Policy", payload, PublishConstants.MaxPolicyChunkLengthInBytes);
            rw.WriteHexValue("Signature", signature);
            rw.WriteDwordValue("Distance", distance);
            // The definitions payload and signature must not be null, since their length and bytes
            // are written unconditionally.
            rw.WriteDwordValue("DefinitionsSize", defPayload.Length);
            rw.WriteMultiEntriesHexValue("Definitions", defPayload, PublishConstants.MaxPolicyChunkLengthInBytes);
            rw.WriteHexValue("DefinitionsSignature", defSignature);
        }

        /// <summary>
        /// The folder comes from the same body checks and order as GetRegKeyForPolicy_; result is
        /// target folder, then type folder, then file name.
        /// </summary>
        private static string GetFilePath_(DlpPolicy policy, IConfiguration config, string fileName)
        {
            string folderName;

            if (policy.HasBody("$$$protector"))
            {
                folderName = Convert.ToString(config[ConfigItems.ProtectorFolderName]);
            }
            else if (policy.HasBody("$$$encryptor"))
            {
                folderName = Convert.ToString(config[ConfigItems.EncryptorFolderName]);
            }
            else if (policy.HasBody("$$$settings"))
            {
                folderName = Convert.ToString(config[ConfigItems.SettingsFolderName]);
            }
            else if (policy.HasBody("$$$agentprotector"))
            {
                folderName = Convert.ToString(config[ConfigItems.ProtectorAgentFolderName]);
            }
            else
            {
                throw new SOperationAbortedException(Errors.UnsupportedPolicyFileType, policy.Id);
            }

            // The target folder item is cast to string; if it is missing, Path.Combine throws on
            // the null.
            return Path.Combine(
                (string)config[ConfigItems.PublishPolicyRegFilesTargetFolderString],
                Path.Combine(
                    folderName,
                    fileName));
        }

        #region Members

        private readonly Tracer tracer_;
        private readonly LocalizedErrorMessageHandler localizedErrorMessageHandler_;
        private RegistrySinkFileWriter fileWriter_;
        private RegistrySinkFileDeleter fileDeleter_;
        private RegistrySinkExeRunner exeRunner_;
        private RegistrySinkFileAppender fileAppender_;
        private string lastUserRegFileKey_;
        private string lastMachineRegFileKey_;
        private TimeSpan exeTimeout_;

        #endregion
    }
}
