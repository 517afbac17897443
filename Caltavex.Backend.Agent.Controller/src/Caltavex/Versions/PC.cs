namespace Caltavex.Versions
{
	/// <summary>
	/// The personal computer an agent runs on.
	/// </summary>
	public static class PC
	{
		/// <summary>
		/// The hardware of the computer, as the event header's hardware type sends it.
		/// </summary>
		public enum HardwareTypes
		{
			/// <summary>An Intel computer (the server reads it as a computer).</summary>
			Intel = Caltavex.Common.Domain.HardwareTypes.Computer
		}
	}
}
