/*
 * Collection editor that creates each new appointment already linked to the schedule being edited,
 * which it takes from the editor context's instance. The link is null when that instance is not a
 * schedule.
 */
using System;
using System.ComponentModel.Design;

namespace Syncfusion.Web.UI.WebControls.Tools.ScheduleControl.Designers
{
    internal class ScheduleAppointmentCollectionEditor : CollectionEditor
    {
        public ScheduleAppointmentCollectionEditor(Type type) : base( type )
        {
        }

        protected override object CreateInstance(Type type)
        {
            IObjectWithHostControl oAppointment = new ScheduleWebAppointment();
            oAppointment.HostControl = Context.Instance as ISchedule;
            return oAppointment;
        }
    }

}
