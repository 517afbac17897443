using System.Collections.Generic;

namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// What the inspection decided for an incident.
    /// </summary>
    public class SecurityDecision
    {
        /// <summary>
        /// Creates a decision with no message, data stamp or data change.
        /// </summary>
        public SecurityDecision()
        {
            Message = string.Empty;
            DataStampTag = string.Empty;
            DataModifications = new List<IDataModificationRequest>();
        }

        /// <summary>The message shown to the user.</summary>
        public string Message { get; set; }

        /// <summary>The tag stamped on the data; empty for none.</summary>
        public string DataStampTag { get; set; }

        /// <summary>The changes to make to the inspected data.</summary>
        public ICollection<IDataModificationRequest> DataModifications { get; private set; }
    }
}
