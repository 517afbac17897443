namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The items of a settings policy body, by group. The name of a member is the name of its
    /// item in the body (and in the agent configuration), e.g.
    /// <c>body[SettingsPolicyProperties.LoggingProperties.MaxWriteLogSizeInMB.ToString()]</c>.
    /// </summary>
    public static class SettingsPolicyProperties
    {
        /// <summary>The number that names the smart card item in older settings bodies.</summary>
        public const int EnableSmartCard = 1;

        /// <summary>The TrayIconProperties items.</summary>
        public enum TrayIconProperties
        {
            EnableTrayIcon,
            ShowTrayIcon
        }

        /// <summary>The Password items.</summary>
        public enum Password
        {
            Current,
            Temporary,
            RequireUninstallPassword,
            UseAdministrationPassword
        }

        /// <summary>The LoggingProperties items.</summary>
        public enum LoggingProperties
        {
            Email,
            EmailLoggingEnabled,
            EmailAgentServer,
            EmailAgentPort,
            EmailAgentSender,
            EmailAgentRecipients,
            EmailAgentUseAuthentication,
            EventLogBufferSizeFilter,
            ImmediateLogsSend,
            LogUploadIntervalInTicks,
            LogsRetransmitInterval,
            MaxLogUploadSizeInBytes,
            MaxReadLogSizeInMB,
            MaxWriteLogSizeInMB,
            MaxWriteLogSizeActionCacheInKB,
            OfflineSendInterval,
            SyslogServer,
            SyslogAddress,
            SyslogPort,
            SyslogSource,
            SyslogMessagesType,
            LoggingRestrictions,
            RsaKeyForEncrypt,
            WebServiceCert,
            WebServiceLogsSubmitAlertsAuthenticatedUrl,
            WebServiceLogsSubmitAlertsUrl,
            WebServiceLogsSubmitLogsAuthenticatedUrl,
            WebServiceLogsSubmitLogsUrl,
            WebServiceLogsUrl
        }

        /// <summary>The ExchangeController items.</summary>
        public enum ExchangeController
        {
            DefaultAction,
            UnmanagedDeviceBehavior
        }

        /// <summary>The PortsAndDevicesProperties items.</summary>
        public enum PortsAndDevicesProperties
        {
            PortAndDeviceStatus,
            IgnorePS2KeyLoggers
        }

        /// <summary>The ContentInspection items.</summary>
        public enum ContentInspection
        {
            Enabled,
            CRMetadata,
            IgnoredURLFields,
            MaxCacheSizeInMB,
            MonitoringThreshold,
            SensitivityLevel,
            SensitivityLevels
        }

        /// <summary>The HDEncryption items.</summary>
        public enum HDEncryption
        {
            EnableUserLogging,
            EnhancedAuthenticationProtection,
            LockHibernation,
            LockNewUsers,
            LockWindowsPageFile,
            LockWindowsPasswordStore,
            Technicians,
            TechniciansList
        }

        /// <summary>The ConnectionProperties items.</summary>
        public enum ConnectionProperties
        {
            ConnProxyConfig,
            ProxyConfiguration
        }

        /// <summary>The NetworkPrintersProperties items.</summary>
        public enum NetworkPrintersProperties
        {
            NonSpoolingNetworkPrinterDefaultAction,
            NonSpoolingNetworkPrinterSecurityAction
        }

        /// <summary>The HardDiskEncryptionProperties items.</summary>
        public enum HardDiskEncryptionProperties
        {
            HardDiskEncryptionMethod,
            ActiveDirectoryBackupEnabled,
            ActiveDirectoryBackupRetryCount,
            NumLogonsBeforeForcePreboot,
            SetMaxPrebootLogonCount,
            UseLocalUsers,
            UsePKI,
            WaitTimeInMinBeforeEncryption,
            WaitTimeInMinBeforeRestart
        }

        /// <summary>The FileShadowingFileEncoding items.</summary>
        public enum FileShadowingFileEncoding
        {
            EncodeFiles,
            EncryptFiles
        }

        /// <summary>The DataTunnelProperties items.</summary>
        public enum DataTunnelProperties
        {
            Port,
            CatalogueUrl,
            RelativeServerConsolePath,
            DefinitionsDispatcherWebServiceUrl,
            EventSinkWebServiceUrl,
            ServerHostNames
        }

        /// <summary>How the agent tray icon is shown to the user.</summary>
        public enum TrayIconVisibility
        {
            Visible,
            Partial,
            Hidden,
            Fixed,
            UserCanChange,
            NoTrayIcon
        }

        /// <summary>The ScheduledTasks items.</summary>
        public enum ScheduledTasks
        {
            Tasks,
            Frequency
        }

        /// <summary>The PasswordProperties items.</summary>
        public enum PasswordProperties
        {
            PasswordHashKey,
            PasswordMinLength,
            PasswordMustHaveDigit,
            PasswordMustHaveUpperCase,
            PasswordRestrictionsXml,
            WebServiceOtpCert,
            WebServiceOtpInitAuthenticatedUrl,
            WebServiceOtpInitUrl,
            WebServiceOtpUrl
        }

        /// <summary>The MediaEncryptionProperties items.</summary>
        public enum MediaEncryptionProperties
        {
            MediaEncryptionEnabled,
            MediaEncryptionMode,
            MediaPasswordProtectEnabled,
            AllowAddingNewDevices,
            AlwaysEncryptNewMedia,
            DoPartialInspectionByDefault,
            DoPostscriptInspectionByDefault,
            IsAntiVirusScanEnabled
        }

        /// <summary>The FileShadowingProperties items.</summary>
        public enum FileShadowingProperties
        {
            FileShadowingMaxCacheSizeInMB,
            FileShadowingCacheEvictionThresholdPercent,
            FileShadowingCacheCurrentSizeRefresh,
            FileEncodingSetting
        }

        /// <summary>The MediaEncryption items.</summary>
        public enum MediaEncryption
        {
            EncryptionMode,
            EncryptionPermissions,
            AllowHomeUsage,
            AllowReadOnlyAccessAtHome,
            RequireMediaPasswordForAccessingMediaAtHome,
            DeviceReintroduction,
            NonEncryptedDevicesFallbackAction
        }

        /// <summary>The PortsAndDevices items.</summary>
        public enum PortsAndDevices
        {
            DisconnectingActiveDevices
        }

        /// <summary>The units of a size setting.</summary>
        public enum SizeUnit
        {
            SIZE_UNIT_KB,
            SIZE_UNIT_MB,
            SIZE_UNIT_GB,
            SIZE_UNIT_TB,
            Size_KB = SIZE_UNIT_KB
        }

        /// <summary>The PolicyProperties items.</summary>
        public enum PolicyProperties
        {
            PolicyManagementServerUrl,
            CheckInterval,
            PolicyAssociationThresholdInMB,
            WebServiceCert,
            WebServiceGetMachinePolicyAuthenticatedUrl,
            WebServiceGetMachinePolicyUrl,
            WebServiceGetUserPolicyAuthenticatedUrl,
            WebServiceGetUserPolicyUrl,
            WebServiceUrl
        }

        /// <summary>The FileShadowing items.</summary>
        public enum FileShadowing
        {
            Configuration
        }

        /// <summary>The ContentInspectionBuiltInProperties items.</summary>
        public enum ContentInspectionBuiltInProperties
        {
            ContentInspectionEnabled,
            InspectionEnabled,
            PartialInspectionEnabled,
            InspectVisitedSites,
            ManuallyApplyContentInspectionConfigs,
            DetectionTimeout,
            MaxInspectedFileSizeInKB,
            MaxTextSizeToInspectInKB,
            MaximumTextLengthInKB,
            MinSizeForInspectionNotification,
            SampleSizeInBytes,
            IsContentInspectionEnabled,
            IsEnabled,
            UserVisibleClassificationRulesReportXmlMetadata,
            Vendor,
            VendorConfigurationXml
        }

        /// <summary>The AuthenticationProperties items.</summary>
        public enum AuthenticationProperties
        {
            WebServiceCert,
            WebServiceRegisterMachineUrl,
            WebServiceRegisterUrl,
            WebServiceRegisterUserUrl,
            WebServiceUpdateMachineIdUrl
        }

        /// <summary>The SecretExchangeProperties items.</summary>
        public enum SecretExchangeProperties
        {
            WebServiceCert,
            WebServiceGetMachineSecretsUrl,
            WebServiceGetUserSecretsUrl,
            WebServiceInsertMachineSecretUrl,
            WebServiceInsertUserSecretUrl,
            WebServiceRemoveAllMachineSecretsUrl,
            WebServiceRemoveAllUserSecretsUrl,
            WebServiceRemoveMachineSecretsUrl,
            WebServiceRemoveUserSecretsUrl
        }

        /// <summary>The StorageEncryptionProperties items.</summary>
        public enum StorageEncryptionProperties
        {
            EncryptionType,
            InitVectorAes128,
            InitVectorAes256,
            SymKeyAes128,
            SymKeyAes256
        }

        /// <summary>The DirectoryProviderProperties items.</summary>
        public enum DirectoryProviderProperties
        {
            Provider
        }
    }
}
