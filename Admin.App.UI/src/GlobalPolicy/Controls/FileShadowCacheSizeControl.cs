/*
 * Shows a maximum cache size as one row of a grid-bag layout: a description label, a numeric
 * up-down box and a units label in columns 0, 1 and 2. The up-down box holds the value;
 * MaxCacheSize reads and writes it directly, and its change notification is passed on through
 * OnValueChanged. Localize fills both labels from the same two resource keys that the static
 * GetLocalizedGlobalDescription joins into one line of text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls;
using Caltavex.UI.Common.Controls.Layout;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls
{
    public class FileShadowCacheSizeControl : UserControl, IProvideLayoutInformation
    {
        #region Controls
        private IContainer components;
        private GridBagLayout gblMain_;
        private LayoutLabel lblMaxCacheSizeAfter_;
        private LayoutUpDownBox upDownMaxCacheSize_;
        private LayoutLabel lblMaxCacheSizeBefore_;
        #endregion

        #region Localization Method
        /// <summary>
        /// Replaces the placeholder texts that InitializeComponent sets, so it must run after
        /// construction.
        /// </summary>
        public void Localize(ResourceManager resourceManager)
        {
            lblMaxCacheSizeBefore_.Text = LocalizationUtils.GetString(resourceManager,
                                                                      Strings.MAX_CACHE_SIZE_DESC);

            lblMaxCacheSizeAfter_.Text = LocalizationUtils.GetString(resourceManager,
                                                                     Strings.MAX_CACHE_SIZE_UNITS);
        }
        /// <summary>
        /// Needs no control instance: joins description, value and units with single spaces, so a
        /// value of 500 gives the description text, then " 500 ", then the units text.
        /// </summary>
        public static string GetLocalizedGlobalDescription(ResourceManager resourceManager, long maxCacheSize)
        {
            string result = LocalizationUtils.GetString(resourceManager,
                                                        Strings.MAX_CACHE_SIZE_DESC) +
                            " " +
                            maxCacheSize +
                            " " +
                            LocalizationUtils.GetString(resourceManager,
                                                        Strings.MAX_CACHE_SIZE_UNITS);
            return result;
        }
        #endregion

        #region Constructor + Strings
        public FileShadowCacheSizeControl()
        {
            InitializeComponent();
            // InitializeComponent must run first because it creates the up-down box; subscribing
            // earlier would throw a NullReferenceException.
            upDownMaxCacheSize_.OnValueChange += new EventHandler(upDownMaxCacheSize_OnValueChange_);
        }
        private abstract class Strings
        {
            #region General Tab
            public const string MAX_CACHE_SIZE_DESC =
                "SettingPolicyEditorForm_Tabs_GeneralTab_MaxCacheSizeDescription";
            public const string MAX_CACHE_SIZE_UNITS =
                "SettingPolicyEditorForm_Tabs_GeneralTab_MaxCacheSizeUnits";
            #endregion
        }
        #endregion

        #region Public Members
        /// <summary>
        /// Passes straight through to the up-down box, which InitializeComponent limits to 1
        /// through 9999999 with the unlimited option off.
        /// </summary>
        public long MaxCacheSize
        {
            get
            {
                return upDownMaxCacheSize_.Value;
            }
            set
            {
                upDownMaxCacheSize_.Value = value;
            }
        }
        #endregion

        #region OnValueChanged - Event Handling
        public event EventHandler OnValueChanged;
        /// <summary>
        /// Re-raises the box's change with this control as sender and the original event arguments;
        /// with no subscribers it does nothing.
        /// </summary>
        private void upDownMaxCacheSize_OnValueChange_(object sender, EventArgs e)
        {
            if (OnValueChanged != null)
            {
                OnValueChanged(this, e);
            }
        }
        #endregion

        #region Layout Sizes
        /// <summary>
        /// Hides Control.MinimumSize with the layout's computed minimum and adds no margins; a
        /// Control-typed reference still reaches the base property.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.Browsable(true)]
        public new Size MinimumSize
        {
            get
            {
                return gblMain_.MinimumLayoutSize();
            }
        }
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.Browsable(true)]
        public new Size PreferredSize
        {
            get
            {
                return gblMain_.PreferredLayoutSize();
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// The container owns the grid-bag layout; base.Dispose releases the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only the units label in column 2 has horizontal weight and fill, so extra width goes to
        /// it while the description label keeps its 125-pixel width.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            gblMain_ = new GridBagLayout(components);
            lblMaxCacheSizeAfter_ = new LayoutLabel();
            upDownMaxCacheSize_ = new LayoutUpDownBox();
            lblMaxCacheSizeBefore_ = new LayoutLabel();
            ((ISupportInitialize)gblMain_).BeginInit();
            SuspendLayout();
            // 
            // gblMain_
            // 
            gblMain_.ContainerControl = this;
            // 
            // lblMaxCacheSizeAfter_
            // 
            lblMaxCacheSizeAfter_.AutoSize = true;
            gblMain_.SetConstraints(lblMaxCacheSizeAfter_,
                new GridBagConstraints(2, 0, 1, 1, 1, 0, AnchorTypes.West, FillType.Horizontal, new Insets(0, 0, 0, 0), 0, 0, false));
            lblMaxCacheSizeAfter_.Location = new Point(206, 15);
            lblMaxCacheSizeAfter_.Name = "_lblMaxCacheSizeAfter";
            lblMaxCacheSizeAfter_.Size = new Size(116, 13);
            lblMaxCacheSizeAfter_.TabIndex = 21;
            lblMaxCacheSizeAfter_.Text = "_lblMaxCacheSizeAfter";
            // 
            // upDownMaxCacheSize_
            // 
            upDownMaxCacheSize_.BackColor = Color.White;
            gblMain_.SetConstraints(upDownMaxCacheSize_,
                new GridBagConstraints(1, 0, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
            upDownMaxCacheSize_.EnableUnlimited = false;
            upDownMaxCacheSize_.Location = new Point(125, 12);
            upDownMaxCacheSize_.Max = 9999999L;
            upDownMaxCacheSize_.Min = 1L;
            upDownMaxCacheSize_.Name = "_upDownMaxCacheSize";
            upDownMaxCacheSize_.Size = new Size(81, 20);
            upDownMaxCacheSize_.TabIndex = 20;
            upDownMaxCacheSize_.UnlimitedText = "unlimited";
            upDownMaxCacheSize_.Value = 1L;
            // 
            // lblMaxCacheSizeBefore_
            // 
            lblMaxCacheSizeBefore_.AutoSize = true;
            gblMain_.SetConstraints(lblMaxCacheSizeBefore_,
                new GridBagConstraints(0, 0, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
            lblMaxCacheSizeBefore_.Location = new Point(0, 15);
            gblMain_.SetMinimumSize(lblMaxCacheSizeBefore_, new Size(125, 13));
            lblMaxCacheSizeBefore_.Name = "_lblMaxCacheSizeBefore";
            gblMain_.SetPreferredSize(lblMaxCacheSizeBefore_, new Size(125, 13));
            lblMaxCacheSizeBefore_.Size = new Size(125, 13);
            lblMaxCacheSizeBefore_.TabIndex = 19;
            lblMaxCacheSizeBefore_.Text = "_lblMaxCacheSizeBefore";
            // 
            // FileShadowCacheSizeControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(lblMaxCacheSizeAfter_);
            Controls.Add(upDownMaxCacheSize_);
            Controls.Add(lblMaxCacheSizeBefore_);
            Name = "FileShadowCacheSizeControl";
            Size = new Size(366, 45);
            ((ISupportInitialize)gblMain_).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
