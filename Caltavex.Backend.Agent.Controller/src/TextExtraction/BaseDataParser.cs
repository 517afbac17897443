using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Trace;
using System.Runtime.Remoting;
using System;

namespace Caltavex.Backend.Agent.Controller.TextExtraction
{
    /// <summary>
    /// Remotable base for content parsers. It hands work to a nested parser when the derived parser
    /// reports a format it does not know, and passes GetText and GetContext to that nested parser
    /// while it is active.
    /// </summary>
    public abstract partial class BaseDataParser : CAOBase, IDataParser
    {
        string name_;
        IDataParser internalParser_ = null;
        protected Tracer tracer_ = null;
        protected IDataParserHelper helper_ = null;
        IRawBytesRepository repository_ = null;
        string tempFilesFolder_ = null;

        /// <summary>
        /// Init method implemented by the derived parser
        /// </summary>
        /// <param name="initArgs"></param>
        protected abstract void InternalInit_(IDictionary<string, string> initArgs);

        /// <summary>
        /// StartParse method implemented by the derived parser
        /// </summary>
        /// <param name="data"></param>
        /// <param name="baseCtx"></param>
        /// <returns></returns>
        protected abstract ExtractionResult StartParse_(RawBytes data, Context baseCtx);

        /// <summary>
        /// MoveNext method implemented by the derived parser
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="avilableText"></param>
        /// <param name="extractAll"></param>
        /// <returns></returns>
        protected abstract ExtractionResult InternalMoveNext_(ref RawBytes bytes, out string avilableText, bool extractAll);

        /// <summary>
        /// CanParse method implemented by the derived parser
        /// </summary>
        /// <param name="data"></param>
        /// <param name="ctx"></param>
        /// <returns></returns>
		protected abstract bool CanParse_(RawBytes data, Context ctx);

        /// <summary>
        /// Dispose method implemented by the derived parser
        /// </summary>
        /// <param name="dispose"></param>
        protected abstract void InternalDispose_(bool dispose);

        /// <summary>
        /// GetText method implemented by the derived parser
        /// </summary>
        /// <returns></returns>
        protected abstract RawBytes InternalGetText_();

        /// <summary>
        /// GetContext method implemented by the derived parser
        /// </summary>
        /// <returns></returns>
        protected abstract Context InternalGetContext_();


        /// <summary>
        /// With a sponsor, the default lease is used. Without one, the object stays alive for 60
        /// minutes at first, and each remote call extends the lease to at least 30 seconds.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            if (Sponsor != null)
            {
                return base.InitializeLifetimeService();
            }

            ILease lease = (ILease)base.InitializeLifetimeService();
            // Lease times can be changed only while the lease is still in the Initial state.
            if (lease.CurrentState == LeaseState.Initial)
            {
                //Add 60 minutes more to life
                lease.InitialLeaseTime = TimeSpan.FromMinutes(60);
                lease.SponsorshipTimeout = TimeSpan.FromMinutes(60);
                lease.RenewOnCallTime = TimeSpan.FromSeconds(30);
            }
            return lease;
        }

        /// <summary>
        /// Ctor - based on the CAOBase class
        /// </summary>
        /// <param name="name"></param>
        protected BaseDataParser(string name)
            : base(null)
        {
            this.name_ = name;
        }

        protected BaseDataParser(string name, ISponsor sponsor)
            : base(sponsor)
        {
            this.name_ = name;
        }

        ~BaseDataParser()
        {
            Dispose_(false);
        }

        /// <summary>
        /// Clears any held resources
        /// </summary>
        public override void Dispose()
        {
            Dispose_(true);
            TraceInfo_("{0}: Dispose method called", name_);
        }

        /// <summary>
        /// Inits the base data parser
        /// </summary>
        /// <param name="initArgs"></param>
        /// <param name="helper"></param>
		/// <param name="tracer"></param>
		public virtual void Init(IDictionary<string, string> initArgs, IDataParserHelper helper, Tracer tracer)
        {
            // A tracer that writes nothing replaces a null one, so the trace helpers never need to
            // check for null.
            if (tracer == null)
            {
                tracer_ = new Tracer(new NullTraceWriter());
            }
            else
            {
                tracer_ = tracer;
            }
            helper_ = helper;

            InternalInit_(initArgs);
        }

        /// <summary>
        /// Resets the interanl state of the parser
        /// </summary>
        public virtual void ResetState()
        {
        }

        /// <summary>
        /// Sets up the extraction of the text from the strean of data contained in
        /// RawBytes.
        ///
        ///		ExtractionResult.ReachedEnd:	signifies that no more extraction are required.
        ///								GetText method should be called to retrieve the
        ///								extrated text.
        ///
        ///		ExtractionResult.Miss	:	signifies that the parser  was not able to extract
        ///									any text from the data based on the given context.
        ///
        /// </summary>
        /// <param name="data"></param>
        /// <param name="baseCtx"></param>
        /// <returns></returns>
        public ExtractionResult StartParse(RawBytes data, Context baseCtx)
        {
            TraceInfo_("StartParse method called");
            UpdateInspectionPriority_(baseCtx);
            return StartParse_(data, baseCtx);
        }

