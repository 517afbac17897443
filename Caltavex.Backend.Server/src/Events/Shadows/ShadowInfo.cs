/*
 * Holds where a shadow's data is stored, as a repository path and repository guid, together with
 * the EncryptionData needed to read it back. ShadowDataDbHandler.GetShadowInfo builds one from a
 * database row, and every field stays settable afterwards.
 */
using Caltavex.Common.InspectorEntities;
namespace Caltavex.Backend.Server.Events.Shadows
{
    public class ShadowInfo
    {
        string repositoryPath_;
        string repositoryGuid_;
        EncryptionData encryptionData_;
        /// <summary>
        /// Gives a fresh EncryptionData so the property is never null for shadows created without
        /// encryption details.
        /// </summary>
        public ShadowInfo(string repositoryPath, string repositoryGuid)
        {
            repositoryPath_ = repositoryPath;
            repositoryGuid_ = repositoryGuid;
            this.encryptionData_ = new EncryptionData();
        }

        public ShadowInfo(string repositoryPath, string repositoryGuid, EncryptionData encryptionData)
        {
            repositoryPath_ = repositoryPath;
            repositoryGuid_ = repositoryGuid;
            // Keeps the caller's EncryptionData reference as given, so later changes through
            // either holder are seen by both.
            this.encryptionData_ = encryptionData;
        }

        public string RepositoryPath
        {
            get { return repositoryPath_; }
            set { repositoryPath_ = value; }
        }
        public string RepositoryGuid
        {
            get { return repositoryGuid_; }
            set { repositoryGuid_ = value; }
        }

        public EncryptionData EncryptionData
        {
            get { return encryptionData_; }
            set { encryptionData_ = value; }
        }
    }
}
