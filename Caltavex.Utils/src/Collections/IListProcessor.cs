using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Caltavex.Utils.Collections
{
    /// <summary>
    /// One step of a processing chain over a list of elements, created from configuration by
    /// type name and set up by <see cref="Init"/>.
    /// </summary>
    public interface IListProcessor
    {
        /// <summary>Sets the processor up from its configuration element and the shared objects named there.</summary>
        void Init(XmlElement initElement, IDictionary<string, object> config);

        /// <summary>Processes the elements; false stops the chain.</summary>
        bool Process(IList elements, object info);
    }
}
