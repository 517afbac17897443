using System.Collections.Generic;
using System.Xml;

namespace Caltavex.Common.Domain
{
    /// <summary>Reads a directory (Active Directory, eDirectory) for the server's synchronisation and authentication.</summary>
    public interface IDirectoryProvider
    {
        /// <summary>Sets the provider up from its settings.</summary>
        void Init(DirectoryProviderConfig config);

        /// <summary>Checks the directory can be read with the settings; throws when it cannot.</summary>
        void Validate();

        /// <summary>Starts a synchronisation, incremental when possible from the state kept in the element; true when incremental.</summary>
        bool BeginSynchronization(bool tryIncremental, XmlElement config);

        /// <summary>Starts a synchronisation as the two-argument form does; gives the name of the directory server it reads.</summary>
        bool BeginSynchronization(bool tryIncremental, XmlElement config, out string dcName);

        /// <summary>Ends a synchronisation, keeping the state the next incremental one starts from in the element.</summary>
        void EndSynchronization(XmlElement config);

        /// <summary>The domains and organizational units.</summary>
        IEnumerable<DirectoryObject> GetAllDomainsAndOUs();

        /// <summary>The groups.</summary>
        IEnumerable<DirectoryObject> GetAllGroups();

        /// <summary>The users.</summary>
        IEnumerable<DirectoryObject> GetAllUsers();

        /// <summary>The computers.</summary>
        IEnumerable<DirectoryObject> GetAllComputers();

        /// <summary>The distinguished names of the groups the object of the given DN belongs to.</summary>
        string[] GetGroupsMemberships(string dn);

        /// <summary>The user name of the given user id.</summary>
        string GetUsername(string userID);

        /// <summary>Checks a user's password against the directory.</summary>
        bool AuthenticateUser(string userID, string password, out string username);

        /// <summary>The directory GUID of the named computer; empty when not found.</summary>
        string GetMachineGuid(string machineName);

        /// <summary>The number of objects read per page.</summary>
        int PageSize { get; set; }
    }
}
