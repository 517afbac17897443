/*
 * Provides a settings panel where the user picks either the whole forest or one named domain, the
 * latter with a text box for the domain name. The forest radio starts checked and the domain box
 * starts disabled; the domain radio's CheckedChanged handler then keeps the box enabled exactly
 * when that radio is checked. Callers set and read the choice through ShowEntireForest and Domain,
 * and call Localize after construction to replace the designer placeholder captions.
 */
namespace Caltavex.Protector.Admin.App.UI.Administration
{
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Resources;

    using Caltavex.UI.Common.Controls.Layout;
    using Caltavex.Utils.Resources;
    using Syncfusion.Windows.Forms.Tools;
    using Xceed.Editors;
    using Xceed.UI;

    public class ActiveDirectorySettings : UserControl
    {
        /// <summary>
        /// Kept from the last Localize call; it is null until Localize runs.
        /// </summary>
        private ResourceManager _resourceManager;
        private GridBagLayout gridBagLayout1;
        private LayoutRadioButton _domainRadio;
        private WinTextBox _domainTextBox;
        private LayoutRadioButton _forestRadio;
        private Panel _placeHolder;
        private System.ComponentModel.IContainer components;


        public ActiveDirectorySettings()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Only the two radio captions are localized, using the keys in the nested Strings class.
        /// </summary>
        public void Localize(ResourceManager resourceManager)
        {
            _resourceManager = resourceManager;

            _forestRadio.Text = LocalizationUtils.GetString(_resourceManager, Strings.ActiveDirectorySettings_forestRadio);
            _domainRadio.Text = LocalizationUtils.GetString(_resourceManager, Strings.ActiveDirectorySettings_domainRadio);
        }

        /// <summary>
        /// Opens the resource named after the executing assembly plus ".Strings", so an assembly
        /// named "X" loads "X.Strings".
        /// </summary>
        public void Localize()
        {
            Localize( LocalizationUtils.OpenResource((Assembly.GetExecutingAssembly().GetName().Name)+".Strings"));
        }



        public bool ShowEntireForest
        {
            get { return _forestRadio.Checked; }
            // Both radios are set explicitly so they always end up opposite. Setting false checks
            // the domain radio, which fires its CheckedChanged handler and enables the domain box.
            set
            {
                _forestRadio.Checked = value;
                _domainRadio.Checked = !value;
            }
        }
        /// <summary>
        /// Domain 
        /// </summary>
        public string Domain
        {
            // Returns the typed text whatever radio is checked, so callers should test
            // ShowEntireForest first.
            get { return _domainTextBox.TextBoxArea.Text; }
            set { _domainTextBox.TextBoxArea.Text = value; }
        }

        protected override void Dispose(bool disposing)
        {
            // The components container holds the grid bag layout, which was created with it.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            components = new System.ComponentModel.Container();
            this.gridBagLayout1 = new GridBagLayout(components);
            this._forestRadio = new LayoutRadioButton();
            this._domainRadio = new LayoutRadioButton();
            this._domainTextBox = new WinTextBox();
            this._placeHolder = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._domainTextBox)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayout1
            // 
            this.gridBagLayout1.ContainerControl = this;
            // 
            // _forestRadio
            // 
            this._forestRadio.AutoSize = true;
            this._forestRadio.Checked = true;
            this.gridBagLayout1.SetConstraints(this._forestRadio, new GridBagConstraints(0, 0, 2, 1, 0D, 0D, AnchorTypes.Left, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
            this._forestRadio.Location = new System.Drawing.Point(0, 0);
            this._forestRadio.Name = "_forestRadio";
            this._forestRadio.Size = new System.Drawing.Size(100, 30);
            this._forestRadio.TabIndex = 0;
            this._forestRadio.TabStop = true;
            this._forestRadio.Text = "_forestRadio";
            // 
            // _domainRadio
            // 
            this._domainRadio.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this._domainRadio, new GridBagConstraints(0, 1, 1, 1, 0D, 0D, AnchorTypes.Left, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
            this._domainRadio.Location = new System.Drawing.Point(0, 30);
            this._domainRadio.Name = "_domainRadio";
            this._domainRadio.Size = new System.Drawing.Size(109, 30);
            this._domainRadio.TabIndex = 1;
            this._domainRadio.Text = "_domainRadio";
            this._domainRadio.CheckedChanged += new System.EventHandler(this._domainRadio_CheckedChanged);
            // 
            // _domainTextBox
            // 
            this.gridBagLayout1.SetConstraints(this._domainTextBox, new GridBagConstraints(1, 1, 1, 1, 1D, 0D, AnchorTypes.Center, FillType.Horizontal, new Insets(5, 0, 0, 0), 0, 0, false));
            this._domainTextBox.Controls.Add(this._domainTextBox.TextBoxArea);
            this._domainTextBox.DropDownButton = null;
            this._domainTextBox.Enabled = false;
            this._domainTextBox.Location = new System.Drawing.Point(114, 35);
            this.gridBagLayout1.SetMinimumSize(this._domainTextBox, new System.Drawing.Size(216, 20));
            this._domainTextBox.Name = "_domainTextBox";
            this.gridBagLayout1.SetPreferredSize(this._domainTextBox, new System.Drawing.Size(216, 20));
            this._domainTextBox.Size = new System.Drawing.Size(174, 20);
            this._domainTextBox.TabIndex = 2;
            this._domainTextBox.TextBoxArea.Name = "";
            this._domainTextBox.TextBoxArea.TabIndex = 0;
            this._domainTextBox.UIStyle = Xceed.UI.UIStyle.Office2007Blue;
            // 
            // _placeHolder
            // 
            this.gridBagLayout1.SetConstraints(this._placeHolder, new GridBagConstraints(0, 2, 2, 1, 1D, 1D, AnchorTypes.Center, FillType.Both, new Insets(0, 0, 0, 0), 0, 0, false));
            this._placeHolder.Location = new System.Drawing.Point(0, 60);
            this.gridBagLayout1.SetMinimumSize(this._placeHolder, new System.Drawing.Size(179, 100));
            this._placeHolder.Name = "_placeHolder";
            this.gridBagLayout1.SetPreferredSize(this._placeHolder, new System.Drawing.Size(179, 100));
            this._placeHolder.Size = new System.Drawing.Size(288, 148);
            this._placeHolder.TabIndex = 3;
            // 
            // ActiveDirectorySettings
            // 
            this.Controls.Add(this._placeHolder);
            this.Controls.Add(this._domainTextBox);
            this.Controls.Add(this._domainRadio);
            this.Controls.Add(this._forestRadio);
            this.Name = "ActiveDirectorySettings";
            this.Size = new System.Drawing.Size(288, 208);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._domainTextBox)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Ties the domain box's enabled state to the domain radio; unchecking it disables the box
        /// but leaves its text in place.
        /// </summary>
        private void _domainRadio_CheckedChanged(object sender, EventArgs e)
        {
            _domainTextBox.Enabled = _domainRadio.Checked;
        }

        #region Nested type: Strings

        private abstract class Strings
        {
            public const string ActiveDirectorySettings_forestRadio = "ActiveDirectorySettings_forestRadio";
            public const string ActiveDirectorySettings_domainRadio = "ActiveDirectorySettings_domainRadio";
        }

        #endregion

    }
}
