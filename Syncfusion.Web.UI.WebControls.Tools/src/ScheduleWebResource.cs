/*
 * Web resource for the schedule that adds category, description and info text and a default flag
 * to the base resource. Its category is edited through a converter that lists the host schedule's
 * category names, which is why the resource keeps a reference to its host. That reference is left
 * out of serialization, so a deserialized resource has no host until a list or editor sets one
 * again.
 */
using System;
using System.Web.UI;

using System.Design;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;

using Syncfusion.Schedule;

using Syncfusion.Web.UI.WebControls.Tools.ScheduleControl;
using Syncfusion.Web.UI.WebControls.Tools.ScheduleControl.Designers;

using Syncfusion.Web.UI.WebControls.Tools.Common.Designers;
using Syncfusion.Web.UI.WebControls.Tools.Common;

namespace Syncfusion.Web.UI.WebControls.Tools
{
	[Serializable]
    public class ScheduleWebResource : ScheduleResource, IScheduleWebResource, IScheduleResource, IObjectWithHostControl
	{
        #region members
        /// <summary>
        /// The string fields start empty, matching the DefaultValue attributes on their properties.
        /// </summary>
        string m_sCategory = "";

        string m_sDescription = "";
        string m_sInfo = "";

        bool m_bIsDefault;
        /// <summary>
        /// Not serialized, so this is null after deserialization until HostControl is assigned.
        /// </summary>
        [NonSerialized]
		ISchedule m_schHost;
		#endregion
		
		#region constructor/destructor
        public ScheduleWebResource()
		{
		}

        public ScheduleWebResource(int nUniqueID) : base(nUniqueID)
		{
		}

        public ScheduleWebResource(int nUniqueID, string sName) : base(nUniqueID, sName)
		{
        }
        #endregion

        #region IScheduleWebResource

        /// <summary>
        /// The converter reads this resource's host, so the list of choices stays empty until
        /// HostControl is set.
        /// </summary>
        [DefaultValue("")]
        [Browsable(true)]
        [Bindable(true)]
        [Localizable(true)]
        [CategoryEx(CategoryExAttribute.ECategory.General)]
        [Description("Gets or sets a name of a category.")]
        [TypeConverter(typeof(ScheduleCategoryStringConverter))]
        public virtual string Category
        {
            get
            {
                return m_sCategory;
            }
            set
            {
                m_sCategory = value;
            }
        }

        [Description("Gets or sets a Resource description.")]
        [Localizable(true)]
        [Category("Misc")]
        [DefaultValue("")]
        [Bindable(true)]
        [Browsable(true)]
        public string Description
        {
            get
            {
                return m_sDescription;
            }
            set
            {
                m_sDescription = value;
            }
        }

        [Category("Misc")]
        [Browsable(true)]
        [Description("Gets or sets a Resource description.")]
        [Localizable(true)]
        [Bindable(true)]
        [DefaultValue("")]
        public string Info
        {
            get
            {
                return m_sInfo;
            }
            set
            {
                m_sInfo = value;
            }
        }

        #endregion

        #region IScheduleWebResource Specific

        /// <summary>
        /// Explicit interface implementation, hidden from the property grid and from designer
        /// serialization. It is reachable only through IScheduleWebResource.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable( false )]
        bool IScheduleWebResource.IsDefault
        {
            get
            {
                return m_bIsDefault;
            }
            set
            {
                m_bIsDefault = value;
            }
        }

        
        ISchedule IObjectWithHostControl.HostControl
        {
            get
            {
                return m_schHost;
            }
            set
            {
                // Assigns only when the value changes and has no other effect, unlike the resource
                // list's host setter, which also updates its items.
                if (m_schHost != value)
                {
                    m_schHost = value;
                }
            }
        }


        #endregion
	}
}
