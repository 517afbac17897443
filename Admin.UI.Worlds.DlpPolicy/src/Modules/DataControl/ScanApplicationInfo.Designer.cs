namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    partial class ScanApplicationInfo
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._buttonAct = new System.Windows.Forms.Button();
            this.layoutLabel1 = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.layoutLabel2 = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _buttonAct
            // 
            this._buttonAct.Location = new System.Drawing.Point(142, 160);
            this._buttonAct.Name = "_buttonAct";
            this._buttonAct.Size = new System.Drawing.Size(179, 60);
            this._buttonAct.TabIndex = 0;
            this._buttonAct.Text = "Choose the Generated CSV file";
            this._buttonAct.UseVisualStyleBackColor = true;
            this._buttonAct.Click += new System.EventHandler(this.button1_Click);
            // 
            // layoutLabel1
            // 
            this.layoutLabel1.AutoSize = true;
            this.layoutLabel1.Location = new System.Drawing.Point(21, 9);
            this.layoutLabel1.Name = "layoutLabel1";
            this.layoutLabel1.Size = new System.Drawing.Size(0, 13);
            this.layoutLabel1.TabIndex = 1;
            // 
            // layoutLabel2
            // 
            this.layoutLabel2.AutoSize = true;
            this.layoutLabel2.Location = new System.Drawing.Point(12, 56);
            this.layoutLabel2.Name = "layoutLabel2";
            this.layoutLabel2.Size = new System.Drawing.Size(0, 13);
            this.layoutLabel2.TabIndex = 2;
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.LinkArea = new System.Windows.Forms.LinkArea(0, 45);
            this.linkLabel1.Location = new System.Drawing.Point(113, 15);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(224, 13);
            this.linkLabel1.TabIndex = 3;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Tag = "http://download.sysinternals.com/Files/Sigcheck.zip";
            this.linkLabel1.Text = "Click here to download the 'sigcheck' program";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.Color.FromArgb(222, 223, 226);
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.textBox1.Location = new System.Drawing.Point(44, 31);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(398, 123);
            this.textBox1.TabIndex = 4;
            this.textBox1.Text = "This screen allows importing of CSV files generates by 'sigcheck' using the command line option:  \r\nsigcheck.exe  -v -h -s -e path_to_start_scan_from > output_file_name.CSV";
            // 
            // ScanApplicationInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(222, 223, 226);
            this.ClientSize = new System.Drawing.Size(489, 236);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.layoutLabel2);
            this.Controls.Add(this.layoutLabel1);
            this.Controls.Add(this._buttonAct);
            this.Name = "ScanApplicationInfo";
            this.Text = "ScanApplicationInfo";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button _buttonAct;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel layoutLabel1;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel layoutLabel2;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.TextBox textBox1;
    }
}
