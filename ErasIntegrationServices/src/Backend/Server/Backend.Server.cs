#pragma warning disable 1591

namespace Backend.Server {
    using System;
    
    
    /// <summary>
    /// AMT functionalities that are supported by a platform.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2006/XMLSchema/ErasService")]
    public enum ManagedState : int {
        
        Unknown = 0,
        
        None = 1,
        
        Local = 2,
        
        Remote = 3,
    }
    
    /// <summary>
    /// Physical presence TCG operations.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2006/XMLSchema/ErasService")]
    public enum PhysicalPresenceOperation : int {
        
        NoRequest = 0,
        
        Enable = 1,
        
        Disable = 2,
        
        Activate = 3,
        
        Deactivate = 4,
        
        Clear = 5,
        
        EnableActivate = 6,
        
        DeactivateDisable = 7,
        
        AllowTakeOwnership = 8,
        
        PreventTakeOwnership = 9,
        
        EnableActivateAllowTakeOwnership = 10,
        
        DeactivateDisablePreventTakeOwnership = 11,
        
        ClearEnableActivate = 12,
    }
    
    /// <summary>
    /// Merom recovery method.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2006/XMLSchema/ErasService")]
    public enum RecoveryMethod : int {
        
        LegacyRecovery = 0,
        
        SuperRecovery = 1,
        
        Super2Recovery = 2,
        
        NoRecovery = 3,
    }
    
    /// <summary>
    /// TPM States.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Flags()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2006/XMLSchema/ErasService")]
    public enum TPMStates : int {
        
        None = 1,
        
        Enabled = 2,
        
        Disabled = 4,
        
        Activated = 8,
        
        Deactivated = 16,
        
        Owned = 32,
        
        NotOwned = 64,
        
        NotDetected = 128,
        
        FailedToDetect = 256,
        
        Unknown = 512,
        
        WsksPresent = 1024,
        
        Any = 2048,
    }
    
    /// <summary>
    /// TBS API Return code.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2006/XMLSchema/ErasService")]
    public enum TbsErrorCode : int {
        
        TBS_E_INTERNAL_ERROR = 0,
        
        TBS_E_BAD_PARAMETER = 1,
        
        TBS_E_INVALID_OUTPUT_POINTER = 2,
        
        TBS_E_INVALID_CONTEXT = 3,
        
        TBS_E_INSUFFICIENT_BUFFER = 4,
        
        TBS_E_IOERROR = 5,
        
        TBS_E_INVALID_CONTEXT_PARAM = 6,
        
        TBS_E_SERVICE_NOT_RUNNING = 7,
        
        TBS_E_TOO_MANY_TBS_CONTEXTS = 8,
        
        TBS_E_TOO_MANY_RESOURCES = 9,
        
        TBS_E_SERVICE_START_PENDING = 10,
        
        TBS_E_PPI_NOT_SUPPORTED = 11,
        
        TBS_E_COMMAND_CANCELED = 12,
        
        TBS_E_BUFFER_TOO_LARGE = 13,
        
        TBS_E_TPM_NOT_FOUND = 14,
        
        TBS_E_SERVICE_DISABLED = 15,
    }
    
    /// <summary>
    /// TCG TPM API Return Code.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2006/XMLSchema/ErasService")]
    public enum TcgTpmErrorCode : int {
        
        /// <summary>
        /// Authentication failure.
        /// </summary>
        TPM_AUTHFAIL = 0,
        
        /// <summary>
        /// The index to a PCR, DIR or other register is incorrect.
        /// </summary>
        TPM_BADINDEX = 1,
        
        /// <summary>
        /// One or more parameter is bad.
        /// </summary>
        TPM_BAD_PARAMETER = 2,
        
        /// <summary>
        /// An operation completed successfully but audit of it generated an error.
        /// </summary>
        TPM_AUDITFAILURE = 3,
        
        /// <summary>
        /// The clear disable flag is set and all clear operations now require physical access.
        /// </summary>
        TPM_CLEAR_DISABLED = 4,
        
        /// <summary>
        /// The TPM is deactivated.
        /// </summary>
        TPM_DEACTIVATED = 5,
        
        /// <summary>
        /// The TPM is disabled.
        /// </summary>
        TPM_DISABLED = 6,
        
        /// <summary>
        /// The target command has been disabled.
        /// </summary>
        TPM_DISABLED_CMD = 7,
        
        /// <summary>
        /// The operation failed.
        /// </summary>
        TPM_FAIL = 8,
        
        /// <summary>
        /// The ordinal was unknown or inconsistent.
        /// </summary>
        TPM_BAD_ORDINAL = 9,
        
        /// <summary>
        /// The ability to install an owner is disabled.
        /// </summary>
        TPM_INSTALL_DISABLED = 10,
        
        /// <summary>
        /// The key handle cannot be interpreted.
        /// </summary>
        TPM_INVALID_KEYHANDLE = 11,
        
