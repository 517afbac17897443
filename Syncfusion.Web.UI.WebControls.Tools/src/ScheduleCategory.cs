using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Security.Permissions;
using Syncfusion.Web.UI.WebControls.Tools.Common.Designers;
using Syncfusion.Web.UI.WebControls.Tools.ScheduleControl;

namespace Syncfusion.Web.UI.WebControls.Tools
{
    /// <summary>
    /// Represents a category of resources in the Schedule
    /// </summary>
    [Serializable]
    public class ScheduleCategory : IScheduleCategory
    {

        /// <summary>
        /// The strings start empty rather than null and Expanded starts true, matching the
        /// DefaultValue attributes below. Every field is a string, bool or Color, which keeps the
        /// [Serializable] class serializable.
        /// </summary>
        private string m_sName = string.Empty;
        private string m_sDescription = string.Empty;
        private string m_sInfo = string.Empty;
        private bool m_bExpanded = true;
        private string m_sShortName = string.Empty;
        /// <summary>
        /// Initial colours come from ScheduleDefaults.CategoryDefaults, so changing those defaults
        /// changes every category that never sets its own colour.
        /// </summary>
        private Color m_colorTimeSpanColor = ScheduleDefaults.CategoryDefaults.TimeSpanColor;
        private Color m_colorBackColor = ScheduleDefaults.CategoryDefaults.BackColor;


        /// <summary>
        /// Constructs new instance of the ScheduleCategory
        /// </summary>
        public ScheduleCategory()
        {}

        /// <summary>
        /// Constructs new instance of the ScheduleCategory
        /// </summary>
        public ScheduleCategory(string sName) : this()
        {
            // Stored unchecked, so a null name replaces the empty default.
            m_sName = sName;
        }

        /// <summary>
        /// Gets or sets a text to be diplayed for category of resources in the Schedule
        /// </summary>
        [Category("Misc")]
        [Bindable(true)]
        [Browsable(true)]
        [DefaultValue("")]
        [Localizable(true)]
        [Description("Gets or sets a text to be diplayed for category of resources in the Schedule.")]
        public string Name
        {
            get{ return m_sName; }
            // Setters do no validation; null or empty values are stored as given.
            set{ m_sName = value; }
        }

        /// <summary>
        /// Gets or sets description for category of resources
        /// </summary>
        [Category("Misc")]
        [Bindable(true)]
        [Browsable(true)]
        [DefaultValue("")]
        [Localizable(true)]
        [Description("Gets or sets description for category of resources.")]
        public string Description
        {
            get{ return m_sDescription; }
            set{ m_sDescription = value; }
        }

        /// <summary>
        /// Gets or sets additional info for category of resources
        /// </summary>
        [Category("Misc")]
        [Bindable(true)]
        [Browsable(true)]
        [DefaultValue("")]
        [Localizable(true)]
        [Description("Gets or sets additional info for category of resources.")]
        public string Info
        {
            get{ return m_sInfo; }
            set{ m_sInfo = value; }
        }

        /// <summary>
        /// Gets or sets value which specify if category expanded
        /// </summary>
        [CategoryEx(CategoryExAttribute.ECategory.Behavior)]
        [Bindable(true)]
        [Browsable(true)]
        [DefaultValue(true)]
        [Localizable(true)]
        [Description("Specifies whether to expand the resources on page load.")]
        public bool Expanded
        {
            get{ return m_bExpanded; }
            set{ m_bExpanded = value; }
        }

        /// <summary>
        /// Gets or sets short name of the category. This name displays in the combined appointments
        /// </summary>
        [Category("Misc")]
        [Bindable(true)]
        [Browsable(true)]
        [DefaultValue("")]
        [Localizable(true)]
        [Description("Gets or sets a text to be diplayed in combined appointments of category.")]
        public string ShortName
        {
            // Displayed in combined appointments, where a short label is needed instead of Name.
            get{ return m_sShortName; }
            set{ m_sShortName = value; }
        }

        /// <summary>
        /// Gets or sets color of time span of combined appointments in the category
        /// </summary>
        [Category("Appearance")]
        [Bindable(true)]
        [Browsable(true)]
        [DefaultValue(typeof(Color), "")]
        [Description("Specifies the color of combined appointments time span.")]
        public Color TimeSpanColor
        {
            get{ return m_colorTimeSpanColor; }
            set{ m_colorTimeSpanColor = value; }
        }

        /// <summary>
        /// Gets or sets color of combined appointments in the category
        /// </summary>
        [Category("Appearance")]
        [Bindable(true)]
        [Browsable(true)]
        [DefaultValue(typeof(Color), "")]
        [Description("Specifies the back color of the combined appointments panel.")]
        public Color BackColor
        {
            get{ return m_colorBackColor; }
            set{ m_colorBackColor = value; }
        }

        /// <summary>
        /// Returns a string representation of the current instance of the ScheduleCategory
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string sName = Name;
            // Whenever IsStringEmpty treats the name as empty, the text "Category" is returned, so
            // an unnamed category still shows a label.
            if( Utilities.IsStringEmpty(sName))
                sName = "Category";
            return sName;
        }
    }
}
