/*
 * Event data for a change to group options. It carries the identity the options belong to, the
 * options object itself and the style property that changed. All three values are fixed in the
 * constructor and can only be read afterwards, so a handler sees exactly what the raiser passed
 * in.
 */
using Syncfusion.Styles;
using Syncfusion.ComponentModel;

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	public sealed class GridGroupOptionsChangedEventArgs:Syncfusion.ComponentModel.SyncfusionEventArgs
	{
		private GridGroupOptionsStyleInfoIdentity identity;
		private GridGroupOptionsStyleInfo groupOptions;
		private StyleInfoProperty sip;

		public GridGroupOptionsChangedEventArgs(
			GridGroupOptionsStyleInfoIdentity identity,
			GridGroupOptionsStyleInfo groupOptions,
			StyleInfoProperty sip)
		{
			this.identity = identity;
			this.groupOptions = groupOptions;
			this.sip = sip;
		}

		[TracePropertyAttribute(true)]
		public GridGroupOptionsStyleInfoIdentity Identity
		{
			get{ return identity; }
		}
		
		[TracePropertyAttribute(true)]
		public GridGroupOptionsStyleInfo GroupOptions
		{
			get{ return groupOptions; }
		}

		[TracePropertyAttribute(true)]
		public StyleInfoProperty Sip
		{
			get{ return sip; }
		}
	}
}
