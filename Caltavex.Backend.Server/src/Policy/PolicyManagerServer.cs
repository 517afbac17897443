/*
 * Implements the server-side policy manager as a front over a policy data source, a policy
 * publisher and an association data source. It covers policies, definitions and their item trees,
 * application groups, export and import, and publishing. Most data-source calls share one error
 * pattern: an SOperationAbortedException passes through unchanged so its error code survives, and
 * any other exception is traced and converted with SOperationAbortedException.FromException.
 * Publishing and unpublishing take publishLock_ on this instance and then a data-source publish
 * lock, whose context is released with true on success and false on failure. The configured
 * default policy id in config_ drives the default-policy lookup and blocks deleting that policy.
 * The constructor refuses a configuration that lacks any ConfigItems entry.
 */
namespace Caltavex.Backend.Server.Policy {
    using System;
    using System.IO;
    using System.Collections;
    using System.Data;
    using System.Collections.Generic;
    using System.Diagnostics;

    using Caltavex.Common.Policy;
    using Caltavex.Common.Policy.Inspector;
    using Caltavex.Utils;
    using Caltavex.Utils.Tasks;
    using Caltavex.Utils.Trace;
    using Caltavex.Utils.Config;
    using Caltavex.Utils.Exceptions;
    using Caltavex.Utils.WinOS;

    using Caltavex.Common.Domain;
    using Caltavex.Utils.Resources;
    using DirectoryAccessType = Caltavex.Utils.WinOS.DirectoryAccessType;
    using Caltavex.Backend.Console.Policy;
    using Caltavex.Common.Policy.Publishing;

    /// <summary>
    /// One object serves three interfaces: policy operations and publishing through IPolicyManager,
    /// definitions and item trees through IDefinitionManager, and application info through
    /// IApplicationInfoManager. Several interface members here only throw NotImplementedException
    /// or NotSupportedException.
    /// </summary>
    public class PolicyManagerServer : IPolicyManager, IDefinitionManager, IApplicationInfoManager, IDisposable {
        #region Public members

        /// <summary>
        /// Names the configuration keys that ValidateConfiguration_ requires by handing this type
        /// to ConfigurationUtils.HasAllItems. The default policy key holds the same text as the
        /// literal 'defaultPolicyId' that this class reads directly, so the two must change
        /// together.
        /// </summary>
        public abstract class ConfigItems {
            public const string DefaultPolicyIdUint = "defaultPolicyId";
            public const string BuiltinPolicySettingsName = "builtinPolicySettingsName";
        } // class ConfigItems

        /// <summary>
        /// Gets the normalized id of the default policy set in the configuration.
        /// </summary>
        public object CustomDefaultPolicyId {
            get {
                // The raw configured value goes through the data source's NormalizeId, so it can
                // be compared with ids that come from stored policies, as DeletePolicy does.
                return policyDataSource_.NormalizeId(config_["defaultPolicyId"]);
            }
        }

        /// <summary>
        /// Names must be strictly shorter than this value. IsValidPolicyName and IsValidDefName
        /// accept 1 to 179 characters, so a name of exactly 180 characters is rejected.
        /// </summary>
        public const int MaxPolicyNameLength = 180;
        /// <summary>
        /// Any occurrence of one of these characters makes a policy or definition name invalid. For
        /// example, 'Sales/EU' fails on the slash and 'R&amp;D' fails on the ampersand.
        /// </summary>
        public static readonly char[] InvalidPolicyNameChars = new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|', '&', '~' };

        public PolicyManagerServer(
                Tracer tracer,
                IConfiguration config,
                IPolicyDataSource policyDataSource,
                IPolicyPublisher policyPublisher,
                IPolicyServerDataSource associationsDataSource) {
            // Every dependency is mandatory. Checking them all up front means later methods never
            // test these fields for null.
            if (tracer == null) {
                throw new ArgumentNullException("tracer");
            }
            
            if (config == null) {
                throw new ArgumentNullException("config");
            }

            if (policyDataSource == null) {
                throw new ArgumentNullException("policyDataSource");
            }

            if (policyPublisher == null) {
                throw new ArgumentNullException("policyPublisher");
            }

            if (associationsDataSource == null) {
                throw new ArgumentNullException("associationsDataSource");
            }

            // publishLock_ must exist before any publish call. It is the monitor shared by
            // PublishPolicy, UnpublishPolicy and the PolicyPublisher setter.
            this.publishLock_ = new object();
            this.tracer_ = tracer;
            config_ = config;
            policyDataSource_ = policyDataSource;
            this.policyPublisher_ = policyPublisher;
            this.associationsDataSource_ = associationsDataSource;

            // Runs after config_ is assigned. If HasAllItems reports a missing key, construction
            // fails with Errors.Internal, so an instance only exists once that check has passed.
            ValidateConfiguration_();
        }

        /// <summary>
        /// releases unmanaged resources of policy manager
        /// </summary>
        public void Dispose() {
            // Disposes config_, then whichever publisher the field holds at that moment, including
            // one assigned through PolicyPublisher, then policyDataSource_.
            // associationsDataSource_ is not disposed here.
            config_.Dispose();
            policyPublisher_.Dispose();
            policyDataSource_.Dispose();
        }

        /// <summary>
        /// Gets the id of the builtin default policy.
        /// </summary>
        public object BuiltinDefaultPolicyId {
            get {
                // Any failure, including an SOperationAbortedException, is traced and reissued
                // through FromException with Errors.Internal, so callers see one error code for
                // this lookup.
                try {
                    return policyDataSource_.ReservedId;
                } catch (Exception e) {
                    tracer_.Error(e, "Failed to retrieve the builtin default policy id");
                    throw SOperationAbortedException.FromException(e, Errors.Internal);
                }
            }
        }

