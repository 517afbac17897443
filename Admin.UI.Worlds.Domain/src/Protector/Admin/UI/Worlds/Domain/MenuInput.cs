using System.Collections.Generic;

using Caltavex.Common.Domain;
using Caltavex.Common.Login;

namespace Caltavex.Protector.Admin.UI.Worlds.Domain
{
    /// <summary>
    /// Which actions of the domain tree's menu apply to the selected nodes: changing clients and
    /// virtual OUs needs the right to modify clients; virtual OUs are created beside one selected
    /// virtual OU or the tree root and renamed one at a time; clients no longer in the directory
    /// are deleted from one directory container.
    /// </summary>
    public class MenuInput
    {
        /// <summary>
        /// Reads the actions the selection allows the logged-in user.
        /// </summary>
        public MenuInput(AccessRightsValidator validator, List<DirectoryObject> selectedNodes)
        {
            bool canModify = validator.Validate("clients", AccessRights.Rights.Modify, false);
            bool single = selectedNodes.Count == 1;
            bool allVirtual = selectedNodes.Count > 0 && selectedNodes.TrueForAll(delegate(DirectoryObject o) { return o.IsVirtualOU; });
            DirectoryObject first = selectedNodes.Count > 0 ? selectedNodes[0] : null;
            CanDelete = canModify && single && !first.IsVirtualOU && first.Type != DirectoryObject.ObjectType.Root;
            CanCreateVOU = canModify && single && (first.IsVirtualOU || first.Type == DirectoryObject.ObjectType.Root);
            CanRenameVOU = canModify && single && first.IsVirtualOU;
            CanDeleteVOU = canModify && allVirtual;
            CanSyncVOU = canModify && single && (first.IsVirtualOU || first.Type == DirectoryObject.ObjectType.Root);
        }

        /// <summary>Whether clients no longer in the directory can be deleted from the selected container.</summary>
        public bool CanDelete { get; private set; }

        /// <summary>Whether a virtual OU can be created.</summary>
        public bool CanCreateVOU { get; private set; }

        /// <summary>Whether the virtual OUs can be synchronized from files.</summary>
        public bool CanSyncVOU { get; private set; }

        /// <summary>Whether the selected virtual OU can be renamed.</summary>
        public bool CanRenameVOU { get; private set; }

        /// <summary>Whether the selected virtual OUs can be deleted.</summary>
        public bool CanDeleteVOU { get; private set; }
    }
}
