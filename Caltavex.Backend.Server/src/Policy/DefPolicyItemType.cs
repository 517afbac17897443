namespace Caltavex.Backend.Server.Policy
{
    /// <summary>
    /// The kind of the parent of a definition relation (the ParentType column): an item, a
    /// definition, or the policy itself (the root).
    /// </summary>
    public enum DefPolicyItemType
    {
        /// <summary>A definition item.</summary>
        Item = 0,
        /// <summary>A definition.</summary>
        Definition = 1,
        /// <summary>The policy the relation's child attaches to directly.</summary>
        Root = 2
    }
}
