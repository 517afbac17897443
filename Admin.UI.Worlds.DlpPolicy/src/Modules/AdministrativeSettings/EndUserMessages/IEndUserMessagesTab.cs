/*
 * Contract for an end-user messages tab: adds message layouts from definition items, holds layout
 * bags in a dictionary nested under two string keys, and updates a single layout.
 */
using System.Collections.Generic;
using Caltavex.Common.Messaging;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Controls.Basic;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    public interface IEndUserMessagesTab : ITab
    {
        void AddMessageLayout(DefItem item);
        MessageCenterLayoutTypes Type { get; }
        Dictionary<string, Dictionary<string, MessageLayoutBag>> MessagesDictionary { get; set; }
        void OnClick();
        void Update(MessageLayoutBag layout);
    }
}
