namespace Caltavex.Backend.Server.Policy.Legacy
{
    /// <summary>
    /// The ids of built-in definitions that only older agent releases know.
    /// </summary>
    public enum LegacyDefinitions : long
    {
        /// <summary>
        /// The data stamps of the e-mail rules (release 3.4.6 and older): the one id the built-in
        /// range of <see cref="Caltavex.Common.Policy.Inspector.ReservedDefinitions"/> leaves free,
        /// right after the security rules.
        /// </summary>
        DataStamp = 0x4000000A
    }
}
