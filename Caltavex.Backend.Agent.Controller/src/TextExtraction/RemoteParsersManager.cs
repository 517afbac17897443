/*
 * Hosts the parser factory for text extraction in a separate extractor process and exposes it over
 * .NET remoting IPC. On first use of RemoteFactory or TestRemotingException, _LateInit registers
 * an IPC server channel and publishes this object and the helper as remoting instances. It then
 * starts the extractor process and waits for it. The extractor calls back and sets RemoteFactory,
 * which signals remoteFactoryRegisterEvent_ and ends that wait. _syncObj guards initialization and
 * process restarts.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.IO;
using System.Security.Principal;
using System.Threading;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Remoting;
using System.Reflection;

namespace Caltavex.Backend.Agent.Controller.TextExtraction
{
    public class RemoteParsersManager : MarshalByRefObject, IRemoteParsersManager
    {
        #region IRemoteParsersManager Members

        /// <summary>
        /// Required by IRemoteParsersManager interface.
        /// </summary>
        /// <param name="tracer"></param>
        /// <param name="helper"></param>
        public void Init(Tracer tracer, IDataParserHelper helper)
        {
            lock (_syncObj)
            {
                if (!_initialized)
                {
                    _tracer = tracer;
                    _helper = helper;
                }
            }
        }

        public void SuccessfulRemoteCall()
        {
        }

        /// <summary>
        /// Returns true for target invocation, remoting and security exceptions, which are treated
        /// as a lost connection. In that case it first starts a new extractor if asked to, if none
        /// exists, or if the old one exited. Other exceptions return false with nothing done. A
        /// restart waits for registration, so this call can block up to TIMEOUT_FOR_EXTRACTOR_INIT.
        /// </summary>
        public bool TestRemotingException(Exception ex, bool recreateExtractor)
        {
            _LateInit();
            if (ex is System.Reflection.TargetInvocationException ||
                ex is RemotingException || ex is System.Security.SecurityException)
            {
                _tracer.Warning(ex, "Failed to connect to the server!");

                lock (_syncObj)
                {
                    if (recreateExtractor || _theRemoteExtractor == null || _theRemoteExtractor.HasExited)
                    {
                        _CreateExtractorProcess(true);
                    }
                }

                return true;
            }
            return false;
        }
        #endregion

        #region IRemoteParsersManager + IParserManager Members

        /// <summary>
        /// Reading triggers lazy initialization, so the first get can block while the extractor
        /// starts. It returns null if the extractor has not registered by the time the wait ends.
        /// </summary>
        public IParserFactory RemoteFactory
        {
            get
            {
                _LateInit();
                return _factory;
            }

            // Called by the extractor process over remoting once its parsers are ready. Setting
            // the event releases a waiting _CreateExtractorProcess.
            set
            {
                _factory = value;
                _tracer.Info("New factory object was set by the Extractor process");
                remoteFactoryRegisterEvent_.Set();
            }
        }

        public IDataParserHelper Helper
        {
            get
            {
                return _helper;
            }
        }

        #endregion

        #region Private Members


        /// <summary>
        /// Double-checked initialization: the unlocked read skips the lock once initialization is
        /// done, and the second check under the lock keeps two threads from registering twice.
        /// _initialized becomes true only if every step completes without throwing, so after an
        /// error the next call tries again.
        /// </summary>
        private void _LateInit()
        {
            // No synchronization at the method boundary first!
            if (_initialized)
            {
                return;
            }

            lock (_syncObj)
            {
                try
                {
                    if (!_initialized)
                    {
                        // Register a server channel listening on IPC port 
                        // to be used by the SDP-Agent remoting client in order to 
                        // call the 'parsers getter' (current class object)
                        RemotingUtils.RegisterIpcServerChannel(
                            _tracer,
                            DataParsersRemotingConsts.IPCRemotingExtractorIntrfacePort,
                            DataParsersRemotingConsts.SDPAgentExtractorIntrfaceRemotingChannelName,
                            DataParsersRemotingConsts.ConnectionTimeout);

                        // Register a remoted IParserFactory object of this class-object.
                        // The object will be registered as marshal-by-ref.
                        // The SDPAgent remoting-client will call this object when parsers are needed
                        RemotingUtils.RegisterImmortalRemotingInstance(
                            _tracer,
                            this,
                            DataParsersRemotingConsts.IPCRemotingParserManagerURI);
                        _tracer.Info("RemoteParsersManager was registered");
                        
                        // The helper is cast through object, so a helper that is not a
                        // MarshalByRefObject throws InvalidCastException here, which the catch
                        // below logs.
                        RemotingUtils.RegisterImmortalRemotingInstance(_tracer, (MarshalByRefObject)(object)_helper);
                        _tracer.Info("DataParserHelper was registered");

                        // The SDPAgent remoting-client will try to connect the server during init-extractors
                        // The client will fail if the sdp-extractor isn't initialized yet,
                        //  (it takes some time to read and decrypt the engines definitions file)
                        // So we need to create the remote process of sdp-extractor
                        _CreateExtractorProcess(true);

                        _initialized = true;
                    }
                }
                catch (Exception re)
                {
                    _tracer.Error(re, "Failed to register RemoteParsersManager!");
                }
            }
        }

        /// <summary>
        /// Replaces any existing extractor: kills it if it is still running, disposes it, then
        /// starts a new one. If waitForCompletion is true, it blocks until the new process sets
        /// RemoteFactory or TIMEOUT_FOR_EXTRACTOR_INIT elapses; a timeout is only logged.
        /// </summary>
        private void _CreateExtractorProcess(bool waitForCompletion)
        {
            // Kill old extractor process (if exists)
            if (_theRemoteExtractor != null)
            {
                try
                {
                    if (!_theRemoteExtractor.HasExited)
                    {
                        _theRemoteExtractor.Kill();
                    }

                    _theRemoteExtractor.Dispose();
                    _theRemoteExtractor = null;
                }
                catch (Exception e)
                {
                    _tracer.Error(e, "Exception in attempt to kill extractor process");
                }
            }

            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.CreateNoWindow = true;
            if (Environment.GetCommandLineArgs().Length > 1)
            {
                startInfo.Arguments = Environment.GetCommandLineArgs()[1];
            }
            startInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, 
                DataParsersRemotingConsts.SDPExtractorName);
            // The extractor is given the current process id as its only argument.
            startInfo.Arguments = Process.GetCurrentProcess().Id.ToString();

            Caltavex.Utils.ExecUtils.AdjustStartInfoForAssembly(startInfo);

            _theRemoteExtractor = new Process();
            _theRemoteExtractor.StartInfo = startInfo;
            // Required for the Exited event to fire.
            _theRemoteExtractor.EnableRaisingEvents = true;
            _theRemoteExtractor.Exited += new EventHandler(_ExtractorExited);

            try
            {
                // Clearing the factory and resetting the event before Start means a signal left
                // over from an earlier process cannot satisfy the wait below. Callers also see
                // null until the new process registers.
                _factory = null;
                remoteFactoryRegisterEvent_.Reset();
                _theRemoteExtractor.Start();

                if (_theRemoteExtractor.HasExited)
                {
                    _tracer.Error("Failed to run SDPExtractor. The process exited prematurely");
                }
                else
                {
                    _tracer.Info("Extractor Process was started successfully!");
                    if (waitForCompletion)
                    {
                        // AutoResetEvent: a successful wait consumes the signal.
                        if (!remoteFactoryRegisterEvent_.WaitOne(TIMEOUT_FOR_EXTRACTOR_INIT, false))
                        {
                            _tracer.Error("Failed to wait for SDPExtractor initialization, timeout is expired.");
                        }
                        else
                        {
                            _tracer.Info("Extractor Process was registered successfully!");
                        }
                    }
                }
            }
            catch (Win32Exception w32e)
            {
                _tracer.Error(w32e, "Win32Exception caught at Extractor process creation!");
            }
            catch (InvalidOperationException ioe)
            {
                _tracer.Error(ioe, "InvalidOperationException caught at Extractor process creation!");
            }
        }

        /// <summary>
        /// Called from the finalizer. Any failure, such as Kill on a process that has already
        /// exited, is logged rather than thrown.
        /// </summary>
        void _Dispose()
        {
            try
            {
                // Kill old extractor process (if exists)
                if (_theRemoteExtractor != null)
                {
                    _theRemoteExtractor.Kill();
                    _theRemoteExtractor.Dispose();
                }
            }
            catch (Exception e)
            {
                _tracer.Error(e, "Failed to dispose the extractor process");
            }
        }

        void _ExtractorExited(object sender, EventArgs e)
        {
            try
            {
                // Reading ExitCode can throw InvalidOperationException, so the fallback logs the
                // exit without it.
                _tracer.Info("Extractor process was exited. Exit Code {0}!", ((Process)sender).ExitCode);
            }
            catch (InvalidOperationException)
            {
                _tracer.Info("Extractor process was exited!");
            }
        }
        #endregion

        #region Constructor/Destructor +Private Members
        ~RemoteParsersManager()
        {
            _Dispose();
        }
        /// <summary>
        /// In milliseconds: 60000 is one minute.
        /// </summary>
        private const int TIMEOUT_FOR_EXTRACTOR_INIT = 60000; // 1 minute

        /// <summary>
        /// The SDP Extractor process, hosts the real parsers
        /// </summary>
        private Process _theRemoteExtractor;

        /// <summary>
        ///  The interface provided to clients, ask for parsers (will be called remotly via .NET remoting)
        /// </summary>
        private IParserFactory _factory;
        private IDataParserHelper _helper;

        private Tracer _tracer;

        private bool _initialized = false;
        private Object _syncObj = new Object();
        /// <summary>
        /// Signalled by the RemoteFactory setter and waited on in _CreateExtractorProcess.
        /// </summary>
        private AutoResetEvent remoteFactoryRegisterEvent_ = new AutoResetEvent(false);
        #endregion
    }
}
