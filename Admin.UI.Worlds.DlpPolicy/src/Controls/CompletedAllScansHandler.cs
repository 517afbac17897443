/*
 * Delegate signatures for scan progress: one per file scanned, one per root path finished, and one
 * when all scans complete.
 */
using System;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls
{
	public delegate void FileScannedHandler(String rootPath, String rootPathId, UInt32 fileNumber, UInt32 totalFiles);
	public delegate void PathScannedHandler(String rootPath, String rootPathId, UInt32 successes, UInt32 totalFiles);
	public delegate void CompletedAllScansHandler(Boolean withErrors);
}
