using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Common.Device;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Config;
using Caltavex.Utils.Tasks;
using Caltavex.Utils.Trace;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Data;

namespace Caltavex.Backend.Console.Policy
{
/// <summary>
/// The policy manager of the client is responsible for communicating 
/// with the policy manager of the server to (1) perfom all the policy management actions
/// and (2) to fetch policy metadata for filling in the policy info/states on the GUI.
/// </summary>
public class PolicyManagerClient : IPolicyManager, IDefinitionManager, IApplicationInfoManager, IDisposable
{
    /// <summary>
    /// Threshold in bytes for flagging a device-list file as big: a file of 10001 bytes or more
    /// makes StartDeviceListImportFromFile return true, and one of exactly 10000 bytes returns
    /// false.
    /// </summary>
    private const long _BIG_FILE_LENGTH = 10000; // 10 Kbytes

    private readonly Tracer _tracer;

    /// <summary>
    /// A proxy policy manager of the server.
    /// </summary>
    private readonly IPolicyManager _policyManagerServer;

    private Reader _dvomReader = null;

    /// <summary>A ctor</summary>
    /// <param name="tracer">A tracer to use for all the tracing</param>
    /// <param name="policyManagerServer">A policy manager of the server</param>
    /// <exception cref="System.ArgumentNullException">
    /// Thrown if some of the params are null.
    /// </exception>
    public PolicyManagerClient(Tracer tracer, IPolicyManager policyManagerServer)
    {
        // Both dependencies are checked up front, so every forwarding method below can use them
        // without checking for null.
        if (tracer == null)
            throw new System.ArgumentNullException("tracer");
        if (policyManagerServer == null)
            throw new System.ArgumentNullException("policyManagerServer");

        _tracer = tracer;
        _policyManagerServer = policyManagerServer;
    }

    #region IDisposible interface implementation

    /// <summary>Disposes the objects</summary>
    public void Dispose()
        {((IDisposable)_policyManagerServer).Dispose();}

    #endregion

    #region IPolicyManager interface implementation


    #region Policy operations not related to policy states

        /// <summary>
        /// The built-in default id comes from the server, while CustomDefaultPolicyId below always
        /// returns null on the client.
        /// </summary>
        public object BuiltinDefaultPolicyId
            {get{return _policyManagerServer.BuiltinDefaultPolicyId;}}

        /// <summary>The custom default policy's id</summary>
        public object CustomDefaultPolicyId
                {get{return null;}}

        /// <summary>
        /// Gets an array of the existing policies metadata
        /// </summary>
        /// <returns>The policies metadata</returns>
        /// <exception>
        /// Thrown if there are some communication problems 
        /// etc (a wrapping up exception).
        /// </exception>
        public DlpPolicy[] GetPoliciesMetadata()
            {return _policyManagerServer.GetPoliciesMetadata();}

        /// <summary>
        /// Gets an array of the existing policies metadata for a specified feature.
        /// </summary>
        /// <returns>The policies metadata</returns>
        /// <exception>
        /// Thrown if there are some communication problems 
        /// etc (a wrapping up exception).
        /// </exception>
        public DlpPolicy[] GetPoliciesMetadata(string feature)
            {return _policyManagerServer.GetPoliciesMetadata(feature);}

        /// <summary>
        /// Gets a latest revision of the metadata for a policy 
        /// specified by its name.
        /// </summary>
        /// <param name="policyName">The policy name</param>
        /// <returns>The policies metadata for a policy whose name we specified</returns>
        /// <exception>
        /// Thrown if there are some communication problems 
        /// etc (a wrapping up exception).
        /// </exception>
        public DlpPolicy GetPolicyMetadata(string policyName)
            {return _policyManagerServer.GetPolicyMetadata(policyName);}

        /// <summary>
        /// Gets a latest revision of the metadata for a policy 
        /// specified by its id.
        /// </summary>
        /// <param name="policyId">The policy id</param>
        /// <returns>The policies metadata for a policy whose id we specified</returns>
        /// <exception>
        /// Thrown if there are some communication problems 
        /// etc (a wrapping up exception).
        /// </exception>
        public DlpPolicy GetPolicyMetadata(object policyId)
            {return _policyManagerServer.GetPolicyMetadata(policyId);}

        /// <summary>
        /// Gets the metadata for a specified revison of a policy 
        /// specified by its id.
        /// </summary>
        /// <param name="policyId">The policy id</param>
        /// <param name="revision">The policy revision</param>
        /// <returns>The policies metadata for a policy whose id we specified</returns>
        /// <exception>
        /// Thrown if there are some communication problems 
        /// etc (a wrapping up exception).
        /// </exception>
        /// <exception cref="PMDefValueInvalidRevisionException">
        /// Thrown if a revision is invalid</exception>
        public DlpPolicy GetPolicyMetadata(object policyId, uint revision)
            {return _policyManagerServer.GetPolicyMetadata(policyId, revision);}

        /// <summary>
        /// Gets the default policy list based on default template, or XML outside the console library.
        /// </summary>
        /// <param name="useTemplate">Indicates to use the default policy template</param>
        /// <param name="featureName">The feature to use for default definitions</param>
        /// <returns>The default policy list</returns>
        /// <exception cref="PMGetPolicyFailureException">Thrown if any other reason.</exception>
        public DlpPolicy GetDefaultPolicy(bool useTemplate, string featureName)
            {return _policyManagerServer.GetDefaultPolicy(useTemplate, featureName);}

