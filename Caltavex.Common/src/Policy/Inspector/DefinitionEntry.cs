using System;
using System.Globalization;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// Identifies a definition (item id null) or one of its items, at a definition revision.
    /// Its text form is "defId#itemId#revision" (itemId empty for a definition); two entries
    /// with the same text name the same node, so the text is used as a key.
    /// </summary>
    [Serializable]
    public class DefinitionEntry
    {
        private const char Separator_ = '#';

        private readonly object defId_;
        private readonly object itemId_;
        private readonly uint defRevision_;

        /// <summary>Creates an entry.</summary>
        public DefinitionEntry(object defId, object itemId, uint defRevision)
        {
            defId_ = defId;
            itemId_ = itemId;
            defRevision_ = defRevision;
        }

        /// <summary>Parses the text form written by <see cref="ToString"/>.</summary>
        /// <exception cref="ArgumentException">The text is not an entry.</exception>
        public DefinitionEntry(string entry)
        {
            if (entry == null) throw new ArgumentNullException("entry");
            string[] parts = entry.Split(Separator_);
            if (parts.Length != 3 || parts[0].Length == 0)
            {
                throw new ArgumentException("Not a definition entry: " + entry, "entry");
            }
            defId_ = ParseId_(parts[0]);
            itemId_ = parts[1].Length == 0 ? null : ParseId_(parts[1]);
            defRevision_ = parts[2].Length == 0 ? 0 : UInt32.Parse(parts[2], CultureInfo.InvariantCulture);
        }

        /// <summary>The id of the definition.</summary>
        public object DefId
        {
            get { return defId_; }
        }

        /// <summary>The id of the item; null when the entry names the definition itself.</summary>
        public object ItemId
        {
            get { return itemId_; }
        }

        /// <summary>The revision of the definition.</summary>
        public uint DefRevision
        {
            get { return defRevision_; }
        }

        /// <summary>The text form "defId#itemId#revision".</summary>
        public override string ToString()
        {
            return string.Join(Separator_.ToString(), new string[] {
                Convert.ToString(defId_, CultureInfo.InvariantCulture),
                Convert.ToString(itemId_, CultureInfo.InvariantCulture),
                defRevision_.ToString(CultureInfo.InvariantCulture) });
        }

        /// <summary>Entries are equal when their text forms are.</summary>
        public override bool Equals(object obj)
        {
            DefinitionEntry other = obj as DefinitionEntry;
            return other != null && other.ToString() == ToString();
        }

        /// <summary>The hash of the text form.</summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        internal static object ParseId_(string text)
        {
            ulong id;
            if (UInt64.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out id))
            {
                return id;
            }
            return text;
        }
    }
}
