/*
 * Declares two console exit actions: restart the console, or close it.
 */
namespace Caltavex
{
	public interface IConsoleExit
	{
        void RestartConsole();
        void CloseConsole();
	}
}
