/*
 * Sends one SNMP trap through the WinSNMP library (wsnmp32.dll) by platform invoke, and declares
 * the structs, enums and entry points that call needs. ParseOid turns dotted text into the int
 * arrays that the OID parameters take. SendSnmpTrap opens a session and resolves the destination
 * entity and port. It then copies the community, message and OIDs into unmanaged buffers and
 * builds a binding list of uptime, trap type and message. It wraps that list in a trap PDU and
 * sends it. Every handle and buffer starts at zero and is released in the finally block only if it
 * was created, so a failure at any step cleans up whatever exists so far.
 */
using System;
using System.Runtime.InteropServices;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;

namespace Caltavex.Backend.Server.Events.Actions
{
    public class WinSnmpWrapper
    {
        #region Constants

        /// <summary>
        /// SendSnmpTrap copies this array into unmanaged memory on every call and uses it as the
        /// name of the second binding, whose value is the enterprise OID plus trap code.
        /// </summary>
        public static readonly int[] TRAP_OID = new int[] { 1, 3, 6, 1, 6, 3, 1, 1, 4, 1, 0 };
        /// <summary>
        /// Name of the uptime binding, which SendSnmpTrap places first in every trap's binding
        /// list.
        /// </summary>
        public static readonly int[] TRAP_TIME_OID = new int[] { 1, 3, 6, 1, 2, 1, 1, 3, 0 };

        #endregion

        public static int[] ParseOid(string oidString)
        {
            var oidStringSplit = oidString.Split(new char[] { '.' });
            var result = new int[oidStringSplit.Length];
            for (var i = 0; i < result.Length; i++)
            {
                result[i] = int.Parse(oidStringSplit[i]);
            }
            return result;
        }

