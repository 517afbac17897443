namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
	using System;
	using Utils.Resources;
	using Caltavex.UI.Common.Controls.Gridable;
	using Common.Events;

	/// <summary>
	/// Cell viewer that shows a localized file size.
	/// </summary>
	public class FileSizeCellViewer : CustomBaseCellViewer
	{
		#region Public Constructors and Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="CustomBaseCellViewer"/> class, specifing that
		/// this viewer will always return text and/or an image.
		/// </summary>
		public FileSizeCellViewer() : base(true)
		{
		}

		#endregion

		#region Overrides
		protected override string GetText_(object cellValue)
		{
			// A null cell converts to zero. A negative or non-numeric value throws from
			// Convert.ToUInt64.
			ulong fileSize = Convert.ToUInt64(cellValue);
			return eventLocalizer_.FormatStorageSize(fileSize);
		}
		#endregion

		#region Private members
		static private EventLocalizer eventLocalizer_;
		#endregion

		#region Static initializer
		/// <summary>
		/// One localizer is shared, built with the culture in effect at the type's first use.
		/// </summary>
		static FileSizeCellViewer()
		{
			eventLocalizer_ = new EventLocalizer(LocalizationUtils.CultureInfo);
		}
		#endregion
	}
}
