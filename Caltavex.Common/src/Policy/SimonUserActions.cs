namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The actions the agent asks a user session's message center to do on the user's behalf.
    /// It names no action; the type carries the request through the agent.
    /// </summary>
    public enum SimonUserActions
    {
    }
}
