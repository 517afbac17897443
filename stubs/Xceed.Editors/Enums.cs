// Stand-in for Xceed's Windows Forms editors library (Xceed.Editors): the enumerations its controls take.

namespace Xceed.Editors
{
    /// <summary>The background a WinButton is drawn with.</summary>
    public enum ButtonBackgroundImageType
    {
        Standard, Default, Normal, Basic, Combo, DropDown, Narrow, Arrow, Bitmap, Crescent, ExplorerBar,
        Office2007, Skinned, SpinnerUp, SpinnerDown, ThemedBackground, ThemedRenderer, XPControl
    }

    /// <summary>The glyph a WinButton shows (designer code casts 40 for the up arrow and 41 for the down arrow).</summary>
    public enum ButtonImageType
    {
        None, Arrow, ArrowDown, Drop, DropDown, DropDownArrow, DropDownList, DropDownTab,
        ComboBoxDropDown, ResizableDropDownButton, ScrollUp, ScrollDown, ScrollLeft, ScrollRight, SpinnerUp, SpinnerDown, Copy,
        UpArrow = 40, DownArrow = 41
    }

    /// <summary>How a combo box column is sorted.</summary>
    public enum ColumnSortDirection { None, NotSorted, Ascending, Descending }

    /// <summary>Where a drop-down opens relative to its control.</summary>
    public enum DropDownDirection { Down, DownTarget, RightDown, BelowOrAbove }

    /// <summary>The border an editor draws around itself.</summary>
    public enum EnhancedBorderStyle { None, FixedSingle }

    /// <summary>How a combo box fits its drop-down list to its columns.</summary>
    public enum ColumnWidthAdjustment { ResizeList, AutosizeColumn, AdjustList }
}
