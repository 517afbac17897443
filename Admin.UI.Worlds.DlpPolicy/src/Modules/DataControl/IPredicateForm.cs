/*
 * Contract for a disposable modal dialog that edits a predicate. Init supplies the policy manager,
 * resources, the predicate and extra information; the edited result is read back through
 * Predicate.
 */
using System;
using System.Windows.Forms;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector; 
using System.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    internal interface IPredicateForm : IDisposable
    {
        void Init(IPolicyManager policyMgr, ResourceManager resource, BasePredicate pred, Object additionalInfo);

        BasePredicate Predicate { get; }

        DialogResult ShowDialog();

        String HelpTopic { set; }
        event EventHandler BeforeSave;
    }
}