        /// <summary>
        /// Steps run in a fixed order: session, translate mode, destination entity and port,
        /// unmanaged buffers, context, binding list, PDU, send. Each later step uses handles from
        /// the earlier ones. Any failing step throws at once with the library's last error code,
        /// and the finally block then frees whatever was already created.
        /// </summary>
        public static void SendSnmpTrap(string snmpServerHost, int snmpServerPort, TimeSpan systemUpTime, int[] enterpriseOid, int enterpriseSpecificTrapCode, int[] messageOid, string message)
        {
            // Holds the managed delegate passed to SnmpCreateSession; the library calls it through
            // the function pointer marshalled from it.
            SnmpCallback snmpCallback = SnmpCallback_;
            // Every handle starts at IntPtr.Zero so the finally block can tell which ones were
            // created before an exception.
            var hSnmpSession = IntPtr.Zero;
            var destination = IntPtr.Zero;
            var context = IntPtr.Zero;
            var vbList = IntPtr.Zero;
            var pdu = IntPtr.Zero;

            // These structs are zero-initialised, so their pointer fields stay IntPtr.Zero until a
            // buffer is allocated, which the finally block checks before freeing.
            var communityOctets = new SMIOCTETS();
            var messageOctets = new SMIOCTETS();

            var oidTrapType = new SMIOID();
            var oidTrapMessage = new SMIOID();
            var oidTrapTime = new SMIOID();

            var smiValueEnterprise = new SMIVALUE();
            var smiValueMessage = new SMIVALUE();
            var smiValueTime = new SMIVALUE();

            try
            {
                // init
                hSnmpSession = SnmpCreateSession(IntPtr.Zero, 0, snmpCallback, IntPtr.Zero);
                if (hSnmpSession == IntPtr.Zero)
                {
                    // No session exists here, so the error is read with a zero session handle, and
                    // the finally block finds every handle and buffer still zero.
                    throw SOperationAbortedException.WithFormat(Errors.ERROR_GENERAL_ERROR, "Failed to create SNMP ({0})", (uint)SnmpGetLastError(IntPtr.Zero));
                }

                // Untranslated v1 mode makes the library read the host string as a transport
                // address and the context string as a literal community name; this mode is
                // process-wide, not per session.
                if (SnmpSetTranslateMode(SNMPAPI_TRANSLATE.SNMPAPI_UNTRANSLATED_V1) == SNMPAPI_STATUS.SNMPAPI_FAILURE)
                {
                    throw SOperationAbortedException.WithFormat(Errors.ERROR_GENERAL_ERROR, "Failed to set SNMP translate mode ({0})", (uint)SnmpGetLastError(IntPtr.Zero));
                }

                // The host string becomes an entity handle owned by the session; a zero handle
                // means it could not be resolved.
                destination = SnmpStrToEntity(hSnmpSession, snmpServerHost);
                if (destination == IntPtr.Zero)
                {
                    throw SOperationAbortedException.WithFormat(Errors.ERROR_GENERAL_ERROR, "Failed to obtain target server entity ({0})", (uint)SnmpGetLastError(IntPtr.Zero));
                }

                // The port is set on the entity after it is created, replacing whatever port the
                // entity started with.
                if (SnmpSetPort(destination, snmpServerPort) == SNMPAPI_STATUS.SNMPAPI_FAILURE)
                {
                    throw SOperationAbortedException.WithFormat(Errors.ERROR_GENERAL_ERROR, "Failed to set target server port ({0})", (uint)SnmpGetLastError(IntPtr.Zero));
                }

                // pdu
                communityOctets.octets = Marshal.StringToHGlobalAnsi(DEFAULT_COMMUNITY);
                // Size is the character count of "public", 6, and leaves out the terminating null
                // that StringToHGlobalAnsi appends.
                communityOctets.size = (uint)DEFAULT_COMMUNITY.Length;

                // A null message makes StringToHGlobalAnsi return IntPtr.Zero, and message.Length
                // then throws NullReferenceException, after which the finally block releases the
                // session and entity.
                messageOctets.octets = Marshal.StringToHGlobalAnsi(message);
                messageOctets.size = (uint)message.Length;


                oidTrapType.size = (uint)TRAP_OID.Length;
                // Bytes allocated are sub-identifier count times 4; for the 11-element TRAP_OID
                // that is 44 bytes.
                oidTrapType.dwords = Marshal.AllocHGlobal((int)(oidTrapType.size * Marshal.SizeOf(typeof(int))));
                Marshal.Copy(TRAP_OID, 0, oidTrapType.dwords, (int)oidTrapType.size);

                oidTrapMessage.size = (uint)messageOid.Length;
                oidTrapMessage.dwords = Marshal.AllocHGlobal((int)(oidTrapMessage.size * Marshal.SizeOf(typeof(int))));
                Marshal.Copy(messageOid, 0, oidTrapMessage.dwords, (int)oidTrapMessage.size);

                oidTrapTime.size = (uint)TRAP_TIME_OID.Length;
                oidTrapTime.dwords = Marshal.AllocHGlobal((int)(oidTrapTime.size * Marshal.SizeOf(typeof(int))));
                Marshal.Copy(TRAP_TIME_OID, 0, oidTrapTime.dwords, (int)oidTrapTime.size);

                smiValueEnterprise.type = (IntPtr)(int)SNMPAPI_SYNTAX.SNMP_SYNTAX_OID;
                // Two extra slots follow the enterprise OID: a 0 and then the trap code.
                smiValueEnterprise.val.oid.size = (uint)(enterpriseOid.Length + 2);
                smiValueEnterprise.val.oid.dwords = Marshal.AllocHGlobal((int)(smiValueEnterprise.val.oid.size * Marshal.SizeOf(typeof(int))));

                // Example: enterpriseOid {1,3,6,1,4,1,9999} with code 5 becomes
                // {1,3,6,1,4,1,9999,0,5}, size 9, 36 bytes of unmanaged memory.
                var enterpriseValue = new int[smiValueEnterprise.val.oid.size];
                Array.Copy(enterpriseOid, enterpriseValue, enterpriseOid.Length);
                enterpriseValue[enterpriseOid.Length] = 0;
                enterpriseValue[enterpriseOid.Length + 1] = enterpriseSpecificTrapCode;

                Marshal.Copy(enterpriseValue, 0, smiValueEnterprise.val.oid.dwords, enterpriseValue.Length);

                smiValueMessage.type = (IntPtr)(int)SNMPAPI_SYNTAX.SNMP_SYNTAX_OCTETS;
                // The struct is copied, so both values share one octets pointer; the finally block
                // frees it once, through messageOctets, and freeing through both would release it
                // twice.
                smiValueMessage.val.str = messageOctets;

                smiValueTime.type = (IntPtr)(int)SNMPAPI_SYNTAX.SNMP_SYNTAX_TIMETICKS;
                // Timeticks count hundredths of a second: 90 s is 90000 ms, which becomes 9000.
                // Convert.ToInt64 rounds the double to the nearest whole millisecond, and the
                // integer division then truncates, so 1234.5 ms gives 1234 and then 123.
                smiValueTime.val.hNumber = Convert.ToInt64(systemUpTime.TotalMilliseconds) / 10;

                // message
                context = SnmpStrToContext(hSnmpSession, ref communityOctets);
                if (context == IntPtr.Zero)
                {
                    throw SOperationAbortedException.WithFormat(Errors.ERROR_GENERAL_ERROR, "Failed to set SNMP context ({0})", (uint)SnmpGetLastError(IntPtr.Zero));
                }

                // The list is created holding the uptime binding, which makes it the first binding
                // in the trap.
                vbList = SnmpCreateVbl(hSnmpSession, ref oidTrapTime, ref smiValueTime);
                if (vbList == IntPtr.Zero)
                {
                    throw SOperationAbortedException.WithFormat(Errors.ERROR_GENERAL_ERROR, "Failed to create SNMP variable table ({0})", (uint)SnmpGetLastError(IntPtr.Zero));
                }

                // Index 0 asks SnmpSetVb to append a new binding rather than replace one, so the
                // trap-type binding lands second and the message third.
                if (SnmpSetVb(vbList, 0, ref oidTrapType, ref smiValueEnterprise) == SNMPAPI_STATUS.SNMPAPI_FAILURE)
                {
                    throw SOperationAbortedException.WithFormat(Errors.ERROR_GENERAL_ERROR, "Failed to set SNMP trap type ({0})", (uint)SnmpGetLastError(IntPtr.Zero));
                }

                if (SnmpSetVb(vbList, 0, ref oidTrapMessage, ref smiValueMessage) == SNMPAPI_STATUS.SNMPAPI_FAILURE)
                {
                    throw SOperationAbortedException.WithFormat(Errors.ERROR_GENERAL_ERROR, "Failed to set SNMP trap message ({0})", (uint)SnmpGetLastError(IntPtr.Zero));
                }

                // Request id 1, error status 0 and error index 0 are passed; 0 as status matches
                // SNMP_ERROR_NOERROR.
                pdu = SnmpCreatePdu(hSnmpSession, (int)SNMPAPI_PDU.SNMP_PDU_TRAP, 1, 0, 0, vbList);
                if (pdu == IntPtr.Zero)
                {
                    throw SOperationAbortedException.WithFormat(Errors.ERROR_GENERAL_ERROR, "Failed to create SNMP PDU ({0})", (uint)SnmpGetLastError(IntPtr.Zero));
                }

                // send
                var sendMessageResult = SnmpSendMsg(hSnmpSession, IntPtr.Zero, destination, context, pdu);
                // Only SNMPAPI_FAILURE is treated as an error; a trap expects no reply, so nothing
                // waits for a response after sending.
                if (sendMessageResult == SNMPAPI_STATUS.SNMPAPI_FAILURE)
                {
                    throw SOperationAbortedException.WithFormat(Errors.ERROR_GENERAL_ERROR, "Failed to send SNMP trap ({0})", (uint)SnmpGetLastError(IntPtr.Zero));
                }
            }
            finally
            {
                // Buffers from StringToHGlobalAnsi and AllocHGlobal are freed here whichever step
                // threw, each only if its pointer was set.
                if (communityOctets.octets != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(communityOctets.octets);
                }

                if (messageOctets.octets != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(messageOctets.octets);
                }

                if (oidTrapType.dwords != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(oidTrapType.dwords);
                }

                if (oidTrapMessage.dwords != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(oidTrapMessage.dwords);
                }

                if (oidTrapTime.dwords != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(oidTrapTime.dwords);
                }

                if (smiValueEnterprise.val.oid.dwords != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(smiValueEnterprise.val.oid.dwords);
                }

                // Library handles are released here after the Marshal buffers, the session last:
                // closing it releases the handles made in it. Each guard matches the zero check
                // used when the handle was created.
                if (destination != IntPtr.Zero)
                {
                    SnmpFreeEntity(destination);
                }

                if (context != IntPtr.Zero)
                {
                    SnmpFreeContext(context);
                }

                if (vbList != IntPtr.Zero)
                {
                    SnmpFreeVbl(vbList);
                }

                if (pdu != IntPtr.Zero)
                {
                    SnmpFreePdu(pdu);
                }

                if (hSnmpSession != IntPtr.Zero)
                {
                    SnmpClose(hSnmpSession);
                }
            }
        }

