using System.Collections.Generic;

namespace Caltavex.Utils.IIS
{
    /// <summary>
    /// Settings of an application pool, by IIS property name (e.g. "IdleTimeout").
    /// </summary>
    public class AppPoolParams
    {
        private readonly Dictionary<string, object> properties_ = new Dictionary<string, object>();

        /// <summary>
        /// Sets a property.
        /// </summary>
        public void AddProperty(string name, object value)
        {
            properties_[name] = value;
        }

        internal IDictionary<string, object> Properties
        {
            get { return properties_; }
        }
    }
}
