/*
 * Enriches and normalizes batches of submitted events: each event gets a batch processing
 * timestamp, then either a short server-side stamp or a longer client-side pass. The client pass
 * fills in submitter details and validates time attributes. It translates the user name through a
 * cache, a regex translator and optionally the directory via ActiveDs, then reformats policy
 * names. Device, file, media, Wi-Fi and storage events are mapped to numeric policy codes and
 * given localized Details text, while other event kinds get handling by Id. Init must run before
 * Process, since it supplies the tracer, translator, domain manager data source and the localized
 * formats that Localize reloads on configuration changes. A failure inside one event is logged and
 * the loop moves on to the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Xml;

using ActiveDs;

using Caltavex.Common.Device;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Utils;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Common.Policy;
using Caltavex.Backend.Server.Domain;


namespace Caltavex.Backend.Server.Events
{

	//****************************************************

	public class EventDataProcessor: IListProcessor, ILocalized
	{

        /// <summary>
        /// Upper bound passed to TextUtils.TrimText in GetPolicyData_ for the joined policy-name
        /// list.
        /// </summary>
        const int MAX_POLICY_NAME_LENGTH = 255;
        /// <summary>
        /// Separator used when policy names are joined and between the disk-size and drive-letter
        /// parts of Details.
        /// </summary>
        const string POLICY_DELIMITER = ", ";

        /// <summary>
        /// Supplies the user-name translation cache; Init assigns it with an as-cast, so it is null
        /// when the configured object is of another type.
        /// </summary>
        IDomainManagerDataSource domainManagerDS_;

		/// <summary>
		/// Set in Init, which throws if the configured entry is null; every processing path logs
		/// through it.
		/// </summary>
		Tracer tracer_;
		/// <summary>
		/// Regex translation table tried in TranslateUserName_ when the cache has no match.
		/// </summary>
		TextUtils.RegexSearchReplace translator_;
		/// <summary>
		/// When true, TranslateUserNameFromEnv_ skips the directory lookup; it stays false unless
		/// the config holds the key.
		/// </summary>
		bool skipProvider_;

		/// <summary>
		/// Localized format strings, refilled together by Localize and used as string.Format
		/// patterns for the Details attribute.
		/// </summary>
		string clientFailedToSendEventsDetailsFormat_;
		string clientSuspendedDetailsFormat_;
		string wifiDetailsFormat_;
		string diskSizeFormat_;		
		string driveLetterFormat_;
		string remoteFileLoggingDetailsFormat_;
		string clientLimitExceededDetailsFormat_;
		string clientCertificateStoreTamperedAdded_;
		string clientCertificateStoreTampered_;
		/// <summary>
		/// Unlike the neighbouring formats, this one is EventLocalizer's text for the FailedToScan
		/// result rather than a resource string.
		/// </summary>
		string avFailedLogScanResultDetailsFormat_;
		string discoveryDetailsFormat_;
        string policyNameFormat_;

		/// <summary>
		/// Holds the delegate registered in Init so that Localize runs again when the localization
		/// configuration changes.
		/// </summary>
		LocalizationUtils.DefaultConfigurationChangeHandler localizationConfigChangeHandler_;
		/// <summary>
		/// Recreated by each Localize call with the current culture; turns enum values and storage
		/// sizes into display text.
		/// </summary>
		EventLocalizer eventLocalizer_;

		//****************************************************

		public bool Process(IList elements, object info)
		{
			// The cast throws for any other info type; it happens before the loop, so none of the
			// catches below handle it.
			EventProcessingContext context = (EventProcessingContext)info;

			// One UTC timestamp for the whole batch, so every event in it gets the same
			// ProcessingTime.
			DateTime processingTime = DateTime.Now.ToUniversalTime();

			// Starts at -1 and is incremented first, so traces report zero-based positions.
			int elementIndex = -1;
			foreach (Event ev in elements)
			{
				++elementIndex;
				try
				{
					// Type values outside the enum are coerced to Client rather than rejected.
					if (!Enum.IsDefined(typeof(Event.Types), ev.Type))
						ev.Type = Event.Types.Client;
					// Stateful events in a Client-type context are skipped entirely and get no
					// processing stamps.
					if (ev.Type == Event.Types.Stateful && context.Type == Event.Types.Client)
						continue;

					CommonEventProcessing_(ev, processingTime);

                    // The source decides the path: client sources get the full enrichment,
                    // anything else is treated as a server source.
                    ClientEventSource clientEventSource = context.Source as ClientEventSource;
                    if (clientEventSource != null)
                    {
                        // The inner try gives a message naming the client and host; the event
                        // keeps whatever attributes were written before the failure.
                        try
                        {
                            tracer_.Debug("Processing raw event ({0} of {1}) submitted from host {2}: {3}",
                                 elementIndex, elements.Count, clientEventSource.HostName, ev.ToString());
                            
                            ClientEventProcessing_(ev, clientEventSource);

                        }
                        catch (Exception ex)
                        {
                            tracer_.Warning(ex, "Failed to process event {0} submitted by client '{1}' from host '{2}'", 
                                elementIndex, clientEventSource.ClientId, clientEventSource.HostName);
                            tracer_.Debug(ev.ToString());
                        }
                    }
                    else
                    {
                        // This cast sits outside the inner try, so a source of a third type is
                        // reported by the outer catch.
                        ServerEventSource serverEventSource = (ServerEventSource)context.Source;
                        try
                        {
                            ServerEventProcessing_(ev, serverEventSource);
                        }
                        catch (Exception ex)
                        {
                            tracer_.Warning(ex, "Failed to process event {0} submitted by server", elementIndex);
                            tracer_.Debug(ev.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    tracer_.Warning(ex, "Failed to process event {0}", elementIndex);
                    tracer_.Debug(ev.ToString());
				}
			}

			// Always true, whether or not individual events failed.
			return true;
		}


		//****************************************************

		private static class InitAttributes
		{
			/// <summary>
			/// Attribute names read from the init XML element; each attribute's value is a key into
			/// the config dictionary passed to Init.
			/// </summary>
			public const string TRACER_KEY = "tracerKey";
			public const string TRANSLATOR_KEY = "translatorKey";
			public const string SKIP_DIR_PROVIDER_KEY = "skipDirProviderKey";
			public const string DOMAIN_MANAGER_DS = "domainManagerDS";
		}

		public void Init(XmlElement initElement, IDictionary<string, Object> config)
		{
			// The tracer is mandatory: a null entry aborts initialization.
			string tracerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.TRACER_KEY, true);
			tracer_ = (Tracer)config[tracerKey];
			if (tracer_ == null)
				throw new ArgumentException(string.Format("config[{0}] = null", tracerKey));

			string translatorKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.TRANSLATOR_KEY, true);
			// Unlike the tracer, a null translator is accepted here; it is first used when a user
			// name misses the cache.
			translator_ = (TextUtils.RegexSearchReplace)config[translatorKey];

			string skipDirProviderKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.SKIP_DIR_PROVIDER_KEY, true);
			// Optional setting: without the key skipProvider_ keeps its default false, and
			// Convert.ToBoolean accepts a bool or strings such as "true".
			if (config.ContainsKey(skipDirProviderKey))
				skipProvider_ = Convert.ToBoolean(config[skipDirProviderKey]);

            string domainManagerDS = XmlUtils.GetAttributeValue(initElement, InitAttributes.DOMAIN_MANAGER_DS, true);
            domainManagerDS_ = config[domainManagerDS] as IDomainManagerDataSource;

            // Strings are loaded once before the handler is registered so Process can use them at
            // once; the handler then calls Localize again on each configuration change.
            Localize();
			localizationConfigChangeHandler_ = new LocalizationUtils.DefaultConfigurationChangeHandler(Localize);
			LocalizationUtils.AddDefaultConfigurationChangeHandler(localizationConfigChangeHandler_);
		}

		/// <summary>
		/// Keys for the resource strings read in Localize; there is no member for the antivirus
		/// format, which comes from EventLocalizer.
		/// </summary>
		private enum Strings
		{
			ClientFailedToSendEventsDetailsFormat,
			ClientSuspendedDetailsFormat,
			WiFiDetailsFormat,
			DiskSizeFormat,
			RemoteFileLoggingDetailsFormat,
			ClientLimitExceededDetailsFormat,
			ClientCertificateStoreTamperedAdded,
			ClientCertificateStoreTampered,
			DiscoveryDetailsFormat,
			DriveLetterFormat,
            PolicyNameFormat,
		}
		public void Localize()
		{
			// The resource set is named after this type's full name plus ".Strings".
			ResourceManager rm = LocalizationUtils.OpenResource(typeof(EventDataProcessor).FullName + ".Strings");

			// A new localizer is built on each call so display text follows the culture in effect
			// at that moment.
			eventLocalizer_ = new EventLocalizer(LocalizationUtils.CultureInfo);

			clientFailedToSendEventsDetailsFormat_ = LocalizationUtils.GetString(rm, Strings.ClientFailedToSendEventsDetailsFormat);
			clientSuspendedDetailsFormat_ = LocalizationUtils.GetString(rm, Strings.ClientSuspendedDetailsFormat);
			wifiDetailsFormat_ = LocalizationUtils.GetString(rm, Strings.WiFiDetailsFormat);
			diskSizeFormat_ = LocalizationUtils.GetString(rm, Strings.DiskSizeFormat);
		    driveLetterFormat_ = LocalizationUtils.GetString(rm, Strings.DriveLetterFormat);
			remoteFileLoggingDetailsFormat_ = LocalizationUtils.GetString(rm, Strings.RemoteFileLoggingDetailsFormat);
			clientLimitExceededDetailsFormat_ = LocalizationUtils.GetString(rm, Strings.ClientLimitExceededDetailsFormat);
			clientCertificateStoreTamperedAdded_ = LocalizationUtils.GetString(rm, Strings.ClientCertificateStoreTamperedAdded);
			clientCertificateStoreTampered_ = LocalizationUtils.GetString(rm, Strings.ClientCertificateStoreTampered);
			avFailedLogScanResultDetailsFormat_ = eventLocalizer_.ToString(Event.AvLogResult.FailedToScan);
			discoveryDetailsFormat_ = LocalizationUtils.GetString(rm, Strings.DiscoveryDetailsFormat);
		    policyNameFormat_ = LocalizationUtils.GetString(rm, Strings.PolicyNameFormat);
        }

		//****************************************************

		private static void CommonEventProcessing_(Event ev, DateTime processingTime)
		{
			// Every event, client or server, is stamped with the batch time and gets an empty
			// ProcessingTextSearch value.
			ev[Event.Attributes.ProcessingTime] = ev.ToValue(processingTime);
			ev[Event.Attributes.ProcessingTextSearch] = string.Empty;
		}

		//-------------------------------

		private static void ServerEventProcessing_(Event ev, ServerEventSource eventSource)
		{
			// Server events only get the console host name; none of the client enrichment runs for
			// them.
			ev[Event.Attributes.ProcessingConsoleHost] = eventSource.HostName;
		}

		//-------------------------------

		private void ClientEventProcessing_(Event ev, ClientEventSource eventSource)
		{
			// Order matters: submitter and time attributes come first, ProcessEffectivePolicies_
			// may overwrite PolicyName before GetPolicyData_ reformats and trims it, and only then
			// do the per-kind handlers run, one of which copies PolicyName into Details.
			GetSubmitterAttributes_(ev, eventSource);

			GetEventTimes_(ev);
			TranslateUserName_(ev);

			tracer_.Debug("Processing {0} client event...", ev.Id);

			// Only a present, non-empty EffectivePolicies value triggers the rebuild of
			// PolicyName.
			if (ev.Contains(Event.Attributes.EffectivePolicies) && !string.IsNullOrEmpty(ev[Event.Attributes.EffectivePolicies]))
			{
				ProcessEffectivePolicies_(ev);
			}

			GetPolicyData_(ev);

			if (IsSecurityActionEvent_(ev))
			{
				TreatSecurityActionEvent_(ev);
			}
			else
			{
				// Events outside the security-action set get zero for BuiltinGroup and Port,
				// whereas security actions have these mapped by PolicyMappings.
				ev[Event.Attributes.BuiltinGroup] = 0u.ToString();
				ev[Event.Attributes.Port] = 0u.ToString();
				TreatSpecificEvents_(ev);
			}
		}

		//-------------------------------

		private void TreatSpecificEvents_(Event ev)
		{
			// Ids with no case keep the Details text sent by the client.
			switch (ev.Id)
			{
				case Event.Ids.ClientFailedToSendEvents:
					TreatClientFailedToSendEvent_(ev);
					break;

				case Event.Ids.ProcessScanningBlocked:
					// Uses the policy name already reformatted and trimmed by GetPolicyData_.
					ev[Event.Attributes.Details] = ev[Event.Attributes.PolicyName];
					break;

				case Event.Ids.ClientSuspended:
					ev[Event.Attributes.Details] = string.Format(clientSuspendedDetailsFormat_, ev[Event.Attributes.SuspensionDuration]);
					break;

				case Event.Ids.ClientLimitExceeded:
				case Event.Ids.SecurityActionLimitExceeded:
					TreatSizeLimitEvents_(ev);
					break;

				case Event.Ids.AdminUserLogon:
					ev[Event.Attributes.Details] = string.Empty;
					break;

				case Event.Ids.TamperingCertificateStore:
					TreatClientCertifiedEvent_(ev);
					break;

				case Event.Ids.TamperingKernelDriverThreadBlocked:
					TreatTamperingEvents_(ev);
					break;
					
				case Event.Ids.DiscoveryRescan:
				case Event.Ids.DiscoveryAbortedOnAdded:
				case Event.Ids.DiscoveryAbortedOnExisting:
					// The raw Details value is saved as the rescan revision before Details is
					// replaced by the formatted text.
					ev[Event.Attributes.ProcessingDiscoveryRescanRevision] = ev[Event.Attributes.Details];
					ev[Event.Attributes.Details] = string.Format(discoveryDetailsFormat_, ev[Event.Attributes.Details]);
					break;
			}
		}

		//-------------------------------

		private void TreatClientFailedToSendEvent_(Event ev)
		{
			// uint.Parse throws when SubmitTypeFailed is missing or not numeric; Process then logs
			// the failure.
			Event.Types failedEventType = (Event.Types)uint.Parse(ev[Event.Attributes.SubmitTypeFailed]);
			// Stateful selects the literal word "alerts" and any other type "log"; these words are
			// not taken from the resources.
			string details = string.Format(clientFailedToSendEventsDetailsFormat_, failedEventType == Event.Types.Stateful ? "alerts" : "log");
			ev[Event.Attributes.Details] = details;
		}

		//-------------------------------

		private void TreatSizeLimitEvents_(Event ev)
		{
			// Counts the events missed between the first missed sequence and the recent one;
			// without wrap-around, recent 10 and first 4 give 6.
			uint recentSequence = uint.Parse(ev[Event.Attributes.Sequence]);
			uint firstMissedSequence = uint.Parse(ev[Event.Attributes.MissedEventsFirstSequence]);
			// When recent is not greater than first the counter is treated as wrapped: if
			// MinSequenceNumber were 1 and MaxSequenceNumber 100, recent 3 and first 98 give 3 - 1
			// + (100 - 98) + 1 = 5; equal values yield the full range, Max - Min + 1.
			uint numOfMissingEvents = recentSequence > firstMissedSequence ?
				recentSequence - firstMissedSequence :
				(uint)(recentSequence - Event.MinSequenceNumber + (Event.MaxSequenceNumber - firstMissedSequence) + 1);
			ev[Event.Attributes.ProcessingMissedEventsCount] = numOfMissingEvents.ToString();

			// The count is read back from the event as a string and combined with the first missed
			// event's GMT time.
			string details = string.Format(clientLimitExceededDetailsFormat_,
				ev[Event.Attributes.ProcessingMissedEventsCount],
				ev[Event.Attributes.MissedEventsFirstGMT]);
			ev[Event.Attributes.Details] = details;
		}

		//-------------------------------

		private void TreatClientCertifiedEvent_(Event ev)
		{
			// An absent flag counts as not added; a present value must be "True" or "False" in any
			// case, or Boolean.Parse throws.
			bool certificateAdded = false;
			if (ev.Contains(Event.Attributes.CertificateStoreTamperingCertificateAdded))
				certificateAdded = Boolean.Parse(ev[Event.Attributes.CertificateStoreTamperingCertificateAdded]);

			if(!certificateAdded)
				ev[Event.Attributes.Details] = clientCertificateStoreTampered_;
			else
				ev[Event.Attributes.Details] = clientCertificateStoreTamperedAdded_;
		}

		//-------------------------------

		private static void TreatTamperingEvents_(Event ev)
		{
			// Enum.Parse accepts the sub-ID by name or number and throws on null or an unknown
			// name; sub-IDs without a case leave ev.Id unchanged.
			Event.SubIds subID = (Event.SubIds)Enum.Parse(typeof(Event.SubIds), ev[Event.Attributes.TamperingCode]);

			switch (subID)
			{
                case Event.SubIds.TamperingKernelDriverLoad:
					ev.Id = Event.Ids.TamperingKernelDriverUnloaded;
                    break;
                case Event.SubIds.TamperingKernelDriverUnload:
					ev.Id = Event.Ids.TamperingKernelDriverLoaded;
                    break;
                case Event.SubIds.TamperingKernelDriverStopService:
					ev.Id = Event.Ids.TamperingKernelDriverServiceStopped;
                    break;
                case Event.SubIds.TamperingKernelDriverFileCorrut:
					ev.Id = Event.Ids.TamperingKernelDriverFileCorrupted;
                    break;
                case Event.SubIds.TamperingKernelDriverFileRemove:
					ev.Id = Event.Ids.TamperingKernelDriverFileRemoved;
                    break;
				case Event.SubIds.TamperingKernelDriverFileAdd:
					ev.Id = Event.Ids.TamperingKernelDriverFilesAdded;
					break;
			}
		}

		//-------------------------------

		private static bool IsSecurityActionEvent_(Event ev)
		{
			// Device attach and detach, file access, remote file logging and media events count as
			// security actions; everything else goes to TreatSpecificEvents_.
			switch (ev.Id)
			{
				case Event.Ids.DeviceAttached:
				case Event.Ids.FileAttach:
				case Event.Ids.FileAttachNotAllowed:
				case Event.Ids.FileAttachScanBlock:
				case Event.Ids.FileDetach:

				case Event.Ids.FileOpen:
				case Event.Ids.FileCreate:
				case Event.Ids.FileWrite:
				case Event.Ids.FileRead:

				case Event.Ids.RemoteFileLogging:				

				case Event.Ids.MediaInserted:
				case Event.Ids.MediaRemoved:

				case Event.Ids.MediaFileOpen:
				case Event.Ids.MediaFileCreate:
				case Event.Ids.MediaFileWrite:
				case Event.Ids.MediaFileRead:
					return true;
				default:
					return false;
			}
		}

		//-------------------------------

		private void TreatSecurityActionEvent_(Event ev)
		{
			// Hardware ID parsing runs first so the scope handlers below can override
			// ProcessingDeviceDistinctId, as the media handlers do.
			SetHardwareID_(ev);

			RawPorts readOnlyRawPort;
			// Port and builtin group names are replaced by their numeric raw codes; the raw port
			// is also kept for the storage handler.
			PolicyMappings.GetPort(ev[Event.Attributes.Port], out readOnlyRawPort);
			ev[Event.Attributes.Port] = ((uint)readOnlyRawPort).ToString();

			RawBuiltinDeviceGroups readOnlyRawBuiltinGroup;
			PolicyMappings.GetBuiltinGroup(ev[Event.Attributes.BuiltinGroup], out readOnlyRawBuiltinGroup);
			ev[Event.Attributes.BuiltinGroup] = ((uint)readOnlyRawBuiltinGroup).ToString();

			// Scopes without a case get only the hardware and code mapping above; a handler that
			// changes ev.Scope does not cause a second dispatch.
			switch (ev.Scope)
			{
				case Event.Scopes.MediaFile:
					TreatMediaFileEvent_(ev);
					break;

				case Event.Scopes.MediaDevice:
					TreatMediaEvent_(ev);
					break;

				case Event.Scopes.File:
				case Event.Scopes.Data:
				case Event.Scopes.LastInLogic:
					TreatDataAndFileEvents_(ev);
					break;

				case Event.Scopes.Storage:
					TreatStorageEvent_(ev, readOnlyRawPort);
					break;

				case Event.Scopes.Wifi:
					TreatWifiEvent_(ev);
					break;

				case Event.Scopes.RemoteFile:
					TreatRemoteFileEvent_(ev);
					break;

			}
		}

	    private void TreatDataAndFileEvents_(Event ev)
	    {
	        // Details is built from disk size and drive letter before any attribute below changes.
	        var eventDuration = GetDiskSizeDetails_(ev);

	        RawBuiltinFileTypeGroups fileTypeGroup;
	        PolicyMappings.GetBuiltinFileTypeGroupName(ev[Event.Attributes.FileTypeName], out fileTypeGroup);
	        // OtherRecognized is stored as no file type rather than as its code.
	        if (fileTypeGroup == RawBuiltinFileTypeGroups.OtherRecognized)
	        {
	            ev[Event.Attributes.FileTypeName] = null;
	        }
	        else
	        {
	            ev[Event.Attributes.FileTypeName] = ((uint) fileTypeGroup).ToString();
	        }

	        // A missing inspection result defaults to "0".
	        if (ev[Event.Attributes.ContentInspectionResult] == null)
	            ev[Event.Attributes.ContentInspectionResult] = 0.ToString();

	        // When the file-access time arrives in both zones, the reported event time moves to
	        // the content-inspection time and the file-access time becomes the event time; each
	        // copy precedes its overwrite, and with only one zone present nothing is swapped.
	        if ((ev[Event.Attributes.FileAccessGMT] != null) &&
	            (ev[Event.Attributes.FileAccessLocal] != null))
	        {
	            ev[Event.Attributes.ContentInspectionTimeGMT] = ev[Event.Attributes.EventTimeGMT];
	            ev[Event.Attributes.EventTimeGMT] = ev[Event.Attributes.FileAccessGMT];

	            ev[Event.Attributes.ContentInspectionTimeLocal] = ev[Event.Attributes.EventTimeLocal];
	            ev[Event.Attributes.EventTimeLocal] = ev[Event.Attributes.FileAccessLocal];
	        }

	        ev[Event.Attributes.Details] = eventDuration;
	    }

	    /// <summary>
	    /// Returns the disk-size part, the drive-letter part, both joined by POLICY_DELIMITER, or
	    /// an empty string when neither attribute is set.
	    /// </summary>
	    private string GetDiskSizeDetails_(Event ev)
	    {
	        StringBuilder string_builder = new StringBuilder();

	        // dependant on the event characteristics adding : disk size
	        if (ev[Event.Attributes.DiskSize] != null)
	        {
	            // DiskSize is read as a long and cast to ulong for FormatStorageSize with the MB
	            // unit.
	            string diskSize =
	                eventLocalizer_.FormatStorageSize((ulong) ev.GetLongValue(Event.Attributes.DiskSize),
	                                                  StorageSizeUnits.MB);

	            string_builder.AppendFormat(diskSizeFormat_, diskSize);
	        }

	        // dependant on the event characteristics adding : drive letter
	        string driveLetter = ev[Event.Attributes.DriveLetter];
	        if (!String.IsNullOrEmpty(driveLetter))
	        {
	            // The delimiter is added only when a disk-size part precedes it.
	            if (string_builder.Length > 0)
	            {
	                string_builder.Append(POLICY_DELIMITER);
	            }
	            string_builder.AppendFormat(driveLetterFormat_, driveLetter);
	        }

	        return string_builder.ToString();
	    }

	    /// <summary>
	    /// Sets Details for storage events from the antivirus scan result or, when there is none,
	    /// from disk size and drive letter.
	    /// </summary>
	    private void TreatStorageEvent_(Event ev, RawPorts readOnlyRawPort)
		{
			// A Disabled port is reported as ReadOnly.
			if (readOnlyRawPort == RawPorts.Disabled)
			{
				ev[Event.Attributes.Port] = ((uint)RawPorts.ReadOnly).ToString();
			}

			string details;
			string antivirusScanResultStr = ev[Event.Attributes.AVScanResult];
			if (antivirusScanResultStr != null)
			{
                // Convert.ToInt32 throws on non-numeric text; numbers outside the enum are still
                // cast and passed on.
                Event.AvLogResult avLogResult = (Event.AvLogResult) Convert.ToInt32(antivirusScanResultStr);
                tracer_.Info("Received the following antivirus scan result from the agent {0}", avLogResult);
				if (avLogResult == Event.AvLogResult.FailedToScan)
				{
					// For a failed scan the client's own Details text is placed into the localized
					// failure message.
					details = string.Format(avFailedLogScanResultDetailsFormat_, ev[Event.Attributes.Details]);
				}
				else
				{
					details = eventLocalizer_.ToString(avLogResult);
				}
			}
			else
			{
				details = GetDiskSizeDetails_(ev);
			}

			ev[Event.Attributes.Details] = details;
		}


		/// <summary>
		/// Remote file events store the file type code as is, OtherRecognized included, and
		/// describe the transfer with size, remote computer and remote access time.
		/// </summary>
		private void TreatRemoteFileEvent_(Event ev)
		{
			RawBuiltinFileTypeGroups fileTypeGroup;
			PolicyMappings.GetBuiltinFileTypeGroupName(ev[Event.Attributes.FileTypeName], out fileTypeGroup);
			ev[Event.Attributes.FileTypeName] = ((uint)fileTypeGroup).ToString();

			string eventDuration =
				string.Format(remoteFileLoggingDetailsFormat_,
					eventLocalizer_.FormatStorageSize((ulong)ev.GetLongValue(Event.Attributes.DiskSize), StorageSizeUnits.MB),
					ev[Event.Attributes.RemoteComputer],
					ev[Event.Attributes.FileRemoteAccessLocal]);

			ev[Event.Attributes.Details] = eventDuration;
		}


		/// <summary>
		/// Auth and encryption names are parsed into enums and stored as numbers, both falling back
		/// to Unknown; Details shows their localized names.
		/// </summary>
		private void TreatWifiEvent_(Event ev)
		{
			ev[Event.Attributes.ProcessingDevicePort] = 4.ToString();


			WifiAuthTypes authType = WifiAuthTypes.Unknown;
			WifiEncryptTypes encryptionType = WifiEncryptTypes.Unknown;
			try
			{
				// Both parses share one try: if auth parses but encryption does not, auth keeps
				// its parsed value and encryption stays Unknown; a failed auth parse leaves both
				// Unknown.
				authType = (WifiAuthTypes)Enum.Parse(typeof(WifiAuthTypes), ev[Event.Attributes.NetworkAuth]);
				encryptionType = (WifiEncryptTypes)Enum.Parse(typeof(WifiEncryptTypes), ev[Event.Attributes.NetworkEncrypt]);
			}
			catch (Exception ex)
			{
				tracer_.Warning(ex, "Could not translate wifi encryption and authentication setting to unknown");
			}

			ev[Event.Attributes.NetworkAuth] = ((int)authType).ToString();
			ev[Event.Attributes.NetworkEncrypt] = ((int)encryptionType).ToString();

			string details = string.Format(wifiDetailsFormat_,
				eventLocalizer_.ToString(authType),
				eventLocalizer_.ToString(encryptionType));
			ev[Event.Attributes.Details] = details;
		}		

		


		/// <summary>
		/// A missing or whitespace-only file name turns the event into a Storage event in the
		/// MediaFs group; otherwise it becomes a Data event for all company media devices.
		/// </summary>
		private static void TreatMediaFileEvent_(Event ev)
		{
			if (ev[Event.Attributes.FileName] == null || ev[Event.Attributes.FileName].Trim().Length == 0)
			{
				ev.Scope = Event.Scopes.Storage;
				ev[Event.Attributes.BuiltinGroup] = ((uint) RawBuiltinDeviceGroups.MediaFs).ToString();
			}
			else
			{
				ev.Scope = Event.Scopes.Data;
				ev[Event.Attributes.BuiltinGroup] = ((uint) RawBuiltinDeviceGroups.AllCompanyMediaDevices).ToString();
			}

			RawBuiltinFileTypeGroups fileTypeGroup;
			PolicyMappings.GetBuiltinFileTypeGroupName(ev[Event.Attributes.FileTypeName], out fileTypeGroup);
		    // Same rule as for data and file events: OtherRecognized is stored as no file type.
		    if (fileTypeGroup == RawBuiltinFileTypeGroups.OtherRecognized)
		    {
		        ev[Event.Attributes.FileTypeName] = null;
		    }
		    else	
		    {
		        ev[Event.Attributes.FileTypeName] = ((uint)fileTypeGroup).ToString();
            }

			// Volume label and short media fingerprint replace the description and the distinct ID
			// set by SetHardwareID_.
			ev[Event.Attributes.DeviceDescription] = ev[Event.Attributes.VolumeLabel];
			ev[Event.Attributes.ProcessingDeviceDistinctId] = ev[Event.Attributes.ShortMediaFingerprint];
		}

		/// <summary>
		/// Media insert and remove events always become Storage events in the all-company-media
		/// group, described by volume label and fingerprint.
		/// </summary>
		private static void TreatMediaEvent_(Event ev)
		{
			ev.Scope = Event.Scopes.Storage;
			ev[Event.Attributes.BuiltinGroup] = ((uint) RawBuiltinDeviceGroups.AllCompanyMediaDevices).ToString();

			ev[Event.Attributes.DeviceDescription] = ev[Event.Attributes.VolumeLabel];
			ev[Event.Attributes.ProcessingDeviceDistinctId] = ev[Event.Attributes.ShortMediaFingerprint];
		}

		/// <summary>
		/// Takes the first value of DeviceInstanceId, or of DeviceHardwareId when that is absent,
		/// and splits it into vendor, model, instance ID and restricted port.
		/// </summary>
		private void SetHardwareID_(Event ev)
		{
			string deviceHwid = ev[Event.Attributes.DeviceInstanceId];

			if (deviceHwid != null)
				// we only want the first HWID
				deviceHwid = (string) TextUtils.SplitByDelimiter(deviceHwid, Event.MultivalueDelimiter)[0];
			else
			{
				string devicePnp = ev[Event.Attributes.DeviceHardwareId];
				if (devicePnp != null)
					deviceHwid = (string) TextUtils.SplitByDelimiter(devicePnp, Event.MultivalueDelimiter)[0];
			}

			// Without either attribute the device attributes are left untouched.
			if (deviceHwid == null)
				return;

			string vendor = null;
			string model = null;
			string instanceId = null;
			string port = null;
			try
			{
				string ignoredHardwareId;
				string ignoredCompatibleId;
				PortId.RestrictedPort restrictedPort;
				// Only vendor, model, instance ID and restricted port are kept from the
				// extraction.
				PortId.Extract(deviceHwid, out vendor, out model, out ignoredHardwareId, out instanceId, out ignoredCompatibleId, out restrictedPort);
				port = ((uint)restrictedPort).ToString();
			}
			catch (Exception ex)
			{
				// The method returns here, but the finally block still runs, writing whatever
				// vendor, model and instance values were set and a null port.
				tracer_.Warning(ex);

				return;
			}
			finally
			{
				// Empty strings are stored as null.
				ev[Event.Attributes.ProcessingDeviceVendor] = vendor == null || vendor.Length == 0 ? null : vendor;
				ev[Event.Attributes.ProcessingDeviceModel] = model == null || model.Length == 0 ? null : model;
				ev[Event.Attributes.ProcessingDeviceDistinctId] = instanceId == null || instanceId.Length == 0 ? null : instanceId;
				ev[Event.Attributes.ProcessingDevicePort] = port;
			}
		}


		//-------------------------------

		private static void GetPolicyData_(Event ev)
		{
			// Multi-valued names become ", "-joined text trimmed to MAX_POLICY_NAME_LENGTH, so two
			// names separated by MultivalueDelimiter become "A, B"; only the first revision is
			// kept.
			string policyName = ev[Event.Attributes.PolicyName];
			string policyRevision = ev[Event.Attributes.PolicyRevision];

			if (!String.IsNullOrEmpty(policyName))
			{
				string formattedName = policyName.Replace(Event.MultivalueDelimiter, POLICY_DELIMITER);
				ev[Event.Attributes.PolicyName] = TextUtils.TrimText(formattedName, MAX_POLICY_NAME_LENGTH);
			}

			// A missing revision is written explicitly as null.
			if (policyRevision != null)
				ev[Event.Attributes.PolicyRevision] = (string)TextUtils.SplitByDelimiter(policyRevision, Event.MultivalueDelimiter)[0];
			else
				ev[Event.Attributes.PolicyRevision] = null;


		}


		//-------------------------------

		private void GetEventTimes_(Event ev)
		{
			// All four attributes are written back, so absent ones are added with the base
			// date-time value.
			ev[Event.Attributes.EventTimeGMT] = ValidateTimeAttribute_(ev, Event.Attributes.EventTimeGMT);
			ev[Event.Attributes.EventTimeLocal] = ValidateTimeAttribute_(ev, Event.Attributes.EventTimeLocal);
			ev[Event.Attributes.IHDEEncryptionStartTime] = ValidateTimeAttribute_(ev, Event.Attributes.IHDEEncryptionStartTime);
			ev[Event.Attributes.IHDEEncryptionCompletionTime] = ValidateTimeAttribute_(ev, Event.Attributes.IHDEEncryptionCompletionTime);
		}

		//-------------------------------

		private static void GetSubmitterAttributes_(Event ev, ClientEventSource eventSource)
		{
			// Copies client identity, build, OS, version and hardware type from the submitting
			// source.
			ev[Event.Attributes.ProcessingClientId] = eventSource.ClientId;
			ev[Event.Attributes.ProcessingClientBuildNumber] = eventSource.ClientBuildNumber;
			ev[Event.Attributes.ProcessingClientOSName] = eventSource.ClientOS.Name;
			ev[Event.Attributes.ProcessingClientVersion] = eventSource.ClientVersion;
			ev[Event.Attributes.ProcessingHardwareType] = ((int)eventSource.HardwareType).ToString();
			// Admin-user events keep the raw host name; others store the name returned by
			// LdapUtils.ExtractEDirectoryTypeLessName.
			if (ev.Scope == Event.Scopes.AdminUser)
			{
				ev[Event.Attributes.ProcessingClientHost] = eventSource.HostName;
			}
			else
			{
				ev[Event.Attributes.ProcessingClientHost] = LdapUtils.ExtractEDirectoryTypeLessName(eventSource.HostName);
			}
		}

		//-------------------------------

		string ValidateTimeAttribute_(Event ev, string attribute)
		{
			// An absent attribute yields the base date-time in Event.DateTimeFormat, with no
			// warning.
			if (!ev.Contains(attribute))
				return TimingUtils.BaseDateTime.ToString(Event.DateTimeFormat);

			string val = ev[attribute];
			DateTime dt;

			// A value DateTime.TryParse accepts is returned unchanged, not reformatted; parsing
			// follows the current culture.
			if (DateTime.TryParse(val, out dt))
			{
				return val;
			}

			string result = TimingUtils.BaseDateTime.ToString(Event.DateTimeFormat);

			// Null or empty values are replaced silently; only non-empty invalid text is logged.
			if (!string.IsNullOrEmpty(val))
				tracer_.Warning("Invalid time value sent for attribute {0}: '{1}'. Setting to {2}",
						attribute, val, result);

			return result;
		}

		//-------------------------------

		private void TranslateUserName_(Event ev)
		{
			// Null or blank user names are left as they are.
			if (ev.User == null || String.IsNullOrEmpty(ev.User.Trim()))
			{
				tracer_.Info("Received event with empty user name.");
				return;
			}

			// The trimmed name is the cache key, while the directory step reads ev.User, which is
			// untrimmed.
			string userName = ev.User.Trim();

			// first, lookup the translation cache
			string translatedUserName = 
                domainManagerDS_.GetCachedTranslatedName(userName, DirectoryObject.ObjectType.User);
			// A cache hit is applied directly and nothing new is cached.
			if (!string.IsNullOrEmpty(translatedUserName))
			{
				tracer_.Debug("Found translation in cache from '{0}' to '{1}'", userName, translatedUserName);
				ev.User = translatedUserName;
			}
			else
			{
				// if not, lookup in the custom translation table
				tracer_.Info("User name '{0}' not found in translation cache, attemping regex translation.", userName);
				bool replaced;
				// replaced reports whether any regex rule matched; the output is used only then.
				translatedUserName = translator_.Replace(userName, out replaced);
				if (replaced)
				{
					tracer_.Info("Regex translated user '{0}' to '{1}'", userName, translatedUserName);
					ev.User = translatedUserName;
				}
				else
				{
					// if not found, attempt slow translation using directory provider
					tracer_.Info("Regex translation failed. Attempting to translate user name '{0}' using directory provider", userName);
					TranslateUserNameFromEnv_(ev);
				}

				// Last, add the new translation to the cache
				if (!string.IsNullOrEmpty(ev.User))
				{
					tracer_.Info("Adding translation of user name '{0}' to '{1}' to cache", userName, ev.User);
                    domainManagerDS_.AddTranslationToCache(new DirectoryObject.TranslationCacheEntry(userName, ev.User, DirectoryObject.ObjectType.User));
				}
			}
		}

		//-------------------------------

		private void TranslateUserNameFromEnv_(Event ev)
		{
			// Switch read from configuration in Init.
			if (skipProvider_)
			{
				tracer_.Info("Skipping translation from directory provider - according to configuration");
				return;
			}
			try
			{
				string userName = ev.User;

				if(userName.Contains(@"\"))
				{
					ActiveDs.NameTranslateClass nameTranslator = new NameTranslateClass();
					// The ActiveDs name translator is given the NT4 form and asked for the user
					// principal name.
					nameTranslator.Set((int)ADS_NAME_TYPE_ENUM.ADS_NAME_TYPE_NT4, userName);

					// get UPN back from the NT4 name
					ev.User = nameTranslator.Get((int)ADS_NAME_TYPE_ENUM.ADS_NAME_TYPE_USER_PRINCIPAL_NAME);
				}
				else
				{
					tracer_.Info("Skipped converting user name {0} to UPN", ev.User);
				}
			}
			catch (Exception ex)
			{
				// Any failure leaves ev.User with its previous value.
				tracer_.Warning(ex, "Failed converting user name {0} to UPN", ev.User);
			}
		}


        //-------------------------------
        private void ProcessEffectivePolicies_(Event ev)
        {
            // Rebuilds PolicyName from EffectivePolicies: for each security feature in
            // GetAllNamesToDisplay order, each policy found for it is formatted with name,
            // revision and localized type.
            StringBuilder names = new StringBuilder();
            PoliciesManager man = new PoliciesManager(ev[Event.Attributes.EffectivePolicies]);
            String[] array = SecurityFeatures.GetAllNamesToDisplay();

            foreach (String param in array)
            {
                foreach (PoliciesManager.PolicyInformation p in man.GetPoliciesByBody(param).Values)
                {
                    String temp = string.Format(policyNameFormat_, p.Name, p.Revision,
                                                eventLocalizer_.ToString(p.PolicyType));

                    // Each entry is followed by ", ".
                    names.Append(string.Format("{0}, ", temp));
                }
            }

			// The trailing ", " is cut off; when no policy matched, PolicyName keeps the value
			// sent by the client.
			if (names.Length > 0)
				ev[Event.Attributes.PolicyName] = names.ToString(0, names.Length - 2);
        }
	}

	//****************************************************

}
