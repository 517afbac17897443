namespace Caltavex.Common.Messaging
{
    /// <summary>
    /// The template of an end-user message layout.
    /// </summary>
    public interface IMessageTemplate
    {
        /// <summary>The id of the template.</summary>
        string Id { get; }

        /// <summary>A short text describing the message.</summary>
        string Description { get; }
    }
}
