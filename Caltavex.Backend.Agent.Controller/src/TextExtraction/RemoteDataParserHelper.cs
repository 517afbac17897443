/*
 * Wraps another parser helper and forwards GetMoreDataInfo and GetNewParser to it, tracing and
 * swallowing any exception they throw. It also sets the calling thread's scheduling priority from
 * the context. With no wrapped helper, an error is traced at construction and the forwarded calls
 * do nothing or return null.
 */
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Trace;
using System;
using System.Collections.Generic;

namespace Caltavex.Backend.Agent.Controller.TextExtraction
{
    public class RemoteDataParserHelper : IDataParserHelper
    {
        IDataParserHelper _theMainHelper;
        Tracer _tracer;

        public RemoteDataParserHelper(IDataParserHelper theMainHelper, Tracer tracer)
        {
            _tracer = tracer;
            if (theMainHelper != null)
            {
                _theMainHelper = theMainHelper;
            }
            else
            {
                _tracer.Error("No DataParserHelper was supplied!");
            }
        }

        #region IDataParserHelper Members

        public void GetMoreDataInfo(Context ctx, IDictionary<DataInfo, string> dataInfo)
        {
            try
            {
                if (_theMainHelper != null)
                {
                    _theMainHelper.GetMoreDataInfo(ctx, dataInfo);
                }
            }
            catch (Exception e)
            {
                _tracer.Error(e, "Ignoring exception in GetMoreDataInfo!");
            }
        }

        public IDataParser GetNewParser(RawBytes data, Context ctx, string callingParserName)
        {
            try
            {
                if (_theMainHelper != null)
                {
                    return _theMainHelper.GetNewParser(data, ctx, callingParserName);
                }
            }
            catch (Exception e)
            {
                _tracer.Error(e, "Ignoring exception in GetNewParser, return null!");
            }
            return null;
        }

        public void UpdateParserPriority(Context ctx)
        {
            if (ctx != null && ctx.Contains("InspectionPriority"))
            {
                var priority = (SchedulerPriority)Enum.Parse(typeof(SchedulerPriority), ctx["InspectionPriority"][0]);

                // The InspectionPriority value must name a SchedulerPriority member, or Enum.Parse
                // throws, and that exception is not caught here. IO priority is VeryLow when the
                // parsed value is numerically below Low, and Low otherwise. Without a context or
                // the key, both priorities default to Low.
                SchedulerUtils.SetCurrentThreadPriority(priority, (int)priority < (int)SchedulerPriority.Low ? SchedulerIOPriority.VeryLow : SchedulerIOPriority.Low);
                return;
            }
            SchedulerUtils.SetCurrentThreadPriority(SchedulerPriority.Low, SchedulerIOPriority.Low);
        }

        #endregion
    }
}
