namespace Caltavex.Common.Domain
{
    /// <summary>Creates the visitor that delivers a client notification.</summary>
    public interface IHostVisitorCreator
    {
        /// <summary>A new visitor for the message.</summary>
        IHostVisitor Create(ClientNotifications message);
    }
}
