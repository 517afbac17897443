using System;
using System.Collections;
using System.Xml;

using Caltavex.Common.InspectorEntities;

namespace Caltavex.Common.Events
{
    /// <summary>A place shadowed files are kept in (a folder or share).</summary>
    public interface IFileShadowingRepository
    {
        /// <summary>The repository's id.</summary>
        Guid Id { get; }

        /// <summary>Whether the repository is in use.</summary>
        bool Active { get; set; }

        /// <summary>Whether the repository is out of room.</summary>
        bool Full { get; set; }

        /// <summary>The folder or share.</summary>
        string Location { get; }

        /// <summary>Whether new files may be written.</summary>
        bool Writable { get; set; }

        /// <summary>Sets the repository up from its configuration and the shared settings (<see cref="FileShadowingConfigItems"/>).</summary>
        void Init(FileShadowingRepositoryConfiguration config, IDictionary additionalConfig);

        /// <summary>
        /// Stores a shadowed file's bytes (encrypted with the encryption data, which the
        /// repository may fill in) and returns where it was stored.
        /// </summary>
        FileShadowInfo Write(string fileName, DateTime creationTimeGMT, byte[] array, ref EncryptionData data);

        /// <summary>Reads one chunk of a stored file.</summary>
        byte[] Read(string path, int chunkNumber, out int totalBytes, out bool isEof);

        /// <summary>Deletes the oldest depth units; false when nothing was deleted.</summary>
        bool Delete(int resolutionUnitsCount);

        /// <summary>Deletes the files stored before the date; false when nothing was deleted.</summary>
        bool Delete(DateTime lastDate);

        /// <summary>The bytes stored.</summary>
        long GetSize();

        /// <summary>How many depth units are stored.</summary>
        int GetDepth();

        /// <summary>The repository's own bookkeeping as XML.</summary>
        XmlElement GetInfo();

        /// <summary>Restores the repository's own bookkeeping.</summary>
        void SetInfo(XmlElement info);

        /// <summary>Checks the repository can be reached; throws when it cannot.</summary>
        void Test();
    }
}
