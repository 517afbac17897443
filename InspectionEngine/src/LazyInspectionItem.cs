/*
 * Wraps an AgentIncidentInfo that has already been built so it can be queued as an inspection job.
 * GetAgentIncidentInfo returns that incident without using the repository, and Status is read from
 * the incident itself. Priority is fixed at IDLE, which InspectionQueue maps to -1.
 */
using Caltavex.Common.DataInspector;
using Caltavex.Common.InspectorEntities;
using Caltavex.Utils;

namespace Caltavex
{
    public class LazyInspectionItem : IInspectionJob
    {
        private readonly AgentIncidentInfo incident_;

        public LazyInspectionItem(AgentIncidentInfo incident, IInspectionEventDispatcher inspectionEventDispatcher, IInspectionMessageHandler messageHandler, string securityFeature)
        {
            incident_ = incident;

            InspectionEventDispatcher = inspectionEventDispatcher;
            InspectionMessageHandler = messageHandler;
            SecurityFeature = securityFeature;
        }

        public SchedulerPriority Priority
        {
            get { return SchedulerPriority.IDLE; }
        }

        public IInspectionStatus Status
        {
            get { return incident_.InspectionStatus; }
        }

        public IDataLabeler DataLabeler
        {
            // Both DataLabeler and DataEncryptor are null for this job, so consumers of
            // IInspectionJob must handle a missing labeler and encryptor.
            get { return null; }
        }

        public IDataEncryptor DataEncryptor
        {
            get { return null; }
        }

        public string SecurityFeature
        {
            get;
            private set;
        }

        public IInspectionEventDispatcher InspectionEventDispatcher
        {
            get;
            private set;
        }

        public IInspectionMessageHandler InspectionMessageHandler
        {
            get;
            private set;
        }

        public AgentIncidentInfo GetAgentIncidentInfo(IRawBytesRepository repos)
        {
            return incident_;
        }
    }
}
