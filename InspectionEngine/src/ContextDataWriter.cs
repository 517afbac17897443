/*
 * Serializes an incident, expected to be a Context, into an XML string built in a new XmlDocument.
 * It reports no associated files to the IncidentDataWriter base.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex
{
    public class ContextDataWriter : IncidentDataWriter
    {
        public ContextDataWriter(Tracer tracer) : base(tracer) {}

        /// <summary>
        /// Converts the incident data to string using specific format.
        /// <param name="incident">The incident.</param>
        /// </summary>
        protected override string ConvertIncidentDataToString_(object incident)
        {
            // A new XmlDocument is created on each call, so no XML state is shared between
            // conversions.
            Context context = incident as Context;
            XmlDocument xmlDoc = new XmlDocument();
            return XmlUtils.ToString(context.ToXml(xmlDoc), true);
        }

        protected override Dictionary<int, string> RetrieveIncidentFileNames_(object incident)
        {
            // Each call returns a new empty dictionary, so a caller may change it without
            // affecting later results.
            return new Dictionary<int, string>();
        }
    }
}
