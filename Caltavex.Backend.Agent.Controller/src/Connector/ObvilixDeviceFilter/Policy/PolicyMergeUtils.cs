/*
 * Raises a merge policy's security action and logging level to the greatest values found across
 * itself and a collection of policies, using the merger to read and write both. Comparison uses
 * the enums' underlying values, and the two settings are maximized independently, so they may come
 * from different policies. An empty collection writes the merge policy's own values back
 * unchanged.
 */
using Caltavex.Common.Policy;
using System.Collections.Generic;

namespace Caltavex.Backend.Agent.Controller.Connector.ObvilixDeviceFilter.Policy
{
    public class PolicyMergeUtils
    {
        public static void MostPermissiveMerge(IPolicyMerger merger, SecurityPolicyFormatter mergePolicy, ICollection<SecurityPolicyFormatter> policies)
        {
            // Starting from the merge policy's own values means it is always part of the result.
            SecurityActions mergedSecurityAction = merger.GetSecurityAction(mergePolicy);
            EventActions mergedLogging = merger.GetLogging(mergePolicy);

            foreach (SecurityPolicyFormatter policy in policies)
            {
                SecurityActions currSecurityAction = merger.GetSecurityAction(policy);
                if (mergedSecurityAction < currSecurityAction)
                {
                    mergedSecurityAction = currSecurityAction;
                }

                EventActions currLogging = merger.GetLogging(policy);
                if (mergedLogging < currLogging)
                {
                    mergedLogging = currLogging;
                }
            }

            // Written only after the loop, so the merger's setters run once per call.
            merger.SetSecurityAction(mergePolicy, mergedSecurityAction);
            merger.SetLogging(mergePolicy, mergedLogging);
        }
    }
}
