namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The kind of a node in a definition item tree. The numbers are the child types stored in
    /// the definition relations table (0 item, 1 definition).
    /// </summary>
    public enum DefObjType
    {
        /// <summary>A definition item.</summary>
        Item = 0,
        /// <summary>Same as <see cref="Item"/>.</summary>
        ITEM = Item,
        /// <summary>Same as <see cref="Item"/>.</summary>
        DefItem = Item,
        /// <summary>A whole definition.</summary>
        Definition = 1,
        /// <summary>Same as <see cref="Definition"/>.</summary>
        Def = Definition,
        /// <summary>Same as <see cref="Definition"/>.</summary>
        DEF_POLICY_DEFINITION = Definition
    }
}