        /// <summary>
        /// Accepts every notification and returns success without reading its arguments;
        /// SendSnmpTrap does not wait for any message.
        /// </summary>
        private static SNMPAPI_STATUS SnmpCallback_(IntPtr session, IntPtr hwnd, int msg, uint wparam, uint lparam, IntPtr data)
        {
            return SNMPAPI_STATUS.SNMPAPI_SUCCESS;
        }

        #region Definitions

        #region Canstants

        /// <summary>
        /// Sent as the context string; in untranslated mode it is the community name carried in the
        /// trap.
        /// </summary>
        public const string DEFAULT_COMMUNITY = "public";

        #endregion

        #region SnmpCallback Method reference structure and Delegate

        /// <summary>
        /// Signature of the session callback that SnmpCreateSession receives and marshals to a
        /// native function pointer.
        /// </summary>
        public delegate SNMPAPI_STATUS SnmpCallback(IntPtr session, IntPtr hwnd, int msg, uint wparam, uint lparam, IntPtr data);

        #endregion

        #region Exposed WinSNMP structures

        #region VENDORINFO

        //Vendor Information structure
        public struct VENDORINFO
        {
            /// <summary>
            /// ByValTStr embeds each string as a fixed-size character array inside the struct; text
            /// longer than SizeConst is truncated on marshalling.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string vendorName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string vendorContact;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string vendorVersionId;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string vendorVersionDate;

