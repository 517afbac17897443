/*
 * Builds an in-memory tree of directory entries. Each node keeps an ID, a name, a DN and an
 * attached object, and AddNode creates a child that is linked both to and from its parent.
 */
using System.Collections.Generic;
using Caltavex.Protector.Admin.UI;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.UI.Controls.Domain
{
	/// <summary>
	/// DTO for a node in a directory object tree
	/// </summary>
	public class DirectoryObjectTreeNode
	{
		/// <summary>
		/// Sets the child's Parent before adding it to ChildNodes, so the returned node is already
		/// linked. IDs are not checked, so the same ID can be added twice.
		/// </summary>
		public DirectoryObjectTreeNode AddNode(uint id, string name, string dn, object directoryObject)
		{
			DirectoryObjectTreeNode node = new DirectoryObjectTreeNode(id, name, dn, directoryObject);
			node.Parent = this;
			ChildNodes.Add(node);
			return node;
		}

		public DirectoryObjectTreeNode(uint id, string name, string dn, object directoryObject)
		{
			ID = id;
			Name = name;
			DN = dn;
			DirectoryObject = directoryObject;
			ChildNodes = new List<DirectoryObjectTreeNode>();
		}

		public List<DirectoryObjectTreeNode> ChildNodes { get; private set; }
		/// <summary>
		/// This is null for a node built with the constructor. Because the setter is private, only
		/// AddNode sets it.
		/// </summary>
		public DirectoryObjectTreeNode Parent { get; private set; }

		public uint ID { get; private set; }
		public string Name { get; set; }
		public string DN { get; set; }
		public object DirectoryObject { get; set; }
	}
}
