using System.Collections.Generic;

namespace Caltavex.Common.Policy
{
    /// <summary>Reads the current revision of every definition.</summary>
    public interface IDefinitionToRevisionDS
    {
        /// <summary>The current revision of each definition, by definition id.</summary>
        IDictionary<ulong, uint> MapDefinitionsToRevisions();
    }
}
