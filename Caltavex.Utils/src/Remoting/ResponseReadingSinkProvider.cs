using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

namespace Caltavex.Utils.Remoting
{
    /// <summary>
    /// A client channel sink, between the formatter and Mono's HTTP transport, for two faults of
    /// that transport: it leaves every response open, so its connection stays taken and the third
    /// call to a server (two connections per server) waits for ever; and it drops the path of a
    /// channel address, so the objects a server in a web application (e.g.
    /// http://host:port/CaltavexConsole) hands out are called outside the application. The sink
    /// reads each response to its end and closes it, handing the formatter a copy, and puts the
    /// channel's path before an object's address.
    /// </summary>
    public class ResponseReadingSinkProvider : IClientChannelSinkProvider
    {
        private const string REQUEST_URI_ = "__RequestUri";
        private static readonly bool isMono_ = Type.GetType("Mono.Runtime") != null;

        /// <inheritdoc/>
        public IClientChannelSinkProvider Next { get; set; }

        /// <inheritdoc/>
        public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
        {
            return new Sink_(Next.CreateSink(channel, url, remoteChannelData), url);
        }

        private class Sink_ : IClientChannelSink
        {
            private readonly IClientChannelSink next_;
            private readonly string path_;

            public Sink_(IClientChannelSink next, string url)
            {
                next_ = next;
                Uri uri;
                path_ = isMono_ && Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.AbsolutePath.TrimEnd('/') : string.Empty;
            }

            public IClientChannelSink NextChannelSink
            {
                get { return next_; }
            }

            public IDictionary Properties
            {
                get { return next_.Properties; }
            }

            public void ProcessMessage(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream,
                out ITransportHeaders responseHeaders, out Stream responseStream)
            {
                string objectUri = requestHeaders[REQUEST_URI_] as string;
                if (path_.Length > 0 && objectUri != null && !objectUri.Contains("://") &&
                    !("/" + objectUri.TrimStart('/')).StartsWith(path_, StringComparison.Ordinal))
                {
                    requestHeaders[REQUEST_URI_] = path_.TrimStart('/') + "/" + objectUri.TrimStart('/');
                }
                Stream response;
                next_.ProcessMessage(msg, requestHeaders, requestStream, out responseHeaders, out response);
                MemoryStream copy = new MemoryStream();
                using (response)
                {
                    response.CopyTo(copy);
                }
                copy.Position = 0;
                responseStream = copy;
            }

            public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg, ITransportHeaders headers, Stream stream)
            {
                next_.AsyncProcessRequest(sinkStack, msg, headers, stream);
            }

            public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state, ITransportHeaders headers, Stream stream)
            {
                sinkStack.AsyncProcessResponse(headers, stream);
            }

            public Stream GetRequestStream(IMessage msg, ITransportHeaders headers)
            {
                return next_.GetRequestStream(msg, headers);
            }
        }
    }
}
