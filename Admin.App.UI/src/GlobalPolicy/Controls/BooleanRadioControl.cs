/*
 * Wraps a true/false choice as two radio buttons under a title and description; callers set the
 * texts with init, then read or set Value and listen to CheckedChanged.
 */
using System;
using System.Windows.Forms;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls
{
    public partial class BooleanRadioControl : UserControl
    {
        public BooleanRadioControl()
        {
            InitializeComponent();
        }

        public event EventHandler CheckedChanged;

        public void init(String radioFalseDesc, String radioTrueDesc, String title, String desc)
        {
            title_.Caption = title;
            desc_.Text = desc;
            rdFalse_.Text = radioFalseDesc;
            rdTrue_.Text = radioTrueDesc;

            // Only the true button is watched, and only once init has run, so CheckedChanged fires
            // when rdTrue_ flips, with this control as the sender.
            rdTrue_.CheckedChanged += new EventHandler(this.rdTrueCheckedChanged_);
       }

        public bool Value
        {
            get { return rdTrue_.Checked; }
            set
            {
                rdTrue_.Checked = value;
                rdFalse_.Checked = !value;
            }
        }

        private void rdTrueCheckedChanged_(object sender, EventArgs e)
        {
            if (CheckedChanged != null)
            {
                CheckedChanged(this, e);
            }
        }
    }
}
