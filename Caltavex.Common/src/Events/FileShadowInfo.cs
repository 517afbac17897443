using System;

namespace Caltavex.Common.Events
{
    /// <summary>Where a shadowed file was written.</summary>
    [Serializable]
    public class FileShadowInfo
    {
        /// <summary>The repository written to.</summary>
        public Guid RepositoryId { get; set; }

        /// <summary>The folder within the repository.</summary>
        public string Path { get; set; }

        /// <summary>The file name within the repository.</summary>
        public string Name { get; set; }

        /// <summary>The size stored (after compression and encryption).</summary>
        public long SizeOnRepository { get; set; }
    }
}
