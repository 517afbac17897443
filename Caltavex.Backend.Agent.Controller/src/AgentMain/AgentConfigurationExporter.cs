/*
 * Writes every stored policy, and then a dump of the automatic white list, to XML files each time
 * the policy manager reports that a policy was applied or that a policy update failed. This
 * happens only when policy output is switched on. The constructor attaches ExportConfiguration_ to
 * both events and Dispose detaches the same handler, so the manager keeps calling an exporter
 * until it is disposed. Each export walks every security feature name, asks the data source for
 * that feature's policies and writes one file per policy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Caltavex.Backend.Agent.Controller.ApplicationManagement.AutomaticWhiteLists;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Policy;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.AgentMain
{
    public class AgentConfigurationExporter : IDisposable
    {
        private readonly PolicyManager policyManager_;
        private readonly IReadOnlyPolicyDataSource policyDataSource_;
        private readonly IAppWhiteListProvider whiteListProvider_;
        private readonly Tracer tracer_;

        public AgentConfigurationExporter(PolicyManager policyManager, IReadOnlyPolicyDataSource policyDataSource,
            IAppWhiteListProvider whiteListProvider, Tracer tracer)
        {
            policyDataSource_ = policyDataSource;
            policyManager_ = policyManager;
            whiteListProvider_ = whiteListProvider;
            tracer_ = tracer.Clone(GetType().Name);

            policyManager_.OnPolicyApplied += ExportConfiguration_;
            policyManager_.OnPolicyUpdateFailed += ExportConfiguration_;
        }

        public void Dispose()
        {
            policyManager_.OnPolicyApplied -= ExportConfiguration_;
            policyManager_.OnPolicyUpdateFailed -= ExportConfiguration_;
        }

        private void ExportConfiguration_()
        {
            // When policy output is off the export returns at once, before the folder or any file
            // is touched.
            if (!AgentUtils.IsOutputPolicies())
            {
                return;
            }

            tracer_.Info("Exporting policies");

            if (!Directory.Exists(AgentUtils.GetPoliciesFolder()))
            {
                Directory.CreateDirectory(AgentUtils.GetPoliciesFolder());
            }

            StorageType policyStorage;
            foreach (var securityFeature in SecurityFeatures.GetAllNames())
            {
                var policies = policyDataSource_.GetPolicies(securityFeature, out policyStorage);

                // The loop casts each item to DlpPolicy, so an item of another type throws here;
                // nothing in this method catches that, and the export ends before the white list
                // step.
                foreach (DlpPolicy policy in policies)
                {
                    tracer_.Info("Exporting policy {0}", policy.Name);

                    OutputPolicy_(policy);
                }
            }

            OutputWhiteList_();
        }

        private void OutputWhiteList_()
        {
            // A failure in the dump is only traced, so policy files already written stay in place.
            try
            {
                tracer_.Info("Printing Automatic White List Dump");

                var content = whiteListProvider_.DumpRecords();
                // This name has no folder, so it resolves against the process's current directory,
                // not the policies folder.
                var fileName = "Generated_White_List.xml";

                WriteToFile_(fileName, content);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Error in printing white list dump");
            }
        }

        private void OutputPolicy_(DlpPolicy policy)
        {
            WriteToFile_(GetFileName_(policy), policy.ToString());
        }

        private string GetFileName_(DlpPolicy policy)
        {
            // Example: a policy named Default at revision 3 becomes Default_3.xml in the policies
            // folder, and a repeat export with the same name and revision overwrites that file.
            string fileName = string.Format("{0}_{1}.xml", policy.Name, policy.Revision);
            return Path.Combine(AgentUtils.GetPoliciesFolder(), fileName);
        }

        private void WriteToFile_(string filename, string text)
        {
            // The false argument truncates any existing file, and WriteLine adds a line terminator
            // after the text.
            using (var sw = new StreamWriter(filename, false))
            {
                sw.WriteLine(text);
            }
        }
    }
}
