using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.Rest
{
    /// <summary>
    /// Calls a REST server with JSON bodies.
    /// </summary>
    public class RestServer
    {
        private readonly Uri baseUri_;
        private readonly ICredentials credentials_;
        private readonly Tracer tracer_;

        /// <summary>
        /// The server at the URL, called with the credentials; the calls are traced to the tracer.
        /// </summary>
        public RestServer(string serverUrl, ICredentials credentials, Tracer tracer)
        {
            if (tracer == null) throw new ArgumentNullException("tracer");
            baseUri_ = new Uri(serverUrl);
            credentials_ = credentials;
            tracer_ = tracer;
        }

        /// <summary>
        /// Sends <paramref name="data"/> as JSON with the HTTP method to the path under the server
        /// URL and returns the JSON answer (default when the answer is empty).
        /// </summary>
        /// <exception cref="WebException">The server failed or refused the call.</exception>
        public TResult JsonCall<TData, TResult>(string relativeUri, string method, TData data)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(baseUri_, relativeUri));
            request.Method = method;
            tracer_.Debug("{0} {1}", method, request.RequestUri);
            request.Credentials = credentials_;
            request.PreAuthenticate = true;
            request.ContentType = "application/json";
            request.Accept = "application/json";
            using (Stream body = request.GetRequestStream())
            {
                new DataContractJsonSerializer(typeof(TData)).WriteObject(body, data);
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream answer = response.GetResponseStream())
            using (MemoryStream buffer = new MemoryStream())
            {
                answer.CopyTo(buffer);
                if (buffer.Length == 0) return default(TResult);
                buffer.Position = 0;
                return (TResult)new DataContractJsonSerializer(typeof(TResult)).ReadObject(buffer);
            }
        }
    }
}
