/*
 * Extends the definition and application contracts with policy storage: listing, reading by name,
 * id or revision, checkout state, create, commit, release and delete of DlpPolicy objects. Throws
 * attributes record which Errors codes a member raises. Publishing runs under a lock:
 * AcquirePublishLock returns a context object that the published-policy and publish-config calls
 * take, and ReleasePublishLock ends it with or without commit. StartPolicyTransaction and
 * EndPolicyTransaction likewise open and close a transactionContext.
 */
using System.Collections;
using System.Collections.Generic;

using Caltavex.Common.Policy;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;

namespace Caltavex.Backend.Server.Policy
{
    public partial interface IPolicyDataSource : IDefinitionDataSource, IApplicationInfoDataSource
    {
        /// <summary>
        /// Exposed alongside the CreatePolicy overloads that take a reservedId argument.
        /// </summary>
        object ReservedId { get; }

        /// <summary>
        /// loadBody chooses whether policy bodies are read; excluded is a params list of objects to
        /// leave out.
        /// </summary>
        DlpPolicy[] GetAllPolicies(string feature, bool loadBody, params object[] excluded);
        DlpPolicy[] GetAllPolicies(IList policyNames, bool loadBody, params object[] excluded);

        /// <summary>
        /// Unlike these two lookups, the revision overload below takes no checkout flag and
        /// declares no PolicyCheckedOut error.
        /// </summary>
        [Throws(Errors.PolicyCheckedOut, "Policy is marked as checked out")]
		[Throws(Errors.UnknownPolicyName, "Failed to find a policy of the input name")]
        DlpPolicy GetPolicy(string policyName, bool checkout, bool force);

        [Throws(Errors.UnknownPolicyId, "Policy ID is invalid or unknown")]
		[Throws(Errors.PolicyCheckedOut, "Policy is marked as checked out")]
        DlpPolicy GetPolicy(object policyId, bool checkout, bool force);

        [Throws(Errors.UnknownRevision, "Input revision does not exist")]
        [Throws(Errors.UnknownPolicyId, "Policy ID is invalid or unknown")]
        DlpPolicy GetPolicy(object policyId, uint revision);

        [Throws(Errors.UnknownPolicyId, "Policy ID is invalid or unknown")]
        bool IsCheckedOut(DlpPolicy policy);

        [Throws(Errors.UnknownPolicyId, "Policy ID is invalid or unknown")]
        string GetPolicyBody(DlpPolicy policy);

        bool IsPolicyNameUsed(string policyName);
        bool IsPolicyNameUsed(object transactionContext, string policyName);

        [Throws(Errors.PolicyAlreadyExists, "A policy of the input name already exists")]
		DlpPolicy CreatePolicy(DlpPolicy templatePolicy, bool checkout);

        [Throws(Errors.PolicyAlreadyExists, "A policy of the input name already exists")]
        DlpPolicy CreatePolicy(object transactionContext, DlpPolicy templatePolicy, bool checkout);

        DlpPolicy CreatePolicy(DlpPolicy templatePolicy, bool checkout, object reservedId);
        DlpPolicy CreatePolicy(object transactionContext, DlpPolicy templatePolicy, bool checkout, object reservedId);

        [Throws(Errors.UnknownPolicyId, "Policy ID is invalid")]
        void ReleasePolicy(DlpPolicy policy);

        /// <summary>
        /// PolicyCheckedOut here covers a stored policy with a higher revision, so committing from
        /// an older copy fails; the force flag sits beside it.
        /// </summary>
        [Throws(Errors.PolicyCheckedOut, "Stored policy has higher revision")]
        [Throws(Errors.PolicyAlreadyExists, "Policy's new name is already used by another policy")]
        [Throws(Errors.UnknownPolicyId, "Policy ID is invalid or unknown")]
        DlpPolicy CommitPolicy(DlpPolicy policy, bool release, bool force);

        DlpPolicy CommitPolicy(object transactionContext, DlpPolicy policy, bool release, bool force);
		
        IList<DlpPolicy> CommitPolicies(IList<DlpPolicy> policies, bool release, bool force);

        [Throws(Errors.UnknownPolicyId, "Policy ID is invalid")]
        void DeletePolicy(DlpPolicy policy);

        [Throws(Errors.UnknownPolicyId, "Policy ID is invalid")]
        object NormalizeId(object id);

        object AcquirePublishLock();
        void ReleasePublishLock(object context, bool commit);

        IConfiguration GetPublishConfig(object policyId);

        IConfiguration GetPublishConfig(object context, object policyId);

        void SetPublishConfig(object context, object policyId, IConfiguration config);

        /// <summary>
        /// Declares NoPublishLock when the lock is not held, so AcquirePublishLock must come first
        /// and its context be passed here.
        /// </summary>
        [Throws(Errors.NoPublishLock, "Publish lock has not been acquired")]
        DlpPolicy AddPublishedPolicy(object context, DlpPolicy policy);

        /// <summary>
        /// Reads a published body by both id and revision, failing when that pair was never
        /// published.
        /// </summary>
        [Throws(Errors.UnknownPublishedBodyRevision, "Failed to find a published policy of the input id and revision")]
        [Throws(Errors.UnknownPolicyId, "Policy ID is invalid")]
        DlpPolicy GetPublishedPolicy(object context, object id, uint revision);

        object StartPolicyTransaction();

        void EndPolicyTransaction(object transactionContext, bool commit);
    }
}
