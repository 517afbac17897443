/*
 * Shows a set of symbol palettes as collapsible groups of a group bar. Each palette becomes one
 * group, and its nodes appear as image-and-caption cells, either in one column or in rows of
 * ItemsInRow cells. Settings live in view state, with defaults taken from a table indexed by an
 * enum, and a setting is written only when it differs from its default. During the page cycle,
 * CreateChildControls configures the child group bar, OnPreRender builds its groups and a fresh
 * renderer, RenderBeginTag writes the renderer output and drops the renderer, and LoadViewState
 * and OnUnload hand palette state to PaletteStateManager. Client clicks and drag reorders arrive
 * as '|'-separated arguments by callback or postback, and they either raise NodeSelectChanged or
 * move a node inside its palette.
 */
#region System Namespaces

using System;
using System.IO;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.ComponentModel;


using System.Drawing;
using System.Drawing.Design;
using System.Web.UI.WebControls;

using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Web.UI.HTML;
using Syncfusion.Web.UI.WebControls.Tools;

using Syncfusion.Web.UI;
using System.Web;

using CCategoryEx = Syncfusion.Web.UI.WebControls.Tools.Common.Designers.CategoryExAttribute;
using CCommonAutoFormatBase = Syncfusion.Web.UI.WebControls.Tools.Common.CommonAutoFormatBase;
using CGroupBarItemLook = Syncfusion.Web.UI.WebControls.Tools.GroupBarItemLook;
using CGroupBar = Syncfusion.Web.UI.WebControls.Tools.GroupBar;
using CGroupBarItem = Syncfusion.Web.UI.WebControls.Tools.GroupBarItem;
using CItemLookBase = Syncfusion.Web.UI.WebControls.Tools.Common.ItemLookBase;
using CPreRenderingContext = Syncfusion.Web.UI.WebControls.Tools.Common.PreRenderingContext;
using CRenderingContext = Syncfusion.Web.UI.WebControls.Tools.Common.RenderingContext;
using CCustomCSSUrlEditor = Syncfusion.Web.UI.WebControls.Tools.Common.Designers.CustomCSSUrlEditor;
using CCommonItemCSSSet = Syncfusion.Web.UI.WebControls.Tools.Common.CommonItemCSSSet;
using IAutoFormat = Syncfusion.Web.UI.WebControls.Tools.Common.IAutoFormat;

using HTMLColorConverter = Syncfusion.Web.UI.HTML.HtmlColorConverter;
using CGroupBarImageUrlEditor =	Syncfusion.Web.UI.WebControls.Tools.GroupBarControl.GroupBarImageUrlEditor;

using AutoFormatAsStringConverter = Syncfusion.Web.UI.WebControls.Tools.Common.Designers.AutoFormatAsStringConverter;

using CGroupBarTemplateControl = Syncfusion.Web.UI.WebControls.Tools.GroupBarTemplateControl;
using CHierarchyControl = Syncfusion.Web.UI.WebControls.Tools.Common.HierarchyControl;
using CCommonItemCollection = Syncfusion.Web.UI.WebControls.Tools.Common.CommonItemCollection;
using CSM = Syncfusion.Web.UI.CSSManager;
using CItemLookCollectionBase = Syncfusion.Web.UI.WebControls.Tools.Common.ItemLookCollectionBase;
using CIItemLook = Syncfusion.Web.UI.WebControls.Tools.Common.IItemLook;








#endregion

