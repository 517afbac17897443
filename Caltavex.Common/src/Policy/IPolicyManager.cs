using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Caltavex.Common.Domain;
using Caltavex.Utils.Config;
using Caltavex.Utils.Tasks;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The policy manager of the management server, which the console reaches through the
    /// remoting proxy: policies and their metadata, checkout and commit, associations with
    /// directory objects, templates, publishing, and (as a definition and application manager)
    /// the definitions and the application repository.
    /// </summary>
    public interface IPolicyManager : IDefinitionManager, IApplicationInfoManager, IDisposable
    {
        /// <summary>The id of the built-in default policy.</summary>
        object BuiltinDefaultPolicyId { get; }

        /// <summary>The id of the custom default policy; null when none.</summary>
        object CustomDefaultPolicyId { get; }

        /// <summary>A reserved (global) policy.</summary>
        DlpPolicy GetReservedPolicy(ReservedPolicyIds.ReservedIds reservedId);

        /// <summary>The metadata of all the policies.</summary>
        DlpPolicy[] GetPoliciesMetadata();

        /// <summary>The metadata of the policies of a feature.</summary>
        DlpPolicy[] GetPoliciesMetadata(string feature);

        /// <summary>The metadata of a policy by name.</summary>
        DlpPolicy GetPolicyMetadata(string policyName);

        /// <summary>The metadata of a policy by id.</summary>
        DlpPolicy GetPolicyMetadata(object policyId);

        /// <summary>The metadata of a policy at a revision.</summary>
        DlpPolicy GetPolicyMetadata(object policyId, uint revision);

        /// <summary>The bodies text of a policy.</summary>
        string GetPolicyBody(DlpPolicy policy);

        /// <summary>Stores a new policy made from <paramref name="policy"/> (checked out if asked).</summary>
        DlpPolicy CreatePolicy(DlpPolicy policy, bool checkout);

        /// <summary>Stores a new policy.</summary>
        DlpPolicy CreatePolicy(string name, string lastSavedBy, string description, string body, PolicyOptions options,
            IList associations, bool checkout, bool policyVisibility, bool useGlobalPolicyVisibility);

        /// <summary>Commits the changes of a policy.</summary>
        DlpPolicy CommitPolicy(DlpPolicy policy, bool force, bool release);

        /// <summary>Commits the changes of policies.</summary>
        IList<DlpPolicy> CommitPolicies(IList<DlpPolicy> policies, bool release, bool force);

        /// <summary>Commits the changes of a reserved policy.</summary>
        DlpPolicy CommitReservedPolicy(DlpPolicy policy);

        /// <summary>Deletes a policy.</summary>
        void DeletePolicy(DlpPolicy policy);

        /// <summary>Checks a policy out for editing (or only refreshes it).</summary>
        DlpPolicy CheckoutPolicy(DlpPolicy policy, bool updateOnly);

        /// <summary>Releases a checked out policy.</summary>
        void ReleasePolicy(DlpPolicy policy);

        /// <summary>Whether the policy is checked out.</summary>
        bool IsCheckedOut(DlpPolicy policy);

        /// <summary>The default policy of a feature.</summary>
        DlpPolicy GetDefaultPolicy(string featureName);

        /// <summary>The default policy (or its template) of a feature.</summary>
        DlpPolicy GetDefaultPolicy(bool useTemplate, string featureName);

        /// <summary>Whether the policy is a default policy.</summary>
        bool IsDefaultPolicy(DlpPolicy policy);

        /// <summary>Whether a name is used by a policy.</summary>
        bool IsPolicyNameUsed(string policyName);

        /// <summary>Whether the name may name a policy.</summary>
        bool IsValidPolicyName(string name);

        /// <summary>The associations (EntityDescriptor) of a policy.</summary>
        IList GetPolicyAssociations(object policyId);

        /// <summary>The policies associated with an entity, its groups and its path, by feature.</summary>
        IDictionary FindEntityAssociations(uint entityId, uint entityType, uint[] groupsIds, uint[] pathIds, uint[] pathTypes, string feature);

        /// <summary>The ids of the policies associated with an entity.</summary>
        object[] GetEntityAssociations(uint entityId, uint entityType);

        /// <summary>All the associations.</summary>
        DataTable GetAllAssociations();

        /// <summary>Whether the entity is associated with the policy.</summary>
        bool IsEntityAssociatedToPolicy(uint entityId, uint entityType, object policyId);

        /// <summary>The policies that apply to a computer, for a feature.</summary>
        IDictionary ProvideComputerAssociations(string computerName, string feature);

        /// <summary>The policies that apply to a user, for a feature.</summary>
        IDictionary ProvideUserAssociations(string userName, string feature);

        /// <summary>The metadata of the policy templates.</summary>
        DlpPolicy[] GetPolicyTemplatesMetadata();

        /// <summary>The metadata of a policy template.</summary>
        DlpPolicy[] GetPolicyTemplatesMetadata(string templateName);

        /// <summary>The file extension of exported policy templates.</summary>
        string PolicyTemplateFileExtension { get; }

        /// <summary>Whether the name may name a policy template.</summary>
        bool IsValidPolicyTemplateName(string name);

        /// <summary>Stores a new policy template.</summary>
        DlpPolicy CreatePolicyTemplate(string name, string author, string description, string body, bool checkout);

        /// <summary>The body of the default policy template.</summary>
        string GetDefaultPolicyTemplateBody();

        /// <summary>The publisher of the policies.</summary>
        IPolicyPublisher PolicyPublisher { get; set; }

        /// <summary>The publishing configuration of a policy.</summary>
        IConfiguration GetPublishConfig(object policyId);

        /// <summary>Publishes a policy.</summary>
        void PublishPolicy(object policyId, IConfiguration publishConfig, out string policyName);

        /// <summary>Starts publishing policies.</summary>
        IProgressSampler PublishPolicies(IList policies, IConfiguration publishConfig);

        /// <summary>Starts publishing all the policies.</summary>
        IProgressSampler PublishAllPolicies(IConfiguration publishConfig);

        /// <summary>Withdraws a published revision of a policy.</summary>
        void UnpublishPolicy(object policyId, uint revision);

        /// <summary>Whether the log repository can be reached with the account.</summary>
        bool ValidateLogRepositoryAccess(string logRepositoryPath, string domain, string name, string password);

        /// <summary>The media listed in a media list file.</summary>
        IEnumerable GetMediaListFromFile(string fileName);

        /// <summary>Starts importing a device list file; true for a big file that is read in the background.</summary>
        bool StartDeviceListImportFromFile(string deviceListFile, bool distinct);

        /// <summary>The computers of the imported device list.</summary>
        IEnumerable GetDeviceListComputers();

        /// <summary>The directory objects of the types, ids and names (the arrays go together).</summary>
        DirectoryObject[] GetDirectoryObjects(DirectoryObject.ObjectType[] objTypes, uint[] objIds, string[] objNames);
    }
}
