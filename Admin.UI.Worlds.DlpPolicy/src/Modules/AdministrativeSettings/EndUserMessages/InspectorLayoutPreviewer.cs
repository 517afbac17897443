/*
 * Builds the preview message context for an inspector layout from the layout's channel and
 * securityAction attributes. The common items come first: channel, action, parent handle, the
 * template's identification key, session id and inspector scope. The action then adds an ask-user
 * step or sample classification choices. Last, the channel adds one localized sample value.
 */
using System;
using System.Collections.Generic;
using Caltavex.Common.Messaging;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Policy.Inspector;
using System.Resources;
using System.Diagnostics;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Messaging;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    /// <summary>
    /// Inspector specific layout previewer
    /// </summary>
    public class InspectorLayoutPreviewer : SpecificLayoutPreviewer
    {
        #region Construction

        public InspectorLayoutPreviewer(ResourceManager manager) : base(manager) { }

        #endregion Construction

        #region SpecificLayoutPreviewer methods

        public override MessageContext CreateMessageContextForLayout(MessageCenterLayout layout, int handle)
        {
            // Both attributes must parse to members of their enums or Enum.Parse throws; the
            // parsed values are stored by name and drive the branches below.
            Channels channel = (Channels)Enum.Parse(typeof(Channels), layout["channel"]);
            SecurityActions action = (SecurityActions)Enum.Parse(typeof(SecurityActions), layout["securityAction"]);
            MessageContext context = new MessageContext();

            context.Add("Channel", channel.ToString());
            context.Add(Caltavex.Common.Agent.Interfaces.MessageContextItems.SecurityAction, action.ToString());
            context.Add(Caltavex.Common.Agent.Interfaces.MessageContextItems.ParentWindowHandle_Int, handle);
            // Parses the layout text into a WindowTemplate only to read its identification key.
            context.Add(Caltavex.Common.Agent.Interfaces.MessageContextItems.IdentificationKey, new WindowTemplate(layout.Layout).IdentificationKey);
            // bad hack for the sake of bad coding on the MessageCenter's Form1 code.
            using (Process curProcess = Process.GetCurrentProcess())
            {                
                context.Add(Caltavex.Common.Agent.Interfaces.MessageContextItems.WindowsSessionId_Uint, (uint)curProcess.SessionId);
            }
            context.Add(Caltavex.Common.Agent.Interfaces.MessageContextItems.Scope, Caltavex.Common.Events.Event.Scopes.INSPECTOR.ToString());

            // CONFIRM and JUSTIFY only name the step to show, and MANUALCLASSIFY supplies the
            // choices instead; any other action adds neither.
            if (action == SecurityActions.CONFIRM)
            {
                context.Add(Caltavex.Common.Agent.Interfaces.MessageContextItems.AskUserStep, "Confirmation");
            }
            else if (action == SecurityActions.JUSTIFY)
            {
                context.Add(Caltavex.Common.Agent.Interfaces.MessageContextItems.AskUserStep, "Justification");
            }
            else if (action == SecurityActions.MANUALCLASSIFY)
            {
                // Three sample entries with ids 0, 1 and 2, none preselected. The first two titles
                // combine an example name with the sample sensitivity level, so a name A and a
                // level B give "A (B)"; the third shows only its name.
                List<CheckListEntry> manualClassificationEntries = new List<CheckListEntry>();
                string title = string.Format("{0} ({1})", GetLocalizedString_(Strings.ClassificationExample1), GetLocalizedString_(Strings.ClassificationSensitivityLevelExample));                
                manualClassificationEntries.Add(new CheckListEntry(0, title, GetLocalizedString_(Strings.ClassificationDescriptionExample), false));
                title = string.Format("{0} ({1})", GetLocalizedString_(Strings.ClassificationExample2), GetLocalizedString_(Strings.ClassificationSensitivityLevelExample));
                manualClassificationEntries.Add(new CheckListEntry(1, title, GetLocalizedString_(Strings.ClassificationDescriptionExample), false));                
                manualClassificationEntries.Add(new CheckListEntry(2, GetLocalizedString_(Strings.ClassificationExample3), GetLocalizedString_(Strings.ClassificationDescriptionExample), false));
                context.Add(Caltavex.Common.Agent.Interfaces.MessageContextItems.ManualClassification, manualClassificationEntries);
            }
            // Runs last, so the channel value is added after all the common items.
            AddSpecificChannelContext_(channel, context);

            return context;
        }

        #endregion SpecificLayoutPreviewer methods        
        
        #region Private Methods

        
        /// <summary>
        /// Adds one localized sample under a channel-dependent key. CLIPBOARD and PRINT share the
        /// printed-file sample under IncidentSource. EXTERNAL_STORAGE, NETWORK_SHARE and DISC all
        /// use IncidentDestination, each with its own sample. Channels not listed add nothing.
        /// </summary>
        private void AddSpecificChannelContext_(Channels channel, MessageContext messageContext)
        {
            switch (channel)
            {
                case Channels.EMAIL:
                    messageContext.Add("EmailSubject", GetLocalizedString_(Strings.EmailSubject));
                    break;
                case Channels.EXTERNAL_STORAGE:
                    messageContext.Add("IncidentDestination", GetLocalizedString_(Strings.ExternalStorageFile));
                    break;
                case Channels.CLOUD_STORAGE:
                    messageContext.Add("DataLocation", GetLocalizedString_(Strings.CloudStorageFile));
                    break;
                case Channels.CLIPBOARD:
                case Channels.PRINT:
                    messageContext.Add("IncidentSource", GetLocalizedString_(Strings.PrintedFile));
                    break;
                case Channels.NETWORK_SHARE:
                    messageContext.Add("IncidentDestination", GetLocalizedString_(Strings.NetworkShareFile));
                    break;
                case Channels.WEB:
                    messageContext.Add("WebPageTitle", GetLocalizedString_(Strings.WebPageTitle));
                    break;
                case Channels.APPLICATION:
                    messageContext.Add("Application", GetLocalizedString_(Strings.ApplicationName));
                    break;
                case Channels.DISC:
                    messageContext.Add("IncidentDestination", GetLocalizedString_(Strings.DiscName));
                    break;                    
                default:
                    // nothing to do here
                    break;
            }
        }
        #endregion Private Methods
    }
}
