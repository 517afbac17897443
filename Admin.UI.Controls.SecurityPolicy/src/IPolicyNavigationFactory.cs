/*
 * Single factory method that returns an IPolicyNavigation.
 */
namespace Caltavex.UI.Common.Controls.SecurityPolicy
{	
	public interface IPolicyNavigationFactory
	{
		IPolicyNavigation CreateNavigation();	
	}
}
