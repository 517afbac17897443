/*
 * Wraps an inner IPolicyManager and checks the session principal's access rights on each call.
 * When compartmentalization is switched on in the database configuration, it also hides policies
 * and associations that point at directory objects the principal cannot reach. Read paths fetch
 * from the inner manager and pass each policy through PrivateCheckPolicyMetadata_, which drops
 * invisible policies and strips or flags associations using the domain manager's
 * compartmentalization status. Write paths check rights, validate associations and body
 * constraints, delegate, then raise the matching change event, optionally publish or unpublish
 * registry files, and submit a console audit event. Definition and application-info calls are
 * mostly forwarded by casting the inner manager to the matching interface, and modifications raise
 * DefinitionContentsChanged afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Resources;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.Login;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Tasks;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using ObjectType = Caltavex.Common.Domain.DirectoryObject.ObjectType;

namespace Caltavex
{
	/// <summary>
	/// Every public member either forwards straight to policyManager_ or wraps that call in rights,
	/// visibility and compartmentalization checks. The session-bound state used by those checks is
	/// principal_, identity_ and dbConfig_, so one instance serves one principal.
	/// </summary>
	public class PolicyManagerProxy : CAOBase, IPolicyManager, IDefinitionManager, IApplicationInfoManager, IDisposable
	{
		#region LocalizationKeys
		/// <summary>
		/// Holds resource keys passed to LocalizationUtils.GetString together with
		/// resourceManager_; it only carries constants.
		/// </summary>
		public abstract class LocalizationKeys
		{
			/// <summary>
			/// Formatted with a policy's Name and Revision to build the details text of console
			/// events for create, commit and delete.
			/// </summary>
			public const string PolicyNameFormat = "PolicyNameFormat";
		}
		#endregion

		#region Ctor
		/// <summary>
		/// Every dependency except keepAliveSponsor is null-checked here; keepAliveSponsor goes to
		/// the base constructor and is also kept in keepAliveSponsor_.
		/// </summary>
		public PolicyManagerProxy(
			Tracer tracer,
			IConfiguration dbConfig,
			IPolicyManager policyManager,
			ILocalServiceUtilizer localServiceUtilizer,
			PrivilegedPrincipal principal,
			WindowsUserImpersonator windowsUserImpersonator,
			KeepAliveSponsor keepAliveSponsor,
			IDomainManager domainManager,
			string observedServerAddress
		) : base ( keepAliveSponsor )
		{
			// The checks run in parameter order, so the first null argument decides which
			// ArgumentNullException is thrown.
			if ( tracer == null ) throw new ArgumentNullException("tracer");
			if ( dbConfig == null ) throw new ArgumentNullException("dbConfig");
			if ( policyManager == null ) throw new ArgumentNullException("policyManager");
			if ( localServiceUtilizer == null ) throw new ArgumentNullException("localServiceUtilizer");
			if ( principal == null ) throw new ArgumentNullException("principal");
			if ( windowsUserImpersonator == null ) throw new ArgumentNullException("windowsUserImpersonator");
			if ( domainManager == null )throw new ArgumentNullException("domainManager");
			if ( observedServerAddress == null ) throw new ArgumentNullException("observedServerAddress");
			
			tracer_ = tracer;
			dbConfig_ = dbConfig;
			policyManager_ = policyManager;
			localServiceUtilizer_ = localServiceUtilizer;
			principal_ = principal;
			windowsImpersonator_ = windowsUserImpersonator;
			// The principal's Identity must be a RemoteIdentity or this cast throws
			// InvalidCastException. It is captured once, so assigning Principal later changes the
			// rights checks but not the Name and Host written into console events.
			identity_ = (RemoteIdentity) principal_.Identity;
			domainManager_ = domainManager;
			observedServerAddress_ = observedServerAddress;
			keepAliveSponsor_ = keepAliveSponsor;

			// Opened once and reused by every LocalizationUtils.GetString call that formats
			// console event details.
			resourceManager_ = LocalizationUtils.OpenResource();

		}

		#endregion

		#region Events

		/// <summary>
		/// Custom accessors make subscribing lock-free. Each pass reads the current delegate,
		/// builds the combined one, and CompareExchange installs it only if the field still holds
		/// what was read; otherwise the loop retries, so concurrent subscriptions are not lost.
		/// </summary>
		public event PolicyChangedHandler PolicyChanged
		{
			add{
				PolicyChangedHandler current;
				PolicyChangedHandler comparand;
				do
				{
					current = policyChanged_;
					// Delegate.Combine with a null current returns value itself, so the first
					// subscriber works without a special case.
					PolicyChangedHandler value2 = (PolicyChangedHandler) Delegate.Combine(current,value);
					comparand = current;
					current = System.Threading.Interlocked.CompareExchange(ref policyChanged_,value2,comparand);
				}
				while (current!=comparand);
			}
			// Delegate.Remove returns null once the last handler is gone, leaving policyChanged_
			// null; raise sites test for null before invoking.
			remove{
				PolicyChangedHandler current;
				PolicyChangedHandler comparand;
				do
				{
					current = policyChanged_;
					PolicyChangedHandler value2 = (PolicyChangedHandler) Delegate.Remove(current,value);
					comparand = current;
					current = System.Threading.Interlocked.CompareExchange(ref policyChanged_,value2,comparand);
				}
				while (current!=comparand);
			}
		}

		/// <summary>
		/// Raised with the deleted policy's Id after the inner manager has deleted it; same
		/// compare-and-swap pattern as PolicyChanged.
		/// </summary>
		public event PolicyChangedHandler PolicyDeleted
		{
			add{
				PolicyChangedHandler current;
				PolicyChangedHandler comparand;
				do
				{
					current = policyDeleted_;
					PolicyChangedHandler value2 = (PolicyChangedHandler) Delegate.Combine(current,value);
					comparand = current;
					current = System.Threading.Interlocked.CompareExchange(ref policyDeleted_,value2,comparand);
				}
				while (current!=comparand);
			}
			remove{
				PolicyChangedHandler current;
				PolicyChangedHandler comparand;
				do
				{
					current = policyDeleted_;
					PolicyChangedHandler value2 = (PolicyChangedHandler) Delegate.Remove(current,value);
					comparand = current;
					current = System.Threading.Interlocked.CompareExchange(ref policyDeleted_,value2,comparand);
				}
				while (current!=comparand);
			}
		}
		/// <summary>
		/// Raised with the Id of the policy the inner manager returned from CreatePolicy.
		/// </summary>
		public event PolicyChangedHandler PolicyCreated
		{
			add{
				PolicyChangedHandler current;
				PolicyChangedHandler comparand;
				do
				{
					current = policyCreated_;
					PolicyChangedHandler value2 = (PolicyChangedHandler) Delegate.Combine(current,value);
					comparand = current;
					current = System.Threading.Interlocked.CompareExchange(ref policyCreated_,value2,comparand);
				}
				while (current!=comparand);
			}
			remove{
				PolicyChangedHandler current;
				PolicyChangedHandler comparand;
				do
				{
					current = policyCreated_;
					PolicyChangedHandler value2 = (PolicyChangedHandler) Delegate.Remove(current,value);
					comparand = current;
					current = System.Threading.Interlocked.CompareExchange(ref policyCreated_,value2,comparand);
				}
				while (current!=comparand);
			}
		}

		/// <summary>
		/// Raised through RaiseDefinitionContentsChanged_ after any definition, item-tree, import
		/// or application-group modification, and after policy commits that carry definitions.
		/// </summary>
		public event ActionHandler DefinitionContentsChanged
		{
			add{
				ActionHandler current;
				ActionHandler comparand;
				do
				{
					current = definitionContentsChanged_;
					ActionHandler value2 = (ActionHandler) Delegate.Combine(current,value);
					comparand = current;
					current = System.Threading.Interlocked.CompareExchange(ref definitionContentsChanged_,value2,comparand);
				}
				while (current!=comparand);
			}
			remove{
				ActionHandler current;
				ActionHandler comparand;
				do
				{
					current = definitionContentsChanged_;
					ActionHandler value2 = (ActionHandler) Delegate.Remove(current,value);
					comparand = current;
					current = System.Threading.Interlocked.CompareExchange(ref definitionContentsChanged_,value2,comparand);
				}
				while (current!=comparand);
			}
		}
		#endregion
		#region Public Members

		/// <summary>
		/// Replacing the principal changes every later rights and visibility check, but identity_
		/// keeps the identity taken in the constructor.
		/// </summary>
		public PrivilegedPrincipal Principal
		{
			get{return principal_;}
			set{principal_ = value;}
		}
		#endregion

		#region IPolicyManager Members

		/// <summary>
		/// Disposes the inner manager first, then traces, then lets the base class finish its own
		/// disposal.
		/// </summary>
		public override void Dispose()
		{
			policyManager_.Dispose();
			tracer_.Info("PolicyManagerProxy disposed");
			base.Dispose();
		}

		/// <summary>
		/// Passed through with no rights check, unlike most policy reads below.
		/// </summary>
		public object CustomDefaultPolicyId
		{
			get
			{
				return policyManager_.CustomDefaultPolicyId;
			}
		}

		public object BuiltinDefaultPolicyId
		{
			get
			{
				return policyManager_.BuiltinDefaultPolicyId;
			}
		}

		/// <summary>
		/// Read on either the policies or the globalPolicy privilege is enough. The trailing false
		/// argument makes ValidateAccessRights return a result that is tested here, and only when
		/// both checks fail is the exception built.
		/// </summary>
		public DlpPolicy GetReservedPolicy(ReservedPolicyIds.ReservedIds reservedId)
		{
			if ( LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Read, false) == false
				&& LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.globalPolicy, AccessRights.Rights.Read, false) == false)
				throw LoginUtils.GetException(AccessRights.Rights.Read, PrivilegesValues.globalPolicy, PrivilegesValues.policies);

			// A null result from the inner manager is reported as ResourceAccessDenied and not as
			// ResourceNotFound.
			DlpPolicy policy = policyManager_.GetReservedPolicy(reservedId);
			
			
			if ( policy == null)
				throw SOperationAbortedException.WithFormat(Errors.ResourceAccessDenied, "You do not have permissions to see this policy {0}.", reservedId);
			
			return policy;
		}

		/// <summary>
		/// Read on policies or on administration is enough. Each returned policy then goes through
		/// PrivateCheckPolicyMetadata_, and hidden ones are dropped: if the inner manager returns 5
		/// policies and 2 are hidden, the result has 3.
		/// </summary>
		public DlpPolicy[] GetPoliciesMetadata()
		{
			if ( LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Read, false) == false 
				&& LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.administration, AccessRights.Rights.Read, false) == false )
				throw LoginUtils.GetException(AccessRights.Rights.Read, PrivilegesValues.clients, PrivilegesValues.logs);

			DlpPolicy[] policies = policyManager_.GetPoliciesMetadata();

			// Sized to the unfiltered count, an upper bound on the result.
			ArrayList retval = new ArrayList(policies.Length);

			for ( int index = 0; index < policies.Length; index++ )
			{
				DlpPolicy policy = this.PrivateCheckPolicyMetadata_(policies[index]);
				if (policy != null)
					retval.Add(policy);
			}

			// ToArray with the element type gives a typed DlpPolicy[] and not an object[].
			return (DlpPolicy[]) retval.ToArray(typeof(DlpPolicy));
		}

		/// <summary>
		/// Same filtering as the parameterless overload; the feature string is only forwarded to
		/// the inner manager.
		/// </summary>
		public DlpPolicy[] GetPoliciesMetadata(string feature)
		{
			if ( LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Read, false) == false 
				&& LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.administration, AccessRights.Rights.Read, false) == false )
				throw LoginUtils.GetException(AccessRights.Rights.Read, PrivilegesValues.clients, PrivilegesValues.logs);

			DlpPolicy[] policies = policyManager_.GetPoliciesMetadata(feature);

			ArrayList retval = new ArrayList(policies.Length);

			for ( int index = 0; index < policies.Length; index++ )
			{
				DlpPolicy policy = this.PrivateCheckPolicyMetadata_(policies[index]);
				if (policy != null)
					retval.Add(policy);
			}

			return (DlpPolicy[]) retval.ToArray(typeof(DlpPolicy));
		}

		/// <summary>
		/// A policy that exists but fails the visibility check is reported as ResourceNotFound, the
		/// same error a caller sees for a missing policy.
		/// </summary>
		public DlpPolicy GetPolicyMetadata(string policyName)
		{
			if ( LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Read, false) == false 
				&& LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.administration, AccessRights.Rights.Read, false) == false )
				throw LoginUtils.GetException(AccessRights.Rights.Read, PrivilegesValues.policies, PrivilegesValues.administration);

			DlpPolicy policy = this.PrivateCheckPolicyMetadata_(policyManager_.GetPolicyMetadata(policyName));
			
			if ( policy == null )
				throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to see this policy: {0}.", policyName);

			return policy;
		}

		/// <summary>
		/// Same checks as the name-based lookup, with the policy's Id in the error text.
		/// </summary>
		public DlpPolicy GetPolicyMetadata(object policyId)
		{
			if ( LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Read, false) == false 
				&& LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.administration, AccessRights.Rights.Read, false) == false )
				throw LoginUtils.GetException(AccessRights.Rights.Read, PrivilegesValues.policies, PrivilegesValues.administration);
			
			DlpPolicy policy = this.PrivateCheckPolicyMetadata_(policyManager_.GetPolicyMetadata(policyId));
			
			if ( policy == null )
				throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to see this policy {0}.", policyId);
			
			return policy;
		}

		/// <summary>
		/// The visibility check runs on the requested revision's metadata, so associations are
		/// judged as they stood in that revision.
		/// </summary>
		public DlpPolicy GetPolicyMetadata(object policyId, uint revision)
		{
			if ( LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Read, false) == false 
				&& LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.administration, AccessRights.Rights.Read, false) == false )
				throw LoginUtils.GetException(AccessRights.Rights.Read, PrivilegesValues.policies, PrivilegesValues.administration);
			
			DlpPolicy policy = this.PrivateCheckPolicyMetadata_(policyManager_.GetPolicyMetadata(policyId, revision));
			
			if ( policy == null )
				throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to see this policy {0}.", policyId);
			
			return policy;
		}

		/// <summary>
		/// The visibility decision uses metadata freshly fetched by policy.Id, so it rests on the
		/// stored associations and not on those carried by the passed object. The body itself is
		/// then requested with the caller's object.
		/// </summary>
		public string GetPolicyBody(DlpPolicy policy)
		{
			LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Read);
			
			
			DlpPolicy checkedPolicy = this.PrivateCheckPolicyMetadata_(policyManager_.GetPolicyMetadata(policy.Id));
			if ( checkedPolicy == null )
				throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to see this policy: {0}.", policy.Name);
			
			return policyManager_.GetPolicyBody(policy);
		}

		/// <summary>
		/// The order is write right, association accessibility when compartmentalization is on,
		/// body constraints, definition permission, creation, PolicyCreated, then the console
		/// event. Every check runs before anything is stored.
		/// </summary>
		public DlpPolicy CreatePolicy(DlpPolicy policy, bool checkout)
		{
			LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Write);
			
			if (UseCompartmentalization_())
				ValidateAssociations_(policy);

			CheckPolicyBodyContraints_(policy);

			// if the policy contains a definition, ensure that user has 
			// modification permissions
			VerifyDefinitionModificationPermission_(policy);
			
			// Everything after this point describes the returned policy, whose Id, Name and
			// Revision come from the inner manager.
			DlpPolicy retval = policyManager_.CreatePolicy( policy, checkout );
			
			// The policy already exists at this point, so a throwing subscriber is ignored and the
			// creation still reports success.
			if (policyCreated_ != null) 
			{
				try 
				{
					policyCreated_(retval.Id);
				} 
				catch{}
			}
			
			// Fills the PolicyNameFormat resource with the new policy's Name and Revision to form
			// the audit details.
			string details = LocalizationUtils.GetString(resourceManager_, LocalizationKeys.PolicyNameFormat, retval.Name, retval.Revision);
			SubmitConsoleEvent_( Event.Scopes.Policies, Event.Ids.CreateNewPolicy, details);
			
			return retval;
		}

		/// <summary>
		/// Builds the policy from raw fields. Before delegating, only the write right and, under
		/// compartmentalization, the accessibility of each entry in associations are checked.
		/// </summary>
		public DlpPolicy CreatePolicy(string name, string lastSavedBy, string description, string body, PolicyOptions options, System.Collections.IList associations, bool checkout, bool policyVisibility, bool useGlobalPolicyVisibility)
		{
			LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Write);
			
			if (UseCompartmentalization_())
				ValidateAssociations_(associations);

			DlpPolicy retval = policyManager_.CreatePolicy(name, lastSavedBy, description, body, options, associations, checkout, policyVisibility, useGlobalPolicyVisibility );
			
			if (policyCreated_ != null) 
			{
				try 
				{
					policyCreated_(retval.Id);
				} 
				catch{}
			}
			
			string details = LocalizationUtils.GetString(resourceManager_, LocalizationKeys.PolicyNameFormat, retval.Name, retval.Revision);
			SubmitConsoleEvent_( Event.Scopes.Policies, Event.Ids.CreateNewPolicy, details );
			
			return retval;
		}

		/// <summary>
		/// Needs the write right, definition permission when the policy carries definition bodies,
		/// and a visible, writable stored policy. ReadOnly is set by FilterAssociations_ when any
		/// association is inaccessible or read-only, so under compartmentalization a policy
		/// touching anything outside the session's full scope cannot be deleted.
		/// </summary>
		public void DeletePolicy(DlpPolicy policy)
		{
			LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Write);

			// if the policy contains a definition, ensure that user has modification
			// permissions
			VerifyDefinitionModificationPermission_(policy);

			DlpPolicy policyMetadata = this.PrivateCheckPolicyMetadata_(policyManager_.GetPolicyMetadata(policy.Id));
			if ( policyMetadata == null || policyMetadata.ReadOnly )
				throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to delete this policy: {0}.", policy.Name);

			//before deleting the policy, unpublish it in the shared folder.
			if ( Convert.ToBoolean( dbConfig_["publishPolicyRegFiles"]))
			{
				try
				{
					// Uses the Id and Revision from the caller's object, and UnpublishPolicy
					// repeats the write-right check.
					UnpublishPolicy(policy.Id, policy.Revision );
				}
				catch(Exception e)
				{
					tracer_.Error( e, "Failed trying to unpublish policy" );
				}
			}

			// Built from the caller's object before the delete, so the audit text does not depend
			// on the policy still being readable.
			string details = LocalizationUtils.GetString(resourceManager_, LocalizationKeys.PolicyNameFormat, policy.Name, policy.Revision);
			
			policyManager_.DeletePolicy( policy );
			
			if (policyDeleted_ != null) 
			{
				try 
				{
					// Subscribers receive the Id of the policy that was just removed; their
					// exceptions are swallowed because the deletion cannot be undone.
					policyDeleted_(policy.Id);
				} 
				catch{}
			}


			SubmitConsoleEvent_( Event.Scopes.Policies, Event.Ids.DeletePolicy, details );
		}

		/// <summary>
		/// Only the read right is required to check out. The visibility check runs on the policy
		/// returned by the inner checkout, and a hidden result becomes ResourceNotFound.
		/// </summary>
		public DlpPolicy CheckoutPolicy(DlpPolicy policy, bool updateOnly)
		{
			LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Read);

			// if the policy contains a definition, ensure that user has modification
			// permissions
			VerifyDefinitionModificationPermission_(policy);

			DlpPolicy retval = policyManager_.CheckoutPolicy( policy, updateOnly );
			retval = this.PrivateCheckPolicyMetadata_(retval);
			if ( retval == null )
				throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to checkout this policy: {0}.", policy.Name);

			return retval;
		}

		/// <summary>
		/// Visibility is judged from the associations on the caller's object, not from stored
		/// metadata.
		/// </summary>
		public bool IsCheckedOut(DlpPolicy policy)
		{
			LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Read);

			DlpPolicy policyMetadata = this.PrivateCheckPolicyMetadata_(policy);
			if ( policyMetadata == null )
				throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to read data of this policy: {0}.", policy.Name);

			return policyManager_.IsCheckedOut( policy );
		}

		/// <summary>
		/// No visibility filter is applied, so names of policies hidden from this session also
		/// count as used.
		/// </summary>
		public bool IsPolicyNameUsed( string policyName )
		{
			LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Read);
			return policyManager_.IsPolicyNameUsed( policyName );
		}

		/// <summary>
		/// Both write rights are required here. The parameterless-result overload is used as a
		/// plain statement, so each call is expected to throw on failure.
		/// </summary>
		public DlpPolicy CommitReservedPolicy(DlpPolicy policy)
		{
			LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Write);
			LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.globalPolicy, AccessRights.Rights.Write);

			CheckPolicyBodyContraints_(policy);
			
			// note:  reserved policy shouldn't ever contain a definition, but 
			// in case it does, ensure that user has modification permissions
			VerifyDefinitionModificationPermission_(policy);
			
			// Overwrites any LastSavedBy the caller supplied with the session identity's name.
			policy.LastSavedBy = this.principal_.Identity.Name;
			DlpPolicy retval = policyManager_.CommitReservedPolicy(policy);

			if ( policyChanged_ != null )
			{
				try
				{
					policyChanged_( policy.Id );
				}
				catch{}
			}

			// Global policy changes are audited with null details, unlike the named-policy events.
			SubmitConsoleEvent_( Event.Scopes.Policies, Event.Ids.ChangeGlobalPolicy, null);
			
			return retval;
		}

		/// <summary>
		/// Commits a policy, enforcing compartmentalization rules against the stored original. A
		/// read-only original may only be committed unchanged, read-only associations must all
		/// still be present, and inaccessible associations the session never saw are added back
		/// before the inner commit.
		/// </summary>
		public DlpPolicy CommitPolicy(DlpPolicy policy, bool force, bool release)
		{
			// if the policy contains a definition, ensure that user has modification
			// permissions
			VerifyDefinitionModificationPermission_(policy);

			LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Write);
			// The session identity's name replaces whatever LastSavedBy the caller sent.
			policy.LastSavedBy = principal_.Identity.Name;

			// Read once so validation and result filtering use the same mode even if the
			// configuration changes mid-call.
			bool useCompartmentalization = UseCompartmentalization_();
			
			if (useCompartmentalization)
				ValidateAssociations_(policy);

			if (useCompartmentalization)
			{
				// The original is filtered as well, so its ReadOnly flag and remaining
				// associations reflect this session's view.
				DlpPolicy original = this.PrivateCheckPolicyMetadata_(policyManager_.GetPolicyMetadata(policy.Id));
				if ( original == null)
					throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to commit this policy: {0}.", policy.Name);

				if (original.ReadOnly)
				{
					// The ReadOnly rule is enforced by comparing the string forms of the filtered
					// original and the submitted policy; any difference that ToString exposes
					// aborts the commit.
					if (original.ToString() != policy.ToString())
						throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to commit this policy: {0}.", policy.Name);
				}

				// Example: the original has read-only associations A and B, and the submitted
				// policy carries only A. Then B is missing and the commit is refused.
				if (AllReadOnlyMembersExist_(policy, original) == false)
					throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to commit this policy: {0}.", policy.Name);

				// This runs after the checks so the hidden associations are not themselves
				// validated as inaccessible.
				AddAllUnrelatedPolicyAssociations_(policy);
			}

			CheckPolicyBodyContraints_(policy);	
			// Body constraints are checked last, just before the inner commit.
			DlpPolicy retval = policyManager_.CommitPolicy(policy, force, release );
			
			// definition contents have changed if commited policy contains a definition
			if (ContainsDefinition_(retval))
				RaiseDefinitionContentsChanged_();

			// The returned policy is filtered again so the caller gets back the same restricted
			// view, with the Filtered and ReadOnly flags set.
			if (useCompartmentalization)
				retval = FilterAssociations_(retval);

			// When registry-file publishing is enabled, the policy is republished with a config
			// that has PublishingToSharedFolder set. Publishing failures are traced only, since
			// the commit has already succeeded.
			if ( Convert.ToBoolean( dbConfig_["publishPolicyRegFiles"]))
			{
				string policyName;
				try
				{
					IConfiguration publishConfig = GetPublishConfig(policy.Id);
					PublishPolicy(policy.Id, publishConfig, out policyName );
				}
				catch(Exception e)
				{
					tracer_.Error( e, "Failed trying to publish policy" );
				}
			}

			if ( policyChanged_ != null )
			{
				try
				{
					// Raised with the caller's policy Id after publishing; subscriber exceptions
					// are ignored.
					policyChanged_( policy.Id );
				}
				catch{}
			}


			string details = LocalizationUtils.GetString(resourceManager_, LocalizationKeys.PolicyNameFormat, retval.Name, retval.Revision);
			// Commits are audited with the CreateNewPolicy event id, using the returned Name and
			// Revision.
			SubmitConsoleEvent_( Event.Scopes.Policies, Event.Ids.CreateNewPolicy, details);
			
			return retval;
		}

		/// <summary>
		/// The parameter order here is release then force, the reverse of CommitPolicy, and it is
		/// forwarded in this order to the inner manager. All compartmentalization checks for every
		/// policy run before any commit, so one failing policy aborts the whole batch before
		/// anything is written.
		/// </summary>
		public IList<DlpPolicy> CommitPolicies(IList<DlpPolicy> policies, bool release, bool force)
		{
			LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Write);

			bool useCompartmentalization = UseCompartmentalization_();

			if (useCompartmentalization)
			{
				foreach (DlpPolicy dlpPolicy in policies)
				{
					ValidateAssociations_(dlpPolicy);
					DlpPolicy original = this.PrivateCheckPolicyMetadata_(policyManager_.GetPolicyMetadata(dlpPolicy.Id));
					if (original == null)
						throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to commit this policy: {0}.", dlpPolicy.Name);

					if (original.ReadOnly)
					{
						if (original.ToString() != dlpPolicy.ToString())
							throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to commit this policy: {0}.", dlpPolicy.Name);
					}

					if (AllReadOnlyMembersExist_(dlpPolicy, original) == false)
						throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to commit this policy: {0}.", dlpPolicy.Name);

					AddAllUnrelatedPolicyAssociations_(dlpPolicy);
				}
			}

			// A second pass checks body constraints and definition permission and stamps
			// LastSavedBy. It runs after the association loop, so policies already carry their
			// re-added hidden associations.
			foreach (DlpPolicy policy in policies)
			{
				CheckPolicyBodyContraints_(policy);

				// if the policy contains a definition, ensure that user has modification
				// permissions
				VerifyDefinitionModificationPermission_(policy);

				policy.LastSavedBy = this.principal_.Identity.Name;
			}

			// The definition test that follows inspects the submitted policies, not the returned
			// ones.
			IList<DlpPolicy> retval = policyManager_.CommitPolicies(policies, release, force);

			// definition contents have changed if any commited policy contains a definition
			if (FindOne_(policies, ContainsDefinition_) != null)
				RaiseDefinitionContentsChanged_();

				// Each returned policy is filtered, announced and audited separately, so a batch
				// of three produces three PolicyChanged calls and three console events.
				for (int i = 0; i < retval.Count; i++)
				{
					if (useCompartmentalization)
						retval[i] = FilterAssociations_(retval[i]);

					if (policyChanged_ != null)
					{
						try
						{
							policyChanged_(retval[i].Id);
						}
						catch { }
					}

					string details = LocalizationUtils.GetString(resourceManager_, LocalizationKeys.PolicyNameFormat, retval[i].Name, retval[i].Revision);
					SubmitConsoleEvent_(Event.Scopes.Policies, Event.Ids.CreateNewPolicy, details);
				}
				return retval;
		}

		/// <summary>
		/// Enumerating a DlpPolicy yields its bodies; the first body with any definitions returns
		/// true, and a policy with no bodies returns false.
		/// </summary>
		private bool ContainsDefinition_(DlpPolicy policy)
		{
			foreach (BasePolicyBody body in policy)
				if (body.Definitions.Count > 0)
					return true;
			return false;
		}

		/// <summary>
		/// Returns the first policy matching predicate, or null when none does or the list is
		/// empty.
		/// </summary>
		private DlpPolicy FindOne_(IList<DlpPolicy> policies, Predicate<DlpPolicy> predicate)
		{
			foreach (DlpPolicy policy in policies)
				if (predicate(policy))
					return policy;
			return null;
		}


		/// <summary>
		/// Like checkout, releasing needs only the read right plus definition permission.
		/// Visibility is judged from the caller's object.
		/// </summary>
		public void ReleasePolicy(DlpPolicy policy)
		{
			LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Read);

			// if the policy contains a definition, ensure that user has modification
			// permissions
			VerifyDefinitionModificationPermission_(policy);

			DlpPolicy policyMetadata = this.PrivateCheckPolicyMetadata_(policy);
			if ( policyMetadata == null )
				throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to release this policy: {0}.", policy.Name);

			policyManager_.ReleasePolicy( policy );
		}

		/// <summary>
		/// Forwarded with no rights check, as the comment states.
		/// </summary>
		public bool IsValidPolicyName(string name)
		{
			// no priviege checking
			return policyManager_.IsValidPolicyName(name);
		}

		/// <summary>
		/// The single-argument form always asks for the template-based default.
		/// </summary>
		public DlpPolicy GetDefaultPolicy(string featureName)
		{
			return GetDefaultPolicy(true, featureName);
		}
		
		/// <summary>
		/// Read on any one of policies, administration or globalPolicy is enough.
		/// </summary>
		public DlpPolicy GetDefaultPolicy(bool useTemplate, string featureName)
		{
			if ( LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Read, false) == false && 
				 LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.administration, AccessRights.Rights.Read, false) == false && 
				 LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.globalPolicy, AccessRights.Rights.Read, false) == false)
				throw LoginUtils.GetException(AccessRights.Rights.Read, PrivilegesValues.policies);
			
			// For the encryptor feature the returned default policy is rewritten in place by
			// SetEncryptorPolicyBodyDefault_ before it is returned.
			DlpPolicy retVal = policyManager_.GetDefaultPolicy(useTemplate, featureName);

			// set the default Encryptor policy body
			if ("$$$encryptor" == featureName)
				SetEncryptorPolicyBodyDefault_(retVal);

			return retVal;
		}

		/// <summary>
		/// No rights check runs here, only the visibility check on the associations carried by the
		/// caller's object.
		/// </summary>
		public bool IsDefaultPolicy(DlpPolicy policy)
		{
			DlpPolicy policyMetadata = this.PrivateCheckPolicyMetadata_(policy);
			if ( policyMetadata == null )
				throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to read data about this policy: {0}.", policy.Name);

			return policyManager_.IsDefaultPolicy( policy );
		}


		#endregion

		#region IDefinitionManager Members

		/// <summary>
		/// Definition reads are forwarded without rights or compartmentalization checks. The cast
		/// requires the inner manager to implement IDefinitionManager and throws
		/// InvalidCastException otherwise.
		/// </summary>
		public IList<DefItem> GetDefItems(object definitionId, IList<object> itemIds, uint? revision, bool validateNewestVersion, out PolicyDefinition definition)  
		{
			return ((IDefinitionManager) policyManager_).GetDefItems(definitionId, itemIds, revision, validateNewestVersion, out definition);
		}

		public IList<DefItem> GetDefItems(PolicyDefinition definition, IList<object> itemIds, uint? revision, bool validateNewestVersion) 
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public IList<DefItem> GetAllDefItemsFirstChunk(object definitionId, ulong chunkSize, bool? builtIn, out bool moreItems, out uint revision, out PolicyDefinition definition)  
		{
			return ((IDefinitionManager) policyManager_).GetAllDefItemsFirstChunk(definitionId, chunkSize, builtIn, out moreItems, out revision, out definition);
		}

		/// <summary>
		/// PolicyDefinition-based overloads use only definition.Id and discard the stored
		/// definition that the Id-based overload returns.
		/// </summary>
		public IList<DefItem> GetAllDefItemsFirstChunk(PolicyDefinition definition, ulong chunkSize, bool? builtIn, out bool moreItems, out uint revision) 
		{
			PolicyDefinition stored;
			return GetAllDefItemsFirstChunk(definition.Id, chunkSize, builtIn, out moreItems, out revision, out stored);
		}

		public IList<DefItem> GetAllDefItemsFirstChunk(object definitionId, ulong chunkSize, bool? builtIn, out bool moreItems, out uint revision, out PolicyDefinition definition, out IList<object> corruptedItems)
		{
			return ((IDefinitionManager) policyManager_).GetAllDefItemsFirstChunk(definitionId, chunkSize, builtIn, out moreItems, out revision, out definition, out corruptedItems);
		}

		public IList<DefItem> GetAllDefItemsFirstChunk(PolicyDefinition definition, ulong chunkSize, bool? builtIn, out bool moreItems, out uint revision, out IList<object> corruptedItems)
		{
			PolicyDefinition stored;
			return GetAllDefItemsFirstChunk(definition.Id, chunkSize, builtIn, out moreItems, out revision, out stored, out corruptedItems);
		}

		/// <summary>
		/// Continues a chunked read started by GetAllDefItemsFirstChunk, passing chunkNumber,
		/// revision and mustBeNewest through unchanged.
		/// </summary>
		public IList<DefItem> GetAllDefItems(object definitionId, ulong chunkSize, uint chunkNumber, uint revision, bool mustBeNewest, bool? builtIn, out bool moreItems, out PolicyDefinition definition)		
		{
			return ((IDefinitionManager) policyManager_).GetAllDefItems(definitionId, chunkSize, chunkNumber, revision, mustBeNewest, builtIn, out moreItems, out definition);
		}

		public IList<DefItem> GetAllDefItems(PolicyDefinition definition, ulong chunkSize, uint chunkNumber, uint revision, bool mustBeNewest, bool? builtIn, out bool moreItems)												
		{
			PolicyDefinition stored;
			return GetAllDefItems(definition.Id, chunkSize, chunkNumber, revision, mustBeNewest, builtIn, out moreItems, out stored);
		}

		public IList<DefItem> GetAllDefItems(object definitionId, ulong chunkSize, uint chunkNumber, uint revision, bool mustBeNewest, bool? builtIn, out bool moreItems, out PolicyDefinition definition, out IList<object> corruptedItems)
		{
			return ((IDefinitionManager) policyManager_).GetAllDefItems(definitionId, chunkSize, chunkNumber, revision, mustBeNewest, builtIn, out moreItems, out definition, out corruptedItems);
		}

		public IList<DefItem> GetAllDefItems(PolicyDefinition definition, ulong chunkSize, uint chunkNumber, uint revision, bool mustBeNewest, bool? builtIn, out bool moreItems, out IList<object> corruptedItems)
		{
			PolicyDefinition stored;
			return GetAllDefItems(definition.Id, chunkSize, chunkNumber, revision, mustBeNewest, builtIn, out moreItems, out stored, out corruptedItems);
		}

		public int GetDefValuesCount(object definitionId, uint? revision)
		{
			return ((IDefinitionManager) policyManager_).GetDefValuesCount(definitionId, revision);
		}

		public IList<object> CheckValueExistsInDef(object definitionId, string value, CompareModes compareMod, out uint revision)
		{
			return ((IDefinitionManager) policyManager_).CheckValueExistsInDef(definitionId, value, compareMod, out revision);
		}

		public bool IsItemNameUsed(object definitionId, string name)
		{
			return ((IDefinitionManager) policyManager_).IsItemNameUsed(definitionId, name);
		}

		public IList<object> CheckValueExistsInDef(object definitionId, uint revision, string value, CompareModes compareMod)	
		{
			return ((IDefinitionManager) policyManager_).CheckValueExistsInDef(definitionId, revision, value,compareMod);
		}

		public IList<PolicyDefinition> GetDefsMetadata(params object[] defIds) 
		{
			return ((IDefinitionManager) policyManager_).GetDefsMetadata(defIds);
		}

		public PolicyDefinition GetDefMetadata(object defId, uint? revision)					
		{
			return ((IDefinitionManager) policyManager_).GetDefMetadata(defId, revision);
		}

		public IList<PolicyDefinition> GetDefsMetadata(params string[] defNames)
		{
			return ((IDefinitionManager) policyManager_).GetDefsMetadata(defNames);
		}

		public PolicyDefinition GetDefMetadata(string defName, uint? revision)	
		{
			return ((IDefinitionManager) policyManager_).GetDefMetadata(defName, revision);
		}

		/// <summary>
		/// The write right on policies gates definition creation. The change event fires only when
		/// the inner manager returns a definition.
		/// </summary>
		public PolicyDefinition CreateDef(PolicyDefinition def, bool checkOut)
		{
			VerifyDefinitionModificationPermission_();

			PolicyDefinition retval = ((IDefinitionManager) policyManager_).CreateDef(def, checkOut);

			if (retval != null)
				RaiseDefinitionContentsChanged_();

			return retval;
		}

		public bool IsDefNameUsed(string defName)
		{
			return ((IDefinitionManager) policyManager_).IsDefNameUsed(defName);
		}

		public bool IsValidDefName(string defName)
		{
			return ((IDefinitionManager) policyManager_).IsValidDefName(defName);
		}

		/// <summary>
		/// The change event is raised unconditionally once the inner delete returns without
		/// throwing.
		/// </summary>
		public void DeleteDef(PolicyDefinition def)
		{
			VerifyDefinitionModificationPermission_();

			((IDefinitionManager) policyManager_).DeleteDef(def);

			RaiseDefinitionContentsChanged_();
		}

		/// <summary>
		/// Checking out a definition requires the write right, whereas checking out a policy
		/// requires only read.
		/// </summary>
		public PolicyDefinition CheckoutDef(PolicyDefinition def)
		{
			VerifyDefinitionModificationPermission_();
			return ((IDefinitionManager) policyManager_).CheckoutDef(def);			
		}

		public bool IsCheckedOut(PolicyDefinition def)
		{
			return ((IDefinitionManager) policyManager_).IsCheckedOut(def);
		}

		public void ReleaseDef(PolicyDefinition def)
		{
			VerifyDefinitionModificationPermission_();
			((IDefinitionManager) policyManager_).ReleaseDef(def);
		}

		public PolicyDefinition CommitDef(PolicyDefinition def, bool force, bool release)
		{
			VerifyDefinitionModificationPermission_();

			PolicyDefinition retval = ((IDefinitionManager) policyManager_).CommitDef(def, force, release);

			if (retval != null)
				RaiseDefinitionContentsChanged_();

			return retval;
		}

		/// <summary>
		/// Stamps the session identity's name as LastSavedBy before the tree is committed.
		/// </summary>
		public DefItem CommitItemTree(DefItem tree, bool force, bool release)
		{
			VerifyDefinitionModificationPermission_();
			
			tree.LastSavedBy = principal_.Identity.Name;
			
			DefItem retval = ((IDefinitionManager) policyManager_).CommitItemTree(tree, force, release);

			if (retval != null)
				RaiseDefinitionContentsChanged_();

			return retval;
		}

		/// <summary>
		/// Every tree in the list is stamped before the batch is committed, and the event fires
		/// once for the batch.
		/// </summary>
		public IList<DefItem> CommitItemTrees(IList<DefItem> trees, bool force, bool release) 
		{
			VerifyDefinitionModificationPermission_();

			foreach (DefItem tree in trees)
				tree.LastSavedBy = principal_.Identity.Name;
			
			IList<DefItem> retval = ((IDefinitionManager) policyManager_).CommitItemTrees(trees, force, release);

			if (retval != null)
				RaiseDefinitionContentsChanged_();

			return retval;
		}

		/// <summary>
		/// Requires the write right and checks body constraints. No compartmentalization checks run
		/// on this path.
		/// </summary>
		public DlpPolicy CommitPolicyWithDefinitions(DlpPolicy policy, IList<DefItem> trees, bool force, bool release) 
		{
			VerifyDefinitionModificationPermission_();
			
			CheckPolicyBodyContraints_(policy);
			policy.LastSavedBy = this.principal_.Identity.Name;
			
			DlpPolicy retval = ((IDefinitionManager) policyManager_).CommitPolicyWithDefinitions(policy, trees, force, release);

			if (retval != null)
				RaiseDefinitionContentsChanged_();

			return retval;
		}

		public PolicyDefinition GetDefModifications(object defId, uint fromRevision, uint? toRevision)
		{
			return ((IDefinitionManager) policyManager_).GetDefModifications(defId, fromRevision, toRevision);
		}

		public IList<PolicyDefinition> GetDefsByFeature(string securityFeature)
		{
			return ((IDefinitionManager) policyManager_).GetDefsByFeature(securityFeature);
		}


		/// <summary>
		/// A single gate for all definition changes: the write right on the policies privilege,
		/// checked with the throwing overload.
		/// </summary>
		private void VerifyDefinitionModificationPermission_()
		{
			LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Write);
		}

		/// <summary>
		/// Only policies carrying a discovery, inspector or protector body trigger the check. Any
		/// other policy passes here without a check.
		/// </summary>
		private void VerifyDefinitionModificationPermission_(DlpPolicy policy)
		{
			if (policy.HasBody("$$$discovery") ||
				policy.HasBody("$$$inspector") ||
				policy.HasBody("$$$protector"))
			{
				VerifyDefinitionModificationPermission_();
			}
		}

		/// <summary>
		/// Unlike the policy events, a throwing handler is not caught here and reaches the caller
		/// after the change has already been made.
		/// </summary>
		private void RaiseDefinitionContentsChanged_()
		{
			if (definitionContentsChanged_ != null)
				definitionContentsChanged_();
		}

		/// <summary>
		/// The call runs under Impersonate on the shared windowsImpersonator_, and the using block
		/// disposes that instance on exit, even when the export throws.
		/// </summary>
		public void ExportDefItem(object itemId, object definitionId, string dirPath)
		{
			using (this.windowsImpersonator_)
			{
				this.windowsImpersonator_.Impersonate();
				((IDefinitionManager) policyManager_).ExportDefItem(itemId, definitionId, dirPath);
			}
		}

		public void ExportDefinition(object definitionId, string dirPath)
		{
			using (this.windowsImpersonator_)
			{
				this.windowsImpersonator_.Impersonate();
				((IDefinitionManager) policyManager_).ExportDefinition(definitionId, dirPath);
			}
		}

		/// <summary>
		/// Same impersonation pattern as the other exports. No rights check runs before a policy is
		/// exported.
		/// </summary>
		public void ExportPolicy(object policyId, string dirpath)
		{			
			using (this.windowsImpersonator_)
			{
				this.windowsImpersonator_.Impersonate();
				((IDefinitionManager) policyManager_).ExportPolicy(policyId, dirpath);
			}
		}

		/// <summary>
		/// The write right is checked before impersonating, so a denied call never touches the file
		/// system. The change event fires after the import returns.
		/// </summary>
		public void ImportDefItem(string dirPath, ImportSettingsMap importSettingsMap)
		{
			VerifyDefinitionModificationPermission_();

			using (this.windowsImpersonator_)
			{
				this.windowsImpersonator_.Impersonate();
				((IDefinitionManager) policyManager_).ImportDefItem(dirPath, importSettingsMap);
			}

			RaiseDefinitionContentsChanged_();
		}

		public void ImportDefinition(string dirPath, ImportSettingsMap importSettingsMap)
		{
			VerifyDefinitionModificationPermission_();
			
			using (this.windowsImpersonator_)
			{
				this.windowsImpersonator_.Impersonate();
				((IDefinitionManager) policyManager_).ImportDefinition(dirPath, importSettingsMap);
			}

			RaiseDefinitionContentsChanged_();
		}

		/// <summary>
		/// Imports a policy file under impersonation and then announces definition changes, whether
		/// or not the file contained definitions.
		/// </summary>
		public void ImportPolicy(string filePath, ImportSettingsMap importSettingsMap)
		{			
			VerifyDefinitionModificationPermission_();
			
			using (this.windowsImpersonator_)
			{
				this.windowsImpersonator_.Impersonate();
				((IDefinitionManager) policyManager_).ImportPolicy(filePath, importSettingsMap);
			}

			RaiseDefinitionContentsChanged_();
		}
		
		/// <summary>
		/// Forwarded with no rights check.
		/// </summary>
		public CollisionsCheckList CheckCollisions(CollisionsCheckList check)
		{
			return ((IDefinitionManager) policyManager_).CheckCollisions(check);

		}

		/// <summary>
		/// Requires an existing encryptor body and throws ArgumentException otherwise. The legacy
		/// body text is parsed, the NoDevice built-in storage group is set to ManagedEncrypt, and
		/// the result is written back with EncryptorPolicyBody.Version, mutating the passed policy.
		/// </summary>
		private static void SetEncryptorPolicyBodyDefault_(DlpPolicy dlpPolicy)
		{
			if (!dlpPolicy.HasBody("$$$encryptor"))
				throw new ArgumentException("The specified policy should define an Encryptor body", "dlpPolicy");

			// get body to modify
			string originalBodyString = dlpPolicy.GetBody("$$$encryptor").GetLegacyBody();
			SecurityPolicyFormatter securityFormatter = new SecurityPolicyFormatter(originalBodyString);

			// set the default policy encryptor secutiry body:
			// no device support, thus all inserted media will be encrypted 
			// (in Manage all mode, since this is the default policy)
			securityFormatter.SetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups.NoDevice, SecurityActions.ManagedEncrypt);

			// set the modified encryptor policy body
			EncryptorPolicyBody encryptorBody = new EncryptorPolicyBody(securityFormatter.ToString() );
			dlpPolicy.SetBody("$$$encryptor", encryptorBody, EncryptorPolicyBody.Version);
		}

		/// <summary>
		/// A policy with an encryptor or discovery body, or the reserved server global policy, must
		/// have Options equal to MachinesOnly. For example, a discovery policy with any other
		/// option fails with OperationNotAllowed, naming its features.
		/// </summary>
		private static void CheckPolicyBodyContraints_(DlpPolicy policy)
		{
			if (policy.HasBody("$$$encryptor") ||
				policy.HasBody("$$$discovery") ||
				DlpPolicyUtils.CompareIds(policy.Id, ReservedPolicyIds.ReservedIds.CaltavexServerGlobalPolicyId))
			{
				if (PolicyOptions.MachinesOnly != policy.Options)
					throw SOperationAbortedException.WithFormat(Errors.OperationNotAllowed, "A policy with body [{0}] can only be applied on machines.", policy.GetFeaturesString());
			}
		}

		#endregion

		#region DlpPoliciesManager Members

		/// <summary>
		/// Both accessors pass straight through to the inner manager with no rights check.
		/// </summary>
		public IPolicyPublisher PolicyPublisher
		{
			get{ return policyManager_.PolicyPublisher;}
			set{ policyManager_.PolicyPublisher = value;}
		}

		/// <summary>
		/// Requires the read right. The config returned by the inner manager is changed under its
		/// modification lock to set PublishingToSharedFolder, and the lock is released in finally.
		/// The same, now modified, object is returned.
		/// </summary>
		public IConfiguration GetPublishConfig(object policyId)
		{
			IConfiguration retVal = null;
			LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Read);

			try
			{
				retVal = policyManager_.GetPublishConfig(policyId);
					
				retVal.AcquireModificationLock();
				retVal["PublishingToSharedFolder"] = true;
			}
			finally
			{
				retVal.ReleaseModificationLock();
			}

			return retVal;
		}
		/// <summary>
		/// Requires the write right. policyName must be assigned on every path, so the catch block
		/// copies whatever tmpPolicyName holds, which is the value written by the inner call or
		/// string.Empty.
		/// </summary>
		public void PublishPolicy(object policyId, IConfiguration publishConfig, out string policyName)
		{			
			LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Write);

			string tmpPolicyName = string.Empty;
			try
			{
				this.policyManager_.PublishPolicy(policyId, publishConfig, out tmpPolicyName);
				policyName = tmpPolicyName;
			}
			catch(SOperationAbortedException e)
			{
				policyName = tmpPolicyName;
				// For PolicyPublisherFailed, e.Details is read as key/value pairs with keys at
				// even indices, stepping by 2, and keys equal to RegistryFileSink are counted.
				if (e.Error == Errors.PolicyPublisherFailed)
				{
					int failureCount = 0;

					// The unboxing cast throws if publishPolicyRegFiles holds anything but a
					// boolean, unlike the Convert.ToBoolean reads elsewhere.
					if ( (bool)dbConfig_["publishPolicyRegFiles"])
					{	
						failureCount++;
					}
					for( int i = 0; i < e.Details.Length; i += 2)
					{
						if ( e.Details[i].Equals("RegistryFileSink") )
						{
							failureCount--;
						}
					}
				}
				// throw; rethrows the original exception with its stack trace for every error
				// code, not only PolicyPublisherFailed.
				throw;
			}
		}

		/// <summary>
		/// Requires the write right. The returned sampler reports progress of the publishing run
		/// started by the inner manager.
		/// </summary>
		public IProgressSampler PublishAllPolicies(IConfiguration publishConfig)
		{
			LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Write);
			
			return this.policyManager_.PublishAllPolicies(publishConfig);
		}
		
		public IProgressSampler PublishPolicies(IList policies, IConfiguration publishConfig)
		{
			LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Write);
			
			return this.policyManager_.PublishPolicies(policies, publishConfig);
		}

		/// <summary>
		/// Requires the write right. DeletePolicy calls this and has already checked the same
		/// right.
		/// </summary>
		public void UnpublishPolicy(object policyId, uint revision)
		{
			LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, AccessRights.Rights.Write);
			
			this.policyManager_.UnpublishPolicy(policyId, revision);
		}

		/// <summary>
		/// Device-list and media-list operations are forwarded with no rights checks.
		/// </summary>
		public bool StartDeviceListImportFromFile(string deviceListFile, bool distinct)
		{
			return this.policyManager_.StartDeviceListImportFromFile(deviceListFile, distinct);
		}

		public IEnumerable GetDeviceListComputers()
		{
			return this.policyManager_.GetDeviceListComputers();
		}

		public IEnumerable GetMediaListFromFile(string fileName)
		{
			return this.policyManager_.GetMediaListFromFile(fileName);
		}

		/// <summary>
		/// The credentials are passed through unchanged to the inner manager.
		/// </summary>
		public bool ValidateLogRepositoryAccess(string logRepositoyPath, string domain, string name, string password)
		{
			return this.policyManager_.ValidateLogRepositoryAccess(logRepositoyPath, domain, name, password);
		}

		#endregion

		#region AssociationManager Members

		/// <summary>
		/// Collecting all the associations in the system from the specified domain
		/// that the logged in user is authorized to see.
		/// </summary>
		/// <returns>A data table containing the comunicating entities associations.</returns>
		[Throws(Errors.DataSourceError, "If there was some problem with the data source")]
		public DataTable GetAllAssociations()
		{

			// No rights check runs here. Under compartmentalization, a row is dropped when its
			// policy is hidden or its entity is inaccessible, and the unboxing casts require
			// EntityId to be stored as uint. Example: 10 rows, 2 with hidden policies and 1 with
			// an inaccessible entity, leave 7.
			DataTable retVal = policyManager_.GetAllAssociations();

			if (!UseCompartmentalization_())
				return retVal;

			// Rows are collected first and removed afterwards, because removing from Rows while
			// the foreach enumerates it would break the enumeration.
			ArrayList removeRows = new ArrayList();
			foreach (DataRow row in retVal.Rows)
			{
				if (PrivateCheckPolicyMetadata_(policyManager_.GetPolicyMetadata(row["PolicyId"])) == null)
				{
					removeRows.Add(row);
					continue;
				}
				uint entityId =  (uint)row["EntityId"];
				ObjectType entityType = (ObjectType)row["EntityType"];
				if (CompartmentalizationStatus.Inaccessible == domainManager_.GetCompartmentalizationStatus(entityId, entityType))
					removeRows.Add(row);
			}

			foreach (DataRow row in removeRows)
			{
				retVal.Rows.Remove(row);
			}
			return retVal;
		}

		
		/// <summary>
		/// Collecting all associations of the the specified policy.
		/// </summary>
		/// <param name="policyId">A unique identifier of a policy we ask associations for.</param>
		/// <returns>IList of associations for the given policy.</returns>
		[Throws(Errors.DataSourceError, "If there was some problem with the data source")]
		public IList GetPolicyAssociations(object policyId)
		{
			// Requires the read right. Without compartmentalization the inner list is returned
			// unchanged; otherwise the result is the associations left after the policy has been
			// filtered.
			ValidatePoliciesPrivileges_(AccessRights.Rights.Read);

			if (!UseCompartmentalization_())
				return policyManager_.GetPolicyAssociations(policyId); 

			DlpPolicy policy = this.PrivateCheckPolicyMetadata_(policyManager_.GetPolicyMetadata(policyId));
			if (policy == null)
				throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to read this policy: {0}.", policyId);

			// The remaining associations are copied out of the filtered policy's enumerator into a
			// new list.
			ArrayList retval = new ArrayList(policy.AssociationsCount);

			IEnumerator enumerator = policy.GetAssociationsEnumerator();
			while (enumerator.MoveNext())
				retval.Add(enumerator.Current);

			return retval;
		}

		/// <summary>
		/// Collecting all associations of the the specified entity.
		/// </summary>
		/// <param name="entityId">A unique identifier of the entity we ask for associations.</param>
		/// <param name="entityType"> A type of the entity.</param>
		/// <returns>An array of policies' id's of the policies associated to the specified entity.</returns>
		[Throws(Errors.DataSourceError, "If there was some problem with the data source")]
		public object[] GetEntityAssociations(uint entityId, uint entityType)
		{
			// No rights check runs here. Under compartmentalization an inaccessible entity throws,
			// and the returned policy ids are reduced to those whose policies pass the visibility
			// check.
			if (!UseCompartmentalization_())
				return policyManager_.GetEntityAssociations(entityId, entityType); 

			if (CompartmentalizationStatus.Inaccessible == domainManager_.GetCompartmentalizationStatus(entityId, (ObjectType)entityType))
				throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to this object: id = {0}, type = {1} .", entityId, entityType);
			
			object[] allPolicies = policyManager_.GetEntityAssociations(entityId, entityType);
			
			ArrayList retval = new ArrayList();
			foreach (object policyId in allPolicies)
			{
				if (PrivateCheckPolicyMetadata_(policyManager_.GetPolicyMetadata(policyId)) != null)
					retval.Add(policyId);
			}

			return retval.ToArray();
		}

		/// <summary>
		/// Checking if the specified entity is associated with the specified policy.
		/// </summary>
		/// <param name="entityId">A unique identifier of the entity we ask for associations.</param>
		/// <param name="entityType"> A type of the entity.</param>
		/// <param name="policyId">An identifier of the policy which association we ask for.</param>
		/// <returns><b>True</b> if the entity is associated with the policy.
		/// <b>False</b> otherwise.</returns>
		[Throws(Errors.DataSourceError, "If there was some problem with the data source")]
		public bool IsEntityAssociatedToPolicy(uint entityId, uint entityType, object policyId)
		{
			// The compartmentalization checks are made before the inner lookup. Outside
			// compartmentalization the inner answer is returned unchanged.
			if (UseCompartmentalization_())
			{
				if (CompartmentalizationStatus.Inaccessible == domainManager_.GetCompartmentalizationStatus(entityId, (ObjectType)entityType))
					throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to this object: id = {0}, type = {1} .", entityId, entityType);

				if (PrivateCheckPolicyMetadata_(policyManager_.GetPolicyMetadata(policyId)) == null)
					throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to read this policy: {0}.", policyId);
			}

			return policyManager_.IsEntityAssociatedToPolicy(entityId, entityType, policyId);
		}


		/// <summary>
		/// Client asks to return all policies associated with him and the 
		/// expected preference.
		/// </summary>
		/// <param name="entityId">A unique id of the entity we ask for Policy.</param>
		/// <param name="entityType">Type of Entity.</param>
		/// <param name="groupsIds">IDs of Parent Groups of the Entity.</param>
		/// <param name="pathIds">IDs of Ancestors Containers of the Entity.</param>
		/// <param name="pathTypes">Types of Ancestors Containers.</param>
		/// <param name="feature">The Policy Feature Filter.</param> 
		/// <returns>An array of associations as a table of Policy Names and Entity Results.</returns>
		[Throws(Errors.DataSourceError, "If there was some problem with the data source")]
		public IDictionary FindEntityAssociations(uint entityId, uint entityType, uint[] groupsIds, uint[] pathIds, uint[] pathTypes, string feature)
		{
			// The inner lookup runs first, and its result is returned untouched unless
			// compartmentalization is on. pathTypes is indexed in step with pathIds, so a shorter
			// pathTypes array throws IndexOutOfRangeException.
			IDictionary retval = policyManager_.FindEntityAssociations(
				entityId, entityType, groupsIds, pathIds, pathTypes, feature);

			if (!UseCompartmentalization_())
				return retval;

			// check associations for the specified entity

			if (CompartmentalizationStatus.Inaccessible == domainManager_.GetCompartmentalizationStatus(entityId, (ObjectType)entityType))
				throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to this object: id = {0}, type = {1} .", entityId, entityType);

			// check access to all specified groups
			for (int i = 0; i < groupsIds.Length; i++)
				if (CompartmentalizationStatus.Inaccessible == domainManager_.GetCompartmentalizationStatus(groupsIds[i], ObjectType.Group))
					throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to this group id = {0}", groupsIds[i]);

			// check access to all specified containers (by path)
			for (int i = 0; i < pathIds.Length; i++)
				if (CompartmentalizationStatus.Inaccessible == domainManager_.GetCompartmentalizationStatus(pathIds[i], (ObjectType)pathTypes[i]))
					throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permissions to this container id = {0}, type = {1}", pathIds[i], pathTypes[i]);
			
			// aggregated associations should only contain associations 
			// to policies the session user is authorized to view
			return this.FilteredEntityAssociations_(retval);
		}

		/// <summary>
		/// Collecting the information about the hierarchy of the specified objects.
		/// </summary>
		/// <param name="objTypes">Types of the objects.</param>
		/// <param name="objIds">Ids of the objects.</param>
		/// <param name="objNames">Names of the objects.</param>
		/// <returns>An array of DirectoryObject objects which are the 
		/// results of the request.</returns>
		[Throws(Errors.ResourceNotFound, "If the user does not have permissions to some of the specified objects.")]
		public DirectoryObject[] GetDirectoryObjects(DirectoryObject.ObjectType[] objTypes, uint[] objIds, string[] objNames)
		{
			// The cast requires the domain manager to implement IDomainObjectResolver.
			return ((IDomainObjectResolver) domainManager_).GetDirectoryObjects(objTypes, objIds, objNames);
		}
		
		/// <summary>
		/// Client asks to return all policies associated with him and the 
		/// expected preference.
		/// </summary>
		/// <param name="userName">The subjec of the request name.</param>
		/// <param name="feature">The Policy Feature Filter.</param> 
		/// <returns>An array of associations as a table of Policy Names and Entity Results.</returns>
		[Throws(Errors.ResourceNotFound, "If the user does not have permissions to ask about the specified user.")]
		public IDictionary ProvideUserAssociations(string userName, string feature)
		{
			// Both catch handlers always throw, so the association lookup below runs only after a
			// successful resolution. These defaults exist only to satisfy definite assignment.
			uint entityId = 0;
			uint[] groupIds = null;
			uint[] pathIds = null;
			uint[] pathTypes = null;
			
			try
			{
				entityId = ((IDomainObjectResolver) domainManager_).GetDomainInfoForUser(userName, out pathIds, out pathTypes, out groupIds);
			}
			catch(SOperationAbortedException oae)
			{
				// Logs according to the error category and rethrows the same exception.
				this.HandleOperationAbortedException_(oae);
			}
			catch (Exception e)
			{
				// Any other failure is wrapped as InternalError and thrown.
				this.HandleGenericException_(e);
			}

			// Unlike FindEntityAssociations, no accessibility check is made on the resolved user,
			// groups or containers; only policy visibility and entity filtering apply.
			IDictionary retval = this.policyManager_.FindEntityAssociations(entityId, (uint) ObjectType.User, groupIds, pathIds, pathTypes, feature);

			if (UseCompartmentalization_())
				retval = this.FilteredEntityAssociations_(retval);

			return retval;
		}
		
		/// <summary>
		/// Client asks to return all policies associated with him and the 
		/// expected preference.
		/// </summary>
		/// <param name="computerName">The subjec of the request name.</param>
		/// <param name="feature">The Policy Feature Filter.</param>
		/// <returns>An array of associations as a table of Policy Names and Entity Results.</returns>
		[Throws(Errors.ResourceNotFound, "If the user does not have permissions to ask about the specified computer.")]
		public IDictionary ProvideComputerAssociations(string computerName, string feature)
		{
			// Same flow as ProvideUserAssociations, resolving a computer and querying with
			// ObjectType.Computer.
			uint entityId = 0;
			uint[] groupIds = null;
			uint[] pathIds = null;
			uint[] pathTypes = null;
			
			try
			{
				entityId = ((IDomainObjectResolver) domainManager_).GetDomainInfoForComputer(computerName, out pathIds, out pathTypes, out groupIds);
			}
			catch(SOperationAbortedException oae)
			{
				this.HandleOperationAbortedException_(oae);
			}
			catch (Exception e)
			{
				this.HandleGenericException_(e);
			}

			IDictionary retval = this.policyManager_.FindEntityAssociations(entityId, (uint) ObjectType.Computer, groupIds, pathIds, pathTypes, feature);

			if (UseCompartmentalization_())
				retval = this.FilteredEntityAssociations_(retval);

			return retval;
		}

		/// <summary>
		/// Mutates and returns the dictionary it was given. Policies failing the visibility check
		/// are removed entirely, and inaccessible entity hits are removed from the remaining
		/// associations.
		/// </summary>
		private IDictionary FilteredEntityAssociations_(IDictionary associations)
		{
			Association currAssoc = null;
			ArrayList removePolicies = new ArrayList();
			ArrayList removeEntities = new ArrayList();
			
			foreach (object policyId in associations.Keys)
			{
				// if policy is uninspectable (doesn't have policy type or we don't have permissions to see it) 
				// we remove association to this policy
				if (PrivateCheckPolicyMetadata_(policyManager_.GetPolicyMetadata(policyId)) == null)
				{
					// Policy keys are removed only after the Keys loop, since changing the
					// dictionary while enumerating Keys would throw.
					removePolicies.Add(policyId);
					continue;
				}

				// Each value is an Association, enumerated as EntityDescriptor hits. Removals are
				// deferred to the following loop so the enumeration is not disturbed.
				currAssoc = (Association) associations[policyId];
				foreach (EntityDescriptor entityDes in currAssoc)
				{
					if (CompartmentalizationStatus.Inaccessible == domainManager_.GetCompartmentalizationStatus(entityDes.EntityId, (ObjectType)entityDes.EntityType))
						removeEntities.Add(entityDes);
				}

				foreach (EntityDescriptor entityDes in removeEntities)
				{
					currAssoc.RemoveHit(entityDes);
				}
			}

			foreach (object policyId in removePolicies)
				associations.Remove(policyId);

			return associations;
		}

		/// <summary>
		/// Reads the stored associations from the inner manager and adds each inaccessible one to
		/// the outgoing policy. These entries were filtered out of this session's view, so they are
		/// carried into the commit alongside the visible ones.
		/// </summary>
		private void AddAllUnrelatedPolicyAssociations_(DlpPolicy policy)
		{
			IList assList = this.policyManager_.GetPolicyAssociations(policy.Id);

			foreach (EntityDescriptor entityDes in assList)
			{
				CompartmentalizationStatus status = domainManager_.GetCompartmentalizationStatus(entityDes.EntityId, (ObjectType)entityDes.EntityType);

				if (status == CompartmentalizationStatus.Inaccessible)
					policy.AddAssociation(entityDes);
			}
		}

		/// <summary>
		/// Check if because of compartmentalization some association was missing.
		/// </summary>
		/// <param name="policy">The policy that will be committed.</param>
		/// <param name="validationPolicy">Policy with all associations.</param>
		/// <returns>False if a read-only association is missing, true otherwise.</returns>
		private bool AllReadOnlyMembersExist_(DlpPolicy policy, DlpPolicy validationPolicy)
		{
			// Collects the stored policy's read-only associations, then removes each one the
			// submitted policy still carries, using IList.Remove and therefore Equals. Example:
			// stored A and B read-only, submitted carries A and C, so B remains and the result is
			// false.
			IList assList = new ArrayList();

			IEnumerator enumerator = validationPolicy.GetAssociationsEnumerator();
			while (enumerator.MoveNext()) 
			{
				EntityDescriptor entityDes = (EntityDescriptor)enumerator.Current;

				CompartmentalizationStatus status = domainManager_.GetCompartmentalizationStatus(entityDes.EntityId, (ObjectType)entityDes.EntityType);

				if (status == CompartmentalizationStatus.ReadOnly)
					assList.Add(entityDes);
			}

			enumerator = policy.GetAssociationsEnumerator();
			while (enumerator.MoveNext()) 
			{
				EntityDescriptor entityDes = (EntityDescriptor)enumerator.Current;
				assList.Remove(entityDes);
			}

			return assList.Count == 0;
		}


		/// <summary>
		/// Decides visibility. Zero associations without visible-to-all gives null. Zero
		/// associations with visibility, or compartmentalization off, returns the policy as is.
		/// Otherwise it is filtered in place, and if nothing remains and it is not BuiltIn, the
		/// result is null.
		/// </summary>
		private DlpPolicy PrivateCheckPolicyMetadata_(DlpPolicy policy)
		{
			if (policy.AssociationsCount == 0 && !PolicyIsVisibleToAll_(policy))
				return null;

			if (policy.AssociationsCount == 0 || !UseCompartmentalization_())
				return policy;

			// FilterAssociations_ changes the passed object itself, so callers holding that
			// reference also see the removals and flags.
			policy = this.FilterAssociations_(policy);

			if (policy.AssociationsCount == 0 && !policy.BuiltIn)
				return null;

			return policy;
		}

		/// <summary>
		/// Both settings must be true. They are read on every call, so a configuration change
		/// applies to the next call, and the unboxing casts throw if either key holds anything but
		/// a boolean.
		/// </summary>
		private bool UseCompartmentalization_()
		{
			bool useCompartmentalization = ((bool)dbConfig_["useCompartmentalizationBoolean"]);
			bool publishPolicyServer = ((bool)dbConfig_["publishPolicyServer"]);

			return useCompartmentalization && publishPolicyServer;
		}

		/// <summary>
		/// Removes association to object out of administrators scope
		/// </summary>
		private DlpPolicy FilterAssociations_(DlpPolicy policy)
		{
			// Inaccessible associations are removed and mark the policy both Filtered and
			// ReadOnly. Read-only ones stay and are flagged, and ReadOnly accumulates with |=.
			// Example: one read-only, one inaccessible and one other status leave two entries,
			// with Filtered and ReadOnly true.
			bool filtered = false;
			bool readOnly = false;
			EntityDescriptor entityDes = null;
			ArrayList removeEntries = new ArrayList();

			IEnumerator enumerator = policy.GetAssociationsEnumerator();
			while(enumerator.MoveNext())
			{
				entityDes = (EntityDescriptor)enumerator.Current;
				CompartmentalizationStatus status = domainManager_.GetCompartmentalizationStatus(entityDes.EntityId, (ObjectType)entityDes.EntityType);

				if (status == CompartmentalizationStatus.Inaccessible)
				{
					removeEntries.Add(entityDes);
					filtered = true;
					readOnly = true;
				}
				else
				{
					readOnly |= (status == CompartmentalizationStatus.ReadOnly);
					// Each kept descriptor's flag is overwritten, so any earlier ReadOnly value on
					// it is replaced by the current status.
					entityDes.ReadOnly = (status == CompartmentalizationStatus.ReadOnly);
				}
			}
			
			// Removal waits until enumeration ends so the associations enumerator stays valid.
			foreach(EntityDescriptor removeEntityDes in removeEntries)
				policy.RemoveAssociation(removeEntityDes);

			// Both flags are assigned even when nothing was found, clearing any earlier values on
			// the object.
			policy.Filtered = filtered;
			policy.ReadOnly = readOnly;

			return policy;
		}

		/// <summary>
		/// Checks if administrator could associate object passed to this method
		/// </summary>
		/// <param name="associations"></param>
		private void ValidateAssociations_(IList associations)
		{
			// Throws at the first inaccessible entry, naming its EntityName. Items that are not
			// EntityDescriptor fail the foreach cast, and an empty list passes.
			foreach (EntityDescriptor entityDes in associations)
			{
				CompartmentalizationStatus status = domainManager_.GetCompartmentalizationStatus(entityDes.EntityId, (ObjectType)entityDes.EntityType);
				
				if (status == CompartmentalizationStatus.Inaccessible)
					throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permission to object {0}", entityDes.EntityName);
			}
		}

		/// <summary>
		/// Same rule as the list overload, applied to the associations already attached to the
		/// policy.
		/// </summary>
		private void ValidateAssociations_(DlpPolicy policy)
		{
			IEnumerator enumerator = policy.GetAssociationsEnumerator();
			while(enumerator.MoveNext())
			{
				EntityDescriptor entityDes = (EntityDescriptor)enumerator.Current;
				CompartmentalizationStatus status = domainManager_.GetCompartmentalizationStatus(entityDes.EntityId, (ObjectType)entityDes.EntityType);
				
				if (status == CompartmentalizationStatus.Inaccessible)
					throw SOperationAbortedException.WithFormat(Errors.ResourceNotFound, "You do not have permission to object {0}", entityDes.EntityName);
			}
		}

		/// <summary>
		/// Uses the policy's own flag unless UseGlobalPolicyVisibility is set. In that case the
		/// reserved global policy's flag is read directly from the inner manager, with no rights
		/// check or filtering.
		/// </summary>
		private bool PolicyIsVisibleToAll_(DlpPolicy policy)
		{
			bool visibleToAll = policy.PolicyVisibility;

			// if we use global policy visibility then we must not include
			// global policies in the list of policies - because we decided not to show them in the first place
			if (policy.UseGlobalPolicyVisibility)
			{
				DlpPolicy globalPolicy = policyManager_.GetReservedPolicy(ReservedPolicyIds.ReservedIds.CaltavexServerGlobalPolicyId);
				visibleToAll = globalPolicy.PolicyVisibility;
			}

			return visibleToAll;
		}

		/// <summary>
		/// Picks a trace message by error code, then rethrows the same exception object.
		/// </summary>
		private void HandleOperationAbortedException_(SOperationAbortedException oae)
		{
			if(oae.Error == Errors.DataSourceError )
					this.tracer_.Error(oae, "Error while trying to connect with Directory Service");
			else if(oae.Error == Errors.ResourceNotFound ||
				oae.Error == Errors.ResourceAccessDenied)
				this.tracer_.Error(oae, "The current logged in user does not have permissions to do this operation.");
			else
				this.tracer_.Error(oae, "Unknown error code: {0} has been given.", oae.Error.ToString());

			throw oae;
		}

		private void HandleGenericException_(Exception e)
		{
			// GetCurrentMethod runs inside this helper, so the name recorded is this helper's own
			// and not the caller's.
			SOperationAbortedException oae = SOperationAbortedException.FromException(e ,Errors.InternalError,
				System.Reflection.MethodBase.GetCurrentMethod().Name);
			this.tracer_.Error(oae, "Internal error happend.");
			throw oae;
		}

		/// <summary>
		/// The console event uses identity_ from construction, not the current Principal's
		/// identity.
		/// </summary>
		private void SubmitConsoleEvent_(Event.Scopes eventScope, Event.Ids eventId, string details)
		{
			localServiceUtilizer_.SubmitConsoleEvent(eventScope, eventId, identity_.Name, identity_.Host, details);
		}

		/// <summary>
		/// Unlike the combined checks above, this accepts only the policies privilege, and the
		/// exception it throws names only that privilege.
		/// </summary>
		private void ValidatePoliciesPrivileges_(AccessRights.Rights accessRight)
		{
			if (LoginUtils.ValidateAccessRights(tracer_, principal_, PrivilegesValues.policies, accessRight, false) == false)
				throw LoginUtils.GetException(accessRight, PrivilegesValues.policies);
		}

		#endregion
		
		#region IApplicationInfoManager Members

		/// <summary>
		/// Application-info reads are forwarded without rights checks.
		/// </summary>
		public DataRow GetApplicationInfoBySignature(object appSignature)
		{
			return ((IApplicationInfoManager) policyManager_).GetApplicationInfoBySignature(appSignature);
		}
		
		public DataTable GetApplicationsInfoByGroup(object groupDefId)
		{
			return ((IApplicationInfoManager) policyManager_).GetApplicationsInfoByGroup(groupDefId);
		}

		public DataTable GetExecutablesInfoByGroup(object groupDefId)
		{
			return ((IApplicationInfoManager) policyManager_).GetExecutablesInfoByGroup(groupDefId);
		}

		/// <summary>
		/// All application-group changes require the write right and raise
		/// DefinitionContentsChanged once the inner call returns.
		/// </summary>
		public ApplicationGroup CommitApplicationGroupChanges(ApplicationGroup group, IList<object> appIdsToAdd, IList<object> appIdsToRemove,	IList<object> exeIdsToAdd, IList<object> exeIdsToRemove)
		{
			VerifyDefinitionModificationPermission_();
			
			ApplicationGroup retval = ((IApplicationInfoManager) policyManager_).CommitApplicationGroupChanges(group, appIdsToAdd, appIdsToRemove, exeIdsToAdd, exeIdsToRemove);
			
			RaiseDefinitionContentsChanged_();

			return retval;
		}
		
		/// <summary>
		/// The change event fires even if the inner manager returns null.
		/// </summary>
		public ApplicationGroup CreateNewApplicationGroup(IList<object> appIdsInGroup, IList<object> exeIdsInGroup, string groupName, string groupDescription)
		{
			VerifyDefinitionModificationPermission_();

			ApplicationGroup retval = ((IApplicationInfoManager) policyManager_).CreateNewApplicationGroup(appIdsInGroup, exeIdsInGroup, groupName, groupDescription);

			RaiseDefinitionContentsChanged_();
			
			return retval;
		}

		public void DeleteApplicationGroup(object groupId)
		{
			VerifyDefinitionModificationPermission_();

			((IApplicationInfoManager) policyManager_).DeleteApplicationGroup(groupId);

			RaiseDefinitionContentsChanged_();
		}
		
		public DataTable GetApplicationsInfoByVendor(string vendor)
		{
			return ((IApplicationInfoManager) policyManager_).GetApplicationsInfoByVendor(vendor);
		}

		public DataTable GetAllApplicationsInfo(uint chunkNumber, ulong chunkSize, out bool moreItems)
		{
			return ((IApplicationInfoManager) policyManager_).GetAllApplicationsInfo(chunkNumber, chunkSize, out moreItems);
		}
		
		public void MoveApplicationsToGroup(IList<object> exeIds, IList<object> appIds, object targetGroup)
		{
			VerifyDefinitionModificationPermission_();

			((IApplicationInfoManager) policyManager_).MoveApplicationsToGroup(exeIds, appIds, targetGroup);

			RaiseDefinitionContentsChanged_();
		}

		public void AddBulkApplicationInfo(DataTable applicationData)
		{
			VerifyDefinitionModificationPermission_();
			
			((IApplicationInfoManager) policyManager_).AddBulkApplicationInfo(applicationData);

			RaiseDefinitionContentsChanged_();
		}
		
		/// Creates a count mapping with key=GroupId, value=Application Count
		public IDictionary GetApplicationsCountByGroupId()
		{ 
			return ((IApplicationInfoManager) policyManager_).GetApplicationsCountByGroupId();
		}

		#endregion

		#region IPolicyTemplateManager Members

		/// <summary>
		/// Template members pass straight through with no rights checks, including template
		/// creation.
		/// </summary>
		public string PolicyTemplateFileExtension
		{
			get
			{
				return policyManager_.PolicyTemplateFileExtension;
			}
		}

		public bool IsValidPolicyTemplateName(string name)
		{
			return policyManager_.IsValidPolicyTemplateName(name);
		}

		public DlpPolicy[] GetPolicyTemplatesMetadata()
		{
			return policyManager_.GetPolicyTemplatesMetadata();
		}

		public DlpPolicy[] GetPolicyTemplatesMetadata(string templateName)
		{
			return policyManager_.GetPolicyTemplatesMetadata(templateName);
		}

		public DlpPolicy CreatePolicyTemplate(string name, string author, string description, string body, bool checkout)
		{
			return policyManager_.CreatePolicyTemplate(name, author, description, body, checkout);
		}

		public string GetDefaultPolicyTemplateBody()
		{
			return policyManager_.GetDefaultPolicyTemplateBody();
		}

		#endregion
		#region Fields

		/// <summary>
		/// Supplies compartmentalization statuses and directory resolution for the filtering and
		/// validation helpers.
		/// </summary>
		private IDomainManager domainManager_;
        private Tracer tracer_;
		/// <summary>
		/// Holds the useCompartmentalizationBoolean, publishPolicyServer and publishPolicyRegFiles
		/// settings read throughout.
		/// </summary>
		private IConfiguration dbConfig_;
		private IPolicyManager policyManager_;
		private ILocalServiceUtilizer localServiceUtilizer_;
		/// <summary>
		/// Changed only through the Principal setter; every rights check reads it at call time.
		/// </summary>
		private PrivilegedPrincipal principal_;
		private RemoteIdentity identity_;
		/// <summary>
		/// Shared by every export and import call, each of which disposes it when its using block
		/// ends.
		/// </summary>
		private WindowsUserImpersonator windowsImpersonator_;
		private string observedServerAddress_;
		private KeepAliveSponsor keepAliveSponsor_;

		/// <summary>
		/// Set once in the constructor and used only for audit text.
		/// </summary>
		private readonly ResourceManager resourceManager_;

		/// <summary>
		/// Backing delegates for the events; null when nobody is subscribed, which every raise site
		/// checks.
		/// </summary>
		private PolicyChangedHandler policyChanged_;
		private PolicyChangedHandler policyDeleted_;
		private PolicyChangedHandler policyCreated_;
		private ActionHandler definitionContentsChanged_;

		#endregion
	}
}
