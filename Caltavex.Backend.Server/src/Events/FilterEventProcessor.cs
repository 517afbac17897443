/*
 * Drops events that match configured filters. Init requires a tracer from the shared config and
 * turns each child filter element that has both a key and a contains attribute into a substring
 * filter. Process removes every event that any filter matches, logs the filter responsible, and
 * returns false when no events remain.
 */
#region Usings

using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Utils;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

#endregion

namespace Caltavex.Backend.Server.Events
{
	#region FilterEventProcessor
	internal class FilterEventProcessor : IListProcessor
	{
		#region Nested

		private abstract class Filter
		{
			protected readonly string key_;
			protected readonly string value_;

			public abstract bool Match(Event ev);

			protected Filter(string key, string value) { key_ = key; value_ = value; }

			public override string ToString()
			{
				return string.Format("{0}: Key='{1}' Value='{2}'", GetType().Name, key_, value_);
			}
		}

		private class ContainsFilter : Filter
		{
			public ContainsFilter(string key, string value) : base(key, value) { }

			public override bool Match(Event ev)
			{
				if (!ev.Contains(key_))
					return false;

				// An event without the key never matches; otherwise the match is a substring test
				// on that attribute's value.
				return ev[key_].Contains(value_);
			}
		}

		#endregion Nested

		#region Fields

		private Tracer tracer_;
		private List<Filter> filters_;

		#endregion Fields

		#region IListProcessor Members

		public void Init(XmlElement initElement, IDictionary<string, object> config)
		{
			// Get tracer
			string key = XmlUtils.GetAttributeValue(initElement, Lexems.TRACER, true);
			tracer_ = config[key] as Tracer;
			if (null == tracer_)
				throw new ArgumentNullException("config", "Got a null tracer");

			filters_ = new List<Filter>();

			XmlNodeList filterNodes = initElement.SelectNodes(Lexems.FILTER);
			// With no filter elements the filter list stays empty, and Process then keeps every
			// event.
			if (null == filterNodes)
				return;

			foreach (XmlNode node in filterNodes)
			{
				// Elements missing the key attribute or the contains attribute yield null and are
				// skipped without logging.
				Filter filter = CreateFilter_(node);
				if (null != filter)
					filters_.Add(filter);
			}
		}

		public bool Process(IList elements, object info)
		{
			List<Event> eventsToRemove = new List<Event>();
			foreach (Event ev in elements)
			{
				// Find stops at the first matching filter, so only that filter is named in the
				// log.
				Filter f = filters_.Find(delegate(Filter filter) { return filter.Match(ev); });
				if (null != f)
				{
                    tracer_.Warning("Filtering event due to {0}", f.ToString());
                    eventsToRemove.Add(ev);
				}
			}

            // Removal waits until after the loop because changing the list during foreach would
            // invalidate its enumerator.
            eventsToRemove.ForEach(delegate(Event ev) { elements.Remove(ev); });

			return elements.Count > 0;
		}

		#endregion IListProcessor Members

		#region Auxiliaries

		private static Filter CreateFilter_(XmlNode filterNode)
		{
			XmlAttribute keyAttr = filterNode.Attributes[Lexems.KEY];
			if (null == keyAttr)
				return null;
			string key = keyAttr.Value;

			XmlAttribute containsAttr = filterNode.Attributes[Lexems.CONTAINS];
			if (null != containsAttr)
				return new ContainsFilter(key, containsAttr.Value);

			return null;
		}

		#endregion Auxiliaires

		#region Nested

		private static class Lexems
		{
			public const string TRACER = "tracer";
			public const string FILTER = "filter";
			public const string KEY = "key";
			public const string CONTAINS = "contains";
		}

		#endregion Nested
	}
	#endregion FilterEventProcessor
}
