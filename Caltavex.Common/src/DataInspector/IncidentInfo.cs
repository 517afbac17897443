using System.Collections.Generic;
using Caltavex.Common.Classifier;

namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// An inspected incident: its items, its decision and how the decision was reached.
    /// </summary>
    public class IncidentInfo
    {
        /// <summary>
        /// Creates the incident of the items <paramref name="incident"/>, whose first item is the
        /// root, inspected under <paramref name="inspectionStatus"/>.
        /// </summary>
        public IncidentInfo(IInspectionStatus inspectionStatus, List<ItemData> incident)
        {
            InspectionStatus = inspectionStatus;
            Incident = incident;
            SecurityDecision = new SecurityDecision();
            ListTriggeredRules = new List<RuleTrace>();
            ListEffectiveRules = new List<string>();
        }

        /// <summary>The status of the incident's inspection.</summary>
        public IInspectionStatus InspectionStatus { get; private set; }

        /// <summary>The incident's items.</summary>
        public List<ItemData> Incident { get; private set; }

        /// <summary>The decision.</summary>
        public SecurityDecision SecurityDecision { get; set; }

        /// <summary>The rules the incident triggered.</summary>
        public List<RuleTrace> ListTriggeredRules { get; private set; }

        /// <summary>The ids of the triggered rules that shaped the decision.</summary>
        public List<string> ListEffectiveRules { get; private set; }

        /// <summary>The classifications found; null when classification did not run.</summary>
        public ClassificationBinder Classifications { get; set; }
    }
}
