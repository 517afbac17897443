/*
 * Wires the Obvilix device-filter connector together. It first initializes the static
 * DeviceFilterControl with the tracer, then creates one ObvilixController and hands that same
 * instance to both the policy connector (with the policy repository) and the event manager (with
 * the event dispatcher and UI proxy). The policy connector and controller are exposed through
 * interface properties.
 */
using Caltavex.Backend.Agent.Controller.AgentMain;
using Caltavex.Backend.Agent.Controller.Incident;
using Caltavex.Backend.Agent.Controller.Policy.Connectors;
using Caltavex.Backend.Agent.Controller.Connector.ObvilixDeviceFilter.Policy;
using Caltavex.Backend.Agent.Controller.Connector.ObvilixDeviceFilter.Control;
using Caltavex.Backend.Agent.Controller.Connector.ObvilixDeviceFilter.Events;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.Connector.ObvilixDeviceFilter
{
    public class ObvilixManager
    {
        private Tracer _tracer;
        private ObvilixPolicyConnector _policyConnector;
        private ObvilixController _controller;
        private EventManager _eventManager;

        public ObvilixManager(Tracer tracer, IReadOnlyPolicyDataSource policyRepository, IUIProxy uiProxy, EventDispatcher eventDispatcher)
        {
            // A new instance has no tracer yet, so this branch runs on every construction. Only
            // the manager's own messages use the clone; the components below receive the original
            // tracer.
            if (_tracer == null)
            {
                _tracer = tracer.Clone(GetType().Name);
            }

            DeviceFilterControl.Init(tracer);
            
            _tracer.Info("Initializing Obvilix's DeviceFilter");
          

            // The controller is created first because both the policy connector and the event
            // manager take it as a dependency.
            _controller = new ObvilixController(tracer);
            _policyConnector = new ObvilixPolicyConnector(
                tracer, policyRepository, _controller
                );
            _eventManager = new EventManager(tracer, eventDispatcher, _controller, uiProxy);
        }

        public IPolicyConnector PolicyConnector => _policyConnector;
        public IControlConnector ControlConnector => _controller;
    }
}
