namespace Caltavex.Common.Policy.Publishing
{
    public class EncodingSink
    { }
}
