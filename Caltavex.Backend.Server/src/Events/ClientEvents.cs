/*
 * Turns client-submitted header data and event payloads into server-side forms, and provides two
 * list processors that consume parsed events. EventUtils builds a ClientEventSource from a header
 * dictionary, recognises the version 2 events layout and rewrites it, and fills an incident-data
 * template. EventWriter drops alerts that arrive with raw-event submissions and certain keep-alive
 * and pause/resume ids, then passes the remaining events to a data source in one call.
 * FileShadowWriter handles file shadow events. It finds each file's bytes in the raw encoding,
 * stores them through a repository manager and records the shadow in the database under a new uid.
 * Both processors read their collaborators in Init, which must run before Process.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;

using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Trace;
using Caltavex.Utils.DB;
using Caltavex.Utils.Xml;
using static Caltavex.Utils.TextUtils;

using F = Caltavex.Common.Events.Event;
using CaltavexCommon = Caltavex.Common;
using CaltavexCommonDomain = Caltavex.Common.Domain;
using CaltavexCommonEvents = Caltavex.Common.Events;
using ManagementServerEvents = Caltavex.Backend.Server.Events;
using CaltavexUtils = Caltavex.Utils;
using CaltavexUtilsExceptions = Caltavex.Utils.Exceptions;
using CaltavexCommonInspectorEntities = Caltavex.Common.InspectorEntities;
using CaltavexUtilsCollections = Caltavex.Utils.Collections;
using CaltavexUtilsXml = Caltavex.Utils.Xml;
using CaltavexUtilsCompression = Caltavex.Utils.CompressionUtils;

namespace Caltavex.Backend.Server.Events
{
	#region utility funcs

	#region version 2

	public static partial class EventUtils
	{

		/// <summary>
		/// Cast the given data to a ClientEventSource.
		/// The given header will be handeled as a legacy one.
		/// </summary>
		/// <param name="header">Actual client header.</param>
		/// <param name="nameTransformer">Used for extracting client's real name.</param>
		/// <returns>Will return an upgraded ClientEventSource. May throw an exception on missing data fields.</returns>
		public static CaltavexCommon.Events.ClientEventSource CreateClientEventSource(IDictionary<string, object> header, RegexSearchReplace nameTransformer)
		{
			// These values, the client id and the agent type are read with the indexer and a
			// direct cast, so a value that is not a string throws InvalidCastException.
			string clientHost = (string)header[F.Attributes.HeaderClientHost];
			string clientVersion = (string)header[F.Attributes.HeaderClientVersion];
			string clientBuild = (string)header[F.Attributes.HeaderClientBuildNumber];

			// A client reporting "1.1" is recorded as "3.3". Any other version string passes
			// through unchanged.
			if (clientVersion == "1.1") // Hack
			{
				clientVersion = "3.3";
			}

			// Name transform
			string clientId = (string)header[F.Attributes.HeaderClientId];
			// Without a transformer, the client id from the header is used as is.
			if (nameTransformer != null)
				clientId = nameTransformer.Replace(clientId);

			// Upgrade legacy agent types
			if ((string)header[F.Attributes.HeaderAgentType] == LEGACY_AGENT_TYPE)
				header[F.Attributes.HeaderAgentType] = ((int)CaltavexCommonDomain.AgentTypes.Inspector).ToString();
			// The legacy upgrade above writes back into the caller's header dictionary, so the
			// caller also sees the Inspector value afterwards. Enum.Parse accepts a numeric string
			// even if no member has that value, but throws ArgumentException for a name that
			// matches no member.
			CaltavexCommonDomain.AgentTypes agentType =
				(CaltavexCommonDomain.AgentTypes)Enum.Parse(typeof(CaltavexCommonDomain.AgentTypes),
				(string)header[F.Attributes.HeaderAgentType]);

			// OS info
			CaltavexCommon.Events.ClientEventSource.OSInfo osInfo;
			if (!header.ContainsKey(F.Attributes.HeaderOSName))
			{
				// This will actually happen when the events
				// were sent by the upgrade client, which doesn't
				// contain this information.
				osInfo = CaltavexCommon.Events.ClientEventSource.OSInfo.Unknown;
			}
			else
			{
				// Only the OS name key is checked, so a header with a name but no service pack key
				// throws from the indexer.
				osInfo = new CaltavexCommon.Events.ClientEventSource.OSInfo(
					(string)header[F.Attributes.HeaderOSName],
					(string)header[F.Attributes.HeaderOSServicePack]);
			}

			// Hardware type
			CaltavexCommon.Domain.HardwareTypes hwType = CaltavexCommon.Domain.HardwareTypes.Unknown;
			// Hardware type is optional and stays Unknown when absent. When present, it is parsed
			// with the same Enum.Parse rules as the agent type.
			if (header.ContainsKey(F.Attributes.HeaderHardwareType))
			{
				hwType = (CaltavexCommon.Domain.HardwareTypes)Enum.Parse(
					typeof(CaltavexCommon.Domain.HardwareTypes),
					(string)header[F.Attributes.HeaderHardwareType]);
			}

			return new CaltavexCommon.Events.ClientEventSource(clientId, clientHost, clientVersion,
				clientBuild, agentType, osInfo, false,
				hwType);
		}

		/// <summary>
		/// Detects the version 2 layout by its leading header entry: a 4-byte size field equal to
		/// 4, followed by a type byte of 2. BitConverter uses host byte order, so on a
		/// little-endian host the data must begin 04 00 00 00 02.
		/// </summary>
		public static bool IsVersion2ClientEventsData(byte[] eventsData)
		{
			try
			{
				// Data that is null or shorter than five bytes makes BitConverter or the index
				// throw, and the catch turns that into false. For example, a 4-byte array passes
				// ToInt32 but fails at eventsData[4].
				return (BitConverter.ToInt32(eventsData, 0) == 4 && eventsData[4] == 2);
			}
			catch 
			{
				return false;
			}
		}

		// Writes each entry as type followed by size and drops the second headers
		public static byte[] ReformatVersion2ClientEventsData(byte[] ver2data)
		{
			// i walks the input entries, each laid out as a 4-byte size, a 1-byte type, then size
			// bytes of contents.
			int i = 0;
            // The capacity is only a starting size; MemoryStream grows if the output needs more
            // room.
            MemoryStream result = new MemoryStream(ver2data.Length + 4);
            // The output starts with the integer 2 in 4 bytes, before any reformatted entry.
            result.Write(BitConverter.GetBytes(2), 0, 4);
			// There are no bounds checks, so a truncated last entry throws from ToInt32, the index
			// or Write instead of ending the loop.
			while (i < ver2data.Length)
			{
				// Every type-2 entry is treated as a header and dropped, wherever it appears,
				// including the first one that IsVersion2ClientEventsData tested.
				if (ver2data[i + 4] == 2) // second header
				{
					// The header's 4-byte contents must hold the value 2. The skip of 9 bytes
					// assumes a size field of 4 without reading it.
					if (BitConverter.ToInt32(ver2data, i + 5) != 2) // unexpected header contents length
					{
						throw new NotImplementedException("can only upgrade version 2 client events data");
					}
					// skip second header
					i += 9; // entry type (1) + entry size (4) + contents length (4)
				}
				else
				{
					// any other entry; write its type before its size
					result.Write(ver2data, i + 4, 1); // entry type
					// Each output entry is reordered as type, size, contents. For example, input
					// 03 00 00 00 05 61 62 63 becomes 05 03 00 00 00 61 62 63.
					result.Write(ver2data, i, 4); // entry size
					int length = BitConverter.ToInt32(ver2data, i);
					result.Write(ver2data, i + 5, length);
					// In the example, length 3 moves i forward by 8 bytes, onto the next entry's
					// size field.
					i += 4 + 1 + length; // entry size + entry type = entry length
				}
			}

			return result.ToArray();
		}

		/// <returns>The incident data needed for the data control events.</returns>
		public static string GetIncidentData(
			F.Types type,
			string name,
			string uid)
		{
			// The name is XML-escaped before insertion, and the type is formatted by its enum
			// name. The template is already entity-escaped, so the result is escaped XML text
			// rather than markup.
			return string.Format(IncidentDataString,
				type,
				XmlUtils.XmlEscape(name),
				uid);
		}

		#region private stuff

		#region constants

		/// <summary>
		/// {0} fills the modifier attribute, {1} appears twice as a DataLocation value, and {2}
		/// appears twice as shadowUid, once in each of the two dataItem elements.
		/// </summary>
		private const string IncidentDataString = "&lt;dataIncident version=&quot;1&quot;&gt;&lt;securityDecision action=&quot;Allow&quot; description=&quot;&quot; modifier=&quot;{0}&quot; level=&quot;Shadow&quot;&gt;&lt;effectiveRules /&gt;&lt;/securityDecision&gt;&lt;incidentClassification&gt;&lt;tags /&gt;&lt;securityRules /&gt;&lt;/incidentClassification&gt;&lt;dataItem iid=&quot;0&quot; piid=&quot;-1&quot;&gt;&lt;signature&gt;&lt;/signature&gt;&lt;context&gt;&lt;item name=&quot;DataLocation&quot;&gt;&lt;v&gt;{1}&lt;/v&gt;&lt;/item&gt;&lt;/context&gt;&lt;shadowInfo&gt;&lt;shadowUid&gt;{2}&lt;/shadowUid&gt;&lt;/shadowInfo&gt;&lt;/dataItem&gt;&lt;dataItem iid=&quot;1&quot; piid=&quot;0&quot;&gt;&lt;signature&gt;&lt;/signature&gt;&lt;context&gt;&lt;item name=&quot;DataLocation&quot;&gt;&lt;v&gt;{1}&lt;/v&gt;&lt;/item&gt;&lt;/context&gt;&lt;shadowInfo&gt;&lt;shadowUid&gt;{2}&lt;/shadowUid&gt;&lt;/shadowInfo&gt;&lt;/dataItem&gt;&lt;/dataIncident&gt;";

		/*
		 * A specific code that appears in the client events data
		 * blocks that have come from the Caltavex Inspector Client 1.1.x version.
		 */
		private static readonly string LEGACY_AGENT_TYPE =
			((int)CaltavexCommonDomain.AgentTypes.StorageEncryption).ToString();

		#endregion constants

		#endregion private stuff
	}

	#endregion version 2

	#endregion

	#region handlers

	/// <summary>
	/// Returns true from Process whenever WriteEvents does not throw. Exceptions from the data
	/// source propagate to the caller.
	/// </summary>
	public class EventWriter :
		CaltavexUtilsCollections.IListProcessor
	{
		/// <summary>
		/// Values in the init XML are looked up in two steps: the attribute named here holds a key,
		/// and that key selects the object in the config dictionary.
		/// </summary>
		public static class InitAttributes
		{
			public const string TracerKey = "tracerKey";
			public const string DataSourceKey = "datasourceKey";
		}

		private Tracer tracer_;
		private IEventWriterDataSource dataSource_;

		#region IListProcessor Members

		/// <summary>
		/// info must be an EventProcessingContext and every element must be an Event, or the casts
		/// throw InvalidCastException.
		/// </summary>
		public bool Process(System.Collections.IList elements, object info)
		{
			EventProcessingContext context = (EventProcessingContext)info;

			System.Collections.ArrayList filtered = new System.Collections.ArrayList(elements.Count);
			foreach (CaltavexCommon.Events.Event e in elements)
			{
				// Don't record alert events submitted together with raw events
				if ((e.Type == CaltavexCommon.Events.Event.Types.Alert) &&
					(context.Type == CaltavexCommon.Events.Event.Types.RawEvent))
					continue;

				// Don't record connection alive events
				if ((e.Id == CaltavexCommon.Events.Event.Ids.ClientConnectionAlive) ||
					(e.Id == CaltavexCommon.Events.Event.Ids.PauseShadowRejectProcessContinue) ||
					(e.Id == CaltavexCommon.Events.Event.Ids.PauseShadowRejectAllResume)
					)
				{
					// Only the id-based skips are traced; alerts dropped by the check above are
					// skipped silently.
					tracer_.Debug("Ignoring event {0}", e.Id);
					continue;
				}

				filtered.Add(e);
			}

			// Called even when every event was filtered out, in which case the list is empty.
			dataSource_.WriteEvents(context.Source, filtered);

			return true;
		}
        public void Init(System.Xml.XmlElement initElement, System.Collections.Generic.IDictionary<string, object> config)
		{
			string tracerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.TracerKey, true);
			string dataSourceKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.DataSourceKey, true);

			// A config value of the wrong type throws InvalidCastException here. A null value
			// passes the cast and is caught by the checks below.
			tracer_ = (Tracer)config[tracerKey];
			dataSource_ = (IEventWriterDataSource)config[dataSourceKey];

			if (tracer_ == null)
				throw new ArgumentException(string.Format("config[{0}] = null", tracerKey));

			if (dataSource_ == null)
				throw new ArgumentException(string.Format("config[{0}] = null", dataSourceKey));
		}

		#endregion
	}

    /// <summary>
    /// Stores file shadow contents and their database records. Process returns false only when no
    /// DB manager can be acquired; other failures are logged and rethrown.
    /// </summary>
    public class FileShadowWriter : CaltavexUtilsCollections.IListProcessor
    {
        public abstract class InitAttributes
        {
            public const string TracerKey = "tracerKey";
            public const string FileRepositoryManagerKey = "fileRepositoryManagerKey";
            public const string SubmitServerEventDelegateKey = "submitServerEventDelegateKey";
            public const string DBManagerFactoryKey = "dbManagerKey";
            public const string RSACryptorKey = "rsaCryptorKey";
        }

        /// <summary>
        /// rsaCryptor_ both wraps the client's file key in SetEncryptionData_ and is handed to
        /// DecryptKey, so a single key pair from config serves both steps.
        /// </summary>
        Tracer tracer_;
        FileShadowingRepositoryManager repositoryManager_;
        CaltavexCommon.Events.SubmitServerEventDelegate submitServerEventDelegate_;
        IDBManagerFactory dbManagerFactory_;
        RSACryptoServiceProvider rsaCryptor_;

        #region IListProcessor Members

        public bool Process(System.Collections.IList elements, object info)
        {
            EventProcessingContext context = (EventProcessingContext)info;

            foreach (F fileEvent in elements)
            {
				// Don't record alert events submitted together with raw events
				if ((fileEvent.Type == CaltavexCommon.Events.Event.Types.Alert) &&
					(context.Type == CaltavexCommon.Events.Event.Types.RawEvent))
					continue;

                // Only events in the file-protection shadow scope are handled; all others are left
                // untouched.
                if (fileEvent.Scope != F.Scopes.FileProtectionLayerFileShadow)
                    continue;

                try
                {
                    int contentsStart;
                    int contentsLength;
                    ClientEventsParser.EntryTypes entryType;
                    try
                    {
                        // Parses the entry starting just past this event's own encoding (its
                        // offset plus its length). The outputs give where the file contents start
                        // in RawEventsEncoding and how long they are.
                        ClientEventsParser.ParseEntry(0, context.RawEventsEncoding, Convert.ToInt32(fileEvent.EventEncodingOffset + fileEvent.EventEncodingLength), out entryType, out contentsStart, out contentsLength);
                    }
                    catch (Exception ex)
                    {
                        tracer_.Warning(ex, "Failed to extract file content");
                        // A parse failure skips only this event; the loop continues with the next
                        // one.
                        continue;
                    }
                    bool inplaceEncryption = false;
                    CaltavexCommonInspectorEntities.EncryptionData encryptionData = SetEncryptionData_(fileEvent, contentsStart, contentsLength);
                    
                    byte[] backupKey = null;
                    // A CryptoAlgorithm of -1 is how SetEncryptionData_ marks an unencrypted file.
                    // In that case backupKey stays null, as the key already was.
                    if (encryptionData.CryptoAlgorithm != -1)
                    {
                        // The wrapped key is copied before DecryptKey changes encryptionData by
                        // reference. After Write, the copy is put back so the database update
                        // receives the wrapped form.
                        backupKey = new byte[encryptionData.Key.Length];
                        Array.Copy(encryptionData.Key, backupKey, encryptionData.Key.Length);
                        CaltavexCommon.InspectorEntities.CommonCryptoUtils.DecryptKey(ref encryptionData, rsaCryptor_);
                    }
                    CaltavexCommon.Events.FileShadowInfo fileShadowInfo = 
                        repositoryManager_.Write(fileEvent[F.Attributes.FileName], fileEvent.GetDateTimeValue(F.Attributes.ProcessingTime), context.RawEventsEncoding, ref encryptionData, out inplaceEncryption);
                    encryptionData.Key = backupKey;
                    //Insert into database: storageLocation,size, shadowUid
                    DBManager manager;
                    try
                    {
                        // A manager is acquired per event and returned in the finally block below,
                        // even when the update or the delegate throws.
                        manager = dbManagerFactory_.AcquireConnectedDBManager();
                    }
                    catch (Exception e)
                    {
                        tracer_.Error(e, "Failed to aquire db manager while processing protector shadow");
                        // Returning false abandons the rest of the batch, although this event's
                        // contents have already been written to the repository.
                        return false;
                    }
                    try
                    {
                        string shadowUid = ManagementServerEvents.Shadows.ShadowDataDbHandler.GetNewGuid(manager);
                        string fileName;
                        // The event's own file name is preferred; the name in the repository's
                        // shadow info is the fallback.
                        if (fileEvent.Contains(F.Attributes.FileName))
                        {
                            fileName = XmlUtils.XmlEscape(fileEvent[F.Attributes.FileName]);
                        }
                        else
                        {
                            fileName = XmlUtils.XmlEscape(fileShadowInfo.Name);
                        }
                        fileEvent[F.Attributes.DataControlIncidentData] = EventUtils.GetIncidentData(fileEvent.Type, XmlUtils.XmlEscape(fileName), shadowUid);
                        // Database errors are logged inside UpdateDataInDb_ and not rethrown, so a
                        // failed update does not stop the loop.
                        UpdateDataInDb_(shadowUid, fileShadowInfo, encryptionData, ManagementServerEvents.Shadows.ShadowArrivalStatus.ShadowArrived, manager);
                        if (inplaceEncryption)
                        {
                            // The delegate is optional, since Init does not require it.
                            if (submitServerEventDelegate_ != null)
                            {
                                submitServerEventDelegate_(F.Scopes.BackendStorageEncryption, F.Ids.InPlaceEncryptionDecryptionSessionKeyExchanged, string.Empty);
                            }
                        }
                    }
                    finally
                    {
                        dbManagerFactory_.ReleaseDBManager(manager);
                    }
                }
                catch (Exception ex)
                {
                    tracer_.Warning(ex, "Failed processing file shadow event");
                    // Rethrowing ends the batch, so later events in the list are not processed.
                    throw;
                }
            }
            return true;
        }
        /// <summary>
        /// Only the tracer and repository manager are checked for null. The null checks run after
        /// the RSA key is loaded, so a bad key fails first.
        /// </summary>
        public void Init(System.Xml.XmlElement initElement, System.Collections.Generic.IDictionary<string, object> config)
        {
            string tracerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.TracerKey, true);
            string repositoryManagerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.FileRepositoryManagerKey, true);
            string submitServerEventDelegateKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.SubmitServerEventDelegateKey, true);
            string dbManagerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.DBManagerFactoryKey, true);
            string rsaCryptorKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.RSACryptorKey, true);
            tracer_ = (Tracer)config[tracerKey];
            repositoryManager_ = (FileShadowingRepositoryManager)config[repositoryManagerKey];
            submitServerEventDelegate_ = (CaltavexCommon.Events.SubmitServerEventDelegate)config[submitServerEventDelegateKey];
            dbManagerFactory_ = (IDBManagerFactory)config[dbManagerKey];
            
            rsaCryptor_= new RSACryptoServiceProvider();	// thread safe
            // The config value must be an RSA key in XML form. FromXmlString throws
            // CryptographicException if the text is not a valid key.
            rsaCryptor_.FromXmlString((string)config[rsaCryptorKey]);

            if (tracer_ == null)
                throw new ArgumentException(string.Format("config[{0}] = null", tracerKey));
            if (repositoryManager_ == null)
                throw new ArgumentException(string.Format("config[{0}] = null", repositoryManagerKey));
        }

        #endregion

        /// <summary>
        /// Encryption is chosen only when the flags contain the FileEncrypted bit and a key
        /// attribute exists. GZip is chosen whenever the FileCompressed bit is set. Both bits set
        /// gives algorithm 1 with GZip.
        /// </summary>
        private CaltavexCommonInspectorEntities.EncryptionData SetEncryptionData_(F ev, int offset, int length)
        {
            CaltavexCommonInspectorEntities.EncryptionData encryptionData = new CaltavexCommonInspectorEntities.EncryptionData();
            //crypto algorithm and key
            if (ev.Contains(F.Attributes.FileShadowingFlags) &&
                ((ev.GetLongValue(F.Attributes.FileShadowingFlags) & (long)F.FileShadowingFlags.FileEncrypted) == (long)F.FileShadowingFlags.FileEncrypted) &&
                ev.Contains(F.Attributes.FileShadowingEncryptionKey))
            {
                encryptionData.CryptoAlgorithm = 1;
                // The base64 key is wrapped with RSA using PKCS#1 v1.5 padding (false), so only
                // the wrapped form is held. Bad base64 throws FormatException, which Process logs
                // and rethrows.
                encryptionData.Key = rsaCryptor_.Encrypt(Convert.FromBase64String(ev[F.Attributes.FileShadowingEncryptionKey]), false);
                // The IV attribute is read without a Contains check, so an encrypted event must
                // also carry it.
                encryptionData.IV = Convert.FromBase64String(ev[F.Attributes.FileShadowingInitializationVector]);
            }
            else
            {
                encryptionData.CryptoAlgorithm = -1;
                encryptionData.Key = null;
                encryptionData.IV = null;
            }
            //compression algorithm
            if (ev.Contains(F.Attributes.FileShadowingFlags) &&
                ((ev.GetLongValue(F.Attributes.FileShadowingFlags) & (long)F.FileShadowingFlags.FileCompressed) == (long)F.FileShadowingFlags.FileCompressed))
            {
                encryptionData.CompressionAlgorithm = CaltavexUtilsCompression.CompressionType.GZip;
            }
            else
            {
                encryptionData.CompressionAlgorithm = CaltavexUtilsCompression.CompressionType.None;
            }
            //set data start + end
            encryptionData.DataStart = offset;
            encryptionData.DataSize = length;
            encryptionData.Version = 0;
            return encryptionData;
        }

        /// <summary>
        /// Failures are logged with the shadow uid and swallowed, so the caller cannot tell whether
        /// the record was written.
        /// </summary>
        private void UpdateDataInDb_(
            string shadowUid, 
            CaltavexCommon.Events.FileShadowInfo info,
            CaltavexCommonInspectorEntities.EncryptionData encryptionData,
            ManagementServerEvents.Shadows.ShadowArrivalStatus status,
            CaltavexUtils.DB.DBManager manager)
        {
            try
            {
                ManagementServerEvents.Shadows.ShadowDataDbHandler.UpdateShadowArrived(shadowUid, info.Path, info.RepositoryId.ToString(), encryptionData, status, manager);
            }
            catch (Exception ex2)
            {
                tracer_.Error(ex2, "Failed to update the information in the database for shadow id {0}", shadowUid);
            }
        }
    }

	#endregion handlers
}
