// Stand-in for DevExpress.XtraReports (namespace DevExpress.XtraReports.UI): the base of report
// controls, their styles, data bindings and the HTML export event.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Web.UI.HtmlControls;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    /// <summary>Which rows a summary adds up.</summary>
    public enum SummaryRunning
    {
        None,
        Group,
        Report
    }

    /// <summary>Sort order of a group field.</summary>
    public enum XRColumnSortOrder
    {
        None,
        Ascending
    }

    /// <summary>Which band edge a control keeps its distance to.</summary>
    public enum VerticalAnchorStyles
    {
        None,
        Bottom
    }

    /// <summary>Units of a report's sizes.</summary>
    public enum ReportUnit
    {
        HundredthsOfAnInch,
        TenthsOfAMillimeter
    }

    /// <summary>Handles the creation of a control's HTML cell.</summary>
    public delegate void HtmlEventHandler(object sender, HtmlEventArgs e);

    /// <summary>
    /// Raised for each printed control while a report is exported to HTML: the brick printed and the
    /// table cell that will hold it, whose content a handler may replace.
    /// </summary>
    public class HtmlEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public HtmlEventArgs(Brick brick, HtmlTableCell contentCell)
        {
            Brick = brick;
            ContentCell = contentCell;
        }

        /// <summary>The printed brick.</summary>
        public Brick Brick { get; }

        /// <summary>The HTML cell holding the brick's content.</summary>
        public HtmlTableCell ContentCell { get; }
    }

    /// <summary>Which appearance properties a control takes from its parent.</summary>
    public class StyleUsing
    {
        /// <summary>Use the parent's font.</summary>
        public bool UseFont { get; set; } = true;

        /// <summary>Use the parent's text color.</summary>
        public bool UseForeColor { get; set; } = true;

        /// <summary>Use the parent's background.</summary>
        public bool UseBackColor { get; set; } = true;

        /// <summary>Use the parent's border color.</summary>
        public bool UseBorderColor { get; set; } = true;

        /// <summary>Use the parent's borders.</summary>
        public bool UseBorders { get; set; } = true;
    }

    /// <summary>
    /// A set of appearance properties shared by name; a property holds only once set.
    /// </summary>
    public class XRControlStyle : Component
    {
        internal readonly Dictionary<string, object> Props = new Dictionary<string, object>();

        /// <summary>The style name controls refer to.</summary>
        public string Name { get; set; }

        /// <summary>Background.</summary>
        public Color BackColor { get { return Get_("BackColor", Color.Empty); } set { Props["BackColor"] = value; } }

        /// <summary>Border color.</summary>
        public Color BorderColor { get { return Get_("BorderColor", Color.Empty); } set { Props["BorderColor"] = value; } }

        /// <summary>Borders drawn.</summary>
        public BorderSide Borders { get { return Get_("Borders", (BorderSide)0); } set { Props["Borders"] = value; } }

        /// <summary>Font.</summary>
        public Font Font { get { return Get_<Font>("Font", null); } set { Props["Font"] = value; } }

        /// <summary>Text color.</summary>
        public Color ForeColor { get { return Get_("ForeColor", Color.Empty); } set { Props["ForeColor"] = value; } }

        /// <summary>Text alignment.</summary>
        public TextAlignment TextAlignment { get { return Get_("TextAlignment", TextAlignment.MiddleLeft); } set { Props["TextAlignment"] = value; } }

        private T Get_<T>(string name, T fallback)
        {
            object value;
            return Props.TryGetValue(name, out value) ? (T)value : fallback;
        }
    }

    /// <summary>The named styles of a report.</summary>
    public class XRControlStyleSheet : Collection<XRControlStyle>
    {
        /// <summary>Adds the styles.</summary>
        public void AddRange(XRControlStyle[] styles)
        {
            foreach (XRControlStyle style in styles)
            {
                Add(style);
            }
        }

        /// <summary>The style of the given name, or null.</summary>
        public XRControlStyle this[string name]
        {
            get
            {
                foreach (XRControlStyle style in this)
                {
                    if (style.Name == name)
                    {
                        return style;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>Binds a property of a control to "Table.Column" (or "Table.Relation.Column").</summary>
    public class XRBinding
    {
        /// <summary>Creates a binding.</summary>
        public XRBinding(string propertyName, object dataSource, string dataMember)
            : this(propertyName, dataSource, dataMember, null)
        {
        }

        /// <summary>Creates a binding whose value is written through a format string.</summary>
        public XRBinding(string propertyName, object dataSource, string dataMember, string formatString)
        {
            PropertyName = propertyName;
            DataSource = dataSource;
            DataMember = dataMember;
            FormatString = formatString;
        }

        /// <summary>The bound property (only "Text" is printed).</summary>
        public string PropertyName { get; }

        /// <summary>The binding's own data source; the report's is used when null.</summary>
        public object DataSource { get; }

        /// <summary>"Table.Column" or "Table.Relation.Column".</summary>
        public string DataMember { get; }

        /// <summary>Composite format of the value, e.g. "{0:N0}"; empty for the plain value.</summary>
        public string FormatString { get; }
    }

    /// <summary>The data bindings of a control.</summary>
    public class XRBindingCollection : Collection<XRBinding>
    {
        /// <summary>Adds the bindings.</summary>
        public void AddRange(XRBinding[] bindings)
        {
            foreach (XRBinding binding in bindings)
            {
                Add(binding);
            }
        }
    }

    /// <summary>The child controls of a control; adding sets their parent.</summary>
    public class XRControlCollection : Collection<XRControl>
    {
        private readonly XRControl owner_;

        internal XRControlCollection(XRControl owner)
        {
            owner_ = owner;
        }

        /// <summary>Adds the controls.</summary>
        public void AddRange(XRControl[] controls)
        {
            foreach (XRControl control in controls)
            {
                Add(control);
            }
        }

        /// <inheritdoc />
        protected override void InsertItem(int index, XRControl item)
        {
            item.Parent = owner_;
            base.InsertItem(index, item);
        }
    }

    /// <summary>
    /// Base of every report element. Appearance properties not set on a control come from its
    /// odd/even or named style, then from its parent.
    /// </summary>
    public class XRControl : Component, ISupportInitialize
    {
        private readonly Dictionary<string, object> props_ = new Dictionary<string, object>();

        /// <summary>Creates a control.</summary>
        public XRControl()
        {
            Controls = new XRControlCollection(this);
        }

        /// <summary>Raised before the control prints; Cancel skips it.</summary>
        public event PrintEventHandler BeforePrint;

        /// <summary>Raised while the control's HTML cell is created.</summary>
        public event HtmlEventHandler HtmlItemCreated;

        /// <summary>The control name.</summary>
        public string Name { get; set; }

        /// <summary>The printed text.</summary>
        public virtual string Text { get; set; }

        /// <summary>A value carried into the printed brick.</summary>
        public object Tag { get; set; }

        /// <summary>The parent control (a band's parent is its report).</summary>
        public XRControl Parent { get; internal set; }

        /// <summary>The child controls.</summary>
        public XRControlCollection Controls { get; }

        /// <summary>The data bindings.</summary>
        public XRBindingCollection DataBindings { get; } = new XRBindingCollection();

        /// <summary>Which properties come from the parent.</summary>
        public StyleUsing ParentStyleUsing { get; } = new StyleUsing();

        /// <summary>Position within the parent, in units of <see cref="Dpi"/>.</summary>
        public Point Location { get; set; }

        /// <summary>Size, in units of <see cref="Dpi"/>.</summary>
        public virtual Size Size { get; set; }

        /// <summary>Width.</summary>
        public int Width { get { return Size.Width; } set { Size = new Size(value, Size.Height); } }

        /// <summary>Height.</summary>
        public int Height { get { return Size.Height; } set { Size = new Size(Size.Width, value); } }

        /// <summary>Units per inch of the sizes (100 unless set here or on a parent).</summary>
        public float Dpi { get { return Get_("Dpi", 100F); } set { props_["Dpi"] = value; } }

        /// <summary>Whether the control prints.</summary>
        public bool Visible { get; set; } = true;

        /// <summary>Whether the control grows to fit its text.</summary>
        public bool CanGrow { get; set; } = true;

        /// <summary>Whether the control is kept on one page.</summary>
        public bool KeepTogether { get; set; }

        /// <summary>Whether the text keeps its line breaks.</summary>
        public bool Multiline { get; set; }

        /// <summary>Whether long text wraps.</summary>
        public bool WordWrap { get; set; } = true;

        /// <summary>The edge of the band the control keeps its distance to.</summary>
        public VerticalAnchorStyles AnchorVertical { get; set; }

        /// <summary>Inner space.</summary>
        public PaddingInfo Padding { get; set; }

        /// <summary>Name of the style of the report's StyleSheet used.</summary>
        public string StyleName { get; set; }

        /// <summary>Style of even data rows.</summary>
        public string EvenStyleName { get; set; }

        /// <summary>Style of odd data rows.</summary>
        public string OddStyleName { get; set; }

        /// <summary>Background.</summary>
        public Color BackColor { get { return Get_("BackColor", Color.Empty); } set { props_["BackColor"] = value; } }

        /// <summary>Border color.</summary>
        public Color BorderColor { get { return Get_("BorderColor", Color.Empty); } set { props_["BorderColor"] = value; } }

        /// <summary>Borders drawn.</summary>
        public BorderSide Borders { get { return Get_("Borders", (BorderSide)0); } set { props_["Borders"] = value; } }

        /// <summary>Font.</summary>
        public Font Font { get { return Get_<Font>("Font", null) ?? new Font("Arial", 9.75F); } set { props_["Font"] = value; } }

        /// <summary>Text color.</summary>
        public Color ForeColor { get { return Get_("ForeColor", Color.Black); } set { props_["ForeColor"] = value; } }

        /// <summary>Text alignment.</summary>
        public TextAlignment TextAlignment { get { return Get_("TextAlignment", TextAlignment.MiddleLeft); } set { props_["TextAlignment"] = value; } }

        /// <summary>The report the control is printed in.</summary>
        public virtual XtraReport Report
        {
            get { return Parent != null ? Parent.Report : null; }
        }

        /// <summary>Starts a batch of changes.</summary>
        public void BeginInit()
        {
        }

        /// <summary>Ends a batch of changes.</summary>
        public void EndInit()
        {
        }

        /// <summary>Raises BeforePrint; false when a handler cancelled printing.</summary>
        internal bool RaiseBeforePrint_()
        {
            PrintEventArgs e = new PrintEventArgs();
            if (BeforePrint != null)
            {
                BeforePrint(this, e);
            }
            return !e.Cancel;
        }

        internal void RaiseHtmlItemCreated_(HtmlEventArgs e)
        {
            if (HtmlItemCreated != null)
            {
                HtmlItemCreated(this, e);
            }
        }

        /// <summary>Converts a size of this control to hundredths of an inch.</summary>
        internal int ToHundredths_(int value)
        {
            return (int)(value * 100F / Dpi);
        }

        /// <summary>
        /// The value of an appearance property for a data row of the given index (-1 outside
        /// data rows): own value, odd/even style, named style, then the parent's.
        /// </summary>
        internal object Effective_(string name, int row)
        {
            object value;
            if (props_.TryGetValue(name, out value))
            {
                return value;
            }
            XtraReport report = Report;
            if (report != null)
            {
                string[] styles = { row < 0 ? null : (row % 2 == 0 ? EvenStyleName : OddStyleName), StyleName };
                foreach (string styleName in styles)
                {
                    XRControlStyle style = styleName == null ? null : report.StyleSheet[styleName];
                    if (style != null && style.Props.TryGetValue(name, out value))
                    {
                        return value;
                    }
                }
            }
            return Parent != null ? Parent.Effective_(name, row) : null;
        }

        private T Get_<T>(string name, T fallback)
        {
            object value = Effective_(name, -1);
            return value != null ? (T)value : fallback;
        }
    }
}
