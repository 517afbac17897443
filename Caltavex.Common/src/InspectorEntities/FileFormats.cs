namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// The formats of inspected data, named after the text filter's format names (spaces and
    /// punctuation as '_'), which the filters parse into this enum. The "DataFormat" context value
    /// of an item holds the member name.
    /// </summary>
    public enum FileFormats
    {
        /// <summary>Not known.</summary>
        Unknown = 0,
        /// <summary>Not recognised by the filter.</summary>
        UNDEFINED,
        /// <summary>Not recognised by the filter (older filter).</summary>
        UNKNOWN_FMT,
        /// <summary>A folder, which has no data of its own.</summary>
        Folder,
        /// <summary>Binary data.</summary>
        FileFormatBinary,
        /// <summary>Data read through the text filter.</summary>
        KV,
        /// <summary>Scrambled data.</summary>
        Scramblded,
        /// <summary>Data a malware scan flagged.</summary>
        UD_MALEWARE,
        /// <summary>Secure container file.</summary>
        SCB,
        /// <summary>Plain 7-bit text.</summary>
        ASCII,
        /// <summary>Plain 8-bit text.</summary>
        ANSI,
        /// <summary>Text file.</summary>
        TextFile,
        /// <summary>Text (older filter).</summary>
        TEXT,
        /// <summary>Comma-separated values.</summary>
        CommaDelimited,
        /// <summary>HTML.</summary>
        HTML,
        /// <summary>XML.</summary>
        XML,
        /// <summary>Java source.</summary>
        Java_Source,
        /// <summary>Java class file.</summary>
        Java_Class_File,
        /// <summary>Adobe PDF.</summary>
        Adobe_PDF,
        /// <summary>PDF (older filter).</summary>
        PDF,
        /// <summary>Excel 97 to 200X workbook.</summary>
        Excel_97_200X,
        /// <summary>Lotus 1-2-3 worksheet.</summary>
        Lotus_1_2_3,
        /// <summary>Spreadsheet (older filter).</summary>
        SPREADSHT,
        /// <summary>Word 6 document (older filter).</summary>
        WORD6,
        /// <summary>WordPerfect document (older filter).</summary>
        WORD_PERFECT,
        /// <summary>Wang word processing document.</summary>
        Wang_WP,
    }
}
