/*
 * Extends DataSecurityRule with two settable agent-side values: a priority starting at 0 and a
 * whitelist flag starting false. Every constructor only forwards to the base class.
 */
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Backend.Agent.Controller.Policy
{
    public class AgentDataSecurityRule : DataSecurityRule
    {
        private long priority_ = 0;
        private bool isWhitelistRule_ = false;

        public AgentDataSecurityRule(DefItem item) : base(item)
        {
        }

        public AgentDataSecurityRule(PolicyDefinition def) : base(def)
        {
        }

        /// <summary>
        /// Priority and IsWhitelistRule are not taken from copyObject here; they start at their
        /// defaults.
        /// </summary>
        protected AgentDataSecurityRule(DataSecurityRule copyObject, bool keepId) : base(copyObject, keepId)
        {
        }

        public long Priority { get => priority_; set => priority_ = value; }
        public bool IsWhitelistRule { get => isWhitelistRule_; set => isWhitelistRule_ = value; }
    }
}
