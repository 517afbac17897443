/*
 * Wraps an IEventReader in a remotable proxy (a CAOBase kept alive by a sponsor) and checks the
 * caller's rights on "logs" through LoginUtils.ValidateAccessRights before forwarding each call.
 * Rights are checked against the Principal property as it is at call time: View for reads, Add for
 * saving, creating and deleting queries, and ViewFileShadowing for shadowed files. When the
 * principal has a non-empty AllowedContainers list, the fetch methods narrow or check the
 * organizational units before the reader sees them. Reads and fetches put the observed server
 * address into the call context first. Query lists are filtered by licensed features, and reading
 * the last chunk of a shadowed file submits a console event.
 */
namespace Caltavex
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Resources;

	using Caltavex;
	using Caltavex.Utils.Remoting;
	using Caltavex.Common.Events;
	using Caltavex.Common.Login;
	using Caltavex.Utils.Trace;
	using System.Collections.Generic;
	using static Caltavex.Common.Domain.DirectoryObject;
	using Caltavex.Common;
	using Caltavex.Common.Queries;
	using System.Dynamic;
	using Caltavex.Utils.Collections;
	using System.Linq;
	using Caltavex.Utils.Exceptions;
	using Caltavex.Utils.Async;
	using Caltavex.Utils;
	using System.Runtime.Remoting.Messaging;
	using Caltavex.Common.InspectorEntities;
	using Caltavex.Utils.Resources;


	public class EventReaderProxy : CAOBase, IEventReader
	{
        private readonly ResourceManager resourceManager_;
        private readonly Tracer tracer_;
		private readonly IEventReader eventReader_;
        private readonly string observedServerAddress_;
        private readonly ILocalServiceUtilizer localServiceUtilizer_;
        private readonly DataSourceConfig dataSourceConfig_;

        /// <summary>
        /// Public and settable, and every method reads it when it runs, so replacing it changes the
        /// rights and containers used by later calls. A null or empty AllowedContainers means the
        /// principal is not limited to any containers.
        /// </summary>
        public PrivilegedPrincipal Principal { get; set; }

		/// <summary>
		/// Four arguments are checked for null. keepAliveSponsor is not checked here and is passed
		/// straight to the base class.
		/// </summary>
		public EventReaderProxy(string observedServerAddress, IEventReader eventReader, PrivilegedPrincipal principal, KeepAliveSponsor keepAliveSponsor, ILocalServiceUtilizer localServiceUtilizer) : base(keepAliveSponsor)
        {
            if (observedServerAddress == null)
            {
                throw new ArgumentNullException("observedServerAddress");
            }
			if (eventReader == null)
			{
				throw new ArgumentNullException("eventReader");
			}

			if (principal == null)
			{
				throw new ArgumentNullException("principal");
			}

            if (localServiceUtilizer == null)
            {
                throw new ArgumentNullException("localServiceUtilizer");
            }

            tracer_ = TracerFactory.GetTracer(typeof(EventReaderProxy));
            observedServerAddress_ = observedServerAddress;
			eventReader_ = eventReader;
			Principal = principal;
            localServiceUtilizer_ = localServiceUtilizer;

            // The resource is opened under the SettingsManager type's name plus ".Strings". It is
            // used only to build the console event text in GetShadowedFile.
            resourceManager_ = LocalizationUtils.OpenResource(typeof(SettingsManager).FullName + ".Strings");

            // Read once here. GetLicensedQueries_ uses it to look up the required feature for each
            // query's data source type.
            this.dataSourceConfig_ = Query.DatasourceConfig;
		}


		// methods	

		public override void Dispose()
		{
			// The proxy owns the wrapped reader, so disposing the proxy disposes the reader before
			// the base class ends its lifetime.
			eventReader_.Dispose();

			tracer_.Info("EventReaderProxy disposed");

			base.Dispose();
		}


        public IAsyncOperation ReadEvent(long id, DataSource.Types type)
        {
            LoginUtils.ValidateAccessRights(tracer_, Principal, "logs", AccessRights.Rights.View);

            // Call context data is per thread, so "observedIp" is set on every call rather than
            // once in the constructor. That way code running under this call finds the address of
            // the server this proxy observes.
            CallContext.SetData("observedIp", observedServerAddress_);
            return eventReader_.ReadEvent(id, type);
        }
 

		public Dictionary<DataSource.Types, ulong?> GetMaxEventIds(Query query)
		{
			LoginUtils.ValidateAccessRights(tracer_, Principal, "logs", AccessRights.Rights.View);

			return eventReader_.GetMaxEventIds(query);
		}


		public Query SaveQuery(Query query,  bool force)
		{
			// Saving needs Add rights, while plain reads need only View.
			LoginUtils.ValidateAccessRights(tracer_, Principal, "logs", AccessRights.Rights.Add);

			return eventReader_.SaveQuery(query, force);
		}


		public Query GetQuery(long queryId, bool getBody)
		{
			LoginUtils.ValidateAccessRights(tracer_, Principal, "logs", AccessRights.Rights.View);

			return eventReader_.GetQuery(queryId, getBody);
		}


        public IAsyncOperation BeginFetchByOU(ObjectType type, List<uint> organizationalUnits, Query filter, ulong offset, ulong count, Dictionary<DataSource.Types, ulong?> maxEventIds, object cursorId)
		{
			LoginUtils.ValidateAccessRights(tracer_, Principal, "logs", AccessRights.Rights.View);

			// Narrowing only applies to a limited principal. For example, with allowed containers
			// {5, 7}, a null or empty unit list becomes {5, 7}, while an explicit list such as {5}
			// is checked against {5, 7} and then passed on unchanged.
			if (Principal.AllowedContainers != null && Principal.AllowedContainers.Count > 0)
			{
				organizationalUnits = CheckCompartmentatalization_(organizationalUnits);
			}

            CallContext.SetData("observedIp", observedServerAddress_);
            return eventReader_.BeginFetchByOU(type, organizationalUnits, filter, offset, count, maxEventIds, cursorId);
		}


        public IAsyncOperation BeginFetchByName(ObjectType type, string name, bool exactMatch, bool enableMultipleValues, Query filter, ulong offset, ulong count, Dictionary<DataSource.Types, ulong?> maxEventIds, object cursorId)
		{

			LoginUtils.ValidateAccessRights(tracer_, Principal, "logs", AccessRights.Rights.View);

			if (Principal.AllowedContainers!=null && Principal.AllowedContainers.Count > 0)
			{
				// The reader's name search takes no units, so for a limited principal it runs as the
				// host or user text search, bounded by the allowed containers.
				List<uint> allowedContainers = CheckCompartmentatalization_(null);
				// The name is used as the host filter when the type has the Computer or Device bit
				// set. It is used as the user filter only when the type includes all of the User
				// bits. For example, a User-only type gives a null host filter and the name as the
				// user filter. The allowed containers go in as both user and host units, and users
				// and hosts stay null. The call goes through this proxy's own BeginFetch, which
				// checks rights again and sets "observedIp".
				return BeginFetch((type & (ObjectType.Computer | ObjectType.Device)) > 0 ? name : null, (type & ObjectType.User) == ObjectType.User ? name : null,
					exactMatch, enableMultipleValues, null, allowedContainers, null, allowedContainers, filter, offset, count, maxEventIds, cursorId);
			}

            CallContext.SetData("observedIp", observedServerAddress_);
            return eventReader_.BeginFetchByName(type, name, exactMatch, enableMultipleValues, filter, offset, count, maxEventIds, cursorId);
		}


        public IAsyncOperation BeginFetch(string hostTextFilter, string userTextFilter, bool textFilterExactMatch, bool textFilterEnableMultipleValues, List<uint> users, List<uint> userOrgUnits,
            List<uint> hosts, List<uint> hostOrgUnits, Query filter, ulong offset, ulong count, Dictionary<DataSource.Types, ulong?> maxEventIds, object cursorId)
		{
			LoginUtils.ValidateAccessRights(tracer_, Principal, "logs", AccessRights.Rights.View);

			// For a limited principal, an empty or null unit list is widened to a new list holding
			// the allowed containers. A non-empty list is handed to
			// CompartmentalizationUtils.ValidateContainers with the allowed set. Host units and
			// user units are handled separately, so one side can be defaulted while the other is
			// checked.
			if (this.Principal.AllowedContainers != null && this.Principal.AllowedContainers.Count > 0)
			{
				if (hostOrgUnits == null || hostOrgUnits.Count == 0)
				{
					hostOrgUnits = new List<uint>(Principal.AllowedContainers);
				}
				else
				{
                    CompartmentalizationUtils.ValidateContainers(this.Principal.AllowedContainers, hostOrgUnits);
				}

                
                if (userOrgUnits == null || userOrgUnits.Count == 0)
                {
                    userOrgUnits = new List<uint>(Principal.AllowedContainers.ToArray());
                }
                else
                {
                    CompartmentalizationUtils.ValidateContainers(Principal.AllowedContainers, userOrgUnits);
                }
			}

            CallContext.SetData("observedIp", observedServerAddress_);
            return eventReader_.BeginFetch(hostTextFilter, userTextFilter, textFilterExactMatch, textFilterEnableMultipleValues, users, userOrgUnits, hosts, hostOrgUnits, filter, offset, count, maxEventIds, cursorId);
		}

		
		public Query CreateQuery(Query query, bool force)
		{
			// Creating a query needs the same Add right as saving one.
			LoginUtils.ValidateAccessRights(tracer_, Principal, "logs", AccessRights.Rights.Add);

			return eventReader_.CreateQuery(query, force);
		}


		public Query[] GetAllQueries(bool getBody)
		{
			LoginUtils.ValidateAccessRights(tracer_, Principal, "logs", AccessRights.Rights.View);

            // The reader's full list is filtered by license before it reaches the caller, so a
            // query whose data source feature is not enabled is left out.
            return GetLicensedQueries_(eventReader_.GetAllQueries(getBody));
		}

        /// <summary>
        /// A query is kept when at least one enabled feature shares a bit with its type's
        /// RequiredFeature. For example, RequiredFeature 0b0110 and an enabled feature 0b0010 give
        /// a non-zero AND, so the query is kept. A RequiredFeature of 0 never matches, and with no
        /// enabled features the result is an empty array.
        /// </summary>
        private Query[] GetLicensedQueries_(System.Collections.Generic.IEnumerable<Query> queries)
        {

            ArrayList licensedQueries = new ArrayList();
                if (queries == null) return null; // the data source's answer when no query is saved

                ICollection<ApplicationFeatures> enabledFeatures = ListUtils.GetEnumList<ApplicationFeatures>(localServiceUtilizer_.LicensingInfo.GetEnabledFeatures());

                foreach (Common.Queries.Query query in queries)
                {
                    foreach (ApplicationFeatures feature in enabledFeatures)
                    {
                        if ((feature & dataSourceConfig_[query.Type].RequiredFeature) != 0)
                        {
                            licensedQueries.Add(query);
                            // Stops after the first matching feature so a query is added at most
                            // once.
                            break;
                        }
                    }
                }
                // Builds a typed Query array in the reader's original order.
                return (Query[])licensedQueries.ToArray(typeof(Query));
        }

        public void DeleteQuery(long queryId)
		{
			// Deleting uses the Add right, the same right as creating and saving.
			LoginUtils.ValidateAccessRights(tracer_, Principal, "logs", AccessRights.Rights.Add);

			eventReader_.DeleteQuery(queryId);
		}


		public void CloseCursor(object cursorId)
		{
			LoginUtils.ValidateAccessRights(tracer_, Principal, "logs", AccessRights.Rights.View);

			eventReader_.CloseCursor(cursorId);
		}


		public byte[] GetShadowedFile(Guid repositoryId, string filePath, string hostName,
			int chunkNumber, out int totalBytes, out bool isEof)
		{
			// Reading a shadowed file needs its own right, separate from View.
			LoginUtils.ValidateAccessRights(tracer_, Principal, "logs", AccessRights.Rights.ViewFileShadowing);

			byte[] fileData = eventReader_.GetShadowedFile(repositoryId, filePath, hostName,
				chunkNumber, out totalBytes, out isEof);

			// submit a console event on the last chunk of data
			if (isEof)
			{
                // The text comes from the "ConsoleFileShadowEvent_Text" resource, filled with the
                // repository id and the file path. The event is recorded under the principal's
                // identity name and the given host. Because isEof comes from the reader, a client
                // that stops before the last chunk causes no event, and an exception from the
                // reader skips it too.
                string eventText = LocalizationUtils.GetString(resourceManager_, "ConsoleFileShadowEvent_Text", repositoryId.ToString(), filePath);

                localServiceUtilizer_.SubmitConsoleEvent(Event.Scopes.ConsoleAgentManagement, Event.Ids.ConsoleFileShadowed, Principal.Identity.Name, hostName, eventText);
			}

			return fileData;
		}


		public byte[] GetShadowedFileByUid(string shadowUid, int chunkNumber,
			out int totalBytes, out Guid repositoryId, out string filePath,
			out EncryptionData encryptionData, out bool isEof)
		{
			LoginUtils.ValidateAccessRights(tracer_, Principal, "logs", AccessRights.Rights.ViewFileShadowing);

			// Checks the same right as GetShadowedFile, but this path submits no console event.
			return eventReader_.GetShadowedFileByUid(shadowUid, chunkNumber,
				out totalBytes, out repositoryId, out filePath, out encryptionData, out isEof);
		}

		/// <summary>
		/// Only called when the principal has a non-empty AllowedContainers list. An empty or null
		/// input is replaced by the principal's AllowedContainers list itself, not a copy.
		/// BeginFetch, by contrast, builds a new list. A non-empty input is returned as given after
		/// ValidateContainers has seen it.
		/// </summary>
		private List<uint> CheckCompartmentatalization_( List<uint> organizationalUnits)
		{
			if (organizationalUnits == null || organizationalUnits.Count == 0)
			{
				organizationalUnits = Principal.AllowedContainers;
			}
			else
			{
                CompartmentalizationUtils.ValidateContainers(Principal.AllowedContainers, organizationalUnits);
			}
            return organizationalUnits;
		}


	}
}
