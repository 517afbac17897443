using System;
using System.Resources;

using Caltavex.Common.Events;
using Caltavex.Common.Queries;
using Caltavex.Protector.Admin.UI.Worlds.Events.Controls.QueryFilters;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.QueryFilters
{
	/// <summary>
	/// This class serves as a factory for IQueryFilterControl. 
	/// The class accepts an IQueryFilter object and an EventLocalizer,
	/// and produces an IQueryFilterControl of the required type.
	/// The produced control is loaded the supplied filter data
	/// and is connected to the accepted event localizer object.
	/// </summary>
	public static class QueryFilterControlFactory
	{
		static QueryFilterControlFactory()
		{
			// GetControl throws until Initialize has been called.
			_initialized = false;
		}

		#region Public

		/// <summary>
		/// Initializes the class with the supplied EventLocalizer.
		/// The EventLocalizer will be used by the produced IQueryFilterControl objects
		/// to convert integer event codes to their string representation.
		/// </summary>
		/// <param name="eventLocalizer"></param>
		/// <param name="resourceManager"> </param>
		public static void Initialize(EventLocalizer eventLocalizer, ResourceManager resourceManager)
		{
			if(eventLocalizer == null)
				throw new ArgumentNullException("eventLocalizer");
			if(resourceManager == null)
				throw new ArgumentNullException("resourceManager");
			// A later call replaces the localizer and resource manager, but only for controls made
			// after it.
			_eventLocalizer = eventLocalizer;
			_resourceManager = resourceManager;
			_initialized = true;
		}

		/// <summary>
		/// Accepts an IQueryFilter object and produces the
		/// required control and returns it to the caller.
		/// </summary>
		/// <param name="filter"></param>
		///    The filter object that the caller wishes to get an
		/// 	IQueryFilterControl control to display.
		/// <returns></returns>
		public static IQueryFilterControl GetControl(IQueryFilter filter)
		{
			if(! _initialized)
				throw new InvalidOperationException("Class is not initialized");
			if(filter == null)
			    throw new ArgumentNullException("filter");
			IQueryFilterControl control = null;
			// The first matching type wins, so a subclass filter must be tested before its base
			// type.
			if (filter is TimeFilter)
			{
				control = new ExtendedTimeQueryFilterControl();
			}
			else if (filter is TextFilter)
			{
				control = new TextQueryFilterControl();
			}
			else if (filter is EnumerationFilter)
			{
				control = new EnumerationQueryFilterControl();
			}
			else if (filter is StorageSizeFilter)
			{
				control = new StorageSizeFilterControl();
			}
			else if (filter is DelegatedFilter)
			{
				// VendorName is the only delegated subtype with an editor. Any other subtype
				// throws instead of returning null.
				DelegatedFilter.SubTypes subType = ((DelegatedFilter)filter).SubType;
				switch (subType)
				{
					case DelegatedFilter.SubTypes.VendorName:
						control = new VendorNameQueryFilterControl();
						break;
					default:
						throw new ArgumentException("unknown delegated filter type");
				}
			}
			else
				throw new ArgumentException("unknown filter type");

			// Every control shares the same static localizer and resource manager. The control
			// validates the filter type again and throws on a mismatch.
			control.Initialize(filter, _eventLocalizer, _resourceManager);
			return control;
		}

		#endregion

		#region Private

		private static EventLocalizer _eventLocalizer;
		private static ResourceManager _resourceManager;
		private static bool _initialized;

		#endregion
	}
}
