/*
 * Lists the outcomes a server reports after checking a challenge code. Success means the code was
 * accepted, and every other member gives a reason it was rejected.
 */
using System.Runtime.Serialization;

namespace Wave.Eras
{
  /// <summary>
  /// Members take implicit values 0 to 4 in declaration order, so inserting a member shifts the
  /// values of those after it.
  /// </summary>
  [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
  public enum SuperChallengeResultStatus
  {
    /// <summary>
    /// Server accepted the challenge code and its cryptographic strength is satisfied
    /// </summary>
    [EnumMember]
    Success,

    /// <summary>
    /// Challenge was used before
    /// </summary>
    [EnumMember]
    UsedChallenge,

    /// <summary>
    /// Challenge Counter ID used up. Can no longer proceed with FDE Super
    /// </summary>
    [EnumMember]
    CounterLimitExceed,

    /// <summary>
    /// Server cannot compute the correct response comparable with the provided challenge
    /// </summary>
    [EnumMember]
    CMACNotMatch,

    /// <summary>
    /// Server rejected the challenge code for other reasons
    /// </summary>
    [EnumMember]
    InvalidChallenge
  }
}
