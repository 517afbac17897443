namespace Wave.Eras
{
    using System.Runtime.Serialization;

    #region Enums

    /// <summary>
    /// Operations performed by Eras
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "3.0.0.0")]
    [DataContract(Name = "MacroOperation", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
    public enum MacroOperation
    {
        #region Computer Operations
        /// <summary>
        /// Refresh device
        /// </summary>
        [EnumMember]
        ComputerRefresh = 1000,

        [EnumMember]
        ComputerGetSoftwareInventory = 1001,
        #endregion Computer Operations

        #region TPM Operations
        [EnumMember]
        TpmTakeOwnership = 2000,

        [EnumMember]
        TpmChangeOwnership = 2002,

        [EnumMember]
        TpmChangeOwnerAuth = 2003,

        [EnumMember]
        TpmAddDelegatedUser = 2004,

        [EnumMember]
        TpmRemoveDelegatedUser = 2005,

        [EnumMember]
        TpmEnable = 2006,

        [EnumMember]
        TpmDisable = 2007,

        [EnumMember]
        TpmSetPhysicalPresenceRequest = 2008,
        
        [EnumMember]
        TpmResetAuthLockOut = 2009,

        [EnumMember]
        TpmRefresh = 2010,

        [EnumMember]
        CreateWSKS = 2011,

        [EnumMember]
        DeleteWSKS = 2012,

        [EnumMember]
        InstallErasCertificate = 2013,

        [EnumMember]
        CollectTPMPCRs = 2014,

        [EnumMember]
        StartWavePCRService = 2015,

        [EnumMember]
        CreateGAIK = 2016,

        [EnumMember]
        DeleteGAIK = 2017,
        #endregion TPM Operations

        #region FDE Operations
        [EnumMember]
        FdeInitialize = 3000,

        [EnumMember]
        FdeChangeAdministrator = 3001,

        [EnumMember]
        FdeUnInitialize = 3002,

        [EnumMember]
        FdeSetSecurityEnabled = 3003,

        [EnumMember]
        FdeSetSecurityDisabled = 3004,

        [EnumMember]
        FdeUnlock = 3005,

        [EnumMember]
        FdeErase = 3006,

        [EnumMember]
        FdeAddUser = 3007,

        [EnumMember]
        FdeAddUserFUMC = 3008,

        [EnumMember]
        FdeRemoveUser = 3009,

        [EnumMember]
        FdeResetAdminPassword = 3010,

        [EnumMember]
        FdeResetUserPassword = 3011,

        [EnumMember]
        FdeResetUserPasswordFUMC = 3012,

        [EnumMember]
        FdeResetRecoveryUserPassword = 3013,

        [EnumMember]
        FdeAddRecoveryUser = 3014,

        [EnumMember]
        FdeGetSuperResponse = 3015,

        [EnumMember]
        FdeGetRecoveryInfo = 3016,

        [EnumMember]
        FdeExportEncryptionKey = 3017,

        [EnumMember]
        FdeRetrieveRecoveryPassword = 3018,

        [EnumMember]
        FdeUpdateMbr = 3019,

        [EnumMember]
        FdeRefreshAll = 3020,

        [EnumMember]
        FdeRefresh = 3021,

        [EnumMember]
        FdeMerge = 3022,

        [EnumMember]
        FdeDeleteFromDatabase = 3023,

        [EnumMember]
        FdeInitializeEx = 3024,

        [EnumMember]
        FdeChangeProperty = 3025,

        [EnumMember]
        FdeViewProperty = 3026,

        [EnumMember]
        FdeEnableMbrMeasurement = 3027,
        
        [EnumMember]
        FdeDisableMbrMeasurement = 3028,
        #endregion FDE Operations

        #region Bios Operations
        [EnumMember]
        BiosGetInfo = 4000,

        [EnumMember]
        BiosGetAdminPassword = 4001,

        [EnumMember]
        BiosSetAdminPasswordByEras = 4002,

        [EnumMember]
        BiosSetAdminPasswordByUser = 4003,

        [EnumMember]
        BiosResetAdminPasswordByUser = 4004,

        [EnumMember]
        BiosResetAdminPasswordByUserWithOldPassword = 4005,

        [EnumMember]
        BiosResetAdminPasswordByEras = 4006,

        [EnumMember]
        BiosResetAdminPasswordByErasWithOldPassword = 4007,

        [EnumMember]
        BiosClearAdminPassword = 4008,

        [EnumMember]
        BiosClearAdminPasswordWithOldPassword = 4009,

        [EnumMember]
        BiosGetSystemPassword = 4010,

        [EnumMember]
        BiosSetSystemPasswordByEras = 4011,

        [EnumMember]
        BiosSetSystemPasswordByUser = 4012,

        [EnumMember]
        BiosResetSystemPasswordByUser = 4013,

        [EnumMember]
        BiosResetSystemPasswordByUserWithOldPassword = 4014,

        [EnumMember]
        BiosResetSystemPasswordByEras = 4015,

        [EnumMember]
        BiosResetSystemPasswordByErasWithOldPassword = 4016,

        [EnumMember]
        BiosClearSystemPassword = 4017,

        [EnumMember]
        BiosClearSystemPasswordWithOldPassword = 4018,

        [EnumMember]
        BiosGetHardDiskPassword = 4019,

        [EnumMember]
        BiosSetHardDiskPasswordByEras = 4020,

        [EnumMember]
        BiosSetHardDiskPasswordByUser = 4021,

        [EnumMember]
        BiosResetHardDiskPasswordByUser = 4022,

        [EnumMember]
        BiosResetHardDiskPasswordByUserWithOldPassword = 4023,

        [EnumMember]
        BiosResetHardDiskPasswordByEras = 4024,

        [EnumMember]
        BiosResetHardDiskPasswordByErasWithOldPassword = 4025,

        [EnumMember]
        BiosClearHardDiskPassword = 4026,

        [EnumMember]
        BiosClearHardDiskPasswordWithOldPassword = 4027,

        [EnumMember]
        BiosRefresh = 4028,

        [EnumMember]
        BiosRefreshPendingState = 4029,
        #endregion Bios Operations

        #region Control Vault Operations
        /// <summary>
        /// Get CV information
        /// </summary>
        [EnumMember]
        CVGetControlVault = 5000,

        /// <summary>
        /// Get CV Admin password
        /// </summary>
        [EnumMember]
        CVGetAdminPassword = 5001,

        /// <summary>
        /// Archive userCV
        /// </summary>
        [EnumMember]
        CVArchiveUserCV = 5002,

        /// <summary>
        /// Restore userCV
        /// </summary>
        [EnumMember]
        CVRestoreUserCV = 5003,

        /// <summary>
        /// Restore UserCV with blob guid
        /// </summary>
        [EnumMember]
        CVRestoreUserCVWithBlobGuid = 5004,

        /// <summary>
        /// Get CV BIOS firmware password
        /// </summary>
        [EnumMember]
        CVGetBiosFirmwarePassword = 5005,

        /// <summary>
        /// cvadmin with old password
        /// </summary>
        [EnumMember]
        CVSetAdminAuthWithOldPassword = 5006,

        /// <summary>
        /// cvadmin
        /// </summary>
        [EnumMember]
        CVSetAdminAuth = 5007,

        /// <summary>
        /// BIOS firmware with old password
        /// </summary>
        [EnumMember]
        CVSetBiosFirmwareAuthWithOldPassword = 5008,

        /// <summary>
        /// BIOS firmware
        /// </summary>
        [EnumMember]
        CVSetBiosFirmwareAuth = 5009,

        /// <summary>
        /// Change admin auth (cvadmin)
        /// </summary>
        [EnumMember]
        CVChangeAdminAuth = 5010,

        /// <summary>
        /// Change admin auth (cvadmin) with generated password
        /// </summary>
        [EnumMember]
        CVChangeAdminAuthWithGeneratedPassword = 5011,

        /// <summary>
        /// Change CV BIOS firmware auth
        /// </summary>
        [EnumMember]
        CVChangeBiosFirmwareAuth = 5012,

        /// <summary>
        /// Change CV BIOS firmware auth with generated password
        /// </summary>
        [EnumMember]
        CVChangeBiosFirmwareAuthWithGeneratedPassword = 5013,

        /// <summary>
        /// Intialize control vault of user
        /// </summary>
        [EnumMember]
        CVInitializeByUser = 5014,

        /// <summary>
        /// Initialize control vault of user with password retrieved from eras
        /// </summary>
        [EnumMember]
        CVInitializeByEras = 5015,

        /// <summary>
        /// Initialize control vault (updates cvadmin &amp; cvbios)
        /// </summary>
        [EnumMember]
        CVInitializeMixedAdmin = 5016,

        /// <summary>
        /// Initialize control vault (updates cvbios &amp; cvadmin)
        /// </summary>
        [EnumMember]
        CVInitializeMixedBiosFirmware = 5017,

        /// <summary>
        /// Uninitialize control vault
        /// </summary>
        [EnumMember]
        CVUnInitialize = 5018,

        /// <summary>
        /// Delete control vault user
        /// </summary>
        [EnumMember]
        CVDeleteUser = 5019,

        /// <summary>
        /// Delete all control vault users
        /// </summary>
        [EnumMember]
        CVDeleteAllUsers = 5020,

        /// <summary>
        /// Zero touch migration
        /// </summary>
        [EnumMember]
        CVPerformZTM = 5021,

        /// <summary>
        /// Refresh control vault
        /// </summary>
        [EnumMember]
        CVRefresh = 5022,

        /// <summary>
        /// Refresh control vault space information
        /// </summary>
        [EnumMember]
        CVRefreshSpaceInfo = 5023,
        
        /// <summary>
        /// Add user to control vault on windows server 2012 
        /// </summary>
        [EnumMember]
        CVAddUser = 5024,
        #endregion Control Vault Operations

        #region BitLocker Operations
        /// <summary>
        /// Initialize BitLocker encryption on data drive for a given drive letter using passphrase.
        /// </summary>
        [EnumMember]
        BitLockerInitializeDataVolumeWithPassPhrase = 5500,

        /// <summary>
        /// Initialize BitLocker encryption on data drive for a given drive letter using startup key.
        /// </summary>
        [EnumMember]
        BitLockerInitializeDataVolumeWithStartupKey = 5501,

        /// <summary>
        /// Initialize BitLocker encryption on data drive for a given drive letter using startup password.
        /// </summary>
        [EnumMember]
        BitLockerInitializeDataVolumeWithStartupPassword = 5502,

        /// <summary>
        /// Initialize BitLocker encryption on OS drive for a given drive letter using startup key.
        /// </summary>
        [EnumMember]
        BitLockerInitializeOSVolumeWithStartupKey = 5503,

        /// <summary>
        /// Initialize BitLocker encryption on OS drive for a given drive letter using stratup password.
        /// </summary>
        [EnumMember]
        BitLockerInitializeOSVolumeWithStartupPassword = 5504,

        /// <summary>
        /// Initialize BitLocker encryption on OS drive for a given drive letter using trusted platform module (TPM).
        /// </summary>
        [EnumMember]
        BitLockerInitializeOSVolumeWithTpm = 5505,

        /// <summary>
        /// Initialize BitLocker encryption on OS drive for a given drive letter using Pin along with 
        /// trusted platform module (TPM).
        /// </summary>
        [EnumMember]
        BitLockerInitializeOSVolumeWithTpmAndPin = 5506,

        /// <summary>
        /// Initialize BitLocker encryption on OS drive for a given drive letter using trusted platform module (TPM) and 
        /// startup key.
        /// </summary>
        [EnumMember]
        BitLockerInitializeOSVolumeWithTpmAndStartupKey = 5507,

        /// <summary>
        /// Initialize BitLocker encryption on OS drive for a given drive letter using Pin along with trusted platform
        /// module (TPM) and startup key.
        /// </summary>
        [EnumMember]
        BitLockerInitializeOSVolumeWithTpmAndPinAndStartupKey = 5508,

        /// <summary>
        /// Uninitialize BitLocker a given drive letter.
        /// </summary>
        [EnumMember]
        BitLockerUninitialize = 5509,

        /// <summary>
        /// Pause the encryption operation on a given drive letter.
        /// </summary>
        [EnumMember]
        BitLockerPauseConversion = 5510,

        /// <summary>
        /// Resume the encryption operation on a given drive letter.
        /// </summary>
        [EnumMember]
        BitLockerResumeConversion = 5511,

        /// <summary>
        /// Lock a given drive letter (Data drive only).
        /// </summary>
        [EnumMember]
        BitLockerLock = 5512,

        /// <summary>
        /// Unlock a given drive letter (Data drive only).
        /// </summary>
        [EnumMember]
        BitLockerUnLock = 5513,

        /// <summary>
        /// Enable auto unlock on a given drive letter (Data drive only).
        /// </summary>
        [EnumMember]
        BitLockerEnableAutoUnlock = 5514,

        /// <summary>
        /// Disable auto unlock on a given drive letter (Data drive only)
        /// </summary>
        [EnumMember]
        BitLockerDisableAutoUnlock = 5515,

        /// <summary>
        /// Change Pin on a given drive letter - data/OS drive with TPM.
        /// </summary>
        [EnumMember]
        BitLockerChangePin = 5516,

        /// <summary>
        /// Change PassPhrase on a given drive letter (Data drive only).
        /// </summary>
        [EnumMember]
        BitLockerChangePassPhrase = 5517,

        /// <summary>
        /// Reset Recovery key on a given drive letter.
        /// </summary>
        [EnumMember]
        BitLockerResetRecoveryKey = 5518,

        /// <summary>
        /// Reset Recovery password on a given drive letter.
        /// </summary>
        [EnumMember]
        BitLockerResetRecoveryPassword = 5519,

        /// <summary>
        /// Get recovery key file on a given drive letter.
        /// </summary>
        [EnumMember]
        BitLockerGetRecoveryKeyFile = 5520,

        /// <summary>
        /// Resume the protectors on a given drive letter.
        /// </summary>
        [EnumMember]
        BitLockerResumeKeyProtectors = 5521,

        /// <summary>
        /// Suspend the protectors on a given drive letter.
        /// </summary>
        [EnumMember]
        BitLockerSuspendKeyProtectors = 5522,

        /// <summary>
        /// Get recovery password of the drive based on volume letter.
        /// </summary>
        [EnumMember]
        BitLockerGetRecoveryPassword = 5523,

        /// <summary>
        /// Initialize BitLocker encryption on data drive using passphrase.
        /// </summary>
        [EnumMember]
        BitLockerInitializeDataVolumeWithPassPhraseByVolumeLetter = 5524,

        /// <summary>
        /// Initialize BitLocker encryption on data drive using startup key.
        /// </summary>
        [EnumMember]
        BitLockerInitializeDataVolumeWithStartupKeyByVolumeLetter = 5525,

        /// <summary>
        /// Initialize BitLocker encryption on data drive using startup password.
        /// </summary>
        [EnumMember]
        BitLockerInitializeDataVolumeWithStartupPasswordByVolumeLetter = 5526,

        /// <summary>
        /// Initialize BitLocker encryption on OS drive using startup key.
        /// </summary>
        [EnumMember]
        BitLockerInitializeOSVolumeWithStartupKeyByVolumeLetter = 5527,

        /// <summary>
        /// Initialize BitLocker encryption on OS drive using stratup password.
        /// </summary>
        [EnumMember]
        BitLockerInitializeOSVolumeWithStartupPasswordByVolumeLetter = 5528,

        /// <summary>
        /// Initialize BitLocker encryption on OS drive using trusted platform module (TPM).
        /// </summary>
        [EnumMember]
        BitLockerInitializeOSVolumeWithTpmByVolumeLetter = 5529,

        /// <summary>
        /// Initialize BitLocker encryption on OS drive using Pin along with 
        /// trusted platform module (TPM).
        /// </summary>
        [EnumMember]
        BitLockerInitializeOSVolumeWithTpmAndPinByVolumeLetter = 5530,

        /// <summary>
        /// Initialize BitLocker encryption on OS drive using trusted platform module (TPM) and 
        /// startup key.
        /// </summary>
        [EnumMember]
        BitLockerInitializeOSVolumeWithTpmAndStartupKeyByVolumeLetter = 5531,

        /// <summary>
        /// Initialize BitLocker encryption on OS drive using Pin along with trusted platform
        /// module (TPM) and startup key.
        /// </summary>
        [EnumMember]
        BitLockerInitializeOSVolumeWithTpmAndPinAndStartupKeyByVolumeLetter = 5532,

        /// <summary>
        /// Uninitialize BitLocker partition.
        /// </summary>
        [EnumMember]
        BitLockerUninitializeByVolumeLetter = 5533,

        /// <summary>
        /// Pause the encryption operation on a given drive letter.
        /// </summary>
        [EnumMember]
        BitLockerPauseConversionByVolumeLetter = 5534,

        /// <summary>
        /// Resume the encryption operation on a given drive letter.
        /// </summary>
        [EnumMember]
        BitLockerResumeConversionByVolumeLetter = 5535,

        /// <summary>
        /// Lock a drive by using it's volume letter.
        /// </summary>
        [EnumMember]
        BitLockerLockByVolumeLetter = 5536,

        /// <summary>
        /// Unlock a drive by using it's volume letter.
        /// </summary>
        [EnumMember]
        BitLockerUnLockByVolumeLetter = 5537,

        /// <summary>
        /// Enable auto unlock on the drive by using it's volume letter.
        /// </summary>
        [EnumMember]
        BitLockerEnableAutoUnlockByVolumeLetter = 5538,

        /// <summary>
        /// Disable auto unlock on the drive by using it's volume letter.
        /// </summary>
        [EnumMember]
        BitLockerDisableAutoUnlockByVolumeLetter = 5539,

        /// <summary>
        /// Change the Pin of the drive by using it's volume letter.
        /// </summary>
        [EnumMember]
        BitLockerChangePinByVolumeLetter = 5540,

        /// <summary>
        /// Change PassPhrase on the drive by using it's volume letter.
        /// </summary>
        [EnumMember]
        BitLockerChangePassPhraseByVolumeLetter = 5541,

        /// <summary>
        /// Reset RecoveryKey by using it's volume letter.
        /// </summary>
        [EnumMember]
        BitLockerResetRecoveryKeyByVolumeLetter = 5542,

        /// <summary>
        /// Reset RecoveryPassword by using it's volume letter.
        /// </summary>
        [EnumMember]
        BitLockerResetRecoveryPasswordByVolumeLetter = 5543,

        /// <summary>
        /// Resume the key protectors by using the drive volume letter.
        /// </summary>
        [EnumMember]
        BitLockerResumeKeyProtectorsByVolumeLetter = 5544,

        /// <summary>
        /// SuspendKeyProtectors by using the drive volume letter.
        /// </summary>
        [EnumMember]
        BitLockerSuspendKeyProtectorsByVolumeLetter = 5545,

        /// <summary>
        /// Export Startup key file onto USB device (required for BiztalkAdapter flow).
        /// </summary>
        [EnumMember]
        BitLockerGetStartupKeyFile = 5546,

        /// <summary>
        /// Refresh selected volume of a device.
        /// </summary>
        [EnumMember]
        RefreshBitLockerVolume = 5547,

        /// <summary>
        /// Refresh the volume of a drive by using it's volume letter.
        /// </summary>
        [EnumMember]
        RefreshBitLockerVolumeByVolumeLetter = 5548,

        /// <summary>
        /// Determine whether TPM is available on the device.
        /// </summary>
        [EnumMember]
        IsTPMAvailable = 5549,

        /// <summary>
        /// Get options to intialize bitlocker for OSDrive.
        /// </summary>
        [EnumMember]
        GetBitLockerOSDriveInitOptions = 5550,

        /// <summary>
        /// Get options to intialize bitlocker for DataDrive.
        /// </summary>
        [EnumMember]
        GetBitLockerDataDriveInitOptions = 5551,
        #endregion BitLocker Operations

        #region Protect Drive Operations
        /// <summary>
        /// Enable partition security
        /// </summary>
        [EnumMember]
        ProtectDriveEnablePartitionSecurity = 6000,

        /// <summary>
        /// Disable partition security
        /// </summary>
        [EnumMember]
        ProtectDriveDisablePartitionSecurity = 6001,

        /// <summary>
        /// Enable smart card policy
        /// </summary>
        [EnumMember]
        ProtectDriveEnableSmartCardPolicy = 6002,

        /// <summary>
        /// Disable smart card policy
        /// </summary>
        [EnumMember]
        ProtectDriveDisableSmartCardPolicy = 6003,

        /// <summary>
        /// Refresh Protect Drive
        /// </summary>
        [EnumMember]
        ProtectDriveRefresh = 6004,

        /// <summary>
        /// Refresh Selected Protect Drive Secure Partition
        /// </summary>
        [EnumMember]
        ProtectDrivePartitionRefresh = 6005,

        /// <summary>
        /// Backup Recovery Files
        /// </summary>
        [EnumMember]
        ProtectDriveBackupRecoveryFiles = 6006,

        /// <summary>
        /// Enable Protect Drive Partition Security for All Users
        /// </summary>
        [EnumMember]
        ProtectDriveEnableAllPartitionSecurity = 6007,
        #endregion Protect Drive Operations

        #region Disk Drive Operations
        /// <summary>
        /// Refresh disk drive and its child objects partition
        /// </summary>
        [EnumMember]
        DiskDriveRefreshAll = 9000,

        /// <summary>
        /// Refresh disk drive child object partition
        /// </summary>
        [EnumMember]
        DiskDriveRefresh = 9001,      
        #endregion Disk Drive Operations
    }

    /// <summary>
    /// Status of an operation
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "3.0.0.0")]
    [DataContract(Name = "PostponedOperationStatus", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
    public enum PostponedOperationStatus
    {
        /// <summary>
        /// Operation is pending
        /// </summary>
        [EnumMember]
        Pending = 0,

        /// <summary>
        /// Operation is in progress
        /// </summary>
        [EnumMember]
        InProgress = 1,

        /// <summary>
        /// Operation has been paused by user, only allowed for FDE encryption
        /// </summary>
        [EnumMember]
        Paused = 2,

        /// <summary>
        /// Operation has failed
        /// </summary>
        [EnumMember]
        Failed = 3,

        [EnumMember]
        Unresolved = 4,

        /// <summary>
        /// Operation has succeeded
        /// </summary>
        [EnumMember]
        Succeeded = 5,

        /// <summary>
        /// Device is not online
        /// </summary>
        [EnumMember]
        NotOnline = 6,

        /// <summary>
        /// Operation is pending retry
        /// </summary>
        [EnumMember]
        PendingRetry = 7,

        /// <summary>
        /// Operation couldn be processed due to system restart during progress
        /// </summary>
        [EnumMember]
        Interrupted = 8
    }

    /// <summary>
    /// Power operations
    /// </summary>
    [DataContract(Name = "RemotePowerOperation", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "3.0.0.0")]
    public enum RemotePowerOperation
    {
        /// <summary>
        /// Power up device
        /// </summary>
        [EnumMember]
        PowerUp = 0,

        /// <summary>
        /// Power down device
        /// </summary>
        [EnumMember]
        PowerDown = 1,

        /// <summary>
        /// Turn device power off and on
        /// </summary>
        [EnumMember]
        PowerCycle = 2,

        /// <summary>
        /// Instruct device to reset
        /// </summary>
        [EnumMember]
        PowerReset = 3
    }

    /// <summary>
    /// Recovery methods.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "3.0.0.0")]
    [DataContract(Name = "RecoveryMethod", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
    public enum RecoveryMethod
    {
        /// <summary>
        /// One recovery password is uploaded to the server from the device.
        /// </summary>
        [EnumMember]
        LegacyRecovery = 0,

        /// <summary>
        /// Encrypted recovery information file is uploaded to the server from the device.
        /// </summary>
        [EnumMember]
        SuperRecovery = 1,

        /// <summary>
        /// Encrypted recovery information file is uploaded to the server from the device; the symmetric key is stored
        /// in the server database.
        /// </summary>
        [EnumMember]
        Super2Recovery = 2,

        /// <summary>
        /// The user is not allowed to perform a recovery option function.
        /// </summary>
        [EnumMember]
        NoRecovery = 3

    }

    #endregion Enums

}
