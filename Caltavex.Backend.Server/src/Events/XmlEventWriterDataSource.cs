/*
 * Adapts an XmlWriter to the event-writer interface: elements are opened and closed through it,
 * and each event is written as the XML returned by its ToXml, at the writer's current position.
 */
using System;
using System.Collections;
using Caltavex.Common.Events;
using System.Xml;

namespace Caltavex.Backend.Server.Events {

	public class XmlEventWriterDataSource : IEventWriterDataSource {
		private XmlWriter _xmlWriter;
		/// <summary>
		/// Counts the elements opened through this object; WriteEndElement refuses at zero, so it
		/// never closes elements opened elsewhere on the writer.
		/// </summary>
		private int _nestingLevel;

		public XmlEventWriterDataSource(XmlWriter xmlWriter) {
			if(xmlWriter == null) {
				throw new ArgumentNullException("xmlWriter");
			}
			_xmlWriter = xmlWriter;
			_nestingLevel = 0;
		}

		#region IEventWriterDataSource Members

		public void WriteStartElement(string name) {
			_xmlWriter.WriteStartElement(name);
			_nestingLevel++;
		}

		public void WriteEndElement() {
			if(_nestingLevel == 0) {
				throw new InvalidOperationException("No start item has been opened");
			}
			_xmlWriter.WriteEndElement();
			_nestingLevel--;
		}

		public void WriteEvent(EventSource source, Event ev) {
			ev.ToXml().WriteTo(_xmlWriter);
		}

      public void WriteEvents(EventSource source, IList events) {
         foreach (Event ev in events) {
            WriteEvent(source, ev);
         }
      }
		#endregion
	}
}
