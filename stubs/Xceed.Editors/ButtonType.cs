// Stand-in for Xceed's Windows Forms editors library (Xceed.Editors): the look of a WinButton.

namespace Xceed.Editors
{
    /// <summary>
    /// The background and glyph a WinButton is drawn with.
    /// </summary>
    public class ButtonType
    {
        /// <summary>Creates a button type from its background and glyph.</summary>
        public ButtonType(ButtonBackgroundImageType backgroundImageType, ButtonImageType imageType)
        {
            BackgroundImageType = backgroundImageType;
            ImageType = imageType;
        }

        /// <summary>The background the button is drawn with.</summary>
        public ButtonBackgroundImageType BackgroundImageType { get; private set; }

        /// <summary>The glyph the button shows.</summary>
        public ButtonImageType ImageType { get; private set; }
    }

    /// <summary>
    /// Space kept free inside an editor's edges.
    /// </summary>
    public class Margins
    {
        /// <summary>Creates margins from their four sides.</summary>
        public Margins(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>The left margin.</summary>
        public int Left { get; set; }

        /// <summary>The top margin.</summary>
        public int Top { get; set; }

        /// <summary>The right margin.</summary>
        public int Right { get; set; }

        /// <summary>The bottom margin.</summary>
        public int Bottom { get; set; }
    }

    /// <summary>
    /// Holds the licence key a program sets before it uses the editors; the stand-in needs none.
    /// </summary>
    public static class Licenser
    {
        /// <summary>The licence key the program sets.</summary>
        public static string LicenseKey { get; set; }
    }
}