        /// <summary>
        /// Gets the default policy regardless
        /// if there is a custom, built-in default 
        /// policy or a deafault policy template
        /// </summary>
        /// <param name="featureName">The feature to use for default definitions</param>
        /// <returns>The default policy</returns>
        /// <exception cref="PMGetPolicyFailureException">Thrown if any other reason.</exception>
        public DlpPolicy GetDefaultPolicy(string featureName)
            {return GetDefaultPolicy(true, featureName);}

        /// <summary>
        /// Determines if a policy is a default policy
        /// </summary>
        /// <param name="policy">The policy to check</param>
        /// <returns>True - default, false - not</returns>
        public bool IsDefaultPolicy(DlpPolicy policy)
            {return _policyManagerServer.IsDefaultPolicy(policy);}

        /// <summary>
        /// Gets a reserved policy.
        /// If such policy doesn't exist, then it's created first.
        /// </summary>
        /// <param name="reservedId">The reserved policy id</param>
        /// <returns>A policy</returns>
        /// <exception>
        /// Thrown if there are some communication problems 
        /// etc (a wrapping up exception).
        /// </exception>
        public DlpPolicy GetReservedPolicy(Caltavex.Common.Policy.ReservedPolicyIds.ReservedIds reservedId)
            {return _policyManagerServer.GetReservedPolicy(reservedId);}

        /// <summary>
        /// Commits a reserved policy.
        /// </summary>
        /// <param name="policy">A policy to commit</param>
        /// <returns>
        /// The policy which we commited,
        /// (including a new revision if the body of the policy has changed)
        /// </returns>
        /// <exception>
        /// Thrown if there are some communication problems 
        /// etc (a wrapping up exception).
        /// </exception>
        public DlpPolicy CommitReservedPolicy(DlpPolicy policy)
            {return _policyManagerServer.CommitReservedPolicy(policy);}

        /// <summary>
        /// Gets the xml document of a policy.
        /// </summary>
        /// <param name="policy">A policy (which we want to get the xml document)</param>
        /// <returns>The xml document of the policy</returns>
        /// <exception> thrown if something has gone wrong... </exception>
        public string GetPolicyBody(DlpPolicy policy)
            {return _policyManagerServer.GetPolicyBody(policy);}

        /// <summary>
        /// Creates a new policy during runtime, also checking it out if requested
        /// </summary>
        /// <param name="name">A name of the new policy</param>
        /// <param name="lastSavedBy">The one who last saved the policy</param>
        /// <param name="description">A description for the new policy</param>
        /// <param name="body">A body of the new policy</param>
        /// <param name="options">Policy options</param>
        /// <param name="associations">A list of associations to use</param>
        /// <param name="checkout">
        /// A value which tells us if to check-out this policy after creating it.
        /// </param>
        /// <param name="policyVisibility">visibility of the computer-specific policy to other accounts</param>
        /// <param name="useGlobalPolicyVisibility">inherit visibility from global policy</param>
        /// <returns>The created policy (checked out) if checkout==true, null otherwise</returns>
        public DlpPolicy CreatePolicy(string name, string lastSavedBy, string description,
                                       string body, PolicyOptions options, IList associations, bool checkout, bool policyVisibility, bool useGlobalPolicyVisibility)
            {
            return _policyManagerServer.CreatePolicy(name, lastSavedBy, description, 
                                                body, options, associations, checkout, policyVisibility, useGlobalPolicyVisibility);
            }

        /// <summary>
        /// Creates a new policy during runtime, also checking it out if requested
        /// </summary>
        /// <param name="policy">The new policy</param>
        /// <param name="checkout">
        /// A value which tells us if to check-out this policy after creating it.
        /// </param>
        /// <returns>The created policy (checked out) if checkout==true, null otherwise</returns>
        public DlpPolicy CreatePolicy(DlpPolicy policy, bool checkout)
            {return _policyManagerServer.CreatePolicy(policy, checkout);}

        /// <summary>
        /// Deletes completely a policy from the server - 
        /// all its revisions and associations.
        /// </summary>
        /// <param name="policy">A policy to delete</param>
        /// <exception>
        /// Thrown if there are some communication problems 
        /// etc (a wrapping up exception).
        /// </exception>
        public void DeletePolicy(DlpPolicy policy)
            {_policyManagerServer.DeletePolicy(policy);}

        /// <summary>
        /// Checks out a policy.
        /// </summary>
        /// <param name="policy">A policy to be checked out. (The latest revision will be checked out)</param>
        /// <param name="updateOnly">Update existing policy occurence (copy not made).</param>
        /// <returns>A policy which is checked out</returns>
        public DlpPolicy CheckoutPolicy(DlpPolicy policy, bool updateOnly)
            {return _policyManagerServer.CheckoutPolicy(policy, updateOnly);}

        /// <summary>
        /// Determines if the policy is checked out by any client.
        /// </summary>
        /// <param name="policy">The policy to check</param>
        /// <returns>The check result - if checked out or not</returns>
        /// <exception>
        /// Thrown if there are some communication problems 
        /// etc (a wrapping up exception).
        /// </exception>
        public bool IsCheckedOut(DlpPolicy policy)
            {return _policyManagerServer.IsCheckedOut(policy);}

        /// <summary>
        /// Determines if a name for a new policy is already in the DB for other policy by this name.
        /// </summary>
        /// <param name="policyName">The name of the new policy</param>
        /// <returns>True - taken, false - not taken</returns>
        public bool IsPolicyNameUsed(string policyName)
            {return _policyManagerServer.IsPolicyNameUsed(policyName);}

