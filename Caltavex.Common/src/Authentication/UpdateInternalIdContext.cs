using System;

namespace Caltavex.Common.Authentication
{
    /// <summary>Two keys of one client merged into one: the key dropped and the key kept.</summary>
    [Serializable]
    public class UpdateInternalIdContext
    {
        /// <summary>Creates the context.</summary>
        public UpdateInternalIdContext(string removableId, string remainingId)
        {
            RemovableID = removableId;
            RemainingID = remainingId;
        }

        /// <summary>The key dropped.</summary>
        public string RemovableID { get; private set; }

        /// <summary>The key kept.</summary>
        public string RemainingID { get; private set; }
    }
}
