namespace Caltavex.Common.Policy
{
    public class PublishConstants
    { }
}