        public DlpPolicy[] GetPoliciesMetadata() {
            // Passes an empty feature and false as the second argument, while the feature overload
            // below passes the caller's feature and true. The two catch blocks here are the
            // pattern most methods follow: abort exceptions are rethrown untouched, and anything
            // else is traced and wrapped.
            try {
                DlpPolicy[] policies = policyDataSource_.GetAllPolicies(string.Empty, false);
                return policies;
            } catch(SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetPoliciesMetadata failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public DlpPolicy[] GetPoliciesMetadata(string feature) {
            try {
                DlpPolicy[] policies = policyDataSource_.GetAllPolicies(feature, true);
                return policies;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetPoliciesMetadata failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public DlpPolicy[] GetPoliciesMetadata(IList policyNames) {
            try {
                // BuiltinDefaultPolicyId is evaluated as an argument before the data-source call.
                // If it fails, its already-wrapped SOperationAbortedException passes through the
                // first catch unchanged.
                DlpPolicy[] policies = policyDataSource_.GetAllPolicies(policyNames, false, BuiltinDefaultPolicyId);
                return policies;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetPoliciesMetadata failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public DlpPolicy GetPolicyMetadata(string policyName) {
            try {
                // Passes false as the second argument, whereas CheckoutPolicy passes true for the
                // same kind of lookup.
                return policyDataSource_.GetPolicy(policyName, false);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetPolicyMetadata({0}) failed", policyName);
                throw SOperationAbortedException.FromException(e);
            }
        }

        public DlpPolicy GetPolicyMetadata(object policyId) {
            try {
                return policyDataSource_.GetPolicy(policyId, false);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetPolicyMetadata({0}) failed", policyId);
                throw SOperationAbortedException.FromException(e);
            }
        }

        public DlpPolicy GetPolicyMetadata(object policyId, uint revision) {
            try {
                // Forwards the requested revision as given. No newest-revision check is made here,
                // unlike GetAllDefItems with mustBeNewest.
                return policyDataSource_.GetPolicy(policyId, revision);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetPolicyMetadata({0}) failed", policyId);
                throw SOperationAbortedException.FromException(e);
            }
        }


        public DlpPolicy GetDefaultPolicy(bool useTemplate, string featureName) {
            // Only the two feature literals are served. Any other feature, null included, is
            // refused with Errors.InvalidOperation before any lookup is made.
            if ((featureName != "$$$protector") && (featureName != "$$$encryptor")) {
                throw new SOperationAbortedException(Errors.InvalidOperation, "Default policy exists only for Protector/Encryptor till further notice");
            }

            // Read outside the try, so if it fails, the Errors.Internal exception built by the
            // property propagates directly. The value only matters for the ObjectNotFound trace
            // below, which uses it when CustomDefaultPolicyId itself fails.
            object defaultPolicyId = this.BuiltinDefaultPolicyId;

            try {
                defaultPolicyId = this.CustomDefaultPolicyId;
                // A default policy that exists but is not valid is refused with
                // OperationNotSupportedOnInvalidPolicy instead of being returned.
                DlpPolicy defaultPolicy = policyDataSource_.GetPolicy(defaultPolicyId, false);
                if (!defaultPolicy.IsValid) {
                    tracer_.Error("Default policy {0} (revision {1}) is invalid", defaultPolicy.Id, defaultPolicy.Revision);
                    throw new SOperationAbortedException(Errors.OperationNotSupportedOnInvalidPolicy);
                }

                // For the encryptor feature, the protector body of the default policy is reused.
                // It is taken out, BodiesString is cleared, and the body is set again under the
                // requested feature name with the encryptor body version. For example,
                // '$$$encryptor' returns the default policy with its protector body now keyed
                // '$$$encryptor'.
                if (featureName != "$$$protector") {
                    // Extract the feature's body from the protector body
                    BasePolicyBody protectorPolicyBody = defaultPolicy.GetBody("$$$protector");
                    defaultPolicy.BodiesString = string.Empty;
                    defaultPolicy.SetBody(featureName, protectorPolicyBody, Caltavex.Common.Policy.Inspector.EncryptorPolicyBody.Version);
                }

                return defaultPolicy;
            } catch (SOperationAbortedException e) {
                if (e.Error == Errors.ObjectNotFound) {
                    tracer_.Error("Could not find default policy {0}", defaultPolicyId);
                }
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetDefaultPolicy failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public DlpPolicy GetDefaultPolicy(string featureName) {
            // This overload always passes true for useTemplate.
            return this.GetDefaultPolicy(true, featureName);
        }

        public DlpPolicy GetReservedPolicy(ReservedPolicyIds.ReservedIds reservedId) {
            try {
                // The reserved id enum value is passed directly as the policy id, with false as
                // the second argument, matching the other metadata lookups.
                DlpPolicy reservedPolicy = policyDataSource_.GetPolicy(reservedId, false);
                return reservedPolicy;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetReservedPolicy failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public DlpPolicy CommitReservedPolicy(DlpPolicy policy) {
            try {
                // Commits with both flag arguments set to true, whereas CommitPolicy forwards the
                // caller's release and force values.
                DlpPolicy commmitedPolicy = policyDataSource_.CommitPolicy(policy, true, true);
                return commmitedPolicy;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "CommitReservedPolicy failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public bool IsDefaultPolicy(DlpPolicy policy) {
            try {
                // A policy without an id cannot be compared. The ObjectNotFound thrown here is
                // caught by the general handler below, traced, and passed to FromException with
                // Errors.Internal.
                if (policy.Id == null) {
                    throw new SOperationAbortedException(Errors.ObjectNotFound);
                }
                // Equals is called on the policy id against the raw configured value, without
                // NormalizeId. The result is true only when both objects are equal by their own
                // Equals; for example, a boxed Int32 5 is not equal to a boxed Int64 5.
                return policy.Id.Equals(config_["defaultPolicyId"]);
            } catch (Exception e) {
                tracer_.Error(e, "IsDefaultPolicy failed");
                throw SOperationAbortedException.FromException(e, Errors.Internal);
            }
        }

        public string GetPolicyBody(DlpPolicy policy) {
            try {
                return policyDataSource_.GetPolicyBody(policy);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetPolicyBody failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public DlpPolicy CreatePolicy(string name, string lastSavedBy, string description, string body,
                                      PolicyOptions options, IList associations, bool checkout, bool policyVisibility, bool useGlobalPolicyVisibility) {
            try {
                // The null checks sit inside the try, so an ArgumentNullException is traced as a
                // CreatePolicy failure and wrapped by FromException like any other non-abort
                // exception.
                if (name == null) {
                    throw new ArgumentNullException("name");
                }

                if (lastSavedBy == null) {
                    throw new ArgumentNullException("lastSavedBy");
                }

                if (description == null) {
                    throw new ArgumentNullException("description");
                }

                if (body == null) {
                    throw new ArgumentNullException("body");
                }

                if (associations == null) {
                    throw new ArgumentNullException("associations");
                }

                // Applies the IsValidPolicyName rules. A bad name yields Errors.BadFormat before
                // anything is built.
                if (!IsValidPolicyName(name)) {
                    throw new SOperationAbortedException(Errors.BadFormat);
                }

                // The policy is assembled locally from the arguments and only reaches storage
                // through the data-source call at the end.
                var policy = DlpPolicy.CreateOfflinePolicy(false);
                policy.Name = name;
                policy.LastSavedBy = lastSavedBy;
                policy.Description = description;
                policy.BodiesString = body;
                policy.Options = options;
                policy.PolicyVisibility = policyVisibility;
                policy.UseGlobalPolicyVisibility = useGlobalPolicyVisibility;

                // Each element must be an EntityDescriptor, or the cast throws
                // InvalidCastException, which the general handler wraps. An empty list adds no
                // associations.
                for (int assocIndex = 0; assocIndex < associations.Count; ++assocIndex) {
                    policy.AddAssociation((EntityDescriptor)associations[assocIndex]);
                }

                DlpPolicy createdPolicy = policyDataSource_.CreatePolicy(policy, checkout);
                return createdPolicy;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "CreatePolicy failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public DlpPolicy CreatePolicy(DlpPolicy policy, bool checkout) {
            try {
                if (policy == null) {
                    throw new ArgumentNullException("policy");
                }

                // The same name rules apply when the caller supplies a ready-made policy object.
                if (!IsValidPolicyName(policy.Name)) {
                    throw new SOperationAbortedException(Errors.BadFormat);
                }

                DlpPolicy createdPolicy = policyDataSource_.CreatePolicy(policy, checkout);
                return createdPolicy;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "CreatePolicy failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public void DeletePolicy(DlpPolicy policy) {
            try {
                if (policy == null) {
                    throw new ArgumentNullException("policy");
                }

                // Both ids pass through NormalizeId before Equals, so representation differences
                // are removed by the data source before comparing. Deleting the configured default
                // is refused with Errors.OperationAborted and traced only at Info level.
                if (policyDataSource_.NormalizeId(policy.Id).Equals(
                            policyDataSource_.NormalizeId(config_["defaultPolicyId"]))) {
                    tracer_.Info("Aborted attempt to delete the default UI policy");
                    throw new SOperationAbortedException(Errors.OperationAborted);
                }

                policyDataSource_.DeletePolicy(policy);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "DeletePolicy: IPolicyDataSource.DeletePolicy threw an exception");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public DlpPolicy CheckoutPolicy(DlpPolicy policy, bool updateOnly) {
            try {
                if (policy == null) {
                    throw new ArgumentNullException("policy");
                }

                // Reloads the policy from the data source by its id, with true as the second
                // argument. The freshly loaded object is returned, not the one passed in.
                DlpPolicy checkedoutPolicy = policyDataSource_.GetPolicy(policy.Id, true);
                return checkedoutPolicy;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "CheckoutPolicy failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public bool IsCheckedOut(DlpPolicy policy) {
            try {
                bool isCheckedOut = policyDataSource_.IsCheckedOut(policy);
                return isCheckedOut;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "IsCheckedOut failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public bool IsPolicyNameUsed(string policyName) {
            try {
                if (policyName == null) {
                    throw new ArgumentNullException("policyName");
                }

                // Only null is checked here. The format rules of IsValidPolicyName are not applied
                // to the name being looked up.
                bool usedPolicyName = policyDataSource_.IsPolicyNameUsed(policyName);
                return usedPolicyName;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "IsPolicyNameUsed failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public DlpPolicy CommitPolicy(DlpPolicy policy, bool force, bool release) {
            try {
                if (policy == null) {
                    throw new ArgumentNullException("policy");
                }
                // The name is validated again at commit time, so a changed name is caught with
                // Errors.BadFormat before it reaches storage.
                if (!IsValidPolicyName(policy.Name)) {
                    throw new SOperationAbortedException(Errors.BadFormat);
                }

                DlpPolicy checkedinPolicy = policyDataSource_.CommitPolicy(policy, release, force);
                return checkedinPolicy;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "CommitPolicy failed");
                throw SOperationAbortedException.FromException(e);
            }
        }


        public IList<DlpPolicy> CommitPolicies(IList<DlpPolicy> policies, bool release, bool force) {
            try {
                if (policies == null) {
                    throw new ArgumentNullException("policies");
                }

                // Only the list reference is checked here. The whole list goes to the data source
                // in one call.
                IList<DlpPolicy> checkedinPolicies = policyDataSource_.CommitPolicies(policies, release, force);
                return checkedinPolicies;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "CommitPolicies failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public void ReleasePolicy(DlpPolicy policy) {
            try {
                policyDataSource_.ReleasePolicy(policy);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "ReleasePolicy failed");
                throw SOperationAbortedException.FromException(e);
            }
        }


        public bool IsValidPolicyName(string name) {
            // Accepts a name only if it is non-null, 1 to 179 characters long, and free of
            // InvalidPolicyNameChars. For example, 'Finance' passes, while a zero-length name, a
            // 180-character name, or 'a|b' fails.
            return ((name != null) && (name.Length > 0) && (name.Length < MaxPolicyNameLength)
                    && (name.IndexOfAny(InvalidPolicyNameChars) < 0));
        }




        public IList<DefItem> GetDefItems(object definitionId, IList<object> itemIds, uint? revision, bool validateNewestVersion, out PolicyDefinition definition) {
            // The definition out value is set to null at the start and is not filled in anywhere
            // in this method.
            definition = null;
            try {
                IList<DefItem> defItems = policyDataSource_.GetDefItems(definitionId, itemIds, revision, false, true, false);
                // The staleness check runs only when a revision is given and validateNewestVersion
                // is set, and it inspects only the first returned item's definition. For example,
                // revision 5 against a stored revision 7 throws PolicyDefinitionStaleRevision with
                // both numbers in the message. An empty result skips the check.
                if (revision != null) {
                    if (validateNewestVersion) {
                        if (defItems.Count > 0 && defItems[0].Definition.Revision > revision && revision != null) {
                            throw new SOperationAbortedException(Errors.PolicyDefinitionStaleRevision, "The Definition {0} has a newer revision ({1}) than the one provided ({2})", definitionId, defItems[0].Definition.Revision, revision);
                        }
                    }
                }
                return defItems;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetDefItems for definition ({0}) failed", definitionId);
                throw SOperationAbortedException.FromException(e);
            }
        }

        public IList<DefItem> GetDefItems(PolicyDefinition definition, IList<object> itemIds, uint? revision, bool validateNewestVersion) {
            // The overloads that take a PolicyDefinition object are refused with
            // Errors.InvalidOperation. Only the id-based overloads reach the data source.
            throw new SOperationAbortedException(Errors.InvalidOperation, "The method or operation is not implemented.");
        }

        public int GetDefValuesCount(object definitionId, uint? revision) {
            try {
                return policyDataSource_.GetDefValuesCount(definitionId, revision);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetDefValuesCount for definition ({0}) failed", definitionId);
                throw SOperationAbortedException.FromException(e);
            }
        }

        public IList<DefItem> CommitItemTrees(IList<DefItem> trees, bool force, bool release) {
            try {
                return policyDataSource_.CommitItemTrees(trees, force, release);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "CommitItemTrees failed");
                throw SOperationAbortedException.FromException(e);
            }

        }

        public PolicyDefinition GetDefModifications(object defId, uint fromRevision, uint? toRevision) {
            try {
                return policyDataSource_.GetDefModifications(defId, fromRevision, toRevision, false);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetDefModifications for definition ({0}) failed", defId);
                throw SOperationAbortedException.FromException(e);
            }

        }

        public bool IsItemNameUsed(object definitionId, string name) {
            try {
                return policyDataSource_.IsItemNameUsed(definitionId, name, false);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "IsItemNameUsed for definition ({0}) failed", definitionId);
                throw SOperationAbortedException.FromException(e);
            }

        }

        public IList<object> CheckValueExistsInDef(object definitionId, string value, CompareModes compareMod, out uint revision) {
            try {
                return policyDataSource_.CheckValueExistsInDef(definitionId, value, compareMod, out revision);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "CheckValueExistsInDef for definition ({0}) failed", definitionId);
                throw SOperationAbortedException.FromException(e);
            }

        }

        public IList<DefItem> GetAllDefItemsFirstChunk(object definitionId, ulong chunkSize, bool? builtIn, out bool moreItems, out uint revision, out PolicyDefinition definition) {
            // When no definition id is given, an empty list is returned with moreItems false and
            // revision 0, without touching the data source.
            definition = null;
            if (definitionId == null) {
                moreItems = false;
                revision = 0;
                return new List<DefItem>();
            }           

            try {
                // Requests chunk number 0 with a null revision. The revision the data source
                // reports comes back through the out parameter, which gives callers a value to
                // pass to GetAllDefItems, whose mustBeNewest check compares against it.
                return policyDataSource_.GetAllDefItems(definitionId, chunkSize, 0, null, false, true, false, builtIn, out moreItems, out revision);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetAllDefItemsFirstChunk for definition ({0}) failed", definitionId);
                throw SOperationAbortedException.FromException(e);
            }

        }

        public IList<DefItem> GetAllDefItemsFirstChunk(PolicyDefinition definition, ulong chunkSize, bool? builtIn, out bool moreItems, out uint revision) {
            throw new SOperationAbortedException(Errors.InvalidOperation, "The method or operation is not implemented.");
        }

        public IList<DefItem> GetAllDefItemsFirstChunk(object definitionId, ulong chunkSize, bool? builtIn, out bool moreItems, out uint revision, out PolicyDefinition definition, out IList<object> corruptedItems) {
            definition = null;
            // Same as the overload above, but corrupted item ids are also reported. For a null id,
            // corruptedItems is an empty list rather than null, so callers can enumerate it.
            if (definitionId == null) {
                moreItems = false;
                revision = 0;
                corruptedItems = new List<object>();
                return new List<DefItem>();
            }

            try {
                return policyDataSource_.GetAllDefItems(definitionId, chunkSize, 0, null, false, true, false, builtIn, out moreItems, out revision, out corruptedItems);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetAllDefItemsFirstChunk for definition ({0}) failed", definitionId);
                throw SOperationAbortedException.FromException(e);
            }

        }

        public IList<DefItem> GetAllDefItemsFirstChunk(PolicyDefinition definition, ulong chunkSize, bool? builtIn, out bool moreItems, out uint revision, out IList<object> corruptedItems) {
            throw new SOperationAbortedException(Errors.InvalidOperation, "The method or operation is not implemented.");
        }

        public IList<DefItem> GetAllDefItems(object definitionId, ulong chunkSize, uint chunkNumber, uint revision, bool mustBeNewest, bool? builtIn, out bool moreItems, out PolicyDefinition definition, out IList<object> corruptedItems) {
            definition = null;
            try {
                uint defRevision;
                IList<DefItem> defItems = policyDataSource_.GetAllDefItems(definitionId, chunkSize, chunkNumber, revision, false, true, false, builtIn, out moreItems, out defRevision, out corruptedItems);
                // With mustBeNewest set, the chunk is refused when the data source reports a newer
                // revision than the caller holds. For example, a caller at revision 3 with a
                // reported revision of 4 gets PolicyDefinitionStaleRevision, while a reported
                // revision of 3 returns the chunk.
                if (mustBeNewest && defRevision > revision) {
                    throw new SOperationAbortedException(Errors.PolicyDefinitionStaleRevision);
                }
                return defItems;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetAllDefItems for definition ({0}) failed", definitionId);
                throw SOperationAbortedException.FromException(e);
            }

        }

        public IList<DefItem> GetAllDefItems(PolicyDefinition definition, ulong chunkSize, uint chunkNumber, uint revision, bool mustBeNewest, bool? builtIn, out bool moreItems, out IList<object> corruptedItems) {
            throw new SOperationAbortedException(Errors.InvalidOperation, "The method or operation is not implemented.");
        }

        public IList<DefItem> GetAllDefItems(object definitionId, ulong chunkSize, uint chunkNumber, uint revision, bool mustBeNewest, bool? builtIn, out bool moreItems, out PolicyDefinition definition) {
            definition = null;

            try {
                uint defRevision;
                IList<DefItem> defItems = policyDataSource_.GetAllDefItems(definitionId, chunkSize, chunkNumber, revision, false, true, false, builtIn, out moreItems, out defRevision);
                // Applies the same stale-revision rule as the overload that also reports corrupted
                // items.
                if (mustBeNewest && defRevision > revision) {
                    throw new SOperationAbortedException(Errors.PolicyDefinitionStaleRevision);
                }
                return defItems;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetAllDefItems for definition ({0}) failed", definitionId);
                throw SOperationAbortedException.FromException(e);
            }
        }

        public IList<DefItem> GetAllDefItems(PolicyDefinition definition, ulong chunkSize, uint chunkNumber, uint revision, bool mustBeNewest, bool? builtIn, out bool moreItems) {
            throw new SOperationAbortedException(Errors.InvalidOperation, "The method or operation is not implemented.");
        }

        public IList<object> CheckValueExistsInDef(object definitionId, uint revision, string value, CompareModes compareMod) {
            try {
                return policyDataSource_.CheckValueExistsInDef(definitionId, revision, value, compareMod);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "CheckValueExistsInDef for definition ({0}) failed", definitionId);
                throw SOperationAbortedException.FromException(e);
            }

        }


        public IList<PolicyDefinition> GetDefsMetadata(params object[] defIds) {
            try {
                // Forwards the ids as one array. params lets callers list ids individually or pass
                // an existing array.
                IList<PolicyDefinition> builtInDefinitions = policyDataSource_.GetDefsMetadata(defIds);
                return builtInDefinitions;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetDefsMetadata failed");
                throw SOperationAbortedException.FromException(e);
            }

        }

        public PolicyDefinition GetDefMetadata(object defId, uint? revision) {
            try {
                // Passes null as the first argument and false, true as the flags. CheckoutDef uses
                // true, true for the same lookup.
                PolicyDefinition definition = policyDataSource_.GetDefMetadata(null, defId, revision, false, true);
                return definition;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetDefMetadata for definition ({0}) failed", defId);
                throw SOperationAbortedException.FromException(e);
            }

        }

        public IList<PolicyDefinition> GetDefsMetadata(params string[] defNames) {
            try {
                IList<PolicyDefinition> defs = policyDataSource_.GetDefsMetadata(defNames);
                return defs;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetDefsMetadata failed");
                throw SOperationAbortedException.FromException(e);
            }

        }

        public PolicyDefinition GetDefMetadata(string defName, uint? revision) {
            try {
                PolicyDefinition def = policyDataSource_.GetDefMetadata(null, defName, revision, false, true);
                return def;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetDefMetadata for definition ({0}) failed", defName);
                throw SOperationAbortedException.FromException(e);
            }

        }

        public PolicyDefinition CreateDef(PolicyDefinition def, bool checkOut) {
            try {
                PolicyDefinition createdDef = policyDataSource_.CreateDef(def, checkOut);
                return createdDef;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "CreateDef failed");
                throw SOperationAbortedException.FromException(e);
            }

        }

        public bool IsDefNameUsed(string defName) {
            try {
                bool nameUsed = policyDataSource_.IsDefNameUsed(defName);
                return nameUsed;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "IsDefNameUsed for definition ({0}) failed", defName);
                throw SOperationAbortedException.FromException(e);
            }

        }

        /// <summary>
        /// Definition names follow exactly the policy name rules: 1 to 179 characters and none of
        /// InvalidPolicyNameChars.
        /// </summary>
        public bool IsValidDefName(string defName) {
            return ((defName != null) && (defName.Length > 0) && (defName.Length < MaxPolicyNameLength)
                    && (defName.IndexOfAny(InvalidPolicyNameChars) < 0));
        }

        public void DeleteDef(PolicyDefinition def) {
            try {
                if (def == null) {
                    throw new ArgumentNullException("def");
                }

                policyDataSource_.DeleteDef(def);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "DeleteDef: IPolicyDataSource.DeleteDef threw an exception");
                throw SOperationAbortedException.FromException(e);
            }

        }

        public PolicyDefinition CheckoutDef(PolicyDefinition def) {
            try {
                if (def == null) {
                    throw new ArgumentNullException("def");
                }

                // Checkout reloads the definition metadata by id with a null revision and true as
                // the first flag, and returns the object loaded from the data source.
                return policyDataSource_.GetDefMetadata(null, def.Id, null, true, true);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "CheckoutDef failed");
                throw SOperationAbortedException.FromException(e);
            }

        }

        public bool IsCheckedOut(PolicyDefinition def) {
            try {
                bool checkedOut = policyDataSource_.IsCheckedOut(def);
                return checkedOut;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "IsCheckedOut failed");
                throw SOperationAbortedException.FromException(e);
            }

        }

        public void ReleaseDef(PolicyDefinition def) {
            try {
                policyDataSource_.ReleaseDef(def);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "ReleaseDef failed");
                throw SOperationAbortedException.FromException(e);
            }

        }

        public PolicyDefinition CommitDef(PolicyDefinition def, bool force, bool release) {
            try {
                if (def == null) {
                    throw new ArgumentNullException("def");
                }
                // Definition names are validated at commit time with the same rules, and a bad
                // name fails with Errors.BadFormat.
                if (!IsValidDefName(def.Name)) {
                    throw new SOperationAbortedException(Errors.BadFormat);
                }

                PolicyDefinition checkedindef = policyDataSource_.CommitDef(def, force, release);
                return checkedindef;
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "CommitDef failed");
                throw SOperationAbortedException.FromException(e);
            }

        }

        public DefItem CommitItemTree(DefItem tree, bool force, bool release) {
            try {
                return policyDataSource_.CommitItemTree(tree, force, release);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "CommitItemTree Failed");
                throw SOperationAbortedException.FromException(e);
            }

        }

        public DlpPolicy CommitPolicyWithDefinitions(DlpPolicy policy, IList<DefItem> trees, bool force, bool release) {
            try {
                return policyDataSource_.CommitPolicyWithDefinitions(policy, trees, force, release);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "CommitPolicyWithDefinitions Failed");
                throw SOperationAbortedException.FromException(e);
            }

        }

        public IList<PolicyDefinition> GetDefsByFeature(string securityFeature) {
            try {
                return policyDataSource_.GetDefsByFeature(securityFeature);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetDefsByFeature Failed");
                throw SOperationAbortedException.FromException(e);
            }

        }

        public void ExportDefItem(object itemId, object definitionId, string zipPath) {
            string exportTmpFolder = string.Empty;
            try {
                // A temporary folder is created beside the target zip file, and the data source
                // writes the item into it. That folder is then zipped into zipPath and removed.
                // The finally block deletes the folder again in case a failure left it behind.
                string zipDirPath = Path.GetDirectoryName(zipPath);
                exportTmpFolder = PolicyExportImportUtils.CreateTempSubFolder(zipDirPath, string.Empty);

                policyDataSource_.ExportDefItem(itemId, definitionId, exportTmpFolder);
                PolicyExportImportUtils.ZipAndDeleteDirectory(zipPath, exportTmpFolder);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "ExportDefItem Failed");
                throw SOperationAbortedException.FromException(e);
            } finally {
                PolicyExportImportUtils.DeleteDirectoryIfExists(exportTmpFolder);
            }

        }

        public void ExportDefinition(object definitionId, string zipPath) {
            string exportTmpFolder = string.Empty;
            try {
                // Follows the same temp-folder, zip and cleanup sequence as ExportDefItem, for a
                // whole definition.
                string zipDirPath = Path.GetDirectoryName(zipPath);
                exportTmpFolder = PolicyExportImportUtils.CreateTempSubFolder(zipDirPath, string.Empty);

                policyDataSource_.ExportDefinition(definitionId, exportTmpFolder);
                PolicyExportImportUtils.ZipAndDeleteDirectory(zipPath, exportTmpFolder);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "ExportDefinition Failed");
                throw SOperationAbortedException.FromException(e);
            } finally {
                PolicyExportImportUtils.DeleteDirectoryIfExists(exportTmpFolder);
            }

        }

        public void ExportPolicy(object policyId, string zipPath) {
            string exportTmpFolder = string.Empty;
            try {
                // Follows the same temp-folder, zip and cleanup sequence, for one policy.
                string zipDirPath = Path.GetDirectoryName(zipPath);
                exportTmpFolder = PolicyExportImportUtils.CreateTempSubFolder(zipDirPath, string.Empty);

                policyDataSource_.ExportPolicy(policyId, exportTmpFolder);
                PolicyExportImportUtils.ZipAndDeleteDirectory(zipPath, exportTmpFolder);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "ExportPolicy Failed");
                throw SOperationAbortedException.FromException(e);
            } finally {
                PolicyExportImportUtils.DeleteDirectoryIfExists(exportTmpFolder);
            }

        }

        public void ImportDefItem(string zipPath, ImportSettingsMap importSettingsMap) {
            string importTmpFolder = null;
            try {
                // The archive is extracted into a new folder beside it. The data source imports
                // from that folder with a localizer built from the current LocalizationUtils
                // culture, and finally removes the folder on every path.
                string zipDirPath = Path.GetDirectoryName(zipPath);
                importTmpFolder = PolicyExportImportUtils.ExtractZipToNewTempSubFolder(zipDirPath, zipPath);

                policyDataSource_.ImportDefItem(importTmpFolder, importSettingsMap, new PolicyEntitiesLocalizer(LocalizationUtils.CultureInfo));
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "ImportDefItem Failed");
                throw SOperationAbortedException.FromException(e);
            } finally {
                PolicyExportImportUtils.DeleteDirectoryIfExists(importTmpFolder);
            }

        }

        public void ImportDefinition(string zipPath, ImportSettingsMap importSettingsMap) {
            string importTmpFolder = null;
            try {
                string zipDirPath = Path.GetDirectoryName(zipPath);
                // Uses the same extract, import and cleanup sequence as ImportDefItem, for a whole
                // definition.
                importTmpFolder = PolicyExportImportUtils.ExtractZipToNewTempSubFolder(zipDirPath, zipPath);

                policyDataSource_.ImportDefinition(importTmpFolder, importSettingsMap, new PolicyEntitiesLocalizer(LocalizationUtils.CultureInfo));
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "ImportDefinition Failed");
                throw SOperationAbortedException.FromException(e);
            } finally {
                PolicyExportImportUtils.DeleteDirectoryIfExists(importTmpFolder);
            }

        }

