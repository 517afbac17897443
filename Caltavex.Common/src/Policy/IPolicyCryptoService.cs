namespace Caltavex.Common.Policy
{
    public interface IPolicyCryptoService
    { }
}
