using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.Protector.Admin.App.UI.Controls
{
    partial class ChallengeBlockControl
    {
        private GridBagLayout _controlLayoutMgr;
        private CaltavexWinTextBox _txtBlock;
        private PictureBox _validationPictureBox;
        private IContainer components;

        /// <summary>
        /// The text box sits in grid column 0 and the status image in column 1, both anchored west.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            _controlLayoutMgr = new GridBagLayout(components);
            _txtBlock = new CaltavexWinTextBox();
            _validationPictureBox = new PictureBox();
            ((ISupportInitialize)(_controlLayoutMgr)).BeginInit();
            ((ISupportInitialize)(_txtBlock)).BeginInit();
            ((ISupportInitialize)(_validationPictureBox)).BeginInit();
            SuspendLayout();
            // 
            // _controlLayoutMgr
            // 
            _controlLayoutMgr.BottomMargin = 5;
            _controlLayoutMgr.ContainerControl = this;
            _controlLayoutMgr.HorzFarMargin = 5;
            _controlLayoutMgr.HorzNearMargin = 5;
            _controlLayoutMgr.TopMargin = 5;
            // 
            // _txtBlock
            // 
            _controlLayoutMgr.SetConstraints(_txtBlock, new GridBagConstraints(0, 0, 1, 1, 0.0, 1.0, AnchorTypes.West, FillType.None, new Insets(0, 0, 5, 0), 0, 0, false));
            _txtBlock.DropDownButton = null;
            _txtBlock.Location = new Point(44, 5);
            _txtBlock.Name = "_txtBlock";
            _txtBlock.Size = new Size(110, 20);
            _txtBlock.TabIndex = 0;
            _txtBlock.TextBoxArea.Name = "";
            _txtBlock.TextBoxArea.TabIndex = 0;
            _txtBlock.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            // 
            // _validationPictureBox
            // 
            _controlLayoutMgr.SetConstraints(_validationPictureBox, new GridBagConstraints(1, 0, 1, 1, 0.0, 0.0, AnchorTypes.West, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
            _validationPictureBox.Location = new Point(159, 7);
            _validationPictureBox.Name = "_validationPictureBox";
            _validationPictureBox.Size = new Size(16, 16);
            _validationPictureBox.TabIndex = 1;
            _validationPictureBox.TabStop = false;
            // 
            // ChallengeBlockControl
            // 
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(_validationPictureBox);
            Controls.Add(_txtBlock);
            DoubleBuffered = true;
            Name = "ChallengeBlockControl";
            Size = new Size(220, 30);
            ((ISupportInitialize)(_controlLayoutMgr)).EndInit();
            ((ISupportInitialize)(_txtBlock)).EndInit();
            ((ISupportInitialize)(_validationPictureBox)).EndInit();
            ResumeLayout(false);
        }
    }
}
