using System;
namespace Caltavex.Protector.Admin.App.UI.Controls
{
	/// <summary>
	/// EventArgs for OpenAdministration event, holds which AdministrationSettingsPage is required to open, and the result of the control.
	/// </summary>
	public class OpenAdministrationRequestedEventArgs : EventArgs
	{
		/// <summary>
		/// Stays DialogResult.None until a handler sets Result.
		/// </summary>
		private System.Windows.Forms.DialogResult _result;
		private AdministrationSettingsPages _requestedPage;

		/// <summary>
		/// OpenAdministrationRequestedEventArgs constructor.
		/// </summary>
		/// <param name="requiredPage">required page to open, corresponding to a page inside AdminConsole.</param>
		public OpenAdministrationRequestedEventArgs(AdministrationSettingsPages requiredPage)
		{
			// The page is fixed at construction; only Result is written back by handlers.
			_requestedPage = requiredPage;
		}
		/// <summary>
		/// Read-only property. page to be openned by the event handler.
		/// </summary>
		public AdministrationSettingsPages RequiredPage
		{
			get
			{
				return _requestedPage;
			}
		}
		/// <summary>
		/// Read-write access to property corresponding to the result, enabled the event to return a result back.
		/// </summary>
		public System.Windows.Forms.DialogResult Result
		{
			get
			{
				return _result;
			}
			set
			{
				_result = value;
			}
		}
	}

}
