/*
 * Serves event queries, saved queries and shadowed-file downloads on top of an
 * IEventReaderDataSource. ReadEvent and the Begin* fetches pack their arguments into an object
 * array and return an AsyncOperationRunner that invokes the matching private handler. That handler
 * unpacks the array by position, queries the data source and passes the DataTable through
 * RemotingUtils.FixDateTimeValues; fetches then wrap it in a FetchResult with the next cursor id
 * and a more-rows flag. The synchronous query methods forward to the data source and turn any
 * other exception into SOperationAbortedException with InternalServerError. Shadowed files are
 * read in chunks, by uid after a database lookup and key decryption.
 */
using System;
using System.Collections.Generic;
using Caltavex.Common.Events;
using Caltavex.Common.Queries;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Async;
using Caltavex.Utils.DB;
using System.Data;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Remoting;
using System.Security.Cryptography;
using Caltavex.Common.InspectorEntities;
using static Caltavex.Utils.CompressionUtils;
using Caltavex.Backend.Server.Events.Shadows;
using DirectoryObjectType = Caltavex.Common.Domain.DirectoryObject.ObjectType;

namespace Caltavex.Backend.Server.Events
{
	/// <summary>
	/// Event reader.
	/// </summary>
	public class EventReader: IEventReader
	{
		#region Fields
		/// <summary>
		/// Reads shadowed file chunks for both GetShadowedFile and GetShadowedFileByUid.
		/// </summary>
		private readonly FileShadowingRepositoryManager fileManager_;
		private readonly Tracer tracer_;
		/// <summary>
		/// Every query, fetch and cursor call goes through this, and Dispose disposes it.
		/// </summary>
		private readonly IEventReaderDataSource dataSource_;
		/// <summary>
		/// Supplies a connected DBManager for the shadow lookup; each acquired manager is released
		/// in a finally block.
		/// </summary>
		private readonly IDBManagerFactory dbManagerFactory_;
		/// <summary>
		/// Used only to decrypt the stored key of a shadowed file before its encryption data is
		/// returned.
		/// </summary>
		private readonly RSACryptoServiceProvider rsaCryptor_;
		#endregion

		#region Construction and initialization
		public EventReader(IEventReaderDataSource dataSource,
							FileShadowingRepositoryManager fileManager,
							IDBManagerFactory dbManagerFactory,
							RSACryptoServiceProvider rsaCryptor)
		{
			// Only dataSource is validated; the other dependencies are stored as given and are
			// used only by the shadowed-file methods.
			if (null == dataSource)
				throw new ArgumentNullException("dataSource");

			dataSource_ = dataSource;
			// The tracer comes from TracerFactory for this type rather than from the caller.
			tracer_ = TracerFactory.GetTracer(typeof(EventReader));
			fileManager_ = fileManager;
			dbManagerFactory_ = dbManagerFactory;
			rsaCryptor_ = rsaCryptor;
		}
		#endregion

		#region IEventReader Members

		/// <summary>
		/// ReadEvent_ reads id at index 0 and type at index 1; the operation's result is the
		/// DataTable from the data source.
		/// </summary>
		public IAsyncOperation ReadEvent(long id, DataSource.Types type)
		{
			return new AsyncOperationRunner(new AsyncOperationRunner.AsyncOperationHandler(ReadEvent_), new object[] { id, type });
		}

		/// <summary>
		/// Disposes the data source only; the file manager, DB manager factory and RSA provider are
		/// not disposed here.
		/// </summary>
		public void Dispose()
		{
			dataSource_.Dispose();
		}

