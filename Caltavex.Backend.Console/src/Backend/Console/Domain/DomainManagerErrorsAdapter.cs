/*
 * Gives every failing IDomainManager call one uniform error shape. Each member passes its
 * arguments and out parameters to the wrapped manager and returns the result untouched. On any
 * exception it passes its own reflected name and the exception to _CreateError, which builds the
 * wrapper, stamps the context and traces before the member throws it. The wrapped manager and the
 * tracer are fixed at construction and shared by all members. The adapter adds no caching or
 * locking of its own and is tagged for service lookup under the name DomainManager.
 */
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Utils;
using Caltavex.Utils.Async;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Services;

namespace Caltavex.Backend.Console.Domain
{
    /// <summary>
    /// Adapter over IDomainManager: each member forwards to the wrapped manager, and any exception
    /// is traced and rethrown as an SOperationAbortedException whose Context is the member name.
    /// ValidateClients is the one exception to this rule.
    /// </summary>
    [ServiceAttribute("DomainManager")]
    [Serializable]
    public class DomainManagerErrorsAdapter:IDomainManager
    {
        #region C'TOR + Vars
        /// <summary>
        /// The wrapped manager. Every member delegates to it, and it is never replaced after
        /// construction.
        /// </summary>
        private IDomainManager _domainManager;
        /// <summary>
        /// Used only on failure paths: by _CreateError for wrapped errors and by ValidateClients
        /// for its warning.
        /// </summary>
        private Tracer _tracer;
        /// <summary>
        /// domainManager must not be null. tracer is not checked, but every catch path uses it, so
        /// a null tracer turns any failure into a NullReferenceException.
        /// </summary>
        public DomainManagerErrorsAdapter(IDomainManager domainManager,Tracer tracer)
        {
            // The check runs before any field is set, so a rejected adapter never exists with a
            // null manager.
            if (domainManager==null)
            {
                // The constructor has no try/catch, so this error reaches the caller unwrapped
                // rather than as SOperationAbortedException.
                throw new ArgumentNullException("domainManager");
            }
            _domainManager=domainManager;
            _tracer=tracer;
        }
        #endregion

        #region IDomainManager Members
        
