using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Caltavex.Utils;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// Helpers of policy export and import: the temporary folders an export is written to and
    /// an import is extracted to, their zipping, and the export descriptor ("ExportDescriptor.dat")
    /// that lists the exported files.
    /// </summary>
    public static class PolicyExportImportUtils
    {
        private const string DescriptorFileName_ = "ExportDescriptor.dat";

        /// <summary>Creates a new empty folder (named with the prefix and a new GUID) in the parent folder.</summary>
        public static string CreateTempSubFolder(string parentFolder, string prefix)
        {
            string path = Path.Combine(parentFolder, (prefix ?? string.Empty) + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>Zips the folder into the zip file, then deletes the folder.</summary>
        public static void ZipAndDeleteDirectory(string zipPath, string folder)
        {
            CompressionUtils.CreateZip32(zipPath, folder);
            Directory.Delete(folder, true);
        }

        /// <summary>Extracts the zip file to a new folder in the parent folder and returns the new folder.</summary>
        public static string ExtractZipToNewTempSubFolder(string parentFolder, string zipPath)
        {
            string folder = CreateTempSubFolder(parentFolder, string.Empty);
            CompressionUtils.ExtractZip32(zipPath, folder);
            return folder;
        }

        /// <summary>Extracts the zip file to a new folder in the temporary folder and returns the new folder.</summary>
        public static string ExtractZipToNewTempFolder(string zipPath)
        {
            return ExtractZipToNewTempSubFolder(Path.GetTempPath(), zipPath);
        }

        /// <summary>As <see cref="ExtractZipToNewTempFolder(string)"/>, impersonating the user (who can read the zip file).</summary>
        public static string ExtractZipToNewTempFolder(string zipPath, WindowsUserImpersonator impersonator)
        {
            impersonator.Impersonate();
            try
            {
                return ExtractZipToNewTempFolder(zipPath);
            }
            finally
            {
                impersonator.Dispose();
            }
        }

        /// <summary>Deletes the folder and its content if it exists (nothing for null).</summary>
        public static void DeleteDirectoryIfExists(string folder)
        {
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>As <see cref="DeleteDirectoryIfExists(string)"/>, impersonating the user.</summary>
        public static void DeleteDirectoryIfExists(string folder, WindowsUserImpersonator impersonator)
        {
            impersonator.Impersonate();
            try
            {
                DeleteDirectoryIfExists(folder);
            }
            finally
            {
                impersonator.Dispose();
            }
        }

        /// <summary>
        /// Reads the export descriptor of an extracted export: "ExportType"; for a policy
        /// "ExportedPolicyFileName" and "IsBuiltInPolicy"; for items "ExportedItemsFileName",
        /// "RootEntries" and "ExportedRelationsTableFileName"; and "ExportedDefinitionsFileNames".
        /// </summary>
        public static IDictionary<string, object> LoadExportDescriptorFile(string folder)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(Path.Combine(folder, DescriptorFileName_));
            XmlElement root = doc.DocumentElement;
            Dictionary<string, object> result = new Dictionary<string, object>();
            string type = root.GetAttribute("type");
            if (type.Length > 0)
            {
                result["ExportType"] = Enum.Parse(typeof(ExportImportType), type);
            }
            XmlElement policy = root["policy"];
            if (policy != null)
            {
                result["ExportedPolicyFileName"] = XmlUtils.GetAttributeValue(policy, "path", true);
                result["IsBuiltInPolicy"] = Boolean.Parse(XmlUtils.GetAttributeValue(policy, "builtIn", true));
            }
            XmlElement items = root["defItems"];
            if (items != null)
            {
                result["ExportedItemsFileName"] = XmlUtils.GetAttributeValue(items, "path", true);
                result["RootEntries"] = ChildPaths_(items, "root", "entry");
                XmlElement relations = root["relations"];
                result["ExportedRelationsTableFileName"] = relations == null ? null : relations.GetAttribute("path");
            }
            XmlElement definitions = root["definitions"];
            if (definitions != null)
            {
                result["ExportedDefinitionsFileNames"] = ChildPaths_(definitions, "definition", "path");
            }
            return result;
        }

        private static IList<string> ChildPaths_(XmlElement parent, string name, string attribute)
        {
            List<string> result = new List<string>();
            foreach (XmlNode node in parent.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child != null && child.Name == name)
                {
                    result.Add(child.GetAttribute(attribute));
                }
            }
            return result;
        }
    }
}
