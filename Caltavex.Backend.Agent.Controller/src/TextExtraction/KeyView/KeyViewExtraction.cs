/*
 * Wraps the native document filter's extraction interface for one file. The constructor asks the
 * native library for a table of function pointers and opens the file through it. Later calls read
 * the main file's sub-file count, describe each sub-file and extract sub-files to disk. Every
 * native call that returns a struct pointer is followed by copying the struct into managed memory
 * and then passing the pointer to the library's free function. Each struct passed in starts with a
 * header holding the interface revision and the struct's own marshaled size, and disposing closes
 * the file through the same function table.
 */
using System;
using System.Runtime.InteropServices;
using Caltavex.Utils;

namespace Caltavex.Backend.Agent.Controller.TextExtraction.KeyView
{
    // http://kb.kofax.com/mdm/KofaxMDMSOK.nsf/theScreen/The+Inside+Document+Filtering+API
    // Platfrom: linux64
    // Interface revision: 6 
    // There are greater revisions with different interface and structures. Don't update this interface without thorough self-checking. 
    public class KeyViewExtraction : IDisposable
    {
        /// <summary>
        /// Order matters: context_ must be stored and the function table fetched before OpenFile_,
        /// which calls fpOpenFile with context_. A native error in either step throws from the
        /// constructor.
        /// </summary>
        internal KeyViewExtraction(KVContext context, string tempDir, RawBytes data)
        {
            context_ = context;
            kvExtractInterface_ = GetExtractInterface_(context_);
            file_ = OpenFile_(data, tempDir);
        }

        /// <summary>
        /// Reads the main file info, copies it out, frees the native struct and returns the
        /// sub-file count. On 64-bit, ToInt32 throws OverflowException if the pointer-sized count
        /// exceeds int range.
        /// </summary>
        public int GetSubFilesNum()
        {
            var mainInfo = IntPtr.Zero;
            var eror = kvExtractInterface_.fpGetMainFileInfo(file_, out mainInfo);
            KeyViewUtils.ThrowOnError(eror, "Failed for file {0}", file_);

            KVMainFileInfo fileInfo;
            try
            {
                // PtrToStructure makes a managed copy, so fileInfo stays valid after the native
                // struct is freed below.
                fileInfo = (KVMainFileInfo)Marshal.PtrToStructure(mainInfo, typeof(KVMainFileInfo));
            }
            finally
            {
                // Freeing runs even if the copy throws. A failed free throws from the finally
                // block and so replaces any exception raised by the copy.
                eror = kvExtractInterface_.fpFreeStruct(file_, mainInfo);
                KeyViewUtils.ThrowOnError(eror, "Failed for file {0}", file_);
            }
            return fileInfo.numSubFiles.ToInt32();
        }

        public KVSubFileInfo GetSubFileInfo(int index)
        {
            var subInfo = IntPtr.Zero;
            // The native index parameter is pointer-sized, so the int index is widened into an
            // IntPtr.
            var eror = kvExtractInterface_.fpGetSubFileInfo(file_, new IntPtr(index), out subInfo);
            KeyViewUtils.ThrowOnError(eror, "Failed for file {0}", file_);

            KVSubFileInfoInternal fileInfo;
            try
            {
                // subFileName is copied into a managed string here, before the native memory is
                // released.
                fileInfo = (KVSubFileInfoInternal)Marshal.PtrToStructure(subInfo, typeof(KVSubFileInfoInternal));
            }
            finally
            {
                eror = kvExtractInterface_.fpFreeStruct(file_, subInfo);
                KeyViewUtils.ThrowOnError(eror, "Failed for file {0}", file_);
            }
            // Narrows the pointer-sized native fields into the public class. Type and size go
            // through ToInt32, which throws OverflowException beyond int range on 64-bit, and
            // flags go through ToUInt32. isMSBLSB becomes true for any nonzero value.
            return new KVSubFileInfo
            {
                subFileName = fileInfo.subFileName,
                subFileType = (KVSubFileType)fileInfo.subFileType.ToInt32(),
                subFileSize = fileInfo.subFileSize.ToInt32(),
                infoFlag = (KVSubFileInfoFlag)fileInfo.infoFlag.ToUInt32(),
                charset = fileInfo.charset,
                isMSBLSB = fileInfo.isMSBLSB != IntPtr.Zero
            };
        }

