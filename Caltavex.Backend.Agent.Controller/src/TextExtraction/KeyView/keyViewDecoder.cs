using System;
using Caltavex.Utils;
using ENdocFmt = Caltavex.Common.InspectorEntities.FileFormats;

namespace Caltavex.Backend.Agent.Controller.TextExtraction.KeyView
{
    /// <summary>
    /// Document description filled in by KeyView. nint and nuint take the native pointer width, so
    /// this struct's layout is different in 32-bit and 64-bit processes.
    /// </summary>
    public struct ADDOCINFO
    {
        public ENdocClass eClass;
        public ENdocFmt eFormat;
        public nint lVersion;
        public nuint ulAttributes;
    };

    /// <summary>
    /// AutoDetFail is pinned at -1, so AutoDetNoFormat is 0 and the classes that follow count up
    /// from 1. The order must not change.
    /// </summary>
    public enum ENdocClass
    {
        /// <summary>
        /// autodetect failel
        /// </summary>
        AutoDetFail = -1,
        /// <summary>
        /// No class specified
        /// </summary>
        AutoDetNoFormat,
        /// <summary>
        /// Word Processor
        /// </summary>
        adWORDPROCESSOR,
        /// <summary>
        /// Spreadsheet
        /// </summary>
        adSPREADSHEET,
        /// <summary>
        /// Database
        /// </summary>
        adDATABASE,
        /// <summary>
        /// Bitmap
        /// </summary>
        adRASTERIMAGE,
        /// <summary>
        /// Vector Graphics
        /// </summary>
        adVECTORGRAPHIC,
        /// <summary>
        /// Presentation
        /// </summary>
        adPRESENTATION,
        /// <summary>
        /// Executable Image or Shared Library
        /// </summary>
        adEXECUTABLE,
        /// <summary>
        /// Archive Class
        /// </summary>
        adENCAPSULATION,
        /// <summary>
        /// Sound
        /// </summary>
        adSOUND,
        /// <summary>
        /// Desktop Publishing
        /// </summary>
        adDESKTOPPUBLSH,
        /// <summary>
        /// Outline Document
        /// </summary>
        adOUTLINE,
        /// <summary>
        /// Uncategorized
        /// </summary>
        adMISC,
        /// <summary>
        /// Mixed file type
        /// </summary>
        adMIXED,
        /// <summary>
        /// A font
        /// </summary>
        adFONT,
        /// <summary>
        /// A Schedule/Calendar file
        /// </summary>
        adSCHEDULE,
        /// <summary>
        /// Communications Data
        /// </summary>
        adCOMMUNICATION,
        /// <summary>
        /// Encapsulated Object Module
        /// </summary>
        adOBJECTMODULE,
        /// <summary>
        /// Library Class
        /// </summary>
        adLIBRARY,
        /// <summary>
        /// FAX File
        /// </summary>
        adFAXFORMAT,
        /// <summary>
        /// Video Class
        /// </summary>
        adMOVIE,
        /// <summary>
        /// Video Class
        /// </summary>
        adANIMATION
    };
}
