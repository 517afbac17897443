using System;
using System.Collections.Generic;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The names and values an import would add (policy names, definition names, and item names
    /// and values by definition id), sent to the server, which answers with the ones that already
    /// exist.
    /// </summary>
    [Serializable]
    public class CollisionsCheckList
    {
        /// <summary>The names and values of one check.</summary>
        [Serializable]
        public class CollisionsCheck
        {
            private readonly List<string> policyNames_ = new List<string>();
            private readonly List<string> defNames_ = new List<string>();
            private readonly Dictionary<object, List<string>> itemNames_ = new Dictionary<object, List<string>>();
            private readonly Dictionary<object, List<string>> itemValues_ = new Dictionary<object, List<string>>();

            /// <summary>Policy names.</summary>
            public List<string> PolicyNames
            {
                get { return policyNames_; }
            }

            /// <summary>Definition names.</summary>
            public List<string> DefNames
            {
                get { return defNames_; }
            }

            /// <summary>Item names, by definition id.</summary>
            public Dictionary<object, List<string>> ItemNames
            {
                get { return itemNames_; }
            }

            /// <summary>Item values, by definition id.</summary>
            public Dictionary<object, List<string>> ItemValues
            {
                get { return itemValues_; }
            }
        }

        private readonly CollisionsCheck generalCheck_ = new CollisionsCheck();

        /// <summary>The names and values to check.</summary>
        public CollisionsCheck GeneralCheck
        {
            get { return generalCheck_; }
        }
    }
}
