using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Xceed.Grid;

namespace Caltavex.UI.Common.Utils
{
    /// <summary>
    /// The console's common look (icon, colours, grid style) and helpers for measuring, sizing and
    /// showing controls.
    /// </summary>
    public static class ControlUtils
    {
        private const string COMPANY_ICON_RESOURCE_ = "Caltavex.UI.Common.Images.CompanyIcon.ico";

        /// <summary>
        /// The smallest size of a world's control.
        /// </summary>
        public static readonly Size WOLRD_DEFAULT_MIN_SIZE = new Size(800, 600);

        #region Look

        /// <summary>
        /// The company icon the application's windows show; a new instance on each call.
        /// </summary>
        public static Icon CompanyIcon
        {
            get
            {
                using (Stream stream = typeof(ControlUtils).Assembly.GetManifestResourceStream(COMPANY_ICON_RESOURCE_))
                {
                    return new Icon(stream);
                }
            }
        }

        /// <summary>The background colour of the console's windows and panels.</summary>
        public static Color CommonBackgroundColor { get { return Color.FromArgb(239, 241, 243); } }

        /// <summary>The text colour of the console's windows and panels.</summary>
        public static Color CommonForegroundColor { get { return Color.FromArgb(51, 51, 51); } }

        /// <summary>The background colour of a grid's selected rows.</summary>
        public static Color GridSelectionBackColor { get { return Color.FromArgb(120, 150, 190); } }

        /// <summary>The text colour of a grid's selected rows.</summary>
        public static Color GridSelectionForeColor { get { return Color.White; } }

        /// <summary>The background colour of a grid's selected rows while the grid has no focus.</summary>
        public static Color GridInactiveSelectionBackColor { get { return Color.FromArgb(205, 215, 230); } }

        /// <summary>The text colour of a grid's selected rows while the grid has no focus.</summary>
        public static Color GridInactiveSelectionForeColor { get { return SystemColors.WindowText; } }

        /// <summary>The text colour of a grid's cells.</summary>
        public static Color GridForeColor { get { return SystemColors.WindowText; } }

        /// <summary>The colour of a grid's lines.</summary>
        public static Color GridLineColor { get { return Color.FromArgb(220, 220, 220); } }

        /// <summary>The background colour of a grid's column headers.</summary>
        public static Color GridColumnManagerBackColor { get { return Color.FromArgb(222, 224, 226); } }

        /// <summary>The text colour of a grid's column headers.</summary>
        public static Color GridColumnManagerForeColor { get { return Color.Black; } }

        /// <summary>
        /// Gives the grid the console's colours (cells, lines, selection and column headers) and hides its row selectors.
        /// </summary>
        public static void SetGridStyle(GridControl grid)
        {
            grid.ForeColor = GridForeColor;
            grid.GridLineColor = GridLineColor;
            grid.SelectionBackColor = GridSelectionBackColor;
            grid.SelectionForeColor = GridSelectionForeColor;
            grid.InactiveSelectionBackColor = GridInactiveSelectionBackColor;
            grid.InactiveSelectionForeColor = GridInactiveSelectionForeColor;
            grid.RowSelectorPane.Visible = false;
            foreach (Row row in grid.FixedHeaderRows)
            {
                if (row is ColumnManagerRow)
                {
                    row.BackColor = GridColumnManagerBackColor;
                    row.ForeColor = GridColumnManagerForeColor;
                }
            }
        }

        /// <summary>
        /// The height the control needs to show its grid bag layout at the controls' preferred
        /// sizes: the layout's height, its top and bottom margins and the control's borders.
        /// </summary>
        public static int CalcaulateControlHeightWithGridBag(Control control, Syncfusion.Windows.Forms.Tools.GridBagLayout layout)
        {
            return layout.TopMargin + layout.BottomMargin + layout.PreferredLayoutSize().Height
                + control.Height - control.ClientSize.Height;
        }

        /// <summary>
        /// Gives the grid the console's colours; without <paramref name="showSelection"/> a selected
        /// row keeps the colours of the other rows.
        /// </summary>
        public static void SetGridStyle(GridControl grid, bool showSelection)
        {
            SetGridStyle(grid);
            if (!showSelection)
            {
                grid.SelectionBackColor = grid.InactiveSelectionBackColor = grid.BackColor;
                grid.SelectionForeColor = grid.InactiveSelectionForeColor = grid.ForeColor;
            }
        }

