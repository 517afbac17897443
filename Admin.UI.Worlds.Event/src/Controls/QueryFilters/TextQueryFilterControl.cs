/*
 * Lets the user turn a text filter off or on and edit its match text, writing each change straight
 * into a shared TextFilter object. The constructor builds the grid-bag layout, selects "show all"
 * by default and sizes the control to the layout. Initialize must then be called with a
 * TextFilter; it sets the radio labels and loads the filter's saved text and enabled state. After
 * that, radio switches and text edits update the filter and raise a state-change notification.
 * IsValid checks the current input and sets the error message, and both size properties come from
 * the layout's preferred size plus its margins.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using Syncfusion.Windows.Forms.Tools;
using System.Data;
using System.Drawing;

using Xceed.Editors;

using Caltavex.Common.Events;
using Caltavex.Common.Queries;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;


namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.QueryFilters
{
    /// <summary>
    /// Edits the filter object passed to Initialize in place; there is no separate apply step, so
    /// the caller's filter reflects each edit as soon as it happens.
    /// </summary>
    public class TextQueryFilterControl : BaseQueryFilterControl
    {
        private const uint DefaultWidth = 200;

        /// <summary>
        /// Holds resource keys rather than display text; IsValid looks this key up in the resource
        /// manager given to Initialize when the text is empty.
        /// </summary>
        private abstract class Strings
        {
            public const string TextQueryFilterControl_Empty = "TextQueryFilterControl_Empty";
        }

        /// <summary>
        /// Leaves _filter unset, so Initialize must run before the text can change: the text
        /// handler casts and writes into _filter without a null check.
        /// </summary>
        public TextQueryFilterControl()
        {
            InitializeComponent();

            _Init();
        }

        /// <summary>
        /// Also sets _errorMessage as a side effect. A disabled filter is always valid, whatever
        /// the text. Whitespace-only text counts as empty, but the filter keeps the untrimmed text.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                bool isValid = false;

                if (!_filter.Enabled)
                {
                    _errorMessage = string.Empty;
                    isValid = true;
                }
                else if (_textbox.TextBoxArea.Text.Trim().Length == 0)
                {
                    // Example: "   " trims to length 0 and fails here, while " a " passes.
                    _errorMessage = LocalizationUtils.GetString(_resourceManager, Strings.TextQueryFilterControl_Empty);
                    isValid = false;
                }
                else
                {
                    _errorMessage = string.Empty;
                    isValid = true;
                }

                return isValid;
            }
        }

        /// <summary>
        /// All four arguments are checked before any field is assigned, so a call that throws
        /// leaves the control's existing filter and resources untouched.
        /// </summary>
        public override void Initialize(IQueryFilter filter, EventLocalizer eventLocalizer, ResourceManager resourceManager)
        {
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            if (!(filter is TextFilter))
            {
                throw new ArgumentException("Wrong filter type");
            }

            if (eventLocalizer == null)
            {
                throw new ArgumentNullException("eventLocalizer");
            }

            if (resourceManager == null)
            {
                throw new ArgumentNullException("resourceManager");
            }

            // Fields must be assigned before _LoadFilterValues, which reads _filter and
            // _resourceManager.
            _filter = filter;
            _eventLocalizer = eventLocalizer;
            _resourceManager = resourceManager;

            _Localize();
            _LoadFilterValues();

        }

        /// <summary>
        /// Same as PreferredSize: the layout's preferred size plus its near/far and top/bottom
        /// margins.
        /// </summary>
        public override System.Drawing.Size MinimumSize
        {
            get
            {
                // margins, insets, padding
                int lmWidth, lmHeight;

                lmWidth = gridBagLayout.PreferredLayoutSize().Width + gridBagLayout.HorzFarMargin + gridBagLayout.HorzNearMargin;
                lmHeight = gridBagLayout.PreferredLayoutSize().Height + gridBagLayout.TopMargin + gridBagLayout.BottomMargin;

                return new System.Drawing.Size(lmWidth, lmHeight);
            }
        }

        /// <summary>
        /// Returns the same value as MinimumSize. Any space beyond it goes to pnlRightPlaceholder,
        /// the only child with nonzero weights and a fill in both directions.
        /// </summary>
        public override System.Drawing.Size PreferredSize
        {
            get
            {
                // margins, insets, padding
                int lmWidth, lmHeight;

                lmWidth = gridBagLayout.PreferredLayoutSize().Width + gridBagLayout.HorzFarMargin + gridBagLayout.HorzNearMargin;
                lmHeight = gridBagLayout.PreferredLayoutSize().Height + gridBagLayout.TopMargin + gridBagLayout.BottomMargin;

                return new System.Drawing.Size(lmWidth, lmHeight);
            }
        }

        /// <summary>
        /// The radio handlers are attached only after the saved state is applied, so loading does
        /// not write back to the filter or fire a state change. Setting the text does go through
        /// TextBoxArea_TextChanged, which is subscribed in _Init.
        /// </summary>
        private void _LoadFilterValues()
        {
            TextFilter filter = _filter as TextFilter;

            _textbox.TextBoxArea.Text = filter.Text;

            // Disabled maps to "show all" and enabled maps to "show specific", the inverse of what
            // the radio handlers write back from _radioShowAll.
            if (!filter.Enabled)
            {
                _radioShowAll.Checked = true;
            }
            else
            {
                _radioShowSpecific.Checked = true;
            }

            // Called directly because the radio handlers, which normally call it, are attached
            // only on the next lines.
            _UpdateControls();

            _radioShowAll.CheckedChanged += new EventHandler(_radioShowAll_CheckedChanged);
            _radioShowSpecific.CheckedChanged += new EventHandler(_radioShowSpecific_CheckedChanged);
        }

        private void _Localize()
        {
            _radioShowAll.Text = LocalizationUtils.GetString(_resourceManager, "Filter_RadioShowAll");
            _radioShowSpecific.Text = LocalizationUtils.GetString(_resourceManager, "Filter_RadioShowSpecific");
        }

        private void _Init()
        {
            // Double buffering with full user painting reduces flicker while the layout moves and
            // resizes the child controls.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            UpdateStyles();

            // Overrides the designer's 0x20 so the stretching placeholder adds nothing to the
            // computed minimum size.
            gridBagLayout.SetMinimumSize(pnlRightPlaceholder, new System.Drawing.Size(0, 0));
            gridBagLayout.SetPreferredSize(pnlRightPlaceholder, new System.Drawing.Size(0, 0));

            // Default before Initialize. The radio handlers are not yet attached, so no filter is
            // touched.
            _radioShowAll.Checked = true;

            _textbox.TextBoxArea.TextChanged += new EventHandler(TextBoxArea_TextChanged);

            // Layout must run before MinimumSize is read, since it comes from the layout's
            // preferred size.
            PerformLayout();
            // Replaces the designer's 273x101 with the size the layout needs, so the control
            // shrinks or grows to fit its contents.
            Size = MinimumSize;
        }

        private void _radioShowAll_CheckedChanged(object sender, EventArgs e)
        {
            if (_filter != null)
            {
                TextFilter filter = _filter as TextFilter;

                // Both radio handlers derive Enabled from _radioShowAll. Switching fires both (one
                // unchecks, one checks), so the result is the same whichever runs last. Each
                // switch raises _FireStateChanged twice.
                filter.Enabled = !_radioShowAll.Checked;
            }

            _UpdateControls();
            _FireStateChanged();
        }

        private void _radioShowSpecific_CheckedChanged(object sender, EventArgs e)
        {
            if (_filter != null)
            {
                TextFilter filter = _filter as TextFilter;

                // Reads _radioShowAll rather than this radio, so both handlers compute the same
                // Enabled value whichever of them fires last.
                filter.Enabled = !_radioShowAll.Checked;
            }

            _UpdateControls();
            _FireStateChanged();
        }

        /// <summary>
        /// Runs after loading and after every radio change, so the text box's enabled state always
        /// follows the selected radio.
        /// </summary>
        private void _UpdateControls()
        {
            // The text box can be edited only in "show specific" mode.
            _textbox.Enabled = _radioShowSpecific.Checked;
        }

        /// <summary>
        /// Expects _filter to have been set by Initialize. The text is copied into the filter on
        /// every keystroke.
        /// </summary>
        private void TextBoxArea_TextChanged(object sender, EventArgs e)
        {
            // The cast cannot fail once Initialize has run, because Initialize rejects any filter
            // that is not a TextFilter.
            TextFilter filter = (_filter as TextFilter);
            // The text is stored exactly as typed, including leading and trailing spaces.
            filter.Text = _textbox.TextBoxArea.Text;

            _FireStateChanged();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is the container the grid-bag layout was created with in
            // InitializeComponent, so disposing it also releases the layout.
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
            components = new System.ComponentModel.Container();
            this._textbox = new Xceed.Editors.WinTextBox();
            this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._radioShowSpecific = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this._radioShowAll = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.pnlRightPlaceholder = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this._textbox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // _textbox
            // 
            this.gridBagLayout.SetConstraints(this._textbox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 0, 0), 0, 0, false));
            this._textbox.DropDownButton = null;
            this._textbox.Location = new System.Drawing.Point(15, 44);
            this._textbox.Name = "_textbox";
            this._textbox.Size = new System.Drawing.Size(216, 20);
            this._textbox.TabIndex = 0;
            this._textbox.TextBoxArea.Name = "";
            this._textbox.TextBoxArea.TabIndex = 0;
            this._textbox.UIStyle = Xceed.UI.UIStyle.Office2007Blue;
            // 
            // gridBagLayout
            // 
            this.gridBagLayout.ContainerControl = this;
            // 
            // _radioShowSpecific
            // 
            this._radioShowSpecific.AutoSize = true;
            this.gridBagLayout.SetConstraints(this._radioShowSpecific, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 5, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._radioShowSpecific.Location = new System.Drawing.Point(0, 22);
            this._radioShowSpecific.Name = "_radioShowSpecific";
            this._radioShowSpecific.Size = new System.Drawing.Size(137, 17);
            this._radioShowSpecific.TabIndex = 8;
            this._radioShowSpecific.TabStop = true;
            this._radioShowSpecific.Text = "_radioShowSpecific";
            this._radioShowSpecific.UseVisualStyleBackColor = true;
            // 
            // _radioShowAll
            // 
            this._radioShowAll.AutoSize = true;
            this.gridBagLayout.SetConstraints(this._radioShowAll, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 5, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._radioShowAll.Location = new System.Drawing.Point(0, 0);
            this._radioShowAll.Name = "_radioShowAll";
            this._radioShowAll.Size = new System.Drawing.Size(108, 17);
            this._radioShowAll.TabIndex = 7;
            this._radioShowAll.TabStop = true;
            this._radioShowAll.Text = "_radioShowAll";
            this._radioShowAll.UseVisualStyleBackColor = true;
            // 
            // pnlRightPlaceholder
            // 
            this.gridBagLayout.SetConstraints(this.pnlRightPlaceholder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(5, 3, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlRightPlaceholder.Location = new System.Drawing.Point(231, 64);
            this.gridBagLayout.SetMinimumSize(this.pnlRightPlaceholder, new System.Drawing.Size(0, 20));
            this.pnlRightPlaceholder.Name = "pnlRightPlaceholder";
            this.gridBagLayout.SetPreferredSize(this.pnlRightPlaceholder, new System.Drawing.Size(0, 20));
            this.pnlRightPlaceholder.Size = new System.Drawing.Size(42, 37);
            this.pnlRightPlaceholder.TabIndex = 9;
            // 
            // TextQueryFilterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlRightPlaceholder);
            this.Controls.Add(this._radioShowSpecific);
            this.Controls.Add(this._radioShowAll);
            this.Controls.Add(this._textbox);
            this.Name = "TextQueryFilterControl";
            this.Size = new System.Drawing.Size(273, 101);
            ((System.ComponentModel.ISupportInitialize)(this._textbox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region designer-declared variables

        /// <summary>
        /// Container passed to the GridBagLayout constructor; Dispose releases it together with the
        /// components it holds.
        /// </summary>
        private IContainer components;

        private WinTextBox _textbox;
        private GridBagLayout gridBagLayout;
        private LayoutRadioButton _radioShowSpecific;
        private LayoutRadioButton _radioShowAll;
        private Panel pnlRightPlaceholder;
        #endregion
    }
}
