/*
 * Creates an AlertsPanel for each request from the global policy editor. Every panel gets the
 * settings manager and two navigation delegates stored at construction, plus the factory itself.
 * Any code holding the factory can call RaiseSettingsManagerChanged, and that call reaches every
 * SettingsManagerChanged subscriber. Because all panels from one factory share it, one event
 * source serves them all.
 */
namespace Caltavex.Protector.Admin.App.UI.Administration
{
    using System.Resources;
    using Caltavex.Common.Policy;
    using Caltavex.Protector.Admin.App.UI.Controls;
    using Caltavex.UI.Common.Controls.SecurityPolicy.CustomPanel;
    using Caltavex.Utils.Resources;

	/// <summary>
	/// CustomPanel factory/manager for Alerts global policy panel.
	/// </summary>	
	public class AlertsCustomPanelFactory : ICustomPanelFactory, ISettingsManagerUpdater
	{
        #region Class members

        private ISettingsManager _settingsManager;
        private GoToGlobalPolicyDelegate _goToGlobalPolicyDlg;
        private AlertsPanel.GoToAdministrationDelegate _goToAdministrationDlg;

        #endregion

        #region Ctor

        public AlertsCustomPanelFactory(ISettingsManager settingsManager, GoToGlobalPolicyDelegate goToGlobalPolicyDlg, AlertsPanel.GoToAdministrationDelegate goToAdministrationDlg)
		{
            _settingsManager = settingsManager;
            _goToGlobalPolicyDlg = goToGlobalPolicyDlg;
            _goToAdministrationDlg = goToAdministrationDlg;
		}

        #endregion

        #region ICustomPanelFactory Members

        #region GetInstance

        public ICustomPanel GetInstance(DlpPolicy protectorPolicy, SecurityPolicyFormatter defaultPolicyBody)
        {
            // The last argument is the factory itself, so each created panel keeps a reference to
            // this instance.
            ICustomPanel panel = new AlertsPanel(_settingsManager, protectorPolicy, _goToGlobalPolicyDlg, _goToAdministrationDlg, defaultPolicyBody, this);

            return panel;
        }


        #endregion

        #endregion
        #region ISettingsManagerUpdater Members

        public event SettingsManagerChangedHandler SettingsManagerChanged;

        public void RaiseSettingsManagerChanged(object sender, ISettingsManager settingsManager)
        {
            // A field-like event with no subscribers is null, so invoking it without this check
            // would throw a NullReferenceException.
            if (SettingsManagerChanged != null)
            {
                SettingsManagerChanged(sender, settingsManager);
            }

        }

        #endregion
    }  

}
