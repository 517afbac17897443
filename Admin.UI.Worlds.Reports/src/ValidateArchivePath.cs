/*
 * A caller-supplied predicate that decides whether an archive path string is acceptable.
 */
namespace Caltavex.Protector.Admin.UI.Worlds.Reports
{
    public delegate bool ValidateArchivePath( string path );
}