        /// <summary>
        /// The key handle points to an invalid key.
        /// </summary>
        TPM_KEYNOTFOUND = 12,
        
        /// <summary>
        /// Unacceptable encryption scheme.
        /// </summary>
        TPM_INAPPROPRIATE_ENC = 13,
        
        /// <summary>
        /// Migration authorization failed.
        /// </summary>
        TPM_MIGRATEFAIL = 14,
        
        /// <summary>
        /// PCR information error.
        /// </summary>
        TPM_INVALID_PCR_INFO = 15,
        
        /// <summary>
        /// No room to load key.
        /// </summary>
        TPM_NOSPACE = 16,
        
        /// <summary>
        /// There is no SRK set.
        /// </summary>
        TPM_NOSRK = 17,
        
        /// <summary>
        /// Not a sealed blob.
        /// </summary>
        TPM_NOTSEALED_BLOB = 18,
        
        /// <summary>
        /// Owner exists.
        /// </summary>
        TPM_OWNER_SET = 19,
        
        /// <summary>
        /// Insufficient internal resources.
        /// </summary>
        TPM_RESOURCES = 20,
        
        /// <summary>
        /// The random bytes request exceeds TPM buffer size.
        /// </summary>
        TPM_SHORTRANDOM = 21,
        
        /// <summary>
        /// PCR value mismatch - sealed object underlocality incorrect.
        /// </summary>
        TPM_SIZE = 22,
        
        /// <summary>
        /// Wrong PCR value.
        /// </summary>
        TPM_WRONGPCRVAL = 23,
        
        /// <summary>
        /// Bad parameter size.
        /// </summary>
        TPM_BAD_PARAM_SIZE = 24,
        
        /// <summary>
        /// A SHA operation is in progress.
        /// </summary>
        TPM_SHA_THREAD = 25,
        
        /// <summary>
        /// The returned hash value from SHA256 is different than expected.
        /// </summary>
        TPM_SHA_ERROR = 26,
        
        /// <summary>
        /// Self-test.
        /// </summary>
        TPM_FAILEDSELFTEST = 27,
        
        /// <summary>
        /// Authentication failed.
        /// </summary>
        TPM_AUTH2FAIL = 28,
        
        /// <summary>
        /// Tag for input is wrong.
        /// </summary>
        TPM_BADTAG = 29,
        
        /// <summary>
        /// Problem reading memory.
        /// </summary>
        TPM_IOERROR = 30,
        
        /// <summary>
        /// Error in encryption.
        /// </summary>
        TPM_ENCRYPT_ERROR = 31,
        
        /// <summary>
        /// Error in decryption.
        /// </summary>
        TPM_DECRYPT_ERROR = 32,
        
        /// <summary>
        /// Bad authentication handle.
        /// </summary>
        TPM_INVALID_AUTHHANDLE = 33,
        
        /// <summary>
        /// No EK is loaded.
        /// </summary>
        TPM_NO_ENDORSEMENT = 34,
        
        /// <summary>
        /// Bad key usage constant.
        /// </summary>
        TPM_INVALID_KEYUSAGE = 35,
        
        /// <summary>
        /// Bad entity type.
        /// </summary>
        TPM_WRONG_ENTITYTYPE = 36,
        
        /// <summary>
        /// Out of sequence. Only occurs on plugins.
        /// </summary>
        TPM_INVALID_POSTINIT = 37,
        
        /// <summary>
        /// A signed bit blob was let into the Unseal Function.
        /// </summary>
        TPM_INAPPROPRIATE_SIG = 38,
        
        /// <summary>
        /// One or more key parameters are wrong.
        /// </summary>
        TPM_BAD_KEY_PROPERTY = 39,
        
        /// <summary>
        /// A migration properties error.
        /// </summary>
        TPM_BAD_MIGRATION = 40,
        
        /// <summary>
        /// Unacceptable signature scheme.
        /// </summary>
        TPM_BAD_SCHEME = 41,
        
        /// <summary>
        /// New data exceeds the size of memory reserved.
        /// </summary>
        TPM_BAD_DATASIZE = 42,
        
        /// <summary>
        /// Unacceptable authorization mode.
        /// </summary>
        TPM_BAD_MODE = 43,
        
        /// <summary>
        /// Unacceptable physical presence value.
        /// </summary>
        TPM_BAD_PRESENCE = 44,
        
        /// <summary>
        /// A command attempted to interpret a field within structure of versions 1.1 or 1.2. Fields are not present in version 1.1.
        /// </summary>
        TPM_BAD_VERSION = 45,
        
        /// <summary>
        /// A command attempted to protect a plain text key when there is no encryption key specified. The command must specify an encryption key for plain text keys.
        /// </summary>
        TPM_NO_WRAP_TRANSPORT = 46,
        
        /// <summary>
        /// Encountered an audit transaction that did not complete properly before the ordinal was completed. The command executed properly; the audit digest should be reset to a NULL digest.
        /// </summary>
        TPM_AUDITFAIL_UNSUCCESSFUL = 47,
        
