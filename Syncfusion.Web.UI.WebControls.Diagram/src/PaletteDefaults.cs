/*
 * Holds compile-time constants that give the palette group bar its starting values for dragging,
 * expand and collapse animation, layout, scroll images, CSS class names and client event scripts.
 * Other code reads them directly. The renderer passes DefaultCSSLink when it registers styles, and
 * the thumbnail handler uses ImageDimension as the edge of a plain node image. Because they are
 * const, their values are copied into the code that uses them when it is compiled.
 */
using System.Web.UI.WebControls;
using Syncfusion.Web.UI;
using Syncfusion.Web.UI.WebControls.Tools;
using Syncfusion.Web.UI.WebControls.Tools.DragDropManager;

namespace Syncfusion.Web.UI.WebControls.Diagram
{
    /// <summary>
    /// Base properties of the palette control.
    /// </summary>
    internal class PaletteDefaults
    {
        public const string ScriptFilesPath = "/Syncfusion_5_0_0_0/Resources/DiagramWeb/Scripts";
		public const string ImageFilesPath = "/Syncfusion_5_0_0_0/Resources/DiagramWeb/Images";

        #region dragging defaults

        /// <summary>
        /// Cast to int and sent to the client script as the dragging style whenever a control keeps
        /// this value.
        /// </summary>
        public const DraggingStyleType DraggingStyle = DraggingStyleType.None;
        #endregion
		
        #region expand animation defaults

        /// <summary>
        /// A duration of zero together with the None slide type describes an expand with no timed
        /// slide.
        /// </summary>
        public const int ExpandDuration = 0;
        public const GroupBarSlideType ExpandSlide = GroupBarSlideType.None;
        /// <summary>
        /// The random transition filter is the fallback transition, paired with the zero duration
        /// above.
        /// </summary>
        public const TransitionFilter ExpandTransition = TransitionFilter.RandomFilter;

        #endregion
		
        #region collapse animation defaults

        public const int CollapseDuration = 0;
        public const GroupBarSlideType CollapseSlide = GroupBarSlideType.None;
        public const TransitionFilter CollapseTransition = TransitionFilter.RandomFilter;

        #endregion
		
        #region layout defaults

        /// <summary>
        /// Number of node items laid out side by side in one row of a palette panel.
        /// </summary>
        public const int ItemsInRow = 3; 
        public const int DefaultTopItemSpacing = 0;
        /// <summary>
        /// Unit is a struct, so it cannot be a const; static readonly gives the same fixed, shared
        /// default.
        /// </summary>
        public static readonly Unit ScrollAreaHeight = Unit.Empty;
        /// <summary>
        /// String counterpart of ScrollAreaHeight, for places that need the height as text.
        /// </summary>
        public const string ScrollAreaHeightString = "";
        public const int DefaultLeftMargin = 0;
        public const int RootPanelMargine = 0;
        /// <summary>
        /// Height of a group's top item, in pixels.
        /// </summary>
        public const int TopItemHeight = 22;
        /// <summary>
        /// The thumbnail handler uses this as both width and height of the image when AdvanceDraw
        /// is false, so a value of 32 gives a 32 by 32 PNG.
        /// </summary>
        public const int ImageDimension = 32;
        public const bool ExpandSingleGroup = true;
        public const NodesLayoutType NodesLayout = NodesLayoutType.Vertical;

        /// <summary>
        /// Empty color names mean no selection color is configured.
        /// </summary>
        public const string SelectionItemColor = "";
        public const string SelectionItemTextColor = "";
        public const string SelectedItemColor = "";
        public const string SelectedItemTextColor = "";

        #endregion

        #region scroll buttons defaults

        public const string ScrollImageUp = "scroll_up.gif";
        public const string ScrollImageDown = "scroll_down.gif";

        #endregion
		
        #region css defaults 

        public const string CustomCSS = "";
        /// <summary>
        /// File name the renderer passes to RenderStylesIntoControl as the default stylesheet, next
        /// to the control's CustomCSS.
        /// </summary>
        public const string DefaultCSSLink = "palettegroupbar_default.css";
        public const string ControlRootCSSClass = "paletteGroupBarRootCSSClass";
        public const string ControlRootPanelCSSClass = "ControlRootPanelCSSClass";
        public const string ControlPanelCSSClass = "ControlSubPanelCSSClass";
        public const string ControlPanelScrollDefaultCSSClass = "ScrollDefault";
        public const string ControlPanelScrollHoverCSSClass = "ScrollHover";

        public const string AutoFormatRootItemCSSClass_Default = "groupBarTopItemDef";
        public const string AutoFormatRootItemCSSClass_Hover = "groupBarTopItemHover";
        public const string AutoFormatRootItemCSSClass_Expanded = "groupBarTopItemExp";
        public const string AutoFormatRootItemCSSClass_Pushed = "groupBarTopItemPushed";
        public const string RootItemCSSClass_Default = "groupBarItemDef";
        public const string RootItemCSSClass_Hover = "groupBarItemHover";
        public const string RootItemCSSClass_Expanded = "groupBarItemExp";
        public const string RootItemCSSClass_Pushed = "groupBarItemPushed";
        public const string SelectionItemDefaultCSSClass = "SelectionItemDefaultCSSClass";
        public const string SelectionItemHoverCSSClass = "SelectionItemHoverCSSClass";
        public const string SelectedItemCSSClass = "SelectedItemCSSClass";

        #endregion
		
        #region client side event defaults 

        /// <summary>
        /// Empty scripts here mean no handler is set. SetupRenderingData skips empty handler
        /// strings, so these defaults add no setter call to the construction script.
        /// </summary>
        public const string OnClientNodeClick = "";
        public const string OnClientMouseOver = "";
        public const string OnClientMouseOut = "";

        #endregion	
    }
	
}
