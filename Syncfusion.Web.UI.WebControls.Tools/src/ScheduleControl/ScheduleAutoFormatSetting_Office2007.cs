/*
 * Office 2007 look for the Schedule, chosen by ScheduleAutoFormatImpl when the AutoFormat name is
 * "Office 2007". It overrides each virtual property of the base that has its own constant here:
 * the image resource names, the now-indicator colors and border, the appointment layout values and
 * the gradient flag. The calendar month arrows are not overridden, yet still resolve to the
 * Office2007 resource images, because the base reads them through the overridden resource-image
 * properties. The root CSS class follows the Schedule's ViewMode, as in the base.
 */
using Syncfusion.Web.UI.WebControls.Tools.Common;

namespace Syncfusion.Web.UI.WebControls.Tools.ScheduleControl
{
    /// <summary>
    /// Auto format settings for the Office 2007 look of the Schedule.
    /// </summary>
    internal class ScheduleAutoFormatSetting_Office2007 : ScheduleAutoFormatSettingBase
    {
        private const string c_sControlRootCssClass = "schRoot_Office2007";
        private const string c_sControlRootCssClassHor = "schRootHor_Office2007";

        /// <summary>
        /// Resource names differ from the base's plain names, for example "Office2007.next_day.gif"
        /// instead of "nextday.gif".
        /// </summary>
        private const string c_sNextDayImgResourcePath = "Office2007.next_day.gif";
        private const string c_sPrevDayImgResourcePath = "Office2007.prev_day.gif";
        private const string c_sPrevResourceImgResourcePath = "Office2007.prev_resource.gif";
        private const string c_sNextResourceImgResourcePath = "Office2007.next_resource.gif";
    
        private const string c_sTimeLineTailImgResourcePath = "Office2007.time_line_tail.gif";
    
        /// <summary>
        /// Hex color strings, used together with ShowNowIndecatorBorder set to true. The base
        /// returns empty colors and no border.
        /// </summary>
        private const string c_sNowIndecatorBorderColor = "#ef9210";
        private const string c_sNowTimeIndecatorColor = "#bb5503";
        private const bool c_bShowNowIndecatorBorder = true;
    
        private const bool c_bSupportGradientEffect = true;
        /// <summary>
        /// Moves the appointment image from the base's HeaderLeft to BottomRight.
        /// </summary>
        private const Schedule.AppointmentImagePosition c_eAppointmentImagePosition = Schedule.AppointmentImagePosition.BottomRight;
        /// <summary>
        /// Right margin 0 and resource-column left margin 6, replacing the base's 3 and 3.
        /// </summary>
        private const int c_nAppointmetnsMarginRight = 0;

        private const int c_nResourceColumnMarginLeft = 6;


        public ScheduleAutoFormatSetting_Office2007(IAutoFormat iHost) : base(iHost)
        {}

        public override string TimeLineTailImgResourcePath
        {
            get{return c_sTimeLineTailImgResourcePath;}
        }
        public override string NowTimeIndecatorColor
        {
            get{return c_sNowTimeIndecatorColor;}
        }
        public override string NowIndecatorBorderColor
        {
            get{return c_sNowIndecatorBorderColor;}
        }
        public override bool ShowNowIndecatorBorder
        {
            get{return c_bShowNowIndecatorBorder;}
        }
        public override string NextDayImgResourcePath
        {
            get{return c_sNextDayImgResourcePath;}
        }
        public override string PreviousDayImgResourcePath
        {
            get{return c_sPrevDayImgResourcePath;}
        }
        public override string PreviousResourceImgResourcePath
        {
            get{return c_sPrevResourceImgResourcePath;}
        }
        public override string NextResourceImgResourcePath
        {
            get{return c_sNextResourceImgResourcePath;}
        }
        public override string ControlRootCssClass
        {
            get
            {
                // Vertical yields "schRoot_Office2007". Every other ViewMode yields the
                // "schRootHor_Office2007" class.
                Schedule schedule = AutoFormatControl as Schedule;
                if(schedule.ViewMode == ScheduleViewMode.Vertical)
                    return c_sControlRootCssClass;
                return c_sControlRootCssClassHor;
            }
        }
        public override bool NeedtoRenderAppointmentsOvalCorner
        {
            // Returns a literal rather than a constant field. The base's value is false.
            get{return true;}
        }
        public override Schedule.AppointmentImagePosition AppointmentImagePosition
        {
            get{return c_eAppointmentImagePosition;}
        }
        public override int AppointmetnsMarginRight
        {
            get{return c_nAppointmetnsMarginRight;}
        }
        public override int ResourceColumnMarginLeft
        {
            get{return c_nResourceColumnMarginLeft;}
        }
        public override bool SupportGradientEffect
        {
            get{return c_bSupportGradientEffect;}
        }
    }
}
