using System;
using System.Collections.Generic;
using System.Text;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// Reads and writes the children column of a definition item: one "defId#itemId#revision#path"
    /// record per child, records separated by ';' and the path escaped, for example
    /// "1073741830#12#3#Channel".
    /// </summary>
    public static class DefinitionRelationParsers
    {
        private const char RecordSeparator_ = ';';

        /// <summary>The children text of the given children (keyed by path); empty for none.</summary>
        public static string GetChildrenString(IDictionary<string, IDefItemNode> children)
        {
            if (children == null)
            {
                return string.Empty;
            }
            StringBuilder result = new StringBuilder();
            foreach (KeyValuePair<string, IDefItemNode> child in children)
            {
                if (result.Length > 0)
                {
                    result.Append(RecordSeparator_);
                }
                result.Append(child.Value.Entry).Append('#').Append(Uri.EscapeDataString(child.Key));
            }
            return result.ToString();
        }

        /// <summary>Parses a children text into the entries of the children, keyed by path.</summary>
        public static IDictionary<string, DefinitionEntry> ParseChildrenString(string children)
        {
            Dictionary<string, DefinitionEntry> result = new Dictionary<string, DefinitionEntry>();
            if (string.IsNullOrEmpty(children))
            {
                return result;
            }
            foreach (string record in children.Split(RecordSeparator_))
            {
                int pathStart = NthIndexOf_(record, '#', 3);
                if (pathStart < 0)
                {
                    throw new FormatException("Invalid children record: " + record);
                }
                result[Uri.UnescapeDataString(record.Substring(pathStart + 1))] =
                    new DefinitionEntry(record.Substring(0, pathStart));
            }
            return result;
        }

        private static int NthIndexOf_(string text, char c, int n)
        {
            int index = -1;
            for (int i = 0; i < n; ++i)
            {
                index = text.IndexOf(c, index + 1);
                if (index < 0)
                {
                    break;
                }
            }
            return index;
        }
    }
}
