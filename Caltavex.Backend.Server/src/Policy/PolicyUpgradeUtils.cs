/*
 * Brings stored DLP policies and their definition items up to the current format, one version step
 * at a time. UpgradePolicy reads the metadata and body XML to decide whether any work is needed. A
 * legacy protectorPolicy document is first reshaped as XML and split into a protector policy plus
 * separate settings and encryptor policies, which are created and committed on their own. Each
 * body feature ("$$$protector", "$$$encryptor", "$$$settings", "$$$inspector", "$$$discovery")
 * then runs the steps for the versions it is missing. Most steps load a body's definition, read
 * its persisted items from the data source, swap in any pending edited or added copy, rebuild the
 * definition's ModificationsDescriptor and stamp the body with a new version through SetBody. The
 * upgraded policy is committed at the end. Smaller helpers upgrade single context predicates and
 * end-user messages, build a global settings policy from a legacy body, and reset the
 * unclassified-device action on a set of policies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Text.RegularExpressions;

using Caltavex.Backend.Server.Policy;
using Caltavex.Backend.Server.Policy.Legacy;
using Caltavex.Common;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Device.Wifi;
using Caltavex.Common.Messaging;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Messaging;
using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.Config;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Exceptions;
using UGLYUGLYCopyOfLayoutXml = Caltavex.UI.Common.Messaging.WindowTemplate.Xml;


namespace Caltavex.Backend.Server.Policy
{
    /// <summary>
    /// Holds no state beyond DATE_TIME_FORMAT. Database access goes through the DBManager and data
    /// source passed into each call, and changes to definitions stay pending in their
    /// ModificationsDescriptor until a policy or definition is committed.
    /// </summary>
    public static class PolicyUpgradeUtils
    {
        /// <summary>
        /// Name given to policies created without an id in CreateDlpPolicyFromXml_: the source
        /// policy name, " - ", then the feature name after SecurityFeatures.CleanFeaturePrefix.
        /// </summary>
        private const string POLICY_NAME_FORMAT = "{0} - {1}";
        /// <summary>
        /// Suffix pattern used by GetUnusedPolicyName_; for a taken name "P" the candidates are "P
        /// (1)", "P (2)" and so on.
        /// </summary>
        private const string POLICY_NAME_FORMAT_COUNTER = "{0} ({1})";
        /// <summary>
        /// Group name under which the legacy formatter may hold the old CAD file-type settings;
        /// UpgradeBuiltInFileTypeGroup_ moves them to RawBuiltinFileTypeGroups.AutoCAD and removes
        /// this entry.
        /// </summary>
        private const string LEGACY_CAD_FILETYPE = "AutoCAD";
        /// <summary>
        /// Captures the digits of a version="..." attribute inside a predicate item's Value;
        /// GetPredicateVersion_ and SetPredicateVersion_ use the first match only.
        /// </summary>
        private const string VERSION_PATTERN = "version=\"(\\d+)\"";
        private const string VERSION_FORMAT = "version=\"{0}\"";
        /// <summary>
        /// Output format for a converted context parameter; ReplaceLegacyContextParameter_ puts the
        /// enum member name where the digits were.
        /// </summary>
        private const string LEGACY_CONTEXT_PARAM_FORMAT = "param=\"{0}\"";
        /// <summary>
        /// Matches a numeric context parameter, for example param="7", and captures the digits for
        /// ReplaceLegacyContextParameter_.
        /// </summary>
        private const string LEGACY_CONTEXT_PARAM_PATTERN = "param=\"(\\d+)\"";

        /// <summary>
        /// Format used by UpgradeVer1PolicyXml_ when it rewrites the lastSaved attribute from a
        /// tick count to text.
        /// </summary>
        private static readonly DateTimeFormatInfo DATE_TIME_FORMAT;

        /// <summary>
        /// The parameterless DateTimeFormatInfo constructor gives a writable, culture-independent
        /// instance, so the text written for lastSaved does not depend on the server's culture
        /// settings.
        /// </summary>
        static PolicyUpgradeUtils()
        {
            DATE_TIME_FORMAT = new DateTimeFormatInfo();
            // DateTime.ToString with a provider uses the general pattern, which takes its date
            // part from ShortDatePattern, so this pattern shapes the date part of the rewritten
            // lastSaved value.
            DATE_TIME_FORMAT.ShortDatePattern = "yyyy/MM/dd";
            DATE_TIME_FORMAT.ShortTimePattern = "HH:mm:ss";
        }

        /// <summary>
        /// generates a legal dlp policy from case of complex policy
        /// </summary>
        /// <param name="id">the policy's id</param>
        /// <param name="metadata">the policy's metadata xml</param>
        /// <param name="body">the policy's body xml</param>
        /// <param name="builtIn">whether the policy is builtin (i.e. cannot be edited/deleted)</param>
        /// <param name="policyAssociations">the groups the policy is associated with (if any)</param>
        /// <param name="dbManager">the db manager</param>
        /// <param name="policyDataSource">the policy data source</param>
        /// <returns></returns>
        public static DlpPolicy UpgradePolicy(object id, string metadata, String body, bool builtIn, ICollection<EntityDescriptor> policyAssociations, DBManager dbManager, IPolicyDataSource policyDataSource)
        {
            // All arguments except builtIn are required. policyAssociations must be non-null even
            // when the policy has no associations; an empty collection is fine.
            ArgumentGuard.NotNull(id);
            ArgumentGuard.NotNullOrEmpty(metadata);
            ArgumentGuard.NotNullOrEmpty(body);
            ArgumentGuard.NotNull(dbManager);
            ArgumentGuard.NotNull(policyDataSource);
            ArgumentGuard.NotNull(policyAssociations);

            // A policy that is already current is rebuilt in memory only. Every upgraded path ends
            // in a commit inside UpgradePolicy_, so the two branches differ in whether the
            // database is written.
            if (IsUpgradeRequired_(metadata, body))
            {
                return UpgradePolicy_(id, metadata, body, builtIn, policyAssociations, dbManager, policyDataSource);
            }
            else
            {
                // No upgrade needed: the body string is attached unchanged and the associations
                // are added to the in-memory object, but nothing is committed here.
                DlpPolicy upgradedPolicy = DlpPolicy.CreatePolicy(metadata, id, builtIn);
                upgradedPolicy.BodiesString = body;
                AddAssociationsToPolicy_(upgradedPolicy, policyAssociations);
                return upgradedPolicy;
            }
        }

        /// <summary>
        /// generates a dlp policy from legacy global settings policy (in V4 and SP1)
        /// </summary>
        /// <param name="metadata">global policy's metadata xml</param>
        /// <param name="body">global policy's body xml</param>
        /// <param name="policyDataSource">the policy data source object</param>
        /// <param name="globalPolicyName">the name of the global policy to create</param>
        /// <returns></returns>
        public static void UpgradeLegacyGlobalSettingsPolicyToSP1(string metadata, string body,
            IPolicyDataSource policyDataSource, string globalPolicyName)
        {
            // globalPolicyName is not checked here; it is assigned to the new policy as given.
            ArgumentGuard.NotNullOrEmpty(metadata);
            ArgumentGuard.NotNullOrEmpty(body);
            ArgumentGuard.NotNull(policyDataSource);

            int version;
            // IsLegacyPolicyMetadata_ returns false both for malformed XML and for a root element
            // other than protectorPolicy, so either case ends in this ArgumentException.
            if (!IsLegacyPolicyMetadata_(metadata, out version))
            {
                throw new ArgumentException("the policy metadata is not of a legacy policy Version 4", "metadata");
            }

            // The version comes from the root element's version attribute, with 1 used when the
            // attribute is absent, so only metadata that says version 4 passes this check.
            if (version != 4) //it is not a policy version 4, just return it
            {
                throw new ArgumentException("the policy metadata is not of a legacy policy Version 4", "metadata");
            }

            XmlDocument metadataXml = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
            // metadata text.
            metadataXml.XmlResolver = null;
            metadataXml.LoadXml(metadata);

            // The legacy body is read through LegacyUIPolicyFormatter and rewritten as a settings
            // configuration before the policy object exists.
            SettingsPolicyBody settingsPolicyBody = LegacyGlobalPolicyBodyToConfig_(body);
            // The settings body is created at version 1 under the reserved GlobalCSPID_V3 id. A
            // later UpgradePolicy call on this policy therefore runs the global settings steps,
            // because the id matches GlobalCSPID_V3 and the version is below the current one.
            DlpPolicy fakeGlobalPolicy = CreateDlpPolicy_(metadataXml.DocumentElement, "$$$settings", 1,
                    settingsPolicyBody.ToString(), true, ReservedPolicyIds.ReservedIds.GlobalCSPID_V3);
            fakeGlobalPolicy.Name = globalPolicyName;
            // Hidden from the policy list and not following the global visibility setting.
            fakeGlobalPolicy.PolicyVisibility = false;
            fakeGlobalPolicy.UseGlobalPolicyVisibility = false;
            fakeGlobalPolicy.Options = PolicyOptions.Complex;
            // Stored directly through the data source under the same reserved id; nothing is
            // returned to the caller.
            policyDataSource.CreatePolicy(fakeGlobalPolicy, false, ReservedPolicyIds.ReservedIds.GlobalCSPID_V3);
        }

        /// <summary>
        /// sets the Unclassified Devices Security Action in the Policies that are not in the policy DataGrid
        /// </summary>
        /// <param name="policyDataSource">the policy data source</param>
        /// <param name="policies">policies to modify</param>
        /// <param name="securityAction">the needed security action</param>
        /// <returns></returns>
        public static void SetUnclassifiedDevicesSecurityAction(DBPolicyDataSource policyDataSource, DlpPolicy[] policies,
            SecurityActions securityAction)
        {
            ArgumentGuard.NotNull(policyDataSource);
            ArgumentGuard.NotNull(policies);

            // Each policy must carry a "$$$protector" body of type ProtectorPolicyBody; the cast
            // throws for any other body type.
            foreach (DlpPolicy policy in policies)
            {
                ProtectorPolicyBody protectorBody = (ProtectorPolicyBody)policy.GetBody("$$$protector");
                // The legacy body text is parsed by SecurityPolicyFormatter, which applies the new
                // unknown-device action and serializes the result again.
                SecurityPolicyFormatter secPolicyFormatter = new SecurityPolicyFormatter(protectorBody.GetLegacyBody());
                secPolicyFormatter.SetSecurityOfUnknownPnpDevices(securityAction);

                // The new body keeps the old body's Definitions and InlineDefinitions; only the
                // body text changes.
                ProtectorPolicyBody newBody = new ProtectorPolicyBody(secPolicyFormatter.ToString(),
                    protectorBody.Definitions, protectorBody.InlineDefinitions);
                // The body is stamped with the current ProtectorPolicyBody.Version, whatever
                // version it had before.
                policy.SetBody("$$$protector", newBody, ProtectorPolicyBody.Version);
            }

            // A single commit call covers every policy in the array, after all of them have been
            // modified in memory.
            policyDataSource.CommitPolicies(policies, false, true);
        }

        /// <summary>
        /// upgrades a context predicate if needed. returns if the predicate was edited
        /// </summary>
        /// <param name="predItem">Context Predicate def item</param>
        /// <returns></returns>
        public static bool UpgradeContextPredicate(DefItem predItem)
        {
            // Only items of the reserved Context definition whose version differs from
            // ContextPredicate.Version go further; all other items return false untouched.
            if (!IsUpgradeRequired_(predItem, ReservedDefinitions.Context))
            {
                return false;
            }

            bool edited = false;

            // 0 means the Value carries no version attribute at all.
            int version = GetPredicateVersion_(predItem);

            // Only version 0 is converted. A predicate with some other version that still differs
            // from the current one returns false without changes.
            if (version == 0)
            {
                Regex paramRegex = new Regex(LEGACY_CONTEXT_PARAM_PATTERN);
                Match m = paramRegex.Match(predItem.Value);
                // A version-0 context predicate must carry a numeric param attribute; without one
                // the method throws instead of returning false.
                if (!m.Success)
                {
                    throw new ArgumentException("invalid context predicate - no context parameter");
                }

                //this is legacy context predicate. should replace its paramaeter
                string newPredicateVal = paramRegex.Replace(predItem.Value,
                    new MatchEvaluator(ReplaceLegacyContextParameter_));

                predItem.Value = newPredicateVal;

                // Continuing the example, the attribute is inserted before "/>", giving <pred
                // param="Name" version="N"/>, where N is ContextPredicate.Version.
                SetPredicateVersion_(predItem, ContextPredicate.Version);

                edited = true;
            }

            return edited;
        }


        /// <summary>
        /// upgrade the defitem to the suitable policy version
        /// </summary>
        /// <param name="obj">the defitem to upgrade</param>
        /// <param name="dbManager"></param>
        /// <param name="policyDataSource"></param>
        /// <returns>bool value indicating whether the defitem was changed in the upgrade or not</returns>
        internal static bool UpgradeDefItem(DefItem obj, DBManager dbManager, IPolicyDataSource policyDataSource)
        {
            // An item whose definition has no id has not been stored yet and is left unchanged.
            if (obj.Definition.Id == null)
            {
                return false;
            }

            // The id must convert to an unsigned 64-bit number; Convert throws for values it
            // cannot convert, and items of any other definition fall through to false.
            ulong predDefId = Convert.ToUInt64(obj.Definition.Id);

            switch (predDefId)
            {
                case (ulong)ReservedDefinitions.Context:
                    return UpgradeContextPredicate(obj);
                case (ulong)ReservedDefinitions.EndUserMessage:
                    // End-user message items are handled by MessageUpgradeUtils with the same
                    // database manager and data source.
                    return MessageUpgradeUtils.UpgradeEndUserMessage(obj, dbManager, policyDataSource);
            }
            return false;
        }

        /// <summary>
        /// Runs every upgrade step the policy needs and commits the result. Legacy metadata is
        /// first converted into a protector policy, with its settings and encryptor parts stored as
        /// separate policies. Each body feature then runs the steps for the versions it lacks,
        /// associations are attached, and the policy is committed.
        /// </summary>
        private static DlpPolicy UpgradePolicy_(object id, string metadata, String body, bool builtIn, ICollection<EntityDescriptor> policyAssociations,
       DBManager dbManager, IPolicyDataSource policyDataSource)
        {
            DlpPolicy upgradedPolicy;

            // Computed once; several steps below run whenever this is true, whatever body version
            // they find.
            bool isLegacy = DlpPolicyUtils.IsLegacyPolicyMetadata(metadata);

            if (isLegacy)
            {
                DlpPolicy settingsPolicy;
                DlpPolicy encryptorPolicy;

                //upgrade to Version 3 first - always needed. only create new policy if upgraded by Version 3
                upgradedPolicy = UpgradeLegacyToDlpVer4_(id, metadata, body, builtIn, out settingsPolicy, out encryptorPolicy);

                // Either split-off policy may be null when the legacy body had nothing to convert
                // for it; CreatePolicyWithAssociations_ then returns without creating anything.
                // Each created policy is given the same associations as the upgraded one.
                CreatePolicyWithAssociations_(policyAssociations, dbManager, policyDataSource, settingsPolicy);
                CreatePolicyWithAssociations_(policyAssociations, dbManager, policyDataSource, encryptorPolicy);
            }
            else
            {
                // Non-legacy policy: same in-memory construction as the no-upgrade path, and the
                // version steps below do the rest.
                upgradedPolicy = DlpPolicy.CreatePolicy(metadata, id, builtIn);
                upgradedPolicy.BodiesString = body;
            }

            if (upgradedPolicy.HasBody("$$$protector"))
            {
                int protectorBodyVersion;
                // The protector body version is read once. The steps below stamp new versions
                // through SetBody, but every later test still compares this original number, so a
                // body at version 5 runs the version 6, 7 and 8 steps one after another in a
                // single pass.
                upgradedPolicy.GetBody("$$$protector", out protectorBodyVersion);
                // A legacy policy's protector body was created at version 1 by
                // UpgradeLegacyToDlpVer4_, and isLegacy forces this step and the next two in any
                // case. This step returns a new DlpPolicy instance, which replaces the working
                // one.
                if (isLegacy || protectorBodyVersion < 2)
                {
                    //upgrade legacy protector to regular
                    upgradedPolicy = UpgradeLegacyProtectorPolicyBody_(upgradedPolicy, dbManager, policyDataSource);
                }
                // Adds a new security rules definition to the protector body with the built-in and
                // custom wifi rules built from the legacy port settings.
                if (isLegacy || protectorBodyVersion < 4)
                {
                    //upgrade protector to version 4 (no backwards compatibility)
                    upgradedPolicy = UpgradeToProtectorVer4_(upgradedPolicy, dbManager, policyDataSource);
                }
                // Only the body version number changes in this step.
                if (isLegacy || protectorBodyVersion < 5)
                {
                    //upgrade protector to version 5
                    upgradedPolicy = UpgradeToProtectorVer5_(upgradedPolicy);
                }
                // From version 6 on, the steps depend on the body version alone, with no isLegacy
                // override.
                if (protectorBodyVersion < 6)
                {
                    //Upgrade everything that is enum to enum description.
                    UpgradePolicyEnums_(upgradedPolicy, dbManager, policyDataSource, "$$$protector", 6);
                    
                    //add channelstatus tag to all predicates in a rule for a wifi 
                    upgradedPolicy = FixWifiPredicateStructure_(dbManager, policyDataSource, upgradedPolicy);
                }
                // Rewrites the protector body text through SecurityPolicyFormatter and stamps the
                // current protector version.
                if (protectorBodyVersion < 7)
                {
                    upgradedPolicy = UpgradeProtectorToVer7_(upgradedPolicy);
                }
                // The three steps run in this order; the last two look for pending added and
                // edited copies of items, which include what earlier steps in this run registered.
                if (protectorBodyVersion < 8)
                {
                    //updateing things according to the new enums, adding AskUser to protection EUMs and WhiteList Fixing
                    upgradedPolicy = UpgradeProtectorToVer8_(upgradedPolicy, dbManager, policyDataSource);
                    // Adds the Query tag to a complex predicate in each named wifi rule.
                    upgradedPolicy = UpdateWifiWhitelistPredicateTags_(upgradedPolicy, dbManager, policyDataSource);
                    // Sets the admin message type on global administrator system-event messages
                    // that carry a security action.
                    upgradedPolicy = FixAVAskUser_(upgradedPolicy, dbManager, policyDataSource);
                }
            }

            if (upgradedPolicy.HasBody("$$$encryptor"))
            {
                //note: encryptor is the only body that didn't start from 1
                //thus, what looks like upgrade from 1 to 3, is actually from 3 to 4.
                //upgrade encryptor to version 4 (no backwards compatibility)
                BasePolicyBody encryptorBody = upgradedPolicy.GetBody("$$$encryptor");
                // The encryptor step runs whenever the body exists, with no version check. The
                // legacy text is parsed first; if that throws, the text is read as a
                // current-format body instead.
                string newBody = GetUpgradedEncryptorBodyVer4_(encryptorBody.GetLegacyBody());
                // This SetBody overload takes no feature name; the body is stamped with the
                // current EncryptorPolicyBody.Version.
                upgradedPolicy.SetBody(new EncryptorPolicyBody(newBody), EncryptorPolicyBody.Version);
            }

            if (upgradedPolicy.HasBody("$$$settings"))
            {
                int settingsBodyVersion;
                // The cast assumes the "$$$settings" body is a SettingsPolicyBody.
                SettingsPolicyBody settingsBody = (SettingsPolicyBody)upgradedPolicy.GetBody("$$$settings", out settingsBodyVersion);

                // Only the global settings policy gets the version 2 and 3 content steps and the
                // built-in admin end-user messages.
                if (DlpPolicyUtils.CompareIds(id, ReservedPolicyIds.ReservedIds.GlobalCSPID_V3))
                {
                    if (isLegacy || settingsBodyVersion < 2)
                    {
                        // Adds default media encryption values that are missing and rewrites
                        // global system-event message texts from the tray notification settings;
                        // that step commits the message definition itself.
                        UpgradeGlobalSettingsPolicyBodyToVer2_(upgradedPolicy, dbManager, policyDataSource);
                    }
                    if (isLegacy || settingsBodyVersion < 3)
                    {
                        // Adds the active directory backup and maximum inspected file size
                        // defaults when they are missing.
                        UpgradeGlobalSettingsPolicyBodyToVer3_(upgradedPolicy);
                    }
                    if (settingsBodyVersion < 4)
                    {
                        // ReSharper disable RedundantArgumentName
                        UpgradeSettingsPolicyBodyToVer4_(upgradedPolicy, dbManager, policyDataSource, isGlobal: true);
                        // ReSharper restore RedundantArgumentName
                    }
                    if (settingsBodyVersion < 5)
                    {
                        // ReSharper disable RedundantArgumentName
                        UpgradeSettingsPolicyBodyToVer5_(upgradedPolicy, dbManager, policyDataSource, isGlobal: true);
                        // ReSharper restore RedundantArgumentName
                    }
                }
                else //non-global settings
                {
                    // Non-global settings bodies get no version 2 or 3 content changes; the body
                    // is only stamped 3 before the later steps.
                    if (settingsBodyVersion < 3)
                    {
                        //set the version to 3
                        upgradedPolicy.SetBody(settingsBody, 3);
                    }
                    // Gives the body a new end-user messages definition and rewrites the media
                    // encryption mode value.
                    if (settingsBodyVersion < 4)
                    {
                        // ReSharper disable RedundantArgumentName
                        UpgradeSettingsPolicyBodyToVer4_(upgradedPolicy, dbManager, policyDataSource, isGlobal: false);
                        // ReSharper restore RedundantArgumentName
                    }
                    // With isGlobal false this only stamps version 5; the end-user message reset
                    // happens only for the global policy.
                    if (settingsBodyVersion < 5)
                    {
                        // ReSharper disable RedundantArgumentName
                        UpgradeSettingsPolicyBodyToVer5_(upgradedPolicy, dbManager, policyDataSource, isGlobal: false);
                        // ReSharper restore RedundantArgumentName
                    }
                }
            }

            if (upgradedPolicy.HasBody("$$$inspector"))
            {
                int contentGuardBodyVersion;
                upgradedPolicy.GetBody("$$$inspector", out contentGuardBodyVersion);

                // Both version 2 steps run against the same inspector rules definition, one after
                // the other.
                if (contentGuardBodyVersion < 2)
                {
                    //fixes network shares channel "add"s to acknowledge channelstatus.
                    AdaptNetworkSharesChannel_(upgradedPolicy, "$$$inspector", 2, dbManager, policyDataSource);

                    // add tags to urls, hosts and file-url-fake channels predicates to adapt them to new streaming upload.
                    AddTagsToComplexPredicates_(upgradedPolicy, dbManager, policyDataSource);
                }

                // Converts numeric context parameters into enum member names across every
                // definition of the inspector body.
                if (contentGuardBodyVersion < 3)
                {
                    //Upgrade everything that is enum to enum description.
                    UpgradePolicyEnums_(upgradedPolicy, dbManager, policyDataSource, "$$$inspector", 3);
                }

                if (contentGuardBodyVersion < 4)
                {
                    //whitelist rules are now on a different form, to upgrade we move parameter values
                    //we will add AskUser to the EUMs
                    UpgradePolicyWhitelists_(upgradedPolicy, dbManager, policyDataSource);
                    UpgradeAskUserEUM_(upgradedPolicy, dbManager, policyDataSource);
                }
            }

            if (upgradedPolicy.HasBody("$$$discovery"))
            {
                int discoveryBodyVersion;
                upgradedPolicy.GetBody("$$$discovery", out discoveryBodyVersion);

                // Discovery bodies below version 3 get the same numeric-to-name conversion; there
                // are no further discovery steps.
                if (discoveryBodyVersion < 3)
                {
                    //Upgrade everything that is enum to enum description.
                    UpgradePolicyEnums_(upgradedPolicy, dbManager, policyDataSource, "$$$discovery", 3);
                }

            }

            // The two reserved global policy ids never receive associations here.
            if (!DlpPolicyUtils.CompareIds(id, ReservedPolicyIds.ReservedIds.GlobalCSPID_V3) &&
               !DlpPolicyUtils.CompareIds(id, ReservedPolicyIds.ReservedIds.GlobalServerID_V3))
            {
                AddAssociationsToPolicy_(upgradedPolicy, policyAssociations);
            }

            // Every upgraded policy stops following the global visibility setting before it is
            // stored.
            upgradedPolicy.UseGlobalPolicyVisibility = false;

            // The policy returned by the data source replaces the working copy and is what the
            // caller gets back.
            upgradedPolicy = policyDataSource.CommitPolicy(dbManager, upgradedPolicy, false, true);

            return upgradedPolicy;
        }

        /// <summary>
        /// Folds each inspector rule's separate on-user-proceed message into its main message when
        /// that message's action is AskUser. The rules definition's pending changes are then
        /// rebuilt from the full set of rules.
        /// </summary>
        private static void UpgradeAskUserEUM_(DlpPolicy upgradedPolicy, DBManager dbManager, IPolicyDataSource policyDataSource)
        {
            BasePolicyBody body = upgradedPolicy.GetBody("$$$inspector");
            // The inspector body must contain the "$7-^$SecRules" definition.
            PolicyDefinition definition = DlpPolicyUtils.GetPolicyDefinition(body, "$7-^$SecRules", false);
            
            // Loaded once and shared by every rule: maps each global message control's Value to
            // its PublicInfo element, so the justification controls can be copied into rule
            // messages.
            Dictionary<string, XmlElement> controlsTable = GetLayoutComponents_(dbManager, policyDataSource);
            // Every stored rule plus every pending added rule, with pending edits taking the place
            // of the stored copy.
            ICollection<StatedDefItem> defitems = GetAllDefItemsForDefinition_(definition, dbManager, policyDataSource);
            ICollection<StatedDefItem> changed = new List<StatedDefItem>();
            foreach (StatedDefItem item in defitems)
            {
                // Every rule is placed in the list whether or not it changed, so each non-added
                // rule ends up registered as an edit.
                changed.Add(AdjustAskUserProceed_(item, controlsTable));
            }
            AddToDefinition_(definition, changed);
            // The inspector body is stamped here; UpgradePolicy_ calls this step only for
            // inspector bodies below version 4.
            upgradedPolicy.SetBody(body, 8);
        }

        /// <summary>
        /// Where a rule came from, so it can be put back into the matching descriptor list after
        /// the descriptor is cleared.
        /// </summary>
        enum DefItemState
        {
            /// <summary>
            /// Found only in the descriptor's pending additions.
            /// </summary>
            Added,
            /// <summary>
            /// A stored item that also had a pending edited copy; the edited copy is the one
            /// carried along.
            /// </summary>
            Edited,
            /// <summary>
            /// A stored item with no pending change. AddToDefinition_ registers it as an edit all
            /// the same.
            /// </summary>
            Unchanged
        }

        /// <summary>
        /// Pairs a rule item with its DefItemState as it moves through AdjustAskUserProceed_ and
        /// AddToDefinition_.
        /// </summary>
        class StatedDefItem
        {
            public DefItem Item;
            public DefItemState State;
            public StatedDefItem(DefItem item, DefItemState state)
            {
                Item = item;
                State = state;
            }
        }

        /// <summary>
        /// The item is a reference whose TargetItem is the rule. The rule always loses its separate
        /// proceed message. When its main message has action AskUser, it also takes the
        /// proceed-path monitoring level and event action and, for non-global layouts, the proceed
        /// message's justification controls.
        /// </summary>
        private static StatedDefItem AdjustAskUserProceed_(StatedDefItem item, Dictionary<string, XmlElement> controlsTable)
        {
            MessageCenterLayout userProceedLayout = null;
            DefItemRef refItem = new DefItemRef(item.Item);
            LegacyDataSecurityRule rule = new LegacyDataSecurityRule(refItem.TargetItem);

            // The proceed layout is captured before the rule's copy is cleared, so the
            // justification controls can still be read from it below.
            if (rule.MessageOnUserProceed != null)
            {
                userProceedLayout = new MessageCenterLayout(rule.MessageOnUserProceed);
                rule.MessageOnUserProceed = null;
                // The reference is refreshed right away, so the early return below already carries
                // the rule without its proceed message.
                refItem.TargetItem = rule.ToDefItem();
            }

            // A rule without a main message returns here with only the proceed message removed.
            if (rule.Message == null)
            {
                return new StatedDefItem(refItem.ToDefItem(), item.State);
            }
            MessageCenterLayout layout = new MessageCenterLayout(rule.Message);

            // Enum.Parse throws if the layout's "securityAction" entry is not a SecurityActions
            // name.
            SecurityActions act = (SecurityActions)Enum.Parse(typeof(SecurityActions), layout["securityAction"]);
            // For any action other than AskUser, the incoming StatedDefItem is returned as passed
            // in, not the rebuilt reference.
            if (act != SecurityActions.AskUser)
            {
                return item;
            }

            // Monitoring level is read as a number and cast; the proceed-path values become the
            // rule's main ones.
            rule.MonitoringLevel = (MonitoringLevels)rule.MonitoringLevelOnUserProceed;
            rule.EventAction = (EventActions)rule.EventActionOnUserProceed;

            // Global layouts are shared and are never edited; a rule-specific layout is changed
            // only when a proceed layout exists and shows its message.
            if (!layout.Global && userProceedLayout != null && userProceedLayout.ShowMessage)
            {
                SetJustification_(controlsTable, rule, layout, userProceedLayout);
            }
            // The rule is written back to the reference after its fields were changed, and the
            // state it came in with is kept.
            refItem.TargetItem = rule.ToDefItem();

            return new StatedDefItem(refItem.ToDefItem(), item.State);
        }

        /// <summary>
        /// Copies each justification control that the proceed template shows into the main
        /// message's template. The control elements come from controlsTable, keyed by control id,
        /// so a missing id throws KeyNotFoundException.
        /// </summary>
        private static void SetJustification_(Dictionary<string, XmlElement> controlsTable, LegacyDataSecurityRule rule, MessageCenterLayout layout, 
            MessageCenterLayout proceedLayout)
        {
            WindowTemplate template = new WindowTemplate(layout.Layout);
            WindowTemplate proceedTemplate = new WindowTemplate(proceedLayout.Layout);
            // Multi-selection and free-text justification are checked separately, so a proceed
            // template with both copies both.
            if (proceedTemplate.JustificationMultiSelectionPresent)
            {
                template.SetJustificationMultiSelection(
                    controlsTable[MessageContextItems.JustificationMultiSelectionControlId],
                    controlsTable[MessageContextItems.JustificationMultiSelectionExplanationLabelControlId]);
            }
            if (proceedTemplate.JustificationFreeTextPresent)
            {
                template.SetJustificationFreeText(
                    controlsTable[MessageContextItems.JustificationFreeTextControlId],
                    controlsTable[MessageContextItems.JustificationFreeTextExplanationLabelControlId]);
            }
            // The rewritten template text goes back into the layout and into the rule message's
            // PublicInfo before that message is serialized.
            layout.Layout = template.ToString();
            rule.Message.PublicInfo = layout.Layout;
            rule.Message.ToDefItem();
        }

        /// <summary>
        /// Clears the definition's pending changes and records every listed item again: Added items
        /// as additions, Edited and Unchanged items as edits.
        /// </summary>
        private static void AddToDefinition_(PolicyDefinition definition, IEnumerable<StatedDefItem> changedItems)
        {
            // Clearing first means the list passed in must already hold every pending change that
            // should survive; GetAllDefItemsForDefinition_ gathers them from the descriptor.
            definition.ModificationsDescriptor.Clear();
            foreach (StatedDefItem item in changedItems)
            {
                if (item.State == DefItemState.Added)
                {
                    definition.ModificationsDescriptor.AddItem(item.Item);
                }
                else
                {
                    definition.ModificationsDescriptor.EditItem(item.Item);
                }
            }
        }

        /// <summary>
        /// Returns every stored item of the definition, with pending edited copies swapped in,
        /// followed by the descriptor's pending added items.
        /// </summary>
        private static ICollection<StatedDefItem> GetAllDefItemsForDefinition_(PolicyDefinition definition, DBManager dbManager, IPolicyDataSource policyDataSource)
        {
            ICollection<StatedDefItem> defItems = new List<StatedDefItem>();
            uint totalCount;
            // quit starts true, so the loop body runs at least once. After that each call sets it
            // through its out argument and the loop repeats while it stays true.
            bool quit = true;
            uint offset = 0;
            List<DefItem> items = new List<DefItem>();
            while (quit)
            {
                // Pages of up to 1000 are requested, and the offset argument grows by one on each
                // call.
                items.AddRange(policyDataSource.GetAllDefItems(dbManager, definition.Id, 1000, offset++, null, false, true, false, null, out quit, out totalCount));
            }
            DefItem item;
            foreach (DefItem defItem in items)
            {
                // IsAltered_ matches by id; a stored item with a pending edit is represented by
                // the edited copy.
                if (IsAltered_(definition.ModificationsDescriptor.EditedItems, defItem, out item))
                {
                    defItems.Add(new StatedDefItem(item, DefItemState.Edited));
                }
                else
                {
                    defItems.Add(new StatedDefItem(defItem, DefItemState.Unchanged));
                }
            }
            // Pending additions have no stored copy yet, so they come only from the descriptor.
            foreach (DefItem addedItem in definition.ModificationsDescriptor.AddedItems)
            {
                defItems.Add(new StatedDefItem(addedItem, DefItemState.Added));
            }

            return defItems;
        }

        /// <summary>
        /// Builds the lookup of global message controls used by SetJustification_, keyed by each
        /// item's Value with its parsed PublicInfo element as the entry.
        /// </summary>
        private static Dictionary<string, XmlElement> GetLayoutComponents_(DBManager dbManager, IPolicyDataSource policyDataSource)
        {
            Dictionary<string, XmlElement> table = new Dictionary<string, XmlElement>();
            bool quit;
            uint totalCount;
            // One call for up to 1000 control items, starting at offset 0.
            IEnumerable<DefItem> items = policyDataSource.GetAllDefItems(dbManager, ReservedDefinitions.GlobalMessageControls, 1000, 0, null, false, true, false, null, out quit, out totalCount);
            string value;
            XmlDocument public_info;
            foreach (DefItem controlItem in items)
            {
                value = controlItem.Value;
                public_info = new XmlDocument();
                public_info.XmlResolver = null;
                // PublicInfo must be well-formed XML; LoadXml throws XmlException otherwise.
                public_info.LoadXml(controlItem.PublicInfo);
                // Dictionary.Add throws ArgumentException if two control items share a Value.
                table.Add(value, public_info.DocumentElement);
            }
            return table;
        }

        /// <summary>
        /// Tags the first complex child of every inspector rule that has one with the Query tag, so
        /// the rule's complex predicate is recognized by the Query-tag checks in IsBlacklist_ and
        /// GetWhitelistContextPredicates_.
        /// </summary>
        private static void AddTagsToComplexPredicates_(DlpPolicy upgradedPolicy, DBManager dbManager, IPolicyDataSource policyDataSource)
        {
            BasePolicyBody body = upgradedPolicy.GetBody("$$$inspector");
            PolicyDefinition definition = DlpPolicyUtils.GetPolicyDefinition(body, "$7-^$SecRules", false);
            bool quit;
            uint totalCount;
            // One call for up to 1000 stored rules, starting at offset 0.
            IEnumerable<DefItem> items = policyDataSource.GetAllDefItems(dbManager, definition.Id, 1000, 0, null, false, true, false, null, out quit, out totalCount);
            List<DefItem> itemsToEdit = new List<DefItem>();
            DefItem item;
            DefItemRef itemRef;
            DataSecurityRule rule;
            foreach (DefItem defItem in items)
            {
                // The return value is not needed: item is the pending edited copy when one exists,
                // otherwise the stored item.
                IsAltered_(definition.ModificationsDescriptor.EditedItems, defItem, out item);
                itemRef = new DefItemRef(item);
                rule = new DataSecurityRule(itemRef.TargetItem);
                // Only rules that actually have a complex child are collected for editing.
                if (AddTagToRule_(rule))
                {
                    itemRef.TargetItem = rule.ToDefItem();
                    itemsToEdit.Add(itemRef.ToDefItem());
                }
            }
            // The earlier pending edits are taken before the descriptor is cleared. The newly
            // tagged rules are registered first and the earlier edits after them.
            IList<DefItem> editedDefItems = definition.ModificationsDescriptor.EditedItems;
            definition.ModificationsDescriptor.Clear();
            foreach (DefItem itemToEdit in itemsToEdit)
            {
                definition.ModificationsDescriptor.EditItem(itemToEdit);
            }
            foreach (DefItem defItem in editedDefItems)
            {
                definition.ModificationsDescriptor.EditItem(defItem);
            }
            // The inspector body is stamped 2, matching the check in UpgradePolicy_.
            upgradedPolicy.SetBody(body, 2);
        }

        /// <summary>
        /// Among the protector body's end-user messages, marks global administrator system-event
        /// messages that carry a security action with the ProtectionApplicationFailure admin
        /// message type, then rebuilds the definition's pending changes.
        /// </summary>
        private static DlpPolicy FixAVAskUser_(DlpPolicy upgradedPolicy, DBManager dbManager, IPolicyDataSource policyDataSource)
        {
            BasePolicyBody body = upgradedPolicy.GetBody("$$$protector");
            // The protector body must contain the "$7-^$EndUserMsgs" definition.
            PolicyDefinition definition = DlpPolicyUtils.GetPolicyDefinition(body, "$7-^$EndUserMsgs", false);
            bool quit;
            uint totalCount;
            // One call for up to 1000 items, starting at offset 0.
            IEnumerable<DefItem> items = policyDataSource.GetAllDefItems(dbManager, definition.Id, 1000, 0, null, false, true, false, null, out quit, out totalCount);
            bool isDefinitionAdd = false;
            List<DefItem> protecterDefItems = new List<DefItem>();

            DefItem item;
            DefItemRef itemRef;
            DefItem messageDefItem;
            MessageCenterLayout layout;
            TrayIconSources source;
            foreach (DefItem defItem in items)
            {
                // A match in the pending additions sets the flag for the whole batch, so every
                // changed message is later registered as an addition.
                if (IsAltered_(definition.ModificationsDescriptor.AddedItems, defItem, out item))
                {
                    isDefinitionAdd = true;
                }
                else
                {
                    // Not a pending addition: use the pending edited copy if there is one,
                    // otherwise the stored item.
                    IsAltered_(definition.ModificationsDescriptor.EditedItems, defItem, out item);
                }
                itemRef = new DefItemRef(item);
                messageDefItem = itemRef.TargetItem;
                layout = new MessageCenterLayout(messageDefItem);
                // Only global layouts of the system-event type are looked at.
                if (layout.Global && layout.LayoutType == MessageCenterLayoutTypes.SystemEvent)
                {
                    // Enum.Parse throws if "trayIconSource" is not a TrayIconSources name.
                    source = (TrayIconSources)Enum.Parse(typeof(TrayIconSources), layout["trayIconSource"]);
                    if (source == TrayIconSources.AdministratorMessage)
                    {
                        // The check is a plain substring test on the layout metadata text.
                        if (layout.Metadata.Contains("securityAction"))
                        {
                            layout["adminMessageType"] = AdminMessageTypes.ProtectionApplicationFailure.ToString();
                            // The updated metadata is written into the message item, which is then
                            // stored back through the reference.
                            messageDefItem.Value = layout.Metadata;
                            itemRef.TargetItem = messageDefItem.ToDefItem();
                            protecterDefItems.Add(itemRef.ToDefItem());
                        }
                    }
                }
            }

            // The three-argument overload keeps earlier pending edits and additions as well as the
            // new items.
            AddToDefinition_(definition, protecterDefItems, isDefinitionAdd);

            // Save policy.
            upgradedPolicy.SetBody(body, 8);

            return upgradedPolicy;
        }
        /// <summary>
        /// refactored to adapt the latest EUM where user could only abort the transaction
        /// </summary>
        /// <param name="secRulesDef">the SecRules definition itself</param>
        /// <param name="itemsToEdit">items to edit</param>
        /// <param name="isAdded">is it an added definition or edited definitoin</param>
        private static void AddToDefinition_(PolicyDefinition secRulesDef, List<DefItem> itemsToEdit, bool isAdded)
        {
            // The current pending edits and additions are taken before Clear. The new items are
            // then registered first, all as additions or all as edits depending on isAdded,
            // followed by the earlier edits and the earlier additions.
            IList<DefItem> editedDefItems = secRulesDef.ModificationsDescriptor.EditedItems;
            IList<DefItem> addedDefItems = secRulesDef.ModificationsDescriptor.AddedItems;
            secRulesDef.ModificationsDescriptor.Clear();
            foreach (DefItem item in itemsToEdit)
            {
                if (isAdded)
                {
                    secRulesDef.ModificationsDescriptor.AddItem(item);
                }
                else
                {
                    secRulesDef.ModificationsDescriptor.EditItem(item);
                }
            }
            foreach (DefItem item in editedDefItems)
            {
                secRulesDef.ModificationsDescriptor.EditItem(item);
            }
            foreach (DefItem addedItem in addedDefItems)
            {
                secRulesDef.ModificationsDescriptor.AddItem(addedItem);
            }

        }

        /// <summary>
        /// Tags only the first complex child of the rule's top predicate and stops. Returns true
        /// once a tag is set, and false when the rule has no complex child.
        /// </summary>
        private static bool AddTagToRule_(DataSecurityRule rule)
        {
            foreach (BasePredicate subPred in rule.Predicate.Children)
            {
                if (subPred.Type == PredicateTypes.Complex)
                {
                    subPred.Tag = PredicateTagValues.Query.ToString();
                    // Serializing the child writes the tag into its item.
                    subPred.ToDefItem();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Splits each inspector rule that has whitelist context predicates into one new rule per
        /// whitelist entry plus the original rule without its complex part, then stamps the body 4.
        /// </summary>
        private static void UpgradePolicyWhitelists_(DlpPolicy upgradedPolicy, DBManager dbManager, IPolicyDataSource policyDataSource)
        {
            BasePolicyBody body = upgradedPolicy.GetBody("$$$inspector");
            PolicyDefinition definition = DlpPolicyUtils.GetPolicyDefinition(body, "$7-^$SecRules", false);
            bool quit;
            uint totalCount;
            // One call for up to 1000 stored rules, starting at offset 0.
            IEnumerable<DefItem> items = policyDataSource.GetAllDefItems(dbManager, definition.Id, 1000, 0, null, false, true, false, null, out quit, out totalCount);
            DefItem item;
            LegacyDataSecurityRule rule;
            bool itemAltered;
            ICollection<ContextPredicate> whitelistPredicates;
            foreach (DefItem defItem in items)
            {
                // itemAltered is true when the rule already has a pending edit; item is that
                // edited copy or the stored item.
                itemAltered = IsAltered_(definition.ModificationsDescriptor.EditedItems, defItem, out item);
                rule = new LegacyDataSecurityRule(new DefItemRef(item).TargetItem);

                // Collects the context predicates under the rule's Query-tagged complex children,
                // following a Sim-tagged child downwards first.
                whitelistPredicates = GetWhitelistContextPredicates_(rule.Predicate);
                if (whitelistPredicates.Count != 0) //not a globRes rule
                {
                    // The weight counter starts again for each rule, so the first whitelist rule
                    // made from any rule gets weight 1.
                    int ruleWeight = 0;
                    bool isBlacklist = IsBlacklist_(rule.Predicate);

                    foreach (ContextPredicate whitelist in whitelistPredicates)
                    {
                        // A rule with three whitelist predicates, for example, yields three new
                        // rules with weights 1, 2 and 3, each named after the parameter values
                        // definition of its whitelist predicate.
                        LegacyDataSecurityRule newWhiteListRule = CreateWhitelistRule_(dbManager, policyDataSource, rule, isBlacklist, whitelist, ++ruleWeight);

                        // The reference is built over the definition and given the new rule as its
                        // target; nothing else keeps it. ResetGlobalAdminEndUserMessages_ uses the
                        // same construction and comments on it.
                        DefItemRef refItem = new DefItemRef(definition);
                        refItem.TargetItem = newWhiteListRule.ToDefItem();
                    }
                    // Runs after all whitelist rules are built, because CreateWhitelistRule_
                    // copies the base rule's non-complex children and, for a blacklist, its
                    // actions.
                    ChangeBaseRuleToNewForm_(rule, isBlacklist);
                    // Only rules without an earlier pending edit are registered now; for the
                    // others the pending edited copy is the item that was worked on.
                    if (!itemAltered)
                    {
                        definition.ModificationsDescriptor.EditItem(item);
                    }
                }
            }
            upgradedPolicy.SetBody(body, 4);
        }

        /// <summary>
        /// Removes the complex child from the base rule's top predicate. For a blacklist rule it
        /// also clears every action, message and level, because the new whitelist rules carry those
        /// values.
        /// </summary>
        private static void ChangeBaseRuleToNewForm_(LegacyDataSecurityRule rule, bool isBlacklist)
        {
            BasePredicate whitelistPred = null;
            // The loop does not stop at the first match, so the last complex child is the one
            // removed.
            foreach (BasePredicate subPred in rule.Predicate.Children)
            {
                if (subPred.Type == PredicateTypes.Complex)
                {
                    whitelistPred = subPred;
                }
            }
            rule.Predicate.Children.Remove(whitelistPred);
            rule.Predicate.ToDefItem();
            // A whitelist-form rule keeps its actions; only a blacklist rule is reset to do
            // nothing.
            if (isBlacklist)
            {
                rule.Action = SecurityActions.Nothing;
                rule.MonitoringLevel = MonitoringLevels.Nothing;
                rule.EventAction = EventActions.Nothing;
                rule.DataStamp = null;
                rule.Message = null;
                rule.EventActionOnUserProceed = EventActions.Nothing;
                rule.MonitoringLevelOnUserProceed = 0;
                rule.MessageOnUserProceed = null;
                rule.EventActionOnUserAbort = EventActions.Nothing;
                rule.MonitoringLevelOnUserAbort = 0;
            }
            rule.ToDefItem();
        }

        /// <summary>
        /// Builds one rule that matches the base rule's non-complex conditions AND a Query-tagged
        /// AND complex predicate holding the single whitelist context predicate.
        /// </summary>
        private static LegacyDataSecurityRule CreateWhitelistRule_(DBManager dbManager, IPolicyDataSource policyDataSource, LegacyDataSecurityRule rule, 
            bool isBlacklist, ContextPredicate whitelist, int ruleWeight)
        {
            // The built-in rule and complex predicate definitions are fetched from the data source
            // on each call.
            PolicyDefinition securityRuleDefinition = (PolicyDefinition)
                policyDataSource.GetDefMetadata(dbManager, ReservedDefinitions.SecurityRule, null, false, true);
            PolicyDefinition complexPredDefinition = (PolicyDefinition)
                policyDataSource.GetDefMetadata(dbManager, ReservedDefinitions.ComplexPredicate, null, false, true);

            ComplexPredicate verificationPredicate = new ComplexPredicate(complexPredDefinition);
            verificationPredicate.Tag = PredicateTagValues.Query.ToString();
            verificationPredicate.Operator = PredicateOps.AND;
            verificationPredicate.Children.Add(whitelist);

            ComplexPredicate mainPredicate = new ComplexPredicate(complexPredDefinition);
            mainPredicate.Operator = PredicateOps.AND;
            // Complex children of the base rule are left out, so the old whitelist grouping is not
            // copied into the new rule.
            foreach (BasePredicate subPredicate in rule.Predicate.Children)
            {
                if (subPredicate.Type != PredicateTypes.Complex)
                {
                    mainPredicate.Children.Add(subPredicate);
                }
            }
            mainPredicate.Children.Add(verificationPredicate);

            LegacyDataSecurityRule whiltelistRule = new LegacyDataSecurityRule(securityRuleDefinition);
            whiltelistRule.Predicate = mainPredicate;
            whiltelistRule.PolicyName = rule.PolicyName;
            whiltelistRule.Name = whitelist.ParameterValuesDefinition.Name;
            whiltelistRule.Weight = ruleWeight;
            // Only blacklist rules hand their actions, messages and levels to the new rule; for a
            // whitelist-form rule those fields stay as the constructor sets them.
            if (isBlacklist)
            {
                whiltelistRule.Action = rule.Action;
                whiltelistRule.MonitoringLevel = rule.MonitoringLevel;
                whiltelistRule.EventAction = rule.EventAction;
                whiltelistRule.DataStamp = rule.DataStamp;
                whiltelistRule.Message = rule.Message;
                whiltelistRule.EventActionOnUserProceed = rule.EventActionOnUserProceed;
                whiltelistRule.MonitoringLevelOnUserProceed = rule.MonitoringLevelOnUserProceed;
                whiltelistRule.MessageOnUserProceed = rule.MessageOnUserProceed;
                whiltelistRule.EventActionOnUserAbort = rule.EventActionOnUserAbort;
                whiltelistRule.MonitoringLevelOnUserAbort = rule.MonitoringLevelOnUserAbort;
            }
            return whiltelistRule;
        }

        /// <summary>
        /// Decides from the first Sim- or Query-tagged complex child. A Sim tag hands the decision
        /// to that child's own children. A Query tag gives true unless its operator is NOT. With no
        /// such child the rule counts as a blacklist.
        /// </summary>
        private static bool IsBlacklist_(ComplexPredicate headerPred)
        {
            foreach (BasePredicate pred in headerPred.Children)
            {
                if (pred.Type == PredicateTypes.Complex)
                {
                    ComplexPredicate firstPred = (ComplexPredicate)pred;
                    if (firstPred.Tag == PredicateTagValues.Sim.ToString())
                    {
                        // The decision returns here even when the Sim child holds nothing
                        // decisive; later siblings are not looked at.
                        return IsBlacklist_(firstPred);
                    }
                    if (firstPred.Tag == PredicateTagValues.Query.ToString())
                    {
                        // For example, a Query child with operator NOT gives false and one with
                        // AND or OR gives true.
                        return firstPred.Operator != PredicateOps.NOT;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// For each wifi rule in the protector rules definition, tags its first complex child with
        /// Query through the pending added or edited copy, then stamps the body 8.
        /// </summary>
        private static DlpPolicy UpdateWifiWhitelistPredicateTags_(DlpPolicy upgradedPolicy, DBManager dbManager, IPolicyDataSource policyDataSource)
        {
            BasePolicyBody body = upgradedPolicy.GetBody("$$$protector");
            PolicyDefinition definition = DlpPolicyUtils.GetPolicyDefinition(body, "$7-^$SecRules", false);
            bool quit;
            uint totalCount;
            // One call for up to 1000 stored rules, starting at offset 0.
            IList<DefItem> items = policyDataSource.GetAllDefItems(dbManager, definition.Id, 1000, 0, null, false, true, false, false, out quit, out totalCount);
            //The definition was not commited
            if (items.Count == 0)
            {
                // With nothing stored, the pending additions become the items to walk.
                items = definition.ModificationsDescriptor.AddedItems;
            }

            DefItem item;
            DefItemRef itemRef;
            DataSecurityRule rule;
            foreach (DefItem defItem in items)
            {
                // GetChannel_ counts rules without a channel as File, so they are skipped.
                if (GetChannel_(defItem) == Channels.Wifi)
                {
                    defItem.Definition = definition;
                    // The pending added copy is preferred, then the pending edited copy, then the
                    // item itself.
                    if (!IsAltered_(definition.ModificationsDescriptor.AddedItems, defItem, out item))
                    {
                        IsAltered_(definition.ModificationsDescriptor.EditedItems, defItem, out item);
                    }

                    itemRef = new DefItemRef(item);
                    rule = new DataSecurityRule(itemRef.TargetItem);
                    // A rule whose name is empty is not tagged, but its item is still serialized
                    // below.
                    if (rule.Name != string.Empty)
                    {
                        AddTagToRule_(rule);
                    }
                    item.Name = item.Name;
                    item.ToDefItem();
                }
            }

            // Save policy.
            upgradedPolicy.SetBody(body, 8);

            return upgradedPolicy;
        }

        /// <summary>
        /// Reads the global end-user messages from the reserved EndUserMessage definition and
        /// references each administrator system-event message without a security action, whose
        /// admin message type is not ProtectionApplicationFailure, from the protector body's
        /// end-user messages definition.
        /// </summary>
        private static DlpPolicy UpgradeProtectorToVer8_(DlpPolicy upgradedPolicy, DBManager dbManager, IDefinitionDataSource policyDataSource)
        {
            BasePolicyBody body = upgradedPolicy.GetBody("$$$protector");
            PolicyDefinition endUserDefinition = DlpPolicyUtils.GetPolicyDefinition(body, "$7-^$EndUserMsgs", false);
            bool quit;
            uint totalCount;
            // The messages come from the reserved definition shared by all policies, not from the
            // body's own definition; one call for up to 1000.
            IList<DefItem> items = policyDataSource.GetAllDefItems(dbManager, ReservedDefinitions.EndUserMessage, 1000, 0, null, false, true, false, true, out quit, out totalCount);
            
            MessageCenterLayout layout;
            TrayIconSources source;
            AdminMessageTypes admindMessageType;
            DefItemRef itemRef;
            foreach (DefItem messageDefItem in items)
            {
                layout = new MessageCenterLayout(messageDefItem);
                // Same filter as FixAVAskUser_, but here only messages without "securityAction" go
                // on.
                if (layout.Global && layout.LayoutType == MessageCenterLayoutTypes.SystemEvent)
                {
                    source = (TrayIconSources)Enum.Parse(typeof(TrayIconSources), layout["trayIconSource"]);
                    if (source == TrayIconSources.AdministratorMessage)
                    {
                        if (!layout.Metadata.Contains("securityAction"))
                        {
                            // Enum.Parse throws if "adminMessageType" is missing or not an
                            // AdminMessageTypes name.
                            admindMessageType = (AdminMessageTypes)Enum.Parse(typeof(AdminMessageTypes), layout["adminMessageType"]);
                            if (admindMessageType != AdminMessageTypes.ProtectionApplicationFailure)
                            {
                                // The reference object is not kept; it is built over the body's
                                // definition with the shared message as target, the same
                                // construction ResetGlobalAdminEndUserMessages_ comments on.
                                itemRef = new DefItemRef(endUserDefinition);
                                itemRef.TargetItem = messageDefItem;
                            }
                        }
                    }
                }
            }

            // Stamped 8 whether or not any message qualified.
            upgradedPolicy.SetBody(body, 8);

            return upgradedPolicy;
        }

        /// <summary>
        /// For the global settings policy this replaces the admin end-user messages; for any other
        /// settings policy it only stamps version 5.
        /// </summary>
        private static void UpgradeSettingsPolicyBodyToVer5_(DlpPolicy upgradedPolicy, DBManager dbManager, IPolicyDataSource policyDataSource, bool isGlobal)
        {
            BasePolicyBody body = upgradedPolicy.GetBody("$$$settings");

            if (isGlobal)
            {
                ResetGlobalAdminEndUserMessages_(body, dbManager, policyDataSource);
            }

            //set the version to 5
            upgradedPolicy.SetBody(body, 5);
        }

        //Global admin user messages are the whole definition each replaced.
        private static void ResetGlobalAdminEndUserMessages_(BasePolicyBody body, DBManager dbManager, IPolicyDataSource policyDataSource)
        {
            // The global admin messages are gathered from the shared definition before the body's
            // existing messages are removed.
            IEnumerable<DefItem> adminMessages = GetAllAdminEndUserMessages_(policyDataSource, dbManager);
            PolicyDefinition endUserDefinition = DlpPolicyUtils.GetPolicyDefinition(body, "$7-^$EndUserMsgs", false);
            bool quit;
            uint totalCount;
            // One call for up to 1000 items of the body's own end-user messages definition.
            IList<DefItem> existingUserMessages = policyDataSource.GetAllDefItems(dbManager, endUserDefinition.Id, 1000, 0, null, false, true, false, true, out quit, out totalCount);
            foreach (DefItem messageDefItem in existingUserMessages)
            {
                // Every existing message is detached first, so afterwards the definition holds
                // exactly the global admin messages added below.
                messageDefItem.RemoveFromDefinition();
            }
            DefItemRef itemRef;
            foreach (DefItem messageDefItem in adminMessages)
            {
                itemRef = new DefItemRef(endUserDefinition);//this adds the item to list as it is required by definition modifications descriptor.
                itemRef.TargetItem = messageDefItem;
            }
        }

        /// <summary>
        /// Returns the messages of the reserved EndUserMessage definition that are global and use
        /// one of the three end-user protect or unprotect layouts; system-event and other layouts
        /// are left out.
        /// </summary>
        private static IEnumerable<DefItem> GetAllAdminEndUserMessages_(IDefinitionDataSource policyDataSource, DBManager dbManager)
        {
            IList<DefItem> globalMessageDefItems = new List<DefItem>();
            bool quit;
            uint totalCount;
            // One call for up to 1000 messages, starting at offset 0.
            IList<DefItem> messages = policyDataSource.GetAllDefItems(dbManager, ReservedDefinitions.EndUserMessage, 1000, 0, null, false, true, false, true, out quit, out totalCount);
            
            MessageCenterLayout layout;
            foreach (DefItem messageDefItem in messages)
            {
                layout = new MessageCenterLayout(messageDefItem);
                if (layout.Global)
                {
                    if (layout.LayoutType == MessageCenterLayoutTypes.EndUserUnprotect ||
                        layout.LayoutType == MessageCenterLayoutTypes.EndUserProtectOnly ||
                        layout.LayoutType == MessageCenterLayoutTypes.EndUserProtectUnprotect)
                    {
                        globalMessageDefItems.Add(messageDefItem);
                    }
                }
            }
            return globalMessageDefItems;
        }
        /// <summary>
        /// Makes no property changes. The legacy body text is parsed and serialized again by
        /// SecurityPolicyFormatter, and the body is stamped with the current
        /// ProtectorPolicyBody.Version, not the number 7.
        /// </summary>
        private static DlpPolicy UpgradeProtectorToVer7_(DlpPolicy policy)
        {
            ProtectorPolicyBody protectorBody = (ProtectorPolicyBody)policy.GetBody("$$$protector");
            SecurityPolicyFormatter formatter = new SecurityPolicyFormatter(protectorBody.GetLegacyBody());

            // Definitions and inline definitions move to the new body unchanged.
            ProtectorPolicyBody newBody = new ProtectorPolicyBody(formatter.ToString(), protectorBody.Definitions, protectorBody.InlineDefinitions);

            policy.SetBody("$$$protector", newBody, ProtectorPolicyBody.Version);

            return policy;
        }

        /// <summary>
        /// Gives every settings body a new end-user messages definition, fills it with built-in
        /// messages only for the global policy, rewrites version 3 values in the version 4 form,
        /// and stamps 4.
        /// </summary>
        private static void UpgradeSettingsPolicyBodyToVer4_(DlpPolicy upgradedPolicy, DBManager dbManager, IPolicyDataSource policyDataSource, bool isGlobal)
        {
            BasePolicyBody body = upgradedPolicy.GetBody("$$$settings");

            // The new definition is created in the database right away, before the policy itself
            // is committed.
            PolicyDefinition adminEndUserMsgDef = AddBuiltinAdminEndUserMessagesDef_(dbManager, policyDataSource, body);

            if (isGlobal)
            {
                AddBuiltinAdminEndUserMessages_(dbManager, policyDataSource, adminEndUserMsgDef);
            }
            // The cast assumes a SettingsPolicyBody behind the "$$$settings" feature.
            UpdateSettingsPolicyValuesToVer4_((SettingsPolicyBody)body);

            //set the version to 4
            upgradedPolicy.SetBody(body, 4);
        }

        /// <summary>
        /// Creates and stores an empty definition under an unused name with the end-user messages
        /// prefix, and places it in the body's Definitions under that name.
        /// </summary>
        private static PolicyDefinition AddBuiltinAdminEndUserMessagesDef_(DBManager dbManager, IPolicyDataSource policyDataSource, BasePolicyBody body)
        {
            // Reuses the name of a body definition that already starts with the prefix, unless the
            // database already has that name.
            string defaultDefName = GetUnusedDefName_(body, "$7-^$EndUserMsgs", policyDataSource, dbManager);
            PolicyDefinition def = PolicyDefinition.CreateOfflineDefinition(false);
            def.Name = defaultDefName;
            // The stored definition returned by CreateDef replaces the offline one, so the body
            // holds the stored instance.
            def = policyDataSource.CreateDef(dbManager, def, false);
            body.Definitions[defaultDefName] = def;
            return def;
        }

        /// <summary>
        /// Converts the media encryption mode from a boolean to an inverted integer and copies the
        /// file shadowing cache size under the content inspection cache size key.
        /// </summary>
        private static void UpdateSettingsPolicyValuesToVer4_(SettingsPolicyBody body)
        {
            if (body.HasItem(SettingsPolicyProperties.MediaEncryptionProperties.MediaEncryptionMode.ToString()))
            {
                // Convert.ToBoolean reads a boolean, a "True"/"False" string, or a number where
                // any non-zero value counts as true.
                bool isMediaEncyptionEnabled = Convert.ToBoolean(body[SettingsPolicyProperties.MediaEncryptionProperties.MediaEncryptionMode.ToString()]);
                // The value is inverted: true becomes 0 and false becomes 1.
                body[SettingsPolicyProperties.MediaEncryptionProperties.MediaEncryptionMode.ToString()] = Convert.ToInt32(!isMediaEncyptionEnabled);
            }
            // The file shadowing cache size value is copied under the content inspection cache
            // size name, the key that the downgrade to version 3 copies back.
            if (body.HasItem("FileShadowingMaxCacheSizeInMB"))
            {
                body[SettingsPolicyProperties.ContentInspection.MaxCacheSizeInMB.ToString()] =
                    body["FileShadowingMaxCacheSizeInMB"];
            }
        }

        /// <summary>
        /// References every global EndUserUnprotect message of the reserved EndUserMessage
        /// definition from the given end-user messages definition; other layout types are not
        /// added.
        /// </summary>
        private static void AddBuiltinAdminEndUserMessages_(DBManager dbManager, IPolicyDataSource policyDataSource, PolicyDefinition endUserMessagesDef)
        {
            bool quit;
            uint totalCount;
            // One call for up to 1000 messages, starting at offset 0.
            IList<DefItem> messages = policyDataSource.GetAllDefItems(dbManager, ReservedDefinitions.EndUserMessage, 1000, 0, null, false, true, false, true, out quit, out totalCount);
            
            DefItemRef itemRef;
            MessageCenterLayout layout;
            foreach (DefItem messageDefItem in messages)
            {
                layout = new MessageCenterLayout(messageDefItem);
                if (layout.Global && layout.LayoutType == MessageCenterLayoutTypes.EndUserUnprotect)
                {
                    itemRef = new DefItemRef(endUserMessagesDef);
                    itemRef.TargetItem = messageDefItem;
                }
            }
        }

        //during upgrade, we need to convert numbers to their string values
        private static void UpgradePolicyEnums_(DlpPolicy policy,
            DBManager dbManager, IPolicyDataSource policyDataSource, string feature, int version)
        {
            // For every definition in the feature's body, numeric context parameters in pending
            // additions and stored items are turned into enum member names. Each definition's
            // pending changes are then rebuilt, and the body is stamped with the given version.
            BasePolicyBody body = policy.GetBody(feature);
            bool quit;
            uint totalCount;
            // Each definition is processed on its own, including definitions that hold no context
            // predicates.
            foreach (PolicyDefinition definition in body.Definitions.Values)
            {
                List<DefItem> modified = new List<DefItem>();

                // Pending additions are converted in place and stay additions.
                foreach (DefItem defItem in definition.ModificationsDescriptor.AddedItems)
                {
                    UpgradeDefItem_(defItem);
                    modified.Add(defItem);
                }

                List<DefItem> edited = new List<DefItem>();
                // One call for up to 1000 stored items per definition, starting at offset 0.
                IList<DefItem> items = policyDataSource.GetAllDefItems(dbManager, definition.Id, 1000, 0, null, false, true, false, false, out quit, out totalCount);
                foreach (DefItem definitionItem in items)
                {
                    DefItem item;
                    // The pending edited copy is converted when there is one, otherwise the stored
                    // item.
                    IsAltered_(definition.ModificationsDescriptor.EditedItems, definitionItem, out item);
                    UpgradeDefItem_(item);
                    edited.Add(item);
                }

                // After Clear, every stored item is registered as an edit, even those the
                // conversion left unchanged, and the pending additions come back first.
                definition.ModificationsDescriptor.Clear();

                foreach (DefItem item in modified)
                {
                    definition.ModificationsDescriptor.AddItem(item);
                }

                foreach (DefItem item in edited)
                {
                    definition.ModificationsDescriptor.EditItem(item);
                }
            }

            // The version stamp is set once, after every definition of the body has been handled.
            policy.SetBody(body, version);
        }

        /// <summary>
        /// Looks for an item with the same id in the given list using DlpPolicyUtils.CompareIds.
        /// Returns the first match and true, or the item itself and false, so callers can use
        /// itemToEdit without checking the result.
        /// </summary>
        private static bool IsAltered_(IEnumerable<DefItem> items, DefItem item, out DefItem itemToEdit)
        {
            foreach (DefItem changedItem in items)
            {
                if (DlpPolicyUtils.CompareIds(changedItem.Id, item.Id))
                {
                    itemToEdit = changedItem;
                    return true;
                }
            }
            itemToEdit = item;
            return false;
        }

        /// <summary>
        /// Converts a context predicate's numeric parameter to the ContextParameters_344 member
        /// name, or walks an item's child items and converts any context predicates below. Returns
        /// whether anything changed.
        /// </summary>
        private static bool UpgradeDefItem_(DefItem item)
        {
            bool isDefItemEdited = false;

            // Items whose definition has no id are skipped before the id is converted.
            if (item.Definition.Id == null)
            {
                return false;
            }

            // Convert.ToInt32 throws if the definition id does not fit a 32-bit integer.
            int predDefId = Convert.ToInt32(item.Definition.Id);

            if (predDefId == (int)ReservedDefinitions.Context)
            {
                ContextPredicate ctxPred = new ContextPredicate(item);

                int ctxParamInt;
                // Only numeric parameters are converted. A name already in place fails TryParse
                // and is left alone, so a second pass changes nothing. A number with no matching
                // enum member becomes its own digits, because an enum's ToString gives the number
                // for undefined values.
                if (int.TryParse(ctxPred.ContextParameter, out ctxParamInt))
                {
                    ctxPred.ContextParameter = ((LegacyEnumerations.ContextParameters_344)ctxParamInt).ToString();
                    isDefItemEdited = true;
                }                
            }
            else if (item.Children != null)
            {
                // Only non-context items are walked; a context predicate's own children are not
                // visited.
                foreach (IDefItemNode child in item.Children.Values)
                {
                    if (child.ObjType == DefObjType.DefItem)
                    {
                        // The flag is OR-ed so one changed descendant marks the whole item as
                        // edited.
                        isDefItemEdited |= UpgradeDefItem_((DefItem)child);
                    }
                }
            }

            return isDefItemEdited;
        }

        /// <summary>
        /// restructure network shares channel rules.
        /// </summary>
        /// <param name="policy">the policy to alter</param>
        /// <param name="feature">the body where the rules are located (Content Guard or AI)</param>
        /// <param name="currentVersion">the version of that body we need</param>
        /// <param name="dbManager"></param>
        /// <param name="policyDataSource">the policy data source</param>
        private static void AdaptNetworkSharesChannel_(DlpPolicy policy, string feature, int currentVersion,
            DBManager dbManager, IPolicyDataSource policyDataSource)
        {
            // The callback returns true only for network shares rules, so ModifySecurityRules_
            // registers edits only for those.
            ModifySecurityRules_(policy, feature, currentVersion, dbManager, policyDataSource,
                delegate(DataSecurityRule rule)
                {
                    object customChannelLabel;
                    // A rule without a channel has no value here and is left unchanged.
                    Channels? channel = LegacyDlpPolicyUtils.GetSecurityRuleChannel(rule, out customChannelLabel);
                    if (!channel.HasValue || channel.Value != Channels.NetworkShares)
                    {
                        return false;
                    }

                    // Action, event action and monitoring level are all reset; messages and data
                    // stamps stay as they are.
                    rule.Action = SecurityActions.Nothing;
                    rule.EventAction = EventActions.Nothing;
                    rule.MonitoringLevel = MonitoringLevels.Nothing;
                    return true;
                });
        }

        /// <summary>
        /// register a delegate call to modify each security rule. and the changes are written back to the policy object
        /// </summary>
        /// <param name="policy">the policy to alter</param>
        /// <param name="feature">the body where the rules are located (Content Guard or AI)</param>
        /// <param name="currentVersion">the version of that body we need</param>
        /// <param name="dbManager"></param>
        /// <param name="policyDataSource">the policy data source</param>
        /// <param name="callback">the method that gets the rule and return if it altered (if changed returns true)</param>
        private static void ModifySecurityRules_(DlpPolicy policy, string feature, int currentVersion, 
            DBManager dbManager, IPolicyDataSource policyDataSource, CallBack<DataSecurityRule> callback)
        {
            // Runs a callback on every stored rule of the feature's rules definition, registers a
            // pending edit for each rule the callback changes, and stamps the body with
            // currentVersion.
            PolicyDefinition securityRulesDef = DlpPolicyUtils.GetPolicyDefinition(policy, feature,
                "$7-^$SecRules");

            bool quit;
            uint totalCount;
            // The callback sees the stored items as returned, one call for up to 1000 starting at
            // offset 0.
            IList<DefItem> defItems = policyDataSource.GetAllDefItems(dbManager, securityRulesDef.Id,
                 1000, 0, null, false, true, false, false, out quit, out totalCount);

            // All references are built before any callback runs.
            IList<DefItemRef> definitionItems = new List<DefItemRef>(defItems.Count);

            foreach (DefItem defItem in defItems)
            {
                definitionItems.Add(new DefItemRef(defItem));
            }

            foreach (DefItemRef item in definitionItems)
            {
                DataSecurityRule rule = new DataSecurityRule(item.TargetItem);

                // A false result leaves the rule out of the pending edits.
                if (callback(rule))
                {
                    // Save the security rule back in the items.
                    item.TargetItem = rule.ToDefItem();
                    securityRulesDef.ModificationsDescriptor.EditItem(item.ToDefItem());
                }
            }

            // Save policy.
            BasePolicyBody body = policy.GetBody(feature);
            // The body is fetched again from the policy and stamped; SetBody runs even if no rule
            // changed.
            policy.SetBody(body, currentVersion);
        }

        /// <summary>
        /// The body content is not changed; only its version becomes 5.
        /// </summary>
        private static DlpPolicy UpgradeToProtectorVer5_(DlpPolicy policy)
        {
            ProtectorPolicyBody protectorBody = (ProtectorPolicyBody) policy.GetBody("$$$protector");

            policy.SetBody(protectorBody, 5);

            return policy;
        }

        /// <summary>
        /// Rebuilds a wifi rule's top predicate: children other than the LinkType context predicate
        /// and the complex child keep their order, followed by one new AND complex predicate
        /// holding the whitelist and the link type.
        /// </summary>
        private static void FixWifiWhitelistStructure_(DBManager dbManager, IPolicyDataSource policyDataSource, DataSecurityRule rule)
        { 
            ContextPredicate linkPredicate = null;
            ComplexPredicate whitelistPredicate = null;
            ICollection<BasePredicate> resultBasePreds = new List<BasePredicate>();

            // A LinkType context predicate is recognized by its ContextParameter text; when
            // several complex or LinkType children exist, the last one of each kind is kept.
            foreach (BasePredicate pred in rule.Predicate.Children)
            {
                if (pred.Type == PredicateTypes.Context && ((ContextPredicate)pred).ContextParameter == "LinkType")
                {
                    linkPredicate = (ContextPredicate)pred;
                }
                else if (pred.Type == PredicateTypes.Complex)
                {
                    whitelistPredicate = (ComplexPredicate)pred;
                }
                else
                {
                    resultBasePreds.Add(pred);
                }
            }
            
            // The children are cleared and refilled, so the moved predicates no longer appear at
            // the top level.
            rule.Predicate.Children.Clear();
            foreach (BasePredicate pred in resultBasePreds)
            {
                rule.Predicate.Children.Add(pred);
            }
            
            // If the rule had neither a whitelist nor a LinkType predicate, an empty AND predicate
            // is still appended.
            rule.Predicate.Children.Add(FixWifiWhitelistStructure_(dbManager, policyDataSource, whitelistPredicate, linkPredicate));
            
            rule.ToDefItem();
        }

        /// <summary>
        /// Returns a new AND complex predicate with the whitelist predicate first and the link
        /// predicate second, leaving out either one when it is null.
        /// </summary>
        private static ComplexPredicate FixWifiWhitelistStructure_(DBManager dbManager, IPolicyDataSource policyDataSource, ComplexPredicate whitelistPred,
            ContextPredicate linkPred)
        {
            // The built-in complex predicate definition is fetched from the data source on every
            // call.
            PolicyDefinition complexPredDefinition = (PolicyDefinition)
                    policyDataSource.GetDefMetadata(dbManager, ReservedDefinitions.ComplexPredicate, null, false, true);
            
            ComplexPredicate newBasePredicate = new ComplexPredicate(complexPredDefinition);
            newBasePredicate.Operator = PredicateOps.AND;

            if (whitelistPred != null)
            {
                newBasePredicate.Children.Add(whitelistPred);
            }

            if (linkPred != null)
            {
                newBasePredicate.Children.Add(linkPred);
            }
            
            return newBasePredicate;
        }

        /// <summary>
        /// Applies the rule restructuring of FixWifiWhitelistStructure_ to each wifi rule in the
        /// protector rules definition, working on its pending added or edited copy, then stamps the
        /// body 6.
        /// </summary>
        private static DlpPolicy FixWifiPredicateStructure_(DBManager dbManager, IPolicyDataSource policyDataSource, DlpPolicy policy)
        {
            BasePolicyBody body = policy.GetBody("$$$protector");
            PolicyDefinition definition = DlpPolicyUtils.GetPolicyDefinition(body, "$7-^$SecRules", false);
            bool quit;
            uint totalCount;
            // One call for up to 1000 stored rules; with none stored, the pending additions are
            // walked instead.
            IList<DefItem> items = policyDataSource.GetAllDefItems(dbManager, definition.Id, 1000, 0, null, false, true, false, false, out quit, out totalCount);

            //The definition was not commited
            if (items.Count == 0)
            {
                items = definition.ModificationsDescriptor.AddedItems;
            }

            DefItem item;
            DataSecurityRule addedRule;
            DataSecurityRule editedRule;
            foreach (DefItem defItem in items)
            {
                if (GetChannel_(defItem) == Channels.Wifi)
                {
                    defItem.Definition = definition;
                    // A pending added copy takes precedence; otherwise the pending edited copy,
                    // otherwise the item itself.
                    if (IsAltered_(definition.ModificationsDescriptor.AddedItems, defItem, out item))
                    {
                        addedRule = new DataSecurityRule(new DefItemRef(item).TargetItem);
                        FixWifiWhitelistStructure_(dbManager, policyDataSource, addedRule);
                    }
                    else
                    {
                        IsAltered_(definition.ModificationsDescriptor.EditedItems, defItem, out item);
                        editedRule = new DataSecurityRule(new DefItemRef(item).TargetItem);
                        FixWifiWhitelistStructure_(dbManager, policyDataSource, editedRule);
                    }
                    item.Name = item.Name;
                    item.ToDefItem();
                }
            }

            // Save policy.
            policy.SetBody(body, 6);

            return policy;
        }

        /// <summary>
        /// Reads the channel of the rule behind the reference item; a rule with no channel counts
        /// as File, which callers treat as not wifi.
        /// </summary>
        private static Channels GetChannel_(DefItem defItemRef)
        {
            object customChannelLabel;
            DataSecurityRule rule = new DataSecurityRule(new DefItemRef(defItemRef).TargetItem);
            
            // This uses DlpPolicyUtils, while AdaptNetworkSharesChannel_ uses LegacyDlpPolicyUtils
            // for the same kind of lookup.
            return DlpPolicyUtils.GetSecurityRuleChannel(rule, out customChannelLabel) ?? Channels.File;
        }

        //policy Version 3 => Version 4
        private static DlpPolicy UpgradeToProtectorVer4_(DlpPolicy policy, DBManager dbManager, IPolicyDataSource policyDataSource)
        {
            // Adds a new security rules definition to the protector body and fills it with
            // security rules that express the legacy wifi port settings: one per custom wifi link
            // group, then one for the built-in AP and one for the built-in P2P link. Stamps the
            // body 4.
            ProtectorPolicyBody protectorBody = (ProtectorPolicyBody) policy.GetBody("$$$protector");

            //we need to add the security rules definition to the protector body
            string defaultDefName = GetUnusedDefName_(protectorBody, "$7-^$SecRules", policyDataSource, dbManager);

            // The offline definition is stored through CreateDef at once, and the stored instance
            // is placed in the body under the unused name.
            PolicyDefinition secRulesDef = PolicyDefinition.CreateOfflineDefinition(false);
            secRulesDef.Name = defaultDefName;
            secRulesDef = policyDataSource.CreateDef(dbManager, secRulesDef, false);
            protectorBody.Definitions[defaultDefName] = secRulesDef;

            //get all needed builtin policy definitions (might be from the DB)
            PolicyDefinition securityRuleDef = (PolicyDefinition)
                policyDataSource.GetDefMetadata(dbManager, ReservedDefinitions.SecurityRule, null, false, true);
            // The built-in rule, complex predicate and context predicate definitions are loaded
            // once and passed to every rule built below.
            PolicyDefinition complexPredDef = (PolicyDefinition)
                policyDataSource.GetDefMetadata(dbManager, ReservedDefinitions.ComplexPredicate, null, false, true);
            PolicyDefinition contextPredDef = (PolicyDefinition)
                policyDataSource.GetDefMetadata(dbManager, ReservedDefinitions.Context, null, false, true);

            //for wifi, there are two rules - one for the built in ap SSID, and one for the built in p2p SSID.
            DataSecurityRule apSecRule = GenerateWifiDataSecurityRule_(dbManager, policyDataSource, policy, securityRuleDef, 
                    complexPredDef, contextPredDef, LinkType.BuiltinAP);
            DataSecurityRule p2pSecRule = GenerateWifiDataSecurityRule_(dbManager, policyDataSource, policy, securityRuleDef,
               complexPredDef, contextPredDef, LinkType.BuiltInP2P);

            // The wifi settings are read from the protector body's legacy text, which is the body
            // as it stands after the earlier steps.
            SecurityPolicyFormatter policyFormatter =
                new SecurityPolicyFormatter(policy.GetBody("$$$protector").GetLegacyBody());

            // Fills in actions, event actions and messages of the two built-in rules from the wifi
            // port settings.
            AdjustWifiSecurityRules_(policyDataSource, dbManager, policyFormatter, apSecRule, p2pSecRule);

            // Builds one rule per custom wifi link group, each with its own whitelist predicate.
            List<DataSecurityRule> wifiRules = UpgradeWifiWhitelist_(dbManager, policyDataSource, securityRuleDef, complexPredDef, contextPredDef, policy, policyFormatter);

            // The list order sets the order of addition: custom group rules first, then AP, then
            // P2P.
            wifiRules.Add(apSecRule);
            wifiRules.Add(p2pSecRule);

            // Each rule is wrapped in a reference to the new definition and registered as a
            // pending addition.
            foreach (DataSecurityRule wifiRule in wifiRules)
            {
                DefItemRef newDefItem = new DefItemRef(secRulesDef);
                newDefItem.TargetItem = wifiRule.ToDefItem();
                secRulesDef.ModificationsDescriptor.AddItem(newDefItem.ToDefItem());
            }

            //update body version
            policy.SetBody(protectorBody, 4);
            return policy;
        }

        /// <summary>
        /// Builds an audit-level rule whose top predicate is Channel equals Wifi AND LinkType
        /// equals linkType, labeled with the policy's name; actions and messages are left for the
        /// caller.
        /// </summary>
        private static DataSecurityRule GenerateWifiDataSecurityRule_(DBManager dbManager, IPolicyDataSource policyDataSource, 
           DlpPolicy policy, PolicyDefinition securityRuleDef, PolicyDefinition complexPredDef, PolicyDefinition contextPredDef, 
            LinkType linkType)
        {            
            ContextPredicate channelPred = new ContextPredicate(contextPredDef);              
            channelPred.ContextParameter = "Channel";
            channelPred.CompareMode = CompareModes.Equals;
            channelPred.ConditionalOperator = ConditionalOperators.None;
            // The channel values come from the reserved Channels definition, and the Wifi item
            // must be the only match.
            channelPred.ParameterValuesDefinition = (PolicyDefinition)policyDataSource.GetDefMetadata(dbManager, ReservedDefinitions.Channels, null, false, true);
            // GetChannelItemAndDef_ throws unless exactly one Wifi channel item is found.
            channelPred.Values.Add(GetChannelItemAndDef_(dbManager, policyDataSource, Channels.Wifi));

            //generate and add LinkType predicate.
            ContextPredicate builtInPred = GenerateContextPred_(contextPredDef, "LinkType", linkType.ToString());

            // Children are added before the operator is set; the resulting predicate is Channel
            // AND LinkType.
            ComplexPredicate mainPredicate = new ComplexPredicate(complexPredDef);
            mainPredicate.Children.Add(channelPred);
            mainPredicate.Children.Add(builtInPred);
            mainPredicate.Operator = PredicateOps.AND;

            DataSecurityRule dataSecurityRule = new DataSecurityRule(securityRuleDef);
            dataSecurityRule.Predicate = mainPredicate;
            // Monitoring is set to Audit for every generated wifi rule.
            dataSecurityRule.MonitoringLevel = MonitoringLevels.Audit;
            dataSecurityRule.PolicyName = policy.Name;

            return dataSecurityRule;
        }

        /// <summary>
        /// Sets the action and event action of the AP and P2P rules from the legacy wifi port
        /// settings, then picks for each rule the global blocking-agent system-event message
        /// matching its action.
        /// </summary>
        private static void AdjustWifiSecurityRules_(IPolicyDataSource policyDataSource, DBManager dbManager,
           SecurityPolicyFormatter policyFormatter, DataSecurityRule apSecRule, DataSecurityRule p2pSecRule)
        {
            // The port-level action decides whether per-link settings are read.
            SecurityActions apNetworksAction = policyFormatter.GetSecurityOfPort(Ports.Wifi);

            // CustomAction at the port level means each built-in link has its own security and
            // logging values.
            if (apNetworksAction == SecurityActions.CustomAction)
            {
                apSecRule.EventAction = policyFormatter.GetLoggingOfWifiLinkActivity(BuiltinWifiLinks.BuiltinAP);
                apSecRule.Action = policyFormatter.GetSecurityOfBuiltinWifiLink(BuiltinWifiLinks.BuiltinAP);

                // if AP security action is set in a granular way, we need to set the security configuring attribute
                // to allow or deny
                if (apSecRule.Action == SecurityActions.CustomAction)
                {
                    apSecRule.Action = SecurityActions.Allow;
                }
                // The P2P action is taken as read; only the AP action is mapped from CustomAction
                // to Allow.
                p2pSecRule.EventAction = policyFormatter.GetLoggingOfWifiLinkActivity(BuiltinWifiLinks.BuiltinP2P);
                p2pSecRule.Action = policyFormatter.GetSecurityOfBuiltinWifiLink(BuiltinWifiLinks.BuiltinP2P);
            }
            else
            {
                // A single port-level action: both rules take the port's logging and the same port
                // action.
                apSecRule.EventAction = policyFormatter.GetLoggingOfPortActivity(Ports.Wifi);
                p2pSecRule.EventAction = apSecRule.EventAction;
                p2pSecRule.Action = apSecRule.Action = apNetworksAction;
            }

            // GetMessageForSource_ returns null when no global message matches the action, and the
            // rule is then left without a message.
            apSecRule.Message = GetMessageForSource_(policyDataSource, dbManager, MessageCenterLayoutTypes.SystemEvent,
                TrayIconSources.BlockingAgent, apSecRule.Action);
            p2pSecRule.Message = GetMessageForSource_(policyDataSource, dbManager, MessageCenterLayoutTypes.SystemEvent,
                TrayIconSources.BlockingAgent, p2pSecRule.Action);
        }

        /// <summary>
        /// Builds one wifi rule per custom wifi link group from the legacy formatter, with the
        /// group's action and logging and a whitelist predicate made from the group's members.
        /// </summary>
        private static List<DataSecurityRule> UpgradeWifiWhitelist_(DBManager dbManager, IPolicyDataSource policyDataSource,
            PolicyDefinition securityRulesDef, PolicyDefinition complexPredDef, PolicyDefinition contextPredDef, DlpPolicy policy,
            SecurityPolicyFormatter policyFormatter)
        {
            // moving the wifinetworks block rule list

            CustomGroup[] wifiLinkGroups = policyFormatter.GetAllCustomWifiLinkGroups();

            // The list is sized to the number of groups; with no groups it comes back empty.
            List<DataSecurityRule> wifiLinkSecRules = new List<DataSecurityRule>(wifiLinkGroups.Length);
            DataSecurityRule wifiLinkSecurityRule;
            foreach (CustomGroup group in wifiLinkGroups)
            {
                // Every group rule starts from the generator with the BuiltinAP link type
                // predicate.
                wifiLinkSecurityRule = GenerateWifiDataSecurityRule_(dbManager, policyDataSource, policy, securityRulesDef,
                    complexPredDef, contextPredDef, LinkType.BuiltinAP);
                wifiLinkSecRules.Add(wifiLinkSecurityRule);
                wifiLinkSecurityRule.Name = group.Name;

                // Action and logging are looked up by the group's name.
                wifiLinkSecurityRule.Action = policyFormatter.GetSecurityOfCustomWifiLinkGroup(group.Name);
                wifiLinkSecurityRule.EventAction = policyFormatter.GetLoggingOfWifiLinkActivity(group.Name);
                // Monitoring level and policy name repeat what GenerateWifiDataSecurityRule_
                // already set.
                wifiLinkSecurityRule.MonitoringLevel = MonitoringLevels.Audit;
                wifiLinkSecurityRule.PolicyName = policy.Name;

                GenerateWifiWhitelistForRule_(complexPredDef, contextPredDef, wifiLinkSecurityRule, group);
            }
            return wifiLinkSecRules;
        }

        /// <summary>
        /// Appends an OR predicate to the rule with one AND child per group member. Each AND holds
        /// equality tests for the member's SSID, MAC address, encryption and authentication
        /// attributes that are present and not empty.
        /// </summary>
        private static void GenerateWifiWhitelistForRule_(PolicyDefinition complexPredDef, PolicyDefinition contextPredDef,
            DataSecurityRule rule, CustomGroup group)
        {                
            ComplexPredicate complexPredBase = new ComplexPredicate(complexPredDef);
            complexPredBase.Operator = PredicateOps.OR;
            rule.Predicate.Children.Add(complexPredBase);            

            // For example, a member with ssid and mac attributes yields AND(SSID, MACAddress), and
            // a group of two such members yields OR of two ANDs; a member with none of the four
            // attributes adds an empty AND.
            for (int i = 0; i < group.Size; i++)
            {
                CustomGroup.Member member = group.GetMember(i);

                ComplexPredicate complexPredMid = new ComplexPredicate(complexPredDef);
                complexPredMid.Operator = PredicateOps.AND;
                                
                // The first argument is the member attribute name, the second the context
                // parameter it is written to.
                SetWifiWhitelistComplexPred_(contextPredDef, complexPredMid, member, "ssid", "SSID");
                SetWifiWhitelistComplexPred_(contextPredDef, complexPredMid, member, "mac", "MACAddress");
                SetWifiWhitelistComplexPred_(contextPredDef, complexPredMid, member, "encrypt", "Encryption");
                SetWifiWhitelistComplexPred_(contextPredDef, complexPredMid, member, "auth", "Authentication");

                complexPredBase.Children.Add(complexPredMid);
            }
        }

         /// <summary>
         /// Adds a context predicate for one member attribute, only when the member has the
         /// attribute and its value is not empty.
         /// </summary>
         private static void SetWifiWhitelistComplexPred_(PolicyDefinition contextPredDef, ComplexPredicate complexPred, 
             CustomGroup.Member member, string attribute, string contextParameter)
        {
            if (member.ContainsAttribute(attribute))
            {
                string ssidValue = member.GetAttribute(attribute);
                if (!string.IsNullOrEmpty(ssidValue))
                {
                    complexPred.Children.Add(GenerateContextPred_(contextPredDef, contextParameter, ssidValue));
                }
            }
        }

        /// <summary>
        /// Builds a context predicate for one parameter whose values come from a fresh offline
        /// definition holding the single value.
        /// </summary>
        private static ContextPredicate GenerateContextPred_(PolicyDefinition contextPredDef, string contextParameter, string value)
        {            
            //Creating pred for the Ssid id list
            PolicyDefinition DefListDef = PolicyDefinition.CreateOfflineDefinition(false);

            ContextPredicate contextPredSsid = new ContextPredicate(contextPredDef);
            contextPredSsid.ContextParameter = contextParameter;
            contextPredSsid.CompareMode = CompareModes.Equals;
            // The predicate compares with Equals and uses the Contains conditional operator.
            contextPredSsid.ConditionalOperator = ConditionalOperators.Contains;
            contextPredSsid.ParameterValuesDefinition = DefListDef;
            // The value is generated as an item of the offline definition that serves as the
            // predicate's parameter values definition; the item itself also compares with Equals.
            DefItem itemSsid = DefListDef.GenerateDefItem(value, string.Empty, string.Empty);
            itemSsid.ComparisonMode = CompareModes.Equals;

            return contextPredSsid;
        }

        /// <summary>
        /// Fetches the single item for the given channel from the reserved Channels definition.
        /// </summary>
        private static DefItem GetChannelItemAndDef_(DBManager dbManager, IPolicyDataSource policyDataSource, Channels channel)
        {
            List<object> channelIds = new List<object>(1); 
            // The enum value itself is passed as the id to look up.
            channelIds.Add(channel);

            IList<DefItem> channelItems = policyDataSource.GetDefItems(dbManager, ReservedDefinitions.Channels, channelIds, null, false, true, false);
            // A null list, no item or more than one item all raise the same exception.
            if (channelItems == null || channelItems.Count != 1)
            {
                throw new Exception("No channel definition was found"); //should never happen
            }
            return channelItems[0];
        }

        /// <summary>
        /// Returns the first global message of the given layout type whose tray icon source and
        /// security action both match, or null when none does.
        /// </summary>
        private static DefItem GetMessageForSource_(IPolicyDataSource policyDataSource, DBManager dbManager, MessageCenterLayoutTypes layoutType,
            TrayIconSources source, SecurityActions action)
        {
            bool quit;
            uint totalCount;
            // One call for up to 1000 messages of the reserved EndUserMessage definition, starting
            // at offset 0.
            IList<DefItem> messages = policyDataSource.GetAllDefItems(dbManager, ReservedDefinitions.EndUserMessage, 1000, 0, null, false, true, false, true, out quit, out totalCount);
            
            MessageCenterLayout layout;
            TrayIconSources messageSource;
            SecurityActions messageAction;
            foreach (DefItem message in messages)
            {
                layout = new MessageCenterLayout(message);
                if (layout.Global && layout.LayoutType == layoutType)
                {
                    // Both Enum.Parse calls throw if the layout entries are missing or are not
                    // names of their enum types.
                    messageSource = (TrayIconSources)Enum.Parse(typeof(TrayIconSources), layout["trayIconSource"]);
                    if (source == messageSource)
                    {
                        messageAction = (SecurityActions)Enum.Parse(typeof(SecurityActions), layout["securityAction"]);
                        if (action == messageAction)
                        {
                            return message;
                        }
                    }
                }
            }
            return null; 
        }

        //policy Version 1 or Version 2, protector body version 1 => Version 3
        private static DlpPolicy UpgradeLegacyProtectorPolicyBody_(
                DlpPolicy policy, DBManager dbManager, IPolicyDataSource policyDataSource)
        {
            // Converts the version 1 protector body text into the current format, stamps it 2,
            // adds a new end-user messages definition built from the legacy tray settings, and
            // returns a new policy object whose protector body holds only that definition.
            string body = policy.GetBody("$$$protector").GetLegacyBody();
            LegacyUIPolicyFormatter legacyFormatter = new LegacyUIPolicyFormatter(body);

            // All hard-coded property updates and group conversions happen on the legacy formatter
            // before it is serialized.
            string upgradedBody = GetUpgradedProtectorBodyVer4_(legacyFormatter);

            ProtectorPolicyBody protectorBody = new ProtectorPolicyBody(upgradedBody);
            policy.SetBody(protectorBody, 2);

            // The message definition is created in the database during this step, before the
            // policy is committed.
            PolicyDefinition msgDef = CreateProtectorMessageDef_(dbManager, policyDataSource, protectorBody, legacyFormatter);

            // The returned policy is a new instance built from the serialized policy XML.
            return UpgradeProtectorPolicyBody_(policy, msgDef);
        }

        /// <summary>
        /// Converts legacy protectorPolicy metadata and body into a protector policy with the given
        /// id, plus settings and encryptor policies without ids, which are returned through the out
        /// parameters and may be null.
        /// </summary>
        private static DlpPolicy UpgradeLegacyToDlpVer4_(
                object id, string metadata, string body, bool builtIn, out DlpPolicy settingsPolicy, out DlpPolicy encryptorPolicy)
        {
            // The arguments are checked again here even though UpgradePolicy already checked them.
            ArgumentGuard.NotNull(id);
            ArgumentGuard.NotNullOrEmpty(metadata);
            ArgumentGuard.NotNullOrEmpty(body);

            // Make sure it's a valid old policy.
            if (!DlpPolicyUtils.IsLegacyPolicyMetadata(metadata))
            {
                // Legacy metadata is required here; non-legacy metadata never reaches this method
                // from UpgradePolicy_.
                throw new SOperationAbortedException(
                    Errors.InvalidParameter, "Policy metadata is not a valid format of legacy policy");
            }

            // Load up the metadata.
            XmlDocument metadataXml = new XmlDocument();
            // With no resolver, external DTDs and entities in the metadata are not fetched.
            metadataXml.XmlResolver = null;
            metadataXml.LoadXml(metadata);
            XmlElement metadataElement = metadataXml.DocumentElement;

            // Set the body (without a version because of backward compatibility).
            XmlElement bodyXml = (XmlElement)XmlUtils.GetNode(metadataElement, "body", true);
            bodyXml.InnerXml = body;

            // Upgrade legacy policy.
            UpgradeLegacyToVer3Xml_(metadataElement, GetPolicyVersion_(metadataElement,false));

            // The settings and encryptor policies are built from the same element after the XML
            // upgrade, each with its own converted body.
            settingsPolicy = UpgradeSettingsToDlpVer4_(metadataElement, builtIn);
            // Returns null when the legacy body configures no storage action for all storage, or
            // when conversion yields no body.
            encryptorPolicy = UpgradeEncryptorToDlpVer4_(metadataElement, builtIn);
            // The protector body is the legacy body text as it stands, at version 1, which makes
            // UpgradePolicy_ run every protector step.
            return CreateDlpPolicy_(metadataElement, "$$$protector",
                    1, GetBodyText_(metadataElement), builtIn, id);
        }

        /// <summary>
        /// Runs the legacy XML steps from the stored version through 3. Version 1 (or lower) runs
        /// all three steps, version 2 runs the last two, and version 3 runs only the last one.
        /// </summary>
        private static void UpgradeLegacyToVer3Xml_(XmlElement policyElement, int originalVersion)
        {
            int version = originalVersion;
            // Versions 0 and below are treated the same as 1.
            if (version <= 1)
            {
                UpgradeVer1PolicyXml_(policyElement);
                version = 2;
            }
            if (version == 2)
            {
                UpgradeVer2PolicyXml_(policyElement);
                version = 3;
            }
            if (version == 3)
            {
                UpgradeVer3PolicyXml_(policyElement);
            }
            // Runs on every path, including versions above 3 where no step ran, so the attribute
            // is always present afterwards.
            VerifyUnclassifiedDevicesAttrExistence_(policyElement);
        }

        /// <summary>
        /// Adds the unclassifiedDevicesSecurity attribute with the default value only when the
        /// metadata element lacks it; an existing value is kept.
        /// </summary>
        private static void VerifyUnclassifiedDevicesAttrExistence_(XmlElement policyElement)
        {
            XmlElement metadataElement = (XmlElement)XmlUtils.GetNode(policyElement, "metadata", true);
            string existingUnclassified = XmlUtils.GetAttributeValue(metadataElement, "unclassifiedDevicesSecurity", false);
            if (existingUnclassified == null)
            {
                XmlUtils.SetAttributeValue(metadataElement, "unclassifiedDevicesSecurity",
                        DlpPolicy.DefaultUnclassifiedDeviceSecurity, false);
            }
        }

        /// <summary>
        /// Version 1 to 2: adds a customAttributes element and the isPublished and revision
        /// attributes, removes isTemplate and isValid, and rewrites lastSaved as text.
        /// </summary>
        private static void UpgradeVer1PolicyXml_(XmlElement policyElement)
        {
            // Get the metadata element.
            XmlElement metadataElement = (XmlElement)XmlUtils.GetNode(policyElement, "metadata", true);

            // Add custom attributes element.
            metadataElement.AppendChild(policyElement.OwnerDocument.CreateElement("customAttributes"));

            // Remove 'isTemplate' and 'isValid' attributes.
            metadataElement.Attributes.RemoveNamedItem("isTemplate");
            metadataElement.Attributes.RemoveNamedItem("isValid");

            // Add 'isPublished' attribute.
            XmlUtils.SetAttributeValue(metadataElement, "isPublished", false.ToString(), false);

            // Change the 'lastSaved' attribute format.
            DateTime lastSaved = new DateTime(Int64.Parse(XmlUtils.GetAttributeValue(metadataElement, "lastSaved", true)));
            // The stored value is a tick count; Int64.Parse throws if it is not a number.
            XmlUtils.SetAttributeValue(metadataElement, "lastSaved", lastSaved.ToString(DATE_TIME_FORMAT), true);

            // Add 'revision' attribute.
            XmlUtils.SetAttributeValue(metadataElement, "revision", "1", false);
        }

        /// <summary>
        /// Version 2 to 3: adds the source attribute with "Unknown".
        /// </summary>
        private static void UpgradeVer2PolicyXml_(XmlElement policyElement)
        {
            // Get the metadata element.
            XmlElement metadataElement = (XmlElement)XmlUtils.GetNode(policyElement, "metadata", true);

            // Add 'source' attribute.
            XmlUtils.SetAttributeValue(metadataElement, "source", "Unknown", false);
        }

        /// <summary>
        /// Version 3 step: adds the policyOptions, unclassifiedDevicesSecurity, policyVisibility
        /// and useGlobalPolicyVisibility attributes with default values.
        /// </summary>
        private static void UpgradeVer3PolicyXml_(XmlElement policyElement)
        {
            // Get the metadata element.
            XmlElement metadataElement = (XmlElement)XmlUtils.GetNode(policyElement, "metadata", true);

            // Add 'policyOptions' attribute.
            XmlUtils.SetAttributeValue(metadataElement, "policyOptions", DlpPolicy.DefaultPolicyOptions, false);

            // Add 'unclassifiedDevicesSecurity' attribute.
            XmlUtils.SetAttributeValue(metadataElement, "unclassifiedDevicesSecurity",
                    DlpPolicy.DefaultUnclassifiedDeviceSecurity, false);

            // Add 'policyVisibility' attribute.
            XmlUtils.SetAttributeValue(metadataElement, "policyVisibility", "true", false);

            // Add 'useGlobalPolicyVisibility' attribute.
            XmlUtils.SetAttributeValue(metadataElement, "useGlobalPolicyVisibility", "false", false);
        }

        /// <summary>
        /// A rule callback returns true when it changed the object, which tells
        /// ModifySecurityRules_ to write the rule back and register an edit.
        /// </summary>
        private delegate bool CallBack<T>(T obj);

        /// <summary>
        /// Lets the tray notification code read bubble texts through a single signature from a
        /// SettingsPolicyFormatter, a LegacyUIPolicyFormatter or a settings body.
        /// </summary>
        private delegate string GetTrayIconNotificationBubbleTextDelegate(TrayIconSources source, TrayIconTriggers trigger);

        private static string GetUpgradedProtectorBodyVer4_(LegacyUIPolicyFormatter legacyFormatter)
        {
            // Update driverBlocker settings
            SetPropertyFromHardCodedValue_(legacyFormatter, LegacyUIPolicyFormatter.SecurityProperties.InterceptionProperties_UseGlobal,
                    LegacyUIPolicyFormatter.SecurityProperties.DriverBlockerEnabled, new BooleanPropertyValue(false));

            // Update accessDataEnabled settings.
            SetPropertyFromHardCodedValue_(legacyFormatter, LegacyUIPolicyFormatter.SecurityProperties.InterceptionProperties_UseGlobal,
                    LegacyUIPolicyFormatter.SecurityProperties.AccessDataEnabled, new BooleanPropertyValue(false));

            // Update useShadowigCacheEviction settings.
            SetPropertyFromHardCodedValue_(legacyFormatter, LegacyUIPolicyFormatter.SecurityProperties.InterceptionProperties_UseGlobal,
                    LegacyUIPolicyFormatter.SecurityProperties.UseShadowingCacheEvictionBasedOnLRU, new BooleanPropertyValue(false));

            // Update all file types to media file types.
            SetPropertyFromHardCodedValue_(legacyFormatter, LegacyUIPolicyFormatter.SecurityProperties.FileTypesAndFoldersProperties_UseGlobal,
                    LegacyUIPolicyFormatter.SecurityProperties.IsAllFileTypesMediaFileTypes, new BooleanPropertyValue(true));

            // Update full wildcard paths settings.
            SetPropertyFromHardCodedValue_(legacyFormatter, LegacyUIPolicyFormatter.SecurityProperties.ClassificationRules_UseGlobal, 
                    LegacyUIPolicyFormatter.SecurityProperties.IsFullWildcardResourcePaths, new BooleanPropertyValue(true));

            // Update unknown drives security.
            legacyFormatter.SetSecurityOfUnknownPnpDevices(ProtectorSecurityActions.DontApply);

            // Upgrade built in file types definitions
            UpgradeBuiltInFileTypeGroups_(legacyFormatter);

            // Must run before UpgradeStorageSecurityActions_, which only changes per-group storage
            // actions that this step may create from the overall action.
            UpgradeSecurityGranularity_(legacyFormatter);

            UpgradeStorageSecurityActions_(legacyFormatter);

            // The encryption extension action type is always set to NotApp.
            legacyFormatter.SetSecurityPropertyValue(LegacyUIPolicyFormatter.SecurityProperties.EncryptionExtActionsType,
                    new EnumPropertyValue(LegacyUIPolicyFormatter.EncryptionTypes.NotApp));

            // Serializing through SecurityPolicyFormatter gives the body text in the current
            // protector format.
            return new SecurityPolicyFormatter(legacyFormatter.ToString()).ToString();
        }

        /// <summary>
        /// Writes a hard-coded value only when the section's use-global flag exists, is boolean and
        /// is true. For example, with the interception use-global flag true the driver blocker is
        /// set to false, and with it false the stored value stays.
        /// </summary>
        private static void SetPropertyFromHardCodedValue_(LegacyUIPolicyFormatter legacyPolicyFormatter,
            LegacyUIPolicyFormatter.SecurityProperties useGlobalPropertyName,
            LegacyUIPolicyFormatter.SecurityProperties propertyName, PropertyValue propertyValue)
        {
            BooleanPropertyValue value = legacyPolicyFormatter.GetSecurityPropertyValue(useGlobalPropertyName) as BooleanPropertyValue;
            // A missing or non-boolean flag ends the call silently before propertyValue is
            // checked.
            if (value == null)
            {
                return;
            }

            if (propertyValue == null)
            {
                throw new ArgumentNullException("propertyValue");
            }

            if (value.Value)
            {
                legacyPolicyFormatter.SetSecurityPropertyValue(propertyName, propertyValue);
            }
        }

        /// <summary>
        /// Runs the group conversion for every built-in file-type group, once for read and once for
        /// write access.
        /// </summary>
        private static void UpgradeBuiltInFileTypeGroups_(LegacyUIPolicyFormatter legacyPolicyFormatter)
        {
            // Go through all RawBuiltinFileTypeGroups.
            foreach (RawBuiltinFileTypeGroups rawFileType in
                    Enum.GetValues(typeof(RawBuiltinFileTypeGroups)))
            {
                UpgradeBuiltInFileTypeGroup_(legacyPolicyFormatter, rawFileType, false);
                UpgradeBuiltInFileTypeGroup_(legacyPolicyFormatter, rawFileType, true);
            }
        }

        /// <summary>
        /// Leaves configured groups and backup files as they are, moves the legacy CAD settings to
        /// the AutoCAD group when present, and otherwise adds the group.
        /// </summary>
        private static void UpgradeBuiltInFileTypeGroup_(LegacyUIPolicyFormatter legacyPolicyFormatter,
            RawBuiltinFileTypeGroups fileType, bool isWrite)
        {
            // Check if the file type group is configured.
            if (legacyPolicyFormatter.IsBuiltInFileGroupConfigured(fileType, isWrite))
            {
                return;
            }

            // Check if the file type is backup files, ignore cause no longer exist.
            if (fileType == RawBuiltinFileTypeGroups.BackupFiles)
            {
                return;
            }

            // Check if the file type is CAD and the old AutoCAD exists.
            if (fileType == RawBuiltinFileTypeGroups.AutoCAD &&
                legacyPolicyFormatter.IsBuiltInFileGroupConfigured(LEGACY_CAD_FILETYPE, isWrite))
            {
                // Copy old AutoCAD settings.
                legacyPolicyFormatter.SetSecurityOfBuiltInFileTypeGroup(fileType,
                    isWrite, legacyPolicyFormatter.GetSecurityOfBuiltInFileTypeGroup(LEGACY_CAD_FILETYPE, isWrite));
                legacyPolicyFormatter.SetLoggingOfBuiltInFileTypeGroup(fileType,
                    isWrite, legacyPolicyFormatter.GetLoggingOfBuiltInFileTypeGroup(LEGACY_CAD_FILETYPE, isWrite));

                // Remove the legacy AutoCAD.
                legacyPolicyFormatter.RemoveBuiltInFileTypeGroup(LEGACY_CAD_FILETYPE, isWrite);
                return;
            }

              // Any other unconfigured group, including AutoCAD without legacy settings, is added
              // to the formatter.
              legacyPolicyFormatter.AddBuiltInFileTypeGroup(fileType, isWrite);
        }

        /// <summary>
        /// Turns device and storage approval set by an overall action into per-group actions. For
        /// example, an overall DontApply becomes Allow for every device group except
        /// HardDiskDrives, which gets DontApply; the AllDrives entry is skipped, each group takes
        /// the overall logging action, and the granularity becomes ByGroup.
        /// </summary>
        private static void UpgradeSecurityGranularity_(LegacyUIPolicyFormatter legacyPolicyFormatter)
        {
            // Upgrade Device Approval Authority.
            if (legacyPolicyFormatter.GetDeviceApprovalSecurityGranularity() == LegacyUIPolicyFormatter.SecurityGranularity.ByOverallAction)
            {
                ProtectorSecurityActions sa = legacyPolicyFormatter.GetOverallSecurityOfPnpDevices();
                EventActions ea = legacyPolicyFormatter.GetOverallLoggingOfPnpDevicesActivity();
                // DontApply at the overall level is mapped to Allow before it is copied to the
                // groups.
                if (sa == ProtectorSecurityActions.DontApply)
                {
                    sa = ProtectorSecurityActions.Allow;
                }

                // Every built-in device group is written, whether or not it was configured before.
                foreach (BuiltinPnpDeviceGroups pnpGroup in
                    Enum.GetValues(typeof(BuiltinPnpDeviceGroups)))
                {
                    // Skip the 'All Drives' because it no longer exist.
                    if (pnpGroup == BuiltinPnpDeviceGroups.AllDrives)
                    {
                        continue;
                    }

                    // When the overall action is allow, hard disk drives are set to don't apply.
                    if (sa == ProtectorSecurityActions.Allow &&
                        pnpGroup == BuiltinPnpDeviceGroups.HardDiskDrives)
                    {
                        legacyPolicyFormatter.SetSecurityOfBuiltinPnpDeviceGroup(pnpGroup,
                            ProtectorSecurityActions.DontApply);
                    }
                    else
                    {
                        legacyPolicyFormatter.SetSecurityOfBuiltinPnpDeviceGroup(pnpGroup, sa);
                    }

                    // Put the logging action.
                    legacyPolicyFormatter.SetLoggingOfPnpDevicesActivity(pnpGroup, ea);
                }

                // Switching to ByGroup marks the settings as converted, so a second call does not
                // repeat the conversion.
                legacyPolicyFormatter.SetDeviceApprovalSecurityGranularity(LegacyUIPolicyFormatter.SecurityGranularity.ByGroup);
            }

            // Upgrade Storage approval authority.
            if (legacyPolicyFormatter.GetStorageApprovalSecurityGranularity() == LegacyUIPolicyFormatter.SecurityGranularity.ByOverallAction)
            {
                // Storage follows the same pattern, without the hard-disk exception; AllStorage is
                // skipped.
                ProtectorSecurityActions sa = legacyPolicyFormatter.GetOverallSecurityOfStorageDevices();
                EventActions ea = legacyPolicyFormatter.GetOverallLoggingOfStorageDevicesActivity();
                if (sa == ProtectorSecurityActions.DontApply)
                {
                    sa = ProtectorSecurityActions.Allow;
                }

                foreach (BuiltinStorageDeviceGroups storageGroup in
                    Enum.GetValues(typeof(BuiltinStorageDeviceGroups)))
                {
                    // Skip the 'All Drives' because it no longer exist.
                    if (storageGroup == BuiltinStorageDeviceGroups.AllStorage)
                    {
                        continue;
                    }

                    legacyPolicyFormatter.SetSecurityOfBuiltinStorageDeviceGroup(storageGroup, sa);

                    // Put the logging action.
                    legacyPolicyFormatter.SetLoggingOfStorageDevicesActivity(storageGroup, ea);
                }

                legacyPolicyFormatter.SetStorageApprovalSecurityGranularity(LegacyUIPolicyFormatter.SecurityGranularity.ByGroup);
            }
        }

        /// <summary>
        /// Builds a full global settings body from a legacy body: every known property category,
        /// application control, client events and fixed retry, cleanup and log upload values go
        /// into an in-memory configuration, which is then serialized and completed with logging
        /// restrictions, tray notifications and custom content inspection properties.
        /// </summary>
        private static SettingsPolicyBody LegacyGlobalPolicyBodyToConfig_(string body)
        {
            LegacyUIPolicyFormatter legacyFormatter = new LegacyUIPolicyFormatter(body);
            SettingsPolicyFormatter formatter = new SettingsPolicyFormatter(legacyFormatter);
            ReadWriteMemoryConfiguration config = new ReadWriteMemoryConfiguration(200);
            // The configuration is filled between AcquireModificationLock and
            // ReleaseModificationLock.
            config.AcquireModificationLock();

            foreach (SettingsPolicyProperties.PasswordProperties property in
                    Enum.GetValues(typeof(SettingsPolicyProperties.PasswordProperties)))
            {
                SetPropertyValue_(formatter.GetPasswordPropertyValue(property), property.ToString(), config);
            }
            foreach (SettingsPolicyProperties.PolicyProperties property in
                    Enum.GetValues(typeof(SettingsPolicyProperties.PolicyProperties)))
            {
                SetPropertyValue_(formatter.GetPolicyPropertyValue(property), property.ToString(), config);
            }
            foreach (SettingsPolicyProperties.StorageEncryptionProperties property in
                    Enum.GetValues(typeof(SettingsPolicyProperties.StorageEncryptionProperties)))
            {
                SetPropertyValue_(formatter.GetStorageEncryptionPropertyValue(property), property.ToString(), config);
            }
            foreach (SettingsPolicyProperties.LoggingProperties property in
                    Enum.GetValues(typeof(SettingsPolicyProperties.LoggingProperties)))
            {
                SetPropertyValue_(formatter.GetLoggingPropertyValue(property), property.ToString(), config);
            }
            foreach (SettingsPolicyProperties.DataTunnelProperties property in
                    Enum.GetValues(typeof(SettingsPolicyProperties.DataTunnelProperties)))
            {
                SetPropertyValue_(formatter.GetDataTunnelPropertyValue(property), property.ToString(), config);
            }
            foreach (SettingsPolicyProperties.TrayIconProperties property in
                    Enum.GetValues(typeof(SettingsPolicyProperties.TrayIconProperties)))
            {
                SetPropertyValue_(formatter.GetTrayIconPropertyValue(property), property.ToString(), config);
            }
            // All content inspection properties, custom ones included, are copied here as plain
            // values; custom ones are also added with their XPath further down.
            foreach (string propertyName in formatter.GetContentInspectionPropertiesNames())
            {
                SetPropertyValue_(formatter.GetContentInspectionPropertyValue(propertyName), propertyName, config);
            }
            // Partial inspection is always written as disabled, whatever the legacy body held.
            SetPropertyValue_(new BooleanPropertyValue(false),
                SettingsPolicyProperties.ContentInspectionBuiltInProperties.PartialInspectionEnabled.ToString(), config);
            foreach (SettingsPolicyProperties.MediaEncryptionProperties property in
                    Enum.GetValues(typeof(SettingsPolicyProperties.MediaEncryptionProperties)))
            {
                SetPropertyValue_(formatter.GetMediaEncryptionPropertyValue(property), property.ToString(), config);
            }
            foreach (SettingsPolicyProperties.FileShadowingProperties property in
                    Enum.GetValues(typeof(SettingsPolicyProperties.FileShadowingProperties)))
            {
                SetPropertyValue_(formatter.GetFileShadowingPropertyValue(property.ToString()), property.ToString(), config);
            }
            // The legacy FileShadowingEnabled value is copied under its legacy name, in addition
            // to the settings enum loop above.
            SetPropertyValue_(formatter.GetFileShadowingPropertyValue(LegacyUIPolicyFormatter.FileShadowingProperties.FileShadowingEnabled.ToString()),
                LegacyUIPolicyFormatter.FileShadowingProperties.FileShadowingEnabled.ToString(), config);
            foreach (SettingsPolicyProperties.PortsAndDevicesProperties property in
                    Enum.GetValues(typeof(SettingsPolicyProperties.PortsAndDevicesProperties)))
            {
                SetPropertyValue_(formatter.GetPortsAndDevicesPropertyValue(property), property.ToString(), config);
            }
            foreach (SettingsPolicyProperties.DirectoryProviderProperties property in
                    Enum.GetValues(typeof(SettingsPolicyProperties.DirectoryProviderProperties)))
            {
                SetPropertyValue_(formatter.GetDirectoryProviderPropertyValue(property), property.ToString(), config);
            }
            foreach (SettingsPolicyProperties.AuthenticationProperties property in
                    Enum.GetValues(typeof(SettingsPolicyProperties.AuthenticationProperties)))
            {
                SetPropertyValue_(formatter.GetAuthenticationPropertyValue(property), property.ToString(), config);
            }
            foreach (SettingsPolicyProperties.SecretExchangeProperties property in
                    Enum.GetValues(typeof(SettingsPolicyProperties.SecretExchangeProperties)))
            {
                SetPropertyValue_(formatter.GetSecretExchangePropertyValue(property), property.ToString(), config);
            }
            foreach (SettingsPolicyProperties.HardDiskEncryptionProperties property in
                    Enum.GetValues(typeof(SettingsPolicyProperties.HardDiskEncryptionProperties)))
            {
                SetPropertyValue_(formatter.GetHardDiskEncrypitonPropertyValue(property), property.ToString(), config);
            }

            // Written only when the legacy body has an application control configuration.
            string applicationControlConfiguration = formatter.GetApplicationControlConfiguration();
            if (applicationControlConfiguration != null)
            {
                config[SettingsPolicyBody.ApplicationControlConfiguration] = applicationControlConfiguration;
            }

            // Only client events that the legacy body configures get an entry, under a key built
            // from ClientEventsValueFormat and the event name.
            foreach (ClientEvents clientEvent in Enum.GetValues(typeof(ClientEvents)))
            {
                if (formatter.IsClientEventActionConfigured(clientEvent))
                {
                    config[string.Format(SettingsPolicyBody.ClientEventsValueFormat, clientEvent.ToString())] =
                        formatter.GetClientEventAction(clientEvent);
                }
            }

            // The literal suffixes decide the stored types: u gives uint, no suffix gives int and
            // L gives long.
            config["BITSMinimumRetryDelayInSec"] = 600u;
            config["HTTPMaxRetriesDelayInSec"] = 7200u;
            config["HTTPMinRetriesDelayInSec"] = 10u;
            config["HTTPRetriesDelayStepMultiplier"] = 2u;
            // In minutes: 1440 is one day and 129600 is 90 days.
            config["SessionCleanupIntervalInMinutes"] = 1440;
            config["SessionCleanupTimeoutInMinutes"] = 129600;
            // 54,000,000,000 ticks of 100 ns each make 5,400 seconds, that is 90 minutes.
            config[SettingsPolicyProperties.LoggingProperties.LogUploadIntervalInTicks.ToString()] = 54000000000L;
            // 10,485,760 bytes is 10 × 1024 × 1024.
            config[SettingsPolicyProperties.LoggingProperties.MaxLogUploadSizeInBytes.ToString()] = 10485760L;
            config.ReleaseModificationLock();

            // Values set after this point go onto the SettingsPolicyBody directly rather than into
            // the configuration.
            string configText = ConfigurationUtils.WriteToString(config);
            SettingsPolicyBody settingsBody = new SettingsPolicyBody(configText);

            LoggingRestrictions loggingRestrictions = formatter.LoggingRestrictions;
            settingsBody[SettingsPolicyBody.LoggingRestrictions] = loggingRestrictions.ToString();
            SetTrayIconNotifications_(formatter, settingsBody);

            IList contentInspectionNames = formatter.GetContentInspectionPropertiesNames();
            foreach (string propertyName in contentInspectionNames)
            {
                // Only names outside the built-in content inspection enum are treated as custom;
                // their values are cast as StringPropertyValue.
                if (!Enum.IsDefined(typeof(SettingsPolicyProperties.ContentInspectionBuiltInProperties), propertyName))
                {
                    string xPath = formatter.GetContentInspectionPropertyXPath(propertyName);
                    StringPropertyValue propertyValue = (StringPropertyValue)formatter.GetContentInspectionPropertyValue(propertyName);
                    Common.Policy.DlpPolicyUtils.SetCustomContentInspectionProperty(settingsBody, propertyName, propertyValue.Value, xPath);
                }
            }
            return settingsBody;
        }

        /// <summary>
        /// Writes a legacy property value into the configuration. A null value is skipped, a time
        /// span is stored as a tick count, and any other value type is ignored, unlike the strict
        /// SettingsPolicyBody overload.
        /// </summary>
        private static void SetPropertyValue_(PropertyValue propertyVal, string itemName, IConfiguration config)
        {
            if (propertyVal == null)
            {
                return;
            }

            switch (propertyVal.PropertyValueType)
            {
                case PropertyValueTypes.Enum:
                    config[itemName] = ((EnumPropertyValue)propertyVal).Value;
                    break;
                case PropertyValueTypes.String:
                    config[itemName] = ((StringPropertyValue)propertyVal).Value;
                    break;
                case PropertyValueTypes.TimeSpan:
                    // For example, a 30-second time span is stored as 300,000,000 ticks.
                    config[itemName] = ((TimeSpanPropertyValue)propertyVal).GetTimeSpan().Ticks;
                    break;
                case PropertyValueTypes.Boolean:
                    config[itemName] = ((BooleanPropertyValue)propertyVal).Value;
                    break;
            }
        }

        /// <summary>
        /// Changes every built-in storage group that is configured as Disable, and every custom
        /// storage group set to Disable, to ReadOnly.
        /// </summary>
        private static void UpgradeStorageSecurityActions_(LegacyUIPolicyFormatter formatter)
        {           
            foreach (BuiltinStorageDeviceGroups storageGroup in Enum.GetValues(typeof(BuiltinStorageDeviceGroups)))
            {
                //upgrading the Windows Portable Media Players Devoce Group security action manually - policies that had the device to be disabled 
                //will be set to read-only
                if (formatter.IsSecurityOfBuiltinStorageDeviceGroupConfigured(storageGroup) &&
                    formatter.GetSecurityOfBuiltinStorageDeviceGroup(storageGroup) == ProtectorSecurityActions.Disable)
                {
                    formatter.SetSecurityOfBuiltinStorageDeviceGroup(storageGroup, ProtectorSecurityActions.ReadOnly);
                }                        
            }

            //upgrading custom storage devide groups
            foreach(string groupName in formatter.GetCustomStorageDeviceGroupNames())
            {
                // Custom groups are read without a configured check; only a Disable action is
                // changed.
                if (formatter.GetSecurityOfCustomStorageDeviceGroup(groupName) == ProtectorSecurityActions.Disable)
                {
                    formatter.SetSecurityOfCustomStorageDeviceGroup(groupName, ProtectorSecurityActions.ReadOnly);
                }
            }
        }

        /// <summary>
        /// Converts the legacy body into a settings policy holding only the sections that do not
        /// follow global settings; returns null when there are none.
        /// </summary>
        private static DlpPolicy UpgradeSettingsToDlpVer4_(XmlElement policyElement, bool builtIn)
        {
            string upgradedPolicy = GetBodyText_(policyElement);
            upgradedPolicy = GetUpgradedSettingsBodyVer4_(upgradedPolicy);

            // A null body makes CreateDlpPolicy_ return null, which is how the caller learns there
            // is no settings policy.
            return CreateDlpPolicy_(policyElement, "$$$settings",
                    1, upgradedPolicy, builtIn);
        }

        /// <summary>
        /// Reads the version attribute of the policy element. A missing attribute counts as 1 and,
        /// unless readOnly is set, "1" is written back to the element; a non-numeric value makes
        /// Int32.Parse throw.
        /// </summary>
        private static int GetPolicyVersion_(XmlElement policyElement, bool readOnly)
        {
            string versionStr = XmlUtils.GetAttributeValue(policyElement, "version", false);
            if (versionStr == null)
            {
                versionStr = "1";
                if (!readOnly)
                {
                    XmlUtils.SetAttributeValue(policyElement, "version", versionStr, false);
                }
            }
            int version = Int32.Parse(versionStr);
            return version;
        }

        /// <summary>
        /// Returns the settings body text, or null when the legacy body overrides no global
        /// setting.
        /// </summary>
        private static string GetUpgradedSettingsBodyVer4_(string policyText)
        {
            // Parse the body text to the old policy.
            LegacyUIPolicyFormatter legacyPolicy = new LegacyUIPolicyFormatter(policyText);

            // Get just the settings.
            SettingsPolicyBody settingsBody = ConvertToSettingsPolicy_(legacyPolicy);
            if (settingsBody == null)
            {
                return null;
            }

            return settingsBody.ToString();
        }

        /// <summary>
        /// Discards the settings body when nothing was copied into it.
        /// </summary>
        private static SettingsPolicyBody ConvertToSettingsPolicy_(LegacyUIPolicyFormatter legacyPolicy)
        {
            SettingsPolicyBody result;
            if (!UpgradeSettingsPolicy_(legacyPolicy, out result))
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// Copies each legacy section whose use-global flag is false into a new settings body;
        /// sections that follow global settings are skipped. Returns true when at least one section
        /// was copied. For example, with only the password section overridden, the result holds the
        /// password entries and true is returned.
        /// </summary>
        private static bool UpgradeSettingsPolicy_(LegacyUIPolicyFormatter legacyFormatter, out SettingsPolicyBody result)
        {
            bool didChange = false;
            // The body is created even when nothing is copied; ConvertToSettingsPolicy_ then drops
            // it.
            result = new SettingsPolicyBody();

            // Write Event Logging tab
            if (!IsTurnedOn_(legacyFormatter, LegacyUIPolicyFormatter.LoggingProperties.MaxWriteLogSizeProperties_UseGlobal))
            {
                didChange = true;
                PropertyValue pv = legacyFormatter.GetLoggingPropertyValue(LegacyUIPolicyFormatter.LoggingProperties.MaxWriteLogSizeInMB);
                SetPropertyValue_(pv, SettingsPolicyProperties.LoggingProperties.MaxWriteLogSizeInMB.ToString(), result);
                pv = legacyFormatter.GetLoggingPropertyValue(LegacyUIPolicyFormatter.LoggingProperties.MaxWriteLogSizeActionCacheInKB);
                SetPropertyValue_(pv, SettingsPolicyProperties.LoggingProperties.MaxWriteLogSizeActionCacheInKB.ToString(), result);
            }

            // Read Event Logging tab
            if (!IsTurnedOn_(legacyFormatter, LegacyUIPolicyFormatter.LoggingProperties.MaxReadLogSizeProperties_UseGlobal))
            {
                didChange = true;
                PropertyValue pv = legacyFormatter.GetLoggingPropertyValue(LegacyUIPolicyFormatter.LoggingProperties.MaxReadLogSizeInMB);
                SetPropertyValue_(pv, SettingsPolicyProperties.LoggingProperties.MaxReadLogSizeInMB.ToString(), result);
            }

            // Email Logging tab
            if (!IsTurnedOn_(legacyFormatter, LegacyUIPolicyFormatter.LoggingProperties.EventEmailLoggingProperties_UseGlobal))
            {
                didChange = true;
                PropertyValue pv;
                pv = legacyFormatter.GetLoggingPropertyValue(LegacyUIPolicyFormatter.LoggingProperties.EmailLoggingEnabled);
                SetPropertyValue_(pv, SettingsPolicyProperties.LoggingProperties.EmailLoggingEnabled.ToString(), result);
                pv = legacyFormatter.GetLoggingPropertyValue(LegacyUIPolicyFormatter.LoggingProperties.EmailAgentServer);
                SetPropertyValue_(pv, SettingsPolicyProperties.LoggingProperties.EmailAgentServer.ToString(), result);
                pv = legacyFormatter.GetLoggingPropertyValue(LegacyUIPolicyFormatter.LoggingProperties.EmailAgentPort);
                SetPropertyValue_(pv, SettingsPolicyProperties.LoggingProperties.EmailAgentPort.ToString(), result);
                pv = legacyFormatter.GetLoggingPropertyValue(LegacyUIPolicyFormatter.LoggingProperties.EmailAgentUseAuthentication);
                SetPropertyValue_(pv, SettingsPolicyProperties.LoggingProperties.EmailAgentUseAuthentication.ToString(), result);
                pv = legacyFormatter.GetLoggingPropertyValue(LegacyUIPolicyFormatter.LoggingProperties.EmailAgentRecipients);
                SetPropertyValue_(pv, SettingsPolicyProperties.LoggingProperties.EmailAgentRecipients.ToString(), result);
                pv = legacyFormatter.GetLoggingPropertyValue(LegacyUIPolicyFormatter.LoggingProperties.EmailAgentSender);
                SetPropertyValue_(pv, SettingsPolicyProperties.LoggingProperties.EmailAgentSender.ToString(), result);
            }

            // Logging Restrictions
            if (!IsTurnedOn_(legacyFormatter, LegacyUIPolicyFormatter.LoggingProperties.LoggingRestrictions_UseGlobal))
            {
                didChange = true;
                // The restrictions are stored as their string form under the LoggingRestrictions
                // key.
                LoggingRestrictions lr = legacyFormatter.GetLoggingRestrictions();
                result[SettingsPolicyBody.LoggingRestrictions] = lr.ToString();
            }

            // Content inspection tab
            if (!IsTurnedOn_(legacyFormatter, LegacyUIPolicyFormatter.ContentInspectionBuiltInProperties.ContentInspectionEnabled_UseGlobal))
            {
                didChange = true;
                string newProperty = SettingsPolicyProperties.ContentInspectionBuiltInProperties.ContentInspectionEnabled.ToString();
                string oldProperty = LegacyUIPolicyFormatter.ContentInspectionBuiltInProperties.ContentInspectionEnabled_UseGlobal.ToString();
                PropertyValue pv = legacyFormatter.GetContentInspectionPropertyValue(oldProperty);
                SetPropertyValue_(pv, newProperty, result);
            }
            if (!IsTurnedOn_(legacyFormatter, LegacyUIPolicyFormatter.ContentInspectionBuiltInProperties.DetectionTimeout_UseGlobal))
            {
                didChange = true;
                string newProperty = SettingsPolicyProperties.ContentInspectionBuiltInProperties.DetectionTimeout.ToString();
                string oldProperty = LegacyUIPolicyFormatter.ContentInspectionBuiltInProperties.DetectionTimeout_UseGlobal.ToString();
                PropertyValue pv = legacyFormatter.GetContentInspectionPropertyValue(oldProperty);
                SetPropertyValue_(pv, newProperty, result);
            }
            if (!IsTurnedOn_(legacyFormatter, LegacyUIPolicyFormatter.ContentInspectionBuiltInProperties.SampleSizeInBytes_UseGlobal))
            {
                didChange = true;
                string newProperty = SettingsPolicyProperties.ContentInspectionBuiltInProperties.SampleSizeInBytes.ToString();
                string oldProperty = LegacyUIPolicyFormatter.ContentInspectionBuiltInProperties.SampleSizeInBytes_UseGlobal.ToString();
                PropertyValue pv = legacyFormatter.GetContentInspectionPropertyValue(oldProperty);
                SetPropertyValue_(pv, newProperty, result);
            }

            // Password tab
            if (!IsTurnedOn_(legacyFormatter, LegacyUIPolicyFormatter.SecurityProperties.PasswordProperties_UseGlobal))
            {
                didChange = true;
                PropertyValue pv = legacyFormatter.GetSecurityPropertyValue(LegacyUIPolicyFormatter.SecurityProperties.PasswordMinLength);
                SetPropertyValue_(pv, SettingsPolicyProperties.PasswordProperties.PasswordMinLength.ToString(), result);
                
                pv = legacyFormatter.GetSecurityPropertyValue(LegacyUIPolicyFormatter.SecurityProperties.PasswordMustHaveDigit);
                SetPropertyValue_(pv, SettingsPolicyProperties.PasswordProperties.PasswordMustHaveDigit.ToString(), result);
                // The must-have-digit value is cast as boolean. The cast throws if the formatter
                // returns another value type.
                bool allowNumericChars = ((BooleanPropertyValue)pv).Value;

                if (!allowNumericChars)
                {
                    pv = legacyFormatter.GetSecurityPropertyValue(LegacyUIPolicyFormatter.SecurityProperties.PasswordMustHaveUpperCase);   
                }
                SetPropertyValue_(pv, SettingsPolicyProperties.PasswordProperties.PasswordMustHaveUpperCase.ToString(), result);
            }

            // Tray icon tab
            if (!IsTurnedOn_(legacyFormatter, LegacyUIPolicyFormatter.TrayIconProperties.ShowTrayIcon_UseGlobal))
            {
                didChange = true;
                PropertyValue pv;
                pv = legacyFormatter.GetTrayIconPropertyValue(LegacyUIPolicyFormatter.TrayIconProperties.ShowTrayIcon);
                SetPropertyValue_(pv, SettingsPolicyProperties.TrayIconProperties.ShowTrayIcon.ToString(), result);
            }
            if (!IsTurnedOn_(legacyFormatter, LegacyUIPolicyFormatter.TrayIconProperties.TrayIconBalloonNotifications_UseGlobal))
            {
                didChange = true;
                // Copies every legacy tray bubble text into the settings body through the
                // delegate-based overload.
                SetTrayIconNotifications_(legacyFormatter, result);
            }

            // Endpoint protector tab
            if (!IsTurnedOn_(legacyFormatter,
                                  LegacyUIPolicyFormatter.SecurityProperties.PolicyAssociationThresholdsProperties_UseGlobal))
            {
                didChange = true;
                PropertyValue pv;
                pv = legacyFormatter.
                    GetSecurityPropertyValue(LegacyUIPolicyFormatter.SecurityProperties.PolicyAssociationThresholdInMB);
                SetPropertyValue_(pv,
                                       SettingsPolicyProperties.PolicyProperties.PolicyAssociationThresholdInMB.ToString(),
                                       result);
            }

            if (!IsTurnedOn_(legacyFormatter, LegacyUIPolicyFormatter.SecurityProperties.MediaEncryption_UseGlobal))
            {
                didChange = true;
                PropertyValue pv;
                pv = legacyFormatter.GetSecurityPropertyValue(LegacyUIPolicyFormatter.SecurityProperties.MediaEncryptionEnabled);
                SetPropertyValue_(pv, SettingsPolicyProperties.MediaEncryptionProperties.MediaEncryptionEnabled.ToString(), result);
            }

            // Port and Devices tab
            if (!IsTurnedOn_(legacyFormatter, LegacyUIPolicyFormatter.SecurityProperties.PortAndDeviceProperties_UseGlobal))
            {
                didChange = true;
                PropertyValue pv = legacyFormatter.GetSecurityPropertyValue(LegacyUIPolicyFormatter.SecurityProperties.PortAndDeviceStatus);
                SetPropertyValue_(
                    pv, SettingsPolicyProperties.PortsAndDevicesProperties.PortAndDeviceStatus.ToString(), result);
            }

            // Full disk encryption tab
            if (!IsTurnedOn_(legacyFormatter, LegacyUIPolicyFormatter.SecurityProperties.HardDiskEncryptionMethod_UseGlobal))
            {
                didChange = true;
                PropertyValue pv = legacyFormatter.GetSecurityPropertyValue(LegacyUIPolicyFormatter.SecurityProperties.HardDiskEncryptionMethod);
                SetPropertyValue_(pv, SettingsPolicyProperties.HardDiskEncryptionProperties.HardDiskEncryptionMethod.ToString(), result);
            }
            if (!IsTurnedOn_(legacyFormatter, LegacyUIPolicyFormatter.SecurityProperties.HardDiskEncryptionProperties_UseGlobal))
            {
                didChange = true;
                PropertyValue pv = legacyFormatter.GetSecurityPropertyValue(LegacyUIPolicyFormatter.SecurityProperties.WaitTimeInMinBeforeEncryption);
                SetPropertyValue_(pv, SettingsPolicyProperties.HardDiskEncryptionProperties.WaitTimeInMinBeforeEncryption.ToString(), result);
                pv = legacyFormatter.GetSecurityPropertyValue(LegacyUIPolicyFormatter.SecurityProperties.WaitTimeInMinBeforeRestart);
                SetPropertyValue_(pv, SettingsPolicyProperties.HardDiskEncryptionProperties.WaitTimeInMinBeforeRestart.ToString(), result);

                pv = legacyFormatter.GetSecurityPropertyValue(LegacyUIPolicyFormatter.SecurityProperties.NumLogonsBeforeForcePreboot);
                SetPropertyValue_(pv, SettingsPolicyProperties.HardDiskEncryptionProperties.NumLogonsBeforeForcePreboot.ToString(), result);
                pv = legacyFormatter.GetSecurityPropertyValue(LegacyUIPolicyFormatter.SecurityProperties.SetMaxPrebootLogonCount);
                SetPropertyValue_(pv, SettingsPolicyProperties.HardDiskEncryptionProperties.SetMaxPrebootLogonCount.ToString(), result);
                pv = legacyFormatter.GetSecurityPropertyValue(LegacyUIPolicyFormatter.SecurityProperties.ActiveDirectoryBackupRetryCount);
                SetPropertyValue_(pv, SettingsPolicyProperties.HardDiskEncryptionProperties.ActiveDirectoryBackupRetryCount.ToString(), result);
            }

            // File shadowing
            if (!IsTurnedOn_(legacyFormatter, LegacyUIPolicyFormatter.FileShadowingProperties.FileShadowingEnabled_UseGlobal))
            {
                didChange = true;
                PropertyValue pv = legacyFormatter.GetFileShadowingPropertyValue(LegacyUIPolicyFormatter.FileShadowingProperties.FileShadowingEnabled);
                SetPropertyValue_(pv, SettingsPolicyProperties.ContentInspectionBuiltInProperties.ContentInspectionEnabled.ToString(), result);
            }
            if (!IsTurnedOn_(legacyFormatter, LegacyUIPolicyFormatter.FileShadowingProperties.FileShadowingMaximumCacheSize_UseGlobal))
            {
                didChange = true;
                PropertyValue pv = legacyFormatter.GetFileShadowingPropertyValue(LegacyUIPolicyFormatter.FileShadowingProperties.FileShadowingMaximumCacheSizeInMB);
                SetPropertyValue_(pv, SettingsPolicyProperties.FileShadowingProperties.FileShadowingMaxCacheSizeInMB.ToString(), result);
            }
            if (!IsTurnedOn_(legacyFormatter, LegacyUIPolicyFormatter.FileShadowingProperties.FileShadowingCacheEvictionThreshold_UseGlobal))
            {
                didChange = true;
                PropertyValue pv = legacyFormatter.GetFileShadowingPropertyValue(LegacyUIPolicyFormatter.FileShadowingProperties.FileShadowingCacheEvictionThresholdPercent);
                SetPropertyValue_(pv, SettingsPolicyProperties.FileShadowingProperties.FileShadowingCacheEvictionThresholdPercent.ToString(), result);
                pv = legacyFormatter.GetFileShadowingPropertyValue(LegacyUIPolicyFormatter.FileShadowingProperties.FileShadowingCacheCurrentSizeRefresh);
                SetPropertyValue_(pv, SettingsPolicyProperties.FileShadowingProperties.FileShadowingCacheCurrentSizeRefresh.ToString(), result);
            }

            // Each IsTurnedOn_ call above throws FormatException when the flag is missing or not
            // boolean, so the conversion stops instead of returning false.
            return didChange;
        }

        /// <summary>
        /// For every tray source and trigger pair except Protector with Ask, asks the callback for
        /// the bubble text and stores any text that is not null in the settings body.
        /// </summary>
        private static void SetTrayIconNotifications_(GetTrayIconNotificationBubbleTextDelegate callback, SettingsPolicyBody settingsBody)
        {
            foreach (TrayIconSources source in Enum.GetValues(typeof(TrayIconSources)))
            {
                foreach (TrayIconTriggers trigger in Enum.GetValues(typeof(TrayIconTriggers)))
                {
                    //on/off switching messages.
                    if (TrayIconSources.Protector == source && (int)TrayIconTriggers.Ask == (int)trigger)
                    {
                        continue;
                    }
                    // A null text means nothing is stored for that pair; an empty string is still
                    // stored.
                    string notificationBubbleText = callback.Invoke(source, trigger);
                    if (notificationBubbleText != null)
                    {
                        Common.Policy.DlpPolicyUtils.SetTrayIconNotificationBubbleText(settingsBody, source, trigger,
                                                                notificationBubbleText);
                    }
                }
            }
        }

        /// <summary>
        /// The formatter's method is passed as the delegate, so its texts are read directly.
        /// </summary>
        private static void SetTrayIconNotifications_(SettingsPolicyFormatter formatter, SettingsPolicyBody settingsBody)
        {
            SetTrayIconNotifications_(formatter.GetTrayIconNotificationBubbleText, settingsBody);
        }

        private static void SetTrayIconNotifications_(LegacyUIPolicyFormatter legacyFormatter, SettingsPolicyBody settingsBody)
        {
            SetTrayIconNotifications_(legacyFormatter.GetTrayIconNotificationBubbleText, settingsBody);
        }

        /// <summary>
        /// Each IsTurnedOn_ overload reads a use-global flag and throws FormatException when it is
        /// missing or not boolean; the content inspection overload asks the formatter for the flag
        /// directly.
        /// </summary>
        private static bool IsTurnedOn_(LegacyUIPolicyFormatter legactFormatter, LegacyUIPolicyFormatter.LoggingProperties loggingProperty)
        {
            BooleanPropertyValue value = legactFormatter.GetLoggingPropertyValue(loggingProperty) as BooleanPropertyValue;
            if (value == null)
            {
                throw new FormatException(String.Format("Boolean property '{0}' is expected", loggingProperty.ToString()));
            }
            return value.Value;
        }

        private static bool IsTurnedOn_(LegacyUIPolicyFormatter legactFormatter, LegacyUIPolicyFormatter.ContentInspectionBuiltInProperties contentInspectionProperty)
        {
            return legactFormatter.GetContentInspectionPropertyUseGlobalFlag(contentInspectionProperty.ToString());
        }

        private static bool IsTurnedOn_(LegacyUIPolicyFormatter legactFormatter, LegacyUIPolicyFormatter.SecurityProperties securityProperty)
        {
            BooleanPropertyValue value = legactFormatter.GetSecurityPropertyValue(securityProperty) as BooleanPropertyValue;
            if (value == null)
            {
                throw new FormatException(String.Format("Boolean property '{0}' is expected", securityProperty.ToString()));
            }
            return value.Value;
        }

        private static bool IsTurnedOn_(LegacyUIPolicyFormatter legactFormatter, LegacyUIPolicyFormatter.TrayIconProperties trayProperty)
        {
            BooleanPropertyValue value = legactFormatter.GetTrayIconPropertyValue(trayProperty) as BooleanPropertyValue;
            if (value == null)
            {
                throw new FormatException(String.Format("Boolean property '{0}' is expected", trayProperty.ToString()));
            }
            return value.Value;
        }

        private static bool IsTurnedOn_(LegacyUIPolicyFormatter legactFormatter, LegacyUIPolicyFormatter.FileShadowingProperties shadowingProperty)
        {
            BooleanPropertyValue value = legactFormatter.GetFileShadowingPropertyValue(shadowingProperty) as BooleanPropertyValue;
            if (value == null)
            {
                throw new FormatException(String.Format("Boolean property '{0}' is expected", shadowingProperty.ToString()));
            }
            return value.Value;
        }

        /// <summary>
        /// Writes a property value into a settings body. It is stricter than the configuration
        /// overload: a null value, an unknown value type, or a runtime type that differs from the
        /// declared value type each throws.
        /// </summary>
        private static void SetPropertyValue_(PropertyValue propertyVal, string itemName, SettingsPolicyBody body)
        {
            ArgumentGuard.NotNull(propertyVal, "propertyVal");

            switch (propertyVal.PropertyValueType)
            {
                case PropertyValueTypes.Enum:
                    EnumPropertyValue epv = propertyVal as EnumPropertyValue;
                    // The declared type and the runtime type can disagree, so each case checks the
                    // cast before writing.
                    if (epv == null)
                    {
                        throw new InvalidOperationException("Expected enum property value");
                    }
                    body[itemName] = epv.Value;
                    break;
                case PropertyValueTypes.String:
                    StringPropertyValue spv = propertyVal as StringPropertyValue;
                    if (spv == null)
                    {
                        throw new InvalidOperationException("Expected string property value");
                    }
                    body[itemName] = spv.Value;
                    break;
                case PropertyValueTypes.TimeSpan:
                    TimeSpanPropertyValue tpv = propertyVal as TimeSpanPropertyValue;
                    if (tpv == null)
                    {
                        throw new InvalidOperationException("Expected time span property value");
                    }
                    // Time spans are stored as ticks, the same as in the configuration overload.
                    body[itemName] = tpv.GetTimeSpan().Ticks;
                    break;
                case PropertyValueTypes.Boolean:
                    BooleanPropertyValue bpv = propertyVal as BooleanPropertyValue;
                    if (bpv == null)
                    {
                        throw new InvalidOperationException("Expected boolean property value");
                    }
                    body[itemName] = bpv.Value;
                    break;
                // Value types not listed above throw, where the configuration overload skips them.
                default:
                    throw new ArgumentOutOfRangeException("propertyVal");
            }
        }

        //policy version 3 -> version 4
        private static DlpPolicy UpgradeEncryptorToDlpVer4_(XmlElement policyElement, bool builtIn)
        {
            // The encryptor body is created at version 3; UpgradePolicy_ later raises it to the
            // current encryptor version.
            string upgradedPolicy = GetBodyText_(policyElement);
            upgradedPolicy = GetUpgradedEncryptorBodyVer4_(upgradedPolicy);

            return CreateDlpPolicy_(policyElement, "$$$encryptor",
                3, upgradedPolicy, builtIn);
        }

        /// <summary>
        /// Returns the current-format encryptor body text. A legacy body with an all-storage action
        /// is converted; any exception during legacy parsing or conversion falls back to reading
        /// the text as a current-format body; null means the legacy body configures no all-storage
        /// action.
        /// </summary>
        private static string GetUpgradedEncryptorBodyVer4_(string policyText)
        {
            SecurityPolicyFormatter newPolicy;
            try
            {
                LegacyUIPolicyFormatter legacyPolicy = new LegacyUIPolicyFormatter(policyText);
                newPolicy = ConvertToHdePolicy_(legacyPolicy);
            }
            catch
            {
                // The bare catch covers every exception type thrown while parsing or converting,
                // not only parse errors.
                newPolicy = new SecurityPolicyFormatter(policyText);
            }

            if (newPolicy == null)
            {
                return null;
            }

            return newPolicy.ToString();
        }

        /// <summary>
        /// Returns null when no action is configured for all storage, which yields no encryptor
        /// policy; otherwise the whole legacy text is read again as a SecurityPolicyFormatter.
        /// </summary>
        private static SecurityPolicyFormatter ConvertToHdePolicy_(LegacyUIPolicyFormatter legacyPolicy)
        {
            if (legacyPolicy.GetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups.AllStorage) ==
                   ProtectorSecurityActions.NotConfigured)
            {
                return null;
            }

            return new SecurityPolicyFormatter(legacyPolicy.ToString());
        }

        /// <summary>
        /// The policy element must contain a body element; its inner XML is returned as text.
        /// </summary>
        private static string GetBodyText_(XmlElement policyElement)
        {
            XmlElement bodyElement = (XmlElement)XmlUtils.GetNode(policyElement, "body", true);
            return bodyElement.InnerXml;
        }

        private static DlpPolicy CreateDlpPolicy_(XmlElement policyElement, string featureName, int bodyVersion, string body, bool builtIn)
        {
            return CreateDlpPolicy_(policyElement, featureName, bodyVersion, body, builtIn, null);
        }

        /// <summary>
        /// create DlpPolicy from policy element. if id is null, create offline policy.
        /// </summary>
        /// <param name="policyElement"></param>
        /// <param name="featureName"></param>
        /// <param name="bodyVersion"></param>
        /// <param name="body"></param>
        /// <param name="builtIn"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private static DlpPolicy CreateDlpPolicy_(XmlElement policyElement, string featureName, int bodyVersion, string body, bool builtIn, object id)
        {
            // A null body becomes a null policy, so callers can pass the result of a body
            // conversion straight through.
            if (body == null)
            {
                return null;
            }

            XmlDocument policyDoc = new XmlDocument();
            policyDoc.XmlResolver = null;
            // ImportNode makes a deep copy in the new document, so the element passed in is not
            // changed by the steps below.
            XmlElement importedElement = (XmlElement)policyDoc.ImportNode(policyElement, true);
            policyDoc.AppendChild(importedElement);

            //if it is protectorPolicy, switch it to dlpPolicy
            XmlUtils.RenameNode(policyDoc.DocumentElement, "dlpPolicy", true);

            // An existing body element is moved; one is created when the policy element has none.
            XmlElement bodyXml = (XmlElement)(XmlUtils.GetNode(policyDoc.DocumentElement, "body", false));
            if (bodyXml != null)
            {
                policyDoc.DocumentElement.RemoveChild(bodyXml);
            }
            else
            {
                bodyXml = policyDoc.CreateElement("body");
            }
            // The result has the shape <dlpPolicy ...><bodies><body feature="..."
            // version="...">body text</body></bodies></dlpPolicy>.
            XmlUtils.SetAttributeValue(bodyXml, "feature", featureName, false);
            XmlUtils.SetAttributeValue(bodyXml, "version", bodyVersion.ToString(), false);
            bodyXml.InnerXml = body;

            // The bodies element is appended after the other children of the root element.
            XmlElement bodies = policyDoc.CreateElement("bodies");
            policyDoc.DocumentElement.AppendChild(bodies);
            bodies.AppendChild(bodyXml);
            
            return CreateDlpPolicyFromXml_(featureName, builtIn, id, policyDoc);
        }

        /// <summary>
        /// Builds the policy from the prepared XML. A policy without an id is created offline and
        /// renamed with the feature suffix, so split-off settings and encryptor policies get names
        /// distinct from the protector policy.
        /// </summary>
        private static DlpPolicy CreateDlpPolicyFromXml_(string featureName, bool builtIn, object id, XmlDocument policyXml)
        {
            DlpPolicy upgradedPolicy;

            // For policies that has no id (i.e. templates) the id will be created only when committed.
            if (id == null)
            {
                upgradedPolicy = DlpPolicy.CreateOfflinePolicy(policyXml, builtIn);
                // The name is the policy name, " - ", and the feature name after
                // CleanFeaturePrefix.
                string newName = string.Format(POLICY_NAME_FORMAT, upgradedPolicy.Name,
                    SecurityFeatures.CleanFeaturePrefix(featureName));
                upgradedPolicy.Name = newName;
            }
            else
            {
                upgradedPolicy = DlpPolicy.CreatePolicy(policyXml, id, builtIn);
            }
            return upgradedPolicy;
        }

        /// <summary>
        /// Builds a new policy from the protector policy's XML with its protector body marked
        /// version 2, and makes the given message definition the only definition of that body.
        /// </summary>
        private static DlpPolicy UpgradeProtectorPolicyBody_(DlpPolicy protectorPolicy, PolicyDefinition messageRefsDef)
        {
            ArgumentGuard.NotNull(messageRefsDef);
            // The definition must already be stored, as CreateProtectorMessageDef_ does through
            // CreateDef.
            ArgumentGuard.NotNull(messageRefsDef.Id);

            XmlDocument policyXml = protectorPolicy.ToXml(false);
            XmlElement bodiesXml = XmlUtils.GetChildElement(policyXml.DocumentElement, "bodies", false);
            XmlElement bodyXml = XmlUtils.GetFirstMatchingChildXmlElement(bodiesXml, "body",
                "feature", "$$$protector", true);
            // The version attribute is set in the serialized XML, so the new policy object carries
            // version 2 for its protector body.
            XmlUtils.SetAttributeValue(bodyXml, "version", 2.ToString(), false);
            DlpPolicy upgradedPolicy = DlpPolicy.CreatePolicy(policyXml, protectorPolicy.Id, protectorPolicy.BuiltIn);
            
            ProtectorPolicyBody protectorBody = (ProtectorPolicyBody)upgradedPolicy.GetBody("$$$protector");
            // Any definitions the body held before are dropped; the message definition is the only
            // one left, under its own name.
            protectorBody.Definitions.Clear();
            protectorBody.Definitions[messageRefsDef.Name] = messageRefsDef;

            return upgradedPolicy;
        }

        //Protector policy body version 1 -> Version 2
        private static PolicyDefinition CreateProtectorMessageDef_(DBManager dbManager, IPolicyDataSource policyDataSource, 
            ProtectorPolicyBody protectorBody, LegacyUIPolicyFormatter legacyFormatter)
        {
            // Creates and stores a new end-user messages definition and references each global
            // system-event message from it, either the shared message or a copy whose label
            // carries the legacy custom tray text.
            string defaultDefName = GetUnusedDefName_(protectorBody, "$7-^$EndUserMsgs", policyDataSource, dbManager);
            PolicyDefinition globalUserMsgsDef = PolicyDefinition.CreateOfflineDefinition(false);
            globalUserMsgsDef.Name = defaultDefName;
            globalUserMsgsDef = policyDataSource.CreateDef(dbManager,globalUserMsgsDef, false);

            bool quit;
            uint totalCount;
            // One call for up to 1000 messages of the reserved EndUserMessage definition.
            IList<DefItem> messages = policyDataSource.GetAllDefItems(dbManager, ReservedDefinitions.EndUserMessage, 1000, 0, null, false, true, false, true, out quit, out totalCount);

            // True means the legacy policy uses global tray notifications, so no custom texts are
            // applied and the shared messages are referenced as they are.
            bool traySettingIfOn = IsTurnedOn_(legacyFormatter, LegacyUIPolicyFormatter.TrayIconProperties.TrayIconBalloonNotifications_UseGlobal);

            MessageCenterLayout layout;
            DefItem messageToUse;
            DefItemRef itemRef;
            foreach (DefItem messageDefItem in messages)
            {
                layout = new MessageCenterLayout(messageDefItem);
                if (layout.Global && layout.LayoutType == MessageCenterLayoutTypes.SystemEvent)
                {
                    // A copy is made only when the policy has its own tray texts; a null
                    // conversion result falls back to the shared message.
                    messageToUse = traySettingIfOn ?
                        null : ConvertLegacyProtectorMessage_(legacyFormatter.GetTrayIconNotificationBubbleText, messageDefItem, layout, true);
                    itemRef = new DefItemRef(globalUserMsgsDef);
                    itemRef.TargetItem = (messageToUse ?? messageDefItem);
                }
            }
            return globalUserMsgsDef;
        }

        /// <summary>
        /// Writes the custom tray texts from the settings body into the label of each global
        /// system-event message in place, then commits the definition of the first message.
        /// </summary>
        private static void UpgradeGlobalTrayIconNotifications_(SettingsPolicyBody settingsBody, IPolicyDataSource policyDataSource, DBManager dbManager)
        {
            bool quit;
            uint totalCount;
            IList<DefItem> messages = policyDataSource.GetAllDefItems(dbManager, ReservedDefinitions.EndUserMessage, 1000, 0, null, false, true, false, true, out quit, out totalCount);
            // Returning early on an empty list also keeps messages[0] below from being read when
            // there are no messages.
            if (messages.Count == 0)
            {
                return;
            }

            MessageCenterLayout layout;
            GetTrayIconNotificationBubbleTextDelegate callback = null;
            foreach (DefItem messageDefItem in messages)
            {
                layout = new MessageCenterLayout(messageDefItem);
                if (layout.Global && layout.LayoutType == MessageCenterLayoutTypes.SystemEvent)
                {
                    // The delegate is created once, on the first matching message, and reused for
                    // the rest.
                    if (callback == null)
                    {
                        GetTrayIconNotificationBubbleTextDelegate callBackFunc = 
                            new GetTrayIconNotificationBubbleTextDelegate((src, trg) => Common.Policy.DlpPolicyUtils.GetTrayIconNotificationBubbleText(settingsBody, src, trg));
                        
                        callback = callBackFunc;
                    }
                    // With createNew false the message's PublicInfo is rewritten in place; the
                    // return value is not needed here.
                    ConvertLegacyProtectorMessage_(callback, messageDefItem, layout, false);
                }
            }

            // The definition of the first message is committed, even when no message matched the
            // filter.
            policyDataSource.CommitDef(messages[0].Definition, true, true);
        }

        /// <summary>
        /// Sets a message template's label text to the custom tray text for its source and action.
        /// With createNew the result is a new, non-global message with a unique template id in the
        /// same definition; otherwise the template item itself is changed. Any failure returns
        /// null.
        /// </summary>
        private static DefItem ConvertLegacyProtectorMessage_(GetTrayIconNotificationBubbleTextDelegate getTextDelegate, DefItem templateItem,
            MessageCenterLayout templateLayout, bool createNew)
        {
            try
            {
                TrayIconSources source = (TrayIconSources)Enum.Parse(typeof(TrayIconSources), templateLayout["trayIconSource"]);
                // Security actions with no matching tray trigger give null, and the message is
                // then left as it is.
                TrayIconTriggers? trigger = ConvertSecurityActionToTrayIconTrigger_(templateLayout["securityAction"]);

                if (!trigger.HasValue)
                {
                    return null;
                }

                // Protector messages for the Ask trigger are not converted, matching the pair
                // SetTrayIconNotifications_ skips.
                if (TrayIconSources.Protector == source && (int)TrayIconTriggers.Ask == (int)trigger.Value)
                {
                    return null;
                }

                string customText = getTextDelegate.Invoke(source, trigger.Value);

                // No custom text for this pair, so the shared message is used unchanged.
                if (string.IsNullOrEmpty(customText))
                {
                    return null;
                }

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;

                xmlDoc.LoadXml(templateLayout.Layout);

                // The path selects, under the window template's layout components, the label whose
                // control id equals MessageContextItems.MessageControlId.
                string path = string.Format("/{0}/{1}/{2}/{3}[@{4}='{5}']",
                   UGLYUGLYCopyOfLayoutXml.WindowTemplate, UGLYUGLYCopyOfLayoutXml.Layout, UGLYUGLYCopyOfLayoutXml.Components,
                   UGLYUGLYCopyOfLayoutXml.Label, UGLYUGLYCopyOfLayoutXml.ctlId, MessageContextItems.MessageControlId);

                XmlNode labelXmlNode = xmlDoc.SelectSingleNode(path);
                if (labelXmlNode == null)
                {
                    return null;
                }

                // Only the label's text attribute changes; the rest of the layout text stays as
                // loaded.
                labelXmlNode.Attributes[UGLYUGLYCopyOfLayoutXml.text].Value = customText;

                if (createNew)
                {
                    // The copy is marked non-global before its metadata is read for the new item.
                    templateLayout.Global = false;

                    path = string.Format("/{0}[@{1}]",
                       UGLYUGLYCopyOfLayoutXml.WindowTemplate, UGLYUGLYCopyOfLayoutXml.templateId);
                    XmlNode templateXmlNode = xmlDoc.SelectSingleNode(path);
                    if (templateXmlNode == null)
                    {
                        return null;
                    }
                    // A new GUID is appended after an underscore, so each copy has a template id
                    // distinct from its source and from other copies.
                    templateXmlNode.Attributes[UGLYUGLYCopyOfLayoutXml.templateId].Value += string.Format("_{0}", Guid.NewGuid().ToString());
                    
                    // The new item is generated in the template's own definition, with the updated
                    // metadata, the new layout XML and the template's private info.
                    DefItem newDefItem = templateItem.Definition.GenerateDefItem(templateLayout.Metadata, xmlDoc.OuterXml, templateItem.PrivateInfo);
                    newDefItem.Name = templateXmlNode.Attributes[UGLYUGLYCopyOfLayoutXml.templateId].Value;
                    newDefItem.Description = templateItem.Description;
                    return newDefItem;
                    
                }
                // Without createNew the template item itself changes, which is why
                // UpgradeGlobalTrayIconNotifications_ commits its definition afterwards.
                templateItem.PublicInfo = xmlDoc.OuterXml;
                return templateItem;
                
            }
            catch
            {
                // Every exception, including a failed Enum.Parse or a missing attribute, ends in
                // null, so callers fall back to the original message.
                return null;
            }
        }

        /// <summary>
        /// Maps a security action name to a tray trigger: AskMax and Ask both map to Ask, any other
        /// name is parsed as a TrayIconTriggers name, and an unknown name gives null.
        /// </summary>
        private static TrayIconTriggers? ConvertSecurityActionToTrayIconTrigger_(string actionStr)
        {
            try
            {
                if (actionStr == ProtectorSecurityActions.AskMax.ToString()
                        || actionStr == ProtectorSecurityActions.Ask.ToString())
                {
                    return TrayIconTriggers.Ask;
                }
                // Enum.Parse throws for names that are not TrayIconTriggers members, and the catch
                // turns that into null.
                return (TrayIconTriggers)Enum.Parse(typeof(TrayIconTriggers), actionStr);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a definition name starting with the prefix that the database does not use yet.
        /// The first body definition with that prefix is tried first; otherwise, or when that name
        /// is taken, the prefix plus a new GUID is tried until a free one is found.
        /// </summary>
        private static string GetUnusedDefName_(BasePolicyBody body, string prefix, IDefinitionDataSource policyDataSource, DBManager dbManager)
        {
            string baseDefName = null;
            // Key order decides which prefixed name is tried when the body holds several.
            foreach (string defName in body.Definitions.Keys)
            {
                if (defName.StartsWith(prefix))
                {
                    baseDefName = defName;
                    break;
                }
            }
            if (baseDefName == null)
            {
                baseDefName = prefix + Guid.NewGuid().ToString();
            }
            // Each retry draws a new GUID, so the loop ends on the first unused name.
            while (policyDataSource.IsDefNameUsed(dbManager, baseDefName))
            {
                // Set a new unique name. This has to be done to avoid SqlException in the case
                // the a definition name already exist in the database.
                baseDefName = prefix + Guid.NewGuid().ToString();
            }
            return baseDefName;
        }

        /// <summary>
        /// Fills in missing media encryption and inspection defaults in the global settings body,
        /// rewrites global system-event message texts from its tray settings, and stamps the body
        /// 2.
        /// </summary>
        private static void UpgradeGlobalSettingsPolicyBodyToVer2_(DlpPolicy settingsPolicy, DBManager dbManager, IPolicyDataSource policyDataSource)
        {
            SettingsPolicyBody body = (SettingsPolicyBody)settingsPolicy.GetBody("$$$settings");
            //add message boxes for always automatically encrypt (boolean)
            SetValueIfNotExists_(body,
                    SettingsPolicyProperties.MediaEncryptionProperties.AlwaysEncryptNewMedia.ToString(), true);
            //add empty (default) message box for always ask for encrytion password (boolean)
            SetValueIfNotExists_(body, SettingsPolicyProperties.MediaEncryptionProperties.MediaPasswordProtectEnabled.ToString(), false);
            //add message box for allow new devices to be choosen (boolean)
            SetValueIfNotExists_(body, SettingsPolicyProperties.MediaEncryptionProperties.AllowAddingNewDevices.ToString(), true);
            //add message box for media encryption mode (boolean)
            SetValueIfNotExists_(body, SettingsPolicyProperties.MediaEncryptionProperties.MediaEncryptionMode.ToString(), true);
            //add message box for postscript inspection enabled (boolean)
            SetValueIfNotExists_(body,
                SettingsPolicyProperties.MediaEncryptionProperties.DoPostscriptInspectionByDefault.ToString(), true);
            //add message box for partial inspection enabled (boolean)
            SetValueIfNotExists_(body,
                SettingsPolicyProperties.MediaEncryptionProperties.DoPartialInspectionByDefault.ToString(), true);
            
            // Runs after the defaults are set; it commits the message definition itself.
            UpgradeGlobalTrayIconNotifications_(body, policyDataSource, dbManager);

            settingsPolicy.SetBody(body, 2);
        }

        private static void UpgradeGlobalSettingsPolicyBodyToVer3_(DlpPolicy settingsPolicy)
        {
            SettingsPolicyBody body = (SettingsPolicyBody)settingsPolicy.GetBody("$$$settings");

            // Defaults are added only for missing keys; an existing false or 0 is kept.
            SetValueIfNotExists_(body, SettingsPolicyProperties.HardDiskEncryptionProperties.ActiveDirectoryBackupEnabled.ToString(), false);

            // 5120 KB is 5 × 1024 KB.
            SetValueIfNotExists_(body, 
                SettingsPolicyProperties.ContentInspectionBuiltInProperties.MaxInspectedFileSizeInKB.ToString(),
                5120);

            settingsPolicy.SetBody(body, 2);

        }

        /// <summary>
        /// Writes the value only when the key is absent, so values already present, including false
        /// or zero, are kept.
        /// </summary>
        private static void SetValueIfNotExists_(SettingsPolicyBody settingsBody, string propertyName, object value)
        {
            if (!settingsBody.HasItem(propertyName))
            {
                settingsBody[propertyName] = value;
            }
        }

        /// <summary>
        /// Returns the number in the first version="..." attribute of the item's Value, or 0 when
        /// there is none; int.Parse throws OverflowException for a digit run too large for an int.
        /// </summary>
        private static int GetPredicateVersion_(DefItem predItem)
        {
            Regex versionRegex = new Regex(VERSION_PATTERN);
            Match m = versionRegex.Match(predItem.Value);
            if (m.Success)
            {
                return int.Parse(m.Groups[1].Value);
            }
            return 0;
        }

        /// <summary>
        /// Sets the version attribute in the Value text. With no attribute, it is inserted before
        /// "/&gt;", so &lt;pred param="X" /&gt; becomes &lt;pred param="X" version="N"/&gt;. With
        /// one, its text is replaced, so version="0" becomes version="N".
        /// </summary>
        private static void SetPredicateVersion_(DefItem predItem, int version)
        {
            Regex versionRegex = new Regex(VERSION_PATTERN);
            Match m = versionRegex.Match(predItem.Value);
            if (!m.Success)
            {
                predItem.Value = predItem.Value.Replace("/>", string.Format("version=\"{0}\"/>", version));
            }
            else
            {
                predItem.Value = predItem.Value.Replace(m.Value, string.Format(VERSION_FORMAT, version));
            }
        }

        /// <summary>
        /// Turns the captured digits into the ContextParameters_344 member name. A number with no
        /// member is written back as its digits, and a digit run too large for an int makes
        /// int.Parse throw.
        /// </summary>
        private static string ReplaceLegacyContextParameter_(Match m)
        {
            int ctxParamInt = int.Parse(m.Groups[1].Value);
            LegacyEnumerations.ContextParameters_344 ctxParam = (LegacyEnumerations.ContextParameters_344)ctxParamInt;
            return string.Format(LEGACY_CONTEXT_PARAM_FORMAT, ctxParam.ToString());
        }

        /// <summary>
        /// Only items of the Context definition can need an upgrade, and only when their version
        /// differs from ContextPredicate.Version, whether it is lower or higher.
        /// </summary>
        private static bool IsUpgradeRequired_(DefItem predItem, ReservedDefinitions defId)
        {
            return (defId == ReservedDefinitions.Context && 
                GetPredicateVersion_(predItem) != ContextPredicate.Version);
        }

        /// <summary>
        /// True for legacy metadata, for a policy version other than DlpPolicy.Version, or for any
        /// body below its feature's current version.
        /// </summary>
        private static bool IsUpgradeRequired_(string policyMetadata, string body)
        {
            ArgumentGuard.NotNullOrEmpty(policyMetadata);
            
            // Legacy metadata always needs the full upgrade, whatever its body holds.
            if (DlpPolicyUtils.IsLegacyPolicyMetadata(policyMetadata))
            {
                return true;
            }

            XmlDocument metadataXml = new XmlDocument();
            metadataXml.XmlResolver = null;
            metadataXml.LoadXml(policyMetadata);

            XmlElement metadataElement = metadataXml.DocumentElement;

            // Read-only: a missing version attribute counts as 1 without being written into the
            // metadata.
            int policyVersion = GetPolicyVersion_(metadataElement, true);

            // Any difference counts, so a version newer than DlpPolicy.Version also goes through
            // UpgradePolicy_.
            if (policyVersion != DlpPolicy.Version)
            {
                return true;
            }

            // The metadata must contain a bodies element; its content is replaced with the
            // separate body text so the body versions can be read.
            XmlElement bodiesXml = (XmlElement)XmlUtils.GetNode(metadataElement, "bodies", true);
            bodiesXml.InnerXml = body;

            return IsDlpPolicyBodyUpgradeRequired_(bodiesXml);
        }

        /// <summary>
        /// Checks inspector, discovery, protector, encryptor and settings bodies in that order and
        /// stops at the first one that needs an upgrade.
        /// </summary>
        private static bool IsDlpPolicyBodyUpgradeRequired_(XmlElement bodiesElement)
        {
            if (IsDlpBodyUpgradeRequired_(bodiesElement, "$$$inspector", InspectorPolicyBody.Version))
            {
                return true;
            }
            if (IsDlpBodyUpgradeRequired_(bodiesElement, "$$$discovery", DiscoveryPolicyBody.Version))
            {
                return true;
            }
            if (IsDlpBodyUpgradeRequired_(bodiesElement, "$$$protector", ProtectorPolicyBody.Version))
            {
                return true;
            }
            if (IsDlpBodyUpgradeRequired_(bodiesElement, "$$$encryptor", EncryptorPolicyBody.Version))
            {
                return true;
            }
            if (IsDlpBodyUpgradeRequired_(bodiesElement, "$$$settings", SettingsPolicyBody.Version))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A feature whose current version is 1 never needs an upgrade, and neither does a feature
        /// the policy lacks. A present body needs one when its version attribute is missing or
        /// lower: version="5" against a current version of 6 gives true.
        /// </summary>
        private static bool IsDlpBodyUpgradeRequired_(XmlElement bodiesElement, string featureName, int currentVersion)
        {
            // Checked before the XML lookup, so features still at version 1 skip the search
            // entirely.
            if (currentVersion == 1)
            {
                return false;
            }

            XmlElement csBodyXml =
                XmlUtils.GetFirstMatchingChildXmlElement(bodiesElement, "body", "feature", featureName, false);
            // didn't find the feature
            if (csBodyXml == null)
            {
                return false;
            }
            string verAttVal = XmlUtils.GetAttributeValue(csBodyXml, "version", false);
            // Convert.ToInt32 throws FormatException for a non-numeric version attribute.
            if (verAttVal == null || Convert.ToInt32(verAttVal) < currentVersion)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the metadata parses and its root element is protectorPolicy. The version out
        /// parameter starts as DlpPolicy.Version and is replaced by the root element's version, or
        /// 1 when the attribute is missing.
        /// </summary>
        private static bool IsLegacyPolicyMetadata_(string policyMetadata, out int policyVersion)
        {
            // Set before the argument check and the parse, so the out value is defined even when
            // false is returned for malformed XML.
            policyVersion = DlpPolicy.Version;
            ArgumentGuard.NotNullOrEmpty(policyMetadata);

            XmlDocument result = new XmlDocument();
            result.XmlResolver = null;
            try
            {
                result.LoadXml(policyMetadata);
                policyVersion = GetPolicyVersion_(result.DocumentElement, true);
            }
            catch (XmlException)
            {
                // Only XmlException is caught; a non-numeric version attribute still throws from
                // GetPolicyVersion_.
                return false;
            }

            // The root element name alone decides; the version is only reported, and callers check
            // it themselves.
            return result.DocumentElement.Name == "protectorPolicy";
        }

        #region DataSource
        
        /// <summary>
        /// Adds each association to the policy object in memory; nothing is stored until the policy
        /// is committed.
        /// </summary>
        private static void AddAssociationsToPolicy_(DlpPolicy policy, IEnumerable<EntityDescriptor> policyAssociations)
        {
            foreach (EntityDescriptor association in policyAssociations)
            {
                policy.AddAssociation(association);
            }
        }

        /// <summary>
        /// Stores a split-off settings or encryptor policy under an unused name, attaches the
        /// associations and commits it. A null template does nothing.
        /// </summary>
        private static void CreatePolicyWithAssociations_(IEnumerable<EntityDescriptor> policyAssociations, DBManager dbManager, IPolicyDataSource policyDataSource, DlpPolicy templatePolicy)
        {
            if (templatePolicy == null)
            {
                return;
            }

            // The offline name may already exist, so a counter suffix is added until the name is
            // free.
            templatePolicy.Name = GetUnusedPolicyName_(dbManager, templatePolicy.Name, policyDataSource);
            templatePolicy.UseGlobalPolicyVisibility = false;
            // The created policy returned by the data source, not the template, receives the
            // associations and is committed.
            DlpPolicy policy = policyDataSource.CreatePolicy(dbManager, templatePolicy, false);

            AddAssociationsToPolicy_(policy, policyAssociations);

            policyDataSource.CommitPolicy(dbManager, policy, false, true);
        }

        /// <summary>
        /// Returns the name unchanged when it is free; otherwise tries "name (1)", "name (2)" and
        /// so on until the data source reports one unused.
        /// </summary>
        private static string GetUnusedPolicyName_(DBManager dbManager, string policyName, IPolicyDataSource policyDataSource)
        {
            string upgradedPolicyName = policyName;
            int i = 1;

            while (policyDataSource.IsPolicyNameUsed(dbManager, upgradedPolicyName))
            {
                // The counter is appended to the original name each time, so suffixes do not pile
                // up.
                upgradedPolicyName = string.Format(POLICY_NAME_FORMAT_COUNTER, policyName, i++);
            }

            return upgradedPolicyName;
        }

        #endregion

        #region Channels Predicate Query-binary
        /// <summary>
        /// Collects the whitelist context predicates of a rule's top predicate. A Sim-tagged
        /// complex child hands the search to its own children and returns that result at once; each
        /// Query-tagged child adds all context predicates found anywhere beneath it.
        /// </summary>
        private static List<ContextPredicate> GetWhitelistContextPredicates_(ComplexPredicate complexPred)
        {
            List<ContextPredicate> whitelists = new List<ContextPredicate>();
            foreach (BasePredicate pred in complexPred.Children)
            {
                if (pred.Type == PredicateTypes.Complex)
                {
                    ComplexPredicate subComplex = (ComplexPredicate)pred;
                    if (subComplex.Tag == PredicateTagValues.Sim.ToString())
                    {
                        // Returning here means later siblings, including Query children after the
                        // Sim child, are not searched.
                        return GetWhitelistContextPredicates_(subComplex);
                    }
                    else if (subComplex.Tag == PredicateTagValues.Query.ToString())
                    {
                        // Several Query-tagged children add to the same list in child order.
                        GetWhitelistContextPredicates_(subComplex, whitelists);
                    }
                }
            }
            return whitelists;
        }

        /// <summary>
        /// Adds every context predicate beneath the given predicate to the list, descending into
        /// nested complex predicates of any tag; other predicate types are ignored.
        /// </summary>
        private static void GetWhitelistContextPredicates_(ComplexPredicate complexPred, ICollection<ContextPredicate> whitelists)
        {
            foreach (BasePredicate pred in complexPred.Children)
            {
                if (pred.Type == PredicateTypes.Complex)
                {
                    // Nesting is followed to any depth, with the same list passed along, so the
                    // order is depth-first.
                    GetWhitelistContextPredicates_((ComplexPredicate)pred, whitelists);
                }
                else if (pred.Type == PredicateTypes.Context)
                {
                    ContextPredicate subContextPred = (ContextPredicate)pred;
                    whitelists.Add(subContextPred);
                }
            }
        }
        #endregion
    }
}
