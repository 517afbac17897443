using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.DataTunnel
{
    /// <summary>
    /// One request dictionary sent through a DataTunnelClientManager.
    /// </summary>
    public class DataTunnelClientSession : IDataTunnelClientSession
    {
        private readonly ManualResetEvent ended_ = new ManualResetEvent(false);
        private readonly DataTunnelClientManager manager_;

        internal DataTunnelClientSession(DataTunnelClientManager manager, string uid, IDictionary<string, object> requestData,
            string urls, ClientSessionPriority priority)
        {
            manager_ = manager;
            SessionUID = uid;
            RequestData = requestData;
            Urls = urls;
            Priority = priority;
        }

        internal string Urls { get; private set; }
        internal ClientSessionPriority Priority { get; private set; }
        internal DateTime NotBefore { get; set; }

        /// <summary>The session's id.</summary>
        public string SessionUID { get; private set; }

        /// <summary>The request sent.</summary>
        public IDictionary<string, object> RequestData { get; private set; }

        /// <summary>The server's response, once done.</summary>
        public IDictionary<string, object> ResponseData { get; private set; }

        /// <summary>The session's stage.</summary>
        public ClientSessionState SessionState { get; private set; }

        /// <summary>What went wrong, if anything.</summary>
        public SessionErrors SessionError { get; private set; }

        /// <summary>Raised once the response has arrived.</summary>
        public event StateChangedEventHandler OnTransfered;

        /// <summary>Raised when the transfer failed.</summary>
        public event StateChangedEventHandler OnError;

        /// <summary>Waits up to the given time (zero: no wait) for the session to end.</summary>
        public ClientSessionState WaitForCompletion(TimeSpan timeout)
        {
            ended_.WaitOne(timeout);
            return SessionState;
        }

        /// <summary>Ends the session and removes it from its manager.</summary>
        public void Close()
        {
            if (SessionState == ClientSessionState.Pending || SessionState == ClientSessionState.Transferring)
            {
                SessionState = ClientSessionState.Aborted;
                ended_.Set();
            }
            manager_.Remove_(this);
        }

        internal void Send_(HttpProvider http)
        {
            if (SessionState == ClientSessionState.Aborted) return;
            SessionState = ClientSessionState.Transferring;
            SessionError = SessionErrors.NoErrors;
            byte[] body = DataTunnelFormat.Write(RequestData);
            foreach (string url in Urls.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                try
                {
                    ResponseData = DataTunnelFormat.Read(new MemoryStream(http.Post(url.Trim(), SessionUID, body)));
                    SessionError = SessionErrors.NoErrors;
                    break;
                }
                catch (WebException e)
                {
                    manager_.Tracer_.Warning(e, "Session {0}: sending to {1} failed", SessionUID, url);
                    SessionError = e.Response != null ? SessionErrors.ServerError : SessionErrors.SocketError;
                    // The server's certificate is no longer trusted: the certificates registered
                    // for the servers were taken out of the store.
                    CertificateStoreTamperedDelegate tampered = manager_.CertificateStoreTamperedCallback;
                    if (e.Status == WebExceptionStatus.TrustFailure && tampered != null) tampered();
                }
                catch (Exception e)
                {
                    manager_.Tracer_.Warning(e, "Session {0}: the answer of {1} can't be read", SessionUID, url);
                    SessionError = SessionErrors.InvalidData;
                }
            }
            if (SessionState == ClientSessionState.Aborted) return;
            bool done = ResponseData != null && SessionError == SessionErrors.NoErrors;
            SessionState = done ? ClientSessionState.Done : ClientSessionState.Error;
            ended_.Set();
            StateChangedEventHandler handler = done ? OnTransfered : OnError;
            if (handler != null) handler(this);
        }

        internal void Reset_()
        {
            ended_.Reset();
            ResponseData = null;
            SessionState = ClientSessionState.Pending;
        }
    }

    /// <summary>
    /// Called when a server's certificate is no longer trusted, the certificate store having
    /// been changed.
    /// </summary>
    public delegate void CertificateStoreTamperedDelegate();

    /// <summary>
    /// Sends request dictionaries to data tunnel servers in the background, by priority, and
    /// keeps the sessions until they are closed so a failed one can be sent again.
    /// </summary>
    public class DataTunnelClientManager
    {
        private readonly IRawBytesRepository tempRepository_;
        private readonly IRawBytesRepository largeFilesRepository_;
        private readonly HttpProvider http_;
        private readonly Dictionary<string, DataTunnelClientSession> sessions_ = new Dictionary<string, DataTunnelClientSession>();
        private readonly List<DataTunnelClientSession> queue_ = new List<DataTunnelClientSession>();
        private Thread worker_;
        private bool stopping_;

        /// <summary>
        /// Creates a manager whose data files go to the repositories and whose requests go
        /// through the HTTP provider; failed transfers are traced. The agent's service
        /// configuration is taken as well, though the manager reads none of its items.
        /// </summary>
        public DataTunnelClientManager(IRawBytesRepository tempRepository, IRawBytesRepository largeFilesRepository, HttpProvider http,
            IConfiguration serviceConfig, Tracer tracer)
        {
            if (http == null) throw new ArgumentNullException("http");
            if (tracer == null) throw new ArgumentNullException("tracer");
            Tracer_ = tracer;
            tempRepository_ = tempRepository;
            largeFilesRepository_ = largeFilesRepository;
            http_ = http;
        }

        /// <summary>
        /// Called when a server's certificate is no longer trusted (none when null).
        /// </summary>
        public CertificateStoreTamperedDelegate CertificateStoreTamperedCallback { get; set; }

        internal Tracer Tracer_ { get; private set; }

        /// <summary>Starts the sending thread.</summary>
        public void Init()
        {
            lock (queue_)
            {
                if (worker_ != null) return;
                stopping_ = false;
                worker_ = new Thread(Work_) { IsBackground = true, Name = "DataTunnelClient" };
                worker_.Start();
            }
        }

        /// <summary>Stops the sending thread; sessions not sent stay open.</summary>
        public void Stop()
        {
            Thread worker;
            lock (queue_)
            {
                stopping_ = true;
                worker = worker_;
                worker_ = null;
                Monitor.PulseAll(queue_);
            }
            if (worker != null) worker.Join();
        }

        /// <summary>
        /// Queues a request under the given session id (a new id when null) to the URLs (';'
        /// separated, tried in order), to be sent after the delay.
        /// </summary>
        public IDataTunnelClientSession TransferData(IDictionary<string, object> requestData, string sessionUid, string urls,
            ClientSessionPriority priority, TimeSpan delay)
        {
            if (requestData == null) throw new ArgumentNullException("requestData");
            if (string.IsNullOrEmpty(urls)) throw new ArgumentNullException("urls");
            DataTunnelClientSession session = new DataTunnelClientSession(this, sessionUid ?? Guid.NewGuid().ToString(), requestData, urls, priority);
            lock (queue_)
            {
                sessions_[session.SessionUID] = session;
            }
            Queue_(session, delay);
            return session;
        }

        /// <summary>
        /// Sends an open session again after the delay; null when no such session is open.
        /// </summary>
        public IDataTunnelClientSession TransferData(string sessionUid, TimeSpan delay)
        {
            DataTunnelClientSession session;
            lock (queue_)
            {
                if (!sessions_.TryGetValue(sessionUid, out session) || queue_.Contains(session)) return session;
            }
            session.Reset_();
            Queue_(session, delay);
            return session;
        }

        /// <summary>The open sessions.</summary>
        public IList<IDataTunnelClientSession> GetSessions()
        {
            lock (queue_) return new List<IDataTunnelClientSession>(sessions_.Values);
        }

        internal void Remove_(DataTunnelClientSession session)
        {
            lock (queue_)
            {
                sessions_.Remove(session.SessionUID);
                queue_.Remove(session);
            }
        }

        private void Queue_(DataTunnelClientSession session, TimeSpan delay)
        {
            lock (queue_)
            {
                session.NotBefore = DateTime.UtcNow + delay;
                queue_.Add(session);
                Monitor.PulseAll(queue_);
            }
        }

        private void Work_()
        {
            while (true)
            {
                DataTunnelClientSession next = null;
                lock (queue_)
                {
                    while (!stopping_)
                    {
                        DateTime now = DateTime.UtcNow;
                        DateTime? wake = null;
                        foreach (DataTunnelClientSession s in queue_)
                        {
                            if (s.NotBefore <= now)
                            {
                                if (next == null || s.Priority > next.Priority) next = s;
                            }
                            else if (!wake.HasValue || s.NotBefore < wake) wake = s.NotBefore;
                        }
                        if (next != null) break;
                        if (wake.HasValue) Monitor.Wait(queue_, wake.Value - now);
                        else Monitor.Wait(queue_);
                    }
                    if (stopping_) return;
                    queue_.Remove(next);
                }
                next.Send_(http_);
            }
        }
    }
}
