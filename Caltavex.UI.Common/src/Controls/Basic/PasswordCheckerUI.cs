using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using Caltavex.Utils.PasswordChecker;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// Edits the restrictions of a password checker: the minimum length (at least one character)
    /// and the minimum numbers of upper-case letters, lower-case letters, digits and symbols.
    /// </summary>
    public class PasswordCheckerUI : UserControl
    {
        private static readonly string[] Rules_ = { "minLength", "minUpperCase", "minLowerCase", "minDigits", "minSymbols" };
        private readonly NumericUpDown[] boxes_ = new NumericUpDown[Rules_.Length];

        /// <summary>
        /// Creates the editor showing the restrictions of the checker.
        /// </summary>
        public PasswordCheckerUI(PasswordChecker checker)
        {
            XmlDocument restrictions = new XmlDocument();
            restrictions.LoadXml(checker.ToXML());
            for (int i = 0; i < Rules_.Length; i++)
            {
                Label label = new Label();
                label.Text = ControlsStrings.Get("PasswordCheckerUI_" + Rules_[i]);
                label.SetBounds(0, 4 + 26 * i, 220, 20);
                NumericUpDown box = new NumericUpDown();
                box.Minimum = i == 0 ? 1 : 0;
                box.Maximum = 128;
                box.SetBounds(225, 2 + 26 * i, 60, 20);
                string minimum = restrictions.DocumentElement.GetAttribute(Rules_[i]);
                box.Value = Math.Max(box.Minimum, Math.Min(box.Maximum, minimum.Length == 0 ? 0 : int.Parse(minimum, CultureInfo.InvariantCulture)));
                box.ValueChanged += delegate { IsDirty = true; };
                box.TextChanged += delegate { IsDirty = true; };
                boxes_[i] = box;
                Controls.Add(label);
                Controls.Add(box);
            }
            Size = new Size(290, 26 * Rules_.Length + 4);
        }

        /// <summary>Whether a restriction was changed.</summary>
        public bool IsDirty { get; private set; }

        /// <summary>
        /// A checker of the restrictions shown.
        /// </summary>
        public PasswordChecker GetPasswordChecker()
        {
            XmlDocument restrictions = new XmlDocument();
            XmlElement element = restrictions.CreateElement("passwordRestrictions");
            for (int i = 0; i < Rules_.Length; i++)
            {
                element.SetAttribute(Rules_[i], ((int)Minimum_(boxes_[i])).ToString(CultureInfo.InvariantCulture));
            }
            restrictions.AppendChild(element);
            return new PasswordChecker(restrictions);
        }

        /// <summary>
        /// The number typed in the box, within its range (Mono's box takes typed text as its value
        /// only when it loses the focus to another box), else its value.
        /// </summary>
        private static decimal Minimum_(NumericUpDown box)
        {
            decimal typed;
            if (!decimal.TryParse(box.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out typed))
            {
                return box.Value;
            }
            return Math.Max(box.Minimum, Math.Min(box.Maximum, typed));
        }
    }
}
