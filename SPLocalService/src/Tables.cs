namespace Caltavex
{
	/// <summary>
	/// Server database tables the local service reads; a member's name is the table's name.
	/// </summary>
	internal enum Tables
	{
		/// <summary>The seats taken by clients (ClientId).</summary>
		Seat
	}
}
