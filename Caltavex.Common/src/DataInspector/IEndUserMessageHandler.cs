namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// Shows end-user messages for the inspection plug-in.
    /// </summary>
    public interface IEndUserMessageHandler
    {
    }
}
