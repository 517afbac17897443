/*
 * Runs a local control channel on a Unix domain socket so other processes on the machine can send
 * one-byte commands to the agent. The constructor starts a background thread that binds the socket
 * and then accepts and serves connections one at a time on that same thread. The first byte of
 * each message picks the action: pass a numeric code to the SecurityAgent, pause or resume every
 * registered connector and record the new protection status, or check an admin password against
 * the stored hash. Every connection gets exactly one reply byte, success or failure, and is then
 * closed. Connectors can be added from other threads while commands run, so the connector list is
 * guarded by a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Unix;
using Mono.Unix.Native;
using Caltavex.Common;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.AgentMain.Controller
{
    public class AgentSocketController
    {
        public const String SOCKET_PATH = "/tmp/sdpagentsocket";
        public const int BUFFER_SIZE = 256;
        /// <summary>
        /// Static and cloned only while still null, so every instance logs under the tracer cloned
        /// by the first instance.
        /// </summary>
        private static Tracer _tracer;
        private SecurityAgent _securityAgent;
        private IConfiguration _serviceConfig;
        private IList<IControlConnector> _connectors = new List<IControlConnector>();

        public AgentSocketController(Tracer tracer, SecurityAgent securityAgent, IConfiguration serviceConfig)
        {
            if (null == _tracer)
                _tracer = tracer.Clone(GetType().Name);
            _securityAgent = securityAgent;
            _serviceConfig = serviceConfig;
            // The thread is marked as background so it does not keep the process alive. It starts
            // before the constructor returns, so a suspend or resume command that arrives before
            // AddConnector is called reaches no connectors.
            var controllerThread = new Thread(_ControllerThread)
                {IsBackground = true, Name = GetType().Name};
            controllerThread.Start();
        }

        public void AddConnector(IControlConnector connector)
        {
            // Takes the same lock that _EnableProtection holds while it walks the list, so the
            // list is never changed during that loop.
            lock (_connectors)
            {
                _connectors.Add(connector);
            }
        }

        private void _ControllerThread()
        {
            UnixListener unixListener = null;
            // Any exception from binding or accepting is logged and ends the thread, and nothing
            // reopens the socket afterwards.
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
                if (unixListener != null)
                {
                    unixListener.Stop();
                }
            }
        }

        private void _SatrtListener()
        {
            using (var listener = new UnixListener(SOCKET_PATH))
            {
                // allow all users to connect to the socket
                if (-1 == Syscall.chmod(SOCKET_PATH, FilePermissions.DEFFILEMODE))
                {
                    // A chmod failure is only logged; the listener still starts with whatever mode
                    // the socket file already has.
                    _tracer.Error("chmod failed, error code {0}.", Stdlib.GetLastError());
                }
                listener.Start();
                _tracer.Info("The local End point is  : {0}.", listener.LocalEndpoint);
                _tracer.Info("Waiting for a connection...");
                // Connections are served one after another on this thread, so a slow client holds
                // up the ones behind it. Each connection's exceptions are caught inside the loop,
                // so one bad client does not stop later accepts.
                while (true)
                {
                    Socket socket = listener.AcceptSocket();
                    try
                    {
                        _tracer.Debug("Connection accepted from {0}.", SOCKET_PATH);
                        _HandleCommand(socket);
                    }
                    catch (Exception e)
                    {
                        _tracer.Error(e, "Failed to handle command.");
                    }
                }
            }
        }

        private void _HandleCommand(Socket socket)
        {
            using (socket)
            {
                bool isSuccess = false;
                try
                {
                    var data = new byte[BUFFER_SIZE];
                    // A single Receive call reads at most 256 bytes. Anything beyond that, or sent
                    // after the first read returns, is never read.
                    int received = socket.Receive(data);
                    _tracer.Debug("Received {0} bytes.", received);
                    if (received < 1)
                    {
                        _tracer.Error("Invalid lenght of command recieved. Length {0}.", received);
                        return;
                    }
                    // The first byte is cast straight to the enum, so any value with no matching
                    // case goes to the default branch and gets a failure reply.
                    var commandType = (AgentCommandType) data[0];
                    switch (commandType)
                    {
                        case AgentCommandType.SendLogs:
                            _tracer.Info("Send logs command recieved.");
                            _securityAgent.SendCommand(222);
                            isSuccess = true;
                            break;
                        case AgentCommandType.UpdatePolicy:
                            _tracer.Info("Update policy command received.");
                            _securityAgent.SendCommand(225);
                            isSuccess = true;
                            break;
                        case AgentCommandType.SuspendProtection:
                            _tracer.Info("Suspend protection command recieved.");
                            _EnableProtection(false);
                            isSuccess = true;
                            break;
                        case AgentCommandType.ResumeProtection:
                            _tracer.Info("Resume protection command recieved.");
                            _EnableProtection(true);
                            isSuccess = true;
                            break;
                        case AgentCommandType.AuthenticateAdmin:
                            _tracer.Info("Authenticate Admin command recieved.");
                            // The bytes after the command byte are read as UTF-32, which uses four
                            // bytes per character. For example, 255 payload bytes give 63
                            // characters, and the last 3 bytes are left over. If the setting is
                            // missing or is not a string, storedHash is null and the check fails.
                            var password = Encoding.UTF32.GetString(data, 1, received - 1);
                            var passwordHash = BasicCryptoUtils.GetPasswordHash64(password);
                            var storedHash =
                                _serviceConfig[SettingsPolicyProperties.PasswordProperties.PasswordHashKey.ToString()] as string;
                            isSuccess =  passwordHash == storedHash;
                            break;
                        case AgentCommandType.UpdateServerUrl:
                            _tracer.Info("Update server url command recieved.");
                            _securityAgent.SendCommand(232);
                            isSuccess = true;
                            break;
                        default:
                            _tracer.Error("Invalid command recieved {0}", commandType);
                            break;
                    }
                }
                catch (Exception e)
                {
                    _tracer.Error(e, "Failed to serve a client.");
                }
                finally
                {
                    // Runs on every path, including the early return for an empty read and any
                    // caught exception. In those cases isSuccess is still false, so the client
                    // always gets a failure byte instead of no reply.
                    var result = new byte[1];
                    result[0] = (byte)(isSuccess ? AgentSocketMessageReply.Success : AgentSocketMessageReply.Failure);
                    try
                    {
                        socket.Send(result);
                    }
                    catch (Exception e)
                    {
                        _tracer.Error(e, "Failed to send reply.");
                    }
                    socket.Close();
                }
            }
        }

        private void _EnableProtection(bool enable)
        {
            lock (_connectors)
            {
                // Each connector's exception is logged and the loop moves on, so one failing
                // connector does not stop the others or the status update below.
                foreach (var connector in _connectors)
                {
                    try
                    {
                        if (enable)
                            connector.ResumeProtection();
                        else
                            connector.PauseProtection();
                    }
                    catch (Exception e)
                    {
                        _tracer.Error(e, "Failed to {0} protection", enable ? "resume" : "pause");
                    }
                }
            }
            // The protection status is written while the modification lock is held. The agent is
            // told to update its configuration only after the lock is released.
            _serviceConfig.AcquireModificationLock();
            if (enable)
                _serviceConfig[SecurityAgentConfigKeys.ProtectionStatus.ToString()] = ProtectionStatus.Enabled;
            else
                _serviceConfig[SecurityAgentConfigKeys.ProtectionStatus.ToString()] = ProtectionStatus.Disabled;
            _serviceConfig.ReleaseModificationLock();
            _securityAgent.UpdateConfiguration(false);
        }
    }
}
