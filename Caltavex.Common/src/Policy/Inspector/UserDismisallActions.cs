namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// What the user did with a notification that let him dismiss it: the value of the log column
    /// the Logs world shows by its localized name.
    /// </summary>
    public enum UserDismisallActions
    {
        None = 0,
        Proceed = 1,
        Cancel = 2
    }
}
