/*
 * Applies the same error-adapter pattern to ISecureDeviceProviderManager. Each member, including
 * the ProviderUniqueId getter, forwards to the wrapped manager and converts any exception into a
 * traced SOperationAbortedException with Errors.OperationFailed. The false and null returns after
 * the catch blocks are never reached, because the helper always throws.
 */
using System;
using System.Reflection;

using Caltavex.Common.Device;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Services;

namespace Caltavex.Backend.Console.Device
{
    [Service("SecureDeviceProviderManager")]
    public class SecureDeviceProviderManagerErrorsAdapter : ISecureDeviceProviderManager
    {
        private Tracer _tracer;
        private ISecureDeviceProviderManager _deviceProviderManager;

        /// <summary>
        /// Rejects a null tracer or a null wrapped manager with ArgumentNullException. Every later
        /// member assumes both are set.
        /// </summary>
        public SecureDeviceProviderManagerErrorsAdapter(Tracer tracer, 
                                                        ISecureDeviceProviderManager deviceProviderManager)
        {
            if (tracer == null)
                throw new ArgumentNullException("tracer");
            if (deviceProviderManager == null)
                throw new ArgumentNullException("deviceProviderManager");

            _tracer = tracer;
            _deviceProviderManager = deviceProviderManager;

        }

        #region ISecureDeviceProviderManager Members
        public bool CreateProvider(IConfiguration providerConfig)
        {
            try
            {
                // The wrapped result is returned as is. A false here comes from the wrapped
                // manager, not from a failure, since failures throw.
                return _deviceProviderManager.CreateProvider(providerConfig);
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodBase.GetCurrentMethod().Name, e);
            }
            return false;
        }

        public string GetProviderConfigurationAsString()
        {
            string retVal = null;
            try
            {
                retVal = _deviceProviderManager.GetProviderConfigurationAsString();
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodBase.GetCurrentMethod().Name, e);
            }

            return retVal;
        }

        public string ProviderUniqueId
        {
            get
            {
                try
                {
                    return _deviceProviderManager.ProviderUniqueId;
                }
                catch (Exception e)
                {
                    // Inside a property getter, GetCurrentMethod names the accessor, so the
                    // context becomes "get_ProviderUniqueId" rather than "ProviderUniqueId".
                    _ThrowSOperationAbortedException(MethodBase.GetCurrentMethod().Name, e);
                }

                return null;

            }
        }

        public bool RemoveExistingProvider()
        {
            bool retVal = false;
            try
            {
                retVal = _deviceProviderManager.RemoveExistingProvider();
            }
            catch (Exception e)
            {
                _ThrowSOperationAbortedException(MethodBase.GetCurrentMethod().Name, e);
            }

            // retVal is returned only when the wrapped call completed. A failure has already
            // thrown from the catch.
            return retVal;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Disposal passes straight to the wrapped manager.
            _deviceProviderManager.Dispose();
        }

        #endregion

        /// <summary>
        /// Builds the exception from e and Errors.OperationFailed, sets its context, traces e with
        /// that context, then throws. Control never returns to the caller's catch block.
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
