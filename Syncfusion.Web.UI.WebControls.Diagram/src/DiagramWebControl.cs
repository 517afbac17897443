/*
 * Hosts a diagram model and its view inside an ASP.NET server control, keeps simple settings in
 * view state, and turns client requests into edits of the diagram. Client requests enter through
 * RaiseCallbackEvent. Arguments with the refresh prefix raise CallbackRefresh; all others go to
 * RaisePostBackEvent, which splits the argument on '|' and dispatches on the first field to the
 * protected On... handlers. Those handlers change Model and View.SelectionList and record each
 * affected node with the renderer's ScriptManager, which then decides whether a short update or a
 * full client rebuild is returned. A DiagramRenderer is created fresh for pre-render, render and
 * each request, and is dropped after use. Model and view are restored before view state loads and
 * saved after unload through DiagramStateManager, and model history and property events keep the
 * model sized to its content.
 */
namespace Syncfusion.Web.UI.WebControls.Diagram
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.IO;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Security;
    using System.Security.Permissions;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    using Syncfusion.Runtime.Serialization;
    using Syncfusion.Windows.Forms.Diagram;
    using Syncfusion.Web.UI.WebControls.Tools;
    using Syncfusion.Web.UI.WebControls.Tools.Common;
    using Syncfusion.Web.UI.WebControls.Tools.Common.Designers;
    using Syncfusion.Web.UI.WebControls.Tools.Common.Controls.Designers;

    using PropertyChangedEventArgs = Syncfusion.Windows.Forms.Diagram.PropertyChangedEventArgs;
    using PropertyChangedEventHandler = Syncfusion.Windows.Forms.Diagram.PropertyChangedEventHandler;

	/// <summary>
	/// Represents a Diagram web control.  This class cannot be inherited.
	/// </summary>
    [ToolboxData("<{0}:DiagramWebControl runat=\"server\" Width=\"600px\" Height=\"500px\"> </{0}:DiagramWebControl>")]
    [System.ComponentModel.DefaultProperty("DiagramPath")]
    [ToolboxBitmap(typeof(DiagramWebControl),"ToolboxIcons.DiagramWebControl.bmp")]
    [PermissionSet(SecurityAction.Assert, Name="FullTrust")]
	public class DiagramWebControl : CallbackWebControl, IWaitingPopupAutoFormat, IPostBackEventHandler
	{
        #region constants

        /// <summary>
        /// Separator between the fields of an event argument parsed by RaisePostBackEvent; field 0
        /// names the event and later fields are read by position, so
        /// "NodeClickEvent|10|20|true|false|false|Node1" splits into seven fields and the node name
        /// is field 6.
        /// </summary>
        private const char c_cEventArgumentSeparator = '|';

        //17 the size that IE will add to container size when overflow:scroll, not constant
        private const int c_nControlScrollBarHeight = 17;

        /// <summary>
        /// Marks a callback argument as a refresh request: IsCallbackRefreshEvent looks for it at
        /// index 0 and RaiseCallbackEvent strips its length, so "refresh_abc" reaches
        /// CallbackRefresh handlers as "abc".
        /// </summary>
        private const string c_sCallbackRefreshEventArgPrefix = "refresh_";
        
        /// <summary>
        /// Appended to client handler names taken from postback descriptors after CutHandlerName
        /// removes any argument list, so a descriptor handler "doIt(x)" yields the client event
        /// name "doIt" followed by this suffix.
        /// </summary>
        private const string c_sPostbackDescriptorPrefix = "_PostbackDescriptor";
        #endregion

        #region enum

        /// <summary>
        /// Keys for view-state settings. A member's name, as given by ToString, is the view-state
        /// key, and its integer value indexes c_aoDefautValues, so members and default entries must
        /// stay in the same order.
        /// </summary>
        protected enum EViewStateKeys
        {
            Min,
            /// <summary>
            /// ScriptFilesPath shares value 0 with Min; the ScriptFilesPath property reads and
            /// writes through Min, and since both names have the same value, getter and setter
            /// always resolve to the same key string.
            /// </summary>
            ScriptFilesPath = Min,
            ImageFilesPath,
            DiagramPath,
            DbClickTimeOutDelay,
            ScrollBars,
            EnableSelectionRectangle,
            EnablePanning,
            DraggingStyle,
            DraggingMode,
            SelectMode,
            BoundaryConstraintsEnabled,
            EnableDragDrop,
            EnableNodeSelection,
            UrlTarget,
            OnClientNodeDrop,
            OnClientNodeClick,
            OnClientNodeDoubleClick,
            OnClientNodeMouseDown,
            OnClientNodeMouseUp,
            OnClientNodeMouseOver,
            OnClientNodeMouseOut,
            OnClientNodeMouseMove,
            OnClientCanvaClick,
            OnClientCanvaMouseDown,
            OnClientCanvaMouseUp,
            OnClientCanvaMouseOver,
            OnClientCanvaMouseOut,
            OnClientCanvaMouseMove,
            OnClientDiagramZoom,
            LayoutManager,
            Max
        }

        #endregion

        #region members

        /// <summary>
        /// Default for each EViewStateKeys member, matched by position. SetViewStateValue compares
        /// a new value against its entry and stores null when they are equal, and GetViewStateValue
        /// returns the entry when nothing is stored. Each entry's type must match the cast in its
        /// property getter, for example the int 500 read back by DbClickTimeOutDelay.
        /// </summary>
        static private readonly object[] c_aoDefautValues = {
                                                                "/Syncfusion_5_0_0_0/Resources/DiagramWeb/Scripts",
                                                                "/Syncfusion_5_0_0_0/Resources/DiagramWeb/Images",
                                                                "",
                                                                500,
                                                                true,
                                                                true,
                                                                true,
                                                                DragDropManager.DraggingStyleType.Default,
                                                                DiagramDraggingModeType.FreeStyle,
                                                                ItemsSelectMode.Containing,
                                                                false,
                                                                true,
                                                                true,
                                                                "_blank",
                                                                "",
                                                                "",
                                                                "",
                                                                "",
                                                                "",
                                                                "",
                                                                "",
                                                                "",
                                                                "",
                                                                "",
                                                                "",
                                                                "",
                                                                "",
                                                                "",
                                                                null,
                                                            };

        /// <summary>
        /// Created on demand by the Model getter and set to null by OnUnload and DisposeMVC, so the
        /// next read builds a new model unless state loading assigned one first.
        /// </summary>
        private Model m_dgmModel;
        /// <summary>
        /// Created on demand by the View getter, which also attaches the current model;
        /// LoadBinaryStream and the new-document event replace it directly.
        /// </summary>
        private View m_dgmView;
        /// <summary>
        /// Renderer for the current stage. EnsureAssociatedRenderer creates it, and EndRendering
        /// and GetCallbackResultScript clear it, so the event handlers that write through it depend
        /// on RaisePostBackEvent having forced a new one at its start.
        /// </summary>
        private DiagramRenderer m_rbRenderer;
        private DiagramClipboard m_dcClipboard;
        /// <summary>
        /// User-supplied layout, read by OnLayout only when the client asks for LayoutType.Custom;
        /// its LayoutUpdated event is re-raised through OnLayoutUpdated.
        /// </summary>
        private LayoutManager m_layoutMgr;
        /// <summary>
        /// Set to true when RaiseCallbackEvent processes a refresh request; it is internal, so
        /// other classes in the same assembly can read it.
        /// </summary>
        internal bool m_bIsCallbackInitiator = false;
        /// <summary>
        /// Chosen per request by RaisePostBackEvent. When true, GetCallbackResultScript returns
        /// only the changed-node update script and GetCallbackResultText returns "sc"; otherwise
        /// the full construction code is returned.
        /// </summary>
        private bool m_bIsShortCallback = false;
        /// <summary>
        /// Backing store for PostbackEventDescriptors, created on first read;
        /// SetClientEventsFromPostbackDescriptors expects string keys and IPostbackEventDescriptor
        /// values, because it casts both.
        /// </summary>
        protected Hashtable m_hashEventDescriptors;
        /// <summary>
        /// Running shift applied by UpdateSizeToContent. The content union starts at this point,
        /// and each pass subtracts the content's offset, so the value records how far the model has
        /// been moved in total.
        /// </summary>
        private SizeF m_szOriginOffset = SizeF.Empty;
        /// <summary>
        /// Re-entrancy guard. UpdateSizeToContent sets it while it moves nodes and resizes the
        /// model, so the property and history events those changes raise do not start a second
        /// pass.
        /// </summary>
        private bool m_bSizeToContentUpdating = false;

        #endregion

        #region contructor/destructor

		/// <summary>
        /// Contructor. Initializes a new instance of the <see cref="DiagramWebControl"/> class.
		/// </summary>
        public DiagramWebControl() : base("_sf", null)                   
        {
            // Keeps the construction script out of startup and keeps the outer div; the diagram's
            // client code comes from the renderer instead, through EndRendering and
            // GetCallbackResultScript.
            CallbackEnabler.RenderConstructionStartupScript = false;
            CallbackEnabler.HideOuterDiv = false;
            // Reading View first calls CreateView and attaches the model, which the Model getter
            // creates with its event hooks. This assignment then attaches the same model a second
            // time.
            View.Model = Model;
        }

        #endregion

        #region properties

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Model Model
        {
            get
            {
                // CreateModel returns a model already subscribed to the property-change and
                // history events, because assigning the field here bypasses the setter that would
                // otherwise add those subscriptions.
                if(m_dgmModel == null)
                {
                    m_dgmModel = CreateModel();
                }

                return m_dgmModel;
            }
            set
            {
                // Unhooks the three handlers from the outgoing model so it can no longer trigger
                // UpdateSizeToContent, then hooks the incoming one. Null is accepted and leaves
                // the control with no subscriptions until the next read creates a model.
                if(m_dgmModel != null)
                {
                    ((EventSink)m_dgmModel.EventSink).PropertyChanged-=new PropertyChangedEventHandler(EventSink_PropertyChanged);
                    m_dgmModel.HistoryManager.RecordComplete-=new EventHandler(HistoryManager_RecordComplete);
                    m_dgmModel.HistoryManager.RedoCommandCompleted-=new EventHandler(HistoryManager_RedoCommandCompleted);
                }

                m_dgmModel = value;

                if(m_dgmModel != null)
                {
                    ((EventSink)m_dgmModel.EventSink).PropertyChanged+=new PropertyChangedEventHandler(EventSink_PropertyChanged);
                    m_dgmModel.HistoryManager.RecordComplete+=new EventHandler(HistoryManager_RecordComplete);
                    m_dgmModel.HistoryManager.RedoCommandCompleted+=new EventHandler(HistoryManager_RedoCommandCompleted);
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public View View
        {
            get
            {
                // On first read, creates the view and attaches the current model, creating that
                // model if needed, so the two start out paired.
                if(m_dgmView == null)
                {
                    m_dgmView = CreateView();
                    m_dgmView.Model = Model;
                }

                return m_dgmView;
            }
            set 
            {
                // Stores the view as given and does not attach Model to it; callers such as
                // LoadBinaryStream set View.Model themselves.
                m_dgmView = value;
            }
        }

		/// <summary>
		/// Gets the unique ID of the window.
        /// This ID is used by the control to retrieve its document's data from the server. 
        /// This ID is unique among multiple clients and multiple instances of the control 
		/// on a single page.
		/// </summary>
		/// <value></value>
        [Browsable(false)]
        public virtual string DocumentID
        {
            get
            {
                // Combines ClientID with "_" and the session ID at run time, e.g.
                // "Diagram1_abc123", so two sessions viewing the same page get different IDs; at
                // design time there is no session, so only ClientID is returned.
                string sDocumentID = ClientID;

                if (!Utilities.IsDesignTime())
                {
                    sDocumentID += "_" + Page.Session.SessionID;
                }

                return sDocumentID;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public DiagramClipboard Clipboard
        {
            get
            {
                // Created on first read and passed the control itself by OnClipboardOperation for
                // cut, copy and paste.
                if(m_dcClipboard == null)
                    m_dcClipboard = new DiagramClipboard();
                return m_dcClipboard;
            }
            set
            {
                if(m_dcClipboard != value)
                    m_dcClipboard = value;
            }
        }

		#region DiagramPath Property

		/// <summary>
		/// Gets/Sets the full physical path to the Diagram file (*.edd).
		/// </summary>
        [System.ComponentModel.Description("User-specified path to the diagram file (EDD file).")]
        [Bindable(true), 
		Browsable(true), 
		DefaultValue(""),
		Editor("Syncfusion.Web.UI.WebControls.Diagram.EDDUrlEditor", typeof(UITypeEditor))]
		public virtual string DiagramPath
		{
			get 
			{
                // Stored in view state under the DiagramPath key; with nothing stored, the default
                // entry is returned. AbsoluteDiagramPath derives its value from this one on every
                // read.
                return (string) GetViewStateValue(EViewStateKeys.DiagramPath);
			}
			
			set
			{
                SetViewStateValue(EViewStateKeys.DiagramPath, value);
			}
		}

		/// <summary>
		/// Gets/Sets the Physical Path to the Diagram File (*.edd).
		/// Returns "&lt;empty string&gt;" if DiagramPath was not set.
		/// </summary>
		[Browsable(false), 
		DefaultValue("")]
		public virtual string AbsoluteDiagramPath
		{
			get 
            {
                // Recomputed on every read. An empty DiagramPath gives an empty result, a rooted
                // path is returned as is, and a relative one is mapped under the current page's
                // physical folder.
                string sAbsoluteDiagramPath = string.Empty;

                if (DiagramPath != string.Empty)
                {
                    if (!Path.IsPathRooted(DiagramPath))
                    {
                        // If ResolveClientUrl returns "docs/a.edd" and the page folder is C:\site,
                        // the steps give C:\site\docs\a.edd with forward slashes turned into
                        // backslashes, and then every backslash is written twice.
                        sAbsoluteDiagramPath = Page.Server.MapPath(string.Empty);
                        sAbsoluteDiagramPath += "\\";
                        sAbsoluteDiagramPath += ResolveClientUrl(DiagramPath);
                        sAbsoluteDiagramPath = sAbsoluteDiagramPath.Replace("/", "\\");
                        // Runs after the slash conversion, so it doubles every separator,
                        // including those that came from MapPath.
                        sAbsoluteDiagramPath = sAbsoluteDiagramPath.Replace("\\", "\\\\");
                    }
                    else
                    {
                        sAbsoluteDiagramPath = DiagramPath;
                    }
                }

                return sAbsoluteDiagramPath;
            }
			set
			{
                // Writes DiagramPath itself, so the stored value is exactly the path that was
                // assigned. LoadBinaryDocument and SaveBinaryDocument use this to remember the
                // file they last used.
                DiagramPath = value;
			}
		}
		#endregion
						
		#region ScrollBars

		/// <summary>
		/// Gets/sets <b>boolean</b> whether to add scrollbars or not.
		/// </summary>
        [System.ComponentModel.Description("Enable scrollbars.")]
        [Bindable(true),
        Browsable(true),
        DefaultValue(true),
        Category("Behavior")]
		public virtual bool EnableScrollBars
		{
			get 
			{
                // Uses the ScrollBars key; with nothing stored, the default true is returned.
                return (bool) GetViewStateValue(EViewStateKeys.ScrollBars);
			}			
			set
			{
                SetViewStateValue(EViewStateKeys.ScrollBars, value);
			}
		}

		#endregion
						
		#region DbClickTimeOutDelay Property
		/// <summary>
		/// Gets/Sets the double click delay.
		/// </summary>
        [System.ComponentModel.Description("Double click delay.")]
        [Bindable(true), 
		Browsable(true), 
		DefaultValue(500)]
		public virtual int DbClickTimeOutDelay
		{
			get 
			{
                return (int) GetViewStateValue(EViewStateKeys.DbClickTimeOutDelay);
			}
			set
			{
			
                // Accepts 1 through 9999 only; 0, negative values and 10000 or more throw
                // ArgumentOutOfRangeException before view state is changed.
                if (value <= 0 || value >= 10000)
				{
					throw new System.ArgumentOutOfRangeException("DbClickTimeOutDelay", value, "DbClickTimeOutDelay must be > 0 and  < 10000.");

				}
                SetViewStateValue(EViewStateKeys.DbClickTimeOutDelay, value);
			}
		}
		#endregion

        #region ScriptFilesPath

        /// <summary>
        /// Folder path where control script resources are stored.
        /// </summary>
        [CategoryEx(CategoryExAttribute.ECategory.Resources)]
        [System.ComponentModel.Description("Folder path where control script resources are stored.")]
        [Bindable(true)]
        [Browsable(true)]
        [DefaultValue("/Syncfusion_5_0_0_0/Resources/DiagramWeb/Scripts")]
        public string ScriptFilesPath
        {
            get
            {
                // Uses Min rather than ScriptFilesPath; the two share a value, so the key string
                // is the same either way.
                return (string)GetViewStateValue(EViewStateKeys.Min);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.Min, value);
            }
        }
        #endregion

        #region ImageFilesPath
        /// <summary>
        /// Folder path where control image resources are stored.
        /// </summary>
        [Bindable(true)]
        [Browsable(true)]
        [CategoryEx(CategoryExAttribute.ECategory.Resources)]
        [DefaultValue("/Syncfusion_5_0_0_0/Resources/DiagramWeb/Images")]
        [Description("Folder path where control image resources are stored.")]
        public string ImageFilesPath
        {
            get
            {
                return (string)GetViewStateValue(EViewStateKeys.ImageFilesPath);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.ImageFilesPath, value);
            }
        }
        #endregion

        #region DraggingStyle
        /// <summary>
        /// Gets/sets the dragging style.
        /// </summary>
        [Bindable(true)]
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(DragDropManager.DraggingStyleType.Default)]
        [Description("The style to use for dragging.")]
        public DragDropManager.DraggingStyleType DraggingStyle
        {
            get
            {
                return (DragDropManager.DraggingStyleType)GetViewStateValue(EViewStateKeys.DraggingStyle);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.DraggingStyle, value);
            }
        }
        #endregion

        #region DraggingMode
        /// <summary>
        /// Gets/sets the dragging mode.
        /// </summary>
        [Description("The type of dragging to allow for diagram nodes.")]
        [Browsable(true)]
        [Category("Behavior")]        
        [DefaultValue(DiagramDraggingModeType.FreeStyle)]
        [Bindable(true)]
        public DiagramDraggingModeType DraggingMode
        {
            get
            {
                return (DiagramDraggingModeType)GetViewStateValue(EViewStateKeys.DraggingMode);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.DraggingMode, value);
            }
        }
        #endregion       
 
        #region SelectMode
        /// <summary>
        /// Gets or sets the selection mode.
        /// </summary>
        [Bindable(true)]
        [Description("Gets or sets the selection mode for the selection.")]
        [Category("Behavior")]
        [DefaultValue(ItemsSelectMode.Containing)]
        [Browsable(true)]
        public ItemsSelectMode SelectMode
        {
            get
            {
                return (ItemsSelectMode)GetViewStateValue(EViewStateKeys.SelectMode);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.SelectMode, value);
            }
        }
        #endregion       
 
        #region BoundaryConstraintsEnabled
        /// <summary>
        /// Gets or sets whether boundary constraints is enabled.
        /// </summary>
        [Browsable(false)]
        [Bindable(true)]
        [DefaultValue(false)]
       [Description("BoundaryConstraintsEnabled.") , Category("Behavior")]
        public bool BoundaryConstraintsEnabled
        {
            get
            {
                // Not kept in view state: the value lives on the current Model, so it travels with
                // the model through DiagramStateManager and binary files, and it resets whenever a
                // new model is created.
                return Model.BoundaryConstraintsEnabled;
            }
            set
            {
                // Writes only on a real change, so setting the current value raises no model
                // property change.
                if(Model.BoundaryConstraintsEnabled != value)
                {
                    Model.BoundaryConstraintsEnabled = value;
                }
            }
        }
        #endregion   

        #region EnableDragDrop
        /// <summary>
        /// Gets/sets enable drag & drop.
        /// </summary>
        [Description("Enable node drag & drop.")]
        [Browsable(true)]
        [Bindable(true)]
        [Category("Behavior")]
        [DefaultValue(true)]
        public bool EnableDragDrop
        {
            get
            {
                return (bool) GetViewStateValue(EViewStateKeys.EnableDragDrop); 
            }
            set
            {
                SetViewStateValue(EViewStateKeys.EnableDragDrop, value);
            }
        }
        #endregion

        #region EnableNodeSelection
        /// <summary>
        /// Gets/sets enable  node select.
        /// </summary>
        [Bindable(true)]
        [Browsable(true)]
        [Description("Enable node select.")]
        [Category("Behavior")]
        [DefaultValue(true)]
        public bool EnableNodeSelection
        {
            get
            {
                return (bool) GetViewStateValue(EViewStateKeys.EnableNodeSelection);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.EnableNodeSelection, value);
            }
        }
        #endregion
        
        #region EnableSelectionRectangle
        /// <summary>
        /// Gets/sets enable selection rectangle.
        /// </summary>
        [Category("Behavior")]
        [Browsable(true)]
        [Description("Enable selection rectangle.")]
        [Bindable(true)]
        [DefaultValue(true)]
        public bool EnableSelectionRectangle
        {
            get
            {
                return (bool) GetViewStateValue(EViewStateKeys.EnableSelectionRectangle);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.EnableSelectionRectangle, value);
            }
        }
        #endregion

        #region EnablePanning
        /// <summary>
        /// Gets/sets enable panning.
        /// </summary>
        [Bindable(true)]
        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Enable panning.")]
        [Category("Behavior")]
        public bool EnablePanning
        {
            get
            {
                return (bool) GetViewStateValue(EViewStateKeys.EnablePanning);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.EnablePanning, value);
            }
        }
        #endregion              
   
        #region UrlTarget
        /// <summary>
        /// Gets or sets the target window or frame in which to load the hyperlink.
        /// </summary>
        [Browsable(true)]
        [DefaultValue("_blank")]
        [Bindable(true)]
        [Description("Sets or retrieves the window or frame at which to target content.")]
        [Category("Behavior")]
        public string UrlTarget
        {
            get
            {
                // Uses ToString rather than a cast, so any stored object becomes text; with
                // nothing stored, the default "_blank" is returned.
                return GetViewStateValue(EViewStateKeys.UrlTarget).ToString();
            }
            set
            {
                SetViewStateValue(EViewStateKeys.UrlTarget, value);
            }
        }
        #endregion

        #region LayoutManager
        /// <summary>
        /// Gets/sets the custom layout manager used when performing layout operations.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LayoutManager LayoutManager
        {
            get
            {
                return m_layoutMgr;
            }
            set
            {
                // Assigning the same instance does nothing. Otherwise the old manager is detached
                // from the model and its LayoutUpdated hook is removed, and the new one is bound
                // to the current Model and hooked.
                if(m_layoutMgr != value)
                {
                    if(m_layoutMgr != null)
                    {
                        m_layoutMgr.Model = null;
                        m_layoutMgr.LayoutUpdated-=new EventHandler(OnLayoutUpdated);
                    }

                    m_layoutMgr = value;

                    if(m_layoutMgr != null)
                    {
                        // Binds to the model current at assignment time; OnLayout assigns Model
                        // again before every layout run, so a later model replacement is picked up
                        // there.
                        m_layoutMgr.Model = Model;
                        m_layoutMgr.LayoutUpdated+=new EventHandler(OnLayoutUpdated);
                    }
                }
            }
        }
        #endregion

        #region OnClientNodeDrop

        /// <summary>
        /// Gets or Sets the name of the client-side function, which will be executed when onclientnode drop.
        /// </summary>
        [Description("Gets or Sets the name of the client-side function, which will be executed when node drop.")]
        [Bindable(true)]
        [DefaultValue("")]
        [CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents)]
        public string OnClientNodeDrop
        {
            get
            {
                // Like the other OnClient... properties, this is a client function name held in
                // view state. SetClientEventsFromPostbackDescriptors may overwrite the node and
                // canvas handlers during pre-render, and the value written there persists in view
                // state.
                return (string)GetViewStateValue(EViewStateKeys.OnClientNodeDrop);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.OnClientNodeDrop, value);
            }
        }
        #endregion
       
        #region OnClientNodeClick

        /// <summary>
        /// Gets or Sets the name of the client-side function, which will be executed when onclientnode click.
        /// </summary>
        [Description("Gets or Sets the name of the client-side function, which will be executed when node click.")]
        [Bindable(true)]
        [DefaultValue("")]
        [CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents)]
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
        #endregion

        #region OnClientNodeDoubleClick

        /// <summary>
        /// Gets or Sets the name of the client-side function, which will be executed when onclientnode doubleclick.
        /// </summary>
        [Description("Gets or Sets the name of the client-side function, which will be executed when node double click.")]
        [Bindable(true)]
        [DefaultValue("")]
        [CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents)]
        public string OnClientNodeDoubleClick
        {
            get
            {
                return (string)GetViewStateValue(EViewStateKeys.OnClientNodeDoubleClick);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.OnClientNodeDoubleClick, value);
            }
        }
        #endregion
        #region OnClientNodeMouseDown

        /// <summary>
        /// Gets or Sets the name of the client-side function, which will be executed when onclientnode mousedown.
        /// </summary>
        [Description("Gets or Sets the name of the client-side function, which will be executed when node mouse down.")]
        [Bindable(true)]
        [DefaultValue("")]
        [CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents)]
        public string OnClientNodeMouseDown
        {
            get
            {
                return (string)GetViewStateValue(EViewStateKeys.OnClientNodeMouseDown);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.OnClientNodeMouseDown, value);
            }
        }
        #endregion
 
        #region OnClientNodeMouseUp

        /// <summary>
        /// Gets or Sets the name of the client-side function, which will be executed when onclientnode mouseup.
        /// </summary>
        [Description("Gets or Sets the name of the client-side function, which will be executed when node mouse up.")]
        [Bindable(true)]
        [DefaultValue("")]
        [CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents)]
        public string OnClientNodeMouseUp
        {
            get
            {
                return (string)GetViewStateValue(EViewStateKeys.OnClientNodeMouseUp);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.OnClientNodeMouseUp, value);
            }
        }
        #endregion

        #region OnClientNodeMouseOver

        /// <summary>
        /// Gets or Sets the name of the client-side function, which will be executed when onclientnode mouseover.
        /// </summary>
        [Description("Gets or Sets the name of the client-side function, which will be executed when node mouse over.")]
        [Bindable(true)]
        [DefaultValue("")]
        [CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents)]
        public string OnClientNodeMouseOver
        {
            get
            {
                return (string)GetViewStateValue(EViewStateKeys.OnClientNodeMouseOver);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.OnClientNodeMouseOver, value);
            }
        }
        #endregion

        #region OnClientNodeMouseOut

        /// <summary>
        /// Gets or Sets the name of the client-side function, which will be executed when onclientnode mouseout.
        /// </summary>
        [Description("Gets or Sets the name of the client-side function, which will be executed when node mouse out.")]
        [Bindable(true)]
        [DefaultValue("")]
        [CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents)]
        public string OnClientNodeMouseOut
        {
            get
            {
                return (string)GetViewStateValue(EViewStateKeys.OnClientNodeMouseOut);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.OnClientNodeMouseOut, value);
            }
        }
        #endregion
  
        #region OnClientNodeMouseMove

        /// <summary>
        /// Gets or Sets the name of the client-side function, which will be executed when onclient node mousemove.
        /// </summary>
        [Description("Gets or Sets the name of the client-side function, which will be executed when node mouse move.")]
        [Bindable(true)]
        [DefaultValue("")]
        [CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents)]
        public string OnClientNodeMouseMove
        {
            get
            {
                return (string)GetViewStateValue(EViewStateKeys.OnClientNodeMouseMove);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.OnClientNodeMouseMove, value);
            }
        }
        #endregion
 
        #region OnClientCanvaClick

        /// <summary>
        /// Gets or Sets the name of the client-side function, which will be executed when onclientcanva click.
        /// </summary>
        [Description("Gets or Sets the name of the client-side function, which will be executed when canava click.")]
        [Bindable(true)]
        [DefaultValue("")]
        [CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents)]
        public string OnClientCanvaClick
        {
            get
            {
                return (string)GetViewStateValue(EViewStateKeys.OnClientCanvaClick);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.OnClientCanvaClick, value);
            }
        }
        #endregion

        #region OnClientCanvaMouseDown

        /// <summary>
        /// Gets or Sets the name of the client-side function, which will be executed when onclientcanva mouse down.
        /// </summary>
        [Description("Gets or Sets the name of the client-side function, which will be executed when canava mouse down.")]
        [Bindable(true)]
        [Browsable(false)]
        [DefaultValue("")]
        [CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents)]
        public string OnClientCanvaMouseDown
        {
            get
            {
                return (string)GetViewStateValue(EViewStateKeys.OnClientCanvaMouseDown);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.OnClientCanvaMouseDown, value);
            }
        }
        #endregion
  
        #region OnClientCanvaMouseUp

        /// <summary>
        /// Gets or Sets the name of the client-side function, which will be executed when onclientcanva mouse up.
        /// </summary>
        [Description("Gets or Sets the name of the client-side function, which will be executed when canava mouse up.")]
        [Bindable(true)]
        [Browsable(false)]
        [DefaultValue("")]
        [CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents)]
        public string OnClientCanvaMouseUp
        {
            get
            {
                return (string)GetViewStateValue(EViewStateKeys.OnClientCanvaMouseUp);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.OnClientCanvaMouseUp, value);
            }
        }
        #endregion
 
        #region OnClientCanvaMouseOver

        /// <summary>
        /// Gets or Sets the name of the client-side function, which will be executed when onclientcanva mouseover.
        /// </summary>
        [Description("Gets or Sets the name of the client-side function, which will be executed when canava mouse over.")]
        [Bindable(true)]
        [Browsable(false)]
        [DefaultValue("")]
        [CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents)]
        public string OnClientCanvaMouseOver
        {
            get
            {
                return (string)GetViewStateValue(EViewStateKeys.OnClientCanvaMouseOver);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.OnClientCanvaMouseOver, value);
            }
        }
        #endregion
 
        #region OnClientCanvaMouseOut

        /// <summary>
        /// Gets or Sets the name of the client-side function, which will be executed when onclientcanva mouseout.
        /// </summary>
        [Description("Gets or Sets the name of the client-side function, which will be executed when canava mouse out.")]
        [Bindable(true)]
        [Browsable(false)]
        [DefaultValue("")]
        [CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents)]
        public string OnClientCanvaMouseOut
        {
            get
            {
                return (string)GetViewStateValue(EViewStateKeys.OnClientCanvaMouseOut);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.OnClientCanvaMouseOut, value);
            }
        }
        #endregion

        #region OnClientCanvaMouseMove

        /// <summary>
        /// Gets or Sets the name of the client-side function, which will be executed when onclientcanva mousemove.
        /// </summary>
        [Description("Gets or Sets the name of the client-side function, which will be executed when canava mouse move.")]
        [Bindable(true)]
        [Browsable(false)]
        [DefaultValue("")]
        [CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents)]
        public string OnClientCanvaMouseMove
        {
            get
            {
                return (string)GetViewStateValue(EViewStateKeys.OnClientCanvaMouseMove);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.OnClientCanvaMouseMove, value);
            }
        }
        #endregion

        #region OnClientDiagramZoom

        /// <summary>
        /// Gets or Sets the name of the client-side function, which will be executed when onclientdiagram zoom.
        /// </summary>
        [Description("Gets or Sets the name of the client-side function, which will be executed when diagram zoom.")]
        [Bindable(true)]
        [DefaultValue("")]
        [CategoryEx(CategoryExAttribute.ECategory.ClientSideEvents)]
        public string OnClientDiagramZoom
        {
            get
            {
                return (string)GetViewStateValue(EViewStateKeys.OnClientDiagramZoom);
            }
            set
            {
                SetViewStateValue(EViewStateKeys.OnClientDiagramZoom, value);
            }
        }
        #endregion

        #region ShowWaitingPopupOnCallback

        [CategoryEx(CategoryExAttribute.ECategory.CommonAppearance)]
        [Description("Specifies whether a \"Waiting...\" text and image should be shown on disabled element when the callback is being processed.")]
        [DefaultValue(false)]
        public bool ShowWaitingPopupOnCallback
        {
            get
            {
                // Delegates to CallbackEnabler; CreateChildControls reads it at run time and sets
                // the waiting popup's Transparency to 0 when it is on.
                return CallbackEnabler.ShowWaitingPopupOnCallback;
            }
            set
            {
                CallbackEnabler.ShowWaitingPopupOnCallback = value;
            }
        }

        #endregion

        #region WaitingPopupText

        [CategoryEx(CategoryExAttribute.ECategory.CommonAppearance)]
        [Description("The text, which will be shown disabling the control.")]
        [DefaultValue("Waiting...")]
        public string WaitingPopupText
        {
            get
            {
                return CallbackEnabler.WaitingPopupText;
            }
            set
            {
                CallbackEnabler.WaitingPopupText = value;
            }
        }

        #endregion

        #region DisabledBackgroundColor

        [CategoryEx(CategoryExAttribute.ECategory.CommonAppearance)]
        [Description("Specifies color of disabled background element.")]
        [DefaultValue(typeof(Color), "")]
        [Browsable(true)]
        [Bindable(true)]
        public Color DisabledBackgroundColor
        {
            get
            {
                return CallbackEnabler.DisabledBackgroundColor;
            }
            set
            {
                CallbackEnabler.DisabledBackgroundColor = value;
            }
        }

        #endregion

        #region WaitingPopupAutoFormat

        [Browsable(true)]
        [Bindable(true)]
        [CategoryEx(CategoryExAttribute.ECategory.CommonAppearance)]
        [Editor(typeof(WaitingPopupAutoFormatEditor), typeof(UITypeEditor))]
        [DefaultValue("Default")]
        [Description("Predefined set of waiting images and other settings.")]
        public string WaitingPopupAutoFormat
        {
            get
            {
                return CallbackEnabler.AutoFormat;
            }
            set
            {
                CallbackEnabler.AutoFormat = value;
            }
        }

        #endregion

        #region RenderImageMap
        /// <summary>
        /// Propery for backward compatibility with old DiagramWebControl! Will be removed in next release!
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Obsolete("Propery for backward compatibility with old DiagramWebControl! Will be removed in next release!")]
        [Description("Propery for backward compatibility with old DiagramWebControl! Will be removed in next release!")]
        public bool RenderImageMap
        {
            get
            {
                // Always reads false, and the setter discards whatever is assigned.
                return false;                
            }
            set
            {                
            }
        }
        #endregion

        #region PostbackEventDescriptors
        /// <summary>
        /// Property for backward compatibility with old DiagramWebControl! Will be removed in next release!
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete("Propery for backward compatibility with old DiagramWebControl! Will be removed in next release!")]
        public Hashtable PostbackEventDescriptors
        {
            get
            {
                // Created on first read; a PostbackDescriptors handler can add entries, and
                // AddPostbackDescriptors then turns them into client event names during
                // pre-render.
                if (m_hashEventDescriptors == null)
                {
                    m_hashEventDescriptors = new Hashtable();
                }
                return m_hashEventDescriptors;
            }
        }
        #endregion
            
        [Browsable(false), Bindable(false)]
        private bool IsShortCallback
        {
            get
            {
                // Starts false for each new control instance; RaisePostBackEvent only ever sets it
                // to true, for event kinds answered with changed-node data alone.
                return m_bIsShortCallback;
            }
            set
            {
                m_bIsShortCallback = value;
            }
        }

        [Browsable(false), Bindable(false)]
        private Controller DiagramController
        {
            get
            {
                // Each read builds a new Controller and uses reflection to set its non-public
                // m_document and m_view fields to the current Model and View; a field that is not
                // found keeps whatever the Controller set. Because every read creates a fresh
                // controller, each caller works on its own instance.
                Controller ctrlr = new Controller();
                FieldInfo fi;
                
                fi = ctrlr.GetType().GetField("m_document", BindingFlags.NonPublic | BindingFlags.Instance);
                if (fi != null)
			    {
                    fi.SetValue(ctrlr, Model);
			    }

                fi = ctrlr.GetType().GetField("m_view", BindingFlags.NonPublic | BindingFlags.Instance);
                if (fi != null)
			    {
                    fi.SetValue(ctrlr, View);
			    }

                return ctrlr;
            }
        } 

        #endregion

        #region class events

        /// <summary>
        /// Server-side event that is fired with the client side args, after calling client object Refresh( sArg ) method.
        /// </summary>        
        [Bindable(true)]
        [System.ComponentModel.Description("Server-side event that is fired with the client side args, after calling client object Refresh( sArg ) method.")]
        public virtual event CallbackEventHandler CallbackRefresh; 

        /// <summary>
        /// Fires After Node is Droped
        /// </summary>
        [Description("Fires after a node is droped.")]
        [Bindable(true)]
        [Category("NodeEvents")]
        public event NodeDropEventHandler NodeDrop;
		
        /// <summary>
        /// Fires After Node is Clicked
        /// </summary>
        [Description("Fires after a node is clicked.")]
        [Bindable(true)]
        [Category("NodeEvents")]
        public event NodeClickEventHandler NodeClick;
		
        /// <summary>
        /// Fires After Node is Double Clicked
        /// </summary>
        [Description("Fires after a node is double clicked.")]
        [Bindable(true)]
        [Category("NodeEvents")]
        public event NodeDoubleClickEventHandler NodeDoubleClick;
		
        /// <summary>
        /// Fires After Document is Clicked
        /// </summary>
        [Description("Fires after a canva is clicked.")]
        [Bindable(true)]
        public event CanvaClickEventHandler CanvaClick;
		
        /// <summary>
        /// Fires after Diagram Zoom
        /// </summary>
        [Description("Fires after diagram zoom.")]
        [Bindable(true)]
        public event DiagramZoomEventHandler DiagramZoom;

        /// <summary>
        /// Occurs during pre-rendering and allows the addition or removal of postback event descriptors.
        /// </summary>
        [Description("Occurs during pre-rendering and allows the addition or removal of postback event descriptors.")]
        [Obsolete("Event for backward compatibility with old DiagramWebControl! Will be removed in next release!")]
        public event PostbackDescriptorsEventHandler PostbackDescriptors;

        /// <summary>
        /// A key event handler for the Diagram.
        /// </summary>
        [Description("Fired in response to a key down event.")]
        public event KeyEventHandler KeyDown;

        /// <summary>
        /// A key event handler for the Diagram.
        /// </summary>
        [Description("Fired in response to a key up event.")]
        public event KeyEventHandler KeyUp;

        /// <summary>
        /// A key event handler for the Diagram.
        /// </summary>
        [Description("Fired in response to a key press event.")]
        public event KeyEventHandler KeyPress;
       
        /// <summary>
        /// Fires after an Layout occurs
        /// </summary>
        [Description("Fired after the LayoutManager updates the Diagram Model.")]
        public event EventHandler LayoutUpdated;

        #endregion
		
        #region Handling Callbacks Methods
        /// <summary>
        /// Triggers a CallbackRefresh event, which allows the server code
        /// to process the json request sent by the client callback.
        /// </summary>
        /// <param name="e">An CallbackEventArgs that contains the client callback data.</param>
        protected  virtual void OnCallbackRefresh(CallbackEventArgs e)
        {			
            // Copies the delegate to a local before the null check, so the invocation uses the
            // same subscriber list that was tested.
            CallbackEventHandler handler = CallbackRefresh;
			
            if(handler != null)
            {
                handler(this, e);
            }	
        }
		
        /// <summary>
        /// Triggered On Document Loaded
        /// </summary>
        /// <param name="e"> An eventargs holds filename to load the document</param>
        protected virtual void OnDocumentLoad(DocumentEventArgs e)
        {
            // A null file name skips loading. LoadBinaryDocument reports a failing load by writing
            // the exception message into the response.
            if (e.FileName != null)
            {
                try
                {
                    LoadBinaryDocument(e.FileName);
                }
                catch(SerializationException)
                {
                }	
            }
        }

        /// <summary>
		/// Triggered on Document save
		/// </summary>
        /// <param name="e">an eventargs parameter holds filename to save the document</param>
        protected virtual void OnDocumentSave(DocumentEventArgs e)
        {
            // if FileName is empty string, then save to default DiagramPath if it was set             
            if( e.FileName == "" )
            {
                // An empty name from the client falls back to AbsoluteDiagramPath, and when that
                // is empty as well nothing is saved. ResolveClientDocumentPath passes an empty
                // name through unchanged, so this branch is reached.
                if( AbsoluteDiagramPath != string.Empty )
                {
                    SaveBinaryDocument(AbsoluteDiagramPath);                    
				}
            }
            else
            {
                SaveBinaryDocument(e.FileName);
            }                
		}

        /// <summary>
		/// Triggered on Load From Palette
		/// </summary>
		/// <param name="e"> an LoadFromPaletteEventArgs parameter contains (PalettePath and ItemNumber)</param>
		protected virtual void OnLoadFromPalette(PaletteEventArgs e)
		{
            // Clones node number ItemNumber from the palette file at PalettePath; the result is
            // null when the file gives no palette, and then nothing changes.
            Node node = GetNodeFromPalette(e.PalettePath, e.ItemNumber);
				
            if(node != null)
            {
                // Each previously selected node is recorded before the selection is replaced, so
                // the client receives their deselected state. The new node is then placed at the
                // client position, appended, made the only selection and recorded, and the
                // client's scroll position is echoed back.
                foreach(Node nd in  View.SelectionList)
                {
                    m_rbRenderer.ScriptManager.SetupChangedData(nd, Model.Nodes, View.SelectionList);
                }
                node.PinPoint = new PointF( e.PosX, e.PosY );
                Model.AppendChild(node);
                View.SelectionList.Clear();
                View.SelectionList.Add(node);
                m_rbRenderer.ScriptManager.SetupChangedData(node, Model.Nodes, View.SelectionList);			
                m_rbRenderer.ScriptManager.SetupLeftTopScrollPosition(e.ScrollLeft, e.ScrollTop);
            }
		}

        /// <summary>
		/// Triggered on Load From Palette
		/// </summary>
		/// <param name="e"> an LoadFromPaletteEventArgs parameter contains (PalettePath and ItemNumber)</param>
		protected virtual void OnLoadFromPalette(LoadFromGroupBarEventArgs e)
		{
            // Finds the group bar by ID under this control, then indexes its palettes by PaletteID
            // and that palette's nodes by NodeID. The node is cloned so the palette keeps its own
            // instance.
            PaletteGroupBar groupBar = (PaletteGroupBar)(CoreUtilities.FindControl(this, e.GroupBarID));
            PaletteItem item = groupBar.Palettes[e.PaletteID];
            SymbolPalette symPal = item.Palette;
            Node node = symPal.Nodes[e.NodeID];
            bool allowLoadNode = true;
            node = (Node)node.Clone();
            // The client position is shifted by the node's PinPointOffset; dropping at (100, 50)
            // with an offset of (20, 10) gives a pin point of (120, 60).
            node.PinPoint = new PointF( e.PosX + node.PinPointOffset.Width, e.PosY + node.PinPointOffset.Height );
            // With boundary constraints on, the node is added only if
            // DiagramUtils.IsModelContainsNode accepts it; when it is refused, nothing is appended
            // and no scroll position is recorded.
            if (Model.BoundaryConstraintsEnabled)
            {
                allowLoadNode = DiagramUtils.IsModelContainsNode(Model, node);
            }

            if (allowLoadNode)
            {
                foreach(Node nd in  View.SelectionList)
                {
                    m_rbRenderer.ScriptManager.SetupChangedData(nd, Model.Nodes, View.SelectionList);
                }
                Model.AppendChild(node);
                View.SelectionList.Clear();
                View.SelectionList.Add(node);
                m_rbRenderer.ScriptManager.SetupChangedData(node, Model.Nodes, View.SelectionList);			
                m_rbRenderer.ScriptManager.SetupLeftTopScrollPosition(e.ScrollLeft, e.ScrollTop);
            }
		}
		
        /// <summary>
		/// Triggered on Nodes Move
		/// </summary>
        /// <param name="e"> an NodeDropEventArgs parameter holds the x,y,name attributes for the node</param>
        protected virtual void OnItemsMove(NodeDropEventArgs e)
        {
            // If the dropped node is selected, every selected node moves by the same offset and is
            // recorded; otherwise the old selection is recorded for redraw and only the dropped
            // node moves. The offsets are cut to whole pixels, so 12.7 becomes 12.
            if(View.SelectionList.Contains(e.Node))
            {
                foreach(Node node in View.SelectionList)
                {
                    ItemsMove(node, (int)e.OffsetX, (int)e.OffsetY);
                    m_rbRenderer.ScriptManager.SetupChangedData(node, Model.Nodes, View.SelectionList);	
                }
            }
            else
            {
                foreach(Node nd in  View.SelectionList)
                {
                    m_rbRenderer.ScriptManager.SetupChangedData(nd, Model.Nodes, View.SelectionList);
                }
                ItemsMove(e.Node, (int)e.OffsetX, (int)e.OffsetY);				
            }
			
            // With selection on, dropping an unselected node makes it the only selection. With
            // selection off but drag-and-drop on, the dropped node is recorded directly so its new
            // position reaches the client.
            if(EnableNodeSelection)
            {
                if (!View.SelectionList.Contains(e.Node))
                {
                    View.SelectionList.Clear();
                    View.SelectionList.Add(e.Node);
                }
            }
            else if (EnableDragDrop)
            {	
                m_rbRenderer.ScriptManager.SetupChangedData(e.Node, Model.Nodes, View.SelectionList);
            }        
			
            // The final selection is recorded again before NodeDrop fires, so the handler sees the
            // model already moved.
            foreach(Node node in View.SelectionList)
            {
                m_rbRenderer.ScriptManager.SetupChangedData(node, Model.Nodes, View.SelectionList);
            }
            m_rbRenderer.ScriptManager.SetupLeftTopScrollPosition(e.ScrollLeft, e.ScrollTop);
            if (NodeDrop != null)
            {
                NodeDrop(this, e);
            }
        }
		
        /// <summary>
		/// Triggered on Nodes Clicked
		/// </summary>
        /// <param name="e">an ItemClickEventArgs parameter holds the x,y,name attributes for the node</param>
        protected virtual void OnItemClick(NodeClickEventArgs e)
        {
            // The old selection is recorded first, so nodes that lose selection are redrawn. With
            // EnableNodeSelection off, the selection stays as it was and only the recording and
            // scroll update happen.
            foreach(Node nd in  View.SelectionList)
            {
                m_rbRenderer.ScriptManager.SetupChangedData(nd, Model.Nodes, View.SelectionList);
            }
            if(EnableNodeSelection)
            {
                // With two or more selected, Ctrl toggles the clicked node and a plain click
                // reduces the selection to it. With A and B selected, a Ctrl-click on A leaves
                // only B.
                if(View.SelectionList.Count >= 2)
                {       
                    if(View.SelectionList.Contains(e.Node))
                    {
                        if(e.CtrlKey == true)   // control is pressed
                            View.SelectionList.Remove(e.Node);
                        else
                        {
                            View.SelectionList.Clear();
                            View.SelectionList.Add(e.Node);
                        }						
                    }
                    else
                    {
                        if(e.CtrlKey == true)   // control is pressed
                            View.SelectionList.Add(e.Node);
                        else
                        {
                            View.SelectionList.Clear();
                            View.SelectionList.Add(e.Node);
                        }						
                    }					
                }
                else
                {
                    // With zero or one selected: an unselected node is added with Ctrl or replaces
                    // the selection without it, and clicking the single selected node clears the
                    // selection. With only A selected, clicking A gives an empty selection, and a
                    // Ctrl-click on B gives A and B.
                    if (!View.SelectionList.Contains(e.Node))
                    {
                        if (e.CtrlKey == true)   // control is pressed
                        {
                            View.SelectionList.Add(e.Node);
                        }
                        else
                        {
                            View.SelectionList.Clear();
                            View.SelectionList.Add(e.Node);
                        }
                    }
                    else
                    {
                        View.SelectionList.Clear();
                    }                    
                }
            }
            foreach(Node node in View.SelectionList)
            {
                m_rbRenderer.ScriptManager.SetupChangedData(node, Model.Nodes, View.SelectionList);
            }
            m_rbRenderer.ScriptManager.SetupLeftTopScrollPosition(e.ScrollLeft, e.ScrollTop);
            if (NodeClick != null)
            {
                NodeClick(this, e);
            }
        }

        /// <summary>
		/// Triggered on Nodes Double Clicked
		/// </summary>
		/// <param name="e"> an ItemClickEventArgs parameter holds the x,y,name attributes for the node</param>
		protected virtual void OnItemDoubleClick(NodeDoubleClickEventArgs e)
		{
            // Double click clears the whole selection before NodeDoubleClick runs. The clicked
            // node is recorded after the handler, so changes the handler makes to it are included
            // in the update.
            foreach(Node node in  View.SelectionList)
            {
                m_rbRenderer.ScriptManager.SetupChangedData(node, Model.Nodes, View.SelectionList);
            }
            View.SelectionList.Clear();
            m_rbRenderer.ScriptManager.SetupLeftTopScrollPosition(e.ScrollLeft, e.ScrollTop);
            if (NodeDoubleClick != null)
            {
                NodeDoubleClick(this, e);
            }
            m_rbRenderer.ScriptManager.SetupChangedData(e.Node, Model.Nodes, View.SelectionList);			
		}

        /// <summary>
		/// Triggered on Document Clicked
		/// </summary>
		/// <param name="e">an DocumentClickEventArgs parameter holds the scroll top and scroll left</param>
		protected virtual void OnCanvaClick(CanvaClickEventArgs e)
		{
            // Names are captured before clearing, so each previously selected node can still be
            // looked up in Model.Nodes and recorded with its new, unselected state.
            ArrayList oldSelection = new ArrayList(View.SelectionList.Count);
            foreach(Node node in View.SelectionList)
            {
                oldSelection.Add(node.Name);
            }
            View.SelectionList.Clear();
            foreach(object oNodeKeyName in oldSelection)
            {
                m_rbRenderer.ScriptManager.SetupChangedData(Model.Nodes[oNodeKeyName.ToString()], Model.Nodes, View.SelectionList);
            }
            m_rbRenderer.ScriptManager.SetupLeftTopScrollPosition(e.ScrollLeft, e.ScrollTop);
            if (CanvaClick != null)
            {
                CanvaClick(this, e);
            }
        }

        /// <summary>
		/// Triggered On DiagramZoom
		/// </summary>
        /// <param name="e">an eventargs contains (client width, client height and zoom size)</param>
        protected virtual void OnDiagramZoom(DiagramZoomEventArgs e)
        {
            // Applies the client's zoom to the View before DiagramZoom fires and sends the same
            // value back in the update script.
            View.Magnification = e.Zoom;
            m_rbRenderer.ScriptManager.SetupDiagramMagnification(e.Zoom);
            if (DiagramZoom != null)
            {
                DiagramZoom(this, e);
            }
        }
		
        /// <summary>
        /// Triggered On DiagramZoom to the Selection
        /// </summary>
        /// <param name="e">an eventargs contains (client width, client height and zoom size)</param>
        protected virtual void OnDiagramZoomToSelection(DiagramZoomEventArgs e)
        {
            // Does nothing with an empty selection. Otherwise it builds the union box of all
            // selected nodes at 100% from DiagramUtils positions and sizes, starting from the
            // first selected node's box.
            if (View.SelectionList.Count > 0)
			{
                Node locNode = View.SelectionList[0];
                float minX = (DiagramUtils.GetBitmapNodePosition(Model, locNode, 100f)).Width, minY = (DiagramUtils.GetBitmapNodePosition(Model, locNode, 100f)).Height, maxX = minX + DiagramUtils.GetBitmapNodeSize(locNode, 100).Width, maxY = minY + DiagramUtils.GetBitmapNodeSize(locNode, 100).Height;
                foreach (Node node in View.SelectionList)
				{
                    float nodeMinX = (DiagramUtils.GetBitmapNodePosition(Model, node, 100f)).Width, nodeMinY = (DiagramUtils.GetBitmapNodePosition(Model, node, 100f)).Height, nodeMaxX = nodeMinX + DiagramUtils.GetBitmapNodeSize(node, 100).Width, nodeMaxY = nodeMinY + DiagramUtils.GetBitmapNodeSize(node, 100).Height;
					if (nodeMinX < minX)
						minX = nodeMinX;
					if (nodeMinY < minY)
						minY = nodeMinY;
					if (nodeMaxX > maxX)
						maxX = nodeMaxX;
					if (nodeMaxY > maxY)
						maxY = nodeMaxY;
				}
				float selWidth = maxX - minX;
				float selHeight = maxY - minY;
                // Consider the control scrollbar width
                double dhMag = (Width.Value - c_nControlScrollBarHeight - (BorderWidth.Value * 2)) / selWidth;
                double dvMag = (Height.Value - c_nControlScrollBarHeight - (BorderWidth.Value * 2)) / selHeight;
                double dunMag = System.Math.Min(dhMag, dvMag);
                View.Magnification = (float)System.Math.Round((100 * dunMag));
                // Centres the zoomed box. With the figures above, (int)(600 - 582.5) = 17, and
                // integer division by 2 gives 8. A box with minX 40 then needs scrlLeft
                // (int)(93.2) - 8 = 85; negative results are raised to 0.
                int x = (int)(Width.Value - (BorderWidth.Value * 2) - (selWidth * View.Magnification / 100)) / 2;
                int y = (int)(Height.Value - (BorderWidth.Value * 2) - (selHeight * View.Magnification / 100)) / 2;
				int scrlLeft = (int)(minX * View.Magnification / 100) - x;
				int scrlTop = (int)(minY * View.Magnification / 100) - y;
				if (scrlLeft < 0)
					scrlLeft = 0;
				if (scrlTop < 0)
					scrlTop = 0;
                m_rbRenderer.ScriptManager.SetupLeftTopScrollPosition(scrlLeft, scrlTop);
                m_rbRenderer.ScriptManager.SetupDiagramMagnification(View.Magnification);
			}
        }
		
        /// <summary>
		/// Triggered on Nodes Rotated
		/// </summary>
		/// <param name="e">an ItemsRotateEventArgs parameter holds the Degrees</param>
		protected virtual void OnItemsRotate(ItemsRotateEventArgs e)
		{
            // Rotates every selected node inside a single history action, then records each one
            // for the client.
            ItemsRotate(e.Degrees);
            foreach(Node node in View.SelectionList)
            {
                m_rbRenderer.ScriptManager.SetupChangedData(node, Model.Nodes, View.SelectionList);
            }
            m_rbRenderer.ScriptManager.SetupLeftTopScrollPosition(e.ScrollLeft, e.ScrollTop);
        }

        /// <summary>
		/// Triggered on Nodes Flipped
		/// </summary>
		/// <param name="e">an ItemsFlipEventArgs parameter holds the FlipEnum</param>
		protected virtual void OnItemsFlip(ItemsFlipEventArgs e)
		{
            // Flips every selected node inside one history action, then records the selection with
            // the client scroll position.
            ItemsFlip(e.Flip);
            foreach(Node node in View.SelectionList)
            {
                m_rbRenderer.ScriptManager.SetupChangedData(node, Model.Nodes, View.SelectionList);
            }
            m_rbRenderer.ScriptManager.SetupLeftTopScrollPosition(e.ScrollLeft, e.ScrollTop);
		}

        /// <summary>
		/// Triggered on Nodes Grouped or Un grouped
		/// </summary>
		/// <param name="e">an GroupEventArgs parameter holds the group type enum</param>
		protected virtual void OnItemsGroup(ItemsGroupEventArgs e)
		{
            // No nodes are recorded here. The group event does not set IsShortCallback, so the
            // full construction script rebuilds the client's node list after grouping.
            ItemsGroup(e.GroupType);
            m_rbRenderer.ScriptManager.SetupLeftTopScrollPosition(e.ScrollLeft, e.ScrollTop);
        }

		/// <summary>
        /// Triggered On Changing Nodes Z-Psoition
		/// </summary>
		/// <param name="e">an ItemsChangeZPositionEventArgs parameter holds the ZPositionEnum</param>
		protected virtual void OnItemsChangeZPosition(ItemsChangeZPositionEventArgs e)
		{
            // A change of stacking order affects every node's position in the order, so all model
            // nodes are recorded, not only the selection.
            ItemsChangeZPosition(e.ZPositionType);
            // Re-register all node in diagram (new Z-Position)
            foreach (Node node in Model.Nodes)
            {
                m_rbRenderer.ScriptManager.SetupChangedData(node, Model.Nodes, View.SelectionList);
            }
            m_rbRenderer.ScriptManager.SetupLeftTopScrollPosition(e.ScrollLeft, e.ScrollTop);
        }

        /// <summary>
        /// Triggered On Nodes Align
        /// </summary>
        /// <param name="e">an ItemsAlignEventArgs parameter holds the AlignEnum</param>
        protected virtual void OnItemsAlign(ItemsAlignEventArgs e)
		{
            // Aligns the selected nodes in one history action and records each of them with the
            // client scroll position.
            ItemsAlign(e.AlginType);
            foreach(Node node in View.SelectionList)
            {
                m_rbRenderer.ScriptManager.SetupChangedData(node, Model.Nodes, View.SelectionList);
            }
            m_rbRenderer.ScriptManager.SetupLeftTopScrollPosition(e.ScrollLeft, e.ScrollTop);
        }

        /// <summary>
		/// Triggered on Nodes Spaced
		/// </summary>
		/// <param name="e">an ItemsSpaceEventArgs parameter holds the spaceenum</param>
		protected virtual void OnItemsSpace(ItemsSpaceEventArgs e)
		{
            // Spaces the selected nodes in one history action and records each of them with the
            // client scroll position.
            ItemsSpace(e.SpaceType);
            foreach(Node node in View.SelectionList)
            {
                m_rbRenderer.ScriptManager.SetupChangedData(node, Model.Nodes, View.SelectionList);
            }
            m_rbRenderer.ScriptManager.SetupLeftTopScrollPosition(e.ScrollLeft, e.ScrollTop);
        }

		/// <summary>
		/// Triggered On Nodes Size
		/// </summary>
		/// <param name="e">an ItemsSizeEventArgs parameter holds the SizeEnum</param>
		protected virtual void OnItemsSize(ItemsSizeEventArgs e)
		{
			ItemsSizeType sizeEnum = e.SizeType;
			// Size types not listed fall through without changing anything; the selection is still
			// recorded and the scroll position echoed.
			switch(sizeEnum)
			{
				case ItemsSizeType.SameWidth:
					SameWidth();
					break;
				case ItemsSizeType.SameHeight:
					SameHeight();
					break;
				case ItemsSizeType.SameSize:
					SameSize();
					break;
			}
            foreach(Node node in View.SelectionList)
            {
                m_rbRenderer.ScriptManager.SetupChangedData(node, Model.Nodes, View.SelectionList);
            }
            m_rbRenderer.ScriptManager.SetupLeftTopScrollPosition(e.ScrollLeft, e.ScrollTop);
        }

        /// <summary>
		/// Triggered On Nodes Selected
		/// </summary>
        /// <param name="e">an SelectEventArgs holds the SelectionEnum</param>
        protected virtual void OnItemsSelect(ItemsSelectEventArgs e)
		{
			// Values not listed change nothing. All nodes are recorded afterwards, because a
			// selection change can both add and drop nodes.
			switch(e.ItemsSelectType)
			{
				case ItemsSelectType.SelectAll:
					SelectAll();
					break;
				case ItemsSelectType.InvertSelection:
					InvertSelection();
					break;
				case ItemsSelectType.Deselect:
					Deselect();
					break;
				case ItemsSelectType.Rectangle:
					// Rectangle selection uses the client's coordinates as given, and with Ctrl
					// held the nodes it finds are added to the existing selection.
					RectangleF rectF = new RectangleF(e.SelectionLeft,e.SelectionTop,e.SelectionWidth,e.SelectionHeight);
					SelectFromRectangle(rectF,e.CtrlKey);
					break;
			}
            foreach (Node node in Model.Nodes)
            {
                m_rbRenderer.ScriptManager.SetupChangedData(node, Model.Nodes, View.SelectionList);
            }
            m_rbRenderer.ScriptManager.SetupLeftTopScrollPosition(e.ScrollLeft, e.ScrollTop);
        }

        /// <summary>
        /// Triggered On Nodes Deleted
        /// </summary>
        /// <param name="e">an DeleteItemsEventArgs param holds the selected Nodes </param>
        protected virtual void OnItemsDelete(ItemsDeleteEventArgs e)
		{
            // Removes every selected node from the model. The delete event does not set
            // IsShortCallback, so the full construction script is sent and the client rebuilds its
            // node list.
            Model.RemoveRange(View.SelectionList);
            m_rbRenderer.ScriptManager.SetupLeftTopScrollPosition(e.ScrollLeft, e.ScrollTop);
        }

        /// <summary>
		/// Triggered On Diagram Layout
		/// </summary>
        /// <param name="lType">layout type</param>
        protected virtual void OnLayout(LayoutType lType)
		{
			LayoutManager layout = null;

			// Built-in types get a new manager on each call. Custom uses the LayoutManager
			// property, which may be null; then no layout runs, but every node is still recorded.
			switch(lType)
			{
				case LayoutType.Table:
					layout = new TableLayoutManager();
					break;
				case LayoutType.DirectedTree:
					layout = new DirectedTreeLayoutManager();
					break;
				case LayoutType.Hierarchic:
					layout = new HierarchicLayoutManager();
					break;
				case LayoutType.RadialTree:
					layout = new RadialTreeLayoutManager();
					break;
				case LayoutType.Symmetric:
					layout = new SymmetricLayoutManager();
					break;
				case LayoutType.Custom:
					layout = LayoutManager;
					break;
			}

			if(layout != null)
			{
				// The model is assigned before UpdateLayout, so even a custom manager bound
				// earlier to a replaced model lays out the current one.
				layout.Model = Model;
				layout.UpdateLayout(null);
			}

            foreach (Node node in Model.Nodes)
            {
                m_rbRenderer.ScriptManager.SetupChangedData(node, Model.Nodes, View.SelectionList);
            }
        }

		/// <summary>
		/// Triggered on Link creation
		/// </summary>
        /// <param name="e">an CreateLinkEventArgs parameter holds the nodes and the link enum </param>
        protected virtual void OnCreateLink(CreateLinkEventArgs e)
		{
			// Needs exactly two selected nodes: the first becomes the tail end and the second the
			// head. Any other count changes nothing except the scroll position.
			if(View.SelectionList.Count == 2)
			{
				ConnectNodes(View.SelectionList[0], View.SelectionList[1], e.LinkType);
				View.SelectionList.Clear();
                foreach (Node node in Model.Nodes)
                {
                    m_rbRenderer.ScriptManager.SetupChangedData(node, Model.Nodes, View.SelectionList);
                }
            }
            m_rbRenderer.ScriptManager.SetupLeftTopScrollPosition(e.ScrollLeft, e.ScrollTop);
        }
		
		/// <summary>
		/// Triggered on Clipboard operation
		/// </summary>
		/// <param name="e">a clipboardeventargs parameter holds the clipboard operation enum</param>
		protected virtual void OnClipboardOperation(ClipboardEventArgs e)
		{
			// The clipboard receives the control itself; operations not listed do nothing.
			switch(e.ClipboardOperation)
			{
				case ClipboardOperations.Cut:
                    Clipboard.CutSelectedNodes(this);
					break;
				case ClipboardOperations.Copy:
                    Clipboard.CopySelectedNodes(this);
					break;
				case ClipboardOperations.Paste:
                    Clipboard.Paste(this);
					break;
			}
            m_rbRenderer.ScriptManager.SetupLeftTopScrollPosition(e.ScrollLeft, e.ScrollTop);
        }
		
		protected virtual void OnLayoutUpdated(object sender, EventArgs evtArgs)
		{
			// Re-raises with the original sender, which is the layout manager rather than this
			// control.
			if(LayoutUpdated != null)
				LayoutUpdated(sender, evtArgs);
        }

        protected virtual void OnKeyDown(KeyEventArgs args)
        {
            // Key events carry only the integer key data from the client and change nothing in the
            // diagram by themselves.
            if (KeyDown != null)
                KeyDown(this, args);
        }
        protected virtual void OnKeyUp(KeyEventArgs args)
        {
            if (KeyUp != null)
                KeyUp(this, args);
        }
        protected virtual void OnKeyPress(KeyEventArgs args)
        {
            if (KeyPress != null)
                KeyPress(this, args);
        }

        #endregion

        #region base overrides
        /// <summary>
        /// Gets a value that represents the HTML tag that corresponds to the DiagramWebControl.
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        /// <summary>
        /// Render the control
        /// </summary>
        /// <param name="writer"></param>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {            
            // The renderer's output is written before the base opening tag, so its markup comes
            // ahead of the control's own div. EndRendering then drops the renderer.
            EndRendering(writer);
            base.RenderBeginTag(writer);
        }

		/// <summary>
		/// This method is first to be called in lifecycle of the control.
		/// We use it to initialize the control.
		/// </summary>
		/// <param name="e">Event handler arguments</param>
		protected override void OnInit(System.EventArgs e)
		{
            base.OnInit (e);
            // Asking for a postback reference makes ASP.NET register the page's postback script,
            // so client code can post back to this control.
            Page.ClientScript.GetPostBackEventReference(this, null);
        }

        /// <summary>
        /// Overrides the OnLoad method of the base class CallbackWebControl.
        /// </summary>
        /// <param name="e">Event handler arguments.</param>
        protected override void OnLoad(EventArgs e)
		{            
			// Child controls exist before base.OnLoad runs, and this control's client element is
			// chosen as the element disabled while a callback is pending.
			this.EnsureChildControls();

            CallbackEnabler.DisableOnCallbackElementID = this.ClientID;

			base.OnLoad (e);

			this.Page.Session.Add("Dummy", "DummyData");
		}

        /// <summary>
        /// Overrides the CreateChildControls method of the base class CallbackWebControl.
        /// Prepares the control for rendering.
        /// </summary>
        protected override void CreateChildControls()
        {
            base.CreateChildControls();

            if (!Utilities.IsDesignTime())
            {
                // Applies only at run time and only when the waiting popup is turned on.
                if (ShowWaitingPopupOnCallback)
                {
                    CallbackEnabler.WaitingPopup.Transparency = 0;
                }
            }
        }

		/// <summary>
		/// This method is second to be called in lifecycle of the control.
		/// We use it to apply doc specific settings.
		/// </summary>
		/// <param name="e">Event handler arguments</param>
		protected override void OnPreRender(EventArgs e)
		{
            // Descriptors are applied first, so the client handler names they set are in place
            // before BeginRendering forces a new renderer and runs its pre-render step.
            AddPostbackDescriptors();
			BeginRendering(); 
			base.OnPreRender(e);
		}

        /// <summary>
        /// Called when [unload].
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);

            // The diagram state is saved only at run time and after base unload; the references
            // are then cleared, so this instance holds no model or view afterwards.
            if (!Utilities.IsDesignTime())
            {
                DiagramStateManager.SaveDiagramState(this);
            }
            m_dgmModel = null;
            m_dgmView = null;

        }

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>        
        public override void Dispose()
        {           
            // Disposal goes through DisposeMVC, which disposes the model and view that the control
            // currently returns.
            DisposeMVC();
        }

		/// <summary>
		/// Loads the view state.
		/// </summary>
		/// <param name="savedstate">An object that represents the control state to be restored.</param>
		protected override void LoadViewState(object savedstate)
		{
            if (!Utilities.IsDesignTime())
            {
                // The diagram state is restored before base view state, so model and view are in
                // place when view-state driven settings load.
                DiagramStateManager.LoadDiagramState(this);
            }
			base.LoadViewState(savedstate);
		}

		/// <summary>
		/// Saves the view state.
		/// </summary>
		///<returns>An object that represents the control state to be saved.</returns>
		protected override object SaveViewState()
		{
			this.ViewState["Something"] = "DummyData";
			return base.SaveViewState();
		}
		#endregion

        #region public functions

        public void LoadBinaryDocument(string filename)
        {
            try
            {
                // Opens the file read-only and hands it to LoadBinaryStream. Only when that
                // returns does the path become the new AbsoluteDiagramPath; any exception, such as
                // a missing file, writes its message into the response instead of propagating.
                FileStream strmIn = new FileStream(filename, FileMode.Open, FileAccess.Read);

                LoadBinaryStream(strmIn);

                strmIn.Close();

                this.AbsoluteDiagramPath = filename;
            }
            catch(Exception ex)
            {
                Page.Response.Write(ex.Message);
            }            
        }

        public void LoadBinaryDocument()
        {
            // Reloads the remembered path and does nothing when no path is set.
            if( AbsoluteDiagramPath != string.Empty )
            {
                LoadBinaryDocument( AbsoluteDiagramPath );
            }
        }

        public void SaveBinaryDocument(string filename)
        {
            // FileMode.Create replaces an existing file or makes a new one; unlike loading, errors
            // here propagate to the caller.
            FileStream strmout = new FileStream(filename, FileMode.Create);
			
            SaveBinaryStream(strmout);
			
            strmout.Close();
			
            this.AbsoluteDiagramPath = filename;
        }

        public void SaveBinaryDocument()
        {
            // Saves to the remembered path and does nothing when no path is set.
            if( AbsoluteDiagramPath != string.Empty )
            {
                SaveBinaryDocument(AbsoluteDiagramPath);
            }        
        }

		/// <summary>
		/// Loads the node from stream.
		/// </summary>
        /// <param name="strmIn">Stream that points the diagram to load</param>
        public virtual void LoadBinaryStream(Stream strmIn)
		{
			// The current model and view are disposed first; if deserialization then fails, the
			// next Model read creates an empty model, so the control continues with a blank
			// diagram.
			DisposeMVC();
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = AppStateSerializer.CustomBinder;
            // Simple assembly format writes and reads assembly names without version details.
            formatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
            formatter.TypeFormat = System.Runtime.Serialization.Formatters.FormatterTypeStyle.TypesAlways;
            try
            {
                DiagramDocument diagramDocument = (DiagramDocument)formatter.Deserialize((Stream)strmIn);

                if(diagramDocument.Model != null)
                {
                    // Replaces model and view together: the view gets the stored view info, an
                    // origin of (0, 0) and the model size truncated to whole units, so 812.6 by
                    // 600.9 becomes 812 by 600. When the document holds no model, the empty model
                    // from DisposeMVC remains.
                    Model = diagramDocument.Model;
                    m_dgmView = new View();
                    View.SetViewInfo(diagramDocument.ViewInfo);
                    View.Origin = new PointF(0, 0);
                    View.Size = new SizeF((int)Model.Size.Width, (int)Model.Size.Height).ToSize();
                    View.Model = Model;
                }
            }
            catch(SerializationException ex)
            {
                Page.Response.Write(ex.Message);
            }
        }

        /// <summary>
        /// Saves to stream.
        /// </summary>
        /// <param name="strmout">Stream that points the diagram to save</param>
        public virtual void SaveBinaryStream(Stream strmout)
		{
            // Clearing Tag also changes the live model, so Tag values are gone in memory after a
            // save, not only in the file.
            foreach (Node node in Model.Nodes)
            {
                // reset for reload
                if (node.Tag != null)
                {
                    node.Tag = null;
                }  
            }
           
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = AppStateSerializer.CustomBinder;
            formatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;            
            // Packs model and view into one document, the same shape that LoadBinaryStream reads
            // back through Model and ViewInfo.
            DiagramDocument diagramDocument = new DiagramDocument(Model, View);
            formatter.Serialize((Stream)strmout, diagramDocument);
        }

        public virtual System.Drawing.Image ExportDiagramAsImage(bool bClipModelBounds)
        {
            System.Drawing.Image img = null;

            // Returns null when either Model or View is null; otherwise the image comes from the
            // view.
            if( Model != null && View != null )
            {
                img = View.ExportDiagramAsImage(bClipModelBounds);
            }

            return img;
        }

        public virtual void ExportDiagramToGraphics(Graphics grfx)
        {
            if( Model != null && View != null )
            {
                View.ExportDiagramToGraphics(grfx);
            }
        }

        public Node GetNodeFromPalette(string sPaletePath, int nNodenumber )
		{
            Node n = null;
            // Returns null when the file gives no palette; an index that does not exist in the
            // palette is not caught here.
            SymbolPalette symPalette = PaletteUtils.GetPaletteFromFile(sPaletePath);

            if( symPalette !=null )
            {
                n = GetNodeFromPalette(symPalette, nNodenumber);
            }
			
            return n;
		}

        public Node GetNodeFromPalette(SymbolPalette symPalette, int nNodenumber)
        {
            // Returns a clone, so edits to the inserted node leave the palette's own node
            // untouched.
            return (Node)symPalette.Nodes[nNodenumber].Clone();
        }
		
        /// <summary>
        /// Moves  Nodes 
        /// </summary>
        /// <param name="node">the node to move</param>
        /// <param name="dX">the distance in x direction</param>
        /// <param name="dY">the distance in y direction</param>
        public void ItemsMove(Node node, int dX, int dY)
        {
            // The new pin point is the old one plus the whole-pixel offsets, e.g. (100, 40) moved
            // by (15, -5) becomes (115, 35).
            PointF pt = node.PinPoint;
            PointF pinpoint = new PointF(pt.X + dX, node.PinPoint.Y + dY);
            // For a connector, both ends are disconnected from their ports before moving, but only
            // when no other selected node is a non-connector; moving a connector together with a
            // shape keeps its ends attached.
            if (node is IEndPointContainer)
            {
                bool bUnglue = false;
                foreach(Node lnode in View.SelectionList)
                {
                    if (lnode != node)
                    {
                        if (!(lnode is IEndPointContainer))
                        {
                            bUnglue = true;
                        }
                    }
                }

                if(!bUnglue)
                {
                    EndPoint point = ((IEndPointContainer)node).TailEndPoint;
                    if(point.Port != null)
                    {
                        point.Port.Disconnect(point);
                    }
                    
                    point = ((IEndPointContainer)node).HeadEndPoint;
                    if(point.Port != null)
                    {
                        point.Port.Disconnect(point);
                    }
                }
            }

            node.PinPoint = pinpoint;
        }

        /// <summary>
        /// Rotates the selected node.
        /// </summary>
        /// <param name="fDegrees">Amount in degree specifying the rotation</param>
        public void ItemsRotate(float fDegrees)
        {
            if (Model != null)
            {
                // Grouping all rotations into one history action lets a single undo reverse the
                // whole command.
                Model.HistoryManager.StartAtomicAction("Rotate");
            }
            foreach (Node node in View.SelectionList)
            {
                node.Rotate(fDegrees);
            }
            if (Model != null)
            {
                Model.HistoryManager.EndAtomicAction();
            }
        }

        /// <summary>
		/// flip-horiz
		/// </summary>
		public void ItemsFlip(ItemsFlipDirection nFlip)
		{
            if (Model != null)
            {
                Model.HistoryManager.StartAtomicAction("Flip");
            }
			foreach(Node node in View.SelectionList)
			{
				// Each direction toggles the current flag, so flipping twice restores a node;
				// FlipBoth toggles both flags.
				switch(nFlip)
				{
					case ItemsFlipDirection.FlipHoriontal:
						node.FlipX = !node.FlipX;
						break;
					case ItemsFlipDirection.FlipVerical:
						node.FlipY = !node.FlipY;
						break;
					case ItemsFlipDirection.FlipBoth:
						node.FlipX = !node.FlipX;
						node.FlipY = !node.FlipY;
						break;
				}
			}
            if (Model != null)
            {
                Model.HistoryManager.EndAtomicAction();
            }
        }

        /// <summary>
        /// Groups or ungroups the selected nodes.
        /// </summary>
        /// <param name="nGroupType"></param>
        public void ItemsGroup(ItemsGroupType nGroupType)
        {
            // Node names are recorded before grouping, so any composite node whose name was not
            // present before is taken as the new group and becomes the only selection. Ungrouping
            // leaves the selection to the controller.
            ArrayList oldModelNodes = new ArrayList(Model.Nodes.Count);
            foreach(Node node in Model.Nodes)
            {            
                oldModelNodes.Add(node.Name);
            }

            switch(nGroupType)
            {
                case ItemsGroupType.Group:                    
                    CallFunctionFromController("Group");     
                    View.SelectionList.Clear();
                    foreach(Node node in Model.Nodes)
                    {
                        if( !oldModelNodes.Contains(node.Name) && node is ICompositeNode )
                        {
                            View.SelectionList.Add(node);
                        }
                    }
                    break;
                case ItemsGroupType.UnGroup:                    
                    CallFunctionFromController("UnGroup");                    
                    break;
            }
        }

        /// <summary>
        /// Changes the Z-order of the selected nodes.
        /// </summary>
        /// <param name="nZPositionType"></param>
        public void ItemsChangeZPosition( ItemsZPositionType nZPositionType)
        {
            // Commands are invoked by name on the controller; values not listed, or a method the
            // controller lacks, do nothing.
            switch(nZPositionType)
            {
                case ItemsZPositionType.ToFront:                    
                    CallFunctionFromController("BringToFront");
                    break;
                case ItemsZPositionType.ToBack:                    
                    CallFunctionFromController("SendToBack");
                    break;
                case ItemsZPositionType.Forward:                    
                    CallFunctionFromController("BringForward");
                    break;
                case ItemsZPositionType.Bakward:                    
                    CallFunctionFromController("SendBackward");
                    break;
            }

        }

        /// <summary>
        /// Aligns the selected nodes.
        /// </summary>
        /// <param name="nAlginType"></param>
        public void ItemsAlign(ItemsAlginType nAlginType)
        {
            NodeCollection collection = View.SelectionList;
            SizeF distance = new SizeF();
            // With no selection nothing happens. Alignment is measured against the first selected
            // node's bounding box, which the side and centre cases leave in place.
            if(collection !=null && collection.Count >=1)
            {
                MeasureUnits units = MeasureUnits.Pixel;
                Node first = collection.First;
                RectangleF base_ = first.GetBoundingRectangle(units,false);
                RectangleF modelBounds = Model.GetBoundingRect();
                Model.HistoryManager.StartAtomicAction("Set Align");
                foreach(Node node in collection)
                {
                    RectangleF rect = node.GetBoundingRectangle(units,false);
                    if(nAlginType == ItemsAlginType.AlignDocumentCenter)
                    {
                        // Document centring moves every node, the first included, so its centre
                        // matches the centre of the model bounds. Taking the absolute value and
                        // flipping the sign gives base minus node, so a node centre at x 130 with
                        // a base of 100 moves by -30.
                        PointF basePoint = Geometry.CenterPoint(modelBounds);
                        PointF from = Geometry.CenterPoint(rect);
                        float dx = Math.Abs(basePoint.X-from.X);
                        float dy = Math.Abs(basePoint.Y-from.Y);
                        if(from.X>basePoint.X)
                        {
                            dx *= -1;
                        }
                        if(from.Y>basePoint.Y)
                        {
                            dy *= -1;
                        }
                        distance = new SizeF(dx,dy);
                    }
                    else
                    {
                        if(node != first)
                        {
                            switch(nAlginType)
                            {
                                case ItemsAlginType.AlignLeft:
                                    // Left alignment moves a node by the base's left minus its
                                    // own, so lefts of 10 and 40 give a shift of -30 for the
                                    // second node.
                                    distance = new SizeF(base_.Left-rect.Left,0f);
                                    break;
                                case ItemsAlginType.AlignCenter:
                                    PointF pt1 = Geometry.CenterPoint(base_);
                                    PointF pt2 = Geometry.CenterPoint(rect);
                                    distance = new SizeF(pt1.X - pt2.X,0f);
                                    break;
                                case ItemsAlginType.AlignRight:
                                    distance = new SizeF(base_.Right-rect.Right,0f);
                                    break;
                                case ItemsAlginType.AlignTop:
                                    distance = new SizeF(0f, base_.Top-rect.Top);
                                    break;
                                case ItemsAlginType.AlignMiddle:
                                    PointF pt3 = Geometry.CenterPoint(base_);
                                    PointF pt4 = Geometry.CenterPoint(rect);
                                    distance = new SizeF(0f, pt3.Y - pt4.Y); 
                                    break;
                                case ItemsAlginType.AlignBottom:                                
                                    distance = new SizeF(0f, base_.Bottom-rect.Bottom);
                                    break;
                            }
                        }
                    }
                
                    node.Translate(distance.Width,distance.Height);
                }
                Model.HistoryManager.EndAtomicAction();
            }
        }

        /// <summary>
        /// Spaces the selected nodes evenly.
        /// </summary>
        /// <param name="nSpaceType"></param>
        public void ItemsSpace(ItemsSpaceType nSpaceType)
        {
            NodeCollection collection = View.SelectionList;
            int nCount = collection.Count;
            // Needs at least three nodes. The first and last stay in place, and the inner ones are
            // spread evenly between the centres in selection order, not sorted by position.
            if( nCount > 2 )
            {
                MeasureUnits units = MeasureUnits.Pixel;
                Node first = collection.First;
                Node last = collection.Last;
                SizeF distance = new SizeF();
                RectangleF firstRect = first.GetBoundingRectangle(units,false);
                RectangleF lastRect = last.GetBoundingRectangle(units,false);
                if(first !=null && last!=null)
                {
                    Model.HistoryManager.StartAtomicAction("Set Spacing");
                    PointF lastFCenter = Geometry.CenterPoint(firstRect);
                    PointF lastLCenter = Geometry.CenterPoint(lastRect);
                    float gap = 0;

                    switch(nSpaceType)
                    {
                        case ItemsSpaceType.SpaceHorizontal:
                            // The step between centres is the first-to-last distance divided by
                            // the count minus one; centres at 0 and 90 with four nodes give a step
                            // of 30.
                            gap = (lastLCenter.X - lastFCenter.X)/(nCount-1);
                            break;
                        case ItemsSpaceType.SpaceVertical:
                            gap = (lastLCenter.Y - lastFCenter.Y)/(nCount-1);
                            break;
                    }
                    for(int nIndex=1,nSize=nCount-1;nIndex<nSize;nIndex++)
                    {
                        Node node = collection[nIndex];
                        RectangleF rect = node.GetBoundingRectangle(units,false);
                        PointF point = Geometry.CenterPoint(rect);
                        switch(nSpaceType)
                        {
                            case ItemsSpaceType.SpaceHorizontal:
                                // The shift accumulates, and lastFCenter is the previous node's
                                // centre before it moved. For centres 0, 10, 50 and 90, node 1
                                // moves by 20 to 30 and node 2 by 20 - 10 = 10 to 60, giving 0,
                                // 30, 60 and 90.
                                distance.Width += lastFCenter.X + gap - point.X ;
                                break;
                            case ItemsSpaceType.SpaceVertical:
                                distance.Height += lastFCenter.Y + gap - point.Y;
                                break;
                        }
                        lastFCenter = point;
                        node.Translate(distance.Width,distance.Height);
                    }
                    Model.HistoryManager.EndAtomicAction();
                }
            }
        }

        /// <summary>
        /// The first selction same width for all the selection.
        /// </summary>
        public bool SameWidth()
        {
            // Copies the first selected node's width to every other selected node in one history
            // action; returns true when at least two nodes are selected, and false otherwise with
            // nothing changed.
            bool bOperation = false;
            if( View.SelectionList != null && View.SelectionList.Count > 1)
            {
                SizeF size;
                Node first = View.SelectionList.First;
                MeasureUnits units = MeasureUnits.Pixel;
                if(first != null)
                {
                    SizeF firstSize = first.GetSize(units);
                    Model.HistoryManager.StartAtomicAction("Set Same Width");
                    foreach(Node node in View.SelectionList)
                    {
                        if(node != first)
                        {
                            size = node.GetSize(units);
                            size.Width = firstSize.Width;
                            node.SetSize(size,units);
                            bOperation = true;
                        }
                    }
                    Model.HistoryManager.EndAtomicAction();
                }
            }
            return bOperation;
        }

        /// <summary>
        /// The first selction same height for all the selection.
        /// </summary>
        public bool SameHeight()
        {
            // Same pattern as SameWidth, copying only the height; the result is true whenever two
            // or more nodes are selected.
            bool bOperation = false;
            if( View.SelectionList != null && View.SelectionList.Count > 1)
            {
                SizeF size;
                Node first = View.SelectionList.First;
                MeasureUnits units = MeasureUnits.Pixel;
                if(first != null)
                {
                    SizeF firstSize = first.GetSize(units);
                    Model.HistoryManager.StartAtomicAction("Set Same Heigth");
                    foreach(Node node in View.SelectionList)
                    {
                        if( !node.Equals( first ) )
                        {
                            size = node.GetSize(units);
                            size.Height = firstSize.Height;
                            node.SetSize(size,units);
                            bOperation = true;
                        }                        
                    }
                    Model.HistoryManager.EndAtomicAction();
                }
            }
            return bOperation;
        }

        /// <summary>
        /// The first selction same size for all the selection.
        /// </summary>
        public bool SameSize()
        {
            // Copies the first node's full size to the others in one history action; returns false
            // when fewer than two nodes are selected.
            bool bOperation = false;
            if( View.SelectionList != null && View.SelectionList.Count > 1)
            {
                Node first = View.SelectionList.First;
                MeasureUnits units = MeasureUnits.Pixel;
                if(first != null)
                {
                    SizeF firstSize = first.GetSize(units);
                    Model.HistoryManager.StartAtomicAction("Set Same Size");
                    foreach(Node node in View.SelectionList)
                    {
                        if(node != first)
                        {
                            node.SetSize(firstSize,units);
                            bOperation = true;
                        }
                    }
                    Model.HistoryManager.EndAtomicAction();			
                }
            }
            return bOperation;
        }

        public void SelectAll()
        {
            // Rebuilds the selection from all model nodes, leaving out any node whose Visible is
            // false.
            View.SelectionList.Clear();
            foreach(Node node in Model.Nodes)
            {
                if(node.Visible) // don't include hidden nodes
                {
                    View.SelectionList.Add(node);
                }
            }
        }

        public void InvertSelection()
        {
            // An empty selection becomes all visible nodes, and a selection the size of the whole
            // model becomes empty. Otherwise the result is the visible nodes that were not
            // selected; with three visible nodes selected and one hidden, that complement is
            // empty.
            if(View.SelectionList.Count == 0)
            {
                SelectAll();
            }
            else if(View.SelectionList.Count == Model.Nodes.Count)
            {
                Deselect();
            }
            else
            {
                NodeCollection collection = new NodeCollection();
                foreach(Node node in Model.Nodes)
                {
                    if(!View.SelectionList.Contains(node) && node.Visible)
                    {
                        collection.Add(node);
                    }
                }
                View.SelectionList.Clear();
                View.SelectionList.AddRange(collection);
            }
        }

        public void Deselect()
        {
            View.SelectionList.Clear();
        }

        public void SelectFromRectangle(RectangleF rectSelection, bool AppendToSelection)
        {
            NodeCollection collection = Model.Nodes;
            NodeCollection selected;
            // Intersecting mode selects nodes that touch the rectangle; every other mode,
            // including the default Containing, selects only nodes wholly inside it.
            if(SelectMode == ItemsSelectMode.Intersecting)
            {
                selected = HandlesHitTesting.GetNodesIntersecting(collection, rectSelection);
            }
            else
            {
                selected = HandlesHitTesting.GetNodesContainedBy(collection, rectSelection);
            }

            NodeCollection hiddenNodes = new NodeCollection();

            // don't select item if not visible
            foreach(Node node in selected)
            {
                if(!node.Visible)
                {
                    hiddenNodes.Add(node);
                }
            }

            // Hidden nodes are collected first and removed after the loop, so the collection is
            // not changed while it is being enumerated.
            selected.Remove(hiddenNodes);

            if(!AppendToSelection)
            {
                // Without append the rectangle's nodes replace the selection; with append they are
                // added to it.
                View.SelectionList.Clear();
            }

            View.SelectionList.AddRange(selected);
        }

        public Node ConnectNodes( Node Node1, Node Node2, LinkType LinkT )
		{
            // Both nodes get central ports so the connector can attach to them. The connector is
            // created with ends at (1, 1) and (2, 2) and appended to the model, after which the
            // tail is offered to Node1's port and the head to Node2's.
            Node1.EnableCentralPort = true;
            Node2.EnableCentralPort = true;

            ConnectorBase lineConnec;

			switch( LinkT )
			{
				case LinkType.Simple:					
                    lineConnec = new LineConnector(new PointF(1,1),new PointF(2,2));
                    break;
			    case LinkType.Orthogonal:
                    lineConnec = new OrthogonalConnector(new PointF(1,1),new PointF(2,2));
					break;
				case LinkType.Directed:				
                    lineConnec = new LineConnector(new PointF(1,1),new PointF(2,2));
                    ((LineBase)lineConnec).HeadDecorator.DecoratorShape = DecoratorShape.SolidTriangle;
					break;
				default:
                    lineConnec = new LineConnector(new PointF(1,1),new PointF(2,2));
					break;
			}

            Model.AppendChild(lineConnec);
            EndPoint tailPoint = lineConnec.TailEndPoint;
            Node1.CentralPort.TryConnect(tailPoint);
            EndPoint headPoint = lineConnec.HeadEndPoint;
            Node2.CentralPort.TryConnect(headPoint);
            return lineConnec;
        }

        #endregion
		
        #region implementation
		
        #region protected
        protected virtual void DisposeMVC()
        {            
            // Each part is disposed and then cleared; clearing Model goes through its setter,
            // which unhooks the event handlers.
            if (Model != null)
            {
                Model.Dispose();
                Model = null;
            }
            if (View != null)
            {
                View.Dispose();
                m_dgmView = null;
            }
        }

        protected void SetViewStateValue(string sKey, object oValue, object oDefaultValue)
        {
            const object oNullValue = null;

            // View state keeps only non-default values: null, or a value equal to the default,
            // clears the slot. Setting DbClickTimeOutDelay back to 500 therefore removes its
            // entry, and a read returns 500 again.
            if (oValue != null && ! oValue.Equals(oDefaultValue))
            {
                ViewState[sKey] = oValue;
            }
            else
            {
                ViewState[sKey] = oNullValue;
            }
        }

        protected void SetViewStateValue(EViewStateKeys eKey, object oValue)
        {
            // The key string comes from the enum name, and the default from c_aoDefautValues at
            // the enum's integer position.
            SetViewStateValue(eKey.ToString(), oValue, c_aoDefautValues[(int)eKey]);
        }

        protected object GetViewStateValue(string sKey, object oDefaultValue)
        {
            object value = ViewState[sKey];

            // An empty slot, including one cleared because its value equalled the default, reads
            // back as the default.
            if (value == null)
            {
                value = oDefaultValue;
            }

            return value;
        }

        protected object GetViewStateValue(EViewStateKeys eKey)
        {
            return GetViewStateValue(eKey.ToString(), c_aoDefautValues[(int)eKey]);
        }

        protected override string GetClientInstanceTypeName()
        {
            return string.Empty;
        }

        protected override string GetClientObjectPropertySettingScript()
        {
            return string.Empty;
        }

        protected override void RegisterResourceFiles()
        {
            // Reuses the current renderer or creates one, then registers its resources from the
            // pre-rendering context before the base registers its own.
            EnsureAssociatedRenderer(false);
            m_rbRenderer.RegisterResources(m_rbRenderer.PreRenderingContext);

            base.RegisterResourceFiles();
        }

		protected override string GetCallbackResultScript()
        {
            EnsureAssociatedRenderer(false);

            // The model's modified flag is written into the script first, so both the short and
            // the full result carry it.
            m_rbRenderer.ScriptManager.UpdateDocumentModifiedValue(Model.Modified);

            string sCallbackResultScript;
            if (IsShortCallback)
            {
                // Short result: only the update data built by the handlers' changed-node records.
                sCallbackResultScript = m_rbRenderer.ScriptManager.ControlUpdateDataScript. ToString();
            }
            else
            {
                // Full result: the rendering data, every node's registration with the current
                // selection and the construction code, so the client can rebuild the whole
                // diagram.
                m_rbRenderer.ScriptManager.SetupRenderingData(this);
                if(Model != null)
                {
                    m_rbRenderer.ScriptManager.SetupNodesRegistration(Model.Nodes, View.SelectionList);
                }                
                sCallbackResultScript = m_rbRenderer.ScriptManager.ControlConstructionCode.ToString();
            }

            sCallbackResultScript += base.GetCallbackResultScript();

            // The renderer is dropped after the result is built, so the next stage starts with a
            // fresh one and fresh change records.
            m_rbRenderer = null;

            return sCallbackResultScript;
        }

        protected override string GetCallbackResultText()
        {
            string sCallbackResultText;
            if (IsShortCallback)
            {
                // The marker text "sc" is returned for short callbacks in place of the base result
                // text.
                sCallbackResultText = "sc";
            }
            else
            {
                sCallbackResultText = base.GetCallbackResultText();
            }

            return sCallbackResultText;
        }

        protected override void RaiseCallbackEvent(string sEventArg)
        {

            // Refresh requests set the initiator flag and raise CallbackRefresh with the prefix
            // removed; every other argument is handled as a postback event.
            if (IsCallbackRefreshEvent(sEventArg))
            {
                m_bIsCallbackInitiator = true;
                string sArg = sEventArg.Substring(c_sCallbackRefreshEventArgPrefix.Length);
                
                // Get data passed through the client object Refresh method
                CallbackEventArgs cea = new CallbackEventArgs(sArg);
				
                // Process the client callback data
				OnCallbackRefresh(cea);
            }
            else
            {
                RaisePostBackEvent(sEventArg);
            }
        }

        protected bool IsCallbackRefreshEvent(string sEventArg)
        {
            bool bIsCallbackRefreshEvent = false;

            // True only when the prefix starts at index 0, so "xrefresh_a" is not treated as a
            // refresh; an empty argument gives false.
            if (!Utilities.IsStringEmpty(sEventArg))
            {
                bIsCallbackRefreshEvent = sEventArg.IndexOf( c_sCallbackRefreshEventArgPrefix ) == 0;
            }

            return bIsCallbackRefreshEvent;
        }

        #endregion

        #region IPostbackEventHandler Members

        public void RaisePostBackEvent(string eventArgument)
        {
            // Forces a new renderer, so the change records of this event start empty whatever an
            // earlier stage left behind.
            EnsureAssociatedRenderer(true);

            // The combined bounds of nodes and model are taken before and after the event; any
            // difference tells the client to refresh its scroll bars.
            RectangleF oldNodesRect = RenderingHelper.GetBoundingRectangle(Model.Nodes, MeasureUnits.Pixel, false);
            RectangleF modelRect = Model.GetBoundingRect();
            RectangleF oldSummRect = RectangleF.Union(oldNodesRect, modelRect);

            string sArgument = eventArgument;

            // Fields are read by position, so an argument with too few fields throws
            // IndexOutOfRangeException, and a bad number throws from the Parse call. An unknown
            // event name matches no case and only the bounds comparison runs.
            string[] args = sArgument.Split(c_cEventArgumentSeparator);

            switch (args[0]) 
            {
                case "NewDocumentEvent":
                    // The new document's size is rounded to whole units, it is drawn with
                    // high-quality smoothing, a fresh view is attached, the remembered path is
                    // cleared and the view's magnification is sent to the client.
                    Model.Dispose();
                    View.Dispose();
                    Model = new Model();
                    int i = DiagramUtils.NRound(Model.Size.Width), j = DiagramUtils.NRound(Model.Size.Height);
                    Model.Size = new SizeF(i, j);
                    Model.RenderingStyle.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    m_dgmView = new View();
                    m_dgmView.Model = Model;
                    AbsoluteDiagramPath = string.Empty;
                    m_rbRenderer.ScriptManager.SetupDiagramMagnification(m_dgmView.Magnification);
                    break;
                case "LoadDocumentEvent":                    
                    // Field 3 is URL-decoded, and only its file name part is kept and placed in
                    // the current diagram's folder or the page folder, so "..%2Fx%2Fy.edd" becomes
                    // y.edd in that folder.
                    string docName = ResolveClientDocumentPath(HttpUtility.UrlDecode(args[3]));
                    DocumentEventArgs lDArg = new DocumentEventArgs(this, 0, 0, docName);                    
                    OnDocumentLoad(lDArg);
                    break;
                case "SaveDocumentEvent":                    
                    string sDocName = ResolveClientDocumentPath(HttpUtility.UrlDecode(args[3]));
                    DocumentEventArgs sDArg = new DocumentEventArgs(this, 0, 0, sDocName);  
                    OnDocumentSave(sDArg);
                    break;
                case "LoadFromPaletteEvent":
                    IsShortCallback = true;
                    int leftFromPalette = int.Parse(args[1]);
                    int topFromPalette = int.Parse(args[2]);
                    // The client's palette path is kept inside the application's folder, where
                    // the palettes the page offers live.
                    string palettePath = Path.GetFullPath(Path.Combine(Page.Request.PhysicalApplicationPath, args[3]));
                    // GetFullPath resolves ".." segments before the prefix test, so
                    // "palettes\basic.edp" under C:\app\ passes, while "..\other\p.edp" becomes
                    // C:\other\p.edp and ends the case with no node loaded. A rooted field
                    // replaces the base in Path.Combine and must pass the same test.
                    if (!palettePath.StartsWith(Page.Request.PhysicalApplicationPath, StringComparison.OrdinalIgnoreCase))
                    {
                        break;
                    }
                    int nodeNumber = int.Parse(args[4]);
                    int posXFromPalette = int.Parse(args[5]);
                    int posYFromPalette = int.Parse(args[6]);                    
                    PaletteEventArgs lPArg = new PaletteEventArgs(this, leftFromPalette, topFromPalette, palettePath, nodeNumber, posXFromPalette, posYFromPalette);
                    OnLoadFromPalette(lPArg);
                    break;
                case "LoadNodeFromGroupBarEvent":
                    IsShortCallback = true; 
                    int leftFromGrpBar = int.Parse(args[1]);
                    int topFromGrpBar = int.Parse(args[2]);
                    string sGroupBarID = args[3];
                    int nPaletteID = int.Parse(args[4]);
                    int nNodeID = int.Parse(args[5]);
                    int posXFromGrpBar = int.Parse(args[6]);
                    int posYFromGrpBar = int.Parse(args[7]);
                    LoadFromGroupBarEventArgs grpArgs = 
                        new LoadFromGroupBarEventArgs(this, leftFromGrpBar, topFromGrpBar, sGroupBarID, nPaletteID, nNodeID, posXFromGrpBar, posYFromGrpBar);
                    OnLoadFromPalette(grpArgs);
                    break;
                case "NodeDropEvent":
                    // A short callback is used only when no server NodeDrop handler is attached;
                    // with a handler attached, the full construction script is returned.
                    if (NodeDrop == null)
                    {
                        IsShortCallback = true;
                    }
                    int leftOnDrop = int.Parse(args[1]);
                    int topOnDrop = int.Parse(args[2]);
                    bool ctrlKeyOnDrop = bool.Parse(args[3]);
                    bool shiftKeyOnDrop = bool.Parse(args[4]);
                    bool altKeyOnDrop = bool.Parse(args[5]);
                    string nodeNameOnDrop = args[6];
                    int posXOnDrop = int.Parse(args[7]);
                    int posYOnDrop =	int.Parse(args[8]);                    
                    NodeDropEventArgs dArg = new NodeDropEventArgs(this, leftOnDrop, topOnDrop, ctrlKeyOnDrop, shiftKeyOnDrop, altKeyOnDrop, nodeNameOnDrop, posXOnDrop, posYOnDrop);
                    OnItemsMove(dArg);
                    break;
                case "NodeClickEvent":
                    // As with drops, a short callback is used only when no server NodeClick
                    // handler is attached.
                    if (NodeClick == null)
                    {
                        IsShortCallback = true;
                    }

                    int leftOnClick = int.Parse(args[1]);
                    int topOnClick = int.Parse(args[2]);
                    bool bCtrlOnClick = bool.Parse(args[3]);
                    bool bShiftOnClick = bool.Parse(args[4]);
                    bool bAltOnClick = bool.Parse(args[5]);                    
                    string sNameOnClick = args[6]; // nodename                    
                    NodeClickEventArgs cArg = new NodeClickEventArgs(this, leftOnClick, topOnClick, bCtrlOnClick, bShiftOnClick, bAltOnClick, sNameOnClick);
                    OnItemClick(cArg);
                    break;
                case "NodeDoubleClickEvent":
                    // A short callback is used only when no server NodeDoubleClick handler is
                    // attached.
                    if (NodeDoubleClick == null)
                    {
                        IsShortCallback = true;
                    }
                    int leftOnDblClick = int.Parse(args[1]);
                    int topOnDblClick = int.Parse(args[2]);
                    bool bCtrlOnDblClick = bool.Parse(args[3]);
                    bool bShiftOnDblClick = bool.Parse(args[4]);
                    bool bAltOnDblClick = bool.Parse(args[5]);                    
                    string sNodeName = args[6];                    
                    
                    NodeDoubleClickEventArgs dblArg = new NodeDoubleClickEventArgs(this, leftOnDblClick, topOnDblClick, bCtrlOnDblClick, bShiftOnDblClick, bAltOnDblClick, sNodeName);
                    OnItemDoubleClick(dblArg);
                    break;
                case "CanvaClickEvent":
                    // A short callback is used only when no server CanvaClick handler is attached;
                    // fields 6 and 7 carry the scroll position.
                    if (CanvaClick == null)
                    {
                        IsShortCallback = true;
                    }
                    int leftScrollLeft = int.Parse(args[1]);
                    int leftScrollTop = int.Parse(args[2]);
                    bool ctrlKeyOnCanvaClick = bool.Parse(args[3]);
                    bool shiftKeyOnCanvaClick = bool.Parse(args[4]);
                    bool altKeyOnCanvaClick = bool.Parse(args[5]);                    
                    int scrollLeft = int.Parse(args[6]);
                    int scrollTop = int.Parse(args[7]);                    
                    CanvaClickEventArgs caArg = new CanvaClickEventArgs(this, leftScrollLeft, leftScrollTop, ctrlKeyOnCanvaClick, shiftKeyOnCanvaClick, altKeyOnCanvaClick, scrollLeft, scrollTop);
                    OnCanvaClick(caArg);
                    break;
                case "DiagramZoomEvent":
                    int leftOnZoom = int.Parse(args[1]);
                    int topOnZoom = int.Parse(args[2]);
                    // The zoom value is read from field 6, and fields 3 to 5 are not read for this
                    // event.
                    float zoomValue = float.Parse(args[6]);                    
                    DiagramZoomEventArgs zArg = new DiagramZoomEventArgs(this, leftOnZoom, topOnZoom, zoomValue);
                    OnDiagramZoom(zArg);
                    break;
                case "DiagramZoomToSelectionEvent":
                    int leftOZSNode = int.Parse(args[1]);
                    int topOZSNode = int.Parse(args[2]);
                    // Shares the zoom argument layout, but OnDiagramZoomToSelection computes its
                    // own magnification and does not use this value.
                    float zoomSize = float.Parse(args[6]);
                    DiagramZoomEventArgs zArgZto = new DiagramZoomEventArgs(this, leftOZSNode, topOZSNode, zoomSize);
                    OnDiagramZoomToSelection(zArgZto);
                    break;
                case "ItemsRotateEvent":
                    IsShortCallback = true;
                    int leftRotate = int.Parse(args[1]);
                    int topRotate = int.Parse(args[2]);
                    float angle = float.Parse(args[3]);
                    ItemsRotateEventArgs rArg = new ItemsRotateEventArgs(this, leftRotate, topRotate, angle);
                    OnItemsRotate(rArg);
                    break;
                case "ItemsFlipEvent":
                    IsShortCallback = true;
                    int leftFlip = int.Parse(args[1]);
                    int topFlip = int.Parse(args[2]);
                    // Integers are cast to the enum without a range check; a value with no
                    // matching case passes through the handlers' switches without effect.
                    ItemsFlipDirection itemFlip = (ItemsFlipDirection)int.Parse(args[3]);					
                    ItemsFlipEventArgs flipArgs = new ItemsFlipEventArgs(this, leftFlip, topFlip, itemFlip);					
                    OnItemsFlip(flipArgs);
                    break;
                case "ItemsGroupEvent":                    
                    // Grouping leaves IsShortCallback unset, so the full construction script is
                    // returned and the client sees the new group.
                    int leftGroup = int.Parse(args[1]);
                    int topGroup = int.Parse(args[2]);					
                    ItemsGroupType itemGroup = (ItemsGroupType)int.Parse(args[3]);						
                    ItemsGroupEventArgs grpArgs1 = new ItemsGroupEventArgs(this, leftGroup, topGroup, itemGroup);					
                    OnItemsGroup(grpArgs1);
                    break;
                case "ItemsChangeZPositionEvent":
                    IsShortCallback = true;
                    int leftItemZPos = int.Parse(args[1]);
                    int topItemZPos = int.Parse(args[2]);					
                    ItemsZPositionType itemZPos = (ItemsZPositionType)int.Parse(args[3]);					
                    ItemsChangeZPositionEventArgs itemZPosArgs = new ItemsChangeZPositionEventArgs(this, leftItemZPos, topItemZPos, itemZPos);
                    OnItemsChangeZPosition(itemZPosArgs);
                    break;
                case "ItemsAlignEvent":
                    IsShortCallback = true;
                    int leftItemAlign = int.Parse(args[1]);
                    int topItemAlign = int.Parse(args[2]);					
                    ItemsAlginType itemAlign = (ItemsAlginType)int.Parse(args[3]);
                    ItemsAlignEventArgs itemAlignArgs = new ItemsAlignEventArgs(this, leftItemAlign, topItemAlign, itemAlign);
                    OnItemsAlign(itemAlignArgs);
                    break;
                case "ItemsSpaceEvent":
                    IsShortCallback = true;
                    int leftSreen = int.Parse(args[1]);
                    int topSreen = int.Parse(args[2]);                    
                    ItemsSpaceType item = (ItemsSpaceType)int.Parse(args[3]);                    
                    ItemsSpaceEventArgs spcArgs = new ItemsSpaceEventArgs(this, leftSreen, topSreen, item);
                    OnItemsSpace(spcArgs);
                    break;
                case "ItemsSizeEvent":
                    IsShortCallback = true;
                    int leftItemSize = int.Parse(args[1]);
                    int topItemSize = int.Parse(args[2]);                    
                    ItemsSizeType itemSize = (ItemsSizeType)int.Parse(args[3]);				
                    ItemsSizeEventArgs szArgs = new ItemsSizeEventArgs(this, leftItemSize, topItemSize, itemSize);					
                    OnItemsSize(szArgs);
                    break;
                case "ItemsSelectEvent":
                    IsShortCallback = true;
                    int leftItemSelect = int.Parse(args[1]);
                    int topItemSelect = int.Parse(args[2]);
                    bool bCtrl = bool.Parse(args[3]);
                    bool bShift = bool.Parse(args[4]);
                    bool bAlt = bool.Parse(args[5]);
                    ItemsSelectEventArgs selArgs = null;
                    // Rectangle selection needs fields 7 to 10 for left, top, width and height;
                    // the other selection types pass zeros.
                    ItemsSelectType itemSelect = (ItemsSelectType)int.Parse(args[6]);
                    if(itemSelect == ItemsSelectType.Rectangle)
                    {
                        int left = int.Parse(args[7]);
                        int top = int.Parse(args[8]);
                        int width = int.Parse(args[9]);
                        int height = int.Parse(args[10]);
                        selArgs = new ItemsSelectEventArgs(this,leftItemSelect,topItemSelect,itemSelect,bCtrl,bShift,bAlt,left,top,width,height);
                    }
                    else
                    {						
                        selArgs = new ItemsSelectEventArgs(this,leftItemSelect,topItemSelect,itemSelect,bCtrl,bShift,bAlt,0,0,0,0);
                    }                    
                    OnItemsSelect(selArgs);
                    break;
                case "ItemsDeleteEvent":
                    // Delete leaves IsShortCallback unset, so the removed nodes disappear from the
                    // client's full rebuild.
                    int leftOnDelete = int.Parse(args[1]);
                    int topOnDelete = int.Parse(args[2]);                    
                    ItemsDeleteEventArgs args1 = new ItemsDeleteEventArgs(this, leftOnDelete, topOnDelete);                    
                    OnItemsDelete(args1);
                    break;
                case "DiagramLayoutEvent":
                    IsShortCallback = true;
                    // Enum.Parse accepts either the member name or its number; an unknown name
                    // throws ArgumentException.
                    LayoutType ltype = (LayoutType)Enum.Parse(typeof(LayoutType), args[3]);
                    OnLayout(ltype);
                    break;
                case "CreateLinkEvent":
                    IsShortCallback = true;
                    int leftOnCreate = int.Parse(args[1]);
                    int topOnCreate = int.Parse(args[2]);
                    LinkType ltype2 = (LinkType)int.Parse(args[3]);
                    CreateLinkEventArgs args2 = new CreateLinkEventArgs(this, leftOnCreate, topOnCreate, ltype2);
                    OnCreateLink(args2);
                    break;
                case "ClipboardEvent":
                    // Clipboard operations leave IsShortCallback unset, so pasted or cut nodes
                    // reach the client through the full construction script.
                    int leftOnClipboard = int.Parse(args[1]);
                    int topOnClipboard = int.Parse(args[2]);
                    ClipboardOperations ltype3 = (ClipboardOperations)int.Parse(args[3]);
                    ClipboardEventArgs args3 = new ClipboardEventArgs(this, leftOnClipboard, topOnClipboard, ltype3);
                    OnClipboardOperation(args3);
                    break;
				case "KeyDownEvent":
                    // Key events carry the key data in field 1 and pass it through unchanged.
                    int nKeyData = int.Parse(args[1]);
					KeyEventArgs keyArgsDown = new KeyEventArgs(nKeyData);
                    OnKeyDown(keyArgsDown);
					break;
				case "KeyUpEvent":
                    int nKeyDataUp = int.Parse(args[1]);
					KeyEventArgs keyArgsUp = new KeyEventArgs(nKeyDataUp);
                    OnKeyUp(keyArgsUp);
					break;
				case "KeyPressEvent":
                    int nKeyDataPress = int.Parse(args[1]);
					KeyEventArgs keyArgsPress = new KeyEventArgs(nKeyDataPress);
                    OnKeyPress(keyArgsPress);
					break;
            }

            RectangleF newNodesRect = RenderingHelper.GetBoundingRectangle(Model.Nodes, MeasureUnits.Pixel, false);
            RectangleF newModelRect = Model.GetBoundingRect();
            RectangleF newSummRect = RectangleF.Union(newNodesRect, newModelRect);

            // A node moved past the model's right edge, for example, widens the combined box and
            // sets the flag; an unchanged box clears it.
            if( newSummRect != oldSummRect )
            {
                m_rbRenderer.ScriptManager.UpdateNeedScrollBarRefreshValue( true );
            }
            else
            {
                m_rbRenderer.ScriptManager.UpdateNeedScrollBarRefreshValue( false );
            }
        }

        #endregion

		/// <summary>
		/// Overridable factories, called by the View and Model getters when their fields are empty.
		/// </summary>
		protected virtual View CreateView()
		{
			return new View();
		}
		protected virtual Model CreateModel()
		{
            // Subscribes the handlers itself, because the Model getter stores the result in the
            // field directly and never runs the setter.
            Model model = new Model();
            
            ((EventSink)model.EventSink).PropertyChanged+=new PropertyChangedEventHandler(EventSink_PropertyChanged);
            model.HistoryManager.RecordComplete+=new EventHandler(HistoryManager_RecordComplete);
            model.HistoryManager.RedoCommandCompleted+=new EventHandler(HistoryManager_RedoCommandCompleted);
            
            return model;
		}
		
		
        private void EnsureAssociatedRenderer(bool bForce)
        {
            // Passing true replaces any existing renderer; false creates one only when none
            // exists.
            if (bForce || m_rbRenderer == null)
            {
                m_rbRenderer = GetAssociatedRenderer();
            }
        }

        private DiagramRenderer GetAssociatedRenderer()
        {
            return new DiagramRenderer(this);
        }

        private string ResolveClientDocumentPath(string sFileName)
        {
            // Null or empty names are returned as they are; otherwise only the file name part is
            // kept and joined to the folder of AbsoluteDiagramPath, or to the page folder when no
            // path is set.
            if (string.IsNullOrEmpty(sFileName))
            {
                return sFileName;
            }
            string sDir = AbsoluteDiagramPath != string.Empty ? Path.GetDirectoryName(AbsoluteDiagramPath) : Page.Server.MapPath(string.Empty);
            return Path.Combine(sDir, Path.GetFileName(sFileName));
        }

        private void BeginRendering()
        {
            // Pre-render always starts with a new renderer and runs its pre-render step on that
            // renderer's own context.
            EnsureAssociatedRenderer(true);
            PreRenderingContext preRenderingContext = m_rbRenderer.PreRenderingContext;
            m_rbRenderer.PreRender(preRenderingContext);
        }

        private void EndRendering(HtmlTextWriter htwOutput)
        {
            // Reuses the renderer prepared in pre-render when it still exists, writes to the given
            // writer, and then drops the renderer.
            EnsureAssociatedRenderer(false);
            RenderingContext renderingContext = m_rbRenderer.RenderingContext;
            renderingContext.Output = htwOutput;
            m_rbRenderer.Render(renderingContext);
            m_rbRenderer = null;
        }

        private void CallFunctionFromController(string sFunctionName)
        {
            // Looks the command up as a public instance method and invokes it without arguments; a
            // name the controller lacks does nothing.
            MethodInfo mi = DiagramController.GetType().GetMethod(sFunctionName, BindingFlags.Public | BindingFlags.Instance);
            if (mi != null)
            {
                mi.Invoke(DiagramController, null);
            }
        }

        private string CutHandlerName(string EventHandler)
        {
            string EventHandlerWithoutBraketsAndParams = EventHandler;
            
            // Cuts at the first "(", so "f(a, b)" becomes "f"; a name without "(" is returned
            // unchanged.
            int nBraketPoss = EventHandler.IndexOf("(");
            if (nBraketPoss >= 0)
            {
                EventHandlerWithoutBraketsAndParams = EventHandler.Remove(nBraketPoss);
            }

            return EventHandlerWithoutBraketsAndParams;
        }

        private void SetClientEventsFromPostbackDescriptors()
        {
            IPostbackEventDescriptor ipedCurrenntPostbackEventDescriptor;
            string sEventFullHandlerName;
            string sEventName;

            // Usefull for support ClientEvents on PostBack. Internal use only!
            if (PostbackEventDescriptors.Count > 0)
            {                
                // AREA element descriptors set node client events and DIV descriptors set canvas
                // events, matched by attribute names such as "onclick" or "ondbclick". Other
                // attributes are ignored, and because the setters write view state, the names
                // persist across later requests.
                foreach (string sKey in PostbackEventDescriptors.Keys)
                {                    
                    ipedCurrenntPostbackEventDescriptor = (IPostbackEventDescriptor)PostbackEventDescriptors[sKey];
                    if (ipedCurrenntPostbackEventDescriptor.EventType == PostbackEventType.AREAElementEvent)
                    {
                        sEventName = ipedCurrenntPostbackEventDescriptor.EventAttribute;                        
                        sEventFullHandlerName = ipedCurrenntPostbackEventDescriptor.EventHandler;

                        switch (sEventName)
                        {
                            case "onclick":
                                OnClientNodeClick = CutHandlerName(sEventFullHandlerName) + c_sPostbackDescriptorPrefix;
                                break;

                            case "ondbclick":
                                OnClientNodeDoubleClick = CutHandlerName(sEventFullHandlerName) + c_sPostbackDescriptorPrefix;
                                break;

                            case "onmousedown":
                                OnClientNodeMouseDown = CutHandlerName(sEventFullHandlerName) + c_sPostbackDescriptorPrefix;
                                break;

                            case "onmouseup":
                                OnClientNodeMouseUp = CutHandlerName(sEventFullHandlerName) + c_sPostbackDescriptorPrefix;
                                break;

                            case "onmouseover":
                                OnClientNodeMouseOver = CutHandlerName(sEventFullHandlerName) + c_sPostbackDescriptorPrefix;
                                break;
                                
                            case "onmouseout":
                                OnClientNodeMouseOut = CutHandlerName(sEventFullHandlerName) + c_sPostbackDescriptorPrefix;
                                break;

                            case "onmousemove":
                                OnClientNodeMouseMove = CutHandlerName(sEventFullHandlerName) + c_sPostbackDescriptorPrefix;
                                break;
                        }
                    }
                    if (ipedCurrenntPostbackEventDescriptor.EventType == PostbackEventType.DIVElementEvent
                        || ipedCurrenntPostbackEventDescriptor.EventType == PostbackEventType.Div)
                    {
                        sEventName = ipedCurrenntPostbackEventDescriptor.EventAttribute;
                        sEventFullHandlerName = ipedCurrenntPostbackEventDescriptor.EventHandler;

                        switch (sEventName)
                        {
                            case "onclick":
                                OnClientCanvaClick = CutHandlerName(sEventFullHandlerName) + c_sPostbackDescriptorPrefix;
                                break;

                            case "onmousedown":
                                OnClientCanvaMouseDown = CutHandlerName(sEventFullHandlerName) + c_sPostbackDescriptorPrefix;
                                break;

                            case "onmouseup":
                                OnClientCanvaMouseUp = CutHandlerName(sEventFullHandlerName) + c_sPostbackDescriptorPrefix;
                                break;

                            case "onmouseover":
                                OnClientCanvaMouseOver = CutHandlerName(sEventFullHandlerName) + c_sPostbackDescriptorPrefix;
                                break;

                            case "onmouseout":
                                OnClientCanvaMouseOut = CutHandlerName(sEventFullHandlerName) + c_sPostbackDescriptorPrefix;
                                break;

                            case "onmousemove":
                                OnClientCanvaMouseMove = CutHandlerName(sEventFullHandlerName) + c_sPostbackDescriptorPrefix;
                                break;
                        }
                    }
                }

            }
        }

        protected virtual void AddPostbackDescriptors()
        {
            // The PostbackDescriptors event runs first, so handlers can add or remove descriptors
            // before they are turned into client event names.
            OnPostbackDescriptors();

            SetClientEventsFromPostbackDescriptors();
        }

        /// <summary>
        /// Raises the <see cref="PostbackDescriptors"/> event.
        /// </summary>
        virtual protected void OnPostbackDescriptors()
        {  
            RaisePostbackDescriptorsEvent();            
        }
       
        private void RaisePostbackDescriptorsEvent()
        {
            // Raised with empty EventArgs; only the descriptor table on the control carries data
            // to the handler.
            if (PostbackDescriptors != null)
            {
                PostbackDescriptors(this, new EventArgs());             
            }
        }

        [EventHandlerPriorityAttribute(true)]
        private void HistoryManager_RedoCommandCompleted(object sender, EventArgs e)
        {
            // Undo-history completion and redo both re-run the content sizing, so moved or deleted
            // nodes reshape the model.
            UpdateSizeToContent();
        }
        [EventHandlerPriorityAttribute(true)]
        private void HistoryManager_RecordComplete(object sender, EventArgs e)
        {
            UpdateSizeToContent();	
        }
        [EventHandlerPriorityAttribute(true)]
        private void EventSink_PropertyChanged(PropertyChangedEventArgs evtArgs)
        {
            // Only changes to the model itself matter here, and only to its DPN.SizeToContent or
            // DPN.MinimumSize property names.
            if(evtArgs.NodeAffected is Model)
            {
                if(evtArgs.PropertyName == DPN.SizeToContent || evtArgs.PropertyName == DPN.MinimumSize)
                {
                    UpdateSizeToContent();
                }
            }
        }

		void UpdateSizeToContent()
		{
            Model model = Model;
            // Returns at once during its own pass, without a model, or when the model's
            // SizeToContent is off.
            if(m_bSizeToContentUpdating || model == null || !model.SizeToContent)
			{
				return;
			}

			NodeCollection modelNodes = model.Nodes;

			// The union starts as an empty rectangle at the running offset, so that point is
			// always inside the result. With a zero offset and nodes spanning (-20, 10) to (300,
			// 200), the content box is X -20, Y 0, 320 by 200.
			RectangleF sizeToContent = new RectangleF(m_szOriginOffset.ToPointF(), SizeF.Empty);
			RectangleF oldModelRegion = new RectangleF(View.Origin, model.Size);

			foreach(Node node in modelNodes)
			{
				RectangleF box = node.GetBoundingRectangle(model.MeasurementUnits, false);
				sizeToContent = RectangleF.Union(sizeToContent, box);
			}

			// Runs when the box does not start at (0, 0) or its size differs from the model's.
			// History is paused, so these shifts and resizes are not undo steps.
			if(sizeToContent.Location.IsEmpty == false || sizeToContent.Size != oldModelRegion.Size)
			{
				m_bSizeToContentUpdating = true;
				model.HistoryManager.Pause();

				// In the example, every node moves by (20, 0). The model becomes at least its
				// MinimumSize, the view origin shifts by the same 20, and the running offset grows
				// to (20, 0).
				TranslateNodes(modelNodes, -sizeToContent.X, -sizeToContent.Y);
				SizeF newModelSize = model.MinimumSize;
				newModelSize.Width = Math.Max(sizeToContent.Width, newModelSize.Width);
				newModelSize.Height = Math.Max(sizeToContent.Height, newModelSize.Height);
				PointF newView = new PointF(oldModelRegion.X - sizeToContent.X,
					oldModelRegion.Y - sizeToContent.Y);

				m_szOriginOffset.Width -= sizeToContent.X;
				m_szOriginOffset.Height -= sizeToContent.Y;
                
				model.Size = newModelSize;
				View.Origin = newView;

				model.HistoryManager.Resume();
				m_bSizeToContentUpdating = false;
			}
        }

        private void TranslateNodes(NodeCollection nodesToMove, float fX, float fY)
        {
            foreach(Node node in nodesToMove)
            {
                // Each node in the given collection is moved by the same amounts.
                node.Translate(fX, fY);
            }
        }

        #endregion
    }
}