        /// <summary>
        /// Commits a policy.
        /// </summary>
        /// <param name="policy">A policy to commit</param>
        /// <param name="force">Indicates to commit also if the policy is not checked out</param>
        /// <param name="release">Indicates to release the check out of the policy upon commit success</param>
        /// <returns>
        /// The policy which we commited,
        /// (including a new revision if the body of the policy has changed)
        /// </returns>
        /// <exception>
        /// Thrown if there are some communication problems 
        /// etc (a wrapping up exception).
        /// </exception>
        public DlpPolicy CommitPolicy(DlpPolicy policy, bool force, bool release)
            {return _policyManagerServer.CommitPolicy(policy, force, release);}

        /// <summary>
        /// Commits multiple policies in one batch with transaction 
        /// (if one fails then whole batch fails).
        /// </summary>
        /// <param name="policies">List of policies to commit</param>
        /// <param name="release">Indicates to release the check out of the policy upon commit success</param>
        /// <param name="force">Indicates to commit also if the policy is not checked out</param>
        public IList<DlpPolicy> CommitPolicies(IList<DlpPolicy> policies, bool release, bool force)
            {
             return _policyManagerServer.CommitPolicies(policies, release, force);
            }

        /// <summary>
        /// Checks in a policy.
        /// </summary>
        /// <param name="policy">A policy to be checked in</param>
        /// <exception>
        /// Thrown if there are some communication problems 
        /// etc (a wrapping up exception).
        /// </exception>
        public void ReleasePolicy(DlpPolicy policy)
            {_policyManagerServer.ReleasePolicy(policy);}

        /// <summary>
        /// Determines if the new policy name is legal.
        /// </summary>
        /// <param name="name">A name to check</param>
        /// <returns>The check result</returns>
        /// <exception> Thrown if the check proccess failed for some reason</exception>
        public bool IsValidPolicyName(string name)
            {return _policyManagerServer.IsValidPolicyName(name);}

        #endregion


    #region Definition operations not related to policy states

        public IList<DefItem> GetDefItems(object definitionId, IList<object> itemIds,
                                          uint? revision, bool validateNewestVersion, out PolicyDefinition definition)
            {
            // A null id gives an empty list and a null definition without calling the server, so
            // callers must handle a null definition even when no exception is thrown.
            if (definitionId == null)
                {
                definition = null;
                return new List<DefItem>();
                }

            IList<DefItem> defItems = _policyManagerServer.GetDefItems(definitionId, itemIds,
                                          revision, validateNewestVersion, out definition);

            // some optimization: don't change to each DefItem but to one item
            if (defItems.Count > 0)
                {
                // All returned items are pointed at the first item's Definition object, so every
                // item shares one instance and a change made through any item is seen by all of
                // them. The definition handed back by the server call is replaced by that same
                // instance.
                definition = defItems[0].Definition;
                foreach (DefItem item in defItems)
                    item.Definition = definition;
                }
            else
                {
                // no items found - get metadata
                definition = _policyManagerServer.GetDefMetadata(definitionId, null);
                }

            return defItems;
            }

        /// <summary>
        /// Unlike the overload taking an id, this overload keeps the caller's definition object.
        /// Every returned item is bound to it, so the caller's instance stays the single shared
        /// definition for all items.
        /// </summary>
        public IList<DefItem> GetDefItems(PolicyDefinition definition,
                                          IList<object> itemIds, uint? revision, bool validateNewestVersion)
            {
            // Only definition.Id is checked, so a null definition argument throws
            // NullReferenceException here rather than ArgumentNullException. A definition without
            // an id gives an empty list and no server call.
            if (definition.Id == null)
                {
                return new List<DefItem>();
                }

            // The server's copy of the definition is received only to meet the out parameter and
            // is then dropped. This keeps the caller's instance as the only definition the items
            // refer to.
            PolicyDefinition definitionToDiscard;
            IList<DefItem> defItems = _policyManagerServer.GetDefItems(definition.Id, itemIds,
                                          revision, validateNewestVersion, out definitionToDiscard);

            foreach (DefItem item in defItems)
                item.Definition = definition;     // keep same definition

            return defItems;
            }

        public int GetDefValuesCount(object definitionId, uint? revision)
            {return _policyManagerServer.GetDefValuesCount(definitionId, revision);}

        public IList<DefItem> CommitItemTrees(IList<DefItem> trees, bool force, bool release)
            {return _policyManagerServer.CommitItemTrees(trees, force, release);}

        public PolicyDefinition GetDefModifications(object defId, uint fromRevision, uint? toRevision)
            {return _policyManagerServer.GetDefModifications(defId, fromRevision, toRevision);}

        public IList<DefItem> GetAllDefItemsFirstChunk(object definitionId, ulong chunkSize,
                                                       bool? builtIn, out bool moreItems, out uint revision,
                                                       out PolicyDefinition definition)
            {
            // A null id skips the server. moreItems is false and revision is 0, so a paging loop
            // driven by moreItems stops at once.
            if (definitionId == null)
                {
                moreItems = false;
                revision = 0;
                definition = null;
                return new List<DefItem>();
                }

            IList<DefItem> defItems = _policyManagerServer.GetAllDefItemsFirstChunk(definitionId,
                                                    chunkSize, builtIn, out moreItems, out revision, out definition);

            // some optimization: don't change to each DefItem but to one item
            if (defItems.Count > 0)
                {
                // Same sharing rule as GetDefItems: all items in this chunk point at the first
                // item's definition. Chunks fetched by separate calls each get their own instance
                // unless the overloads that take a definition are used.
                definition = defItems[0].Definition;
                foreach (DefItem item in defItems)
                    item.Definition = definition;
                }
            else
                {
                // no items found - get metadata
                definition = _policyManagerServer.GetDefMetadata(definitionId, null);
                }

            return defItems;
            }

