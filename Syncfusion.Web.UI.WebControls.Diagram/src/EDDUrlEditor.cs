/*
 * Design-time URL picker for diagram files: its dialog is titled for diagram selection and lists
 * .edd files first, then all files.
 */
using System.Web.UI.Design;


namespace Syncfusion.Web.UI.WebControls.Diagram
{
	/// <summary>
	/// Summary description for EDDUrlEditor.
	/// </summary>
	internal class EDDUrlEditor : UrlEditor
	{
		protected override string Caption 
		{
			get 
			{
				return "Select Diagram File";
			}
		}

		protected override string Filter 
		{
			get 
			{
				return "Diagram Files (*.edd)|*.edd|All Files (*.*)|*.*";
			}
		}
	}
}