            public int vendorEnterprise;
        }

        #endregion

        #region SMIVALUE

        //SMIVALUE UNION
        [StructLayout(LayoutKind.Explicit)]
        public struct SMIVUNION
        {
            /// <summary>
            /// All members start at offset 0, so writing one overwrites the others and the union is
            /// as large as its largest member. SendSnmpTrap writes oid, str or hNumber to match the
            /// syntax it stores in SMIVALUE.type.
            /// </summary>
            [FieldOffset(0)]
            public int sNumber;

            [FieldOffset(0)]
            public uint uNumber;

            /// <summary>
            /// hNumber spans 8 bytes; on little-endian Windows its low 32 bits are what sNumber and
            /// uNumber read.
            /// </summary>
            [FieldOffset(0)]
            public Int64 hNumber;

            [FieldOffset(0)]
            public SMIOCTETS str;

            [FieldOffset(0)]
            public SMIOID oid;

            [FieldOffset(0)]
            public Byte empty;
        }

        //SMI VALUE STRUCT
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SMIVALUE
        {
            //Syntax
            public IntPtr type;

            /// <summary>
            /// With Pack = 1, val follows type without padding; type holds an SNMPAPI_SYNTAX value
            /// cast to IntPtr.
            /// </summary>
            public SMIVUNION val;
        }
        #endregion

        #region SMIOID
        //SMIOID
        public struct SMIOID
        {
            /// <summary>
            /// Counts sub-identifiers, not bytes: TRAP_OID gives 11, backed by 44 bytes at dwords.
            /// </summary>
            public uint size;
            /// <summary>
            /// Points to size consecutive 32-bit sub-identifiers; SendSnmpTrap allocates these with
            /// AllocHGlobal and frees them itself.
            /// </summary>
            public IntPtr dwords;
        }
        #endregion

        #region SMIOCTETS
        //SMIOCTETS
        public struct SMIOCTETS
        {
            /// <summary>
            /// SendSnmpTrap sets this to the string's character count, without a terminating null.
            /// </summary>
            public uint size;
            /// <summary>
            /// Unmanaged buffer from StringToHGlobalAnsi, owned and freed by SendSnmpTrap.
            /// </summary>
            public IntPtr octets;
        }
        #endregion

        #endregion

        #region Exposed WinSNMP enums

        #region SNMPAPI_STATUS

        //SNMPAPI_STATUS
        public enum SNMPAPI_STATUS : uint
        {
            /// <summary>
            /// Only 0 means failure; functions that return handles signal failure with a zero
            /// handle instead of this value.
            /// </summary>
            SNMPAPI_FAILURE = 0,
            SNMPAPI_SUCCESS = 1,
            SNMPAPI_ALLOC_ERROR = 2,
            SNMPAPI_CONTEXT_INVALID = 3,
            SNMPAPI_CONTEXT_UNKNOWN = 4,
            SNMPAPI_ENTITY_INVALID = 5,
            SNMPAPI_ENTITY_UNKNOWN = 6,
            SNMPAPI_INDEX_INVALID = 7,
            SNMPAPI_NOOP = 8,
            SNMPAPI_OID_INVALID = 9,
            SNMPAPI_OPERATION_INVALID = 10,
            SNMPAPI_OUTPUT_TRUNCATED = 11,
            SNMPAPI_PDU_INVALID = 12,
            SNMPAPI_SESSION_INVALID = 13,
            SNMPAPI_SYNTAX_INVALID = 14,
            SNMPAPI_VBL_INVALID = 15,
            SNMPAPI_MODE_INVALID = 16,
            SNMPAPI_SIZE_INVALID = 17,
            SNMPAPI_NOT_INITIALIZED = 18,
            SNMPAPI_MESSAGE_INVALID = 19,
            SNMPAPI_HWND_INVALID = 20,

            SNMPAPI_OTHER_ERROR = 99,

