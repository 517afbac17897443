/*
 * Declares two enums with no behaviour: keys for the captions, numbered labels, legends, tables,
 * empty-report text and byte-size unit names used in report setup, and the list of export formats.
 */
using System;

namespace Caltavex.Backend.Server.Reporting
{
    #region Report Common Info Enum

    /// <summary>
    /// Enum Caption and Label keys - used for reports setup
    /// </summary>
    public enum ReportCaptionKeys
	{
        /// <summary>
        /// No member has an explicit value, so values run from 0 in declaration order; inserting or
        /// reordering a member renumbers every member after it.
        /// </summary>
        TITLE,
        SUBTITLE,
        TIME_SUBTITLE,
        DESCRIPTION,
        LABEL1,
        LABEL2,
        LABEL3,
        LABEL4,
        LABEL5,
        LABEL6,
        LABEL7,
        LABEL8,
        LABEL9,
        LABEL10,
        LABEL11,
        LABEL12,
        LABEL13,
        LABEL14,
        LABEL15,
        LABEL16,
        LABEL17,
        LABEL18,
        LABEL19,
        LABEL20,
        LABEL21,
        LABEL22,
        LABEL23,
        LABEL24,
        LABEL25,
        LABEL26,
        LABEL27,
        LABEL28,
        LABEL29,
        LABEL30,
        LABEL31,
        LABEL32,
        LABEL33,
        LABEL34,
        LABEL35,
        LABEL36,
        LABEL37,
        LABEL38,
        LABEL39,
        LABEL40,
        LABEL41,
        LABEL42,
        LABEL43,
        LABEL44,
        LABEL45,
        LABEL46,
        LABEL47,
        LABEL48,
        LABEL49,
        LABEL50,
        /// <summary>
        /// LABEL1 to LABEL50 take values 4 to 53, so QUESTIONS_HEADER is 54.
        /// </summary>
        QUESTIONS_HEADER,
        QUESTION1,
        LEGEND1,
        LEGEND2,
        LEGEND3,
        LEGEND4,
        LEGEND5,
        TABLE1,
        TABLE2,
        TABLE3,
        TABLE4,
        TABLE5,

        EMPTY_REPORT_TEXT,

        /// <summary>
        /// BYTES through GIGABYTES take values 67 to 70.
        /// </summary>
        BYTES,
        KILOBYTES,
        MEGABYTES,
        GIGABYTES
	}

    #endregion

    #region Export Formats Enum

    /// <summary>
    /// Export formats supported in reporting engine
    /// </summary>
    public enum ReportLayoutExportFormats
	{
        /// <summary>
        /// PDF is 0 and CSV is 5, by declaration order.
        /// </summary>
        PDF,
        XLS,
        JPEG,
        RTF,
        MHT,
        CSV
	}

    #endregion
}
