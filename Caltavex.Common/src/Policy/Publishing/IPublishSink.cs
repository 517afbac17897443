namespace Caltavex.Common.Policy.Publishing
{
    public interface IPublishSink
    { }
}