        /// <summary>
        /// Extracts the sub-file at index to outputFile and returns the library's description of
        /// the result. The flags combine CreateDir (1) and Overwrite (2) into 3.
        /// </summary>
        public KVSubFileExtractInfo ExtractSubFile(int index, string outputFile)
        {
            KVExtractSubFileArg extractArg = new KVExtractSubFileArg();
            // Stamps revision 6 and the marshaled size of KVExtractSubFileArg into the header
            // before any other field is set.
            InitArgs_(ref extractArg.header, typeof(KVExtractSubFileArg));
            extractArg.filePath = outputFile;
            extractArg.extractDir = string.Empty;
            extractArg.extractionFlag = KVExtractionFlag.CreateDir | KVExtractionFlag.Overwrite;
            extractArg.srcCharset = KVCharSet.KVCS_UNKNOWN;
            extractArg.trgCharset = KVCharSet.KVCS_UNKNOWN;
            extractArg.isMSBLSB = new IntPtr(1);
            extractArg.index = new IntPtr(index);

            var info = IntPtr.Zero;
            // extractArg is passed by reference, so the native side reads the filled header and
            // fields in place.
            var eror = kvExtractInterface_.fpExtractSubFile(file_, ref extractArg, out info);
            KeyViewUtils.ThrowOnError(eror, "Failed for file {0}", file_);
            try
            {
                // The returned struct, including its filePath and fileName strings, is copied
                // before the finally block frees the native result.
                return (KVSubFileExtractInfo)Marshal.PtrToStructure(info, typeof(KVSubFileExtractInfo));
            }
            finally
            {
                eror = kvExtractInterface_.fpFreeStruct(file_, info);
                KeyViewUtils.ThrowOnError(eror, "Failed for file {0}", file_);
            }
        }

        /// <summary>
        /// Only the file handle is released, through KVFile.ReleaseHandle, which calls fpCloseFile.
        /// context_ is not disposed here and stays owned by the caller. Calling Dispose again is
        /// harmless because a SafeHandle releases only once.
        /// </summary>
        public void Dispose()
        {
            file_.Dispose();
        }

        /// <summary>
        /// Builds an empty function table with its header set, lets KVGetExtractInterface fill the
        /// delegate fields from native function pointers, and returns the filled copy.
        /// </summary>
        private KVExtractInterface GetExtractInterface_(KVContext context)
        {
            KVExtractInterface kvExtractInterface = new KVExtractInterface();
            InitArgs_(ref kvExtractInterface.header, kvExtractInterface.GetType());

            var eror = KVGetExtractInterface(context, ref kvExtractInterface);
            KeyViewUtils.ThrowOnError(eror, "Failed to retieve interface");
            return kvExtractInterface;
        }

        /// <summary>
        /// Example on 64-bit: KVStructHeader is 2+2+4+8 = 16 bytes. KVExtractInterface adds seven
        /// 8-byte pointer slots, giving 16+56 = 72, which is written to size. The cast to short
        /// requires the size to stay below 32768.
        /// </summary>
        private static void InitArgs_(ref KVStructHeader header, Type type)
        {
            header.version = KVConsts.KVFLTINTERFACE_REVISION;
            header.size = (short)Marshal.SizeOf(type);
        }

