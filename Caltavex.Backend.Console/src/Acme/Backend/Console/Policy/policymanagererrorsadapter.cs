/*
 * Wraps another IPolicyManager and forwards each policy, definition, publishing, association and
 * application-group call to it unchanged, so the inner manager does all the real work. Nearly
 * every member runs its forwarded call in a try block. On any exception it calls
 * _ThrowSOperationAbortedException, which traces the original exception with the calling member's
 * name and throws an SOperationAbortedException in its place. Callers therefore see one exception
 * type whose Context names the failing member. Dispose and the three directory, user and computer
 * association lookups near the end have no try block, so their exceptions pass through as thrown.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using Caltavex.Common.Domain;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Services;
using Caltavex.Utils.Tasks;
using Caltavex.Utils.Trace;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;

namespace Acme.Backend.Console.Policy
{
	/// <summary>
	/// The class keeps no state beyond the two references, so any caching or validation lives in
	/// the wrapped manager. Adding a member to IPolicyManager means adding a forwarder here that
	/// follows the same try/catch pattern.
	/// </summary>
	[Service("PolicyManager")]
	public class PolicyManagerErrorsAdapter : IPolicyManager
	{
		/// <summary>
		/// Receives the original exception and the member name whenever a forwarded call fails;
		/// every member reaches it only through _ThrowSOperationAbortedException.
		/// </summary>
		private Tracer _tracer;
		/// <summary>
		/// The manager that performs every operation. It is never null after construction, which is
		/// why no member checks it before dereferencing it.
		/// </summary>
		private IPolicyManager _policyManager;

		public PolicyManagerErrorsAdapter(Tracer tracer, IPolicyManager policyManager)
		{
			// Both checks run before either field is assigned. A null argument therefore fails
			// construction at once, instead of surfacing later as a NullReferenceException inside
			// a forwarded call or inside the error helper.
			if (tracer == null)
			{
				throw new System.ArgumentNullException("tracer");
			}

			if (policyManager == null)
			{
				throw new System.ArgumentNullException("policyManager");
			}

			_tracer = tracer;
			_policyManager = policyManager;
		}

		#region IDisposable Members

		/// <summary>
		/// Disposing the adapter disposes the wrapped manager, so other code that holds the same
		/// inner instance is left with a disposed object. This call has no try block, so an
		/// exception from the inner Dispose propagates unchanged and untraced.
		/// </summary>
		public void Dispose()
		{
			_policyManager.Dispose();
		}

		#endregion

		#region IPolicyManager Members

		public object CustomDefaultPolicyId
		{
			get
			{
				// The null start value is needed because the compiler cannot tell that the helper
				// in the catch block always throws. Result is therefore returned only when the
				// inner getter succeeded.
				object result = null;

				try
				{
					result = _policyManager.CustomDefaultPolicyId;
				}
				catch (Exception e)
				{
					// Inside a property getter, GetCurrentMethod returns the accessor method, so a
					// failure here carries the context get_CustomDefaultPolicyId rather than the
					// bare property name.
					_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
				}
				return result;
			}
		}
		public object BuiltinDefaultPolicyId
		{
			get
			{
				object result = null;

				try
				{
					result = _policyManager.BuiltinDefaultPolicyId;
				}
				catch (Exception e)
				{
					// Reports get_BuiltinDefaultPolicyId as context, following the same accessor
					// naming as the property above.
					_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
				}
				return result;
			}
		}

		public DlpPolicy[] GetPoliciesMetadata()
		{
			DlpPolicy[] result = null;

			try
			{
				result = _policyManager.GetPoliciesMetadata();
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public DlpPolicy[] GetPoliciesMetadata(string feature)
		{
			DlpPolicy[] result = null;

			try
			{
				// The feature is forwarded as given, including null; any filtering by it happens
				// in the wrapped manager.
				result = _policyManager.GetPoliciesMetadata(feature);
			}
			catch (Exception e)
			{
				// Both GetPoliciesMetadata overloads report the same context, because
				// GetCurrentMethod().Name carries no parameter list. The context alone does not
				// tell which overload failed.
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public DlpPolicy GetPolicyMetadata(string policyName)
		{
			DlpPolicy result = null;

			try
			{
				result = _policyManager.GetPolicyMetadata(policyName);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public DlpPolicy GetPolicyMetadata(object policyId)
		{
			DlpPolicy result = null;

			try
			{
				// policyId is typed as object, so the adapter imposes no id type; whatever the
				// inner manager accepts passes straight through.
				result = _policyManager.GetPolicyMetadata(policyId);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public DlpPolicy GetPolicyMetadata(object policyId, uint revision)
		{
			DlpPolicy result = null;

			try
			{
				// The revision is a uint, so negative revisions cannot be expressed; zero is
				// forwarded like any other value.
				result = _policyManager.GetPolicyMetadata(policyId, revision);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public string GetDefaultPolicyTemplateBody()
		{
			string result = null;

			try
			{
				result = _policyManager.GetDefaultPolicyTemplateBody();
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public string GetPolicyBody(DlpPolicy policy)
		{
			string result = null;

			try
			{
				// The policy is handed over as is. A null policy reaches the inner manager, and
				// anything it throws comes back as SOperationAbortedException with context
				// GetPolicyBody.
				result = _policyManager.GetPolicyBody(policy);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public DlpPolicy CreatePolicy(
			string name,
			string lastSavedBy,
			string description,
			string body,
			PolicyOptions options,
			IList associations,
			bool checkout,
			bool policyVisibility,
			bool useGlobalPolicyVisibility)
		{
			DlpPolicy result = null;

			try
			{
				// All nine arguments are forwarded by position in declaration order. If this
				// signature changes in IPolicyManager, this call must change with it: the three
				// bools and the four strings could be swapped without any compiler error.
				result = _policyManager.CreatePolicy(name, lastSavedBy, description, body, options, associations, checkout, policyVisibility, useGlobalPolicyVisibility);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public DlpPolicy CreatePolicy(DlpPolicy policy, bool checkout)
		{
			DlpPolicy result = null;

			try
			{
				result = _policyManager.CreatePolicy(policy, checkout);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public void DeletePolicy(DlpPolicy policy)
		{
			// Void members have no result to default, so the catch block only needs the helper. A
			// normal return means the inner call completed without throwing.
			try
			{
				_policyManager.DeletePolicy(policy);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
		}

		public DlpPolicy CheckoutPolicy(DlpPolicy policy, bool updateOnly)
		{
			DlpPolicy result = null;

			try
			{
				result = _policyManager.CheckoutPolicy(policy, updateOnly);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public bool IsCheckedOut(DlpPolicy policy)
		{
			// False is only the start value that definite assignment needs. A failure reaches the
			// caller as an exception, never as false, so an error cannot be mistaken for "not
			// checked out".
			bool result = false;

			try
			{
				result = _policyManager.IsCheckedOut(policy);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public bool IsPolicyNameUsed(string policyName)
		{
			bool result = false;

			try
			{
				result = _policyManager.IsPolicyNameUsed(policyName);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public DlpPolicy CommitPolicy(DlpPolicy policy, bool force, bool release)
		{
			DlpPolicy result = null;

			try
			{
				// The force and release flags are passed in this member's order, force first.
				result = _policyManager.CommitPolicy(policy, force, release);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public IList<DlpPolicy> CommitPolicies(IList<DlpPolicy> policies, bool release, bool force)
		{
			IList<DlpPolicy> result = null;

			try
			{
				// CommitPolicies takes release before force, the reverse of CommitPolicy. The
				// arguments are forwarded in this member's own order, and because both are bool
				// the compiler cannot catch a swap at a call site.
				result = _policyManager.CommitPolicies(policies, release, force);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public void ReleasePolicy(DlpPolicy policy)
		{
			try
			{
				_policyManager.ReleasePolicy(policy);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
		}

		public bool IsValidPolicyName(string name)
		{
			bool result = false;

			try
			{
				result = _policyManager.IsValidPolicyName(name);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public DlpPolicy GetReservedPolicy(ReservedPolicyIds.ReservedIds reservedId)
		{
			DlpPolicy result = null;

			try
			{
				// The reserved id is an enum value forwarded unchanged. C# allows values outside
				// the declared members, and this adapter leaves any such value for the inner
				// manager to handle.
				result = _policyManager.GetReservedPolicy(reservedId);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public DlpPolicy CommitReservedPolicy(DlpPolicy policy)
		{
			DlpPolicy result = null;

			try
			{
				result = _policyManager.CommitReservedPolicy(policy);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public DlpPolicy GetDefaultPolicy(string featureName)
		{
			// Calls this adapter's own two-argument overload rather than the inner one. The
			// template flag is therefore fixed to true, and any failure is translated exactly
			// once, by that overload, with context GetDefaultPolicy.
			return GetDefaultPolicy(true, featureName);
		}

		public DlpPolicy GetDefaultPolicy(bool useTemplate, string featureName)
		{
			DlpPolicy result = null;

			try
			{
				result = _policyManager.GetDefaultPolicy(useTemplate, featureName);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public bool IsDefaultPolicy(DlpPolicy policy)
		{
			bool result = false;

			try
			{
				result = _policyManager.IsDefaultPolicy(policy);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		#endregion

		#region IDefinitionManager Members

		public IList<DefItem> GetDefItems(object definitionId, IList<object> itemIds, uint? revision, bool validateNewestVersion, out PolicyDefinition definition)
		{
			// The empty list is a placeholder for definite assignment only. On success, the list
			// the inner manager returns replaces it; on failure nothing is returned.
			IList<DefItem> result = new List<DefItem>();

			try
			{
				result = _policyManager.GetDefItems(definitionId, itemIds, revision, validateNewestVersion, out definition);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
				// C# requires the out parameter definition to be assigned before the method can
				// complete normally. The helper throws first, so this assignment exists for the
				// compiler, and no caller ever receives a null definition from a failure.
				definition = null;
			}
			return result;
		}

		public IList<DefItem> GetDefItems(PolicyDefinition definition, IList<object> itemIds, uint? revision, bool validateNewestVersion)
		{
			IList<DefItem> result = new List<DefItem>();

			try
			{
				result = _policyManager.GetDefItems(definition, itemIds, revision, validateNewestVersion);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public int GetDefValuesCount(object definitionId, uint? revision)
		{
			// Zero is only the compile-time start value; a failed count surfaces as an exception,
			// never as 0.
			int result = 0;

			try
			{
				result = _policyManager.GetDefValuesCount(definitionId, revision);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public IList<DefItem> CommitItemTrees(IList<DefItem> trees, bool force, bool release)
		{
			IList<DefItem> result = null;

			try
			{
				// The whole list of trees goes to the inner manager in one call, and any failure
				// is reported once for the whole call under context CommitItemTrees.
				result = _policyManager.CommitItemTrees(trees, force, release);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public PolicyDefinition GetDefModifications(object defId, uint fromRevision, uint? toRevision)
		{
			PolicyDefinition result = null;

			try
			{
				// fromRevision is required, while toRevision may be null. Both are forwarded
				// unchanged, and no ordering check between them is made here.
				result = _policyManager.GetDefModifications(defId, fromRevision, toRevision);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public IList<DefItem> GetAllDefItemsFirstChunk(object definitionId, ulong chunkSize, bool? builtIn, out bool moreItems, out uint revision, out PolicyDefinition definition)
		{
			IList<DefItem> result = new List<DefItem>();

			try
			{
				result = _policyManager.GetAllDefItemsFirstChunk(definitionId, chunkSize, builtIn, out moreItems, out revision, out definition);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
				// The helper throws before this line is reached. The explicit rethrow lets the
				// compiler treat the catch block as ending in a throw, which is what allows
				// moreItems, revision and definition to stay unassigned on this path. Removing it
				// would mean assigning every out parameter here, as GetDefItems does.
				throw;
			}
			return result;
		}

		public IList<DefItem> GetAllDefItemsFirstChunk(PolicyDefinition definition, ulong chunkSize, bool? builtIn, out bool moreItems, out uint revision)
		{
			IList<DefItem> result = new List<DefItem>();

			try
			{
				result = _policyManager.GetAllDefItemsFirstChunk(definition, chunkSize, builtIn, out moreItems, out revision);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
				// Same compiler-visible rethrow as the overload above; here it covers moreItems
				// and revision.
				throw;
			}
			return result;
		}

		public IList<DefItem> GetAllDefItemsFirstChunk(object definitionId, ulong chunkSize, bool? builtIn, out bool moreItems, out uint revision, out PolicyDefinition definition, out IList<object> corruptedItems)
		{
			IList<DefItem> result = new List<DefItem>();

			try
			{
				result = _policyManager.GetAllDefItemsFirstChunk(definitionId, chunkSize, builtIn, out moreItems, out revision, out definition, out corruptedItems);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
				// The rethrow here covers four out parameters, including corruptedItems.
				throw;
			}
			return result;
		}

		public IList<DefItem> GetAllDefItemsFirstChunk(PolicyDefinition definition, ulong chunkSize, bool? builtIn, out bool moreItems, out uint revision, out IList<object> corruptedItems)
		{
			IList<DefItem> result = new List<DefItem>();

			try
			{
				result = _policyManager.GetAllDefItemsFirstChunk(definition, chunkSize, builtIn, out moreItems, out revision, out corruptedItems);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
				// All four GetAllDefItemsFirstChunk overloads share one context name, so the
				// traced exception, not the context, tells them apart.
				throw;
			}
			return result;
		}

		public IList<DefItem> GetAllDefItems(object definitionId, ulong chunkSize, uint chunkNumber, uint revision, bool mustBeNewest, bool? builtIn, out bool moreItems, out PolicyDefinition definition, out IList<object> corruptedItems)
		{
			IList<DefItem> result = new List<DefItem>();

			try
			{
				// chunkSize, chunkNumber, revision and mustBeNewest are forwarded exactly as
				// received; the adapter does no chunk arithmetic of its own.
				result = _policyManager.GetAllDefItems(definitionId, chunkSize, chunkNumber, revision, mustBeNewest, builtIn, out moreItems, out definition, out corruptedItems);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
				// The rethrow lets moreItems, definition and corruptedItems stay unassigned when
				// the call fails.
				throw;
			}
			return result;
		}

		public IList<DefItem> GetAllDefItems(PolicyDefinition definition, ulong chunkSize, uint chunkNumber, uint revision, bool mustBeNewest, bool? builtIn, out bool moreItems, out IList<object> corruptedItems)
		{
			IList<DefItem> result = new List<DefItem>();

			try
			{
				result = _policyManager.GetAllDefItems(definition, chunkSize, chunkNumber, revision, mustBeNewest, builtIn, out moreItems, out corruptedItems);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
				// Same pattern without the definition out parameter; only moreItems and
				// corruptedItems rely on the rethrow.
				throw;
			}
			return result;
		}

		public IList<DefItem> GetAllDefItems(object definitionId, ulong chunkSize, uint chunkNumber, uint revision, bool mustBeNewest, bool? builtIn, out bool moreItems, out PolicyDefinition definition)
		{
			IList<DefItem> result = new List<DefItem>();

			try
			{
				result = _policyManager.GetAllDefItems(definitionId, chunkSize, chunkNumber, revision, mustBeNewest, builtIn, out moreItems, out definition);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
				// Needed for moreItems and definition, as in the overloads above.
				throw;
			}
			return result;
		}

		public IList<DefItem> GetAllDefItems(PolicyDefinition definition, ulong chunkSize, uint chunkNumber, uint revision, bool mustBeNewest, bool? builtIn, out bool moreItems)
		{
			IList<DefItem> result = new List<DefItem>();

			try
			{
				result = _policyManager.GetAllDefItems(definition, chunkSize, chunkNumber, revision, mustBeNewest, builtIn, out moreItems);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
				// With a single out parameter the pattern is unchanged: the rethrow alone keeps
				// moreItems from needing a value here.
				throw;
			}
			return result;
		}

		public IList<object> CheckValueExistsInDef(object definitionId, string value, CompareModes compareMod, out uint revision)
		{
			IList<object> result = new List<object>();

			try
			{
				result = _policyManager.CheckValueExistsInDef(definitionId, value, compareMod, out revision);
			}
			catch (Exception e)
			{
				// Revision is set to 0 before the helper is called, whereas GetDefItems assigns
				// its out value after the call. Either order satisfies the compiler, and because
				// the helper always throws, no caller sees this 0.
				revision = 0;
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public bool IsItemNameUsed(object definitionId, string name)
		{
			bool result = false;

			try
			{
				result = _policyManager.IsItemNameUsed(definitionId, name);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public IList<object> CheckValueExistsInDef(object definitionId, uint revision, string value, CompareModes compareMod)
		{
			IList<object> result = new List<object>();

			try
			{
				// This overload takes the revision as input instead of returning it, so its catch
				// block needs no out assignment.
				result = _policyManager.CheckValueExistsInDef(definitionId, revision, value, compareMod);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public IList<PolicyDefinition> GetDefsMetadata(params object[] defIds)
		{
			IList<PolicyDefinition> result = new List<PolicyDefinition>();

			try
			{
				// With params object[], a call that passes no ids arrives as an empty array, and
				// an explicit null array arrives as null. Both are forwarded as they are.
				result = _policyManager.GetDefsMetadata(defIds);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public PolicyDefinition GetDefMetadata(object defId, uint? revision)
		{
			PolicyDefinition result = null;

			try
			{
				result = _policyManager.GetDefMetadata(defId, revision);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public IList<PolicyDefinition> GetDefsMetadata(params string[] defNames)
		{
			IList<PolicyDefinition> result = new List<PolicyDefinition>();

			try
			{
				// When a caller passes only strings, overload resolution picks this string[]
				// overload over the object[] one, because string[] is the more specific match.
				result = _policyManager.GetDefsMetadata(defNames);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public PolicyDefinition GetDefMetadata(string defName, uint? revision)
		{
			PolicyDefinition result = null;

			try
			{
				result = _policyManager.GetDefMetadata(defName, revision);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public PolicyDefinition CreateDef(PolicyDefinition def, bool checkOut)
		{
			PolicyDefinition result = null;

			try
			{
				// The returned definition comes from the inner manager. Callers should use it
				// rather than assume the def they passed in was updated.
				result = _policyManager.CreateDef(def, checkOut);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public bool IsDefNameUsed(string defName)
		{
			bool result = false;

			try
			{
				result = _policyManager.IsDefNameUsed(defName);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public bool IsValidDefName(string defName)
		{
			bool result = false;

			try
			{
				result = _policyManager.IsValidDefName(defName);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public void DeleteDef(PolicyDefinition def)
		{
			try
			{
				_policyManager.DeleteDef(def);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
		}

		public PolicyDefinition CheckoutDef(PolicyDefinition def)
		{
			PolicyDefinition result = null;

			try
			{
				result = _policyManager.CheckoutDef(def);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public bool IsCheckedOut(PolicyDefinition def)
		{
			bool result = false;

			try
			{
				// Same name as IsCheckedOut(DlpPolicy) above; both report the context
				// IsCheckedOut, so the traced exception shows which one failed.
				result = _policyManager.IsCheckedOut(def);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public void ReleaseDef(PolicyDefinition def)
		{
			try
			{
				_policyManager.ReleaseDef(def);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
		}

		public PolicyDefinition CommitDef(PolicyDefinition def, bool force, bool release)
		{
			PolicyDefinition result = null;

			try
			{
				// The force and release flags follow the same order as CommitPolicy, force first.
				result = _policyManager.CommitDef(def, force, release);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public DefItem CommitItemTree(DefItem tree, bool force, bool release)
		{
			DefItem result = null;

			try
			{
				result = _policyManager.CommitItemTree(tree, force, release);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public DlpPolicy CommitPolicyWithDefinitions(DlpPolicy policy, IList<DefItem> trees, bool force, bool release)
		{
			DlpPolicy result = null;

			try
			{
				// The policy and its definition trees go to the inner manager together in one
				// call; the adapter does not split or reorder the commit.
				result = _policyManager.CommitPolicyWithDefinitions(policy, trees, force, release);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public IList<PolicyDefinition> GetDefsByFeature(string securityFeature)
		{
			IList<PolicyDefinition> result = new List<PolicyDefinition>();

			try
			{
				result = _policyManager.GetDefsByFeature(securityFeature);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public void ExportDefItem(object itemId, object definitionId, string zipPath)
		{
			try
			{
				// zipPath is passed through without checking that it exists or can be written.
				// File errors raised by the inner manager come back as SOperationAbortedException
				// with context ExportDefItem.
				_policyManager.ExportDefItem(itemId, definitionId, zipPath);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
		}

		public void ExportDefinition(object definitionId, string zipPath)
		{
			try
			{
				_policyManager.ExportDefinition(definitionId, zipPath);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
		}

		public void ExportPolicy(object policyId, string zipPath)
		{
			try
			{
				_policyManager.ExportPolicy(policyId, zipPath);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
		}

		public void ImportDefItem(string zipPath, ImportSettingsMap importSettingsMap)
		{
			try
			{
				// The import settings map is forwarded unchanged, so how collisions or overwrites
				// are handled is decided by the inner manager.
				_policyManager.ImportDefItem(zipPath, importSettingsMap);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
		}

		public void ImportDefinition(string zipPath, ImportSettingsMap importSettingsMap)
		{
			try
			{
				_policyManager.ImportDefinition(zipPath, importSettingsMap);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
		}

		public void ImportPolicy(string filePath, ImportSettingsMap importSettingsMap)
		{
			try
			{
				// ImportPolicy names its path parameter filePath rather than zipPath, but it is
				// forwarded the same way.
				_policyManager.ImportPolicy(filePath, importSettingsMap);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
		}

		public CollisionsCheckList CheckCollisions(CollisionsCheckList check)
		{
			CollisionsCheckList result = null;

			try
			{
				// The check list goes in and a list comes back; whether it is the same instance is
				// up to the inner manager.
				result = _policyManager.CheckCollisions(check);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public IPolicyPublisher PolicyPublisher
		{
			get
			{
				IPolicyPublisher result = null;

				try
				{
					result = _policyManager.PolicyPublisher;
				}
				catch (Exception e)
				{
					_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
				}
				return result;
			}
			set
			{
				try
				{
					// The value is passed on unchanged, including null.
					_policyManager.PolicyPublisher = value;
				}
				catch (Exception e)
				{
					// A failed read reports get_PolicyPublisher and a failed write reports
					// set_PolicyPublisher, so the context separates the two accessors.
					_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
				}
			}
		}

		public IConfiguration GetPublishConfig(object policyId)
		{
			IConfiguration result = null;

			try
			{
				result = _policyManager.GetPublishConfig(policyId);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public void PublishPolicy(object policyId, IConfiguration publishConfig, out string policyName)
		{
			// Collecting into a local lets the single assignment after the try block cover every
			// path that can return, so the catch block needs no out assignment. string.Empty is
			// only the start value, and a successful inner call overwrites it.
			string policyNameout = string.Empty;

			try
			{
				_policyManager.PublishPolicy(policyId, publishConfig, out policyNameout);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			policyName = policyNameout;
		}

		public IProgressSampler PublishAllPolicies(IConfiguration publishConfig)
		{
			IProgressSampler result = null;

			try
			{
				// Only exceptions thrown during this call are translated. Anything reported later
				// through the returned sampler does not pass through this adapter.
				result = _policyManager.PublishAllPolicies(publishConfig);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public IProgressSampler PublishPolicies(IList policies, IConfiguration publishConfig)
		{
			IProgressSampler result = null;

			try
			{
				// The policies list is a non-generic IList, so the types of its elements are not
				// checked here.
				result = _policyManager.PublishPolicies(policies, publishConfig);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public void UnpublishPolicy(object policyId, uint revision)
		{
			try
			{
				_policyManager.UnpublishPolicy(policyId, revision);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
		}

		public bool StartDeviceListImportFromFile(string deviceListFile, bool distinct)
		{
			bool result = false;

			try
			{
				// Only exceptions thrown before the inner call returns are translated. Any work
				// that goes on after the returned bool is outside this try block.
				result = _policyManager.StartDeviceListImportFromFile(deviceListFile, distinct);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public IEnumerable GetDeviceListComputers()
		{
			IEnumerable result = null;

			try
			{
				// The enumerable is returned as received. If it is evaluated lazily, errors raised
				// while a caller enumerates it happen outside this try block and are not
				// translated.
				result = _policyManager.GetDeviceListComputers();
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public IEnumerable GetMediaListFromFile(string fileName)
		{
			IEnumerable result = null;

			try
			{
				result = _policyManager.GetMediaListFromFile(fileName);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public bool ValidateLogRepositoryAccess(string logRepositoyPath, string domain, string name, string password)
		{
			bool result = false;

			try
			{
				// The credentials go only to the inner call; the helper traces the exception and
				// member name, not these arguments.
				result = _policyManager.ValidateLogRepositoryAccess(logRepositoyPath, domain, name, password);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		[Throws(Errors.InternalError, "If there was some problem with the data source")]
		public DataTable GetAllAssociations()
		{
			DataTable associations = null;

			try
			{
				// The Throws attribute lists InternalError, but the exception that actually leaves
				// this member is the one built by _ThrowSOperationAbortedException from whatever
				// was caught.
				associations = _policyManager.GetAllAssociations();
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return associations;
		}

		[Throws(Errors.InternalError, "If there was some problem with the data source")]
		public IList GetPolicyAssociations(object policyId)
		{
			IList associations = null;

			try
			{
				associations = _policyManager.GetPolicyAssociations(policyId);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return associations;
		}

		[Throws(Errors.InsufficientPrivileges, "Insufficient privileges")]
		[Throws(Errors.InternalError, "If there was some problem with the data source")]
		public object[] GetEntityAssociations(uint entityId, uint entityType)
		{
			object[] associations = null;

			try
			{
				// The unsigned entity id and type are forwarded as given; no range check is made
				// here.
				associations = _policyManager.GetEntityAssociations(entityId, entityType);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return associations;
		}

		[Throws(Errors.InsufficientPrivileges, "Insufficient privileges")]
		[Throws(Errors.InternalError, "If there was some problem with the data source")]
		public bool IsEntityAssociatedToPolicy(uint entityId, uint entityType, object policyId)
		{
			bool isAssociated = false;

			try
			{
				isAssociated = _policyManager.IsEntityAssociatedToPolicy(entityId, entityType, policyId);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return isAssociated;
		}

		[Throws(Errors.InternalError, "If there was some problem with the data source")]
		[Throws(Errors.InsufficientPrivileges, "Insufficient privileges")]
		public IDictionary FindEntityAssociations(uint entityId, uint entityType, uint[] groupsIds, uint[] pathIds, uint[] pathTypes, string feature)
		{
			IDictionary results = null;

			try
			{
				// The three id arrays and the feature go to the inner manager unchanged. No check
				// is made here that pathIds and pathTypes have matching lengths.
				results = _policyManager.FindEntityAssociations(entityId, entityType, groupsIds, pathIds, pathTypes, feature);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return results;
		}

		[Throws(Errors.InvalidPermissions, "If the user does not have permissions to some of the specified objects.")]
		public DirectoryObject[] GetDirectoryObjects(DirectoryObject.ObjectType[] objTypes, uint[] objIds, string[] objNames)
		{
			// Unlike the members above, this has no try block. Whatever the inner manager throws,
			// including the permission error named in the Throws attribute, reaches the caller in
			// its original type and is not traced by this adapter.
			return _policyManager.GetDirectoryObjects(objTypes, objIds, objNames);
		}

		[Throws(Errors.InvalidPermissions, "If the user does not have permissions to ask about the specified user.")]
		public IDictionary ProvideUserAssociations(string userName, string feature)
		{
			// Same direct forwarding as GetDirectoryObjects: exceptions keep their original type
			// and are not traced.
			return _policyManager.ProvideUserAssociations(userName, feature);
		}

		[Throws(Errors.InvalidPermissions, "If the user does not have permissions to ask about the specified computer.")]
		public IDictionary ProvideComputerAssociations(string computerName, string feature)
		{
			// Also forwarded directly, so a failure here is not converted to
			// SOperationAbortedException.
			return _policyManager.ProvideComputerAssociations(computerName, feature);
		}

		#endregion

		#region IApplicationInfoManager

		/// <summary>
		/// Get the info of the requested application by its signature.
		/// </summary>
		/// <param name="appSignature">A unique application id, can be an int number or a string.</param>
		public System.Data.DataRow GetApplicationInfoBySignature(object appSignature)
		{
			System.Data.DataRow result = null;

			try
			{
				// appSignature stays an object here. Per the summary it may be a number or a
				// string, and the adapter passes either unchanged.
				result = _policyManager.GetApplicationInfoBySignature(appSignature);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		/// <summary>
		/// Request multiple applications by their APP_GROUP_ID
		/// </summary>
		/// <param name="groupDefId">The id of the application group</param>
		/// <returns>A table containing the applications with all their data</returns>
		public System.Data.DataTable GetApplicationsInfoByGroup(object groupDefId)
		{
			System.Data.DataTable result = null;

			try
			{
				result = _policyManager.GetApplicationsInfoByGroup(groupDefId);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		/// <summary>
		/// Request multiple executables by their EXE_GROUP_ID
		/// </summary>
		/// <param name="groupDefId">The id of the executable group</param>
		/// <returns>A table containing the executables with all their data</returns>
		public System.Data.DataTable GetExecutablesInfoByGroup(object groupDefId)
		{
			System.Data.DataTable result = null;

			try
			{
				result = _policyManager.GetExecutablesInfoByGroup(groupDefId);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		/// <summary>
		/// Update an application group
		/// </summary>
		/// <param name="group">The group object, its values should be updated according to the parameters (maybe apart from its revision)</param>
		/// <param name="appIdsToAdd">The ids of the applications that were added to the group</param>
		/// <param name="appIdsToRemove">The ids of the applications that were removed from the group</param>
		/// <param name="exeIdsToAdd">The ids of the executables that were added to the group</param>
		/// <param name="exeIdsToRemove">The ids of the executables that were removed from the group</param>
		/// <returns>The updated group object</returns>
		public ApplicationGroup CommitApplicationGroupChanges(ApplicationGroup group, System.Collections.Generic.IList<object> appIdsToAdd, System.Collections.Generic.IList<object> appIdsToRemove, System.Collections.Generic.IList<object> exeIdsToAdd, System.Collections.Generic.IList<object> exeIdsToRemove)
		{
			ApplicationGroup result = null;

			try
			{
				// The four id lists are forwarded unchanged. The group returned is the inner
				// manager's, and per the summary its revision may differ from the one passed in.
				result = _policyManager.CommitApplicationGroupChanges(group, appIdsToAdd, appIdsToRemove, exeIdsToAdd, exeIdsToRemove);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		/// <summary>
		/// Create new application group
		/// </summary>
		/// <param name="appIdsInGroup">The list of application ids to add</param>
		/// <param name="exeIdsInGroup">The list of executable ids to add</param>
		/// <param name="groupName">the name for the new group</param>
		/// <param name="groupDescription">the description for the new group</param>
		/// <returns>the new created group</returns>
		public ApplicationGroup CreateNewApplicationGroup(System.Collections.Generic.IList<object> appIdsInGroup, System.Collections.Generic.IList<object> exeIdsInGroup, string groupName, string groupDescription)
		{
			ApplicationGroup result = null;

			try
			{
				// The id lists and the name are forwarded unchanged; the adapter does not check
				// whether the group name is already taken.
				result = _policyManager.CreateNewApplicationGroup(appIdsInGroup, exeIdsInGroup, groupName, groupDescription);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		/// <summary>
		/// Delete an application group.
		/// </summary>
		/// <param name="groupId">The id of the application group</param>
		public void DeleteApplicationGroup(object groupId)
		{
			try
			{
				// Deleting a group that does not exist is left to the inner manager; any exception
				// it raises comes back with context DeleteApplicationGroup.
				_policyManager.DeleteApplicationGroup(groupId);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
		}

		/// <summary>
		/// Get application info for all applications with a specific vendor
		/// </summary>
		/// <param name="vendor">The vendor</param>
		/// <returns>A table containing all the applications with the specified vendor</returns>
		public System.Data.DataTable GetApplicationsInfoByVendor(string vendor)
		{
			System.Data.DataTable result = null;

			try
			{
				result = _policyManager.GetApplicationsInfoByVendor(vendor);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		/// <summary>
		/// Get all applications info chunk by chunk
		/// </summary>
		/// <param name="chunkNumber">The number of the wanted chunk (1 based)</param>
		/// <param name="chunkSize">The size of the wanted chunk in bytes</param>
		/// <param name="moreItems">if there are more items returns out true, else - false</param>
		public System.Data.DataTable GetAllApplicationsInfo(uint chunkNumber, ulong chunkSize, out bool moreItems)
		{
			System.Data.DataTable result = null;
			// moreItems is set to false before the try block, which satisfies the out-parameter
			// rule on every path and makes a rethrow in the catch block unnecessary. Per the
			// summary chunks are 1-based: a caller reading from the start passes chunkNumber 1,
			// then 2, and so on while moreItems comes back true.
			moreItems = false;

			try
			{
				result = _policyManager.GetAllApplicationsInfo(chunkNumber, chunkSize, out moreItems);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		/// <summary>
		/// Change the group id of the applications and executables to the target group id
		/// </summary>
		/// <param name="exeIds">The id list of the executables applications to move</param>
		/// <param name="appIds">The id list of the applications to move</param>
		/// <param name="targetGroup">The id of the target group</param>
		public void MoveApplicationsToGroup(System.Collections.Generic.IList<object> exeIds, System.Collections.Generic.IList<object> appIds, object targetGroup)
		{
			try
			{
				// exeIds comes before appIds in this signature, and they are forwarded in that
				// same order.
				_policyManager.MoveApplicationsToGroup(exeIds, appIds, targetGroup);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
		}

		/// <summary>
		/// Adding a batch of application to Application tables
		/// </summary>
		/// <param name="applicationData">The application data table</param>
		public void AddBulkApplicationInfo(System.Data.DataTable applicationData)
		{
			try
			{
				// The whole table is sent in one inner call; the adapter does not split it into
				// smaller batches.
				_policyManager.AddBulkApplicationInfo(applicationData);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
		}

		/// <summary>
		/// Get the number of applications in each group
		/// </summary>
		/// <returns>a dictionary with the number of application in each group {groupId | int}</returns>
		public System.Collections.IDictionary GetApplicationsCountByGroupId()
		{
			System.Collections.IDictionary result = null;

			try
			{
				// Per the summary, keys are group ids and values are the number of applications in
				// each group.
				result = _policyManager.GetApplicationsCountByGroupId();
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		#endregion

		#region IPolicyManager Members

		public string PolicyTemplateFileExtension
		{
			get
			{
				// The start value is string.Empty rather than null, but as elsewhere it is
				// returned only if the inner getter succeeds; a failure reports
				// get_PolicyTemplateFileExtension.
				string result = string.Empty;

				try
				{
					result = _policyManager.PolicyTemplateFileExtension;
				}
				catch (Exception e)
				{
					_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
				}
				return result;
			}
		}

		public bool IsValidPolicyTemplateName(string name)
		{
			bool result = false;

			try
			{
				result = _policyManager.IsValidPolicyTemplateName(name);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public DlpPolicy[] GetPolicyTemplatesMetadata()
		{
			DlpPolicy[] result = null;

			try
			{
				result = _policyManager.GetPolicyTemplatesMetadata();
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public DlpPolicy[] GetPolicyTemplatesMetadata(string templateName)
		{
			DlpPolicy[] result = null;

			try
			{
				// Both GetPolicyTemplatesMetadata overloads report the same context name on
				// failure.
				result = _policyManager.GetPolicyTemplatesMetadata(templateName);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		public DlpPolicy CreatePolicyTemplate(string name, string author, string description, string body, bool checkout)
		{
			DlpPolicy result = null;

			try
			{
				// The five arguments are forwarded in declaration order. Name, author, description
				// and body are all strings, so a reordered call here would still compile.
				result = _policyManager.CreatePolicyTemplate(name, author, description, body, checkout);
			}
			catch (Exception e)
			{
				_ThrowSOperationAbortedException(System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
			return result;
		}

		#endregion

		/// <summary>
		/// This is the central failure path for every wrapped member. It builds an
		/// SOperationAbortedException from the caught exception and Errors.UnknownError, stores the
		/// calling member's name as its Context, traces the original exception under that context,
		/// and then throws the new exception. It never returns normally, and every caller relies on
		/// that when it returns its placeholder result after the catch block.
		/// </summary>
		private void _ThrowSOperationAbortedException(String context, Exception e)
		{
			SOperationAbortedException operationAbortedException = SOperationAbortedException.FromException(e, Errors.UnknownError);

			// Context is set before tracing, so the trace entry and the thrown exception carry the
			// same member name, for example get_CustomDefaultPolicyId for the property near the
			// top.
			operationAbortedException.Context = context;
			_tracer.Error(e, operationAbortedException.Context);

			// The new exception's stack trace starts in this helper. The original exception passed
			// to the tracer still holds the inner manager's frames.
			throw operationAbortedException;
		}
	}
}
