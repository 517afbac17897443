/*
 * Wraps a parser, chosen by name, that a remote factory from one static manager shared by every
 * instance supplies, and forwards each parser call to it. Before each call,
 * `VerifyRemoteConnection_` fetches a new remote parser when the manager's factory instance
 * changed, when a refresh is forced, or when none is held. On an exception, the manager decides
 * whether it is a remoting failure. Other exceptions propagate; remoting ones, when retry is
 * enabled, get up to two more attempts under one global lock. Because a freshly fetched remote
 * parser has no parse state, the stored `StartParse` arguments are replayed before `MoveNext`,
 * `GetContext` and `GetText` are retried. `Init` has to run before the other members, which log
 * through the tracer it sets.
 */
using Caltavex.Backend.Agent.Controller.TextExtraction;
using System;
using System.Collections.Generic;
using Caltavex.Utils;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Trace;
using static Caltavex.Common.Policy.Inspector.Context;

namespace Caltavex
{
    /// <summary>
    /// Remote parser, wraps another parser
    /// </summary>
    public class RemoteParser :
        IDataParser,
        IDisposable
    {
        #region Static members
            /// <summary>
            /// Initialize parser args
            /// </summary>
            public static class InitArgs
            {
                /// <summary>
                /// Function handles failure of the remote parser
                /// </summary>
                public const string RemoteParserRetryOnRemoteFailure = "RemoteParserRetryOnRemoteFailure"; 
            }

            /// <summary>
            /// Remoting parser proxies manager
            /// </summary>
            private static readonly RemoteParsersManager MANAGER = new RemoteParsersManager();

            /// <summary>
            /// Sync object for all the proxies
            /// </summary>
            private static readonly object SYNC_OBJ = new object();
        #endregion

        /// <summary>
        /// Remote object status
        /// </summary>
        private enum RemoteObjectStatus
        {
            /// <summary>
            /// The same remote parser instance is still in use, so nothing has to be pushed to it
            /// again.
            /// </summary>
            NoChange,
            /// <summary>
            /// A new remote parser was fetched. It still needs the repository and temp folder, and
            /// for stateful calls a replayed `StartParse`.
            /// </summary>
            ObjectWasUpdated,
            /// <summary>
            /// The factory is unavailable or it returned no parser for this name.
            /// </summary>
            NoObject
        }

        /// <summary>
        /// Parser name
        /// </summary>
        private readonly string remoteParserName_;

        /// <summary>
        /// Remoting parser
        /// </summary>
        private IDataParser remoteParser_;

        /// <summary>
        /// Remote parser factory
        /// </summary>
        private IParserFactory factory_;

        /// <summary>
        /// Trace adapter
        /// </summary>
        private Tracer tracer_;

        /// <summary>
        /// Function handles failure of the remote parser
        /// </summary>
        private bool retryOnRemoteFailure_;

        /// <summary>
        /// Temp files folder
        /// </summary>
        private string tempFilesFolder_;

        /// <summary>
        /// Raw bytes repository
        /// </summary>
        private IRawBytesRepository rawBytesRepository_;

        /// <summary>
        /// Id generator
        /// </summary>
        private IDGenerator idGenerator_;

        /// <summary>
        /// Remote parser initial data
        /// </summary>
        private RawBytes startParseData_;

        /// <summary>
        /// Remote parser context
        /// </summary>
        private Context startParseInitialContext_;
        
        #region 'structors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="remoteParserName">Parser name</param>
        public RemoteParser(string remoteParserName)
        {
            // Only the name is stored; the tracer, retry flag and manager are set later by `Init`.
            remoteParserName_ = remoteParserName;
        }
        #endregion // 'structors

        #region IDataParser Members
            /// <summary>
            /// Start parsing the data. Data cannot be modified!
            /// </summary>
            /// <param name="data">Data to parse</param>
            /// <param name="initialContext">Data context</param>
            /// <param name="idGenerator"></param>
            public ExtractionResult StartParse(RawBytes data, Context initialContext, IDGenerator idGenerator)
            {
                tracer_.Debug("RemoteParser: StartParse was called");

                // A non-forced check: a new parser is fetched only if the factory changed or none
                // is held yet.
                RemoteObjectStatus status = VerifyRemoteConnection_(false);
                if (status == RemoteObjectStatus.NoObject)
                {
                    tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                    return ExtractionResult.Failed;
                }

                // The id generator, data and context are kept so that the later retry paths can
                // replay `StartParse` on a new remote instance.
                idGenerator_ = idGenerator;
                ExtractionResult szText = ExtractionResult.Failed;
                try
                {
                    startParseData_ = data;
                    startParseInitialContext_ = initialContext;
                    // A newly fetched instance has not received the repository and folder set
                    // earlier through the properties, so they are pushed before parsing.
                    if (status == RemoteObjectStatus.ObjectWasUpdated)
                    {
                        remoteParser_.RawBytesRepository = rawBytesRepository_;
                        remoteParser_.TempFilesFolder = tempFilesFolder_;
                    }
                    szText = remoteParser_.StartParse(data, initialContext, idGenerator);
                    MANAGER.SuccessfulRemoteCall();
                    return szText;
                }
                catch (Exception e)
                {
                    // A bare `throw` rethrows exceptions that the manager does not treat as
                    // remoting failures unchanged, with their original stack.
                    if (!MANAGER.TestRemotingException(e))
                    {
                        throw;
                    }

                    // With retry disabled, a remoting failure becomes an ordinary
                    // `ExtractionResult.Failed` result.
                    if (!retryOnRemoteFailure_)
                    {
                        return szText;
                    }

                    // `SYNC_OBJ` is static, so recovery attempts from all `RemoteParser` instances
                    // run one at a time.
                    lock (SYNC_OBJ)
                    {
                        try
                        {
                            // Double!
                            if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
                            {
                                // No parser after a forced refresh: control leaves the lock and
                                // `Failed` is returned at the end of the method.
                                tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                            }
                            else
                            {
                                remoteParser_.RawBytesRepository = rawBytesRepository_;
                                remoteParser_.TempFilesFolder = tempFilesFolder_;
                                szText = remoteParser_.StartParse(data, initialContext, idGenerator);
                                MANAGER.SuccessfulRemoteCall();
                                return szText;
                            }
                        }
                        catch (Exception e1)
                        {
                            // For the second failure the manager is called with the extra `true`
                            // argument. A non-remoting exception here is rethrown.
                            if (!MANAGER.TestRemotingException(e1, true))
                            {
                                throw;
                            }

                            // The last attempt; any exception from it is logged and wrapped. For
                            // example, three remoting failures in a row mean three remote
                            // `StartParse` calls and then a `TextExtractionFailedException`.
                            try
                            {
                                // Duble!
                                if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
                                {
                                    tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                                }
                                else
                                {
                                    remoteParser_.RawBytesRepository = rawBytesRepository_;
                                    remoteParser_.TempFilesFolder = tempFilesFolder_;
                                    szText = remoteParser_.StartParse(data, initialContext, idGenerator);
                                    MANAGER.SuccessfulRemoteCall();
                                    return szText;
                                }
                            }
                            catch (Exception e2)
                            {
                                tracer_.Error(e2, "Ignoring continuous remoting exception at StartParse!");
                                throw new TextExtractionFailedException(
                                    "Ignoring continuous remoting exception at StartParse!", e2);
                            }
                        }
                    }
                }                
                // Reached only when a retry found no remote parser; `szText` is still `Failed`.
                return szText;
            }

            /// <summary>
            /// Get the next available text
            /// </summary>
            /// <param name="data">Text to process</param>
            /// <param name="avilableText">
            /// Text (meta data) that can be extracted immediatly from the passed start parameter
            /// </param>
            /// <param name="extractAll">
            /// Extract all text from data. No parser should return before extracting all
            /// </param>
            public ExtractionResult MoveNext(
                ref RawBytes data, 
                out string avilableText,
                bool extractAll)
            {
                tracer_.Debug("RemoteParser: MoveNext was called");

                // A non-forced check, as in `StartParse`. If it fetched a new parser, the parse
                // state must be rebuilt before `MoveNext`.
                RemoteObjectStatus status = VerifyRemoteConnection_(false);
                if (status == RemoteObjectStatus.NoObject)
                {
                    tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                    avilableText = null;
                    return ExtractionResult.Failed;
                }

                ExtractionResult szText = ExtractionResult.Failed;
                try
                {
                    // The new remote instance never saw `StartParse`, so it is replayed with the
                    // stored arguments, and its result is ignored, before moving on. A replay with
                    // null arguments happens if `StartParse` was never called on this wrapper.
                    if (status == RemoteObjectStatus.ObjectWasUpdated)
                    {
                        remoteParser_.RawBytesRepository = rawBytesRepository_;
                        remoteParser_.TempFilesFolder = tempFilesFolder_;
                        remoteParser_.StartParse(startParseData_, startParseInitialContext_, idGenerator_);
                    }
                    szText = remoteParser_.MoveNext(
                        ref data, 
                        out avilableText,
                        extractAll);
                    MANAGER.SuccessfulRemoteCall();
                    return szText;
                }
                catch (Exception e)
                {
                    if (!MANAGER.TestRemotingException(e))
                    {
                        throw;
                    }

                    // `avilableText` is an out parameter and must be assigned on every return
                    // path, including this failure.
                    if (!retryOnRemoteFailure_)
                    {
                        avilableText = null;
                        return szText;
                    }

                    // Same three-attempt scheme as `StartParse`. Each retry always replays
                    // `StartParse`, because a forced refresh always yields a new instance.
                    lock (SYNC_OBJ)
                    {
                        try
                        {
                            // Double!
                            if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
                            {
                                tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                            }
                            else
                            {
                                remoteParser_.RawBytesRepository = rawBytesRepository_;
                                remoteParser_.TempFilesFolder = tempFilesFolder_;
                                remoteParser_.StartParse(startParseData_, startParseInitialContext_, idGenerator_);
                                szText = remoteParser_.MoveNext(
                                    ref data, out avilableText, extractAll);
                                MANAGER.SuccessfulRemoteCall();
                                return szText;
                            }
                        }
                        catch (Exception e1)
                        {
                            if (!MANAGER.TestRemotingException(e1, true))
                            {
                                throw;
                            }

                            try
                            {
                                // Duble!
                                if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
                                {
                                    tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                                }
                                else
                                {
                                    remoteParser_.RawBytesRepository = rawBytesRepository_;
                                    remoteParser_.TempFilesFolder = tempFilesFolder_;
                                    remoteParser_.StartParse(startParseData_, startParseInitialContext_, idGenerator_);
                                    szText = remoteParser_.MoveNext(
                                        ref data, out avilableText, extractAll);
                                    MANAGER.SuccessfulRemoteCall();
                                    return szText;
                                }
                            }
                            catch (Exception e2)
                            {
                                tracer_.Error(e2, "Ignoring continuous remoting exception at MoveNext!");
                                throw new TextExtractionFailedException(
                                    "Ignoring continuous remoting exception at MoveNext!", e2);
                            }
                        }
                    }
                }       
                
                // Reached only when a retry found no parser; both outputs are the failure values.
                avilableText = null;
                return szText;
            }

            /// <summary>
            /// Get context
            /// </summary>
            /// <returns>Context</returns>
            public Context GetContext()
            {
                tracer_.Debug("RemoteParser: GetContext was called");

                // Unlike `StartParse` and `MoveNext`, the first attempt here calls `GetContext` on
                // whatever instance the check left, without pushing the repository or replaying.
                if (VerifyRemoteConnection_(false) == RemoteObjectStatus.NoObject)
                {
                    tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                    return null;
                }

                Context ctx = null;
                try
                {
                    ctx = remoteParser_.GetContext();
                    MANAGER.SuccessfulRemoteCall();
                    return ctx;
                }
                catch (Exception e)
                {
                    if (!MANAGER.TestRemotingException(e))
                    {
                        throw;
                    }

                    if (!retryOnRemoteFailure_)
                    {
                        // With retry disabled a remoting failure returns null, the value `ctx` was
                        // initialized to.
                        return ctx;
                    }

                    lock (SYNC_OBJ)
                    {
                        try
                        {
                            // Double!
                            if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
                            {
                                tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                            }
                            else
                            {
                                remoteParser_.RawBytesRepository = rawBytesRepository_;
                                remoteParser_.TempFilesFolder = tempFilesFolder_;
                                // Before the context is read again, the replay rebuilds the state
                                // on the new instance.
                                remoteParser_.StartParse(startParseData_, startParseInitialContext_, idGenerator_);
                                ctx = remoteParser_.GetContext();
                                MANAGER.SuccessfulRemoteCall();
                                return ctx;
                            }
                        }
                        catch (Exception e1)
                        {
                            if (!MANAGER.TestRemotingException(e1, true))
                            {
                                throw;
                            }

                            try
                            {
                                // Duble!
                                if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
                                {
                                    tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                                }
                                else
                                {
                                    remoteParser_.RawBytesRepository = rawBytesRepository_;
                                    remoteParser_.TempFilesFolder = tempFilesFolder_;
                                    remoteParser_.StartParse(startParseData_, startParseInitialContext_, idGenerator_);
                                    ctx = remoteParser_.GetContext();
                                    MANAGER.SuccessfulRemoteCall();
                                    return ctx;
                                }
                            }
                            catch (Exception e2)
                            {
                                tracer_.Error(e2, "Ignoring continuous remoting exception at GetContext!");
                                throw new TextExtractionFailedException(
                                    "Ignoring continuous remoting exception at GetContext!", e2);
                            }
                        }
                    }
                }                
                // Reached when a retry found no parser, so the result is null.
                return ctx;                
            }

            /// <summary>
            /// Get text
            /// </summary>
            /// <returns>Text</returns>
            public RawBytes GetText()
            {
                tracer_.Debug("RemoteParser: GetText was called");

                if (VerifyRemoteConnection_(false) == RemoteObjectStatus.NoObject)
                {
                    tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                    return null;
                }

                // Null is also the result when retry is disabled or a retry found no parser.
                RawBytes data = null;
                try
                {
                   data = remoteParser_.GetText();
                   MANAGER.SuccessfulRemoteCall();
                   return data;
                }
                catch (Exception e)
                {
                    if (!MANAGER.TestRemotingException(e))
                    {
                        throw;
                    }

                    if (!retryOnRemoteFailure_)
                    {
                        return data;
                    }

                    lock (SYNC_OBJ)
                    {
                        try
                        {
                            // Double!
                            if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
                            {
                                tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                            }
                            else
                            {
                                remoteParser_.RawBytesRepository = rawBytesRepository_;
                                remoteParser_.TempFilesFolder = tempFilesFolder_;
                                // The stored start arguments are replayed so that the new instance
                                // can produce the text of the same data.
                                remoteParser_.StartParse(startParseData_, startParseInitialContext_, idGenerator_);
                                data = remoteParser_.GetText();
                                MANAGER.SuccessfulRemoteCall();
                                return data;
                            }
                        }
                        catch (Exception e1)
                        {
                            if (!MANAGER.TestRemotingException(e1, true))
                            {
                                throw;
                            }

                            try
                            {
                                // Duble!
                                if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
                                {
                                    tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                                }
                                else
                                {
                                    remoteParser_.RawBytesRepository = rawBytesRepository_;
                                    remoteParser_.TempFilesFolder = tempFilesFolder_;
                                    remoteParser_.StartParse(startParseData_, startParseInitialContext_, idGenerator_);
                                    data = remoteParser_.GetText();
                                    MANAGER.SuccessfulRemoteCall();
                                    return data;
                                }
                            }
                            catch (Exception e2)
                            {
                                tracer_.Error(e2, "Ignoring continuous remoting exception at GetText!");
                                throw new TextExtractionFailedException(
                                    "Ignoring continuous remoting exception at GetText!", e2);
                            }
                        }
                    }
                }                
                // Reached only when a retry found no remote parser; `data` is still null.
                return data;
            }

            /// <summary>
            /// Clone the parser. 
            /// New parser is detached from the remote parser instance
            /// </summary>
            public IDataParser Clone()
            {
                // `MemberwiseClone` copies all fields shallowly, so the clone shares the tracer,
                // repository, factory and stored start arguments. Clearing `remoteParser_` makes
                // the clone's first call fetch its own remote instance, because
                // `VerifyRemoteConnection_` refreshes when it is null.
                RemoteParser result = (RemoteParser)MemberwiseClone();
                result.remoteParser_ = null;
                return result;
            }

            /// <summary>
            /// Return true, if parser can handle the data
            /// </summary>
            /// <param name="data">Data</param>
            /// <param name="ctx">Context</param>
            public bool CanParse(RawBytes data, Context ctx)
            {
                tracer_.Debug("RemoteParser: CanParse was called");

                // A missing parser here is logged and reported as "cannot parse" rather than
                // thrown.
                if (VerifyRemoteConnection_(false) == RemoteObjectStatus.NoObject)
                {
                    tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                    return false;
                }

                 bool bRet;
                 try
                 {
                     bRet = remoteParser_.CanParse(data, ctx);
                     MANAGER.SuccessfulRemoteCall();
                     return bRet;
                 }
                 catch (Exception e)
                 {
                     // Here, unlike the other calls, a disabled retry rethrows every exception,
                     // remoting failures too.
                     if (!retryOnRemoteFailure_ || !MANAGER.TestRemotingException(e))
                     {
                         throw;
                     }

                     lock (SYNC_OBJ)
                     {
                         try
                         {
                             // Double!
                             if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
                             {
                                 tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                                 // This exception is thrown inside the `try`, so the catch below
                                 // handles it and passes it to `TestRemotingException` like any
                                 // other failure.
                                 throw new TextExtractionFailedException(
                                     "No remote parser {0} was found!", e);
                             }

                             remoteParser_.RawBytesRepository = rawBytesRepository_;
                             remoteParser_.TempFilesFolder = tempFilesFolder_;
                             // No `StartParse` replay is needed, since `CanParse` receives all its
                             // inputs directly.
                             bRet = remoteParser_.CanParse(data, ctx);
                             MANAGER.SuccessfulRemoteCall();
                         }
                         catch (Exception e1)
                         {
                             if (!MANAGER.TestRemotingException(e1, true))
                             {
                                 throw;
                             }

                             try
                             {
                                 if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
                                 {
                                     tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                                     // As at the first retry, this exception is caught by the
                                     // surrounding catch and wrapped as a continuous failure.
                                     throw new TextExtractionFailedException(
                                         "No remote parser {0} was found!", e1);
                                 }

                                 // Duble!
                                 remoteParser_.RawBytesRepository = rawBytesRepository_;
                                 remoteParser_.TempFilesFolder = tempFilesFolder_;
                                 bRet = remoteParser_.CanParse(data, ctx);
                                 MANAGER.SuccessfulRemoteCall();
                             }
                             catch (Exception e2)
                             {
                                 tracer_.Error(e2, "Ignoring continuous remoting exception at CanParse!");
                                 throw new TextExtractionFailedException(
                                     "Ignoring continuous remoting exception at CanParse!", e2);
                             }
                         }
                     }
                 }
                 // Every path that reaches here has assigned `bRet` through a successful call; all
                 // other paths return or throw.
                 return bRet;
            }

            /// <summary>
            /// Parser name
            /// </summary>
            public string Name
            {
                get { return remoteParserName_; }
            }

            /// <summary>
            /// Set/Get Raw bytes repository
            /// </summary>
            public IRawBytesRepository RawBytesRepository
            {
                get
                {
                    return rawBytesRepository_;
                }
                set
                {
                    tracer_.Debug("RemoteParser: RawBytesRepository.Set was called");

                    // The value is stored before any remote check, so that a parser fetched later
                    // receives it when `StartParse` or a retry pushes it.
                    rawBytesRepository_ = value;

                    // The check may itself fetch a new parser; the extra null check covers a check
                    // that did not leave a usable instance.
                    if (VerifyRemoteConnection_(false) == RemoteObjectStatus.NoObject ||
                        remoteParser_ == null)
                    {
                        tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                        return;
                    }
                    try
                    {
                        remoteParser_.RawBytesRepository = value;
                        MANAGER.SuccessfulRemoteCall();
                    }
                    catch (Exception e)
                    {
                        // The manager's verdict is ignored, so a failed remote set is neither
                        // retried nor rethrown. The stored value is pushed again on the next
                        // refresh.
                        MANAGER.TestRemotingException(e);
                    }
                }
            }

            /// <summary>
            /// Set/Get Temp files folder
            /// </summary>
            public string TempFilesFolder
            {
                get
                {
                    return tempFilesFolder_;
                }
                set
                {
                    tracer_.Debug("RemoteParser: TempFilesFolder.Set was called");

                    // Handled like `RawBytesRepository`: stored locally first, then forwarded if a
                    // remote parser is available.
                    tempFilesFolder_ = value;

                    if (VerifyRemoteConnection_(false) == RemoteObjectStatus.NoObject ||
                        remoteParser_ == null)
                    {
                        tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                        return;
                    }
                    try
                    {
                        remoteParser_.TempFilesFolder = value;
                        MANAGER.SuccessfulRemoteCall();
                    }
                    catch (Exception e)
                    {
                        MANAGER.TestRemotingException(e);
                    }
                }
            }

            /// <summary>
            /// Initialize parser
            /// </summary>
            /// <param name="initArgs">Initialization args (key-value pairs)</param>
            /// <param name="helper">Parsers helper</param>
            /// <param name="tracer">Tracer</param>
            public void Init(IDictionary<string, string> initArgs, IDataParserHelper helper, Tracer tracer)
            {
                tracer_ = tracer;
                // Clearing `factory_` makes the next check see a different factory reference and
                // fetch a new remote parser.
                factory_ = null;

                // The literal equals `InitArgs.RemoteParserRetryOnRemoteFailure`. When the key is
                // absent, the field keeps its current value, `false` on a new instance.
                if (initArgs.ContainsKey("RemoteParserRetryOnRemoteFailure"))
                {
                    try
                    {
                        // `Boolean.Parse` accepts "true" or "false" in any letter case. Any other
                        // text throws and is swallowed below, leaving the flag unchanged.
                        retryOnRemoteFailure_ = Boolean.Parse(initArgs["RemoteParserRetryOnRemoteFailure"]);
                    }
                    catch
                    {
                        // Nothing - the value will be false
                    }
                }

                // `MANAGER` is static, so every parser's `Init` passes its tracer and helper to
                // the same shared manager.
                MANAGER.Init(tracer, helper);
            }

            /// <summary>
            /// Reset parser
            /// </summary>
            public void ResetState()
            {
                
            }
        #endregion

        #region IDisposable Members
            /// <summary>
            /// Dispose parser
            /// </summary>
            public void Dispose()
            {
                // Only a held remote parser needs cleanup; a second `Dispose` finds it null and
                // does nothing.
                tracer_.Debug("RemoteParser: Dispose was called");

                if (remoteParser_ != null)
                {
                    try
                    {  
                        // try to delete temp files folder if it's empty
                        if (System.IO.Directory.GetFiles(remoteParser_.TempFilesFolder).Length == 0)
                        {
                            System.IO.Directory.Delete(remoteParser_.TempFilesFolder);
                        }
                    }
                    catch
                    {                        
                    }

                    try
                    {
                        remoteParser_.Dispose();
                    }
                    catch (Exception e)
                    {
                        // The manager still inspects dispose failures, but they never propagate;
                        // the error is only logged.
                        MANAGER.TestRemotingException(e);
                        tracer_.Error(e, "Failed to dispose remote parser");
                    }
                    factory_ = null;
                    // Clearing both references makes any later call on this wrapper fetch a new
                    // remote parser.
                    remoteParser_ = null;
                }
            }
        #endregion

        #region Private members
            /// <summary>
            /// Get parser object
            /// </summary>
            /// <returns>Parser object</returns>
            private RemoteObjectStatus VerifyRemoteConnection_(bool enforceRefresh)
            {
                try
                {
                    // The manager may replace its factory, for example after a reconnect, so the
                    // current one is read on every check.
                    Caltavex.IParserFactory factory = MANAGER.RemoteFactory;
                    if (null==factory)
                    {
                        tracer_.Error("Failed to get access to remote factory!");
                        return RemoteObjectStatus.NoObject;
                    }
                    // A refresh happens in three cases. Example: the manager swapped factories, so
                    // the reference differs from `factory_`, a new parser is fetched, and the
                    // result is `ObjectWasUpdated`, which tells callers to re-push their settings.
                    if (!Object.ReferenceEquals(factory, factory_) || enforceRefresh || remoteParser_ == null)
                    {
                        factory_ = factory;
                        remoteParser_ = factory_.GetParser(remoteParserName_);
                        if (null == remoteParser_)
                        {
                            return RemoteObjectStatus.NoObject;
                        }
                        else
                        {
                            return RemoteObjectStatus.ObjectWasUpdated;
                        }
                    }
                    // Same factory and an existing parser, so the held instance is reused.
                    return RemoteObjectStatus.NoChange;
                }
                catch (Exception e)
                {
                    tracer_.Error(e, "Failed to get new parser from remote parser factory!");
                    // On a remoting failure the check recurses with a forced refresh. This
                    // continues for as long as the manager classifies each new failure as a
                    // remoting one.
                    if (MANAGER.TestRemotingException(e, true))
                    {
                        tracer_.Info("VerifyRemoteConnection_ retry...");
                        return VerifyRemoteConnection_(true);
                    }
                    tracer_.Error("Failed recovery from remote parser error!");
                    return RemoteObjectStatus.NoObject;
                }
            }
        #endregion
    }
}
