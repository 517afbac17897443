/*
 * Maps the Schedule's AutoFormat name to a settings object and to a CSS file name. The name is
 * looked up in AutoFormats, and its index picks from parallel arrays: the ScheduleAutoFormat value
 * and the vertical or horizontal CSS link. GetCurrentAutoFormat caches one settings object and
 * builds a new one only when none exists yet or the cached one's Name no longer matches
 * Schedule.AutoFormat. The Schedule's ViewMode is read on each call, so a change of layout takes
 * effect without resetting the cache.
 */
using System;
using Syncfusion.Web.UI.WebControls.Tools.Common;

namespace Syncfusion.Web.UI.WebControls.Tools.ScheduleControl
{
    /// <summary>
    /// Handles auto formatting
    /// </summary>
    internal class ScheduleAutoFormatImpl : AutoFormatImpl
    {
        /// <summary>
        /// Each member's numeric value must equal the index of its display name in
        /// c_arrAutoFormats, because GetAutoFormat casts that index straight to this enum.
        /// </summary>
        internal enum ScheduleAutoFormat
        {
            Office2007
        }
        /// <summary>
        /// The three arrays are parallel by index. Adding a format means adding an entry at the
        /// same position in all three and a matching enum member.
        /// </summary>
        private static readonly string[] c_arrAutoFormats = new string[] {"Office 2007"};
        private static readonly string[] c_arrAutoFormatCSSLinks = new string[] 
        {
            "sch_office2007.css"
        };
        private static readonly string[] c_arrAutoFormatCSSLinksHorizontal = new string[] 
        {
            "sch_office2007_hor.css"
        };

        /// <summary>
        /// Cache filled lazily by GetCurrentAutoFormat.
        /// </summary>
        private ScheduleAutoFormatSettingBase m_safsCurrentAutoFormat = null;

        public ScheduleAutoFormatImpl(IAutoFormat iHost) : base(iHost)
        {}
  
        public ScheduleAutoFormatSettingBase CurrentAutoFormat 
        {
            get{ return GetCurrentAutoFormat();}
        }
        public Schedule Schedule
        {
            get
            {
                return AutoFormatControl as Schedule;
            }
        }
        public string[] AutoFormats 
        {
            get{ return c_arrAutoFormats; } 
        }
        public string[] AutoFormatCSSLinks
        {
            get{ return c_arrAutoFormatCSSLinks; } 
        }
        
        public string GetAutoFormatCSSLink(string sAutoFormat)
        {
            // Fallback used when sAutoFormat is not a known name, null included, since
            // Array.IndexOf then returns -1.
            string cssLink = Schedule.ViewMode == ScheduleViewMode.Vertical ? 
                "sch_default.css" : "sch_default_hor.css";
            int index = Array.IndexOf(AutoFormats, sAutoFormat);
            if( index != -1)
            {
                // For example, "Office 2007" is at index 0, so a vertical Schedule gets
                // "sch_office2007.css" and any other ViewMode gets "sch_office2007_hor.css".
                cssLink = Schedule.ViewMode == ScheduleViewMode.Vertical ? 
                    c_arrAutoFormatCSSLinks[index] : c_arrAutoFormatCSSLinksHorizontal[index];  
            }
            return cssLink;
        }
        
        /// <summary>
        /// Gets the appearance context for current AutoFormat 
        /// </summary>
        /// <returns>appearance context</returns>
        private ScheduleAutoFormat GetAutoFormat()
        {
            string sAutoFormat = AutoFormatControl.AutoFormat;
            // Office2007 is also the result for an unknown or empty AutoFormat name.
            ScheduleAutoFormat afCurrent = ScheduleAutoFormatImpl.ScheduleAutoFormat.Office2007;
            
            int afIndex = Array.IndexOf(AutoFormats, sAutoFormat);
            if( afIndex != -1)
            {
                afCurrent = (ScheduleAutoFormat)afIndex;
            }   
            return afCurrent;
        }

        /// <summary>
        /// Gets the appearance context for current AutoFormat
        /// </summary>
        /// <returns></returns>
        internal ScheduleAutoFormatSettingBase GetCurrentAutoFormat()
        {
            // Rebuilding on a name mismatch lets a changed AutoFormat take effect on the next call
            // without explicit invalidation.
            if((m_safsCurrentAutoFormat == null)||(m_safsCurrentAutoFormat.Name != Schedule.AutoFormat))
            {
                ScheduleAutoFormat afCurrent = GetAutoFormat();
                switch (afCurrent)
                {
                    case ScheduleAutoFormat.Office2007:
                        m_safsCurrentAutoFormat = new ScheduleAutoFormatSetting_Office2007(AutoFormatControl); break;
                    default:
                        m_safsCurrentAutoFormat = new ScheduleAutoFormatSettingBase(AutoFormatControl); break;
                }
            }
            return m_safsCurrentAutoFormat;
        }
    }
}
