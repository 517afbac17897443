// Stand-in for Syncfusion.Shared.Base (Syncfusion Essential Studio for Windows Forms).
using System.Runtime.CompilerServices;

// The tree controls of the Syncfusion.Tools.Windows stand-in paint with BrushInfo.
[assembly: InternalsVisibleTo("Syncfusion.Tools.Windows")]
