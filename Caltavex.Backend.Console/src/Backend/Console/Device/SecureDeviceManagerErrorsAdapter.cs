/*
 * Wraps another ISecureDeviceManager and forwards each call to it unchanged. Any exception from
 * the wrapped call is traced and rethrown as an SOperationAbortedException. That exception carries
 * Errors.OperationFailed and the calling method's name as its context, so callers see one
 * exception type for every failure.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Caltavex.Common.Device;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Services;

namespace Caltavex.Backend.Console.Device
{
    [Service("SecureDeviceManager")]
    public class SecureDeviceManagerErrorsAdapter : ISecureDeviceManager
    {
        private Tracer _tracer;
        private ISecureDeviceManager _deviceManager;

        #region Constructor


        /// <summary>
        /// Both dependencies are required. A null argument throws ArgumentNullException before any
        /// field is assigned.
        /// </summary>
        public SecureDeviceManagerErrorsAdapter(Tracer tracer, 
                                               ISecureDeviceManager deviceManager)
        {
            if (tracer == null)
                throw new ArgumentNullException("tracer");
            if (deviceManager == null)
                throw new ArgumentNullException("deviceManager");

            _tracer = tracer;
            _deviceManager = deviceManager;
            

        }
        #endregion // Constructor

        #region ISecureDeviceManager Members


        public List<SecureDevice> GetDevicesByUser(string userName)
        {

            List<SecureDevice> retList = null;

            try
            {
                retList = _deviceManager.GetDevicesByUser(userName);
            }
            catch (Exception e)
            {
                // The helper always throws, so this catch never falls through to the return below.
                // A null retList is returned only if the wrapped manager itself returned null.
                _ThrowSOperationAbortedException(MethodBase.GetCurrentMethod().Name, e);
            }

            return retList;

        }

        public SecureDevice UpdateDevice(SecureDevice device)
        {
            try
            {
                return _deviceManager.UpdateDevice(device);
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodBase.GetCurrentMethod().Name, e);
            }

            // This line is unreachable at run time because the helper always throws. It exists so
            // that every code path returns a value.
            return null;
        }

        public List<SecureDevice> GetDevicesByPaths(UInt32[] dnPks)
        {
            List<SecureDevice> retList = null;

            try
            {
                retList = _deviceManager.GetDevicesByPaths(dnPks);
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodBase.GetCurrentMethod().Name, e);
            }

            return retList;
        }
        #endregion

        #region IDisposable Members


        /// <summary>
        /// Disposing the adapter disposes the wrapped manager it was given.
        /// </summary>
        public void Dispose()
        {
            _deviceManager.Dispose();
        }

        #endregion

        /// <summary>
        /// The context is the method name from MethodBase.GetCurrentMethod, for example
        /// "UpdateDevice". The original exception is written to the tracer before the converted one
        /// is thrown.
        /// </summary>
        private void _ThrowSOperationAbortedException(string context, Exception e)
        {
            SOperationAbortedException operationAbortedException = SOperationAbortedException.FromException(e, Errors.OperationFailed);
            operationAbortedException.Context = context;
            _tracer.Error(e, operationAbortedException.Context);
            throw operationAbortedException;
        }
    }  
}
