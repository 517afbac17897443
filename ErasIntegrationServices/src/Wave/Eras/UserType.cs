/*
 * Lists account kinds with explicit values. They are not bit flags, since OemRecoveryUser (3)
 * equals RecoveryUser | SsoUser, so compare whole values. Administrator is 0, the default.
 */
using System.Runtime.Serialization;

namespace Wave.Eras
{
  [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
  public enum UserType
  {
    [EnumMember]
    Administrator = 0x00000000,
    [EnumMember]
    RecoveryUser = 0x00000001,
    [EnumMember]
    SsoUser = 0x00000002,
    [EnumMember]
    OemRecoveryUser = 0x00000003,
    [EnumMember]
    User = 0x00000004,
    [EnumMember]
    SuperRecoveryUser = 0x00000008,
    [EnumMember]
    ServiceAccessUser = 0x00000009
  }
}
