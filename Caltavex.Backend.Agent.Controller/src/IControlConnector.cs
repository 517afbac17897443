/*
 * Pauses or resumes protection through two parameterless calls.
 */
namespace Caltavex.Backend.Agent.Controller
{
	public interface IControlConnector
	{
		void ResumeProtection();
		void PauseProtection();
	}
}
