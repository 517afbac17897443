/*
 * Shows a fixed-size dialog reporting a failed server connection and lets the user edit the host
 * and port before retrying. A BorderLayout docks the button row south and the content panel in the
 * center, and nested GridBagLayouts arrange the warning header and the server and port fields
 * inside it. A caller sets Host and Port, may call Localize to replace the designer texts, and
 * shows the form; the buttons' DialogResult values (OK and Cancel) become the form's result. On
 * Load the form is resized and focus moves to the server box.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.Reflection;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;


namespace Caltavex.UI.Common.Controls.Login
{
    public class ConnectionForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Outer size applied in the Load handler; it replaces the size that follows from the
        /// designer's ClientSize of 322 by 255.
        /// </summary>
        private const int DEFAULT_WIDTH = 328;
        private const int DEFAULT_HEIGHT = 280;

        private BorderLayout _mainBorderLayout;
        private System.Windows.Forms.Panel _bottomPanel;
        private System.Windows.Forms.Panel _centerPanel;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _connectBtn;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _bottomGridBagLayout;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _cancelBtn;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _centerGridBagLayout;
        private System.Windows.Forms.Panel _topInfoPanel;
        private System.Windows.Forms.Panel _bottomConnectionPanel;
        private System.Windows.Forms.Panel _placeHolder;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _topInfoGridBagLayout;
        private System.Windows.Forms.PictureBox _exclamationPictureBox;
        private System.Windows.Forms.Label _exclamationLbl;
        private System.Windows.Forms.Panel _topPlaceHolder;
        private System.Windows.Forms.Label _centerInfoLbl;
        private System.Windows.Forms.Label _serverPropertyLbl;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _bottomConnectionGridBagLayout;
        private System.Windows.Forms.Panel _bottomPlaceHolder;
        private System.Windows.Forms.Label _serverLbl;
        private Xceed.Editors.WinTextBox _serverTxtBox;
        private System.Windows.Forms.Label _portLbl;
        private Xceed.Editors.WinTextBox _portTxtBox;
        /// Summary
        /// Required designer variable.
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The icon is set after InitializeComponent, so it replaces any icon the designer code
        /// would assign.
        /// </summary>
        public ConnectionForm()
        {
            InitializeComponent ();
            Icon = ControlUtils.CompanyIcon;
        }
		
        /// Summary
        /// localize labels
        public void Localize()
        {
            // The resource base name is the executing assembly's name plus ".Strings"; each key
            // below has the same text as a constant in the nested Strings class.
            ResourceManager SRM = LocalizationUtils.OpenResource(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
            _connectBtn.Text = LocalizationUtils.GetString(SRM,"ReconnectForm_connectBtn");
            _serverLbl.Text = LocalizationUtils.GetString(SRM,"ReconnectForm_serverLbl");
            _cancelBtn.Text = LocalizationUtils.GetString(SRM,"ReconnectForm_cancelBtn");

            //Center Panel
            _serverPropertyLbl.Text = LocalizationUtils.GetString(SRM,"ReconnectForm_serverPropertyLbl");
            _portLbl.Text = LocalizationUtils.GetString(SRM,"ReconnectForm_portLbl");
            _centerInfoLbl.Text = LocalizationUtils.GetString(SRM,"ReconnectForm_centerInfoLbl");
            _exclamationLbl.Text = LocalizationUtils.GetString(SRM,"ReconnectForm_exclamationLbl");
            // Runs last and overwrites the designer title "ReconnectForm" with the localized
            // title.
            this.Text = LocalizationUtils.GetString(SRM,"ReconnectForm");
            
        }

        public string Host 
        {
            // Returns the text exactly as typed, without trimming, so an empty box gives an empty
            // string.
            get { return _serverTxtBox.Text; }
            set 
            {
                // Null is rejected here; an empty string is accepted and clears the box.
                if (value == null) 
                    throw new System.ArgumentNullException("Host");
                _serverTxtBox.Text = value;
            }
        }

        public int Port 
        {
            // Parses the box text on every read, so empty or non-numeric text throws
            // FormatException and a value beyond Int32 throws OverflowException; "8080" gives
            // 8080.
            get { return Int32.Parse(_portTxtBox.Text); }
            // Writes the decimal form, so setting 443 shows "443" and a later read returns 443.
            set { _portTxtBox.Text = value.ToString(); }
        }


        /// Summary
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ResourceManager resources = new System.Resources.ResourceManager(typeof(ConnectionForm));
            this._mainBorderLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this._bottomPanel = new System.Windows.Forms.Panel();
            this._connectBtn = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._cancelBtn = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._centerPanel = new System.Windows.Forms.Panel();
            this._placeHolder = new System.Windows.Forms.Panel();
            this._bottomConnectionPanel = new System.Windows.Forms.Panel();
            this._serverTxtBox = new Xceed.Editors.WinTextBox();
            this._serverLbl = new System.Windows.Forms.Label();
            this._serverPropertyLbl = new System.Windows.Forms.Label();
            this._bottomPlaceHolder = new System.Windows.Forms.Panel();
            this._portLbl = new System.Windows.Forms.Label();
            this._portTxtBox = new Xceed.Editors.WinTextBox();
            this._topInfoPanel = new System.Windows.Forms.Panel();
            this._centerInfoLbl = new System.Windows.Forms.Label();
            this._exclamationLbl = new System.Windows.Forms.Label();
            this._exclamationPictureBox = new System.Windows.Forms.PictureBox();
            this._topPlaceHolder = new System.Windows.Forms.Panel();
            this._bottomGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._centerGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._topInfoGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._bottomConnectionGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._mainBorderLayout)).BeginInit();
            this._bottomPanel.SuspendLayout();
            this._centerPanel.SuspendLayout();
            this._bottomConnectionPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._serverTxtBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._portTxtBox)).BeginInit();
            this._topInfoPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._bottomGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._centerGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._topInfoGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._bottomConnectionGridBagLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // _mainBorderLayout
            // 
            this._mainBorderLayout.BottomMargin = 10;
            this._mainBorderLayout.ContainerControl = this;
            this._mainBorderLayout.HGap = 0;
            this._mainBorderLayout.HorzFarMargin = 15;
            this._mainBorderLayout.HorzNearMargin = 15;
            this._mainBorderLayout.TopMargin = 20;
            this._mainBorderLayout.VGap = 0;
            // 
            // _bottomPanel
            // 
            this._bottomPanel.Controls.Add(this._connectBtn);
            this._bottomPanel.Controls.Add(this._cancelBtn);
            this._bottomPanel.Location = new System.Drawing.Point(15, 213);
            this._bottomPanel.Name = "_bottomPanel";
            this._mainBorderLayout.SetPosition(this._bottomPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.South);
            this._mainBorderLayout.SetPreferredSize(this._bottomPanel, new System.Drawing.Size(200, 32));
            this._bottomPanel.Size = new System.Drawing.Size(292, 32);
            this._bottomPanel.TabIndex = 0;
            // 
            // _connectBtn
            // 
            this._connectBtn.AutoSize = true;
            this._bottomGridBagLayout.SetConstraints(this._connectBtn, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
            this._connectBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._connectBtn.HGap = 15;
            this._connectBtn.Location = new System.Drawing.Point(133, 4);
            this._connectBtn.Name = "_connectBtn";
            this._connectBtn.Size = new System.Drawing.Size(73, 23);
            this._connectBtn.TabIndex = 0;
            this._connectBtn.Text = "Connect";
            this._connectBtn.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            this._connectBtn.Click += new System.EventHandler(this._connectBtn_Click);
            // 
            // _cancelBtn
            // 
            this._cancelBtn.AutoSize = true;
            this._bottomGridBagLayout.SetConstraints(this._cancelBtn, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
            this._cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelBtn.HGap = 15;
            this._cancelBtn.Location = new System.Drawing.Point(226, 4);
            this._cancelBtn.Name = "_cancelBtn";
            this._cancelBtn.Size = new System.Drawing.Size(66, 23);
            this._cancelBtn.TabIndex = 0;
            this._cancelBtn.Text = "Cancel";
            this._cancelBtn.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            // 
            // _centerPanel
            // 
            this._centerPanel.Controls.Add(this._placeHolder);
            this._centerPanel.Controls.Add(this._bottomConnectionPanel);
            this._centerPanel.Controls.Add(this._topInfoPanel);
            this._centerPanel.Location = new System.Drawing.Point(15, 20);
            this._centerPanel.Name = "_centerPanel";
            this._mainBorderLayout.SetPosition(this._centerPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            this._mainBorderLayout.SetPreferredSize(this._centerPanel, new System.Drawing.Size(200, 100));
            this._centerPanel.Size = new System.Drawing.Size(292, 193);
            this._centerPanel.TabIndex = 1;
            // 
            // _placeHolder
            // 
            this._centerGridBagLayout.SetConstraints(this._placeHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._placeHolder.Location = new System.Drawing.Point(98, 185);
            this._placeHolder.Name = "_placeHolder";
            this._centerGridBagLayout.SetPreferredSize(this._placeHolder, new System.Drawing.Size(96, 2));
            this._placeHolder.Size = new System.Drawing.Size(96, 2);
            this._placeHolder.TabIndex = 2;
            // 
            // _bottomConnectionPanel
            // 
            this._centerGridBagLayout.SetConstraints(this._bottomConnectionPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
            this._bottomConnectionPanel.Controls.Add(this._serverTxtBox);
            this._bottomConnectionPanel.Controls.Add(this._serverLbl);
            this._bottomConnectionPanel.Controls.Add(this._serverPropertyLbl);
            this._bottomConnectionPanel.Controls.Add(this._bottomPlaceHolder);
            this._bottomConnectionPanel.Controls.Add(this._portLbl);
            this._bottomConnectionPanel.Controls.Add(this._portTxtBox);
            this._bottomConnectionPanel.Location = new System.Drawing.Point(0, 95);
            this._centerGridBagLayout.SetMinimumSize(this._bottomConnectionPanel, new System.Drawing.Size(128, 85));
            this._bottomConnectionPanel.Name = "_bottomConnectionPanel";
            this._centerGridBagLayout.SetPreferredSize(this._bottomConnectionPanel, new System.Drawing.Size(128, 85));
            this._bottomConnectionPanel.Size = new System.Drawing.Size(292, 85);
            this._bottomConnectionPanel.TabIndex = 1;
            // 
            // _serverTxtBox
            // 
            this._bottomConnectionGridBagLayout.SetConstraints(this._serverTxtBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this._serverTxtBox.Controls.Add(this._serverTxtBox.TextBoxArea);
            this._serverTxtBox.DropDownButton = null;
            this._serverTxtBox.Location = new System.Drawing.Point(96, 30);
            this._bottomConnectionGridBagLayout.SetMinimumSize(this._serverTxtBox, new System.Drawing.Size(216, 20));
            this._serverTxtBox.Name = "_serverTxtBox";
            this._bottomConnectionGridBagLayout.SetPreferredSize(this._serverTxtBox, new System.Drawing.Size(216, 20));
            this._serverTxtBox.Size = new System.Drawing.Size(196, 20);
            this._serverTxtBox.TabIndex = 5;
            this._serverTxtBox.TextBoxArea.Name = "";
            this._serverTxtBox.TextBoxArea.TabIndex = 0;
            this._serverTxtBox.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            // 
            // _serverLbl
            // 
            this._serverLbl.AutoSize = true;
            this._bottomConnectionGridBagLayout.SetConstraints(this._serverLbl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this._serverLbl.Location = new System.Drawing.Point(0, 32);
            this._serverLbl.Name = "_serverLbl";
            this._serverLbl.Size = new System.Drawing.Size(74, 16);
            this._serverLbl.TabIndex = 4;
            this._serverLbl.Text = "Server Name:";
            // 
            // _serverPropertyLbl
            // 
            this._bottomConnectionGridBagLayout.SetConstraints(this._serverPropertyLbl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this._serverPropertyLbl.Location = new System.Drawing.Point(0, 0);
            this._bottomConnectionGridBagLayout.SetMinimumSize(this._serverPropertyLbl, new System.Drawing.Size(288, 20));
            this._serverPropertyLbl.Name = "_serverPropertyLbl";
            this._bottomConnectionGridBagLayout.SetPreferredSize(this._serverPropertyLbl, new System.Drawing.Size(288, 20));
            this._serverPropertyLbl.Size = new System.Drawing.Size(292, 20);
            this._serverPropertyLbl.TabIndex = 3;
            this._serverPropertyLbl.Text = "Please enter Server Properties:";
            this._serverPropertyLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _bottomPlaceHolder
            // 
            this._bottomConnectionGridBagLayout.SetConstraints(this._bottomPlaceHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._bottomPlaceHolder.Location = new System.Drawing.Point(0, 81);
            this._bottomPlaceHolder.Name = "_bottomPlaceHolder";
            this._bottomConnectionGridBagLayout.SetPreferredSize(this._bottomPlaceHolder, new System.Drawing.Size(96, 2));
            this._bottomPlaceHolder.Size = new System.Drawing.Size(96, 2);
            this._bottomPlaceHolder.TabIndex = 2;
            // 
            // _portLbl
            // 
            this._portLbl.AutoSize = true;
            this._bottomConnectionGridBagLayout.SetConstraints(this._portLbl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._portLbl.Location = new System.Drawing.Point(0, 62);
            this._portLbl.Name = "_portLbl";
            this._portLbl.Size = new System.Drawing.Size(28, 16);
            this._portLbl.TabIndex = 4;
            this._portLbl.Text = "Port:";
            // 
            // _portTxtBox
            // 
            this._bottomConnectionGridBagLayout.SetConstraints(this._portTxtBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 00), 0, 0, false));
            this._portTxtBox.Controls.Add(this._portTxtBox.TextBoxArea);
            this._portTxtBox.DropDownButton = null;
            this._portTxtBox.Location = new System.Drawing.Point(96, 60);
            this._bottomConnectionGridBagLayout.SetMinimumSize(this._portTxtBox, new System.Drawing.Size(80, 20));
            this._portTxtBox.Name = "_portTxtBox";
            this._bottomConnectionGridBagLayout.SetPreferredSize(this._portTxtBox, new System.Drawing.Size(80, 20));
            this._portTxtBox.Size = new System.Drawing.Size(80, 20);
            this._portTxtBox.TabIndex = 5;
            this._portTxtBox.TextBoxArea.Name = "";
            this._portTxtBox.TextBoxArea.TabIndex = 0;
            this._portTxtBox.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            // 
            // _topInfoPanel
            // 
            this._centerGridBagLayout.SetConstraints(this._topInfoPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._topInfoPanel.Controls.Add(this._centerInfoLbl);
            this._topInfoPanel.Controls.Add(this._exclamationLbl);
            this._topInfoPanel.Controls.Add(this._exclamationPictureBox);
            this._topInfoPanel.Controls.Add(this._topPlaceHolder);
            this._topInfoPanel.Location = new System.Drawing.Point(0, 0);
            this._centerGridBagLayout.SetMinimumSize(this._topInfoPanel, new System.Drawing.Size(200, 90));
            this._topInfoPanel.Name = "_topInfoPanel";
            this._centerGridBagLayout.SetPreferredSize(this._topInfoPanel, new System.Drawing.Size(200, 90));
            this._topInfoPanel.Size = new System.Drawing.Size(292, 90);
            this._topInfoPanel.TabIndex = 0;
            // 
            // _centerInfoLbl
            // 
            this._topInfoGridBagLayout.SetConstraints(this._centerInfoLbl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._centerInfoLbl.Location = new System.Drawing.Point(0, 44);
            this._topInfoGridBagLayout.SetMinimumSize(this._centerInfoLbl, new System.Drawing.Size(239, 34));
            this._centerInfoLbl.Name = "_centerInfoLbl";
            this._topInfoGridBagLayout.SetPreferredSize(this._centerInfoLbl, new System.Drawing.Size(239, 34));
            this._centerInfoLbl.Size = new System.Drawing.Size(292, 34);
            this._centerInfoLbl.TabIndex = 3;
            this._centerInfoLbl.Text = "Server is unavilable or wrong server name:";
            this._centerInfoLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _exclamationLbl
            // 
            this._topInfoGridBagLayout.SetConstraints(this._exclamationLbl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this._exclamationLbl.Location = new System.Drawing.Point(39, 0);
            this._topInfoGridBagLayout.SetMinimumSize(this._exclamationLbl, new System.Drawing.Size(112, 34));
            this._exclamationLbl.Name = "_exclamationLbl";
            this._topInfoGridBagLayout.SetPreferredSize(this._exclamationLbl, new System.Drawing.Size(112, 34));
            this._exclamationLbl.Size = new System.Drawing.Size(253, 34);
            this._exclamationLbl.TabIndex = 1;
            this._exclamationLbl.Text = "Could not connect to server";
            this._exclamationLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _exclamationPictureBox
            // 
            this._topInfoGridBagLayout.SetConstraints(this._exclamationPictureBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 10), 0, 0, false));
            this._exclamationPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("_exclamationPictureBox.Image")));
            this._exclamationPictureBox.Location = new System.Drawing.Point(0, 0);
            this._topInfoGridBagLayout.SetMinimumSize(this._exclamationPictureBox, new System.Drawing.Size(34, 34));
            this._exclamationPictureBox.Name = "_exclamationPictureBox";
            this._topInfoGridBagLayout.SetPreferredSize(this._exclamationPictureBox, new System.Drawing.Size(34, 34));
            this._exclamationPictureBox.Size = new System.Drawing.Size(34, 34);
            this._exclamationPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this._exclamationPictureBox.TabIndex = 0;
            this._exclamationPictureBox.TabStop = false;
            // 
            // _topPlaceHolder
            // 
            this._topInfoGridBagLayout.SetConstraints(this._topPlaceHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._topPlaceHolder.Location = new System.Drawing.Point(11, 83);
            this._topPlaceHolder.Name = "_topPlaceHolder";
            this._topPlaceHolder.Size = new System.Drawing.Size(16, 2);
            this._topPlaceHolder.TabIndex = 2;
            // 
            // _bottomGridBagLayout
            // 
            this._bottomGridBagLayout.ContainerControl = this._bottomPanel;
            // 
            // _centerGridBagLayout
            // 
            this._centerGridBagLayout.ContainerControl = this._centerPanel;
            // 
            // _topInfoGridBagLayout
            // 
            this._topInfoGridBagLayout.ContainerControl = this._topInfoPanel;
            // 
            // _bottomConnectionGridBagLayout
            // 
            this._bottomConnectionGridBagLayout.ContainerControl = this._bottomConnectionPanel;
            // 
            // ConnectionForm
            // 
            this.AcceptButton = this._connectBtn;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this._cancelBtn;
            this.ClientSize = new System.Drawing.Size(322, 255);            
            this.Controls.Add(this._centerPanel);
            this.Controls.Add(this._bottomPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ServerConnectionForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ReconnectForm";
            this.Load += new System.EventHandler(this.ReconnectForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this._mainBorderLayout)).EndInit();
            this._bottomPanel.ResumeLayout(false);
            this._centerPanel.ResumeLayout(false);
            this._bottomConnectionPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._serverTxtBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._portTxtBox)).EndInit();
            this._topInfoPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._bottomGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._centerGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._topInfoGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._bottomConnectionGridBagLayout)).EndInit();
            this.ResumeLayout(false);

        }
               
        private void _connectBtn_Click(object sender, System.EventArgs e)
        {
            // Close ends the dialog; the OK result comes from the button's DialogResult set in
            // InitializeComponent.
            this.Close();
        }
        
        private void ReconnectForm_Load(object sender, System.EventArgs e)
        {
            // Applied at Load, so the size is 328 by 280 every time the form opens, whatever size
            // the layout code produced.
            this.Size = new Size(DEFAULT_WIDTH, DEFAULT_HEIGHT);
            // Focus starts in the server box so the user can correct the host name right away.
            this.ActiveControl = _serverTxtBox;
        }

        /// Summary
        /// Clean up any resources being used.
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // components holds the four GridBagLayouts and the BorderLayout, which were
                // created with this container, so disposing it releases them.
                if (components != null) 
                {
                    components.Dispose();
                }
                
            }
            base.Dispose( disposing );
        }
        /// <summary>
        /// Resource key names, each constant equal to its own name.
        /// </summary>
        private class Strings
        {
            public const string ReconnectForm = "ReconnectForm";
            public const string ReconnectForm_connectBtn = "ReconnectForm_connectBtn";
            public const string ReconnectForm_cancelBtn = "ReconnectForm_cancelBtn";
            public const string ReconnectForm_serverLbl = "ReconnectForm_serverLbl";
            public const string ReconnectForm_serverPropertyLbl = "ReconnectForm_serverPropertyLbl";
            public const string ReconnectForm_portLbl = "ReconnectForm_portLbl";
            public const string ReconnectForm_centerInfoLbl = "ReconnectForm_centerInfoLbl";
            public const string ReconnectForm_exclamationLbl = "ReconnectForm_exclamationLbl";
        }
    }
}
