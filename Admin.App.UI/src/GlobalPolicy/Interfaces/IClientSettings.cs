/*
 * Contract for a settings editor host that adds policy tabs, switches saving on or off and applies
 * localized text.
 */
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy.Interfaces
{
    public interface IClientSettings
    {
        bool EnableSave { get; set; }

        void AddTab(IPolicyPropertyTab tab);

        void Localize();
    }
}
