using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Caltavex.Common.Events
{
    /// <summary>
    /// One event, as an agent, the console or the server raises it: a set of named attributes
    /// (<see cref="Attributes"/>) written as the attributes of one XML element. Id, type, scope,
    /// user and times are attributes too.
    /// </summary>
    [Serializable]
    public class Event
    {
        /// <summary>The XML tag of one event.</summary>
        public const string EventTag = "EV";
        /// <summary>The XML tag of a list of events.</summary>
        public const string EventXmlTag = "Events";
        /// <summary>Separates the values of a multi-valued attribute.</summary>
        public const string MultivalueDelimiter = ";";
        /// <summary>The format of the time attributes (invariant culture).</summary>
        public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>The first sequence number an agent gives.</summary>
        public const ulong MinSequenceNumber = 1;
        /// <summary>The last sequence number before the sequence wraps to <see cref="MinSequenceNumber"/>.</summary>
        public const ulong MaxSequenceNumber = uint.MaxValue;

        /// <summary>The attribute names: each constant is the name of the XML attribute that holds it.</summary>
        public static class Attributes
        {
            public const string Id = "Id";
            public const string Type = "Type";
            public const string AVScanResult = "AVScanResult";
            public const string ApplicationResolverFieldAppContact = "ApplicationResolverFieldAppContact";
            public const string ApplicationResolverFieldAppManufacturer = "ApplicationResolverFieldAppManufacturer";
            public const string ApplicationResolverFieldAppName = "ApplicationResolverFieldAppName";
            public const string ApplicationResolverFieldAppProductCode = "ApplicationResolverFieldAppProductCode";
            public const string ApplicationResolverFieldAppProductName = "ApplicationResolverFieldAppProductName";
            public const string ApplicationResolverFieldAppVersion = "ApplicationResolverFieldAppVersion";
            public const string ApplicationResolverFieldAppWebSite = "ApplicationResolverFieldAppWebSite";
            public const string ApplicationResolverFieldCertIssuedTo = "ApplicationResolverFieldCertIssuedTo";
            public const string ApplicationResolverFieldCertPublisher = "ApplicationResolverFieldCertPublisher";
            public const string ApplicationResolverFieldExeCompanyName = "ApplicationResolverFieldExeCompanyName";
            public const string ApplicationResolverFieldExeDescription = "ApplicationResolverFieldExeDescription";
            public const string ApplicationResolverFieldExeHash = "ApplicationResolverFieldExeHash";
            public const string ApplicationResolverFieldExeInternalName = "ApplicationResolverFieldExeInternalName";
            public const string ApplicationResolverFieldExeName = "ApplicationResolverFieldExeName";
            public const string ApplicationResolverFieldExeOriginalName = "ApplicationResolverFieldExeOriginalName";
            public const string ApplicationResolverFieldExeSize = "ApplicationResolverFieldExeSize";
            public const string ApplicationResolverFieldExeVersion = "ApplicationResolverFieldExeVersion";
            public const string ApplicationResolverFieldInstallType = "ApplicationResolverFieldInstallType";
            public const string BuiltinGroup = "BuiltinGroup";
            public const string CertificateStoreTamperingCertificateAdded = "CertificateStoreTamperingCertificateAdded";
            public const string ContentInspectionResult = "ContentInspectionResult";
            public const string ContentInspectionTimeGMT = "ContentInspectionTimeGMT";
            public const string ContentInspectionTimeLocal = "ContentInspectionTimeLocal";
            public const string CustomGroup = "CustomGroup";
            public const string DataControlApplicationGroupName = "DataControlApplicationGroupName";
            public const string DataControlChannel = "DataControlChannel";
            public const string DataControlClassificationNames = "DataControlClassificationNames";
            public const string DataControlClassificationRuleTypes = "DataControlClassificationRuleTypes";
            public const string DataControlClassifyAdded = "DataControlClassifyAdded";
            public const string DataControlClassifyRemoved = "DataControlClassifyRemoved";
            public const string DataControlClassifySuccesses = "DataControlClassifySuccesses";
            public const string DataControlDestinationDisplayName = "DataControlDestinationDisplayName";
            public const string DataControlIncidentData = "DataControlIncidentData";
            public const string DataControlKeywords = "DataControlKeywords";
            public const string DataControlMailAttachmentsNames = "DataControlMailAttachmentsNames";
            public const string DataControlMailAttachmentsNumber = "DataControlMailAttachmentsNumber";
            public const string DataControlMailBcc = "DataControlMailBcc";
            public const string DataControlMailCc = "DataControlMailCc";
            public const string DataControlMailFrom = "DataControlMailFrom";
            public const string DataControlMailPriority = "DataControlMailPriority";
            public const string DataControlMailSubject = "DataControlMailSubject";
            public const string DataControlMailTo = "DataControlMailTo";
            public const string DataControlMonitoringLevel = "DataControlMonitoringLevel";
            public const string DataControlNetworkShareDestination = "DataControlNetworkShareDestination";
            public const string DataControlPrimaryClassificationId = "DataControlPrimaryClassificationId";
            public const string DataControlPrinterName = "DataControlPrinterName";
            public const string DataControlRules = "DataControlRules";
            public const string DataControlSecondaryClassificationNames = "DataControlSecondaryClassificationNames";
            public const string DataControlSecurityRuleName = "DataControlSecurityRuleName";
            public const string DataControlSensitivityLevel = "DataControlSensitivityLevel";
            public const string DataControlUserInsertedFreeText = "DataControlUserInsertedFreeText";
            public const string DataControlUserJustificationText = "DataControlUserJustificationText";
            public const string DataControlWebDestinationURL = "DataControlWebDestinationURL";
            public const string DataControlWebReferrerURL = "DataControlWebReferrerURL";
            public const string Details = "Details";
            public const string DeviceDescription = "DeviceDescription";
            public const string DeviceHardwareId = "DeviceHardwareId";
            public const string DeviceInfo = "DeviceInfo";
            public const string DeviceInstanceId = "DeviceInstanceId";
            public const string DiscoveryFilePath = "DiscoveryFilePath";
            public const string DiskSize = "DiskSize";
            public const string DriveLetter = "DriveLetter";
            public const string EffectivePolicies = "EffectivePolicies";
            public const string EventContentInspectionStatus = "EventContentInspectionStatus";
            public const string EventEncodingLength = "EventEncodingLength";
            public const string EventEncodingOffset = "EventEncodingOffset";
            public const string EventTimeGMT = "EventTimeGMT";
            public const string EventTimeLocal = "EventTimeLocal";
            public const string FileAccessGMT = "FileAccessGMT";
            public const string FileAccessLocal = "FileAccessLocal";
            public const string FileCreationGMT = "FileCreationGMT";
            public const string FileExtension = "FileExtension";
            public const string FileModificationGMT = "FileModificationGMT";
            public const string FileName = "FileName";
            public const string FileOperation = "FileOperation";
            public const string FileRemoteAccessLocal = "FileRemoteAccessLocal";
            public const string FileShadowingEncryptionKey = "FileShadowingEncryptionKey";
            public const string FileShadowingFlags = "FileShadowingFlags";
            public const string FileShadowingInitializationVector = "FileShadowingInitializationVector";
            public const string FileSize = "FileSize";
            public const string FileTypeName = "FileTypeName";
            public const string HeaderAgentType = "HeaderAgentType";
            public const string HeaderClientBuildNumber = "HeaderClientBuildNumber";
            public const string HeaderClientHost = "HeaderClientHost";
            public const string HeaderClientId = "HeaderClientId";
            public const string HeaderClientVersion = "HeaderClientVersion";
            public const string HeaderHardwareType = "HeaderHardwareType";
            public const string HeaderOSName = "HeaderOSName";
            public const string HeaderOSServicePack = "HeaderOSServicePack";
            public const string IHDEEncryptionCompletionTime = "IHDEEncryptionCompletionTime";
            public const string IHDEEncryptionStartTime = "IHDEEncryptionStartTime";
            public const string IHDEProgress = "IHDEProgress";
            public const string IHDEStatus = "IHDEStatus";
            public const string IP4Address = "IP4Address";
            public const string LongMediaFingerprint = "LongMediaFingerprint";
            public const string MachinePolicies = "MachinePolicies";
            public const string MissedEventsFirstGMT = "MissedEventsFirstGMT";
            public const string MissedEventsFirstSequence = "MissedEventsFirstSequence";
            public const string MobileDeviceAuthenticationMethod = "MobileDeviceAuthenticationMethod";
            public const string MobileDeviceId = "MobileDeviceId";
            public const string MobileDeviceType = "MobileDeviceType";
            public const string MobileDeviceUserAgent = "MobileDeviceUserAgent";
            public const string NetworkAuth = "NetworkAuth";
            public const string NetworkEncrypt = "NetworkEncrypt";
            public const string PolicyId = "PolicyId";
            public const string PolicyName = "PolicyName";
            public const string PolicyRevision = "PolicyRevision";
            public const string PolicyType = "PolicyType";
            public const string Port = "Port";
            public const string ProcessingClientBuildNumber = "ProcessingClientBuildNumber";
            public const string ProcessingClientHost = "ProcessingClientHost";
            public const string ProcessingClientId = "ProcessingClientId";
            public const string ProcessingClientOSName = "ProcessingClientOSName";
            public const string ProcessingClientVersion = "ProcessingClientVersion";
            public const string ProcessingConsoleHost = "ProcessingConsoleHost";
            public const string ProcessingDeviceDistinctId = "ProcessingDeviceDistinctId";
            public const string ProcessingDeviceModel = "ProcessingDeviceModel";
            public const string ProcessingDevicePort = "ProcessingDevicePort";
            public const string ProcessingDeviceVendor = "ProcessingDeviceVendor";
            public const string ProcessingDiscoveryRescanRevision = "ProcessingDiscoveryRescanRevision";
            public const string ProcessingHardwareType = "ProcessingHardwareType";
            public const string ProcessingMissedEventsCount = "ProcessingMissedEventsCount";
            public const string ProcessingTextSearch = "ProcessingTextSearch";
            public const string ProcessingTime = "ProcessingTime";
            public const string RemoteComputer = "RemoteComputer";
            public const string Scope = "Scope";
            public const string SecureDeviceStatus = "SecureDeviceStatus";
            public const string SecurityIncidentIdentifier = "SecurityIncidentIdentifier";
            public const string Sequence = "Sequence";
            public const string ShortMediaFingerprint = "ShortMediaFingerprint";
            public const string SubmitTypeFailed = "SubmitTypeFailed";
            public const string SuspensionDuration = "SuspensionDuration";
            public const string TamperingCode = "TamperingCode";
            public const string User = "User";
            public const string UserClassificationAutomaticResult = "UserClassificationAutomaticResult";
            public const string UserClassificationEvaluated = "UserClassificationEvaluated";
            public const string UserClassificationId = "UserClassificationId";
            public const string UserClassificationName = "UserClassificationName";
            public const string UserClassificationRules = "UserClassificationRules";
            public const string UserClassificationUserDecision = "UserClassificationUserDecision";
            public const string VolumeLabel = "VolumeLabel";
            public const string X = "X";
        }

        /// <summary>The event ids.</summary>
        public enum Ids
        {
            None = 0,
            AGENT_TAMPERING = 1,
            AdminEncryptionFormatStarted = 2,
            AdminEncryptionFormatStopped = 3,
            AdminEncryptionMountStarted = 4,
            AdminEncryptionMountStopped = 5,
            AdminUserLogon = 6,
            Allowed = 7,
            AllowedForTemplate = 8,
            AllowedLocalLogonUntrustedRsaKey = 9,
            AllowedOffline = 10,
            AllowedOnce = 11,
            Application = 12,
            ApplicationResolver = 13,
            ApplicationResolverHit = 14,
            Authentication = 15,
            BLACKLIST = 16,
            BUSE_MASSAGE = 17,
            BackupLogsCreatationFailed = 18,
            BackupLogsCreated = 19,
            BackupSystemConfigurationCreatationFailed = 20,
            BackupSystemConfigurationCreated = 21,
            Blocked = 22,
            CentrallyManagedDeviceBlackListed = 23,
            CentrallyManagedDeviceConnected = 24,
            CentrallyManagedDeviceDisconnected = 25,
            ChangeGlobalPolicy = 26,
            ClearedCacheEventLog = 27,
            ClientAllowed = 28,
            ClientAllowedEncrypted = 29,
            ClientAskUserAbort = 30,
            ClientAskUserProceed = 31,
            ClientBackupPolicyResumed = 32,
            ClientBackupPolicySuspended = 33,
            ClientBlocked = 34,
            ClientClassifyAbort = 35,
            ClientClassifyProceed = 36,
            ClientConnectionAlive = 37,
            ClientConsoleApproved = 38,
            ClientConsoleAskUserAbort = 39,
            ClientConsoleAskUserProceed = 40,
            ClientConsoleChangePassword = 41,
            ClientConsoleClassifyAbort = 42,
            ClientConsoleClassifyProceed = 43,
            ClientConsoleCreated = 44,
            ClientConsoleDeleteQueues = 45,
            ClientConsoleDenied = 46,
            ClientConsoleEncryptFileAbort = 47,
            ClientConsoleEncryptFileProceed = 48,
            ClientConsoleError = 49,
            ClientConsoleExpired = 50,
            ClientConsoleLogin = 51,
            ClientConsolePolicyUpdate = 52,
            ClientConsoleQuery = 53,
            ClientConsoleRemoved = 54,
            ClientConsoleTransferred = 55,
            ClientConsoleUnknown = 56,
            ClientContentInspectionWarning = 57,
            ClientDisconnect = 58,
            ClientEncryptFileAbort = 59,
            ClientEncryptFileProceed = 60,
            ClientEncrypted = 61,
            ClientFailedToSendEvents = 62,
            ClientLimitExceeded = 63,
            ClientReadOnly = 64,
            ClientResetStatusSucceeded = 65,
            ClientRestricted = 66,
            ClientSemiAllowed = 67,
            ClientSuspended = 68,
            ClientTamper = 69,
            ClipboardCopy = 70,
            ClipboardPaste = 71,
            ConsoleFileShadowed = 72,
            CreateNewPolicy = 73,
            DBTablesReachedMinRows = 74,
            DISCOVERY_COMPLETE = 75,
            DISCOVERY_STARTED = 76,
            DISCOVERY_STOPPED = 77,
            DeletePolicy = 78,
            DeviceActivated = 79,
            DeviceAttached = 80,
            DeviceDeactivated = 81,
            DeviceDeletedFromConsole = 82,
            DeviceNotRegistered = 83,
            DeviceRegistered = 84,
            DirectorySync = 85,
            DiscoveryAbortedOnAdded = 86,
            DiscoveryAbortedOnExisting = 87,
            DiscoveryRescan = 88,
            DiskEncrypted = 89,
            EndPointProtectorDeviceEncryptionProcess = 90,
            EndPointProtectorSecureDeviceFirstUse = 91,
            EndPointProtectorUpdateDevice = 92,
            EtpBlocked = 93,
            EtpToTp = 94,
            EventSessionDiscarded = 95,
            FailedLoadMachineDataFromDB = 96,
            FileAccess = 97,
            FileAccessToRemovable = 98,
            FileAttach = 99,
            FileAttachNotAllowed = 100,
            FileAttachScanBlock = 101,
            FileCreate = 102,
            FileDetach = 103,
            FileEncryptionKeyRecover = 104,
            FileOpen = 105,
            FileOperationTemporarilyAllowed = 106,
            FileRead = 107,
            FileSHADOW = 108,
            FileWrite = 109,
            FileWriteAllowed = 110,
            FileWriteBlocked = 111,
            GroupChangedToRo = 112,
            GroupChangedToRw = 113,
            HIT_APP_EVENT = 114,
            HardDiskEncryptKeyRecover = 115,
            HardDiskEncrypted = 116,
            HardDiskUnencrypted = 117,
            Heartbeat = 118,
            IHDEFinished = 119,
            IHDEInstallationError = 120,
            IHDEPaused = 121,
            IHDERemovedCanceled = 122,
            IHDERemovedCompleted = 123,
            IHDERemovedFailed = 124,
            IHDEStartEncryption = 125,
            IHDEStatus = 126,
            INCIDENT_COPY_TO_PORTABLE_DEVICE = 127,
            INCIDENT_COPY_TO_PORTABLE_DEVICE_USB_OFF = 128,
            INCIDENT_COPY_TO_PORTABLE_DEVICE_USB_ON = 129,
            INCIDENT_COPY_TO_PORTABLE_DEVICE_US_OFF = 130,
            INCIDENT_COPY_TO_PORTABLE_DEVICE_US_ON = 131,
            INCIDENT_DESTINATION_IS_PORTABLE_DEVICE = 132,
            INCIDENT_OUTLOOK = 133,
            INCIDENT_WRITE_TO_FIXED_DISK = 134,
            INCIDENT_WRITE_TO_LAN = 135,
            InsertStorage = 136,
            Inspector_ClassificationTrainingStatus = 137,
            LicensingInfo = 138,
            LocalDrive = 139,
            Login = 140,
            MachineBlocked = 141,
            MadeWritable = 142,
            Maintenance = 143,
            ManagementPolicy = 144,
            MediaFileCreate = 145,
            MediaFileOpen = 146,
            MediaFileRead = 147,
            MediaFileWrite = 148,
            MediaInserted = 149,
            MediaRemoved = 150,
            NEW_APP_EVENT = 151,
            NetworkFileAccess = 152,
            NotAllowedOnce = 153,
            OTPGenerated = 154,
            PORTABLE_STORAGE = 155,
            PauseShadowRejectAllResume = 156,
            PauseShadowRejectProcessContinue = 157,
            PeriodicScanIsAboutToStart = 158,
            PolicyArrived = 159,
            ProcessScanningBlocked = 160,
            ProcessingMissingEvents = 161,
            QueryRights = 162,
            ReaderConnected = 163,
            ReaderDisconnected = 164,
            Readonly = 165,
            RemoteFileLogging = 166,
            RemovableDrive = 167,
            Removed = 168,
            Resumed = 169,
            SF_EVE_0250_SERVICE_STOPPED = 170,
            STORAGE_ACCESS = 171,
            STORAGE_DRIVE = 172,
            ScanCompletedSuccessfully = 173,
            ScheduledReportFailed = 174,
            SecurityActionLimitExceeded = 175,
            ServerClientAdmin = 176,
            ServerClientAdminCompleted = 177,
            ServerClientAdminFileEncryptionTool = 178,
            ServerClientDisconnect = 179,
            ServerClientError = 180,
            ServerClientLicenseViolation = 181,
            ServerClientPolicyResumed = 182,
            ServerClientPolicySuspended = 183,
            ServerClientPolicyUpdateFailed = 184,
            ServerClientPolicyUpdated = 185,
            ServerClientSAConnect = 186,
            ServerClientSADisconnect = 187,
            ServerClientSAEnd = 188,
            ServerClientSAOperation = 189,
            ServerClientSAStart = 190,
            ServerClientStorageEncryptionCompleted = 191,
            ServerClientStorageEncryptionInitialized = 192,
            ServerClientStorageEncryptionReInitialized = 193,
            ServerClientStorageEncryptionRemoved = 194,
            ServerClientStorageFormatAttempt = 195,
            ServerClientStorageMobileAdministration = 196,
            ServerClientStoragePasswordSet = 197,
            SessionNotSentForSometime = 198,
            Shutdown = 199,
            Startup = 200,
            StoppedScanningPause = 201,
            StorageExists = 202,
            Suspended = 203,
            SuspensionExtended = 204,
            SystemRelatedEvents = 205,
            TamperingCertificateStore = 206,
            TamperingDetected = 207,
            TamperingKernelDriverFileCorrupted = 208,
            TamperingKernelDriverFileRemoved = 209,
            TamperingKernelDriverFilesAdded = 210,
            TamperingKernelDriverLoaded = 211,
            TamperingKernelDriverServiceStopped = 212,
            TamperingKernelDriverThreadBlocked = 213,
            TamperingKernelDriverUnloaded = 214,
            TpToEtpReadOnly = 215,
            UnServeDevices = 216,
            Uninstall = 217,
            UserClassificationSetSuccessfulMatchEvent = 218,
            UserEventLogging = 219,
            UserLogin = 220,
            UserLogout = 221,
            WEB_CONSOLE_USER_LOGGED_OFF_SUCCESSFULLY = 222,
            WEB_CONSOLE_USER_LOGIN_SUCCESSFUL = 223,
            InPlaceEncryptionDecryptionSessionKeyExchanged = 224,
            OptionalNotificationShown = 225,
            DataControlReportEvents = 226
        }

        /// <summary>Where an event comes from or what it is about.</summary>
        public enum Scopes
        {
            ADMINISTRATION = 0,
            APPLICATION = 1,
            Admin = 2,
            AdminUser = 3,
            Agent = 4,
            Application = APPLICATION,
            ApplicationControl = 5,
            BDEP = 6,
            BUILT_IN = 7,
            Bluetooth = 8,
            CdromMediaType = 9,
            Center = 10,
            ClientFileLog = 11,
            ClientMail = 12,
            ClientWebFile = 13,
            CloudStorage = 14,
            ConsoleAgentManagement = 15,
            DATA_CONTROL = 16,
            DATA_INSPECTOR = 17,
            DATE_INSPECTION_INCIDENT = 18,
            DEVICE = 19,
            Data = 20,
            Device = DEVICE,
            Discovery = 21,
            ENGINE = 22,
            EndpointSecurity = 23,
            ExtendedProtocoollStorage = 24,
            External = 25,
            File = 26,
            Global = 27,
            INSPECTOR = 28,
            Inspector = INSPECTOR,
            Internal = 29,
            LastInLogic = 30,
            LocalDrives = 31,
            MachineStartup = 32,
            ManagementConsole = 33,
            Media = 34,
            MediaDevice = 35,
            MediaFile = 36,
            Mobile = 37,
            Modem = 38,
            Monitoring = 39,
            OUTLOOK_INSPECTION_INCIDENT = 40,
            POLICIES = 41,
            POLICY_INSPECTION_INCIDENT = 42,
            Policies = POLICIES,
            Port = 43,
            RemoteFile = 44,
            RemovableMediaType = 45,
            SDEP = 46,
            Server = 47,
            Service = 48,
            Settings = 49,
            Storage = 50,
            SystemMessage = 51,
            TAMPERING = 52,
            TPEP = 53,
            Tampering = TAMPERING,
            USB_GUARD_TRANSFER_INCIDENT = 54,
            UserStartup = 55,
            WDEP = 56,
            WEB_CONSOLE = 57,
            WiFi = 58,
            WiFiConnection = 59,
            Wifi = WiFi,
            _admin = Admin,
            FileProtectionLayerFileShadow = 60,
            BackendStorageEncryption = 61,
            Incident = 62,
            LOCAL = 63
        }

        /// <summary>How an event is handled: logged, alerted...</summary>
        public enum Types : uint
        {
            Log = 1,
            Alert = 2,
            Client = 3,
            Stateful = 4,
            Generic = 5,
            InspectorEvent = 6,
            RawEvent = 7,
            eventInspectorStatus = 8,
            event_inspector_runtime = 9
        }

        /// <summary>The file operations an event reports.</summary>
        public enum FileOperations
        {
            Read, Write, Create, Delete, Rename, Copy, Move, Append, ReadEncrypted, WriteEncrypted,
            Burning, BurningUnencrypted, BurnMediaStarted, BurnMediaFinished, Duplicate, SaveAs,
            ModifyMetadata, DecryptOffline, VirtualMount, Activate
        }

        /// <summary>Sub-ids of tampering and repository events.</summary>
        public enum SubIds
        {
            ShadowRepository, TamperingKernelDriverLoad, TamperingKernelDriverUnload, TamperingKernelDriverStopService,
            TamperingKernelDriverFileAdd, TamperingKernelDriverFileRemove, TamperingKernelDriverFileCorrut
        }

        /// <summary>How shadowed file data was stored.</summary>
        [Flags]
        public enum FileShadowDataFlags
        {
            None = 0,
            Compressed = 1,
            Encrypted = 2
        }

        /// <summary>How a shadowed file's content was sent (the numbers of <see cref="FileShadowDataFlags"/>).</summary>
        [Flags]
        public enum FileShadowingFlags
        {
            None = 0,
            FileCompressed = 1,
            FileEncrypted = 2
        }

        /// <summary>Results of an anti-virus scan log.</summary>
        public enum AvLogResult
        {
            Scanned, FailedToScan
        }

        /// <summary>The device dimensions an event is counted in.</summary>
        public enum Dimensions
        {
            DEVICE, DATA_DEVICE, HDE_DEVICE, L_USB
        }

        /// <summary>Results of a content inspection.</summary>
        public enum ContentInspectionResults
        {
            NoMatch, Match, ParsingFailed
        }

        /// <summary>Classification event ids.</summary>
        public enum Classify_Ids
        {
            ClassifySuccess
        }

        private readonly Dictionary<string, string> attributes_;

        /// <summary>Creates an event with no attributes.</summary>
        public Event()
        {
            attributes_ = new Dictionary<string, string>();
        }

        /// <summary>Creates a log event of the given id.</summary>
        public Event(Ids id) : this(id, Types.Log, Scopes.Agent, null)
        {
        }

        /// <summary>Creates a log event of the given id and scope.</summary>
        public Event(Ids id, Scopes scope) : this(id, Types.Log, scope, null)
        {
        }

        /// <summary>
        /// Creates an event stamped with the current time, of the type an event action gives: an
        /// alert for an action that alerts, else a log.
        /// </summary>
        public Event(Ids id, Policy.EventActions action, Scopes scope, string user)
            : this(id, (action & (Policy.EventActions.Alert | Policy.EventActions.AlertOnly | Policy.EventActions.AlertOnLog |
                Policy.EventActions.RemoteAlert)) != 0 ? Types.Alert : Types.Log, scope, user)
        {
        }

        /// <summary>Creates an event stamped with the current time.</summary>
        public Event(Ids id, Types type, Scopes scope, string user) : this()
        {
            Id = id;
            Type = type;
            Scope = scope;
            if (user != null)
            {
                User = user;
            }
            GMTTime = DateTime.UtcNow;
            this[Attributes.EventTimeLocal] = FormatDateTime(GMTTime.ToLocalTime());
        }

        /// <summary>Reads an event from its XML element: every XML attribute is an event attribute.</summary>
        public Event(XmlElement element) : this()
        {
            foreach (XmlAttribute attribute in element.Attributes)
            {
                attributes_[attribute.Name] = attribute.Value;
            }
        }

        /// <summary>Creates a copy of another event.</summary>
        public Event(Event other)
        {
            attributes_ = new Dictionary<string, string>(other.attributes_);
        }

        /// <summary>An attribute value, or null when the event lacks it; null removes it.</summary>
        public string this[string attributeName]
        {
            get
            {
                string value;
                return attributes_.TryGetValue(attributeName, out value) ? value : null;
            }
            set
            {
                if (value == null)
                {
                    attributes_.Remove(attributeName);
                }
                else
                {
                    attributes_[attributeName] = value;
                }
            }
        }

        /// <summary>The names of the attributes the event has.</summary>
        public ICollection<string> Keys
        {
            get { return attributes_.Keys; }
        }

        /// <summary>The number of attributes.</summary>
        public int Count
        {
            get { return attributes_.Count; }
        }

        /// <summary>The event id.</summary>
        public Ids Id
        {
            get { return (Ids)GetLongValue(Attributes.Id); }
            set { this[Attributes.Id] = ((int)value).ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>The event type.</summary>
        public Types Type
        {
            get { return (Types)GetLongValue(Attributes.Type); }
            set { this[Attributes.Type] = ((uint)value).ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>The event scope.</summary>
        public Scopes Scope
        {
            get { return (Scopes)GetLongValue(Attributes.Scope); }
            set { this[Attributes.Scope] = ((int)value).ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>The user the event is about.</summary>
        public string User
        {
            get { return this[Attributes.User]; }
            set { this[Attributes.User] = value; }
        }

        /// <summary>The sequence number the agent gave the event (0 when it has none).</summary>
        public ulong Sequence
        {
            get { return Contains(Attributes.Sequence) ? ulong.Parse(this[Attributes.Sequence], CultureInfo.InvariantCulture) : 0; }
            set { this[Attributes.Sequence] = value.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>The time of the event, GMT.</summary>
        public DateTime GMTTime
        {
            get { return ParseDateTime(this[Attributes.EventTimeGMT]); }
            set { this[Attributes.EventTimeGMT] = FormatDateTime(value); }
        }

        /// <summary>Where the event's encoding starts in the submitted data (set by the server's parser).</summary>
        public long EventEncodingOffset
        {
            get { return GetLongValue(Attributes.EventEncodingOffset); }
        }

        /// <summary>The length of the event's encoding in the submitted data.</summary>
        public long EventEncodingLength
        {
            get { return GetLongValue(Attributes.EventEncodingLength); }
        }

        /// <summary>The names of the attributes the event has.</summary>
        public IEnumerable<string> GetEventAttributes()
        {
            return new List<string>(attributes_.Keys);
        }

        /// <summary>A time attribute's value.</summary>
        public DateTime GetDateTimeValue(string attributeName)
        {
            return ParseDateTime(this[attributeName]);
        }

        /// <summary>A time as a time attribute holds it.</summary>
        public string ToValue(DateTime time)
        {
            return FormatDateTime(time);
        }

        /// <summary>Whether the event has the attribute.</summary>
        public bool Contains(string attributeName)
        {
            return attributes_.ContainsKey(attributeName);
        }

        /// <summary>Removes an attribute.</summary>
        public void Remove(string attributeName)
        {
            attributes_.Remove(attributeName);
        }

        /// <summary>An attribute read as a number; 0 when missing.</summary>
        /// <exception cref="FormatException">The value is not a number.</exception>
        public long GetLongValue(string attributeName)
        {
            string value = this[attributeName];
            return string.IsNullOrEmpty(value) ? 0 : long.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>A copy of the event.</summary>
        public Event Clone()
        {
            return new Event(this);
        }

        /// <summary>The event as an XML element (of a new document) holding every attribute.</summary>
        public XmlElement ToXml()
        {
            XmlElement element = new XmlDocument().CreateElement(EventTag);
            foreach (KeyValuePair<string, string> attribute in attributes_)
            {
                element.SetAttribute(attribute.Key, attribute.Value);
            }
            return element;
        }

        /// <summary>Formats a time as the time attributes hold it.</summary>
        public static string FormatDateTime(DateTime time)
        {
            return time.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>Reads a time attribute value.</summary>
        public static DateTime ParseDateTime(string value)
        {
            return DateTime.ParseExact(value, DateTimeFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>The event as its XML text.</summary>
        public override string ToString()
        {
            return ToXml().OuterXml;
        }
    }
}
