/*
 * Defines what a dockable window offers its host: its control, dock state and events, a settable
 * ID and active flag, and a closing notice.
 */
using System;

using System.Windows.Forms;

namespace Caltavex.Protector.Admin.UI.Worlds.Interfaces
{
	public enum DockStates { Docked, Undocked };


	public interface IWindow
	{
		System.Windows.Forms.Control Contents
		{
			get;
		}

		event EventHandler OnDock;
		event EventHandler OnUndock;

		void SetDocked();
		void SetUndocked();
		void WindowClosing();

		DockStates DockState
		{
			get;
		}

		int ID
		{
			get;
			set;
		}

		bool Active
		{
			get;
			set;
		}
	}
}
