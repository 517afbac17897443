/*
 * Supplies the Schedule's client script settings: the script object class, which depends on the
 * layout given at construction, and the templates for construction parameters. The layout is fixed
 * once constructed, so a manager built for one ViewMode always names that mode's class. Parameter
 * templates are looked up by the EParam value passed to GetConstructionParamTempale. The
 * terminator element ID is the control ID with a fixed suffix.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Syncfusion.Web.UI.WebControls.Tools.Common;

namespace Syncfusion.Web.UI.WebControls.Tools.ScheduleControl
{
    /// <summary>
    /// Manages scripiting for client side
    /// </summary>
    internal class ScheduleClientScriptManager : CommonClientScriptManager
    {
        private const string c_sScriptObjectClass_Vertical  = "SF_Schedule";
        private const string c_sScriptObjectClass_Horizontal = "SF_Schedule_Horizontal";

        private static readonly string c_sElementTerminatorSuffix = "_Terminator";
        /// <summary>
        /// Indexed by EParam values. {0} is the object the call is made on and {1} is the argument,
        /// for example "sched.SetMinHeight(300);" followed by a newline.
        /// </summary>
        private static readonly string[] c_asParamTemplates = new string[]
        {
            "{0}.SetMinHeight({1});\n"
        };

        public enum EParam
        {
            MinHeight = 0,
            /// <summary>
            /// Count of parameter kinds rather than a real parameter. It has no template in
            /// c_asParamTemplates.
            /// </summary>
            MAX = 1
        }
        
        private const string c_sParamTemplate_MinHeight
            = "{0}.SetMinHeight({1});\n";

        private ScheduleViewMode m_eLayout;

        /// <summary>
        /// Constructs new instance of the ScheduleClientScriptManager
        /// </summary>
        /// <param name="ctrlHostControl">Owenr control</param>
        /// <param name="sScriptObj">Identifier</param>
        public ScheduleClientScriptManager(Control ctrlHostControl, string sScriptObj, ScheduleViewMode eLayout)
            : base(ctrlHostControl, sScriptObj)
        {
            // Stored for GetScriptObjectClass. A later change to the Schedule's ViewMode is not
            // seen by this instance.
            m_eLayout = eLayout;
            CreateDefinitionCode = true;
        }

        /// <summary>
        /// Gets a class of the JavaScript object
        /// </summary>
        /// <returns>new class</returns>
        public override string GetScriptObjectClass()
        {
            // Only Vertical maps to SF_Schedule. Every other ViewMode value gets the horizontal
            // class.
            string result = m_eLayout == ScheduleViewMode.Vertical?c_sScriptObjectClass_Vertical:c_sScriptObjectClass_Horizontal;
            return result;
        }

        protected override string GetConstructionParamTempale(int nParamKey)
        {
            // Only key 0 (MinHeight) has an entry. Any other key, MAX included, throws
            // IndexOutOfRangeException.
            string sResult = c_asParamTemplates[nParamKey];
            return sResult;
        }

        
        internal void SetupRenderingData(Schedule wndSchedule)
        {
        }


        /// <summary>
        /// Gets an ID of terminator HTML element 
        /// </summary>
        /// <returns>new ID</returns>
        public string GetTerminatorID()
        {
            // Built from the ID returned by GetControlID(false), plus "_Terminator".
            string sID = GetControlID(false) + c_sElementTerminatorSuffix;
            return sID;
        }

    }
}
