// Stand-in for Qios DevSuite (Qios.DevSuite.Components): colour schemes, appearances and configurations.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Qios.DevSuite.Components
{
    /// <summary>How a background is filled.</summary>
    public enum QColorStyle { None, Solid, Linear, Transparent }

    /// <summary>The outline of a tab button or strip.</summary>
    public enum QBaseShapeType
    {
        Rectangle, RectTransparent, RoundedUpperCorners, RoundedLowerCorners, RoundedTabStrip, Reverse, Reverse7,
        HorizontalArrow, MSVisualStudio2005Tab, SquareTab, TransparentCorner
    }

    /// <summary>Which controls a font setting reaches.</summary>
    public enum QFontScope { Inherit, ContainerControl, TabText }

    /// <summary>Where a tab button docks.</summary>
    public enum QTabButtonDockStyle { Auto, Top, Bottom, Left, Right }

    /// <summary>Whether menu hot keys are underlined.</summary>
    public enum QHotkeyVisibilityType { Visible, Hidden, WhenAltIsPressed }

    /// <summary>How content is turned.</summary>
    public enum QContentOrientation { Horizontal, Rotate90CW, Rotate90CCW }

    /// <summary>Where a background image is placed.</summary>
    public enum QImageAlign { TopLeft, TopRight, BottomLeft, BottomRight, Centered }

    /// <summary>What a tab strip does with buttons that don't fit.</summary>
    public enum QTabStripScrollBehaviors { None, Scroll, Wrap }

    /// <summary>
    /// A colour that can differ per theme (e.g. "LunaBlue", "Default").
    /// </summary>
    public class QColor
    {
        private readonly Dictionary<string, Color> colors_ = new Dictionary<string, Color>();

        /// <summary>Sets the colour of a theme.</summary>
        public void SetColor(string themeName, Color color, bool fireEvent)
        {
            colors_[themeName ?? string.Empty] = color;
        }

        /// <summary>The colour of a theme, or Color.Empty when it has none.</summary>
        public Color GetColor(string themeName)
        {
            Color c;
            return colors_.TryGetValue(themeName ?? string.Empty, out c) ? c : Color.Empty;
        }
    }

    /// <summary>
    /// The colours of a Qios control, per theme; CurrentTheme says which theme shows.
    /// </summary>
    public class QColorScheme
    {
        /// <summary>The theme whose colours show.</summary>
        public string CurrentTheme { get; set; } = "Default";

        /// <summary>Whether the theme follows the application's global theme.</summary>
        public bool InheritCurrentThemeFromGlobal { get; set; }

        /// <summary>The colour of a scheme entry in the current theme, or a default.</summary>
        public Color Current(QColor color, Color fallback)
        {
            Color c = color.GetColor(CurrentTheme);
            return c.IsEmpty ? fallback : c;
        }

#pragma warning disable 1591
        public QColor DisabledTextColor { get; } = new QColor();
        public QColor ExplorerBarBackground1 { get; } = new QColor();
        public QColor ExplorerBarBackground2 { get; } = new QColor();
        public QColor ExplorerBarBorder { get; } = new QColor();
        public QColor ExplorerBarCheckedGroupItemBorder { get; } = new QColor();
        public QColor ExplorerBarCheckedItemBorder { get; } = new QColor();
        public QColor ExplorerBarDepersonalizeImageBackground { get; } = new QColor();
        public QColor ExplorerBarDepersonalizeImageForeground { get; } = new QColor();
        public QColor ExplorerBarExpandedGroupItemBackground1 { get; } = new QColor();
        public QColor ExplorerBarExpandedGroupItemBackground2 { get; } = new QColor();
        public QColor ExplorerBarExpandedGroupItemBorder { get; } = new QColor();
        public QColor ExplorerBarGroupItemBackground1 { get; } = new QColor();
        public QColor ExplorerBarGroupItemBackground2 { get; } = new QColor();
        public QColor ExplorerBarGroupItemBorder { get; } = new QColor();
        public QColor ExplorerBarGroupItemShade { get; } = new QColor();
        public QColor ExplorerBarGroupPanelBackground1 { get; } = new QColor();
        public QColor ExplorerBarGroupPanelBackground2 { get; } = new QColor();
        public QColor ExplorerBarHasMoreChildItemsColor { get; } = new QColor();
        public QColor ExplorerBarHotGroupItemBackground1 { get; } = new QColor();
        public QColor ExplorerBarHotGroupItemBackground2 { get; } = new QColor();
        public QColor ExplorerBarHotGroupItemBorder { get; } = new QColor();
        public QColor ExplorerBarHotItemBackground1 { get; } = new QColor();
        public QColor ExplorerBarPressedGroupItemBackground1 { get; } = new QColor();
        public QColor ExplorerBarPressedGroupItemBackground2 { get; } = new QColor();
        public QColor ExplorerBarPressedGroupItemBorder { get; } = new QColor();
        public QColor ExplorerBarSeparator { get; } = new QColor();
        public QColor ExplorerBarText { get; } = new QColor();
        public QColor ExplorerBarTextDisabled { get; } = new QColor();
        public QColor ExplorerBarTextExpanded { get; } = new QColor();
        public QColor ExplorerBarTextHot { get; } = new QColor();
        public QColor ExplorerBarTextPressed { get; } = new QColor();
        public QColor PanelBackground1 { get; } = new QColor();
        public QColor PanelBackground2 { get; } = new QColor();
        public QColor TabButtonActiveBackground1 { get; } = new QColor();
        public QColor TabButtonActiveBackground2 { get; } = new QColor();
        public QColor TabButtonActiveBorder { get; } = new QColor();
        public QColor TabButtonBackground1 { get; } = new QColor();
        public QColor TabButtonBackground2 { get; } = new QColor();
        public QColor TabButtonBorder { get; } = new QColor();
        public QColor TabButtonHotBackground1 { get; } = new QColor();
        public QColor TabButtonHotBackground2 { get; } = new QColor();
        public QColor TabButtonHotBorder { get; } = new QColor();
        public QColor TabButtonHotText { get; } = new QColor();
        public QColor TabControlBackground1 { get; } = new QColor();
        public QColor TabControlBackground2 { get; } = new QColor();
        public QColor TabControlBorder { get; } = new QColor();
        public QColor TabControlContentBackground1 { get; } = new QColor();
        public QColor TabControlContentBackground2 { get; } = new QColor();
        public QColor TabControlContentBorder { get; } = new QColor();
        public QColor TabPageBackground1 { get; } = new QColor();
        public QColor TabPageBackground2 { get; } = new QColor();
        public QColor TabPageBorder { get; } = new QColor();
        public QColor TabStripBackground1 { get; } = new QColor();
        public QColor TabStripBackground2 { get; } = new QColor();
        public QColor TabStripBorder { get; } = new QColor();
        public QColor TabStripNavigationAreaBackground1 { get; } = new QColor();
        public QColor TabStripNavigationAreaBackground2 { get; } = new QColor();
        public QColor TextColor { get; } = new QColor();
#pragma warning restore 1591
    }

    /// <summary>
    /// The outline of a tab button or strip.
    /// </summary>
    public class QShape
    {
        /// <summary>Creates a shape of a base type.</summary>
        public QShape(QBaseShapeType baseShapeType)
        {
            BaseShapeType = baseShapeType;
        }

        /// <summary>The base type of the shape.</summary>
        public QBaseShapeType BaseShapeType { get; private set; }
    }

    /// <summary>Space around an area.</summary>
    public class QMargin
    {
        /// <summary>Creates a margin.</summary>
        public QMargin(int left, int top, int bottom, int right)
        {
            Left = left;
            Top = top;
            Bottom = bottom;
            Right = right;
        }

        /// <summary>The left margin.</summary>
        public int Left { get; set; }

        /// <summary>The top margin.</summary>
        public int Top { get; set; }

        /// <summary>The bottom margin.</summary>
        public int Bottom { get; set; }

        /// <summary>The right margin.</summary>
        public int Right { get; set; }
    }

    /// <summary>Space inside an area.</summary>
    public class QPadding : QMargin
    {
        /// <summary>Creates a padding.</summary>
        public QPadding(int left, int top, int bottom, int right)
            : base(left, top, bottom, right)
        {
        }
    }

    /// <summary>The style of a font: bold, italic, underline, strikeout.</summary>
    public class QFontStyle
    {
        /// <summary>Creates a font style.</summary>
        public QFontStyle(bool bold, bool italic, bool underline, bool strikeout)
        {
            Style = (bold ? FontStyle.Bold : 0) | (italic ? FontStyle.Italic : 0) | (underline ? FontStyle.Underline : 0)
                | (strikeout ? FontStyle.Strikeout : 0);
        }

        /// <summary>The style as a Windows Forms font style.</summary>
        public FontStyle Style { get; private set; }
    }

    /// <summary>
    /// How an area is drawn: its fill, gradient, borders and shape.
    /// </summary>
    public class QAppearance
    {
        /// <summary>How the background is filled.</summary>
        public QColorStyle BackgroundStyle { get; set; } = QColorStyle.Linear;

        /// <summary>The angle of a gradient fill.</summary>
        public int GradientAngle { get; set; }

        /// <summary>Where the gradient blends, in percent.</summary>
        public int GradientBlendPosition { get; set; }

        /// <summary>How strongly the gradient blends, in percent.</summary>
        public int GradientBlendFactor { get; set; }

        /// <summary>The intensity of the metallic shine, in percent.</summary>
        public int MetallicShineIntensity { get; set; }

        /// <summary>Where the metallic shine sits, in percent.</summary>
        public int MetallicOffset { get; set; }

        /// <summary>Whether borders are drawn.</summary>
        public bool ShowBorders { get; set; } = true;

        /// <summary>Whether the top border is drawn.</summary>
        public bool ShowBorderTop { get; set; } = true;

        /// <summary>Whether the left border is drawn.</summary>
        public bool ShowBorderLeft { get; set; } = true;

        /// <summary>Whether the right border is drawn.</summary>
        public bool ShowBorderRight { get; set; } = true;

        /// <summary>Whether the bottom border is drawn.</summary>
        public bool ShowBorderBottom { get; set; } = true;

        /// <summary>The width of the borders.</summary>
        public int BorderWidth { get; set; } = 1;

        /// <summary>The outline.</summary>
        public QShape Shape { get; set; }

        /// <summary>Whether a shade is drawn.</summary>
        public bool ShadeVisible { get; set; }

        /// <summary>Whether the shade is clipped to the shape.</summary>
        public bool ShadeClipToShapeBounds { get; set; }
    }

    /// <summary>The look of a tab button in its states.</summary>
    public class QTabButtonConfiguration
    {
        /// <summary>The normal look.</summary>
        public QAppearance Appearance { get; } = new QAppearance();

        /// <summary>The look under the mouse.</summary>
        public QAppearance AppearanceHot { get; } = new QAppearance();

        /// <summary>The look of the active button.</summary>
        public QAppearance AppearanceActive { get; } = new QAppearance();

        /// <summary>The smallest size (-1 for no limit on a side).</summary>
        public Size MinimumSize { get; set; } = new Size(-1, -1);

        /// <summary>The largest size (-1 for no limit on a side).</summary>
        public Size MaximumSize { get; set; } = new Size(-1, -1);

        /// <summary>How the button's content is turned.</summary>
        public QContentOrientation Orientation { get; set; }
    }

    /// <summary>The look and behaviour of a tab strip.</summary>
    public class QTabStripConfiguration
    {
        /// <summary>The look of the strip.</summary>
        public QAppearance Appearance { get; } = new QAppearance();

        /// <summary>The look of the strip's buttons.</summary>
        public QTabButtonConfiguration ButtonConfiguration { get; } = new QTabButtonConfiguration();

        /// <summary>The look of the navigation area.</summary>
        public QAppearance NavigationAreaAppearance { get; } = new QAppearance();

        /// <summary>The look of a navigation button under the mouse.</summary>
        public QAppearance NavigationButtonHotAppearance { get; } = new QAppearance();

        /// <summary>The font style of a button under the mouse.</summary>
        public QFontStyle FontStyleHot { get; set; }

        /// <summary>The space between buttons.</summary>
        public int ButtonSpacing { get; set; }

        /// <summary>The margin of the button area.</summary>
        public QMargin ButtonAreaMargin { get; set; }

        /// <summary>Whether buttons are clipped to the button area.</summary>
        public bool ButtonAreaClip { get; set; }

        /// <summary>The margin of the navigation area.</summary>
        public QMargin NavigationAreaMargin { get; set; }

        /// <summary>Whether the strip shows when it has no buttons.</summary>
        public bool StripVisibleWithoutButtons { get; set; }

        /// <summary>The smallest height of the strip.</summary>
        public int StripMinimumHeight { get; set; }

        /// <summary>How far one scroll moves.</summary>
        public int ScrollStep { get; set; }

        /// <summary>Whether the scroll buttons always show.</summary>
        public bool ScrollButtonsAlwaysVisible { get; set; }

        /// <summary>What the strip does with buttons that don't fit.</summary>
        public QTabStripScrollBehaviors ScrollBehavior { get; set; }

        /// <summary>Whether the strip shows a button that closes the active page.</summary>
        public bool CloseButtonVisible { get; set; }
    }

    /// <summary>The look of a tab control's content area.</summary>
    public class QTabControlConfiguration
    {
        /// <summary>The look of the content area.</summary>
        public QAppearance ContentAppearance { get; } = new QAppearance();
    }

    /// <summary>The balloon a tool tip shows in.</summary>
    public class QBalloonWindowConfiguration
    {
        /// <summary>Whether the tip's text is markup.</summary>
        public bool MarkupTextEnabled { get; set; }
    }

    /// <summary>How a control shows tool tips.</summary>
    public class QToolTipConfiguration
    {
        /// <summary>Whether tool tips show.</summary>
        public bool Enabled { get; set; } = true;

        /// <summary>The balloon the tips show in.</summary>
        public QBalloonWindowConfiguration BalloonWindowConfiguration { get; } = new QBalloonWindowConfiguration();
    }

    /// <summary>How long a balloon shows.</summary>
    public class QBalloonConfiguration
    {
        /// <summary>The milliseconds a balloon stays up.</summary>
        public int AutoPopDelay { get; set; } = 5000;
    }

    /// <summary>
    /// A balloon tip window's settings.
    /// </summary>
    public class QBalloon : Component
    {
        /// <summary>The balloon's settings.</summary>
        public QBalloonConfiguration Configuration { get; } = new QBalloonConfiguration();
    }
}
