namespace Caltavex.Utils.Broadcast
{
    /// <summary>
    /// Sends a named message, with an optional serializable argument, to every process that
    /// registered for it.
    /// </summary>
    public interface IMessageBroadcaster
    {
        /// <summary>
        /// Broadcasts the message without an argument; returns whether it was delivered.
        /// </summary>
        bool BroadcastMessage(string messageName);

        /// <summary>
        /// Broadcasts the message with its argument; returns whether it was delivered.
        /// </summary>
        bool BroadcastMessage(string messageName, object args);
    }

    /// <summary>
    /// Handles a broadcast message; 'broadcaster' is the client it arrived at, which the handler
    /// may use to broadcast further messages.
    /// </summary>
    public delegate void MessageBroadcastHandler(IMessageBroadcaster broadcaster, string sourceName, string messageName, object args);

    /// <summary>
    /// A client of the broadcaster server, which the server calls to deliver a message.
    /// </summary>
    public interface IMessageBroadcastReceiver
    {
        /// <summary>
        /// Delivers a message broadcast by the named source.
        /// </summary>
        void Receive(string sourceName, string messageName, object args);
    }

    /// <summary>
    /// The broadcaster server of the management server, reached over remoting by the clients of
    /// the server's processes.
    /// </summary>
    public interface IMessageBroadcasterServer
    {
        /// <summary>
        /// Has the receiver get every later broadcast of the named message.
        /// </summary>
        void Subscribe(IMessageBroadcastReceiver receiver, string messageName);

        /// <summary>
        /// Stops every delivery to the receiver.
        /// </summary>
        void Unsubscribe(IMessageBroadcastReceiver receiver);

        /// <summary>
        /// Delivers the message to its subscribers; returns whether all of them got it.
        /// </summary>
        bool Broadcast(string sourceName, string messageName, object args);
    }
}
