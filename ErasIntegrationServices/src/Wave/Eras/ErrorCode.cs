namespace Wave.Eras
{
    using System.Runtime.Serialization;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ErrorCode", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    public enum ErrorCode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Undefined = -1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Success = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DBChangeConflict = 4001,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Fatal = 5001,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 5002,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ComFailure = 5003,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WmiFailure = 5004,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WmiProviderFailure = 5005,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DatabaseFailure = 5006,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TcgTpmError = 5007,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TbsError = 5008,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MaxLenLessThanMinLen = 5050,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TotalRequiredMinCharsMoreThanMaxLen = 5051,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MaxInstanceIsZero = 5052,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MinLenIsZero = 5053,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MaxDigitLessThanMinDigit = 5054,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MaxUpperLessThanMinUpper = 5055,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MaxNonAlphaNumericLessThanMinNonAlphaNumeric = 5056,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BestEffortGeneratedPasswordStillNotComply = 5057,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerCheckOK = 5100,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerNotInitialized = 5101,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotImplemented = 5102,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unauthorized = 5103,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidHostName = 5104,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unsupported = 5105,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MissingOwner = 5106,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RequestInProgress = 5107,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidDelegateeUserName = 5108,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DelegationAlreadyExists = 5109,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidLicense = 5110,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HostNameChanged = 5112,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidOwnerUserName = 5113,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ComputerAccountNotFound = 5114,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PlatformProfileNotFound = 5115,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CouldNotResolveHost = 5116,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HostUnreachable = 5117,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidOwnerPassword = 5118,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserAccountNotFound = 5119,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserAccountReserved = 5120,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidDomainName = 5121,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LicenseMalformed = 5122,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RemoteInstallerNotFound = 5123,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RemoteInstallerAlreadyRunning = 5124,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserHasNoPrivilege = 5125,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DomainNetBIOSOrFQDNNotResolved = 5126,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserHasNoAccessRight = 5127,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LicenseCountOK = 5130,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LicenseNeeded = 5131,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LicenseLimitReached = 5132,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LicenseCountExceeded = 5133,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DelegationOwnerConflict = 5134,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ComputerAccountDisabled = 5135,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidActiveDirectory = 5136,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProfileConflict = 5137,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidADForeignClientAccount = 5138,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationSuccess = 5150,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LicenseFailure = 5151,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClientNotOnline = 5175,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeviceNotYetInDb = 5177,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        POAlreadyExists = 5180,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnmanagedException = 5198,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidParameters = 5199,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BadParameter = 5201,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KeyExists = 5202,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KeyNotFound = 5203,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KeyNotLoaded = 5204,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Cancelled = 5205,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TpmAuthenticationFailed = 5206,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TpmInvalidState = 5207,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TpmUnauthorized = 5208,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DelegationConflict = 5209,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClientAuthenticationFailed = 5210,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidDelegationPassword = 5211,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CreateDelegationFailed = 5212,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RemoveDelegationFailed = 5213,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TpmStateUnknown = 5214,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TpmLocked = 5215,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PlatformStatePending = 5216,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UncompleteWSKS = 5217,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnableDeleteWSKS = 5218,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WsksCreationIsBusy = 5219,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CKCertSubmissionFailed = 5220,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CreateCKCertRequestFailed = 5221,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GenerateSKAEFailed = 5222,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WAIKCertRequestFailed = 5223,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnableLocateCCAInfoFromAD = 5224,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnableLocatePCAInfoFromAD = 5225,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WSKSAlreadyExist = 5226,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WSKSFeatureNotImplemented = 5227,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WSKSInvalidParameter = 5228,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WSKSAuthenticationFailed = 5229,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WSKSGenericError = 5230,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WSKSKeyNotFound = 5231,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AIKCertRequestFailed = 5232,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FailedToSaveAIKCert = 5233,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AIKCertNotFound = 5234,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WSKSGetCAInfoWebServiceFailed = 5235,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TPMUknownError = 5236,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TPMNotEnoughMemory = 5237,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TPMCanNotDelegateToOwner = 5238,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TpmInvalidEncryptedData = 5239,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TpmInvalidSignatureData = 5240,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TpmMissingInputParameter = 5241,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TpmAlreadyOwned = 5242,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TpmInvalidXML = 5243,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TpmInvalidOwnerAuth = 5244,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TpmCommandTimeoutExceeded = 5245,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TpmCommandRetryFailure = 5246,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TpmServerCertExpired = 5247,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TpmServerCertNotWave = 5248,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TpmFailureVerifySignature = 5249,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TpmFailureDecryptData = 5250,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TpmFailureConcertingDecryptedXML = 5251,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        RpcServerUnavailable = 5302,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DcomAccessDenied = 5303,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidWmiNamespace = 5304,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidWmiClassName = 5305,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WmiAccessDenied = 5306,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WmiMisconfiguration = 5307,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WmiMofNotRegistered = 5308,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WmiPhysicalPresenceSupport = 5309,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WmiUnableToValidateHost = 5310,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WmiInvalidHost = 5311,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WmiDuplicateObjects = 5312,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WmiPhysicalPresenceAdminAccess = 5313,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WmiInvalidContext = 5314,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WsManSvcNotRegistered = 5350,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WsManResourceNotFound = 5351,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WsManFormatMissingUri = 5352,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmStateUnknown = 5401,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmInvalidUserName = 5402,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmInvalidUserPassword = 5403,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmProfileNotFound = 5404,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmMissingSecurityInfo = 5405,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmMasterCanNotBeRemoved = 5406,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmUserNotFound = 5407,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmUserAlreadyExists = 5408,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmTooManyAdministrators = 5409,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmTooManyUsers = 5410,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmAuthenticationFailed = 5411,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmPasswordMustBeNull = 5412,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmDriveNotFound = 5413,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmInvalidAccountType = 5414,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmInternalDriveFailure = 5415,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmInternalError = 5416,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmDriveLocked = 5417,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmDriveLockingEnabled = 5418,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmDriveLockingDisabled = 5419,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmInitFdeFailed = 5420,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmInjectMbrFailed = 5421,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmAccountLockedOut = 5422,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmInvalidDriveState = 5423,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmDriveInitialized = 5424,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmDriveUninitialized = 5425,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmFileNotFound = 5426,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmPathNotFound = 5427,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmDriveBlocked = 5428,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmDriveUnlocked = 5429,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmAtaSecurityEnabled = 5430,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmInsufficientAccessRights = 5431,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmS3NotSupported = 5432,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmUnknownPasswordEncodingScheme = 5433,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmUnknownBiosPasswordEncodingScheme = 5434,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmPasswordComplexity = 5435,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmMBRVersionMismatch = 5436,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmInvalidPassword = 5437,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FdeMinimalDriveFeatureNotMet = 5460,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerTdmUserLimitReached = 5461,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmUserRequired = 5462,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmSecurityUserNeeded = 5463,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmOperationTimeout = 5464,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmMissingRecoveryInfo = 5465,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmCheckAdminInvalid = 5466,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmRefreshMergeCheck = 5467,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmRecoveryMethodRequired = 5468,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmPasswordLanguageNotSupported = 5469,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmAuthenticationFactorNotSupported = 5470,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TdmInvalidDataState = 5471,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ForceUnlockMachine = 5500,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BiosPasswordMismatched = 5600,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BiosPasswordInvalidLength = 5601,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BiosUnknownError = 5602,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BiosNotSupported = 5603,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HardDriveAlreadyInitialized = 5604,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVComplexity_Fail = 5701,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVCVAdmin_Password_Already_Set = 5702,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVInvalid_System_Password = 5703,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVInvalid_CVAdmin_Password = 5704,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVInvalid_Backup_Password = 5705,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVGeneral_Fail = 5706,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVInsufficient_Memory = 5707,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVUser_Cancelled = 5708,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVCVAdmin_Password_Not_Set = 5709,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVAlready_Provisioned = 5710,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVNot_Provisioned = 5711,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVNothing_to_Archive = 5712,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVUnabled_to_write_file = 5713,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVProblem_with_data_file = 5714,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVExceeded_Number_Of_Users = 5715,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVInvalid_GCK = 5716,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVUser_Doesnt_Exist = 5717,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVKey_Pwd_Error = 5718,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVDecryption_Error = 5719,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVArchive_No_Data_Error = 5720,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVAdmin_Password_Error = 5721,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVArchive_File_Access_Error = 5722,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVwrong_user = 5723,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVfp_not_present = 5724,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVhid_not_present = 5725,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVsc_not_present = 5726,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CValready_enrolled = 5727,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CVRemote_Reboot_Error = 5728,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        PDPartitionNotFound = 5801,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        TwoConflictingGroupPolicyRequirements = 6101,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskDriveConflict = 9900,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskDriveNotFound = 9901,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TemporaryPasswordCannotBeEmpty = 9990,
    }
}
