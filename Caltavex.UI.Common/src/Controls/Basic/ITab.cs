using System.Resources;
using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// A tab a tabbed dialog hosts: the control it shows, its name, place and help topic.
    /// </summary>
    public interface ITab
    {
        /// <summary>The name shown on the tab.</summary>
        string TabName { get; }

        /// <summary>The control shown in the tab page.</summary>
        Control TabObject { get; }

        /// <summary>The position of the tab among the dialog's tabs.</summary>
        int TabControlIndex { get; }

        /// <summary>The help topic of the tab.</summary>
        string HelpTopic { get; }

        /// <summary>Fills the tab's controls from its data.</summary>
        void Init();

        /// <summary>Sets the tab's texts from the resources.</summary>
        void Localize(ResourceManager mgr);
    }
}
