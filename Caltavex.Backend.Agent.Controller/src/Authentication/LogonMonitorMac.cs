/*
 * Listens on a Unix domain socket for logon and logoff notices on Mac and turns them into
 * UserChanged events. Start launches one background thread that creates the socket, sets its
 * permissions and then accepts connections one at a time in an endless loop. Each connection
 * carries a single length-prefixed UTF-8 user name. An empty name means logoff, any other name
 * means logon, and the sender gets a one-byte acknowledgement. Events are raised asynchronously,
 * so handlers run off the listener thread.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using Mono.Unix;
using Mono.Unix.Native;
using Caltavex.Utils.Trace;
using Caltavex.Utils;

namespace Caltavex.Backend.Agent.Controller.Authentication
{
    /// <summary>
    /// Logon monitor for Mac platform.
    /// </summary>
    public class LogonMonitorMac : ILogonMonitor
    {
        #region Constants
        /// <summary>
        /// Path of the socket file that clients connect to; the listener is created on it and chmod
        /// is applied to it.
        /// </summary>
        public const string SOCKET_PATH = @"/tmp/sdpagentlogonsocket";
        /// <summary>
        /// Upper bound of one message: a single Receive reads at most this many bytes, so the
        /// 4-byte length prefix plus the name must fit in it.
        /// </summary>
        public const int BUFFER_SIZE = 4096;

        public enum CommandType: int
        {
            /// <summary>
            /// Value of the single byte written back to the client after a message is handled.
            /// </summary>
            Acknowledge = 3,
        }
        #endregion

        #region Public methods
        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="tracer"></param>
        public LogonMonitorMac(Tracer tracer)
        {
            // _tracer is static, so only the first instance stores its tracer clone and later
            // instances log through that one.
            if (null == _tracer)
            {
                _tracer = tracer.Clone(this.GetType().Name);
            }
        }

        /// <summary>
        /// See ILogonMonitor.UserChanged
        /// </summary>
        public event LogonTypes.UserChangedEventHandler UserChanged;

        /// <summary>
        /// See ILogonMonitor.Start
        /// </summary>
        public void Start()
        {
            // Calling Start again is ignored once a thread exists.
            if (null != _thread)
            {
                return;
            }

            _thread = new Thread(_MonitorThread);
            // A background thread does not keep the process alive, which matters because the
            // accept loop never returns on its own.
            _thread.IsBackground = true;
            _thread.Name = this.GetType().Name;
            _thread.Start();
        }

        /// <summary>
        /// See ILogonMonitor.Stop
        /// </summary>
        public void Stop()
        {
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Thread body: runs the listener until it throws, then logs the error. The thread ends
        /// after that, and Start will not create another because _thread stays set.
        /// </summary>
        private void _MonitorThread()
        {
            UnixListener listener = null;
            try
            {
                _SatrtListener();
            }
            catch (Exception e)
            {
                _tracer.Error(e, "Error in ControllerTherad.");
            }
            finally
            {
                if (listener != null)
                {
                    listener.Stop();
                }
            }
        }

        /// <summary>
        /// Creates the socket, sets its mode and serves clients one after another. Handling is
        /// synchronous, so a slow client delays the next accept.
        /// </summary>
        private void _SatrtListener()
        {
            using (UnixListener listener = new UnixListener(SOCKET_PATH))
            {

                // Owner may read and write; group and others may only read.
                FilePermissions mode =
                                                   FilePermissions.S_IRUSR |
                                                   FilePermissions.S_IWUSR |
                                                   FilePermissions.S_IRGRP |
                                                   FilePermissions.S_IROTH;
                // A chmod failure is only logged; the listener still starts with whatever mode the
                // socket already has.
                if (-1 == Syscall.chmod(SOCKET_PATH, mode))
                {
                    _tracer.Error("chmod failed, error code {0}.", Stdlib.GetLastError());
                }
                listener.Start();
                _tracer.Info("The local End point is {0}.", listener.LocalEndpoint);
                _tracer.Info("Waiting for a connection...");

                while (true)
                {
                    // Blocks until a client connects.
                    Socket socket = listener.AcceptSocket();
                    _tracer.Debug("Connection accepted from {0}.", SOCKET_PATH);
                    _HandleCommand(socket);
                }
            }
        }

        /// <summary>
        /// Reads one message: a 4-byte length in the machine's byte order, followed by that many
        /// UTF-8 bytes of user name. For example, a read of 9 bytes whose prefix is 5 yields a
        /// 5-byte name, while a prefix of 6 is rejected because 6 + 4 &gt; 9.
        /// </summary>
        private void _HandleCommand(Socket socket)
        {
            // The socket is disposed on every path, including the early returns on bad input,
            // which send no acknowledgement.
            using (socket)
            {
                try
                {
                    byte[] buffer = new byte[BUFFER_SIZE];
                    // One Receive only: bytes that arrive in a later read are not seen.
                    int size = socket.Receive(buffer);

                    if (4 > size)
                    {
                        _tracer.Error("The message has to be at least 4 bytes long.");
                        return;
                    }

                    int userNameLen = BitConverter.ToInt32(buffer, 0);

                    // Rejects negative lengths and lengths that point past the received bytes.
                    if (userNameLen < 0 || userNameLen + 4 > size)
                    {
                        _tracer.Error("Invalid message size.");
                        return;
                    }

                    // Read the username
                    string userName = Encoding.UTF8.GetString(buffer, 4, userNameLen);

                    // Now, we have the username.
                    _tracer.Info("Login/Logout message recieved. User is {0}", userName);

                    LogonTypes.UserData userData = new LogonTypes.UserData();

                    // The user is qualified with the computer name and a backslash; this data is
                    // passed only with a logon.
                    userData.User = EnvironmentUtils.GetComputerName() + "\\" + userName;

                    // A zero-length name is the logoff signal and carries no user data.
                    if (String.IsNullOrEmpty(userName))
                    {
                        OnUserChanged(LogonTypes.EventTypes.Logoff, null);
                    }
                    else
                    {
                        OnUserChanged(LogonTypes.EventTypes.Logon, userData);
                    }

                    // Send a 1 byte ack to the client.
                    byte[] ack = new byte[1];
                    ack[0] = (byte)CommandType.Acknowledge;

                    socket.Send(ack);

                    socket.Close();

                    return;
                }
                catch (Exception e)
                {
                    _tracer.Error(e, "Failed to serve a client.");
                }
            }
        }

        /// <summary>
        /// Raises UserChanged through BeginInvoke, so the socket loop does not wait for handlers;
        /// the callback completes the call.
        /// </summary>
        private void OnUserChanged(LogonTypes.EventTypes eventTypes, LogonTypes.UserData userData)
        {
            if (UserChanged != null)
            {
                UserChanged.BeginInvoke(eventTypes, userData, _UserChangedAsyncCallback, null);
            }
        }

        void _UserChangedAsyncCallback(IAsyncResult ar)
        {
            // Completes the asynchronous call; an exception thrown by a handler surfaces here, on
            // the callback thread.
            UserChanged.EndInvoke(ar);
        }

        #endregion

        #region Private fields
        private static Tracer _tracer;
        private Thread _thread;
        #endregion
    }
}
