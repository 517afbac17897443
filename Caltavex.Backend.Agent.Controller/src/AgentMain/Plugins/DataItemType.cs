/*
 * Numbers data item kinds from one; default value 0 names none.
 */
namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins
{
	public enum DataItemType 
	{ 
		file = 1,
		memory = 2, 
		text = 3
	}
}
