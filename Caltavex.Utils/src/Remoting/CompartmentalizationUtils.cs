using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Caltavex.Utils.Exceptions;

namespace Caltavex.Utils.Remoting
{
    /// <summary>
    /// Checks on the containers (organizational units) a role is limited to.
    /// </summary>
    public static class CompartmentalizationUtils
    {
        private const string ROLE_BACKUP_FILE_ = "RoleBackup.txt";

        /// <summary>
        /// Throws unless every container is one of the allowed ones; no allowed containers (null
        /// or empty) means the role is not limited.
        /// </summary>
        /// <exception cref="SOperationAbortedException">A container lies outside the allowed ones
        /// (COMPARTMENTALIZATION_ACCESS_DENIED).</exception>
        public static void ValidateContainers(IList<uint> allowedContainers, IEnumerable<uint> containers)
        {
            if (allowedContainers == null || allowedContainers.Count == 0 || containers == null) return;
            foreach (uint container in containers)
            {
                if (!allowedContainers.Contains(container))
                {
                    throw SOperationAbortedException.WithFormat(Errors.COMPARTMENTALIZATION_ACCESS_DENIED,
                        "The user is not allowed to access container {0}", container);
                }
            }
        }

        /// <summary>
        /// True when every container of the comma-separated id list is an allowed one; no allowed
        /// containers (null or empty) means the role is not limited.
        /// </summary>
        public static bool IsAllowedContainers(IList<uint> allowedContainers, string containerIds)
        {
            if (allowedContainers == null || allowedContainers.Count == 0) return true;
            foreach (string id in (containerIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!allowedContainers.Contains(uint.Parse(id.Trim()))) return false;
            }
            return true;
        }

        /// <summary>
        /// True when one of the containers to check is an allowed container.
        /// </summary>
        public static bool IsAffecting(IList<uint> allowedContainers, IEnumerable<uint> containersToCheck)
        {
            if (allowedContainers == null || containersToCheck == null) return false;
            foreach (uint container in containersToCheck)
            {
                if (allowedContainers.Contains(container)) return true;
            }
            return false;
        }

        /// <summary>
        /// Joins the ids with the separator, e.g. "1,2,3".
        /// </summary>
        public static string GetStringFromArray(uint[] values, char separator)
        {
            StringBuilder builder = new StringBuilder();
            foreach (uint value in values)
            {
                if (builder.Length > 0) builder.Append(separator);
                builder.Append(value);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Keeps the name of the role last chosen in the console, in the user's application data
        /// folder, so the next login can offer it again.
        /// </summary>
        public static void WriteRoleBackup(string roleName)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Caltavex");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, ROLE_BACKUP_FILE_), roleName ?? string.Empty);
        }
    }
}
