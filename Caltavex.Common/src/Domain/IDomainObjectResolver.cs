using System;

namespace Caltavex.Common.Domain
{
    /// <summary>Resolves users, computers and containers to their keys and their place in the directory tree.</summary>
    public interface IDomainObjectResolver : IDisposable
    {
        /// <summary>The key of the user of the given name, with the keys and types of its containers and its groups.</summary>
        uint GetDomainInfoForUser(string name, out uint[] paths, out uint[] pathTypes, out uint[] groups);

        /// <summary>As <see cref="GetDomainInfoForUser"/>, for the user of the given SID.</summary>
        uint GetDomainInfoForUserBySID(string name, out uint[] paths, out uint[] pathTypes, out uint[] groups);

        /// <summary>The key of the computer of the given name, with the keys and types of its containers and its groups.</summary>
        uint GetDomainInfoForComputer(string name, out uint[] paths, out uint[] pathTypes, out uint[] groups);

        /// <summary>The key of the user of the given name.</summary>
        uint GetUserIdByName(string userName);

        /// <summary>The key of the user of the given SID.</summary>
        uint GetUserIdBySID(string userSID);

        /// <summary>The key of the computer of the given name.</summary>
        uint GetComputerId(string name);

        /// <summary>The keys of the containers above a container, and its distinguished name.</summary>
        uint GetDomainInfoForContainer(uint containerID, out uint[] paths, out string dn);

        /// <summary>The objects of the given types and keys; objects no longer stored keep the given names.</summary>
        DirectoryObject[] GetDirectoryObjects(DirectoryObject.ObjectType[] types, uint[] pks, string[] names);

        /// <summary>How many levels a user or computer lies below a container (negative when not below it).</summary>
        int CalculateDistanceFromOU(uint entityPk, DirectoryObject.ObjectType userOrComputer, uint ouPk);
    }
}
