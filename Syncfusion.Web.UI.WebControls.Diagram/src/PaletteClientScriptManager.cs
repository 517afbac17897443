using System.Web.UI;
using Syncfusion.Web.UI.WebControls.Tools;
using Syncfusion.Documentation;
using Syncfusion.Web.UI.WebControls.Tools.Common;


namespace Syncfusion.Web.UI.WebControls.Diagram
{
    /// <summary>
    /// Client script manager of the palette rendered.
    /// </summary>
    public class PaletteClientScriptManager : CommonClientScriptManager
    {
        /// <summary>
        /// Identifies all argument consisting of construction script.
        /// </summary>
        public enum EParam
        {
            /// <summary>
            /// Min value for this enum.
            /// </summary>
            Min = 0,
            /// <summary>
            /// Identifies palettes dragging style.
            /// </summary>
            DraggingStyle = 0,
            /// <summary>
            /// An ID of PalettesCollection on the server.
            /// </summary>
            PalettesID = 1,
            /// <summary>
            /// Identifies whether palette is enable or not.
            /// </summary>
            Enable = 2,
            /// <summary>
            /// Argument name representing on node click script.
            /// </summary>
            OnClientNodeClick = 3,
            /// <summary>
            /// Argument name representing on client mouse over script.
            /// </summary>
            OnClientMouseOver = 4,
            /// <summary>
            /// Argument name representing on client mouse out script.
            /// </summary>
            OnClientMouseOut = 5,
            /// <summary>
            /// Max value of this enum.
            /// </summary>
            Max = OnClientMouseOut + 1
        };



        private const string c_sControlDefinition_ServerCtrlID = "ServerID";
        private const string c_sScriptObjectClass = "SF_Palette";

        /// <summary>
        /// In each template, {0} is the script object name and {1} is the value. String values are
        /// wrapped in single quotes, while numbers and booleans are emitted bare.
        /// </summary>
        private const string c_sParamTemplate_LoadPalettes ="{0}.LoadPalettes('{1}');\n";
        private const string c_sParamTemplate_DraggingStyle = "{0}.SetDraggingStyle({1});\n";
        /// <summary>
        /// This template is not in the construction list. It is used only for the update script.
        /// </summary>
        private const string c_sParamTemplate_RefreshPalettes = "{0}.RefreshPalettes();\n";
        private const string c_sParamTemplate_Enable = "{0}.SetEnable({1});\n";
        private const string c_sParamTemplate_OnClientNodeClick = "{0}.SetOnClientNodeClick('{1}');\n";
        private const string c_sParamTemplate_OnClientMouseOver = "{0}.SetOnClientMouseOver ('{1}');\n"; 
        private const string c_sParamTemplate_OnClientMouseOut = "{0}.SetOnClientMouseOut ('{1}');\n";

        /// <summary>
        /// The order must follow EParam: index 0 is DraggingStyle, 1 is PalettesID (LoadPalettes),
        /// and so on up to 5. Max is 6, which equals the array length, so a new parameter needs
        /// both a new enum value and a template in the same position.
        /// </summary>
        private static readonly string[] c_asParamTemplates =
        {
            c_sParamTemplate_DraggingStyle,						
            c_sParamTemplate_LoadPalettes,
            c_sParamTemplate_Enable,
            c_sParamTemplate_OnClientNodeClick,
            c_sParamTemplate_OnClientMouseOver,
            c_sParamTemplate_OnClientMouseOut,
        };

        
        /// <summary>
        /// Initialize an instance of <see cref="PaletteClientScriptManager"/> class.
        /// </summary>
        /// <param name="ctrlHost">palette control</param>
        /// <param name="sScriptObj">script object name</param>
        public PaletteClientScriptManager(Control ctrlHost, string sScriptObj) : base(ctrlHost, sScriptObj)
        {
            // switch on definition code generation
            CreateDefinitionCode = true;
        }

        /// <summary>
        /// Gets the current server data to the palette control.
        /// </summary>
        public string ControlUpdateDataScript
        {
            // A new script string is built on every read, for example "obj.RefreshPalettes();\n"
            // when the script object is named obj.
            get
            {
                return BuildControlUpdateCode();
            }
        }
		
