namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>How mobile devices of a user are authorized.</summary>
    public enum MobileAuthorizationMethod
    {
        Automatic = 0,
        Manual = 1
    }
}
