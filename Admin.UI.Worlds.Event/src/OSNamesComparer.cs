namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
    using System;
    using Caltavex.Utils;
	using Caltavex.UI.Common.Controls.Gridable;
	/// <summary>
	/// Compares OSNames values in a grid cell.
	/// </summary>
	public class OSNamesComparer : CustomBaseCellComparer
	{
		public OSNamesComparer()
		{
		}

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
            // Sorting is by numeric enum value, not by displayed name. Convert.ToInt64 accepts any
            // integral cell type, and values with no named member still compare by number.
            OSNames OSName1 = (OSNames)Convert.ToInt64(x);
            OSNames OSName2 = (OSNames)Convert.ToInt64(y);
			return OSName1.CompareTo(OSName2);
		}
		#endregion

		#endregion

	}
}
