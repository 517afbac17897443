using System;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Caltavex.Utils.PasswordChecker
{
    /// <summary>
    /// Password restrictions and their check. In XML the restrictions are the attributes of one
    /// element: minLength, minUpperCase, minLowerCase, minDigits, minSymbols (counts, 0 = no rule).
    /// </summary>
    [Serializable]
    public class PasswordChecker
    {
        private const string Element = "passwordRestrictions";
        private static readonly string[] Rules_ = { "minLength", "minUpperCase", "minLowerCase", "minDigits", "minSymbols" };
        private readonly int[] minimums_ = new int[Rules_.Length];

        /// <summary>
        /// The restrictions used when none are configured: at least six characters.
        /// </summary>
        public static PasswordChecker DefaultPasswordChecker
        {
            get
            {
                PasswordChecker checker = new PasswordChecker();
                checker.minimums_[0] = 6;
                return checker;
            }
        }

        private PasswordChecker() { }

        /// <summary>
        /// Reads the restrictions from the document's root element (see the class summary).
        /// </summary>
        public PasswordChecker(XmlDocument restrictions)
        {
            if (restrictions == null || restrictions.DocumentElement == null) throw new ArgumentNullException("restrictions");
            for (int i = 0; i < Rules_.Length; i++)
            {
                string value = restrictions.DocumentElement.GetAttribute(Rules_[i]);
                minimums_[i] = value.Length == 0 ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Whether the password meets every restriction.
        /// </summary>
        public bool CheckPassword(string password)
        {
            if (password == null) return false;
            int[] counts =
            {
                password.Length,
                password.Count(char.IsUpper),
                password.Count(char.IsLower),
                password.Count(char.IsDigit),
                password.Count(c => !char.IsLetterOrDigit(c))
            };
            for (int i = 0; i < counts.Length; i++)
            {
                if (counts[i] < minimums_[i]) return false;
            }
            return true;
        }

        /// <summary>
        /// The restrictions as XML (see the class summary).
        /// </summary>
        public string ToXML()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement element = doc.CreateElement(Element);
            for (int i = 0; i < Rules_.Length; i++) element.SetAttribute(Rules_[i], minimums_[i].ToString(CultureInfo.InvariantCulture));
            return element.OuterXml;
        }
    }
}
