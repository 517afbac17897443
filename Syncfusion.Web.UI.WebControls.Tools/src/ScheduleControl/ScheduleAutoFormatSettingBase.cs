/*
 * Default look of the Schedule, returned by ScheduleAutoFormatImpl when no specific format applies
 * and used as the base class for specific looks. Every value is a virtual property with a constant
 * or empty default, so a derived look overrides only what differs. The calendar month images read
 * the resource-image properties through virtual calls, so an override of those images also changes
 * the month arrows. The root CSS class depends on the Schedule's current ViewMode.
 */
using Syncfusion.Web.UI.WebControls.Tools.Common;

namespace Syncfusion.Web.UI.WebControls.Tools.ScheduleControl
{
    /// <summary>
    /// Provides auto format settings of the Schedule Control
    /// </summary>
    internal class ScheduleAutoFormatSettingBase : CommonAutoFormatBase
    {
        private const string c_sNextDayImgResourcePath = "nextday.gif";
        private const string c_sPrevDayImgResourcePath = "prevday.gif";
        private const string c_sPrevResourceImgResourcePath = "prevresource.gif";
        private const string c_sNextResourceImgResourcePath = "nextresource.gif";

        /// <summary>
        /// The default look draws no border around the now indicator, and the indicator colors
        /// below are empty.
        /// </summary>
        private const bool c_bShowNowIndecatorBorder = false;
        
        private const bool c_bNeedtoRenderAppointmentsOvalCorner = false;
        private const Schedule.AppointmentImagePosition c_eAppointmentImagePosition = Schedule.AppointmentImagePosition.HeaderLeft;

        public ScheduleAutoFormatSettingBase(IAutoFormat iHost) : base(iHost)
        {}

        /// <summary>
        /// An empty string means this look supplies no time-line tail image. A derived look
        /// supplies a resource name.
        /// </summary>
        public virtual string TimeLineTailImgResourcePath
        {
            get{return "";}
        }
        public virtual string NowIndecatorBorderColor
        {
            get{return "";}
        }
        public virtual string NowTimeIndecatorColor
        {
            get{return "";}
        }
        public virtual bool ShowNowIndecatorBorder
        {
            get{return c_bShowNowIndecatorBorder;}
        }
        public virtual string NextDayImgResourcePath
        {
            get{return c_sNextDayImgResourcePath;}
        }
        public virtual string PreviousDayImgResourcePath
        {
            get{return c_sPrevDayImgResourcePath;}
        }
        public virtual string PreviousResourceImgResourcePath
        {
            get{return c_sPrevResourceImgResourcePath;}
        }
        public virtual string NextResourceImgResourcePath
        {
            get{return c_sNextResourceImgResourcePath;}
        }
        /// <summary>
        /// This property is not overridden with its own constant. Through the virtual call it
        /// follows whatever PreviousResourceImgResourcePath returns in the derived look.
        /// </summary>
        public virtual string PreviousCalenarMonthImgResourcePath
        {
            get
            {
                return PreviousResourceImgResourcePath;
            }
        }
        public virtual string NextCalenarMonthImgResourcePath
        {
            get
            {
                return NextResourceImgResourcePath;
            }
        }
        /// <summary>
        /// The default look's root class, picked by the Schedule's ViewMode as the renderer picks
        /// it without an auto format.
        /// </summary>
        public override string ControlRootCssClass
        {
            get
            {
                // AutoFormatControl is expected to be a Schedule. The cast is needed to read
                // ViewMode.
                Schedule schedule = AutoFormatControl as Schedule;
                if(schedule.ViewMode == ScheduleViewMode.Vertical)
                    return "schRoot_Default";
                return "schRootHor_Default";
            }
        }
        public virtual bool NeedtoRenderAppointmentsOvalCorner
        {
            get{return c_bNeedtoRenderAppointmentsOvalCorner;}
        }
        public virtual Schedule.AppointmentImagePosition AppointmentImagePosition
        {
            get{return c_eAppointmentImagePosition;}
        }
        /// <summary>
        /// Spacing in pixels at the default look: 3 on each side. Office 2007 overrides these with
        /// 0 and 6.
        /// </summary>
        public virtual int AppointmetnsMarginRight
        {
            get{return 3;}
        }
        public virtual int ResourceColumnMarginLeft
        {
            get{return 3;}
        }
        public virtual bool SupportGradientEffect
        {
            get{return false;}
        }
    }
}
