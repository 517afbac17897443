/*
 * Supplies a culture-aware formatter that subclasses extend with one custom format specifier.
 * GetFormat hands itself out as the ICustomFormatter, and Format sends a value whose format equals
 * Specifier to DoFormat. Every other value falls back to ordinary IFormattable or ToString
 * formatting.
 */
using System;
using System.Threading;
using System.Resources;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	abstract class BaseFormatProvider: IFormatProvider, ICustomFormatter
	{
		public BaseFormatProvider(ResourceManager resourceManager)
		{
			_resourceManager = resourceManager;
		}
        
		#region ICustomFormatter Members (GetFormat)

		public object GetFormat( Type formatType )
		{
			// Returning this makes callers use Format below; any other format type is answered by
			// the current thread's culture.
			if(formatType.Equals(typeof(ICustomFormatter)))
				return this;
			return Thread.CurrentThread.CurrentCulture.GetFormat(formatType);
		}

		public string Format( string format, object arg, IFormatProvider formatProvider)
		{
			if (arg == null)
			{
				throw new ArgumentNullException("arg");
			}

			string value = arg as string;

			if (format != null  &&  arg != null  &&  (this.Specifier.Equals(format) ) )
			{
				return this.DoFormat( value );
			}

			IFormattable formattableArg = arg as IFormattable;
			if (formattableArg == null)
			{
				return arg.ToString();
			}

			return formattableArg.ToString(format, formatProvider);
		}

		#endregion

		protected abstract string Specifier {get;}

		protected abstract string DoFormat(string s);

		protected ResourceManager _resourceManager;

	}
}
