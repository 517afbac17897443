/*
 * Adds an ERAS context SOAP header to every outgoing request made through the endpoint this
 * behavior is attached to. When WCF applies the behavior, ApplyClientBehavior registers the same
 * object as a message inspector. BeforeSendRequest then wraps the stored ErasServiceHeader in an
 * ErasContext and adds it to each request. The other behavior and inspector hooks are empty.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

using ServiceModelEx;

using Wave.Eras.Data;


namespace Caltavex.ErasIntegration
{
    public class ErasBehavior : IEndpointBehavior, IClientMessageInspector
    {
        /// <summary>
        /// Held for the life of the behavior and wrapped anew in an ErasContext for each request.
        /// </summary>
        private ErasServiceHeader header_;

        public ErasBehavior(ErasServiceHeader header)
        {
            header_ = header;
        }

        #region IEndpointBehavior Members

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // This registration is the only thing that makes BeforeSendRequest run; without it no
            // header is sent.
            clientRuntime.MessageInspectors.Add(this);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) { }
        public void Validate(ServiceEndpoint endpoint) { }
        #endregion IEndpointBehavior

        #region IClientMessageInspector

        public void AfterReceiveReply(ref Message reply, object correlationState) { }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            ErasContext context = new ErasContext(header_);
            MessageHeader<ErasContext> messageHeader = new MessageHeader<ErasContext>(context);
            // The header name and namespace are ErasContext's static pair, and the receiving side
            // must look the header up under the same pair.
            request.Headers.Add(messageHeader.GetUntypedHeader(ErasContext.TypeName, ErasContext.TypeNamespace));
            // No correlation state is needed because AfterReceiveReply does nothing.
            return null;
        }

        #endregion IClientMessageInspector
    }
}