		/// <summary>
		/// FetchInternal events filtered by object criteria
		/// </summary>
		/// <param name="type">Type of object</param>
		/// <param name="organizationalUnits">OUs where the object is defined.</param>
		/// <param name="filter">Query to filter events by. May be null.</param>
		/// <param name="offset">Offset in the result's data.</param>
		/// <param name="count">Number of events to return.</param>
		/// <param name="maxEventIds">Highest event id in order to get events without
		///  them.</param>
		/// <returns> Async operation.</returns>
		public IAsyncOperation BeginFetchByOU(DirectoryObjectType type,
												List<uint> organizationalUnits,
												Query filter, ulong offset,
												ulong count,
												Dictionary<DataSource.Types, ulong?> maxEventIds,
												object cursorId)
		{
			// Failures while creating the runner become SOperationAbortedException with
			// Errors.OperationFailed and the original message; failures inside FetchByOU_ are
			// wrapped by that handler instead.
			try
			{
				// The array order must match the indices FetchByOU_ reads: type, OUs, filter,
				// offset, count, maxEventIds, cursorId.
				return new AsyncOperationRunner(new AsyncOperationRunner.AsyncOperationHandler(FetchByOU_), new object[] {type, organizationalUnits, filter, offset, count, maxEventIds, cursorId});
			}
			catch (Exception e)
			{
				throw SOperationAbortedException.WithFormat(Errors.OperationFailed, "{0}", ExceptionUtils.GetMessage(e));
			}
		}
		/// <summary>
		/// FetchInternal events filtered by object criteria
		/// </summary>
		/// <param name="type">Type of object</param>
		/// <param name="name">Object's name to search for.</param>
		/// <param name="exactMatch">True if name should match exactly. False if name
		///  should contain value.</param>
		/// <param name="filter">Query to filter events by. May be null.</param>
		/// <param name="offset">Offset in the result's data.</param>
		/// <param name="count">Number of events to return.</param>
		/// <param name="maxEventIds">Highest event id in order to get events without
		///  them.</param>
		/// <returns> Async operation.</returns>
		public IAsyncOperation BeginFetchByName(DirectoryObjectType type, string name, bool exactMatch, bool enableMultipleValues, Query filter, ulong offset,
			ulong count, Dictionary<DataSource.Types, ulong?> maxEventIds, object cursorId)
		{
			try
			{
				// The order must match FetchByName_: type, name, exactMatch, enableMultipleValues,
				// filter, offset, count, maxEventIds, cursorId.
				return new AsyncOperationRunner(new AsyncOperationRunner.AsyncOperationHandler(FetchByName_), new object[] { type, name, exactMatch, enableMultipleValues, filter, offset, count, maxEventIds, cursorId });
			}
			catch (Exception e)
			{
				throw SOperationAbortedException.WithFormat(Errors.OperationFailed, "{0}", ExceptionUtils.GetMessage(e));
			}
		}

		/// <summary>
		/// FetchInternal events filtered by host/user criteria
		/// </summary>
		/// <param name="hostTextFilter">Text filter to be matched to host name.</param>
		/// <param name="userTextFilter">Text filter to be matched to user name.</param>
		/// <param name="textFilterExactMatch">True if the text filter should match
		///  exactly to the host/user name.</param>
		/// <param name="users">User object BIDs. May be null.</param>
		/// <param name="userOrgUnits">User organizational unit BIDs. May be null.</param>
		/// <param name="hosts">Host object BIDs. May be null.</param>
		/// <param name="hostOrgUnits">Host organizational units BIDs. May be null.</param>
		/// <param name="filter">Query to filter events by. May be null.</param>
		/// <param name="offset">Offset in the result's data.</param>
		/// <param name="count">Number of events to return.</param>
		/// <param name="maxEventIds">Highest event id in order to get events without
		///  them.</param>
		/// <returns> Async operation.</returns>
		public IAsyncOperation BeginFetch(string hostTextFilter,
											string userTextFilter,
											bool textFilterExactMatch,
											bool textFilterEnableMultipleValues,
											List<uint> users,
											List<uint> userOrgUnits,
											List<uint> hosts,
											List<uint> hostOrgUnits,
											Query filter, ulong offset,
											ulong count,
											Dictionary<DataSource.Types, ulong?> maxEventIds,
											object cursorId)
		{
			try
			{
				// Fetch_ reads these thirteen values by index 0 to 12 in exactly this order, so
				// adding or moving a parameter means changing both places.
				return new AsyncOperationRunner(new AsyncOperationRunner.AsyncOperationHandler(Fetch_),
												new object[] { hostTextFilter,
															userTextFilter,
															textFilterExactMatch,
															textFilterEnableMultipleValues,
															users, userOrgUnits,
															hosts, hostOrgUnits,
															filter, offset, count,
															maxEventIds, cursorId });
			}
			catch (Exception e)
			{
				throw SOperationAbortedException.WithFormat(Errors.OperationFailed, "{0}", ExceptionUtils.GetMessage(e));
			}
		}

		public Dictionary<DataSource.Types, ulong?> GetMaxEventIds(Query query)
		{
			// SOperationAbortedException passes through unchanged so its error code survives; any
			// other exception is wrapped with InternalServerError. The methods below follow the
			// same pattern.
			try
			{
				return dataSource_.GetMaxEventIds(query);
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new SOperationAbortedException(e, Errors.InternalServerError);
			}
		}

