namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// Stamps the data of an incident with its classification label.
    /// </summary>
    public interface IDataLabeler
    {
    }
}
