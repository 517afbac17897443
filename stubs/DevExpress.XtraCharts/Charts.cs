// Stand-in for DevExpress.XtraCharts: the chart model (diagram, series bound to data members,
// labels, palettes, legend) that report layouts configure; XRChart prints its series as a table.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.XtraCharts
{
    /// <summary>How a 3D diagram is rotated.</summary>
    public enum RotationType
    {
        UseAngles
    }

    /// <summary>How numbers are written.</summary>
    public enum NumericFormat
    {
        General,
        Number
    }

    /// <summary>Horizontal place of the legend.</summary>
    public enum LegendAlignmentHorizontal
    {
        Center
    }

    /// <summary>Vertical place of the legend.</summary>
    public enum LegendAlignmentVertical
    {
        Bottom
    }

    /// <summary>Order of the legend items.</summary>
    public enum LegendDirection
    {
        LeftToRight,
        RightToLeft
    }

    /// <summary>How palette colors repeat over the series.</summary>
    public enum PaletteScaleMode
    {
        Repeat
    }

    /// <summary>Side of the axis a 3D axis label is drawn on.</summary>
    public enum AxisLabel3DPosition
    {
        Left
    }

    /// <summary>Base of chart elements the designer code initializes in a batch.</summary>
    public abstract class ChartElement : ISupportInitialize
    {
        /// <summary>Starts a batch of property changes.</summary>
        public void BeginInit()
        {
        }

        /// <summary>Ends a batch of property changes.</summary>
        public void EndInit()
        {
        }
    }

    /// <summary>How numeric values are formatted.</summary>
    public class NumericOptions
    {
        /// <summary>The number format.</summary>
        public NumericFormat Format { get; set; }

        /// <summary>Digits after the decimal point.</summary>
        public int Precision { get; set; } = 2;

        /// <summary>Formats a value by these options.</summary>
        public string FormatValue(object value)
        {
            if (Format == NumericFormat.Number && value is System.IConvertible)
            {
                return System.Convert.ToDouble(value).ToString("N" + Precision);
            }
            return System.Convert.ToString(value);
        }
    }

    /// <summary>The label of a 3D axis.</summary>
    public class AxisLabel3D
    {
        /// <summary>Side the labels are drawn on.</summary>
        public AxisLabel3DPosition Position { get; set; }

        /// <summary>Rotation of the label text in degrees.</summary>
        public int Angle { get; set; }

        /// <summary>Label font.</summary>
        public Font Font { get; set; }

        /// <summary>Whether the text is antialiased.</summary>
        public bool Antialiasing { get; set; }

        /// <summary>Label color.</summary>
        public Color TextColor { get; set; }

        /// <summary>Whether labels alternate between two lines.</summary>
        public bool Staggered { get; set; }

        /// <summary>Whether labels are shown.</summary>
        public bool Visible { get; set; } = true;
    }

    /// <summary>The value range of an axis.</summary>
    public class AxisRange
    {
        /// <summary>Whether space is left at both ends.</summary>
        public bool SideMarginsEnabled { get; set; }
    }

    /// <summary>An axis of a 3D diagram.</summary>
    public class Axis3D
    {
        /// <summary>The axis labels.</summary>
        public AxisLabel3D Label { get; } = new AxisLabel3D();

        /// <summary>The axis range.</summary>
        public AxisRange Range { get; } = new AxisRange();

        /// <summary>Format of the axis values.</summary>
        public NumericOptions NumericOptions { get; } = new NumericOptions();
    }

    /// <summary>Base of chart diagrams.</summary>
    public abstract class Diagram : ChartElement
    {
    }

    /// <summary>A 3D diagram with X and Y axes.</summary>
    public class XYDiagram3D : Diagram
    {
        /// <summary>The argument axis.</summary>
        public Axis3D AxisX { get; } = new Axis3D();

        /// <summary>The value axis.</summary>
        public Axis3D AxisY { get; } = new Axis3D();

        /// <summary>How the diagram is rotated.</summary>
        public RotationType RotationType { get; set; }

        /// <summary>Rotation around X, degrees.</summary>
        public int RotationAngleX { get; set; }

        /// <summary>Rotation around Y, degrees.</summary>
        public int RotationAngleY { get; set; }

        /// <summary>Rotation around Z, degrees.</summary>
        public int RotationAngleZ { get; set; }

        /// <summary>Perspective angle, degrees.</summary>
        public int PerspectiveAngle { get; set; }

        /// <summary>Zoom, percent.</summary>
        public int ZoomPercent { get; set; } = 100;

        /// <summary>Vertical scroll, percent.</summary>
        public double VerticalScrollPercent { get; set; }
    }

    /// <summary>Base of series views.</summary>
    public abstract class SeriesViewBase : ChartElement
    {
    }

    /// <summary>3D bars of the series side by side.</summary>
    public class SideBySideBar3DSeriesView : SeriesViewBase
    {
    }

    /// <summary>3D bars of the series stacked.</summary>
    public class StackedBar3DSeriesView : SeriesViewBase
    {
    }

    /// <summary>The border of a label.</summary>
    public class LabelBorder
    {
        /// <summary>Whether the border is drawn.</summary>
        public bool Visible { get; set; } = true;
    }

    /// <summary>The value label of a 3D bar.</summary>
    public class Bar3DSeriesLabel : ChartElement
    {
        /// <summary>Designer serialization marker.</summary>
        public string HiddenSerializableString { get; set; }

        /// <summary>Whether labels are shown.</summary>
        public bool Visible { get; set; } = true;

        /// <summary>Fixed label text.</summary>
        public string Text { get; set; }

        /// <summary>Label text color.</summary>
        public Color TextColor { get; set; }

        /// <summary>Label background.</summary>
        public Color BackColor { get; set; }

        /// <summary>Label font.</summary>
        public Font Font { get; set; }

        /// <summary>Label border.</summary>
        public LabelBorder Border { get; } = new LabelBorder();

        /// <summary>Length of the connector line.</summary>
        public int LineLength { get; set; }

        /// <summary>Color of the connector line.</summary>
        public Color LineColor { get; set; }
    }

    /// <summary>The value label of a stacked 3D bar.</summary>
    public class StackedBar3DSeriesLabel : Bar3DSeriesLabel
    {
    }

    /// <summary>How a point's value is shown.</summary>
    public class PointOptions : ChartElement
    {
        /// <summary>Designer serialization marker.</summary>
        public string HiddenSerializableString { get; set; }

        /// <summary>Format of the values.</summary>
        public NumericOptions ValueNumericOptions { get; } = new NumericOptions();
    }

    /// <summary>
    /// A series: one value per data row of a table, <see cref="ArgumentDataMember"/> and
    /// <see cref="ValueDataMembersSerializable"/> naming "Table.Column".
    /// </summary>
    public class Series : ChartElement
    {
        /// <summary>The series name shown in the legend.</summary>
        public string Name { get; set; }

        /// <summary>"Table.Column" of the arguments.</summary>
        public string ArgumentDataMember { get; set; }

        /// <summary>"Table.Column" of the values.</summary>
        public string ValueDataMembersSerializable { get; set; }

        /// <summary>How the series is drawn.</summary>
        public SeriesViewBase View { get; set; }

        /// <summary>The value labels.</summary>
        public Bar3DSeriesLabel Label { get; set; }

        /// <summary>How values are shown.</summary>
        public PointOptions PointOptions { get; set; } = new PointOptions();

        /// <summary>Type name of the point options.</summary>
        public string PointOptionsTypeName { get; set; }
    }

    /// <summary>One color of a palette.</summary>
    public class PaletteEntry
    {
        /// <summary>Creates an entry of two gradient colors.</summary>
        public PaletteEntry(Color color, Color color2)
        {
            Color = color;
            Color2 = color2;
        }

        /// <summary>First color.</summary>
        public Color Color { get; }

        /// <summary>Second color.</summary>
        public Color Color2 { get; }
    }

    /// <summary>A named list of series colors.</summary>
    public class Palette
    {
        /// <summary>Creates a palette.</summary>
        public Palette(string name, PaletteScaleMode scaleMode, PaletteEntry[] entries)
        {
            Name = name;
            ScaleMode = scaleMode;
            Entries = entries;
        }

        /// <summary>The palette name.</summary>
        public string Name { get; }

        /// <summary>How colors repeat.</summary>
        public PaletteScaleMode ScaleMode { get; }

        /// <summary>The colors.</summary>
        public PaletteEntry[] Entries { get; }
    }

    /// <summary>The palettes a chart may use by name.</summary>
    public class PaletteRepository : Dictionary<string, Palette>
    {
    }

    /// <summary>The chart legend.</summary>
    public class Legend
    {
        /// <summary>Horizontal place.</summary>
        public LegendAlignmentHorizontal AlignmentHorizontal { get; set; }

        /// <summary>Vertical place.</summary>
        public LegendAlignmentVertical AlignmentVertical { get; set; }

        /// <summary>Legend font.</summary>
        public Font Font { get; set; }

        /// <summary>Whether items get equal widths.</summary>
        public bool EquallySpacedItems { get; set; }

        /// <summary>Item order.</summary>
        public LegendDirection Direction { get; set; }
    }
}
