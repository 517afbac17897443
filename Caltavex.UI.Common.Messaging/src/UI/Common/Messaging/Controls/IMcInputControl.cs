namespace Caltavex.UI.Common.Messaging.Controls
{
    /// <summary>
    /// A control of a message window whose value goes back to the caller under the control's id.
    /// </summary>
    public interface IMcInputControl
    {
        /// <summary>The control id of the template component.</summary>
        string Id { get; }

        /// <summary>The value the user entered.</summary>
        object Value { get; }
    }
}