        ///<Summary>
        ///		Steps to the next buffer to extract from.
        /// </Summary>
        public virtual ExtractionResult MoveNext(ref RawBytes bytes, out string avilableText, bool extractAll)
        {
            TraceInfo_("MoveNext method called");

            // Priority is updated from the nested parser's context while one is active, because
            // GetContext hands off to it.
            UpdateInspectionPriority_(GetContext());

            //Check if we have an internal parser to run
            ExtractionResult res;
            if (internalParser_ != null)
            {
                TraceInfo_("Calling internal parser");
                res = internalParser_.MoveNext(ref bytes, out avilableText, extractAll);
                // Once the nested parser reaches its end, it is disposed and parsing resumes with
                // this parser's own InternalMoveNext_ in the same call.
                if ((res == ExtractionResult.ReachedEnd) || (res == ExtractionResult.ReachedEndWithErrors))
                {
                    try
                    {
                        internalParser_.Dispose();
                    }
                    catch (Exception ex)
                    {
                        TraceError_(ex, "Failed to dispose internal parser");
                    }
                    internalParser_ = null;
                    TraceInfo_("Internal parser was closed");
                }
                else
                {
                    // Any other result from the nested parser is returned as it is, and the nested
                    // parser stays active for the next call.
                    return res;
                }
            }

            //Get the bytes that need to be parsed
            res = InternalMoveNext_(ref bytes, out avilableText, extractAll);

            //A special case - we need to check if we should use an internal parser based on the context
            if (res == ExtractionResult.UnknownFormat)
            {
                if (helper_ != null)
                {
                    Context resContext = InternalGetContext_();

                    internalParser_ = helper_.GetNewParser(bytes, resContext, name_);
                    if (internalParser_ == null)
                    {
                        TraceInfo_("The format of the current item is unknown");
                        return ExtractionResult.UnknownFormat;
                    }
                    TraceInfo_("New internal parser was created - with name {0}", internalParser_.Name);

                    return internalParser_.MoveNext(ref bytes, out avilableText, extractAll);
                }
                else
                {
                    TraceInfo_("The format of the current item is unknown");
                    return ExtractionResult.UnknownFormat;
                }
            }
            TraceInfo_("The result of the parse next method is {0}", res);
            return res;
        }

        public RawBytes GetText()
        {
            UpdateInspectionPriority_(GetContext());
            if (internalParser_ != null)
            {
                return internalParser_.GetText();
            }
            return InternalGetText_();
        }

        /// <summary>
        /// Returns the parser's context
        /// </summary>
        public Context GetContext()
        {
            if (internalParser_ != null)
            {
                return internalParser_.GetContext();
            }
            return InternalGetContext_();
        }

        /// <summary>
        /// Base implementation - based on MemberWiseClone()
        /// </summary>
        /// <returns></returns>
        public virtual IDataParser Clone()
        {
            // Shallow copy: the clone shares the tracer, helper, repository and any active nested
            // parser with the original.
            return (IDataParser)MemberwiseClone();
        }

        /// <summary>
        /// Checks if the initialized parser can parse the given data.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool CanParse(RawBytes data, Context ctx)
        {
            UpdateInspectionPriority_(ctx);
            return CanParse_(data, ctx);
        }

        /// <summary>
        /// Returns the name of the parser as given in the init method
        /// </summary>
        public string Name
        {
            get
            {
                return this.name_;
            }
        }

        public virtual IRawBytesRepository RawBytesRepository
        {
            get
            {
                return repository_;
            }
            set
            {
                repository_ = value;
            }
        }

        public string TempFilesFolder
        {
            get
            {
                return tempFilesFolder_;
            }
            set
            {
                tempFilesFolder_ = value;
            }
        }


        /// <summary>
        /// Returns the data helper
        /// </summary>
        protected IDataParserHelper ParserHelper
        {
            get
            {
                return helper_;
            }
        }

        protected void UpdateInspectionPriority_(Context context)
        {
            if (helper_ != null)
            {
                helper_.UpdateParserPriority(context);
            }
        }

        protected void TraceInfo_(string message, params object[] args)
        {
            tracer_.Info(name_ + " - " + message, args);
        }

        protected RawBytes CreateRawBytes_(string /*IN*/ filePath)
        {
            return new RawBytes(filePath, repository_);
        }

        protected RawBytes CreateRawBytes_(string /*IN*/ filePath, bool saveToFile, bool deleteWhenDone)
        {
            RawBytes res =new RawBytes(filePath, repository_, saveToFile, deleteWhenDone);
            // Files made through this overload also have their folder deleted when the RawBytes is
            // disposed.
            res.DeleteFileDirectoryOnDisposal = true;
            return res;
        }

        protected RawBytes CreateRawBytes_(byte[] /*IN*/ dataArr)
        {
            return new RawBytes(dataArr, repository_);
        }

        protected void TraceInfo_(string message)
        {
            tracer_.Info(name_ + " - " + message);
        }

        protected void TraceError_(Exception e, string message, params object[] args)
        {
            tracer_.Error(e, name_ + " - " + message, args);
        }

        protected void TraceError_(string message, params object[] args)
        {
            tracer_.Error(name_ + " - " + message, args);
        }

        protected void TraceError_(Exception e, string message)
        {
            tracer_.Error(e, name_ + " -" + message);
        }

        protected void TraceError_(Exception e)
        {
            tracer_.Error(e, name_);
        }

		private void Dispose_(bool dispose)
        {
            // The object is disconnected from remoting before any cleanup, so remote clients
            // cannot call into it while it is being torn down.
            RemotingServices.Disconnect(this);
            
            InternalDispose_(dispose);
            
            // The nested parser is a managed object, so it is disposed only on an explicit Dispose
            // and never from the finalizer; after that, finalization is suppressed.
            if (dispose)
            {
                if (internalParser_ != null)
                {
                    try
                    {
                        internalParser_.Dispose();
                    }
                    catch (Exception ex)
                    {
                        TraceError_(ex, "Failed to dispose internal parser");
                    }

                    internalParser_ = null;
                }
                base.Dispose();
                GC.SuppressFinalize(this);
            }
        }

    }
}
