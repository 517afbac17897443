/*
 * Contract for a user control that edits one CustomGroup member, exposes it through
 * CustomGroupMember, offers Init with or without a member, and reports OK or Cancel through
 * events.
 */
using static Caltavex.Common.Policy.CustomGroup;
using System;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
	/// <summary>
	/// Interface for GroupProperties UserControl
	/// </summary>
	public interface ICustomGroupProperties
	{
		Member CustomGroupMember { get; }
			
		void Init(Member member);

		void Init();
		
		event EventHandler OK_Clicked;
		event EventHandler Cancel_Clicked;
	}
}
