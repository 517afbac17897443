// Stand-in for Xceed's Windows Forms grid library (Xceed.Grid): the enumerations of the grid.

using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Xceed.Editors")]

namespace Xceed.Grid
{
    /// <summary>How a column sorts the data rows.</summary>
    public enum SortDirection { None, Ascending, Descending }

    /// <summary>Horizontal placement of a cell's content.</summary>
    public enum HorizontalAlignment { Left, Center, Right }

    /// <summary>Vertical placement of a cell's content.</summary>
    public enum VerticalAlignment { Top, Center, Bottom }

    /// <summary>Which scroll bars the grid shows when its rows or columns don't fit.</summary>
    public enum GridScrollBars { None, Horizontal, Vertical, Both, ForcedVertical, ForcedHorizontal, ForcedBoth }

    /// <summary>Where a viewer draws a cell's image.</summary>
    public enum ImageArea { Cell, BehindText }

    /// <summary>Whether an editor makes a new control for each edit or reuses one.</summary>
    public enum CreateControlMode { NewObject, SingleInstance, ClonedInstance }

    /// <summary>When a cell shows its editor without being edited.</summary>
    [Flags]
    public enum CellEditorDisplayConditions { None = 0, Always = 1, SelectedCell = 2, InactiveCurrentCell = 4, MouseOverCell = 8 }

    /// <summary>What the height fitted to a cell or row takes into account.</summary>
    public enum AutoHeightMode { None, Minimum, Preferred, Once, Header, Word, Wrap, FittedText, FittedContent, AllContent }

    /// <summary>How the grid reports invalid cell values.</summary>
    [Flags]
    public enum ErrorBehaviors
    {
        None = 0, DisableReporting = 1, DisableEditAndValidationRequest = 2, MaximumOneMessageBox = 4,
        ScrollIntoViewOnRowValidationError = 8, BlockBackColor = 16, ExplicitControlCoverage = 32,
        ShowWithEditor = 64, UseErrorColors = 128, ShowImage = 256
    }


    /// <summary>
    /// Holds the licence key a program sets before it uses the grid; the stand-in needs none.
    /// </summary>
    public static class Licenser
    {
        /// <summary>The licence key the program sets.</summary>
        public static string LicenseKey { get; set; }
    }
}
