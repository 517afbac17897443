/*
 * Mirrors a security agent's state into two XML files in an output folder: an information file
 * with process, policy, server, visibility and protection details, and a notification file holding
 * the latest displayable message. The constructor registers the instance with the agent and writes
 * the information file at once. ConfigurationUpdated rewrites it, and DisplayMessage rewrites the
 * notification file. Both files are built in memory and then handed to one writer, which saves to
 * a temporary file and moves it into place with retries. The session id and proxy id passed at
 * registration are passed again when Dispose unregisters.
 */
namespace Caltavex.Backend.Agent.Controller.AgentMain.SecurityAgentClients
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Principal;
    using System.Threading;
    using System.Xml;

    using Caltavex.Common.Agent;
    using Caltavex.Common.Agent.Interfaces;
    using Caltavex.Common.Domain;
    using Caltavex.Common.Events;
    using Caltavex.Common.InspectorEntities;
    using Caltavex.Common.Policy;
    using Caltavex.Utils;
    using Caltavex.Utils.Config;
    using Caltavex.Utils.Trace;
    using Caltavex.Utils.Xml;

    /// <summary>
    /// This client sends updates the DLP agent information into an xml file.
    /// </summary>
    public class FileBasedClient : ISecurityAgentClient, IDisposable
    {
        /// <summary>
        /// Total retry window in milliseconds. With the 50 ms delay below, the write loop makes 20
        /// attempts (i = 0, 50, ..., 950) and sleeps at most 19 times.
        /// </summary>
        private const int WRITE_FILE_RETRY_TIME = 1000;
        private const int WRITE_RETRY_DELAY = 50;

        private const string INFO_FILE_NAME = @"dlp_info.xml";
        private const string NOTIFICATION_FILE_NAME = @"notification.xml";

        /// <summary>
        /// Used unchanged for registration, for unregistration and for every configuration lookup,
        /// so all three refer to the same session.
        /// </summary>
        private readonly uint _userSessionId = 0xfffffffe;

        private ISecurityAgent _securityAgent;

        private string _infoFile;
        private string _notificationFile;

        private string _proxyId;

        /// <summary>
        /// Static and assigned only when still null, so every later instance reuses the tracer
        /// cloned from the first instance's tracer argument.
        /// </summary>
        private static Tracer _tracer;

        private bool _disposed;

        /// <summary>
        /// Starts at the enum's default value and changes only when the configuration supplies a
        /// tray icon visibility or a caller sets the property.
        /// </summary>
        private SettingsPolicyProperties.TrayIconVisibility _visibilityLevel;

        public FileBasedClient(Tracer tracer, ISecurityAgent securityAgent, string outputFolder)
        {
            if (_tracer == null)
            {
                _tracer = tracer.Clone(GetType().Name);
            }

            _securityAgent = securityAgent;

            // The folder must exist before any temporary file is saved beside the target files; an
            // already existing folder is not an error.
            Directory.CreateDirectory(outputFolder);
            _infoFile = Path.Combine(outputFolder, INFO_FILE_NAME);
            _notificationFile = Path.Combine(outputFolder, NOTIFICATION_FILE_NAME);

            // Combines the type name with the info file path, so instances writing to different
            // folders register under different ids.
            _proxyId = GetType().Name + ":" + _infoFile;

            string userSid = null;

            // The user SID is looked up only for agent types other than the shell agent; otherwise
            // registration passes null.
            if (AgentUtils.GetAgentType() != AgentTypes.ShellSecurityAgent)
            {
                WindowsIdentity winIdentity = WindowsIdentity.GetCurrent();
                if (winIdentity != null)
                {
                    userSid = winIdentity.User.ToString();
                }
            }

            // Registration happens before the first dump, and the dump reads the agent's
            // configuration for the same session id. The dump is not wrapped in a try block here,
            // so a failure to write propagates out of the constructor.
            _securityAgent.RegisterInServer(_userSessionId, this, _proxyId, userSid);

            _DumpDLPInformation();
        }

        /// <summary>
        /// Finalizes an instance of the <c>FileBasedClient</c> class.
        /// </summary>
        ~FileBasedClient()
        {
            Dispose(false);
        }

        #region ISecurityAgentClient Members

        /// <summary>
        /// This client shows no interactive messages and always returns null instead of a response
        /// context.
        /// </summary>
        public MessageContext ShowMessage(MessageContext msgCtx)
        {
            return null;
        }

        public void DisplayMessage(MessageContext msgCtx)
        {
            _DumpNotification(msgCtx);
        }

        /// <summary>
        /// Actions are ignored by this client.
        /// </summary>
        public void PerformAction(SimonUserActions actionType, params object[] actionParameters)
        {
            return;
        }

        #endregion ISecurityAgentClient Members

        public string ProxyId
        {
            // Returns the full path of the information file.
            get { return _infoFile; }
        }

        /// <summary>
        /// The config argument is not read; the file is rebuilt from the agent's current
        /// configuration, and any failure is logged rather than thrown.
        /// </summary>
        public void ConfigurationUpdated(string messageCenterConfig)
        {
            try
            {
                _DumpDLPInformation();
            }
            catch (Exception ex)
            {
                _tracer.Error(ex, "Failed to write UI information to xml file {0}", _infoFile);
            }
        }

        public SettingsPolicyProperties.TrayIconVisibility VisibilityLevel
        {
            get { return _visibilityLevel; }
            set { _visibilityLevel = value; }
        }

        /// <summary>
        /// Disposes the instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unregistration runs only on an explicit Dispose. When the finalizer calls in with
        /// disposing false, nothing is unregistered. _disposed is set in both cases, so a second
        /// call does nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Dispose managed resources
                    _securityAgent.UnRegisterFromServer(_userSessionId, _proxyId);
                }
            }
            _disposed = true;
        }

        /// <summary>
        /// Displays the message.
        /// </summary>
        /// <param name="context">The message context.</param>
        private void _DumpNotification(MessageContext context)
        {
            // With the tray icon hidden, no notification is written, and the existing notification
            // file is left as it was.
            if (VisibilityLevel == SettingsPolicyProperties.TrayIconVisibility.NoTrayIcon)
            {
                return;
            }

            // This may overwrite the Title and Text entries in the caller's context before they
            // are read below.
            _TreatAdminMessages(context);

            XmlDocument document;
            XmlElement xmlRoot;

            document = new XmlDocument();
            XmlDeclaration xmlDeclaration = document.CreateXmlDeclaration("1.0", "utf-8", null);
            document.InsertBefore(xmlDeclaration, document.DocumentElement);

            xmlRoot = document.CreateElement(NotificationXML.ROOT);
            document.AppendChild(xmlRoot);

            // Title is optional, but Text is required. A context without Text leaves the file
            // untouched even when a title element was already built.
            if (context.ContainsKey(MessageContextItems.Title))
            {
                XmlElement titleElement = document.CreateElement(NotificationXML.TITLE);
                string title = (string)context[MessageContextItems.Title];
                XmlUtils.SetAttributeValue(titleElement, NotificationXML.VALUE, title);
                xmlRoot.AppendChild(titleElement);
            }

            if (!context.ContainsKey(MessageContextItems.Text))
            {
                _tracer.Warning("Can't display message without a text");
                return;
            }

            XmlElement textElement = document.CreateElement(NotificationXML.TEXT);
            string text = (string)context[MessageContextItems.Text];
            XmlUtils.SetAttributeValue(textElement, NotificationXML.VALUE, text);
            xmlRoot.AppendChild(textElement);

            _WriteXmlToFile(document, _notificationFile);
        }

        /// <summary>
        /// Messages without a Scope, with a scope other than SystemMessage, or without an
        /// AdminMessageType are left unchanged. Both values are stored as strings and parsed by
        /// enum name, so an unrecognized name makes Enum.Parse throw.
        /// </summary>
        private void _TreatAdminMessages(MessageContext context)
        {
            // Not admin message

            if (!context.ContainsKey(MessageContextItems.Scope))
            {
                return;
            }

            Event.Scopes messageScope = (Event.Scopes)Enum.Parse(typeof(Event.Scopes), (string)context[MessageContextItems.Scope]);

            if (messageScope != Event.Scopes.SystemMessage || !context.ContainsKey(MessageContextItems.AdminMessageType))
            {
                return;
            }

            // Admin message

            AdminMessageTypes adminMessageType = (AdminMessageTypes)Enum.Parse(typeof(AdminMessageTypes), (string)context[MessageContextItems.AdminMessageType]);

            // Only PolicyUpdate is replaced with fixed wording; any other admin type keeps its own
            // title and text.
            switch (adminMessageType)
            {
                case AdminMessageTypes.PolicyUpdate:

                    context[MessageContextItems.Title] = "Policy update";
                    context[MessageContextItems.Text] = "A new Caltavex security policy has been applied on your computer. This may have changed your device access permissions. For assistance, please contact the System Administrator.";

                    break;
            }
        }

        /// <summary>
        /// Dump the agent information in XML format.
        /// </summary>
        private void _DumpDLPInformation()
        {

            // The information file always contains ProcessID, VisibilityLevel and
            // ProtectionStatus. LastPolicyUpdate, EffectivePolicies and ServerHosts appear only
            // when the configuration holds those keys.
            IConfiguration config = _securityAgent.GetConfiguration(_userSessionId);

            XmlDocument document = new XmlDocument();
            XmlDeclaration xmlDeclaration = document.CreateXmlDeclaration("1.0", "utf-8", null);
            document.InsertBefore(xmlDeclaration, document.DocumentElement);
            XmlElement root = document.CreateElement(XML.ROOT);
            document.AppendChild(root);

            root.AppendChild(_ProcessIdToXml(document));

            if (config.HasItem(SecurityAgentConfigKeys.LastPolicyUpdate.ToString()))
            {
                DateTime? lastPolicyUpdate = (DateTime?)config[SecurityAgentConfigKeys.LastPolicyUpdate.ToString()];

                XmlElement lastPolicyUpdateElement = _LastPolicyUpdateDateToXml(document, lastPolicyUpdate);
                root.AppendChild(lastPolicyUpdateElement);
            }

            if (config.HasItem(SecurityAgentConfigKeys.EffectivePolicies.ToString()))
            {
                IList<EffectivePolicyInfo> effectivePolicies = (IList<EffectivePolicyInfo>)config[SecurityAgentConfigKeys.EffectivePolicies.ToString()];

                XmlElement effectiveElement = _EffectivepoliciesToXml(document, effectivePolicies);
                root.AppendChild(effectiveElement);
            }

            if (config.HasItem(SecurityAgentConfigKeys.ServerHosts.ToString()))
            {
                XmlElement serverHostsElement = document.CreateElement(XML.SERVER_HOSTS);
                string hosts = (string)config[SecurityAgentConfigKeys.ServerHosts.ToString()];
                XmlUtils.SetAttributeValue(serverHostsElement, XML.VALUE, hosts);
                root.AppendChild(serverHostsElement);
            }

            if (config.HasItem(SecurityAgentConfigKeys.TrayIconVisibility.ToString()))
            {
                // This updates the stored visibility as a side effect, so later notifications
                // respect the policy's tray icon setting.
                VisibilityLevel = (SettingsPolicyProperties.TrayIconVisibility)config[SecurityAgentConfigKeys.TrayIconVisibility.ToString()];
            }

            // When the configuration has no visibility key, the element still records the value
            // kept from earlier.
            XmlElement visibilityLevelElement = document.CreateElement(XML.VISIBILITY);
            XmlUtils.SetAttributeValue(visibilityLevelElement, XML.VALUE, VisibilityLevel.ToString());
            root.AppendChild(visibilityLevelElement);

            // Default value is fully protected
            ProtectionStatus status = ProtectionStatus.Fully_Protected;

            string protectionStatus = SecurityAgentConfigKeys.Status.ToString();
            if (config.HasItem(protectionStatus))
            {
                status = (ProtectionStatus)config[protectionStatus];
            }

            XmlElement statusElement = document.CreateElement(XML.PROTECTION_STATUS);
            XmlUtils.SetAttributeValue(statusElement, XML.VALUE, status.ToString());
            root.AppendChild(statusElement);

            _WriteXmlToFile(document, _infoFile);
        }

        /// <summary>
        /// Saves to a randomly named file in the target's own directory and then moves it over the
        /// target, so the target is replaced in one step instead of being written piece by piece.
        /// </summary>
        private void _WriteXmlToFile(XmlDocument document, string path)
        {
            string directoryName = Path.GetDirectoryName(path);
            string tempPath = Path.Combine(directoryName, Path.GetRandomFileName());

            document.Save(tempPath);

            for (int i = 0; i < WRITE_FILE_RETRY_TIME; i += WRITE_RETRY_DELAY)
            {
                try
                {
                    // The old target is deleted first because File.Move does not overwrite an
                    // existing file. Deleting a missing target does not throw, so the first write
                    // also succeeds.
                    File.Delete(path);
                    File.Move(tempPath, path);
                    _tracer.Info("Information is written to the file.");
                }
                catch (Exception ex)
                {
                    // Sleeps only when another attempt remains. After the twentieth failure the
                    // error is logged and the loop ends without throwing.
                    if (i + WRITE_RETRY_DELAY < WRITE_FILE_RETRY_TIME)
                    {
                        Thread.Sleep(WRITE_RETRY_DELAY);
                    }
                    else
                    {
                        _tracer.Error(ex, "Failed to write configuration to xml file \"{0}\".", _infoFile);
                    }

                    continue;
                }

                // File has been written
                break;
            }

            try
            {
                // After a successful move the temporary file no longer exists and this delete does
                // nothing. It removes the temporary file only when every move attempt failed.
                File.Delete(tempPath);
            }
            catch (Exception ex)
            {
                _tracer.Warning(ex, "Failed to delete temporary file {0}.", tempPath);
            }
        }

        /// <summary>
        /// Records the id of the current process as a string.
        /// </summary>
        private static XmlElement _ProcessIdToXml(XmlDocument document)
        {
            XmlElement processIdElement = document.CreateElement(XML.PROCESS_ID);
            string processId = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();
            XmlUtils.SetAttributeValue(processIdElement, XML.VALUE, processId);
            return processIdElement;
        }

        /// <summary>
        /// Writes one Policy element per entry, with its feature, name and revision. An empty list
        /// yields an empty EffectivePolicies element.
        /// </summary>
        private static XmlElement _EffectivepoliciesToXml(XmlDocument document, IList<EffectivePolicyInfo> effectivePolicies)
        {
            XmlElement effectiveElement = document.CreateElement(XML.EFFECTIVE_POLICIES);
            foreach (EffectivePolicyInfo policy in effectivePolicies)
            {
                XmlElement policyElement;

                policyElement = document.CreateElement(XML.POLICY);
                XmlUtils.SetAttributeValue(policyElement, XML.TYPE, policy.Feature);
                XmlUtils.SetAttributeValue(policyElement, XML.NAME, policy.Name);
                XmlUtils.SetAttributeValue(policyElement, XML.REVISION, policy.Revision.ToString());
                effectiveElement.AppendChild(policyElement);
            }

            return effectiveElement;
        }

        /// <summary>
        /// A null value produces the element without a Value attribute. Otherwise the date and time
        /// use the current culture's short formats, so the text varies from machine to machine.
        /// </summary>
        private XmlElement _LastPolicyUpdateDateToXml(XmlDocument document, DateTime? lastPolicyUpdate)
        {
            XmlElement policyUpdateElement = document.CreateElement(XML.LAST_POLICY_UPDATE);
            if (lastPolicyUpdate.HasValue)
            {
                string lastPolicyUpdateValue;
                lastPolicyUpdateValue = lastPolicyUpdate.Value.ToShortDateString()
                                        + " "
                                        + lastPolicyUpdate.Value.ToShortTimeString();

                XmlUtils.SetAttributeValue(policyUpdateElement, XML.VALUE, lastPolicyUpdateValue);
            }

            return policyUpdateElement;
        }

        /// <summary>
        /// Element and attribute names for the information file; the class only holds constants.
        /// </summary>
        private abstract class XML
        {
            public const string ROOT = "Configuration";
            public const string PROCESS_ID = "ProcessID";
            public const string LAST_POLICY_UPDATE = "LastPolicyUpdate";
            public const string SERVER_HOSTS = "ServerHosts";
            public const string EFFECTIVE_POLICIES = "EffectivePolicies";
            public const string POLICY = "Policy";
            public const string TYPE = "Type";
            public const string NAME = "Name";
            public const string VALUE = "Value";
            public const string REVISION = "Revision";
            public const string PROTECTION_STATUS = "ProtectionStatus";
            public const string VISIBILITY = "VisibilityLevel";
        }

        /// <summary>
        /// Element and attribute names for the notification file.
        /// </summary>
        private abstract class NotificationXML
        {
            public const string ROOT = "Notification";
            public const string TITLE = "Title";
            public const string TEXT = "Text";
            public const string VALUE = "Value";
        }
    }
}
