/*
 * Pairs a message center layout with a DefItem. UpdateDefItem copies the layout's metadata into
 * Value and its layout into PublicInfo, and does nothing when no DefItem is set. The copy happens
 * only when that method is called.
 */
using Caltavex.Common.Messaging;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages {
    public class MessageLayoutBag {
        MessageCenterLayout _layout;
        DefItem _defItem;

        public MessageLayoutBag(MessageCenterLayout layout, DefItem defItem) {
            _layout = layout;
            _defItem = defItem;
        }

        public void UpdateDefItem() {
            if(_defItem == null) {
                return;
            }

            // update defItem
            _defItem.Value = _layout.Metadata;
            _defItem.PublicInfo = _layout.Layout;
        }

        public MessageCenterLayout Layout {
            get { return _layout; }
            set { _layout = value; }
        }

        public DefItem DefItem {
            get { return _defItem; }
            set { _defItem = value; }
        }
    }
}
