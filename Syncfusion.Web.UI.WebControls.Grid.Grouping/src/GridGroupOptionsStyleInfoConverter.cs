/*
 * Type converter for group options. It always converts to the value's ToString text with trailing
 * carriage returns and line feeds removed, whatever destination type or culture is requested.
 */
using System;
using System.ComponentModel;
using System.Web.UI.Design;
using System.Globalization;
using Syncfusion.Styles;
using Syncfusion.Serialization;

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	public class GridGroupOptionsStyleInfoConverter:Syncfusion.Styles.StyleInfoBaseConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{					
			string result = value.ToString();
			return result.TrimEnd(new char[2]{'\r','\n'});
			
		}
	}
}
