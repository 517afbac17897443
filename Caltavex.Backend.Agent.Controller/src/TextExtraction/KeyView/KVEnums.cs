using System;

namespace Caltavex.Backend.Agent.Controller.TextExtraction.KeyView
{
    /// <summary>
    /// Result of a native KeyView call; anything but <see cref="KVErr_NO_ERROR"/> is a failure.
    /// </summary>
    public enum KVErrorCode
    {
        /// <summary>The call succeeded.</summary>
        KVErr_NO_ERROR = 0
    }

    /// <summary>
    /// Character sets of KeyView source and target text.
    /// </summary>
    public enum KVCharSet
    {
        KVCS_UNKNOWN = 0,
        KVCS_UTF8,
        KVCS_UTF7,
        KVCS_UTF16,
        KVCS_UNICODE,
        KVCS_8859_1,
        KVCS_8859_2,
        KVCS_8859_3,
        KVCS_8859_4,
        KVCS_8859_5,
        KVCS_8859_6,
        KVCS_8859_7,
        KVCS_8859_8,
        KVCS_8859_9,
        KVCS_8859_15,
        KVCS_874,
        KVCS_1250,
        KVCS_1251,
        KVCS_1252,
        KVCS_1253,
        KVCS_1254,
        KVCS_1255,
        KVCS_1256,
        KVCS_1257,
        KVCS_1258,
        KVCS_GB2312,
        KVCS_BIG5,
        KVCS_KOI8R,
        KVCS_KOI8U,
        KVCS_EUC_JP,
        KVCS_2022_JP,
        KVCS_KSC5601,
        KVCS_EUC_KSC
    }

    /// <summary>
    /// Options of a KeyView filter session.
    /// </summary>
    [Flags]
    public enum KV_FLAGS
    {
        /// <summary>Filters in the calling process.</summary>
        KVF_INPROCESS = 1,
        /// <summary>Detects formats in the calling process.</summary>
        KVF_DETECT_INPROCESS = 2,
        /// <summary>Keeps headers and footers in the text.</summary>
        KVF_HEADERFOOTER = 4,
        /// <summary>Marks headers and footers in the text.</summary>
        KVF_HEADERFOOTERTAGS = 8
    }

    /// <summary>
    /// Reading direction of PDF text.
    /// </summary>
    public enum LPDF_DIRECTION
    {
        /// <summary>Detected from the text.</summary>
        LPDF_AUTO = 0,
        /// <summary>Right to left.</summary>
        LPDF_RTL
    }
}
