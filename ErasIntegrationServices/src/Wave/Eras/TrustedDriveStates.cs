/*
 * Describes a trusted USB drive as one flag set made of two groups. The low seven bits, 0x0001 to
 * 0x0040, report detection, initialization and lock status. The bits from 0x0080 to 0x4000 report
 * which recovery, key-length and account options are enabled. A single value can carry bits from
 * both groups, for example Unlocked | RecoveryPassword | RecoveryKeyLength256 = 0x0888. Callers
 * therefore test individual bits with masks rather than comparing whole values.
 */
using System;
using System.Runtime.Serialization;

namespace Wave.Eras
{
  /// <summary>
  /// Because the type is both Flags and a data contract, a combined value is serialized as the
  /// names of its set members. Every bit has its own name, so each defined combination can be
  /// written this way.
  /// </summary>
  [Flags]
  [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
  public enum TrustedDriveStates
  {
    /// <summary>
    /// None is 0 and means no bit is set, so HasFlag(None) is always true. Any is the union of all
    /// fifteen defined bits, 0x7FFF, and so it matches every state as a mask.
    /// </summary>
    [EnumMember]
    None = 0,

    // Tri-State Property
    /// <summary>
    /// Whether the trusted USB device has been initialized and has an Admin Account configured. 
    /// </summary>
    [EnumMember]
    Initialized = 0x0001,

    /// <summary>
    /// Whether the trusted USB device has not been initialized and does not have an Admin Account configured.
    /// </summary>
    [EnumMember]
    NotInitialized = 0x0002,

    /// <summary>
    /// Whether the external hard drive is physically attached and locked. Data can't be read from or written to the hard drive.
    /// </summary>
    [EnumMember]
    Locked = 0x0004,

    /// <summary>
    /// Whether the external hard drive is physically attached and unlocked. Data can be read from or written to the hard drive
    /// </summary>
    [EnumMember]
    Unlocked = 0x0008,

    /// <summary>
    /// Whether the trusted USB device is not found.
    /// </summary>
    [EnumMember]
    NotDetected = 0x0010,

    /// <summary>
    /// Whether detecting the trusted USB device failed.
    /// </summary>
    [EnumMember]
    FailedToDetect = 0x0020,

    /// <summary>
    /// Whether the status is unknown. For Administrator's Account.
    /// </summary>
    [EnumMember]
    Unknown = 0x0040,


    // Binary Value Property
    /// <summary>
    /// Whether Recovery Password option is enabled. 128-bit or 256-bit; <see cref="RecoveryKeyLength128"/> / <see cref="RecoveryKeyLength256"/>
    /// </summary>
    [EnumMember]
    RecoveryPassword = 0x0080,

    /// <summary>
    /// Whether Challenge Response Recovery Parameter I option is enabled. 128-bit or 256-bit; <see cref="RecoveryKeyLength128"/> / <see cref="RecoveryKeyLength256"/>
    /// </summary>
    [EnumMember]
    RecoveryCRRPI = 0x0100,

    /// <summary>
    /// Whether Challenge Response Recovery Parameter II option is enabled. 128-bit or 256-bit; <see cref="RecoveryKeyLength128"/> / <see cref="RecoveryKeyLength256"/>
    /// </summary>
    [EnumMember]
    RecoveryCRRPII = 0x0200,

    /// <summary>
    /// Whether 128-bit recovery key length is selected.
    /// </summary>
    [EnumMember]
    RecoveryKeyLength128 = 0x0400,

    /// <summary>
    /// Whether 256-bit recovery key length is selected.
    /// </summary>
    [EnumMember]
    RecoveryKeyLength256 = 0x0800,

    /// <summary>
    /// Whether creation of user accounts other than the Admin Account is enabled.
    /// </summary>
    [EnumMember]
    ExtendedUserAccount = 0x1000,

    /// <summary>
    /// Whether smartcard is configured and required for unlocking the hard disk.
    /// </summary>
    [EnumMember]
    SmartCardRequired = 0x2000,

    /// <summary>
    /// Whether smartcard is configured for user auto enrollment.
    /// </summary>
    [EnumMember]
    SmartCardUserAutoEnroll = 0x4000,

    /// <summary>
    /// The trusted USB device current state is undefined. 
    /// </summary>
    [EnumMember]
    Any = Initialized | NotInitialized | Locked | Unlocked | NotDetected | FailedToDetect | Unknown
          | RecoveryPassword | RecoveryCRRPI | RecoveryCRRPII
          | RecoveryKeyLength128 | RecoveryKeyLength256 | ExtendedUserAccount
          | SmartCardRequired | SmartCardUserAutoEnroll
  }
}
