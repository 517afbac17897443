/*
 * Wraps the base designer's inner-HTML persistence so DesignerPersistance.IsPersisting reads true
 * throughout it, then restores the earlier value even when the base call throws.
 */
using System;
using System.Windows.Forms;
using System.Web.UI;
using System.Web.UI.Design;
using Syncfusion.Design;
namespace Syncfusion.Web.Design.UI
{
    [Syncfusion.Documentation.DocumentationExcludeAttribute]
	public abstract class ShouldSerializeCheckingControlDesigner : TemplatedControlDesigner
	{
		[Obsolete]
		public override string GetPersistInnerHtml()
		{
			bool oldIsPersisting = DesignerPersistance.IsPersisting;

			try
			{
				DesignerPersistance.IsPersisting = true;
				return base.GetPersistInnerHtml();
			}
			finally
			{
				DesignerPersistance.IsPersisting = oldIsPersisting;
			}
		}
	}
}
