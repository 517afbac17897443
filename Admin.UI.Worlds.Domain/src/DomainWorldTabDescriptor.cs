/*
 * Describes one tab: a title plus a left and a right pane, each with its own title, the component
 * it shows, and a grouping flag.
 */
namespace Caltavex
{
	public class DomainWorldTabDescriptor
	{
		/// <summary>
		/// Both panes are created here and have private setters, so LeftGrid and RightGrid are
		/// never null. Callers only fill in their properties.
		/// </summary>
		public DomainWorldTabDescriptor()
		{
			LeftGrid = new Grid();
			RightGrid = new Grid();
		}

		public string Title { get; set; }
		public Grid LeftGrid { get; private set; }
		public Grid RightGrid { get; private set; }

		public class Grid
		{
			public string Title { get; set; }
			public string Component { get; set; }
			public bool UseGrouping { get; set; }
		}
	}
}
