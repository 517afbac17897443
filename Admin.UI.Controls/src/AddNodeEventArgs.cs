/*
 * Carries a directory node plus a writable Add flag that starts true, so a handler can clear it;
 * the parameterless form leaves Node null.
 */
using Caltavex.Common.Domain;

namespace Caltavex.Protector.Admin.UI.Controls.Domain
{
	/// <summary>
	/// Summary description for AddNodeEventArgs.
	/// </summary>
	public class AddNodeEventArgs
	{
		private DirectoryObject _node;
		private bool _add;

		#region Properties
		public DirectoryObject Node
		{
			get { return _node; }
		}
		public bool Add
		{
			get	{ return _add; }
			set	{ _add = value; }
		}
		#endregion

		public AddNodeEventArgs(DirectoryObject node)
		{
			_node = node;
			_add = true;
		}

		public AddNodeEventArgs() : this (null)
		{ 
		}
	}
}
