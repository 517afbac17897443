/*
 * Enriches incoming agent events with fields taken from the data-inspection incident XML they
 * carry, and with a readable list of the policies in effect. The list host calls Init first to get
 * the tracer and DB factory from config and to load localized strings, then calls Process once per
 * batch. For each qualifying event, ProcessIncidentData_ parses the incident, then runs fixed
 * steps: monitoring level, channel, ask-user justification, effective rules and classifications,
 * channel-specific fields, and finally shadow rows written to the database. Failures are logged
 * per event, so one bad event never stops the rest of the batch.
 */
namespace Caltavex.Backend.Server.Events
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Xml;
	using System;
	using System.Resources;
	using System.Text;

	using Caltavex.Backend.Server.Policy;
	using Caltavex.Backend.Server.Events.Shadows;
	
	using Caltavex.Common;
	using Caltavex.Common.Classifier;
    using Caltavex.Common.Events;
    using FileOperations = Caltavex.Common.Events.Event.FileOperations;
    using Caltavex.Common.Events.Inspector;
	using Caltavex.Common.Policy.Inspector;
	using Caltavex.Common.DataInspector;
	using Caltavex.Common.InspectorEntities;
	using Caltavex.Common.Policy;
	using Common.Agent.Interfaces;	
	using Caltavex.Backend.Console.Events;

	using Caltavex.Utils.Collections;
	using Caltavex.Utils.DB;
	using Caltavex.Utils.Resources;
	using static Caltavex.Utils.Resources.LocalizationUtils;
	using Caltavex.Utils.Trace;
	using Caltavex.Utils.Xml;
	using Caltavex.Utils.Exceptions;

	public class InspectorEventDataProcessor : IListProcessor, ILocalized
	{	
		#region Static elements
		
		/// <summary>
		/// Holds resource keys, not display text; the localized value is looked up in Localize.
		/// </summary>
		private abstract class Strings
		{
			public const string PolicyNameFormat = "EventDataProcessor+Strings_PolicyNameFormat";
		}
		
		/// <summary>
		/// Attribute names read from the init XML element; their values are keys into the config
		/// dictionary passed to Init.
		/// </summary>
		private static class InitAttributes
		{
			public const string TRACER_KEY = "tracerKey";
			public const string DB_MANAGER_KEY = "dbManagerKey";
		}
		
		#endregion

		/// <summary>
		/// Appended by GetItemName_ to names that have no extension, so shadow rows and file-name
		/// fields always carry one.
		/// </summary>
		private const string TEXT_EXTENSION = ".txt";
		
		#region IListProcessor Members

		/// <summary>
		/// Both attributes are read as required and used as keys into config; only the tracer is
		/// checked for null. The details handler must exist before Localize runs, because Localize
		/// calls into it. The same Localize method is then registered so that every later
		/// localization change rebuilds the localizer and the policy name format.
		/// </summary>
		public void Init(XmlElement initElement, IDictionary<string, object> config)
		{
			string tracerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.TRACER_KEY, true);
			string dbManagerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.DB_MANAGER_KEY, true);

			dbManagerFactory_ = (IDBManagerFactory)config[dbManagerKey];
			tracer_ = (Tracer)config[tracerKey];
			
			if (tracer_ == null)
			{
				throw new ArgumentException(string.Format("config[{0}] = null", tracerKey));
			}
			
			detailsHandler_ = new ClassificationDetailsHandler(tracer_.Clone("Classification details handler - event sink"));

			Localize();

			locConfigChangeHandler_ = new DefaultConfigurationChangeHandler(Localize);
			LocalizationUtils.AddDefaultConfigurationChangeHandler(locConfigChangeHandler_);
		}

		/// <summary>
		/// Walks the batch in place, writing new attributes onto each event. Any exception from one
		/// event is caught, logged with that event's position, and followed by the next event. The
		/// method always returns true.
		/// </summary>
		public bool Process(IList elements, object info)
		{
			EventProcessingContext context = (EventProcessingContext) info;
			
			int elementIndex = -1;
			foreach (Event element in elements)
			{
				// Counts every element, skipped ones too, so the logged index is the element's
				// position in the list. For example, a failure on the third element logs 2.
				++elementIndex;
				try
				{
					// Events from server sources, and events outside the three inspector scopes,
					// are left untouched.
					if (!ShouldProcess_(element, context)) 
						continue;
						
					// Incident data is handled before effective policies. If ProcessIncidentData_
					// throws, the policy name for that event is also not set.
					if (element.Contains(Event.Attributes.DataControlIncidentData))
					{
						ProcessIncidentData_(element, context);
					}

					if (element.Contains(Event.Attributes.EffectivePolicies))
					{
						ProcessEffectivePolicies_(element);
					}
					
					if ((long)element.Id == 1048576
						||
						element.Id == Event.Ids.SF_EVE_0250_SERVICE_STOPPED)
					{
						tracer_.Debug("Ignoring event {0}", element.Id);
					}
				} 
				catch (Exception exc) 
				{
					tracer_.Warning(exc, "Failed to process event {0}", elementIndex);
					tracer_.Debug(element.ToString());
				}
			}
			
			return true;
		}
		
		#endregion

		#region ILocalized Members

		/// <summary>
		/// Runs from Init and again on every default-configuration change, so eventLocalizer_ and
		/// policyNameFormat_ always follow the current culture.
		/// </summary>
		public void Localize()
		{
			detailsHandler_.Localize();

			eventLocalizer_ = new EventLocalizer(LocalizationUtils.CultureInfo);

			ResourceManager frmStrings = LocalizationUtils.OpenResource(typeof(EventDataProcessor).FullName + ".Strings");
			// The format is later filled with policy name, revision and localized policy type, in
			// that order, by ProcessEffectivePolicies_.
			policyNameFormat_ = LocalizationUtils.GetString(frmStrings, Strings.PolicyNameFormat);
		}

		#endregion

		#region Private members
		/// <summary>
		/// Set once in Init; every method logs through it, so Init must run before Process.
		/// </summary>
		private Tracer tracer_;
		/// <summary>
		/// Kept so the delegate registered for localization changes stays referenced by this
		/// instance.
		/// </summary>
		private DefaultConfigurationChangeHandler locConfigChangeHandler_;

		private ClassificationDetailsHandler detailsHandler_;

		private EventLocalizer eventLocalizer_;
		private IDBManagerFactory dbManagerFactory_;
		private string policyNameFormat_;

		/// <summary>
		/// Static filter with no side effects. The three scope tests are combined with a
		/// non-short-circuit OR, so all three comparisons are evaluated, but the result is the same
		/// as a plain OR.
		/// </summary>
		private static bool ShouldProcess_(Event eve, EventProcessingContext ctx)
		{
			if (ctx.Source is ServerEventSource) 
				return false;

			return (
				eve.Scope == Event.Scopes.DATA_CONTROL |
				eve.Scope == Event.Scopes.DATA_INSPECTOR |
				eve.Scope == Event.Scopes.BUILT_IN);
				
		}

		/// <summary>
		/// The host name is used only in log messages; it stays empty for other source types. A
		/// parse failure logs the error and returns, so no incident attribute is added to the
		/// event.
		/// </summary>
		private void ProcessIncidentData_(Event ev, EventProcessingContext ctx)
		{
			string hostName = string.Empty;
			if (ctx.Source is ClientEventSource)
			{
				hostName = ((ClientEventSource)ctx.Source).HostName;
			}
			else if (ctx.Source is ServerEventSource)
			{
				hostName = ((ServerEventSource)ctx.Source).HostName;
			}
				
			IncidentInfo info;
			try
			{
				// The attribute holds XML-encoded text, so it is decoded before LoadXml. The root
				// element must be dataIncident.
				string strIncidentInfo = XmlUtils.XmlDecodeValue(ev[Event.Attributes.DataControlIncidentData]);
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(strIncidentInfo);
				info = IncidentInfo.Parse(doc["dataIncident"]);
			} 
			catch (Exception exc)
			{
				tracer_.Error(exc, "Failed to load DataControlIncidentData to IncidentInfo object, client Id: {0}", hostName);
				return;
			}
								
			// Order matters here: the channel returned is needed by ProcessEventByChannel_. If
			// ProcessEffectiveItems_ rethrows, the channel fields and the shadow rows are skipped
			// for this event.
			ProcessSecurityDecision_(ev, info);
			Channels channel = ProcessIncidentChannel_(ev, info);
			ProcessAskUserInfo_(ev, info);
			ProcessEffectiveItems_(ev, info, hostName);
			ProcessEventByChannel_(ev, info, channel);
			ProcessShadows_(info);
		}
		
		/// <summary>
		/// Maps the decision to one of three stored values: Encruption and Shadow keep their own
		/// value, and every other level is stored as Basic.
		/// </summary>
		private static void ProcessSecurityDecision_(Event ev, IncidentInfo info)
		{
			if (info.SecurityDecision.MonLevel == MonitoringLevels.Encruption)
				ev[Event.Attributes.DataControlMonitoringLevel] = ((int)MonitoringLevels.Encruption).ToString();
			else if (info.SecurityDecision.MonLevel == MonitoringLevels.Shadow)
				ev[Event.Attributes.DataControlMonitoringLevel] = ((int)MonitoringLevels.Shadow).ToString();
			else
				ev[Event.Attributes.DataControlMonitoringLevel] = ((int)MonitoringLevels.Basic).ToString();
		}
		
		/// <summary>
		/// Reads the channel from the first incident item's context, first value only. The event
		/// attribute is set only when the name matches an enum member. Enum.IsDefined with a string
		/// compares names exactly, so a numeric or differently cased value yields NONE. NONE is
		/// also returned for an empty incident, which guarantees that every channel handler below
		/// can safely read Incident[0].
		/// </summary>
		private static Channels ProcessIncidentChannel_(Event ev, IncidentInfo info)
		{
			if (info.Incident.Count == 0)
				return Channels.NONE;

			Context context = info.Incident[0].Context;
			if (!context.Contains("Channel"))
				return Channels.NONE;    					
	
			string channelString = context["Channel"][0];
			if (!Enum.IsDefined(typeof(Channels), channelString))
				return Channels.NONE;
		
			Channels channel = (Channels)Enum.Parse(typeof(Channels), channelString);
			ev[Event.Attributes.DataControlChannel] = ((int)channel).ToString();
			return channel;
		}
		
		/// <summary>
		/// Skipped entirely when there are no classifications. A failure in the details handler is
		/// logged and rethrown, so the Process loop records it as a failed event.
		/// </summary>
		private void ProcessEffectiveItems_(Event ev, IncidentInfo info, string hostName)
		{
			if (info.Classifications == null)
				return;
			
			List<EffectiveIncidentItem> effectiveIncidentItems;
			try 
			{
				effectiveIncidentItems = detailsHandler_.GetIncidentEffectiveTriggers(info);
			} 
			catch (Exception exc)
			{
				tracer_.Error(exc, "Failed to get effective incident items from event, client id: {0}", hostName);
				throw; 
			}

			List<string> effectiveRuleClassificationNames = new List<string>();
			List<string> effectiveRuleNames = new List<string>(); 
			List<string> effectiveKeywords = new List<string>(); 

			//set extended parameters from effective rules
			foreach (EffectiveIncidentItem ef in effectiveIncidentItems)
			{
				if (!effectiveRuleNames.Contains(ef.RuleName))
					effectiveRuleNames.Add(ef.RuleName);
			
				if (!effectiveRuleClassificationNames.Contains(ef.ClassificationRule))
					effectiveRuleClassificationNames.Add(ef.ClassificationRule);
			
				if (ef.IsSpecificInText && !effectiveKeywords.Contains(ef.MatchedItemLocation.MatchedItem.Lexem))
					effectiveKeywords.Add(ef.MatchedItemLocation.MatchedItem.Lexem);
			}
			
			// The most effective rule supplies both the rule name and, through its classification,
			// the primary classification name and id.
			RuleTrace mostEffective = IncidentUtils.GetMostEffectiveRule(info);
			if (!String.IsNullOrEmpty(mostEffective.Name))
				ev[Event.Attributes.DataControlSecurityRuleName] = mostEffective.Name;
			
			var classification = IncidentUtils.GetClassificationFromRule(mostEffective, info);
			
			var primaryClassificationNames = new List<string>();
			if (classification != null && classification.Tags != null)
			{
				// Only the first tag counts as the primary classification name.
				primaryClassificationNames.Add(classification.Tags[0]);
				var de = new DefinitionEntry(classification.ClassificationRuleDefEntry);
				ev[Event.Attributes.DataControlPrimaryClassificationId] = de.ItemId.ToString();
			}

			// Each list is joined with ';' and written only when it is non-empty. For example,
			// rules A, B and A give "A;B".
			string s = string.Join(";", effectiveRuleClassificationNames.ToArray());
			if (!String.IsNullOrEmpty(s))
				ev[Event.Attributes.DataControlClassificationRuleTypes] = s;
			
			s = string.Join(";", effectiveRuleNames.ToArray());
			if (!String.IsNullOrEmpty(s))
				ev[Event.Attributes.DataControlRules] = s;

			s = string.Join(";", effectiveKeywords.ToArray());
			if (!String.IsNullOrEmpty(s))
				ev[Event.Attributes.DataControlKeywords] = s;
			
			s = string.Join(";", primaryClassificationNames.ToArray());
			if (!String.IsNullOrEmpty(s))
				ev[Event.Attributes.DataControlClassificationNames] = s;
				
			// Secondary names are the classification sum minus the primary one. For example, a sum
			// of PII and PCI with primary PII gives "PCI".
			List<string> secondarayClassifications = info.Classifications.GetClassificationSum().FindAll(delegate(string str){ return !primaryClassificationNames.Contains(str);});			
			
			s = string.Join(";", secondarayClassifications.ToArray());
			if (!string.IsNullOrEmpty(s))
				ev[Event.Attributes.DataControlSecondaryClassificationNames] = s;

			// Written whenever classifications exist, even when no rule matched.
			ev[Event.Attributes.DataControlSensitivityLevel] = info.SecurityDecision.SensitivityLevel.Name;
		}
		
		/// <summary>
		/// Indexes triggered rules by RuleID; with duplicate ids the last one wins. Effective rules
		/// are scanned in order, and only the first rule whose override action is AskUser is used.
		/// </summary>
		private void ProcessAskUserInfo_(Event ev, IncidentInfo info)
		{
			Dictionary<string, RuleTrace> triggeredRulesDic = new Dictionary<string, RuleTrace>();
			foreach (RuleTrace trace in info.ListTriggeredRules)
				triggeredRulesDic[trace.RuleID] = trace;

			foreach (string ruleId in info.ListEffectiveRules)
			{
				if (!triggeredRulesDic.ContainsKey(ruleId))
					continue;
					 
				RuleTrace trace = triggeredRulesDic[ruleId];

				if (trace.OverrideAction != SecurityActions.AskUser)
					continue;
					
				try
				{
					// Missing additional info ends the search rather than moving to the next rule.
					if (trace.AdditionalInfo == null || trace.Equals(string.Empty))
						break;

					// Each justification key is copied only when present, and the values are cast
					// to string. After a successful read the loop stops.
					IDictionary<string, object> ai = DataIncidentXmlHandler.DesearlizeDictionary(trace.AdditionalInfo);

					if (ai.ContainsKey(MessageContextItems.JustificationMultiSelectionControlId))
					{
						string userJustification = (string)ai[MessageContextItems.JustificationMultiSelectionControlId];
						ev[Event.Attributes.DataControlUserJustificationText] = userJustification;
					}
					
					if (ai.ContainsKey(MessageContextItems.JustificationFreeTextControlId))
					{
						string userFreeText = (string)ai[MessageContextItems.JustificationFreeTextControlId];
						ev[Event.Attributes.DataControlUserInsertedFreeText] = userFreeText;
					}

					//no need to look further
					break; 
				}
				catch (Exception e)
				{
					// A deserialization failure is logged and the scan continues with the next
					// effective rule.
					tracer_.Error(e, "Failed to deserialize additional info for rule with id {0}", ruleId);
				}
			}
		}
		
		/// <summary>
		/// Lists policies grouped by each displayable security feature. Each policy is formatted
		/// with policyNameFormat_ and followed by ", ". The final two characters are cut off, so
		/// two policies X and Y give "X, Y" rather than "X, Y, ".
		/// </summary>
		private void ProcessEffectivePolicies_(Event ev)
		{
			StringBuilder effectivePolicies = new StringBuilder();
			PoliciesManager pm = new PoliciesManager(ev[Event.Attributes.EffectivePolicies]);
			string[] allSecurityFeatures = SecurityFeatures.GetAllNamesToDisplay();
			foreach (string body in allSecurityFeatures)
			{
				IDictionary<string, PoliciesManager.PolicyInformation> policies = pm.GetPoliciesByBody(body);
				foreach (PoliciesManager.PolicyInformation p in policies.Values)
				{
					string str = string.Format(policyNameFormat_, p.Name, p.Revision, eventLocalizer_.ToString(p.PolicyType));
					effectivePolicies.Append(String.Format("{0}, ", str));
				}
			}

			if (effectivePolicies.Length > 0)
			{
				ev[Event.Attributes.PolicyName] = effectivePolicies.ToString(0, effectivePolicies.Length - 2);
			}
		}
		
		/// <summary>
		/// Runs only for the Encruption or Shadow levels. A connection is acquired from the factory
		/// and always released in finally. Insert errors are logged, not rethrown, so they never
		/// fail the event.
		/// </summary>
		private void ProcessShadows_(IncidentInfo info)
		{
            if (info.SecurityDecision.MonLevel != MonitoringLevels.Encruption && info.SecurityDecision.MonLevel != MonitoringLevels.Shadow)
            {
                return;
            }
			
			DBManager dbMgr = dbManagerFactory_.AcquireConnectedDBManager();
			try
			{
				//insert shadows data always to db
				foreach (ItemData item in info.Incident)
				{

					// Context-only items and items whose name cannot be resolved produce no shadow
					// row.
					if (item.ContextOnly)
						continue;

					string itemName = GetItemName_(item.Context);
					
					if (string.IsNullOrEmpty(itemName))
						continue;

					ShadowDataDbHandler.InsertShadowNotExist(item.DataId, itemName, dbMgr);
				}
			}
			catch (Exception e)
			{
				tracer_.Error(e, "Failed to write shadows data to db");
			}
			finally
			{
				if (dbMgr != null)
					dbManagerFactory_.ReleaseDBManager(dbMgr);
			}
		}

		/// <returns> return null if itemname is not found in context</returns>
		private string GetItemName_(Context ctx)
		{
			try
			{
				string name = CommonIncidentUtils.GetNameFromContext(ctx, eventLocalizer_);
				
				if (name != null && System.IO.Path.GetExtension(name)==String.Empty)
					name += TEXT_EXTENSION;
					
				return name;
			}
			catch (SOperationAbortedException e)
			{
				tracer_.Warning(e, "_GetItemName failed, continuing with no name");
				return null;
			}
		}

		/// <summary>
		/// NONE and any channel without a case add no channel-specific fields. NETWORKSHARE, WPD
		/// and BLUETOOTH share one handler.
		/// </summary>
		private void ProcessEventByChannel_(Event ev, IncidentInfo info, Channels channel)
		{
			switch (channel)
			{
				case Channels.SMTP:
					ProcessEmailIncident_(ev, info);
					break;
				case Channels.WEBMAIL:
					ProcessWebmailIncident_(ev, info);
					break;
				case Channels.HTTP:
					ProcessWebIncident_(ev, info);
					break;
				case Channels.EXTERNAL:
					ProcessExternalStorageIncident_(ev, info);
					break;
				case Channels.NETWORKSHARE:
				case Channels.WPD:
				case Channels.BLUETOOTH:
					ProcessNamespaceShellExtensionIncident_(ev, info);
					break;
				case Channels.PRINTERLOCAL:
					ProcessLocalPrinterIncident_(ev, info);
					break;
				case Channels.PRINTERNETWORK:
					ProcessNetworkPrinterIncident_(ev, info);
					break;
				case Channels.DISCOVER:
					ProcessDiscoveryIncident_(ev, info);
					break;
				case Channels.APPGROUP:
					ProcessApplicationGroupIncident_(ev, info);
					break;
				case Channels.CLOUDSTORAGE:
					ProcessCloudStorageIncident_(ev, info);
					break;
			}
		}

		private void ProcessCloudStorageIncident_(Event ev, IncidentInfo info)
		{
			ProcessIncidentTopItems_(ev, info);
		}
		
		private void ProcessEmailIncident_(Event ev, IncidentInfo info)
		{
			ProcessMailData_(ev, info);
		}
		
		/// <summary>
		/// Adds the URL fields after the mail fields. Both read the first item's context, and they
		/// write different attributes.
		/// </summary>
		private void ProcessWebmailIncident_(Event ev, IncidentInfo info)
		{
			ProcessMailData_(ev, info);
			
			Context context = info.Incident[0].Context;
			
			if (context.Contains("URL"))
				ev[Event.Attributes.DataControlWebDestinationURL] = string.Join(";", context["URL"]);
			
			if (context.Contains("ReferrerURL"))
				ev[Event.Attributes.DataControlWebReferrerURL] = string.Join(";", context["ReferrerURL"]);
				
		}

		/// <summary>
		/// Header fields come from the first item's context, with multiple values joined by ';'.
		/// Attachment statistics come from every item in the incident.
		/// </summary>
		private void ProcessMailData_(Event ev, IncidentInfo info)
		{
			Context context = info.Incident[0].Context;
			
			//attributes should exist, but just to be sure
			if (context.Contains("EmailTo"))
				ev[Event.Attributes.DataControlMailTo] = string.Join(";", context["EmailTo"]);
			
			//attributes should exist, but just to be sure
			if (context.Contains("EmailFrom"))
				ev[Event.Attributes.DataControlMailFrom] = string.Join(";", context["EmailFrom"]);

			if (context.Contains("EmailCc"))
				ev[Event.Attributes.DataControlMailCc] = string.Join(";", context["EmailCc"]);
			
			if (context.Contains("EmailBcc"))
				ev[Event.Attributes.DataControlMailBcc] = string.Join(";", context["EmailBcc"]);
									
			if (context.Contains("EmailSubject"))
				ev[Event.Attributes.DataControlMailSubject] = string.Join(";", context["EmailSubject"]);
			
			if (context.Contains("EmailPriority"))
				ev[Event.Attributes.DataControlMailPriority] = string.Join(";", context["EmailPriority"]);

			int numberOfAttachments = 0;
			long combinedAttachmentsSize = 0;
			StringBuilder attachmentsNames = new StringBuilder();				
			List<string> extensions = new List<string>();
			
			foreach (ItemData item in info.Incident)
			{
				// Items with IID 0 are excluded from the attachment count.
				if (item.IID == 0)
				{
					continue;
				}
				
				if (item.Context.Contains("ItemType"))
				{
					// Enum.Parse throws on an unknown ItemType; that exception is not caught here
					// and fails the whole event in the Process loop. Body parts and recipients are
					// not attachments.
					ItemTypes itemType = (ItemTypes)Enum.Parse(typeof(ItemTypes), item.Context.GetSingleValue("ItemType"));
					bool ignore = false;
					switch (itemType)
					{
						case ItemTypes.ItemTypeBodyHtml:
							ignore = true;
							break;
						
						case ItemTypes.ItemTypeBodyRtf:
							ignore = true;
							break;
						
						case ItemTypes.ItemTypeBodyText:
							ignore = true;
							break;
						
						case ItemTypes.ItemTypeRecipient:
							ignore = true;
							break;
					}
					
					if (ignore)
						continue;
				}
				
				// Only items with PIID 0 count as attachments. Their size is added even when no
				// name is found. For example, two such items named a.pdf and b.pdf give names
				// "a.pdf;b.pdf", extensions ".pdf" and a count of 2.
				if (item.PIID == 0)
				{
					numberOfAttachments++;
					
					if (item.Context.Contains("DataLocation"))
					{
						try
						{
							string fileName = CommonIncidentUtils.GetNameFromContext(item.Context, eventLocalizer_);
							if (fileName != null)
							{
								if (attachmentsNames.Length > 0)
								{
									attachmentsNames.Append(';');
								}
								
								attachmentsNames.Append(fileName);
								
								string extension = System.IO.Path.GetExtension(fileName);
								
								if (!extensions.Contains(extension))
									extensions.Add(extension);
							}
						}
						
						catch (SOperationAbortedException e)
						{
							// A name-resolution abort skips only this item's name and extension;
							// its size is still added.
							tracer_.Warning(e, "moving to the next dataItem");
						}							
					}
					
					combinedAttachmentsSize += GetFileSizeFromItem_(item);					
				}
			}
			
			if (extensions.Count > 0)
				ev[Event.Attributes.FileExtension] = string.Join(";", extensions.ToArray());

			if (combinedAttachmentsSize > 0)
			{
				ev[Event.Attributes.FileSize] = combinedAttachmentsSize.ToString();
			}

			if (attachmentsNames.Length > 0)
			{
				string names = attachmentsNames.ToString();
				// The same joined names fill both the attachment-names field and the generic
				// file-name field.
				ev[Event.Attributes.DataControlMailAttachmentsNames] = names;
				ev[Event.Attributes.FileName] = names;
			}
			
			if (numberOfAttachments > 0)
			{
				ev[Event.Attributes.DataControlMailAttachmentsNumber] = numberOfAttachments.ToString();
			}
		}
		
		private void ProcessWebIncident_(Event ev, IncidentInfo info)
		{
			Context context = info.Incident[0].Context;
			
			if (context.Contains("URL"))
				ev[Event.Attributes.DataControlWebDestinationURL] = string.Join(";", context["URL"]);
			
			if (context.Contains("ReferrerURL"))
				ev[Event.Attributes.DataControlWebReferrerURL] = string.Join(";", context["ReferrerURL"]);

			ProcessIncidentTopItems_(ev, info);
		}

		/// <summary>
		/// Top items run first. If the context has IncidentDestination, it then overwrites the
		/// FileName set by ProcessIncidentTopItems_.
		/// </summary>
		private void ProcessExternalStorageIncident_(Event ev, IncidentInfo info)
		{
			ProcessIncidentTopItems_(ev, info);
			
			Context context = info.Incident[0].Context;
			
			//Process attributes
			if (context.Contains("DeviceDescription"))
				ev[Event.Attributes.DeviceDescription] = string.Join(";", context["DeviceDescription"]);

			if (context.Contains("DeviceInfo"))
				ev[Event.Attributes.DeviceInfo] = string.Join(";", context["DeviceInfo"]);

			if (context.Contains("DevicePortName"))
				ev[Event.Attributes.Port] = string.Join(";", context["DevicePortName"]);

			if (context.Contains("DeviceType"))
				ev[Event.Attributes.BuiltinGroup] = string.Join(";", context["DeviceType"]);

			if (context.Contains("DeviceParentHwId"))
				ev[Event.Attributes.DeviceHardwareId] = string.Join(";", context["DeviceParentHwId"]);

			if (context.Contains("DeviceParentInstanceId"))
				ev[Event.Attributes.DeviceInstanceId] = string.Join(";", context["DeviceParentInstanceId"]);
			
			if (context.Contains("IncidentDestination"))
				ev[Event.Attributes.FileName] = string.Join(";", context["IncidentDestination"]);
			
			if (context.Contains("FileCreationTime"))
				ev[Event.Attributes.FileCreationGMT] = string.Join(";", context["FileCreationTime"]);
			
			if (context.Contains("FileModificationTime"))
				ev[Event.Attributes.FileModificationGMT] = string.Join(";", context["FileModificationTime"]);
			
			if (context.Contains("DeviceFileType"))
				ev[Event.Attributes.FileTypeName] = string.Join(";", context["DeviceFileType"]);
			
			//the operation IS a copy. This is how it was in the old events.
			ev[Event.Attributes.FileOperation] = ((int)FileOperations.Copy).ToString();
		}
		
		private void ProcessNamespaceShellExtensionIncident_(Event ev, IncidentInfo info)
		{
			Context context = info.Incident[0].Context;
			
			// Unlike most handlers, these two fields take a single value instead of joining every
			// value.
			if (context.Contains("DestinationDisplayName"))
				ev[Event.Attributes.DataControlDestinationDisplayName] = context.GetSingleValue("DestinationDisplayName");

			if (context.Contains("IncidentDestination"))
				ev[Event.Attributes.DataControlNetworkShareDestination] = context.GetSingleValue("IncidentDestination");
			
			ProcessIncidentTopItems_(ev, info);
		}
		
		private void ProcessLocalPrinterIncident_(Event ev, IncidentInfo info)
		{
			Context context = info.Incident[0].Context;

			if (context.Contains("PrinterName"))
				ev[Event.Attributes.DataControlPrinterName] = string.Join(";", context["PrinterName"]);

			ProcessIncidentTopItems_(ev, info);
		}
		
		private void ProcessNetworkPrinterIncident_(Event ev, IncidentInfo info)
		{
			Context context = info.Incident[0].Context;

			if (context.Contains("PrinterName"))
				ev[Event.Attributes.DataControlPrinterName] = string.Join(";", context["PrinterName"]);

			ProcessIncidentTopItems_(ev, info);
		}
		
		/// <summary>
		/// Writes the three application fields even when they are missing, using an empty string,
		/// whereas other handlers skip missing fields.
		/// </summary>
		private static void ProcessApplicationGroupIncident_(Event ev, IncidentInfo info)
		{
			Context context = info.Incident[0].Context;

			SetFileNameAndPath_(ev, info, "IncidentSource");

			ev[Event.Attributes.ApplicationResolverFieldExeName] = GetContextString_(context, "Application");
			ev[Event.Attributes.ApplicationResolverFieldAppName] = GetContextString_(context, "InstallerName");
			ev[Event.Attributes.DataControlApplicationGroupName] = GetContextString_(context, "ApplicationGroupName");
		}
		
		/// <summary>
		/// Joins with ", " rather than ';', the separator used elsewhere in this class.
		/// </summary>
		private static string GetContextString_(Context ctx, string parameter)
		{
			if (ctx.Contains(parameter))
				return string.Join(", ", ctx[parameter]);

			return string.Empty;
		}
		
		/// <summary>
		/// Sets the file name and path from IncidentDestination, then lets ProcessIncidentTopItems_
		/// overwrite FileName whenever any item name resolves.
		/// </summary>
		private void ProcessDiscoveryIncident_(Event ev, IncidentInfo info)
		{
			SetFileNameAndPath_(ev, info, "IncidentDestination");
			
			ProcessIncidentTopItems_(ev, info);
		}
		
		/// <summary>
		/// Splits the first item's value at the last backslash. "C:\dir\file.doc" gives path
		/// "C:\dir\" and name "file.doc". With no backslash, LastIndexOf returns -1, so the path is
		/// empty.
		/// </summary>
		private static void SetFileNameAndPath_(Event ev, IncidentInfo info, string parameter)
		{
			Context context = info.Incident[0].Context;
			if (!context.Contains(parameter))
				return;
			
			string parameterValue = context.GetSingleValue(parameter);	
			
			string path = parameterValue.Substring(0, parameterValue.LastIndexOf('\\') + 1);
			ev[Event.Attributes.FileName] = System.IO.Path.GetFileName(parameterValue);
			
			ev[Event.Attributes.DiscoveryFilePath] = path;
		}
		
		/// <summary>
		/// Sums the sizes of all non-context-only items, including items whose name is null. It
		/// collects distinct extensions and the names, each followed by ';', and the trailing ';'
		/// is trimmed before writing. For example, "a.doc" and "b.doc" give names "a.doc;b.doc" and
		/// extension ".doc".
		/// </summary>
		private void ProcessIncidentTopItems_(Event ev, IncidentInfo info)
		{
			long combinedSize = 0;
			List<string> extensions = new List<string>(); 
			StringBuilder items = new StringBuilder();
			foreach (ItemData item in info.Incident)
			{
				if (item.ContextOnly)
					continue;

				combinedSize += GetFileSizeFromItem_(item);
				
				string itemName = GetItemName_(item.Context);
				if (itemName == null)
					continue;
				
				string extension = System.IO.Path.GetExtension(itemName);
				if (!extensions.Contains(extension))
				{
					extensions.Add(extension);
				}
							
				items.Append(itemName);
				items.Append(';');
			}
			
			if (combinedSize > 0)
				ev[Event.Attributes.FileSize] = combinedSize.ToString();
				
			if (extensions.Count > 0)
				ev[Event.Attributes.FileExtension] = string.Join(";", extensions.ToArray());
			
			if (items.Length > 0)
				ev[Event.Attributes.FileName] = items.ToString(0, items.Length-1);
		}


		/// <summary>
		/// Returns 0 when DataSize is absent. A value that does not parse, such as a non-numeric or
		/// out-of-range string, is logged and counted as 0, so callers can keep summing.
		/// </summary>
		private long GetFileSizeFromItem_(ItemData item)
		{
			long size = 0;
			
			if (item.Context.Contains("DataSize"))
			{
				try
				{
					size = long.Parse(item.Context.GetSingleValue("DataSize"));
				}
				catch (Exception exc)
				{
					tracer_.Error(exc, "Failed to parse data size context parameter!");
					size = 0;
				}
			}
			else
			{
				return 0;
			}
			
			return size;
		}

		#endregion
	}
}
