using System;

namespace Caltavex.Common.Domain
{
    /// <summary>
    /// An object of the directory the server synchronises (a domain, container, group, user,
    /// computer...), as the console shows it and the server stores it: its type, its key in the
    /// server's tables and the names the directory gives it.
    /// </summary>
    [Serializable]
    public class DirectoryObject
    {
        /// <summary>The kinds of directory object. A flag set, so a filter combines several kinds.</summary>
        [Flags]
        public enum ObjectType
        {
            Unknown = 0,
            User = 1 << 0,
            Computer = 1 << 1,
            Group = 1 << 2,
            OrganizationalUnit = 1 << 3,
            Domain = 1 << 4,
            Container = 1 << 5,
            Organization = 1 << 6,
            Root = 1 << 7,
            Forest = 1 << 8,
            Device = 1 << 9,
            MobileDeviceUser = 1 << 10,
            Mobile = 1 << 11,
            InetOrgPerson = 1 << 12,
            SecGroup = 1 << 13,
            VIRTUAL_OU = 1 << 14,
            DomainPartition = 1 << 15,
            DefaultNamingContext = 1 << 16,
            Configuration = 1 << 17,
            Schema = 1 << 18,
            SID = 1 << 19,
            MobileDevice = 1 << 20,
            LDAP_USER = 1 << 21,
            Member = 1 << 22,
            Client = 1 << 23,
            CN = 1 << 24,
            DC = 1 << 25,
            REGISTERED_USER = 1 << 26,
            REGISTERED_USER_GROUP = 1 << 27,
            MapObject = 1 << 28,
            All = (1 << 29) - 1,

            None = Unknown,
            NONE = Unknown,
            USER = User,
            COMPUTER = Computer,
            CONTAINER = Container,
            ROOT = Root,
            OU = OrganizationalUnit,
            OrganizationUnit = OrganizationalUnit,
            ORGANIZATIONAL_UNIT = OrganizationalUnit,
            UserGroup = Group,
            Groups = Group,
            // The server stores a virtual OU as an organizational unit marked IsVirtual, the one
            // kind of container it reads that mark back for.
            ADVirtualOU = OrganizationalUnit,
            ET_DIRECTORY_OBJECT_USER = User,
            ET_DIRECTORY_OBJECT_COMPUTER = Computer,
            ET_DIRECTORY_OBJECT_GROUP = Group,
            ET_DIRECTORY_OBJECT_CONTAINER = Container,
            ALL_TYPES = All,
            AllDomainObjects = All,
            PERSONNAL_OBJECT = REGISTERED_USER,
            ENDPOINT_DEVICE = Device,
            ComputersUnit = Container
        }

        /// <summary>A user name as the agent reported it, and the directory name it stands for.</summary>
        [Serializable]
        public class TranslationCacheEntry
        {
            /// <summary>Creates an entry.</summary>
            public TranslationCacheEntry(string reportedName, string directoryName, ObjectType type)
            {
                ReportedName = reportedName;
                DirectoryName = directoryName;
                Type = type;
            }

            /// <summary>The name as reported.</summary>
            public string ReportedName { get; private set; }

            /// <summary>The directory name it translates to.</summary>
            public string DirectoryName { get; private set; }

            /// <summary>The kind of object.</summary>
            public ObjectType Type { get; private set; }
        }

        private DirectoryObject(ObjectType type, uint id, string name)
        {
            Type = type;
            Id = id;
            Name = name;
        }

        /// <summary>The kind of object.</summary>
        public ObjectType Type { get; set; }

        /// <summary>The object's key in the server's tables (0 before it is stored).</summary>
        public uint Id { get; set; }

        /// <summary>Whether the server stores the object (built from a stored row).</summary>
        public bool Exists { get; private set; }

        /// <summary>The display name.</summary>
        public string Name { get; set; }

        /// <summary>The distinguished name.</summary>
        public string DistinguishedName { get; set; }

        /// <summary>The distinguished name as the directory gives it in full.</summary>
        public string FullDistinguishedName { get; set; }

        /// <summary>The directory GUID.</summary>
        public Guid Guid { get; set; }

        /// <summary>The security identifier (users and groups).</summary>
        public string SID { get; set; }

        /// <summary>The description (groups).</summary>
        public string Description { get; set; }

        /// <summary>The name the object is reached by: the host name of a computer, domain\user of a user.</summary>
        public string AccessibleName { get; set; }

        /// <summary>The NetBIOS logon name of a user (NetBIOS domain name and account).</summary>
        public string NetBiosName { get; set; }

        /// <summary>The NetBIOS logon name of a user as domain\account, lower case.</summary>
        public string ActualNetBiosName { get; set; }

        /// <summary>The level of a container in the tree.</summary>
        public LevelType LevelType { get; set; }

        /// <summary>Whether a container is a virtual OU of the server rather than of the directory.</summary>
        public bool IsVirtualOU { get; set; }

        /// <summary>An object the server stores under the given key.</summary>
        public static DirectoryObject ExistingObject(ObjectType type, uint id)
        {
            return new DirectoryObject(type, id, null) { Exists = true };
        }

        /// <summary>An object the server no longer stores, known by its type, key and name only.</summary>
        public static DirectoryObject NonExistingObject(ObjectType type, uint id, string name)
        {
            return new DirectoryObject(type, id, name);
        }

        /// <summary>An organizational unit read from the directory.</summary>
        public static DirectoryObject OU(string distinguishedName, Guid guid)
        {
            return FromDirectory_(ObjectType.OrganizationalUnit, distinguishedName, guid, distinguishedName);
        }

        /// <summary>A domain read from the directory.</summary>
        public static DirectoryObject Domain(string distinguishedName, Guid guid)
        {
            DirectoryObject domain = FromDirectory_(ObjectType.Domain, distinguishedName, guid, distinguishedName);
            domain.LevelType = LevelType.Domain;
            return domain;
        }

        /// <summary>A group read from the directory.</summary>
        public static DirectoryObject Group(string name, Guid guid, string distinguishedName, string sid, string description)
        {
            DirectoryObject group = FromDirectory_(ObjectType.Group, name, guid, distinguishedName);
            group.SID = sid;
            group.Description = description;
            return group;
        }

        /// <summary>A user read from the directory.</summary>
        public static DirectoryObject User(string name, Guid guid, string distinguishedName, string netBiosName, string sid,
            string actualNetBiosName)
        {
            DirectoryObject user = FromDirectory_(ObjectType.User, name, guid, distinguishedName);
            user.NetBiosName = netBiosName;
            user.SID = sid;
            user.ActualNetBiosName = actualNetBiosName;
            return user;
        }

        /// <summary>A computer read from the directory, with the host name it is reached by.</summary>
        public static DirectoryObject Computer(string name, Guid guid, string distinguishedName, string accessibleName)
        {
            DirectoryObject computer = FromDirectory_(ObjectType.Computer, name, guid, distinguishedName);
            computer.AccessibleName = accessibleName;
            return computer;
        }

        private static DirectoryObject FromDirectory_(ObjectType type, string name, Guid guid, string distinguishedName)
        {
            return new DirectoryObject(type, 0, name)
            {
                Guid = guid,
                DistinguishedName = distinguishedName,
                FullDistinguishedName = distinguishedName
            };
        }

        /// <summary>The name of the object.</summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
