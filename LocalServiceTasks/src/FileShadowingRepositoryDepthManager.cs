using System;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Backend.Server.Events;
using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex {
    /// <summary>
    /// Task for clearing the repositories according to the specified
    /// maximum repository depth. If clearing a specific repository fails for 
    /// some reason, continues to clearing other repositories. 
	/// 
	/// Accepts the following properties in its init xml :
	/// <property name="tracer">name in the config dictionary to obtain the tracer</property>
	/// <property name="fileRepositoryManager">name in the config dictionary to obtain the file repository manager</property>
    /// </summary>
    public class FileShadowingRepositoryDepthManager : IInitializableScheduledTask {
        public enum InitAttributes { 
            tracerKey,
            fileRepositoryManagerKey
        }

		private Tracer tracer_;
		private string friendlyName_;
		private FileShadowingRepositoryManager fileRepositoryManager_;
		
		#region IScheduledTask Members

		public string Name {
			get {
				return friendlyName_;
			}
		}

		/// <summary>
		/// State is passed through unchanged, and a failure is traced as a warning rather than
		/// thrown, so the scheduler sees every run as successful.
		/// </summary>
		public void Execute(bool scheduled, object oldState, out object newState) {
            newState = oldState;
            try {
                fileRepositoryManager_.ManageRepositoriesDepth();
            }
            catch (Exception exception) {
                tracer_.Warning(exception, "Failed managing repositories depth");
            }
        }
		#endregion

		#region IInitializableScheduledTask Members

		public void Init(string friendlyName, XmlElement initElement, IDictionary<string, object> config) {
            #region Config preperation
            string tracerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.tracerKey.ToString(), true);
            string fileRepositoryManagerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.fileRepositoryManagerKey.ToString(), true);
            #endregion

            friendlyName_ = friendlyName;
			// The as casts turn a wrong type into null, which the checks below report as
			// ArgumentNullException named after the config key.
			tracer_ = config[tracerKey] as Tracer;
			fileRepositoryManager_ = config[fileRepositoryManagerKey] as FileShadowingRepositoryManager;


			if (tracer_ == null) {
				throw new ArgumentNullException(tracerKey);
			}
			if (fileRepositoryManager_ == null) {
				throw new ArgumentNullException(fileRepositoryManagerKey);
			}
		}

		#endregion
	}
}
