/*
 * A base for query filter editors: a derived control holds an IQueryFilter, an event localizer and
 * a resource manager in protected fields, presents itself through UiControl, and reports whether
 * it is valid and its error text. Derived classes must override IsValid, Initialize, MinimumSize
 * and PreferredSize, because the base versions only throw NotImplementedException. They call
 * _FireStateChanged when edits change the filter state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

using Caltavex.Common.Events;
using Caltavex.Common.Queries;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.QueryFilters
{
	public class BaseQueryFilterControl : System.Windows.Forms.UserControl, IQueryFilterControl, Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation
	{
		protected Caltavex.Common.Events.EventLocalizer _eventLocalizer;
		protected Caltavex.Common.Queries.IQueryFilter _filter;
		protected ResourceManager _resourceManager;
		protected string _errorMessage;

		public event System.EventHandler StateChanged;

		public BaseQueryFilterControl()
		{
		}

		public Control UiControl
		{
			get {return this;}
		}
		public Caltavex.Common.Queries.IQueryFilter Filter
		{
			get {return _filter;}
		}
		public string ErrorMessage
		{
			get {return _errorMessage;}
		}
		public virtual bool IsValid
		{
			get {throw new NotImplementedException("IsValid");}
		}

		public virtual void Initialize(Caltavex.Common.Queries.IQueryFilter filter, Caltavex.Common.Events.EventLocalizer eventLocalizer, ResourceManager resourceManager)
		{
			throw new NotImplementedException("Initialize");
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable( true )]
		public virtual Size MinimumSize
		{
			get
			{
				throw new NotImplementedException("MinimumSize");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable( true )]
		public virtual Size PreferredSize
		{
			get	
			{
				throw new NotImplementedException("PreferredSize");
			}
		}

		/// <summary>
		/// Raises StateChanged with this control as sender and null event arguments, and does
		/// nothing when no handler is attached.
		/// </summary>
		protected void _FireStateChanged()
		{
			if (StateChanged != null)
				StateChanged(this, null);
		}
	}
}
