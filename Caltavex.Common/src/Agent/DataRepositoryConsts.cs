namespace Caltavex.Common.Agent
{
    /// <summary>
    /// The layout of the agent's data repository and of the client configuration (SCC) file.
    /// </summary>
    public static class DataRepositoryConsts
    {
        /// <summary>The version of the SCC file the agent reads; the server writes it.</summary>
        public const int SccVersion = 1;

        /// <summary>
        /// Column names of the data table, as different versions name them.
        /// </summary>
        public enum DataTableColumns
        {
            /// <summary>The key.</summary>
            Key,
            /// <summary>The value.</summary>
            Data,
            /// <summary>The key (SCC file).</summary>
            _Key,
            /// <summary>The value (SCC file).</summary>
            _Value,
            /// <summary>The key (older SCC file).</summary>
            key,
            /// <summary>The value (older SCC file).</summary>
            value,
        }
    }
}
