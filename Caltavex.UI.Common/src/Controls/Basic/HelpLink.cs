using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// A link of the console's forms ("more info...") that carries the help topic it stands for.
    /// </summary>
    public class HelpLink : LinkLabel
    {
        /// <summary>The help topic the link stands for.</summary>
        public string HelpTopic { get; set; }
    }
}
