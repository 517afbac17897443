/*
 * Resource list that keeps its items linked to the same host schedule as the list. Items passed to
 * the typed Add and Insert receive the list's host. Changing the list's host pushes the new value
 * to every item already in the list. The host field is not serialized, so after deserialization
 * the host must be set again to relink the items.
 */
using System;
using System.Web.UI;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
 
using Syncfusion.Schedule;

using Syncfusion.Web.UI.WebControls.Tools.ScheduleControl;
using Syncfusion.Web.UI.WebControls.Tools.ScheduleControl.Designers;

using Syncfusion.Web.UI.WebControls.Tools.Common.Designers;

namespace Syncfusion.Web.UI.WebControls.Tools
{
	[Serializable]
    public class ScheduleWebResourceList : ScheduleResourceList, IObjectWithHostControl
	{
        #region members
        [NonSerialized]
        ISchedule m_schHost;
        #endregion

        #region constructor/destructor
        public ScheduleWebResourceList() : base()
        {
        }

        protected internal ScheduleWebResourceList(ISchedule oSheduler) : base()
        {
            m_schHost = oSheduler;
        }
        #endregion

        #region helpers
        /// <summary>
        /// Iterates items as IObjectWithHostControl, so every item must implement it, or the cast
        /// in the foreach throws.
        /// </summary>
        protected virtual void RefreshHostControlRecursive()
        {
            foreach (IObjectWithHostControl oIt in this)
            {
                oIt.HostControl = HostControl;
            }
        }
        #endregion

        #region IScheduleResourceList implementation

        public new ScheduleWebResource this[int nIdx]
        {
            get
            {
                // Throws InvalidCastException if the slot holds a resource that is not a
                // ScheduleWebResource.
                return (ScheduleWebResource)base[nIdx];
            }
            set
            {
                // The setter stores the item without assigning the host, unlike Add and Insert.
                base[nIdx] = value;
            }
        }

        public int Add(ScheduleWebResource resource)
        {
            IObjectWithHostControl oHostAble = resource as IObjectWithHostControl;
            if (oHostAble != null)
            {
                // The host is set before the base add, so the item is already linked when the base
                // list receives it.
                oHostAble.HostControl = this.HostControl;
            }
            return base.Add((IScheduleResource)resource);
        }

        public void Insert(int nIdx, ScheduleWebResource resource)
        {
            IObjectWithHostControl oHostAble = resource as IObjectWithHostControl;
            if (oHostAble != null)
            {
                oHostAble.HostControl = this.HostControl;
            }
            base.Insert(nIdx, resource);
        }

        public void Remove(ScheduleWebResource resource)
        {
            base.Remove(resource);
        }

        public bool Contains(ScheduleWebResource resource)
        {
            return base.Contains(resource);
        }

        /// <summary>
        /// Creates web resources, so items made through the base factory carry the web fields.
        /// </summary>
        public override IScheduleResource NewScheduleResource()
        {
            return new ScheduleWebResource();
        }

        #endregion
        
        #region IObjectWithHostControl Implementation
        internal ISchedule HostControl
        {
            get
            {
                return m_schHost;
            }
            set
            {
                // Items are refreshed only when the host actually changes; assigning the same host
                // again does nothing.
                if (m_schHost != value)
                {
                    m_schHost = value;
                    RefreshHostControlRecursive();
                }
            }
        }

        ISchedule IObjectWithHostControl.HostControl
        {
            get
            {
                return HostControl;
            }
            set
            {
                HostControl = value;
            }
        }
        #endregion

    }
}
