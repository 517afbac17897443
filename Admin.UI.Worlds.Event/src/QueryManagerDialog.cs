/*
 * Shows the saved queries of one data source type in a grid and lets the user pick a query to
 * create, edit, rename, delete, run or export. Query names, ids and details come from the event
 * reader, and each grid row keeps its query id in the Tag of its Query cell. Most actions fetch
 * the full query again by that id and raise one of the dialog's events, so the host does the
 * actual work. Renaming is the exception: it is done in place in the grid and saved here through
 * the reader. The type combo box is filled at load from the data source config and license
 * features, and changing it reloads the grid. Button and menu states are recomputed from the
 * selection whenever it changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using Qios.DevSuite.Components;
using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.Queries;
using Caltavex.Common.Reporting;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Gridable;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Collections;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Editors;
using Xceed.Grid;
using Xceed.UI;
using Xceed.Grid.Viewers;

namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
    #region Class QueryManagerDialog

    /// <summary>
    /// Modal-style form whose Run button is the accept button (DialogResult OK) and whose Close
    /// button is the cancel button. After handling an event, the host can call RefreshQueryList to
    /// rebuild the grid from the reader.
    /// </summary>
    public class QueryManagerDialog : Form
    {
        #region Members

        private IContainer components;
        /// <summary>
        /// Source of all query data: GetAllQueries fills the grid, GetQuery fetches one query by
        /// row id before any event is raised, and SaveQuery performs renames.
        /// </summary>
        private IEventReader                reader_;
        private GridControl                 gridQueries;
        private ColumnManagerRow            columnManagerRow;
        /// <summary>
        /// Data source type whose queries are listed. It is set by the constructor, replaced when
        /// the combo selection changes, and passed to the OnNew event.
        /// </summary>
        private DataSource.Types            dialogType_;
        private BorderLayout                borderLayout;
        private Panel                       pnlBottom;
        private GridBagLayout               gridBagLayoutBottom;
        private LayoutXPButton              btnNew;
        private LayoutXPButton              btnEdit;
        private LayoutXPButton              btnDelete;
        private Panel                       pnlTop;
        private GridBagLayout               gridBagLayoutTop;
        private LayoutLabel                 lblShow;
        private Panel                       pnlTopPlaceholder;
        private LayoutXPButton              btnExport;
        private HelpButton                  btnHelp;
        private LayoutXPButton              btnRun;
        private LayoutXPButton              btnClose;
        private Panel                       pnlBottomPlaceholder1;
        private Panel pnlBottomPlaceholder2;
        private ComboBox cmbQueryType;
        private ResourceManager             resourceManager_;
        private QContextMenuWrapper         gridContextMenu;
        private QMenuItem                   menuItemRun;
        /// <summary>
        /// Clone of the caller's tracer, named after this class; RenameQuery and ShowErrorMessage
        /// log errors through it.
        /// </summary>
        private Tracer                      tracer_;
        private EventLocalizer              eventLocalizer_;
        private QMenuItem                   menuItemSeparator1;
        private QMenuItem                   menuItemEdit;
        private QMenuItem                   menuItemRename;
        private QMenuItem                   menuItemDelete;
        private QMenuItem                   menuItemSeparator2;
        private QMenuItem                   menuItemExport;
        /// <summary>
        /// Localized labels written into the Type column. IsBuiltin_ compares cell text against
        /// builtinQueryTypeName_, so the two resource strings must differ, or custom queries would
        /// be treated as builtin.
        /// </summary>
        private string                      builtinQueryTypeName_;
        private string                      customQueryTypeName_;

        #region Strings

        /// <summary>
        /// Resource keys resolved through LocalizationUtils.GetString against resourceManager_; a
        /// key is not the text shown.
        /// </summary>
        private abstract class Strings
        {
            public const string QueryManagerDialog_Title = "QueryManagerDialog_Title";
            public const string QueryManagerDialog_Queries = "QueryManagerDialog_Queries";

            public const string QueryManagerDialog_lblShow = "QueryManagerDialog_lblShow";
            public const string QueryManagerDialog_btnNew = "QueryManagerDialog_btnNew";
            public const string QueryManagerDialog_btnEdit = "QueryManagerDialog_btnEdit";
            public const string QueryManagerDialog_btnDelete = "QueryManagerDialog_btnDelete";
            public const string QueryManagerDialog_btnExport = "QueryManagerDialog_btnExport";
            public const string QueryManagerDialog_btnRun = "QueryManagerDialog_btnRun";
            public const string QueryManagerDialog_btnClose = "QueryManagerDialog_btnClose";

            public const string QueryManagerDialog_ClientLogsQueries = "QueryManagerDialog_ClientLogsQueries";
            public const string QueryManagerDialog_ServerLogsQueries = "QueryManagerDialog_ServerLogsQueries";
            public const string QueryManagerDialog_FileLogsQueries = "QueryManagerDialog_FileLogsQueries";

            public const string QueryManagerDialog_gridQueries_QueryName = "QueryManagerDialog_gridQueries_QueryName";
            public const string QueryManagerDialog_gridQueries_QueryType = "QueryManagerDialog_gridQueries_QueryType";
            public const string QueryManagerDialog_gridQueries_QueryAssociation = "QueryManagerDialog_gridQueries_QueryAssociation";
            public const string QueryManagerDialog_gridQueries_CreatedBy = "QueryManagerDialog_gridQueries_CreatedBy";
            public const string QueryManagerDialog_gridQueries_DateModified = "QueryManagerDialog_gridQueries_DateModified";
            public const string QueryManagerDialog_gridQueries_Description = "QueryManagerDialog_gridQueries_Description";

            public const string QueryManagerDialog_gridContextMenu_Run      = "QueryManagerDialog_gridContextMenu_Run";
            public const string QueryManagerDialog_gridContextMenu_Edit     = "QueryManagerDialog_gridContextMenu_Edit";
            public const string QueryManagerDialog_gridContextMenu_Rename   = "QueryManagerDialog_gridContextMenu_Rename";
            public const string QueryManagerDialog_gridContextMenu_Delete   = "QueryManagerDialog_gridContextMenu_Delete";
            public const string QueryManagerDialog_gridContextMenu_Export   = "QueryManagerDialog_gridContextMenu_Export";

            public const string QueryManagerDialog_QueryAlreadyExists = "QueryManagerDialog_QueryAlreadyExists";
            public const string QueryManagerDialog_FailedSavingQuery = "QueryManagerDialog_FailedSavingQuery";

            public const string QueryManagerDialog_QueryAlreadyExists_Caption = "QueryManagerDialog_QueryAlreadyExists_Caption";
            public const string QueryManagerDialog_FailedSavingQuery_Caption = "QueryManagerDialog_FailedSavingQuery_Caption";
            public const string QueryManagerDialog_InternalError_Caption = "QueryManagerDialog_InternalError_Caption";
            public const string QueryManagerDialog_InternalError = "QueryManagerDialog_InternalError";
            public const string QueryManagerDialog_QueryTypeComboWidth = "QueryManagerDialog_QueryTypeComboWidth";

            public const string QueryManagerDialog_BuiltinQuery = "QueryManagerDialog_BuiltinQuery";
            public const string QueryManagerDialog_CustomQuery = "QueryManagerDialog_CustomQuery";
        }
        #endregion

        #region Function related enums

        #region CustomComboboxItem

        /// <summary>
        /// Combo box entry holding Values[0] as the display name and Values[1] as the
        /// DataSource.Types it stands for; QueryManagerDialog_Load builds each entry that way and
        /// cmbQueryType_SelectedIndexChanged reads index 1 back.
        /// </summary>
        private class CustomComboboxItem
        {
            private Xceed.Editors.ComboBoxItem comboboxItem_;
            public CustomComboboxItem( object[] values )
            {
                comboboxItem_ = new Xceed.Editors.ComboBoxItem( values );
            }

            public object[] Values
            {
                get { return comboboxItem_.Values; }
            }

            /// <summary>
            /// The standard ComboBox shows an item by calling ToString, so the first value becomes
            /// the visible text; an entry with no values shows as an empty string.
            /// </summary>
            public override string ToString()
            {
                if ( comboboxItem_.Values.Length <= 0 )
                    return string.Empty;
                return comboboxItem_.Values[0].ToString();
            }
        }
        #endregion

        #region GridColumns

        /// <summary>
        /// Column names, used both to create the grid columns and as keys into Cells[]. Some
        /// lookups use the literal "Query", which must stay equal to GridColumns.Query.
        /// </summary>
        private abstract class GridColumns
        {
            public const string Query = "Query";
            public const string Type = "Type";
            public const string CreatedBy = "CreatedBy";
            public const string Associations = "Associations";
            public const string LastModificationDate = "LastModificationDate";
            public const string Description = "Description";
        }
        #endregion

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Raised by the Fire methods below only when handlers are attached; with no handler the
        /// matching action does nothing beyond fetching the query.
        /// </summary>
        public event QueryManagerDialogNewEventHandler OnNew;
        public event QueryManagerDialogEditEventHandler OnEdit;
        public event QueryManagerDialogDeleteEventHandler OnDelete;
        public event QueryManagerDialogRunEventHandler OnRun;
        public event QueryManagerDialogExportEventHandler OnExport;
        public event QueryManagerDialogRenameEventHandler OnRename;

        #endregion
        #region Ctor

        /// <summary>
        /// The reader, resource manager and tracer are required and checked for null before
        /// anything else is stored. The type is kept as given and only checked against the combo
        /// entries at load.
        /// </summary>
        public QueryManagerDialog( DataSource.Types type, IEventReader reader, ResourceManager resourceManager, Tracer tracer )
        {
            if ( resourceManager == null )         throw new ArgumentNullException( "resourceManager" );
            if ( reader == null )         throw new ArgumentNullException( "reader" );
            if ( tracer == null )         throw new ArgumentNullException( "tracer" );

            resourceManager_ = resourceManager;
            reader_ = reader;
            dialogType_ = type;
            // The clone gets this class's name so its log entries can be told apart from the
            // caller's.
            tracer_ = tracer.Clone( typeof( QueryManagerDialog ).Name );
            eventLocalizer_ = new EventLocalizer(LocalizationUtils.CultureInfo);
            InitializeComponent();
            // Double-buffered user painting is switched on after InitializeComponent, once the
            // child controls exist, and UpdateStyles applies it right away.
            SetStyle( ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true );
            UpdateStyles();
            Icon = ControlUtils.CompanyIcon;

            this.btnHelp.HelpTopic = HelpTopics.EventsWorld.QueryManager;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Rebuilds the grid for the type currently selected, clearing all rows first.
        /// </summary>
        public void RefreshQueryList()
        {
            LoadQueryList( dialogType_ );
        }

        #endregion

        #region Event Handlers related methods

        /// <summary>
        /// Passes the type instead of a query, because a new query has no id yet.
        /// </summary>
        private void FireOnNew( DataSource.Types type )
        {
            if ( OnNew != null )
            {
                OnNew( this, new QueryManagerDialogEventArgs(type) );
            }
        }

        private void FireOnEdit( Query query )
        {
            if ( OnEdit != null )
            {
                OnEdit( this, new QueryManagerDialogEventArgs( query ) );
            }
        }

        private void FireOnRename( Query query )
        {
            if ( OnRename != null )
            {
                OnRename( this, new QueryManagerDialogEventArgs( query ) );
            }
        }

        /// <summary>
        /// Receives every selected query, which may be more than one, unlike Edit, Rename and Run.
        /// </summary>
        private void FireOnDelete( Query[] queries )
        {
            if ( OnDelete != null )
            {
                OnDelete( this, new QueryManagerDialogEventArgs(queries) );
            }
        }

        private void FireOnRun( Query query )
        {
            if ( OnRun != null )
            {
                OnRun( this, new QueryManagerDialogEventArgs( query ) );
            }
        }

        private void FireOnExport( Query[] queries )
        {
            if ( OnExport != null )
            {
                OnExport( this, new QueryManagerDialogEventArgs( queries ) );

            }
        }

        #endregion

        #region QueryManagerDialogDeleteEventHandler

        public delegate void QueryManagerDialogDeleteEventHandler( object sender, QueryManagerDialogEventArgs e );
        #endregion

        #region QueryManagerDialogEditEventHandler

        public delegate void QueryManagerDialogEditEventHandler( object sender, QueryManagerDialogEventArgs e );
        #endregion

        #region QueryManagerDialogExportEventHandler

        public delegate void QueryManagerDialogExportEventHandler( object sender, QueryManagerDialogEventArgs e );
        #endregion

        #region QueryManagerDialogNewEventHandler

        public delegate void QueryManagerDialogNewEventHandler( object sender, QueryManagerDialogEventArgs e );
        #endregion

        #region QueryManagerDialogRenameEventHandler

        public delegate void QueryManagerDialogRenameEventHandler( object sender, QueryManagerDialogEventArgs e );
        #endregion

        #region QueryManagerDialogRunEventHandler

        public delegate void QueryManagerDialogRunEventHandler( object sender, QueryManagerDialogEventArgs e );
        #endregion

        #region DIsposer

        /// <summary>
        /// The designer container owns the layouts, context menu and menu items, so disposing it
        /// releases them together.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gridQueries = new Xceed.Grid.GridControl();
            this.columnManagerRow = new Xceed.Grid.ColumnManagerRow();
            this.borderLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout( this.components );
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.pnlBottomPlaceholder1 = new System.Windows.Forms.Panel();
            this.btnNew = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnEdit = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnDelete = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnExport = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnHelp = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.btnRun = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnClose = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.pnlBottomPlaceholder2 = new System.Windows.Forms.Panel();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.cmbQueryType = new System.Windows.Forms.ComboBox();
            this.pnlTopPlaceholder = new System.Windows.Forms.Panel();
            this.lblShow = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.gridBagLayoutBottom = new Syncfusion.Windows.Forms.Tools.GridBagLayout( this.components );
            this.gridBagLayoutTop = new Syncfusion.Windows.Forms.Tools.GridBagLayout( this.components );
            this.gridContextMenu = new Caltavex.UI.Common.Utils.QContextMenuWrapper( this.components );
            this.menuItemRun = new Qios.DevSuite.Components.QMenuItem((System.ComponentModel.IContainer)this.components);
            this.menuItemSeparator1 = new Qios.DevSuite.Components.QMenuItem((System.ComponentModel.IContainer)this.components);
            this.menuItemEdit = new Qios.DevSuite.Components.QMenuItem((System.ComponentModel.IContainer)this.components);
            this.menuItemRename = new Qios.DevSuite.Components.QMenuItem((System.ComponentModel.IContainer)this.components);
            this.menuItemDelete = new Qios.DevSuite.Components.QMenuItem((System.ComponentModel.IContainer)this.components);
            this.menuItemSeparator2 = new Qios.DevSuite.Components.QMenuItem((System.ComponentModel.IContainer)this.components);
            this.menuItemExport = new Qios.DevSuite.Components.QMenuItem((System.ComponentModel.IContainer)this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridQueries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderLayout)).BeginInit();
            this.pnlBottom.SuspendLayout();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutTop)).BeginInit();
            this.SuspendLayout();
            // 
            // gridQueries
            // 
            this.gridQueries.AllowCellNavigation = false;
            this.gridQueries.FixedHeaderRows.Add(this.columnManagerRow);
            this.gridQueries.Location = new System.Drawing.Point(10, 40);
            this.gridQueries.Name = "gridQueries";
            this.borderLayout.SetPosition(this.gridQueries, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            this.borderLayout.SetPreferredSize(this.gridQueries, new System.Drawing.Size(720, 312));
            this.gridQueries.RowSelectorPane.Visible = false;
            this.gridQueries.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.gridQueries.ShowFocusRectangle = false;
            this.gridQueries.SingleClickEdit = false;
            this.gridQueries.Size = new System.Drawing.Size(654, 253);
            this.gridQueries.TabIndex = 1;
            this.gridQueries.SelectedRowsChanged += new System.EventHandler(this.gridQueries_SelectedRowsChanged);
            // 
            // borderLayout
            // 
            this.borderLayout.BottomMargin = 10;
            this.borderLayout.ContainerControl = this;
            this.borderLayout.HGap = 0;
            this.borderLayout.HorzFarMargin = 10;
            this.borderLayout.HorzNearMargin = 10;
            this.borderLayout.TopMargin = 10;
            this.borderLayout.VGap = 0;
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.pnlBottomPlaceholder1);
            this.pnlBottom.Controls.Add(this.btnNew);
            this.pnlBottom.Controls.Add(this.btnEdit);
            this.pnlBottom.Controls.Add(this.btnDelete);
            this.pnlBottom.Controls.Add(this.btnExport);
            this.pnlBottom.Controls.Add(this.btnHelp);
            this.pnlBottom.Controls.Add(this.btnRun);
            this.pnlBottom.Controls.Add(this.btnClose);
            this.pnlBottom.Controls.Add(this.pnlBottomPlaceholder2);
            this.pnlBottom.Location = new System.Drawing.Point(10, 293);
            this.pnlBottom.Name = "pnlBottom";
            this.borderLayout.SetPosition(this.pnlBottom, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
            this.borderLayout.SetPreferredSize(this.pnlBottom, new System.Drawing.Size(200, 72));
            this.pnlBottom.Size = new System.Drawing.Size(654, 72);
            this.pnlBottom.TabIndex = 11;
            this.pnlBottom.Layout += new System.Windows.Forms.LayoutEventHandler(this.pnlBottom_Layout);
            // 
            // pnlBottomPlaceholder1
            // 
            this.gridBagLayoutBottom.SetConstraints(this.pnlBottomPlaceholder1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 5), 0, 0));
            this.pnlBottomPlaceholder1.Location = new System.Drawing.Point(265, 11);
            this.gridBagLayoutBottom.SetMinimumSize(this.pnlBottomPlaceholder1, new System.Drawing.Size(200, 20));
            this.pnlBottomPlaceholder1.Name = "pnlBottomPlaceholder1";
            this.gridBagLayoutBottom.SetPreferredSize(this.pnlBottomPlaceholder1, new System.Drawing.Size(200, 20));
            this.pnlBottomPlaceholder1.Size = new System.Drawing.Size(218, 20);
            this.pnlBottomPlaceholder1.TabIndex = 14;
            // 
            // btnNew
            // 
            this.gridBagLayoutBottom.SetConstraints(this.btnNew, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 5), 0, 0));
            this.btnNew.HGap = 15;
            this.btnNew.Location = new System.Drawing.Point(0, 10);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(81, 23);
            this.btnNew.TabIndex = 2;
            this.btnNew.Text = "btnNew";
            this.btnNew.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // btnEdit
            // 
            this.gridBagLayoutBottom.SetConstraints(this.btnEdit, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 10, 0, 5), 0, 0));
            this.btnEdit.HGap = 15;
            this.btnEdit.Location = new System.Drawing.Point(86, 10);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(79, 23);
            this.btnEdit.TabIndex = 3;
            this.btnEdit.Text = "btnEdit";
            this.btnEdit.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            this.gridBagLayoutBottom.SetConstraints(this.btnDelete, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 10, 0, 5), 0, 0));
            this.btnDelete.HGap = 15;
            this.btnDelete.Location = new System.Drawing.Point(170, 10);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(95, 23);
            this.btnDelete.TabIndex = 4;
            this.btnDelete.Text = "btnDelete";
            this.btnDelete.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnExport
            // 
            this.gridBagLayoutBottom.SetConstraints(this.btnExport, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 5), 0, 0));
            this.btnExport.HGap = 15;
            this.btnExport.Location = new System.Drawing.Point(557, 10);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(97, 23);
            this.btnExport.TabIndex = 5;
            this.btnExport.Text = "btnExport";
            this.btnExport.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnHelp
            // 
            this.gridBagLayoutBottom.SetConstraints(this.btnHelp, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0));
            this.btnHelp.Disable = EventUiUtils.GetResourceImage( "General.Help_d_disable.gif" );
            this.btnHelp.Location = new System.Drawing.Point(0, 52);
            this.btnHelp.MouseOver = EventUiUtils.GetResourceImage( "General.Help_d_mo.gif" );
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Normal = EventUiUtils.GetResourceImage( "General.Help_d_normal.gif" );
            this.btnHelp.Pressed = false;
            this.btnHelp.Selected = EventUiUtils.GetResourceImage( "General.Help_d_pressed.gif" );
            this.btnHelp.Size = new System.Drawing.Size(18, 16);
            this.btnHelp.TabIndex = 13;
            // 
            // btnRun
            // 
            this.gridBagLayoutBottom.SetConstraints(this.btnRun, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0));
            this.btnRun.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnRun.HGap = 15;
            this.btnRun.Location = new System.Drawing.Point(483, 49);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new System.Drawing.Size(78, 23);
            this.btnRun.TabIndex = 6;
            this.btnRun.Text = "btnRun";
            this.btnRun.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
            // 
            // btnClose
            // 
            this.gridBagLayoutBottom.SetConstraints(this.btnClose, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(5, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.HGap = 15;
            this.btnClose.Location = new System.Drawing.Point(566, 49);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(88, 23);
            this.btnClose.TabIndex = 7;
            this.btnClose.Text = "btnClose";
            this.btnClose.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // pnlBottomPlaceholder2
            // 
            this.gridBagLayoutBottom.SetConstraints(this.pnlBottomPlaceholder2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 6, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0));
            this.pnlBottomPlaceholder2.Location = new System.Drawing.Point(227, 38);
            this.gridBagLayoutBottom.SetMinimumSize(this.pnlBottomPlaceholder2, new System.Drawing.Size(200, 20));
            this.pnlBottomPlaceholder2.Name = "pnlBottomPlaceholder2";
            this.gridBagLayoutBottom.SetPreferredSize(this.pnlBottomPlaceholder2, new System.Drawing.Size(200, 20));
            this.pnlBottomPlaceholder2.Size = new System.Drawing.Size(200, 6);
            this.pnlBottomPlaceholder2.TabIndex = 14;
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.cmbQueryType);
            this.pnlTop.Controls.Add(this.pnlTopPlaceholder);
            this.pnlTop.Controls.Add(this.lblShow);
            this.pnlTop.Location = new System.Drawing.Point(10, 10);
            this.pnlTop.Name = "pnlTop";
            this.borderLayout.SetPosition(this.pnlTop, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
            this.borderLayout.SetPreferredSize(this.pnlTop, new System.Drawing.Size(200, 30));
            this.pnlTop.Size = new System.Drawing.Size(654, 30);
            this.pnlTop.TabIndex = 12;
            // 
            // cmbQueryType
            // 
            this.gridBagLayoutTop.SetConstraints(this.cmbQueryType, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0));
            this.cmbQueryType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbQueryType.Location = new System.Drawing.Point(56, 4);
            this.cmbQueryType.Name = "cmbQueryType";
            this.cmbQueryType.Size = new System.Drawing.Size(121, 21);
            this.cmbQueryType.TabIndex = 0;
            // 
            // pnlTopPlaceholder
            // 
            this.gridBagLayoutTop.SetConstraints(this.pnlTopPlaceholder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0));
            this.pnlTopPlaceholder.Location = new System.Drawing.Point(177, 4);
            this.gridBagLayoutTop.SetMinimumSize(this.pnlTopPlaceholder, new System.Drawing.Size(200, 20));
            this.pnlTopPlaceholder.Name = "pnlTopPlaceholder";
            this.gridBagLayoutTop.SetPreferredSize(this.pnlTopPlaceholder, new System.Drawing.Size(200, 20));
            this.pnlTopPlaceholder.Size = new System.Drawing.Size(477, 20);
            this.pnlTopPlaceholder.TabIndex = 12;
            // 
            // lblShow
            // 
            this.lblShow.AutoSize = true;
            this.gridBagLayoutTop.SetConstraints(this.lblShow, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0));
            this.lblShow.Location = new System.Drawing.Point(0, 8);
            this.lblShow.Name = "lblShow";
            this.lblShow.Size = new System.Drawing.Size(51, 13);
            this.lblShow.TabIndex = 10;
            this.lblShow.Text = "lblShow";
            this.lblShow.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // gridContextMenu
            // 
            this.gridContextMenu.MenuItems.AddRange(new Qios.DevSuite.Components.QMenuItem[] {
            this.menuItemRun,
            this.menuItemSeparator1,
            this.menuItemEdit,
            this.menuItemRename,
            this.menuItemDelete,
            this.menuItemSeparator2,
            this.menuItemExport});
            this.gridContextMenu.MenuItemActivated += new Qios.DevSuite.Components.QMenuEventHandler(this.gridContextMenu_MenuItemActivated);
            // 
            // menuItemRun
            // 
            this.menuItemRun.IconColorToReplace = System.Drawing.Color.Empty;
            this.menuItemRun.Title = "menuItemRun";
            this.menuItemRun.ToolTip = "menuItemRun";
            // 
            // menuItemSeparator1
            // 
            this.menuItemSeparator1.IconColorToReplace = System.Drawing.Color.Empty;
            this.menuItemSeparator1.IsSeparator = true;
            // 
            // menuItemEdit
            // 
            this.menuItemEdit.IconColorToReplace = System.Drawing.Color.Empty;
            this.menuItemEdit.Title = "menuItemEdit";
            this.menuItemEdit.ToolTip = "menuItemEdit";
            // 
            // menuItemRename
            // 
            this.menuItemRename.IconColorToReplace = System.Drawing.Color.Empty;
            this.menuItemRename.Title = "menuItemRename";
            this.menuItemRename.ToolTip = "menuItemRename";
            // 
            // menuItemDelete
            // 
            this.menuItemDelete.IconColorToReplace = System.Drawing.Color.Empty;
            this.menuItemDelete.Title = "menuItemDelete";
            this.menuItemDelete.ToolTip = "menuItemDelete";
            // 
            // menuItemSeparator2
            // 
            this.menuItemSeparator2.IconColorToReplace = System.Drawing.Color.Empty;
            this.menuItemSeparator2.IsSeparator = true;
            // 
            // menuItemExport
            // 
            this.menuItemExport.IconColorToReplace = System.Drawing.Color.Empty;
            this.menuItemExport.Title = "menuItemExport";
            this.menuItemExport.ToolTip = "menuItemExport";
            // 
            // gridBagLayoutBottom
            // 
            this.gridBagLayoutBottom.ContainerControl = this.pnlBottom;
            // 
            // gridBagLayoutTop
            // 
            this.gridBagLayoutTop.ContainerControl = this.pnlTop;
            // 
            // QueryManagerDialog
            // 
            this.AcceptButton = this.btnRun;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(674, 375);
            this.Controls.Add(this.gridQueries);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnlTop);
            this.Font = new System.Drawing.Font( "Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QueryManagerDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Manage Queries";
            this.Load += new System.EventHandler(this.QueryManagerDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridQueries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderLayout)).EndInit();
            this.pnlBottom.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutTop)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Initialization

        /// <summary>
        /// Runs once when the form loads, and the order matters: texts are localized before widths
        /// are measured, the grid columns exist before LoadQueryList fills rows, and the combo
        /// handler is attached last.
        /// </summary>
        private void QueryManagerDialog_Load( object sender, EventArgs e )
        {
            // Start by relocalizing all members
            this.lblShow.Text = LocalizationUtils.GetString( resourceManager_, Strings.QueryManagerDialog_lblShow );
            this.btnNew.Text = LocalizationUtils.GetString( resourceManager_, Strings.QueryManagerDialog_btnNew );
            this.btnEdit.Text = LocalizationUtils.GetString( resourceManager_, Strings.QueryManagerDialog_btnEdit );
            this.btnDelete.Text = LocalizationUtils.GetString( resourceManager_, Strings.QueryManagerDialog_btnDelete );
            this.btnExport.Text = LocalizationUtils.GetString( resourceManager_, Strings.QueryManagerDialog_btnExport );
            this.btnRun.Text = LocalizationUtils.GetString( resourceManager_, Strings.QueryManagerDialog_btnRun );
            this.btnClose.Text = LocalizationUtils.GetString( resourceManager_, Strings.QueryManagerDialog_btnClose );
       
            this.menuItemRun.Title = LocalizationUtils.GetString( resourceManager_, Strings.QueryManagerDialog_gridContextMenu_Run );
            this.menuItemEdit.Title = LocalizationUtils.GetString( resourceManager_, Strings.QueryManagerDialog_gridContextMenu_Edit );
            this.menuItemRename.Title = LocalizationUtils.GetString( resourceManager_, Strings.QueryManagerDialog_gridContextMenu_Rename );
            this.menuItemDelete.Title = LocalizationUtils.GetString( resourceManager_, Strings.QueryManagerDialog_gridContextMenu_Delete );
            this.menuItemExport.Title = LocalizationUtils.GetString( resourceManager_, Strings.QueryManagerDialog_gridContextMenu_Export );

            // These two labels must be loaded before LoadQueryList, because that method writes
            // them into each row's Type column and IsBuiltin_ compares against them.
            this.builtinQueryTypeName_ = LocalizationUtils.GetString(resourceManager_, Strings.QueryManagerDialog_BuiltinQuery);
            this.customQueryTypeName_ =LocalizationUtils.GetString(resourceManager_, Strings.QueryManagerDialog_CustomQuery );

            // Export is hidden in both the menu and the button bar, along with the separator above
            // it; its click and menu handlers stay wired.
            menuItemExport.Visible = false;
            menuItemSeparator2.Visible = false;
            this.btnExport.Visible = false;

            // Gives New, Edit and Delete a shared width taken from the widest of the three after
            // localization. With the designer sizes 81, 79 and 95, all three become 95. AutoSize
            // is turned off first so the assigned width is not recomputed from the text.
            int maxWidth = Math.Max( this.btnNew.Width, this.btnEdit.Width );
            maxWidth = Math.Max( maxWidth, this.btnDelete.Width );

            this.btnNew.AutoSize = false;
            this.btnEdit.AutoSize = false;
            this.btnDelete.AutoSize = false;

            this.btnNew.Width = maxWidth;
            this.btnEdit.Width = maxWidth;
            this.btnDelete.Width = maxWidth;

            // Run and Close get the same treatment: with designer widths 78 and 88, both become
            // 88. pnlBottom_Layout keeps them equal later on.
            maxWidth = Math.Max( this.btnClose.Width, this.btnRun.Width );

            this.btnRun.AutoSize = false;
            this.btnClose.AutoSize = false;

            this.btnRun.Width = maxWidth;
            this.btnClose.Width = maxWidth;

            this.initGrid_();

            // Make sure the control is using the correct settings from the UI package
            ControlUtils.SetGridStyle( this.gridQueries );
            // LoadQueryList sets ErrorDescription on every cell to that cell's own text. Matching
            // the error colors to the normal colors keeps those cells from being drawn in an error
            // style.
            this.gridQueries.ErrorForeColor = this.gridQueries.ForeColor;
            this.gridQueries.ErrorBackColor = this.gridQueries.BackColor;

            // The combo width is stored as a resource string and must parse as an integer; a
            // non-numeric value makes Convert.ToInt32 throw a FormatException during Load.
            cmbQueryType.Width = Convert.ToInt32(LocalizationUtils.GetString(resourceManager_,Strings.QueryManagerDialog_QueryTypeComboWidth));
            cmbQueryType.Items.Clear();

            // Licensing info comes from the shared service registry, looked up by its container
            // key.
            IServiceRegistry registry = DIUtils.GetComponent<IServiceRegistry>( "commonServiceRegistry" );
            ILicensingInfo licensingInfo = registry.GetService<ILicensingInfo>();

            ICollection<ApplicationFeatures> enabledFeatures = ListUtils.GetEnumList<ApplicationFeatures>(licensingInfo.GetEnabledFeatures());

            // The HashSet drops repeated enum values, which Enum.GetValues returns once per member
            // when several members share a value. Without it, a type could appear twice in the
            // combo.
            foreach (DataSource.Types item in new HashSet<DataSource.Types>((DataSource.Types[])Enum.GetValues(typeof(DataSource.Types))))
            {
                // Types with no config entry, or whose config is marked not visible, never reach
                // the combo.
                DataSource dataSource = Query.DatasourceConfig[item];
                if (dataSource == null || dataSource.Visible == false)
                    continue;
                foreach (ApplicationFeatures af in enabledFeatures)
                {
                    // A type is offered when any enabled feature shares at least one flag bit with
                    // the feature the data source requires. The break stops the search after the
                    // first match, so each type is added at most once.
                    if ((af & dataSource.RequiredFeature) != 0)
                    {
                        QueryManagerDialog.CustomComboboxItem ci = 
                            new CustomComboboxItem( new object[] { ContructQueryName_(item), item } );
                        cmbQueryType.Items.Add( ci );
                        // If the starting type is filtered out above, no entry is selected and the
                        // grid still lists that type.
                        if (dialogType_ == item)
                            cmbQueryType.SelectedItem = ci;
                        break;// Found it so no need to look for more
                    }
                }
            }

            this.SetDialogTitle( dialogType_ );
           
            // Loads the grid, then sets button states from the selection, which is empty after a
            // load.
            this.LoadQueryList( dialogType_ );

            this.UpdateControlsState();

            // Subscribing only now means setting SelectedItem above does not trigger a second
            // title update and grid reload during Load.
            cmbQueryType.SelectedIndexChanged += new EventHandler( this.cmbQueryType_SelectedIndexChanged );
        }

        /// <summary>
        /// The Query column is the only editable one. LoadQueryList attaches the edit handlers only
        /// to non-read-only cells, so in-place renaming works on the name alone.
        /// </summary>
        private void initGrid_()
        {
            // Query
            this.initColumn_( GridColumns.Query, QueryManagerDialog.Strings.QueryManagerDialog_gridQueries_QueryName, typeof( string ), false, null );
            
            // Type
            this.initColumn_( GridColumns.Type, QueryManagerDialog.Strings.QueryManagerDialog_gridQueries_QueryType, typeof( string ), true, null );
            
            // CreatedBy
            this.initColumn_( GridColumns.CreatedBy, QueryManagerDialog.Strings.QueryManagerDialog_gridQueries_CreatedBy, typeof( string ), true, null );
            
            // Associations
            this.initColumn_( GridColumns.Associations, QueryManagerDialog.Strings.QueryManagerDialog_gridQueries_QueryAssociation, typeof( string ), true, null );

            // LastModificationDate
            this.initColumn_( GridColumns.LastModificationDate, QueryManagerDialog.Strings.QueryManagerDialog_gridQueries_DateModified, typeof( DateTime ), true, new LocalizedTimeCellViewer() );

            // Description
            this.initColumn_( GridColumns.Description, QueryManagerDialog.Strings.QueryManagerDialog_gridQueries_Description, typeof( string ), true, null );
        }

        /// <summary>
        /// The column is created under its key name with a localized title; cellViewer may be null,
        /// which keeps the grid's default viewer.
        /// </summary>
        private void initColumn_( string name, string localizationString, Type type, bool readOnly, CellViewerManager cellViewer )
        {
            Xceed.Grid.Column column = new Xceed.Grid.Column( name, type );
            column.Title = LocalizationUtils.GetString( resourceManager_, localizationString );
            column.ReadOnly = readOnly;
            if (cellViewer != null)
            {
                column.CellViewerManager = cellViewer;
            }
            this.gridQueries.Columns.Add( column );
        }
        #endregion

        #region PaintEvents and Handling

        /// <summary>
        /// Runs on every layout of the bottom panel: Close grows to the wider of the two buttons
        /// and Run copies that width, so a later text or size change cannot make them differ.
        /// </summary>
        private void pnlBottom_Layout( object sender, LayoutEventArgs e )
        {
            this.btnClose.Width = Math.Max( this.btnRun.Width, this.btnClose.Width );
            this.btnRun.Width = this.btnClose.Width;
        }
        #endregion

        #region Control Events

        /// <summary>
        /// Index 1 of the selected entry is the data source type; the dialog adopts it, retitles
        /// itself and rebuilds the grid for it.
        /// </summary>
        private void cmbQueryType_SelectedIndexChanged( object sender, EventArgs e )
        {
            DataSource.Types type = (DataSource.Types)(cmbQueryType.SelectedItem as QueryManagerDialog.CustomComboboxItem).Values[1];
            this.dialogType_ = type;
            this.SetDialogTitle( type );
           
            this.LoadQueryList( type );
        }

        private void btnClose_Click( object sender, EventArgs e )
        {
            this.Close();
        }

        /// <summary>
        /// A new query is always created for the type currently shown.
        /// </summary>
        private void btnNew_Click( object sender, EventArgs e )
        {
            this.FireOnNew( this.dialogType_ );
        }

        private void btnEdit_Click( object sender, EventArgs e )
        {
            this.EditSelectedQueries();
        }

        private void btnDelete_Click( object sender, EventArgs e )
        {
            this.DeleteSelectedQueries();
        }

        private void btnExport_Click( object sender, EventArgs e )
        {
            this.ExportSelectedQueries();
        }

        private void btnRun_Click( object sender, EventArgs e )
        {
            this.RunSelectedQuery();
        }

        private void gridQueries_SelectedRowsChanged( object sender, EventArgs e )
        {
            this.UpdateControlsState();
        }

        /// <summary>
        /// One handler serves the whole context menu, dispatching on the activated item. Separators
        /// and disabled items lead to no action.
        /// </summary>
        private void gridContextMenu_MenuItemActivated( object sender, QMenuEventArgs e )
        {
            if ( e.MenuItem == this.menuItemRun )
            {
                this.RunSelectedQuery();
            }
            else if ( e.MenuItem == this.menuItemEdit )
            {
                this.EditSelectedQueries();
            }
            else if ( e.MenuItem == this.menuItemRename )
            {
                this.RenameSelectedQuery();
            }
            else if ( e.MenuItem == this.menuItemDelete )
            {
                this.DeleteSelectedQueries();
            }
            else if ( e.MenuItem == this.menuItemExport )
            {
                this.ExportSelectedQueries();
            }
        }
        #endregion

        #region Grid/Cell Events

        /// <summary>
        /// When the typed name equals the cell's current value, the leave is marked as cancelled,
        /// so an unchanged name does not go on to be treated as a rename.
        /// </summary>
        private void cell_LeavingEdit( object sender, LeavingEditEventArgs e )
        {
            Cell cell = (Cell)sender;
            // Handle situation where the name has not been changed
            if (cell.Value.Equals(e.NewValue))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs after in-place editing of a name ends. The query is fetched again by the id in the
        /// cell Tag. If that fetch fails, the error is shown and the edit is ignored. A rename is
        /// attempted only when the edit was committed.
        /// </summary>
        private void cell_EditLeft( object sender, EditLeftEventArgs e )
        {
            Cell cell = (Cell)sender;
            long queryId = (long)cell.Tag;

            Query query = null;
            try
            {
                query = reader_.GetQuery( queryId, true );
            }
            catch ( Exception ex )
            {
                this.ShowErrorMessage( ex );
            }

            if ( e.Commited && query != null )
            {
                bool forced = false;
                // RenameQuery writes the new name to the query and saves it. On failure it
                // restores the old name, and this method copies that old name back into the cell.
                if ( this.RenameQuery( query, (string)cell.Value, out forced ) )
                {
                    this.FireOnRename( query );
                    // The save returns a new modification date, which is shown without reloading
                    // the grid.
                    cell.ParentRow.Cells[GridColumns.LastModificationDate].Value = query.LastModifiedDate;
                    // Locate the row with the same name (if any)
                    if ( forced )
                    {
                        foreach ( CellRow row in this.gridQueries.DataRows )
                        {
                            string rowname = row.Cells[GridColumns.Query].Value.ToString().ToLower();
                            string newname = cell.Value.ToString().ToLower();
                            if ( rowname == newname && row.Cells[GridColumns.Query] != cell )
                            {
                                gridQueries.DataRows.Remove( (Xceed.Grid.DataRow)row );
                                break;
                            }
                        }
                    }
                }
                else
                {
                    cell.Value = query.Name;
                }
            }
            // Cell navigation is normally off, as set in the designer. F2 and Rename turn it on
            // only for the length of an edit.
            gridQueries.AllowCellNavigation = false;
            this.UpdateControlsState();
        }

        /// <summary>
        /// A right-click on an unselected row replaces the selection with that row. A right-click
        /// on a selected row keeps the current selection, so the menu acts on all selected rows.
        /// The menu opens at the click point converted to screen coordinates.
        /// </summary>
        private void cell_MouseDown( object sender, MouseEventArgs e )
        {
            Cell cell = (Cell)sender;

            if ( e.Button == MouseButtons.Right )
            {
                gridQueries.AllowCellNavigation = false;
                if ( !cell.ParentRow.IsSelected )
                {
                    gridQueries.SelectedRows.Clear();
                    gridQueries.SelectedRows.Add( cell.ParentRow );
                }
                Point p = cell.PointToScreen( new Point( e.X, e.Y ) );
                gridContextMenu.ShowMenu( p );
            }
        }

        /// <summary>
        /// F2 starts in-place renaming of the row's name, but only for queries whose Type cell does
        /// not show the builtin label.
        /// </summary>
        private void row_KeyDown( object sender, KeyEventArgs e )
        {
            Xceed.Grid.DataRow row = (Xceed.Grid.DataRow)sender;
            Cell cell = row.Cells["Query"];
            if ( e.KeyCode == Keys.F2 && !this.IsBuiltin_( row ) )
            {
                gridQueries.AllowCellNavigation = true;
                cell.EnterEdit();
            }
        }
        #endregion

        #region Functional Methods

        /// <summary>
        /// Sets button and menu states from the selection count. With none selected, everything is
        /// disabled. With exactly one, Run is enabled, and Edit, Rename and Delete are enabled only
        /// for a non-builtin query. With two or more, all of them are disabled. Export is never
        /// touched here.
        /// </summary>
        private void UpdateControlsState()
        {
            if ( this.gridQueries.SelectedRows.Count == 0 )
            {
                this.btnEdit.Enabled = false;
                this.btnDelete.Enabled = false;
                this.btnRun.Enabled = false;
                
                this.menuItemEdit.Enabled = false;
                this.menuItemRename.Enabled = false;
                this.menuItemDelete.Enabled = false;
                this.menuItemRun.Enabled = false;

            }
            else if ( this.gridQueries.SelectedRows.Count == 1 )
            {
                bool builtin = this.IsBuiltin_( (Xceed.Grid.DataRow)this.gridQueries.SelectedRows[0] );
                this.btnEdit.Enabled = !builtin;
                this.btnDelete.Enabled = !builtin;
                this.btnRun.Enabled = true;

                this.menuItemRename.Enabled = !builtin;
                this.menuItemEdit.Enabled = !builtin;
                this.menuItemDelete.Enabled = !builtin;
                this.menuItemRun.Enabled = true;
            }
            else // Multi Selection
            {
                this.btnEdit.Enabled = false;
                this.btnDelete.Enabled = false;
                this.btnRun.Enabled = false;
                
                this.menuItemEdit.Enabled = false;
                this.menuItemRename.Enabled = false;
                this.menuItemDelete.Enabled = false;
                this.menuItemRun.Enabled = false;
            }
        }

        /// <summary>
        /// Only the first selected row is used. The query is fetched again by id, so the handler
        /// gets the reader's current copy and not the grid values.
        /// </summary>
        private void EditSelectedQueries()
        {
            if ( this.gridQueries.SelectedRows.Count == 0 ) return;

            Xceed.Grid.DataRow selectedRow = (Xceed.Grid.DataRow)this.gridQueries.SelectedRows[0];
            long queryId = (long)selectedRow.Cells["Query"].Tag;

            Query query = null;
            try
            {
                query = reader_.GetQuery( queryId, true );
                this.FireOnEdit( query );
            }
            catch ( Exception ex )
            {
                this.ShowErrorMessage( ex );
            }

        }

        /// <summary>
        /// Refreshes the states first, then requires exactly one selected row. It does not check
        /// for builtin itself, and relies on the Rename menu item being disabled for builtin rows.
        /// </summary>
        private void RenameSelectedQuery()
        {
            this.UpdateControlsState();

            if ( this.gridQueries.SelectedRows.Count != 1 ) return;

            Xceed.Grid.DataRow selectedRow = (Xceed.Grid.DataRow)this.gridQueries.SelectedRows[0];
            this.gridQueries.AllowCellNavigation = true;
            selectedRow.Cells[GridColumns.Query].EnterEdit();
        }

        /// <summary>
        /// Runs the first selected row's query; this is also reached by double-clicking a cell and
        /// through the context menu.
        /// </summary>
        private void RunSelectedQuery()
        {
            if ( this.gridQueries.SelectedRows.Count == 0 ) return;

            Xceed.Grid.DataRow selectedRow = (Xceed.Grid.DataRow)this.gridQueries.SelectedRows[0];
            long queryId = (long)selectedRow.Cells["Query"].Tag;

            Query query = null;
            try
            {
                query = reader_.GetQuery( queryId, true );
                this.FireOnRun( query );
            }
            catch ( Exception ex )
            {
                this.ShowErrorMessage( ex );
            }
        }

        /// <summary>
        /// Builds one query per selected row, in selection order. If any fetch throws, the error is
        /// shown and no event fires, so the host never receives a partial list. With nothing
        /// selected, the handler receives an empty array.
        /// </summary>
        private void DeleteSelectedQueries()
        {
            Query[] queries = new Query[this.gridQueries.SelectedRows.Count];
            int i = 0;
            try
            {
                foreach ( Xceed.Grid.DataRow row in this.gridQueries.SelectedRows )
                {
                    long queryId = (long)row.Cells["Query"].Tag;
                    Query query = reader_.GetQuery( queryId, true );
                    queries.SetValue(query, i++);
                }
                this.FireOnDelete( queries );
            }
            catch ( Exception ex )
            {
                this.ShowErrorMessage( ex );
            }
        }

        /// <summary>
        /// Follows the same steps as DeleteSelectedQueries: fetch every selected query, then raise
        /// one event with the whole array.
        /// </summary>
        private void ExportSelectedQueries()
        {
            Query[] queries = new Query[this.gridQueries.SelectedRows.Count];
            int i = 0;
            try
            {
                foreach ( Xceed.Grid.DataRow row in this.gridQueries.SelectedRows )
                {
                    long queryId = (long)row.Cells["Query"].Tag;
                    Query query = reader_.GetQuery( queryId, true );
                    queries.SetValue( query, i++ );
                }
                this.FireOnExport( queries );
            }
            catch ( Exception ex )
            {
                this.ShowErrorMessage( ex );
            }
        }

        /// <summary>
        /// Joins the localized type name and the localized word for queries with a single space;
        /// for a type shown as "X" and a resource text "Y", the result is "X Y". It is used for
        /// combo entries and the window title.
        /// </summary>
        private string ContructQueryName_( DataSource.Types type )
        {
            string queries = LocalizationUtils.GetString( resourceManager_, Strings.QueryManagerDialog_Queries );
            return string.Format( "{0} {1}", eventLocalizer_.ToString( type ), queries );
        }

        /// <summary>
        /// The title resource is a format string that receives the composed type name.
        /// </summary>
        private void SetDialogTitle( DataSource.Types type )
        {
            this.Text = LocalizationUtils.GetString(resourceManager_, Strings.QueryManagerDialog_Title, this.ContructQueryName_( type ));
        }

        /// <summary>
        /// Joins association names with ", ", then removes the trailing separator; ["A", "B"]
        /// builds "A, B, " and returns "A, B". A null or empty list gives an empty string.
        /// </summary>
        private string FormatAssociations_( IList<string> assList )
        {
            if ( assList == null || assList.Count == 0 )
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder();
            foreach ( string association in assList )
            {
                builder.AppendFormat( "{0}, ", association );
            }
            if (builder.Length > 0)
            {
                builder.Length -= 2; // Chop the last ", "
            }
            return builder.ToString();
        }

        /// <summary>
        /// Rebuilds the grid for one type. Rows are cleared before anything is fetched, so if
        /// either fetch fails, the error is shown and the grid stays empty. Every query is read,
        /// then filtered here by type.
        /// </summary>
        private void LoadQueryList( DataSource.Types type )
        {
            IServiceRegistry registry = DIUtils.GetComponent<IServiceRegistry>( "commonServiceRegistry" );
            IReportingManager reportService = registry.GetService<IReportingManager>( "ReportsManager" );

            Dictionary<long, List<string>> associations = null;
            this.gridQueries.DataRows.Clear();
            Query[] allQueries = null;
            try
            {
         
                // Associations are keyed by query id. Because both calls share one try block, a
                // failure in the first call also skips the second, leaving allQueries null.
                associations = reportService.GetAllQueryAssociations();
                allQueries = reader_.GetAllQueries( false );
            }
            catch ( Exception ex )
            {
                this.ShowErrorMessage( ex );
            }
            if ( allQueries == null )
            {
                return;
            }
            foreach ( Query query in allQueries )
            {
                if ( query.Type == type )
                {
                    Xceed.Grid.DataRow newrow = this.gridQueries.DataRows.AddNew();
                    newrow.Cells[GridColumns.Query].Value = query.Name;
                    // The query id kept in the Tag is the only link from a row back to its query;
                    // every action and the rename path read it.
                    newrow.Cells[GridColumns.Query].Tag = query.Id;
                    // Mutable queries are labelled custom and all others builtin; IsBuiltin_ later
                    // reads this text to block editing.
                    newrow.Cells[GridColumns.Type].Value = query.Mutable ? customQueryTypeName_ : builtinQueryTypeName_;
                    newrow.Cells[GridColumns.CreatedBy].Value = query.CreatedBy;
                    if ( associations != null && associations.ContainsKey( query.Id ) )
                    {
                        // Has associations
                        newrow.Cells[GridColumns.Associations].Value = this.FormatAssociations_( associations[query.Id] );
                    }
                    else
                    {
                        newrow.Cells[GridColumns.Associations].Value = string.Empty;
                    }
                    newrow.Cells[GridColumns.LastModificationDate].Value = query.LastModifiedDate;
                    newrow.Cells[GridColumns.Description].Value = query.Description;
                    // Each new row's cells get their handlers here. Edit handlers go only on
                    // editable cells, which means the Query column as set up in initGrid_.
                    foreach ( Cell cell in newrow.Cells )
                    {
                        cell.ErrorDescription = cell.Value.ToString();
                        cell.MouseDown += new MouseEventHandler( this.cell_MouseDown );
                        cell.DoubleClick += new EventHandler( cell_DoubleClick );
                        if ( cell.ReadOnly == false )
                        {
                            cell.EditLeft += new EditLeftEventHandler( this.cell_EditLeft );
                            cell.LeavingEdit += new LeavingEditEventHandler( this.cell_LeavingEdit );
                        }
                    }
                    newrow.KeyDown += new KeyEventHandler( this.row_KeyDown );
                    // Commits the new row so it becomes a regular data row in the grid.
                    newrow.EndEdit();
                }
            }
            
        }

        /// <summary>
        /// A double-click on any cell runs the first selected query.
        /// </summary>
        private void cell_DoubleClick( object sender, EventArgs e )
        {
            this.RunSelectedQuery();
        }
        #endregion

        #region Queries function

        /// <summary>
        /// Returns true only when the new name was saved; forced is meaningful only then, and is
        /// true when an existing query with that name was overwritten. Authorization failures are
        /// rethrown to the caller; every other failure is handled here. On any failure the old name
        /// is put back on the query.
        /// </summary>
        private bool RenameQuery( Query query, string newName, out bool forced )
        {
            Query result;
            bool saved = false;
            bool systemError = false;
            forced = false;

            // Save old name to allow recovery
            string oldname = query.Name;
            // The first save attempt does not overwrite, so a name clash comes back as an
            // AlreadyExist error instead of replacing the other query.
            try
            {
                query.Name = newName;
                result = reader_.SaveQuery( query, false );

                query.LastModifiedDate = result.LastModifiedDate;
                saved = true;
            }
            catch ( SOperationAbortedException opex )
            {
                // Treat insufficient permissions separated from general errors
                if(opex.Error == Errors.AuthorizationSecurityPolicyNotPermited)
                {
                    throw;
                }
                else if ( opex.Error == Errors.AdminUIServerSaveQueryAlreadyExist )
                {
                    // A name clash asks the user. Yes retries the save with overwrite on; No
                    // leaves saved false without a system error, so the old name is restored
                    // silently.
                    DialogResult saveIt = MessageBoxUtils.ShowYesNoWarning( LocalizationUtils.GetString( resourceManager_, QueryManagerDialog.Strings.QueryManagerDialog_QueryAlreadyExists, query.Name ), LocalizationUtils.GetString( resourceManager_, QueryManagerDialog.Strings.QueryManagerDialog_QueryAlreadyExists_Caption ) );
                    if ( saveIt == DialogResult.Yes )
                    {
                        forced = true;
                        try
                        {
                            result = reader_.SaveQuery( query, true );
                            query.LastModifiedDate = result.LastModifiedDate;
                            saved = true;
                        }
                        catch ( SOperationAbortedException ex )
                        {
                            // Treat insufficient permissions separated from general errors
                            if(ex.Error == Errors.AuthorizationSecurityPolicyNotPermited)
                            {
                                throw;
                            }
                            tracer_.Error( ex );
                            systemError = true;
                        }
                        catch ( Exception ex )
                        {
                            tracer_.Error( ex );
                            systemError = true;
                        }
                    }
                }
                else if ( opex.Error == Errors.AdminUIServerSaveQueryNameCannotContain )
                {
                    // An invalid name is shown with its own localized message and does not count
                    // as a system error, so the generic save failure box is not shown as well.
                    this.ShowErrorMessage( opex );
                }
                else
                {
                    tracer_.Error( opex );
                    systemError = true;
                }
            }
            catch ( Exception ex )
            {
                tracer_.Error( ex );
                systemError = true;
            }
            // Recover old name if not saved
            if ( !saved )
            {
                query.Name = oldname;
                if ( systemError )
                {
                    MessageBoxUtils.ShowError( LocalizationUtils.GetString( resourceManager_, QueryManagerDialog.Strings.QueryManagerDialog_FailedSavingQuery, query.Name ), LocalizationUtils.GetString( resourceManager_, QueryManagerDialog.Strings.QueryManagerDialog_FailedSavingQuery_Caption ) );
                }
            }
            return saved;
        }
        #endregion

        #region Error Handling

        /// <summary>
        /// Can be called from any thread: off the UI thread it re-posts itself through BeginInvoke
        /// and returns at once. On the UI thread it logs the error, rethrows authorization
        /// failures, shows a localized message for other operation errors, and shows a generic
        /// internal error for everything else.
        /// </summary>
        private void ShowErrorMessage( Exception ex )
        {
            if ( InvokeRequired )
            {
                this.BeginInvoke( new ExceptionHandlerDelegate( ShowErrorMessage ), new object[] { ex } );
            }
            else
            {
                tracer_.Error( ex );
                if(ex is SOperationAbortedException)
                {
                    if ((ex as SOperationAbortedException).Error == Errors.AuthorizationSecurityPolicyNotPermited)
                        throw ex;

                    string title = LocalizationUtils.GetErrorTitle(resourceManager_, ex as SOperationAbortedException);
                    string text = LocalizationUtils.GetErrorText(resourceManager_, ex as SOperationAbortedException);
                    MessageBoxUtils.ShowError(text, title);
                }
                else
                {
                    MessageBoxUtils.ShowError(LocalizationUtils.GetString(resourceManager_, Strings.QueryManagerDialog_InternalError), LocalizationUtils.GetString(resourceManager_, Strings.QueryManagerDialog_InternalError_Caption));
                }
            }
        }

        /// <summary>
        /// Matches ShowErrorMessage so that method can hand itself to BeginInvoke.
        /// </summary>
        private delegate void ExceptionHandlerDelegate( Exception ex );
        #endregion

        #region Helpers

        /// <summary>
        /// A row counts as builtin when its Type cell holds the localized builtin label that
        /// LoadQueryList wrote there.
        /// </summary>
        private bool IsBuiltin_( Xceed.Grid.DataRow row )
        {
            return row.Cells[GridColumns.Type].Value.ToString() == this.builtinQueryTypeName_;
        }
        #endregion
    }
    #endregion
}
