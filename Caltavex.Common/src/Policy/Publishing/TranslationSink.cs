using System;
using System.Collections.Generic;
using System.Globalization;

using Caltavex.Utils.Config;

namespace Caltavex.Common.Policy.Publishing
{
    /// <summary>
    /// Sets the published text of each policy: its XML text (with its id when asked) with the
    /// names of built-in entities ("$$KEY$$" tokens) in the target culture.
    /// </summary>
    public class TranslationSink : IPublishSink
    {
        private readonly bool includeId_;

        /// <summary>A sink whose texts carry the policy id when <paramref name="includeId"/>.</summary>
        public TranslationSink(bool includeId)
        {
            includeId_ = includeId;
        }

        /// <summary>The name of the sink.</summary>
        public string Name
        {
            get { return GetType().Name; }
        }

        /// <summary>Always true: the later sinks encode the translated text.</summary>
        public bool IsMandatory
        {
            get { return true; }
        }

        /// <summary>Sets the translated texts.</summary>
        public void Publish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies,
            CultureInfo targetCulture, IConfiguration persist)
        {
            PolicyEntitiesLocalizer localizer = new PolicyEntitiesLocalizer(targetCulture ?? CultureInfo.CurrentCulture);
            foreach (PublishedPolicy policy in policies.Values)
            {
                policy.PlainText = localizer.Localize(policy.Policy.ToString(false, includeId_));
            }
        }

        /// <summary>
        /// The agent protection settings text in the form of release 3.4.3; the text carries no
        /// format version, so it is handed on as it is.
        /// </summary>
        public static string DowngradeTo34SP3(string agentPolicy)
        {
            return agentPolicy;
        }

        /// <summary>The agent protection settings text in the form of release 3.4.5 (see <see cref="DowngradeTo34SP3"/>).</summary>
        public static string DowngradeTo345(string agentPolicy)
        {
            return agentPolicy;
        }

        /// <summary>The agent protection settings text in the form of release 3.4.7 (see <see cref="DowngradeTo34SP3"/>).</summary>
        public static string DowngradeTo347(string agentPolicy)
        {
            return agentPolicy;
        }

        /// <summary>Nothing to withdraw.</summary>
        public void Unpublish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies,
            IConfiguration persist)
        {
        }

        /// <summary>Nothing to release.</summary>
        public void Dispose()
        {
        }
    }
}
