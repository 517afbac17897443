namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// The inspection engine the channel plug-ins hand their incidents to.
    /// </summary>
    public interface IDataInspector
    {
    }
}
