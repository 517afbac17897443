using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;

namespace Caltavex.Utils.DataTunnel
{
    /// <summary>What went wrong with a data tunnel session.</summary>
    public enum SessionErrors
    {
        NoErrors,
        SocketError,
        ServerError,
        InvalidData
    }

    /// <summary>The stage of a client session.</summary>
    public enum ClientSessionState
    {
        Pending,
        Transferring,
        Done,
        Error,
        Aborted
    }

    /// <summary>The order in which waiting client sessions are sent.</summary>
    public enum ClientSessionPriority
    {
        Low,
        Normal,
        Immediate
    }

    /// <summary>Called when a client session is done or failed.</summary>
    public delegate void StateChangedEventHandler(DataTunnelClientSession session);

    /// <summary>
    /// A transfer of one request dictionary to a data tunnel server and of its response back.
    /// </summary>
    public interface IDataTunnelClientSession
    {
        /// <summary>The session's id.</summary>
        string SessionUID { get; }

        /// <summary>The session's stage.</summary>
        ClientSessionState SessionState { get; }

        /// <summary>What went wrong, if anything.</summary>
        SessionErrors SessionError { get; }

        /// <summary>The server's response, once done.</summary>
        IDictionary<string, object> ResponseData { get; }

        /// <summary>Raised once the response has arrived.</summary>
        event StateChangedEventHandler OnTransfered;

        /// <summary>Raised when the transfer failed.</summary>
        event StateChangedEventHandler OnError;

        /// <summary>Waits up to the given time for the session to end; returns its stage.</summary>
        ClientSessionState WaitForCompletion(TimeSpan timeout);

        /// <summary>Ends the session; a session not sent yet is not sent.</summary>
        void Close();
    }

    /// <summary>
    /// The wire format of the tunnel: a dictionary of named values (RawBytes for data), binary
    /// serialized, as the body of an HTTP POST and of its response.
    /// </summary>
    internal static class DataTunnelFormat
    {
        public static byte[] Write(IDictionary<string, object> data)
        {
            // Data given as a file or as bytes travels as RawBytes carrying its contents.
            Dictionary<string, object> wire = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> pair in data)
            {
                FileInfo file = pair.Value as FileInfo;
                byte[] bytes = pair.Value as byte[];
                wire.Add(pair.Key, file != null ? new RawBytes(file.FullName) : bytes != null ? new RawBytes(bytes) : pair.Value);
            }
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, wire);
                return stream.ToArray();
            }
        }

        public static IDictionary<string, object> Read(Stream stream)
        {
            return (IDictionary<string, object>)new BinaryFormatter().Deserialize(stream);
        }
    }

    /// <summary>
    /// Posts data tunnel requests over HTTP(S).
    /// </summary>
    public class HttpProvider
    {
        private readonly int timeoutMilliseconds_;

        /// <summary>
        /// Creates a provider whose requests time out after the given time.
        /// </summary>
        public HttpProvider(int timeoutMilliseconds)
        {
            timeoutMilliseconds_ = timeoutMilliseconds;
        }

        /// <summary>
        /// Posts the body to the URL and returns the response body.
        /// </summary>
        internal byte[] Post(string url, string sessionUid, byte[] body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/octet-stream";
            request.Timeout = timeoutMilliseconds_;
            request.ReadWriteTimeout = timeoutMilliseconds_;
            request.Headers[BaseDataTunnelHttpServer.SessionHeader] = sessionUid;
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (MemoryStream result = new MemoryStream())
            {
                stream.CopyTo(result);
                return result.ToArray();
            }
        }
    }
}
