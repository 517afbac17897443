/*
 * Defines serializable enumerations for authentication factors and for BitLocker drive kinds,
 * initialization options and reported drive states. BitLockerInitOptionFlags and BitLockerStates
 * are flag sets: their members combine with bitwise OR and are tested with masks. AuthFactorType
 * and BitLockerDriveDistinction each hold a single choice. Every member carries EnumMember, so
 * data contract serialization writes each member by its name.
 */
using System;
using System.Runtime.Serialization;

namespace Wave.Eras.Data
{
  [DataContract (Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
  public enum AuthFactorType
  {
    /// <summary>
    /// With no explicit values, Password is 0 and SmartCard is 1, which makes Password the default.
    /// </summary>
    [EnumMember]   Password,
    [EnumMember]   SmartCard
  }

  [DataContract (Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
  public enum BitLockerDriveDistinction
  {
    /// <summary>
    /// No member has the value 0, so the default value of this type is not a named member.
    /// </summary>
    [EnumMember]    OSDrive = 0x1,
    [EnumMember]    DataDrive = 0x2
  }

  [DataContract (Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
  [Flags]
  public enum BitLockerInitOptionFlags
  {
    [EnumMember]    PassPhrase   = 0x1,
    [EnumMember]    StartupKey   = 0x2,
    [EnumMember]    Tpm          = 0x4,
    [EnumMember]    TpmPin       = 0x8,
    [EnumMember]    TpmStartupKey = 0x10,
    [EnumMember]    TpmPinStartupKey = 0x20,
    /// <summary>
    /// Each preset is a union of single bits: DefaultAllowedOS is 0x4 | 0x2 = 0x6,
    /// DefaultAllowedDataDrive is 0x1 | 0x2 = 0x3, and AlwaysAllowed has the same value as
    /// StartupKey, 0x2.
    /// </summary>
    [EnumMember]    DefaultAllowedOS = Tpm | StartupKey,
    [EnumMember]    DefaultAllowedDataDrive = PassPhrase | StartupKey,
    [EnumMember]    AlwaysAllowed = StartupKey
  }

  [DataContract (Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
  [Flags]
  public enum BitLockerStates
  {
    [EnumMember]    None = 0,
    /// <summary>
    /// The On/Off and Enabled/Disabled pairs use separate bits, so test the bit you need directly
    /// rather than inferring it from its partner being clear.
    /// </summary>
    [EnumMember]    Ready                 = 0x00000001, // The drive is initialized and ready to operate under BitLocker
    [EnumMember]    Initialized           = 0x00000002, // The drive is initialized for BitLocker
    [EnumMember]    ProtectionOn          = 0x00000004, // Protection is currently enabled
    [EnumMember]    ProtectionOff         = 0x00000008, // Protection is currently disabled
    [EnumMember]    AutoUnlockEnabled     = 0x00000010, // Auto-unlock is enabled
    [EnumMember]    AutoUnlockDisabled    = 0x00000020, // Auto-unlock is disabled
    [EnumMember]    Suspended             = 0x00000040, // One or all key protectors are currently disabled
    [EnumMember]    UsingPassword         = 0x00000080, // PASSWORD authentication factor
    [EnumMember]    UsingStartupKey       = 0x00000100, // PNP_ID authentication factor
    [EnumMember]    UsingTPM              = 0x00000200, // TPM authentication factor
    [EnumMember]    UsingStartupPINTPM    = 0x00000400, // TPM and Enter PIN before the computer starts authentication factors
    [EnumMember]    UsingStartupKeyTPM    = 0x00000800, // Use TPM and startup key authentication factors
    [EnumMember]    UsingStartupKeyPINTPM = 0x00001000  // Use TPM, enter PIN before computer starts, and startup key authentication factors
  };
}
