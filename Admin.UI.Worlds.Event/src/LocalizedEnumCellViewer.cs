namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
	using System;
	using System.Drawing;

	using Utils.Resources;
	using Caltavex.UI.Common.Controls.Gridable;
	using Common.Events;

	/// <summary>
	/// Cell viewer that shows localized text and an image for enum values.
	/// </summary>
	public class LocalizedEnumCellViewer : CustomBaseCellViewer
	{
		#region Public Constructors and Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="CustomBaseCellViewer"/> class, specifing that
		/// this viewer will always return text and/or an image.
		/// </summary>
		public LocalizedEnumCellViewer(System.Type enumType, bool textOnly) : base(textOnly)
		{
			enumType_ = enumType;
		}
		public LocalizedEnumCellViewer(System.Type enumType) : this(enumType, false)
		{
		}

		#endregion

		#region Overrides
		protected override string GetText_(object cellValue)
		{
			// The cell value goes through UInt64 so that any integral storage type works. A
			// negative value makes Convert.ToUInt64 throw OverflowException.
			Enum enumValue = (Enum)Enum.ToObject(enumType_, Convert.ToUInt64(cellValue));
			return eventLocalizer_.ToString(enumValue);
		}
		protected override Image GetImage_(object cellValue)
		{
			Enum enumValue = (Enum)Enum.ToObject(enumType_, Convert.ToUInt64(cellValue));
			return  EventUiUtils.ToImage(enumValue);
		}


		#endregion

		#region Private members
		private Type enumType_;
		static private EventLocalizer eventLocalizer_;
		#endregion

		#region Static initializer
		/// <summary>
		/// One localizer is shared by all instances, built with the culture in effect when the type
		/// is first used. Later culture changes are not picked up.
		/// </summary>
		static LocalizedEnumCellViewer()
		{
			eventLocalizer_ = new EventLocalizer(LocalizationUtils.CultureInfo);
		}
		#endregion
	}
}
