using System;

namespace Caltavex.Common.Events
{
    /// <summary>The state of a shadow repository as last sampled.</summary>
    [Serializable]
    public class RepositoryInfo
    {
        /// <summary>Creates empty information.</summary>
        public RepositoryInfo()
        {
        }

        /// <summary>Creates the information of the given repository.</summary>
        public RepositoryInfo(Guid repositoryId)
        {
            RepositoryId = repositoryId;
        }

        /// <summary>The repository.</summary>
        public Guid RepositoryId { get; set; }

        /// <summary>The bytes it holds.</summary>
        public long Size { get; set; }

        /// <summary>How far back (in depth units) it holds files.</summary>
        public int Depth { get; set; }

        /// <summary>Whether it could be reached.</summary>
        public bool IsReachable { get; set; }

        /// <summary>When the information was stored.</summary>
        public DateTime LastUpdated { get; set; }
    }
}
