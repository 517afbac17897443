// Stand-in for Autonomy KeyView's .NET filter API (namespace Autonomy.API.Options): the character
// set names a filter is created with.
namespace Autonomy.API.Options
{
    /// <summary>Character sets of filter output, by KeyView name.</summary>
    public enum KeyViewEncodings
    {
        KVCS_UNKNOWN,
        KVCS_UTF8,
        KVCS_UNICODE
    }
}
