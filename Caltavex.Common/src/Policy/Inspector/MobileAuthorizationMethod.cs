namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>How mobile devices of a user are authorized.</summary>
    public enum MobileAuthorizationMethod
    {
        Manual = 0,
        Automatic = 1
    }
}
