/*
 * Collection editor that links each new resource to the schedule from the editor context's
 * instance, so the resource's category converter can list that schedule's categories.
 */
using System;
using System.ComponentModel.Design;


namespace Syncfusion.Web.UI.WebControls.Tools.ScheduleControl.Designers
{
    internal class ScheduleResourceCollectionEditor : CollectionEditor
    {
        public ScheduleResourceCollectionEditor(Type type) : base( type )
        {
        }

        protected override object CreateInstance(Type type)
        {
            IObjectWithHostControl oResource = new ScheduleWebResource();
            oResource.HostControl = Context.Instance as ISchedule;
            return oResource;
        }
    }

}
