// Stand-in for Xceed's Windows Forms editors library (Xceed.Editors): a numeric text editor.

using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Xceed.Editors
{
    /// <summary>
    /// A text editor that holds a number between MinValue and MaxValue, with spin buttons that can
    /// be shown or left hidden for the program to supply its own.
    /// </summary>
    public class WinNumericTextBox : WinTextBoxBase
    {
        private decimal value_;

        /// <summary>Raised when Value changes.</summary>
        public event EventHandler ValueChanged;

        /// <summary>Creates the editor with its spin buttons.</summary>
        public WinNumericTextBox()
            : this(true)
        {
        }

        /// <summary>Creates the editor; showSpinButtons says whether its own spin buttons show.</summary>
        public WinNumericTextBox(bool showSpinButtons)
        {
            MinValue = decimal.MinValue;
            MaxValue = decimal.MaxValue;
            WinButton up = new WinButton(new ButtonType(ButtonBackgroundImageType.SpinnerUp, ButtonImageType.SpinnerUp));
            WinButton down = new WinButton(new ButtonType(ButtonBackgroundImageType.SpinnerDown, ButtonImageType.SpinnerDown));
            up.Size = down.Size = new Size(16, 9);
            up.Dock = DockStyle.Top;
            down.Dock = DockStyle.Bottom;
            up.Click += delegate { Value = Value + 1; };
            down.Click += delegate { Value = Value - 1; };
            WinPanel spin = new WinPanel();
            spin.Width = 16;
            spin.Dock = DockStyle.Right;
            spin.Controls.Add(up);
            spin.Controls.Add(down);
            spin.Visible = showSpinButtons;
            Controls.Add(spin);
            TextBoxArea.Leave += delegate { Value = Parse_(TextBoxArea.Text); };
            TextBoxArea.Text = "0";
        }

        /// <summary>The smallest value the editor takes.</summary>
        public decimal MinValue { get; set; }

        /// <summary>The largest value the editor takes.</summary>
        public decimal MaxValue { get; set; }

        /// <summary>The number shown, kept between MinValue and MaxValue.</summary>
        public decimal Value
        {
            get { return value_; }
            set
            {
                decimal v = Math.Min(MaxValue, Math.Max(MinValue, value));
                TextBoxArea.Text = v.ToString(CultureInfo.CurrentCulture);
                if (v == value_)
                {
                    return;
                }
                value_ = v;
                if (ValueChanged != null)
                {
                    ValueChanged(this, EventArgs.Empty);
                }
            }
        }

        private decimal Parse_(string text)
        {
            decimal v;
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out v) ? v : value_;
        }
    }
}
