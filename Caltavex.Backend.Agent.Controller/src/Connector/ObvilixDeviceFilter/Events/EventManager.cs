/*
 * Picks up encrypted device-filter log files named "<sequence>.log" from the dflogs folder under
 * the application data folder. Each file is decrypted, its XML root attributes are read, a popup
 * goes to all users for read-only or blocked devices, and an Event is dispatched unless the
 * resulting action is Allow. Files reach ProcessLogFile_ three ways: one sweep in the constructor,
 * a background thread that sweeps every second, and the DeviceFilterControl.LogEvent callback
 * carrying a log id. logFileLock_ serialises all three paths, and the existence check taken inside
 * the lock skips files that another path has already deleted or renamed. A file is deleted once it
 * has been handled, and renamed with ".err" after any failure, so later sweeps no longer match it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Xml;
using Caltavex.Backend.Agent.Controller.AgentMain;
using Caltavex.Backend.Agent.Controller.Connector.ObvilixDeviceFilter.Control;
using Caltavex.Backend.Agent.Controller.Incident;
using Caltavex.Common.Agent.Interfaces;
using static Caltavex.Common.Device.PortId;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Utils;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Agent.Controller.Connector.ObvilixDeviceFilter.Events
{
    /// <summary>
    /// Holds an event action and a group name, carried as text in the log's context attribute.
    /// Example: new LogContext("Printers", EventActions.Allow).ToString() gives "Allow", a newline,
    /// then "Printers", and Parse of that text returns the same two values.
    /// </summary>
    public class LogContext
    {
        public const char FIELD_DELIMITER = '\n';
        public const int NUM_OF_FIELDS = 2;

        
        private EventActions _eventAction;
        public EventActions EventAction
        {
            get { return _eventAction; }
        }

        private string _groupName;
        public string GroupName
        {
            get { return _groupName; }
        }

        public LogContext(string groupName, EventActions eventAction)
        {
            _groupName = groupName;
            _eventAction = eventAction;
        }

        public static LogContext Parse(string str)
        {
            // Any other count throws FormatException: a group name that contains a newline yields
            // three or more parts, and text with no newline yields one.
            string[] parts = str.Split('\n');
            if (NUM_OF_FIELDS != parts.Length) { throw new System.FormatException("Wrong number of fields."); }

            // Enum.Parse is case-sensitive and throws ArgumentException for a name the enum lacks,
            // though it also accepts a numeric string.
            EventActions eventAction = (EventActions)Enum.Parse(typeof(EventActions), parts[0]);
            string groupName = parts[1];

            return new LogContext(groupName, eventAction);
        }

        public override string ToString()
        {
            return string.Format("{0}{1}{2}", _eventAction, FIELD_DELIMITER, _groupName);
        }

    }

	public class EventManager 
	{
        /// <summary>
        /// Computed once, when the type is first used, so a folder created later under the same
        /// path is still found, but the path itself never changes.
        /// </summary>
        static public readonly string OBVILIX_LOG_PATH = Path.Combine(AgentUtils.GetApplicationDataFolder(), OBVILIX_LOG_FOLDER);

        /// <summary>
        /// Milliseconds.
        /// </summary>
        private const int POLLING_INTERVAL = 1000;//polling is done every 1 second
        public const string OBVILIX_LOG_FOLDER = "dflogs"; //Directory where Obvilix files dropped
        public const string FARONOCS_LOG_FILE_EXT = ".log"; //Extension of Faronisc encrypted log fileS
        public const string PARSING_FAULT_EXT = ".err"; //Extension of Faronisc log file that failed in decryption / parsing

        //Device Access Control Popups
        public const string DEVICE_BLOCKED_TITLE = "Device Blocked: ";
        public const string DEVICE_BLOCKED_TEXT = "According to company policy, the use of this device is not permitted. For further details contact your system administrator.";
        public const string DEVICE_READONLY_TITLE = "Read Only: ";
        public const string DEVICE_READONLY_TEXT = "According to company policy, removable storage may only be used in read-only mode. For further details contact your system administrator.";
        
        /// <summary>
        /// Static so that the static helpers can trace; each new instance replaces it with its own
        /// clone.
        /// </summary>
        static private Tracer tracer_;
        private EventDispatcher eventDispatcher_;
        private ObvilixController controller_;
        private IUIProxy uiProxy_;
        private readonly object logFileLock_ = new object();

        /// <summary>
        /// Numeric values of the GID attribute in a log file; ConvertEventId_ maps each one to an
        /// Event.Ids value and rejects anything else.
        /// </summary>
        public enum DFEventId
        {
            Allowed = 1,
            Readonly = 2,
            Blocked = 3,
            Removed = 4
        }

        /// <summary>
        /// Attribute names read from the root element of a decrypted log.
        /// </summary>
        public abstract class DFLogAttributes
        {
            public const string EVENT_ID = "GID";//Log Event Id:1, 2, 3, 4
            public const string GMT_STAMP_TIME = "GGT";//TIME
            public const string LOCAL_TIME_STAMP = "GLT"; //TIME		
            public const string SCOPE = "GSC";//Scope dok, modem, “media”, extdrive, wifi, internal, bluetooth, “cd/dvd”
            public const string CONTEXT = "GCX";//Context: IN MODEM Scope Dial # IN CD-ROM Scope Disk Serial #		
            public const string DEVICE_FRIENDLY_NAME = "DDS";//Device Friendly Name
            public const string PORT = "DPO";//Port: Internal, USB, Firewire
            public const string MEDIA_VOLUME_NAME = "MVN";//Media Volume Name
            public const string PRODUCT_ID = "PID";//Product Id
            public const string VENDOR_ID = "VID";//Vendor Id
            public const string SERIAL = "SER";//Serial	
            public const string CLASS_ID = "CID";//Class Id
        }

        public abstract class DFScopes
        {
            public const string DOK = "dok";
            public const string EXTERNAL_HD = "extdrive";
            public const string WIFI = "wifi";
            public const string BLUETOOTH = "bluetooth";
            public const string MODEM = "modem";
            public const string CD_DVD_DRIVE = "cd/dvd";
            public const string MEDIA = "media";
        }

        public abstract class DFPorts
        {
            public const string USB = "usb";
            public const string FIREWIRE = "firewire";
            public const string Internal = "internal";
        }

	    public EventManager(Tracer tracer, EventDispatcher eventDispatcher, ObvilixController controller, IUIProxy uiProxy)
	    {
            tracer_ = tracer.Clone(this.GetType().ToString());
            eventDispatcher_ = eventDispatcher;
            controller_ = controller;
            uiProxy_ = uiProxy;

	        tracer_.Info("Up and running");

            // The first sweep runs on the constructor's thread before the callback and the thread
            // exist, so files left from earlier are handled before construction returns.
            ProcessLogFiles_();
	        
            // From here on, callbacks can arrive at the same time as sweeps by the background
            // thread; logFileLock_ keeps them from handling the same file at once.
            DeviceFilterControl.LogEvent += ProcessLog_;

	        // A background thread does not keep the process alive, and its loop has no exit.
	        new Thread(EventProcessor_) { IsBackground = true, Name = this.GetType().Name }.Start();
	    }

	    void EventProcessor_()
	    {
            while (true)
			{
                // The sleep comes first, so the thread's first sweep starts one second after
                // construction.
                Thread.Sleep(POLLING_INTERVAL);

                ProcessLogFiles_();
			}
	    }
        
		private void ProcessLogFiles_()
        {
            // A missing folder just means there is nothing to do yet; it is checked again on the
            // next poll.
            if (!Directory.Exists(OBVILIX_LOG_PATH))
            {
                return;
            }
            
            string[] fileList = Directory.GetFiles(OBVILIX_LOG_PATH, "*" + FARONOCS_LOG_FILE_EXT);			
            foreach (string filePath in fileList)
            {
                tracer_.Info("Processing {0} log file", filePath);

                ProcessLogFile_(filePath);
            }
        }
		
        /// <summary>
        /// Example: logId 42 becomes "42.log" under OBVILIX_LOG_PATH. If a sweep has already
        /// handled that file, the existence check skips it.
        /// </summary>
        private void ProcessLog_(ulong logId)
        {
            string fileName = string.Format("{0}{1}", logId, FARONOCS_LOG_FILE_EXT);
            string path = Path.Combine(OBVILIX_LOG_PATH, fileName);

            ProcessLogFile_(path);
        }

        private void ProcessLogFile_(string path)
        {
            lock (logFileLock_)
            {
                // Checked inside the lock, so a file removed by the path that held the lock before
                // is not processed twice.
                if (!File.Exists(path))
                {
                    return;
                }
                ProcessLogFileLocked_(path);
            }
        }

        private void ProcessLogFileLocked_(string path)
        {
            byte[] key = new byte[32];
            byte[] iv = new byte[16];

            // Starts empty so that the catch block has a value to write even when decryption
            // throws before returning.
            string logRows = string.Empty;
            // A non-numeric file name (Convert.ToUInt64), a decryption error, bad XML, a missing
            // mandatory attribute, or an unknown scope or event id all end in the catch block.
            // Delete comes last, so the file is removed only after the event has been dispatched
            // or skipped.
            try
            {
                //File name contains the sequence number
                ulong sequence = Convert.ToUInt64(Path.GetFileNameWithoutExtension(path));

                //Decrypting the file
                logRows = DecryptFile_(path, key, iv);
                // Traces the whole decrypted text at info level.
                tracer_.Info("The log file content is\n{0}", logRows);

                //Processing the log and submit event
                SubmitEvent_(sequence, logRows);

                //Deleting the file
                File.Delete(path);
            }
            catch (Exception ex)
            {
                File.WriteAllText(path+".xml",logRows);
                //Some thing not expected happened error thrown
                tracer_.Error(ex, "Failed to decrypt the file {0}", path);
                // If the rename also fails it is only traced; the file keeps its ".log" name and
                // is tried again on the next sweep.
                RenameFile_(path, PARSING_FAULT_EXT);
            }
        }

        /// <summary>
        /// Exceptions are not caught here, so the caller marks the file as failed.
        /// </summary>
        private void SubmitEvent_(ulong logId, string dfLogText)
        {
            //Parsing the file
            XmlDocument rows = XmlUtils.LoadXml(dfLogText, false);
            XmlElement rootElement = rows.DocumentElement;

            // Attributes are mandatory
            string dfEventId = XmlUtils.GetAttributeValue(rootElement, DFLogAttributes.EVENT_ID, true);
            // int.Parse throws on a non-numeric GID. The later cast to DFEventId accepts any
            // integer, but ConvertEventId_ throws for values outside 1 to 4.
            int obvilixEventId = int.Parse(dfEventId);
            string gmtStampTime = XmlUtils.GetAttributeValue(rootElement, DFLogAttributes.GMT_STAMP_TIME, true);
            string localTimeStamp = XmlUtils.GetAttributeValue(rootElement, DFLogAttributes.LOCAL_TIME_STAMP, true);
            string dfScope = XmlUtils.GetAttributeValue(rootElement, DFLogAttributes.SCOPE, true);

            string dfDeviceFriendlyName = XmlUtils.GetAttributeValue(rootElement, DFLogAttributes.DEVICE_FRIENDLY_NAME, true);
            string dfPort = XmlUtils.GetAttributeValue(rootElement, DFLogAttributes.PORT, true);
            string productId = XmlUtils.GetAttributeValue(rootElement, DFLogAttributes.PRODUCT_ID, true);            
            string vendorId = XmlUtils.GetAttributeValue(rootElement, DFLogAttributes.VENDOR_ID, true);
            string serial = XmlUtils.GetAttributeValue(rootElement, DFLogAttributes.SERIAL, true);

            //Event context attributes are not mandatory
            string messageContext = XmlUtils.GetAttributeValue(rootElement, DFLogAttributes.CONTEXT, false);
            // An empty or missing context leads to the policy lookup below instead.
            string volumeLabel = XmlUtils.GetAttributeValue(rootElement, DFLogAttributes.MEDIA_VOLUME_NAME, false);

            // Null for any port other than usb or firewire, and then the ProcessingDevicePort
            // attribute is left out.
            RestrictedPort? processingDevicePort = ConvertRestrictedPort_(dfPort);
            string builtiinGroup = ConvertBuilinGroup_(dfScope);
           
            Event.Ids eventId = ConvertEventId_((DFEventId) obvilixEventId);
            // Throws for a scope it does not know, so such a file fails before any popup is shown.
            Event.Scopes eventScope = ConvertScope_(dfScope);
            // Allow is the default: when neither the context nor a policy gives an action, no
            // event is dispatched.
            EventActions eventAction = EventActions.Allow;

            string customGroup = string.Empty;
            if (!string.IsNullOrEmpty(messageContext))
            {
                // A malformed context throws here and fails the whole file.
                LogContext ctx = LogContext.Parse(messageContext);
                customGroup = ctx.GroupName;
                eventAction = ctx.EventAction;
            }
            else
            {
                //Workaround for log files that carry no context attribute
                var policy = controller_.EffectivePolicy;
                // With no effective policy the action stays Allow, so only the popup can result
                // from this file.
                if (policy != null)
                {
                    eventAction = GetEventAction_(dfScope, policy);
                }
            }
            
            string deviceDescription = GetDriveDescription_(dfScope);
            // The popup comes before the Allow check, so users see read-only and blocked notices
            // even when no event is logged.
            ShowPopup_(eventId, dfDeviceFriendlyName);            
            // Returning here still counts as success: the caller deletes the file.
            if (EventActions.Allow == eventAction)
            {
                return;
            }

            //Create event object
            Event ev = new Event(eventId, eventScope);

            // The sequence comes from the file name, not from the XML.
            ev[Event.Attributes.Sequence] = logId.ToString();
            ev[Event.Attributes.EventTimeGMT] = gmtStampTime;
            ev[Event.Attributes.EventTimeLocal] = localTimeStamp;
            if (!string.IsNullOrEmpty(deviceDescription))
            {
                ev[Event.Attributes.DeviceDescription] = deviceDescription;
            }
            ev[Event.Attributes.DeviceInfo] = dfDeviceFriendlyName;
            ev[Event.Attributes.BuiltinGroup] = builtiinGroup;
            // Chosen from the port first and then the scope; see ConvertPort_.
            ev[Event.Attributes.Port] = ConvertPort_(dfPort, dfScope);

            if(processingDevicePort != null)
                ev[Event.Attributes.ProcessingDevicePort] = ((int) processingDevicePort).ToString();
            ev[Event.Attributes.ProcessingDeviceModel] = productId.Replace(' ', '_'); //NOTE: missing values are reported as ' ' (space) and converted to '_' (underscore)
            ev[Event.Attributes.ProcessingDeviceVendor] = vendorId.Replace(' ', '_'); //NOTE: missing values are reported as ' ' (space) and converted to '_' (underscore)
            ev[Event.Attributes.ProcessingDeviceDistinctId] = serial;
            
            if (!String.IsNullOrEmpty(customGroup))
            {
                ev[Event.Attributes.CustomGroup] = customGroup;
            }
            if (!String.IsNullOrEmpty(volumeLabel))
            {
                ev[Event.Attributes.VolumeLabel] = volumeLabel;
            }

            // The policy type passed is whatever the dispatcher currently reports.
            eventDispatcher_.Dispatch(ev, null, eventAction, null, eventDispatcher_.CurrentPolicyType);
        }

        /// <summary>
        /// Only Readonly and Blocked ids show a message; Allowed and Removed do nothing. Example:
        /// Blocked for a device named "USB Disk" gets the title "Device Blocked: USB Disk".
        /// </summary>
        private void ShowPopup_(Event.Ids eventId, string deviceName)
        {
            MessageContext ctx = new MessageContext();
            switch (eventId)
            {
                case Event.Ids.Readonly:
                    ctx[MessageContextItems.Title] = DEVICE_READONLY_TITLE + deviceName;
                    ctx[MessageContextItems.Text] = DEVICE_READONLY_TEXT;
                    uiProxy_.DisplayMessageToAllUsers(ctx);
                    break;
                case Event.Ids.Blocked:
                    ctx[MessageContextItems.Title] = DEVICE_BLOCKED_TITLE + deviceName;
                    ctx[MessageContextItems.Text] = DEVICE_BLOCKED_TEXT;
                    uiProxy_.DisplayMessageToAllUsers(ctx);
                    break;
            }
        }

        /// <summary>
        /// Compares the scope in lower case. Example: "WiFi" becomes "wifi" and returns the
        /// policy's logging setting for Ports.WiFi. "cd/dvd" and "media" both read the OpticalDisk
        /// storage group, and any other scope is traced as a warning and returns Allow.
        /// </summary>
        private static EventActions GetEventAction_(string scope, SecurityPolicyFormatter policy)
        {
            string scopeAdj = scope.ToLower();
            if (DFScopes.MODEM == scopeAdj)
            {
                return policy.GetLoggingOfPortActivity(Ports.Modem);
            }
            if (DFScopes.WIFI == scopeAdj)
            {
                return policy.GetLoggingOfPortActivity(Ports.WiFi);
            }
            if (DFScopes.BLUETOOTH == scopeAdj)
            {
                return policy.GetLoggingOfPortActivity(Ports.Bluetooth);
            }
            if (DFScopes.DOK == scopeAdj)
            {
                return policy.GetLoggingOfStorageDevicesActivity(BuiltinStorageDeviceGroups.Dok);
            }
            if (DFScopes.EXTERNAL_HD == scopeAdj)
            {
                return policy.GetLoggingOfStorageDevicesActivity(BuiltinStorageDeviceGroups.ExtFixed);
            }
            if ((DFScopes.CD_DVD_DRIVE == scopeAdj) || (DFScopes.MEDIA == scopeAdj))
            {
                return policy.GetLoggingOfStorageDevicesActivity(BuiltinStorageDeviceGroups.OpticalDisk);
            }
            
            tracer_.Warning("_GetEventAction failed to deduce event action. Scope: {1}", scope);
            return EventActions.Allow;
        }

        /// <summary>
        /// Returns null for communication scopes such as modem, wifi and bluetooth, and the caller
        /// then leaves the DeviceDescription attribute out.
        /// </summary>
        private static string GetDriveDescription_(string scope) 
        {
            string scopeAdj = scope.ToLower();
            if ((DFScopes.DOK == scopeAdj) || (DFScopes.EXTERNAL_HD == scopeAdj))
            {
                return "Disk drive";
            }
            if ((DFScopes.CD_DVD_DRIVE == scopeAdj) || (DFScopes.MEDIA == scopeAdj))
            {
                return "CD-ROM Drive";
            }

            return null;
        }

        /// <summary>
        /// Compares the scope in lower case; bluetooth, media and any unlisted scope get "Unknown
        /// Devices".
        /// </summary>
        private static string ConvertBuilinGroup_(string scope)
		{
		    string scopeAdj = scope.ToLower();
            if (DFScopes.DOK == scopeAdj)
                return "Disk On Keys";
		    if (DFScopes.EXTERNAL_HD == scopeAdj)
                return "External Hard Drives";
            if (DFScopes.MODEM == scopeAdj)
                return "External Hard Drives";
            if (DFScopes.WIFI == scopeAdj)
                return "Wireless Communication Devices";
            if (DFScopes.CD_DVD_DRIVE == scopeAdj)
                return "DVD/CD-ROM drives";

		    return "Unknown Devices";
		}

        /// <summary>
        /// The port is tested before the scope. Example: port "USB" with scope "modem" gives
        /// "Universal Serial Bus", while port "internal" with scope "modem" gives "Modems".
        /// Anything not matched gives "Internal devices".
        /// </summary>
        private static string ConvertPort_(string port, string scope)
        {
            string portAdj = port.ToLower();
            string scopeAdj = scope.ToLower();
            if (DFPorts.FIREWIRE == portAdj)
                return "IEEE 1394 Bus host controllers";
            if (DFPorts.USB == portAdj)
                return "Universal Serial Bus";
            if (DFScopes.MODEM == scopeAdj)
                return "Modems";
            if (DFScopes.BLUETOOTH == scopeAdj)
                return "Bluetooth Devices";
            return "Internal devices";
        }

        private RestrictedPort? ConvertRestrictedPort_(string port)
        {
            string portAdj = port.ToLower();
            if (DFPorts.FIREWIRE == portAdj)
                return RestrictedPort.Firewire;
            if (DFPorts.USB == portAdj)
                return RestrictedPort.Usb;
            
            return null;
        }


        /// <summary>
        /// dok, extdrive and cd/dvd all map to LocalDrives. Any value outside the listed scopes
        /// throws, and that throw fails the whole log file.
        /// </summary>
        private static Event.Scopes ConvertScope_(string scope)
        {
            string scopeAdj = scope.ToLower();
            if (new List<string> {DFScopes.DOK,DFScopes.EXTERNAL_HD,DFScopes.CD_DVD_DRIVE }.Contains(scopeAdj))
                return Event.Scopes.LocalDrives;//Using Dos path
            if (DFScopes.MODEM == scopeAdj)
                return Event.Scopes.Modem;
            if (DFScopes.BLUETOOTH == scopeAdj)
                return Event.Scopes.Bluetooth;
            if (DFScopes.WIFI == scopeAdj)
                return Event.Scopes.WiFi;
            if (DFScopes.MEDIA == scopeAdj)
                return Event.Scopes.Media;

            throw new InvalidDataException("Invalid scope from Device Filter " + scope);
        }

        private static Event.Ids ConvertEventId_(DFEventId eventId)
        {
            switch (eventId)
            {
                case DFEventId.Allowed: 
                    return Event.Ids.Allowed;
                case DFEventId.Readonly: 
                    return Event.Ids.Readonly;
                case DFEventId.Blocked: 
                    return Event.Ids.Blocked;
                case DFEventId.Removed: 
                    return Event.Ids.Removed;
                default: 
                    throw new InvalidDataException(string.Format("Invalid event id recieved from Device Filter {0}", eventId));
            }
        }

		/// <summary>
		/// The suffix is appended to the full name, so "42.log" becomes "42.log.err". Errors,
		/// including a target that already exists, are traced and not rethrown.
		/// </summary>
		private static void RenameFile_(string sourcePath, string suffix)
		{
		    string targetPath = sourcePath + suffix;
		    
		    try
            {
                FileInfo file = new FileInfo(sourcePath);
                file.MoveTo(targetPath);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to rename the log file {0} to {1}", sourcePath, targetPath);
                return;
            }
        }

        /// <summary>
        /// Decrypt DF log file according to Device Filter Manual
        /// </summary>
        private static string DecryptFile_(string filePath, byte[] key, byte[] iv)
		{
		    // Stays empty only if the file decrypts to no text; decryption errors propagate to the
		    // caller instead.
		    string logRows = string.Empty;

            //Decrypting the file according to Device Filter Reference Manual
            using (Stream src = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                SymmetricAlgorithm aes = AesCryptoServiceFactory.GetAesImplementation();
                aes.Mode = CipherMode.CBC;
                
                // The decryptor is built from the key and IV the caller passes. A wrong key or a
                // damaged file usually shows up as a CryptographicException while the stream is
                // read.
                using (CryptoStream dec = new CryptoStream(src, aes.CreateDecryptor(key, iv), CryptoStreamMode.Read))
                {
                    using (StreamReader sw = new StreamReader(dec))
                    {
                        // StreamReader detects the text encoding from a byte order mark and falls
                        // back to UTF-8 when there is none.
                        logRows = sw.ReadToEnd();
                        sw.Close();
                    }

                    dec.Close();
                }

                src.Close();
            }

            return logRows;
        }

	}

}
