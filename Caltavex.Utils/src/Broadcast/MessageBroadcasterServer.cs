using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.Broadcast
{
    /// <summary>
    /// Delivers broadcast messages to the receivers subscribed to them, in order, each delivery
    /// retried a number of times. When a receiver still can't be reached it is dropped and
    /// BroadcastFailed is raised.
    /// </summary>
    public class MessageBroadcasterServer : MarshalByRefObject, IMessageBroadcasterServer
    {
        private readonly Dictionary<string, List<IMessageBroadcastReceiver>> subscribers_ =
            new Dictionary<string, List<IMessageBroadcastReceiver>>();
        private readonly object sendLock_ = new object();
        private readonly Tracer tracer_;
        private readonly ISponsor sponsor_;
        private readonly int maxRetries_;
        private readonly int retryDelayInSeconds_;

        /// <summary>
        /// Raised when a message could not be delivered to a receiver.
        /// </summary>
        public event EventHandler BroadcastFailed;

        /// <summary>
        /// Creates the server tracing failed deliveries; the sponsor keeps its remoting lease alive.
        /// </summary>
        public MessageBroadcasterServer(Tracer tracer, ISponsor sponsor, int maxRetries, int retryDelayInSeconds)
        {
            if (tracer == null) throw new ArgumentNullException("tracer");
            tracer_ = tracer;
            sponsor_ = sponsor;
            maxRetries_ = Math.Max(0, maxRetries);
            retryDelayInSeconds_ = Math.Max(0, retryDelayInSeconds);
        }

        /// <summary>
        /// Registers the sponsor on the server's lease.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            ILease lease = (ILease)base.InitializeLifetimeService();
            if (sponsor_ != null && lease != null) lease.Register(sponsor_);
            return lease;
        }

        /// <summary>
        /// Has the receiver get every later broadcast of the named message.
        /// </summary>
        public void Subscribe(IMessageBroadcastReceiver receiver, string messageName)
        {
            if (receiver == null) throw new ArgumentNullException("receiver");
            lock (subscribers_)
            {
                List<IMessageBroadcastReceiver> list;
                if (!subscribers_.TryGetValue(messageName, out list)) subscribers_[messageName] = list = new List<IMessageBroadcastReceiver>();
                // By reference: Equals on a remote receiver is a call, which fails for one gone.
                if (!list.Exists(delegate(IMessageBroadcastReceiver r) { return ReferenceEquals(r, receiver); })) list.Add(receiver);
            }
        }

        /// <summary>
        /// Stops every delivery to the receiver.
        /// </summary>
        public void Unsubscribe(IMessageBroadcastReceiver receiver)
        {
            lock (subscribers_)
            {
                foreach (List<IMessageBroadcastReceiver> list in subscribers_.Values) list.RemoveAll(delegate(IMessageBroadcastReceiver r) { return ReferenceEquals(r, receiver); });
            }
        }

        /// <summary>
        /// Delivers the message to each of its subscribers, one message at a time.
        /// </summary>
        public bool Broadcast(string sourceName, string messageName, object args)
        {
            List<IMessageBroadcastReceiver> receivers;
            lock (subscribers_)
            {
                List<IMessageBroadcastReceiver> list;
                if (!subscribers_.TryGetValue(messageName, out list)) return true;
                receivers = new List<IMessageBroadcastReceiver>(list);
            }
            bool delivered = true;
            lock (sendLock_)
            {
                foreach (IMessageBroadcastReceiver receiver in receivers)
                {
                    if (!Deliver_(receiver, sourceName, messageName, args))
                    {
                        tracer_.Warning("Message {0} of {1} could not be delivered: the receiver is dropped", messageName, sourceName);
                        delivered = false;
                        Unsubscribe(receiver);
                    }
                }
            }
            if (!delivered && BroadcastFailed != null) BroadcastFailed(this, EventArgs.Empty);
            return delivered;
        }

        private bool Deliver_(IMessageBroadcastReceiver receiver, string sourceName, string messageName, object args)
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    receiver.Receive(sourceName, messageName, args);
                    return true;
                }
                catch (Exception e)
                {
                    tracer_.Debug(e, "Delivery {0} of message {1} failed", attempt + 1, messageName);
                    if (attempt >= maxRetries_) return false;
                    Thread.Sleep(retryDelayInSeconds_ * 1000);
                }
            }
        }
    }
}
