/*
 * Wraps a native text-extraction filter library that is called through P/Invoke. The first
 * constructor call fills a static function table from the library, and every instance shares it;
 * each instance then opens its own session context through that table, and Dispose releases the
 * context. Public methods take file-backed RawBytes and pass their path and the context to a table
 * entry. KeyViewUtils turns the error codes into exceptions. Native summary arrays are copied into
 * managed KVInfoElement objects before the library is asked to free them. KeyViewDir must be set
 * before the first instance is created, because session setup passes it to the library.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Caltavex.Utils;

// ReSharper disable InconsistentNaming
// ReSharper disable UnusedMember.Local
// ReSharper disable FieldCanBeMadeReadOnly.Local

namespace Caltavex.Backend.Agent.Controller.TextExtraction.KeyView
{
    public class KeyViewFilter : IDisposable
    {

        #region P\Invoke functions

        /// <summary>
        /// Fills the caller's function table in one call; InitInterface_ makes sure this happens
        /// once per process.
        /// </summary>
        [DllImport("kv_lib/kvfilter.so")]
        static extern KVErrorCode KV_GetFilterInterfaceEx(out KVFltInterfaceEx interfaceEx, IntPtr version);


        #endregion
        
        /// <summary>
        /// Each delegate gives the signature for calling one function pointer of the table; the
        /// runtime marshals the string arguments and the out and ref structs across each call.
        /// </summary>
        private delegate KVContext KVInit(IntPtr pMemAllocator, IntPtr pDynLink, string pszKeyViewDir, IntPtr outputCharSet, IntPtr dwFlags);
        private delegate void KVShutdown(IntPtr pContext);
        private delegate bool KVSetSrcCharSet(KVContext pContext, KVCharSet eCharSet);
        private delegate KVErrorCode KVCanFilterFile(KVContext pContext, string inFileName);
        private delegate KVErrorCode KVCanFilterStream(KVContext pContext, byte[] inputByte);
        private delegate bool KVFilterConfig(KVContext pContext, IntPtr nType, IntPtr nValue, IntPtr p);
        private delegate KVErrorCode KVFilterFile(KVContext pContext, string szInputFile, string szOutputFile, out KVSummaryInfoEx pSummaryInfo);
        private delegate KVErrorCode KVGetOLESummaryInfoFile(KVContext pContext, string szFile, out KVSummaryInfoEx pSummaryInfo);
        private delegate bool KVFreeOLESummaryInfo(KVContext pContext, ref KVSummaryInfoEx pSummaryInfo);
        private delegate KVCharSet KVGetTrgCharSet(KVContext pContext);
        private delegate bool KVGetDocInfoFile(KVContext pContext, string szFile, out ADDOCINFO pADDocInfo);

        /// <summary>
        /// Function table filled by KV_GetFilterInterfaceEx. Its fields are read in declared order,
        /// one pointer-sized slot each, so their order and count must match the native layout.
        /// Entries never called here stay plain IntPtr slots that keep later entries, such as
        /// fpGetDocInfoFile or fpFilterConfig, at their offsets.
        /// </summary>
        private struct KVFltInterfaceEx
        {
            public KVInit fpInit;
            public KVShutdown fpShutdown;
            public IntPtr fpOpenStream;
            public IntPtr fpOpenStreamEx2;
            public IntPtr fpCloseStream;
            public IntPtr fpCanFilterCharMap;
            public KVCanFilterFile fpCanFilterFile;
            public KVCanFilterStream fpCanFilterStream;
            public IntPtr fpFilterStream;
            public KVFilterFile fpFilterFile;
            public IntPtr fpAutoRecFile;
            public IntPtr fpAutoRecStream;
            public IntPtr fpGetOLESummaryInfo;
            public KVGetOLESummaryInfoFile fpGetOLESummaryInfoFile;
            public KVFreeOLESummaryInfo fpFreeOLESummaryInfo;
            public KVGetTrgCharSet fpGetTrgCharSet;
            public IntPtr fpSetTimeout;
            public KVSetSrcCharSet fpSetSrcCharSet;
            public IntPtr fpSetReplacementChar;
            public IntPtr fpGetDocInfoStream;
            public KVGetDocInfoFile fpGetDocInfoFile;
            public IntPtr fpIsArchiveFile;
            public IntPtr fpIsArchiveFileSupported;
            public IntPtr fpOpenArchiveFile;
            public IntPtr fpGetNumFilesInArchiveFile;
            public IntPtr fpGetArchiveFileInfo;
            public IntPtr fpExtractArchiveFile;
            public IntPtr fpCloseArchiveFile;
            public IntPtr fpFileToInputStreamCreate;
            public IntPtr fpFileToInputStreamFree;
            public IntPtr fpCanFilterAsContainer;
            public IntPtr fpOpenContainerStream;
            public IntPtr fpCloseContainerStream;
            public IntPtr fpGetNumFilesInContainer;
            public IntPtr fpGetContainerSubFileInfo;
            public IntPtr fpSetExtractionPath;
            public IntPtr fpSetExtractionOverwrite;
            public IntPtr fpExtractContainerSubFile;
            public IntPtr fpGetContainerContent;
            public IntPtr fpGetKvErrorCodeEx;
            public KVFilterConfig fpFilterConfig;
            public IntPtr fpGetSubFileMetadata;
            public IntPtr fpFreeSubFileMetadata;
            public IntPtr fpRefreshFilterKVOOP;
            public IntPtr fpGetXmpInfo;
            public IntPtr fpGetXmpInfoFile;
            public IntPtr fpFreeXmpInfo;
            public IntPtr fpFilterVirtualFile;
            public IntPtr fpIsVirtualFile;
            public IntPtr fpGetDocInfoVirtualFile;
            public IntPtr fpOpenVirtualStream;
            public IntPtr fpCloseVirtualStream;
            public IntPtr fpSetExtractionTimeout;
        }

        /// <summary>
        /// Header of a native summary array: nElem is the element count and pElem points at the
        /// first KVSumInfoElemEx; the memory belongs to the library until fpFreeOLESummaryInfo is
        /// called.
        /// </summary>
        private struct KVSummaryInfoEx
        {
            public IntPtr nElem;
            public IntPtr pElem;
        }

        public enum KVSumInfoType { KV_String = 1, KV_Int4, KV_DateTime, KV_ClipBoard, KV_Bool, KV_Unicode, KV_IEEE8, KV_Other };
        public enum KVSumType { KV_CodePage, KV_Title, KV_Subject, KV_Author, KV_Keywords, KV_Comments, KV_Template, KV_LastAuthor, KV_RevNumber, KV_EditTime, KV_LastPrinted, KV_Create_DTM, KV_LastSave_DTM, KV_PageCount, KV_WordCount, KV_CharCount, KV_ThumbNail, KV_AppName, KV_Security, KV_Category, KV_PresentationTarget, KV_Bytes, KV_Lines, KV_Paragraphs, KV_Slides, KV_Notes, KV_HiddenSlides, KV_MMClips, KV_ScaleCrop, KV_HeadingPairs, KV_TitlesofParts, KV_Manager, KV_Company, KV_LinksUpToDate, KV_HyperlinkBase, KV_Layouts, KV_Objects, KV_FileVersion, KV_LastFileVersion, KV_OrigFileVersion, KV_OrigFileType, KV_OrigAppVersion, KV_UserDefined };

        /// <summary>
        /// One native array element: isValid zero marks an entry to skip, and data either holds the
        /// value itself or points at it, as ParseSummaryInfo_ decides from type.
        /// </summary>
        private struct KVSumInfoElemEx
        {
            public IntPtr isValid;
            public KVSumInfoType type;
            public IntPtr data;
            public String pcType;
        }

        public class KVInfoElement
        {
            public string type;
            public string value;
        }

        /// <summary>
        /// Session handle of this instance; every native call passes it, and Dispose releases it.
        /// </summary>
        private KVContext context_;
        private static KVFltInterfaceEx kvFilterInterface_;
        /// <summary>
        /// Set only after the table has been filled, so a failed load is tried again by the next
        /// constructor.
        /// </summary>
        private static bool initialized_ = false;
        private static string keyViewDir_;
        static private object initLock_ = new object();

        public KeyViewFilter()
        {
            // The table must be loaded before InitSession_, which calls its fpInit entry.
            InitInterface_();
            context_ = InitSession_();
        }

        public static string KeyViewDir
        {
            set
            {
                keyViewDir_ = value;
            }
            get
            {
                return keyViewDir_;
            }
        }

        public bool CanParse(RawBytes data)
        {
            ValidateFileOnly_(data);
            ADDOCINFO o;
            var ok = kvFilterInterface_.fpGetDocInfoFile(context_, data.FilePath, out o);
            // Detection succeeds only when the call reports success and the class is neither
            // AutoDetFail nor zero; an unrecognized file gives false rather than an exception.
            if (ok && o.eClass != ENdocClass.AutoDetFail && o.eClass != 0)
                return true;
            else
                return false;
        }

        public bool CanExtractText(RawBytes data)
        {
            KVErrorCode res = kvFilterInterface_.fpCanFilterFile(context_, data.FilePath);
            if (res == 0)
                return true;
            else
                return false;
        }

        public ADDOCINFO? GetDocInfo(RawBytes data)
        {
            ValidateFileOnly_(data);
            ADDOCINFO o;
            var ok = kvFilterInterface_.fpGetDocInfoFile(context_, data.FilePath, out o);
            // A failed call yields null instead of a partly filled struct.
            if (!ok)
                return null;
            else
                return o;
        }

        public ICollection<KVInfoElement> GetSummaryInfo(RawBytes data)
        {
            ValidateFileOnly_(data);
            KVSummaryInfoEx summaryInfo;
            var res = kvFilterInterface_.fpGetOLESummaryInfoFile(context_, data.FilePath, out summaryInfo);
            KeyViewUtils.ThrowOnError(res, "Failed for file {0}", data.FilePath);
            // Parsing copies every value into managed strings, which must happen before the free
            // below releases the native array.
            var sumInfo = ParseSummaryInfo_(summaryInfo);
            var ok = kvFilterInterface_.fpFreeOLESummaryInfo(context_, ref summaryInfo);
            if (!ok)
                throw new Exception("Failed to free KVSummaryInfoEx structure");
            return sumInfo;
        }

        public void SetSourceEncoding(Encoding encoding)
        {
            // A null encoding sets the source character set to KVCS_UNKNOWN instead of mapping
            // one.
            KVCharSet charSet = KVCharSet.KVCS_UNKNOWN;
            if (encoding != null)
            {
                charSet = KeyViewUtils.GetCharSet(encoding);
            }
            var ok = kvFilterInterface_.fpSetSrcCharSet(context_, charSet);
            if (!ok)
                throw new Exception("Failed to free KVSummaryInfoEx structure");
        }

        public ICollection<KVInfoElement> ExtractText(RawBytes data, string outputFile)
        {
            ValidateFileOnly_(data);
            KVSummaryInfoEx summaryInfo;
            // Besides writing the extracted text to outputFile, the call returns a summary array,
            // which is parsed and then freed in the same order as in GetSummaryInfo.
            var res = kvFilterInterface_.fpFilterFile(context_, data.FilePath, outputFile, out summaryInfo);            
            KeyViewUtils.ThrowOnError(res, "Failed for file {0}", data.FilePath);
            var sumInfo = ParseSummaryInfo_(summaryInfo);
            var ok = kvFilterInterface_.fpFreeOLESummaryInfo(context_, ref summaryInfo);
            if (!ok)
                throw new Exception("Failed to free KVSummaryInfoEx structure");
            return sumInfo;
        }

        public void SetPDFDirection(LPDF_DIRECTION direction)
        {
            // The direction enum is passed as its integer value.
            var ok = kvFilterInterface_.fpFilterConfig(context_, (IntPtr)5, (IntPtr)(int)direction, IntPtr.Zero);
            if (!ok)
                throw new Exception("Failed to free KVSummaryInfoEx structure");
        }


        public KeyViewExtraction CreateExtractor(string tempFolder, RawBytes data)
        {
            // The extractor gets this filter's own context rather than a new session.
            return new KeyViewExtraction(context_, tempFolder, data);
        }

        public Encoding GetOutputEncoding()
        {
            // Reads the session's target character set, which KeyViewUtils maps to an Encoding.
            KVCharSet outputCharSet = kvFilterInterface_.fpGetTrgCharSet(context_);
            Encoding encoding = KeyViewUtils.GetEncoding(outputCharSet);
            return encoding;
        }

        public void Dispose()
        {
            context_.Dispose();
        }

        internal static void ContextShutdown(IntPtr kvContext)
        {
            // Calls the shared table's shutdown entry for a raw context pointer, so it works only
            // after InitInterface_ has filled the table.
            kvFilterInterface_.fpShutdown(kvContext);
        }

        //
        // Private Section
        //

        private static void ValidateFileOnly_(RawBytes data)
        {
            // Only file-backed data passes, because each native call here takes a path;
            // memory-backed data throws NotImplementedException and any other state throws a
            // general Exception.
            switch (data.State)
            {
                case RawBytes.RawState.File:
                    return;
                case RawBytes.RawState.Memory:
                    throw new NotImplementedException("Memory RawBytes is not implemented yet");
                default:
                    throw new Exception("Unsupported RawBytes state: " + data.State);
            }
        }

        private static ICollection<KVInfoElement> ParseSummaryInfo_(KVSummaryInfoEx info)
        {
            var num = (int)info.nElem;
            List<KVInfoElement> ret = new List<KVInfoElement>();
            var ptr = info.pElem;
            // Stride between elements: in a 64-bit process isValid, data and pcType take 8 bytes
            // each and type takes 4 plus 4 of padding, so the stride is 32 bytes and element 2
            // starts at pElem + 64.
            int size = Marshal.SizeOf(typeof(KVSumInfoElemEx));
            for (int i = 0; i < num; i++)
            {
                KVInfoElement kvInfo = new KVInfoElement();
                KVSumInfoElemEx kvSumInfo = (KVSumInfoElemEx)Marshal.PtrToStructure(ptr, typeof(KVSumInfoElemEx));
                // Invalid entries are skipped, but the pointer still moves on by one stride so the
                // following elements are read at the right offsets.
                if (IntPtr.Zero == kvSumInfo.isValid)
                {
                    ptr = new IntPtr(ptr.ToInt64() + size);
                    continue;
                }

                kvInfo.type = kvSumInfo.pcType;

                switch (kvSumInfo.type)
                {
                    case KVSumInfoType.KV_String:
                        kvInfo.value = Marshal.PtrToStringAnsi(kvSumInfo.data);
                        break;
                    // Small values sit in the data slot itself, so the pointer is cast rather than
                    // read through.
                    case KVSumInfoType.KV_Int4:
                        kvInfo.value = ((int)kvSumInfo.data).ToString();
                        break;
                    // Date-time and IEEE8 values are read as their raw 64-bit pattern and written
                    // out as a decimal integer, without conversion.
                    case KVSumInfoType.KV_DateTime:
                        kvInfo.value = Marshal.ReadInt64(kvSumInfo.data).ToString();
                        break;
                    case KVSumInfoType.KV_Bool:
                        kvInfo.value = ((int)kvSumInfo.data).ToString();
                        break;
                    case KVSumInfoType.KV_Unicode:
                        kvInfo.value = Marshal.PtrToStringUni(kvSumInfo.data);
                        break;
                    case KVSumInfoType.KV_IEEE8:
                        kvInfo.value = Marshal.ReadInt64(kvSumInfo.data).ToString();
                        break;
                    case KVSumInfoType.KV_Other:
                        break;
                    default:
                        break;
                }
                // Entries that end up without a value, such as KV_ClipBoard, KV_Other or an empty
                // string, are dropped.
                if (!string.IsNullOrEmpty(kvInfo.value))
                {
                    ret.Add(kvInfo);
                }
                ptr = new IntPtr(ptr.ToInt64() + size);
            }

            return ret;
        }

        private static KVContext InitSession_()
        {
            // Requests in-process filtering and detection with header and footer output; the flags
            // combine as bits and go to fpInit as a pointer-sized integer.
            KV_FLAGS flags = KV_FLAGS.KVF_INPROCESS | KV_FLAGS.KVF_HEADERFOOTERTAGS | KV_FLAGS.KVF_HEADERFOOTER | KV_FLAGS.KVF_DETECT_INPROCESS;

            // No allocator or dynamic-link pointers are given, and keyViewDir_ is passed as it
            // stands, so it must already be set.
            var res = kvFilterInterface_.fpInit(IntPtr.Zero, IntPtr.Zero, keyViewDir_, (IntPtr)51, (IntPtr)(uint)flags);
            // An invalid handle means no session was opened, so the constructor throws instead of
            // keeping an unusable context.
            if (res.IsInvalid)
            {
                throw new Exception("Failed to initialize KeyView session.");
            }

            return res;
        }

        private static void InitInterface_()
        {
            // Fast path without the lock once the table is loaded; the check is repeated inside
            // the lock because another thread may have loaded the table while this one waited.
            if (initialized_)
            {
                return;
            }
            lock (initLock_)
            {
                {
                    if (initialized_)
                    {
                        return;
                    }
                    var res = KV_GetFilterInterfaceEx(out  kvFilterInterface_, (IntPtr)6);
                    KeyViewUtils.ThrowOnError(res, "Failed to initialize KeyView Filter interface");
                    // Set last, so an error thrown above leaves the flag false and the next
                    // constructor tries again.
                    initialized_ = true;
                }
            }
        }
    }
}
