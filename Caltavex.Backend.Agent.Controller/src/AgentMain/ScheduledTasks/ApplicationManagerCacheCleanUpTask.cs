/*
 * Scheduled task that asks the shared ApplicationManager to drop unused processes from its cache
 * each time it runs. Init must run before Execute. It reads the ApplicationManagerKey attribute of
 * the init element, which names an entry in the config dictionary, and stores the manager found
 * there.
 */
using System.Xml;
using System.Collections;

using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Trace;
using Caltavex.Backend.Agent.Controller.SecurityLayer;
using Caltavex.Backend.Agent.Controller.ApplicationManagement;


namespace Caltavex.Backend.Agent.Controller.AgentMain.ScheduledTasks
{
    class ApplicationManagerCacheCleanUpTask: IScheduledTask
    {
        #region Config items

        public abstract class ConfigItems
        {
            public const string TracerKey               = "tracerKey";
            public const string ApplicationManagerKey   = "ApplicationManagerKey";
        }
        #endregion

        ApplicationManager _appManager;

        #region IScheduledTask Members

        public void Init(string name, XmlElement initElement, IDictionary config)
        {
            string appManagerMonitorKey = XmlUtils.GetAttributeValue(initElement, ConfigItems.ApplicationManagerKey, true);

            
            // The cast throws InvalidCastException if the dictionary entry under that key is not
            // an ApplicationManager.
            _appManager = ((ApplicationManager)config[appManagerMonitorKey]);

        }

        public void Execute(bool scheduled, object oldState, out object newState)
        {
            // The task keeps no state of its own, so the scheduler's state passes through
            // unchanged.
            newState = oldState;
            _appManager.CleanUnusedProcessesInCache();
            
        }

        #endregion
    }
    
}
