using System;
using System.IO;

namespace Caltavex.Common.Agent
{
    /// <summary>
    /// Facts about the environment the agent runs in.
    /// </summary>
    public static class AgentEnvironmentUtils
    {
        /// <summary>The environment variable that puts the agent in developer mode ("1" or "true").</summary>
        public const string DEV_MODE_VARIABLE = "CALTAVEX_AGENT_DEV_MODE";

        /// <summary>
        /// True in developer mode, in which the agent uses no device controller and does not
        /// encrypt its policy.
        /// </summary>
        public static bool DevMode
        {
            get
            {
                string value = Environment.GetEnvironmentVariable(DEV_MODE_VARIABLE);
                return value == "1" || string.Equals(value, bool.TrueString, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Returns a path written with Windows separators in the form the running platform uses.
        /// </summary>
        public static string AdaptPath(string path)
        {
            return path == null || Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
