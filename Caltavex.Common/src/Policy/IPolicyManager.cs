namespace Caltavex.Common.Policy
{
    public interface IPolicyManager
    { }
}