        public void ImportPolicy(string filePath, ImportSettingsMap importSettingsMap) {
            string importTmpFolder = null;
            try {
                // A legacy policy file skips extraction and goes to the data source straight from
                // its original path. Returning inside the try still runs the finally, where
                // importTmpFolder is still null.
                if (DlpPolicyUtils.IsLegacyPolicyFile(filePath)) {
                    tracer_.Info("Importing legacy policy");
                    policyDataSource_.ImportLegacyPolicy(filePath, importSettingsMap);
                    return;
                }

                string zipDirPath = Path.GetDirectoryName(filePath);
                importTmpFolder = PolicyExportImportUtils.ExtractZipToNewTempSubFolder(zipDirPath, filePath);

                policyDataSource_.ImportPolicy(importTmpFolder, importSettingsMap, null, new PolicyEntitiesLocalizer(LocalizationUtils.CultureInfo));
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "ImportPolicy Failed");
                throw SOperationAbortedException.FromException(e);
            } finally {
                PolicyExportImportUtils.DeleteDirectoryIfExists(importTmpFolder);
            }

        }

        public CollisionsCheckList CheckCollisions(CollisionsCheckList check) {
            try {
                return policyDataSource_.CheckCollisions(check);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "CheckCollisions Failed");
                // Non-abort failures here are converted with Errors.ObjectLocked passed to
                // FromException.
                throw SOperationAbortedException.FromException(e, Errors.ObjectLocked);
            }
        }

        public IPolicyPublisher PolicyPublisher {
            // The getter reads without locking. The setter takes publishLock_, so a replacement
            // waits for any PublishPolicy or UnpublishPolicy in progress on this instance, and a
            // null value is rejected.
            get {
                return policyPublisher_;
            }
            set {
                lock (publishLock_) {
                    if (value == null) {
                        throw new ArgumentNullException("PolicyPublisher");
                    }
                    policyPublisher_ = value;
                    tracer_.Info("PolicyPubliser has been replaced");
                }
            }
        }

        public IConfiguration GetPublishConfig(object policyId) {
            // Reads the stored publish config without a publish-lock context. PublishPolicy uses
            // the context overload through GetPublishConfig_ instead.
            return policyDataSource_.GetPublishConfig(policyId);
        }

        public void PublishPolicy(object policyId, IConfiguration publishConfig, out string policyName) {
            // This itself it synchronized
            lock (publishLock_) {
                object context = null;

                // errors stays null until the publisher returns. Every path that leaves the try
                // before that point throws, so the check after the try only runs with the
                // publisher's result.
                IDictionary errors = null;
                try {
                    // Thrown inside the try before any context exists, so it is wrapped by the
                    // general handler and no publish lock is released.
                    if (policyId == null) {
                        throw new ArgumentNullException("policy");
                    }

                    // A null context means the data-source lock was not obtained, which is
                    // reported as Errors.ObjectLocked.
                    context = policyDataSource_.AcquirePublishLock();
                    if (context == null) {
                        tracer_.Error("PublishPolicy failed because it was impossible to obtain the publish lock.");
                        throw SOperationAbortedException.WithFormat(Errors.ObjectLocked,  "It is impossible to obtain the publish lock.");
                    }
                    // Without a caller config, the stored publish config for this policy is used,
                    // read under the same context.
                    if (publishConfig == null) {
                        publishConfig = GetPublishConfig_(context, policyId);
                    }

                    DlpPolicy policy = policyDataSource_.GetPolicy(policyId, false);

                    var policyList = new List<DlpPolicy>();
                    policyList.Add(policy);

                    // The reserved policy at ReservedIds.MaxId is loaded before the config is
                    // built, because its '$$$settings' body is needed below.
                    var reservedPolicy = policyDataSource_.GetPolicy(ReservedPolicyIds.ReservedIds.MaxId, false);


                    // Prepare to pass PolicyPublisher the publish config the includes all the 
                    // data stored in PolicyDataSource
                    var policyPublishConfig = new ReadWriteMemoryConfiguration(config_);

                    IConfiguration policyDataSourcePublishConfig = policyDataSource_.GetPublishConfig(context, policyId);

                    // Inside the modification lock, items are added over config_ in this order:
                    // the stored data-source config, the caller's config, then policyType,
                    // globalPolicyBody and GenericFilePortsHandler.
                    policyPublishConfig.AcquireModificationLock();
                    policyPublishConfig.AddAllItems(policyDataSourcePublishConfig);
                    policyPublishConfig.AddAllItems(publishConfig);
                    // GetPolicyType_ throws InvalidPolicyType for unsupported option combinations,
                    // which aborts the publish before the publisher is called and releases the
                    // context with false.
                    policyPublishConfig["policyType"] = GetPolicyType_(policy);

                    //setting the global policy body
                    policyPublishConfig["globalPolicyBody"] = reservedPolicy.GetBody("$$$settings").ToString();
                    // File-port data is computed from a one-element list holding just this policy.
                    policyPublishConfig["GenericFilePortsHandler"] = DlpPolicyUtils.GetFilePortsData(policyList); 
                    policyPublishConfig.ReleaseModificationLock();

                    // The name is reported through the out parameter; PolicyPublishHandler_ uses
                    // it in its success trace.
                    policyName = policy.Name;

                    // Publish policy
                    IConfiguration generatedPublishConfig;
                    // The publisher returns a dictionary of errors and a generated config. The
                    // errors are acted on only after the publish lock has been released with true
                    // below.
                    errors = policyPublisher_.PublishPolicy(policyPublishConfig, PolicyPublishTypes.Policy, policy, out generatedPublishConfig);

                    tracer_.Debug("publisher.PublishPolicy generated the following policy specific configuration:\n{0}",
                                                                Caltavex.Utils.Xml.XmlUtils.ToString(
                                                                    Caltavex.Utils.Config.ConfigurationUtils.ToXml(generatedPublishConfig).DocumentElement, true));

                    // Store the newly generated publish config
                    policyDataSourcePublishConfig.AcquireModificationLock();
                    // The generated config is merged into the stored publish config and written
                    // back under the same context. PublishPolicy and UnpublishPolicy read that
                    // stored config when they next handle this policy.
                    policyDataSourcePublishConfig.AddAllItems(generatedPublishConfig);
                    policyDataSourcePublishConfig.ReleaseModificationLock();
                    policyDataSource_.SetPublishConfig(context, policyId, policyDataSourcePublishConfig);

                    // Mark policy as published
                    policyDataSource_.AddPublishedPolicy(context, policy);

                    // Releasing with true ends the successful path. Both catch blocks release with
                    // false whenever a context was obtained.
                    policyDataSource_.ReleasePublishLock(context, true);
                } catch (SOperationAbortedException) {
                    if (context != null) {
                        policyDataSource_.ReleasePublishLock(context, false);
                    }
                    throw;
                } catch (Exception e) {
                    tracer_.Error(e, "PublishPolicy failed");
                    if (context != null) {
                        policyDataSource_.ReleasePublishLock(context, false);
                    }
                    throw SOperationAbortedException.FromException(e);
                }

                // Publisher errors are raised only after the data source has already recorded the
                // policy as published and the lock has been released. ThrowPublishError_ turns
                // them into one InvalidPolicyType exception.
                if (errors.Count > 0) {
                    ThrowPublishError_(errors);
                }
            }
        }

        /// <summary>
        /// Maps the exact option flags to a policy type: DuringLogon gives Logon, PreBoot gives
        /// Preboot, and both together give PrebootLogon. Any other value, including no flags or
        /// either flag combined with another bit, throws InvalidPolicyType.
        /// </summary>
        private PolicyTypes GetPolicyType_(DlpPolicy policy) {
            switch(policy.Options) {
                case PolicyOptions.DuringLogon:
                    return PolicyTypes.Logon;
                case PolicyOptions.PreBoot:
                    return PolicyTypes.Preboot;
                case (PolicyOptions.DuringLogon|PolicyOptions.PreBoot):
                    return PolicyTypes.PrebootLogon;
                default:
                    throw new SOperationAbortedException(Errors.InvalidPolicyType);
            }//switch(options)
        }

        /// <summary>
        /// Mirrors PublishPolicy under the same two locks. It looks up the published revision of
        /// the policy rather than the current one and takes no caller config.
        /// </summary>
        public void UnpublishPolicy(object policyId, uint revision) {
            // This itself it synchronized
            lock (publishLock_) {
                // No publish context was opened yet
                IDictionary errors = null;
                object context = null;

                try {
                    if (policyId == null) {
                        throw new ArgumentNullException("policyId");
                    }

                    context = policyDataSource_.AcquirePublishLock();
                    if (context == null) {
                        tracer_.Error("UnpublishPolicy failed because it was impossible to obtain the publish lock.");
                        throw SOperationAbortedException.WithFormat(Errors.ObjectLocked, "It is impossible to obtain the publish lock.");
                    }

                    // Get policy
                    DlpPolicy policy = null;
                    try {
                        policy = policyDataSource_.GetPublishedPolicy(context, policyId, revision);
                    }
                    catch (SOperationAbortedException ex) {
                        // Only a missing published revision is tolerated: the lock is released
                        // with false and the method returns quietly, skipping the error check. Any
                        // other abort is rethrown to the outer handler, which releases the lock.
                        if (ex.Error != Errors.ObjectNotFound) {
                            throw;
                        }

                        tracer_.Info("UnpublishPolicy could not find policy {0} revision {1}", policyId, revision);
                        policyDataSource_.ReleasePublishLock(context, false);
                        return;
                    }

                    // Prepare to pass policyPublisher_ the publish config the includes all the 
                    // data stored in policyDataSource_
                    var policyPublishConfig = new ReadWriteMemoryConfiguration(config_);

                    // Unlike publishing, only the stored publish config and policyType are added
                    // over config_; no global body or file-port data is included.
                    IConfiguration policyDataSourcePublishConfig = policyDataSource_.GetPublishConfig(context, policyId);
                    policyPublishConfig.AcquireModificationLock();
                    policyPublishConfig.AddAllItems(policyDataSourcePublishConfig);
                    policyPublishConfig["policyType"] = GetPolicyType_(policy);
                    policyPublishConfig.ReleaseModificationLock();

                    // Unpublish policy
                    IConfiguration generatedPublishConfig;
                    // Taking publishLock_ again does not block, because this thread already holds
                    // it and C# monitor locks are reentrant.
                    lock (publishLock_) {
                        errors = policyPublisher_.UnpublishPolicy(policyPublishConfig, PolicyPublishTypes.Policy, policy, out generatedPublishConfig);
                    }

                    tracer_.Debug("publisher.UnpublishPolicy generated the following policy specific configuration:" + 
                                                                    "{0}", Caltavex.Utils.Xml.XmlUtils.ToString(
                                                                        Caltavex.Utils.Config.ConfigurationUtils.ToXml(generatedPublishConfig).DocumentElement, true));

                    // Store the newly generated publish config
                    policyDataSourcePublishConfig.AcquireModificationLock();
                    policyDataSourcePublishConfig.AddAllItems(generatedPublishConfig);
                    policyDataSourcePublishConfig.ReleaseModificationLock();
                    // As in PublishPolicy, the generated config is stored back, so the next
                    // publish of this policy reads it from the data source.
                    policyDataSource_.SetPublishConfig(context, policyId, policyDataSourcePublishConfig);

                    policyDataSource_.ReleasePublishLock(context, true);
                } catch (SOperationAbortedException) {
                    if (context != null) {
                        policyDataSource_.ReleasePublishLock(context, false);
                    }
                    throw;
                } catch (Exception e) {
                    tracer_.Error(e, "UnpublishPolicy failed");
                    if (context != null) {
                        policyDataSource_.ReleasePublishLock(context, false);
                    }
                    throw SOperationAbortedException.FromException(e);
                }

                if (errors.Count > 0) {
                    ThrowPublishError_(errors);
                }
            }
        }

        /// <summary>
        /// Sets publishAllFlag on the caller's config, then publishes by name every policy that
        /// GetPoliciesMetadata() returns. The same config object is shared by all publish tasks.
        /// </summary>
        public IProgressSampler PublishAllPolicies(IConfiguration publishConfig) {
            // Mark the publish config so that the publisher knows all policies are published
            publishConfig.AcquireModificationLock();
            try {
                publishConfig["publishAllFlag"] = true;
                publishConfig.ReleaseModificationLock();

                // Build policy name collection containing all policies
                DlpPolicy[] policies = GetPoliciesMetadata();
                IList policyNameList = new ArrayList(policies.Length);
                foreach (DlpPolicy policy in policies) {
                    policyNameList.Add(policy.Name);
                }

                // Publish policies
                return PublishPolicies(policyNameList, publishConfig);
            } catch(Exception e) {
                tracer_.Error(e, "PublishAllPolicies failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public IProgressSampler PublishPolicies(IList policyNames, IConfiguration publishConfig)
        {
            try {
                // Get policies
                DlpPolicy[] policies = GetPoliciesMetadata(policyNames);

                // Passed to TasksHandler as nMaxTasks. Independently of it, each PublishPolicy
                // call serializes on publishLock_.
                int nMaxTasks = 1;

                // Create tasks handler
                var tasksHandler = new TasksHandler(PolicyPublishHandler_, true, nMaxTasks, policies.Length, 0.9f);
                foreach (DlpPolicy policy in policies) {
                    var taskInfo = new PolicyPublishInfo();
                    taskInfo.Policy = policy;
                    taskInfo.PublishConfig = publishConfig;
                    tasksHandler.AddTask(policy.Name, "", taskInfo);
                }
                tasksHandler.Start();

                return tasksHandler;
            } catch (Exception e) {
                tracer_.Error(e, "PublishAllPolicies failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public bool StartDeviceListImportFromFile(string deviceListFile, bool distinct) {
            // The device-list and media-list operations have no behaviour in this class and always
            // throw NotImplementedException.
            throw new NotImplementedException("Implemented by PolicyManagerClient");
        }

        public IEnumerable GetDeviceListComputers() {
            throw new NotImplementedException("Implemented by PolicyManagerClient");
        }

        public IEnumerable GetMediaListFromFile(string fileName) {
            throw new NotImplementedException("Implemented by PolicyManagerClient");
        }

        public bool ValidateLogRepositoryAccess(string logRepositoryPath, string domain, string name, string password) {
            try {
                // Environment variables in the path are expanded first; for example, a path
                // starting with %ProgramData% is resolved before the access test. The credentials
                // are passed through for the read-write permission check, and any failure is
                // traced at warning level before being wrapped.
                logRepositoryPath = Environment.ExpandEnvironmentVariables(logRepositoryPath);
                return Win32SecurityUtils.TestDirectoryAccessPermissions(logRepositoryPath, domain, name, password, DirectoryAccessType.NtProtectorCollectorReadWrite);
            } catch (Exception e) {
                tracer_.Warning(e, "Failed to validate access to log repository '{0}'", logRepositoryPath);
                throw SOperationAbortedException.FromException(e);
            }
        }

        [Throws(Errors.ObjectLocked, "If there was some problem with the data source")]
        public DataTable GetAllAssociations() {
            // The association methods delegate straight to associationsDataSource_ without the
            // trace-and-wrap handling. Their Throws attributes document Errors.ObjectLocked for
            // data-source problems.
            return associationsDataSource_.GetAllAssociations();
        }

        [Throws(Errors.ObjectLocked, "If there was some problem with the data source")]
        public IList GetPolicyAssociations(object policyId) {
            return associationsDataSource_.GetAssociationsOfPolicy(policyId);
        }

        [Throws(Errors.ObjectLocked, "If there was some problem with the data source")]
        public bool RemovePolicyAssociations(object policyId) {
            return associationsDataSource_.RemoveAllPolicyAssociations(policyId);
        }

        [Throws(Errors.ObjectLocked, "If there was some problem with the data source")]
        public bool AddPolicyAssociations(object policyId, uint[] entityIds, uint[] entityTypes, string[] entityNames) {
            return associationsDataSource_.AddPolicyAssociations(policyId, entityIds, entityTypes, entityNames);
        }

        [Throws(Errors.ObjectLocked, "If there was some problem with the data source")]
        public bool AddEntityPolicyAssociation(uint entityId, uint entityType, string entityName, object policyId) {
            return associationsDataSource_.AssociatePolicyToEntity(entityId, entityType, entityName, policyId);
        }


        [Throws(Errors.ObjectLocked, "If there was some problem with the data source")]
        public bool RemoveEntityPolicyAssociation(uint entityId, uint entityType, object policyId) {
            return associationsDataSource_.RemoveEntityPolicyAssociation(entityId, entityType, policyId);
        }
        
        [Throws(Errors.ObjectLocked, "If there was some problem with the data source")]
        public object[] GetEntityAssociations(uint entityId, uint entityType) {
            return associationsDataSource_.GetAssociationsOfEntity(entityId, entityType);
        }

        [Throws(Errors.ObjectLocked, "If there was some problem with the data source")]
        public bool IsEntityAssociatedToPolicy(uint entityId, uint entityType, object policyId) {
            return associationsDataSource_.IsEntityAssociatedToPolicy(entityId, entityType, policyId);
        }

        [Throws(Errors.ObjectLocked, "If there was some problem with the data source")]
        public bool RemoveEntityAssociations(uint entityId, uint entityType) {
            return associationsDataSource_.RemoveAllEntityAssociations(entityId, entityType);
        }

        [Throws(Errors.ObjectLocked, "If there was some problem with the data source")]
        public IDictionary FindEntityAssociations(uint entityId, uint entityType, uint[] groupsIds, uint[] pathIds, uint[] pathTypes, string feature) {
            return associationsDataSource_.FindEntityAssociations(entityId, entityType, groupsIds, pathIds, pathTypes, feature);
        }

        public DirectoryObject[] GetDirectoryObjects(DirectoryObject.ObjectType[] objTypes, uint[] objIds, string[] objNames) {
            // Directory lookups and user or computer association queries always throw
            // NotSupportedException here.
            throw new NotSupportedException("This method is not supported");
        }

        public IDictionary ProvideUserAssociations(string userName, string feature) {
            throw new NotSupportedException("This method is not supported");
        }

        public IDictionary ProvideComputerAssociations(string userName, string feature) {
            throw new NotSupportedException("This method is not supported");
        }

        public DataRow GetApplicationInfoBySignature(object appSignature) {
            try {
                // The application-info methods forward to policyDataSource_ with the same
                // rethrow-or-wrap handling as the policy methods.
                return policyDataSource_.GetApplicationInfoBySignature(appSignature);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetApplicationInfoBySignature failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public DataTable GetApplicationsInfoByGroup(object groupDefId) {
            try {
                return policyDataSource_.GetApplicationsInfoByGroup(groupDefId);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetApplicationsInfoByGroup failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public DataTable GetExecutablesInfoByGroup(object groupDefId) {
            try {
                return policyDataSource_.GetExecutablesInfoByGroup(groupDefId);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetExecutablesInfoByGroup failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public ApplicationGroup CommitApplicationGroupChanges(ApplicationGroup group, IList<object> appIdsToAdd, IList<object> appIdsToRemove, IList<object> exeIdsToAdd, IList<object> exeIdsToRemove) {
            try {
                return policyDataSource_.CommitApplicationGroupChanges(group, appIdsToAdd, appIdsToRemove, exeIdsToAdd, exeIdsToRemove);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "CommitApplicationGroupChanges failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public ApplicationGroup CreateNewApplicationGroup(IList<object> appIdsInGroup, IList<object> exeIdsInGroup, string groupName, string groupDescription) {
            try {
                return policyDataSource_.CreateNewApplicationGroup(appIdsInGroup, exeIdsInGroup, groupName, groupDescription);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "CreateNewApplicationGroup failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public void DeleteApplicationGroup(object groupId) {
            try {
                policyDataSource_.DeleteApplicationGroup(groupId);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "DeleteApplicationGroup failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public DataTable GetApplicationsInfoByVendor(string vendor) {
            try {
                return policyDataSource_.GetApplicationsInfoByVendor(vendor);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetApplicationsInfoByVendor failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public DataTable GetAllApplicationsInfo(uint chunkNumber, ulong chunkSize, out bool moreItems) {
            try {
                return policyDataSource_.GetAllApplicationsInfo(chunkNumber, chunkSize, out moreItems);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetAllApplicationsInfo failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public void MoveApplicationsToGroup(IList<object> exeIds, IList<object> appIds, object targetGroup) {
            try {
                policyDataSource_.MoveApplicationsToGroup(exeIds, appIds, targetGroup);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "MoveApplicationsToGroup failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public void AddBulkApplicationInfo(DataTable applicationData) {
            try {
                policyDataSource_.AddBulkApplicationInfo(applicationData);
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "AddBulkApplicationInfo failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public IDictionary GetApplicationsCountByGroupId() {
            try {
                return policyDataSource_.GetApplicationsCountByGroupId();
            } catch (SOperationAbortedException) {
                throw;
            } catch (Exception e) {
                tracer_.Error(e, "GetApplicationsCountByGroupId failed");
                throw SOperationAbortedException.FromException(e);
            }
        }

        public bool IsValidPolicyTemplateName(string name) {
            // All policy-template members throw NotImplementedException.
            throw new NotImplementedException("deprecated");
        }
        public string PolicyTemplateFileExtension{
            get { throw new NotImplementedException("deprecated"); }
        }
        public DlpPolicy CreatePolicyTemplate(string name, string author, string description, string body, bool checkout) {
            throw new NotImplementedException("deprecated");
        }
        public DlpPolicy[] GetPolicyTemplatesMetadata() {
            throw new NotImplementedException("deprecated");
        }
        public DlpPolicy[] GetPolicyTemplatesMetadata(string templateName) {
            throw new NotImplementedException("deprecated");
        }
        public string GetDefaultPolicyTemplateBody() {
            throw new NotImplementedException("deprecated");
        }

        public IConfiguration GetPublishConfig_(object context, object policyId) {
            // Reads the publish config under an existing publish-lock context. PublishPolicy calls
            // it when the caller passes no config.
            return policyDataSource_.GetPublishConfig(context, policyId);
        }
        #endregion

        #region Private

        // Publish policy helper
        private void PolicyPublishHandler_(int id, ITask task, object taskInfo, out bool succeeded, out string description, out string details) {
            // details is always empty. On success, description is empty; on failure, it carries
            // the failure text.
            details = string.Empty;

            // Get policy
            PolicyPublishInfo policyPublishInfo = (PolicyPublishInfo)taskInfo;
            // taskInfo holds a PolicyPublishInfo, because PublishPolicies creates every task with
            // one.
            DlpPolicy policy = policyPublishInfo.Policy;

            // Publish
            try {
                string policyName;
                // Each task publishes by id, so PublishPolicy reloads the policy from the data
                // source, and the name in the success trace comes from that reload.
                PublishPolicy(policy.Id, policyPublishInfo.PublishConfig, out policyName);

                succeeded = true;
                description = "";
                tracer_.Info("_PolicyPublishHandler: Successfully published policy {0} ({1})", policy.Id, policyName);
            } catch (SOperationAbortedException e) {
                succeeded = false;
                description = e.Message;
                // Publisher errors arrive as InvalidPolicyType, with details laid out as key,
                // value pairs by ThrowPublishError_, and the values at odd indices are joined. For
                // example, details [k1, 'a', k2, 'b'] give names ['a', 'b'] and the description
                // 'a, b'. Those values must be strings for the cast to succeed.
                if (e.Error == Errors.InvalidPolicyType && e.Details.Length > 0) {
                    // Combine all of the names
                    object[] errorDetails = e.Details;
                    var names = new string[errorDetails.Length / 2];
                    for(int i = 0; i < names.Length; ++i) {
                        names[i] = (string)errorDetails[i * 2 + 1];
                    }//for i
                    description = TextUtils.ConcatStrings(", ", names); 
                }//if(e.Error ==...
                // Failures are traced at warning level and reported through succeeded and
                // description instead of being thrown.
                tracer_.Warning("_PolicyPublishHandler: Failed to publish policy {0} ({1}) - {2}", policy.Id, policy.Name, description);
            }
        }

        private void ThrowPublishError_(IDictionary errors) {
            // Flattens the publisher's error dictionary into alternating keys and values and
            // throws it as InvalidPolicyType. For example, {p1: 'x', p2: 'y'} becomes [p1, 'x',
            // p2, 'y'], an array of length 4, which is 2 entries times 2. PolicyPublishHandler_
            // reads the values back from the odd indices.
            var errorDetails = new object[errors.Count * 2];

            int i = 0;
            foreach(DictionaryEntry kv in errors) {
                errorDetails[i++] = kv.Key;
                errorDetails[i++] = kv.Value;
            }//foreach(DictionaryEntry kv in errors)

            throw new SOperationAbortedException(Errors.InvalidPolicyType, errorDetails);
        }

        private void ValidateConfiguration_() {
            string configItem;
            // Checks config_ against the ConfigItems type. The out value names a missing item,
            // which goes into the Errors.Internal message.
            if (!ConfigurationUtils.HasAllItems(config_, typeof(ConfigItems), out configItem)) {
                throw new SOperationAbortedException(Errors.Internal, "Configuration item '{0}' is missing", configItem);
            }
        }

        #endregion

        #region Private members

        private readonly Tracer tracer_;
        /// <summary>
        /// Holds the defaultPolicyId setting and is the base over which publish configs are built.
        /// It is disposed in Dispose.
        /// </summary>
        private readonly IConfiguration config_;
        private readonly IPolicyDataSource policyDataSource_;
        /// <summary>
        /// Not readonly, because the PolicyPublisher setter replaces it while holding publishLock_.
        /// </summary>
        private IPolicyPublisher policyPublisher_;
        /// <summary>
        /// Used only by the association methods, which call it without wrapping exceptions.
        /// </summary>
        private readonly IPolicyServerDataSource associationsDataSource_;
        /// <summary>
        /// Also guards replacement of policyPublisher_, so a publisher cannot be swapped in the
        /// middle of a publish on this instance.
        /// </summary>
        private readonly object publishLock_; // synchronizes publishing
        #endregion
    } // class PolicyManagerServer
} // namespace Caltavex.Backend.Server.Policy
