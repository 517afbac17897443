namespace Caltavex.UI.Common.Controls.Layout
{
    /// <summary>
    /// The name some forms use for AutoHeightLabel: a label whose height follows its wrapped text.
    /// </summary>
    public class AutoSizeLabel : AutoHeightLabel
    {
    }
}
