namespace Caltavex.Common.Policy
{
    public class ReservedPolicyIds
    { }
}
