using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// A titled section of a settings page whose content (the controls added to it) either
    /// follows the global settings or holds specific ones. With radio buttons shown, "global"
    /// shows the global description and disables the content, "specific" enables the content;
    /// without them the content is always editable. A change of state raises StateChanged.
    /// </summary>
    public class GlobalSpecificSettingsControl : Panel, IProvideLayoutInformation
    {
        /// <summary>
        /// Whether the section follows the global settings or holds specific ones (each state
        /// has the several names callers use).
        /// </summary>
        public enum SettingsState
        {
            /// <summary>The global settings apply.</summary>
            Global = 0,
            /// <summary>The section holds specific settings.</summary>
            Specific = 1,
            /// <summary>Same as Global.</summary>
            GlobalSettings = Global,
            /// <summary>Same as Specific.</summary>
            SpecificSettings = Specific,
            /// <summary>Same as Global.</summary>
            UseGlobal = Global,
            /// <summary>Same as Specific.</summary>
            UseSpecific = Specific
        }

        private readonly Label titleLabel_ = NewLabel_();
        private readonly Label descriptionLabel_ = NewLabel_();
        private readonly RadioButton globalRadio_ = new RadioButton();
        private readonly Label globalDescriptionLabel_ = NewLabel_();
        private readonly RadioButton specificRadio_ = new RadioButton();
        private SettingsState state_ = SettingsState.Global;
        private bool radioButtons_ = true;
        private bool descriptionVisible_ = true;
        private int radioButtonsOffset_ = 10;
        private bool settingState_;

        /// <summary>Raised when the state changes.</summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Creates the section in the global state.
        /// </summary>
        public GlobalSpecificSettingsControl()
        {
            globalRadio_.AutoSize = true;
            specificRadio_.AutoSize = true;
            globalRadio_.Checked = true;
            globalRadio_.CheckedChanged += Radio_CheckedChanged_;
            specificRadio_.CheckedChanged += Radio_CheckedChanged_;
            Controls.AddRange(new Control[] { titleLabel_, descriptionLabel_, globalRadio_, globalDescriptionLabel_, specificRadio_ });
        }

        /// <summary>The title of the section.</summary>
        public string Title
        {
            get { return titleLabel_.Text; }
            set { titleLabel_.Text = value; PerformLayout(); }
        }

        /// <summary>The text under the title.</summary>
        public string Description
        {
            get { return descriptionLabel_.Text; }
            set { descriptionLabel_.Text = value; PerformLayout(); }
        }

        /// <summary>Whether the text under the title is shown.</summary>
        public bool DescriptionVisible
        {
            get { return descriptionVisible_; }
            set { descriptionVisible_ = value; PerformLayout(); }
        }

        /// <summary>The text of the "global" radio button.</summary>
        public string GlobalRadioButtonText
        {
            get { return globalRadio_.Text; }
            set { globalRadio_.Text = value; }
        }

        /// <summary>The text of the "specific" radio button.</summary>
        public string SpecificRadioButtonText
        {
            get { return specificRadio_.Text; }
            set { specificRadio_.Text = value; }
        }

        /// <summary>What the global settings are, shown under the "global" radio button.</summary>
        public string GlobalDescription
        {
            get { return globalDescriptionLabel_.Text; }
            set { globalDescriptionLabel_.Text = value; PerformLayout(); }
        }

        /// <summary>Whether the global/specific radio buttons are offered.</summary>
        public bool RadioButtons
        {
            get { return radioButtons_; }
            set { radioButtons_ = value; UpdateContent_(); PerformLayout(); }
        }

        /// <summary>How far the text and content under the radio buttons are indented.</summary>
        public int RadioButtonsOffset
        {
            get { return radioButtonsOffset_; }
            set { radioButtonsOffset_ = value; PerformLayout(); }
        }

        /// <summary>Space above the section's parts.</summary>
        public int NorthMargin { get; set; }

        /// <summary>Space below the section's parts.</summary>
        public int SouthMargin { get; set; }

        /// <summary>Space left of the section's parts.</summary>
        public int WestMargin { get; set; }

        /// <summary>Space right of the section's parts.</summary>
        public int EastMargin { get; set; }

        /// <summary>Whether the section follows the global settings or holds specific ones.</summary>
        public SettingsState State
        {
            get { return state_; }
            set
            {
                if (value == state_)
                {
                    return;
                }
                state_ = value;
                settingState_ = true;
                (value == SettingsState.Specific ? specificRadio_ : globalRadio_).Checked = true;
                settingState_ = false;
                UpdateContent_();
                if (StateChanged != null)
                {
                    StateChanged(this, EventArgs.Empty);
                }
            }
        }

        Size IProvideLayoutInformation.MinimumSize
        {
            get { return new Size(Width, Arrange_(false)); }
        }

        Size IProvideLayoutInformation.PreferredSize
        {
            get { return new Size(Width, Arrange_(false)); }
        }

        private IEnumerable<Control> Content_
        {
            get
            {
                foreach (Control control in Controls)
                {
                    if (control != titleLabel_ && control != descriptionLabel_ && control != globalRadio_ &&
                        control != globalDescriptionLabel_ && control != specificRadio_)
                    {
                        yield return control;
                    }
                }
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            UpdateContent_();
        }

        private void Radio_CheckedChanged_(object sender, EventArgs e)
        {
            if (!settingState_ && ((RadioButton)sender).Checked)
            {
                State = specificRadio_.Checked ? SettingsState.Specific : SettingsState.Global;
            }
        }

        private void UpdateContent_()
        {
            foreach (Control control in Content_)
            {
                control.Enabled = !radioButtons_ || state_ == SettingsState.Specific;
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            Arrange_(true);
        }

        /// <summary>
        /// Places the parts one under the other (when apply is set) and returns the height they
        /// take.
        /// </summary>
        private int Arrange_(bool apply)
        {
            int x = WestMargin;
            int width = Math.Max(0, ClientSize.Width - WestMargin - EastMargin);
            int y = NorthMargin;
            y = Place_(titleLabel_, x, y, width, titleLabel_.Text.Length > 0, apply);
            y = Place_(descriptionLabel_, x, y, width, descriptionVisible_ && descriptionLabel_.Text.Length > 0, apply);
            y = Place_(globalRadio_, x, y, width, radioButtons_, apply);
            int indent = radioButtons_ ? radioButtonsOffset_ + 16 : 0;
            y = Place_(globalDescriptionLabel_, x + indent, y, width - indent, radioButtons_ && globalDescriptionLabel_.Text.Length > 0, apply);
            y = Place_(specificRadio_, x, y, width, radioButtons_, apply);
            foreach (Control control in Content_)
            {
                if (control.Visible || !Visible)
                {
                    IProvideLayoutInformation info = control as IProvideLayoutInformation;
                    int height = info != null ? info.PreferredSize.Height : control.Height;
                    if (apply)
                    {
                        control.SetBounds(x + indent, y, Math.Max(0, width - indent), height);
                    }
                    y += height + 3;
                }
            }
            return y + SouthMargin;
        }

        private static int Place_(Control control, int x, int y, int width, bool shown, bool apply)
        {
            if (apply)
            {
                control.Visible = shown;
            }
            if (!shown)
            {
                return y;
            }
            Size size = control is Label
                ? new Size(width, TextRenderer.MeasureText(control.Text, control.Font, new Size(Math.Max(1, width), int.MaxValue), TextFormatFlags.WordBreak).Height)
                : control.GetPreferredSize(Size.Empty);
            if (apply)
            {
                control.SetBounds(x, y, size.Width, size.Height);
            }
            return y + size.Height + 3;
        }

        private static Label NewLabel_()
        {
            Label label = new Label();
            label.UseMnemonic = false;
            return label;
        }
    }
}