            /// <summary>
            /// Values named TL_ occupy 100 to 199, apart from the general codes below 100.
            /// </summary>
            SNMPAPI_TL_NOT_INITIALIZED = 100,
            SNMPAPI_TL_NOT_SUPPORTED = 101,
            SNMPAPI_TL_NOT_AVAILABLE = 102,
            SNMPAPI_TL_RESOURCE_ERROR = 103,
            SNMPAPI_TL_UNDELIVERABLE = 104,
            SNMPAPI_TL_SRC_INVALID = 105,
            SNMPAPI_TL_INVALID_PARAM = 106,
            SNMPAPI_TL_IN_USE = 107,
            SNMPAPI_TL_TIMEOUT = 108,
            SNMPAPI_TL_PDU_TOO_BIG = 109,

            SNMPAPI_TL_OTHER = 199
        }
        #endregion

        #region SNMPAPI_SYNTAX
        //SNMPAPI_SYNTAX
        public enum SNMPAPI_SYNTAX
        {
            SNMP_SYNTAX_SEQUENCE = (48),
            /// <summary>
            /// INT and INT32 share value 2, so ToString on that value can show either name.
            /// </summary>
            SNMP_SYNTAX_INT = (2),//SNMP_SYNTAX_INT32
            SNMP_SYNTAX_INT32 = (2),
            SNMP_SYNTAX_BITS = (3),
            SNMP_SYNTAX_OCTETS = (4),
            SNMP_SYNTAX_NULL = (5),
            SNMP_SYNTAX_OID = (6),
            SNMP_SYNTAX_IPADDR = (64),
            SNMP_SYNTAX_CNTR32 = (65),
            SNMP_SYNTAX_GAUGE32 = (66),
            SNMP_SYNTAX_TIMETICKS = (67),
            SNMP_SYNTAX_OPAQUE = (68),
            SNMP_SYNTAX_NSAPADDR = (69),
            SNMP_SYNTAX_CNTR64 = (70),
            SNMP_SYNTAX_UINT32 = (71),
            //Exception
            SNMP_SYNTAX_NOSUCHOBJECT = (128),
            SNMP_SYNTAX_NOSUCHINSTANCE = (129),
            SNMP_SYNTAX_ENDOFMIBVIEW = (130)
        }

        #endregion

        #region SNMPAPI_RETRANSMIT
        //SNMPAPI_RETRANSMIT
        public enum SNMPAPI_RETRANSMIT 
        { 
            /// <summary>
            /// Taken by SnmpSetRetransmitMode.
            /// </summary>
            SNMPAPI_OFF = 0, 
            SNMPAPI_ON = 1 
        };
        #endregion
        
        #region SNMPAPI_TRANSLATE
        //SNMPAPI_TRANSLATE
        public enum SNMPAPI_TRANSLATE
        {
            /// <summary>
            /// Taken by SnmpSetTranslateMode; SendSnmpTrap selects SNMPAPI_UNTRANSLATED_V1.
            /// </summary>
            SNMPAPI_TRANSLATED = 0, 
            SNMPAPI_UNTRANSLATED_V1 = 1, 
            SNMPAPI_UNTRANSLATED_V2 = 2
        };
        #endregion

        #region SNMPAPI_ERROR_STATUS

        /// <summary>
        /// Values for the error-status field of a PDU, the status argument of SnmpCreatePdu and
        /// SnmpGetPduData.
        /// </summary>
        public enum SNMPAPI_ERROR_STATUS
        {
            SNMP_ERROR_NOERROR = (0),
            SNMP_ERROR_TOOBIG = (1),
            SNMP_ERROR_NOSUCHNAME = (2),
            SNMP_ERROR_BADVALUE = (3),
            SNMP_ERROR_READONLY = (4),
            SNMP_ERROR_GENERR = (5),
            SNMP_ERROR_NOACCESS = (6),
            SNMP_ERROR_WRONGTYPE = (7),
            SNMP_ERROR_WRONGLENGTH = (8),
            SNMP_ERROR_WRONGENCODING = (9),
            SNMP_ERROR_WRONGVALUE = (10),
            SNMP_ERROR_NOCREATION = (11),
            SNMP_ERROR_INCONSISTENTVALUE = (12),
            SNMP_ERROR_RESOURCEUNAVAILABLE = (13),
            SNMP_ERROR_COMMITFAILED = (14),
            SNMP_ERROR_UNDOFAILED = (15),
            SNMP_ERROR_AUTHORIZATIONERROR = (16),
            SNMP_ERROR_NOTWRITABLE = (17),
            //version 2
            SNMP_ERROR_INCONSISTENTNAME = (18)
        }

