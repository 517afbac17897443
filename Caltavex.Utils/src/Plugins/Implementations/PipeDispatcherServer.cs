using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.Plugins.Implementations
{
    /// <summary>
    /// Serves plugin execution requests on a named pipe: each message is a 4-byte length and the
    /// request bytes; the answer (PluginManager.Process) goes back the same way.
    /// </summary>
    public class PipeDispatcherServer
    {
        private readonly string pipeName_;
        private readonly Tracer tracer_;
        private Thread thread_;
        private volatile bool stopping_;

        /// <summary>Creates the server of the named pipe, tracing its clients to the tracer.</summary>
        public PipeDispatcherServer(string pipeName, Tracer tracer)
        {
            if (tracer == null) throw new ArgumentNullException("tracer");
            pipeName_ = pipeName;
            tracer_ = tracer;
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
            catch (Exception)
            {
            }
        }

        private void Serve_()
        {
            while (!stopping_)
            {
                using (NamedPipeServerStream pipe = new NamedPipeServerStream(pipeName_, PipeDirection.InOut, 1))
                {
                    pipe.WaitForConnection();
                    try
                    {
                        byte[] request;
                        while (!stopping_ && (request = Read_(pipe)) != null)
                        {
                            byte[] response = PluginManager.Process(request) ?? new byte[0];
                            pipe.Write(BitConverter.GetBytes(response.Length), 0, 4);
                            pipe.Write(response, 0, response.Length);
                            pipe.Flush();
                        }
                    }
                    catch (IOException e)
                    {
                        // The client went away.
                        tracer_.Debug(e, "Pipe {0}: the client went away", pipeName_);
                    }
                }
            }
        }

        private static byte[] Read_(Stream pipe)
        {
            byte[] length = ReadExactly_(pipe, 4);
            return length == null ? null : ReadExactly_(pipe, BitConverter.ToInt32(length, 0));
        }

        private static byte[] ReadExactly_(Stream pipe, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0; read < count; )
            {
                int n = pipe.Read(buffer, read, count - read);
                if (n == 0) return null;
                read += n;
            }
            return buffer;
        }
    }
}
