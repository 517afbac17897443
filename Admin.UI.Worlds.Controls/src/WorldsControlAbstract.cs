/*
 * An abstract WinForms user control that hosts several IWorld user controls stacked in one panel,
 * under a top bar (menu plus a buttons row) and above a status bar. The constructor builds the
 * layout, colours the status bar and puts a white panel carrying the branding background image in
 * front of the world panel. AddWorld registers and hides each world, and SwitchToWorld deselects
 * the current world and selects the requested one. On Load a two-second one-shot timer sends the
 * background panel behind the worlds and then calls the _EnableConsole hook that subclasses
 * override.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using Qios.DevSuite.Components;
using Caltavex.Protector.Admin.UI.Worlds.Interfaces;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Syncfusion.Windows.Forms.Tools;
using Xceed.SmartUI.Controls.StatusBar;
using Xceed.SmartUI.Controls.ToolBar;
using Xceed.SmartUI.UIStyle;

namespace Caltavex.Protector.Admin.UI.Worlds.Controls
{
	public abstract class WorldsControlAbstract : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Worlds keyed by IWorld.WorldID; SwitchToWorld looks them up by this key.
        /// </summary>
        protected System.Collections.Hashtable			_worlds;
        /// <summary>
        /// Null until the first SwitchToWorld call.
        /// </summary>
        protected IWorld                                _activeWorld;
		protected Caltavex.UI.Common.Utils.QMainMenuWrapper				_mainMenu;
		protected WorldsButtonsControl			_worldsButtonsControl;
		protected Caltavex.UI.Common.Controls.Layout.LayoutPanel			_launchPanel;
		protected System.Collections.Hashtable	_launchButtons;
		protected Xceed.SmartUI.Controls.StatusBar.SmartStatusBar				_statusBar;
		private System.Windows.Forms.Panel		_topPanel;
		private Syncfusion.Windows.Forms.Tools.BorderLayout	_topBorderLayout;
		private System.Windows.Forms.Panel		_buttonsPanel;
		private Syncfusion.Windows.Forms.Tools.BorderLayout	_buttonsBorderLayout;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel		_mainPanel;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout	_worldsGridBagLayout;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout	_mainGridBagLayout;
		protected Syncfusion.Windows.Forms.Tools.GridBagLayout	_buttonsGridBagLayout;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout	_topGridBagLayout;
		private System.Windows.Forms.Panel _placeHolderPnl;
		private Caltavex.UI.Common.Controls.Basic.MinSizePanel _minSizePanel;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _minSizeGridBagLayout;
        protected Xceed.SmartUI.Controls.ToolBar.SmartToolBar _toolbar;
        private Xceed.SmartUI.Controls.ToolBar.Tool tool1;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout2;
        protected System.Windows.Forms.PictureBox pictureLaunchPanel;
        private Caltavex.UI.Common.Controls.Basic.MinSizePanel _testPanel;
        private System.Windows.Forms.Timer timer1;
        private PictureBox backgroundImage;
        private GridBagLayout gridBagLayout3;
        private Xceed.SmartUI.Controls.StatusBar.SpringPanel _sbpPlaceholder;
        protected Xceed.SmartUI.Controls.StatusBar.Panel _sbpUsername;
        protected Xceed.SmartUI.Controls.StatusBar.Panel _sbpClientTasks;
        protected Xceed.SmartUI.Controls.StatusBar.Panel _sbpServerName;
        protected System.Resources.ResourceManager _resourceManager;
        /// <summary>
        /// Light gray border shared by all four status bar panels in _SetColors.
        /// </summary>
        private readonly Color StatusbarBorderColor = Color.FromArgb(192, 192, 192);

		public WorldsControlAbstract()
		{
			InitializeComponent();

            // User painting with double buffering reduces flicker; UpdateStyles applies the new
            // style bits.
            SetStyle( ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true );
            UpdateStyles();


            // Must follow InitializeComponent, which creates the status bar panels this
            // dereferences.
            _SetColors();

		    _worlds	  = new Hashtable();

			_launchButtons = new Hashtable();

            // Replaces the designer image with the branding image bytes; the MemoryStream stays
            // open, as Image.FromStream needs for the image's lifetime.
            backgroundImage.Image = Image.FromStream(new MemoryStream(BrandingUtils.GetImage("WORLDS_BACKGROUND")));

            // _testPanel and _minSizePanel fill the same cell (0,0) of _worldsGridBagLayout, so
            // this covers the worlds until timer1_Tick sends it back.
            _testPanel.BringToFront();
		}

        public void AddWorld(IWorld world)
        {
            // Hashtable.Add throws ArgumentException if a world with the same WorldID was already
            // added.
            _worlds.Add(world.WorldID, world);
            _minSizePanel.Controls.Add((UserControl)world);
            // Every world gets cell (0,0) with weight 1,1 and Fill, so all worlds overlap and fill
            // _minSizePanel; each starts hidden.
            _minSizeGridBagLayout.SetConstraints((UserControl)world, new GridBagConstraints(0, 0, 1, 1, 1, 1, AnchorTypes.None, FillType.Fill, new Insets(0, 0, 0, 0), 0, 0, false));
            ((UserControl)world).Visible = false;
        }

        public void RemoveWorld(IWorld world)
        {
            // Only the lookup entry is dropped; the control stays in _minSizePanel.Controls.
            _worlds.Remove(world.WorldID);
        }


        public virtual void SwitchToWorld(object id)
        {
            // Batches layout updates while one world is deselected and another selected; each
            // BeginInit is matched by an EndInit below.
            this._mainMenu.BeginInit();
            this._topBorderLayout.BeginInit();
            this._buttonsBorderLayout.BeginInit();
            this._mainGridBagLayout.BeginInit();
            this._buttonsGridBagLayout.BeginInit();
            this._topGridBagLayout.BeginInit();
            
            if(_activeWorld != null)
            {
                _activeWorld.DeSelectWorld();
            }
            // The id must have been added with AddWorld; otherwise the indexer yields null,
            // SelectWorld throws, and the EndInit calls are skipped.
            _activeWorld = _worlds[id] as IWorld;

            _activeWorld.SelectWorld();

            _SetBorderLayout();

            this._mainMenu.EndInit();
            this._topBorderLayout.EndInit();
            this._buttonsBorderLayout.EndInit();
            this._mainGridBagLayout.EndInit();
            this._buttonsGridBagLayout.EndInit();
            this._topGridBagLayout.EndInit();
        }

        private void _SetColors()
        {
            _statusBar.BackColor = ControlUtils.CommonBackgroundColor;
            this._sbpUsername.BorderColor = StatusbarBorderColor;
            this._sbpPlaceholder.BorderColor = StatusbarBorderColor;
            this._sbpClientTasks.BorderColor = StatusbarBorderColor;
            this._sbpServerName.BorderColor = StatusbarBorderColor;
        }

		private void _SetBorderLayout()
		{
		}

		private void _worldsButtonsControl_Resize(object sender, System.EventArgs e)
		{
		}

		private void _worldsButtonsPanel_Resize(object sender, System.EventArgs e)
		{
		}

		private void _buttonsPanel_Resize(object sender, System.EventArgs e)
		{
		}

		private void _topPanel_Resize(object sender, System.EventArgs e)
		{
		}

        #region Windows Form Designer generated code

		/// <summary>
		/// Rows of _mainGridBagLayout: top panel (0), main panel filling the rest (1), status bar
		/// (2); in the buttons row, world buttons sit at column 0, a stretching placeholder at 1
		/// and the launch panel anchored right at 2.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WorldsControlAbstract));
            this._mainMenu = new Caltavex.UI.Common.Utils.QMainMenuWrapper();
            this._launchPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._toolbar = new Xceed.SmartUI.Controls.ToolBar.SmartToolBar(this.components);
            this.pictureLaunchPanel = new System.Windows.Forms.PictureBox();
            this._statusBar = new Xceed.SmartUI.Controls.StatusBar.SmartStatusBar(this.components);
            this._sbpUsername = new Xceed.SmartUI.Controls.StatusBar.Panel("_sbpUsername");
            this._sbpPlaceholder = new Xceed.SmartUI.Controls.StatusBar.SpringPanel();
            this._sbpClientTasks = new Xceed.SmartUI.Controls.StatusBar.Panel("_sbpClientTasks");
            this._sbpServerName = new Xceed.SmartUI.Controls.StatusBar.Panel("_sbpServerName");
            this._worldsButtonsControl = new Caltavex.Protector.Admin.UI.Worlds.Controls.WorldsButtonsControl();
            this._topPanel = new System.Windows.Forms.Panel();
            this._buttonsPanel = new System.Windows.Forms.Panel();
            this._placeHolderPnl = new System.Windows.Forms.Panel();
            this._topBorderLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this._buttonsBorderLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this._mainPanel = new System.Windows.Forms.Panel();
            this._testPanel = new Caltavex.UI.Common.Controls.Basic.MinSizePanel();
            this.backgroundImage = new System.Windows.Forms.PictureBox();
            this._minSizePanel = new Caltavex.UI.Common.Controls.Basic.MinSizePanel();
            this._worldsGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._mainGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._buttonsGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._topGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._minSizeGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.tool1 = new Xceed.SmartUI.Controls.ToolBar.Tool("tool1");
            this.gridBagLayout2 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.gridBagLayout3 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._mainMenu)).BeginInit();
            this._launchPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._toolbar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._statusBar)).BeginInit();
            this._topPanel.SuspendLayout();
            this._buttonsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._topBorderLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._buttonsBorderLayout)).BeginInit();
            this._mainPanel.SuspendLayout();
            this._testPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._worldsGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._buttonsGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._topGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._minSizeGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout3)).BeginInit();
            this.SuspendLayout();
            // 
            // _mainMenu
            // 
            this._topGridBagLayout.SetConstraints(_mainMenu, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Fill, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._mainMenu.Dock = System.Windows.Forms.DockStyle.None;
            this._mainMenu.Location = new System.Drawing.Point(0, 0);
            this._topGridBagLayout.SetMinimumSize(_mainMenu, new System.Drawing.Size(440, 20));
            this._mainMenu.Name = "_mainMenu";
            this._mainMenu.PersistGuid = new System.Guid("2c4ffcf1-ecd8-4128-a099-702de5921c89");
            this._topGridBagLayout.SetPreferredSize(_mainMenu, new System.Drawing.Size(440, 20));
            this._mainMenu.Size = new System.Drawing.Size(824, 20);
            this._mainMenu.TabIndex = 0;
            this._mainMenu.Click += new System.EventHandler(this._mainMenu_Click);
            // 
            // _launchPanel
            // 
            this._launchPanel.BackColor = System.Drawing.Color.Transparent;
            this._buttonsGridBagLayout.SetConstraints(this._launchPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._launchPanel.Controls.Add(this._toolbar);
            this._launchPanel.Controls.Add(this.pictureLaunchPanel);
            this._launchPanel.Location = new System.Drawing.Point(720, 13);
            this._buttonsGridBagLayout.SetMinimumSize(this._launchPanel, new System.Drawing.Size(104, 21));
            this._launchPanel.MinimumSize = new System.Drawing.Size(104, 21);
            this._launchPanel.Name = "_launchPanel";
            this._buttonsGridBagLayout.SetPreferredSize(this._launchPanel, new System.Drawing.Size(104, 21));
            this._launchPanel.PreferredSize = new System.Drawing.Size(104, 21);
            this._launchPanel.Size = new System.Drawing.Size(104, 21);
            this._launchPanel.TabIndex = 3;
            // 
            // _toolbar
            // 
            this._toolbar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.gridBagLayout2.SetConstraints(this._toolbar, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._toolbar.Dock = System.Windows.Forms.DockStyle.None;
            this._toolbar.Location = new System.Drawing.Point(6, 0);
            this.gridBagLayout2.SetMinimumSize(this._toolbar, new System.Drawing.Size(100, 21));
            this._toolbar.Name = "_toolbar";
            this.gridBagLayout2.SetPreferredSize(this._toolbar, new System.Drawing.Size(280, 21));
            this._toolbar.Size = new System.Drawing.Size(98, 21);
            this._toolbar.TabIndex = 0;
            this._toolbar.Text = "_toolbar";
            // 
            // pictureLaunchPanel
            // 
            this.pictureLaunchPanel.BackColor = System.Drawing.Color.Transparent;
            this.pictureLaunchPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureLaunchPanel.BackgroundImage")));
            this.gridBagLayout2.SetConstraints(this.pictureLaunchPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pictureLaunchPanel.Location = new System.Drawing.Point(0, 0);
            this.gridBagLayout2.SetMinimumSize(this.pictureLaunchPanel, new System.Drawing.Size(6, 21));
            this.pictureLaunchPanel.Name = "pictureLaunchPanel";
            this.gridBagLayout2.SetPreferredSize(this.pictureLaunchPanel, new System.Drawing.Size(6, 21));
            this.pictureLaunchPanel.Size = new System.Drawing.Size(6, 21);
            this.pictureLaunchPanel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureLaunchPanel.TabIndex = 4;
            this.pictureLaunchPanel.TabStop = false;
            // 
            // _statusBar
            // 
            this._statusBar.BackColor = System.Drawing.SystemColors.Control;
            this._mainGridBagLayout.SetConstraints(this._statusBar, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._statusBar.Dock = System.Windows.Forms.DockStyle.None;
            this._statusBar.Items.AddRange(new object[] {
            this._sbpUsername,
            this._sbpPlaceholder,
            this._sbpClientTasks,
            this._sbpServerName});
            this._statusBar.Location = new System.Drawing.Point(0, 353);
            this._mainGridBagLayout.SetMinimumSize(this._statusBar, new System.Drawing.Size(840, 23));
            this._statusBar.Name = "_statusBar";
            this._mainGridBagLayout.SetPreferredSize(this._statusBar, new System.Drawing.Size(840, 23));
            this._statusBar.Size = new System.Drawing.Size(824, 23);
            this._statusBar.TabIndex = 2;
            this._statusBar.UIStyle = Xceed.SmartUI.UIStyle.UIStyle.VisualStudio;
            // 
            // _sbpUsername
            // 
            this._sbpUsername.FitWidthToLayout = true;
            this._sbpUsername.Name = "_sbpUsername";
            this._sbpUsername.Text = "_sbpUsername";
            // 
            // _sbpPlaceholder
            // 
            this._sbpPlaceholder.Name = "_sbpPlaceholder";
            // 
            // _sbpClientTasks
            // 
            this._sbpClientTasks.FitWidthToLayout = true;
            this._sbpClientTasks.Name = "_sbpClientTasks";
            this._sbpClientTasks.Text = "_sbpClientTasks";
            // 
            // _sbpServerName
            // 
            this._sbpServerName.FitWidthToLayout = true;
            this._sbpServerName.Name = "_sbpServerName";
            this._sbpServerName.Text = "_sbpServerName";
            // 
            // _worldsButtonsControl
            // 
            this._worldsButtonsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._buttonsGridBagLayout.SetConstraints(this._worldsButtonsControl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._worldsButtonsControl.Location = new System.Drawing.Point(0, 0);
            this._buttonsGridBagLayout.SetMinimumSize(this._worldsButtonsControl, new System.Drawing.Size(500, 30));
            this._worldsButtonsControl.Name = "_worldsButtonsControl";
            this._buttonsGridBagLayout.SetPreferredSize(this._worldsButtonsControl, new System.Drawing.Size(600, 30));
            this._worldsButtonsControl.Size = new System.Drawing.Size(585, 34);
            this._worldsButtonsControl.TabIndex = 0;
            this._worldsButtonsControl.Resize += new System.EventHandler(this._worldsButtonsControl_Resize);
            // 
            // _topPanel
            // 
            this._mainGridBagLayout.SetConstraints(this._topPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._topPanel.Controls.Add(this._mainMenu);
            this._topPanel.Controls.Add(this._buttonsPanel);
            this._topPanel.Location = new System.Drawing.Point(0, 0);
            this._mainGridBagLayout.SetMinimumSize(this._topPanel, new System.Drawing.Size(840, 58));
            this._topPanel.Name = "_topPanel";
            this._mainGridBagLayout.SetPreferredSize(this._topPanel, new System.Drawing.Size(840, 58));
            this._topPanel.Size = new System.Drawing.Size(824, 58);
            this._topPanel.TabIndex = 3;
            this._topPanel.Resize += new System.EventHandler(this._topPanel_Resize);
            // 
            // _buttonsPanel
            // 
            this._buttonsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(87)))), ((int)(((byte)(87)))), ((int)(((byte)(87)))));
            this._topGridBagLayout.SetConstraints(this._buttonsPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Fill, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonsPanel.Controls.Add(this._placeHolderPnl);
            this._buttonsPanel.Controls.Add(this._worldsButtonsControl);
            this._buttonsPanel.Controls.Add(this._launchPanel);
            this._buttonsPanel.Location = new System.Drawing.Point(0, 24);
            this._topGridBagLayout.SetMinimumSize(this._buttonsPanel, new System.Drawing.Size(544, 30));
            this._buttonsPanel.Name = "_buttonsPanel";
            this._topGridBagLayout.SetPreferredSize(this._buttonsPanel, new System.Drawing.Size(544, 30));
            this._buttonsPanel.Size = new System.Drawing.Size(824, 34);
            this._buttonsPanel.TabIndex = 1;
            this._buttonsPanel.Resize += new System.EventHandler(this._buttonsPanel_Resize);
            // 
            // _placeHolderPnl
            // 
            this._placeHolderPnl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(87)))), ((int)(((byte)(87)))), ((int)(((byte)(87)))));
            this._buttonsGridBagLayout.SetConstraints(this._placeHolderPnl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Fill, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._placeHolderPnl.Location = new System.Drawing.Point(585, 0);
            this._buttonsGridBagLayout.SetMinimumSize(this._placeHolderPnl, new System.Drawing.Size(200, 35));
            this._placeHolderPnl.Name = "_placeHolderPnl";
            this._buttonsGridBagLayout.SetPreferredSize(this._placeHolderPnl, new System.Drawing.Size(150, 35));
            this._placeHolderPnl.Size = new System.Drawing.Size(135, 34);
            this._placeHolderPnl.TabIndex = 2;
            // 
            // _topBorderLayout
            // 
            this._topBorderLayout.HGap = 0;
            this._topBorderLayout.VGap = 0;
            // 
            // _buttonsBorderLayout
            // 
            this._buttonsBorderLayout.HGap = 0;
            this._buttonsBorderLayout.VGap = 0;
            // 
            // _mainPanel
            // 
            this._mainPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this._mainGridBagLayout.SetConstraints(this._mainPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Fill, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._mainPanel.Controls.Add(this._testPanel);
            this._mainPanel.Controls.Add(this._minSizePanel);
            this._mainPanel.Location = new System.Drawing.Point(0, 58);
            this._mainGridBagLayout.SetMinimumSize(this._mainPanel, new System.Drawing.Size(0, 0));
            this._mainPanel.Name = "_mainPanel";
            this._mainGridBagLayout.SetPreferredSize(this._mainPanel, new System.Drawing.Size(0, 0));
            this._mainPanel.Size = new System.Drawing.Size(824, 295);
            this._mainPanel.TabIndex = 4;
            this._mainPanel.Paint += new System.Windows.Forms.PaintEventHandler(this._mainPanel_Paint);
            // 
            // _testPanel
            // 
            this._testPanel.BackColor = System.Drawing.Color.White;
            this._worldsGridBagLayout.SetConstraints(this._testPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Fill, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._testPanel.Controls.Add(this.backgroundImage);
            this._testPanel.Location = new System.Drawing.Point(0, 0);
            this._worldsGridBagLayout.SetMinimumSize(this._testPanel, new System.Drawing.Size(192, 88));
            this._testPanel.MinSize = new System.Drawing.Size(0, 0);
            this._testPanel.Name = "_testPanel";
            this._worldsGridBagLayout.SetPreferredSize(this._testPanel, new System.Drawing.Size(192, 88));
            this._testPanel.Size = new System.Drawing.Size(824, 295);
            this._testPanel.TabIndex = 0;
            // 
            // backgroundImage
            // 
            this.backgroundImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.gridBagLayout3.SetConstraints(this.backgroundImage, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.backgroundImage.Image = ((System.Drawing.Image)(resources.GetObject("backgroundImage.Image")));
            this.backgroundImage.Location = new System.Drawing.Point(772, 260);
            this.backgroundImage.Name = "backgroundImage";
            this.backgroundImage.Size = new System.Drawing.Size(52, 35);
            this.backgroundImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.backgroundImage.TabIndex = 0;
            this.backgroundImage.TabStop = false;
            // 
            // _minSizePanel
            // 
            this._worldsGridBagLayout.SetConstraints(this._minSizePanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Fill, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._minSizePanel.Location = new System.Drawing.Point(0, 0);
            this._worldsGridBagLayout.SetMinimumSize(this._minSizePanel, new System.Drawing.Size(192, 88));
            this._minSizePanel.MinSize = new System.Drawing.Size(0, 0);
            this._minSizePanel.Name = "_minSizePanel";
            this._worldsGridBagLayout.SetPreferredSize(this._minSizePanel, new System.Drawing.Size(192, 88));
            this._minSizePanel.Size = new System.Drawing.Size(824, 295);
            this._minSizePanel.TabIndex = 0;
            // 
            // _worldsGridBagLayout
            // 
            this._worldsGridBagLayout.ContainerControl = this._mainPanel;
            // 
            // _mainGridBagLayout
            // 
            this._mainGridBagLayout.ContainerControl = this;
            // 
            // _buttonsGridBagLayout
            // 
            this._buttonsGridBagLayout.ContainerControl = this._buttonsPanel;
            // 
            // _topGridBagLayout
            // 
            this._topGridBagLayout.ContainerControl = this._topPanel;
            // 
            // _minSizeGridBagLayout
            // 
            this._minSizeGridBagLayout.ContainerControl = this._minSizePanel;
            // 
            // tool1
            // 
            this.tool1.Image = ((System.Drawing.Image)(resources.GetObject("tool1.Image")));
            this.tool1.Name = "tool1";
            this.tool1.Text = "tool1";
            // 
            // gridBagLayout2
            // 
            this.gridBagLayout2.ContainerControl = this._launchPanel;
            // 
            // timer1
            // 
            this.timer1.Interval = 2000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // gridBagLayout3
            // 
            this.gridBagLayout3.ContainerControl = this._testPanel;
            // 
            // WorldsControlAbstract
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.Controls.Add(this._mainPanel);
            this.Controls.Add(this._topPanel);
            this.Controls.Add(this._statusBar);
            this.Name = "WorldsControlAbstract";
            this.Size = new System.Drawing.Size(824, 376);
            this.Load += new System.EventHandler(this.WorldsControlAbstract_Load);
            ((System.ComponentModel.ISupportInitialize)(this._mainMenu)).EndInit();
            this._launchPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._toolbar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._statusBar)).EndInit();
            this._topPanel.ResumeLayout(false);
            this._buttonsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._topBorderLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._buttonsBorderLayout)).EndInit();
            this._mainPanel.ResumeLayout(false);
            this._testPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._worldsGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._buttonsGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._topGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._minSizeGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout3)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

        private void _mainMenu_Click(object sender, System.EventArgs e)
        {

        }

        private void _mainPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {

        }

        private void WorldsControlAbstract_Load(object sender, System.EventArgs e)
        {
          // Starts the one-shot timer; its 2000 ms interval is set in InitializeComponent.
          timer1.Enabled = true;

        }

        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // Disabled first so the tick runs only once.
            timer1.Enabled = false;
            // Reveals the worlds panel underneath before subclasses enable their console.
            _testPanel.SendToBack();
            _EnableConsole();
        }

        /// <summary>
        /// Hook for subclasses; the base does nothing, and it runs once, about two seconds after
        /// Load.
        /// </summary>
        protected virtual void _EnableConsole() {}
	}
}
