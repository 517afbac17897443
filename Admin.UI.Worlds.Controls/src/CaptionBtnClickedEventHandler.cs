using System;

namespace Caltavex.Protector.Admin.UI.Worlds.Controls
{
    /// <summary>
    /// Represents the method that will handle a CaptionBtnClicked event.
    /// </summary>
    public delegate void CaptionBtnClickedEventHandler(object sender, EventArgs e);
}
