/*
 * Decides whether a single string passes, returning a bool.
 */
namespace Caltavex.Backend.Agent.Controller.Classifier.Verifiers
{
	public interface IPatternVerifier
	{
		bool Verify(string str);
	}
}
