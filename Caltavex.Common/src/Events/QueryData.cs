using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Caltavex.Common.Events
{
    /// <summary>
    /// What to look for when a log query is opened from outside the console's Logs world (the
    /// command line of a second console instance, a link): a value per field. Passed between
    /// processes as XML through <see cref="XmlSerializer"/>.
    /// </summary>
    [Serializable]
    public class QueryData
    {
        /// <summary>The fields a query may be opened with.</summary>
        public enum Fields
        {
            USER,
            COMPUTER,
            SCOPE,
            ID,
            TIMESTAMP,
            MODEL,
            CLASS,
            ROUTER,
            FILE,
            DESTINATION,
            IM_PROTOCOL,
            OS
        }

        /// <summary>One field's value.</summary>
        [Serializable]
        public class Entry
        {
            /// <summary>The field.</summary>
            [XmlAttribute]
            public Fields Field { get; set; }

            /// <summary>Its value.</summary>
            [XmlAttribute]
            public string Value { get; set; }
        }

        private readonly List<Entry> items_ = new List<Entry>();

        /// <summary>The fields given, as the XML holds them.</summary>
        public List<Entry> Entries
        {
            get { return items_; }
        }

        /// <summary>A field's value; null when not given.</summary>
        [XmlIgnore]
        public string this[Fields field]
        {
            get
            {
                Entry entry = items_.Find(i => i.Field == field);
                return entry == null ? null : entry.Value;
            }
            set
            {
                items_.RemoveAll(i => i.Field == field);
                if (value != null)
                {
                    items_.Add(new Entry { Field = field, Value = value });
                }
            }
        }
    }
}