        #endregion

        #region SNMPAPI_PDU

        //SNMPAPI_PDU
        public enum SNMPAPI_PDU
        {
            SNMP_PDU_GET = (0xA0),
            SNMP_PDU_GETNEXT = (0xA1),
            SNMP_PDU_RESPONSE = (0xA2),
            SNMP_PDU_SET = (0xA3),
            /// <summary>
            /// V1TRAP and TRAP are separate PDU types; SendSnmpTrap builds SNMP_PDU_TRAP with
            /// uptime and trap type as its first two bindings.
            /// </summary>
            SNMP_PDU_V1TRAP = (0xA4),
            SNMP_PDU_GETBULK = (0xA5),
            SNMP_PDU_INFORM = (0xA6),
            SNMP_PDU_TRAP = (0xA7)
        }

        #endregion

        #endregion

        #endregion

        #region Exported WinSNMP Methods Definitions

        #region General

        #region SnmpStartup

        //The SnmpStartup function registers the caller of the WinSNMP API with the WinSNMP DLL
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpStartup")]
        public static extern SNMPAPI_STATUS SnmpStartup(out int major, out int minor, out int level, out int translate, out int retransmit);
        #endregion

        #region SnmpCleanup

        //Called once per registered WinSNMP entry point
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpCleanup")]
        public static extern SNMPAPI_STATUS SnmpCleanup();
        #endregion

        #endregion

        #region Session

        #region SnmpCreateSession

        //Used to create a new session.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpCreateSession")]
        public static extern IntPtr SnmpCreateSession(IntPtr hwnd, Int32 msg, SnmpCallback callback, IntPtr data);
        #endregion

        #region SnmpClose

        //Used to close a session
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpClose")]
        public static extern SNMPAPI_STATUS SnmpClose(IntPtr session);

        #endregion

        #region SnmpRegister

        //Used to register the protocol desired for a given context in a given session.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpRegister")]
        public static extern SNMPAPI_STATUS SnmpRegister(IntPtr session, IntPtr src, IntPtr dest, IntPtr context, IntPtr notification, Int32 state);
        #endregion

        #region SnmpListen
        //Registers a trap listener on a local transport entity.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpListen")]
        public static extern SNMPAPI_STATUS SnmpListen(IntPtr entity, IntPtr status);
        #endregion

        #region SnmpSendMsg

        //The v1 and v2c agents use one packet format consisting of a community string and a datagram.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpSendMsg")]
        public static extern SNMPAPI_STATUS SnmpSendMsg(IntPtr session, IntPtr src, IntPtr dest, IntPtr context, IntPtr pdu);
        #endregion

        #region SnmpRecvMsg

        //Returns a trap message to the listening manager.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpRecvMsg")]
        public static extern SNMPAPI_STATUS SnmpRecvMsg(IntPtr session, out IntPtr src, out IntPtr dest, out IntPtr context, out IntPtr pdu);
        #endregion

        #region SnmpCancelMsg
        //Cancels any outstanding asynchronous request to send an SNMP message
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpCancelMsg")]
        public static extern SNMPAPI_STATUS SnmpCancelMsg(IntPtr session, IntPtr reqid);
        #endregion

        #region SnmpContextToStr
        /// <summary>
        /// Writes the context's string form into the octets descriptor passed by reference.
        /// </summary>
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpContextToStr")]
        public static extern SNMPAPI_STATUS SnmpContextToStr(IntPtr context, ref SMIOCTETS octets);
        #endregion

        #region SnmpStrToContext
        /// <summary>
        /// SendSnmpTrap passes the community octets here; a zero return means no context was
        /// created.
        /// </summary>
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpStrToContext")]
        public static extern IntPtr SnmpStrToContext(IntPtr session, ref SMIOCTETS octets);
        #endregion

        #region SnmpFreeEntity

        //Used to release an the memory allocated to an entity
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpFreeEntity")]
        public static extern SNMPAPI_STATUS SnmpFreeEntity(IntPtr entity);
        #endregion

        #region SnmpEntityToStr
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpEntityToStr")]
        public static extern SNMPAPI_STATUS SnmpEntityToStr(ref SMIOID entity, Int32 size, IntPtr str);
        #endregion
        
        #region SnmpStrToEntity
        /// <summary>
        /// LPStr marshals the host as a null-terminated ANSI string; the returned entity handle is
        /// zero on failure.
        /// </summary>
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpStrToEntity")]
        public static extern IntPtr SnmpStrToEntity(IntPtr session, [MarshalAs(UnmanagedType.LPStr)] String str);
        #endregion
        