        /// <summary>
        /// Passing in one definition object for every chunk keeps all items across chunks tied to
        /// the same shared definition.
        /// </summary>
        public IList<DefItem> GetAllDefItemsFirstChunk(PolicyDefinition definition,
                                                       ulong chunkSize, bool? builtIn,
                                                       out bool moreItems, out uint revision)
            {
            if (definition.Id == null)
                {
                moreItems = false;
                revision = 0;
                return new List<DefItem>();
                }

            // The server's definition is dropped so that items stay bound to the caller's
            // instance.
            PolicyDefinition definitionToDiscard;
            IList<DefItem> defItems = _policyManagerServer.GetAllDefItemsFirstChunk(definition.Id,
                                                    chunkSize, builtIn, out moreItems, out revision,
                                                    out definitionToDiscard);

            foreach (DefItem item in defItems)
                item.Definition = definition; // keep same definition

            return defItems;
            }

        public IList<DefItem> GetAllDefItemsFirstChunk(
                            object definitionId, ulong chunkSize,
                            bool? builtIn, out bool moreItems, out uint revision,
                            out PolicyDefinition definition, out IList<object> corruptedItems)
            {
            // corruptedItems is set to a new empty list rather than null, so callers can iterate
            // it without checking for null.
            if (definitionId == null)
                {
                moreItems = false;
                revision = 0;
                definition = null;
                corruptedItems = new List<object>();
                return new List<DefItem>();
                }

            IList<DefItem> defItems = _policyManagerServer.GetAllDefItemsFirstChunk(definitionId,
                                            chunkSize, builtIn, out moreItems, out revision,
                                            out definition, out corruptedItems);

            // some optimization: don't change to each DefItem but to one item
            if (defItems.Count > 0)
                {
                // As in the other id-based overloads, all items share the first item's definition,
                // and the server's definition output is overwritten.
                definition = defItems[0].Definition;
                foreach (DefItem item in defItems)
                    item.Definition = definition;
                }
            else
                {
                // no items found - get metadata
                definition = _policyManagerServer.GetDefMetadata(definitionId, null);
                }

            return defItems;
            }

        public IList<DefItem> GetAllDefItemsFirstChunk(
                            PolicyDefinition definition,
                            ulong chunkSize, bool? builtIn, out bool moreItems, out uint revision,
                            out IList<object> corruptedItems)
            {
            // On a null id, both moreItems and revision are reset, and corruptedItems comes back
            // as an empty list rather than null.
            if (definition.Id == null)
                {
                moreItems = false;
                revision = 0;
                corruptedItems = new List<object>();
                return new List<DefItem>();
                }

            // The server's definition is received only to satisfy the out parameter, so the
            // caller's instance remains the shared one.
            PolicyDefinition definitionToDiscard;
            IList<DefItem> defItems = _policyManagerServer.GetAllDefItemsFirstChunk(definition.Id,
                                            chunkSize, builtIn, out moreItems, out revision,
                                            out definitionToDiscard, out corruptedItems);

            foreach (DefItem item in defItems)
                item.Definition = definition; // keep same definition

            return defItems;
            }



        public IList<DefItem> GetAllDefItems(object definitionId, ulong chunkSize, uint chunkNumber,
                             uint revision, bool mustBeNewest, bool? builtIn, out bool moreItems,
                             out PolicyDefinition definition, out IList<object> corruptedItems)
            {
            // revision is an input here, so only moreItems, definition and corruptedItems need
            // default values on the early return.
            if (definitionId == null)
                {
                moreItems = false;
                definition = null;
                corruptedItems = new List<object>();
                return new List<DefItem>();
                }

            IList<DefItem> defItems = _policyManagerServer.GetAllDefItems(definitionId,
                            chunkSize, chunkNumber, revision, mustBeNewest,
                             builtIn, out moreItems, out definition, out corruptedItems);

            // some optimization: don't change to each DefItem but to one item
            if (defItems.Count > 0)
                {
                // All items in this chunk share the first item's definition. A change to it
                // through one item shows on every item in the chunk.
                definition = defItems[0].Definition;
                foreach (DefItem item in defItems)
                    item.Definition = definition;
                }
            else
                {
                // no items found - get metadata
                definition = _policyManagerServer.GetDefMetadata(definitionId, null);
                }

            return defItems;
            }

        public IList<DefItem> GetAllDefItems(
                         PolicyDefinition definition,
                            ulong chunkSize, uint chunkNumber, uint revision,
                            bool mustBeNewest, bool? builtIn, out bool moreItems,
                            out IList<object> corruptedItems)
            {
            // A definition without an id yields an empty chunk, no more items and an empty
            // corruption list, without a server call.
            if (definition.Id == null)
                {
                moreItems = false;
                corruptedItems = new List<object>();
                return new List<DefItem>();
                }

            // The server's copy of the definition is dropped so that items point at the caller's
            // definition.
            PolicyDefinition definitionToDiscard;
            IList<DefItem> defItems = _policyManagerServer.GetAllDefItems(definition.Id,
                            chunkSize, chunkNumber, revision, mustBeNewest,
                             builtIn, out moreItems, out definitionToDiscard, out corruptedItems);

            foreach (DefItem item in defItems)
                item.Definition = definition; // keep same definition

            return defItems;
            }

