/*
 * Navigation contract for the policy screen: items are added with an id, a name and a
 * SecurityPolicyPanels value, can be selected by panel, and selection changes are raised through
 * OnNavigationSelectedChanged.
 */
namespace Caltavex.UI.Common.Controls.SecurityPolicy
{   
	public interface IPolicyNavigation
	{
		bool IsGraphicNavigation { get; }
        
		void AddItem(string navigationId, string itemName, Caltavex.UI.Common.Controls.SecurityPolicy.Utils.SecurityPolicyPanels panel, bool pressed);
        
		object NavigationControlFactory(string id);

		void SelectItem (Caltavex.UI.Common.Controls.SecurityPolicy.Utils.SecurityPolicyPanels itemPanel);
		event NavigationSelectedChangedHandler OnNavigationSelectedChanged;
	}
}
