using System;
using System.Collections.Generic;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Backend.Agent.Controller.ApplicationManagement
{
    /// <summary>
    /// State kept for one running process, including whether it is monitored and which groups it
    /// belongs to.
    /// </summary>
    public class ApplicationInfo
    {
        string processId_;
        string processName_;
        ApplicationProperties properties_;
        Boolean isMonitored_;
        IList<ulong> groupIds_;
        string uniqueName_;

        /// <summary>
        /// Starts unmonitored with no groups; the unique name is fixed here and does not follow
        /// later changes.
        /// </summary>
        public ApplicationInfo(string processName, string processId, ApplicationProperties properties)
        {
            processId_ = processId;
            processName_ = processName;
            properties_ = properties;
            groupIds_ = new List<ulong>();
            isMonitored_ = false;
            uniqueName_ = GetUniqueName(processName_, processId_);
        }

        public string UniqueName
        {
            get { return uniqueName_; }
        }

        public Boolean IsMonitored
        {
            get { return isMonitored_; }
            set { isMonitored_ = value; }
        }

        public IList<ulong> GroupIds
        {
            get { return groupIds_; }
            set { groupIds_ = value; }
        }

        public ApplicationProperties Properties
        {
            get { return properties_; }
        }

        public string ProcessId
        {
            get { return processId_; }
        }

        /// <summary>
        /// Joins name and id with an underscore, for example "word" and "1234" give "word_1234".
        /// </summary>
        public static string GetUniqueName(string processName, string processId)
        {            
            return string.Format("{0}_{1}", processName, processId);
        }

       /// <summary>
       /// Duplicates are not checked, so the same group id can appear more than once.
       /// </summary>
       public void AddGroup(ulong groupId)
        {
            groupIds_.Add(groupId);
        }
    }
}
