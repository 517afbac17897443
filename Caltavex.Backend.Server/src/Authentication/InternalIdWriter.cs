/*
 * Plugs into a list-processing pipeline and forwards an internal-ID update context to a configured
 * data source. Init looks up a tracer and a data source in the config dictionary, using keys named
 * by attributes of the init XML element. Process then hands its info argument to that data source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Common.Authentication;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Authentication
{
    /// <summary>
    /// Init must run before Process, which uses the tracer and data source that Init sets.
    /// </summary>
    public class InternalIdWriter : IListProcessor
    {
        private Tracer m_tracer;
        private IInternalIdUpdatable m_dataSource;

        public void Init(XmlElement initElement, IDictionary<string, object> config)
        {
            string tracerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.TracerKey, true);
            string datasourceKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.DataSourceKey, true);
            // The indexer throws if a key is missing, and the cast throws if the stored object has
            // the wrong type.
            m_tracer = (Tracer)config[tracerKey];
            m_dataSource = (IInternalIdUpdatable)config[datasourceKey];

            string argExcStr = "config[{0}] = null";
            // These checks catch keys that are present but hold null.
            if (m_tracer == null) throw new ArgumentException(string.Format(argExcStr, tracerKey));
            if (m_dataSource == null) throw new ArgumentException(string.Format(argExcStr, datasourceKey));
        }

        public bool Process(IList elements, object info)
        {
            // The elements list is ignored; info must be an UpdateInternalIdContext or the cast
            // throws.
            UpdateInternalIdContext ctx = (UpdateInternalIdContext)info;
            m_dataSource.UpdateInternalId(ctx);
            m_tracer.Debug("Activate UpdateInternalId for {0}",m_dataSource.GetType().ToString());
            // True is returned whenever UpdateInternalId returns without throwing.
            return true;
        }

        public abstract class InitAttributes
        {
            protected InitAttributes() { }
            public const string TracerKey = "tracerKey";
            public const string DataSourceKey = "datasourceKey";
        }
    }
}