        /// <summary>
        /// Only file-backed data can be opened. The file path and the temporary extraction
        /// directory go into the open arguments with the create-root-node flag (1). Memory-backed
        /// data and any other state throw.
        /// </summary>
        private KVFile OpenFile_(RawBytes data, string tempDir)
        {
            switch (data.State)
            {
                case RawBytes.RawState.File:
                    KVFile file = null;

                    var openFileArgs = new KVOpenFileArg();
                    InitArgs_(ref openFileArgs.header, openFileArgs.GetType());
                    openFileArgs.filePath = data.FilePath;
                    openFileArgs.extractDir = tempDir;
                    openFileArgs.openFlag = (int)OpenFileFlags.KVOpenFileFlag_CreateRootNode;
            
                    // An empty credential record, with zero items and a null list, is copied into
                    // unmanaged memory because the open arguments carry credentials by pointer.
                    // The record is 16 bytes on 64-bit.
                    var cred = new KVCredentialRec();
                    openFileArgs.cred = Marshal.AllocHGlobal(Marshal.SizeOf(cred));
                    try
                    {
                        // fDeleteOld is false because the block was just allocated and holds no
                        // earlier structure to release.
                        Marshal.StructureToPtr(cred, openFileArgs.cred, false);
                        var eror = kvExtractInterface_.fpOpenFile(context_, ref openFileArgs, out file);
                        // The function table is attached before the error check, so the handle
                        // already holds its close function when it is released.
                        file.Interface = kvExtractInterface_;
                        KeyViewUtils.ThrowOnError(eror, "Failed for file {0}", data.FilePath);
                    }
                    finally
                    {
                        // The credential block is freed whether or not opening succeeded.
                        Marshal.FreeHGlobal(openFileArgs.cred);
                    }
                    return file;
                case RawBytes.RawState.Memory:
                    throw new NotImplementedException("Memory RawBytes is not implemented yet");
                default:
                    throw new Exception("Unsupported RawBytes state: " + data.State);
            }
        }

        /// <summary>
        /// Native entry point that fills the function table for a context. It is the only export
        /// bound directly; every other call goes through the returned table.
        /// </summary>
        [DllImport("kv_lib/kvfilter.so")]
        static extern KVErrorCode KVGetExtractInterface(KVContext pContext, ref KVExtractInterface pIextract);

        private KVContext context_;
        private KVExtractInterface kvExtractInterface_;
        private KVFile file_;

        /// <summary>
        /// SafeHandle over the native file pointer. It owns the handle, treats zero as invalid and
        /// closes the handle through the function table set by Interface.
        /// </summary>
        private class KVFile : SafeHandle
        {
            public KVFile()
                : base(IntPtr.Zero, true)
            {
            }

            public KVExtractInterface Interface
            {
                set
                {
                    kvExtractInterface_ = value;
                }
            }

            /// <summary>
            /// Closes the file only when a function table was attached. It returns true regardless
            /// of the close result, so release is never reported as failed.
            /// </summary>
            protected override bool ReleaseHandle()
            {
                if (kvExtractInterface_.HasValue)
                {
                    kvExtractInterface_.Value.fpCloseFile(this.handle);
                }
                return true;
            }

            public override bool IsInvalid
            {
                get { return IntPtr.Zero == handle; }
            }

            /// <summary>
            /// Nullable because the handle is created by marshaling before the table is assigned.
            /// Without a value, release skips the close call.
            /// </summary>
            private KVExtractInterface? kvExtractInterface_;
        }

        #region Extract
        /// <summary>
        /// Bit values passed to the native side; ExtractSubFile uses CreateDir | Overwrite.
        /// </summary>
        [Flags]
        public enum KVExtractionFlag : int
        {
            CreateDir = 1,
            Overwrite = 2,
            ExcludeMailHeader = 4,
            GetFormattedBody = 8,
            Delete = 16,
            SaveAsMSG = 32,
            PreserveTimeStampInFileMode = 64,
            UseExtraInfo = 128
        }

        /// <summary>
        /// Decoded from the native infoFlag in GetSubFileInfo; the values can combine.
        /// </summary>
        [Flags]
        public enum KVSubFileInfoFlag : int
        {
            NeedsExtraction = 1,
            Secure = 2,
            External = 4,
            MailItem = 8
        }

