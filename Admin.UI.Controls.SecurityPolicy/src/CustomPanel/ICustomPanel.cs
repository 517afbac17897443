/*
 * Policy panel contract: takes a DlpPolicy through a write-only property, saves it, hides two
 * settings links, and raises SetDirty.
 */
using System.Windows.Forms;
using Caltavex.Common.Policy;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.CustomPanel
{
    public interface ICustomPanel : IPolicyPanel
    {
        DlpPolicy DlpPolicy { set; }
        void Save();
        void HideGlobalPolicySettingsLink();
        void HideAdministrationSettingsLink();
        event SetDirtyEventHandler SetDirty;
    }
}