        #region overriden methods

        public override string GetScriptObjectClass()	
        {
            return c_sScriptObjectClass;
        }

        /// <summary>
        /// The server control ID is added as a double-quoted string before the base class assembles
        /// the definition, so it becomes part of that definition.
        /// </summary>
        protected override string BuildControlDefinitionCode()
        {
            // setup server object pointer
            this.AddAncillaryDefinitionParam(c_sControlDefinition_ServerCtrlID, string.Format("\"{0}\"", GetControlID(false)));
            return base.BuildControlDefinitionCode();
        }

        /// <summary>
        /// nParamKey is an EParam value used directly as the array index. A value outside 0 to 5
        /// throws IndexOutOfRangeException.
        /// </summary>
        protected override string GetConstructionParamTempale(int nParamKey)
        {
            return c_asParamTemplates[nParamKey];
        }

        #endregion

        #region public methods

        /// <summary>
        /// Sets client side construction parameters for the palette.
        /// </summary>
        /// <param name="eParam">Parameter ID</param>
        /// <param name="nVal">the interger type value</param>
        public void SetConstructionParam(EParam eParam, int nVal)
        {
            SetConstructionParamInternal(eParam, nVal.ToString());
        }

        /// <summary>
        /// Sets client side construction parameters for the palette.
        /// </summary>
        /// <param name="eParam">Parameter ID</param>
        /// <param name="bVal">the boolean type value</param>
        public void SetConstructionParam(EParam eParam, bool bVal)
        {
            // Lowercase literals are written so the value reads as a script boolean.
            SetConstructionParamInternal(eParam, bVal? "true" : "false");
        }

        /// <summary>
        /// Sets client side construction parameters for the palette.
        /// </summary>
        /// <param name="eParam">Parameter ID</param>
        /// <param name="sVal">the string type value</param>
        public void SetConstructionParam(EParam eParam, string sVal)
        {
            SetConstructionParamInternal(eParam, sVal);
        }

        /// <summary>
        /// Sets client side construction parameters for the palette.
        /// </summary>
        /// <param name="eParam">Parameter ID</param>
        /// <param name="sVal">the float type value</param>
        public void SetConstructionParam(EParam eParam, float sVal )
        {
            SetConstructionParamInternal(eParam, sVal.ToString());
        }
		
        #endregion

        /// <summary>
        /// PalettesID, dragging style and the enabled state are always sent. Client event handler
        /// names are sent only when they are non-empty, so an empty one adds no setter call.
        /// </summary>
        internal void SetupRenderingData(PaletteGroupBar HostControl)
        {
            SetConstructionParam(EParam.PalettesID, HostControl.PalettesID);
            // The enum is sent as its integer value, for example SetDraggingStyle(0).
            SetConstructionParam(EParam.DraggingStyle, (int)HostControl.DraggingStyle);
            SetConstructionParam(EParam.Enable, HostControl.Enabled);

            if(!Utilities.IsStringEmpty(HostControl.OnClientNodeClick))
            SetConstructionParam(EParam.OnClientNodeClick, HostControl.OnClientNodeClick);

            if(!Utilities.IsStringEmpty(HostControl.OnClientMouseOver))
            SetConstructionParam(EParam.OnClientMouseOver,HostControl.OnClientMouseOver);
            
            if(!Utilities.IsStringEmpty(HostControl.OnClientMouseOut))
            SetConstructionParam(EParam.OnClientMouseOut, HostControl.OnClientMouseOut);
        }
		
        private string BuildControlUpdateCode()
        {
            // to update all data
            return string.Format(c_sParamTemplate_RefreshPalettes, ScriptObjectName);
        }      

        /// <summary>
        /// The cast keeps the key equal to the template index that GetConstructionParamTempale
        /// uses.
        /// </summary>
        private void SetConstructionParamInternal(EParam eParam, string sVal)
        {
            base.SetConstructionParamInternal((int)eParam, sVal);
        }
    }
}