        /// <summary>
        /// Encountered an audit transaction that did not complete properly after a command completed. The command returned an error and did not execute.
        /// </summary>
        TPM_AUDITFAIL_SUCCESSFUL = 48,
        
        /// <summary>
        /// Attempted to reset a PCR register that does not have the resettable attribute.
        /// </summary>
        TPM_NOTRESETABLE = 49,
        
        /// <summary>
        /// Attempted to reset a PCR register that requires locality and locality modifier not part of command transport.
        /// </summary>
        TPM_NOTLOCAL = 50,
        
        /// <summary>
        /// System command is not supported due to TPM Type setting.
        /// </summary>
        TPM_BAD_TYPE = 51,
        
        /// <summary>
        /// The TPM cannot perform the command because it is out of internal resources, although any resource needed by the command exists.
        /// </summary>
        TPM_INVALID_RESOURCE = 52,
        
        /// <summary>
        /// The TPM is attempting to execute a command only available when in FIPS mode.
        /// </summary>
        TPM_NOTFIPS = 53,
        
        /// <summary>
        /// The command is attempting to use an invalid family ID.
        /// </summary>
        TPM_INVALID_FAMILY = 54,
        
        /// <summary>
        /// The permission to manipulate the NV storage is not available.
        /// </summary>
        TPM_NO_NV_PERMISSION = 55,
        
        /// <summary>
        /// The operation requires a signed command.
        /// </summary>
        TPM_REQUIRES_SIGN = 56,
        
        /// <summary>
        /// The wrong product version has been identified in the key.
        /// </summary>
        TPM_KEY_NOTSUPPORTED = 57,
        
        /// <summary>
        /// The authorization to modify is insufficient.
        /// </summary>
        TPM_AUTH_CONFLICT = 58,
        
        /// <summary>
        /// The NV area is locked and not writable.
        /// </summary>
        TPM_AREA_LOCKED = 59,
        
        /// <summary>
        /// The locality is incorrect for the attempted operation.
        /// </summary>
        TPM_BAD_LOCALITY = 60,
        
        /// <summary>
        /// The NV area is read only and can't be written to.
        /// </summary>
        TPM_READ_ONLY = 61,
        
        /// <summary>
        /// There is no protection on the write to the NV area.
        /// </summary>
        TPM_PER_NOWRITE = 62,
        
        /// <summary>
        /// The family count value does not match.
        /// </summary>
        TPM_FAMILYCOUNT = 63,
        
        /// <summary>
        /// The NV area has already been written to.
        /// </summary>
        TPM_WRITE_LOCKED = 64,
        
        /// <summary>
        /// The NV area attributes conflict.
        /// </summary>
        TPM_BAD_ATTRIBUTES = 65,
        
        /// <summary>
        /// The structure tag and version are invalid or inconsistent.
        /// </summary>
        TPM_INVALID_STRUCTURE = 66,
        
        /// <summary>
        /// The key is under control of the TPM Owner and can only be evicted by the TPM Owner.
        /// </summary>
        TPM_KEY_OWNER_CONTROL = 67,
        
        /// <summary>
        /// The counter handle is incorrect.
        /// </summary>
        TPM_BAD_COUNTER = 68,
        
        /// <summary>
        /// The write is not a complete write of the area.
        /// </summary>
        TPM_NOT_FULLWRITE = 69,
        
        /// <summary>
        /// The gap between saved context counts is too large.
        /// </summary>
        TPM_CONTEXT_GAP = 70,
        
        /// <summary>
        /// The maximum number of NV writes without an owner has been exceeded.
        /// </summary>
        TPM_MAXNVWRITES = 71,
        
        /// <summary>
        /// No operator authorization value is set.
        /// </summary>
        TPM_NOOPERATOR = 72,
        
        /// <summary>
        /// The resource pointed to by context is not loaded.
        /// </summary>
        TPM_RESOURCEMISSING = 73,
        
        /// <summary>
        /// The delegate administration is locked.
        /// </summary>
        TPM_DELEGATE_LOCK = 74,
        
        /// <summary>
        /// Attempt to manage a family other than the delegated family.
        /// </summary>
        TPM_DELEGATE_FAMILY = 75,
        
        /// <summary>
        /// Delegation table management not enabled.
        /// </summary>
        TPM_DELEGATE_ADMIN = 76,
        
        /// <summary>
        /// There was a command executed outside an exclusive transport session.
        /// </summary>
        TPM_TRANSPORT_EXCLUSIVE = 77,
        
        /// <summary>
        /// Attempt to context save a owner evict controlled key.
        /// </summary>
        TPM_OWNER_CONTROL = 78,
        
        /// <summary>
        /// The DAA command has no resources available to execute the command.
        /// </summary>
        TPM_DAA_RESOURCES = 79,
    }
}
#pragma warning restore 1591
