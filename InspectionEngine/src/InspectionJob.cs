/*
 * Turns a raw plugin message into an AgentIncidentInfo for inspection. A producer sets Data and
 * then calls GetAgentIncidentInfo. That call builds a base Context holding the active user's name
 * and SID, parses Data into item bags with IncidentXmlParser, and lets the IncidentPreProcessor
 * fill the final item list. It then wraps the result together with Status and the id generator,
 * and keeps it in Incident. The constructor gives every job a fresh InspectionStatus, which is the
 * concrete type InspectionQueue casts Status to when it assigns a task id.
 */
using System;
using System.Collections.Generic;
using Caltavex.Common.DataInspector;
using Caltavex.Common.Events;
using Caltavex.Common.Events.Inspector;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Config;
using Caltavex.Utils.TextExtraction;
using Caltavex.Utils.Trace;

namespace Caltavex
{
    public class InspectionJob : IInspectionJob
    {
        private readonly IncidentPreProcessor preProcessor_;
        private readonly Tracer tracer_;
        private readonly string userName_;
        private readonly string userSID_;

        public InspectionJob(string userName, string userSID, IncidentPreProcessor preProcessor, IInspectionEventDispatcher inspectionEventDispatcher, IDataLabeler dataLabeler, IDataEncryptor dataEncryptor, IInspectionMessageHandler messageHandler, string securityFeature, Tracer tracer)
        {
            userName_ = userName;
            userSID_ = userSID;
            preProcessor_ = preProcessor;
            tracer_ = tracer;

            SecurityFeature = securityFeature;
            InspectionEventDispatcher = inspectionEventDispatcher;
            InspectionMessageHandler = messageHandler;
            Status = new InspectionStatus();
            DataLabeler = dataLabeler;
            DataEncryptor = dataEncryptor;
        }

        #region IInspectionJob Members

        public SchedulerPriority Priority { get; set; }

        public IInspectionStatus Status { get; private set; }

        public IInspectionEventDispatcher InspectionEventDispatcher { get; private set; }

        public IInspectionMessageHandler InspectionMessageHandler { get; private set; }

        /// <summary>
        /// Data is write-only from outside the class and is read only by GetAgentIncidentInfo, so
        /// it must be assigned before that call.
        /// </summary>
        public string Data { private get; set; }

        public string SecurityFeature { get; private set; }

        public AgentIncidentInfo Incident { get; private set; }

        public IDataLabeler DataLabeler { get; private set; }

        public IDataEncryptor DataEncryptor { get; private set; }

        public virtual AgentIncidentInfo GetAgentIncidentInfo(IRawBytesRepository repos)
        {
            Context context = GetCommonBaseContext_();

            // The same generator object is passed to the parser, then to the pre-processor, and
            // finally to the incident, so ids handed out in both steps come from one generator.
            Context.IDGenerator idGenerator = new Context.IDGenerator();
            try
            {
                List<DataItemBag> items = IncidentXmlParser.ParseMessage(Data, context, idGenerator, repos);
                List<ItemData> finalItems = new List<ItemData>();
                preProcessor_.Process(context, idGenerator, repos, items, finalItems);
                Incident = new AgentIncidentInfo(Status, finalItems, idGenerator, true);
                return Incident;
            }
            catch (Exception e)
            {
                // Any exception from parsing or pre-processing is logged and yields null. In that
                // case Incident keeps its previous value, which is null if no earlier call
                // succeeded.
                tracer_.Error(e, "Failed to parse input from plugin");
                return null;
            }
        }

        private Context GetCommonBaseContext_()
        {
            Context context = new Context();
            // Null or empty user values are left out of the context rather than stored as empty
            // entries.
            if(!String.IsNullOrEmpty(userName_)) { context.AddInfo("ActiveUser", userName_, true); }
            if(!String.IsNullOrEmpty(userSID_)) { context.AddInfo("ActiveUserId", userSID_, true); }
            return context;
        }

        #endregion
    }
}
