namespace Caltavex.Common.Policy
{
    public interface IDefinitionToRevisionDS
    { }
}
