namespace Caltavex
{
    public abstract partial class WebServiceConfiguration
    {
        /// <summary>
        /// Renews the broadcaster client, registered for the given messages.
        /// </summary>
        protected void SetMessageBrodcastClient_(params string[] messages)
        {
            SetMessageBrodcastClient_((System.Collections.Generic.IEnumerable<string>)messages);
        }
    }
}
