using System;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The context of a whole incident: the merge of the contexts of its items, against which
    /// the context predicates of the rules are evaluated.
    /// </summary>
    [Serializable]
    public class IncidentContext : Context
    {
    }
}