        public IList<DefItem> GetAllDefItems(object definitionId, ulong chunkSize, uint chunkNumber,
                             uint revision, bool mustBeNewest, bool? builtIn, out bool moreItems,
                             out PolicyDefinition definition)
            {
            // A null id returns an empty list with no further chunks and a null definition.
            if (definitionId == null)
                {
                moreItems = false;
                definition = null;
                return new List<DefItem>();
                }

            IList<DefItem> defItems = _policyManagerServer.GetAllDefItems(definitionId,
                            chunkSize, chunkNumber, revision, mustBeNewest,
                             builtIn, out moreItems, out definition);

            // some optimization: don't change to each DefItem but to one item
            if (defItems.Count > 0)
                {
                // Items are rebound to the first item's definition instance, so all items in the
                // chunk share one object.
                definition = defItems[0].Definition;
                foreach (DefItem item in defItems)
                    item.Definition = definition;
                }
            else
                {
                // no items found - get metadata
                definition = _policyManagerServer.GetDefMetadata(definitionId, null);
                }

            return defItems;
            }

        public IList<DefItem> GetAllDefItems(
                         PolicyDefinition definition,
                            ulong chunkSize, uint chunkNumber, uint revision,
                            bool mustBeNewest, bool? builtIn, out bool moreItems)
            {
            // Only moreItems has to be set on the early return, because this overload has no other
            // out parameters.
            if (definition.Id == null)
                {
                moreItems = false;
                return new List<DefItem>();
                }

            // The server's definition is discarded so every item stays bound to the definition
            // that was passed in.
            PolicyDefinition definitionToDiscard;
            IList<DefItem> defItems = _policyManagerServer.GetAllDefItems(definition.Id,
                            chunkSize, chunkNumber, revision, mustBeNewest,
                             builtIn, out moreItems, out definitionToDiscard);

            foreach (DefItem item in defItems)
                item.Definition = definition; // keep same definition

            return defItems;
            }

        public IList<object> CheckValueExistsInDef(object definitionId, string value,
                                                   CompareModes compareMod, out uint revision)
            {return _policyManagerServer.CheckValueExistsInDef(definitionId,
                                                     value, compareMod, out revision);}

        public bool IsItemNameUsed(object definitionId, string name)
            {return _policyManagerServer.IsItemNameUsed(definitionId, name);}

        public IList<object> CheckValueExistsInDef(object definitionId,
                                   uint revision, string value, CompareModes compareMod)
            {return _policyManagerServer.CheckValueExistsInDef(definitionId,
                                                     revision, value, compareMod);}

        public IList<PolicyDefinition> GetDefsMetadata(params object[] defIds)
            {return _policyManagerServer.GetDefsMetadata(defIds);}

        public PolicyDefinition GetDefMetadata(object defId, uint? revision)
            {return _policyManagerServer.GetDefMetadata(defId, revision);}

        public IList<PolicyDefinition> GetDefsMetadata(params string[] defNames)
            {return _policyManagerServer.GetDefsMetadata(defNames);}

        public PolicyDefinition GetDefMetadata(string defName, uint? revision)
            {return _policyManagerServer.GetDefMetadata(defName, revision);}

        public PolicyDefinition CreateDef(PolicyDefinition def, bool checkOut)
            {return _policyManagerServer.CreateDef(def, checkOut);}

        public bool IsDefNameUsed(string defName)
            {return _policyManagerServer.IsDefNameUsed(defName);}

        public bool IsValidDefName(string defName)
            {return _policyManagerServer.IsValidDefName(defName);}

        public void DeleteDef(PolicyDefinition def)
            {_policyManagerServer.DeleteDef(def);}

        public PolicyDefinition CheckoutDef(PolicyDefinition def)
            {return _policyManagerServer.CheckoutDef(def);}

        public bool IsCheckedOut(PolicyDefinition def)
            {return _policyManagerServer.IsCheckedOut(def);}

        public void ReleaseDef(PolicyDefinition def)
            {_policyManagerServer.ReleaseDef(def);}

        public PolicyDefinition CommitDef(PolicyDefinition def, bool force, bool release)
            {return _policyManagerServer.CommitDef(def, force, release);}

        public DefItem CommitItemTree(DefItem tree, bool force, bool release)
            {return _policyManagerServer.CommitItemTree(tree, force, release);}

        public DlpPolicy CommitPolicyWithDefinitions(DlpPolicy policy,
                                            IList<DefItem> trees, bool force, bool release)
            {
            return _policyManagerServer.CommitPolicyWithDefinitions(policy,
                                                             trees, force, release);
            }

        #endregion

    #region Import/export

        public IList<PolicyDefinition> GetDefsByFeature(string securityFeature)
            {return _policyManagerServer.GetDefsByFeature(securityFeature);}

        public void ExportDefItem(object itemId, object definitionId, string zipPath)
            {_policyManagerServer.ExportDefItem(itemId, definitionId, zipPath);}

        public void ExportDefinition(object definitionId, string zipPath)
            {_policyManagerServer.ExportDefinition(definitionId, zipPath);}

        public void ExportPolicy(object policyId, string zipPath)
            {_policyManagerServer.ExportPolicy(policyId, zipPath);}

