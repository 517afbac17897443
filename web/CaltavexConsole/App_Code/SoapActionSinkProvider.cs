using System.Collections;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Web;

/// <summary>
/// Mono's HttpRemotingHandler hands the server's channel sinks only a few of the request's HTTP
/// headers, not SOAPAction, without which the SOAP formatter sink passes a SOAP call on to the
/// binary one. This first sink of the web application's channel puts the header back.
/// </summary>
public class SoapActionSinkProvider : IServerChannelSinkProvider
{
    public SoapActionSinkProvider(IDictionary properties, ICollection providerData)
    {
    }

    public IServerChannelSinkProvider Next { get; set; }

    public void GetChannelData(IChannelDataStore channelData)
    {
    }

    public IServerChannelSink CreateSink(IChannelReceiver channel)
    {
        return new Sink_(Next.CreateSink(channel));
    }

    private class Sink_ : BaseChannelObjectWithProperties, IServerChannelSink
    {
        private readonly IServerChannelSink next_;

        public Sink_(IServerChannelSink next)
        {
            next_ = next;
        }

        public IServerChannelSink NextChannelSink { get { return next_; } }

        public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack, IMessage requestMsg, ITransportHeaders requestHeaders, Stream requestStream,
            out IMessage responseMsg, out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            if (HttpContext.Current != null && requestHeaders["SOAPAction"] == null)
            {
                requestHeaders["SOAPAction"] = HttpContext.Current.Request.Headers["SOAPAction"];
            }
            return next_.ProcessMessage(sinkStack, requestMsg, requestHeaders, requestStream, out responseMsg, out responseHeaders, out responseStream);
        }

        public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers, Stream stream)
        {
        }

        public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers)
        {
            return null;
        }
    }
}
