/*
 * Builds one effective device-control policy from every locally stored policy body under the
 * "$$$protector" key and hands it to the ObvilixController. The constructor runs ProcessPolicies
 * at once, so the controller gets a policy as soon as the connector exists. ProcessPolicies reads
 * the policies into a name-keyed map, merges them most-permissively into one of them, and applies
 * the result. Any failure along the way is logged and reported as false.
 */
using System;
using System.Collections.Generic;
using Caltavex.Utils.Trace;
using Caltavex.Common.Policy;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Backend.Agent.Controller.Policy.Connectors;
using Caltavex.Backend.Agent.Controller.Connector.ObvilixDeviceFilter.Control;

namespace Caltavex.Backend.Agent.Controller.Connector.ObvilixDeviceFilter.Policy
{
  public class ObvilixPolicyConnector : IPolicyConnector
  {
    #region Constructor
    public ObvilixPolicyConnector(Tracer tracer, IReadOnlyPolicyDataSource policyRepository, ObvilixController controller)
    {
      // tracer_ is static, so only the first instance sets it and later instances share it.
      if (tracer_ == null)
      {
        tracer_ = tracer.Clone(GetType().Name);
      }
      
      policyRepository_ = policyRepository;
      controller_ = controller;
      // The policy is applied during construction, and the success flag is not checked here.
      ProcessPolicies();
    }

    #endregion Constructor

    #region public APIs

    public void ProcessWMICommand(int command)
    { }

    /// <summary>
    /// Returns false if no policy is found, merging throws or applying throws. The exception is
    /// logged, not rethrown.
    /// </summary>
    public bool ProcessPolicies()
    {
      bool success = true;

      try
      {
        tracer_.Info("ProcessPolicies started");
        IDictionary<string, SecurityPolicyFormatter> policyDict = GetAppliedPolicies_();
        SecurityPolicyFormatter finalPolicy = ProduceEffectivePolicy_(policyDict);

        tracer_.Info("Applying a new policy to Obvilix agent");
        controller_.ApplyPolicy(finalPolicy);
      }
      catch (Exception e)
      {
        tracer_.Error(e, "Failed to apply a new policy");
        success = false;
      }

      return success;
    }
    #endregion public API

    #region private methods

    /// <summary>
    /// The last dictionary entry becomes the base and is modified in place; all other entries are
    /// merged into it. Values and Keys enumerate in matching order, so after the last item is
    /// removed from both lists, index i still pairs a policy with its name. With a single policy
    /// the lists end up empty, and the base is merged with nothing.
    /// </summary>
    private SecurityPolicyFormatter ProduceEffectivePolicy_(IDictionary<string, SecurityPolicyFormatter> policyDict)
    {
      IList<SecurityPolicyFormatter> policies = new List<SecurityPolicyFormatter>(policyDict.Values);
      IList<string> appliedPoliciesNames = new List<string>(policyDict.Keys);

      SecurityPolicyFormatter mergePolicy = policies[ policies.Count - 1];
      policies.RemoveAt(policies.Count - 1);
      appliedPoliciesNames.RemoveAt(appliedPoliciesNames.Count - 1);

      PortMerger portMerger = new PortMerger();
      // Each port is merged separately, reusing the same merger with its Port switched.
      foreach (Ports port in Enum.GetValues(typeof(Ports)))
      {
        portMerger.Port = port;
        PolicyMergeUtils.MostPermissiveMerge(portMerger, mergePolicy, policies);
      }

      PnpDeviceGroupsMerger pnpDeviceMerger = new PnpDeviceGroupsMerger();
      foreach (BuiltinPnpDeviceGroups deviceGroup in Enum.GetValues(typeof(BuiltinPnpDeviceGroups)))
      {
        // TerminalServices is left out of the merge and keeps the base policy's setting.
        if (BuiltinPnpDeviceGroups.TerminalServices != deviceGroup)
        {
          pnpDeviceMerger.DeviceGroup = deviceGroup;
          PolicyMergeUtils.MostPermissiveMerge(pnpDeviceMerger, mergePolicy, policies);
        }
      }

      ExternalStorageMerger storageMerger = new ExternalStorageMerger();

      foreach (BuiltinStorageDeviceGroups storageGroup in Enum.GetValues(typeof(BuiltinStorageDeviceGroups)))
      {
        // WirelessUsbNonStorage is likewise left as it is in the base policy.
        if (BuiltinStorageDeviceGroups.WirelessUsbNonStorage != storageGroup)
        {
          storageMerger.StorageDeviceGroup = storageGroup;
          PolicyMergeUtils.MostPermissiveMerge(storageMerger, mergePolicy, policies);
        }
      }

      MergeCustomStorageGroups_(mergePolicy, policies, appliedPoliciesNames);
      return mergePolicy;
    }

    /// <summary>
    /// Copies every custom storage group of the remaining policies into the merged one. When the
    /// name is already taken, the group is renamed with a colon and its policy's name; for example,
    /// group "USB" from policy "Sales" becomes "USB:Sales".
    /// </summary>
    static void MergeCustomStorageGroups_(SecurityPolicyFormatter mergePolicy, IList<SecurityPolicyFormatter> policies, IList<string> policyNames)
    {
      for (int i = 0; i < policies.Count; i++ )
      {
        SecurityPolicyFormatter policy = policies[ i ];
        foreach (CustomGroup customGroup in policy.GetAllCustomStorageDeviceGroups())
        {
          if ( mergePolicy.IsCustomGroupNameExist(customGroup.Name) )
          {
              customGroup.Name = customGroup.Name + ":" + policyNames[ i ];  
          }

          mergePolicy.AddCustomStorageDeviceGroup(customGroup);
        }
      }
    }

    private IDictionary<string, SecurityPolicyFormatter> GetAppliedPolicies_()
    {
      IList<DlpPolicy> protectorPolicies =
        policyRepository_.GetPolicies(StorageType.Local, "$$$protector");
      // A null or empty result is an error, which guarantees that the merge step has at least one
      // policy to use as its base.
      if (protectorPolicies == null || protectorPolicies.Count == 0)
      {
        throw new Exception("No protector machine policy was found!");
      }

      IList<DlpPolicy> policies = protectorPolicies;
      IDictionary<string, SecurityPolicyFormatter> policyDict = new Dictionary<string, SecurityPolicyFormatter>();
      foreach (DlpPolicy policy in policies)
      {
        // Indexer assignment: a later policy with the same name replaces an earlier one instead of
        // throwing.
        policyDict[ policy.Name ] = 
          new SecurityPolicyFormatter(policy.GetBody("$$$protector").GetLegacyBody());
      }
      return policyDict;
    }
    #endregion private methods

    #region Private fields
    private static Tracer tracer_;
    private IReadOnlyPolicyDataSource policyRepository_;
    private ObvilixController controller_;
    #endregion
  }
}
