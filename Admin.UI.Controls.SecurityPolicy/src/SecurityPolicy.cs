/*
 * Event argument types for a custom-group editing form. One reports how an edit ended: whether the
 * group is new, its old name, the group itself and the dialog result, plus a Cancel flag for
 * handlers. The other carries the add-members wizard logic when devices are added.
 */
namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
    using System;
    using System.Windows.Forms;
    using System.Resources;
    using Caltavex.Common.Policy;
    using Caltavex.UI.Common.Controls;
    using Caltavex.UI.Common.Controls.Layout;
    using Caltavex.UI.Common.Controls.Basic;
    

    public class EditGroupFormFinishedEventArgs : EventArgs
    {
        public readonly bool IsNewForm;
        public readonly string OldGroupName;
        public readonly CustomGroup CustomDeviceGroup;
        /// <summary>
        /// This is the only writable field, so handlers can set it.
        /// </summary>
        public bool Cancel;
        /// <summary>
        /// Defaults to OK, so the two-argument constructor reports a dialog that was not cancelled.
        /// </summary>
        public readonly DialogResult DialogRes = DialogResult.OK;

        public EditGroupFormFinishedEventArgs(DialogResult dialogRes, bool isNewForm, string oldGroupName, CustomGroup customDeviceGroup)
        {
            DialogRes=dialogRes;
            IsNewForm		= isNewForm;
            OldGroupName	= oldGroupName;
            CustomDeviceGroup= customDeviceGroup;
        }

        /// <summary>
        /// Leaves OldGroupName null and DialogRes at OK.
        /// </summary>
        public EditGroupFormFinishedEventArgs(bool isNewForm, CustomGroup customDeviceGroup)
        {
            IsNewForm= isNewForm;
            CustomDeviceGroup= customDeviceGroup;
        }

       

        /// <summary>
        /// True only for Cancel, so results such as Abort or No count as not cancelled.
        /// </summary>
        public bool IsDialogCanceled
        {
            get {return (this.DialogRes==DialogResult.Cancel);}
        }


    }

    public class EditGroupFormAddDevicesClickEventArgs : EventArgs
    {
        Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Logic.IAddMembersLogic _wizardLogic;

        public EditGroupFormAddDevicesClickEventArgs(Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Logic.IAddMembersLogic wizardLogic)
        {
            _wizardLogic = wizardLogic;
        }

        public Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Logic.IAddMembersLogic WizardLogic
        {
            get{return _wizardLogic;}
        }
    }


}
