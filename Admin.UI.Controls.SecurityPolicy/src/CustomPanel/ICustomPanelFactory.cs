using System;
using System.Windows.Forms;
using Caltavex.Common.Policy;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.CustomPanel
{
    //delegate for the SetDirty event of the ICustomPanel 
    public delegate void SetDirtyEventHandler(object sender, EventArgs e);

    //interface for creating instances of the ICustomPanel
    public interface ICustomPanelFactory
    {
        /// <summary>
        /// The second argument is a SecurityPolicyFormatter even though its name says policy body.
        /// </summary>
        ICustomPanel GetInstance(DlpPolicy protectorPolicy, SecurityPolicyFormatter defaultPolicyBody);
    }
}
