using System;
using System.Globalization;
using System.Xml;

using Caltavex.Utils;
using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// Base of the rules and predicates stored as a <see cref="DefItem"/>. The object's own fields
    /// are kept as the attributes of one XML element in the item's Value (with a "version"
    /// attribute); the objects it holds are kept as the item's named children.
    /// </summary>
    [Serializable]
    public abstract class BaseDefItemStorable : IDefItemStorable
    {
        /// <summary>
        /// The attribute holding the version of the stored form.
        /// </summary>
        public const string ATTR_VERSION = "version";

        /// <summary>
        /// The item the object is stored in.
        /// </summary>
        protected DefItem defItem_;

        #region ctors

        /// <summary>
        /// Reads the object from a stored item; an item with an empty value gets the defaults.
        /// </summary>
        protected BaseDefItemStorable(DefItem item)
        {
            ArgumentGuard.NotNull(item, "item");
            defItem_ = item;
            Load_();
        }

        /// <summary>
        /// Creates a new object, with default values, in a new item of the definition.
        /// </summary>
        protected BaseDefItemStorable(PolicyDefinition def)
        {
            ArgumentGuard.NotNull(def, "def");
            defItem_ = def.GenerateDefItem(string.Empty, string.Empty, string.Empty);
            InitDefaults_();
        }

        /// <summary>
        /// Copies an object into a new item; keepId keeps the id and the built-in flag, otherwise
        /// the copy is a new unsaved item.
        /// </summary>
        protected BaseDefItemStorable(BaseDefItemStorable copyObject, bool keepId)
        {
            ArgumentGuard.NotNull(copyObject, "copyObject");
            DefItem source = copyObject.ToDefItem();
            defItem_ = DefItem.CreateDefItem(keepId ? source.Id : null, source, source.Definition, keepId && source.BuiltIn);
            Load_();
        }

        #endregion ctors

        #region Properties

        /// <summary>The item id; null until the item is stored.</summary>
        public object Id
        {
            get { return defItem_.Id; }
        }

        /// <summary>The item name.</summary>
        public string Name
        {
            get { return defItem_.Name; }
            set { defItem_.Name = value; }
        }

        /// <summary>The item description.</summary>
        public string Description
        {
            get { return defItem_.Description; }
            set { defItem_.Description = value; }
        }

        /// <summary>Whether the item is built in (cannot be edited).</summary>
        public bool BuiltIn
        {
            get { return defItem_.BuiltIn; }
        }

        #endregion Properties

        /// <summary>
        /// Returns a copy; keepId keeps the item id, otherwise the copy is a new item.
        /// </summary>
        public abstract object Clone(bool keepId);

        /// <summary>
        /// Writes the object's fields and children to its item and returns the item.
        /// </summary>
        public DefItem ToDefItem()
        {
            return ToDefItem(true);
        }

        /// <summary>
        /// Returns the object's item; with commit, the fields and children are written to it first.
        /// </summary>
        public DefItem ToDefItem(bool commit)
        {
            if (commit)
            {
                CommitToDefItem_();
            }
            return defItem_;
        }

        /// <summary>
        /// The stored XML form of the object's fields.
        /// </summary>
        public override string ToString()
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement(XmlTag_));
            WriteToXml_(doc);
            XmlUtils.SetAttributeValue(doc.DocumentElement, ATTR_VERSION, Version_.ToString(CultureInfo.InvariantCulture), false);
            return doc.OuterXml;
        }

        #region To override

        /// <summary>The name of the element holding the fields.</summary>
        protected abstract string XmlTag_ { get; }

        /// <summary>The version written with the fields.</summary>
        protected abstract int Version_ { get; }

        /// <summary>Sets the fields to their defaults.</summary>
        protected abstract void InitDefaults_();

        /// <summary>Reads the fields from the stored XML.</summary>
        protected abstract void InitFromXml_(XmlDocument baseXml);

        /// <summary>Writes the fields to the document element.</summary>
        protected abstract void WriteToXml_(XmlDocument baseXml);

        /// <summary>Reads the held objects from the item's children.</summary>
        protected virtual void FillChildrenFromDefItem_()
        {
        }

        /// <summary>Writes the fields and the held objects to the item.</summary>
        protected virtual void CommitToDefItem_()
        {
            defItem_.Value = ToString();
        }

        #endregion To override

        #region Helpers

        /// <summary>
        /// Returns the child item of that name, or null.
        /// </summary>
        protected DefItem GetChildItem_(string name)
        {
            IDefItemNode node;
            if (defItem_.Children == null || !defItem_.Children.TryGetValue(name, out node))
            {
                return null;
            }
            DefItemRef itemRef = node as DefItemRef;
            return itemRef != null ? itemRef.TargetItem : node as DefItem;
        }

        /// <summary>
        /// Reads an enum attribute given by name or number; a missing attribute gives the default.
        /// </summary>
        protected static T GetEnumAttribute_<T>(XmlDocument baseXml, string name, T defaultValue) where T : struct
        {
            string value = XmlUtils.GetAttributeValue(baseXml.DocumentElement, name);
            return string.IsNullOrEmpty(value) ? defaultValue : (T)Enum.Parse(typeof(T), value, true);
        }

        /// <summary>
        /// Writes an enum attribute as its number.
        /// </summary>
        protected static void SetEnumAttribute_(XmlDocument baseXml, string name, Enum value)
        {
            XmlUtils.SetAttributeValue(baseXml.DocumentElement, name, Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture), false);
        }

        private void Load_()
        {
            if (string.IsNullOrEmpty(defItem_.Value))
            {
                InitDefaults_();
            }
            else
            {
                InitFromXml_(XmlUtils.LoadXml(defItem_.Value));
            }
            FillChildrenFromDefItem_();
        }

        #endregion Helpers
    }
}
