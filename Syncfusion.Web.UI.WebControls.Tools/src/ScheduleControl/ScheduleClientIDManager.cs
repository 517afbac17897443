using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Syncfusion.Web.UI.WebControls.Tools.Common;

namespace Syncfusion.Web.UI.WebControls.Tools.ScheduleControl
{
    /// <summary>
    /// Creates IDs of main HTML elements of the Schedule
    /// </summary>
    internal class ScheduleClientIDManager : CommonClientIDManager
    {
        /// <summary>
        /// Each suffix is appended to the control's base ID. Suffixes must stay distinct so that no
        /// two elements on the page share an ID.
        /// </summary>
        private const string c_sFloatingCont  = "_FloatingCont";
        private const string c_sScrollData  = "_ScrollData";
        private const string c_sSelectedApp = "_SelectedApp";
        private const string c_sCalendarData = "_CalendarData";
        private const string c_sHeaderCont = "_HeaderCont";
        private const string c_sResourcesTR = "_ResourcesTR";
        private const string c_sScroll = "_Scroll";
        private const string c_sContTbl = "_ContTbl";
        private const string c_sAllDayRow = "_AllDayRow";
        private const string c_sExpandData = "_ExpandData";
        private const string c_sSplitterData = "_SplitterData";
        private const string c_sResolutionTR = "_ResolutionTR";
        private const string c_sViewStrip = "_ViewStrip";
        private const string c_sCalendar = "_Calendar";
        private const string c_sRootContainerIDSufix = "_RootContainer";
        
        /// <summary>
        /// Constructs new instance of the ScheduleClientIDManager
        /// </summary>
        /// <param name="wcHostControl">Owner control</param>
        public ScheduleClientIDManager(System.Web.UI.WebControls.WebControl wcHostControl) : base(wcHostControl)
        {}

        /// <summary>
        /// Gets an ID of the floating HTML container
        /// </summary>
        /// <returns></returns>
        public string GetFloatingContID()
        {
            // For a base ID of "Schedule1" this gives "Schedule1_FloatingCont".
            string sID = GetControlID(ElementID.DefaultServer) + c_sFloatingCont;
            return sID;
        }

        /// <summary>
        /// Gets an ID of much loaded HTML element which store scroll data
        /// </summary>
        /// <returns>new ID</returns>
        public string GetScrollDataID(bool bUniqueID)
        {
            // bUniqueID picks the DefaultUnique or the DefaultServer base. The suffix is the same
            // in both cases, so the two results differ only in the base part.
            string sID = GetControlID(bUniqueID ? ElementID.DefaultUnique : ElementID.DefaultServer) + c_sScrollData;
            return sID;
        }
      
        /// <summary>
        /// Gets an ID of much loaded HTML element which store selected appointment ID
        /// </summary>
        /// <returns>new ID</returns>
        public string GetSelectedAppID(bool bUniqueID)
        {
            // Like the other data-holding elements (scroll, calendar, expand and splitter data),
            // this ID can be requested in either form.
            string sID = GetControlID(bUniqueID ? ElementID.DefaultUnique : ElementID.DefaultServer) + c_sSelectedApp;
            return sID;
        }

        /// <summary>
        /// Gets an ID of much loaded HTML element which store calendar data
        /// </summary>
        /// <returns>new ID</returns>
        public string GetCalendarDataID(bool bUniqueID)
        {
            string sID = GetControlID(bUniqueID ? ElementID.DefaultUnique : ElementID.DefaultServer) + c_sCalendarData;
            return sID;
        }

        /// <summary>
        /// Gets an ID of the HTML container with header
        /// </summary>
        /// <returns>new ID</returns>
        public string GetHeaderContID()
        {
            // Layout elements such as the header, rows, scroll panel, strip and calendar are only
            // ever given the DefaultServer form.
            string sID = GetControlID(ElementID.DefaultServer) + c_sHeaderCont;
            return sID;
        }

        /// <summary>
        /// Gets an ID of the HTML element with resource columns
        /// </summary>
        /// <returns>new ID</returns>
        public string GetResourcesTRID()
        {
            string sID = GetControlID(ElementID.DefaultServer) + c_sResourcesTR;
            return sID;
        }

        /// <summary>
        /// Gets an ID of the HTML container with scaling panel
        /// </summary>
        /// <returns>new ID</returns>
        public string GetScrollID()
        {
            string sID = GetControlID(ElementID.DefaultServer) + c_sScroll;
            return sID;
        }

        /// <summary>
        /// Gets an ID of the table with appointments
        /// </summary>
        /// <returns>new ID</returns>
        public string GetContTblID()
        {
            string sID = GetControlID(ElementID.DefaultServer) + c_sContTbl;
            return sID;
        }

        /// <summary>
        /// Gets an ID of the HTML row with all day appointments
        /// </summary>
        /// <returns>new ID</returns>
        public string GetAllDayRowID()
        {
            string sID = GetControlID(ElementID.DefaultServer) + c_sAllDayRow;
            return sID;
        }

        /// <summary>
        /// Gets an ID of much loaded HTML element which store information about expand/collaps appts
        /// </summary>
        /// <returns>new ID</returns>
        public string GetExpandDataID(bool bUniqueID)
        {
            string sID = GetControlID(bUniqueID ? ElementID.DefaultUnique : ElementID.DefaultServer) + c_sExpandData;
            return sID;
        }

        /// <summary>
        /// Gets an ID of much loaded HTML element which store information about splitter position
        /// </summary>
        /// <returns>new ID</returns>
        public string GetSplitterDataID(bool bUniqueID)
        {
            string sID = GetControlID(bUniqueID ? ElementID.DefaultUnique : ElementID.DefaultServer) + c_sSplitterData;
            return sID;
        }

        /// <summary>
        /// Gets an ID of the HTML row with resource resolution
        /// </summary>
        /// <returns>new ID</returns>
        public string GetResolutionTRID()
        {
            string sID = GetControlID(ElementID.DefaultServer) + c_sResolutionTR;
            return sID;
        }

        /// <summary>
        /// Gets an ID of the HTML navigation tool strip
        /// </summary>
        /// <returns>new ID</returns>
        public string GetViewStripID()
        {
            string sID = GetControlID(ElementID.DefaultServer) + c_sViewStrip;
            return sID;
        }

        /// <summary>
        /// Gets an ID of the HTML container with mini calendar
        /// </summary>
        /// <returns>new ID</returns>
        public string GetCalendarID()
        {
            string sID = GetControlID(ElementID.DefaultServer) + c_sCalendar;
            return sID;
        }
        
        /// <summary>
        /// Gets an ID of root table in the Schedule
        /// </summary>
        /// <returns>new ID</returns>
        public string GetRootTableID(bool bClient)
        {
            // Unlike the other methods, this takes a bool and calls the bool overload of
            // GetControlID rather than passing an ElementID.
            string sID = GetControlID(bClient) + c_sRootContainerIDSufix;
            return sID;
        }
    }
}
