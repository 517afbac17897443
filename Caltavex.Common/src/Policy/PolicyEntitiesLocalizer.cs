namespace Caltavex.Common.Policy
{
    public class PolicyEntitiesLocalizer
    { }
}