        #region SnmpFreeContext

        //Used to release an the memory allocated to a context.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpFreeContext")]
        public static extern SNMPAPI_STATUS SnmpFreeContext(IntPtr context);
        #endregion

        #region SnmpSetPort
        /// <summary>
        /// Overrides the port of an existing entity; SendSnmpTrap calls it right after creating the
        /// destination.
        /// </summary>
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpSetPort")]
        public static extern SNMPAPI_STATUS SnmpSetPort(IntPtr entity, Int32 port);
        #endregion

        #region SnmpGetRetransmitMode
        /// <summary>
        /// Reads the process-wide retransmit mode into mode.
        /// </summary>
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpGetRetransmitMode")]
        public static extern SNMPAPI_STATUS SnmpGetRetransmitMode(out UInt32 mode);
        #endregion

        #region SnmpGetRetry
        /// <summary>
        /// Returns both the configured retry policy and the actual value for the entity.
        /// </summary>
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpGetRetry")]
        public static extern SNMPAPI_STATUS SnmpGetRetry(IntPtr entity, out UInt32 policy, out UInt32 actual);
        #endregion

        #region SnmpGetTimeout
        /// <summary>
        /// Returns both the configured timeout policy and the actual value for the entity.
        /// </summary>
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpGetTimeout")]
        public static extern SNMPAPI_STATUS SnmpGetTimeout(IntPtr entity, out Int32 policy, out Int32 actual);
        #endregion
        
        #region SnmpGetTranslateMode
        /// <summary>
        /// Reads the current translate mode into mode, the counterpart of SnmpSetTranslateMode.
        /// </summary>
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpGetTranslateMode")]
        public static extern SNMPAPI_STATUS SnmpGetTranslateMode(out UInt32 mode);
        #endregion
        
        #region SnmpGetVendorInfo
        /// <summary>
        /// The library fills the fixed-size fields of the struct passed by reference.
        /// </summary>
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpGetVendorInfo")]
        public static extern SNMPAPI_STATUS SnmpGetVendorInfo(ref VENDORINFO Info);
        #endregion

        #region SnmpSetRetransmitMode
        /// <summary>
        /// Sets the process-wide retransmit mode.
        /// </summary>
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpSetRetransmitMode")]
        public static extern SNMPAPI_STATUS SnmpSetRetransmitMode(SNMPAPI_RETRANSMIT mode);
        #endregion

        #region SnmpSetRetry
        /// <summary>
        /// Sets the retry policy on one entity.
        /// </summary>
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpSetRetry")]
        public static extern SNMPAPI_STATUS SnmpSetRetry(IntPtr entity, Int32 policy);
        #endregion

        #region SnmpSetTimeout
        /// <summary>
        /// Sets the timeout policy on one entity.
        /// </summary>
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpSetTimeout")]
        public static extern SNMPAPI_STATUS SnmpSetTimeout(IntPtr entity, Int32 policy);
        #endregion
        
        #region SnmpSetTranslateMode
        /// <summary>
        /// SendSnmpTrap compares the result against SNMPAPI_FAILURE.
        /// </summary>
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpSetTranslateMode")]
        public static extern SNMPAPI_STATUS SnmpSetTranslateMode(SNMPAPI_TRANSLATE mode);
        #endregion

        #endregion

        #region PDU

        #region SnmpCreatePdu

        //Used to create a new PDU.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpCreatePdu")]
        public static extern IntPtr SnmpCreatePdu(IntPtr session, Int32 type, Int32 reqid, Int32 status, Int32 index, IntPtr vblist);
        #endregion
        
        #region SnmpDuplicatePdu
        //Creates a copy of a PDU.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpDuplicatePdu")]
        public static extern IntPtr SnmpDuplicatePdu(IntPtr session, IntPtr pdu);
        #endregion
        
        #region SnmpFreePdu

        //Frees a previously allocated PDU.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpFreePdu")]
        public static extern SNMPAPI_STATUS SnmpFreePdu(IntPtr pdu);
        #endregion

        #region SnmpGetPduData

        //Used to get the contents of a specified PDU.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpGetPduData")]
        public static extern SNMPAPI_STATUS SnmpGetPduData(IntPtr pdu, out Int32 type, out Int32 reqid, out Int32 status, out Int32 index, out IntPtr vblist);
        #endregion

        #region SnmpSetPduData

        //Used to set the data of a PDU.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpSetPduData")]
        public static extern SNMPAPI_STATUS SnmpSetPduData(IntPtr pdu, ref Int32 type, ref Int32 reqid, ref Int32 nonrepeaters, ref Int32 maxreps, ref IntPtr vblist);
        #endregion

