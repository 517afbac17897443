/*
 * Rewrites DLP policies into older policy formats, one version step at a time, while they are
 * being published. Publish takes each policy keyed by its PolicyTypes flags and runs a chain of
 * downgrade steps, from the newest format down. Each step reads a feature body (Protector,
 * Inspector, Settings, Discovery, Encryptor or ProtectorAgent), changes its definitions or legacy
 * text, and stores it back with SetBody and a body version number. Each later step therefore works
 * on what the earlier steps produced. All steps share three things: the static data source set by
 * the constructor, the static id counter for stamp items, and the resource manager that gives
 * disabled policies and rules their "not applicable" name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Security;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;

using Caltavex.Backend.Server.Policy;


using Caltavex.Common.Policy;
using Caltavex.Backend.Console;
using System.Xml;
using Caltavex.Utils.Xml;
using Caltavex.Common.Policy.Inspector;
using Inspector = Caltavex.Common.Policy.Inspector;
using System.Data.Common;
using System.Xml.XPath;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;
using Caltavex.Common.Messaging;
using Caltavex.Common.InspectorEntities;
using Caltavex.Utils.Resources;
using Caltavex.Backend.Server.Policy.Legacy;
using Caltavex.UI.Common.Messaging;
using ContextParameters_344 = Caltavex.Backend.Server.Policy.LegacyEnumerations.ContextParameters_344;

namespace Caltavex.Backend.Server.Policy.Publishing
{
	public partial class DlpDowngradeSink : IPublishSink, IDisposable
	{
		/// <summary>
		/// Source of ids for new data stamp items, handed out by GetId_. It starts at 1, so the
		/// first id returned is 2. The counter is static, so every instance and every publish share
		/// it, and nothing resets it.
		/// </summary>
		private static int idCounter_ = 1;
		/// <summary>
		/// Placeholder form used in current end user message templates;
		/// DowngradeEndUserMessageTemplate_ replaces each occurrence with the legacy form below.
		/// </summary>
		private const string END_USER_MESSAGE_TEMPLATE_PLACEHOLDER = "@@";
		/// <summary>
		/// Legacy placeholder written into message templates in place of "@@", so "Blocked @@"
		/// becomes "Blocked $$".
		/// </summary>
		private const string END_USER_MESSAGE_TEMPLATE_LEGACY_PLACEHOLDER = "$$";
		private static readonly Tracer TRACER = TracerFactory.GetTracer(typeof(DlpDowngradeSink));
		/// <summary>
		/// When true, Publish stores each downgraded policy's text in PlainText after all steps
		/// have run.
		/// </summary>
		private readonly bool convertToText_;
		/// <summary>
		/// Used to build the localized NA_policy_format names given to disabled policies and rules.
		/// </summary>
		private readonly ResourceManager resourceMgr_;
		/// <summary>
		/// Static, and overwritten by every constructor call, so all static helpers use the data
		/// source of the most recently built sink. GetDefinitionWithAllItems_,
		/// DowngradeDataStamping_ and GetAskUserProceedMessage_ read from it.
		/// </summary>
		private static IPolicyDataSource policyDataSource_ = null;
		/// <summary>
		/// Settings key under which the global settings policy keeps the sensitivity levels
		/// configuration; GetDataStamp_ reads it.
		/// </summary>
		private static readonly string CONFIG_NAME = SettingsPolicyProperties.ContentInspection.SensitivityLevels.ToString();

		/// <summary>
		/// Covers up to four bodies. Protector gets its message placeholders rewritten and its
		/// legacy text downgraded. Inspector gets only the placeholder rewrite. Encryptor gets only
		/// the legacy text downgrade. Settings is stored again only when it holds logging
		/// restrictions.
		/// </summary>
		private static void DowngradeTo34SP2_(DlpPolicy dlpPolicy)
		{
            TRACER.Info("Downgrading policy to 3.4.2...");
			if (dlpPolicy.HasBody(PolicyFeatures.Protector))
			{
				// Placeholders are rewritten in the inline definitions first. The new
				// ProtectorPolicyBody below is built from those same definition objects, so the
				// rewritten templates carry over into it.
				BasePolicyBody policyBody = DowngradeEndUserMessages_(dlpPolicy.GetBody(PolicyFeatures.Protector));

				// The level argument matches the Encryptor branch below; DowngradePolicy works on
				// the legacy text only, not on the definitions.
				string newLegacy = SecurityPolicyLegacyUtils.DowngradePolicy(policyBody.GetLegacyBody(), 11);

				dlpPolicy.SetBody(PolicyFeatures.Protector, new ProtectorPolicyBody(newLegacy, policyBody.Definitions, policyBody.InlineDefinitions), 2);
			}

			if (dlpPolicy.HasBody(PolicyFeatures.Inspector))
			{
				dlpPolicy.SetBody(PolicyFeatures.Inspector, DowngradeEndUserMessages_(dlpPolicy.GetBody(PolicyFeatures.Inspector)), 1);
			}

			if (dlpPolicy.HasBody(PolicyFeatures.Encryptor))
			{
				string newLegacy = SecurityPolicyLegacyUtils.DowngradePolicy(dlpPolicy.GetBody(PolicyFeatures.Encryptor).GetLegacyBody(), 11);
				dlpPolicy.SetBody(PolicyFeatures.Encryptor, new EncryptorPolicyBody(newLegacy), 1);
			}

			if (dlpPolicy.HasBody(PolicyFeatures.Settings))
			{
				SettingsPolicyBody dbSettingsBody = (SettingsPolicyBody)dlpPolicy.GetBody(PolicyFeatures.Settings);

				// SetBody is skipped when the body has no logging restrictions item, so the stored
				// body keeps its current version.
				if (SetLoggingRestrictions_(dbSettingsBody))
				{
					dlpPolicy.SetBody(PolicyFeatures.Settings, dbSettingsBody, 2);
				}
			}
            TRACER.Info("Finished downgrading policy to 3.4.2.");
		}

		/// <summary>
		/// Turns the logging restrictions item into the legacy settings form. Returns false,
		/// changing nothing, when the item is absent, and true after writing. Example: ApplyToLogs
		/// true and ApplyToAlerts false give LogEvent only; both true give LogEvent|RemoteAlert.
		/// </summary>
		private static bool SetLoggingRestrictions_(SettingsPolicyBody settingsBody)
		{
			if (!settingsBody.HasItem(SettingsPolicyBody.LoggingRestrictions))
			{
				return false;
			}

			// The item is cast to string, so a stored value of any other type raises
			// InvalidCastException here.
			LoggingRestrictions dbLoggingRestrictions = new LoggingRestrictions((string)settingsBody[SettingsPolicyBody.LoggingRestrictions]);
			EventActions applyToWhat = 0;
			if (dbLoggingRestrictions.ApplyToLogs)
			{
				applyToWhat |= EventActions.LogEvent;
			}
			if (dbLoggingRestrictions.ApplyToAlerts)
			{
				applyToWhat |= EventActions.RemoteAlert;
			}
			// When neither logs nor alerts are selected, the legacy form still gets LogEvent as
			// its action set, but the restriction is switched off. The legacy settings therefore
			// never receive an empty action set while enabled.
			if (applyToWhat == 0)
			{
				applyToWhat = EventActions.LogEvent;
				dbLoggingRestrictions.IsEnabled = false;
			}

			DlpPolicyUtils.SetLegacyLoggingRestrictions(
					settingsBody,
					dbLoggingRestrictions.IsEnabled,
					applyToWhat,
					dbLoggingRestrictions.From,
					dbLoggingRestrictions.To,
					dbLoggingRestrictions.MaxDelayInSeconds);

			return true;
		}

		/// <summary>
		/// Finds inline definitions whose id equals AdminEndUserMessages and rewrites placeholders
		/// in both their added and edited items. Ids are compared after Convert.ToUInt64, so
		/// numeric ids of different types match. Returns the same body object it was given, changed
		/// in place.
		/// </summary>
		private static BasePolicyBody DowngradeEndUserMessages_(BasePolicyBody basePolicyBody)
		{
			foreach (PolicyDefinition messageDef in basePolicyBody.InlineDefinitions)
			{
				if (Convert.ToUInt64(messageDef.Id) == Convert.ToUInt64(ReservedDefinitions.AdminEndUserMessages))
				{
					DowngradeEndUserMessageTemplate_(messageDef.ModificationsDescriptor.AddedItems);
					DowngradeEndUserMessageTemplate_(messageDef.ModificationsDescriptor.EditedItems);
				}
			}

			return basePolicyBody;
		}

		/// <summary>
		/// Uses String.Replace, which changes every occurrence in each item's PublicInfo, not only
		/// the first.
		/// </summary>
		private static void DowngradeEndUserMessageTemplate_(IEnumerable<DefItem> templates)
		{
			foreach (DefItem templateDef in templates)
			{
				templateDef.PublicInfo = templateDef.PublicInfo.Replace(END_USER_MESSAGE_TEMPLATE_PLACEHOLDER, END_USER_MESSAGE_TEMPLATE_LEGACY_PLACEHOLDER);
			}
		}

		
		/// <summary>
		/// Has up to five branches. Protector loses its first security rules inline definition and
		/// its assistance info. ProtectorAgent text is translated. Settings gets forced flags and
		/// app control items. Inspector loses SMS/MMS rules, the email extension predicate,
		/// unsupported classifications and assistance info. Discovery loses unsupported
		/// classifications. It is an instance method because classification removal needs
		/// resourceMgr_ for renaming.
		/// </summary>
		private void DowngradeTo34SP3_(DlpPolicy policy, IConfiguration config)
		{
            TRACER.Info("Downgrading policy to 3.4.3...");
			if (policy.HasBody(PolicyFeatures.Protector))
			{
				ProtectorPolicyBody pBody = (ProtectorPolicyBody)policy.GetBody(PolicyFeatures.Protector);

				PolicyDefinition secRulesDef = null;
				// Only the first inline definition with the SecurityRules name prefix is taken. It
				// is removed after the loop ends, because removing it inside the foreach would
				// change the list during enumeration and throw InvalidOperationException.
				foreach (PolicyDefinition def in pBody.InlineDefinitions)
				{
					if (def.Name.StartsWith(LegacyDefinitionPrefixes.SecurityRules))
					{
						secRulesDef = def;
						break;
					}
				}
			
				if (secRulesDef != null)
				{
					pBody.InlineDefinitions.Remove(secRulesDef);
				}

                // RemoveAssistanceInfo_ returns the same object it was given, so the cast back to
                // ProtectorPolicyBody always holds.
                pBody = (ProtectorPolicyBody)RemoveAssistanceInfo_(pBody);

                policy.SetBody(pBody, 3);
			}

			if (policy.HasBody(PolicyFeatures.ProtectorAgent))
			{
				ProtectorAgentPolicyBody agentBody = (ProtectorAgentPolicyBody)policy.GetBody(PolicyFeatures.ProtectorAgent);
				// The agent body is turned into text, translated by TranslationSink, and rebuilt.
				// It is stored under the current ProtectorAgentPolicyBody.Version, not under a
				// fixed number.
				string newLegacy = TranslationSink.DowngradeTo34SP3(agentBody.ToString());
				policy.SetBody(new ProtectorAgentPolicyBody(newLegacy), ProtectorAgentPolicyBody.Version);
			}

			if (policy.HasBody(PolicyFeatures.Settings))
			{
				SettingsPolicyBody settingsBody = (SettingsPolicyBody)policy.GetBody(PolicyFeatures.Settings);
				// Set on every settings body that passes through this step, whatever its earlier
				// value.
				settingsBody["FlashRestrictionEnabled"] = true;

				//overwrite the app control config with the 3.4.3 re-written items
				if (settingsBody.HasItem(SettingsPolicyBody.ApplicationControlConfiguration) && config.HasItem("AppControlConfig_3_4_3"))
				{
					// The item is replaced only when the body already has it and the publish
					// configuration supplies "AppControlConfig_3_4_3"; otherwise the body's own
					// value stays.
					settingsBody[SettingsPolicyBody.ApplicationControlConfiguration] = config["AppControlConfig_3_4_3"];
				}

				policy.SetBody(settingsBody, SettingsPolicyBody.Version);
			}

			if (policy.HasBody(PolicyFeatures.Inspector))
			{
				// Security rules whose related channel is in this list are dropped from the
				// Inspector body.
				IList<Channels> channelsLegacyRulesToRemove = new List<Channels>(new Channels[] { Channels.SMS, Channels.MMS });
				InspectorPolicyBody inspectorBody = (InspectorPolicyBody)policy.GetBody(PolicyFeatures.Inspector);
				// The security rules definition is found by reserved id. The two calls below
				// filter and edit its items in place.
				PolicyDefinition secRulesDef = FindInlineDef_(inspectorBody, ReservedDefinitions.SecurityRules);
				RemoveRulesForChannelsDefinitions_(channelsLegacyRulesToRemove, secRulesDef);
				RemoveEmailSettingsExtensions_(secRulesDef);

                // Throws ArgumentException when the body lacks either the security rules or the
                // classification predicates definition. When a rule is found unsupported, it also
                // renames the policy.
                RemoveUnsupportedClassifications_(policy, inspectorBody, PolicyTypes.Version_4);

                BasePolicyBody updatedInspectorBody = RemoveAssistanceInfo_(inspectorBody);

				policy.SetBody(updatedInspectorBody, 1);
			}

            if (policy.HasBody(PolicyFeatures.Discovery))
            {
                BasePolicyBody discoveryBody = policy.GetBody(PolicyFeatures.Discovery);
                RemoveUnsupportedClassifications_(policy, discoveryBody, PolicyTypes.Version_4); 

                policy.SetBody(discoveryBody, 1);
            }

            TRACER.Info("Finished downgrading policy to 3.4.3.");
		}

        /// <summary>
        /// For every added item in the AdminEndUserMessages definition, loads the layout XML and
        /// sets its ShowAssistanceInfo attribute to "False". It then removes the input component
        /// with ctlId ID_ASSISTANCE_INFO, if present, and writes the XML back into PublicInfo.
        /// Edited items are left alone. Without that definition the body comes back unchanged.
        /// </summary>
        private static BasePolicyBody RemoveAssistanceInfo_(BasePolicyBody body)
        {
            PolicyDefinition messageDefinitionLegacy = FindInlineDef_(body, ReservedDefinitions.AdminEndUserMessages);
            if (messageDefinitionLegacy == null)
            {
                return body;
            }

            IList<DefItem> messagesWithNoAssistanceInfo = new List<DefItem>();
            foreach (DefItem messageItem in messageDefinitionLegacy.ModificationsDescriptor.AddedItems)
            {
                MessageCenterLayout mcLayoutRender = new MessageCenterLayout(messageItem);
                // The second argument to LoadXml is passed as given; the layout text comes from
                // MessageCenterLayout, not directly from PublicInfo.
                XmlDocument messageBox = XmlUtils.LoadXml(mcLayoutRender.Layout, true);

                XmlUtils.SetAttributeValue(messageBox.DocumentElement, MessageCenterLayout.AttributeNames.ShowAssistanceInfo, bool.FalseString, false);

                // The path is relative to the document element, so the components node is looked
                // up under its layout child.
                XmlNode componentsNode = messageBox.DocumentElement.SelectSingleNode("layout/components");
                XmlNode assistanceInfoField = componentsNode.SelectSingleNode("input[@ctlId=\"ID_ASSISTANCE_INFO\"]");
                if (assistanceInfoField != null)
                {
                    componentsNode.RemoveChild(assistanceInfoField);
                }

                // OuterXml of an XmlDocument holds the whole serialized document, which becomes
                // the message's stored layout.
                messageItem.PublicInfo = messageBox.OuterXml;
                messagesWithNoAssistanceInfo.Add(messageItem);
            }
            // Items are collected and then swapped in, so the descriptor is never changed while
            // the foreach above is still reading its AddedItems.
            ReplaceAddedItems_(messageDefinitionLegacy, messagesWithNoAssistanceInfo);

            return body;
        }

		/// <summary>
		/// Keeps only added rule items whose related channel, found by the legacy lookup, is not in
		/// channelsToRemove, in their original order. Example: rules for Email, SMS and USB with
		/// {SMS, MMS} leave Email and USB.
		/// </summary>
		private static void RemoveRulesForChannelsDefinitions_(IList<Channels> channelsToRemove, PolicyDefinition securityRuleDefinition)
		{
			// Capacity is the current item count, the most that can be kept.
			IList<DefItem> dsrsToBeAdded = new List<DefItem>(securityRuleDefinition.ModificationsDescriptor.AddedItems.Count);

			foreach (DefItem dsrItem in securityRuleDefinition.ModificationsDescriptor.AddedItems)
			{
				DataSecurityRule dsr = new DataSecurityRule(dsrItem);

				Channels relatedChannel = LegacyDlpPolicyUtils.GetRelatedChannel(dsr);

				if (!channelsToRemove.Contains(relatedChannel))
				{
					dsrsToBeAdded.Add(dsrItem);
				}
			}

			ReplaceAddedItems_(securityRuleDefinition, dsrsToBeAdded);
		}

		/// <summary>
		/// Finds the email channel rule and changes only the first top-level child tagged
		/// EmailAttachmentType. That child is removed, and its AttachmentTypeWhitelist child, if it
		/// has one, is appended at the end of the rule's children. Nothing happens when the
		/// definition holds no email rule.
		/// </summary>
		private static void RemoveEmailSettingsExtensions_(PolicyDefinition securityRuleDefinition)
		{
			DataSecurityRule emailDsr = LegacyDlpPolicyUtils.FindChannelSecurityRuleFromDefinition(securityRuleDefinition, Channels.Email);
			if (emailDsr == null)
			{
				return;
			}
			foreach (BasePredicate rulePredicateChild in emailDsr.Predicate.Children)
			{
				PredicateTagValues predicateTagEnum = DlpPolicyUtils.GetPredicateTag(rulePredicateChild);
				//if it's the Email extensions pred
				if (predicateTagEnum == PredicateTagValues.EmailAttachmentType)
				{
					ComplexPredicate emailExtCmplxPred = (ComplexPredicate)rulePredicateChild;
					BasePredicate whitelistPredicate = GetWhitelistPredicate_(emailExtCmplxPred);

					emailDsr.Predicate.Children.Remove(emailExtCmplxPred);

					if (whitelistPredicate != null)
					{
						emailDsr.Predicate.Children.Add(whitelistPredicate);
					}

					DefItem newDsrDef = emailDsr.Predicate.ToDefItem();
					newDsrDef.ChildrenString = DefinitionRelationParsers.GetChildrenString(newDsrDef.Children);
					// The loop stops right after the children list was changed, so enumeration
					// never continues over the modified list.
					break;
				}
			}

		}

		/// <summary>
		/// Returns the first direct child tagged AttachmentTypeWhitelist, or null if there is none;
		/// deeper levels are not searched.
		/// </summary>
		private static BasePredicate GetWhitelistPredicate_(ComplexPredicate multiPred)
		{
			foreach (BasePredicate attPred in multiPred.Children)
			{
				PredicateTagValues attTag = DlpPolicyUtils.GetPredicateTag(attPred);
				if (attTag == PredicateTagValues.AttachmentTypeWhitelist)
				{
					return attPred;
				}
			}
			return null;
		}

        /// <summary>
        /// For Discovery and Inspector: removes classifications unsupported at Version_4_SP1, turns
        /// context parameter names into numbers, and turns numeric pattern rules into pattern
        /// rules. Protector gets only the context parameter conversion.
        /// </summary>
        private void DowngradeTo34SP4L_(DlpPolicy dlpPolicy)
        {
            TRACER.Info("Downgrading policy to 3.4.4...");
            if (dlpPolicy.HasBody(PolicyFeatures.Discovery))
            {
                BasePolicyBody discoveryBody = dlpPolicy.GetBody(PolicyFeatures.Discovery);
                RemoveUnsupportedClassifications_(dlpPolicy, discoveryBody, PolicyTypes.Version_4_SP1);

                RemoveContextParametersEnum_(discoveryBody);
                DowngradeNumericPatternRules_(discoveryBody);

                dlpPolicy.SetBody(discoveryBody, 2);
            }

            if (dlpPolicy.HasBody(PolicyFeatures.Inspector))
            {
                BasePolicyBody inspectorBody = dlpPolicy.GetBody(PolicyFeatures.Inspector);
                RemoveUnsupportedClassifications_(dlpPolicy, inspectorBody, PolicyTypes.Version_4_SP1);

                RemoveContextParametersEnum_(inspectorBody);
                DowngradeNumericPatternRules_(inspectorBody);

                dlpPolicy.SetBody(inspectorBody, 2);
            }

            if (dlpPolicy.HasBody(PolicyFeatures.Protector))
            {
                BasePolicyBody protectorBody = dlpPolicy.GetBody(PolicyFeatures.Protector);

                RemoveContextParametersEnum_(protectorBody);

                dlpPolicy.SetBody(protectorBody, 5);
            }
            TRACER.Info("Finished downgrading policy to 3.4.4.");

        }

        /// <summary>
        /// Visits only inline definitions whose id matches ContextPredicates, covering both added
        /// and edited items.
        /// </summary>
        private static void RemoveContextParametersEnum_(BasePolicyBody body)
        {
            foreach (PolicyDefinition messageDef in body.InlineDefinitions)
            {
                if (DlpPolicyUtils.CompareIds(messageDef.Id, ReservedDefinitions.ContextPredicates))
                {
                    RemoveContextParametersEnum_(messageDef.ModificationsDescriptor.AddedItems);
                    RemoveContextParametersEnum_(messageDef.ModificationsDescriptor.EditedItems);
                }
            }
        }

        /// <summary>
        /// A ContextParameter already holding integer text is left as is. Any other value is parsed
        /// as a ContextParameters_344 member name and replaced by that member's integer value as
        /// text. For example, a name whose member value is 5 becomes "5". Enum.Parse throws
        /// ArgumentException for a name the enum lacks.
        /// </summary>
        private static void RemoveContextParametersEnum_(IEnumerable<DefItem> items)
        {
            int contextParameter;
            foreach (DefItem messageItem in items)
            {
                ContextPredicate contextPred = new ContextPredicate(messageItem);
                if (!int.TryParse(contextPred.ContextParameter, out contextParameter))
                {
                    ContextParameters_344 contextParameterEnum = (ContextParameters_344)Enum.Parse(typeof(ContextParameters_344), contextPred.ContextParameter);
                    // The new text is set on the ContextPredicate built over each item; no other
                    // write-back happens in this method.
                    contextPred.ContextParameter = ((int)contextParameterEnum).ToString();
                }
            }
        }

        /// <summary>
        /// Visits only inline definitions whose id matches PatternRules, covering both added and
        /// edited items.
        /// </summary>
        private static void DowngradeNumericPatternRules_(BasePolicyBody body)
        {
            foreach (PolicyDefinition messageDef in body.InlineDefinitions)
            {
                if (DlpPolicyUtils.CompareIds(messageDef.Id, ReservedDefinitions.PatternRules))
                {
                    ChangeNumericToPattern_(messageDef.ModificationsDescriptor.AddedItems);
                    ChangeNumericToPattern_(messageDef.ModificationsDescriptor.EditedItems);
                }
            }
        }

        /// <summary>
        /// Rules with the Numeric search type become Pattern rules with search provider id 2. Rules
        /// of any other search type are left untouched.
        /// </summary>
        private static void ChangeNumericToPattern_(IEnumerable<DefItem> items)
        {
            foreach (DefItem messageItem in items)
            {
                TokenizationRule tokenizationRule = new TokenizationRule(messageItem);
                if (tokenizationRule.SearchType == TokenizationRule.SearchTypes.Numeric)
                {
                    tokenizationRule.SearchType = TokenizationRule.SearchTypes.Pattern;
                    tokenizationRule.SearchProviderId = 2;
                }
            }
        }

        /// <summary>
        /// For Discovery and Inspector: removes classifications unsupported at Version_4_SP2, and
        /// Inspector also renames the Lotus Notes known application. Protector and Encryptor legacy
        /// texts are downgraded at the same level. Settings is rebuilt from its legacy text and
        /// gets two legacy items.
        /// </summary>
        private void DowngradeTo345_(DlpPolicy dlpPolicy)
        {
            TRACER.Info("Downgrading policy to 3.4.5...");
            if (dlpPolicy.HasBody(PolicyFeatures.Discovery))
            {
                BasePolicyBody discoveryBody = dlpPolicy.GetBody(PolicyFeatures.Discovery);
                RemoveUnsupportedClassifications_(dlpPolicy, discoveryBody, PolicyTypes.Version_4_SP2);

                dlpPolicy.SetBody(discoveryBody, 3);
            }
            if (dlpPolicy.HasBody(PolicyFeatures.Inspector))
            {
                BasePolicyBody inspectorBody = dlpPolicy.GetBody(PolicyFeatures.Inspector);
                RemoveUnsupportedClassifications_(dlpPolicy, inspectorBody, PolicyTypes.Version_4_SP2);
                // This moves the known applications definition from the body's named Definitions
                // into its inline definitions, filled with the items loaded from the data source.
                FixLotusNotesInKnownApplications_(inspectorBody);
                dlpPolicy.SetBody(inspectorBody, 3);
            }
            if (dlpPolicy.HasBody(PolicyFeatures.Protector))
            {
                ProtectorPolicyBody protectorBody = (ProtectorPolicyBody)dlpPolicy.GetBody(PolicyFeatures.Protector);

                string newLegacy = SecurityPolicyLegacyUtils.DowngradePolicy(protectorBody.GetLegacyBody(), 12);

                dlpPolicy.SetBody(PolicyFeatures.Protector, new ProtectorPolicyBody(newLegacy, protectorBody.Definitions, protectorBody.InlineDefinitions), 6);
            }

            if (dlpPolicy.HasBody(PolicyFeatures.Encryptor))
            {
                EncryptorPolicyBody encryptorBody = (EncryptorPolicyBody)dlpPolicy.GetBody(PolicyFeatures.Encryptor);

                string newLegacy = SecurityPolicyLegacyUtils.DowngradePolicy(encryptorBody.GetLegacyBody(), 12);
                dlpPolicy.SetBody(PolicyFeatures.Encryptor, new EncryptorPolicyBody(newLegacy), 3);
            }

            if (dlpPolicy.HasBody(PolicyFeatures.Settings))
            {
                SettingsPolicyBody settingsBody = (SettingsPolicyBody)dlpPolicy.GetBody(PolicyFeatures.Settings);
                // The body is rebuilt from its legacy text with an empty definition map and an
                // empty inline list. Any definitions it held are dropped, and every read below
                // comes from the rebuilt body.
                settingsBody = new SettingsPolicyBody(settingsBody.GetLegacyBody(), new Dictionary<string, PolicyDefinition>(), new List<PolicyDefinition>());
                
                if (settingsBody.HasItem(SettingsPolicyProperties.ContentInspection.MaxCacheSizeInMB.ToString()))
                {
                    // The cache size is copied under the legacy key FileShadowingMaxCacheSizeInMB;
                    // the original key stays as well.
                    settingsBody["FileShadowingMaxCacheSizeInMB"] = settingsBody[SettingsPolicyProperties.ContentInspection.MaxCacheSizeInMB.ToString()];
                }

                if (settingsBody.HasItem(SettingsPolicyProperties.MediaEncryption.EncryptionMode.ToString()))
                {
                    int noEncryptionMode = Convert.ToInt32(settingsBody[SettingsPolicyProperties.MediaEncryption.EncryptionMode.ToString()]);
                    // Traced through this line and Convert.ToBoolean, which is true for any
                    // non-zero value: mode 2 gives 1 and true, mode 1 gives 0 and false, mode 0
                    // gives 1 and true. An out-of-range value such as 3 gives -2 and therefore
                    // also true.
                    noEncryptionMode = noEncryptionMode == 2 ? 1 : 1 - noEncryptionMode;
                    settingsBody[SettingsPolicyProperties.MediaEncryption.EncryptionMode.ToString()] = Convert.ToBoolean(noEncryptionMode);
                }

                dlpPolicy.SetBody(settingsBody, 3);
            }
            TRACER.Info("Finished downgrading policy to 3.4.5.");
        }

        /// <summary>
        /// Fetches the shared known applications definition with all its items from the data
        /// source. It renames the first item valued "Lotus Notes 8.0" to "Lotus Notes", then moves
        /// the definition from the named Definitions into the inline list, so the changed copy
        /// travels with the policy. Does nothing when the body does not reference that definition.
        /// </summary>
        private static void FixLotusNotesInKnownApplications_(BasePolicyBody body)
        {
            PolicyDefinition knownApplicationsDefinition = GetDefinitionWithAllItems_(body, ReservedDefinitions.KnownApplicationsDefinition.ToString());
            if (knownApplicationsDefinition == null)
            {
                return;
            }

            ChangeItemValue_(knownApplicationsDefinition, "Lotus Notes 8.0", "Lotus Notes");

            body.Definitions.Remove(ReservedDefinitions.KnownApplicationsDefinition.ToString());
            body.InlineDefinitions.Add(knownApplicationsDefinition);
        }

        /// <summary>
        /// Returns null when the body's Definitions map has no entry under this name. Otherwise it
        /// asks the data source for the definition's items, starting at offset 0 with a page size
        /// of 1000, and adds each one as an added item of the same PolicyDefinition object held in
        /// the map. hasMoreData is not read, so at most the first 1000 items are added.
        /// </summary>
        private static PolicyDefinition GetDefinitionWithAllItems_(BasePolicyBody body, string definitionName)
        {
            if (!body.Definitions.ContainsKey(definitionName))
            {
                return null;
            }

            PolicyDefinition result = body.Definitions[definitionName];

            Boolean hasMoreData = false;
            uint totalNumOfItems = 0;
            IList<DefItem> addedItems = policyDataSource_.GetAllDefItems(result.Id, 1000U, 0U, null, false, false, false, null, out hasMoreData, out totalNumOfItems);
            foreach (DefItem messageItem in addedItems)
            {
                result.ModificationsDescriptor.AddItem(messageItem);
            }

            return result;
        }

        /// <summary>
        /// Uses an exact, case-sensitive string comparison and changes only the first matching
        /// item.
        /// </summary>
        private static void ChangeItemValue_(PolicyDefinition def, string oldVal, string newVal)
        {
            foreach (DefItem messageItem in def.ModificationsDescriptor.AddedItems)
            {
                if (messageItem.Value == oldVal)
                {
                    messageItem.Value = newVal;
                    break;
                }
            }
        }

        /// <summary>
        /// Settings keeps only three kinds of admin end user messages. Inspector is disabled when a
        /// StampTypeA rule exists or destination group rules cannot be merged. Protector gets wifi
        /// rule weights unless isLegacy, and loses anti-virus messages. ProtectorAgent text is
        /// translated. Publish passes its old-format flag as isLegacy.
        /// </summary>
        private void DowngradeTo345GA_(DlpPolicy dlpPolicy, Boolean isLegacy)
        {
            TRACER.Info("Downgrading policy to 3.4.5GA...");
            if (dlpPolicy.HasBody(PolicyFeatures.Settings))
            {
                BasePolicyBody settingsBody = dlpPolicy.GetBody(PolicyFeatures.Settings);

                RemoveAdminEndUserMessages_(settingsBody);              
                dlpPolicy.SetBody(settingsBody, 4);
            }
            if (dlpPolicy.HasBody(PolicyFeatures.Inspector))
            {
                BasePolicyBody inspectorBody = dlpPolicy.GetBody(PolicyFeatures.Inspector);
                // The || short-circuits, so when a StampTypeA rule is found, the destination group
                // merge is not run before the policy is disabled.
                if (!CheckSecurityActionSupportedIn345GA_(inspectorBody) || !RemoveDestinationGroupsDSRsFor345GA_(inspectorBody))
                    DisablePolicy_(dlpPolicy, inspectorBody);
                dlpPolicy.SetBody(inspectorBody, 3);
            }
            if (dlpPolicy.HasBody(PolicyFeatures.Protector))
            {
                BasePolicyBody protectorBody = dlpPolicy.GetBody(PolicyFeatures.Protector);

                if (!isLegacy)
                    AddWifiRuleWeights_(protectorBody);
                RemoveAVMessagesFromPolicy_(protectorBody);
                dlpPolicy.SetBody(protectorBody, 7);
            }
            if (dlpPolicy.HasBody(PolicyFeatures.ProtectorAgent))
            {
                ProtectorAgentPolicyBody agentBody = (ProtectorAgentPolicyBody)dlpPolicy.GetBody(PolicyFeatures.ProtectorAgent);
                string newLegacy = TranslationSink.DowngradeTo345(agentBody.ToString());
                dlpPolicy.SetBody(new ProtectorAgentPolicyBody(newLegacy), ProtectorAgentPolicyBody.Version);
            }

            TRACER.Info("Finished downgrading policy to 3.4.5GA.");
        }

        /// <summary>
        /// Looks for two inline definitions: the one named with the EndUserMessages prefix, which
        /// holds rule references to messages, and the AdminEndUserMessages one. When several match,
        /// the last one wins. Only PolicyFeedback, ClassificationHit and PatternVerified messages
        /// are kept, then only references that point to a kept message. Nothing changes if either
        /// definition is missing.
        /// </summary>
        private static void RemoveAdminEndUserMessages_(BasePolicyBody body)
        {
            PolicyDefinition securityRulesDef = null;
            PolicyDefinition messagesDef = null;


            //Find both security and messages definitions
            foreach (PolicyDefinition policyDefinition in body.InlineDefinitions)
            {
                // The else-if means a definition matching the name prefix is never also tested by
                // id.
                if (policyDefinition.Name.StartsWith(LegacyDefinitionPrefixes.EndUserMessages))
                {
                    securityRulesDef = policyDefinition;
                }
                else if (DlpPolicyUtils.CompareIds(policyDefinition.Id, ReservedDefinitions.AdminEndUserMessages))
                {
                    messagesDef = policyDefinition;
                }
            }

            if (securityRulesDef == null || messagesDef == null)
            {
                return;
            }

            //Remove messages, and fix dsrs       
            ICollection<DefItem> messagesToKeep = GetRelevantMessages3_4_5GA_(messagesDef);
            // Messages are rewritten before references are filtered; both steps use the same
            // messagesToKeep collection.
            RewriteItems_(messagesDef, messagesToKeep);
            RewriteItems_(securityRulesDef, GetMessageReferences_(securityRulesDef, messagesToKeep));                
        }

        /// <summary>
        /// Reads each message's AdminMessageType attribute as an enum name. Enum.Parse throws
        /// ArgumentException for a name that AdminMessageTypes lacks.
        /// </summary>
        private static List<DefItem> GetRelevantMessages3_4_5GA_(PolicyDefinition messageDef)
        {
            List<DefItem> result = new List<DefItem>();
            foreach (DefItem messageItem in messageDef.ModificationsDescriptor.AddedItems)
            {
                MessageCenterLayout mcLayoutRender = new MessageCenterLayout(messageItem);
                AdminMessageTypes messageType = (AdminMessageTypes)Enum.Parse(typeof(AdminMessageTypes), mcLayoutRender[MessageCenterLayout.AttributeNames.AdminMessageType]);
                if (messageType == AdminMessageTypes.PolicyFeedback || messageType == AdminMessageTypes.ClassificationHit || messageType == AdminMessageTypes.PatternVerified)  
                    result.Add(messageItem);
            }
            return result;
        }

        /// <summary>
        /// Returns false as soon as any added rule has the StampTypeA action, and true when none
        /// does, including when there are no rules.
        /// </summary>
        private static bool CheckSecurityActionSupportedIn345GA_(BasePolicyBody body)
        {
            PolicyDefinition securityRulesDef = FindInlineDef_(body, ReservedDefinitions.SecurityRules);
            foreach (DefItem messageItem in securityRulesDef.ModificationsDescriptor.AddedItems)
            {
                DataSecurityRule dataRule = new DataSecurityRule(messageItem);
                if (SecurityActions.StampTypeA == dataRule.Action)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Groups rules by channel and path. For each main rule that has destination group rules,
        /// it builds an OR predicate from the group rules' blacklist context predicates and
        /// attaches it to the main rule. The security rules definition is then refilled with only
        /// the main rules, so group rules whose key has no main rule are left out. Returns false
        /// when any group failed CanDowngradeWhitelist_, though all groups are still merged.
        /// </summary>
        private static bool RemoveDestinationGroupsDSRsFor345GA_(BasePolicyBody body)
        {
            bool canBeDowngraded = true;
            PolicyDefinition securityRulesDef = FindInlineDef_(body, ReservedDefinitions.SecurityRules);

            Dictionary<string, List<DataSecurityRule>> destinationGroupsDSRs;
            Dictionary<string, DataSecurityRule> mainDsrs = SortDSRsByChannel_(securityRulesDef, out destinationGroupsDSRs);
            List<DefItem> items = new List<DefItem>();
            foreach (KeyValuePair<string, DataSecurityRule> kvp in mainDsrs)
            {
                List<DataSecurityRule> destGroupsDSRs;
                if (!destinationGroupsDSRs.TryGetValue(kvp.Key, out destGroupsDSRs))
                {
                    // A main rule without destination group rules is kept as it was.
                    items.Add(kvp.Value.ToDefItem());//keep the original mainDsr
                }
                else
                {
                    DataSecurityRule mainDsr = kvp.Value;
                    bool isMainDsrConfigured = Caltavex.Common.Policy.Inspector.RulesUtils.IsConfigured(mainDsr);
                    // The check uses the configured state computed from the main rule before any
                    // of its fields are changed below.
                    if (!CanDowngradeWhitelist_(isMainDsrConfigured, destGroupsDSRs))
                        canBeDowngraded = false;
                    
                    List<BasePredicate> blacklistPredicates = new List<BasePredicate>();
                    foreach (DataSecurityRule pathDSRs in destGroupsDSRs)
                    {
                        blacklistPredicates.Add(Caltavex.Common.Policy.Inspector.RulesUtils.GetBlacklistContextPredicate(pathDSRs));
                    }
                    // The first group rule supplies the blacklist predicate shell and, when the
                    // main rule is not configured, the action, event action, monitoring level and
                    // message.
                    DataSecurityRule rule = destGroupsDSRs[0];
                    // The first rule's blacklist complex predicate is reused: its children are
                    // replaced by every collected blacklist predicate, and a new OR predicate is
                    // built from the result. Example: two Email group rules with blacklist
                    // contexts A and B give OR(A, B).
                    ComplexPredicate complexPred = Caltavex.Common.Policy.Inspector.RulesUtils.GetBlacklistComplexPredicate(rule);

                    //Build the new complex predicate with all the values from the destination groups dsrs
                    complexPred = new ComplexPredicate(UpdateComplexPred_(complexPred, blacklistPredicates));
                    complexPred.Operator = PredicateOps.OR;

                    if (isMainDsrConfigured)
                    {
                        // The first group rule's top predicate has its children replaced by just
                        // the OR predicate, and an AND predicate is built from it.
                        complexPred = new ComplexPredicate(UpdateComplexPred_(rule.Predicate, new ComplexPredicate[]{ complexPred }));
                        complexPred.Operator = PredicateOps.AND;
                    }
                    else//no configured main dsr, no need for the complex pred
                    {
                        // When the main rule is not configured, it takes over the group's action
                        // settings and message instead of gaining an extra AND layer.
                        mainDsr.Action = rule.Action;
                        mainDsr.EventAction = rule.EventAction;
                        mainDsr.MonitoringLevel = rule.MonitoringLevel;
                        mainDsr.Message = rule.Message;
                        DefItem newDsr = mainDsr.ToDefItem();
                        newDsr.ChildrenString = DefinitionRelationParsers.GetChildrenString(newDsr.Children);                        
                    }

                    // The new predicate goes into the first complex child of the main rule's
                    // predicate, or into the top predicate itself when it has no complex child.
                    ComplexPredicate rulesComplexPred = mainDsr.Predicate;
                    foreach (BasePredicate childPred in mainDsr.Predicate.Children)
                    {
                        if (childPred.Type == PredicateTypes.ComplexPredicate)
                        {
                            rulesComplexPred = childPred as ComplexPredicate;
                            break;
                        }                        
                    }

                    // The children are copied first because UpdateComplexPred_ clears the same
                    // predicate's child list before adding the given ones.
                    List<BasePredicate> predicates = new List<BasePredicate>(rulesComplexPred.Children);
                    predicates.Add(complexPred);
                    UpdateComplexPred_(rulesComplexPred, predicates);

                    items.Add(mainDsr.ToDefItem());

                }

            }
            // The definition is refilled in the enumeration order of the main rules dictionary.
            securityRulesDef.ModificationsDescriptor.Clear();
            foreach (DefItem item in items)
            {
                securityRulesDef.ModificationsDescriptor.AddItem(item);
            }

            return canBeDowngraded;

        }

        /// <summary>
        /// Returns false when the main rule is configured and any group rule is configured too. It
        /// also returns false when any group rule differs from the first in action, event action or
        /// monitoring level. Example: a configured main rule plus two Block rules, one of them
        /// configured, gives false. The list is never empty, because SortDSRsByChannel_ creates a
        /// list only when it adds a rule to it.
        /// </summary>
        private static bool CanDowngradeWhitelist_(bool isMainDsrConfigured, List<DataSecurityRule> destGroupsDSRs)
        {
            DataSecurityRule rule = destGroupsDSRs[0];
            foreach (DataSecurityRule dependentDSR in destGroupsDSRs)
            {
                if ((isMainDsrConfigured && Caltavex.Common.Policy.Inspector.RulesUtils.IsConfigured(dependentDSR)) ||
                    dependentDSR.Action != rule.Action || dependentDSR.EventAction != rule.EventAction || dependentDSR.MonitoringLevel != rule.MonitoringLevel)
                {
                    return false;
                } 
            }
            return true;
        }

        /// <summary>
        /// The key is the channel name, with the shortest path appended when it is not empty. Rules
        /// that have a blacklist complex predicate go, in order, into the per-key list returned
        /// through destGroupsDSRs. All other rules go into the returned map, where a later rule
        /// with the same key overwrites an earlier one.
        /// </summary>
        private static Dictionary<string, DataSecurityRule> SortDSRsByChannel_(PolicyDefinition securityRulesDef, out Dictionary<string, List<DataSecurityRule>> destGroupsDSRs)
        {
            Dictionary<string, DataSecurityRule> mainDsrsPerChannel = new Dictionary<string, DataSecurityRule>();
            destGroupsDSRs = new Dictionary<string, List<DataSecurityRule>>();
            foreach (DefItem messageItem in securityRulesDef.ModificationsDescriptor.AddedItems)
            {
                DataSecurityRule dataRule = new DataSecurityRule(messageItem);
                string shortestPath;
                Channels channel = Caltavex.Common.Policy.Inspector.RulesUtils.GetRelatedChannel(dataRule, out shortestPath);
                string chanPath = channel.ToString();
                if (!string.IsNullOrEmpty(shortestPath))
                    chanPath += shortestPath;                
                if (Caltavex.Common.Policy.Inspector.RulesUtils.GetBlacklistComplexPredicate(dataRule) != null)
                {
                    List<DataSecurityRule> destGroupRules;
                    if (!destGroupsDSRs.TryGetValue(chanPath, out destGroupRules))
                    {
                        destGroupRules = new List<DataSecurityRule>();
                        destGroupsDSRs.Add(chanPath, destGroupRules);
                    }
                    destGroupRules.Add(dataRule);
                }
                else
                {
                    mainDsrsPerChannel[chanPath] = dataRule;
                }
                
            }
            return mainDsrsPerChannel;
        }

        /// <summary>
        /// Settings loses items newer than this format. Inspector gets legacy data stamps, has
        /// sensitivity levels cleared and verifier type names rewritten. Discovery gets only the
        /// verifier rewrite.
        /// </summary>
        private static void DowngradeTo346_(DlpPolicy dlpPolicy)
        {
            TRACER.Info("Downgrading policy to 3.4.6...");
            if (dlpPolicy.HasBody(PolicyFeatures.Settings))
            {
                BasePolicyBody settingsBody = dlpPolicy.GetBody(PolicyFeatures.Settings);

                RemovePre347Settings_(settingsBody);

                dlpPolicy.SetBody(settingsBody, 5);
            }
            if (dlpPolicy.HasBody(PolicyFeatures.Inspector))
            {
                BasePolicyBody inspectorBody = dlpPolicy.GetBody(PolicyFeatures.Inspector);

                // Stamping runs first and reads the sensitivity level of each rule's tag
                // predicates; DowngradeSensitivity_ then clears SensitivityLevel on the
                // classification rule items.
                DowngradeDataStamping_(inspectorBody);
                DowngradeSensitivity_(inspectorBody);
                DowngradePatternRuleVerifiersTo346_(inspectorBody);

                dlpPolicy.SetBody(inspectorBody, 4);
            }
            if (dlpPolicy.HasBody(PolicyFeatures.Discovery))
            {
                BasePolicyBody discoveryBody = dlpPolicy.GetBody(PolicyFeatures.Discovery);
                DowngradePatternRuleVerifiersTo346_(discoveryBody);
                dlpPolicy.SetBody(discoveryBody, 3);
            }
            TRACER.Info("Finished downgrading policy to 3.4.6.");
        }

        /// <summary>
        /// Removes the sensitivity levels, scheduled tasks, task frequency and file shadowing
        /// configuration items when present. It also strips sensitivity from the classification
        /// rules metadata XML. The cast assumes the body passed in is a SettingsPolicyBody.
        /// </summary>
        private static void RemovePre347Settings_(BasePolicyBody body)
        {
            SettingsPolicyBody settingsBody = (SettingsPolicyBody)body;

            string scfg = SettingsPolicyProperties.ContentInspection.SensitivityLevels.ToString();
            if (settingsBody.HasItem(scfg))
            {
                settingsBody.RemoveItem(scfg);
            }

            scfg = SettingsPolicyProperties.ScheduledTasks.Tasks.ToString();
            if (settingsBody.HasItem(scfg))
            {
                settingsBody.RemoveItem(scfg);
            }

            scfg = SettingsPolicyProperties.ScheduledTasks.Frequency.ToString();
            if (settingsBody.HasItem(scfg))
            {
                settingsBody.RemoveItem(scfg);
            }

            scfg = SettingsPolicyProperties.FileShadowing.Configuration.ToString();
            if (settingsBody.HasItem(scfg))
            {
                settingsBody.RemoveItem(scfg);
            }

            scfg = SettingsPolicyProperties.ContentInspection.CRMetadata.ToString();
            if (settingsBody.HasItem(scfg))
            {
                settingsBody[scfg] = RemoveSensitivityFromRulesMetadata_(settingsBody[scfg].ToString());
            }
        }

        /// <summary>
        /// XmlResolver is set to null before loading, so no external resources referenced by the
        /// text are fetched. The "sensitivity" child is removed from each child of the CRMetadata
        /// root element. InnerXml of the document returns the full serialized text.
        /// </summary>
        private static string RemoveSensitivityFromRulesMetadata_(string currentText)
        {
            XmlDocument metadataDoc = new XmlDocument();
            metadataDoc.XmlResolver = null;
            metadataDoc.LoadXml(currentText);

            foreach (XmlNode classificationRule in metadataDoc["CRMetadata"].ChildNodes)
            {
                classificationRule.RemoveChild(classificationRule.SelectSingleNode("sensitivity"));
            }

            return metadataDoc.InnerXml;
        }

        /// <summary>
        /// Each labelled e-mail rule gets a legacy data stamp item, built from the global settings
        /// sensitivity templates. All stamps share one offline definition, which holds every
        /// stamp item.
        /// </summary>
        private static void DowngradeDataStamping_(BasePolicyBody basePolicyBody)
        {
            PolicyDefinition securityRulesDef = FindInlineDef_(basePolicyBody, ReservedDefinitions.SecurityRules);
            if (securityRulesDef == null)
            {
                return;
            }

            // The global settings policy is read from the shared data source, because the
            // sensitivity templates live there and not in the policy being downgraded.
            DlpPolicy settingsPolicy = policyDataSource_.GetPolicy(ReservedPolicyIds.ReservedIds.GlobalSettings, false, true);
            SettingsPolicyBody settingsPolicyBody = (SettingsPolicyBody)settingsPolicy.GetBody(PolicyFeatures.Settings);

            string stamp = String.Empty;

            List<DefItem> addedRule = new List<DefItem>();
            PolicyDefinition dataStampDef = null;

            // Only Email channel rules with DataLabel set to Yes get a stamp; the others are
            // carried over by UpdateDef_ below.
            foreach (DefItem messageItem in securityRulesDef.ModificationsDescriptor.AddedItems)
            {
                DataSecurityRule dataRule = new DataSecurityRule(messageItem);
                Channels ruleChannel = RulesUtils.GetRelatedChannel(dataRule);
                if (ruleChannel == Channels.Email &&
                    dataRule.DataLabel == DataLabeling.Yes)
                {
                    stamp = GetDataStamp_(settingsPolicyBody, dataRule);
                    // An empty template means no stamp for this rule, so no definition is created
                    // for it.
                    if (!string.IsNullOrEmpty(stamp))
                    {
                        if (dataStampDef == null)
                        {
                            // The stamp definition is created once, on the first rule that yields
                            // a template, and shared by all later stamps.
                            dataStampDef = CreateDataStempDef_();
                        }

                        DataStamp stampObj = new DataStamp(dataStampDef, true, stamp);
                        // Each stamp gets the next value from the static counter through GetId_.
                        DefItem addedStamp = DefItem.CreateDefItem(GetId_(), stampObj.ToDefItem(), dataStampDef, false);
                        // The stamp's own item has no id; only its copy with an id is published.
                        dataStampDef.ModificationsDescriptor.RemoveItem(stampObj.ToDefItem(false));

                        // The legacy rule is built from the original rule item and pointed at the
                        // stamp copy that carries the id. Its children string is then recomputed
                        // so that the rule's references include the stamp.
                        LegacyDataSecurityRule newRule = new LegacyDataSecurityRule(messageItem);
                        stampObj = new DataStamp(addedStamp);
                        newRule.DataStamp = stampObj;
                        DefItem dsrDefItem = newRule.ToDefItem();

                        dsrDefItem.ChildrenString = DefinitionRelationParsers.GetChildrenString(dsrDefItem.Children);
                        addedRule.Add(dsrDefItem);

                        // The id-carrying stamp item is added to the shared definition after the
                        // rule references it.
                        dataStampDef.ModificationsDescriptor.AddItem(stampObj.ToDefItem());
                    }
                }
            }

            // The added items become the stamped legacy rules followed by every original rule with
            // DataLabel cleared.
            UpdateDef_(securityRulesDef, addedRule);

            if (dataStampDef != null)
            {
                // The stamp definition is added to the body only when at least one stamp was made.
                basePolicyBody.InlineDefinitions.Add(dataStampDef);
            }
        }

        /// <summary>
        /// The original items are wrapped before Clear, because Clear empties the AddedItems list
        /// the first loop reads. The legacy rules come first, then every original rule with
        /// DataLabel set to null.
        /// </summary>
        private static void UpdateDef_(PolicyDefinition refDef, List<DefItem> legacyRules)
        {
            List<DataSecurityRule> dsrs = new List<DataSecurityRule>();

            foreach (DefItem messageItem in refDef.ModificationsDescriptor.AddedItems)
            {
                DataSecurityRule dsr = new DataSecurityRule(messageItem);
                dsr.DataLabel = null;
                dsrs.Add(dsr);
            }

            refDef.ModificationsDescriptor.Clear();

            foreach (DefItem legacyDsr in legacyRules)
            {
                refDef.ModificationsDescriptor.AddItem(legacyDsr.ToDefItem());
            }

            foreach (DataSecurityRule dsr in dsrs)
            {
                refDef.ModificationsDescriptor.AddItem(dsr.ToDefItem());
            }

        }

        /// <summary>
        /// Increments the counter and returns it. At int.MaxValue - 1 it wraps to 0 instead, so it
        /// never overflows. Example: a fresh counter at 1 returns 2; at 2147483646 the next call
        /// returns 0.
        /// </summary>
        private static int GetId_()
        {
            if (idCounter_ < int.MaxValue -1)
            {
                idCounter_++;
            }
            else
            {
                idCounter_ = 0;
            }
            return idCounter_;
        }

        /// <summary>
        /// Builds an offline definition named after LegacyDefinitions.DataStamp. It then turns it
        /// into a full definition whose id is that enum member's integer value.
        /// </summary>
        private static PolicyDefinition CreateDataStempDef_()
        {
            PolicyDefinition def = PolicyDefinition.CreateOfflineDefinition(false);
            def.Name = LegacyDefinitions.DataStamp.ToString();
            def = PolicyDefinition.CreateDefinition(def, (int)LegacyDefinitions.DataStamp, 1u);
            return def;
        }

        /// <summary>
        /// A rule with no predicate children gets the basic email template. Otherwise the first tag
        /// predicate decides. If its rule has a sensitivity level and the mode is not Basic, the
        /// template of the level with that exact name is used, and if no level has that name the
        /// loop moves on to later children. If not, the basic template is used. A rule with
        /// children but no deciding tag predicate gets an empty string, meaning no stamp.
        /// </summary>
        private static string GetDataStamp_(SettingsPolicyBody settingsPolicyBody, DataSecurityRule securityRule)
        {
            SensitivityLevelsConfig sensitivityLveles = new SensitivityLevelsConfig(Convert.ToString(settingsPolicyBody[CONFIG_NAME]));

            if (securityRule.Predicate.Children.Count > 0)
            {
                foreach (BasePredicate predicate in securityRule.Predicate.Children)
                {
                    if (predicate.Type == PredicateTypes.TagPredicate)
                    {
                        ClassificationRule rule = ((TagPredicate)predicate).Rule;
                        if (!string.IsNullOrEmpty(rule.SensitivityLevel) 
                            && sensitivityLveles.GetMode() != SensitivityLevelsConfig.Modes.Basic)
                        {
                            foreach (SensitivityLevel sensitivityLevel in sensitivityLveles.Levels)
                            {
                                if (sensitivityLevel.Name == rule.SensitivityLevel)
                                {
                                    return sensitivityLevel.Template[DataLabel.Types.Email].GetFormat(DataLabel.Formats.Original);
                                }
                            }

                        }
                        else
                        {
                            return sensitivityLveles.BasicTemplate[DataLabel.Types.Email].GetFormat(DataLabel.Formats.Original);
                        }
                    }
                }

            }
            else
            {
                return sensitivityLveles.BasicTemplate[DataLabel.Types.Email].GetFormat(DataLabel.Formats.Original);
            }

            return String.Empty;
        }

        /// <summary>
        /// Sets SensitivityLevel to null on every added classification rule item; does nothing when
        /// the definition is absent.
        /// </summary>
        private static void DowngradeSensitivity_(BasePolicyBody body)
        {
            PolicyDefinition discoveryPolicyDef = FindInlineDef_(body, ReservedDefinitions.ClassificationRules);
            if (discoveryPolicyDef == null)
            {
                return;
            }
            foreach (DefItem messageItem in discoveryPolicyDef.ModificationsDescriptor.AddedItems)
            {
                ClassificationRule dataRule = new ClassificationRule(messageItem);
                dataRule.SensitivityLevel = null;
            }
        }

        /// <summary>
        /// For each verifier item, the captured type text has every "." replaced, so "Lib.Luhn"
        /// becomes "Lib.Backend.Agent.Controller.Classifier.Verifiers.Luhn". A type with two dots
        /// gets two insertions. The captured assembly text is then replaced by
        /// "Backend.Agent.Controller". Both replacements apply to every occurrence in the whole
        /// item XML, not only inside the matched element.
        /// </summary>
        private static void DowngradePatternRuleVerifiersTo346_(BasePolicyBody basePolicybody)
        {
            PolicyDefinition patternRulesDef = FindInlineDef_(basePolicybody, ReservedDefinitions.PatternVerifiers);
            if (patternRulesDef == null)
            {
                return;
            }

            Regex typeRegex = new Regex("<type>(.+)</type>");
            Regex assemblyRegex = new Regex("<assembly>(.+)</assembly>");

            List<DefItem> items = new List<DefItem>();

            foreach (DefItem item in patternRulesDef.ModificationsDescriptor.AddedItems)
            {
                string xmlValue = item.Value;

                string originalType = typeRegex.Match(xmlValue).Groups[1].Value;
                string type = originalType.Replace(".", ".Backend.Agent.Controller.Classifier.Verifiers.");

                string assembly = assemblyRegex.Match(xmlValue).Groups[1].Value;
                
                xmlValue = xmlValue.Replace(originalType, type);
                xmlValue = xmlValue.Replace(assembly, "Backend.Agent.Controller");

                item.Value = xmlValue;
                items.Add(item);
            }

            // The items were collected first so the descriptor can be cleared and refilled in the
            // same order.
            patternRulesDef.ModificationsDescriptor.Clear();

            foreach (DefItem item in items)
            {
                patternRulesDef.ModificationsDescriptor.AddItem(item );
            }
        }

        /// <summary>
        /// Inspector loses Cloud Storage rules and classifications unsupported at Version_4_SP5,
        /// and is disabled when any rule encrypts files. Discovery loses unsupported
        /// classifications. Protector legacy text is downgraded and ProtectorAgent text translated.
        /// Settings drops the encryption-canceled end user message.
        /// </summary>
        private void DowngradeTo347_(DlpPolicy dlpPolicy)
        {
            TRACER.Info("Downgrading policy to 3.4.7...");
            if (dlpPolicy.HasBody(PolicyFeatures.Inspector))
            {
                BasePolicyBody inspectorBody = dlpPolicy.GetBody(PolicyFeatures.Inspector);
                RemoveCloudStorageDSR_(inspectorBody);
                RemoveUnsupportedClassifications_(dlpPolicy, inspectorBody, PolicyTypes.Version_4_SP5);
                // This check runs after classification removal, so disabling renames a policy that
                // may already have been renamed there.
                if (!CheckSecurityActionSupportedIn347_(inspectorBody))
                {
                    DisablePolicy_(dlpPolicy, inspectorBody);
                }
                dlpPolicy.SetBody(inspectorBody, 9);
            }
            if (dlpPolicy.HasBody(PolicyFeatures.Discovery))
            {
                BasePolicyBody discoveryBody = dlpPolicy.GetBody(PolicyFeatures.Discovery);
                RemoveUnsupportedClassifications_(dlpPolicy, discoveryBody, PolicyTypes.Version_4_SP5);
				dlpPolicy.SetBody(discoveryBody, 4);
            }
            if (dlpPolicy.HasBody(PolicyFeatures.Protector))
            {
                ProtectorPolicyBody protectorBody = (ProtectorPolicyBody)dlpPolicy.GetBody(PolicyFeatures.Protector);

                string newLegacy = SecurityPolicyLegacyUtils.DowngradePolicy(protectorBody.GetLegacyBody(), 13);
                dlpPolicy.SetBody(PolicyFeatures.Protector, new ProtectorPolicyBody(newLegacy, protectorBody.Definitions, protectorBody.InlineDefinitions), 8);
            }
            if (dlpPolicy.HasBody(PolicyFeatures.ProtectorAgent))
            {
                ProtectorAgentPolicyBody agentBody = (ProtectorAgentPolicyBody)dlpPolicy.GetBody(PolicyFeatures.ProtectorAgent);
                string newLegacyAgent = TranslationSink.DowngradeTo347(agentBody.ToString());
                dlpPolicy.SetBody(new ProtectorAgentPolicyBody(newLegacyAgent), ProtectorAgentPolicyBody.Version);
            }
            if (dlpPolicy.HasBody(PolicyFeatures.Settings))
            {
                BasePolicyBody settingsBody = dlpPolicy.GetBody(PolicyFeatures.Settings);

                RemoveMissingEncryptionAppEndUserMessage_(settingsBody);

                dlpPolicy.SetBody(settingsBody, 6);
            }
            TRACER.Info("Finished downgrading policy to 3.4.7.");
        }

        /// <summary>
        /// Finds the same two definitions as RemoveAdminEndUserMessages_, with the last match
        /// winning. It keeps every message except EncryptionCanceled, then keeps only references to
        /// those messages. Nothing changes if either definition is missing.
        /// </summary>
        private static void RemoveMissingEncryptionAppEndUserMessage_(BasePolicyBody body)
        {
            PolicyDefinition securityRulesDef = null;
            PolicyDefinition messagesDef = null;


            //Find both security and messages definitions
            foreach (PolicyDefinition policyDefinition in body.InlineDefinitions)
            {
                if (policyDefinition.Name.StartsWith(LegacyDefinitionPrefixes.EndUserMessages))
                {
                    securityRulesDef = policyDefinition;
                }
                else if (DlpPolicyUtils.CompareIds(policyDefinition.Id, ReservedDefinitions.AdminEndUserMessages))
                {
                    messagesDef = policyDefinition;
                }
            }

            if (securityRulesDef == null || messagesDef == null)
            {
                return;
            }
            //Remove messages, and fix dsrs       
            ICollection<DefItem> messagesToKeep = GetRelevantMessages3_4_8_(messagesDef);
            RewriteItems_(messagesDef, messagesToKeep);
            RewriteItems_(securityRulesDef, GetMessageReferences_(securityRulesDef, messagesToKeep));
        }

        /// <summary>
        /// Parses each message's AdminMessageType attribute as an enum name; Enum.Parse throws
        /// ArgumentException for an unknown name.
        /// </summary>
        private static List<DefItem> GetRelevantMessages3_4_8_(PolicyDefinition messageDef)
        {
            List<DefItem> result = new List<DefItem>();
            foreach (DefItem messageItem in messageDef.ModificationsDescriptor.AddedItems)
            {
                MessageCenterLayout mcLayoutRender = new MessageCenterLayout(messageItem);
                AdminMessageTypes messageType = (AdminMessageTypes)Enum.Parse(typeof(AdminMessageTypes), mcLayoutRender[MessageCenterLayout.AttributeNames.AdminMessageType]);
                if (messageType != AdminMessageTypes.EncryptionCanceled)
                    result.Add(messageItem);
            }
            return result;
        }

        /// <summary>
        /// Returns false at the first rule whose action is EncryptFile, and true when none has it.
        /// </summary>
        private static bool CheckSecurityActionSupportedIn347_(BasePolicyBody body)
        {
            PolicyDefinition securityRulesDef = FindInlineDef_(body, ReservedDefinitions.SecurityRules);
            foreach (DefItem messageItem in securityRulesDef.ModificationsDescriptor.AddedItems)
            {
                DataSecurityRule dataRule = new DataSecurityRule(messageItem);
                if (SecurityActions.EncryptFile == dataRule.Action)
                {
                    TRACER.Info("Detected a rule with encrypt file security action - policy is NA");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Keeps rules whose related channel is not CloudStorage. When the kept count equals the
        /// original count, nothing was removed, so the definition is left untouched and nothing is
        /// traced.
        /// </summary>
        private static void RemoveCloudStorageDSR_(BasePolicyBody basePolicyBody)
        {
            PolicyDefinition securityRulesDef = FindInlineDef_(basePolicyBody, ReservedDefinitions.SecurityRules);

            if (securityRulesDef == null)
            {
                return;
            }
            List<DefItem> remainRules = new List<DefItem>();
            foreach (DefItem messageItem in securityRulesDef.ModificationsDescriptor.AddedItems)
            {
                DataSecurityRule dataRule = new DataSecurityRule(messageItem);
                Channels relatedChannel = RulesUtils.GetRelatedChannel(dataRule);
                if (relatedChannel != Channels.CloudStorage)
                {
                    remainRules.Add(messageItem);
                }
            }
            if (remainRules.Count == securityRulesDef.ModificationsDescriptor.AddedItems.Count)
            {
                return;
            }
            TRACER.Info("Removing Cloud Storage data security rule from policy.");
            ReplaceAddedItems_(securityRulesDef, remainRules);
        }

		/// <summary>
		/// The data source is stored in a static field, so building a second sink changes what
		/// every earlier instance's static helpers read.
		/// </summary>
		public DlpDowngradeSink(IPolicyDataSource policyDataSource, ResourceManager resourceMgr, bool convertToText)
		{
			this.convertToText_ = convertToText;
			this.resourceMgr_ = resourceMgr;
			DlpDowngradeSink.policyDataSource_ = policyDataSource;
		}

		/// <summary>
		/// Empty, because the sink holds nothing to release.
		/// </summary>
		public void Dispose()
		{
		}

		public string Name
		{
			get
			{
				// Reports the class name, "DlpDowngradeSink".
				return typeof(DlpDowngradeSink).Name;
			}
		}

		public bool IsMandatory
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Each policy in the dictionary is changed in place through its PublishedPolicy. A step
		/// runs when the key shares a bit with the mask of all PolicyTypes values from
		/// Version_3_SP3 up to that step's version, or when the policy is in the old format. Steps
		/// are ordered from the newest format to the oldest, so a target matched by a lower step
		/// also passes through every newer step first.
		/// </summary>
		public void Publish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, CultureInfo targetCulture, IConfiguration persist)
		{
			foreach (KeyValuePair<PolicyTypes, PublishedPolicy> policyPair in policies)
			{
                // Old format means the key has any bit of the 15360 mask set. Such policies skip
                // DowngradeDlpPolicy_ and the ask-user step, run every version step, and finish
                // with DowngradeTo33_.
                bool oldFormat = ((int)policyPair.Key & 15360) > 0;

                TRACER.Info("Downgrading policy '{0}', PolicyTypes='{1}'.", policyPair.Value.Policy.Name, policyPair.Key);

                if (!oldFormat)
                {
                    // The custom device group cleanup runs only for policies not in the old
                    // format, and before any version step.
                    DowngradeDlpPolicy_(policyPair.Value.Policy);
                }

                if (((int)policyPair.Key & (int)Bitwise34Versions_(PolicyTypes.Version_4_SP5)) > 0 || oldFormat)
                {
                    DowngradeTo347_(policyPair.Value.Policy);
                }

                if (((int)policyPair.Key & (int)Bitwise34Versions_(PolicyTypes.Version_4_SP4)) > 0 || oldFormat)
                {
                    DowngradeTo346_(policyPair.Value.Policy);
                }

                if (((int)policyPair.Key & (int)Bitwise34Versions_(PolicyTypes.Version_4_SP3)) > 0 || oldFormat)
                {
                    DowngradeTo345GA_(policyPair.Value.Policy, oldFormat);
                }

                if (((int)policyPair.Key & (int)Bitwise34Versions_(PolicyTypes.Version_4_SP2)) > 0 || oldFormat)
                {
                    DowngradeTo345_(policyPair.Value.Policy);
                }

                if (((int)policyPair.Key & (int)Bitwise34Versions_(PolicyTypes.Version_4_SP1)) > 0 || oldFormat)
                {
                    DowngradeTo34SP4L_(policyPair.Value.Policy);
                }

                if (((int)policyPair.Key & (int)Bitwise34Versions_(PolicyTypes.Version_4)) > 0 || oldFormat)
                {
                    DowngradeTo34SP3_(policyPair.Value.Policy, config);
                }

                if (((int)policyPair.Key & (int)Bitwise34Versions_(PolicyTypes.Version_3_SP4)) > 0 || oldFormat)
                {
                    DowngradeTo34SP2_(policyPair.Value.Policy);
                }

                // This step tests the Version_3_SP3 flag itself rather than a range mask.
                if (((int)policyPair.Key & (int)PolicyTypes.Version_3_SP3) > 0 || oldFormat)
                {
                    DowngradeTo34SP1_(policyPair.Value.Policy);
                }

                // The ask-user rewrite runs after all version steps, so it sees the bodies in
                // their downgraded form, and only for policies not in the old format.
                if (((int)policyPair.Key & (int)Bitwise34Versions_(PolicyTypes.Version_4_SP3)) > 0 && !oldFormat)
                {
                    DowngradeAskUserAttribute_(policyPair.Value.Policy, policyPair.Key);
                }

                if (oldFormat)
                {
                    // This changes the shared publish configuration, not the policy, and runs
                    // again for each old-format policy in the dictionary.
                    DowngradeTo33_(config);
                }

                if (convertToText_)
                {
                    // Text is taken after every step, so it reflects the fully downgraded policy.
                    policyPair.Value.PlainText = policyPair.Value.Policy.ToString(false, true);
                }
                TRACER.Info("Finished downgrading policy '{0}'", policyPair.Value.Policy.Name);

            }
		}

		/// <summary>
		/// Empty; unpublishing needs no downgrade work.
		/// </summary>
		public void Unpublish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, IConfiguration persist)
		{
		}

        /// <summary>
        /// ORs every PolicyTypes value whose integer lies between Version_3_SP3 and type, both ends
        /// included, into one mask that starts from Version_3_SP3. Example: with members 1, 2, 4
        /// and 8, Version_3_SP3 being 1 and type being 4, the result is 1|2|4 = 7.
        /// </summary>
        private static PolicyTypes Bitwise34Versions_(PolicyTypes type)
        {
            PolicyTypes result = PolicyTypes.Version_3_SP3;

            foreach (PolicyTypes val in Enum.GetValues(typeof(PolicyTypes)))
            {
                if ((int)val >= (int)PolicyTypes.Version_3_SP3 && (int)val <= (int)type)
                {
                    result |= val;
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the ask-user rewrite on the Inspector and Protector bodies. Each body is stored
        /// back under the version number it was read with, so this step never changes body
        /// versions.
        /// </summary>
        private static void DowngradeAskUserAttribute_(DlpPolicy policy, PolicyTypes targetVersion)
        {
            if (policy.HasBody(PolicyFeatures.Inspector))
            {
                int version;
                BasePolicyBody body = policy.GetBody(PolicyFeatures.Inspector, out version);

                AddAskUserAttributes_(body, targetVersion);

                policy.SetBody(body, version);
            }

            if (policy.HasBody(PolicyFeatures.Protector))
            {
                int version;
                BasePolicyBody body = policy.GetBody(PolicyFeatures.Protector, out version);

                AddAskUserAttributes_(body, targetVersion);

                policy.SetBody(body, version);
            }
        }

        /// <summary>
        /// Rules whose action is not MonitorAndAskUser, or whose window has no justification
        /// controls, are put back unchanged. The others copy their event action and monitoring
        /// level into the proceed and abort fields. They get a proceed message from the data source
        /// when one exists for their channel, and lose both justification controls from their
        /// window layout. Nothing happens when the body has no security rules definition.
        /// </summary>
        private static void AddAskUserAttributes_(BasePolicyBody body, PolicyTypes targetVersion)
        {
            PolicyDefinition secRulesDef = FindInlineDef_(body, ReservedDefinitions.SecurityRules);
            PolicyDefinition msgsDef = FindInlineDef_(body, ReservedDefinitions.AdminEndUserMessages);

            if (secRulesDef == null)
            {
                return;
            }

            //Create a list of all dsr items
            List<DefItem> addedItems = new List<DefItem>(secRulesDef.ModificationsDescriptor.AddedItems);
            secRulesDef.ModificationsDescriptor.Clear();

            foreach (DefItem secRuleDef in addedItems)
            {
                LegacyDataSecurityRule dsr = new LegacyDataSecurityRule(secRuleDef);

                if (dsr.Action != SecurityActions.MonitorAndAskUser)
                {
                    //Not ask user - no need to make changes, just do not remove it.
                    secRulesDef.ModificationsDescriptor.AddItem(secRuleDef);
                    continue;
                }

                dsr.EventActionOnUserProceed = dsr.EventAction;
                dsr.MonitoringLevelOnUserProceed = dsr.MonitoringLevel;
                dsr.EventActionOnUserAbort = dsr.EventAction;
                dsr.MonitoringLevelOnUserAbort = dsr.MonitoringLevel;

                MessageCenterLayout mcLayout = new MessageCenterLayout(dsr.Message);
                WindowTemplate winTemplate = new WindowTemplate(mcLayout.Layout);
                if (!winTemplate.JustificationMultiSelectionPresent && !winTemplate.JustificationFreeTextPresent)
                {
                    secRulesDef.ModificationsDescriptor.AddItem(secRuleDef);
                    continue;
                }

                Channels channel;
                // Targets within the Version_4_SP1 mask use the legacy channel lookup, while newer
                // targets use RulesUtils.
                if (((int)targetVersion & (int)Bitwise34Versions_(PolicyTypes.Version_4_SP1)) > 0)
                {
                    channel = LegacyDlpPolicyUtils.GetRelatedChannel(new DataSecurityRule(dsr.ToDefItem()));
                }
                else
                {
                    channel = RulesUtils.GetRelatedChannel(new DataSecurityRule(dsr.ToDefItem()));
                }

                // The data source is queried again for every rule that reaches this point.
                DefItem askUserProceedMsg = GetAskUserProceedMessage_(channel);
                if (askUserProceedMsg != null)
                {
                    MessageCenterLayout msgLayout = new MessageCenterLayout(askUserProceedMsg);
                    msgLayout.ShowMessage = true;
                    askUserProceedMsg.Value = msgLayout.Metadata;

                    // A copy of the proceed message is added to the messages definition for each
                    // rule that receives one, so several such rules add several copies.
                    msgsDef.ModificationsDescriptor.AddItem(askUserProceedMsg.ToDefItem());

                    dsr.MessageOnUserProceed = askUserProceedMsg;
                }

                // Both justification controls are removed, and the rewritten layout is written
                // into the rule's own message.
                winTemplate.RemoveJustificationFreeText();
                winTemplate.RemoveJustificationMultiSelection();

                mcLayout.Layout = winTemplate.ToString();
                dsr.Message.PublicInfo = mcLayout.Layout;

                DefItem newDsr = dsr.ToDefItem();

                // The children string is recomputed because the rule now may reference the proceed
                // message.
                newDsr.ChildrenString = DefinitionRelationParsers.GetChildrenString(newDsr.Children);

                secRulesDef.ModificationsDescriptor.AddItem(newDsr);

            }

        }

        /// <summary>
        /// Reads up to 1000 admin end user messages from the data source, starting at offset 0. It
        /// returns the first ActionMessage layout whose channel equals the given one, whose
        /// security action is AskUserProceed and whose ShowMessage is true, or null if none
        /// qualifies. Enum.Parse throws ArgumentException for an unknown channel or action name.
        /// </summary>
        private static DefItem GetAskUserProceedMessage_(Channels channel)
        {
            Boolean hasMoreData;
            UInt32 totalNumOfItems;

            //Get all messages
            IList<DefItem> msgItems = policyDataSource_.GetAllDefItems(ReservedDefinitions.AdminEndUserMessages, 1000, 0, null, false, false, false, null, out hasMoreData, out totalNumOfItems);

            foreach (DefItem msgItem in msgItems)
            {
                MessageCenterLayout msgLayout = new MessageCenterLayout(msgItem);
                if (msgLayout.LayoutType != MessageCenterLayoutTypes.ActionMessage)
                {
                    continue;
                }

                Channels layoutChannel = (Channels)Enum.Parse(typeof(Channels), msgLayout[MessageCenterLayout.AttributeNames.Channel]);
                SecurityActions layoutAction = (SecurityActions)Enum.Parse(typeof(SecurityActions), msgLayout[MessageCenterLayout.AttributeNames.SecurityAction]);
                if (layoutChannel == channel && layoutAction == SecurityActions.AskUserProceed && msgLayout.ShowMessage)
                {
                    return msgItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Each item in the EndUserMessages-prefixed definition is a reference to an admin message.
        /// A reference is removed, together with the admin message that has the same id, when its
        /// message comes from the anti-virus tray source and is not AntiVirusCompatibilityIssue.
        /// Nothing happens when the reference definition is missing.
        /// </summary>
        private static void RemoveAVMessagesFromPolicy_(BasePolicyBody body)
        {
            PolicyDefinition refusalMsgsDef = FindInlineDef_(body, LegacyDefinitionPrefixes.EndUserMessages, true);
            PolicyDefinition adminMsgsDef = FindInlineDef_(body, ReservedDefinitions.AdminEndUserMessages);
            if (refusalMsgsDef == null)
            {
                return;
            }

            // Both lists are copies, so removing from them while looping over the original
            // reference items is safe for the enumeration.
            List<DefItem> refusalMessages = new List<DefItem>(refusalMsgsDef.ModificationsDescriptor.AddedItems);
            List<DefItem> adminMessages = new List<DefItem>(adminMsgsDef.ModificationsDescriptor.AddedItems);

            foreach (DefItem messageItem in refusalMsgsDef.ModificationsDescriptor.AddedItems)
            {
                DefItemRef itemRef = new DefItemRef(messageItem);
                MessageCenterLayout mcLayoutRender = new MessageCenterLayout(itemRef.TargetItem);
                TrayIconSources trayIconSource = (TrayIconSources)Enum.Parse(typeof(TrayIconSources), mcLayoutRender[MessageCenterLayout.AttributeNames.TrayIconSource]);
                if (trayIconSource == TrayIconSources.AntiVirus)
                {
                    AdminMessageTypes messageType =(AdminMessageTypes)Enum.Parse(typeof(AdminMessageTypes), mcLayoutRender[MessageCenterLayout.AttributeNames.AdminMessageType]);
                    //not in the 3.4.5 GA policy
                    if (messageType != AdminMessageTypes.AntiVirusCompatibilityIssue)
                    {
                        refusalMessages.Remove(messageItem);
                        DefItem msgToRemove = adminMessages.Find(delegate(DefItem i) { return i.Id == itemRef.TargetItem.Id; });
                        if (msgToRemove != null)
                            adminMessages.Remove(msgToRemove);
                    }
                }
            }

            // The rewrites run after the loop, once no enumeration over the descriptors is still
            // open.
            RewriteItems_(refusalMsgsDef, refusalMessages);
            RewriteItems_(adminMsgsDef, adminMessages);
        }

        /// <summary>
        /// Returns the first inline definition whose name starts with, or exactly equals, the given
        /// name, or null. StartsWith(string) compares using the current culture, while Equals
        /// compares ordinally.
        /// </summary>
        private static PolicyDefinition FindInlineDef_(BasePolicyBody body, string name, bool startsWith)
        {
            foreach (PolicyDefinition policyDefinition in body.InlineDefinitions)
            {
                if (startsWith)
                {
                    if (policyDefinition.Name.StartsWith(name))
                    {
                        return policyDefinition;
                    }
                }
                else
                {
                    if (policyDefinition.Name.Equals(name))
                    {
                        return policyDefinition;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Every rule of the security rules definition is disabled and re-added in order. The rules
        /// are wrapped before Clear, because Clear empties the list being read. The policy name is
        /// then wrapped in the localized NA format.
        /// </summary>
        private void DisablePolicy_(DlpPolicy policy, BasePolicyBody body)
        {
            PolicyDefinition secRulesDef = FindInlineDef_(body, ReservedDefinitions.SecurityRules);
            List<DataSecurityRule> dsrs = new List<DataSecurityRule>();
            
            foreach (DefItem messageItem in secRulesDef.ModificationsDescriptor.AddedItems)
            {
                dsrs.Add(new DataSecurityRule(messageItem));
            }

            secRulesDef.ModificationsDescriptor.Clear();

            foreach (DataSecurityRule dsr in dsrs)
            {
                DisableDataSecurityRule_(dsr);
                secRulesDef.ModificationsDescriptor.AddItem(dsr.ToDefItem());
            }

            // Each call wraps the current name again, so a policy disabled by more than one step
            // gets the format applied more than once.
            policy.Name = LocalizationUtils.GetString<Strings>(resourceMgr_, Strings.NA_policy_format, policy.Name);
        }

        /// <summary>
        /// Clears the descriptor and adds the given items. The given items must not be the
        /// definition's own AddedItems, because they would be emptied before the loop reads them;
        /// callers pass separate lists.
        /// </summary>
        private static void RewriteItems_(PolicyDefinition definition, IEnumerable<DefItem> items)
        {
            definition.ModificationsDescriptor.Clear();
            foreach (DefItem item in items)
            {
                definition.ModificationsDescriptor.AddItem(item);
            }
        }

        /// <summary>
        /// Returns the rule items that have children and whose reference target id equals the id of
        /// a kept message. An empty message collection returns an empty list, which removes every
        /// reference. A rule is added once per kept message with a matching id.
        /// </summary>
        private static IEnumerable<DefItem> GetMessageReferences_(PolicyDefinition refDef, ICollection<DefItem> messageItems)
        {
            List<DefItem> validMessageRefs = new List<DefItem>();

            if (messageItems.Count == 0)
            {
                return validMessageRefs;
            }

            foreach (DefItem secRuleItem in refDef.ModificationsDescriptor.AddedItems)
            {
                if (secRuleItem.Children.Count == 0)
                {
                    continue;
                }

                DefItemRef msgRef = new DefItemRef(secRuleItem);
                foreach (DefItem messageItem in messageItems)
                {
                    if (msgRef.TargetItem.Id == messageItem.Id)
                    {
                        validMessageRefs.Add(secRuleItem);
                    }
                }
            }

            return validMessageRefs;
        }

        /// <summary>
        /// Throws ArgumentException when either required definition is missing. Rules are checked
        /// in order; once one is found unsupported, it and every later rule are disabled without
        /// being checked, while earlier rules stay as they are. Dictionary entries marked false are
        /// removed from the named Definitions. The classification definition is refilled with the
        /// rewritten predicate items first and its earlier items after.
        /// </summary>
        private void RemoveUnsupportedClassifications_(DlpPolicy policy, BasePolicyBody body, PolicyTypes policyType)
        {
            Dictionary<string, bool> detectedDictionaries = new Dictionary<string, bool>();

            PolicyDefinition secRulesDef = FindInlineDef_(body, ReservedDefinitions.SecurityRules);
            PolicyDefinition classificationDef = FindInlineDef_(body, ReservedDefinitions.ClassificationPredicates);

            if (secRulesDef == null || classificationDef == null)
            {
                throw new ArgumentException("Unsupported Discovery policy body");
            }

            IList<DefItem> removedComplexPreds = new List<DefItem>();

            bool removedRule = false;

            foreach (DefItem messageItem in secRulesDef.ModificationsDescriptor.AddedItems)
            {
                DataSecurityRule dataRule = new DataSecurityRule(messageItem);

                if (removedRule)
                {
                    DisableDataSecurityRule_(dataRule);
                }
                else if (RemoveUnsupportedClassifications_(dataRule, detectedDictionaries, removedComplexPreds, policyType))
                {
                    removedRule = true;
                    DisableDataSecurityRule_(dataRule);
                }
            }

            //remove unsupported detected classification definitions
            foreach (string refItemId in detectedDictionaries.Keys)
            {
                if (detectedDictionaries[refItemId] == false)
                {
                    body.Definitions.Remove(refItemId);
                }
            }

            // The earlier items are copied before Clear so they can be added again after the
            // rewritten predicates.
            IList<DefItem> validClassifications = new List<DefItem>(classificationDef.ModificationsDescriptor.AddedItems);
            
            classificationDef.ModificationsDescriptor.Clear();
            foreach (var newDef in removedComplexPreds)
            {
                classificationDef.ModificationsDescriptor.AddItem(newDef);
            }

            foreach (var invalidDef in validClassifications)
            {
                classificationDef.ModificationsDescriptor.AddItem(invalidDef);
            }

            // When any rule was disabled, the policy is renamed. For a Discovery body, the rescan
            // revision is also reset to 0.
            if (removedRule)
            {
                policy.Name = LocalizationUtils.GetString<Strings>(resourceMgr_, Strings.NA_policy_format, policy.Name);
                if (body.FeatureName == PolicyFeatures.Discovery)
                {
                    DiscoveryPolicyBody discoveryBody = (DiscoveryPolicyBody)body;
                    discoveryBody.Settings.RescanRevision = 0;
                }
            }

        }

		private static void ReplaceAddedItems_(PolicyDefinition definition, IEnumerable<DefItem> addedItems)
        {
            definition.ModificationsDescriptor.Clear();
            foreach (DefItem item in addedItems)
            {
                definition.ModificationsDescriptor.AddItem(item);
            }
        }

        /// <summary>
        /// Turns a rule off: Ignore action, no event action, Null monitoring level and no message.
        /// The rule's policy name is wrapped in the localized NA format.
        /// </summary>
        private void DisableDataSecurityRule_(DataSecurityRule dsr)
        {
            dsr.Action = SecurityActions.Ignore;
            dsr.EventAction = EventActions.None;
            dsr.MonitoringLevel = MonitoringLevels.Null;
            dsr.Message = null;
            dsr.PolicyName = LocalizationUtils.GetString<Strings>(resourceMgr_, Strings.NA_policy_format, dsr.PolicyName);
        }

        /// <summary>
        /// Context predicates are always kept. Complex and tag predicates are kept only while no
        /// unsupported classification has been found yet. Example: children [Context, Tag(ok),
        /// Tag(unsupported), Tag(ok)] keep [Context, Tag(ok)] and return true. Each rewritten
        /// complex child, and finally the rule's own top predicate, is added to
        /// modifiedComplexPreds.
        /// </summary>
        private static bool RemoveUnsupportedClassifications_(DataSecurityRule rule, IDictionary<string, bool> detectedDictionaries, IList<DefItem> modifiedComplexPreds, PolicyTypes policyType)
        {
            bool unsupportedRuleFound = false;
            List<BasePredicate> predsToKeep = new List<BasePredicate>();

            foreach (BasePredicate childPred in rule.Predicate.Children)
            {
                switch (childPred.Type)
                {
                    case PredicateTypes.ContextPredicate:
                        predsToKeep.Add(childPred);
                        break;

                    case PredicateTypes.ComplexPredicate:
                        ComplexPredicate complex = (ComplexPredicate)childPred;
                        List<BasePredicate> newChildren = new List<BasePredicate>();
                        // The flag accumulates with OR, so a later predicate cannot clear an
                        // earlier true value.
                        unsupportedRuleFound |= RemoveUnsupportedClassifications_(detectedDictionaries, policyType, newChildren, complex);
                        // The complex predicate's children are replaced by the supported tag
                        // predicates from newChildren even when the whole predicate is then
                        // dropped from the rule.
                        modifiedComplexPreds.Add(UpdateComplexPred_(complex, newChildren));
                        if (!unsupportedRuleFound)
                        {
                            predsToKeep.Add(childPred);
                        }

                        break;

                    case PredicateTypes.TagPredicate:
                        TagPredicate tagPred = (TagPredicate)childPred;
                        unsupportedRuleFound |= !CheckClassificationSupported_(tagPred.Rule.Predicate, detectedDictionaries, policyType);

                        if (!unsupportedRuleFound)
                        {
                            predsToKeep.Add(tagPred);
                        }
                        break;
                }
            }

            // The rule's top predicate is rewritten in place with only the kept children.
            modifiedComplexPreds.Add(UpdateComplexPred_(rule.Predicate, predsToKeep));
            return unsupportedRuleFound;
        }

        /// <summary>
        /// Replaces the predicate's children in place and returns its definition item with a
        /// recomputed children string. predsToKeep must not be the same list as
        /// complexPred.Children, because Clear runs before it is read; callers pass copies.
        /// </summary>
        private static DefItem UpdateComplexPred_(
            ComplexPredicate complexPred,
            IEnumerable<BasePredicate> predsToKeep)
        {
            complexPred.Children.Clear();

            foreach (BasePredicate predToKeep in predsToKeep)
            {
                complexPred.Children.Add(predToKeep);
            }

            DefItem newDef = complexPred.ToDefItem();
            newDef.ChildrenString = DefinitionRelationParsers.GetChildrenString(newDef.Children);

            return newDef;
        }

        /// <summary>
        /// Supported tag children are added to predsToKeep and unsupported ones counted. As soon as
        /// any child is not a tag predicate, all of the complex predicate's children are appended
        /// and false is returned. Returns true only when every child is unsupported, so an empty
        /// complex predicate also returns true (0 equals 0). Example: three tags with one
        /// unsupported keep two and return false.
        /// </summary>
        private static bool RemoveUnsupportedClassifications_(IDictionary<string, bool> detectedDictionaries, PolicyTypes policyType,
            List<BasePredicate> predsToKeep, ComplexPredicate complexPred)
        {
            int numUnsupportedRules = 0;

            foreach (BasePredicate childPred in complexPred.Children)
            {
                if (childPred.Type != PredicateTypes.TagPredicate)
                {
                    predsToKeep.AddRange(complexPred.Children);
                    return false;
                }

                TagPredicate tagPred = (TagPredicate)childPred;

                if (CheckClassificationSupported_(tagPred.Rule.Predicate, detectedDictionaries, policyType))
                {
                    predsToKeep.Add(tagPred);
                }
                else
                {
                    numUnsupportedRules++;
                }
            }

            return (numUnsupportedRules == complexPred.Children.Count);
        }

        /// <summary>
        /// Walks the classification predicate recursively, checking nested complex, pattern and
        /// context predicates; other predicate types do not affect the result. Because of
        /// &amp;&amp;, once the result is false, later children are not checked or changed. An
        /// empty predicate counts as supported.
        /// </summary>
        private static bool CheckClassificationSupported_(ComplexPredicate classificationPred, IDictionary<string, bool> detectedDictionaries, PolicyTypes policyType)
        {
            bool result = true;

            foreach (BasePredicate childPred in classificationPred.Children)
            {
                switch (childPred.Type)
                {
                    case PredicateTypes.ComplexPredicate:
                        result = result && CheckClassificationSupported_((ComplexPredicate)childPred, detectedDictionaries, policyType);
                        break;

                    case PredicateTypes.PatternPredicate:
                        result = result && CheckTokenRuleSupported_(childPred, detectedDictionaries, policyType);
                        break;

                    case PredicateTypes.ContextPredicate:
                        result = result && CheckContextPredicateSupported_(childPred, policyType);
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Each case applies only when policyType equals one exact target, not a mask. Contains at
        /// Version_4_SP2 becomes IsEqualTo and is reported unsupported. "AllFileProperties" at
        /// Version_4_SP1 becomes "0" and is reported unsupported. For "DataFormat" at
        /// Version_4_SP5: no values means supported; SCB alone is cleared and reported unsupported;
        /// SCB among other formats has its first occurrence removed and stays supported.
        /// </summary>
        private static bool CheckContextPredicateSupported_(BasePredicate childPred, PolicyTypes policyType)
        {
            ContextPredicate contextPred = (ContextPredicate)childPred;

            if (contextPred.CompareMode == CompareModes.Contains && policyType == PolicyTypes.Version_4_SP2)
            {
                contextPred.CompareMode = CompareModes.IsEqualTo;
                return false;
            }

            if (contextPred.ContextParameter == "AllFileProperties" && policyType == PolicyTypes.Version_4_SP1)
            {
                contextPred.ContextParameter = "0";
                return false;
            }

            if (contextPred.ContextParameter == "DataFormat" && policyType == PolicyTypes.Version_4_SP5)
            {
                TRACER.Info("Classification rule contains file formats - checking if SCB is there");
                if (contextPred.Values == null || contextPred.Values.Count == 0)
                {
                    return true;
                }

                if (contextPred.Values.Count == 1 && contextPred.Values[0].Value == FileFormats.SCB.ToString())
                {
                    TRACER.Info("Classification rule contains only SCB format - marking as not applicable");
                    contextPred.Values.Clear();
                    return false;
                }

                for (int i = 0; i < contextPred.Values.Count; i++)
                {
                    if (contextPred.Values[i].Value == FileFormats.SCB.ToString())
                    {
                        TRACER.Info("Classification rule contains also SCB format - removing it from the value list");
                        contextPred.Values.RemoveAt(i);
                        return true;
                    }
                }
                return true;
            }
            
            return true;
        }

        /// <summary>
        /// Returns the first inline definition whose id matches according to
        /// DlpPolicyUtils.CompareIds, or null when none does, as List.Find gives.
        /// </summary>
        private static PolicyDefinition FindInlineDef_(BasePolicyBody body, object requiredId)
        {
            PolicyDefinition definition = body.InlineDefinitions.Find(delegate(PolicyDefinition def)
            {
                return DlpPolicyUtils.CompareIds(def.Id, requiredId);
            });

            return definition;
        }

		/// <summary>
		/// Replaces the Protector body with a parameterized body built only from its legacy text,
		/// so the old body's definitions are not passed on.
		/// </summary>
		private static void DowngradeTo34SP1_(DlpPolicy policy)
		{
            if (policy.HasBody(PolicyFeatures.Protector))
			{
				string legacy = policy.GetBody(PolicyFeatures.Protector).GetLegacyBody();
				ParameterizedPolicyBody newBody = new ParameterizedPolicyBody(PolicyFeatures.Protector, legacy);
				policy.SetBody(PolicyFeatures.Protector, newBody, 1);
			}
		}

		/// <summary>
		/// Sets both content inspection and encryption rule token translation to false in the
		/// publish configuration, between acquiring and releasing its modification lock.
		/// </summary>
		private static void DowngradeTo33_(IConfiguration config)
		{
			config.AcquireModificationLock();
			config[SettingsPolicyBody.ContentInspectionEnabled] = false;
			config[SettingsPolicyBody.TranslateEncryptionRuleTokens] = false;
			config.ReleaseModificationLock();
		}

		/// <summary>
		/// Deletes every custom storage device group of the DeviceOrDriveLetter type from the
		/// Protector legacy text. The body is then rebuilt with its existing definitions and stored
		/// at the current ProtectorPolicyBody.Version. The group names are read into an array
		/// before any deletion, so deleting does not disturb the loop.
		/// </summary>
		private static void DowngradeDlpPolicy_(DlpPolicy dlpPolicy)
		{
			if (!dlpPolicy.HasBody(PolicyFeatures.Protector))
			{
				return;
			}

			ProtectorPolicyBody protectorBody = (ProtectorPolicyBody)dlpPolicy.GetBody(PolicyFeatures.Protector);
			SecurityPolicyFormatter securityPolicyFormatter = new SecurityPolicyFormatter(protectorBody.GetLegacyBody());

			string[] deviceGroupNames = securityPolicyFormatter.GetCustomStorageDeviceGroupNames();
			foreach (string deviceGroupName in deviceGroupNames)
			{
				CustomGroup deviceGroup = securityPolicyFormatter.GetCustomStorageDeviceGroup(deviceGroupName);
				if (deviceGroup.Type == CustomGroup.GroupTypes.DeviceOrDriveLetter)
				{
					securityPolicyFormatter.DeleteCustomStorageDeviceGroup(deviceGroupName);	
				}
			}

			dlpPolicy.SetBody(new ProtectorPolicyBody(securityPolicyFormatter.ToString(), protectorBody.Definitions, protectorBody.InlineDefinitions), ProtectorPolicyBody.Version);
		}

        /// <summary>
        /// Key passed to LocalizationUtils.GetString with resourceMgr_ to get the format that wraps
        /// policy and rule names when they are marked not applicable.
        /// </summary>
        private enum Strings
        {
            NA_policy_format
        }
	}
}
