using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.NamedPipes
{
    /// <summary>
    /// Answers the messages clients send on a named pipe, one client at a time: each message read
    /// is handed to <see cref="ProcessMessageAndGetResponse"/> and its answer written back, then
    /// the client is let go.
    /// </summary>
    public class NamedPipeServer
    {
        /// <summary>Answers a message.</summary>
        public delegate byte[] ProcessMessageHandler(byte[] message);

        /// <summary>Tells what went wrong.</summary>
        public delegate void ErrorHandler(string details);

        private const int BUFFER_SIZE_ = 4096;

        private readonly string pipeName_;
        private readonly bool messageMode_;
        private readonly string securityDescriptor_;
        private readonly Tracer tracer_;
        private Thread thread_;
        private volatile bool stopping_;

        /// <summary>Raised with each message; the handler's answer goes back to the client.</summary>
        public event ProcessMessageHandler ProcessMessageAndGetResponse;

        /// <summary>Raised when serving a client failed.</summary>
        public event ErrorHandler Error;

        /// <summary>
        /// A server of the pipe, reading whole messages (message mode) or what the client wrote at
        /// once (byte mode), open to the clients the security descriptor (SDDL; applied on
        /// Windows) allows.
        /// </summary>
        public NamedPipeServer(string pipeName, bool messageMode, string securityDescriptor, Tracer tracer)
        {
            if (tracer == null) throw new ArgumentNullException("tracer");
            pipeName_ = pipeName;
            messageMode_ = messageMode;
            securityDescriptor_ = securityDescriptor;
            tracer_ = tracer;
        }

        /// <summary>Whether the server is serving.</summary>
        public bool Listening
        {
            get { return thread_ != null; }
        }

        /// <summary>Starts serving.</summary>
        public void Start()
        {
            stopping_ = false;
            thread_ = new Thread(Serve_) { IsBackground = true, Name = pipeName_ };
            thread_.Start();
        }

        /// <summary>Stops serving once the current client is done.</summary>
        public void Stop()
        {
            stopping_ = true;
            try
            {
                // Wakes the waiting server.
                using (NamedPipeClientStream client = new NamedPipeClientStream(".", pipeName_)) client.Connect(1000);
            }
            catch (Exception e)
            {
                tracer_.Debug(e, "No server to wake on pipe {0}", pipeName_);
            }
            thread_ = null;
        }

        private void Serve_()
        {
            while (!stopping_)
            {
                try
                {
                    using (NamedPipeServerStream pipe = Create_())
                    {
                        pipe.WaitForConnection();
                        if (stopping_) return;
                        byte[] request = Read_(pipe);
                        ProcessMessageHandler handler = ProcessMessageAndGetResponse;
                        byte[] response = handler == null ? null : handler(request);
                        if (response != null)
                        {
                            pipe.Write(response, 0, response.Length);
                            pipe.Flush();
                        }
                    }
                }
                catch (Exception e)
                {
                    tracer_.Error(e, "Pipe {0}: serving a client failed", pipeName_);
                    ErrorHandler error = Error;
                    if (error != null) error(e.Message);
                    if (stopping_) return;
                    Thread.Sleep(100);
                }
            }
        }

        private NamedPipeServerStream Create_()
        {
            PipeTransmissionMode mode = messageMode_ ? PipeTransmissionMode.Message : PipeTransmissionMode.Byte;
            if (string.IsNullOrEmpty(securityDescriptor_) || Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return new NamedPipeServerStream(pipeName_, PipeDirection.InOut, 1, mode, PipeOptions.None);
            }
            PipeSecurity security = new PipeSecurity();
            security.SetSecurityDescriptorSddlForm(securityDescriptor_);
            return new NamedPipeServerStream(pipeName_, PipeDirection.InOut, 1, mode, PipeOptions.None, BUFFER_SIZE_, BUFFER_SIZE_, security);
        }

        /// <summary>
        /// One message: in message mode until it is complete, in byte mode until a read returns
        /// less than asked (the client wrote no more) or the client closed the pipe.
        /// </summary>
        private byte[] Read_(NamedPipeServerStream pipe)
        {
            using (MemoryStream message = new MemoryStream())
            {
                byte[] buffer = new byte[BUFFER_SIZE_];
                int read;
                do
                {
                    read = pipe.Read(buffer, 0, buffer.Length);
                    message.Write(buffer, 0, read);
                }
                while (read > 0 && (messageMode_ ? !pipe.IsMessageComplete : read == buffer.Length));
                return message.ToArray();
            }
        }
    }
}
