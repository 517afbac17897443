namespace Caltavex.Common.Events
{
    /// <summary>Creates the console's event reader clients.</summary>
    public interface IEventReaderClientFactory
    {
        /// <summary>A new client.</summary>
        IEventReaderClient CreateEventReaderClient();

        /// <summary>The reader the clients use.</summary>
        IEventReader EventReader { get; }
    }
}
