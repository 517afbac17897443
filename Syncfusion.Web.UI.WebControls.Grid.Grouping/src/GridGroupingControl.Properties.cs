/*
 * Exposes the grouping grid's designer- and markup-facing settings using three storage patterns.
 * Some properties pass through to the Engine, some to a lazily created Options object, and the
 * rest live in ViewState. ViewState-backed values store nothing, or null, when set to their
 * default, and the getter falls back to the same default when the entry is absent or null, so only
 * non-default values travel with the page. Several properties depend on state at the time they are
 * set. For example, ShowSearchBox only keeps true while ShowGroupDropArea is true, and clearing
 * DataSourceID raises a flag before the base setter runs. The interface members forward change
 * notifications to NotifyDesignerOfChanges.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Schema;
using System.Xml.Serialization;
using Syncfusion.ComponentModel;
using Syncfusion.GRIDGroupingWeb;
using Syncfusion.Grouping;
using Syncfusion.Parsing;
using Syncfusion.Web.UI;
using Syncfusion.Web.UI.WebControls.Common;
using Syncfusion.Web.UI.WebControls.Grid.Grouping;
using Syncfusion.Web.UI.WebControls.Grid.Grouping.Common;
using Syncfusion.Web.UI.WebControls.Grid.Grouping.Design;
using Syncfusion.Web.UI.WebControls.Tools.Common;

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
    public partial class GridGroupingControl : CallbackDataBoundControl, IAutoFormat, IImagePropertiesOwner,
        IPropertiesCollectionOwner, IOptionsOwner, IPostBackEventHandler, ICustomTypeDescriptor, ITableEventsTarget
    {
        #region Private Variables
        /// <summary>
        /// Look-and-feel settings of the top-level group, held by the Engine. The getter returns
        /// the Engine's own instance. The setter copies the supplied values into that instance
        /// instead of replacing it, so anything holding the Engine's object keeps seeing the
        /// current settings.
        /// </summary>
        [Description("Specifies the look and feel of the top-most group.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Look and Feel")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Browsable(true)]
        public GridGroupOptionsStyleInfo TopLevelGroupOptions
        {
            get => Engine.TopLevelGroupOptions;
            // Reads the property first to get the Engine's object, then copies the incoming values
            // into it.
            set => TopLevelGroupOptions.CopyFrom(value);
        }

        /// <summary>
        /// Same pattern as TopLevelGroupOptions, applied to the Engine's options for nested tables.
        /// Assigning copies values into the existing object rather than swapping the reference.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Look and Feel")]
        [Description("Specifies the look and feel of the nested tables.")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridGroupOptionsStyleInfo NestedTableGroupOptions
        {
            get => Engine.NestedTableGroupOptions;
            // Copies into the Engine-owned instance returned by the getter.
            set => NestedTableGroupOptions.CopyFrom(value);
        }
        /// <summary>
        /// Read-only pass-through to the Engine's base style collection. It is serialized as inner
        /// content, and the ShouldSerializeBaseStyles/ResetBaseStyles pair below decides whether it
        /// is persisted and how it is reset.
        /// </summary>
        [Category("Look and Feel")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The collection of base styles used in this grid.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridTableBaseStyleCollection BaseStyles => Engine.BaseStyles;

        /// <summary>
        /// Found by the ShouldSerialize naming convention. The decision is left entirely to the
        /// Engine.
        /// </summary>
        public bool ShouldSerializeBaseStyles()
        {
            return Engine.ShouldSerializeBaseStyles();
        }

        /// <summary>
        /// Found by the Reset naming convention. It delegates resetting to the Engine.
        /// </summary>
        public void ResetBaseStyles()
        {
            Engine.ResetBaseStyles();
        }
        /// <summary>
        /// Names the sub-list of the data source to display. The value is stored only in the
        /// Engine.
        /// </summary>
        [Category("Data")]
        [Bindable(false)]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Indicates a sub-list of the DataSource to show in the Grid.")]
        [DefaultValue("")]
        public override string DataMember
        {
            // Maps a null Engine value to an empty string, so the getter matches the
            // DefaultValue("") attribute. The setter passes null through unchanged.
            get => Engine.DataMember != null ? Engine.DataMember : "";
            set => Engine.DataMember = value;
        }

        /// <summary>
        /// Wraps the base DataSourceID to detect when a previously set data source control is
        /// removed.
        /// </summary>
        public override string DataSourceID
        {
            get => base.DataSourceID;
            set
            {
                // This check must run before the base assignment, because afterwards DataSourceID
                // would already be empty. Example: going from "Src1" to null sets
                // m_bRequiresBindToNull. Going from "" to null does not.
                if (string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(DataSourceID))
                    m_bRequiresBindToNull = true;
                // Skips the base setter when the value is unchanged, so base side effects happen
                // only on a real change.
                if (DataSourceID == value) return;
                base.DataSourceID = value;
            }
        }

        /// <summary>
        /// Holds the data source object itself. It is hidden from designer serialization, so it is
        /// set from code rather than from markup.
        /// </summary>
        [Category("Data")]
        [Bindable(true)]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Indicates the source of data for the grid.")]
        public object DataSource
        {
            get => Engine.DataSource;
            set
            {
                // The Engine receives the new source first. The table descriptor is then told to
                // populate once from it.
                Engine.DataSource = value;
                TableDescriptor.EnableOneTimePopulate();
            }
        }

        /// <summary>
        /// Chooses where the data source is cached between requests. The value is kept in ViewState
        /// and defaults to None when absent.
        /// </summary>
        [DefaultValue(DataSourceCachingMode.None)]
        [Category("Data")]
        [Description(
            "Specifies storage-type for DataSource(e.g. ViewState,Session,None). Default is None.")]
        public DataSourceCachingMode DataSourceCachingMode
        {
            // The ViewState key, including its trailing space, must stay identical in both
            // accessors, or stored values will not be read back.
            get =>
                ViewState["DataSourceCachingMode "] != null
                    ? (DataSourceCachingMode)ViewState["DataSourceCachingMode "]
                    : DataSourceCachingMode.None;
            set => ViewState["DataSourceCachingMode "] = value;
        }

        /// <summary>
        /// Default true is represented by the key being absent, so only a false value takes up
        /// ViewState.
        /// </summary>
        [Category("Data")]
        [DefaultValue(true)]
        [Description("Specifies if state regarding look and feel should be saved in view state.")]
        public bool EnableViewStateForLookAndFeel
        {
            // Absent key reads as true. A stored value is only ever false. Example: set false, and
            // the getter reads false. Set true, the key is removed, and the getter reads true
            // again.
            get => ViewState["EVSFLF"] == null || (bool)ViewState["EVSFLF"];
            set
            {
                if (!value)
                    ViewState["EVSFLF"] = value;
                else
                    ViewState.Remove("EVSFLF");
            }
        }

        /// <summary>
        /// Same absent-means-true scheme as EnableViewStateForLookAndFeel, under its own key.
        /// </summary>
        [DefaultValue(true)]
        [Category("Data")]
        [Description("Specifies if state regarding look and feel should be saved in view state.")]
        public bool EnableViewStateForSchema
        {
            get => ViewState["EVSFS"] == null || (bool)ViewState["EVSFS"];
            set
            {
                if (!value)
                    ViewState["EVSFS"] = value;
                else
                    ViewState.Remove("EVSFS");
            }
        }

        /// <summary>
        /// Pass-through to the shared Options instance.
        /// </summary>
        [DefaultValue(false)]
        [Category("Appearance")]
        [Description("Specifies a value indicating whether grouping buttons are displayed within column headers.")]
        public bool ShowHeaderGroupingIndicators
        {
            get => Options.ShowHeaderGroupingIndicators;
            set => Options.ShowHeaderGroupingIndicators = value;
        }

        /// <summary>
        /// ViewState-backed color with default ControlDark. The same scheme is repeated by every
        /// color property below except DragSelectionBackColor, each with its own key and default.
        /// </summary>
        [Bindable(true)]
        [Description("Specifies the border color of buttons displayed within Bars.")]
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "ControlDark")]
        public Color BarButtonBorderColor
        {
            get
            {
                var o = ViewState["BarButtonBorderColor"];
                // A null or missing entry yields the default, so clearing the entry restores the
                // default color.
                return o == null ? Color.FromKnownColor(KnownColor.ControlDark) : (Color)o;
            }
            set
            {
                // Only a known color named ControlDark counts as the default. Example:
                // Color.FromArgb with the same channel values is not a known color, so it is
                // stored rather than cleared.
                if (value.IsKnownColor && value.ToKnownColor() == KnownColor.ControlDark)
                    ViewState["BarButtonBorderColor"] = null;
                else
                    ViewState["BarButtonBorderColor"] = value;
            }
        }

        /// <summary>
        /// Default is ControlDark, kept under its own ViewState key.
        /// </summary>
        [Category("Appearance")]
        [Bindable(true)]
        [DefaultValue(typeof(Color), "ControlDark")]
        [Description("Specifies the background color of hot-tracked buttons in a Bar.")]
        public Color BarButtonHotTrackBackColor
        {
            get
            {
                var o = ViewState["BarButtonHotTrackBackColor"];
                return o == null ? Color.FromKnownColor(KnownColor.ControlDark) : (Color)o;
            }
            set
            {
                // Setting the known color ControlDark stores null, so the getter falls back to the
                // default.
                if (value.IsKnownColor && value.ToKnownColor() == KnownColor.ControlDark)
                    ViewState["BarButtonHotTrackBackColor"] = null;
                else
                    ViewState["BarButtonHotTrackBackColor"] = value;
            }
        }

        /// <summary>
        /// Default is ControlDarkDark, not ControlDark. The setter comparison must use the same
        /// color as the getter fallback.
        /// </summary>
        [Bindable(true)]
        [DefaultValue(typeof(Color), "ControlDarkDark")]
        [Category("Appearance")]
        [Description("Specifies the border color of hot-tracked buttons in a Bar.")]
        public Color BarButtonHotTrackBorderColor
        {
            get
            {
                var o = ViewState["BarButtonHotTrackBorderColor"];
                return o == null ? Color.FromKnownColor(KnownColor.ControlDarkDark) : (Color)o;
            }
            set
            {
                if (value.IsKnownColor && value.ToKnownColor() == KnownColor.ControlDarkDark)
                    ViewState["BarButtonHotTrackBorderColor"] = null;
                else
                    ViewState["BarButtonHotTrackBorderColor"] = value;
            }
        }

        /// <summary>
        /// Default is ControlDark. Non-default values are kept under the RowButtonBorderColor key.
        /// </summary>
        [Category("Appearance")]
        [Bindable(true)]
        [DefaultValue(typeof(Color), "ControlDark")]
        [Description("Specifies the border color of row header buttons.")]
        public Color RowButtonBorderColor
        {
            get
            {
                var o = ViewState["RowButtonBorderColor"];
                return o == null ? Color.FromKnownColor(KnownColor.ControlDark) : (Color)o;
            }
            set
            {
                if (value.IsKnownColor && value.ToKnownColor() == KnownColor.ControlDark)
                    ViewState["RowButtonBorderColor"] = null;
                else
                    ViewState["RowButtonBorderColor"] = value;
            }
        }

        /// <summary>
        /// Default is ControlDark. The ViewState entry is cleared when the known default is
        /// assigned.
        /// </summary>
        [DefaultValue(typeof(Color), "ControlDark")]
        [Category("Appearance")]
        [Bindable(true)]
        [Description("Specifies the background color of hot-tracked row header cells.")]
        public Color RowButtonHotTrackBackColor
        {
            get
            {
                var o = ViewState["RowButtonHotTrackBackColor"];
                return o == null ? Color.FromKnownColor(KnownColor.ControlDark) : (Color)o;
            }
            set
            {
                if (value.IsKnownColor && value.ToKnownColor() == KnownColor.ControlDark)
                    ViewState["RowButtonHotTrackBackColor"] = null;
                else
                    ViewState["RowButtonHotTrackBackColor"] = value;
            }
        }

        /// <summary>
        /// Default is ControlDarkDark. The getter fallback and the setter comparison use the same
        /// known color.
        /// </summary>
        [Category("Appearance")]
        [Description("Specifies the border color of the hot-tracked row header cells.")]
        [Bindable(true)]
        [DefaultValue(typeof(Color), "ControlDarkDark")]
        public Color RowButtonHotTrackBorderColor
        {
            get
            {
                var o = ViewState["RowButtonHotTrackBorderColor"];
                return o == null ? Color.FromKnownColor(KnownColor.ControlDarkDark) : (Color)o;
            }
            set
            {
                if (value.IsKnownColor && value.ToKnownColor() == KnownColor.ControlDarkDark)
                    ViewState["RowButtonHotTrackBorderColor"] = null;
                else
                    ViewState["RowButtonHotTrackBorderColor"] = value;
            }
        }

        /// <summary>
        /// Default is ControlDark. The ViewState entry is cleared when the known default is
        /// assigned.
        /// </summary>
        [Category("Appearance")]
        [Bindable(true)]
        [DefaultValue(typeof(Color), "ControlDark")]
        [Description("Specifies the background color of the column header being dragged by the end user.")]
        public Color DraggingHeaderBackColor
        {
            get
            {
                var o = ViewState["DraggingHeaderBackColor"];
                return o == null ? Color.FromKnownColor(KnownColor.ControlDark) : (Color)o;
            }
            set
            {
                if (value.IsKnownColor && value.ToKnownColor() == KnownColor.ControlDark)
                    ViewState["DraggingHeaderBackColor"] = null;
                else
                    ViewState["DraggingHeaderBackColor"] = value;
            }
        }

        /// <summary>
        /// Default is ControlDarkDark. The getter fallback and the setter comparison use the same
        /// known color.
        /// </summary>
        [Category("Appearance")]
        [Bindable(true)]
        [DefaultValue(typeof(Color), "ControlDarkDark")]
        [Description("Specifies the border color of the column header being dragged.")]
        public Color DraggingHeaderBorderColor
        {
            get
            {
                var o = ViewState["DraggingHeaderBorderColor"];
                return o == null ? Color.FromKnownColor(KnownColor.ControlDarkDark) : (Color)o;
            }
            set
            {
                if (value.IsKnownColor && value.ToKnownColor() == KnownColor.ControlDarkDark)
                    ViewState["DraggingHeaderBorderColor"] = null;
                else
                    ViewState["DraggingHeaderBorderColor"] = value;
            }
        }

        /// <summary>
        /// Default is the known color Control, unlike the other button colors in this file.
        /// </summary>
        [DefaultValue(typeof(Color), "Control")]
        [Category("Appearance")]
        [Bindable(true)]
        [Description("Specifies the background color of expand Buttons.")]
        public Color ExpandButtonBackColor
        {
            get
            {
                var o = ViewState["ExpandButtonBackColor"];
                return o == null ? Color.FromKnownColor(KnownColor.Control) : (Color)o;
            }
            set
            {
                if (value.IsKnownColor && value.ToKnownColor() == KnownColor.Control)
                    ViewState["ExpandButtonBackColor"] = null;
                else
                    ViewState["ExpandButtonBackColor"] = value;
            }
        }

        /// <summary>
        /// Default is ControlDark. Non-default values are kept under the ExpandButtonBorderColor
        /// key.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "ControlDark")]
        [Bindable(true)]
        [Description("Specifies the border color of the expand buttons.")]
        public Color ExpandButtonBorderColor
        {
            get
            {
                var o = ViewState["ExpandButtonBorderColor"];
                return o == null ? Color.FromKnownColor(KnownColor.ControlDark) : (Color)o;
            }
            set
            {
                if (value.IsKnownColor && value.ToKnownColor() == KnownColor.ControlDark)
                    ViewState["ExpandButtonBorderColor"] = null;
                else
                    ViewState["ExpandButtonBorderColor"] = value;
            }
        }

        /// <summary>
        /// Default is ControlDark. The ViewState entry is cleared when the known default is
        /// assigned.
        /// </summary>
        [Category("Appearance")]
        [Bindable(true)]
        [DefaultValue(typeof(Color), "ControlDark")]
        [Description("Specifies the background color of the hot-tracked expand buttons.")]
        public Color ExpandButtonHotTrackBackColor
        {
            get
            {
                var o = ViewState["ExpandButtonHotTrackBackColor"];
                return o == null ? Color.FromKnownColor(KnownColor.ControlDark) : (Color)o;
            }
            set
            {
                if (value.IsKnownColor && value.ToKnownColor() == KnownColor.ControlDark)
                    ViewState["ExpandButtonHotTrackBackColor"] = null;
                else
                    ViewState["ExpandButtonHotTrackBackColor"] = value;
            }
        }

        /// <summary>
        /// Default is ControlDarkDark. The getter fallback and the setter comparison use the same
        /// known color.
        /// </summary>
        [Category("Appearance")]
        [Description("Specifies the border color of the hot-tracked expand buttons.")]
        [DefaultValue(typeof(Color), "ControlDarkDark")]
        [Bindable(true)]
        public Color ExpandButtonHotTrackBorderColor
        {
            get
            {
                var o = ViewState["ExpandButtonHotTrackBorderColor"];
                return o == null ? Color.FromKnownColor(KnownColor.ControlDarkDark) : (Color)o;
            }
            set
            {
                if (value.IsKnownColor && value.ToKnownColor() == KnownColor.ControlDarkDark)
                    ViewState["ExpandButtonHotTrackBorderColor"] = null;
                else
                    ViewState["ExpandButtonHotTrackBorderColor"] = value;
            }
        }

        /// <summary>
        /// Enum-valued member of the same scheme. Dashed is both the fallback and the value that
        /// clears the entry.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(BorderStyle.Dashed)]
        [Bindable(true)]
        [Description("Specifies the style of the focused row border in the grid.")]
        public BorderStyle FocusedBorderStyle
        {
            get
            {
                var o = ViewState["FocusedBorderStyle"];
                return o == null ? BorderStyle.Dashed : (BorderStyle)o;
            }
            set
            {
                // Any other BorderStyle value, including NotSet and None, is stored explicitly.
                if (value == BorderStyle.Dashed)
                    ViewState["FocusedBorderStyle"] = null;
                else
                    ViewState["FocusedBorderStyle"] = value;
            }
        }

        /// <summary>
        /// Default is the known color Highlight. The entry is cleared when Highlight is assigned.
        /// </summary>
        [Category("Appearance")]
        [Description("Specifies the color of the focused row border in the grid.")]
        [DefaultValue(typeof(Color), "Highlight")]
        [Bindable(true)]
        public Color FocusedBorderColor
        {
            get
            {
                var o = ViewState["FocusedBorderColor"];
                return o == null ? Color.FromKnownColor(KnownColor.Highlight) : (Color)o;
            }
            set
            {
                if (value.IsKnownColor && value.ToKnownColor() == KnownColor.Highlight)
                    ViewState["FocusedBorderColor"] = null;
                else
                    ViewState["FocusedBorderColor"] = value;
            }
        }

        /// <summary>
        /// Default is ControlDarkDark. The getter fallback and the setter comparison use the same
        /// known color.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "ControlDarkDark")]
        [Bindable(true)]
        [Description("Specifies the border color of the hot-tracked headers.")]
        public Color HeaderHotTrackBorderColor
        {
            get
            {
                var o = ViewState["HeaderHotTrackBorderColor"];
                return o == null ? Color.FromKnownColor(KnownColor.ControlDarkDark) : (Color)o;
            }
            set
            {
                if (value.IsKnownColor && value.ToKnownColor() == KnownColor.ControlDarkDark)
                    ViewState["HeaderHotTrackBorderColor"] = null;
                else
                    ViewState["HeaderHotTrackBorderColor"] = value;
            }
        }

        /// <summary>
        /// Created on first access with this control as owner. Every Options-backed property in
        /// this file reads and writes the same instance.
        /// </summary>
        internal Options Options
        {
            get
            {
                if (options == null) options = new Options(this);
                return options;
            }
        }

        /// <summary>
        /// Pass-through to Options. It also gates ShowSearchBox at the moment that property is set.
        /// </summary>
        [DefaultValue(true)]
        [Category("Appearance")]
        [Description("Specifies a value indicating whether the group drop area is displayed.")]
        public bool ShowGroupDropArea
        {
            get => Options.ShowGroupDropArea;
            set => Options.ShowGroupDropArea = value;
        }

        /// <summary>
        /// Stored only as the presence of a ViewState key that depends on ShowGroupDropArea.
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("Filter the grid records based on the search text entered.")]
        public bool ShowSearchBox
        {
            // Presence of the key alone means true. The stored value itself is never read.
            get => ViewState["ShowSearchBox"] != null;
            set
            {
                // True is kept only if ShowGroupDropArea is already true when this runs. Example:
                // with ShowGroupDropArea false, setting ShowSearchBox to true removes the key, and
                // the property reads false. Turning ShowGroupDropArea off later does not clear an
                // existing key.
                if (value && ShowGroupDropArea)
                    ViewState["ShowSearchBox"] = value;
                else
                    ViewState.Remove("ShowSearchBox");
            }
        }

        /// <summary>
        /// Pass-through to the shared Options instance.
        /// </summary>
        [DefaultValue(true)]
        [Description("Specifies a value indicating whether the current record Indicator is displayed.")]
        [Category("Appearance")]
        public bool ShowIndicator
        {
            get => Options.ShowIndicator;
            set => Options.ShowIndicator = value;
        }

        /// <summary>
        /// Pass-through to Options. The FocusedBorderStyle and FocusedBorderColor properties above
        /// hold the border's style and color.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(false)]
        [Description("Specifies whether a border with a specified color and style is drawn around the focused row.")]
        public bool ShowFocusedBorder
        {
            get => Options.ShowFocusedBorder;
            set => Options.ShowFocusedBorder = value;
        }

        /// <summary>
        /// Pass-through to the shared Options instance.
        /// </summary>
        [DefaultValue(false)]
        [Description(" Specifies whether the controls in the grid are drawn flat.")]
        [Category("Appearance")]
        public bool FlatStyle
        {
            get => Options.FlatStyle;
            set => Options.FlatStyle = value;
        }

        /// <summary>
        /// Pass-through to Options. The hot-track colors above are separate ViewState settings.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(false)]
        [Description("Specifies whether the HotTrack feature is enabled.")]
        public bool HotTrack
        {
            get => Options.HotTrack;
            set => Options.HotTrack = value;
        }

        /// <summary>
        /// Created lazily with this control as owner and exposed read-only. Markup fills it as
        /// inner content rather than replacing it.
        /// </summary>
        [NotifyParentProperty(true)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Contains file names of the images used by the grid control.")]
        public Images Images
        {
            get
            {
                if (images == null)
                    images = new Images(this);
                return images;
            }
        }
        /// <summary>
        /// Same lazy, owner-bound, read-only pattern as Images, used for bar button tooltip texts.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Category("Strings")]
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Contains tooltip texts for the bar buttons used by the grid control.")]
        public ButtonTooltips ButtonTooltips
        {
            get
            {
                if (buttonTooltips == null) buttonTooltips = new ButtonTooltips(this);
                return buttonTooltips;
            }
        }

        /// <summary>
        /// Pass-through to the shared Options instance.
        /// </summary>
        [Description(
            "Specifies a value indicating whether to display a confirmation dialog when the end user tries to delete a row from the grid.")]
        [DefaultValue(true)]
        [Category("Behavior")]
        public bool ConfirmDelete
        {
            get => Options.ConfirmDelete;
            set => Options.ConfirmDelete = value;
        }

        /// <summary>
        /// Pass-through to the shared Options instance.
        /// </summary>
        [DefaultValue(true)]
        [Category("Behavior")]
        [Description(
            "Specifies a value indicating whether the end user can perform sorting by multiple columns on the grid control.")]
        public bool AllowMultiSorting
        {
            get => Options.AllowMultiSorting;
            set => Options.AllowMultiSorting = value;
        }
        /// <summary>
        /// The ViewState key comes from nameof, so renaming the property also renames the key.
        /// </summary>
        [Description(
            "Specifies a value indicating whether the end user can perform selection with following copy of selected cells to clipboard.")]
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool AllowDragSelectForCopy
        {
            get => ViewState[nameof(AllowDragSelectForCopy)] != null && (bool)ViewState[nameof(AllowDragSelectForCopy)];
            // False stores null. The getter treats null or absent as false.
            set => ViewState[nameof(AllowDragSelectForCopy)] = !value ? (object)null : value;
        }

        /// <summary>
        /// Unlike the color properties above, this one is held only in a field of this instance
        /// rather than in ViewState, and it carries no DefaultValue attribute.
        /// </summary>
        [Description("Specifies back color of selection rectangle for copy to clipboard.")]
        [Category("Appearance")]
        public Color DragSelectionBackColor
        {
            get => m_cDragSelectionBackColor;
            set => m_cDragSelectionBackColor = value;
        }

        /// <summary>
        /// Pass-through to the shared Options instance.
        /// </summary>
        [Description(
            "Specifies a value indicating whether a postback is generated when the end user double clicks on a row.")]
        [DefaultValue(true)]
        [Category("Behavior")]
        public bool PostBackOnRowDblClick
        {
            get => Options.PostBackOnRowDblClick;
            set => Options.PostBackOnRowDblClick = value;
        }

        /// <summary>
        /// Pass-through to the shared Options instance.
        /// </summary>
        [DefaultValue(false)]
        [Description(
            "Specifies a value indicating whether a postback is generated each time focus shifts to another row within the current page.")]
        [Category("Behavior")]
        public bool PostBackOnFocusedChanged
        {
            get => Options.PostBackOnFocusedChanged;
            set => Options.PostBackOnFocusedChanged = value;
        }

        /// <summary>
        /// Created lazily with this control as owner.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Editor(typeof(BarCollectionEditor), typeof(UITypeEditor))]
        [Description("Returns a collection of Button Bars in the GridGroupingControl control.")]
        public ButtonBarCollection ButtonBars
        {
            get
            {
                if (buttonBars == null)
                {
                    buttonBars = new ButtonBarCollection(this);
                    // If the control is already tracking view state when the collection is first
                    // created, the collection starts tracking too, so its later changes are
                    // recorded. A collection created before tracking begins is not switched to
                    // tracking here.
                    if (IsTrackingViewState)
                        ((IStateManager)buttonBars).TrackViewState();
                }

                return buttonBars;
            }
        }

        /// <summary>
        /// Stored in ViewState only when true. False is represented by null, and the getter reads
        /// null or absent as false.
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("Gets or sets a value indicating whether the grid is in read-only mode.")]
        public bool ReadOnly
        {
            get
            {
                var o = ViewState["ReadOnly"];
                return o != null && (bool)o;
            }
            set => ViewState["ReadOnly"] = !value ? null : (object)value;
        }

        /// <summary>
        /// Same true-only ViewState scheme as ReadOnly.
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("Gets or sets a value indicating whether the grid must scroll to current row after callback/postback.")]
        public bool EnsureCurrentRowVisibility
        {
            get
            {
                var o = ViewState["EnsureCurrentRowVisibility"];
                return o != null && (bool)o;
            }
            set => ViewState["EnsureCurrentRowVisibility"] = !value ? null : (object)value;
        }

        #endregion
        #region IPropertiesCollectionOwner Members
        /// <summary>
        /// Any change to a properties collection owned by this control is forwarded to the designer
        /// notification.
        /// </summary>
        void
            IPropertiesCollectionOwner.OnPropertiesCollectionChanged()
        {
            NotifyDesignerOfChanges();
        }
        #endregion
        #region IOptionsOwner Members
        /// <summary>
        /// Option changes trigger the same designer notification as property collection changes.
        /// </summary>
        void IOptionsOwner.OnOptionsChanged()
        {
            NotifyDesignerOfChanges();
        }

        void IOptionsOwner.ResetRowListCreated()
        {
        }
        #endregion
        #region Button Templates

        /// <summary>
        /// Template for bar buttons. It is kept in a field rather than ViewState and is
        /// instantiated within a GridButtonBarItemCellTemplated container.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(GridButtonBarItemCellTemplated))]
        [DefaultValue(null)]
        [Description(
            "Specifies the template used for rendering buttons displayed within Button Bars of the GridGroupingControl control.")]
        [Browsable(false)]
        public virtual ITemplate ButtonTemplate
        {
            get => barBtnTemplate;
            set => barBtnTemplate = value;
        }

        #endregion
        #region Group drop area templates

        /// <summary>
        /// Field-backed template. XmlIgnore keeps it out of XmlSerializer output, and it is hidden
        /// from the property grid.
        /// </summary>
        [XmlIgnore]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Browsable(false)]
        [DefaultValue(null)]
        [Description(
            "Gets / sets the template used to display the group drop area of the GroupingGridWebControl control when no grouping is applied.")]
        public virtual ITemplate GroupDropAreaTemplate
        {
            get => groupDropAreaTemplate;
            set => groupDropAreaTemplate = value;
        }

        /// <summary>
        /// Tooltip text with a literal default. The literal appears in the attribute, the getter
        /// and the setter, and all three must match.
        /// </summary>
        [Category("Strings")]
        [Description(
            "Specifies the tooltip text displayed within the group drop area when no grouping is applied.")]
        [DefaultValue("Drag a column header here to group by that column")]
        public string GroupDropAreaTextTooltip
        {
            get
            {
                var o = ViewState["GroupDropAreaTextTooltip"];
                return o == null ? "Drag a column header here to group by that column" : (string)o;
            }
            // Assigning the exact default stores null. The string comparison is ordinal and
            // case-sensitive, so a differently cased copy is stored. Assigning null also stores
            // null, so the getter then returns the default text.
            set => ViewState["GroupDropAreaTextTooltip"] =
                value != "Drag a column header here to group by that column" ? value : null;
        }

        /// <summary>
        /// Same default-as-null string scheme as GroupDropAreaTextTooltip, with its own literal
        /// default.
        /// </summary>
        [DefaultValue("Drag columns here")]
        [Description("Specifies the text displayed within the group drop area when no grouping is applied.")]
        [Category("Strings")]
        public string GroupDropAreaText
        {
            get
            {
                var o = ViewState["GroupDropAreaText"];
                return o == null ? "Drag columns here" : (string)o;
            }
            // Example: setting "Drag columns here" clears the entry. Setting "Drop here" stores
            // it, and the getter returns "Drop here".
            set => ViewState["GroupDropAreaText"] = value != "Drag columns here" ? value : null;
        }

        #endregion
    }
}