		public Query[] GetAllQueries(bool getBody)
		{
			try
			{
				return dataSource_.GetAllQueries(getBody);
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new SOperationAbortedException(e, Errors.InternalServerError);
			}
		}

		public Query GetQuery(long queryId, bool getBody)
		{
			try
			{
				return dataSource_.GetQuery(queryId, getBody);
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new SOperationAbortedException(e, Errors.InternalServerError);
			}
		}

		public Query SaveQuery(Query query, bool force)
		{
			try
			{
				return dataSource_.SaveQuery(query, force);
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new SOperationAbortedException(e, Errors.InternalServerError);
			}
		}

		public Query CreateQuery(Query query, bool force)
		{
			try
			{
				return dataSource_.CreateQuery(query, force);
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new SOperationAbortedException(e, Errors.InternalServerError);
			}
		}

		public void DeleteQuery(long queryId)
		{
			try
			{
				dataSource_.DeleteQuery(queryId);
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new SOperationAbortedException(e, Errors.InternalServerError);
			}
		}

		/// <summary>
		/// Releases a cursor id returned in a FetchResult, with the same exception mapping.
		/// </summary>
		public void CloseCursor(object cursorId)
		{
			try
			{
				dataSource_.CloseCursor(cursorId);
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new SOperationAbortedException(e, Errors.InternalServerError);
			}
		}


		/// <summary>
		/// Gets a shadowed file from the repository.
		/// This method is called by the systems that is not client and not cosole.
		/// </summary>
		/// <param name="repositoryId">The repository id that holds the file.</param>
		/// <param name="filePath">The file path.</param>
		/// <param name="hostName">the host from which the file was shadwed.</param>
		/// <param name="chunkNumber">The chunk number that we wand to get(starting with 0)</param>
		/// <param name="totalBytes">The total size of the file in bytes.</param>
		/// <param name="isEof">IF this chunk is the last chunk to send.</param>
		/// <returns>A portion of the file(according to chunkNumber).</returns>
		public byte[] GetShadowedFile(Guid repositoryId, string filePath, string hostName, int chunkNumber, out int totalBytes, out bool isEof)
		{
			// Goes straight to the repository manager, with no database lookup or key decryption,
			// unlike GetShadowedFileByUid.
			return fileManager_.Read(repositoryId, filePath, chunkNumber, out totalBytes, out isEof);
		}

		/// <summary>
		/// Gets a shadowed file from the repository.
		/// This method is called by the client through the web service.
		/// </summary>
		/// <param name="shadowUid">The unique id of the shadow.</param>
		/// <param name="chunkNumber">The chunk number that we wand to get(starting with 0)</param>
		/// <param name="totalBytes">The total size of the file in bytes.</param>
		/// <param name="repositoryId">The repository id that holds the file.</param>
		/// <param name="filePath">The file path.</param>
		/// <param name="encryptionData">The encryption data of the shadowed file.</param>
		/// <param name="isEof">IF this chunk is the last chunk to send.</param>
		/// <returns>A portion of the file(according to chunkNumber).</returns>
		public byte[] GetShadowedFileByUid(string shadowUid, int chunkNumber,
			out int totalBytes, out Guid repositoryId, out string filePath,
			out EncryptionData encryptionData, out bool isEof)
		{
			// Stays null when no shadow matches the uid, which selects the empty result below.
			ShadowInfo shadowInfo = null;

			DBManager dbManager = null;
			try
			{
				// Acquired inside the try so the finally releases it even when GetShadowInfo
				// throws; a failed acquire leaves dbManager null and nothing is released.
				dbManager = dbManagerFactory_.AcquireConnectedDBManager();
				shadowInfo = ShadowDataDbHandler.GetShadowInfo(shadowUid, dbManager);
			}
			catch (Exception e)
			{
				// Lookup failures are traced with the uid and rethrown unchanged, so callers see
				// the original exception type.
				tracer_.Error(e, "Failed to retreive shadow info for shadow with uid {0}", shadowUid);
				throw;
			}
			finally
			{
				if (null != dbManager)
				{
					dbManagerFactory_.ReleaseDBManager(dbManager);
				}
			}

			//there is no shadow with that uid.
			if (shadowInfo == null)
			{
				// Every out parameter must be set before returning. An unknown uid yields an empty
				// repository id, no path, zero bytes, isEof false, encryption data marked plain
				// and a null chunk.
				repositoryId = Guid.Empty;
				filePath = null;
				totalBytes = 0;
				isEof = false;
				encryptionData = new EncryptionData();
				// plain, no encryption
				encryptionData.CryptoAlgorithm = 1;
				encryptionData.CompressionAlgorithm = CompressionType.Plain;
				return null;
			}

			repositoryId = new Guid(shadowInfo.RepositoryGuid);
			filePath = shadowInfo.RepositoryPath;
			encryptionData = shadowInfo.EncryptionData;
			// A null or empty key is returned as stored; otherwise DecryptKey updates the
			// encryption data through ref, using the RSA provider, before it reaches the caller.
			if (encryptionData.Key != null && encryptionData.Key.Length > 0)
			{
				CommonCryptoUtils.DecryptKey(ref encryptionData, rsaCryptor_);
			}

			// Reads the requested chunk from the location in the shadow info; totalBytes and isEof
			// are set by the repository manager.
			return fileManager_.Read(repositoryId, filePath, chunkNumber, out totalBytes, out isEof);
		}

