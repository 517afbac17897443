namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// A node of a definition item tree: either a definition item or a whole definition that an
    /// item refers to as its child.
    /// </summary>
    public interface IDefItemNode
    {
        /// <summary>Whether the node is an item or a definition.</summary>
        DefObjType ObjType { get; }

        /// <summary>The entry (definition id, item id, revision) that identifies the node.</summary>
        DefinitionEntry Entry { get; }
    }
}