        /// <summary>
        /// Reads a colour from a text: a name ("Blue"), "#RRGGBB" or "R,G,B"; an empty or unreadable
        /// text gives Color.Empty.
        /// </summary>
        public static Color ColorFromString(string text)
        {
            return ColorFromString(text, Color.Empty);
        }

        /// <summary>
        /// Reads a colour from a text: a name ("Blue"), "#RRGGBB" or "R,G,B"; an empty or unreadable
        /// text gives the default colour.
        /// </summary>
        public static Color ColorFromString(string text, Color defaultColor)
        {
            if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
            {
                return defaultColor;
            }
            string[] parts = text.Split(',');
            try
            {
                if (parts.Length == 3)
                {
                    return Color.FromArgb(int.Parse(parts[0].Trim(), CultureInfo.InvariantCulture),
                                          int.Parse(parts[1].Trim(), CultureInfo.InvariantCulture),
                                          int.Parse(parts[2].Trim(), CultureInfo.InvariantCulture));
                }
                return ColorTranslator.FromHtml(text.Trim());
            }
            catch (Exception)
            {
                return defaultColor;
            }
        }

        #endregion

        #region Controls

        /// <summary>
        /// The bounds of the text as drawn in the font, measured character by character, so the
        /// width has none of the padding Graphics.MeasureString adds. An empty text gives an empty
        /// rectangle.
        /// </summary>
        public static RectangleF MeasureDisplayStringWidth(Graphics graphics, string text, Font font)
        {
            if (string.IsNullOrEmpty(text))
            {
                return RectangleF.Empty;
            }
            using (StringFormat format = new StringFormat(StringFormat.GenericTypographic))
            {
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
                format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, text.Length) });
                SizeF size = graphics.MeasureString(text, font);
                RectangleF layout = new RectangleF(0, 0, size.Width + 100, size.Height + 100);
                Region[] regions = graphics.MeasureCharacterRanges(text, font, layout, format);
                using (Region region = regions[0])
                {
                    return region.GetBounds(graphics);
                }
            }
        }

        /// <summary>
        /// Turns on double buffering for the control, so it paints without flicker.
        /// </summary>
        public static void ReduceFlickering(Control control)
        {
            MethodInfo setStyle = typeof(Control).GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic);
            setStyle.Invoke(control, new object[] { ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true });
        }

        /// <summary>
        /// Gives every button the width of the widest one (its text's width counted), so buttons in a
        /// row look alike in every language.
        /// </summary>
        public static void AdjustButtonsWidths(params Control[] buttons)
        {
            int width = 0;
            foreach (Control button in buttons)
            {
                width = Math.Max(width, Math.Max(button.Width, button.PreferredSize.Width));
            }
            foreach (Control button in buttons)
            {
                button.Width = width;
            }
        }

        /// <summary>
        /// Reads the image embedded in the assembly under "&lt;nameSpace&gt;&lt;path&gt;&lt;name&gt;",
        /// e.g. "Company.Product" + ".Images." + "Icon.gif".
        /// </summary>
        public static Image GetImageFromResource(Assembly assembly, string nameSpace, string path, string name)
        {
            string resourceName = nameSpace + path + name;
            Stream stream = assembly.GetManifestResourceStream(resourceName);
            if (stream == null)
            {
                throw new ArgumentException(string.Format("No embedded image '{0}' in {1}", resourceName, assembly.GetName().Name));
            }
            return Image.FromStream(stream);
        }

        /// <summary>
        /// Shows the form as a modal dialog centred on the owner window.
        /// </summary>
        public static DialogResult ShowDialog(Form form, IWin32Window owner)
        {
            form.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
            return form.ShowDialog(owner);
        }

        /// <summary>
        /// Gives the Xceed grid, editors and SmartUI libraries their licence key before their first
        /// control is made. The stand-ins of these libraries check no key, so none is set.
        /// </summary>
        public static void SetXceedLicenseKeys()
        {
            Xceed.Grid.Licenser.LicenseKey = string.Empty;
            Xceed.Editors.Licenser.LicenseKey = string.Empty;
            Xceed.SmartUI.Licenser.LicenseKey = string.Empty;
        }

        #endregion
    }
}
