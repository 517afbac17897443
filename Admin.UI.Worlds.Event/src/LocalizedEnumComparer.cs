namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
	using System;
	using Utils.Resources;
	using Caltavex.UI.Common.Controls.Gridable;
	using Common.Events;

	/// <summary>
	/// Compares enum values by their localized text.
	/// </summary>
	public class LocalizedEnumComparer : CustomBaseCellComparer
	{
		#region Private members
		static protected EventLocalizer eventLocalizer_;
		#endregion

		/// <summary>
		/// enumType must be an enum type, otherwise Enum.ToObject throws ArgumentException on the
		/// first comparison.
		/// </summary>
		public LocalizedEnumComparer(Type enumType)
		{
			enumType_= enumType;
		}

		#region Static initializer
		/// <summary>
		/// One localizer is shared, built with the culture in effect at the type's first use.
		/// </summary>
		static LocalizedEnumComparer()
		{
			eventLocalizer_ = new EventLocalizer(LocalizationUtils.CultureInfo);
		}
		#endregion

		#region Overrides
		#region Base class overrides
		/// <summary>
		/// The value comparison worker, to be overriden in derived classes.
		/// </summary>
		/// <param name="x">
		/// An object instance.
		/// </param>
		/// <param name="y">
		/// An object instance.
		/// </param>
		/// <returns>
		/// An integer indicating the relative order between the two values: <c>-1</c> if <c>x</c> precedes
		/// <c>y</c>, <c>0</c> if both objects are equivalent and <c>1</c> if <c>x</c> follows
		/// <c>y</c>.
		/// </returns>
		/// <exception cref="InvalidCastException">
		/// One of the objects passed is of a type that is not compatible to this comparer's (or no longer
		/// compatable, if the object was changed since the initial <i>IsCompatibleType</i> call was made).
		/// </exception>
		protected override int Compare_(object x, object y)
		{
			// This uses the same conversion as LocalizedEnumCellViewer, so the sort order follows
			// the text the user sees rather than the numeric value.
			Enum enumValue1 = (Enum)Enum.ToObject(enumType_, Convert.ToUInt64(x));
			Enum enumValue2 = (Enum)Enum.ToObject(enumType_, Convert.ToUInt64(y));
			String str1 = eventLocalizer_.ToString(enumValue1);
			String str2 = eventLocalizer_.ToString(enumValue2);

			// String.CompareTo uses the current thread culture, which need not be the culture the
			// localizer was built with.
			return (str1.CompareTo(str2));
		}
		#endregion

		#endregion

		#region Private members
		private Type enumType_;
		#endregion
	}
}
