using Caltavex.Common.Queries;

namespace Caltavex.Common.Events
{
    /// <summary>Helpers over events: the data source an event belongs to, and what it describes.</summary>
    public static class EventUtils
    {
        /// <summary>The client id the console submits imported (offline) log files under.</summary>
        public const string ConsoleClientId = "$$ManagementConsole$$";

        /// <summary>The data source of an event an agent raised, by its scope; UNKNOWN when none keeps it.</summary>
        public static DataSource.Types GetClientEventSourceType(Event.Scopes scope, Event.Ids id)
        {
            switch (scope)
            {
                case Event.Scopes.Device:
                case Event.Scopes.Storage:
                case Event.Scopes.Port:
                case Event.Scopes.Media:
                case Event.Scopes.MediaDevice:
                case Event.Scopes.MediaFile:
                case Event.Scopes.Modem:
                case Event.Scopes.Bluetooth:
                case Event.Scopes.WiFi:
                case Event.Scopes.WiFiConnection:
                case Event.Scopes.LocalDrives:
                case Event.Scopes.External:
                case Event.Scopes.Internal:
                case Event.Scopes.RemovableMediaType:
                case Event.Scopes.CdromMediaType:
                case Event.Scopes.CloudStorage:
                case Event.Scopes.ExtendedProtocoollStorage:
                    return DataSource.Types.Device;
                case Event.Scopes.Data:
                case Event.Scopes.DATA_CONTROL:
                case Event.Scopes.DATA_INSPECTOR:
                case Event.Scopes.Inspector:
                case Event.Scopes.Discovery:
                case Event.Scopes.ClientMail:
                case Event.Scopes.ClientWebFile:
                case Event.Scopes.File:
                case Event.Scopes.RemoteFile:
                case Event.Scopes.ClientFileLog:
                case Event.Scopes.ApplicationControl:
                case Event.Scopes.POLICY_INSPECTION_INCIDENT:
                case Event.Scopes.DATE_INSPECTION_INCIDENT:
                case Event.Scopes.OUTLOOK_INSPECTION_INCIDENT:
                case Event.Scopes.USB_GUARD_TRANSFER_INCIDENT:
                    return DataSource.Types.Data;
                case Event.Scopes.BDEP:
                case Event.Scopes.SDEP:
                case Event.Scopes.TPEP:
                case Event.Scopes.WDEP:
                case Event.Scopes.EndpointSecurity:
                    return DataSource.Types.Hde;
                case Event.Scopes.Admin:
                case Event.Scopes.AdminUser:
                case Event.Scopes.ConsoleAgentManagement:
                case Event.Scopes.ManagementConsole:
                case Event.Scopes.Agent:
                case Event.Scopes.Service:
                case Event.Scopes.Policies:
                case Event.Scopes.Settings:
                case Event.Scopes.Tampering:
                case Event.Scopes.MachineStartup:
                case Event.Scopes.UserStartup:
                case Event.Scopes.Global:
                case Event.Scopes.SystemMessage:
                case Event.Scopes.Monitoring:
                case Event.Scopes.Mobile:
                case Event.Scopes.Application:
                    return DataSource.Types.Admin;
                default:
                    return DataSource.Types.UNKNOWN;
            }
        }

        /// <summary>Whether the event describes a WiFi network.</summary>
        public static bool CheckIsWiFiType(Event ev)
        {
            Event.Scopes scope = ev.Scope;
            return scope == Event.Scopes.WiFi || scope == Event.Scopes.WiFiConnection;
        }

        /// <summary>Whether the event names a device well enough to add it to a device group: its group and its id, or its vendor and model.</summary>
        public static bool CanCopyDevice(Event ev)
        {
            return !string.IsNullOrEmpty(ev[Event.Attributes.BuiltinGroup])
                && (!string.IsNullOrEmpty(ev[Event.Attributes.ProcessingDeviceDistinctId])
                    || !string.IsNullOrEmpty(ev[Event.Attributes.ProcessingDeviceVendor])
                       && !string.IsNullOrEmpty(ev[Event.Attributes.ProcessingDeviceModel]));
        }
    }
}
