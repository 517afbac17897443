namespace Caltavex.Common.Policy
{
    public interface IDefinitionManager
    { }
}