        public void ImportDefItem(string zipPath, ImportSettingsMap importSettingsMap)
            {_policyManagerServer.ImportDefItem(zipPath, importSettingsMap);}

        public void ImportDefinition(string zipPath, ImportSettingsMap importSettingsMap)
            {_policyManagerServer.ImportDefinition(zipPath, importSettingsMap);}

        public void ImportPolicy(string filePath, ImportSettingsMap importSettingsMap)
            {_policyManagerServer.ImportPolicy(filePath, importSettingsMap);}

        public CollisionsCheckList CheckCollisions(CollisionsCheckList check)
            {return _policyManagerServer.CheckCollisions(check);}

        #endregion

    #region Publishing

    public IPolicyPublisher PolicyPublisher
        {
        // The getter and setter both throw, so neither reading nor assigning a publisher is
        // supported on this class.
        get{throw new NotImplementedException();}
        set{throw new NotImplementedException();}
        }

    /// <summary>
    /// Gets the policy's publish config object containing the initial config values 
    /// for a publish session.
    /// </summary>
    /// <param name="policyId">
    /// The id of the policy to publish. 
    /// null means no initial values... 
    /// </param>
    /// <returns>the config object</returns>
    public IConfiguration GetPublishConfig(object policyId)
        {return _policyManagerServer.GetPublishConfig(policyId);}

    /// <summary>
    /// Publishes a server policy.
    /// </summary>
    /// <param name="policyId">The id of the policy to publish</param>
    /// <param name="publishConfig">The config params used for publishing</param>
    /// <param name="policyName">The name of the policy to which it's published</param>
    public void PublishPolicy(object policyId, IConfiguration publishConfig, out string policyName)
        {_policyManagerServer.PublishPolicy(policyId, publishConfig, out policyName);}

    /// <summary>
    /// Publishing all the policies is not available on the client.
    /// </summary>
    /// <param name="publishConfig">
    /// The config params used for publishing.
    /// </param>
    public IProgressSampler PublishAllPolicies(IConfiguration publishConfig)
        { throw new NotImplementedException(); }

    /// <summary>
    /// Publishing a list of policies is not available on the client.
    /// </summary>
    /// <param name="policies">The list of the policies to publish.</param>
    /// <param name="publishConfig">
    /// The config params used for publishing.
    /// </param>
    public IProgressSampler PublishPolicies(IList policies, IConfiguration publishConfig)
        { throw new NotImplementedException(); }

    /// <summary>
    /// Un-publishes a policy.
    /// </summary>
    /// <param name="policyId">The id of the policy to unpublish</param>
    /// <param name="revision">A specific revision within a policy throughout policies folders in the policy repository</param>
    public void UnpublishPolicy(object policyId, uint revision)
        {_policyManagerServer.UnpublishPolicy(policyId, revision);}

    #endregion

    #region "Devices list" related operations

    /// <summary>
    /// Starts an import operation of a device list (XML2DVOM2) from a file.
    /// </summary>
    /// <param name="deviceListFile">The xml file to import</param>
    /// <param name="distinct">
    /// Indicates whether to exclude duplicate devices when reading from the device list file
    /// in future calls to <see cref="GetDeviceListComputers"/> method.</param>
    /// <returns>True if the file is big</returns>
    public bool StartDeviceListImportFromFile(string deviceListFile, bool distinct)
        {
        // Every failure, including the not-found case thrown just below, is rewrapped as
        // ReadFromFileFailed, so callers never see FileOpenFailure directly.
        try
        {
        // The existence check comes first so that a missing file fails at once instead of going
        // through the reader.
        FileInfo fileInfo = new FileInfo(deviceListFile);
        // validate if the file exists (we don't want to wait for exception to be thrown by the reader [due to timeout])
        if (!fileInfo.Exists)
            throw new SOperationAbortedException((Errors) Errors.FileOpenFailure);
        // The reader is kept in a field, and each call replaces the previous one.
        // GetDeviceListComputers returns whichever reader was started last, or null if no import
        // has been started.
        _dvomReader = new Reader(deviceListFile, distinct);
        // File.Length is read after the reader is created, so a file that gets removed in the
        // meantime still fails inside the try block.
        return fileInfo.Length > _BIG_FILE_LENGTH;
        }
        catch (Exception e)
            {throw new SOperationAbortedException(e, (Errors) Errors.ReadFromFileFailed);}
        }
        
    /// <summary>
    /// Gets a list of computer names from the device list.
    /// </summary>
    /// <returns>The device list reader</returns>
    public IEnumerable GetDeviceListComputers()
        {
        try
            {
            // Returning the field cannot throw, so reading starts only when the caller enumerates
            // it, and errors raised while enumerating are not wrapped by this method.
            return _dvomReader;
            }
        catch (SOperationAbortedException) {throw;} // propagate exception that's already SOperationAbortedException
        catch (Exception e) {throw new SOperationAbortedException(e, (Errors) Errors.GeneralFailure);}
        }

        /// <summary>
        /// Gets a list of all media based on the given media file.
        /// </summary>
        /// <param name="fileName">The media file&apos;s name.</param>
        /// <returns>An enumarable list with all media.</returns>
        /// <exception>
        /// Thrown if there are some problems 
        /// etc (a wrapping up exception).
        /// </exception>
        public System.Collections.IEnumerable GetMediaListFromFile(string fileName)
            {return new LazyMediaListReader(fileName);}

