using System.Runtime.CompilerServices;

// The agent's host (the native agent process; here its stand-in, examples/AgentHost) builds the
// modules through ModulesInitializer, whose CreateWhiteListDataSource is internal.
[assembly: InternalsVisibleTo("AgentHost")]
