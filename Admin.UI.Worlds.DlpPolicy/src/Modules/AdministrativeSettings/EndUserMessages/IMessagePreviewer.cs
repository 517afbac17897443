/*
 * Contract for showing a message center layout, either as a preview over a parent control or as a
 * created dialog form.
 */
using System.Windows.Forms;
using Caltavex.Common.Messaging;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    public interface IMessagePreviewer
    {
        void PreviewLayout(MessageCenterLayout layout, Control parent);

        Form CreatePreviewDialog(MessageCenterLayout layout, Control parent);
    }
}
