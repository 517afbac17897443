/*
 * Gives window controls a shared IWindow implementation: the public members track active, dock and
 * ID state, then call empty protected hooks that subclasses override. Docking calls never raise
 * OnDock or OnUndock themselves; subclasses raise them through FireOnDock and FireOnUndock.
 */
using System;
using Caltavex.Protector.Admin.UI.Worlds.Interfaces;

namespace Caltavex.Protector.Admin.UI.Worlds.Interfaces
{
	public class BaseWindow : System.Windows.Forms.UserControl, IWindow
	{
		public event EventHandler OnDock;
		public event EventHandler OnUndock;

		public BaseWindow()
		{
			active_ = false;


			dockState_ = DockStates.Docked;
		}

		public bool Active
		{
			get
			{
				return active_;
			}


			set
			{
				// Setting the same value returns here, so the hooks run only when activity
				// actually changes.
				if (value == active_)
					return;


				active_ = value;


				if (active_)
					Activated_();
				else
					Deactivated_();
			}
		}

		public System.Windows.Forms.Control Contents
		{
			get
			{
				return (System.Windows.Forms.Control)this;
			}
		}

		public DockStates DockState
		{
			get
			{
				return dockState_;
			}
		}

		public void SetDocked()
		{
			// Stored before the hook runs, so Docked_ already sees the new DockState.
			dockState_ = DockStates.Docked;


			Docked_();
		}

		public void SetUndocked()
		{
			dockState_ = DockStates.Undocked;


			Undocked_();
		}

		public void WindowClosing()
		{
			WindowClosing_();
		}

		public int ID
		{
			get
			{
				return id_;
			}


			set
			{
				id_ = value;
			}
		}

		protected virtual void Activated_()
		{
		}

		protected virtual void Deactivated_()
		{
		}

		protected virtual void Docked_()
		{
		}

		protected virtual void Undocked_()
		{
		}

		protected virtual void WindowClosing_()
		{
		}

		protected void FireOnDock()
		{
			if (OnDock != null)
				OnDock(this, new EventArgs());
		}

		protected void FireOnUndock()
		{
			if (OnUndock != null)
				OnUndock(this, new EventArgs());
		}


		bool active_;
		DockStates dockState_;
		int id_;
	}
}
