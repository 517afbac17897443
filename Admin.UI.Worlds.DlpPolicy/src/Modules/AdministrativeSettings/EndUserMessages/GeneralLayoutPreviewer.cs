/*
 * Builds the sample message context for previewing an administration message. The layout's
 * adminMessageType attribute is stored by name, together with the administration scope, the parent
 * window handle and the current process's Windows session id.
 */
using System;
using Caltavex.Common.Messaging;
using Caltavex.Common.Agent.Interfaces;
using System.Resources;
using Caltavex.Common.Policy.Inspector;
using System.Diagnostics;
using Caltavex.Common.Policy;
using Caltavex.Common.Events;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    public class GeneralLayoutPreviewer : SpecificLayoutPreviewer
    {
        public GeneralLayoutPreviewer(ResourceManager manager) : base (manager) { }
        #region SpecificLayoutPreviewer methods

        public override MessageContext CreateMessageContextForLayout(MessageCenterLayout layout, int handle)
        {
            // Enum.Parse accepts a member name or a numeric string and throws on anything else;
            // ToString then stores the member name whenever the number is a defined member.
            AdminMessageTypes type = (AdminMessageTypes)Enum.Parse(typeof(AdminMessageTypes), layout["adminMessageType"]);            
            MessageContext context = new MessageContext();

            context.Add(Caltavex.Common.Agent.Interfaces.MessageContextItems.Scope, Event.Scopes.ADMINISTRATION.ToString());
            context.Add(Caltavex.Common.Agent.Interfaces.MessageContextItems.AdminMessageType, type.ToString());
            context.Add(Caltavex.Common.Agent.Interfaces.MessageContextItems.ParentWindowHandle_Int, handle);

            // bad hack for the sake of bad coding on the MessageCenter's Form1 code.
            using (Process curProcess = Process.GetCurrentProcess())
            {                
                context.Add(Caltavex.Common.Agent.Interfaces.MessageContextItems.WindowsSessionId_Uint, (uint)curProcess.SessionId);
            }

            return context;
        }
        #endregion SpecificLayoutPreviewer methods        

    }
}