		#endregion

		#region Implementation

		private object ReadEvent_(object[] args)
		{
			// Unlike the fetch handlers, this one does not convert exceptions from the data source
			// to SOperationAbortedException.
			DataSource.Types type = (DataSource.Types)args[1];
			DataTable ret = dataSource_.ReadEvent((long)args[0], type);

			RemotingUtils.FixDateTimeValues(ret);
			
			return ret;
		}

		private object FetchByOU_(object[] args)
		{
			try
			{
				// Filled by the data source: the cursor for the next page or for CloseCursor, and
				// whether more rows remain.
				object resultCursorId;
				bool hasMoreRows;
				// args[2] is read with as, so a null filter is allowed. The value-type arguments
				// are unboxed directly and must arrive boxed as exactly these types, for example
				// ulong and not long or int.
				DataTable retValue = dataSource_.FetchByOU((DirectoryObjectType)args[0],
										(List<uint>)args[1],
										args[2] as Query,
										(ulong)args[3],
										(ulong)args[4],
										(Dictionary<DataSource.Types, ulong?>)args[5],
										args[6],
										out resultCursorId,
										out hasMoreRows);

				// Applied to every fetched page before it is wrapped, the same as in ReadEvent_.
				RemotingUtils.FixDateTimeValues(retValue);
				return new FetchResult(resultCursorId, hasMoreRows, retValue);
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch(Exception e)
			{
				throw new SOperationAbortedException(e, Errors.InternalServerError);
			}
		}

		private object FetchByName_(object[] args)
		{
			try
			{
				object resultCursorId;
				bool hasMoreRows;
				// name is read with as, so null reaches the data source; the bools and ulongs must
				// be boxed as exactly those types.
				DataTable retValue = dataSource_.FetchByName((DirectoryObjectType)args[0],
										args[1] as string,
										(bool)args[2],
										(bool)args[3],
										args[4] as Query,
										(ulong)args[5],
										(ulong)args[6],
										(Dictionary<DataSource.Types, ulong?>)args[7],
										args[8],
										out resultCursorId,
										out hasMoreRows);

				RemotingUtils.FixDateTimeValues(retValue);
				return new FetchResult(resultCursorId, hasMoreRows, retValue);
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch(Exception e)
			{
				throw new SOperationAbortedException(e, Errors.InternalServerError);
			}
		}

		private object Fetch_(object[] args)
		{
			try
			{
				object resultCursorId;
				bool hasMoreRows;
				// The text filters and the four id lists use as, so any of them may be null,
				// matching the optional users, hosts and OUs in the doc comment.
				DataTable retValue = dataSource_.Fetch(args[0] as string,
										args[1] as string,
										(bool)args[2],
										(bool)args[3],
										args[4] as List<uint>,
										args[5] as List<uint>,
										args[6] as List<uint>,
										args[7] as List<uint>,
										args[8] as Query,
										(ulong)args[9],
										(ulong)args[10],
										(Dictionary<DataSource.Types, ulong?>)args[11],
										args[12],
										out resultCursorId,
										out hasMoreRows);

				RemotingUtils.FixDateTimeValues(retValue);
				return new FetchResult(resultCursorId, hasMoreRows, retValue);
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch(Exception e)
			{
				throw new SOperationAbortedException(e, Errors.InternalServerError);
			}
		}
		#endregion
	}
}
