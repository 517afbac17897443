namespace Caltavex.Common.Policy.Publishing
{
    public interface IPublishChainProvider
    { }
}
