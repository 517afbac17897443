/*
 * Adapts a parser that lives behind a remote factory to the local IDataParser interface,
 * forwarding each call to a parser fetched by name from a factory held by a static manager shared
 * by all instances. Before each call, VerifyRemoteConnection_ decides whether the held remote
 * parser is still current or must be fetched again, and its status tells the caller whether to
 * push the stored repository and temp folder settings. StartParse records its input so that later
 * calls can replay it on a newly fetched parser, which starts with no parse state. When the
 * manager classifies a failure as a remoting failure and retry is enabled through Init, the call
 * is repeated under a static lock with forced refreshes, up to three attempts in all, before a
 * TextExtractionFailedException is thrown. Init must run before any other member, because it sets
 * the tracer that every member logs through.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Caltavex.Utils;
using Caltavex.Utils.Trace;
using Caltavex.Common.Policy.Inspector;
using System.Runtime.Remoting;
using System.Diagnostics;

namespace Caltavex.Backend.Agent.Controller.TextExtraction
{
    public class RemoteParser : IDataParser,IDisposable
    {
        /// <summary>
        /// Shared by every instance: it supplies RemoteFactory, is told of each successful remote
        /// call, decides through TestRemotingException which exceptions count as remoting failures,
        /// and is initialised again by every instance's Init.
        /// </summary>
        private static readonly RemoteParsersManager MANAGER = new RemoteParsersManager();
        /// <summary>
        /// Static, so retry sections of all instances run one at a time, and no two threads refetch
        /// and replay at once.
        /// </summary>
        private static readonly Object SYNC_OBJ = new Object();

        public static class InitArgs
        {
            public const string RemoteParserRetryOnRemoteFailure = "RemoteParserRetryOnRemoteFailure";
        }
        /// <summary>
        /// NoChange means the held parser is still current. ObjectWasUpdated means a new parser was
        /// just fetched and has none of this wrapper's settings yet. NoObject means the manager had
        /// no factory or the factory returned null for this name.
        /// </summary>
        private enum RemoteObjectStatus
        {
            NoChange = 0,
            ObjectWasUpdated,
            NoObject
        }

        private readonly string remoteParserName_;

        private IDataParser remoteParser_ = null;
        private IParserFactory factory_ = null;
        private Tracer tracer_;
        private Boolean retryOnRemoteFailure_ = false;
        private String tempFilesFolder_;
        private IRawBytesRepository rawBytesRepository_ = null;
        /// <summary>
        /// Together with startParseInitialContext_, kept from the last StartParse so that MoveNext,
        /// GetContext and GetText can replay StartParse on a refetched parser; both stay null until
        /// StartParse has been called once.
        /// </summary>
        private RawBytes startParseData_ = null;
        private Context startParseInitialContext_ = null;

        public RemoteParser(String remoteParserName)
        {
            remoteParserName_ = remoteParserName;
        }
        #region Public methods

        /// <summary>
        /// First attempt without forced refresh; on a remoting failure returns Failed when retry is
        /// off, otherwise goes through the locked retry sequence described in the overview.
        /// </summary>
        public ExtractionResult StartParse(RawBytes data, Context initialContext)
        {
            tracer_.Debug("RemoteParser: StartParse was called");

            // With false, a fetch happens only when the manager's factory instance changed or no
            // parser is held yet.
            RemoteObjectStatus status = VerifyRemoteConnection_(false);
            if (status == RemoteObjectStatus.NoObject)
            {
                tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                return ExtractionResult.Failed;
            }

            ExtractionResult result = ExtractionResult.Failed;
            try
            {
                // Stored before the remote call, so the retry paths of this and later methods
                // replay this input even if the call below fails.
                startParseData_ = data;
                startParseInitialContext_ = initialContext;
                // A parser kept from earlier calls already received settings through the property
                // setters; only a freshly fetched one needs them pushed here.
                if (status == RemoteObjectStatus.ObjectWasUpdated)
                {
                    remoteParser_.RawBytesRepository = rawBytesRepository_;
                    remoteParser_.TempFilesFolder = tempFilesFolder_;
                }
                result = remoteParser_.StartParse(data, initialContext);
                RemoteParser.MANAGER.SuccessfulRemoteCall();
                return result;
            }
            catch (Exception exception)
            {
                // Exceptions the manager does not classify as remoting failures propagate
                // unchanged; the second argument is false on the first attempt and true on the
                // retries.
                if (RemoteParser.MANAGER.TestRemotingException(exception, false) == false)
                {
                    throw;
                }
            }

            // With retry disabled, a remoting failure ends as ExtractionResult.Failed instead of
            // an exception.
            if (retryOnRemoteFailure_ == false)
            {
                return result;
            }

			lock (SYNC_OBJ)
			{
				try
				{
					// Forced refresh fetches a new parser even when the factory is unchanged, so
					// settings are pushed without checking the status.
					if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
					{
                        tracer_.Error("No remote parser {0} was found!", remoteParserName_);
					}
					else
					{
						remoteParser_.RawBytesRepository  = rawBytesRepository_;
						remoteParser_.TempFilesFolder = tempFilesFolder_;
						result = remoteParser_.StartParse(data, initialContext);
                        RemoteParser.MANAGER.SuccessfulRemoteCall();
						return result;
					}
				}
				catch (Exception exception)
				{
					// Second failure: non-remoting exceptions propagate, and a remoting failure
					// gets one final attempt below.
					if (RemoteParser.MANAGER.TestRemotingException(exception, true) == false)
					{
						throw;
					}

					try
					{
						if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
						{
							tracer_.Error("No remote parser {0} was found!", remoteParserName_);
						}
						else
						{
							remoteParser_.RawBytesRepository = rawBytesRepository_;
							remoteParser_.TempFilesFolder = tempFilesFolder_;
							result = remoteParser_.StartParse(data, initialContext);
							RemoteParser.MANAGER.SuccessfulRemoteCall();
							return result;
						}
					}
					catch (Exception exception1)
					{
						// Any exception on the third attempt, remoting or not, is wrapped and
						// thrown.
						tracer_.Error(exception1, "Ignoring continuous remoting exception at StartParse!");
						throw new TextExtractionFailedException("Ignoring continuous remoting exception at StartParse!", exception1);
					}
				}
			}

            // Reached only when a refresh found no parser, so result is still Failed.
            return result;            
        }
        /// <summary>
        /// Every return path assigns avilableText, and it is null on each failure path that returns
        /// instead of throwing.
        /// </summary>
        public ExtractionResult MoveNext(ref RawBytes data, out string avilableText, bool extractAll)
        {
            tracer_.Debug("RemoteParser: MoveNext was called");

            RemoteObjectStatus status = VerifyRemoteConnection_(false);
            if (status == RemoteObjectStatus.NoObject)
            {
                tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                avilableText = null;
                return ExtractionResult.Failed;
            }

            ExtractionResult result = ExtractionResult.Failed;
            try
            {
                if (status == RemoteObjectStatus.ObjectWasUpdated)
                {
                    remoteParser_.RawBytesRepository = rawBytesRepository_;
                    remoteParser_.TempFilesFolder = tempFilesFolder_;
                    // A newly fetched parser has no parse state, so the stored StartParse input is
                    // replayed first and its result ignored; MoveNext then continues from that
                    // replayed start.
                    remoteParser_.StartParse(startParseData_, startParseInitialContext_);
                }
                result = remoteParser_.MoveNext(ref data, out avilableText, extractAll);
                RemoteParser.MANAGER.SuccessfulRemoteCall();
                return result;
            }
            catch (Exception exception)
            {
                if (RemoteParser.MANAGER.TestRemotingException(exception, false) == false)
                {
                    throw;
                }    
            }

            if (retryOnRemoteFailure_ == false)
            {
                avilableText = null;
                return result;
            }
			
			lock (SYNC_OBJ)
			{
				try
				{
					if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
					{
                        tracer_.Error("No remote parser {0} was found!", remoteParserName_);
					}
					else
					{
						remoteParser_.RawBytesRepository  = rawBytesRepository_;
						remoteParser_.TempFilesFolder = tempFilesFolder_;
						// The retry paths replay StartParse unconditionally, because a forced
						// refresh always yields a new parser.
						remoteParser_.StartParse(startParseData_, startParseInitialContext_);
						result = remoteParser_.MoveNext(ref data, out avilableText, extractAll);
                        RemoteParser.MANAGER.SuccessfulRemoteCall();
						return result;
					}
				}
				catch (Exception exception)
				{
                    if (RemoteParser.MANAGER.TestRemotingException(exception, true) == false)
					{
						throw;
					}

					try
					{
						if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
						{
							tracer_.Error("No remote parser {0} was found!", remoteParserName_);
						}
						else
						{
							remoteParser_.RawBytesRepository = rawBytesRepository_;
							remoteParser_.TempFilesFolder = tempFilesFolder_;
							remoteParser_.StartParse(startParseData_, startParseInitialContext_);
							result = remoteParser_.MoveNext(ref data, out avilableText, extractAll);
							RemoteParser.MANAGER.SuccessfulRemoteCall();
							return result;
						}
					}
					catch (Exception exception1)
					{
						tracer_.Error(exception1, "Ignoring continuous remoting exception at MoveNext!");
						throw new TextExtractionFailedException("Ignoring continuous remoting exception at MoveNext!", exception1);
					}
				}

			}

            avilableText = null;
            return result;            
        }

        /// <summary>
        /// Returns null when no parser can be found, or on a remoting failure with retry disabled.
        /// </summary>
        public Context GetContext()
        {
            tracer_.Debug("RemoteParser: GetContext was called");

            if (VerifyRemoteConnection_(false) == RemoteObjectStatus.NoObject)
            {
                tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                return null;
            }
            Context result = null;
            try
            {
                // On the first attempt, a just-refetched parser gets neither settings nor a
                // StartParse replay; only the retry paths below do that.
                result = remoteParser_.GetContext();
                RemoteParser.MANAGER.SuccessfulRemoteCall();
                return result;
            }
            catch (Exception exception)
            {
                if (RemoteParser.MANAGER.TestRemotingException(exception, false) == false)
                {
                    throw;
                }    
            }
            if (retryOnRemoteFailure_ == false)
            {
                return result;
            }

			lock (SYNC_OBJ)
			{
				try
				{
					if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
					{
                        tracer_.Error("No remote parser {0} was found!", remoteParserName_);
					}
					else
					{
						remoteParser_.RawBytesRepository  = rawBytesRepository_;
						remoteParser_.TempFilesFolder = tempFilesFolder_;
						// The context is read from the replayed parse, so it reflects the state
						// right after StartParse with the stored input.
						remoteParser_.StartParse(startParseData_, startParseInitialContext_);
						result = remoteParser_.GetContext();
                        RemoteParser.MANAGER.SuccessfulRemoteCall();
						return result;
					}
				}
				catch (Exception exception)
				{
                    if (RemoteParser.MANAGER.TestRemotingException(exception, true) == false)
					{
						throw;
					}

					try
					{
						if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
						{
							tracer_.Error("No remote parser {0} was found!", remoteParserName_);
						}
						else
						{
							remoteParser_.RawBytesRepository = rawBytesRepository_;
							remoteParser_.TempFilesFolder = tempFilesFolder_;
							remoteParser_.StartParse(startParseData_, startParseInitialContext_);
							result = remoteParser_.GetContext();
							RemoteParser.MANAGER.SuccessfulRemoteCall();
							return result;
						}
					}
					catch (Exception exception1)
					{
						tracer_.Error(exception1, "Ignoring continuous remoting exception at GetContext!");
						throw new TextExtractionFailedException("Ignoring continuous remoting exception at GetContext!", exception1);
					}
				}

			}

            return result;      
        }
        /// <summary>
        /// Follows the same sequence as GetContext: null when no parser is found or retry is off,
        /// and StartParse replayed only on the retry paths.
        /// </summary>
        public RawBytes GetText()
        {
            tracer_.Debug("RemoteParser: GetText was called");

            if (VerifyRemoteConnection_(false) == RemoteObjectStatus.NoObject)
            {
                tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                return null;
            }

            RawBytes result = null;
            try
            {
                result = remoteParser_.GetText();
                RemoteParser.MANAGER.SuccessfulRemoteCall();
                return result;
            }
            catch (Exception exception)
            {
                if (RemoteParser.MANAGER.TestRemotingException(exception, false) == false)
                {
                    throw;
                }    
            }
            if (retryOnRemoteFailure_ == false)
            {
                return result;
            }
			
			lock (SYNC_OBJ)
			{
				try
				{
					if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
					{
                        tracer_.Error("No remote parser {0} was found!", remoteParserName_);
					}
					else
					{
						remoteParser_.RawBytesRepository  = rawBytesRepository_;
						remoteParser_.TempFilesFolder = tempFilesFolder_;
						// After the replay, the text returned is what the new parser holds right
						// after StartParse, not what an earlier parser had reached.
						remoteParser_.StartParse(startParseData_, startParseInitialContext_);
						result = remoteParser_.GetText();
                        RemoteParser.MANAGER.SuccessfulRemoteCall();
						return result;
					}
				}
				catch (Exception exception)
				{
                    if (RemoteParser.MANAGER.TestRemotingException(exception, true) == false)
					{
						throw;
					}

					try
					{
						if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
						{
							tracer_.Error("No remote parser {0} was found!", remoteParserName_);
						}
						else
						{
							remoteParser_.RawBytesRepository = rawBytesRepository_;
							remoteParser_.TempFilesFolder = tempFilesFolder_;
							remoteParser_.StartParse(startParseData_, startParseInitialContext_);
							result = remoteParser_.GetText();
							RemoteParser.MANAGER.SuccessfulRemoteCall();
							return result;
						}
					}
					catch (Exception exception1)
					{
						tracer_.Error(exception1, "Ignoring continuous remoting exception at GetText!");
						throw new TextExtractionFailedException("Ignoring continuous remoting exception at GetText!", exception1);
					}
				}
			}

            return result;                   
        }
        /// <summary>
        /// MemberwiseClone shares the tracer, settings, stored StartParse input and factory_;
        /// clearing remoteParser_ makes the clone's first VerifyRemoteConnection_ fetch its own
        /// remote parser.
        /// </summary>
        public IDataParser Clone()
        {
            RemoteParser newParser = (RemoteParser)this.MemberwiseClone();
            newParser.remoteParser_ = null;
            return newParser;
        }
        /// <summary>
        /// Unlike the other forwarding methods, a remoting failure with retry disabled propagates
        /// as the original exception, and a missing parser during retry throws instead of returning
        /// a default.
        /// </summary>
        public bool CanParse(RawBytes data, Context ctx)
        {
            tracer_.Debug("RemoteParser: CanParse was called");

            if (VerifyRemoteConnection_(false) == RemoteObjectStatus.NoObject)
            {
                tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                return false;                
            }

            bool result;
            try
            {
                result = remoteParser_.CanParse(data, ctx);
                RemoteParser.MANAGER.SuccessfulRemoteCall();
                return result;
            }
            catch (Exception exception)
            {
                // Both conditions are evaluated inside the catch, so with retry off the exception
                // is rethrown without consulting the manager.
                if (retryOnRemoteFailure_ == false || RemoteParser.MANAGER.TestRemotingException(exception, false) == false)
                {
                    throw;
                }

				lock (SYNC_OBJ)
				{
					try
					{
						if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
						{
                            tracer_.Error("No remote parser {0} was found!", remoteParserName_);
							// This exception is caught by the enclosing catch below and passes
							// through TestRemotingException like any other failure of the second
							// attempt.
							throw new TextExtractionFailedException("No remote parser {0} was found!", exception);
						}      
						else
						{
							remoteParser_.RawBytesRepository  = rawBytesRepository_;
							remoteParser_.TempFilesFolder = tempFilesFolder_;
							result = remoteParser_.CanParse(data, ctx);
                            RemoteParser.MANAGER.SuccessfulRemoteCall();
						}
					}
					catch (Exception exception1)
					{
                        if (RemoteParser.MANAGER.TestRemotingException(exception1, true) == false)
						{
							throw;
						}

						try
						{
							if (VerifyRemoteConnection_(true) == RemoteObjectStatus.NoObject)
							{
								tracer_.Error("No remote parser {0} was found!", remoteParserName_);
								throw new TextExtractionFailedException("No remote parser {0} was found!", exception1);
							}
							else
							{
								remoteParser_.RawBytesRepository = rawBytesRepository_;
								remoteParser_.TempFilesFolder = tempFilesFolder_;
								result = remoteParser_.CanParse(data, ctx);
								RemoteParser.MANAGER.SuccessfulRemoteCall();
							}
						}
						catch (Exception exception2)
						{
							tracer_.Error(exception2, "Ignoring continuous remoting exception at CanParse!");
							throw new TextExtractionFailedException("Ignoring continuous remoting exception at CanParse!", exception2);
						}
					}               
				}
            }

            // Reached only after an attempt inside the lock succeeded, since those branches assign
            // result and fall through instead of returning.
            return result;            
        }

        public String Name
        {
            get { return remoteParserName_; }
        }
        public IRawBytesRepository RawBytesRepository
        {
            get
            {
                return rawBytesRepository_;
            }
            // The value is stored locally first, so a later refetch can still push it even when no
            // remote parser is reachable now.
            set
            {
                tracer_.Debug("RemoteParser: RawBytesRepository.Set was called");

                rawBytesRepository_ = value;
                if (VerifyRemoteConnection_(false) == RemoteObjectStatus.NoObject
                    || remoteParser_ == null)
                {
                    tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                    return;
                }
                try
                {
                    remoteParser_.RawBytesRepository = value;
                    RemoteParser.MANAGER.SuccessfulRemoteCall();
                }
                catch (Exception exception)
                {
                    // The classification result is ignored, so no exception from the remote
                    // assignment leaves the setter.
                    RemoteParser.MANAGER.TestRemotingException(exception, false);
                }
            }
        }
        public String TempFilesFolder
        {
            get { return tempFilesFolder_; }
            // Same pattern as RawBytesRepository: stored locally, pushed if a parser is reachable,
            // and remote failures swallowed after being reported to the manager.
            set
            {
                tracer_.Debug("RemoteParser: TempFilesFolder.Set was called");

                tempFilesFolder_ = value;
                if (VerifyRemoteConnection_(false) == RemoteObjectStatus.NoObject
                    || remoteParser_ == null)
                {
                    tracer_.Error("No remote parser {0} was found!", remoteParserName_);
                    return;
                }
                try
                {
                    remoteParser_.TempFilesFolder = value;
                    RemoteParser.MANAGER.SuccessfulRemoteCall();
                }
                catch (Exception exception)
                {
                    RemoteParser.MANAGER.TestRemotingException(exception, false);
                }
            }
        }

        /// <summary>
        /// factory_ is cleared so the next VerifyRemoteConnection_ sees a factory change and
        /// fetches a fresh parser.
        /// </summary>
        public void Init(IDictionary<String, String> initArgs, IDataParserHelper helper, Tracer tracer)
        {
            tracer_ = tracer;
            factory_ = null;

            if (initArgs.ContainsKey(InitArgs.RemoteParserRetryOnRemoteFailure))
            {
                try
                {
                    // Boolean.Parse accepts "true" or "false" regardless of case; any other value
                    // throws, is swallowed, and leaves the flag at its previous value, false
                    // unless set before.
                    retryOnRemoteFailure_ = Boolean.Parse(initArgs[InitArgs.RemoteParserRetryOnRemoteFailure]);
                }
                catch { }
            }

            RemoteParser.MANAGER.Init(tracer, helper);
        }
        public void ResetState()
        {
        }

        /// <summary>
        /// The temp folder path is read from the remote parser, not from tempFilesFolder_, and the
        /// folder is deleted only when it holds no files; any failure there is ignored, including a
        /// missing folder or leftover subdirectories, which make Directory.Delete throw.
        /// </summary>
        public void Dispose()
        {
            tracer_.Debug("RemoteParser: Dispose was called");

            if( remoteParser_ == null )
            {
                return;
            }

            try
            {
                if (Directory.GetFiles(remoteParser_.TempFilesFolder).Length == 0)
                {
                    Directory.Delete(remoteParser_.TempFilesFolder);
                }
            }
            catch { }

            try
            {
                remoteParser_.Dispose();
            }
            catch( Exception e )
            {
                // Disposal failures are reported to the manager and logged but not rethrown, so
                // the fields below are always cleared.
                RemoteParser.MANAGER.TestRemotingException(e, false);
                tracer_.Error(e, "Failed to dispose remote parser");
            }

            factory_ = null;
            // With remoteParser_ null, the next forwarding call fetches a new parser, and Dispose
            // returns early if called again.
            remoteParser_ = null;
        }    
                
        #endregion


        /// <summary>
        /// The factory is compared by reference. For example, on the first call factory_ and
        /// remoteParser_ are null, so a parser is fetched and ObjectWasUpdated returned; the next
        /// call with the same factory gets NoChange; once the manager supplies a different factory
        /// instance, a new parser is fetched again.
        /// </summary>
        private RemoteObjectStatus VerifyRemoteConnection_(Boolean enforceRefresh)
        {
            try
            {
                IParserFactory factory = RemoteParser.MANAGER.RemoteFactory;
                if (factory == null)
                {
                    tracer_.Error("Failed to get access to remote factory!");
                    return RemoteObjectStatus.NoObject;
                }

                if (!ReferenceEquals(factory,factory_) 
                    || enforceRefresh
                    || remoteParser_ == null)
                {
                    factory_ = factory;
                    // remoteParser_ is overwritten even with null, so after a NoObject result the
                    // next call attempts a fetch again.
                    remoteParser_ = factory_.GetParser(remoteParserName_);
                    if (remoteParser_ == null)
                    {
                        return RemoteObjectStatus.NoObject;
                    }
                    else
                    {
                        return RemoteObjectStatus.ObjectWasUpdated;
                    }
                }
                else
                {
                    return RemoteObjectStatus.NoChange;
                }
            }
            catch (Exception exception)
            {
                tracer_.Error(exception, "Failed to get new parser from remote parser factory!");
                // When the manager treats the failure as a remoting failure, the check recurses
                // with a forced refresh; any other failure yields NoObject instead of an
                // exception.
                if (RemoteParser.MANAGER.TestRemotingException(exception, true))
                {
                    return VerifyRemoteConnection_(true);
                }

                return RemoteObjectStatus.NoObject;
            }
        }
    }
}
