/*
 * Defines a selectable world exposing an identifier, its content control and a minimum size.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Caltavex.Protector.Admin.UI.Worlds.Interfaces
{
	public interface IWorld
	{
		void SelectWorld();
		void DeSelectWorld();

		object WorldID
		{
			get;
		}

		Control Content
		{
			get;
		}

		Size MinSize
		{
			get;
		}
	}
}
