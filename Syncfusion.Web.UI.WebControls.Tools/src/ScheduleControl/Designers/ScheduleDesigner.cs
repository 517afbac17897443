/*
 * Design-time support for the schedule control. It passes the base design-time HTML through
 * unchanged and builds the control's list of auto formats. Each read of AutoFormats rebuilds that
 * list from the component's format names. Each name is wrapped in a format object that carries the
 * CSS link the component gives for it.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Design;
using System.Web.UI.Design;


using Syncfusion.Schedule;

using Syncfusion.Web.UI.WebControls.Tools.Common;
using Syncfusion.Web.UI.WebControls.Tools.Common.Designers;


namespace Syncfusion.Web.UI.WebControls.Tools.ScheduleControl.Designers
{
    internal class ScheduleDesigner : ControlDesigner
    {
        private DesignerAutoFormatCollection m_dafcAutoFormats;


        public override string GetDesignTimeHtml()
        {
            string sHTML = base.GetDesignTimeHtml();
            return sHTML;
        }


        public override DesignerAutoFormatCollection AutoFormats
        {
            get
            {
                // The component must implement the auto-format interface, because HasItems and
                // GetAutoFormatCSSLink are called on this cast result.
                IAutoFormat hostControl = this.Component as IAutoFormat;
                // A fresh collection is built on every get and replaces whatever the field held
                // before.
                this.m_dafcAutoFormats = new DesignerAutoFormatCollection();
                if (hostControl.HasItems)
                {
                    string[] asFormatCssNames = AutoFormatImpl.GetAutoFormats(hostControl);
                    for (int i = 0; i < asFormatCssNames.Length; i++)
                    {
                        string sFormatName = asFormatCssNames[i];
                        // The same format name serves as the display name and as the key for
                        // looking up the CSS link.
                        CommonDesignerAutoFormat dafFormat = CreateAutoFormat(sFormatName, asFormatCssNames[i]);
                        this.m_dafcAutoFormats.Add((DesignerAutoFormat)dafFormat);
                    }
                }
                return this.m_dafcAutoFormats;
            }
        }

        public virtual CommonDesignerAutoFormat CreateAutoFormat(string sName, string sCssLink)
        {
            IAutoFormat hostControl = this.Component as IAutoFormat;
            return new CommonDesignerAutoFormat(sName, hostControl.GetAutoFormatCSSLink(sCssLink));
        }
    }
}