        public uint GetDomainInfoForUser(string name, out uint[] paths, out uint[] types, out uint[] groups)
        {
            try
            {
                // The out parameters are passed straight through by reference, so the wrapped
                // manager writes the caller's variables directly; the adapter never copies or
                // checks the arrays.
                return _domainManager.GetDomainInfoForUser(name, out paths, out types, out groups);
            }
            catch (Exception err)
            {
                // GetCurrentMethod is evaluated inside this method, so the context is the adapter
                // member's own name. Renaming a member changes the context text that is reported.
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public uint GetDomainInfoForUserBySID(string name, out uint[] paths, out uint[] pathTypes, out uint[] groups)
        {
            try
            {
                // The argument named name is forwarded unchanged to the SID lookup; the adapter
                // does not check its format.
                return _domainManager.GetDomainInfoForUserBySID(name, out paths, out pathTypes, out groups);
            }
            catch (Exception err)
            {
                // Reflection runs only inside the catch, so a call that succeeds pays nothing for
                // the method-name lookup.
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public uint GetDomainInfoForComputer(string name, out uint[] paths, out uint[] types, out uint[] groups)
        {
            try
            {
                // Same pattern as the user lookup, with the computer-specific call on the wrapped
                // manager.
                return _domainManager.GetDomainInfoForComputer(name, out paths, out types, out groups);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public uint GetUserIdByName(string userName)
        {
            try
            {
                // The id comes back exactly as the wrapped manager returns it. The adapter gives
                // no special meaning to zero or any other value.
                return _domainManager.GetUserIdByName(userName);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public uint GetUserIdBySID(string userSID)
        {
            try
            {
                return _domainManager.GetUserIdBySID(userSID);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public uint GetComputerId(string name)
        {
            try
            {
                // Any exception type is caught here, including argument errors raised by the
                // wrapped manager, and all of them come out as the same wrapper type.
                return _domainManager.GetComputerId(name);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public uint GetDomainInfoForContainer(uint containerID, out uint[] paths, out string dn)
        {
            try
            {
                // Both out values, the path array and the dn string, come only from the wrapped
                // manager.
                return _domainManager.GetDomainInfoForContainer(containerID, out paths, out dn);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public DirectoryObject[] GetDirectoryObjects(DirectoryObject.ObjectType[] types, uint[] pks, string[] names)
        {
            try
            {
                // The three arrays reach the wrapped manager as given. Null entries or mismatched
                // lengths are for it to handle, and any exception it throws is wrapped like every
                // other failure.
                return _domainManager.GetDirectoryObjects(types, pks, names);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public int CalculateDistanceFromOU(uint entityPk, DirectoryObject.ObjectType userOrComputer, uint ouPk)
        {
            try
            {
                // The int result is returned unchanged. The adapter does not read negative or
                // sentinel distances.
                return _domainManager.CalculateDistanceFromOU(entityPk, userOrComputer, ouPk);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }
        /// <summary>
        /// This overload and the host-name overload both report the same method name, so their
        /// errors can only be told apart by the inner exception.
        /// </summary>
        public void NotifyClients(ClientNotifications message, uint[] dnPks)
        {
            try
            {
                // The wrapped manager gets the same dnPks array reference, not a copy.
                _domainManager.NotifyClients(message, dnPks);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public void NotifyClients(ClientNotifications message, string[] hostNames)
        {
            try
            {
                _domainManager.NotifyClients(message, hostNames);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public void ValidateClients(string[] hostNames)
        {
            try
            {
                // A failure here does not go through _CreateError, so it is traced at warning
                // level rather than as an error and gets no Context.
                _domainManager.ValidateClients(hostNames);
            }
            catch (Exception err)
            {
                // Unlike every other member, this one only logs a warning and rethrows the
                // original exception unchanged. Callers therefore see the wrapped manager's own
                // exception type here, not SOperationAbortedException.
                _tracer.Warning(err);
                // A bare throw keeps the original stack trace. Writing throw err would reset it to
                // this line.
                throw;
            }
        }

        /// <summary>
        /// On a property getter GetCurrentMethod names the accessor, so the context reads
        /// "get_ClientNotifier".
        /// </summary>
        public IClientNotification ClientNotifier
        {
            get
            {
                try
                {
                    // The try covers only reading the property. Calls made later on the returned
                    // notifier go straight to it and are not wrapped by this adapter.
                    return _domainManager.ClientNotifier;
                }
                catch (Exception err)
                {
                    throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
                }
            }
        }

        public int DeleteNotInDomainClients(uint containerId)
        {
            try
            {
                // The count of deleted clients is returned as is. The adapter neither validates
                // containerId nor clamps the result.
                return _domainManager.DeleteNotInDomainClients(containerId);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

		/// <summary>
		/// Four DeleteNotInDomainClients overloads share one context name, so a traced failure does
		/// not show which overload was called.
		/// </summary>
		public int DeleteNotInDomainClients(uint[] hostPKeys)
		{
			try
			{
				return _domainManager.DeleteNotInDomainClients(hostPKeys);
			}
			catch (Exception err)
			{
				throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
			}
		}

        public int DeleteNotInDomainClients(string[] hostNames)
        {
            try
            {
                return _domainManager.DeleteNotInDomainClients(hostNames);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public int DeleteNotInDomainClients(bool recursive)
        {
            try
            {
                // The recursive flag is forwarded unchanged. Any overload of this name that fails
                // is traced under the same context.
                return _domainManager.DeleteNotInDomainClients(recursive);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public void UpdateDeviceStatus(string hostName, AuthenticationStatus status)
        {
            try
            {
                // The status value is forwarded as given. The adapter does not check that it is a
                // defined AuthenticationStatus member.
                _domainManager.UpdateDeviceStatus(hostName, status);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        /// <summary>
        /// When the call throws, the out parameters are never assigned back to the caller, because
        /// the exception propagates instead of returning.
        /// </summary>
        public void GetNextOTP(string hostName, string note, OTPTimePeriods timePeriodIndex, int expirationDurationInDays, out byte[] pwdHash, out int sequenceIndex)
        {
            try
            {
                // All six arguments are forwarded in their declared order. The password hash array
                // and the sequence index are produced by the wrapped manager.
                _domainManager.GetNextOTP(hostName,note,timePeriodIndex,expirationDurationInDays, out pwdHash, out sequenceIndex);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }



        public DirectoryObject[] GetOrganizationHierarchy(bool filter, out uint[] disableContainers)
        {
            try
            {
                // The filter flag and the disableContainers out array pass straight through, with
                // no post-processing of the hierarchy.
                return _domainManager.GetOrganizationHierarchy(filter, out disableContainers);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public DataTable GetAllExtendedHosts(DnPkHostInfoSearchOptions searchOptions, out int limit)
        {
            try
            {
                // The DataTable and the limit value are passed back exactly as the wrapped manager
                // returns them.
                return _domainManager.GetAllExtendedHosts(searchOptions, out limit);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }    

        public CompartmentalizationStatus GetCompartmentalizationStatus(uint entityID, DirectoryObject.ObjectType entityType)
        {
            try
            {
                return _domainManager.GetCompartmentalizationStatus(entityID, entityType);
            }
            catch(Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public IAsyncOperation BeginSynchronization()
        {
            try
            {
                // Only exceptions thrown while starting the operation are wrapped. Failures that
                // surface later through the returned IAsyncOperation fall outside this try.
                return _domainManager.BeginSynchronization();
            }
            catch(Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }	

        public IAsyncOperation BeginIncrementalSynchronization()
        {
            try
            {
                // The same applies to the incremental variant: its asynchronous outcome is
                // reported through the returned operation, not through this catch.
                return _domainManager.BeginIncrementalSynchronization();
            }
            catch(Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }	

        public DataTable GetAllDirectoryObjectsByPaths(uint[] dnPks, DirectoryObject.ObjectType filter, out int limitCount)
        {
            try
            {
                // The limitCount out value is set by the wrapped manager and forwarded untouched.
                return _domainManager.GetAllDirectoryObjectsByPaths(dnPks, filter, out limitCount);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public DataTable GetAllDirectoryObjectsByNames(IList names, bool exactMatch, DirectoryObject.ObjectType filter, out int limitCount)
        {
            try
            {
                return _domainManager.GetAllDirectoryObjectsByNames(names, exactMatch, filter, out limitCount);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public int MoveClientsIntoVirtualOU(uint[] pks, uint dnPk)
        {
            try
            {
                // The moved-client count returned by the wrapped manager is passed back as is.
                return _domainManager.MoveClientsIntoVirtualOU(pks, dnPk);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public void DeleteVirtualOUs(uint[] dnPks)
        {
            try
            {
                // The DN keys are forwarded as given. Whether an empty array does anything is up
                // to the wrapped manager.
                _domainManager.DeleteVirtualOUs(dnPks);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public void RenameVirtualOU(uint dnPk, string newName)
        {
            try
            {
                _domainManager.RenameVirtualOU(dnPk, newName);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        /// <summary>
        /// The new DirectoryObject is created and returned by the wrapped manager. The adapter
        /// neither checks the name nor holds the result.
        /// </summary>
        public DirectoryObject CreateVirtualOU(string name)
        {
            try
            {
                return _domainManager.CreateVirtualOU(name);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public void SynchronizeVirtualOUsFromFolder(string folderPath, string logFile, out bool foundErrors)
        {
            try
            {
                // foundErrors reports errors inside the sync. A thrown exception is handled
                // separately and arrives as SOperationAbortedException.
                _domainManager.SynchronizeVirtualOUsFromFolder(folderPath, logFile, out foundErrors);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public int UnserveClientsByDN(uint[] dnPks)
        {
            try
            {
                return _domainManager.UnserveClientsByDN(dnPks);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        public int UnserveClientsByHostNames(IList names)
        {
            try
            {
                // The IList is forwarded as is, with no check on element types.
                return _domainManager.UnserveClientsByHostNames(names);
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }

        /// <summary>
        /// A failure while disposing is also wrapped and thrown, so a using block around this
        /// adapter can surface SOperationAbortedException from Dispose.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // The adapter holds no resources of its own, so disposing it means disposing the
                // wrapped manager. A second Dispose call is forwarded again.
                _domainManager.Dispose();
            }
            catch (Exception err)
            {
                throw _CreateError(MethodBase.GetCurrentMethod().Name,err);
            }
        }
        #endregion

        #region Private name
        /// <summary>
        /// Wraps ex with Errors.Unexpected, sets Context to the member name, traces the original
        /// exception under that context, and returns the wrapper. The caller does the throw, which
        /// keeps "throw" visible at each call site.
        /// </summary>
        private SOperationAbortedException _CreateError(string methodName,Exception ex)
        {
            // Every wrapped failure gets the same Errors.Unexpected code, whatever the original
            // exception type. Callers cannot tell failure kinds apart by code alone.
            SOperationAbortedException err=SOperationAbortedException.FromException(ex,Errors.Unexpected);
            // Context is set before tracing so that the trace entry and the thrown wrapper carry
            // the same member name.
            err.Context=methodName;
            // The original exception is traced, not the wrapper, so the log keeps the wrapped
            // manager's own exception type and stack.
            _tracer.Error(ex,err.Context);
            // Returned without being thrown. Each catch block throws it, so the exception surfaces
            // in the adapter member.
            return err;
        }
        #endregion
    }

}
