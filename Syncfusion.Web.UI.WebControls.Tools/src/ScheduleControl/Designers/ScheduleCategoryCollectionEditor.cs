/*
 * Collection editor whose new items are plain categories, created without a host link, unlike new
 * appointments and resources.
 */
using System;
using System.ComponentModel.Design;

namespace Syncfusion.Web.UI.WebControls.Tools.ScheduleControl.Designers
{
    internal class ScheduleCategoryCollectionEditor : CollectionEditor
    {
        public ScheduleCategoryCollectionEditor(Type type) : base( type )
        {
        }

        protected override object CreateInstance(Type type)
        {
            return new ScheduleCategory();
        }
    }

}
