namespace Caltavex.Protector.Admin.UI.Controls.Domain
{
	#region Delegates
	
	/// <summary>
	/// The flag reports whether the search reached the end of the tree.
	/// </summary>
	public delegate void EndOfFindHandler(bool endOfTree);

	public delegate void ContextMenuHandler(object sender, ContextMenuArgs e);

	#endregion

	#region Enums

	public enum DialogSelection
	{
		AllComputers,
		OrgUnit,
		Computers,
		AllGateways,
		// The names other versions give the same choices.
		All = AllComputers,
		Units = AllGateways,
	}
	/// <summary>
	/// Unknown is -1 so Machine, User and Suspended keep the values 0, 1 and 2.
	/// </summary>
	public enum DisplayPolicyType { Unknown = -1, Machine, User, Suspended,
		// The names other versions give the same three types (and images).
		External = Machine, Internal = User, Remote = Suspended, UserByUser = User, UserSuspended = Suspended }

	#endregion

}