        /// <summary>
        /// Tests access to a log repository
        /// </summary>
        /// <param name="logRepositoyPath">Path to repository</param>
        /// <param name="domain">Domain if repository on network (NULL if not)</param>
        /// <param name="name">Username</param>
        /// <param name="password">Password</param>
        /// <returns>True - if access granted</returns>
        public bool ValidateLogRepositoryAccess(string logRepositoyPath, string domain,
                                                                        string name, string password)
            {
            return _policyManagerServer.ValidateLogRepositoryAccess(logRepositoyPath,
                                                                      domain, name, password);
            }

    #endregion

    #region Policy association related operations

    public DataTable GetAllAssociations()
        {return _policyManagerServer.GetAllAssociations();}


    /// <summary>
    /// Gets a group of all the entities that are associated with a specified policy
    /// </summary>
    /// <param name="policyId">The policy id to use</param>
    /// <returns>A list of associations (AssociationInfo objects)</returns>
    public IList GetPolicyAssociations(object policyId)
        {return _policyManagerServer.GetPolicyAssociations(policyId);}

    /// <summary>
    /// Gets the policies map (entity class to policy id) that are associated with a specified entity
    /// </summary>
    public object[] GetEntityAssociations(uint entityId, uint entityType)
        {return _policyManagerServer.GetEntityAssociations(entityId, entityType);}

    /// <summary>
    /// Finds all the associated entity in the entire tree structure.
    /// </summary>
    /// <param name="entityId">The id of the entity to associate</param>
    /// <param name="entityType">An entity type (a directory object or a computer)</param>
    /// <param name="groupsIds">
    /// The ids of all the direcory objects to which the entity belongs (recursively ascending)
    /// Relevant only if entity type is an Active Directory object (user or computer or group).
    /// </param>
    /// <param name="pathIds">
    /// The ids of all the paths to which the entity belongs (recursively ascending)
    /// </param>
    /// <param name="pathTypes">
    /// <paramref name="pathIds">PathIds</paramref>&apos; parent types
    /// </param>
    /// <param name="feature">A policy&apos;s feature name</param>
    /// <returns>
    /// A map of definition types and definition ids
    /// </returns>
    /// <exception cref="SOperationAbortedException">
    /// Thrown if there are some other problems.
    /// </exception>
    /// <exception cref="SOperationAbortedException">
    /// Thrown with error code Errors.InsuffecientDatabasePrivilegesFailure indeicating
    /// the the user does not have sufficent privileges for the specified operation.
    /// </exception>
    public IDictionary FindEntityAssociations(uint entityId, uint entityType, uint[] groupsIds,
                                               uint[] pathIds, uint[] pathTypes, string feature)
        {return _policyManagerServer.FindEntityAssociations(entityId, entityType, 
                                                groupsIds, pathIds, pathTypes, feature);}


    /// <summary>
    /// Determined whether an entity is associated to a specific policy
    /// </summary>
    /// <param name="entityId">The id of the entity to check</param>
    /// <param name="entityType">An entity type</param>
    /// <param name="policyId">A policy id</param>
    /// <returns>True - if yes - false - if not</returns>
    /// <exception cref="SDatabaseOperationException">
    /// Thrown if there is a problem working with data source
    /// like communication...
    /// </exception>
    [ThrowsAttribute(Errors.DatabaseFailure, "If there was some problem with the " +
                                                   "data source")]
    [ThrowsAttribute(Errors.AccessDeniedFailure, "Insufficient privileges")]
    public bool IsEntityAssociatedToPolicy(uint entityId, uint entityType, object policyId)
        {return _policyManagerServer.IsEntityAssociatedToPolicy(entityId, entityType,
                                                                                policyId);}

    #endregion

    #region Utility methodes for getting objects information

        /// <summary>Gets a group of objects by ids and names.</summary>
        /// <param name="objTypes">Object type - currently only for user, group or computer</param>
        /// <param name="objIds">List of the objects's ids to be retreived</param>
        /// <param name="objNames">
        /// List of the objects' names to be retreived. If supplied objIds must be null.
        /// </param>
        /// <returns>Directory objects</returns>
        /// <exception cref="SOperationAbortedException">
        /// Thrown if there are some other problems.
        /// </exception>
        /// <exception cref="SOperationAbortedException">
        /// Thrown with error code Errors.InsuffecientDatabasePrivilegesFailure indeicating
        /// the the user does not have sufficent privileges for the specified operation.
        /// </exception>
        [ThrowsAttribute(Errors.ObjectNotFoundFailure,
            "If the user does not have permissions to some of the specified objects.")]
        public DirectoryObject[] GetDirectoryObjects(DirectoryObject.ObjectType[] objTypes,
                                                uint[] objIds, string[] objNames)
            {return _policyManagerServer.GetDirectoryObjects(objTypes, objIds, objNames);}
            
