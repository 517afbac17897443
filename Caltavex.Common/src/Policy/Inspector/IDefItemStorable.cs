namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// An object of the policy model that is stored as a <see cref="DefItem"/>.
    /// </summary>
    public interface IDefItemStorable
    {
        /// <summary>
        /// Writes the object's state to its item and returns the item.
        /// </summary>
        DefItem ToDefItem();
    }
}
