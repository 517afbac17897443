/*
 * Adapts an IPolicyManager to the IAssociationsDataSource interface by passing each query straight
 * to the manager. It does no caching or filtering and does not change any arguments.
 */
using System;
using System.Collections;
using System.Data;
using Caltavex.Common.Policy;

namespace Caltavex.Backend.Console.Policy {

  public class AssociationProviderPolicyServerDataSource : IAssociationsDataSource {

    /// <summary>
    /// Set once in the constructor and used by every method. Nothing checks it for null, so a null
    /// manager only fails on the first query.
    /// </summary>
    private IPolicyManager _policyManager;
    
    
    public AssociationProviderPolicyServerDataSource(IPolicyManager policyManager) {
      _policyManager = policyManager;
    }

    public DataTable GetAllAssociations() {
      return _policyManager.GetAllAssociations();
    }


    public IList GetAssociationsOfPolicy(object policyId) {
      return _policyManager.GetPolicyAssociations(policyId);
    }

    public object[] GetAssociationsOfEntity(uint entityId, uint entityType) {
      return _policyManager.GetEntityAssociations(entityId, entityType);
    }

    public bool IsEntityAssociatedToPolicy(uint entityId,
                                           uint entityType, object policyId) {
      return
        _policyManager.IsEntityAssociatedToPolicy(entityId, entityType, policyId);
    }


    /// <summary>
    /// The entity, the three ID arrays and the feature string reach the manager unchanged and in
    /// the same order.
    /// </summary>
    public IDictionary FindEntityAssociations(uint entityId, uint entityType,
                                              uint[] groupIds, uint[] pathIds,
                                              uint[] pathTypes, string feature) {
      return _policyManager.FindEntityAssociations(entityId, entityType,
                                                   groupIds, pathIds, pathTypes,
                                                   feature);
    }



  }
}