        /// <summary>
        /// Flags reported in KVSubFileExtractInfo after an extraction; the values can combine.
        /// </summary>
        [Flags]
        public enum KVSubFileExtractInfoFlag : int
        {
            NeedsExtraction = 1,
            FileCreated = 2,
            CharsetConverted = 4,
            External = 8,
            FolderCreated = 16,
            NonFormattedBodyExtracted = 32
        }

        /// <summary>
        /// Filled by casting the native integer, so the values Main=0, Attachment=1, OLE=2 and
        /// Folder=3 must stay as they are.
        /// </summary>
        public enum KVSubFileType : int
        {
            Main,
            Attachment,
            OLE,
            Folder
        }

        /// <summary>
        /// Managed copy returned by GetSubFileInfo, with the pointer-sized native fields narrowed
        /// to int and bool.
        /// </summary>
        public class KVSubFileInfo
        {
            public string subFileName;
            public KVSubFileType subFileType;
            public int subFileSize;
            public KVSubFileInfoFlag infoFlag;
            public KVCharSet charset;
            public bool isMSBLSB;
        }

        // https://www.kofax.com/repository/xmldtd/{build}/kv_custom_cpp/kvextracttso.htm
        public struct KVExtractSubFileArg
        {
            /// <summary>
            /// Field order and sizes must match the native layout, because the struct is passed by
            /// reference and its marshaled size is stamped into the header.
            /// </summary>
            public KVStructHeader header;
            public IntPtr index;
            public KVCharSet srcCharset;
            public KVCharSet trgCharset;
            public IntPtr isMSBLSB;
            [MarshalAs(UnmanagedType.I4)]
            public KVExtractionFlag extractionFlag;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string filePath;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string extractDir;
            public IntPtr stream;
            public IntPtr reserved;
            public IntPtr pReserved;
        }

        /// <summary>
        /// Returned by ExtractSubFile as a managed copy of the native result.
        /// </summary>
        public struct KVSubFileExtractInfo
        {
            public KVStructHeader header;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string filePath;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string fileName;
            [MarshalAs(UnmanagedType.I4)]
            public KVSubFileExtractInfoFlag infoFlag;
            public ADDOCINFO docInfo;
            public IntPtr reserved;
        }

        // https://www.kofax.com/repository/xmldtd/{build}/kv_custom_cpp/kvextractfo.htm
        private struct KVMainFileInfo
        {
            /// <summary>
            /// Read-only view of the native main-file info; only numSubFiles is read.
            /// </summary>
            public KVStructHeader header;
            public IntPtr numSubFiles;
            public ADDOCINFO docInfo;
            public KVCharSet charset;
            public IntPtr isMSBLSB;
            public UIntPtr infoFlag;
        }

        // https://www.kofax.com/repository/xmldtd/{build}/kv_custom_cpp/kvextractiso.htm
        private struct KVSubFileInfoInternal
        {
            /// <summary>
            /// Only some fields reach KVSubFileInfo, but the trailing fields must stay declared so
            /// the marshaled size and offsets match the native struct.
            /// </summary>
            public KVStructHeader header;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string subFileName;
            public IntPtr subFileType;
            public IntPtr subFileSize;
            public UIntPtr infoFlag;
            public KVCharSet charset;
            public IntPtr isMSBLSB;
            public Int32 fileTime;
            public IntPtr parentIndex;
            public IntPtr childCount;
            public IntPtr childArray;
        }

        /// <summary>
        /// Delegate fields are marshaled as native function pointers, so their order decides which
        /// native function each name calls.
        /// </summary>
        private struct KVExtractInterface
        {
            public KVStructHeader header;
            public KVOpenFile fpOpenFile;
            public KVCloseFile fpCloseFile;
            public KVGetMainFileInfo fpGetMainFileInfo;
            public KVGetSubFileInfo fpGetSubFileInfo;
            /// <summary>
            /// Kept as a raw pointer so that the slot is held and the later function pointers stay
            /// at their offsets.
            /// </summary>
            public IntPtr fpGetSubFileMetaData;
            public KVExtractSubFile fpExtractSubFile;
            public KVFreeStruct fpFreeStruct;
        }

