/*
 * Lists the category names that a resource's Category property can take, as the object IDs the
 * base string converter asks for. The instance is cast to a resource and then to the host-control
 * interface. When a host schedule is found, the names are copied in order from its Categories
 * collection.
 */
using System;

using System.ComponentModel.Design.Serialization;

using Syncfusion.Schedule;

using Syncfusion.Web.UI.WebControls.Tools.ScheduleControl;


using Syncfusion.Web.UI.WebControls.Tools.Common;


namespace Syncfusion.Web.UI.WebControls.Tools
{
    internal class ScheduleCategoryStringConverter : CommonObjectAsStringConverterBase
    {
        protected override string[] GetObjectListIDs(object oInstance)
        {
            ISchedule scheduler = null;
            IScheduleResource resource = oInstance as IScheduleResource;
            // check implementation IObjectWithHostControl
            IObjectWithHostControl objectWithHost = resource as IObjectWithHostControl;
            if (objectWithHost != null)
            {
                scheduler = objectWithHost.HostControl;
            }

            string[] asCategories = null;
            if (scheduler != null)
            {
                asCategories = new String[scheduler.Categories.Count];
                for (int i = 0; i < scheduler.Categories.Count; i++)
                {
                    asCategories[i] = scheduler.Categories[i].Name;
                }
            }
            else
            {
                // With no host, an empty array is returned instead of null, so both branches give
                // the caller an array.
                asCategories = new String[0];
            }
            return asCategories;
        }
    }
}
