/*
 * Wraps another IEventReader and forwards each call to it unchanged, adding one uniform failure
 * path: any exception from the wrapped reader is turned into an SOperationAbortedException, tagged
 * with an error code and the name of the adapter method that failed, traced, and thrown in its
 * place. Most members use Errors.GeneralError and trace at error level. The two shadowed-file
 * readers first map ArgumentException to Errors.NotFound and trace it at info level. The wrapped
 * reader and the tracer are set once in the constructor and shared by all members, and the adapter
 * keeps no other state, so valid call order is whatever the wrapped reader requires.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using static Caltavex.Common.Domain.DirectoryObject;
using Caltavex.Common.Events;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Queries;
using static Caltavex.Common.Queries.DataSource;
using Caltavex.Utils;
using Caltavex.Utils.Async;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Console.Events
{
    ///<summary>Handles uncaught exception errors returned from EventReader</summary>
    public class EventReaderErrorsAdapter : IEventReader
    {
        /// <summary>
        /// The reader every call is delegated to; it is assigned only in the constructor, so the
        /// adapter never swaps or rebuilds it.
        /// </summary>
        private IEventReader eventReader_;
        /// <summary>
        /// Receives the converted exception before it is rethrown, so each failure is recorded once
        /// here even if the caller swallows it.
        /// </summary>
        private Tracer tracer_;
        ///<summary>Performs event reader uncaught exception errors return </summary>
        public EventReaderErrorsAdapter(IEventReader eventReader, Tracer tracer)
        {
            // Both dependencies pass through ArgumentGuard before being stored, because every
            // member dereferences them without further checks.
            ArgumentGuard.NotNull(eventReader);
            ArgumentGuard.NotNull(tracer);
            eventReader_ = eventReader;
            tracer_=tracer;
        }

        ///<seealso cref="Caltavex.Common.Events.IEventReader.GetMaxEventIds"/>
        public Dictionary<Types, ulong?> GetMaxEventIds(Query query)
        {
            // The try covers only the delegated call, so a result from the wrapped reader is
            // returned untouched and only its failures reach the handler.
            try
            {
                return eventReader_.GetMaxEventIds(query);
            }
            catch (Exception ex)
            {
                // FromException builds the exception that callers see in place of the raw one,
                // paired with the GeneralError code; the original exception is handed to it so its
                // details can travel with the new one.
                SOperationAbortedException sOperationAbortedException=SOperationAbortedException.FromException(ex, Errors.GeneralError);
                // GetCurrentMethod runs inside the adapter method, so Context receives that
                // method's own name, for example "GetMaxEventIds" here or "DeleteQuery" further
                // down, which identifies which operation failed.
                sOperationAbortedException.Context=MethodBase.GetCurrentMethod().Name;
                // The converted exception is traced before the throw so the record exists even if
                // the caller catches it without logging.
                tracer_.Error(sOperationAbortedException);
                // Throwing the new exception rather than rethrowing ex means callers of this
                // adapter only ever see SOperationAbortedException coming out of it.
                throw sOperationAbortedException;
            }
        }

        ///<seealso cref="Caltavex.Common.Events.IEventReader.SaveQuery"/>
        public Query SaveQuery(Query query, bool force)
        {
            try
            {
                return eventReader_.SaveQuery(query, force);
            }
            catch (Exception ex)
            {
                SOperationAbortedException sOperationAbortedException=SOperationAbortedException.FromException(ex, Errors.GeneralError);
                sOperationAbortedException.Context=MethodBase.GetCurrentMethod().Name;
                tracer_.Error(sOperationAbortedException);
                throw sOperationAbortedException;
            }
        }

        ///<seealso cref="Caltavex.Common.Events.IEventReader.GetQuery"/>
        public Query GetQuery(long queryId, bool getBody)
        {
            try
            {
                return eventReader_.GetQuery(queryId, getBody);
            }
            catch (Exception ex)
            {
                SOperationAbortedException sOperationAbortedException=SOperationAbortedException.FromException(ex, Errors.GeneralError);
                sOperationAbortedException.Context=MethodBase.GetCurrentMethod().Name;
                tracer_.Error(sOperationAbortedException);
                throw sOperationAbortedException;
            }
        }

        ///<seealso cref="Caltavex.Common.Events.IEventReader.BeginFetchByOU"/>
        public IAsyncOperation BeginFetchByOU(ObjectType type, List<uint> organizationalUnits,
                                              Query filter, ulong offset, ulong count,
                                              Dictionary<Types, ulong?> maxEventIds, object cursorId)
        {
            try
            {
                // Only an exception thrown while the wrapped reader starts the fetch is converted;
                // a failure that surfaces later through the returned IAsyncOperation does not pass
                // through this catch.
                return eventReader_.BeginFetchByOU(type, organizationalUnits, filter,
                                                   offset, count, maxEventIds, cursorId);
            }
            catch (Exception ex)
            {
                SOperationAbortedException sOperationAbortedException=SOperationAbortedException.FromException(ex, Errors.GeneralError);
                sOperationAbortedException.Context=MethodBase.GetCurrentMethod().Name;
                tracer_.Error(sOperationAbortedException);
                throw sOperationAbortedException;
            }
        }

        ///<seealso cref="Caltavex.Common.Events.IEventReader.BeginFetchByName"/>
        public IAsyncOperation BeginFetchByName(ObjectType type, string name, bool exactMatch, bool enableMultipleValues,
                                                Query filter, ulong offset, ulong count,
                                                Dictionary<Types, ulong?> maxEventIds, object cursorId)
        {
            try
            {
                return eventReader_.BeginFetchByName(type, name, exactMatch, enableMultipleValues,
                                                     filter, offset, count, maxEventIds, cursorId);
            }
            catch (Exception ex)
            {
                SOperationAbortedException sOperationAbortedException=SOperationAbortedException.FromException(ex, Errors.GeneralError);
                sOperationAbortedException.Context=MethodBase.GetCurrentMethod().Name;
                tracer_.Error(sOperationAbortedException);
                throw sOperationAbortedException;
            }
        }

        ///<seealso cref="Caltavex.Common.Events.IEventReader.BeginFetch"/>
        public IAsyncOperation BeginFetch(string hostTextFilter, string userTextFilter, 
                                          bool textFilterExactMatch, bool textFilterEnableMultipleValues,
                                          List<uint> users, List<uint> userOrgUnits,
                                          List<uint> hosts, List<uint> hostOrgUnits,
                                          Query filter, ulong offset, ulong count,
                                          Dictionary<Types, ulong?> maxEventIds, object cursorId)
        {
            try
            {
                return eventReader_.BeginFetch(hostTextFilter, userTextFilter,
                                               textFilterExactMatch, textFilterEnableMultipleValues,
                                               users, userOrgUnits, hosts, hostOrgUnits,
                                               filter, offset, count, maxEventIds, cursorId);
            }
            catch (Exception ex)
            {
                SOperationAbortedException sOperationAbortedException=SOperationAbortedException.FromException(ex, Errors.GeneralError);
                sOperationAbortedException.Context=MethodBase.GetCurrentMethod().Name;
                tracer_.Error(sOperationAbortedException);
                throw sOperationAbortedException;
            }
        }

        ///<seealso cref="Caltavex.Common.Events.IEventReader.CreateQuery" />
        public Query CreateQuery(Query query, bool force)
        {
            try
            {
                return eventReader_.CreateQuery(query, force);
            }
            catch (Exception ex)
            {
                SOperationAbortedException sOperationAbortedException=SOperationAbortedException.FromException(ex, Errors.GeneralError);
                sOperationAbortedException.Context=MethodBase.GetCurrentMethod().Name;
                tracer_.Error(sOperationAbortedException);
                throw sOperationAbortedException;
            }
        }

        ///<seealso cref="Caltavex.Common.Events.IEventReader.GetAllQueries"/>
        public Query[] GetAllQueries(bool getBody)
        {
            try
            {
                return eventReader_.GetAllQueries(getBody);
            }
            catch (Exception ex)
            {
                SOperationAbortedException sOperationAbortedException=SOperationAbortedException.FromException(ex, Errors.GeneralError);
                sOperationAbortedException.Context=MethodBase.GetCurrentMethod().Name;
                tracer_.Error(sOperationAbortedException);
                throw sOperationAbortedException;
            }
        }

        ///<seealso cref="Caltavex.Common.Events.IEventReader.DeleteQuery"/>
        public void DeleteQuery(long queryId)
        {
            try
            {
                eventReader_.DeleteQuery(queryId);
            }
            catch (Exception ex)
            {
                SOperationAbortedException sOperationAbortedException=SOperationAbortedException.FromException(ex, Errors.GeneralError);
                sOperationAbortedException.Context=MethodBase.GetCurrentMethod().Name;
                tracer_.Error(sOperationAbortedException);
                throw sOperationAbortedException;
            }
        }
        ///<seealso cref="Caltavex.Common.Events.IEventReader.CloseCursor"/>
        public void CloseCursor(object cursorId)
        {
            try
            {
                eventReader_.CloseCursor(cursorId);
            }
            catch (Exception ex)
            {
                SOperationAbortedException sOperationAbortedException=SOperationAbortedException.FromException(ex, Errors.GeneralError);
                sOperationAbortedException.Context=MethodBase.GetCurrentMethod().Name;
                tracer_.Error(sOperationAbortedException);
                throw sOperationAbortedException;
            }
        }

        ///<seealso cref="System.IDisposable.Dispose"/>
        public void Dispose()
        {
            // The wrapped reader is cast to IDisposable; if that cast fails, the
            // InvalidCastException is caught below and reported like any other disposal failure.
            try
            {
                ((IDisposable)eventReader_).Dispose();
            }
            catch (Exception ex)
            {
                SOperationAbortedException sOperationAbortedException=SOperationAbortedException.FromException(ex, Errors.GeneralError);
                sOperationAbortedException.Context=MethodBase.GetCurrentMethod().Name;
                tracer_.Error(sOperationAbortedException);
                throw sOperationAbortedException;
            }
        }

        ///<seealso cref="Caltavex.Common.Events.IEventReader.GetShadowedFile"/>
        public byte[] GetShadowedFile(Guid repositoryId, string filePath, string hostName, int chunkNumber, out int totalBytes, out bool isEof)
        {
            // The ArgumentException handler has to come before the general one, since a catch for
            // Exception would otherwise take every case; derived types such as
            // ArgumentNullException or ArgumentOutOfRangeException thrown by the wrapped reader
            // also land there.
            try
            {
                return eventReader_.GetShadowedFile(repositoryId, filePath, hostName, chunkNumber, out totalBytes, out isEof);
            }
            catch (ArgumentException ex)
            {
                // An argument rejected by the wrapped reader, such as an unknown file path or
                // chunk number, is reported to callers as Errors.NotFound instead of a general
                // error.
                SOperationAbortedException sOperationAbortedException=SOperationAbortedException.FromException(ex, Errors.NotFound);
                sOperationAbortedException.Context=MethodBase.GetCurrentMethod().Name;
                // Traced at info rather than error level, since a missing shadowed file is
                // reported as a lookup result rather than a failure of the reader.
                tracer_.Info(sOperationAbortedException);
                throw sOperationAbortedException;
            }
            catch (Exception ex)
            {
                // Any other failure while reading the chunk falls back to the same GeneralError
                // conversion used by the other members.
                SOperationAbortedException sOperationAbortedException=SOperationAbortedException.FromException(ex, Errors.GeneralError);
                sOperationAbortedException.Context=MethodBase.GetCurrentMethod().Name;
                tracer_.Error(sOperationAbortedException);
                throw sOperationAbortedException;
            }
        }

        ///<seealso cref="Caltavex.Common.Events.IEventReader.GetShadowedFileByUid"/>
        public byte[] GetShadowedFileByUid(string shadowUid, int chunkNumber,
                                           out int totalBytes, out Guid repositoryId, out string filePath,
                                           out EncryptionData encryptionData, out bool isEof)
        {
            try
            {
                // All out values come from the wrapped reader; when it throws, the method exits by
                // throwing as well, so callers never read unassigned out values.
                return eventReader_.GetShadowedFileByUid(shadowUid, chunkNumber, out totalBytes, out repositoryId, out filePath, out encryptionData, out isEof);
            }
            catch (ArgumentException ex)
            {
                // Same mapping as for GetShadowedFile: an ArgumentException from the wrapped
                // reader becomes Errors.NotFound.
                SOperationAbortedException sOperationAbortedException=SOperationAbortedException.FromException(ex, Errors.NotFound);
                sOperationAbortedException.Context=MethodBase.GetCurrentMethod().Name;
                tracer_.Info(sOperationAbortedException);
                throw sOperationAbortedException;
            }
            catch (Exception ex)
            {
                SOperationAbortedException sOperationAbortedException=SOperationAbortedException.FromException(ex, Errors.GeneralError);
                sOperationAbortedException.Context=MethodBase.GetCurrentMethod().Name;
                tracer_.Error(sOperationAbortedException);
                throw sOperationAbortedException;
            }
        }

        ///<seealso cref="Caltavex.Common.Events.IEventReader.ReadEvent" />
        public IAsyncOperation ReadEvent(long id, Types type)
        {
            try
            {
                // As with the fetch methods, only failures raised while the read is being started
                // are converted; the returned IAsyncOperation is passed back as is.
                return eventReader_.ReadEvent(id, type);
            }
            catch (Exception ex)
            {
                SOperationAbortedException sOperationAbortedException=SOperationAbortedException.FromException(ex, Errors.GeneralError);
                sOperationAbortedException.Context=MethodBase.GetCurrentMethod().Name;
                // Here the original exception is passed to the tracer, while the converted
                // SOperationAbortedException is what gets thrown.
                tracer_.Error(ex);
                throw sOperationAbortedException;
            }
        }
    }
}
