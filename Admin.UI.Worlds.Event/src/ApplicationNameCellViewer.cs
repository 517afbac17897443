namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
	using System;
    using System.IO;
	using Utils.Resources;
	using Caltavex.UI.Common.Controls.Gridable;
	using Common.Events;

	/// <summary>
	/// Cell viewer that shows only the file name of an application path.
	/// </summary>
	public class ApplicationNameCellViewer : CustomBaseCellViewer
	{
		#region Public Constructors and Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="CustomBaseCellViewer"/> class, specifing that
		/// this viewer will always return text and/or an image.
		/// </summary>
		public ApplicationNameCellViewer() : base(true)
		{
		}

		#endregion

		#region Overrides
		protected override string GetText_(object cellValue)
		{
            // Only the part after the last directory separator is kept, e.g. "C:\Tools\app.exe"
            // shows "app.exe". A null cell shows an empty string.
            string application = Path.GetFileName(Convert.ToString(cellValue));
            return application;
		}
		#endregion
	}
}
