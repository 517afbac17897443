namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls
{
    partial class PriorityListbox
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gblControl_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.moveDownButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.moveUpButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.listbox_ = new System.Windows.Forms.ListBox();
            this.panelUpDownButtons_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.gblUpDownButtons_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gblControl_)).BeginInit();
            this.panelUpDownButtons_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gblUpDownButtons_)).BeginInit();
            this.SuspendLayout();
            // 
            // gblControl_
            // 
            this.gblControl_.ContainerControl = this;
            // 
            // moveDownButton_
            // 
            this.moveDownButton_.AutoSize = true;
            this.moveDownButton_.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Narrow, Xceed.Editors.ButtonImageType.DownArrow);
            this.gblUpDownButtons_.SetConstraints(this.moveDownButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.moveDownButton_.HGap = 15;
            this.moveDownButton_.Location = new System.Drawing.Point(3, 178);
            this.moveDownButton_.Name = "_moveDownButton";
            this.moveDownButton_.Size = new System.Drawing.Size(25, 25);
            this.moveDownButton_.TabIndex = 5;
            this.moveDownButton_.UIStyle = Xceed.UI.UIStyle.Office2007;
            this.moveDownButton_.Click += new System.EventHandler(this.moveDownButton_Click_);
            // 
            // moveUpButton_
            // 
            this.moveUpButton_.AutoSize = true;
            this.moveUpButton_.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Narrow, Xceed.Editors.ButtonImageType.UpArrow);
            this.gblUpDownButtons_.SetConstraints(this.moveUpButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.moveUpButton_.HGap = 15;
            this.moveUpButton_.Location = new System.Drawing.Point(3, 153);
            this.moveUpButton_.Name = "_moveUpButton";
            this.moveUpButton_.Size = new System.Drawing.Size(25, 25);
            this.moveUpButton_.TabIndex = 4;
            this.moveUpButton_.UIStyle = Xceed.UI.UIStyle.Office2007;
            this.moveUpButton_.Click += new System.EventHandler(this.moveUpButton_Click_);
            // 
            // listbox_
            // 
            this.gblControl_.SetConstraints(this.listbox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.listbox_.FormattingEnabled = true;
            this.listbox_.HorizontalScrollbar = true;
            this.listbox_.Location = new System.Drawing.Point(0, 0);
            this.listbox_.Name = "_listbox";
            this.listbox_.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listbox_.Size = new System.Drawing.Size(244, 355);
            this.listbox_.TabIndex = 10;
            this.listbox_.SelectedIndexChanged += new System.EventHandler(this.listbox_SelectedIndexChanged_);
            // 
            // panelUpDownButtons_
            // 
            this.gblControl_.SetConstraints(this.panelUpDownButtons_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panelUpDownButtons_.Controls.Add(this.moveDownButton_);
            this.panelUpDownButtons_.Controls.Add(this.moveUpButton_);
            this.panelUpDownButtons_.Location = new System.Drawing.Point(244, 0);
            this.panelUpDownButtons_.Name = "_panelUpDownButtons";
            this.panelUpDownButtons_.PreferredSize = new System.Drawing.Size(31, 356);
            this.panelUpDownButtons_.Size = new System.Drawing.Size(31, 356);
            this.panelUpDownButtons_.TabIndex = 9;
            // 
            // gblUpDownButtons_
            // 
            this.gblUpDownButtons_.ContainerControl = this.panelUpDownButtons_;
            // 
            // PriorityListbox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listbox_);
            this.Controls.Add(this.panelUpDownButtons_);
            this.MinimumSize = new System.Drawing.Size(70, 100);
            this.Name = "PriorityListbox";
            this.Size = new System.Drawing.Size(275, 356);
            ((System.ComponentModel.ISupportInitialize)(this.gblControl_)).EndInit();
            this.panelUpDownButtons_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gblUpDownButtons_)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblControl_;
        private System.Windows.Forms.ListBox listbox_;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel panelUpDownButtons_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton moveDownButton_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton moveUpButton_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblUpDownButtons_;
    }
}
