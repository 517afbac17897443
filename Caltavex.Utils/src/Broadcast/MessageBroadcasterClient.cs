using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.Broadcast
{
    /// <summary>
    /// A process's link to the broadcaster server: broadcasts messages under its source name and
    /// passes the messages it registered for to its handlers.
    /// </summary>
    public class MessageBroadcasterClient : MarshalByRefObject, IMessageBroadcaster, IMessageBroadcastReceiver, IDisposable
    {
        private readonly Tracer tracer_;
        private readonly IMessageBroadcasterServer server_;
        private readonly string sourceName_;
        private readonly ISponsor sponsor_;
        private readonly List<KeyValuePair<MessageBroadcastHandler, bool>> handlers_ = new List<KeyValuePair<MessageBroadcastHandler, bool>>();
        private bool disposed_;

        /// <summary>
        /// Creates a client of the server broadcasting under the given source name; the sponsor
        /// keeps the client's remoting lease alive while the server holds it. Failures are traced.
        /// </summary>
        public MessageBroadcasterClient(Tracer tracer, IMessageBroadcasterServer server, string sourceName, ISponsor sponsor)
        {
            if (tracer == null) throw new ArgumentNullException("tracer");
            if (server == null) throw new ArgumentNullException("server");
            tracer_ = tracer;
            server_ = server;
            sourceName_ = sourceName;
            sponsor_ = sponsor;
        }

        /// <summary>
        /// Registers the sponsor on the client's lease.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            ILease lease = (ILease)base.InitializeLifetimeService();
            if (sponsor_ != null && lease != null) lease.Register(sponsor_);
            return lease;
        }

        /// <summary>
        /// Has the client receive the named message.
        /// </summary>
        public void Register(string messageName)
        {
            server_.Subscribe(this, messageName);
        }

        /// <summary>
        /// Adds a handler of the registered messages; with 'receiveOwnMessages' false it does not
        /// see the messages this client broadcast itself.
        /// </summary>
        public void AddMessageBroadcastHandler(MessageBroadcastHandler handler, bool receiveOwnMessages)
        {
            if (handler == null) throw new ArgumentNullException("handler");
            lock (handlers_) handlers_.Add(new KeyValuePair<MessageBroadcastHandler, bool>(handler, receiveOwnMessages));
        }

        /// <summary>
        /// Removes a handler added by AddMessageBroadcastHandler.
        /// </summary>
        internal void RemoveMessageBroadcastHandler(MessageBroadcastHandler handler)
        {
            lock (handlers_) handlers_.RemoveAll(pair => pair.Key == handler);
        }

        /// <summary>
        /// Broadcasts the message without an argument.
        /// </summary>
        public bool BroadcastMessage(string messageName)
        {
            return BroadcastMessage(messageName, null);
        }

        /// <summary>
        /// Broadcasts the message; false when it could not be delivered to every receiver.
        /// </summary>
        public bool BroadcastMessage(string messageName, object args)
        {
            try
            {
                return server_.Broadcast(sourceName_, messageName, args);
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to broadcast message {0}", messageName);
                return false;
            }
        }

        /// <summary>
        /// Called by the server: passes the message to the handlers, each on its own.
        /// </summary>
        public void Receive(string sourceName, string messageName, object args)
        {
            KeyValuePair<MessageBroadcastHandler, bool>[] handlers;
            lock (handlers_) handlers = handlers_.ToArray();
            foreach (KeyValuePair<MessageBroadcastHandler, bool> handler in handlers)
            {
                if (handler.Value || sourceName != sourceName_)
                {
                    try
                    {
                        handler.Key(this, sourceName, messageName, args);
                    }
                    catch (Exception e)
                    {
                        // A failing handler is the receiver's own matter, not a failed delivery.
                        tracer_.Error(e, "A handler of message {0} failed", messageName);
                    }
                }
            }
        }

        /// <summary>
        /// Leaves the server; no message arrives after this.
        /// </summary>
        public void Dispose()
        {
            if (disposed_) return;
            disposed_ = true;
            try
            {
                server_.Unsubscribe(this);
            }
            catch (Exception)
            {
                // The server may be gone already.
            }
        }
    }
}
