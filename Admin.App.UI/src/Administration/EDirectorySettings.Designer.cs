namespace Caltavex.Protector.Admin.App.UI.Administration
{
    partial class EDirectorySettings
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._serverLabel = new System.Windows.Forms.Label();
            this._userLabel = new System.Windows.Forms.Label();
            this._userExampleLabel = new System.Windows.Forms.Label();
            this._passwordLabel = new System.Windows.Forms.Label();
            this._baseDn = new Xceed.Editors.WinTextBox();
            this._baseDnExampleLabel = new System.Windows.Forms.Label();
            this._baseDnCheckBox = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this._isSecuredCheckBox = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this._placeHolder = new System.Windows.Forms.Panel();
            this._serverTextBox = new Xceed.Editors.WinTextBox();
            this._userTextBox = new Xceed.Editors.WinTextBox();
            this._passwordTextBox = new Xceed.Editors.WinTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._baseDn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._serverTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._userTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._passwordTextBox)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayout1
            // 
            this.gridBagLayout1.ContainerControl = this;
            // 
            // _serverLabel
            // 
            this.gridBagLayout1.SetConstraints(this._serverLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
            this._serverLabel.AutoSize = true;
            this._serverLabel.Location = new System.Drawing.Point(0, 7);
            this._serverLabel.Name = "_serverLabel";
            this._serverLabel.Size = new System.Drawing.Size(70, 16);
            this._serverLabel.TabIndex = 0;
            this._serverLabel.Text = "_serverLabel";
            // 
            // _userLabel
            // 
            this.gridBagLayout1.SetConstraints(this._userLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this._userLabel.AutoSize = true;
            this._userLabel.Location = new System.Drawing.Point(0, 37);
            this._userLabel.Name = "_userLabel";
            this._userLabel.Size = new System.Drawing.Size(60, 16);
            this._userLabel.TabIndex = 1;
            this._userLabel.Text = "_userLabel";
            // 
            // _userExampleLabel
            // 
            this.gridBagLayout1.SetConstraints(this._userExampleLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
            this._userExampleLabel.AutoSize = true;
            this._userExampleLabel.Location = new System.Drawing.Point(87, 60);
            this._userExampleLabel.Name = "_userExampleLabel";
            this._userExampleLabel.Size = new System.Drawing.Size(104, 16);
            this._userExampleLabel.TabIndex = 2;
            this._userExampleLabel.Text = "_userExampleLabel";
            // 
            // _passwordLabel
            // 
            this.gridBagLayout1.SetConstraints(this._passwordLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this._passwordLabel.AutoSize = true;
            this._passwordLabel.Location = new System.Drawing.Point(0, 88);
            this._passwordLabel.Name = "_passwordLabel";
            this._passwordLabel.Size = new System.Drawing.Size(87, 16);
            this._passwordLabel.TabIndex = 3;
            this._passwordLabel.Text = "_passwordLabel";
            // 
            // _baseDn
            // 
            this.gridBagLayout1.SetConstraints(this._baseDn, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 2, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(15, 10, 0, 0), 0, 0, false));
            this._baseDn.Controls.Add(this._baseDn.TextBoxArea);
            this._baseDn.DropDownButton = null;
            this._baseDn.Enabled = false;
            this._baseDn.Location = new System.Drawing.Point(15, 145);
            this.gridBagLayout1.SetMinimumSize(this._baseDn, new System.Drawing.Size(216, 20));
            this._baseDn.Name = "_baseDn";
            this.gridBagLayout1.SetPreferredSize(this._baseDn, new System.Drawing.Size(216, 20));
            this._baseDn.Size = new System.Drawing.Size(297, 20);
            this._baseDn.TabIndex = 5;
            this._baseDn.TextBoxArea.Name = "";
            this._baseDn.TextBoxArea.TabIndex = 0;
            this._baseDn.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // _baseDnExampleLabel
            // 
            this.gridBagLayout1.SetConstraints(this._baseDnExampleLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 5, 0, 0), 0, 0, false));
            this._baseDnExampleLabel.AutoSize = true;
            this._baseDnExampleLabel.Enabled = false;
            this._baseDnExampleLabel.Location = new System.Drawing.Point(15, 170);
            this._baseDnExampleLabel.Name = "_baseDnExampleLabel";
            this._baseDnExampleLabel.Size = new System.Drawing.Size(121, 16);
            this._baseDnExampleLabel.TabIndex = 5;
            this._baseDnExampleLabel.Text = "_baseDnExampleLabel";
            // 
            // _baseDnCheckBox
            // 
            this.gridBagLayout1.SetConstraints(this._baseDnCheckBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this._baseDnCheckBox.AutoSize = true;
            this._baseDnCheckBox.Checked = false;
            this._baseDnCheckBox.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this._baseDnCheckBox.HGap = 6;
            this._baseDnCheckBox.Location = new System.Drawing.Point(0, 116);
            this._baseDnCheckBox.Name = "_baseDnCheckBox";
            this._baseDnCheckBox.Size = new System.Drawing.Size(131, 19);
            this._baseDnCheckBox.TabIndex = 4;
            this._baseDnCheckBox.Text = "_baseDnCheckBox";
            this._baseDnCheckBox.UIStyle = Xceed.UI.UIStyle.Office2003;
            this._baseDnCheckBox.CheckedChanged += new System.EventHandler(this._baseDnCheckBox_CheckedChanged);
            // 
            // _isSecuredCheckBox
            // 
            this.gridBagLayout1.SetConstraints(this._isSecuredCheckBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this._isSecuredCheckBox.AutoSize = true;
            this._isSecuredCheckBox.Checked = false;
            this._isSecuredCheckBox.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this._isSecuredCheckBox.HGap = 6;
            this._isSecuredCheckBox.Location = new System.Drawing.Point(0, 116);
            this._isSecuredCheckBox.Name = "_isSecuredCheckBox";
            this._isSecuredCheckBox.Size = new System.Drawing.Size(131, 19);
            this._isSecuredCheckBox.TabIndex = 3;
            this._isSecuredCheckBox.Text = "_isSecuredCheckBox";
            this._isSecuredCheckBox.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // _placeHolder
            // 
            this.gridBagLayout1.SetConstraints(this._placeHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 8, 2, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._placeHolder.Location = new System.Drawing.Point(0, 186);
            this.gridBagLayout1.SetMinimumSize(this._placeHolder, new System.Drawing.Size(191, 100));
            this._placeHolder.Name = "_placeHolder";
            this.gridBagLayout1.SetPreferredSize(this._placeHolder, new System.Drawing.Size(191, 100));
            this._placeHolder.Size = new System.Drawing.Size(312, 46);
            this._placeHolder.TabIndex = 7;
            // 
            // _serverTextBox
            // 
            this.gridBagLayout1.SetConstraints(this._serverTextBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 5, 0, 0), 0, 0, false));
            this._serverTextBox.Controls.Add(this._serverTextBox.TextBoxArea);
            this._serverTextBox.DropDownButton = null;
            this._serverTextBox.Location = new System.Drawing.Point(92, 5);
            this.gridBagLayout1.SetMinimumSize(this._serverTextBox, new System.Drawing.Size(216, 20));
            this._serverTextBox.Name = "_serverTextBox";
            this.gridBagLayout1.SetPreferredSize(this._serverTextBox, new System.Drawing.Size(216, 20));
            this._serverTextBox.Size = new System.Drawing.Size(220, 20);
            this._serverTextBox.TabIndex = 0;
            this._serverTextBox.TextBoxArea.Name = "";
            this._serverTextBox.TextBoxArea.TabIndex = 0;
            this._serverTextBox.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // _userTextBox
            // 
            this.gridBagLayout1.SetConstraints(this._userTextBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 10, 0, 0), 0, 0, false));
            this._userTextBox.Controls.Add(this._userTextBox.TextBoxArea);
            this._userTextBox.DropDownButton = null;
            this._userTextBox.Location = new System.Drawing.Point(92, 35);
            this.gridBagLayout1.SetMinimumSize(this._userTextBox, new System.Drawing.Size(216, 20));
            this._userTextBox.Name = "_userTextBox";
            this.gridBagLayout1.SetPreferredSize(this._userTextBox, new System.Drawing.Size(216, 20));
            this._userTextBox.Size = new System.Drawing.Size(220, 20);
            this._userTextBox.TabIndex = 1;
            this._userTextBox.TextBoxArea.Name = "";
            this._userTextBox.TextBoxArea.TabIndex = 0;
            this._userTextBox.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // _passwordTextBox
            // 
            this.gridBagLayout1.SetConstraints(this._passwordTextBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 10, 0, 0), 0, 0, false));
            this._passwordTextBox.Controls.Add(this._passwordTextBox.TextBoxArea);
            this._passwordTextBox.DropDownButton = null;
            this._passwordTextBox.Location = new System.Drawing.Point(92, 86);
            this.gridBagLayout1.SetMinimumSize(this._passwordTextBox, new System.Drawing.Size(216, 20));
            this._passwordTextBox.Name = "_passwordTextBox";
            this.gridBagLayout1.SetPreferredSize(this._passwordTextBox, new System.Drawing.Size(216, 20));
            this._passwordTextBox.Size = new System.Drawing.Size(220, 20);
            this._passwordTextBox.TabIndex = 2;
            this._passwordTextBox.TextBoxArea.Name = "";
            this._passwordTextBox.TextBoxArea.PasswordChar = '*';
            this._passwordTextBox.TextBoxArea.TabIndex = 0;
            this._passwordTextBox.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // EDirectorySettings
            // 
            this.Controls.Add(this._passwordTextBox);
            this.Controls.Add(this._userTextBox);
            this.Controls.Add(this._serverTextBox);
            this.Controls.Add(this._placeHolder);
            this.Controls.Add(this._baseDnCheckBox);
            this.Controls.Add(this._isSecuredCheckBox);
            this.Controls.Add(this._baseDnExampleLabel);
            this.Controls.Add(this._baseDn);
            this.Controls.Add(this._passwordLabel);
            this.Controls.Add(this._userExampleLabel);
            this.Controls.Add(this._userLabel);
            this.Controls.Add(this._serverLabel);
            this.Name = "EDirectorySettings";
            this.Size = new System.Drawing.Size(312, 232);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._baseDn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._serverTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._userTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._passwordTextBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
        private System.Windows.Forms.Label _serverLabel;
        private System.Windows.Forms.Label _userLabel;
        private System.Windows.Forms.Label _userExampleLabel;
        private System.Windows.Forms.Label _passwordLabel;
        private Xceed.Editors.WinTextBox _baseDn;
        private System.Windows.Forms.Label _baseDnExampleLabel;
        private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox _baseDnCheckBox;
        private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox _isSecuredCheckBox;
        private System.Windows.Forms.Panel _placeHolder;
        private Xceed.Editors.WinTextBox _serverTextBox;
        private Xceed.Editors.WinTextBox _userTextBox;
        private Xceed.Editors.WinTextBox _passwordTextBox;
    }
}
