/*
 * Builds the preview message context for layouts given to the protector previewer, keyed on the
 * layout's trayIconSource attribute. It stores the source, a security action, the parent window
 * handle, the current session id and a fixed scope string. It then adds a localized sample title
 * chosen by the source.
 */
using System;
using Caltavex.Common.Messaging;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Policy;
using System.Resources;
using Caltavex.Common.Policy.Inspector;
using System.Diagnostics;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    /// <summary>
    /// Protector specfic layout previewer
    /// </summary>
    public class ProtectorLayoutPreviewer : SpecificLayoutPreviewer
    {
        /// <summary>
        /// Scope value that this previewer puts into every context it builds.
        /// </summary>
        private const string SIMON_SCOPE = "Simon";


        #region Construction

        public ProtectorLayoutPreviewer(ResourceManager manager) : base(manager) { }

        #endregion Construction
        
        #region SpecificLayoutPreviewer methods

        public override MessageContext CreateMessageContextForLayout(MessageCenterLayout layout, int handle)
        {
            TrayIconSources src = (TrayIconSources)Enum.Parse(typeof(TrayIconSources), layout["trayIconSource"]);            
            MessageContext context = new MessageContext();

            context.Add(Caltavex.Common.Agent.Interfaces.MessageContextItems.TrayIconSource, src.ToString());
            // A WINDOWS_SERVICE source previews as CONFIRM and never reads securityAction. Any
            // other source copies that attribute without parsing it, so its text goes in exactly
            // as stored.
            context.Add(Caltavex.Common.Agent.Interfaces.MessageContextItems.SecurityAction, (src == TrayIconSources.WINDOWS_SERVICE) ? SecurityActions.CONFIRM.ToString() : layout["securityAction"]);
            context.Add(Caltavex.Common.Agent.Interfaces.MessageContextItems.ParentWindowHandle_Int, handle);

            using (Process curProcess = Process.GetCurrentProcess())
            {                
                context.Add(Caltavex.Common.Agent.Interfaces.MessageContextItems.WindowsSessionId_Uint, (uint)curProcess.SessionId);
            }
            context.Add(Caltavex.Common.Agent.Interfaces.MessageContextItems.Scope, SIMON_SCOPE);


            // Runs last, so the title is added after all the common items.
            AddSpecificChannelContext_(src, context);

            return context;
        }
        
        #endregion SpecificLayoutPreviewer methods        

        #region Private Methods

        /// <summary>
        /// Maps the tray icon source to a sample title, with DEVICECONTROL taking the file title.
        /// Sources not listed, WINDOWS_SERVICE among them, add no title.
        /// </summary>
        private void AddSpecificChannelContext_(TrayIconSources source, MessageContext messageContext)
        {
            switch (source)
            {
                case TrayIconSources.PORT_BLOCKING:
                    messageContext.Add(MessageContextItems.Title, GetLocalizedString_(Strings.PortTitle));
                    break;
                case TrayIconSources.DEVICEBLOCKING:
                    messageContext.Add(MessageContextItems.Title, GetLocalizedString_(Strings.DeviceTitle));
                    break;
                case TrayIconSources.STORAGE_BLOCKING:
                    messageContext.Add(MessageContextItems.Title, GetLocalizedString_(Strings.StorageTitle));
                    break;
                
                case TrayIconSources.DEVICECONTROL:
                    messageContext.Add(MessageContextItems.Title, GetLocalizedString_(Strings.FileTitle));
                    break;
                case TrayIconSources.WIFI_BLOCKING:
                    messageContext.Add(MessageContextItems.Title, GetLocalizedString_(Strings.WiFiTitle));
                    break;
                case TrayIconSources.KEYLOGGER:
                    messageContext.Add(MessageContextItems.Title, GetLocalizedString_(Strings.KeyLoggerTitle));
                    break;
            }
        }
        #endregion Private Methods
    }
}
