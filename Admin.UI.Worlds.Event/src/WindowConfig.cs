/*
 * Reads a window's settings once, at construction, from the windowConfig child of an XML element,
 * then answers whether a click should fetch the full event for a given data source type.
 */
using System;
using System.Xml;

using Caltavex.Utils.Xml;

using Caltavex.Common.Queries;

using DataSourceType = Caltavex.Common.Queries.DataSource.Types;

namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
	public class WindowConfig
	{
		#region Xml

		private static class Xml
		{
			#region Tags

			public const string TAG_WINDOW_CONFIG = "windowConfig";
			
			#endregion // Tags

			#region Attributes

			public const string ATTR_DATA_SOURCE_TYPE	      = "dataSourceType";
			public const string ATTR_FETCH_FULL_EVENT_ON_CLICK = "fetchFullEventOnClick";

			#endregion //Attributes
		}

		#endregion // Xml

		readonly DataSourceType dataSourceType_;
		bool fetchFullEventOnClick_;

		public WindowConfig(XmlElement initElement)
		{
			XmlElement configElem = initElement.GetFirstMatchingChildXmlElement(Xml.TAG_WINDOW_CONFIG, true);
			string dataSourceTypeStr = configElem.GetAttributeValue(Xml.ATTR_DATA_SOURCE_TYPE, true);
			// Matching ignores case; an unknown name makes Enum.Parse throw, so construction
			// fails.
			dataSourceType_ = (DataSourceType) Enum.Parse(typeof(DataSourceType), dataSourceTypeStr, true);
			
			string fetchFullEventOnClickStr = configElem.GetAttributeValue(Xml.ATTR_FETCH_FULL_EVENT_ON_CLICK, true);
			// bool.Parse accepts only "true" or "false", in any case, and throws otherwise.
			fetchFullEventOnClick_ = bool.Parse(fetchFullEventOnClickStr);
		}

		public bool FetchFullEventOnClick(Caltavex.Common.Queries.DataSource.Types dsType)
		{
			// The flag counts only for the configured type: with the flag true, any other type
			// still gives false.
			return dsType == dataSourceType_ && fetchFullEventOnClick_;
		}
	}
}