        #region SnmpDecodeMsg
        //Decodes a message
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpDecodeMsg")]
        public static extern SNMPAPI_STATUS SnmpDecodeMsg(IntPtr session, out IntPtr src, out IntPtr dest, out IntPtr context, out IntPtr pdu, ref SMIOCTETS octets);
        #endregion
        
        #region SnmpEncodeMsg
        //Encodes a message
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpEncodeMsg")]
        public static extern SNMPAPI_STATUS SnmpEncodeMsg(IntPtr session, IntPtr src, IntPtr dest, IntPtr context, IntPtr pdu, ref SMIOCTETS octets);
        #endregion
        
        #region SnmpFreeDescriptor

        #region SnmpFreeOidDescriptor
        // Frees a previously allocated oid descriptor
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpFreeDescriptor")]
        public static extern SNMPAPI_STATUS SnmpFreeDescriptor(Int32 syntax, ref SMIOID desc);
        #endregion

        #region SnmpFreeOctetDescriptor
        // Frees a previously allocated octet descriptor
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpFreeDescriptor")]
        public static extern SNMPAPI_STATUS SnmpFreeDescriptor(Int32 syntax, ref SMIOCTETS desc);
        #endregion
        
        #endregion

        #region SnmpGetLastError

        //Returns a protocol specific error.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpGetLastError")]
        public static extern SNMPAPI_STATUS SnmpGetLastError(IntPtr session);
        #endregion

        #endregion
        
        #region Oid

        #region SnmpOidCompare

        /// <summary>
        /// The comparison result comes back through result; the return value only reports success
        /// or failure.
        /// </summary>
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpOidCompare")]
        public static extern SNMPAPI_STATUS SnmpOidCompare(IntPtr oid1, IntPtr oid2, Int32 max, ref Int32 result);
        #endregion

        #region SnmpOidCopy
        /// <summary>
        /// Copies an OID descriptor from src into dest, both passed as raw pointers.
        /// </summary>
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpOidCopy")]
        public static extern SNMPAPI_STATUS SnmpOidCopy(IntPtr src, IntPtr dest);
        #endregion
        
        #region SnmpOidToStr

        //Converts the TSNMP_OID to string representation.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpOidToStr")]
        public static extern SNMPAPI_STATUS SnmpOidToStr(ref SMIOID oid, Int32 size, IntPtr str);

        #endregion

        #region SnmpStrToOid

        //Converts a null-terminated numerical ASCII OID string representation into a TSNMP_OID format.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpStrToOid")]
        public static extern SNMPAPI_STATUS SnmpStrToOid(String str, ref SMIOID oid);
        #endregion

        #endregion

        #region Vbl

        #region SnmpCountVbl

        //Used to get a count of the number of varbinds in a varbind list (Vbl).
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpCountVbl")]
        public static extern SNMPAPI_STATUS SnmpCountVbl(IntPtr vbl);
        #endregion
        
        #region SnmpCreateVbl
        //Used to create a new variable binding list.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpCreateVbl")]
        public static extern IntPtr SnmpCreateVbl(IntPtr session, ref SMIOID name, ref SMIVALUE value);
        #endregion
        
        #region SnmpDeleteVb
        //Used to delete a variable binding from an existing variable list.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpDeleteVb")]
        public static extern SNMPAPI_STATUS SnmpDeleteVb(IntPtr vbl, Int32 index);
        #endregion
        
        #region SnmpDuplicateVbl
        //Used to make a copy of an existing variable binding list.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpDuplicateVbl")]
        public static extern SNMPAPI_STATUS SnmpDuplicateVbl(IntPtr session, IntPtr vbl);
        #endregion
        
        #region SnmpFreeVbl

        //Used to free an existing variable binding list.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpFreeVbl")]
        public static extern SNMPAPI_STATUS SnmpFreeVbl(IntPtr vbl);
        #endregion
        
        #region SnmpGetVb
        //Used to get the name and value of a specific variable binding, or through the use of wildcards, all variable bindings.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpGetVb")]
        public static extern SNMPAPI_STATUS SnmpGetVb(IntPtr vbl, Int32 index, ref SMIOID name, ref SMIVALUE value);

        #endregion
        
        #region SnmpSetVb
        //Used to set the name or value of one or more variable bindings.
        [DllImport("wsnmp32.dll", EntryPoint = "SnmpSetVb")]
        public static extern SNMPAPI_STATUS SnmpSetVb(IntPtr vbl, Int32 index, ref SMIOID name, ref SMIVALUE value);
        #endregion

        #endregion

        #endregion
    }
}