        /// <summary>
        /// Provides PolicyID to DeploymentStatus association as IDictionary
        /// </summary>
        /// <param name="userName"> AD userName as string</param>
        /// <param name="feature">The feature name</param>
        /// <returns>IDictionary key-Policy name, value-Association state</returns>
         /// <exception cref="SOperationAbortedException">
        /// Thrown if there are some other problems.
        /// </exception>
        /// <exception cref="SOperationAbortedException">
        /// Thrown with error code Errors.InsuffecientDatabasePrivilegesFailure indeicating
        /// the the user does not have sufficent privileges for the specified operation.
        /// </exception>
        [ThrowsAttribute(Errors.ObjectNotFoundFailure,
            "If the user does not have permissions to ask about the specified user.")] 
        public IDictionary ProvideUserAssociations(string userName, string feature)
            {
            return _policyManagerServer.ProvideUserAssociations(userName,feature);
            }

           
        /// <summary>
        /// Provides PolicyID to DeploymentStatus association as IDictionary
        /// </summary>
        /// <param name="computerName"> AD computerName as string</param>
        /// <param name="feature">The feature name</param>
        /// <returns>IDictionary key-Policy name, value-Association state</returns>
        /// <exception cref="SOperationAbortedException">
        /// Thrown if there are some other problems.
        /// </exception>
        /// <exception cref="SOperationAbortedException">
        /// Thrown with error code Errors.InsuffecientDatabasePrivilegesFailure indeicating
        /// the the user does not have sufficent privileges for the specified operation.
        /// </exception>
        [ThrowsAttribute(Errors.ObjectNotFoundFailure,
           "If the user does not have permissions to ask about the specified computer.")] 
        public IDictionary ProvideComputerAssociations(string computerName, string feature)
            {
            return _policyManagerServer.ProvideComputerAssociations(computerName, feature);
            }

    #endregion

    #region Policy Template operations

    public bool IsValidPolicyTemplateName(string name)
        {return _policyManagerServer.IsValidPolicyTemplateName(name);}

    public DlpPolicy CreatePolicyTemplate(string name, string author, string description,
                                                                     string body, bool checkout)
        {
        return _policyManagerServer.CreatePolicyTemplate(name, author, description,
                                                                          body, checkout);
        }

    public DlpPolicy[] GetPolicyTemplatesMetadata()
        {return _policyManagerServer.GetPolicyTemplatesMetadata();}

    public DlpPolicy[] GetPolicyTemplatesMetadata(string templateName)
        {return _policyManagerServer.GetPolicyTemplatesMetadata(templateName);}

    public string GetDefaultPolicyTemplateBody()
        {return _policyManagerServer.GetDefaultPolicyTemplateBody();}

    /// <summary>The id file extension of a built-in policy template.</summary>
    public string PolicyTemplateFileExtension
        {get{return _policyManagerServer.PolicyTemplateFileExtension;}}

    #endregion

    #region Application Database related operations

    public DataRow GetApplicationInfoBySignature(object appSignature)
        {return _policyManagerServer.GetApplicationInfoBySignature(appSignature);}

    public DataTable GetApplicationsInfoByGroup(object groupDefId)
        {return _policyManagerServer.GetApplicationsInfoByGroup(groupDefId);}

    public DataTable GetExecutablesInfoByGroup(object groupDefId)
        {return _policyManagerServer.GetExecutablesInfoByGroup(groupDefId);}

    public void DeleteApplicationGroup(object groupId)
        {_policyManagerServer.DeleteApplicationGroup(groupId);}

    public ApplicationGroup CommitApplicationGroupChanges(
                    ApplicationGroup group,
                    IList<object> appIdsToAdd, IList<object> appIdsToRemove,
                    IList<object> exeIdsToAdd, IList<object> exeIdsToRemove)
        {
        return _policyManagerServer.CommitApplicationGroupChanges(group,
                            appIdsToAdd, appIdsToRemove, exeIdsToAdd, exeIdsToRemove);
        }

    public ApplicationGroup CreateNewApplicationGroup(
                     IList<object> appIdsInGroup, IList<object> exeIdsInGroup,
                              string groupName, string groupDescription)
        {
        return _policyManagerServer.CreateNewApplicationGroup(appIdsInGroup,
                                 exeIdsInGroup, groupName, groupDescription);
        }

    public void MoveApplicationsToGroup(IList<object> exeIds,
                                        IList<object> appIds, object targetGroup)
        {_policyManagerServer.MoveApplicationsToGroup(exeIds, appIds, targetGroup);}

    public DataTable GetApplicationsInfoByVendor(string vendor)
        {return _policyManagerServer.GetApplicationsInfoByVendor(vendor);}

    public DataTable GetAllApplicationsInfo(uint chunkNumber, ulong chunkSize, out bool moreItems)
        {
        return _policyManagerServer.GetAllApplicationsInfo(chunkNumber,
                                    chunkSize, out moreItems);
        }

    public void AddBulkApplicationInfo(DataTable applicationData)
        {_policyManagerServer.AddBulkApplicationInfo(applicationData);}

    public IDictionary GetApplicationsCountByGroupId()
        {return _policyManagerServer.GetApplicationsCountByGroupId();}

    #endregion

    #endregion

         #region internal & utility classes for the DVOM and XML2DVOM dlls

        /// <summary>
        /// Registers the internal DVOM dll.
        /// </summary>
        public abstract class DVOM
        {
            /// <summary>
            /// Entry point of the native library, bound through P/Invoke and resolved when first
            /// called. A missing DLL throws DllNotFoundException at that call, not when the class
            /// loads.
            /// </summary>
            [DllImport("Caltavex.DVOM2.dll")]
            public static extern void DllRegisterServer();
        }

        /// <summary>
        /// Registers the internal XML2DVOM dll.
        /// </summary>
        public abstract class XML2DVOM
        {
            /// <summary>
            /// Same binding pattern as DVOM, but pointing at the XML2DVOM library.
            /// </summary>
            [DllImport("Caltavex.XML2DVOM2.dll")]
            public static extern void DllRegisterServer();
        }

        public abstract class ConfigItems
            {}

        #endregion    
}
}
