using Caltavex.Common.Policy;

namespace Caltavex.Common.DataInspector
{
    public partial class InspectionStatus
    {
        /// <summary>The action of the decision (valid once the security action is ready).</summary>
        public SecurityActions SecurityAction
        {
            get { lock (lock_) { return securityDecision_.Action; } }
        }

        /// <summary>The data stamp tag the decision gives the data.</summary>
        public string DataStampTag
        {
            get { lock (lock_) { return securityDecision_.DataStampTag; } }
        }
    }
}
