namespace Caltavex.Common.Agent.Interfaces
{
    /// <summary>
    /// Read access to the policies and definitions the agent holds, per <see cref="StorageType"/>.
    /// </summary>
    public interface IReadOnlyPolicyDataSource
    {
    }
}