namespace	Syncfusion.Web.UI.WebControls.Diagram
{
	/// <summary>
	/// Wraps a group bar child control. Border, animation and scroll image properties forward to
	/// that group bar, while paths, layout, colors and client handler names are kept in this
	/// control's own view state.
	/// </summary>
	[ToolboxData("<{0}:PaletteGroupBar runat=\"server\" Width=\"150px\" Height=\"300px\"></{0}:PaletteGroupBar>")]
	[ToolboxBitmap(typeof(PaletteGroupBar), @"ToolboxIcons.PaletteGroupBar.bmp")]
	[Designer(typeof(PaletteGroupBarDesigner))]
	public class	PaletteGroupBar	:	
		CallbackWebControl, 
		IAutoFormat, 
		IPostBackEventHandler
	{
		#region inner classes
		#region ViewState
		/// <summary>
		/// Keys for view state entries. The int value of each key is also its index into
		/// c_aoDefautValues, so the two must keep the same order. Max has no entry in that array.
		/// </summary>
		protected enum EViewStateKeys
		{
			Min,
			/// <summary>
			/// Because Min has the same value 0 as ScriptFilesPath, the ScriptFilesPath property
			/// uses Min as its key. The view state key string comes from ToString of that value.
			/// </summary>
			ScriptFilesPath = Min,
			ImageFilesPath,
			DraggingStyle,
			DefaultTopItemSpacing,
			ScrollAreaHeight,			
			CustomCSS,
			NodesLayout,			
			ItemsInRow,			
			AutoFormat,

			SelectionItemColor,
			SelectionItemTextColor,
			SelectedItemColor,
			SelectedItemTextColor,
			OnClientNodeClick,
			OnClientMouseOver,
			OnClientMouseOut,
			Max,
		}
		/// <summary>
		/// Default for each key, in EViewStateKeys order. A getter returns the default when its
		/// slot is null, and a setter clears the slot when given the default. The color entries are
		/// empty strings, which the color getters pass to HtmlColorConverter.GetColor.
		/// </summary>
		static private readonly object[] c_aoDefautValues = new object[]
		{ 
			@"/Syncfusion_5_0_0_0/Resources/DiagramWeb/Scripts",
			@"/Syncfusion_5_0_0_0/Resources/DiagramWeb/Images",
			DragDropManager.DraggingStyleType.SimpleNodeImage,//0
			0,//1
			PaletteDefaults.ScrollAreaHeight,
			"",
			NodesLayoutType.Vertical,
			3,
			"None",					

			"",
			"",
			"",
			"",
			"",
			"",
			"",
		};
		#endregion
		#endregion

		#region FIELDS

		#region const

		/// <summary>
		/// Suffixes appended to the guarded script prefix from SafeEventHandlerBase to form each
		/// node cell's onmouseover and onmouseout handlers.
		/// </summary>
		private	const  string	c_sEventHandlerDefault_OnItemMouseOver = @".OnItemMouseOver(this, event)";
		private	const  string	c_sEventHandlerDefault_OnTtemMouseOut = @".OnItemMouseOut(this, event)";
		
		/// <summary>
		/// Page that serves node images. SetupChildControlClientData builds each image URL on it
		/// from the palette set ID, palette index, node index and magnification.
		/// </summary>
		private const  string	c_sHttpHandlerUrl = "PaletteImgRequest.aspx";

		/// <summary>
		/// Separates the fields of postback arguments, for example NodeClick|4|1 for node 4 of
		/// palette 1.
		/// </summary>
		private const char		c_cEventArgumentSeparator	= '|';

        /// <summary>
        /// Callback arguments that start with this text are refresh requests. The rest of the
        /// argument is passed to CallbackRefresh handlers.
        /// </summary>
        private const string    c_sCallbackRefreshEventArgPrefix = "refresh_";
       
		#endregion

		#region Private
		/// <summary>
		/// Lives for one render pass: BeginRendering makes a new one, EndRendering clears it after
		/// rendering, and other callers create one when it is missing.
		/// </summary>
		private PaletteRenderer					m_rbRenderer= null;
		private CGroupBar						m_gbGroupBar = null;
		private PaletteItemCollection			m_picPalettes = null;
		/// <summary>
		/// Look for the group headers. GetTopItemLook creates it once and registers it with the
		/// group bar.
		/// </summary>
		private CGroupBarItemLook				m_gbilRootItemLook = null;
		/// <summary>
		/// Set by OnNodeClick from the clicked node's event args. It stays null until a click is
		/// handled in the current request.
		/// </summary>
		private Node							m_SelectedNode = null;
		private PaletteAutoFormatImpl			m_afpAutoFormatImpl = null;

		/// <summary>
		/// Set true when RaiseCallbackEvent handles a refresh callback.
		/// </summary>
		internal bool							m_bIsCallbackInitiator = false;
		/// <summary>
		/// True after a NodeClick argument is handled. The callback then returns the short update
		/// script and the text sc instead of the full construction script.
		/// </summary>
		private bool							m_bIsShortCallback = false;

		#endregion
		#endregion
		#region PROPERTIES
		/// <summary>
		/// Child group bar that renders the groups. It is created on first access, so properties
		/// that forward to it work before CreateChildControls adds it to Controls.
		/// </summary>
		protected internal CGroupBar GroupBar
		{
			get
			{
				if(m_gbGroupBar == null)
				{
					m_gbGroupBar = new CGroupBar();
				}

				return m_gbGroupBar;
			}
			set
			{
				if(m_gbGroupBar != value)
				{
					m_gbGroupBar = value;
				}
			}
		}

		[Description("Property for designer support only. Don't use in runtime.")]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		[Browsable(true),EditorBrowsable(EditorBrowsableState.Never),PersistenceMode(PersistenceMode.InnerProperty)]
		public PaletteItemCollection Palettes
		{
			get
			{
				if(m_picPalettes == null)
				{
					m_picPalettes = new PaletteItemCollection();
				}

				return m_picPalettes;
			}
		}

		[Browsable(false)]
		public string PalettesID
		{
			get
			{
				// Key for this control's palettes. At runtime it is the control ID plus the
				// session ID, for example Palette1_abc; at design time it is the ID alone. It
				// makes image URLs distinct per session and needs Page.Session at runtime.
				string sUniquePaletteId = this.ID;
				if(!Syncfusion.Web.UI.WebControls.Tools.Utilities.IsDesignTime())
				{
					sUniquePaletteId = sUniquePaletteId + "_" + this.Page.Session.SessionID;
				}
				return sUniquePaletteId;
			}
		}

		/// <summary>
		/// Gets or sets the border color
		/// The color of the border surrounding the Diagram Palette control.
		/// </summary>
		public override Color BorderColor
		{
			get
			{
				return GroupBar.BorderColor;
			}
			set
			{
				GroupBar.BorderColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the border style.
		/// The style of the border surrounding the Diagram Palette control.
		/// </summary>
		public override BorderStyle BorderStyle
		{
			get
			{
				return GroupBar.BorderStyle;
			}
			set
			{
				GroupBar.BorderStyle = value;
			}
		}

		/// <summary>
		/// Gets or sets the border width.
		/// The width, in pixels, of the border surrounding the Diagram Palette control.
		/// </summary>
		public override Unit BorderWidth
		{
			get
			{
				// The border settings are kept on the group bar, not in this control's style.
				// SetupChildControlClientData subtracts twice BorderWidth from the heights and
				// widths it derives.
				return GroupBar.BorderWidth;
			}
			set
			{
				GroupBar.BorderWidth = value;
			}
		}

		/// <summary>
		/// Gets or Sets Script Files Path.
		/// </summary>
		/// <value>
		/// The folder path of where the control scrip resources are stored.
		/// </value>
		[Description("Folder path where control script resources are stored.")]
		[Browsable(true)]
		[CCategoryEx(CCategoryEx.ECategory.ScriptsPath)]
		[DefaultValue("/Syncfusion_5_0_0_0/Resources/DiagramWeb/Scripts")]
		[Bindable(true)]
		public string ScriptFilesPath
		{
			get
			{
				// Reads through Min, which has the same value as ScriptFilesPath.
				return (string)GetViewStateValue(EViewStateKeys.Min);
			}
			set
			{
				SetViewStateValue(EViewStateKeys.Min,value);
			}
		}

		/// <summary>
		/// Gets or Sets Image Files Path.
		/// </summary>
		/// <value>
		/// The folder path of where the control image resources are stored.
		/// </value>
		[Description("Folder path where control image resources are stored.")]
		[Browsable(true)]
		[Bindable(true)]
		[CCategoryEx(CCategoryEx.ECategory.ScriptsPath)]
		[DefaultValue("/Syncfusion_5_0_0_0/Resources/DiagramWeb/Images")]
		public string ImageFilesPath
		{
			get
			{
				return (string)GetViewStateValue(EViewStateKeys.ImageFilesPath);
			}
			set
			{
				SetViewStateValue(EViewStateKeys.ImageFilesPath,value);
			}
		}

		[Description("Node's visualizing style used while dragging.")]
		[Category("Behavior")]
		[DefaultValue(DragDropManager.DraggingStyleType.SimpleNodeImage)]
		[Bindable(true)]
		[Browsable(true)]
		public Syncfusion.Web.UI.WebControls.Tools.DragDropManager.DraggingStyleType DraggingStyle
		{
			get
			{
				return (Syncfusion.Web.UI.WebControls.Tools.DragDropManager.DraggingStyleType)GetViewStateValue(EViewStateKeys.DraggingStyle);
			}
			set
			{
				SetViewStateValue(EViewStateKeys.DraggingStyle,value);
			}
		}

		/// <summary>
		/// Gets or sets the effect used when collapsing a group.
		/// </summary>
		[CCategoryEx(CCategoryEx.ECategory.Animation)]
		[Bindable(true)]
		[DefaultValue(GroupBarSlideType.None)]
		[Description("The type of slide effect to use during collapse animation")]
		public GroupBarSlideType CollapseSlideType
		{
			get
			{
				// The collapse and expand settings are forwarded to the group bar and are not
				// stored in this control's view state.
				return GroupBar.CollapseSlideType;
			}
			set
			{
				GroupBar.CollapseSlideType = value;
			}
		}

		/// <summary>
		/// Gets or sets the duration of collapse events.
		/// </summary>
		[Description("Duration of collapse animation, in milliseconds.")]
		[CCategoryEx(CCategoryEx.ECategory.Animation)]
		[Bindable(true)]
		[DefaultValue(0)]
		public int CollapseDuration
		{
			get
			{
				return GroupBar.CollapseDuration;
			}
			set
			{
				GroupBar.CollapseDuration = value;
			}
		}

		/// <summary>
		/// Gets or sets the visual effect for expanding and collapsing pane.
		/// </summary>
		[Description("The visual effect to use during collapse animation.")]
		[CCategoryEx(CCategoryEx.ECategory.Animation)]
		[Bindable(true)]
		[DefaultValue(TransitionFilter.None)]
		public TransitionFilter CollapseTransition
		{
			get
			{
				return GroupBar.CollapseTransition;
			}
			set
			{
				GroupBar.CollapseTransition = value;
			}
		}


		/// <summary>
		/// Gets or sets the effect used when expanding a group.
		/// </summary>
		[Description("The type of slide effect to use during expand animation.")]
		[CCategoryEx(CCategoryEx.ECategory.Animation)]
		[Bindable(true)]
		[DefaultValue(GroupBarSlideType.None)]
		public GroupBarSlideType ExpandSlideType
		{
			get
			{
				return GroupBar.ExpandSlideType;
			}
			set
			{
				GroupBar.ExpandSlideType = value;
			}
		}

		/// <summary>
		/// Gets or sets the duration of expand events.
		/// </summary>
		[Description(" Duration of expand animation, in milliseconds")]
		[CCategoryEx(CCategoryEx.ECategory.Animation)]
		[DefaultValue(0)]
		public int ExpandDuration
		{
			get
			{
				return GroupBar.ExpandDuration;
			}
			set
			{
				GroupBar.ExpandDuration = value;
			}
		}

		/// <summary>
		/// Gets or sets the visual effect for expanding and collapsing pane.
		/// </summary>
		[Description("The visual effect to use during expand animation.")]
		[CCategoryEx(CCategoryEx.ECategory.Animation)]
		[DefaultValue(TransitionFilter.None)]
		public TransitionFilter ExpandTransition
		{
			get
			{
				return GroupBar.ExpandTransition;
			}
			set
			{
				GroupBar.ExpandTransition = value;
			}
		}		

		[Description("The spacing between the top-level items")]
		[DefaultValue(0)]
		public int DefaultTopItemSpacing
		{
			get
			{				
				return (int)GetViewStateValue(EViewStateKeys.DefaultTopItemSpacing);
			}
			set
			{
				// Stored in view state and also pushed to the group bar at once. When AutoFormat
				// is not None, SetupChildControlsServerData replaces the group bar value with the
				// auto format's spacing.
				SetViewStateValue(EViewStateKeys.DefaultTopItemSpacing, value);
				GroupBar.DefaultTopItemSpacing = value;
			}
		}
				
		/// <summary>
		/// Height of the scroll area
		/// </summary>
		[Description("Scroll area height.")]
		[Category("Layout")]
		[DefaultValue(typeof(Unit), "")]
		[Browsable(true)]
		[Bindable(true)]
		public virtual Unit ScrollAreaHeight
		{
			get
			{
				// An empty Unit means SetupChildControlClientData derives each group's scroll
				// height from Height. Any other value is used as the scroll height as it is.
				return (Unit)GetViewStateValue(EViewStateKeys.ScrollAreaHeight);
			}
			set
			{
				SetViewStateValue(EViewStateKeys.ScrollAreaHeight,value);
			}
		}

		/// <summary>
		/// Url to the default scroll-up button image.
		/// </summary>
		/// The default scroll-up button image is displayed when the scroll-up button is in a default state.
		[Description("Specifies the image to use for scroll-up button.")]
		[DefaultValue("scroll_up.gif")]
		[CCategoryEx(CCategoryEx.ECategory.Actions)]
		[Editor(typeof(CGroupBarImageUrlEditor), typeof(UITypeEditor))]
		[Browsable(true)]
		[Bindable(true)]
		public string ScrollUpImage
		{
			get
			{
				// The scroll button images are forwarded to the group bar and are not kept in this
				// control's view state.
				return GroupBar.ScrollUpImage;
			}
			set
			{
				GroupBar.ScrollUpImage = value;
			}
		}

		/// <summary>
		/// Url to the hover scroll-up button image.
		/// </summary>
		///The hover scroll-up button image is displayed 
		///when the scroll-up button is in a hover (mouseover) state. 
		[Description("Specifies the hover image to use for scroll-up button.")]
		[DefaultValue("scroll_up.gif")]
		[CCategoryEx(CCategoryEx.ECategory.Actions)]
		[Editor(typeof(CGroupBarImageUrlEditor), typeof(UITypeEditor))]
		[Browsable(true)]
		[Bindable(true)]
		public string ScrollUpImageHover
		{
			get
			{
				return GroupBar.ScrollUpImageHover;
			}
			set
			{
				GroupBar.ScrollUpImageHover = value;
			}
		}

		/// <summary>
		/// Url to the default scroll-down button image.
		/// </summary>
		/// The default scroll-down button image is displayed when the scroll-down button is in a default state.
		[Description("Specifies the image to use for scroll-down button.")]
		[DefaultValue("scroll_down.gif")]
		[CCategoryEx(CCategoryEx.ECategory.Actions)]
		[Editor(typeof(CGroupBarImageUrlEditor), typeof(UITypeEditor))]
		[Browsable(true)]
		[Bindable(true)]
		public string ScrollDownImage
		{
			get
			{
				return GroupBar.ScrollDownImage;
			}
			set
			{
				GroupBar.ScrollDownImage = value;
			}
		}

		/// <summary>
		/// Url to the hover scroll-down button image.
		/// </summary>
		///The hover scroll-down button image is displayed when the scroll-down button is in a hover (mouseover) state. 
		[Description("Specifies the hover image to use for scroll-down button.")]
		[DefaultValue("scroll_down.gif")]
		[CCategoryEx(CCategoryEx.ECategory.Actions)]
		[Editor(typeof(CGroupBarImageUrlEditor), typeof(UITypeEditor))]
		[Browsable(true)]
		[Bindable(true)]
		public string ScrollDownImageHover
		{
			get
			{
				return GroupBar.ScrollDownImageHover;
			}
			set
			{
				GroupBar.ScrollDownImageHover = value;
			}
		}

		[Description("Expands only a single group item, at a time")]
		[DefaultValue(true)]
		public bool ExpandSingleGroup
		{   
			get
			{
				return GroupBar.ExpandSingleGroup;
			}
			set
			{
				// Written to both the group bar and the palette collection so the two agree. The
				// getter reads only the group bar.
				GroupBar.ExpandSingleGroup = value;
				Palettes.ExpandSingleGroup = value;
			}
		}

		[Browsable(true)]
		[CCategoryEx(CCategoryEx.ECategory.ScriptsPath)]
		[Editor(typeof(CCustomCSSUrlEditor), typeof(UITypeEditor))]
		[DefaultValue("")]
		[Bindable(true)]
		[Description("Custom CSS files delimited by semicolon applied to control.")]
		public virtual string CustomCSS
		{
            
			get
			{
				return (string)GetViewStateValue(EViewStateKeys.CustomCSS);
			}
			set
			{	
				SetViewStateValue(EViewStateKeys.CustomCSS, value);
			}
		}

		[DefaultValue(NodesLayoutType.Vertical)]
		[Browsable(true)]
		[Bindable(true)]
		[Description("Symbol layout.")]
		[Category("Appearance")]
		public NodesLayoutType NodesLayout
		{
			get
			{
				// Vertical puts one node per table row. Any other value lays nodes out ItemsInRow
				// to a row.
				return (NodesLayoutType)GetViewStateValue(EViewStateKeys.NodesLayout);
			}
			set
			{	
				SetViewStateValue(EViewStateKeys.NodesLayout, value);
			}
		}

		[Browsable(true)]
		[Bindable(true)]
		[Description("Items in horizontal row when flow layout is true.")]
		[Category("Appearance")]
		[DefaultValue(3)]
		public int ItemsInRow
		{
			get
			{
				return (int)GetViewStateValue(EViewStateKeys.ItemsInRow);
			}
			set
			{
				// Accepts only 1 to 9, since the width calculation divides by this value. Any
				// other value throws ArgumentOutOfRangeException before anything is stored.
				if(value <= 0 || value >= 10)
				{
					throw new ArgumentOutOfRangeException("ItemsInRow",value, "ItemsInRow must be > 0 and  < 10.");
				}
				SetViewStateValue(EViewStateKeys.ItemsInRow, value);
			}
		}

		/// <summary>
		/// Gets or Sets the autoformat setting for control.
		/// </summary>
		/// <value>
		/// AutoFormat settings for control.
		/// </value>
		[TypeConverter(typeof(AutoFormatAsStringConverter))]
		[Browsable(true)]
		[Bindable(true)]
		[DefaultValue("None")]
		[Description("Predefined set of colors, border styles, and other settings.")]
		[CCategoryEx(CCategoryEx.ECategory.Behavior)]
		public string AutoFormat
		{
			get
			{
				// None selects built-in CSS class names and fixed size constants. Any other name
				// is resolved through PaletteAutoFormatImpl into class names, margins, heights and
				// spacing.
				return (string)GetViewStateValue(EViewStateKeys.AutoFormat);
			}
			set
			{
				SetViewStateValue(EViewStateKeys.AutoFormat, value);
			}
		}

		[Browsable(false)]
		[Description("Gets selected node.")]
		public Node SelectedNode
		{
			get
			{
				return m_SelectedNode;
			}
		}

		/// <summary>
		/// Gets or Sets Client-side click event handler for symbol.
		/// </summary>
		/// <value>
		/// The Client-side click event handler for symbol.
		/// </value>
		/// <remarks>
		/// The symbol will call this function when it is clicked.
		/// </remarks>
		[Description("Gets or Sets the name of the client-side function, which will be executed when node click.")]
		[CCategoryEx(CCategoryEx.ECategory.Client_Side_Script)]
		[DefaultValue("")]
		[Bindable(true)]
		public string OnClientNodeClick
		{
			get
			{
				return (string)GetViewStateValue(EViewStateKeys.OnClientNodeClick);
			}
			set
			{
				SetViewStateValue(EViewStateKeys.OnClientNodeClick, value);
			}
		}

		[Description("Gets or Sets the name of the client-side function, which will be executed when mouse is over item.")]
		[CCategoryEx(CCategoryEx.ECategory.Client_Side_Script)]
		[DefaultValue("")]
		[Bindable(true)]
		public string OnClientMouseOver
		{
			get
			{
				return (string)GetViewStateValue(EViewStateKeys.OnClientMouseOver);
			}
			set
			{
				SetViewStateValue(EViewStateKeys.OnClientMouseOver, value);
			}
		}

		[Description("Gets or Sets the name of the client-side function, which will be executed when mouse is out item.")]
		[CCategoryEx(CCategoryEx.ECategory.Client_Side_Script)]
		[DefaultValue("")]
		[Bindable(true)]
		public string OnClientMouseOut
		{
			get
			{
				return (string)GetViewStateValue(EViewStateKeys.OnClientMouseOut);
			}
			set
			{
				SetViewStateValue(EViewStateKeys.OnClientMouseOut, value);
			}
		}

		[Description("Specifies color of item when mouse is over it.")]
		[Category("SelectedItemsStyle")]
		[DefaultValue(typeof(Color),"")]
		[Browsable(true)]
		[Bindable(true)]
		public Color SelectionItemColor
		{
			get
			{
				// Whatever is stored, the empty-string default included, is passed to GetColor to
				// get the returned Color.
				object clValue = GetViewStateValue(EViewStateKeys.SelectionItemColor);
				return HTMLColorConverter.GetColor(clValue);
			}
			set
			{
				// A Color never equals the empty-string default, so any color set here is stored
				// in view state.
				SetViewStateValue(EViewStateKeys.SelectionItemColor,value);
			}
		}

		[Description("Specifies text color of item when mouse is over it.")]
		[Category("SelectedItemsStyle")]
		[DefaultValue(typeof(Color),"")]
		[Browsable(true)]
		[Bindable(true)]
		public Color SelectionItemTextColor
		{
			get
			{
				object clValue = GetViewStateValue(EViewStateKeys.SelectionItemTextColor);
				return HTMLColorConverter.GetColor(clValue);
			}
			set
			{
				SetViewStateValue(EViewStateKeys.SelectionItemTextColor,value);
			}
		}

		[Description("Specifies color of selected item.")]
		[Category("SelectedItemsStyle")]
		[DefaultValue(typeof(Color),"")]
		[Browsable(true)]
		[Bindable(true)]
		public Color SelectedItemColor
		{
			get
			{
				object clValue = GetViewStateValue(EViewStateKeys.SelectedItemColor);
				return HTMLColorConverter.GetColor(clValue);
			}
			set
			{
				SetViewStateValue(EViewStateKeys.SelectedItemColor,value);
			}
		}

		[Description("Specifies text color of selected item.")]
		[Category("SelectedItemsStyle")]
		[DefaultValue(typeof(Color),"")]
		[Browsable(true)]
		[Bindable(true)]
		public Color SelectedItemTextColor
		{
			get
			{
				object clValue = GetViewStateValue(EViewStateKeys.SelectedItemTextColor);
				return HTMLColorConverter.GetColor(clValue);
			}
			set
			{
				SetViewStateValue(EViewStateKeys.SelectedItemTextColor,value);
			}
		}

		#region Server only
		[Browsable(false)]
		[Bindable(false)]
		private bool	IsShortCallback
		{
			get
			{
				return m_bIsShortCallback;
			}
			set
			{
				m_bIsShortCallback = value;
			}
		}
		#endregion

		#endregion

		#region EVENTS

		/// <summary>
		/// Raised from RaiseCallbackEvent for arguments that start with refresh_. It carries the
		/// text that follows the prefix.
		/// </summary>
		[Bindable(true)]
		[Description("Server-side event that is fired with the client side args, after calling client object Refresh( sArg ) method.")]
		public virtual event CallbackEventHandler CallbackRefresh;

		/// <summary>
		/// Raised by OnNodeClick after SelectedNode has been updated.
		/// </summary>
		[Description("Fires after a node is clicked.")]
		[Bindable(true)]
		public event NodeSelectEventHandler NodeSelectChanged;


		protected virtual void OnCallbackRefresh(CallbackEventArgs e)
		{
			if(CallbackRefresh != null)
			{
				CallbackRefresh(this, e); 
			}
		}

		protected virtual void OnNodeClick(PaletteNodeEventArgs e)
		{
			// The node is recorded before the event is raised, so handlers can already read
			// SelectedNode.
			m_SelectedNode = e.Node;		
			if(NodeSelectChanged != null)
			{
				NodeSelectChanged(this, e);
			}
		}

		/// <summary>
		/// Moves a node within its palette. The palette is chosen by e.PaletteID, e.NodeID is
		/// compared as the node's current index, and e.NodeChangeID is the drop index, all as
		/// parsed from the client argument.
		/// </summary>
		protected virtual void OnNodeChange(PaletteNodeChangeEventArgs e)
		{			
			// Cloned first, so the copy can be inserted after the original leaves the palette.
			Node nodeClone = e.Node.Clone() as Node;
			int nFinalNodeID;
			// Removing the node shifts every later node up by one, so a forward move lands one
			// index lower. Moving index 1 to 4 inserts at 3, while moving index 5 to 2 inserts at
			// 2.
			if(e.NodeID < e.NodeChangeID)
			{
				nFinalNodeID = e.NodeChangeID - 1;
				// Keeps the insert index from going below zero.
				if(nFinalNodeID < 0)
					nFinalNodeID = 0;
			}
			else
			{
				nFinalNodeID = e.NodeChangeID;
			}

			// PaletteID indexes Palettes directly, which matches the palette counter used when the
			// groups were built.
			Palettes[e.PaletteID].Palette.RemoveChild(e.Node);
			Palettes[e.PaletteID].Palette.InsertChild(nodeClone,nFinalNodeID);
			// Icons are updated after the reorder, since GetBitmapPath looks images up by node
			// index. The group is then marked expanded.
			Palettes[e.PaletteID].Palette.UpdateIcons();
			Palettes[e.PaletteID].Expanded = true;
		}
		#endregion

		#region CONSTRUCTORS
		public PaletteGroupBar()
			:
			base("_sf", null)
		{
			// The callback enabler is told not to render its own construction startup script,
			// because EndRendering writes the renderer's startup output instead. The outer div is
			// kept.
			CallbackEnabler.RenderConstructionStartupScript	= false;
			CallbackEnabler.HideOuterDiv					= false;
		}
		#endregion

		#region OVERRIDEN METHODS
		protected override HtmlTextWriterTag TagKey
		{
			get
			{
				return HtmlTextWriterTag.Div;
			}
		}


		protected override void OnLoad(EventArgs e)
		{
			//Ensure child control are initialized in design mode.
			EnsureChildControls();

            // Storing a session value keeps ASP.NET from issuing a new session ID on each request.
            // PalettesID and the node image URLs depend on that ID staying the same.
            this.Page.Session.Add("Dummy", "DummyData");
			base.OnLoad(e);
		}


		protected override void CreateChildControls()
		{
			// At runtime, the group bar is configured and added as the only child. At design time,
			// nothing is added here.
			if(!Utilities.IsDesignTime())
			{
				SetupChildControlsServerData();

				//Adding the actuall child.
				Controls.Add(GroupBar);
			}

			base.CreateChildControls();
		}

		protected override void OnPreRender(EventArgs e)
		{		
			// Groups are built first, then a new renderer is created and prerendered.
			SetupChildControlClientData();

			BeginRendering();
			base.OnPreRender(e);
		}

		public override void RenderBeginTag(HtmlTextWriter writer)
		{		
			//In designer we are still not prerendered...
			if(Utilities.IsDesignTime())
			{			
				SetupChildControlClientData();
			}

			//Since it is the firs thing rendered, write our startup code here.
			EndRendering(writer);
			
			base.RenderBeginTag(writer);
		}

		protected override void OnUnload(EventArgs e)
		{
			base.OnUnload(e);
			// Palette state is saved after the base unload, and only at runtime.
			if(!Utilities.IsDesignTime())
			{
				PaletteStateManager.SavePaletteState(this);
			}
		}

		protected override void LoadViewState(object savedstate)
		{
			// Palette state is restored from PaletteStateManager first, then the base view state.
			// ASP.NET calls this only when the control saved view state on the previous request.
			if(!Utilities.IsDesignTime())
			{
				PaletteStateManager.LoadPaletteState(this);
			}

			base.LoadViewState(savedstate);
		}

		protected override object SaveViewState()
		{
            // Puts a value in view state so the saved state is never empty. That makes ASP.NET
            // call LoadViewState on postback, and that call is what restores palette state.
            this.ViewState["Something"] = "DummyData";
			return base.SaveViewState();
		}
		#endregion

		#region Methods

		public void AddPalette(string sFullPath)
		{
			// Loads a palette file. A null result throws ArgumentNullException and nothing is
			// added; otherwise the file path is kept with the new entry.
			SymbolPalette palette = PaletteUtils.GetPaletteFromFile(sFullPath);
			if(palette == null)
			{
				throw new ArgumentNullException("Cant add null symbol palette.");
			}
			PaletteItem palItem = new PaletteItem(sFullPath, palette);
			Palettes.Add(palItem);
		}

		public void AddPalette(SymbolPalette Palette)
		{
			if(Palette == null)
			{
				throw new ArgumentNullException("Palette","Cant add null symbol palette.");
			}
			// The entry holds the palette object without a file path.
			PaletteItem palItem = new PaletteItem(Palette);
			Palettes.Add(palItem);
		}

		public void AddPalette(Stream strmPalette)
		{
			// A stream that yields no palette fails the null check in the SymbolPalette overload.
			SymbolPalette palette = PaletteUtils.GetPaletteFromStream(strmPalette);
			AddPalette(palette);
		}

		public void RemovePalette(SymbolPalette Palette)
		{
			// Walks backwards so RemoveAt does not shift entries that are not yet checked. Every
			// entry whose palette compares equal with == is removed, and nothing happens when
			// there is none.
			for(int i = Palettes.Count - 1; i >= 0; i--)
			{
				if(Palettes[i].Palette == Palette)
				{
					Palettes.RemoveAt(i);
				}
			}
		}

		public void RemovePaletteAt(int index)
		{
			// Removing an entry lowers the PaletteID of every later entry by one, since IDs are
			// collection indexes.
			Palettes.RemoveAt(index);
		}
		#region Viewstate access routines
		protected void SetViewStateValue(string sKey, object oValue, object oDefaultValue)
		{
			object oValueToSet = null;

			// Clears the slot when the value is null or equals the default, so defaults are never
			// written to view state. For example, setting ItemsInRow to 3 clears the slot, while
			// setting it to 4 stores 4.
			if(oValue != null && oValue.Equals(oDefaultValue) == false)
			{
				oValueToSet = oValue;
			}

			ViewState[sKey] = oValueToSet;
		}
		protected void SetViewStateValue(EViewStateKeys eKey, object oValue)
		{
			// The enum name becomes the key, and its int value picks the default.
			SetViewStateValue(eKey.ToString(), oValue, c_aoDefautValues[(int)eKey]);
		}
		protected object GetViewStateValue(string sKey, object oDefaultValue)
		{
			object oValue = ViewState[sKey];

			// A missing entry falls back to the given default, so getters see null only when the
			// default itself is null.
			if(oValue == null)
				oValue = oDefaultValue;

			return oValue;
		}
		protected object GetViewStateValue(EViewStateKeys eKey)
		{
			return GetViewStateValue(eKey.ToString(), c_aoDefautValues[(int)eKey]);
		}
		#endregion

		/// <summary>
		/// Should be called only when using template control.
		/// </summary>
		/// <param name="picPalettes">Collection of palettes.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void LoadPalettesFromViewState(PaletteItemCollection picPalettes)
		{
			 // Replaces the whole collection; the previous entries are dropped.
			 m_picPalettes = picPalettes;
		}
		#endregion

		#region Implementation

		#region IAutoFormat support.
		internal PaletteAutoFormatImpl OwnAutoFormatImpl
		{
			get
			{
				// Created on first access, with this control as its owner.
				EnsureAssociatedAutoFormat();
				return m_afpAutoFormatImpl;
			}
		}

		// Summary:
		//     Gets a list of all supported auto-formatting styles.
		string[] IAutoFormat.AutoFormats
		{
			get
			{
				return OwnAutoFormatImpl.AutoFormats;
			}
		}

		Syncfusion.Web.UI.WebControls.Tools.Common.CommonAutoFormatBase IAutoFormat.GetCurrentAutoFormat()
		{
			return OwnAutoFormatImpl.CurrentAutoFormat;
		}


		// Summary:
		//     Returns the URL of a CSS link for style definitions for the specified auto-format style.
		string IAutoFormat.GetAutoFormatCSSLink(string sAutoFormat)
		{
			return OwnAutoFormatImpl.GetAutoFormatCSSLink(sAutoFormat);
		}

		// Summary:
		//     Gets whether the control defines styles for individual items in addition to the central styles.
		bool IAutoFormat.HasItems
		{
			get
			{
				return true;
			}
		}

		#endregion
	
		#region CallbackWebControl abstracts

		/// <summary>
		/// Returns empty text here. The client construction script comes from the renderer's script
		/// manager in GetCallbackResultScript.
		/// </summary>
		protected override string	GetClientInstanceTypeName()
		{
			return "";
		}

		protected override string GetClientObjectPropertySettingScript()
		{
			return "";
		}
		#endregion
		#region ResourceManager support

		protected override void RegisterResourceFiles()
		{
			// Reuses the current renderer if there is one and creates one otherwise, then
			// registers resources with its prerendering context.
			EnsureAssociatedRenderer(false);
			m_rbRenderer.RegisterResources(m_rbRenderer.PreRenderingContext);

			base.RegisterResourceFiles();
		}
		#endregion
		#region Callback support
		protected override string GetCallbackResultScript()
		{
			//setup my childcontrol client data.
			SetupChildControlClientData();
			

			
			//We make a full callback if the control is not ready.In the other case, make a short callback...
			string sControlData;
			// After a node click only the update data is sent. Otherwise rendering data is set up
			// and the full construction code is returned. The base script is appended in both
			// cases.
			if(IsShortCallback)
			{
				sControlData = m_rbRenderer.ScriptManager.ControlUpdateDataScript;
			}
			else
			{				
				m_rbRenderer.ScriptManager.SetupRenderingData(this);
				
				sControlData = m_rbRenderer.ScriptManager.ControlConstructionCode;
			}

			sControlData += base.GetCallbackResultScript();
			return sControlData;
		}

		protected override string GetCallbackResultText()
		{
			string sResult;
			// A short callback answers with the marker text sc; otherwise the base result text is
			// used.
			if(IsShortCallback )
			{
				sResult = "sc";
			}
			else
			{
				sResult = base.GetCallbackResultText();
			}
			return sResult;
		}


		protected override void RaiseCallbackEvent(string sEventArg)
		{
			// Refresh arguments raise CallbackRefresh and stop here; for example, refresh_load
			// yields args carrying load. Every other argument goes through the postback parsing,
			// so node clicks and moves also work by callback.
			if(IsCallbackRefreshEvent(sEventArg))
			{
				m_bIsCallbackInitiator = true;
				//sEventArg contains the name of our refresh method, in this case just it's suffix.
				string sDoRefreshSuffix = sEventArg.Substring(c_sCallbackRefreshEventArgPrefix.Length);
				CallbackEventArgs sCallbackEventArg = 
					new CallbackEventArgs(sDoRefreshSuffix);

				OnCallbackRefresh(sCallbackEventArg);
				return;
			}
			RaisePostBackEvent(sEventArg);
		}

		protected bool IsCallbackRefreshEvent(string sEventArg)
		{
			//Assume initially, that this is not a callback refresh event.
			bool bResult = false;

			//If the eventarg is not empty. Otherwise it a callback refresh event
			//for certain, but this event will be discarded by the client side
			//routine.
			if(!Utilities.IsStringEmpty(sEventArg))
			{
				//Check, if the eventarg string begins with the refresh event 
				//prefix.
				bResult = sEventArg.IndexOf(c_sCallbackRefreshEventArgPrefix) == 0;
			}

			return bResult;
		}

		public void RaisePostBackEvent(string eventArgument)
		{
			// Parses Command|NodeID|PaletteID, with the drop index as a fourth field for
			// NodeChangePosition, after creating a fresh renderer. Unknown commands are ignored. A
			// known command with missing or non-numeric fields makes the indexing or int.Parse
			// throw.
			EnsureAssociatedRenderer(true);

			string[] sArrArguments = eventArgument.Split(c_cEventArgumentSeparator);
			switch(sArrArguments[0])
			{
				case "NodeClick":
					// Marks the callback short, so only update data is returned.
					IsShortCallback = true;
					int PAletteID = int.Parse(sArrArguments[2]);
					int Nodeid = int.Parse(sArrArguments[1]);
					PaletteNodeEventArgs eArg = new PaletteNodeEventArgs(this,Nodeid,PAletteID);
					OnNodeClick(eArg);
					break;
				case "NodeChangePosition":
					// Uses the same field order as NodeClick plus the drop index. It does not mark
					// the callback short.
					PAletteID = int.Parse(sArrArguments[2]);
					Nodeid = int.Parse(sArrArguments[1]);
					int NodeChangeID = int.Parse(sArrArguments[3]);
					PaletteNodeChangeEventArgs eChangeArg = new PaletteNodeChangeEventArgs(this,Nodeid,PAletteID,NodeChangeID);
					OnNodeChange(eChangeArg);
					break;
				default:
					break;
			}
		}
		#endregion
		#region Class Methods

		internal void SetupChildControlsServerData()
		{
			// Configures the group bar before it is added: its ID follows the control ID, it keeps
			// no view state of its own, and its size matches this control.
			CGroupBar gbgroup = GroupBar;
			gbgroup.ID = this.ID + "_GroupBar";		
			gbgroup.EnableViewState = false;
			
			
			gbgroup.Width = this.Width;
			gbgroup.Height = this.Height;

			//Defining the scroll buttons look
			CGroupBarItemLook gbilLook = new CGroupBarItemLook();
			gbilLook.ID = "ScrollLook";			
			gbilLook.StateDataDefault.ItemCSSClass = "ScrollDefault";
			gbilLook.StateDataHover.ItemCSSClass = "ScrollHover";			
			gbgroup.ItemLooks.Add(gbilLook);

			// The group bar's own auto format is always None. With None here it takes fixed class
			// names and this control's spacing; otherwise it takes the class names and spacing
			// from the current auto format.
			if (AutoFormat=="None")
			{
				gbgroup.AutoFormat = "None";
				gbgroup.CustomCSS = "javascript:''";
				gbgroup.ControlRootCSSClass =  "paletteGroupBarRootCSSClass";
				gbgroup.ControlRootPanelCSSClass="ControlRootPanelCSSClass";
				gbgroup.DefaultTopItemSpacing = DefaultTopItemSpacing;
			}
			else
			{
				gbgroup.AutoFormat = "None";
				gbgroup.CustomCSS = "javascript:''";
				PaletteAutoFormatSettingBase autoFormatSetting = OwnAutoFormatImpl.CurrentAutoFormat;
				gbgroup.ControlRootCSSClass = autoFormatSetting.ControlRootCssClass;
				gbgroup.ControlRootPanelCSSClass = autoFormatSetting.ControlRootPanelCSSClass;
				gbgroup.DefaultTopItemSpacing = autoFormatSetting.DefaultTopItemSpacing;
			}

				
		}

		/// <summary>
		/// Sets up the data for child controls.
		/// </summary>
		internal void SetupChildControlClientData()
		{
			// Rebuilds every group from the palettes. Items and templates are cleared and palettes
			// that have only a URL are loaded. Each non-null palette then becomes a group whose
			// single sub item shows a template holding a table of node cells.
			EnsureAssociatedRenderer(false);
			EnsureCorrectSymbolePalette();
			GroupBar.Items.Clear();
						
			GroupBar.Templates.Clear();
			// nCounter is the palette index and also advances for null palettes, so it always
			// equals the entry's position in Palettes. nNodeCounter is the node index within the
			// current palette.
			int nCounter = 0;
			int nNodeCounter = 0;
			foreach(PaletteItem Item in Palettes)
			{
				SymbolPalette symPalette = Item.Palette;
				if(symPalette != null)
				{									
					// Scroll height is ScrollAreaHeight if that is set, else Height minus the
					// headers. With AutoFormat None, Height 300, three palettes and border 1, that
					// gives 300 - 66 - 2 = 232, then 232 - 2 = 230.
					int nHeight = (int)Height.Value;
					if(ScrollAreaHeight != Unit.Empty)
						nHeight = (int)ScrollAreaHeight.Value;
					else
					{											
						if(AutoFormat == "None")
						{
							nHeight = nHeight - (22 * Palettes.Count) - 2;
						}
						else
						{
							// Subtracts both root panel margins, every header's height, the gaps
							// between headers, and a further 25.
							nHeight = nHeight - OwnAutoFormatImpl.CurrentAutoFormat.RootPanelMargine * 2 - 
								OwnAutoFormatImpl.CurrentAutoFormat.TopItemHeight * Palettes.Count - 
								OwnAutoFormatImpl.CurrentAutoFormat.DefaultTopItemSpacing * (Palettes.Count - 1) - 25;
						}
						// The border is taken off only derived heights, never an explicit
						// ScrollAreaHeight.
						nHeight -= (int)(BorderWidth.Value * 2);
					}
					
					Unit nUnit = new Unit(nHeight);
					
					
					CGroupBarItem gbiItem = new CGroupBarItem(symPalette.Name);
					gbiItem.ScrollingEnabled = true;
					gbiItem.ScrollHeight = nUnit;
					gbiItem.ScrollUpLook = "ScrollLook";
					gbiItem.ScrollDownLook = "ScrollLook";
					gbiItem.Expanded = Item.Expanded;
					// The top item look is created on the first call and shared by every group.
					gbiItem.Look = GetTopItemLook().ID;
					CGroupBarItem subItem = new CGroupBarItem();
					HtmlTable htbl = new HtmlTable();
					CGroupBarTemplateControl gbScrollTopDefault = new CGroupBarTemplateControl();
					// Template IDs follow the palette index, so skipped null palettes leave gaps
					// in the numbering.
					gbScrollTopDefault.ID = "template_" + nCounter;
					htbl.CellPadding = 0;
					htbl.CellSpacing = 0;
					string sMouseOver = SafeEventHandlerBase() + c_sEventHandlerDefault_OnItemMouseOver;
					string sMouseOut = SafeEventHandlerBase() + c_sEventHandlerDefault_OnTtemMouseOut;
					
					int nItemsInCols;
					int nItemsInRow;
					int nItemsTotal;

					// Vertical means one cell per row and one row per node. Otherwise each row has
					// ItemsInRow cells; for 7 nodes at 3 per row the placement loop fills rows 0
					// to 2, so the row count must reach at least that.
					if(NodesLayout == NodesLayoutType.Vertical)
					{
						nItemsTotal = symPalette.Nodes.Count;
						nItemsInCols = 1;
						nItemsInRow = 1;
					}
					else
					{						
						nItemsTotal = DiagramUtils.NRoundToMax((double)symPalette.Nodes.Count / (double)ItemsInRow);
						nItemsInCols = ItemsInRow;
						nItemsInRow = ItemsInRow;
					}	

					for(int i = 0; i < nItemsTotal; i++)
					{
						HtmlTableRow hrow = new HtmlTableRow();						
						for(int j =  0; j <  nItemsInCols; j ++)
						{							
							HtmlTableCell htmlCell = new HtmlTableCell();
							hrow.Cells.Add(htmlCell);											

						}
						htbl.Rows.Add(hrow);
					}
										
					int nCol = 0;
					int nRow = 0;
					foreach(Node node in symPalette.Nodes)
					{
						//Create nested html table to put symbol image in it and text input
						HtmlTable hNestedTable = new HtmlTable();
						HtmlTableRow hNestedRowForImage = new HtmlTableRow();
						HtmlTableRow hNestedRowForText = new HtmlTableRow();
						HtmlTableCell hCellForImage = new HtmlTableCell();
						HtmlTableCell hCellForText = new HtmlTableCell();
						HtmlBlockElement textElement = new HtmlBlockElement();
						HtmlImage hNodeImage = new HtmlImage();

						hCellForImage.Align = "center";
						hCellForText.Align = "center";

						// Cell width per node. With AutoFormat None, Width 150, border 1 and 3 per
						// row, (150 - 2) / 3 - 10 = 39 px using integer division. Auto formats
						// also subtract both left margins.
						int width = (int)Width.Value;

						if(AutoFormat == "None")
						{
							width = (width - (int)(BorderWidth.Value * 2)) / nItemsInRow - 10;
						}
						else
						{
							width = (int)((Width.Value - OwnAutoFormatImpl.CurrentAutoFormat.DefaultLeftMargin * 2 - (int)(BorderWidth.Value * 2)) / nItemsInRow - 10);
						}

						// Class names and custom attributes that the client script reads for hover
						// and selected states. The ID attribute joins the node name, palette index
						// and node index.
						HtmlGenericControlEx.SetClassName(hNestedTable,"SelectionItemDefaultCSSClass");
						HtmlGenericControlEx.SetCustomAttribute(hNestedTable, "ClassHover", "SelectionItemHoverCSSClass");
						HtmlGenericControlEx.SetCustomAttribute(hNestedTable, "ClassSelected","SelectedItemCSSClass");
						HtmlGenericControlEx.SetCustomAttribute(hNestedTable, "Type","Item");
						HtmlGenericControlEx.SetCustomAttribute(hNestedTable, "ID", node.Name + "_" + nCounter + "_" + nNodeCounter);
						HtmlGenericControlEx.SetCustomAttribute(hNestedTable, "PaletteID", nCounter);
						HtmlGenericControlEx.SetCustomAttribute(hNestedTable, "NodeName", node.Name);
						HtmlGenericControlEx.SetOnMouseOver(hNestedTable,sMouseOver);
						HtmlGenericControlEx.SetOnMouseOut(hNestedTable,sMouseOut);

						HtmlGenericControlEx.SetStyle(hCellForImage, CSM.CSSStyle.Width, width+ "px");
						HtmlGenericControlEx.SetStyle(hCellForText, CSM.CSSStyle.Width, width+ "px");
						HtmlGenericControlEx.SetStyle(textElement, CSM.CSSStyle.Overflow, "hidden");
						HtmlGenericControlEx.SetStyle(textElement, CSM.CSSStyle.Width, width + "px");
						HtmlGenericControlEx.SetStyle(textElement, CSM.CSSStyle.Height, "20px");					

						hCellForText.Controls.Add(textElement);
						hCellForImage.Controls.Add(hNodeImage);						
						hNestedRowForImage.Cells.Add(hCellForImage);
						hNestedRowForText.Cells.Add(hCellForText);
						hNestedTable.Rows.Add(hNestedRowForImage);
						hNestedTable.Rows.Add(hNestedRowForText);

						textElement.InnerText = node.Name;

						// Cells fill left to right and wrap to the next row once nCol reaches
						// nItemsInRow. In the vertical case, every node after the first wraps.
						if(nCol == nItemsInRow)
						{
							nCol = 0;
							nRow++;
						}

						htbl.Rows[nRow].Cells[nCol].Controls.Add(hNestedTable);
						nCol++;

						// At runtime, images come from the image page. At design time, they come
						// from a PNG file written by GetBitmapPath.
						if(!Utilities.IsDesignTime())
						{		
							Size nodeSize = DiagramUtils.GetBitmapNodeSize(node, 100);
							float nMagnification;

							nMagnification = (float)nodeSize.Width;

							if(nMagnification < (float)nodeSize.Height)
								nMagnification = (float)nodeSize.Height;

							// Scales the larger side of the node at 100 percent to 32 px. For a 64
							// by 48 node, 32 / 64 * 100 = 50.
							nMagnification = (float)32 / (float)nMagnification * (float)100;

							// The URL carries PalettesID, palette index, node index and
							// magnification. The time value makes each rebuilt URL differ from the
							// previous one.
							string sRenderImageURl = PaletteGroupBar.c_sHttpHandlerUrl + 
								"?PalettesID=" + PalettesID +
								"&PaletteID=" + nCounter + 
								"&NodeID=" + nNodeCounter + 
								"&Magnification=" + HttpUtility.UrlEncode(nMagnification.ToString()) + "&t=" + HttpUtility.UrlEncode(System.DateTime.Now.ToLongTimeString());
							
							hNodeImage.Src = sRenderImageURl;
							hNodeImage.Alt = node.Name;
							hNodeImage.Width = 32; //Default value. If you decide to change it, change it in symbol.js too.
							hNodeImage.Height = 32;
							HtmlGenericControlEx.SetCustomAttribute(hNodeImage,"Type","PaletteNode");
							HtmlGenericControlEx.SetCustomAttribute(hNodeImage, "PaletteID", nCounter);
							HtmlGenericControlEx.SetCustomAttribute(hNodeImage, "NodeID", nNodeCounter);							
							HtmlGenericControlEx.SetCustomAttribute(hNodeImage, "NodeName", node.Name);

							string nMagnificationS = nMagnification.ToString();
							// Magnification and the node's size at 100 percent are also written as
							// attributes for the client script.
							HtmlGenericControlEx.SetCustomAttribute(hNodeImage,"Magnification", nMagnificationS);							
							HtmlGenericControlEx.SetCustomAttribute(hNodeImage,"NodeWidth", DiagramUtils.GetBitmapNodeSize(node, 100).Width.ToString());
							HtmlGenericControlEx.SetCustomAttribute(hNodeImage,"NodeHeight", DiagramUtils.GetBitmapNodeSize(node, 100).Height.ToString());

						}
						else
						{
							hNodeImage.Src = GetBitmapPath(node, symPalette, 32); 
						}
						
						
						nNodeCounter ++;
						
					}
					
					// The table becomes a template, and the group's only sub item shows it by ID.
					gbScrollTopDefault.Controls.Add(htbl);
					GroupBar.Templates.Add(gbScrollTopDefault);
					subItem.TemplateID = "template_" + nCounter;
					gbiItem.Items.Add(subItem);
					GroupBar.Items.Add(gbiItem);
					nCounter++;
					// The node index restarts for each palette.
					nNodeCounter = 0;
				}
				else
					nCounter++;
			}
		}

		private string GetBitmapPath(Node node, SymbolPalette palette, int nImageSize)
		{
			// Saves the palette's large image for the node, found by the node's index in the
			// palette, as a PNG in the temp folder, named from the node name and control ID. It
			// returns that file path for use as the image source.
			string fileName = Path.GetTempPath();			

			fileName = fileName + node.Name + "_" + this.ID + ".png"; 

			System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(nImageSize, nImageSize);
			Graphics g = Graphics.FromImage(bmp);
			int nIndex = palette.Nodes.IndexOf(node);
			bmp = (Bitmap)palette.LargeImageList.Images[nIndex];
			bmp.Save(fileName,System.Drawing.Imaging.ImageFormat.Png);
			bmp.Dispose();
			g.Dispose();
			return fileName;
		}

		#region Renderer support
		private void EnsureAssociatedRenderer(bool bForce)
		{
			// bForce replaces any existing renderer; otherwise a renderer is created only when
			// none exists.
			if(bForce || m_rbRenderer == null)
			{
				m_rbRenderer = GetAssociatedRenderer();
			}
		}

		private PaletteRenderer GetAssociatedRenderer()
		{
			return new PaletteRenderer(this);
		}

		private void BeginRendering()
		{
			// Always starts from a new renderer, so prerendering sees the current data.
			EnsureAssociatedRenderer(true);

			CPreRenderingContext pcContext	= m_rbRenderer.PreRenderingContext;

			m_rbRenderer.PreRender(pcContext);
		}

		private void EndRendering(HtmlTextWriter htwOutput)
		{
			EnsureAssociatedRenderer(false);

			CRenderingContext rcContext	= m_rbRenderer.RenderingContext;
			rcContext.Output = htwOutput;

			// Renders into the given writer and then drops the renderer, so the next pass creates
			// a fresh one.
			m_rbRenderer.Render(rcContext);

			m_rbRenderer = null;
		}

		#endregion
		
		#region ChildControlData Supply
		private void EnsureCorrectSymbolePalette()
		{
			string sUrl;
			// Loads palettes that have only a URL. At runtime, a relative URL is resolved against
			// the current request folder, slashes become backslashes and %20 becomes a space.
			// Rooted paths, and every URL at design time, are used as given.
			foreach(PaletteItem Item in Palettes)
			{
				if(Item.Palette == null)
				{
					sUrl = Item.PaletteUrl;
					if(!Utilities.IsDesignTime())
					{
						if(Path.IsPathRooted(sUrl) == false)
						{
							sUrl = this.Page.Server.MapPath(string.Empty);
							sUrl += @"\";
							sUrl += this.ResolveClientUrl(Item.PaletteUrl);
							sUrl = sUrl.Replace("/",@"\");
							sUrl = sUrl.Replace("%20"," ");
						}
						else
						{
							sUrl = Item.PaletteUrl;
						}
					}
					Item.Palette = PaletteUtils.GetPaletteFromFile(sUrl);
				}
			}
		}
		#endregion

		/// <summary>
		/// Gets the base style settings which are used by top items.
		/// </summary>
		/// <returns></returns>
		private CGroupBarItemLook GetTopItemLook()
		{
			if(m_gbilRootItemLook == null)
			{
				m_gbilRootItemLook = new CGroupBarItemLook();
				// The class names depend on AutoFormat at the first call; later changes to
				// AutoFormat do not affect the cached look.
				if(AutoFormat == "None")
				{
					m_gbilRootItemLook.StateDataDefault.ItemCSSClass = "groupBarItemDef";
					m_gbilRootItemLook.StateDataHover.ItemCSSClass = "groupBarItemHover";
					m_gbilRootItemLook.StateDataExpanded.ItemCSSClass = "groupBarItemExp";
					m_gbilRootItemLook.StateDataPushed.ItemCSSClass = "groupBarItemPushed";
				}
				else
				{
					m_gbilRootItemLook.StateDataDefault.ItemCSSClass = "groupBarTopItemDef";
					m_gbilRootItemLook.StateDataHover.ItemCSSClass = "groupBarTopItemHover";
					m_gbilRootItemLook.StateDataExpanded.ItemCSSClass = "groupBarTopItemExp";
					m_gbilRootItemLook.StateDataPushed.ItemCSSClass = "groupBarTopItemPushed";
				}
				// The look is added to the group bar only once, when it is created.
				m_gbilRootItemLook.ID = GroupBar.ID + "LookTop";
				GroupBar.ItemLooks.Add(m_gbilRootItemLook);
			}
			return m_gbilRootItemLook;
		}


		/// <summary>
		/// Ensures us the existance if m_afpAutoFormatImpl.
		/// </summary>
		private void	EnsureAssociatedAutoFormat()
		{
			if(m_afpAutoFormatImpl == null)
			{
				m_afpAutoFormatImpl = new PaletteAutoFormatImpl(this);
			}
		}
		#endregion
		#region protected methods

		private	string SafeEventHandlerBase()
		{
			string sEvtHandlerBase;
			// Builds a guard so client handlers run only if the client object exists. With an
			// empty ClientObjectId and ClientID Palette1, the mouse-over handler becomes
			// if(window['_sfPalette1'])_sfPalette1.OnItemMouseOver(this, event).
			if(ClientObjectId == string.Empty)
			{
				sEvtHandlerBase = "_sf" + ClientID;
			}
			else
			{
				sEvtHandlerBase = ClientObjectId;
			}

			return "if(window['" + sEvtHandlerBase + "'])" + sEvtHandlerBase;
		}


		#endregion
		#endregion
		
	}
}
