/*
 * Contract for a disposable modal form that edits a policy definition, set up with a policy
 * manager and definition id, with the result exposed afterwards.
 */
using System;
using System.Windows.Forms;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl.DefinitionItems
{
    public interface IDefintionEditForm : IDisposable
    {
        void Init(IPolicyManager policyManager, object defintionId);
        PolicyDefinition PolicyDef { get; }

        DialogResult ShowDialog();
    }
}
