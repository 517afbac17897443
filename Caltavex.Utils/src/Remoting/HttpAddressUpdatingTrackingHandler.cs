using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Services;

namespace Caltavex.Utils.Remoting
{
    /// <summary>
    /// Rewrites the channel addresses of object references marshaled during a call to the server
    /// address the client observed (found in the call context), so a client behind a proxy or an
    /// address translation reaches the objects it gets through the address it used.
    /// </summary>
    public class HttpAddressUpdatingTrackingHandler : ITrackingHandler
    {
        private readonly string callContextKey_;

        /// <summary>
        /// Creates a handler reading the observed address ("scheme://host:port") from the given
        /// call-context slot.
        /// </summary>
        public HttpAddressUpdatingTrackingHandler(string callContextKey)
        {
            if (callContextKey == null) throw new ArgumentNullException("callContextKey");
            callContextKey_ = callContextKey;
        }

        /// <summary>
        /// Replaces scheme, host and port of every HTTP channel URI in the reference.
        /// </summary>
        public void MarshaledObject(object obj, ObjRef or)
        {
            string observed = CallContext.GetData(callContextKey_) as string;
            if (string.IsNullOrEmpty(observed) || or == null || or.ChannelInfo == null) return;
            Uri observedUri = new Uri(observed);
            foreach (object data in or.ChannelInfo.ChannelData)
            {
                ChannelDataStore store = data as ChannelDataStore;
                if (store == null) continue;
                for (int i = 0; i < store.ChannelUris.Length; i++)
                {
                    Uri uri;
                    if (Uri.TryCreate(store.ChannelUris[i], UriKind.Absolute, out uri) && uri.Scheme.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                    {
                        UriBuilder builder = new UriBuilder(uri);
                        builder.Scheme = observedUri.Scheme;
                        builder.Host = observedUri.Host;
                        builder.Port = observedUri.Port;
                        store.ChannelUris[i] = builder.Uri.ToString().TrimEnd('/');
                    }
                }
            }
        }

        /// <summary>
        /// Nothing to do when a reference is unmarshaled.
        /// </summary>
        public void UnmarshaledObject(object obj, ObjRef or)
        {
        }

        /// <summary>
        /// Nothing to do when an object is disconnected.
        /// </summary>
        public void DisconnectedObject(object obj)
        {
        }
    }
}
