using System.Web;
using System.ComponentModel.Design;
using System.Security.Permissions;
using System.Runtime.Remoting;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Web.UI.WebControls.Tools;
using Syncfusion.Documentation;

namespace Syncfusion.Web.UI.WebControls.Diagram
{
    /// <summary>
    /// Manager class for PaleeteCollection which is part of Application state.
    /// </summary>
    [DocumentationExcludeAttribute]
    public static class PaletteStateManager
    {
        /// <summary>
        /// Save Palettes in the Application object.
        /// </summary>
        /// <param name="pGroupBar">An instnce of the PaletteGroupBar.</param>
        static public void SavePaletteState(PaletteGroupBar pGroupBar)
        {
            // Application state is shared by every session and request. Group bars with the same
            // PalettesID write to the same slot, and the last save wins.
            pGroupBar.Page.Application[pGroupBar.PalettesID] = pGroupBar.Palettes;
        }

        /// <summary>
        /// Load Paletts from the Application object.
        /// </summary>
        /// <param name="pGroupBar">An instnce of the PaletteGroupBar.</param>
        static public void LoadPaletteState(PaletteGroupBar pGroupBar)
        {
            // If nothing is stored under PalettesID, the cast yields null and null is passed on.
            pGroupBar.LoadPalettesFromViewState((PaletteItemCollection)pGroupBar.Page.Application[pGroupBar.PalettesID]);
        }

        /// <summary>
        /// The thumbnail handler reads the palettes through this, since it has only the request
        /// context. It returns null when nothing is stored under the ID.
        /// </summary>
        static public PaletteItemCollection LoadPalettesState(HttpContext context, string palettesID)
        {
            return (PaletteItemCollection)context.Application[palettesID];                        
        }
 
    }
}
