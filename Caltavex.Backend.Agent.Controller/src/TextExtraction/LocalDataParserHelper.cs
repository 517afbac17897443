/*
 * Forwards parser-helper requests to two delegates, which callers supply either through the
 * constructor or later through write-only properties that can replace them at any time.
 * GetMoreDataInfo and GetNewParser each read their delegate field at call time and invoke it only
 * if it is set. This means an unset delegate turns GetMoreDataInfo into a no-op.
 */
using System;
using System.Collections.Generic;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.TextExtraction
{
    /// <summary>
    /// Derives from MarshalByRefObject so it can be used across application domain boundaries.
    /// </summary>
    [Serializable]
    public class LocalDataParserHelper : MarshalByRefObject, ILocalDataParserHelper
    {
        #region Fields

        /// <summary>
        /// Read by GetNewParser; stays null until the constructor or the property assigns it.
        /// </summary>
        private NewParserRequiredDelegate _newParserRequiredCallback;
        private GetMoreDataInfoDelegate _getMoreDataInfoCallback;

        #endregion

        #region Interface
        
        /// <summary>
        /// Leaves both delegates null, so calls do nothing until the properties set them.
        /// </summary>
        public LocalDataParserHelper()
        {
        }

        /// <summary>
        /// The tracer is accepted but not stored.
        /// </summary>
        public LocalDataParserHelper(Tracer tracer,
            NewParserRequiredDelegate newParserRequiredCallback,
            GetMoreDataInfoDelegate getMoreDataInfoCallback)
        {
            _newParserRequiredCallback = newParserRequiredCallback;
            _getMoreDataInfoCallback = getMoreDataInfoCallback;
        }

        /// <summary>
        /// Setting null makes GetNewParser return null again.
        /// </summary>
        public NewParserRequiredDelegate NewParserRequiredCallback
        {
            set
            {
                _newParserRequiredCallback = value;
            }
        }

        public GetMoreDataInfoDelegate GetMoreDataInfoCallback
        {
            set
            {
                _getMoreDataInfoCallback = value;
            }
        }

        #endregion

        #region IDataParserHelper Impl

        public void GetMoreDataInfo(Context ctx, IDictionary<DataInfo, string> dataInfo)
        {
            if (_getMoreDataInfoCallback != null)
            {
                // The method returns nothing, so any added information reaches the caller only
                // through the dictionary passed in.
                _getMoreDataInfoCallback(ctx, dataInfo);
            }
        }

        /// <summary>
        /// Returns null when no callback has been set.
        /// </summary>
        public IDataParser GetNewParser(RawBytes data, Context ctx, string callingParserName)
        {
            if (_newParserRequiredCallback != null)
            {
                return _newParserRequiredCallback(data, ctx, callingParserName);
            }
            return null;
        }

        /// <summary>
        /// Intentionally does nothing in this helper.
        /// </summary>
        public void UpdateParserPriority(Context ctx)
        {
        }

        #endregion
    }
}
