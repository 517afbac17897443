namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
    using System;
    using System.IO;
    using Caltavex.UI.Common.Controls.Gridable;
	/// <summary>
	/// Compares application paths by their file names.
	/// </summary>
	public class ApplicaitionNameComparer : CustomBaseCellComparer
	{
		public ApplicaitionNameComparer()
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
            // Sorting is by file name only, so "D:\b\calc.exe" sorts before "C:\a\zip.exe" even
            // though its full path would sort after.
            String str1 = Path.GetFileName(Convert.ToString(x));
            String str2 = Path.GetFileName(Convert.ToString(y));

			// The comparison is culture-sensitive. Identical file names in different folders
			// compare as equal.
			return (str1.CompareTo(str2));
		}
		#endregion

		#endregion

	}
}
