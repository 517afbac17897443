namespace Caltavex.Common.Domain
{
    /// <summary>Tells that the agent of the given client was uninstalled.</summary>
    public delegate void ClientUninstalled(string clientId);
}
