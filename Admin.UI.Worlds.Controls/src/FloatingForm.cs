/*
 * A Windows Forms window that hosts a window's contents while it floats on its own. The
 * constructor stores a caption, window, control ID and icon, which are then exposed as read-only
 * properties. Clone builds a new form from such values and places the window's contents inside it,
 * filling the form. Command keys go first to an optional handler and then to the form's normal
 * processing.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Caltavex.Protector.Admin.UI.Worlds.Interfaces;

namespace Caltavex.Protector.Admin.UI.Worlds.Controls
{
	/// <summary>
	/// Summary description for FloatingForm.
	/// </summary>
	public class FloatingForm : System.Windows.Forms.Form
	{
        private Caltavex.Protector.Admin.UI.Worlds.Interfaces.IWindow _window;
        private System.Windows.Forms.ImageList _undockImageList;
        private int _controlId;
        private string _caption;
        private Icon _pageIcon;
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Lower bound of 600 by 400 applied to each form built by Clone.
        /// </summary>
        private readonly Size MinimumFloatingWindowSize = new Size(600, 400);     

        private Qios.DevSuite.Components.QBalloon qBalloon1;

        /// <summary>
        /// Passes an empty caption, a null window and icon, and a control ID of -1.
        /// </summary>
        public FloatingForm() : this("", null, -1, null)
        {
            
        }

		public FloatingForm(string caption, Caltavex.Protector.Admin.UI.Worlds.Interfaces.IWindow window, int controlId, Icon pageIcon)
		{
     
            //
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            _caption = caption;
            _window = window;
            _controlId = controlId;
            _pageIcon = pageIcon;
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The handler gets the key first; if it returns true, the key counts as handled and
            // the base processing is skipped.
            if ((this.CmdKeyHandler != null) &&
                (this.CmdKeyHandler(ref msg, keyData)))
            {
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FloatingForm));
            this._undockImageList = new System.Windows.Forms.ImageList(components);
            this.qBalloon1 = new Qios.DevSuite.Components.QBalloon();
            // 
            // _undockImageList
            // 
            this._undockImageList.ImageSize = new System.Drawing.Size(15, 15);
            this._undockImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_undockImageList.ImageStream")));
            this._undockImageList.TransparentColor = System.Drawing.Color.Transparent;

            this.qBalloon1.Configuration.AutoPopDelay = 2000;

            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(776, 573);
            this.Name = "FloatingForm";
            this.Text = "FloatingForm";

		}
		#endregion

        [Browsable(false)]
        public string Caption
        {
            get { return _caption; }
        }

        [Browsable(false)]
        public Caltavex.Protector.Admin.UI.Worlds.Interfaces.IWindow Window
        {
            get { return _window; }
        }

        [Browsable(false)]
        public int ControlID
        {
            get { return _controlId; }
        }
        
        [Browsable(false)]
        public Icon PageIcon
        {
            get { return _pageIcon; }
        }

        public delegate bool ProcessCmdKeyHandler(ref Message msg, Keys keyData);
        private ProcessCmdKeyHandler _cmdKeyHandler;

        public ProcessCmdKeyHandler CmdKeyHandler
        {
            get { return _cmdKeyHandler; }
            set { _cmdKeyHandler = value; }
        } // CmdKeyHandler

        /// <summary>
        /// Only BackColor and the minimum size come from this instance; everything else comes from
        /// the arguments. The window must not be null, and its Contents must be a Control, or the
        /// cast below throws.
        /// </summary>
        public virtual FloatingForm Clone(string caption, Caltavex.Protector.Admin.UI.Worlds.Interfaces.IWindow window, 
            int controlId, Icon pageIcon)
        {
            FloatingForm floatingForm = new FloatingForm(caption, window, controlId, pageIcon);

            // BackColor set to same color for both docked and undocked windows.
            floatingForm.BackColor = this.BackColor;
            // The constructor only stores the caption, so the title bar text is set here.
            floatingForm.Text = caption;
            floatingForm.Icon = pageIcon;
            floatingForm.MinimumSize = this.MinimumFloatingWindowSize;

            // Add the Windows to the new floatingForm.
            Control contents = ((Control)window.Contents);
            // Fill makes the contents resize along with the floating form.
            contents.Dock = DockStyle.Fill;

            // In Windows Forms a control has one parent, so adding it here removes it from
            // wherever it was docked before.
            floatingForm.Controls.Add(contents);

            return floatingForm;
        } // Clone
	}
}
