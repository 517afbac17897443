/*
 * Wraps the native libFDeviceFilterAPI library in static methods that configure device filtering:
 * logging, per-class device permissions, and whitelists of USB and FireWire storage. Each public
 * method calls one P/Invoke entry point and passes the returned error code to LogError, which
 * traces any failure with the library's own message and turns the code into a bool. Init must run
 * before anything that can fail, because every error path writes to the shared static tracer.
 * Strings sent to native code use Utf32UnixMarshaler, and strings coming back use the nested
 * Utf32ObvilixMarshaler, which decodes UTF-32 and frees the buffer through the library's
 * deleteIntPtr. LogProxyHandler passes native log notifications on to LogEvent subscribers.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using Caltavex.Utils.Trace;


using Caltavex.Utils.OS.UnixOS;
using Caltavex.Utils;

namespace Caltavex.Backend.Agent.Controller.Connector.ObvilixDeviceFilter.Control
{
    /// <summary>
    /// Declared abstract and holds only static members, so all of its state is process-wide and
    /// shared by every caller.
    /// </summary>
    public abstract class DeviceFilterControl
    {
        /// <summary>
        /// Set once by Init and null until then, so any failure traced before Init throws
        /// NullReferenceException instead of being logged.
        /// </summary>
        private static Tracer _tracer;

        private static LogHandler _registeredHandler;

        /// <summary>
        /// Starts with an empty handler, so the event is never null and LogProxyHandler can raise
        /// it without a null check; that anonymous handler cannot be removed through LogEvent.
        /// </summary>
        private static event LogHandler _LogEvent = (logId) => { };

        /// <summary>
        /// These accessors forward to the private event, so outside code can subscribe and
        /// unsubscribe while only this class raises it.
        /// </summary>
        public static event LogHandler LogEvent
        {
            add
            {
                _LogEvent += value;
            }
            remove
            {
                _LogEvent -= value;
            }
        }


        /// <summary>
        /// Only the first call takes effect, and later calls keep the first clone. A null tracer on
        /// that first call throws from Clone.
        /// </summary>
        public static void Init(Tracer tracer)
        {
            if (_tracer == null)
            {
                _tracer = tracer.Clone("DeviceFilterControl");
            }
        }


        /// <summary>
        /// Returns true only if every native step reports NOERROR. Because &amp;= always evaluates
        /// its right-hand side, every step still runs after an earlier one fails, and the result
        /// just records that something failed.
        /// </summary>
        public static bool ApplyDefaultSetup(String logPath)
        {
            bool ret = true;

            try
            {
                // CreateDirectory succeeds if the folder already exists. A failure here is only
                // traced and does not clear ret, so SetLogPath is still attempted.
                Directory.CreateDirectory(logPath);
            }
            catch(Exception ex)
            {
                _tracer.Error(ex, "Failed to create logging folder <{0}>", logPath);
            }

            ret &= LogError(SetLogPath(logPath), "SetLogPath");

			// The lengths passed along are 32 and 16 bytes; the library reports
			// WRONGENCRYPTIONKEYSIZE or WRONGIVKEYSIZE for sizes it rejects.
			byte[] key = new byte[32];
			byte[] IV = new byte[16];
			// Pinning stops the garbage collector from moving the arrays while native code reads
			// them through raw addresses. The finally block frees both handles even if the call
			// throws.
			GCHandle hKey = GCHandle.Alloc(key, GCHandleType.Pinned);
			GCHandle hIV = GCHandle.Alloc(IV, GCHandleType.Pinned);

			try
			{
				ret &= LogError(SetLogEncryptionKey(hKey.AddrOfPinnedObject(), key.Length, hIV.AddrOfPinnedObject(), IV.Length), "SetLogEncryptionKey");
			}
			finally
			{
				hKey.Free();
				hIV.Free();
			}
            
            
            
            // Logging is turned on for each device class, and then both storage lists are emptied
            // before the whitelist is enabled, so the whitelist starts with no entries.
            ret &= LogError(FireWireLogging(true), "FireWireLogging");
            ret &= LogError(DOKLogging(true), "DOKLogging");
            ret &= LogError(ExternalUSBLogging(true), "ExternalUSBLogging");
            ret &= LogError(NetworkLogging(true), "NetworkLogging");
            ret &= LogError(clearUSBStorageDevicesList(), "clearUSBStorageDevicesList");
            ret &= LogError(clearFireWireStorageDevicesList(), "clearFireWireStorageDevicesList");


            ret &= LogError(EnableWhitelist(true), "EnableWhitelist");
            // The filter is switched on last, after logging and whitelist settings are in place;
            // Enable traces its own failure. This method does not call update, which only
            // ApplyConfigurationChanges does.
            ret &= Enable(true);

            return ret;
        }

        public static bool Enable(bool enable)
        {
            return LogError(DeviceFilter(enable), "DeviceFilter"); 
        }

        public static bool AllowCameras(bool enable)
        {
            return LogError(Cameras(enable), "Cameras");
        }

        public static bool AllowVideoCameras(bool enable)
        {
            return LogError(VideoCameras(enable), "VideoCameras");
        }

        public static bool AllowBluetooth(bool enable)
        {
            return LogError(Bluetooth(enable), "Bluetooth");
        }

        public static bool AllowIR(bool enable)
        {
            return LogError(IR(enable), "IR");
        }

        public static bool AllowLANEthernet(bool enable)
        {
            return LogError(LANEthernet(enable), "LANEthernet");
        }

        public static bool AllowModem(bool enable)
        {
            return LogError(Modem(enable), "Modem");
        }

        public static bool AllowWireless(bool enable)
        {
            return LogError(Wireless(enable), "Wireless");
        }


        /// <summary>
        /// AllowReadCDDVD maps to the CDDVDMounting entry point and AllowWriteCDDVD maps to
        /// InternalCDDVD. The traced names ReadCDDVD and WriteCDDVD are the public ones, not the
        /// native ones.
        /// </summary>
        public static bool AllowReadCDDVD(bool enable)
        {
            return LogError(CDDVDMounting(enable), "ReadCDDVD");
        }

        public static bool AllowWriteCDDVD(bool enable)
        {
            return LogError(InternalCDDVD(enable), "WriteCDDVD");
        }

        /// <summary>
        /// The rights enum is sent as its raw number (Block 0, ReadOnly 1, Allow 2), while the
        /// trace text shows the name, for example "DOKOptions(ReadOnly)".
        /// </summary>
        public static bool SetDOKOptions(StorageRights rights)
        {
            return LogError(DOKOptions((ushort)rights), String.Format("DOKOptions({0})", rights));
        }

        public static bool SetUSBStorageOptions(StorageRights rights)
        {
            return LogError(ExternalUSBOptions((ushort)rights), String.Format("ExternalUSBOptions({0})", rights));
        }

        public static bool SetFireWireStorageOptions(StorageRights rights)
        {
            return LogError(FireWireOptions((ushort)rights), String.Format("FireWireOptions({0})", rights));
        }

        /// <summary>
        /// Vendor and product IDs arrive as hex strings and are parsed to 16-bit values. Because ||
        /// short-circuits, the product ID is not parsed once the vendor ID fails, and false is
        /// returned without calling the library.
        /// </summary>
        public static bool AddUsbExternalHD(String vendorId, String productId, String serial, String context, StorageRights rights)
        {
            ushort vid;
            ushort pid;

            if (! _ParseUShort(vendorId, "Vendor ID", out vid) || ! _ParseUShort(productId, "Product ID", out pid))
            {
                return false;
            }

            // The trace message shows the caller's original ID strings, not the parsed numbers.
            return LogError(AddUSBStorageDevice(vid, pid, serial, context, (ushort)rights), 
                String.Format("AddUSBStorageDevice(vid={0}, pid={1}, serial={2}, rights={3})",
                vendorId, productId, serial, rights));
        }

        public static bool RemoveUsbExternalHD(String vendorId, String productId, String serial)
        {
            ushort vid;
            ushort pid;

            if (! _ParseUShort(vendorId, "Vendor ID", out vid) || ! _ParseUShort(productId, "Product ID", out pid))
            {
                return false;
            }

            return LogError(RemoveUSBStorageDevice(vid, pid, serial), 
                String.Format("RemoveUSBStorageDevice(vid={0}, pid={1}, serial={2})",
                vendorId, productId, serial));
        }


        /// <summary>
        /// Unlike the USB path, vendor and product stay as strings. Only the GUID is changed before
        /// it is sent, and the trace shows that changed value.
        /// </summary>
        public static bool AddFireWireHD(String vendorId, String productId, String guid, String context, StorageRights rights)
        {
            guid = _AdjustFireWireGuid(guid);
            return LogError(AddFireWireStorageDevice(vendorId, productId, guid, context, (ushort)rights), 
                String.Format("AddFireWireHD(vid={0}, pid={1}, guid={2}, rights={3})",
                vendorId, productId, guid, rights));
        }

        public static bool RemoveFireWireHD(String vendorId, String productId, String guid)
        {
            guid = _AdjustFireWireGuid(guid);
            return LogError(RemoveFireWireStorageDevice(vendorId, productId, guid), 
                String.Format("RemoveFireWireHD(vid={0}, pid={1}, guid={2})",
                vendorId, productId, guid));
        }


        /// <summary>
        /// Calls the native update entry point; no other method in this class calls it,
        /// ApplyDefaultSetup included.
        /// </summary>
        public static bool ApplyConfigurationChanges()
        {
            return LogError(update(), "update");
        }


        /// <summary>
        /// Example: "0011223344556677" becomes "0x0011223344556677". A null or empty GUID is
        /// returned unchanged and reaches the library as given.
        /// </summary>
        private static String _AdjustFireWireGuid(String guid)
        {
            if (!String.IsNullOrEmpty(guid))
            {
                return "0x" + guid;
            }

            return guid;
        }
	
        /* start definitions FDeviceFilterAPI.h */

        public enum FDeviceFilterErrors
        {
            /// <summary>
            /// These values arrive unchanged as native return values, so they must match the
            /// library's codes. NOERROR is 0, the following names count up to DATABASEERROR at 14,
            /// and NOTIMPLEMENTED is 9999.
            /// </summary>
            NOERROR = 0,
            READBADARGUMENTERROR,
            READNOMEMORYERROR,
            READUNSUPPORTEDERROR,
            READINTERNALERROR,
            WRITEBADARGUMENTERROR,
            WRITENOMEMORYERROR,
            WRITEUNSUPPORTEDERROR,
            WRITEINTERNALERROR,
            USERNOTROOT,
            OPTIONERROR,
            WRONGENCRYPTIONKEYSIZE,
            WRONGIVKEYSIZE,
	        UNINSTALLERROR,
	        DATABASEERROR,
            NOTIMPLEMENTED = 9999
        }


        /// <summary>
        /// The UInt16 backing type makes the (ushort) casts in the setters lossless, since the
        /// library takes UInt16 options.
        /// </summary>
        public enum StorageRights : UInt16
        {
            Block = 0,
            ReadOnly,
            Allow,
        };

        /* end definitions FDeviceFilterAPI.h */


        private class Utf32ObvilixMarshaler : ICustomMarshaler
        {
           /// <summary>
           /// One shared instance serves every call, which works because the marshaler holds no
           /// state.
           /// </summary>
           private static Utf32ObvilixMarshaler instance = new Utf32ObvilixMarshaler();

           /// <summary>
           /// The runtime calls this static method to get the marshaler; the cookie string is
           /// ignored.
           /// </summary>
           public static ICustomMarshaler GetInstance(string s)
           {
             return (instance);
           }

           public void CleanUpManagedData(object o) 
           {}

           /// <summary>
           /// Runs after conversion and hands the native string back to the library's deleteIntPtr
           /// to be released.
           /// </summary>
           public void CleanUpNativeData(IntPtr pNativeData)
           {
             DeviceFilterControl.DeleteIntPtr(pNativeData);
           }

           public int GetNativeDataSize()
           {
             return IntPtr.Size;
           }

           public IntPtr MarshalManagedToNative(Object obj)
           {
             // Used only on return values, so converting from managed to native is refused.
             throw new NotSupportedException("This marhsaler should be used only on returned values");
           }

           public Object MarshalNativeToManaged(IntPtr pNativeData)
           {
             // Reads the native buffer as UTF-32 text through Mono.Unix, the same encoding
             // LogError uses for error messages.
             return Mono.Unix.UnixMarshal.PtrToString(pNativeData, Encoding.UTF32);
           }
        }


        /* Start wrapper methods for FDeviceFilterAPI */

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_setLogPath")]
        private static extern FDeviceFilterErrors SetLogPath([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf32UnixMarshaler))] String logPath);

		/// <summary>
		/// Receives the pinned key and IV addresses along with their explicit byte lengths.
		/// </summary>
		[DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_setLogEncryptionKey")]
		private static extern FDeviceFilterErrors SetLogEncryptionKey(IntPtr key, Int32 keySize, IntPtr IV, Int32 IVSize);

        /// <summary>
        /// The returned string is decoded and then freed by Utf32ObvilixMarshaler.
        /// </summary>
        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_APIVersion")]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf32ObvilixMarshaler))]
		private static extern String APIVersion();

        /// <summary>
        /// Returns the version number directly rather than an error code.
        /// </summary>
        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_deviceFilterVersion")]
        private static extern UInt16 DeviceFilterVersion();

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_bluetooth")]
        private static extern FDeviceFilterErrors Bluetooth(bool enable);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_CDDVDMounting")]
        private static extern FDeviceFilterErrors CDDVDMounting(bool allow);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_cameras")]
        private static extern FDeviceFilterErrors Cameras(bool allow);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_deviceFilter")]
        private static extern FDeviceFilterErrors DeviceFilter(bool enable);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_deviceFilterStatus")]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf32ObvilixMarshaler))]
        private static extern String DeviceFilterStatus();

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_uninstallDeviceFilter")]
        private static extern FDeviceFilterErrors UninstallDeviceFilter();

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_fireWireLogging")]
        private static extern FDeviceFilterErrors FireWireLogging(bool enable);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_fireWireOptions")]
        private static extern FDeviceFilterErrors FireWireOptions(UInt16 options);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_IR")]
        private static extern FDeviceFilterErrors IR(bool enable);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_internalCDDVD")]
        private static extern FDeviceFilterErrors InternalCDDVD(bool enable);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_LANEthernet")]
        private static extern FDeviceFilterErrors LANEthernet(bool enable);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_modem")]
        private static extern FDeviceFilterErrors Modem(bool enable);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_networkLogging")]
        private static extern FDeviceFilterErrors NetworkLogging(bool enable);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_oneTimeDeviceMounting")]
        private static extern FDeviceFilterErrors OneTimeDeviceMounting(bool enable);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_DOKLogging")]
        private static extern FDeviceFilterErrors DOKLogging(bool enable);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_DOKOptions")]
        private static extern FDeviceFilterErrors DOKOptions(UInt16 options);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_ExternalUSBLogging")]
        private static extern FDeviceFilterErrors ExternalUSBLogging(bool enable);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_ExternalUSBOptions")]
        private static extern FDeviceFilterErrors ExternalUSBOptions(UInt16 options);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_videoCameras")]
        private static extern FDeviceFilterErrors VideoCameras(bool allow);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_wireless")]
        private static extern FDeviceFilterErrors Wireless(bool enable);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_adminCanAuthorizeForTime")]
        private static extern FDeviceFilterErrors AdminCanAuthorizeForTime(bool allow);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_adminCanAuthorizePerm")]
        private static extern FDeviceFilterErrors AdminCanAuthorizePerm(bool allow);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_enableWhitelist")]
        private static extern FDeviceFilterErrors EnableWhitelist(bool enable);

        /// <summary>
        /// Returns a serial number directly rather than an error code.
        /// </summary>
        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_lastLogEventSerialNumber")]
        private static extern Int64 LastLogEventSerialNumber();

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_resetLastLogEventSerialNumber")]
        private static extern FDeviceFilterErrors ResetLastLogEventSerialNumber();

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_addUSBStorageDevice")]
        private static extern FDeviceFilterErrors AddUSBStorageDevice(UInt16 vendorID, UInt16 productID, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf32UnixMarshaler))] String serial, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf32UnixMarshaler))] String context, UInt16 options);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_removeUSBStorageDevice")]
        private static extern FDeviceFilterErrors RemoveUSBStorageDevice(UInt16 vendorID, UInt16 productID, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf32UnixMarshaler))] String serial);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_listUSBWhitelistStorageDevices")]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf32ObvilixMarshaler))]
        private static extern String ListUSBWhitelistStorageDevices();

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_clearUSBStorageDevicesList")]
        private static extern FDeviceFilterErrors clearUSBStorageDevicesList();

        /// <summary>
        /// The callback shape the library calls with a log id and a context pointer;
        /// LogProxyHandler has this signature.
        /// </summary>
        private delegate void LogCallback(UInt64 logId, IntPtr context);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_registerLogHandler")]
        private static extern IntPtr RegisterLogHandler(LogCallback handler);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_unregisterLogHandler")]
        private static extern void UnregisterLogHandler();

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_addFireWireStorageDevice")]
        private static extern FDeviceFilterErrors AddFireWireStorageDevice([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf32UnixMarshaler))] String vendorName, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf32UnixMarshaler))] String productName, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf32UnixMarshaler))] String guid, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf32UnixMarshaler))] String context, UInt16 options);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_removeFireWireStorageDevice")]
        private static extern FDeviceFilterErrors RemoveFireWireStorageDevice([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf32UnixMarshaler))] String vendorName, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf32UnixMarshaler))] String productName, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf32UnixMarshaler))] String guid);


        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_listFireWireStorageDevices")]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf32ObvilixMarshaler))]
        private static extern String ListFireWireStorageDevices();

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_clearFireWireStorageDevicesList")]
        private static extern FDeviceFilterErrors clearFireWireStorageDevicesList();

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_update")]
        private static extern FDeviceFilterErrors update();

        /// <summary>
        /// Returns a UInt16 rather than the error enum.
        /// </summary>
        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_errorValue")]
        private static extern UInt16 ErrorValue();

        /// <summary>
        /// Returns a raw pointer that LogError decodes itself, unlike the imports that return
        /// strings through the custom marshaler.
        /// </summary>
        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_errorMessage")]
        private static extern IntPtr ErrorMessage(FDeviceFilterErrors errorCode);

        [DllImport("libFDeviceFilterAPI", EntryPoint = "FDeviceFilter_deleteIntPtr")]
        private static extern void DeleteIntPtr(IntPtr p);

        /* End wrapper methods for FDeviceFilterAPI */


        private static bool LogError(FDeviceFilterErrors errorCode, String function)
        {
            // Any code other than NOERROR, NOTIMPLEMENTED included, is traced with the function
            // name and the library's message and becomes false.
            if (errorCode != FDeviceFilterErrors.NOERROR)
            {
                IntPtr errPtr = ErrorMessage(errorCode);
                string error = Mono.Unix.UnixMarshal.PtrToString(errPtr, Encoding.UTF32);
                _tracer.Error("Function {0} failed, Reason: {1}", function, error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses hex digits with no prefix, so "0781" gives 0x0781 = 1921. "0x0781" and "" throw
        /// FormatException, "10000" (65536) throws OverflowException and null throws
        /// ArgumentNullException. All of these are caught and traced, leaving value at 0 and
        /// returning false.
        /// </summary>
        private static bool _ParseUShort(String str, String name, out ushort value)
        {
            value = 0;
            try
            {
                value = UInt16.Parse(str,NumberStyles.HexNumber);
                return true;
            }
            catch (Exception ex)
            {
                _tracer.Error(ex, "Failed to parse {0} value {1}. Valid value is 4 digit hexadecimal number.", name, str);
            }

            return false;
        }

        /// <summary>
        /// Matches LogCallback and ignores the context pointer. It catches every exception, so none
        /// reaches the native caller, but a subscriber that throws stops the subscribers after it
        /// in the list from running.
        /// </summary>
        private static void LogProxyHandler(UInt64 logId, IntPtr context)
        {
            try
            {
                _tracer.Info("Recieved log notification. LogId: {0}", logId);
                _LogEvent(logId);
            }
            catch (Exception e)
            {
                _tracer.Error(e, "Registered log handler threw an unhandled exception");
            }
        }

        /// <summary>
        /// Handler type for LogEvent; subscribers receive only the log id.
        /// </summary>
        public delegate void LogHandler(UInt64 logId);
    };
}
