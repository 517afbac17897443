/*
 * Records how an application was resolved; FailedToResolve is 0, so it is the enum's default
 * value.
 */
using Caltavex.ApplicationManagement;

namespace Caltavex.Backend.Agent.Controller.ApplicationManagement.ApplcationResolver
{
	public enum ResolutionType
	{
		FailedToResolve = 0,
		ResolvedByExecutableHash = 1,
		ResolvedByFileName = 2,
		ResolvedByFileSignature = 3,
		ResolvedBySourceCode = 4
	}
}
