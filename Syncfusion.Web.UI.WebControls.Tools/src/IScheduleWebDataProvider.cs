/*
 * Adds to the base data provider methods that return the web appointment list and the categories.
 */
using Syncfusion.Schedule;

namespace Syncfusion.Web.UI.WebControls.Tools
{
    public interface IScheduleWebDataProvider : IScheduleDataProvider
    {
        ScheduleWebAppointmentList GetSchedule();
        ScheduleCategoryCollection GetCategories();
    }
}