        /// <summary>
        /// Each delegate returns the native error code, which callers pass to ThrowOnError.
        /// </summary>
        private delegate KVErrorCode KVOpenFile(KVContext pContext, ref KVOpenFileArg openArg, out KVFile pFile);
        /// <summary>
        /// Takes the raw pointer rather than KVFile because it is called from ReleaseHandle with
        /// the handle value itself.
        /// </summary>
        private delegate KVErrorCode KVCloseFile(IntPtr pFile);
        private delegate KVErrorCode KVGetMainFileInfo(KVFile pFile, out IntPtr fileInfo);
        private delegate KVErrorCode KVGetSubFileInfo(KVFile pFile, IntPtr nIndex, out IntPtr subFileInfo);
        private delegate KVErrorCode KVExtractSubFile(KVFile pFile, ref KVExtractSubFileArg extractArg, out IntPtr extractInfo);
        private delegate KVErrorCode KVFreeStruct(KVFile pFile, IntPtr obj);
        #endregion

        #region Enable New Documents
        /// <summary>
        /// Only CreateRootNode (1) is used, in OpenFile_.
        /// </summary>
        [Flags]
        private enum OpenFileFlags : int
        {
            KVOpenFileFlag_CreateRootNode = 1,
            KVOpenFileFlag_Modify = 2,
            KVOpenFileFlag_ForceStreamMode = 4,
            KVOpenFileFlag_SkipFileProcess = 8
        }

        /// <summary>
        /// pkey, skey and ikey are declared at the same offset, so they overlap and share one
        /// storage slot.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct KVCredentialComponent
        {
            [FieldOffset(0)]
            public KVCredKeyType keytype;
            [FieldOffset(1)]
            public IntPtr pkey;
            [FieldOffset(1)]
            public string skey;
            [FieldOffset(1)]
            public UIntPtr ikey;
        }

        public enum KVCredKeyType : int
        {
            KVCredKeyType_UserName        = 0,
            KVCredKeyType_UserIdFile      = 1,
            KVCredKeyType_Password        = 2,
        };
        #endregion

        /// <summary>
        /// Credential list: an item count and a pointer to the items. OpenFile_ passes it with both
        /// left at zero.
        /// </summary>
        private struct KVCredentialRec
        {
            public IntPtr itemCount;
            public IntPtr items;
        }

        // https://www.kofax.com/repository/xmldtd/{build}/kv_custom_cpp/kvopenfileio.htm
        private struct KVOpenFileArg
        {
            public KVStructHeader header;            //In: Structure header
            public IntPtr cred;              //In: Credential list
            public IntPtr stream;            //Out: Returns the stream object if input data is a stream and KVOpenFlag_CreateRootNode is specified
            [MarshalAs(UnmanagedType.LPWStr)]
            public string filePath;              //In: File path, optional unicode string
            [MarshalAs(UnmanagedType.LPWStr)]
            public string extractDir;            //In: Extract directory, optional unicode string
            [MarshalAs(UnmanagedType.I4)]
            public int openFlag;             //In: Enable New Documents flag
            public IntPtr reserved;          //In: Reserved. Must be NULL.
            public IntPtr pReserved;
        }

        /// <summary>
        /// Common prefix of every argument struct. InitArgs_ sets version and size, and the default
        /// zero values fill reserved and internalVar.
        /// </summary>
        public struct KVStructHeader
        {
            public short version;         //In: Interface version
            public short size;            //In: Size of this structure
            [MarshalAs(UnmanagedType.U4)]
            public int reserved;          //Reserved. Must be zero
            public IntPtr internalVar;           //Reserved for internal use. 
        }
    }
}
