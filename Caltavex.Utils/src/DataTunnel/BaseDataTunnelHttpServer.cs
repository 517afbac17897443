using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.DataTunnel
{
    /// <summary>
    /// One request received by a data tunnel server.
    /// </summary>
    public class DataTunnelServerSession
    {
        internal DataTunnelServerSession(string uid)
        {
            SessionUID = uid;
            SessionError = SessionErrors.NoErrors;
        }

        /// <summary>The id the client gave the session.</summary>
        public string SessionUID { get; private set; }

        /// <summary>The request dictionary, once read (null before).</summary>
        public IDictionary<string, object> RequestData { get; internal set; }

        /// <summary>What went wrong, if anything.</summary>
        public SessionErrors SessionError { get; internal set; }
    }

    /// <summary>
    /// The base of the HTTP handlers serving a data tunnel: reads the request dictionary the
    /// client posted, has HandleRequest_ answer it and writes the answer back.
    /// </summary>
    public abstract class BaseDataTunnelHttpServer : IHttpHandler
    {
        /// <summary>The HTTP header carrying the session id.</summary>
        internal const string SessionHeader = "X-DataTunnel-Session";

        private readonly object initLock_ = new object();
        private bool initialized_;

        /// <summary>The name the server was initialized with.</summary>
        internal string ServerName_ { get; private set; }

        /// <summary>Handlers are reused across requests.</summary>
        public bool IsReusable
        {
            get { return true; }
        }

        /// <summary>
        /// Serves one request: initializes the server on first use, then answers the posted dictionary.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            lock (initLock_)
            {
                if (!initialized_)
                {
                    Init_();
                    initialized_ = true;
                }
            }
            DataTunnelServerSession session = new DataTunnelServerSession(context.Request.Headers[SessionHeader] ?? Guid.NewGuid().ToString());
            PreProcessRequest_(context);
            try
            {
                try
                {
                    session.RequestData = DataTunnelFormat.Read(context.Request.InputStream);
                }
                catch (Exception e)
                {
                    Tracer_.Warning(e, "{0}: session {1} sent unreadable data", ServerName_, session.SessionUID);
                    session.SessionError = SessionErrors.InvalidData;
                    HandleError_(session, e.Message);
                    context.Response.StatusCode = 400;
                    return;
                }
                IDictionary<string, object> response = HandleRequest_(session.RequestData);
                byte[] body = DataTunnelFormat.Write(response);
                context.Response.ContentType = "application/octet-stream";
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Tracer_.Error(e, "{0}: session {1} failed", ServerName_, session.SessionUID);
                session.SessionError = SessionErrors.ServerError;
                HandleError_(session, e.ToString());
                context.Response.StatusCode = 500;
            }
            finally
            {
                PostProcessRequest_(context);
            }
        }

        /// <summary>
        /// Sets the server up for its first request.
        /// </summary>
        protected abstract void Init_();

        /// <summary>
        /// The tracer of the server's requests.
        /// </summary>
        protected abstract Tracer Tracer_ { get; }

        /// <summary>
        /// Answers a request dictionary.
        /// </summary>
        protected abstract IDictionary<string, object> HandleRequest_(IDictionary<string, object> requestData);

        /// <summary>
        /// Called before each request is read.
        /// </summary>
        protected virtual void PreProcessRequest_(HttpContext context) { }

        /// <summary>
        /// Called after each request is answered.
        /// </summary>
        protected virtual void PostProcessRequest_(HttpContext context) { }

        /// <summary>
        /// Called when a request could not be read or answered.
        /// </summary>
        protected virtual void HandleError_(DataTunnelServerSession session, string errorInformation) { }

        /// <summary>
        /// Records the server's name; called from Init_ with the server's configuration (whose
        /// items are the subclass's: the base reads none of them).
        /// </summary>
        protected void InitDataTunnelServer_(IConfiguration config, string serverName)
        {
            if (config == null) throw new ArgumentNullException("config");
            ServerName_ = serverName;
            Tracer_.Info("Data tunnel server {0} initialized", serverName);
        }
    }
}
