using System;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Utils.Xml;

namespace Caltavex.Common.Login
{
    /// <summary>
    /// The console roles, kept as XML in the server's configuration ("userRoleManagerXml"):
    /// <c>&lt;roles&gt;&lt;role name=".." sid=".." domainPartition=".."&gt;&lt;rights resource=".." value="Read, Write"/&gt;...&lt;/role&gt;...&lt;/roles&gt;</c>.
    /// A role is held by the members of the Windows group of its SID.
    /// </summary>
    [Serializable]
    public class RoleManager
    {
        private string xml_;

        /// <summary>Reads the roles from their XML.</summary>
        public RoleManager(string xml)
        {
            Reset(xml);
        }

        /// <summary>Replaces the roles by those of the XML.</summary>
        public void Reset(string xml)
        {
            XmlUtils.LoadXml(xml);
            xml_ = xml;
        }

        /// <summary>The names of the roles.</summary>
        public string[] RoleNames
        {
            get
            {
                List<string> names = new List<string>();
                foreach (XmlElement role in Root_.GetElementsByTagName("role"))
                {
                    names.Add(role.GetAttribute("name"));
                }
                return names.ToArray();
            }
        }

        /// <summary>A property (attribute) of a role; empty when the role lacks it.</summary>
        /// <exception cref="ArgumentException">There is no such role.</exception>
        public string GetRoleProperty(string roleName, string propertyName)
        {
            return GetRole_(roleName).GetAttribute(propertyName);
        }

        /// <summary>The rights of a role.</summary>
        /// <exception cref="ArgumentException">There is no such role.</exception>
        public AccessRights GetAccessRights(string roleName)
        {
            AccessRights rights = new AccessRights();
            foreach (XmlElement entry in GetRole_(roleName).GetElementsByTagName("rights"))
            {
                rights.AddRights(entry.GetAttribute("resource"),
                    (AccessRights.Rights)Enum.Parse(typeof(AccessRights.Rights), entry.GetAttribute("value")));
            }
            return rights;
        }

        private XmlElement Root_
        {
            get { return XmlUtils.LoadXml(xml_).DocumentElement; }
        }

        private XmlElement GetRole_(string roleName)
        {
            foreach (XmlElement role in Root_.GetElementsByTagName("role"))
            {
                if (role.GetAttribute("name") == roleName)
                {
                    return role;
                }
            }
            throw new ArgumentException("No such role: " + roleName);
        }

        /// <summary>The roles as their XML.</summary>
        public override string ToString()
        {
            return xml_;
        }
    }
}
